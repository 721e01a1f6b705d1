/*
 * Contract for settings storage: reading and writing keys, optionally under an INI category, and
 * switching INI use. It also supplies the machine id and the base and sub URLs that ConnectService
 * combines into request addresses.
 */
namespace LicenseVerifierLibrary.Interfaces
{
    public interface IConfigService
    {
        string Read(string KeyName, string IniKeyCategory = "");
        string ReadUpdater(string KeyName);
        string ReadLicenseView(string KeyName);
        bool Write(string KeyName, object value, string IniKeyCategory = "");
        bool WriteLicenseView(string KeyName, object value);
        string GetMachineId();
        void SetUseINI(bool UseINI);
        bool GetUseINI();
        string GetBaseURL();
        string GetRequestSubURL();
        string GetFreeSubURL();
    }
}
