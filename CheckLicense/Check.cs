/*
 * Validates licenses for a set of programs through one WebLicense object. Init creates that object
 * and the user id, and CheckRun validates one program and version. CheckFeature, SetParameters and
 * FreeLicense then act on the same object. RunChecks combines a server request (RequestWeb) with a
 * local check, and forceWeb decides their order. When validation fails and the call is not silent,
 * ShowError opens RemoteLicense, and depending on what the user did there, CheckRun runs the
 * checks once more.
 */
using System.Windows.Forms;
using System;

namespace CheckLicense
{
    public class Check
    {
        private string userid,culture,program;
        private string[] programs;
        private int version;
        private bool forceWeb,silent,got_web;
        private WebLicense lic;
        /// <summary>
        /// le_Er holds the result of the most recent request or check; GetLastError returns it, and
        /// CheckRun and ShowError choose their path by it.
        /// </summary>
        private WebLicense.LICENSE_ERROR le_Er;
        /// <summary>
        /// Keeps the remaining-days message to at most one showing per Init.
        /// </summary>
        private bool showed_days;
        private Resourcer re;
        public bool PerformTest  { get; set; }

        /// <summary>
        /// RemoteLicense and ChangeID report through these values which recovery the user made, so
        /// CheckRun knows whether to rerun the checks.
        /// </summary>
        public enum ACTIONS
        {
            CHANGED_ID = 0,
            LOAD_FILE = 1,
            NO_ACTION = 2
        }

        public WebLicense.LICENSE_ERROR GetLastError()
        {
            return le_Er;
        }
        public Check()
        {
            PerformTest = false;
        }

