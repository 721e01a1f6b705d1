using System;
using System.Security.Cryptography;
using System.Text;

namespace LicenseVerifierLibrary.Encryption
{
    public static class MachineID
    {
        /// <summary>
        /// The Guid of this machine, the MD5 of its name, so every call gives the same value and
        /// the licence file stays bound to it.
        /// </summary>
        public static Guid mGetNewGUID()
        {
            using (MD5 md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName)));
            }
        }
    }
}
