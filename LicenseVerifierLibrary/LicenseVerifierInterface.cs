/*
 * COM-visible dispatch interface through which non-.NET clients call the license verifier. It
 * covers license requests and checks, features, days, program lists, proxy credentials, user and
 * machine names, logging, updates and error texts. Results are plain int, bool, string or
 * DataTable values, and program lists arrive as object, which COM marshals as a VARIANT.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using static LicenseVerifierLibrary.Tools.Enums;
using System.Data;
using LicenseVerifierLibrary.Interfaces;
using LicenseVerifierLibrary.Files;
namespace LicenseVerifierLibrary
{
    /// <summary>
    /// The Guid fixes the interface identity for registered COM clients. Changing it, or reordering
    /// members, can break clients already bound to this interface, so new members belong at the
    /// end.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("B3E27C0A-4C18-4F9C-9C6B-9D33D7F2B7A1")]

    public interface LicenseVerifierInterface
    {
        int CPP_GET_LICENSE(string UserId, object ProgramName);
        int GET_LICENSE(string UserId, object ProgramName);
        int RequestLicense(string UserId, object ProgramName);
        int CPP_CheckLicense(string UserId, string ProgramName, int VersionID);
        int CheckLicense(string UserId, string ProgramName, int VersionID);
        bool CheckFeature(string userid, string programName, string FeatureName);
        bool FreeLicense(string UserID, object ProgramName);
        bool PerformUpdate(string culture);
        bool PerformUpdateNew(int version, string culture);

        int getLicenseDays(string UserId, object Programs);
        int CheckDays(string UserId, object Programs);
        string GetMachineID();
        DataTable GetPrograms(string userid);
        DataTable GetProgramsFromServer(string userid);
        object _getAllFeatures(string userid, string programName);
        string SetCredentials(string Username, string Password, string AdressPort, string Domain);
        DataTable GetCredentials();
        bool SetUserID(string UserID);
        string GetUserID();
        bool SetMachineName(string Name);
        string GetMachineName();
        void SetParams(int version, string parameters);
        bool ResetModification();
        bool Initialize(bool bUseIni);
        bool SetLog(bool log);
        bool GetLog();
        string GetErrors();
        string GetErrorAnalysis();
        bool RefreshLicense();
    }
}
