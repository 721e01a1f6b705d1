/*
 * Checks License's stored settings: user id, machine name and id, proxy credentials, logging,
 * timeout and error text. They are kept in models.ini under LocalFolder, and a registry copy is
 * used when the file loses a value. Reading a value back through a second, new License shows it
 * was written to the store, not only held in memory. The proxy and error tests build AccessData
 * over FilesService with Crypt, as the library does, so they read and write the same keys that
 * License uses.
 */
using System.Data;
using System.IO;
using System.Net;
using LicenseVerifierLibrary;
using LicenseVerifierLibrary.Connect;
using LicenseVerifierLibrary.Encryption;
using LicenseVerifierLibrary.Files;
using LicenseVerifierLibrary.Tools;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// License's settings jobs: the values are kept in LocalApplicationData/VELVORIX/models.ini.
    /// </summary>
    public class SettingsTests : TestHome
    {
        private readonly License license = new License();

        /// <summary>
        /// The file is read again on each access, so an assertion sees its current contents.
        /// </summary>
        private static string Ini => File.ReadAllText(Path.Combine(LocalFolder, "models.ini"));

        [Fact]
        public void UserIdIsStoredLowerCasedAndTrimmed()
        {
            // An empty store gives an empty string, not null.
            Assert.Equal(string.Empty, license.GetUserID());
            Assert.True(license.SetUserID("  Alice "));

            Assert.Equal("alice", license.GetUserID());
            Assert.Contains("UserId=alice", Ini);
            // A new License sees the value, so it was written to the store.
            Assert.Equal("alice", new License().GetUserID());
        }

        [Fact]
        public void SettingsFallBackToTheRegistryWhenTheIniLosesThem()
        {
            license.SetUserID("alice");
            // Only the file is deleted; the registry key survives until TestHome clears it after
            // the test.
            File.Delete(Path.Combine(LocalFolder, "models.ini"));

            Assert.Equal("alice", new License().GetUserID());
            // Reading the value from the registry also writes it back into a new models.ini.
            Assert.Contains("UserId=alice", Ini);
        }

        [Fact]
        public void MachineNameIsStoredLowerCasedAndTrimmed()
        {
            Assert.Equal(string.Empty, license.GetMachineName());
            Assert.True(license.SetMachineName(" Office-PC "));
            Assert.Equal("office-pc", license.GetMachineName());
            // A null name is refused with false.
            Assert.False(license.SetMachineName(null));
        }

        [Fact]
        public void MachineIdIsTheMachineGuidWithItsChecksum()
        {
            string id = license.GetMachineID();
            string guid = MachineID.mGetNewGUID().ToString();

            // The id has the form machine GUID, dash, checksum.
            Assert.StartsWith(guid + "-", id);
            // Each License gives the same id, so it comes from the machine and is not random.
            Assert.Equal(id, new License().GetMachineID());
            // The checksum part after the GUID and the dash is not "0".
            Assert.NotEqual(id.Substring(guid.Length + 1), "0");
        }

        [Fact]
        public void CredentialsAreStoredAndBuildTheRequestProxy()
        {
            // On success SetCredentials returns the string "ok", not a bool.
            Assert.Equal("ok", license.SetCredentials("bob", "secret", "http://127.0.0.1:3128", "corp"));

            DataRow row = license.GetCredentials().Rows[0];
            Assert.Equal(new object[] { "bob", "secret", "http://127.0.0.1:3128", "corp", "" }, row.ItemArray);

            FilesService files = new FilesService(new Crypt());
            WebProxy proxy = Assert.IsType<WebProxy>(new ConfigureProxy(new AccessData(files), files).GetProxy());
            NetworkCredential credential = (NetworkCredential)proxy.Credentials;
            // The port comes from the stored address; 3128 here.
            Assert.Equal(3128, proxy.Address.Port);
            Assert.Equal("bob", credential.UserName);
            // The stored domain becomes the Domain of the network credential.
            Assert.Equal("corp", credential.Domain);
        }

        [Fact]
        public void WithoutAProxyAddressTheSystemProxyIsUsed()
        {
            license.SetCredentials("", "", "", "");

            FilesService files = new FilesService(new Crypt());
            // With an empty address, the proxy carries the very same DefaultNetworkCredentials
            // instance.
            Assert.Same(CredentialCache.DefaultNetworkCredentials, new ConfigureProxy(new AccessData(files), files).GetProxy().Credentials);
        }

        [Fact]
        public void LoggingWritesTheLogFileOnlyAfterInitializeWithLoggingOn()
        {
            string log = Path.Combine(LocalFolder, "Log", "log.txt");
            // Logging is off when nothing is stored.
            Assert.False(license.GetLog());
            license.Initialize(false);
            // The check fails because there is no licence; with logging off, it writes no log
            // file.
            license.CheckFeature("alice", "ProgA", "Export");
            Assert.False(File.Exists(log));

            // The stored flag takes effect only after the next Initialize.
            Assert.True(license.SetLog(true));
            Assert.True(license.GetLog());
            license.Initialize(false);
            license.CheckFeature("alice", "ProgA", "Export");

            // Once logging is on, the failed check writes a line naming both the feature and the
            // program.
            Assert.Contains("Failed to check feature Export of program ProgA", File.ReadAllText(log));
        }

        [Fact]
        public void TimeOutStoresItsDefaultOnFirstRead()
        {
            // The first read returns DefaultTimeOut and also writes it to the file as 10000.
            Assert.Equal(License.DefaultTimeOut, license.TimeOut);
            Assert.Contains("TimeOut=10000", Ini);
            license.TimeOut = 500;
            // The setter writes to the file, so a new License reads 500.
            Assert.Equal(500, new License().TimeOut);
        }

        [Fact]
        public void ErrorsJoinTheStatusAndTheActivationError()
        {
            AccessData conf = new AccessData(new FilesService(new Crypt()));
            Assert.Equal(string.Empty, license.GetErrors());

            conf.Write(Enums.ErrorAnalysis_LOGKEY, "Y");
            // With only an activation error, the text has no status part and no separator.
            Assert.Equal("Activation Error: Y", license.GetErrors());

            conf.Write(Enums.GeneralError_LOGKEY, "X");
            // With both errors, the status comes first, then " --- ", then the activation error.
            Assert.Equal("License status: X --- Activation Error: Y", license.GetErrorAnalysis());
        }

        [Fact]
        public void ResetClearsErrorsCountersAndTheLog()
        {
            AccessData conf = new AccessData(new FilesService(new Crypt()));
            conf.Write(Enums.GeneralError_LOGKEY, "X");
            conf.Write(Enums.LicenseServerTime_LOGKEY, "7");
            license.SetLog(true);
            license.Initialize(false);
            license.CheckFeature("alice", "ProgA", "Export");
            Assert.True(File.Exists(Path.Combine(LocalFolder, "Log", "log.txt")));

            // Resetting clears the general error, sets the server-time counter to an empty string
            // and deletes the log file.
            Assert.True(license.ResetModification());

            Assert.Equal(string.Empty, license.GetErrors());
            Assert.Equal(string.Empty, conf.Read(Enums.LicenseServerTime_LOGKEY));
            Assert.False(File.Exists(Path.Combine(LocalFolder, "Log", "log.txt")));
        }
    }
}