        /// <summary>
        /// Returns false for an empty program list or if any step throws, such as an unknown
        /// culture name. PerformTest must be set beforehand to get the user id "_test_" instead of
        /// the one lic reports.
        /// </summary>
        public bool Init(string[] Programs, string Culture)
        {
            try
            {
                programs = Programs;
                if (programs.Length == 0)
                    return false;
                culture = Culture;
                re = new Resourcer(culture);
                // Preset so GetLastError reports a connection failure until a check has run.
                le_Er = WebLicense.LICENSE_ERROR.COULD_NOT_CONNECT_TO_SERVER;
                lic = new WebLicense(re, silent, programs, false);
                if (!PerformTest)
                    userid = lic.GetUserID();
                else
                    userid="_test_";
                lic.SetUserID(userid);
                showed_days = false;
                got_web = false;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same sequence as the two-argument overload, which passes false to WebLicense where this
        /// one passes useIni.
        /// </summary>
        public bool Init(string[] Programs, string Culture, bool useIni)
        {
            try
            {
                programs = Programs;
                if (programs.Length == 0)
                    return false;
                culture = Culture;
                re = new Resourcer(culture);
                le_Er = WebLicense.LICENSE_ERROR.COULD_NOT_CONNECT_TO_SERVER;
                lic = new WebLicense(re, silent, programs, useIni);
                if (!PerformTest)
                    userid = lic.GetUserID();
                else
                    userid = "_test_";
                lic.SetUserID(userid);
                showed_days = false;
                got_web = false;
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool CheckRun(string CurrentProgram, int Version)
        {
            return CheckRun(CurrentProgram, Version, true, false);
        }
        public bool CheckRun(string CurrentProgram, int Version, bool ForceWeb, bool Silent)
        {
            forceWeb = ForceWeb;
            silent = Silent;
            program = CurrentProgram;
            version = Version;
            if (lic == null)
                return false;
            bool pass = false;
            pass = RunChecks();
            if (!pass)
            {
                // No dialog here, since RunChecks has already offered the update.
                if (le_Er == WebLicense.LICENSE_ERROR.UPDATE_NEEDED)
                    return false;
                if (!Silent)
                {
                    // The dialog is the user's one chance to recover. After a changed id or an
                    // imported file the checks run exactly once more and that result is final,
                    // with forceWeb cleared for a file so the local license is checked first.
                    Check.ACTIONS act = ShowError(le_Er);
                    if (act == ACTIONS.CHANGED_ID)
                    {
                        userid = lic.GetUserID();
                        pass = RunChecks();
                    }
                    else if (act == ACTIONS.LOAD_FILE)
                    {
                        forceWeb = false;
                        pass = RunChecks();
                    }
                }
                else
                    return false;
            }
            // Example: a granted check with CheckDays returning 5 shows the DAYS text with 5 and
            // sets showed_days. A result of 0 or less shows nothing and leaves showed_days false,
            // so a later call may still show it.
            if ((pass) && (!showed_days) && (!silent))
            {
                int i = lic.CheckDays();
                if (i > 0)
                {
                    MessageBox.Show(string.Format("{0} {1}", re.GetResourceString("DAYS"), i.ToString()), re.GetResourceString("TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    showed_days = true;
                }
            }
            return pass;
        }
        public bool SetParameters(int Version,string parameters)
        {
            return lic.SetParams(Version, parameters);
        }

        /// <summary>
        /// Returns true on a grant and otherwise leaves the reason in le_Er.
        /// </summary>
        private bool RunChecks()
        {
            bool success = false;
            if (lic == null)
                return false;
            // With forceWeb the server is asked first. Only a connection failure falls back to the
            // local license; any other server error fails with that error kept.
            if (forceWeb)
            {
                success = RequestWeb(program, version, ref le_Er);
                if (success)
                    return success;
                if (le_Er == WebLicense.LICENSE_ERROR.UPDATE_NEEDED)
                {
                    PerformUpdate();
                    return false;
                }
                if (le_Er == WebLicense.LICENSE_ERROR.COULD_NOT_CONNECT_TO_SERVER)
                {
                    le_Er = lic.CheckLicense(program,version);
                    if (le_Er == WebLicense.LICENSE_ERROR.LICENSE_GRANTED)
                    {
                        success = true;
                        got_web = false;
                        lic.SetWeb(got_web);
                    }
                }
            }
            else
            {
                // Without forceWeb the local license is read first. When CheckDays reports more
                // than 0, the server request must also succeed, and its result replaces the local
                // grant.
                le_Er = lic.CheckLicense(program, version);
                if (le_Er == WebLicense.LICENSE_ERROR.LICENSE_GRANTED)
                {
                    int left = lic.CheckDays();
                    success = true;
                    if (left > 0)
                        success = RequestWeb(program, version, ref le_Er);
                }
                else
                {
                    // A failed local check is retried through the server, whose error then
                    // replaces the local one.
                    success = RequestWeb(program, version, ref le_Er);
                    if (success)
                        return success;
                    if (le_Er == WebLicense.LICENSE_ERROR.UPDATE_NEEDED)
                    {
                        PerformUpdate();
                        return false;
                    }
                }
            }            
            return success;
        }
        /// <summary>
        /// Uses the program of the latest CheckRun, which is null before the first one; any
        /// exception from lic becomes false.
        /// </summary>
        public bool CheckFeature(string feature)
        {
           if (lic == null)
               return false;
           try
           {
               return ((lic.CheckFeature(program, feature)));
           }
           catch
           {
               return false;
           }
        }
        public bool CheckFeature(string Program,string feature)
        {
            if (lic == null)
                return false;
            try
            {
                return ((lic.CheckFeature(Program,feature)));
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Only LICENSE_CREATED or COULD_NOT_CONNECT_TO_SERVER lead to the local check, whose
        /// result then replaces chk_LE; any other request result is returned in chk_LE with false.
        /// On a grant, got_web is false only when the request result's integer value is 4.
        /// </summary>
        private bool RequestWeb(string CurProgram, int Version, ref WebLicense.LICENSE_ERROR chk_LE)
        {
            bool success = false;
            chk_LE = lic.RequestLicense();
            if ((chk_LE == WebLicense.LICENSE_ERROR.LICENSE_CREATED) || (chk_LE == WebLicense.LICENSE_ERROR.COULD_NOT_CONNECT_TO_SERVER))
            {
                int prev_Er=(int)chk_LE;
                chk_LE = lic.CheckLicense(CurProgram, Version);
                if (chk_LE == WebLicense.LICENSE_ERROR.LICENSE_GRANTED)
                {
                    success = true;
                    got_web = prev_Er == 4 ? false : true;
                    lic.SetWeb(got_web);
                }
            }
            return success;
        }
        private void PerformUpdate()
        {
            // The update starts only when the user confirms with OK; either way RunChecks reports
            // failure.
            if (MessageBox.Show(re.GetResourceString("UPDATE"), re.GetResourceString("UPDATETITLE"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
            {
                lic.Update(culture); 
            }
        }
        public void FreeLicense()
        {
            // lic is null when Init was never run or failed before creating it; the error box is
            // skipped when the latest CheckRun was silent.
            if (lic == null)
            {
                if (!silent)
                    MessageBox.Show(string.Format("{0} {1}", re.GetResourceString("UNHANDLED"), "Target: FreeLicense"), re.GetResourceString("TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            lic.FreeLicense();
        }

        private ACTIONS ShowError(WebLicense.LICENSE_ERROR err)
        {
            ACTIONS act=ACTIONS.NO_ACTION;
            string reason;
            // Maps the error to a resource key. INVALID_PARAMETER and UNHANDLED share one key, and
            // any value not listed falls back to the DENIED text.
            switch (err)
            {
                case WebLicense.LICENSE_ERROR.COULD_NOT_CONNECT_TO_SERVER:
                    reason="NOCONNECTION";
                    break;
                case WebLicense.LICENSE_ERROR.EMPTY_RESPONSE:
                    reason = "EMPTYRESPONSE";
                    break;
                case WebLicense.LICENSE_ERROR.FILE_NOT_EXIST:
                    reason = "NOTEXIST";
                    break;
                case WebLicense.LICENSE_ERROR.FILE_READING_ERROR:
                    reason = "READINGERROR";
                    break;
                case WebLicense.LICENSE_ERROR.INVALID_PARAMETER:
                    reason = "UNHANDLED";
                    break;
                case WebLicense.LICENSE_ERROR.LICENSE_DENIED:
                    reason = "DENIED";
                    break;
                case WebLicense.LICENSE_ERROR.LICENSE_EXPIRED:
                    reason = "EXPIRED";
                    break;
                case WebLicense.LICENSE_ERROR.LICENSE_NOT_LOCALLY_SAVED:
                    reason = "NOTSAVED";
                    break;
                case WebLicense.LICENSE_ERROR.LOCAL_LICENSE_EXPIRED:
                    reason = "LOCALEXPIRED";
                    break;
                case WebLicense.LICENSE_ERROR.LOCAL_LICENSE_MISMATCH:
                    reason = "MISMATCH";
                    break;
                case WebLicense.LICENSE_ERROR.TIME_HACK:
                    reason = "TIMEHACK";
                    break;
                case WebLicense.LICENSE_ERROR.UNHANDLED:
                    reason = "UNHANDLED";
                    break;
                case WebLicense.LICENSE_ERROR.VERSION_ERROR:
                    reason = "VERSIONERROR";
                    break;
                default:
                    reason = "DENIED";
                    break;
            }
            // The dialog starts with NO_ACTION, and its act field, read after it closes, becomes
            // CheckRun's instruction.
            RemoteLicense rl=new RemoteLicense(re, lic, re.GetResourceString(reason), act);
            rl.ShowDialog();
            act = rl.act;
            return act;

        }
    }
}
