/*
 * Tests the CheckLicense client wrapper: Init's argument checks, falling back to the local licence
 * file when no server answers, the test-mode switch, and SwitchToError's mapping of numbers. With
 * the StandInServer fixture it also tests a denied run and the free request it sends. The local
 * file comes from WriteLicence, for the user set first with SetUserID.
 */
using System;
using System.Linq;
using CheckLicense;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// CheckLicense as a client program uses it: WebLicense loads the library from the install
    /// path, since Mono has no registered ProgIDs.
    /// </summary>
    public class CheckLicenseTests : TestHome
    {
        [Fact]
        public void InitRefusesAnEmptyProgramList()
        {
            Assert.False(new Check().Init(new string[0], "en"));
            Assert.False(new Check().Init(null, "en", false));
            // A Check that was never initialised refuses a run.
            Assert.False(new Check().CheckRun("ProgA", 1));
        }

        [Fact]
        public void WithoutTheServerTheLocalLicenceDecides()
        {
            new LicenseVerifierLibrary.License().SetUserID("alice");
            Check check = new Check();
            Assert.True(check.Init(new[] { "ProgA" }, "en"));
            // No licence file exists yet and no server answers, so the run fails with
            // FILE_NOT_EXIST.
            Assert.False(check.CheckRun("ProgA", 3, true, true));
            Assert.Equal(WebLicense.LICENSE_ERROR.FILE_NOT_EXIST, check.GetLastError());

            // A 30-day grant with the feature Export lets a new Check pass version 3 and find
            // Export, but not the feature Print, which was never granted.
            WriteLicence(30, "Export");
            check = new Check();
            check.Init(new[] { "ProgA" }, "en", true);
            Assert.True(check.CheckRun("ProgA", 3, true, true));
            Assert.Equal(WebLicense.LICENSE_ERROR.LICENSE_GRANTED, check.GetLastError());
            Assert.True(check.CheckFeature("Export"));
            Assert.False(check.CheckFeature("ProgA", "Print"));
        }

        [Fact]
        public void TestModeChecksTheTestFolder()
        {
            new LicenseVerifierLibrary.License().SetUserID("alice");
            WriteLicence(30);
            Check check = new Check();
            check.Init(new[] { "ProgA" }, "en");

            // true.ToString() is "True". Test mode looks in the test folder, which holds no file,
            // so the run fails even though a licence was written.
            Assert.True(check.SetParameters(1, true.ToString()));
            Assert.False(check.CheckRun("ProgA", 3, false, true));
            Assert.Equal(WebLicense.LICENSE_ERROR.FILE_NOT_EXIST, check.GetLastError());
        }

        [Fact]
        public void SwitchToErrorMapsEveryCode()
        {
            WebLicense lic = new WebLicense(null, true, new[] { "ProgA" }, false);
            // Each code except UNHANDLED maps back to itself. -1, 12 and 16 are not mapped and
            // fall back to COULD_NOT_CONNECT_TO_SERVER.
            foreach (WebLicense.LICENSE_ERROR code in Enum.GetValues(typeof(WebLicense.LICENSE_ERROR)).Cast<WebLicense.LICENSE_ERROR>().Where(c => c != WebLicense.LICENSE_ERROR.UNHANDLED))
                Assert.Equal(code, lic.SwitchToError((int)code));
            foreach (int unknown in new[] { -1, 12, 16 })
                Assert.Equal(WebLicense.LICENSE_ERROR.COULD_NOT_CONNECT_TO_SERVER, lic.SwitchToError(unknown));
        }
    }

    public class CheckLicenseServerTests : TestHome, IClassFixture<StandInServer>
    {
        private readonly StandInServer server;

        public CheckLicenseServerTests(StandInServer server)
        {
            this.server = server;
        }

        [Fact]
        public void ASilentRunIsDeniedByTheServerAndFreesThroughTheLibrary()
        {
            new LicenseVerifierLibrary.License().SetUserID("alice");
            Check check = new Check();
            Assert.True(check.Init(new[] { "ProgA", "ProgB" }, "en"));

            Assert.False(check.CheckRun("ProgA", 1, true, true));
            Assert.Equal(WebLicense.LICENSE_ERROR.LICENSE_DENIED, check.GetLastError());

            check.FreeLicense();
            Assert.True(server.Printed(line => line.StartsWith("POST LicenseAuth/free") && line.Contains("\"userId\":\"alice\"")));
        }
    }
}
