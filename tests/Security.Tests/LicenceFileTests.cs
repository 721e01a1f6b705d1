/*
 * Runs License against local licence files made by WriteLicence, or by HandleResponse on replies
 * built by hand. It checks CheckLicense's codes, the days, programs and features read back, and
 * the text GetErrors keeps. xUnit makes a new class object, and so a new License, for each test.
 * LicenceFile and LocalFolder come from TestHome.
 */
using System;
using System.Data;
using System.IO;
using LicenseModels.DTOs;
using LicenseModels.Tools;
using LicenseVerifierLibrary;
using LicenseVerifierLibrary.Interfaces;
using Xunit;
using static LicenseVerifierLibrary.Tools.Enums;

namespace Security.Tests
{
    /// <summary>
    /// The local licence file rules, on files built through LicRequestService.HandleResponse.
    /// No server runs, so every download the checks attempt fails.
    /// </summary>
    public class LicenceFileTests : TestHome
    {
        private readonly License license = new License();

        [Fact]
        public void AGrantedLicenceIsCheckedFromTheEncryptedZippedFile()
        {
            // Only the encrypted file is left behind; no plain License.xml stays in the local
            // folder.
            Assert.Equal(LICENSE_ERROR.LICENSE_CREATED, WriteLicence(30));

            Assert.True(File.Exists(LicenceFile));
            Assert.False(File.Exists(Path.Combine(LocalFolder, "License.xml")));
            // "Alice" passes on the same file as "alice", so the user name is matched without
            // regard to case.
            Assert.Equal((int)LICENSE_ERROR.LICENSE_GRANTED, license.CheckLicense("Alice", "ProgA", 3));
            // Version 2 is below the licensed 3.0 and passes; version 4 fails further down.
            Assert.Equal((int)LICENSE_ERROR.LICENSE_GRANTED, license.CPP_CheckLicense("alice", "ProgA", 2));
            Assert.Equal("License status: Connection successful!", license.GetErrors());
        }

        [Fact]
        public void MissingFileOrProgramOrBadArguments()
        {
            Assert.Equal((int)LICENSE_ERROR.FILE_NOT_EXIST, license.CheckLicense("alice", "ProgA", 3));
            // With no file, the checker tries a download that fails, and the message names the
            // program.
            Assert.Contains("Failed to download license for ProgA", license.GetErrors());

            WriteLicence(30);
            // A program missing from the file, an empty user and a negative version are all
            // refused as LICENSE_DENIED.
            Assert.Equal((int)LICENSE_ERROR.LICENSE_DENIED, license.CheckLicense("alice", "ProgB", 3));
            Assert.Equal((int)LICENSE_ERROR.LICENSE_DENIED, license.CheckLicense("", "ProgA", 3));
            Assert.Equal((int)LICENSE_ERROR.LICENSE_DENIED, license.CheckLicense("alice", "ProgA", -1));
        }

        [Fact]
        public void ExpiredLicence()
        {
            // Zero days means the licence is expired at once, and GetPrograms shows "-" in place
            // of a day count.
            WriteLicence(0);
            Assert.Equal((int)LICENSE_ERROR.LOCAL_LICENSE_EXPIRED, license.CheckLicense("alice", "ProgA", 3));
            Assert.Equal("-", license.GetPrograms("alice").Rows[0]["Days"]);
        }

        [Fact]
        public void HigherVersionThanLicensed()
        {
            WriteLicence(30);
            // Version 4 is above the licensed 3.0.
            Assert.Equal((int)LICENSE_ERROR.VERSION_ERROR, license.CheckLicense("alice", "ProgA", 4));
        }

        [Fact]
        public void AnotherUsersFileIsAMismatch()
        {
            WriteLicence(30);
            // Another user's key nearly always fails the decryption (a mismatch); the rare garbage
            // that passes it fails to parse, which LoadLicFile reports as no file.
            Assert.Contains(license.CheckLicense("bob", "ProgA", 3), new[] { (int)LICENSE_ERROR.LOCAL_LICENSE_MISMATCH, (int)LICENSE_ERROR.FILE_NOT_EXIST });
            // The failed check as bob leaves alice's file usable.
            Assert.Equal((int)LICENSE_ERROR.LICENSE_GRANTED, license.CheckLicense("alice", "ProgA", 3));
        }

