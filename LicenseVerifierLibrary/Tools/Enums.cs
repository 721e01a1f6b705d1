namespace LicenseVerifierLibrary.Tools
{
    /// <summary>
    /// Result codes, licence XML column positions and settings keys shared by the library.
    /// </summary>
    public static class Enums
    {
        /// <summary>
        /// Same names and numbers as CheckLicense's WebLicense.LICENSE_ERROR, which maps the
        /// returned int back with SwitchToError.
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
        }

        public enum CVERROR
        {
            FILE_NOT_EXISTS,
            FILE_ERROR,
            LICENSE_GRANTED,
            LICENSE_NOT_GRANTED,
            LICENSE_EXPIRED,
            VERSION_ERROR,
            TIME_HACK
        }

        /// <summary>
        /// Column positions of the licence XML tables, in the order XMLService.CreateNewXML
        /// writes the elements.
        /// </summary>
        public enum Customer { UserId, Guid }

        public enum Server { ServerName, ServerTime }

        public enum ProgramLic { ProgId, ProgName, Version, VersionId, Key, Desc, Days = 7, FileTime, LastTimeUsed }

        public enum FeatureInfo { ProgramId, FeatureName = 2 }

        public const string TimeOut_LOGKEY = "TimeOut";
        public const string Logging_LOGKEY = "Logging";
        public const string MachineName_LOGKEY = "MachineName";
        public const string ProxyUsername_LOGKEY = "ProxyUsername";
        public const string ProxyPassword_LOGKEY = "ProxyPassword";
        public const string ProxyAddress_LOGKEY = "ProxyAddress";
        public const string ProxyDomain_LOGKEY = "ProxyDomain";
        public const string GeneralError_LOGKEY = "GeneralError";
        public const string UserId_LOGKEY = "UserId";
        public const string ErrorAnalysis_LOGKEY = "ErrorAnalysis";
        public const string LicenseServerTime_LOGKEY = "LicenseVerifierLibrary_Server";
        public const string LicenseTime_LOGKEY = "LicenseVerifierLibrary_key";
        public const string AutoUpdater_LOGKEY = "AutoUpdater";
        public const string LicenseView_LOGKEY = "LicenseView";
    }
}
