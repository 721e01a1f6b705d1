/*
 * Contract for local files: test mode, and paths for the data folder, the log and the main, inner
 * and INI files. It also covers creating, clearing, zipping, unzipping, encrypting and decrypting
 * these files, keyed by user and machine ids. The operations that take an out error string return
 * false and fill that string on failure. ConfigureProxy calls CreateLocalDirectory before every
 * request.
 */
using System.Collections.Generic;
namespace LicenseVerifierLibrary.Interfaces
{
    public interface IFilesService
    {
        void SetTest(bool IsTest);
        bool IsTest();
        string GetLocalPath();
        string GetLogPath();
        string GetLogFilePath();
        string GetMainFile();
        string GetInnerFile();
        string GetIniFile();
        string UpdaterPath();

        bool CreateLocalDirectory();
        void ClearMainFile();
        void ClearInnerFile();
        bool CheckFileExists(string FilePath);
        long GetLastAccessTime(string FilePath);
        bool WriteInnerFile(string Contents, out string error);
        bool Zip_File(string MachineId, out string error);
        bool UnZip_File(string MachineId, out string error, string OutPutPath = "");
        string GetLicenseIdFromZip();
        bool EncryptFile(string UserId, long ServerTime, out string error);
        bool EncryptFile(string UserId, string MachineId, long ServerTime, out string error);
        bool DecryptFile(string UserId, out string error);
        bool DecryptFile(string UserId, string MachineId, out string error);
        bool CreateLogFile(out string error);
        bool WriteToLogFile(List<string> logs, out string error);

        bool DeleteLogFile(out string error);
    }
}