        [Fact]
        public void AnotherMachinesFileIsAMismatch()
        {
            // The file is written under OtherMachine's machine ID, so the real machine's check is
            // a mismatch.
            RequestService(conf => new OtherMachine(conf)).HandleResponse("alice", new[] { "ProgA" }, Grant(30));

            Assert.True(File.Exists(LicenceFile));
            Assert.Equal((int)LICENSE_ERROR.LOCAL_LICENSE_MISMATCH, license.CheckLicense("alice", "ProgA", 3));
        }

        [Fact]
        public void AnOlderCopyOfTheFileIsRefused()
        {
            WriteLicence(30);
            // The granted check below changes what the checker expects, so writing back the
            // earlier bytes counts as a mismatch until ResetModification clears that.
            byte[] older = File.ReadAllBytes(LicenceFile);
            Assert.Equal((int)LICENSE_ERROR.LICENSE_GRANTED, license.CheckLicense("alice", "ProgA", 3));
            File.WriteAllBytes(LicenceFile, older);

            Assert.Equal((int)LICENSE_ERROR.LOCAL_LICENSE_MISMATCH, license.CheckLicense("alice", "ProgA", 3));

            Assert.True(license.ResetModification());
            Assert.Equal((int)LICENSE_ERROR.LICENSE_GRANTED, license.CheckLicense("alice", "ProgA", 3));
        }

        [Fact]
        public void TestModeUsesTheTestFolder()
        {
            WriteLicence(30);
            // " TRUE " still turns test mode on, so the value is trimmed and matched without case.
            // "false" switches it off again.
            license.SetParams(1, " TRUE ");
            Assert.Equal((int)LICENSE_ERROR.FILE_NOT_EXIST, license.CheckLicense("alice", "ProgA", 3));

            license.SetParams(1, "false");
            Assert.Equal((int)LICENSE_ERROR.LICENSE_GRANTED, license.CheckLicense("alice", "ProgA", 3));
        }

        [Fact]
        public void FeaturesOfALicensedProgram()
        {
            WriteLicence(30, "Export", "Print");

            Assert.True(license.CheckFeature("alice", "ProgA", "Export"));
            // Feature names are case-sensitive, unlike the user name. An unlicensed program gives
            // false and a null list.
            Assert.False(license.CheckFeature("alice", "ProgA", "export"));
            Assert.False(license.CheckFeature("alice", "ProgB", "Export"));
            Assert.Equal(new[] { "Export", "Print" }, license._getAllFeatures("alice", "ProgA"));
            Assert.Null(license._getAllFeatures("alice", "ProgB"));
        }

        [Fact]
        public void DaysAreReportedOnlyUnderFive()
        {
            WriteLicence(3);
            Assert.Equal(3, license.getLicenseDays("alice", "ProgA"));
            // CheckDays takes the programs as objects and reports ProgA's 3 days although ProgB
            // has no entry.
            Assert.Equal(3, license.CheckDays("alice", new object[] { "ProgB", "ProgA" }));

            WriteLicence(30);
            // 30 days is not under five, so -1 is reported; a null program list also gives -1.
            Assert.Equal(-1, license.getLicenseDays("alice", new[] { "ProgA" }));
            Assert.Equal(-1, license.getLicenseDays("alice", null));
        }

        [Fact]
        public void ProgramsOfTheLocalFile()
        {
            // With no file, GetPrograms gives an empty table rather than failing.
            Assert.Equal(0, license.GetPrograms("alice").Rows.Count);
            WriteLicence(30);

            DataRow row = license.GetPrograms("alice").Rows[0];
            // The row holds name, version and days as strings: "ProgA", "3.0", "30".
            Assert.Equal(new object[] { "ProgA", "3.0", "30" }, row.ItemArray);
        }

