/*
 * Hashes the text as UTF-8 with MD5 and writes the 16 digest bytes as 32 lower-case hex digits,
 * two per byte through "x2".
 */
using System.Security.Cryptography;
using System.Text;

namespace LicenseVerifierLibrary.Encryption
{
    public static class DTHasher
    {
        /// <summary>
        /// Lower-case hex MD5 of the text.
        /// </summary>
        public static string GetStringMD5Hash(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text)))
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
