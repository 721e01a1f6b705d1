/*
 * Reads and writes key values in one INI file through the kernel32 private-profile calls, with the
 * file path fixed at construction.
 */
namespace LicenseVerifierLibrary
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    class IniFile
    {
        public string path;

        [DllImport("kernel32")]
        private static extern int WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal,int size, string filePath);

        public IniFile(string INIPath)
        {
            this.path = INIPath;
        }

        public bool IniWriteValue(string Section, string Key, string Value)
        {
            try
            {
                // Creating the parent folder is best effort: any failure is swallowed and the
                // write is still attempted, so the return value of the API call alone decides
                // success.
                string dir = System.IO.Path.GetDirectoryName(this.path);
                if (!string.IsNullOrEmpty(dir) && !System.IO.Directory.Exists(dir))
                {
                    System.IO.Directory.CreateDirectory(dir);
                }
            }
            catch { }

            return (WritePrivateProfileString(Section, Key, Value, this.path) > 0);
        }

        public string IniReadValue(string Section, string Key)
        {
            try
            {
                int size = 2048;
                StringBuilder temp = new StringBuilder(size);

                // Missing keys yield the empty default, values longer than the 2048-character
                // buffer come back cut off, and surrounding whitespace is trimmed.
                GetPrivateProfileString(Section, Key, "", temp, size, this.path);
                return temp.ToString().Trim();
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