        [Fact]
        public void ARenewedLicenceKeepsItsIssueTime()
        {
            WriteLicence(3);
            LicenseInfoResponseDTO renewal = Grant(30);
            renewal.LicensedProgs[0].Status = (int)Responses.LICENSE.VALID_LICENSE;

            // The renewal grants 30 days, yet 3 remain, because the entry keeps its first issue
            // time.
            Assert.Equal(LICENSE_ERROR.LICENSE_CREATED, RequestService().HandleResponse("alice", new[] { "ProgA" }, renewal));
            Assert.Equal(3, license.getLicenseDays("alice", "ProgA"));
        }

        [Fact]
        public void LimitsAndDenialsAreRecordedForGetErrors()
        {
            LicenseInfoResponseDTO reply = new LicenseInfoResponseDTO();
            // Machine names in ErrorAnalysis are split on ":::". The message lists each PC with
            // the programs that name it: PC1 for both, PC2 for ProgA only.
            reply.LicensedProgs.Add(new LicenseResposne { Program = "ProgA", Status = (int)Responses.LICENSE.MACHINE_LIMIT_REACHED, ErrorAnalysis = "PC1:::PC2" });
            reply.LicensedProgs.Add(new LicenseResposne { Program = "ProgB", Status = (int)Responses.LICENSE.USER_LIMIT_REACHED, ErrorAnalysis = "PC1" });
            reply.LicensedProgs.Add(new LicenseResposne { Program = "ProgC", Status = (int)Responses.LICENSE.LICENSE_EXPIRED });

            Assert.Equal(LICENSE_ERROR.LICENSE_DENIED, RequestService().HandleResponse("alice", new[] { "ProgA", "ProgB", "ProgC" }, reply));
            // The expired program's message comes first, then the combined limit message.
            Assert.Equal("License status: License for program ProgC has EXPIRED --- Activation Error: " +
                "Maximum Seats limit and Maximum PCs limit detected. Active PCs: PC1 (ProgA, ProgB), PC2 (ProgA)", license.GetErrors());
            // A reply that grants nothing writes no file.
            Assert.False(File.Exists(LicenceFile));
        }

        [Fact]
        public void WithoutTheServerRequestsCannotConnect()
        {
            // With no server, a request gives COULD_NOT_CONNECT_TO_SERVER, a free gives false and
            // the program list is null.
            Assert.Equal((int)LICENSE_ERROR.COULD_NOT_CONNECT_TO_SERVER, license.GET_LICENSE("alice", "ProgA"));
            Assert.False(license.FreeLicense("alice", "ProgA"));
            Assert.Null(license.GetProgramsFromServer("alice"));
        }

        [Fact]
        public void AReplyNotOkIsAConnectionFailure()
        {
            LicenseInfoResponseDTO reply = new LicenseInfoResponseDTO { IsOk = false, Error = "Empty Machine id" };
            // IsOk false is treated as a connection failure, whatever the Error text says.
            Assert.Equal(LICENSE_ERROR.COULD_NOT_CONNECT_TO_SERVER, RequestService().HandleResponse("alice", new[] { "ProgA" }, reply));
        }

        /// <summary>
        /// The settings store of a machine with another machine ID.
        /// </summary>
        private class OtherMachine : IConfigService
        {
            private readonly IConfigService conf;
            public OtherMachine(IConfigService conf) { this.conf = conf; }
            /// <summary>
            /// A fixed ID in place of this machine's; every other member forwards to the wrapped
            /// store.
            /// </summary>
            public string GetMachineId() => Guid.Empty + "-0";
            public string Read(string KeyName, string IniKeyCategory = "") => conf.Read(KeyName, IniKeyCategory);
            public string ReadUpdater(string KeyName) => conf.ReadUpdater(KeyName);
            public string ReadLicenseView(string KeyName) => conf.ReadLicenseView(KeyName);
            public bool Write(string KeyName, object value, string IniKeyCategory = "") => conf.Write(KeyName, value, IniKeyCategory);
            public bool WriteLicenseView(string KeyName, object value) => conf.WriteLicenseView(KeyName, value);
            public void SetUseINI(bool UseINI) => conf.SetUseINI(UseINI);
            public bool GetUseINI() => conf.GetUseINI();
            public string GetBaseURL() => conf.GetBaseURL();
            public string GetRequestSubURL() => conf.GetRequestSubURL();
            public string GetFreeSubURL() => conf.GetFreeSubURL();
        }
    }
}
