/*
 * Defines the VARTYPE tag values used by OLE VARIANTs, and a COM interface that late-bound clients
 * reach only through IDispatch. Through it they call each license, feature, credential, logging
 * and update operation by its fixed dispatch ID. Because callers bind by number at run time,
 * changing any DispId changes which method an existing client invokes. Parameters declared as
 * object are marshaled as VARIANT, so one slot can carry a string, an array or another type chosen
 * by the caller.
 */
using System;
using System.Runtime.InteropServices;
using System.Data;

namespace LicenseVerifierLibrary
{
    // VARIANT type constants
    internal static class VT
    {
        /// <summary>
        /// Values match the standard VARTYPE enumeration, so they can be compared directly with the
        /// vt field of a VARIANT received from COM.
        /// </summary>
        public const ushort VT_EMPTY    = 0;
        public const ushort VT_I4       = 3;
        public const ushort VT_BSTR     = 8;
        public const ushort VT_DISPATCH = 9;
        /// <summary>
        /// A VARIANT of this type holds a VARIANT_BOOL, where true is stored as -1 and false as 0.
        /// </summary>
        public const ushort VT_BOOL     = 11;
        public const ushort VT_VARIANT  = 12;
        /// <summary>
        /// This is a flag bit OR-ed with an element type rather than a type of its own; a SAFEARRAY
        /// of VARIANTs has vt 8192 | 12 = 8204.
        /// </summary>
        public const ushort VT_ARRAY    = 8192;
        /// <summary>
        /// AND-ing a vt with this mask strips the array flag and leaves the element type, so 8204
        /// &amp; 4095 gives 12.
        /// </summary>
        public const ushort VT_TYPEMASK = 4095; // 0xFFF
    }

    /// <summary>
    /// InterfaceIsIDispatch exposes the methods only through IDispatch::Invoke, with no early-bound
    /// vtable, and the Guid is the interface ID that clients query for. The parameters marked
    /// UnmanagedType.Struct below arrive as VARIANTs.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("C3D4E5F6-A7B8-6C7D-0E1F-2A3B4C5D6E7F")]
    public interface ILicenseDispatch
    {
        // Dispatch ID 1
        [DispId(1)]
        bool Initialize(bool checkINI);

        // Dispatch ID 2
        [DispId(2)]
        string GetUserID();

        // Dispatch ID 3
        [DispId(3)]
        bool SetUserID(string UserID);

        // Dispatch ID 4
        [DispId(4)]
        string GetMachineID();

        // Dispatch ID 5 — primary license check.
        [DispId(5)]
        int CPP_CheckLicense(
            string UserId,
            string ProgramName,      // BSTR - safe for IDispatch
            int VersionID
        );

        // Dispatch ID 6 — legacy alias
        [DispId(6)]
        int CheckLicense(
            string UserId,
            string ProgramName,      // BSTR - safe for IDispatch
            int VersionID
        );

        // Dispatch ID 7
        [DispId(7)]
        int CPP_GET_LICENSE(
            string UserId,
            [MarshalAs(UnmanagedType.Struct)] object ProgramName
        );

        // Dispatch ID 8
        [DispId(8)]
        int GET_LICENSE(
            string UserId,
            [MarshalAs(UnmanagedType.Struct)] object ProgramName
        );

        // Dispatch ID 9
        [DispId(9)]
        int RequestLicense(
            string UserId,
            [MarshalAs(UnmanagedType.Struct)] object ProgramName
        );

        // Dispatch ID 10
        [DispId(10)]
        bool FreeLicense(
            string UserID,
            [MarshalAs(UnmanagedType.Struct)] object ProgramName
        );

        // Dispatch ID 11
        [DispId(11)]
        bool CheckFeature(
            string userid,
            string programName,
            string FeatureName
        );

        // Dispatch ID 12
        [DispId(12)]
        int getLicenseDays(
            string UserId,
            [MarshalAs(UnmanagedType.Struct)] object Programs
        );

        // Dispatch ID 13
        [DispId(13)]
        int CheckDays(
            string UserId,
            [MarshalAs(UnmanagedType.Struct)] object Programs
        );

        // Dispatch ID 14
        [DispId(14)]
        string GetMachineName();

        // Dispatch ID 15
        [DispId(15)]
        bool SetMachineName(string machineName);

        // Dispatch ID 16
        [DispId(16)]
        System.Data.DataTable GetPrograms(string userid);

        // Dispatch ID 17
        [DispId(17)]
        object _getAllFeatures(
            string userid,
            string programName
        );

        // Dispatch ID 18
        [DispId(18)]
        string SetCredentials(
            string Username,
            string Password,
            string AdressPort,
            string Domain
        );

        // Dispatch ID 19
        [DispId(19)]
        System.Data.DataTable GetCredentials();

        // Dispatch ID 20 - void, no return
        [DispId(20)]
        void SetParams(
            int version,
            string parameters
        );

        // Dispatch ID 21
        [DispId(21)]
        bool ResetModification();

        // Dispatch ID 22
        [DispId(22)]
        bool SetLog(bool enabled);

        // Dispatch ID 23
        [DispId(23)]
        bool GetLog();

        // Dispatch ID 24
        [DispId(24)]
        string GetErrors();

        // Dispatch ID 25
        [DispId(25)]
        string GetErrorAnalysis();

        // Dispatch ID 26
        [DispId(26)]
        bool RefreshLicense();

        // Dispatch ID 27
        [DispId(27)]
        bool PerformUpdate(string culture);

        // Dispatch ID 28
        [DispId(28)]
        bool PerformUpdateNew(
            int version,
            string culture
        );
    }
}
