using System;
using LicenseVerifierLibrary.Encryption;
using LicenseVerifierLibrary.Interfaces;
using LicenseVerifierLibrary.Properties;

namespace LicenseVerifierLibrary.Tools
{
    /// <summary>
    /// AccessData - Provides access to License configuration data from INI file or registry.
    /// </summary>
    public class AccessData : LicenseVerifierLibrary.Interfaces.IConfigService
    {
        private ModifyRegistry mr;
        private IniFile ini;
        private bool useIniFile = true;

        #region Constructor

        public AccessData(IFilesService _fileSvc)
        {
            // The field copy taken here is not consulted by Read or Write, which always try the
            // INI file first; GetUseINI reports the stored setting.
            useIniFile = Settings.Default.UseINI;
            ini = new IniFile(_fileSvc.GetIniFile());
            mr = new ModifyRegistry();
        }

        #endregion
        #region public methods

        /// <summary>
        /// Reads value from ini file or registry.
        /// </summary>
        /// <param name="KeyName"></param>
        /// <returns></returns>
        public string Read(string KeyName, string IniKeyCategory="")
        {
            string result = "<no value>";

            // An empty category means the "License" section, so Read(k) and Read(k, "License") hit
            // the same entry.
            result = ini.IniReadValue(String.IsNullOrEmpty(IniKeyCategory) ? "License" : IniKeyCategory, KeyName);

            if (String.IsNullOrEmpty(result))
            {
                // Only reached when the INI entry is missing or empty. The registry path ignores
                // the category and always starts from the registry SubKey.
                result = mr.Read(mr.SubKey + @"\" + KeyName);
                if (!String.IsNullOrEmpty(result))
                {
                    // Copies a registry hit into the INI section that was asked for, so later
                    // reads are served from the file. Write also rewrites the registry value.
                    Write(KeyName, result, IniKeyCategory);//transfer to NEW ini config file
                }
            }

            // Callers get String.Empty, never null, when neither store has a value.
            if (!String.IsNullOrEmpty(result))
                return result;

            return String.Empty;
        }

        /// <summary>
        /// Retrieve Key from models.ini [AutoUpdater] 
        /// </summary>
        /// <param name="KeyName"></param>
        /// <returns></returns>
        public string ReadUpdater(string KeyName)
        {
            return Read(KeyName, Enums.AutoUpdater_LOGKEY);
        }

        /// <summary>
        /// Retrieve Key from models.ini [LicenseView] 
        /// </summary>
        /// <param name="KeyName"></param>
        /// <returns></returns>
        public string ReadLicenseView(string KeyName)
        {
            return Read(KeyName, Enums.LicenseView_LOGKEY);
        }

        /// <summary>
        /// Writes value to ini file and registry
        /// </summary>
        /// <param name="KeyName"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool Write(string KeyName, object value, string IniKeyCategory = "")
        {
            // value must not be null, since ToString is called on it. The INI file always receives
            // the text form.
            bool bResult = ini.IniWriteValue(String.IsNullOrEmpty(IniKeyCategory) ? "License" : IniKeyCategory, KeyName, value.ToString());

            // The registry is written only if the INI write succeeded. It goes under the registry
            // SubKey whatever the category.
            return (bResult && mr.Write(KeyName, value));
        }

        /// <summary>
        /// Writes value to ini file and registry
        /// </summary>
        /// <param name="KeyName"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool WriteLicenseView(string KeyName, object value)
        {
            bool RetVal = Write(KeyName, value, Enums.LicenseView_LOGKEY);
            Console.WriteLine("LVF : AccessData::WriteLicenseView key {0} returned: {1}", KeyName, (RetVal) ? "true" : "false");
            return RetVal;
        }

        public void SetUseINI(bool UseINI)
        {
            useIniFile = UseINI;
            // Only the in-memory setting changes here.
            Settings.Default.UseINI = UseINI;
        }

        public bool GetUseINI()
        {
            return Settings.Default.UseINI;
        }

        /// <summary>
        /// Return the base URL for this license transaction
        /// </summary>
        /// <returns></returns>
        public string GetBaseURL()
        {
            return LocalBackendHelper.GetBaseURL(Settings.Default.BaseURL);
        }

        /// <summary>
        /// Returns the request sub URL for this license transaction
        /// </summary>
        /// <returns></returns>
        public string GetRequestSubURL()
        {
            return Settings.Default.RequestURL;
        }

        /// <summary>
        /// Returns the free sub URL for this license transaction
        /// </summary>
        /// <returns></returns>
        public string GetFreeSubURL()
        {
            return Settings.Default.FreeURL;
        }

        /// <summary>
        /// Returns the numeric machine ID for this machine
        /// </summary>
        /// <returns></returns>
        public string GetMachineId()
        {
            CheckSum cs = new CheckSum();
            // The checksum is taken over the upper-cased id text, while the returned id keeps its
            // ToString form. A checker must upper-case the part before the last "-" before
            // recomputing.
            cs.add(MachineID.mGetNewGUID().ToString().ToUpper());

            return (MachineID.mGetNewGUID().ToString() + "-" + cs.get().ToString());
        }

        #endregion
    }
}
