/*
 * Builds the web proxy used for license server calls from stored settings. GetProxy first seeds
 * any missing proxy settings with empty values and makes sure the local directory exists. It then
 * uses a configured address with its credentials, or falls back to the system proxy with the
 * default network credentials; any exception yields null.
 */
using System.Net;
using LicenseVerifierLibrary.Interfaces;
using static LicenseVerifierLibrary.Tools.Enums;

namespace LicenseVerifierLibrary.Connect
{
    public class ConfigureProxy
    {
        private IConfigService _confSvc;
        private IFilesService _fileSvc;
        public ConfigureProxy(IConfigService confSvc, IFilesService fileSvc)
        {
            _confSvc = confSvc;
            _fileSvc = fileSvc;
        }

        public IWebProxy GetProxy()
        {
            try
            {
                // A null read means the address key has never been written, so the proxy keys and
                // the general error are seeded as empty strings. UserId is written only when it is
                // empty, so an existing id is kept.
                if (_confSvc.Read(ProxyAddress_LOGKEY) == null)
                {
                    _confSvc.Write(ProxyUsername_LOGKEY, string.Empty);
                    _confSvc.Write(ProxyPassword_LOGKEY, string.Empty);
                    _confSvc.Write(ProxyAddress_LOGKEY, string.Empty);
                    _confSvc.Write(ProxyDomain_LOGKEY, string.Empty);
                    _confSvc.Write(GeneralError_LOGKEY, string.Empty);
                    if (string.IsNullOrEmpty(_confSvc.Read(UserId_LOGKEY)))
                    {
                        _confSvc.Write(UserId_LOGKEY, string.Empty);
                    }
                }
                _fileSvc.CreateLocalDirectory();
                IWebProxy result = null;
                bool proxyAdded = false;
                // An address left empty by the seeding above skips this block and falls through to
                // the system proxy.
                if (!string.IsNullOrEmpty(_confSvc.Read(ProxyAddress_LOGKEY)))
                {
                    string address = _confSvc.Read(ProxyAddress_LOGKEY);
                    string username = _confSvc.Read(ProxyUsername_LOGKEY);
                    string password = _confSvc.Read(ProxyPassword_LOGKEY);
                    string domain = _confSvc.Read(ProxyDomain_LOGKEY);
                    if (!string.IsNullOrEmpty(address))
                    {
                        // Missing credential parts become empty strings, so a proxy given only an
                        // address still gets a NetworkCredential of ("", "", "").
                        if (string.IsNullOrEmpty(username))
                        {
                            username = "";
                        }
                        if (string.IsNullOrEmpty(domain))
                        {
                            domain = "";
                        }
                        if (string.IsNullOrEmpty(password))
                        {
                            password = "";
                        }
                        result = new WebProxy(address)
                        {
                            Credentials = new NetworkCredential(username, password, domain)
                        };
                        proxyAdded = true;
                    }
                }
                if (!proxyAdded)
                {
                    // Reached whenever no address is configured: the operating system's proxy is
                    // used with the credentials of the current security context.
                    result = WebRequest.GetSystemWebProxy();
                    result.Credentials = CredentialCache.DefaultNetworkCredentials;
                }
                return result;
            }
            catch
            {
                // Any failure, including a settings or directory error, gives null; ConnectService
                // passes that value straight into RestClientOptions.Proxy.
                return null;
            }
        }
    }
}
