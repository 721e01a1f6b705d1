/*
 * Runs the library's server-facing calls against the local server process that the StandInServer
 * fixture starts on port 5000. That server refuses every licence and offers installers from its
 * Updates folder. xUnit shares one fixture across the whole class but creates a new ServerTests
 * for each test, so the constructor empties the shared Updates folder. It then initializes a
 * License and stores a user id. The updater tests poll the log written by the separate updater
 * process.
 */
using System;
using System.IO;
using System.Threading;
using LicenseVerifierLibrary;
using Xunit;
using static LicenseVerifierLibrary.Tools.Enums;

namespace Security.Tests
{
    /// <summary>
    /// The server-facing jobs against the licence server stand-in, which refuses every licence.
    /// </summary>
    public class ServerTests : TestHome, IClassFixture<StandInServer>
    {
        /// <summary>
        /// This is the one fixture instance shared by every test in the class.
        /// </summary>
        private readonly StandInServer server;
        private readonly License license = new License();

        public ServerTests(StandInServer server)
        {
            this.server = server;
            // Installers left by an earlier test would change the version checks, which decide by
            // the files present in this folder.
            foreach (string update in Directory.GetFiles(server.Updates))
                File.Delete(update);
            license.Initialize(false);
            license.SetUserID("alice");
        }

        /// <summary>
        /// The log lies under LocalFolder, which TestHome deletes before each test, so an earlier
        /// test's log cannot satisfy the wait.
        /// </summary>
        private static string UpdaterLog => Path.Combine(LocalFolder, "UpdaterLog", "AutoUpdater.log");

        /// <summary>
        /// The updater runs in its own process; waits for its log to hold the text.
        /// </summary>
        private static string WaitForUpdaterLog(string text)
        {
            // The loop polls 100 times at 100 ms, about ten seconds in all. It returns the whole
            // log once the text appears; the file is read again, so the returned text may be
            // longer than what matched.
            for (int i = 0; i < 100; i++)
            {
                if (File.Exists(UpdaterLog) && File.ReadAllText(UpdaterLog).Contains(text))
                    return File.ReadAllText(UpdaterLog);
                Thread.Sleep(100);
            }
            // Throwing instead of returning makes a failure name the text that never appeared.
            throw new TimeoutException("The updater log never held " + text);
        }

        [Fact]
        public void RequestingALicenceIsRefused()
        {
            // The user id is accepted in mixed case. With two programs refused, the stored status
            // names ProgB, the last one in the array.
            Assert.Equal((int)LICENSE_ERROR.LICENSE_DENIED, license.GET_LICENSE("Alice", new object[] { "ProgA", "ProgB" }));
            Assert.Equal("License status: License for program ProgB DENIED. Due to failure in retrieving data from database.", license.GetErrors());

            // The CPP_ variant takes a string array, and RequestLicense takes a single program;
            // both return the same denied code.
            Assert.Equal((int)LICENSE_ERROR.LICENSE_DENIED, license.CPP_GET_LICENSE("alice", new[] { "ProgC" }));
            Assert.Equal((int)LICENSE_ERROR.LICENSE_DENIED, license.RequestLicense("alice", "ProgD"));
            Assert.Contains("ProgD DENIED", license.GetErrors());
            // No licence file is written when every program is refused.
            Assert.False(File.Exists(LicenceFile));
        }

        [Fact]
        public void CheckingWithoutALocalFileTriesTheServer()
        {
            // With no local file the check asks the server. The return code stays FILE_NOT_EXIST,
            // and the server's refusal appears only in the error text.
            Assert.Equal((int)LICENSE_ERROR.FILE_NOT_EXIST, license.CPP_CheckLicense("alice", "ProgA", 1));
            Assert.Equal("License status: Failed to download license for ProgA. Server returned: LICENSE_DENIED", license.GetErrors());
        }

        [Fact]
        public void FreeingHoldsNoSeat()
        {
            // No seat was ever taken, so freeing returns false.
            Assert.False(license.FreeLicense("alice", new object[] { "ProgA" }));
        }

