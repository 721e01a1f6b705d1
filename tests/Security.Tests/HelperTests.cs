/*
 * Smoke tests of two helpers: DebugTextWriter only has to take a line and a character and then
 * dispose without throwing. The splash form is found among Application.OpenForms by its
 * statusLabel control.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using LicenseVerifierLibrary;
using LicenseVerifierLibrary.Tools;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The library's public helpers for host programs.
    /// </summary>
    public class HelperTests
    {
        [Fact]
        public void DebugTextWriterReachesTheDebugOutput()
        {
            using (DebugTextWriter writer = new DebugTextWriter())
            {
                writer.WriteLine("debug line");
                writer.Write('x');
            }
        }

        [Fact]
        public void TheSplashScreenShowsItsStatusUntilClosed()
        {
            SplashScreenHelper.ShowSplash("Loading licence");
            Form splash = Application.OpenForms.Cast<Form>().Single(form => form.Controls.ContainsKey("statusLabel"));
            Assert.Equal("Loading licence", splash.Controls["statusLabel"].Text);

            SplashScreenHelper.SetStatus("Checking licence");
            // This polls every 100 ms, up to 50 times (about 5 s), because the new status may not
            // show at once.
            for (int i = 0; i < 50 && splash.Controls["statusLabel"].Text != "Checking licence"; i++)
                Thread.Sleep(100);
            Assert.Equal("Checking licence", splash.Controls["statusLabel"].Text);

            SplashScreenHelper.CloseSplash();
            // CloseSplash must have disposed the form by the time it returns.
            Assert.True(splash.IsDisposed);
        }
    }
}
