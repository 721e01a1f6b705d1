/*
 * Answers license questions for one user on this machine from the local license file: whether a
 * program may run, which features it has, how many days remain, and which programs are listed.
 * CheckFeature, GetAllFeatures, GetLicenseDays, GetPrograms and CheckLicense each lowercase UserId
 * and then load the file through the XML service inside a SingleGlobalInstance using block. Only
 * CheckLicense changes data. Its private ReadLicense checks the file against the user, machine,
 * program, version, expiry and a stored server-time value. If every check passes, it stamps the
 * program's last-used time and writes the file back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LicenseVerifierLibrary.Interfaces;
using LicenseVerifierLibrary.Models;
using static LicenseVerifierLibrary.Tools.Enums;
using LicenseModels.DTOs;
using Microsoft.Win32;

namespace LicenseVerifierLibrary.Files
{
    public class LicFileService : ILicFileService
    {
        /// <summary>
        /// Maximum drift allowed between registry and system clock before resetting registry.
        /// </summary>
        private static readonly TimeSpan TIME_TOLERANCE = TimeSpan.FromMinutes(5);

        private static readonly TimeSpan MAX_FUTURE_DRIFT_BEFORE_RESET = TimeSpan.FromHours(24);

        IConfigService _confSvc;
        ILogService _logSvc;
        IXMLService _xmlSvc;

        public LicFileService(IConfigService confSvc, ILogService logSvc, IXMLService xmlSvc)
        {
            _confSvc = confSvc;
            _logSvc  = logSvc;
            _xmlSvc  = xmlSvc;
        }

        /// <summary>
        /// Builds the value the CUSTOMER Guid column must equal, in the same UserId---machine id
        /// form that XMLService writes. User "u1" on machine id M gives "u1---M".
        /// </summary>
        private string GetUserIdAndMachineKey(string UserId) =>
            UserId + "---" + _confSvc.GetMachineId();

        /// <summary>
        /// Keeps the registry LOGKEY close to the real current time.
        /// Called at the start of ReadLicense.
        ///
        /// Rules:
        ///   1. If registry is missing, invalid or not ahead of now → update to now.
        ///   2. If registry is ahead of now by up to TIME_TOLERANCE → keep it.
        ///   3. If registry is ahead of now by more than TIME_TOLERANCE → reset to now.
        ///
        /// A failure here never blocks the license check.
        /// </summary>
        private CVERROR CheckAndUpdateRegistryLastSeenUtc()
        {
            try
            {
                DateTime now        = DateTime.UtcNow;
                long     nowTicks   = now.Ticks;
                long     resultTicks = nowTicks; // default: use now

                string regValue = _confSvc.Read(LicenseTime_LOGKEY, "");

                // Worked cases with now = N. A stored N + 3 minutes stays. N + 10 minutes is
                // replaced by N. N − 1 hour, zero, empty text and non-numeric text all become N.
                // The written value is therefore never earlier than now and never more than five
                // minutes ahead of it.
                if (!string.IsNullOrEmpty(regValue) &&
                    long.TryParse(regValue, out long regTicks) &&
                    regTicks > 0)
                {
                    long diffTicks = regTicks - nowTicks; // positive = registry is AHEAD of now

                    if (diffTicks > TIME_TOLERANCE.Ticks)
                    {
                        // Registry is ahead of now by more than the tolerance: reset to now.
                        resultTicks = nowTicks;
                    }
                    else if (nowTicks < regTicks)
                    {
                        // Registry is between now and now+tolerance: preserve it.
                        resultTicks = regTicks;
                    }
                }

                // Written on every pass through here, even when the value is unchanged.
                _confSvc.Write(LicenseTime_LOGKEY, resultTicks.ToString(), "");
                return CVERROR.LICENSE_GRANTED;
            }
            catch
            {
                // Never block license check on a clock update failure
                return CVERROR.LICENSE_GRANTED;
            }
        }

        /// <summary>
        /// Runs its checks in a fixed order and returns the first failing code, so a request that
        /// is both expired and for too new a version reports VERSION_ERROR. Only when every check
        /// passes does it rewrite the program's last-used time and save, so each granted check is
        /// also a write of the file. Any exception, such as an absent table or an unparsable
        /// number, is logged and reported as FILE_ERROR.
        /// </summary>
        private CVERROR ReadLicense(string UserId, string progName, int Version)
        {
            int licenseDays = 0;

            try
            {
                string userIdMachId = GetUserIdAndMachineKey(UserId);

                LicFileInfo fileInfo = _xmlSvc.LoadLicFile(UserId);
                // Returns the loader's own status, such as FILE_NOT_EXISTS, before the clock entry
                // is touched.
                if (!fileInfo.ReadOk)
                    return fileInfo.Status;

                //make sure lastSeenUtc is current and not moved backward before doing any license logic
                CheckAndUpdateRegistryLastSeenUtc();

                #region ServerTime check
                // A stored value greater than the file's SERVER time fails the check. Stored 1005
                // against file 1004 gives FILE_ERROR, and equal values pass. When nothing is
                // stored, the comparison is skipped.
                string svTime = _confSvc.Read(LicenseServerTime_LOGKEY, "");
                if (!string.IsNullOrEmpty(svTime))
                {
                    long regData = long.Parse(svTime);
                    long fileData = long.Parse(fileInfo.Data.Tables["SERVER"].Rows[0].ItemArray[1].ToString());

                    if (regData > fileData)
                        return CVERROR.FILE_ERROR;
                }
                #endregion

                #region File Checks
                // User ids compare case-insensitively through ToLower. Only the first CUSTOMER row
                // is read.
                if (!fileInfo.Data.Tables["CUSTOMER"].Rows[0].ItemArray[(int)Customer.UserId].ToString().ToLower().Equals(UserId.ToLower()))
                {
                    return CVERROR.FILE_ERROR;
                }

                // The Guid must equal UserId---machine id ignoring case, so a file written for
                // another user or on another machine fails here.
                if (!fileInfo.Data.Tables["CUSTOMER"].Rows[0].ItemArray[(int)Customer.Guid].ToString().ToUpper().Equals(userIdMachId.ToUpper()))
                {
                    return CVERROR.FILE_ERROR;
                }
                #endregion

                // Single quotes in the name are doubled so the name stays one string literal in
                // the DataTable filter. Only the first matching row is used below.
                DataRow[] progInfoRow = fileInfo.Data.Tables["Programs"].Select("ProgramName = '" + progName?.Replace("'", "''") + "'");

                #region Checks if program is not licensed
                if (progInfoRow == null || progInfoRow.Length == 0)
                    return CVERROR.LICENSE_NOT_GRANTED;
                #endregion

                #region Checks if Version input is bigger then license Version
                // A license for version 3 grants requests for versions up to 3. A request for
                // version 4 gives VERSION_ERROR.
                int ver = int.Parse(progInfoRow[0].ItemArray[(int)ProgramLic.VersionId].ToString());
                if (ver < Version)
                    return CVERROR.VERSION_ERROR;
                #endregion

                #region Gets Remaining Days
                // A Days value that is not an integer denies the license instead of throwing.
                if (!int.TryParse(progInfoRow[0].ItemArray[(int)ProgramLic.Days].ToString(), out licenseDays))
                    return CVERROR.LICENSE_NOT_GRANTED;

                // Expiry is the stored FileTime ticks, taken as UTC, plus Days. A file time at
                // noon on day D with 30 days expires at noon on day D+30, and any check after that
                // returns LICENSE_EXPIRED.
                DateTime fileTime = new DateTime(long.Parse(progInfoRow[0].ItemArray[(int)ProgramLic.FileTime].ToString()));
                fileTime = DateTime.SpecifyKind(fileTime, DateTimeKind.Utc);

                DateTime lastTime = (fileTime).AddDays(licenseDays);
                if (DateTime.UtcNow > lastTime)
                    return CVERROR.LICENSE_EXPIRED;
                #endregion

                #region Updates Local Data
                // The new last-used value defaults to now. It stays now when the stored text is
                // the "---" marker that CreateNewXML writes for programs outside its granted
                // branches, or when the stored text is not a positive number.
                long modifyTime = DateTime.UtcNow.Ticks;

                if (!progInfoRow[0].ItemArray[(int)ProgramLic.LastTimeUsed].ToString().Equals("---"))
                {
                    if (long.TryParse(progInfoRow[0].ItemArray[(int)ProgramLic.LastTimeUsed].ToString(), out long lasttime) && lasttime > 0)
                    {
                        DateTime lastTimeUsed   = DateTime.SpecifyKind(new DateTime(lasttime), DateTimeKind.Utc);
                        DateTime nowUtc         = DateTime.UtcNow;

                        // A stored last-used time more than five minutes after now is dropped in
                        // favour of now; otherwise the later of the two is kept. With now = N, a
                        // stored N + 2 minutes is kept, N − 1 day gives N, and N + 1 hour gives N.
                        if (nowUtc.Add(TIME_TOLERANCE) < lastTimeUsed)
                        {
                            modifyTime = nowUtc.Ticks;
                        }
                        else
                        {
                            modifyTime = Math.Max(nowUtc.Ticks, lastTimeUsed.Ticks);
                        }
                    }
                }

                // Each Programs row whose first column equals the chosen row's first column has
                // its whole ItemArray replaced. The first nine values are copied as text and the
                // tenth becomes the new last-used ticks. AcceptChanges then marks the rows
                // unchanged before the DataSet is written.
                for (int i = 0; i < fileInfo.Data.Tables["Programs"].Rows.Count; i++)
                {
                    if (fileInfo.Data.Tables["Programs"].Rows[i].ItemArray[0].ToString().Equals(progInfoRow[0].ItemArray[0].ToString()))
                    {
                        fileInfo.Data.Tables["Programs"].Rows[i].ItemArray = new object[] {
                                progInfoRow[0].ItemArray[0].ToString(),
                                progInfoRow[0].ItemArray[1].ToString(),
                                progInfoRow[0].ItemArray[2].ToString(),
                                progInfoRow[0].ItemArray[3].ToString(),
                                progInfoRow[0].ItemArray[4].ToString(),
                                progInfoRow[0].ItemArray[5].ToString(),
                                progInfoRow[0].ItemArray[6].ToString(),
                                progInfoRow[0].ItemArray[7].ToString(),
                                progInfoRow[0].ItemArray[8].ToString(),
                                modifyTime.ToString()
                        };

                        fileInfo.Data.AcceptChanges();
                    }
                }

                // WriteXML also advances the file's SERVER time. A failed save turns an otherwise
                // granted check into FILE_ERROR.
                if (!_xmlSvc.WriteXML(UserId, fileInfo))
                    return CVERROR.FILE_ERROR;

                #endregion

                return CVERROR.LICENSE_GRANTED;
            }
            catch (Exception ex)
            {
                _logSvc.LogError(String.Format("Failed to complete ReadLicense for program {0}. Error: {1}", progName, ex.Message), false);
                return CVERROR.FILE_ERROR;
            }
        }

        /// <summary>
        /// Returns true only if the program has a row and some Feature row has a ProgramId equal to
        /// that program's ProgId and a FeatureName equal to FeatureName with case significant. A
        /// failed read, an absent table, an unlisted program or an error all give false. Errors
        /// inside the lock are swallowed without logging, while errors outside it are logged.
        /// Expiry, version and the user and machine match are not checked here.
        /// </summary>
        public bool CheckFeature(string UserId, string programName, String FeatureName)
        {
            UserId = UserId.ToLower();

            try
            {
                //To be sure only 1 instance of application is using license file, tried to handle access exception with little delay 
                using (new SingleGlobalInstance(-1, _logSvc))
                {
                    try
                    {
                        LicFileInfo fileInfo = _xmlSvc.LoadLicFile(UserId);
                        if (!fileInfo.ReadOk)
                        {
                            _logSvc.LogError(String.Format("Failed to check feature {0} of program {1}. File read failed", FeatureName, programName), false);
                            return false;
                        }

                        if (fileInfo.Data.Tables["Programs"] == null) return false;

                        DataRow[] progInfoRow = fileInfo.Data.Tables["Programs"].Select("ProgramName = '" + programName?.Replace("'", "''") + "'");

                        //Checks if program is not licensed
                        if (progInfoRow == null || progInfoRow.Length == 0) return false;

                        if (fileInfo.Data.Tables["Feature"] != null)
                        {
                            for (int i = 0; i < fileInfo.Data.Tables["Feature"].Rows.Count; i++)
                            {
                                if (fileInfo.Data.Tables["Feature"].Rows[i].ItemArray[(int)FeatureInfo.ProgramId].ToString().Equals(progInfoRow[0].ItemArray[(int)ProgramLic.ProgId].ToString()) &&
                                     FeatureName.Equals(fileInfo.Data.Tables["Feature"].Rows[i].ItemArray[(int)FeatureInfo.FeatureName].ToString()))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    catch
                    {
                        //No Logging
                    }
                }
            }
            catch (Exception ex)
            {
                _logSvc.LogError(String.Format("Failed to check feature {0} of program {1}. Error: {2}", FeatureName, programName, ex.Message), false);
            }

            return false;
        }

        /// <summary>
        /// Returns null for a failed read, an absent Programs table, an unlisted program or an
        /// exception. It returns an empty list when the program is listed but has no Feature rows,
        /// so callers must tell these two results apart. Names come back in file order, with
        /// duplicates kept.
        /// </summary>
        public List<string> GetAllFeatures(string UserId, string programName)
        {
            UserId = UserId.ToLower();
            List<string> FeatureList = new List<string>();

            //To be sure only 1 instance of application is using license file, tried to handle access exception with little delay 
            using (new SingleGlobalInstance(-1, _logSvc))
            {
                try
                {
                    LicFileInfo fileInfo = _xmlSvc.LoadLicFile(UserId);
                    if (!fileInfo.ReadOk)
                    {
                        _logSvc.LogError(String.Format("Failed read all features. File read failed"), false);
                        return null;
                    }

                    if (fileInfo.Data.Tables["Programs"] == null) return null;

                    DataRow[] progInfoRow = fileInfo.Data.Tables["Programs"].Select("ProgramName = '" + programName?.Replace("'", "''") + "'");

                    //Checks if program is not licensed
                    if (progInfoRow == null || progInfoRow.Length == 0) return null;

                    if (fileInfo.Data.Tables["Feature"] != null)
                        for (int i = 0; i < fileInfo.Data.Tables["Feature"].Rows.Count; i++)
                            if (fileInfo.Data.Tables["Feature"].Rows[i].ItemArray[(int)FeatureInfo.ProgramId].ToString().Equals(progInfoRow[0].ItemArray[(int)ProgramLic.ProgId].ToString()))
                            {
                                FeatureList.Add(fileInfo.Data.Tables["Feature"].Rows[i].ItemArray[(int)FeatureInfo.FeatureName].ToString());
                            }
                }
                catch (Exception ex)
                {
                    _logSvc.LogError("Failed read all features. Error: " + ex.Message, false);

                    return null;
                }
            }

            return FeatureList;
        }

        /// <summary>
        /// Returns -1 unless a listed program expires within the next five days; then it returns
        /// the whole days left plus one. With 3.5 days left, diff.Days is 3 and the result is 4;
        /// with 0.2 days left the result is 1. When several programs qualify, the last one in
        /// Programs wins, because each overwrites days. Expired programs, unlisted programs and
        /// programs with five or more days left leave the value unchanged.
        /// </summary>
        public int GetLicenseDays(string UserId, string[] Programs)
        {
            UserId = UserId.ToLower();

            int days = -1;

            try
            {
                //To be sure only 1 instance of application is using license file, tried to handle access exception with little delay 
                using (new SingleGlobalInstance(-1, _logSvc))
                {
                    LicFileInfo fileInfo = _xmlSvc.LoadLicFile(UserId);
                    if (!fileInfo.ReadOk)
                    {
                        _logSvc.LogError(String.Format("Failed read days. File read failed"), false);
                        return days;
                    }

                    DateTime now = DateTime.UtcNow;

                    if (fileInfo.Data.Tables.Contains("Programs"))
                        for (int t = 0; t < Programs.Length; t++)
                        {
                            // A bad row for one program is logged and the loop moves on to the
                            // next program.
                            try
                            {
                                DataRow[] progInfoRow = fileInfo.Data.Tables["Programs"].Select("ProgramName = '" + Programs[t]?.Replace("'", "''") + "'");

                                if (progInfoRow.Length > 0)
                                {
                                    DateTime fileTime = new DateTime(long.Parse(progInfoRow[0].ItemArray[(int)ProgramLic.FileTime].ToString()));
                                    fileTime = DateTime.SpecifyKind(fileTime, DateTimeKind.Utc);

                                    int licenseDays = int.Parse(progInfoRow[0].ItemArray[(int)ProgramLic.Days].ToString());

                                    DateTime lastTime = (fileTime).AddDays(licenseDays);
                                    if (lastTime > now)
                                    {
                                        TimeSpan diff = lastTime - now;
                                        if (diff.Days < 5)
                                        {
                                            days = diff.Days + 1;
                                        }
                                        // Logs the current result for every unexpired program. For
                                        // a program with five or more days left, that is -1 or an
                                        // earlier program's count.
                                        _logSvc.LogInfo("Days left for " + Programs[t] + " are: " + days.ToString());
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                _logSvc.LogError("Failed read days. Error: " + ex.Message, false);
                            }
                        }
                }
            }
            catch (Exception ex)
            {
                _logSvc.LogError("Failed read days. Error: " + ex.Message, false);
            }

            return days;
        }

        /// <summary>
        /// Builds a table of program name, version text and days left for each Programs row with a
        /// non-empty ProgramLic.Key column. Return shapes differ: a table with no columns after a
        /// failed read, columns but no rows when Programs is absent or empty, and null on any
        /// exception, including a bad number in a single row.
        /// </summary>
        public DataTable GetPrograms(string UserId)
        {
            UserId = UserId.ToLower();

            DataTable programListTable = new DataTable();

            try
            {
                //To be sure only 1 instance of application is using license file, tried to handle access exception with little delay 
                using (new SingleGlobalInstance(-1, _logSvc))
                {
                    LicFileInfo fileInfo = _xmlSvc.LoadLicFile(UserId);
                    if (!fileInfo.ReadOk)
                    {
                        _logSvc.LogError(String.Format("Failed read programs. File read failed"), false);
                        return programListTable;
                    }

                    programListTable.Columns.Add("Program");
                    programListTable.Columns.Add("Version");
                    programListTable.Columns.Add("Days");

                    if (fileInfo.Data.Tables["Programs"] == null || fileInfo.Data.Tables["Programs"].Rows.Count == 0)
                    {
                        _logSvc.LogError(String.Format("Failed read programs. Programs table missing"), false);
                        return programListTable;
                    }

                    int licenseDays = 0;


                    for (int t = 0; t < fileInfo.Data.Tables["Programs"].Rows.Count; t++)
                    {
                        if (string.IsNullOrEmpty(fileInfo.Data.Tables["Programs"].Rows[t].ItemArray[(int)ProgramLic.Key].ToString()))
                            continue;

                        DateTime lastTime = new DateTime(long.Parse(fileInfo.Data.Tables["Programs"].Rows[t].ItemArray[(int)ProgramLic.FileTime].ToString()));
                        lastTime = DateTime.SpecifyKind(lastTime, DateTimeKind.Utc);

                        licenseDays = int.Parse(fileInfo.Data.Tables["Programs"].Rows[t].ItemArray[(int)ProgramLic.Days].ToString());
                        lastTime = lastTime.AddDays(licenseDays);

                        DateTime now = DateTime.UtcNow;

                        string leftDays;
                        // Days left are rounded, not truncated: 2.6 days shows "3", 2.4 shows "2",
                        // and an expired program shows "-". Convert.ToInt32 rounds an exact .5 to
                        // the even number.
                        if (lastTime.Ticks >= now.Ticks)
                        {
                            TimeSpan diff = lastTime - now;
                            leftDays = Convert.ToInt32(diff.TotalDays).ToString();
                        }
                        else
                            leftDays = "-";

                        programListTable.Rows.Add(fileInfo.Data.Tables["Programs"].Rows[t].ItemArray[(int)ProgramLic.ProgName].ToString(),
                                                  fileInfo.Data.Tables["Programs"].Rows[t].ItemArray[(int)ProgramLic.Version].ToString(),
                                                  leftDays);
                        programListTable.AcceptChanges();

                    }
                }
            }
            catch (Exception ex)
            {
                _logSvc.LogError("Failed read programs. Error: " + ex.Message, false);
                return null;
            }

            return programListTable;
        }

        /// <summary>
        /// Wraps ReadLicense in the lock and translates its CVERROR into LICENSE_ERROR. For
        /// example, FILE_ERROR becomes LOCAL_LICENSE_MISMATCH, and LICENSE_NOT_GRANTED and any
        /// unlisted code become LICENSE_DENIED. FILE_READING_ERROR comes only from an exception
        /// outside ReadLicense, such as one raised while taking the lock, because ReadLicense
        /// catches its own.
        /// </summary>
        public LICENSE_ERROR CheckLicense(string UserId, string ProgramName, int VersionId)
        {
            _logSvc.LogInfo("Check License process.....");

            UserId = UserId.ToLower();

            try
            {
                //To be sure only 1 instance of application is using license file, tried to handle access exception with little delay 
                using (new SingleGlobalInstance(-1, _logSvc))
                {
                    _logSvc.LogInfo("Checking Local License........Starting");


                    _logSvc.LogInfo("Reading Local License........");
                    CVERROR err = ReadLicense(UserId, ProgramName, VersionId);
                    switch (err)
                    {
                        case CVERROR.FILE_ERROR:
                            _logSvc.LogError($"Reading Local License for Program: {ProgramName}, Version {VersionId} failed ...FILE_ERROR", true);
                            return LICENSE_ERROR.LOCAL_LICENSE_MISMATCH;
                        case CVERROR.FILE_NOT_EXISTS:
                            _logSvc.LogError($"Reading Local License for Program: {ProgramName}, Version {VersionId} failed ...FILE_NOT_EXISTS", true);
                            return LICENSE_ERROR.FILE_NOT_EXIST;
                        case CVERROR.LICENSE_EXPIRED:
                            _logSvc.LogError($"Reading Local License for Program: {ProgramName}, Version {VersionId} failed ...LICENSE_EXPIRED", true);
                            return LICENSE_ERROR.LOCAL_LICENSE_EXPIRED;
                        case CVERROR.LICENSE_GRANTED:
                            _logSvc.LogInfo($"LOCAL LICENSE GRANTED for Program: {ProgramName}, Version {VersionId}");
                            return LICENSE_ERROR.LICENSE_GRANTED;
                        case CVERROR.TIME_HACK:
                            _logSvc.LogError($"Reading Local License for Program: {ProgramName}, Version {VersionId} failed ...TIME_HACK", true);
                            return LICENSE_ERROR.TIME_HACK;
                        case CVERROR.VERSION_ERROR:
                            _logSvc.LogError($"Reading Local License  for Program: {ProgramName}, Version {VersionId} failed ...VERSION_ERROR", true);
                            return LICENSE_ERROR.VERSION_ERROR;
                        case CVERROR.LICENSE_NOT_GRANTED:
                            _logSvc.LogError($"LICENSE NOT GRANTED for Program: {ProgramName}, Version {VersionId}!", true);
                            return LICENSE_ERROR.LICENSE_DENIED;
                        default:
                            return LICENSE_ERROR.LICENSE_DENIED;
                    }

                }
            }
            catch (Exception ex)
            {
                _logSvc.LogError("Reading Local License failed. Excetpion occured: " + ex.Message, true);
                return LICENSE_ERROR.FILE_READING_ERROR;
            }
        }

        /// <summary>
        /// Passes straight through to the XML service without the SingleGlobalInstance block that
        /// the query methods use.
        /// </summary>
        public bool CreateNewXML(string UserId, LicenseInfoResponseDTO licInfo) => _xmlSvc.CreateNewXML(UserId, licInfo);
    }
}