        [Fact]
        public void ProgramsFromTheServerAreAnEmptyTable()
        {
            // Even with no rows, the table has its columns, and the first one is named "Program".
            System.Data.DataTable programs = license.GetProgramsFromServer("alice");
            Assert.Equal(0, programs.Rows.Count);
            Assert.Equal("Program", programs.Columns[0].ColumnName);
        }

        [Fact]
        public void RefreshingRequestsAllProgramsOfTheStoredUser()
        {
            // RefreshLicense uses the stored user id; it returns false both with the id set,
            // because the server refuses it, and with the id cleared.
            Assert.False(license.RefreshLicense());
            license.SetUserID("");
            Assert.False(license.RefreshLicense());
        }

        [Fact]
        public void PerformUpdateStartsTheUpdaterWithItsInstructions()
        {
            // The updater logs the culture it was given and the instruction file with the argument
            // true.
            Assert.True(license.PerformUpdateNew(2012, "el"));
            string log = WaitForUpdaterLog("<Culture>el</Culture>");
            Assert.Contains("LicenseUpdate.xml true", log);

            // With a null argument the updater is sent Update.ini, and the culture logged is en.
            Assert.True(license.PerformUpdate(null));
            Assert.Contains("Culture = en", WaitForUpdaterLog("Update.ini"));

            Assert.False(license.PerformUpdateNew(2013, "en"));
        }

        [Fact]
        public void ANewerVersionIsFoundDownloadedAndStarted()
        {
            // The real updater executable is offered under version 99.1, so when it is downloaded
            // and started it writes the updater log that is awaited below.
            File.Copy(Path.Combine(Environment.GetEnvironmentVariable("ProgramFiles(x86)"), "VELVORIX", "LicenseTools", "AutoUpdater.exe"),
                Path.Combine(server.Updates, "LicenseVerifierLibrary-99.1.exe"));
            // An older 5.0 file is also present, so the check must pick the highest version rather
            // than just any file.
            File.WriteAllText(Path.Combine(server.Updates, "LicenseVerifierLibrary-5.0.exe"), "older");

            // Result blocks until the asynchronous check has finished.
            UpdateCheckResult result = ApiAutoUpdater.Instance.CheckForUpdateAsync().Result;
            Assert.True(result.Success && result.UpdateAvailable);
            Assert.Equal("99.1", result.LatestVersion);

            ApiAutoUpdater.Instance.CheckAndInstallUpdateSilently();
            WaitForUpdaterLog("AutoUpdater /quiet");
            // The installer is downloaded into the temp folder under its offered file name.
            Assert.True(File.Exists(Path.Combine(Path.GetTempPath(), "LicenseVerifierLibrary-99.1.exe")));
        }

        [Fact]
        public void LicenseViewChecksForItsOwnUpdates()
        {
            // LicenseView's own check looks only at LicenseView installers, so the check returns
            // false until one is added.
            Assert.False(LicenseView.ApiUpdater.Instance.CheckForUpdateSync());
            File.WriteAllText(Path.Combine(server.Updates, "LicenseView-99.0.exe"), "installer");
            Assert.True(LicenseView.ApiUpdater.Instance.CheckForUpdateSync());
        }

        [Fact]
        public void NoNewerVersionNoUpdate()
        {
            // With an empty Updates folder, the synchronous check returns false and the
            // asynchronous one reports Success as false.
            Assert.False(ApiAutoUpdater.Instance.CheckForUpdateSync());
            Assert.False(ApiAutoUpdater.Instance.CheckForUpdateAsync().Result.Success);

            // A lower version makes the check succeed but report no update available.
            File.WriteAllText(Path.Combine(server.Updates, "LicenseVerifierLibrary-0.9.exe"), "older");
            UpdateCheckResult result = ApiAutoUpdater.Instance.CheckForUpdateAsync().Result;
            Assert.True(result.Success);
            Assert.False(result.UpdateAvailable);
        }
    }
}
