/*
 * Contract for loading a user's XML license file as LicFileInfo, creating it from a server reply,
 * and writing it back.
 */
using static LicenseVerifierLibrary.Tools.Enums;

namespace LicenseVerifierLibrary.Interfaces
{
    public interface IXMLService
    {
        Models.LicFileInfo LoadLicFile(string UserId);
        bool CreateNewXML(string UserId, LicenseModels.DTOs.LicenseInfoResponseDTO licInfo);
        bool WriteXML(string UserId, Models.LicFileInfo fileInfo);
    }
}
