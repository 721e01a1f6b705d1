namespace LicenseVerifierLibrary.Interfaces
{
    public interface ILogService
    {
        void Init(bool WriteInFile);
        void LogInfo(string message);
        /// <summary>
        /// writetoLER set to true marks the message for an extra error destination apart from the
        /// plain log.
        /// </summary>
        void LogError(string message, bool writetoLER = false);
        void Flush();
        void DeleteFile();
    }
}
