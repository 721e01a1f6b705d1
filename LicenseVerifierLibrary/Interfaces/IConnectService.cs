/*
 * Contract that ConnectService fulfils for LicRequestService: an online check plus license,
 * free-license and assigned-program calls. In ConnectService, null or false signal any failure.
 */
using System.Collections.Generic;

namespace LicenseVerifierLibrary.Interfaces
{
    public interface IConnectService
    {
        bool IsConnectedToInternet();

        LicenseModels.DTOs.LicenseInfoResponseDTO SendLicenseRequest(string LicenseId, LicenseModels.DTOs.RequestLicenseDTO request);
        bool SendFreeLicenseRequest(string LicenseId, LicenseModels.DTOs.FreeLicenseDTO request);

        System.Collections.Generic.List<LicenseModels.DTOs.LicProgramDTO> GetAssignedPrograms(string LicenseId);
    }
}
