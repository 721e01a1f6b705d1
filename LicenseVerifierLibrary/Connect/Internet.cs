/*
 * Asks the Windows WinINet API whether the machine reports a connection; the connection-type flags
 * it returns are discarded.
 */
using System.Runtime.InteropServices;

namespace LicenseVerifierLibrary.Connect
{
    class Internet
    {

        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int Description, int ReservedValue);
        public static bool IsConnectedToInternet()
        {
            int Desc;
            return InternetGetConnectedState(out Desc, 0);
        }

    }
}
