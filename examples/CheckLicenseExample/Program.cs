// What a client program does to check its licence with CheckLicense.
// Usage: CheckLicenseExample.exe [silent]
using System;
using CheckLicense;

namespace CheckLicenseExample
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // Only an exact, case-sensitive first argument "silent" turns silent mode on; any
            // other argument leaves it off.
            bool silent = args.Length > 0 && args[0] == "silent";
            Check check = new Check();

            Console.WriteLine("Init: " + check.Init(new[] { "ProgA", "ProgB" }, "en"));
            // GetLastError is read straight after CheckRun, so the code printed belongs to that
            // check.
            Console.WriteLine("CheckRun ProgA 1: " + check.CheckRun("ProgA", 1, true, silent) + " (" + check.GetLastError() + ")");
            Console.WriteLine("CheckFeature Export: " + check.CheckFeature("Export"));
            check.FreeLicense();
            Console.WriteLine("FreeLicense: done");
        }
    }
}
