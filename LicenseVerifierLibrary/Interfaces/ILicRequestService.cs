/*
 * Contract for requesting a license, or sending a free-license request, for a user's programs.
 */
using static LicenseVerifierLibrary.Tools.Enums;

namespace LicenseVerifierLibrary.Interfaces
{
    public interface ILicRequestService
    {
        LICENSE_ERROR RequestLicense(string UserId, string[] Programs);

        bool FreeLicense(string UserId, string[] Programs);

    }
}
