/*
 * Builds the LVF install folder and DLL path under the 32-bit Program Files folder, with folder
 * and file names taken from Settings.
 */
using CheckLicense.Properties;
using System;

namespace CheckLicense
{
    class DirectoryManager
    {
        static string ProgramFilesx86()
        {
            // A 64-bit process (8-byte IntPtr), or a 32-bit process on 64-bit Windows that sees
            // PROCESSOR_ARCHITEW6432, uses ProgramFiles(x86); otherwise ProgramFiles is the 32-bit
            // folder.
            if (8 == IntPtr.Size || (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
            {
                return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }

            return Environment.GetEnvironmentVariable("ProgramFiles");
        }
        public static string GetLVFInstallFolder()
        {
            return String.Format("{0}\\{1}\\{2}", ProgramFilesx86(), Settings.Default.CCSFolderName, Settings.Default.LVFFolderName);
        }
        public static string GetLVFInstallFullPath()
        {
            return String.Format("{0}\\{1}", GetLVFInstallFolder(), Settings.Default.LVFDllName);
        }
    }
}
