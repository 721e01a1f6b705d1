/*
 * Sends TextWriter output to the Windows debugger output stream through the kernel32
 * OutputDebugString call, passing each char or string straight through.
 */
namespace LicenseVerifierLibrary
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;

    [ComVisible(false)]
    public class DebugTextWriter : TextWriter
    {
        [DllImport("kernel32.dll", SetLastError = false, EntryPoint = "OutputDebugString", CharSet = CharSet.Auto)]
        public static extern void OutputDebugString(string message);
        public override Encoding Encoding => Encoding.UTF8;
        public override void Write(char value)
        {
            OutputDebugString(value.ToString());
        }

        public override void Write(string value)
        {
            OutputDebugString(value);
        }

        public override void WriteLine(string value)
        {
            OutputDebugString(value ?? string.Empty);

            // A newline is added only when the text has none, so "ok" is followed by one while
            // text already holding a newline anywhere is sent as is; null goes out as an empty
            // string plus a newline.
            if (value == null || !value.Contains("\n"))
                OutputDebugString("\n");
        }
    }
}
