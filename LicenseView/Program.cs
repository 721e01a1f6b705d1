using System;
using System.Windows.Forms;

namespace LicenseView
{
    static class Program
    {
        /// <summary>
        /// Any argument starts the form with its debug list shown.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.Run(args.Length > 0 ? new VerifierForm(args[0]) : new VerifierForm());
        }
    }
}
