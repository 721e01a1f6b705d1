/*
 * Contract for the local license file: checking a program license or a feature, listing programs
 * and features, totalling license days, and writing a new XML file from a server reply. The
 * nullable annotations mark the program and feature lookups that may return null.
 */
using System.Collections.Generic;
using System.Data;
using LicenseModels.DTOs;
using LicenseVerifierLibrary.Tools;

namespace LicenseVerifierLibrary.Files
{
    public interface ILicFileService
    {

#nullable enable
        LicenseVerifierLibrary.Tools.Enums.LICENSE_ERROR CheckLicense(string UserId, string ProgramName, int VersionId);
        DataTable? GetPrograms(string UserId);
        List<string>? GetAllFeatures(string UserId, string programName);
        bool CheckFeature(string UserId, string programName, string FeatureName);
        int GetLicenseDays(string UserId, string[] Programs);
        bool CreateNewXML(string UserId, LicenseInfoResponseDTO licInfo);


    }
}
