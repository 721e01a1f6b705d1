/*
 * Wraps a license-verifier object that is loaded at runtime and drives it entirely through
 * reflection, looking up each library method by name. The constructor finds the assembly, first
 * through the ProgID held in settings and otherwise by loading it from the install path. It then
 * creates the instance and can optionally call Initialize. Most public methods invoke one library
 * method with the stored userid and programs. Failures become fallback values, or a message box
 * unless silent, and integer codes from the library are turned into LICENSE_ERROR by
 * SwitchToError.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace CheckLicense
{
    public class WebLicense
    {

        private Object _Instance;
        private Resourcer re;

        /// <summary>
        /// Values run 0 to 11 in declaration order and 12 is skipped. VERSION_ERROR is pinned to
        /// 13, so INVALID_PARAMETER is 14, EMPTY_RESPONSE 15 and UNHANDLED 16.
        /// </summary>
        public enum LICENSE_ERROR : int
        {
            LICENSE_NOT_LOCALLY_SAVED = 0,
            LICENSE_CREATED,
            LICENSE_DENIED,
            LICENSE_EXPIRED,
            COULD_NOT_CONNECT_TO_SERVER,
            UPDATE_NEEDED,
            FILE_READING_ERROR,
            FILE_NOT_EXIST,
            LOCAL_LICENSE_MISMATCH,
            LOCAL_LICENSE_EXPIRED,
            TIME_HACK,
            LICENSE_GRANTED,
            VERSION_ERROR = 13,
            INVALID_PARAMETER,
            EMPTY_RESPONSE,
            UNHANDLED
        };

        public void SetWeb(bool _web)
        {
            got_web = _web;
        }

        /// <summary>
        /// Only the local field changes and the library is not told; SetNewUserID is the call that
        /// also updates the library.
        /// </summary>
        public void SetUserID(string _userid)
        {
            userid = _userid;
        }

        private bool m_useIni = false;
        /// <summary>
        /// Any exception while locating or creating the instance is caught, so _Instance stays
        /// null. Later calls then fail and fall into their own catch blocks, except Update and
        /// Reset, which have none and throw to the caller.
        /// </summary>
        public WebLicense (Resourcer m_re, bool Silent, string[] Programs, bool useIni)
        {
            re = m_re;
            silent = Silent;
            programs = Programs;
            m_useIni = useIni;

            // A default Resourcer is created when none is passed, because every error message box
            // reads its strings from re.
            if (re == null)
            {
                re = new Resourcer();
            }
            try
            {
                System.Reflection.Assembly assembly = null;
                System.Type _t = null;
                // Mono has no registered ProgIDs and throws where Windows returns null.
                try { _t = Type.GetTypeFromProgID(Properties.Settings.Default.LVFGacFullName); } catch (NotImplementedException) { }
                // The ProgID result is accepted only when the returned type's full name matches
                // the configured name exactly. A null or different type falls through to loading
                // the DLL from the install path.
                if (_t != null && _t.FullName.Equals(Properties.Settings.Default.LVFGacFullName))
                {
                    assembly = _t.Assembly;
                }
                else
                {
                    string LVFPath = DirectoryManager.GetLVFInstallFullPath();

                    assembly = Assembly.LoadFrom(LVFPath);
                }
                // The type name is matched case-insensitively. If the assembly has no such type,
                // CreateInstance returns null rather than throwing.
                _Instance =
                    assembly.CreateInstance(Properties.Settings.Default.LVFGacFullName, true, BindingFlags.CreateInstance, null, null, null, null);
                // Initialize is reached only when useIni is true, so it is always passed true. If
                // _Instance is null, SetUseIni catches the failure and returns false, which
                // triggers the message box unless silent.
                if (useIni)
                {
                    if (!SetUseIni() && !silent)
                    {
                        MessageBox.Show(string.Format("{0} {1}", re.GetResourceString("UNHANDLED"), "Failed to intialize Ini usage"), re.GetResourceString("TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (Exception)
            {
                if (!silent)
                {
                    MessageBox.Show(string.Format("{0} {1}", re.GetResourceString("UNHANDLED"), "Failure in COM. Target: Instance"), re.GetResourceString("TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        ~WebLicense()
        {
        }

        /// <summary>
        /// Passes the stored userid and programs to the library's FreeLicense.
        /// </summary>
        public void FreeLicense()
        {
            try
            {
                // When construction failed, the instance is created again through the fixed ProgID
                // rather than the settings value. If that ProgID is not registered, _t is null,
                // and the resulting exception is caught below.
                if (_Instance == null)
                {
                    System.Type _t = Type.GetTypeFromProgID("LicenseVerifierLibrary.License");
                    System.Reflection.Assembly assembly = _t.Assembly;
                    _Instance =
                        assembly.CreateInstance(_t.FullName, true, BindingFlags.CreateInstance, null, null, null, null);
                    System.Reflection.MethodInfo method = _Instance.GetType().GetMethod("FreeLicense");
                    object[] obj = { userid, programs };
                    method.Invoke(_Instance, obj);
                }
                else
                {
                    System.Reflection.MethodInfo method = _Instance.GetType().GetMethod("FreeLicense");
                    object[] obj = { userid, programs };
                    method.Invoke(_Instance, obj);
                }
            }
            catch (Exception)
            {                
                if (!silent)
                {
                    System.Windows.Forms.MessageBox.Show(string.Format("{0} {1}", re.GetResourceString("UNHANDLED"), "Failure in COM. Target: FreeLicense"), re.GetResourceString("TITLE"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// The local userid is replaced only when the library returns true. A false result or any
        /// exception leaves it unchanged and returns false.
        /// </summary>
        public bool SetNewUserID(string newUserId)
        {
            try
            {
                System.Reflection.MethodInfo method = _Instance.GetType().GetMethod("SetUserID");
                object[] obj = { newUserId };
                if ((bool)method.Invoke(_Instance, obj))
                {
                    userid = newUserId;
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True means only that the invoke did not throw; whatever the library method returns is
        /// ignored.
        /// </summary>
        public bool SetParams(int Version, string parameters)
        {
            try
            {
                System.Reflection.MethodInfo method = _Instance.GetType().GetMethod("SetParams");
                object[] obj = { Version, parameters };
                method.Invoke(_Instance, obj);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private bool SetUseIni()
        {
            try
            {
                System.Reflection.MethodInfo method = _Instance.GetType().GetMethod("Initialize");
                object[] obj = { m_useIni };
                method.Invoke(_Instance, obj);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The ID is read from the library on each call. Any failure, including a null _Instance,
        /// yields "n/a".
        /// </summary>
        public string GetGuid()
        {
            try
            {
                return (string)_Instance.GetType().GetMethod("GetMachineID").Invoke(_Instance, null);
            }
            catch
            {
                return "n/a";
            }
        }

        /// <summary>
        /// Unlike GetGuid and GetUserID, failure here returns an empty string rather than "n/a".
        /// </summary>
        public string GetMachineName()
        {
            try
            {
                return (string)_Instance.GetType().GetMethod("GetMachineName").Invoke(_Instance, null);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Reads the ID held by the library, which can differ from the local userid set through
        /// SetUserID.
        /// </summary>
        public string GetUserID()
        {
            try
            {
                return (string)_Instance.GetType().GetMethod("GetUserID").Invoke(_Instance, null);
            }
            catch
            {
                return "n/a";
            }
        }

        /// <summary>
        /// Requests licenses for the whole programs list. Any exception, including a non-int
        /// result, maps to COULD_NOT_CONNECT_TO_SERVER, whereas CheckLicense maps the same failures
        /// to UNHANDLED.
        /// </summary>
        public LICENSE_ERROR RequestLicense()
        {
            try
            {
                System.Reflection.MethodInfo method = _Instance.GetType().GetMethod("GET_LICENSE");
                object[] obj = { userid, programs};
                object result = method.Invoke(_Instance, obj);
                return SwitchToError(((int)result));
            }
            catch (Exception)
            {
                if (!silent)
                {
                    System.Windows.Forms.MessageBox.Show(string.Format("{0} {1}", re.GetResourceString("UNHANDLED"), "Failure in COM. Target: Request"), re.GetResourceString("TITLE"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
                return LICENSE_ERROR.COULD_NOT_CONNECT_TO_SERVER;
            }
        }

        /// <summary>
        /// No try block, so a null _Instance or a missing method throws straight to the caller.
        /// </summary>
        public void Update(string culture)
        {
            object[] obj = { 2012, culture };
            _Instance.GetType().GetMethod("PerformUpdateNew").Invoke(_Instance, obj);
        }

        public void Reset()
        {
            _Instance.GetType().GetMethod("ResetModification").Invoke(_Instance, null);
        }

        /// <summary>
        /// These two fields hold the arguments reused by FreeLicense, RequestLicense and CheckDays.
        /// userid comes from SetUserID or SetNewUserID, and programs only from the constructor.
        /// </summary>
        string userid;  //cause we need to use it
        string[] programs;  //cause we need to use it
        bool silent, got_web;

        /// <summary>
        /// Checks a single program and version passed in by the caller rather than the stored
        /// programs list. The user is still the stored userid.
        /// </summary>
        public LICENSE_ERROR CheckLicense(string prog_to_req, int version)
        {
            try
            {
                System.Reflection.MethodInfo method = _Instance.GetType().GetMethod("CheckLicense");
                object[] obj = { userid, prog_to_req, version };
                object result = method.Invoke(_Instance, obj);
                return SwitchToError((int)result);
            }
            catch (Exception)
            {
                if (!silent)
                {
                    System.Windows.Forms.MessageBox.Show(string.Format("{0} {1}", re.GetResourceString("UNHANDLED"), "Failure in COM. Target: Check"), re.GetResourceString("TITLE"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
                return LICENSE_ERROR.UNHANDLED;
            }
        }

        /// <summary>
        /// Returns false both when the library denies the feature and when the call fails, so
        /// callers cannot tell the two apart.
        /// </summary>
        public bool CheckFeature(string program, string feature)
        {
            try
            {
                System.Reflection.MethodInfo method = _Instance.GetType().GetMethod("CheckFeature");
                object[] obj = { userid, program, feature };
                object result = method.Invoke(_Instance, obj);
                return (bool)result;
            }
            catch (Exception)
            {
                if (!silent)
                {
                    System.Windows.Forms.MessageBox.Show(string.Format("{0} {1}", re.GetResourceString("UNHANDLED"), "Failure in COM. Target: CheckFeature"), re.GetResourceString("TITLE"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
                return false;
            }
        }

        /// <summary>
        /// Any failure returns -5 with no message box, even when silent is false.
        /// </summary>
        public int CheckDays()
        {
            try
            {
                System.Reflection.MethodInfo method = _Instance.GetType().GetMethod("getLicenseDays");
                object[] obj = { userid, programs };
                object result = method.Invoke(_Instance, obj);
                return (int)result;
            }
            catch (Exception)
            {
                return -5;
            }
        }

        /// <summary>
        /// Maps library codes one to one onto matching enum values; for example, 11 becomes
        /// LICENSE_GRANTED and 13 becomes VERSION_ERROR. Codes with no case, such as 12, 16,
        /// negatives or anything above 16, all become COULD_NOT_CONNECT_TO_SERVER, so UNHANDLED
        /// never comes out of this method.
        /// </summary>
        public LICENSE_ERROR SwitchToError(int error)
        {
            LICENSE_ERROR ret_val;
            switch (error)
            {
                case 0:
                    ret_val = LICENSE_ERROR.LICENSE_NOT_LOCALLY_SAVED;
                    break;
                case 1:
                    ret_val = LICENSE_ERROR.LICENSE_CREATED;
                    break;
                case 2:
                    ret_val = LICENSE_ERROR.LICENSE_DENIED;
                    break;
                case 3:
                    ret_val = LICENSE_ERROR.LICENSE_EXPIRED;
                    break;
                case 4:
                    ret_val = LICENSE_ERROR.COULD_NOT_CONNECT_TO_SERVER;
                    break;
                case 5:
                    ret_val = LICENSE_ERROR.UPDATE_NEEDED;
                    break;
                case 6:
                    ret_val = LICENSE_ERROR.FILE_READING_ERROR;
                    break;
                case 7:
                    ret_val = LICENSE_ERROR.FILE_NOT_EXIST;
                    break;
                case 8:
                    ret_val = LICENSE_ERROR.LOCAL_LICENSE_MISMATCH;
                    break;
                case 9:
                    ret_val = LICENSE_ERROR.LOCAL_LICENSE_EXPIRED;
                    break;
                case 10:
                    ret_val = LICENSE_ERROR.TIME_HACK;
                    break;
                case 11:
                    ret_val = LICENSE_ERROR.LICENSE_GRANTED;
                    break;
                case 13:
                    ret_val = LICENSE_ERROR.VERSION_ERROR;
                    break;
                case 14:
                    ret_val = LICENSE_ERROR.INVALID_PARAMETER;
                    break;
                case 15:
                    ret_val = LICENSE_ERROR.EMPTY_RESPONSE; 
                    break;
                default:
                    ret_val = LICENSE_ERROR.COULD_NOT_CONNECT_TO_SERVER;
                    break;
            }
            return ret_val;
        }

        /// <summary>
        /// Returns whatever error text the library's GetErrors returns, or an empty string if the
        /// call fails.
        /// </summary>
        public string GetErrorAnalysis()
        {
            try
            {
                return (string)_Instance.GetType().GetMethod("GetErrors").Invoke(_Instance, null);
            }
            catch
            {
                return string.Empty;
            }
        }
    } //END CLASS

} //END NAMESPACE
