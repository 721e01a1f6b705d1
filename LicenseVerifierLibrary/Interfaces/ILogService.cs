namespace LicenseVerifierLibrary.Interfaces
{
    public interface ILogService
    {
        void Init(bool WriteInFile);
        void LogInfo(string message);
        /// <summary>
        /// writeToGeneralError set to true also stores the message as the general error, which
        /// GetErrors reports.
        /// </summary>
        void LogError(string message, bool writeToGeneralError = false);
        void Flush();
        void DeleteFile();
    }
}
