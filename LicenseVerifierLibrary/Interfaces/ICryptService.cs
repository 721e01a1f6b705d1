/*
 * Declares the file encryption and hashing operations that Crypt implements, with legacy and
 * machine-ID key variants for each direction.
 */
namespace LicenseVerifierLibrary.Interfaces
{
    public interface ICryptService
    {
        string EnCrypt(string UserId, string FilePath);

        string EnCrypt(string UserId, string MachineId, string FilePath);

        string DeCrypt(string UserId, string FilePath);

        string DeCrypt(string UserId, string MachineId, string FilePath);

        string GetStringHash(string input);
    }
}
