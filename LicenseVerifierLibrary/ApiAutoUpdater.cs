/*
 * Asks the licence server's update route for one program, compares the version it returns with the
 * version the updater was built with, and can download and start the installer it points to. Every
 * request makes a new HttpClient that goes through the proxy built from the stored settings
 * (AccessData over a FilesService with Crypt). The sync wrappers run the async methods on the
 * thread pool and block on them. CheckAndInstallUpdateSilently downloads only after a successful
 * check that found a newer version.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using LicenseVerifierLibrary.Connect;
using LicenseVerifierLibrary.Encryption;
using LicenseVerifierLibrary.Files;
using LicenseVerifierLibrary.Interfaces;
using LicenseVerifierLibrary.Tools;
using Newtonsoft.Json.Linq;

namespace LicenseVerifierLibrary
{
    /// <summary>
    /// A default instance, with Success false and the rest false or null, is what a failed check
    /// returns, so test Success before reading the other properties.
    /// </summary>
    public class UpdateCheckResult
    {
        public bool Success { get; set; }
        public bool UpdateAvailable { get; set; }
        public string LatestVersion { get; set; }
        public string DownloadUrl { get; set; }
    }

    /// <summary>
    /// Asks the licence server for the newest published version of a program and downloads and
    /// starts its installer.
    /// </summary>
    public class ApiAutoUpdater
    {
        private readonly string _program;
        private readonly Version _current;
        /// <summary>
        /// Field initialisers run before the constructor body, so this service already exists when
        /// the constructor hands it to AccessData.
        /// </summary>
        private readonly IFilesService _fileSvc = new FilesService(new Crypt());
        private readonly IConfigService _confSvc;

        /// <summary>
        /// The library's own updater.
        /// </summary>
        public static ApiAutoUpdater Instance { get; } =
            new ApiAutoUpdater("LicenseVerifierLibrary", Assembly.GetExecutingAssembly().GetName().Version);

        public ApiAutoUpdater(string program, Version current)
        {
            _program = program;
            _current = current;
            _confSvc = new AccessData(_fileSvc);
        }

        /// <summary>
        /// Goes through the stored proxy settings, as every server call does.
        /// </summary>
        private HttpClient Client()
        {
            // A new handler and ConfigureProxy are made per call, so the proxy is looked up again
            // for every request.
            return new HttpClient(new HttpClientHandler { Proxy = new ConfigureProxy(_confSvc, _fileSvc).GetProxy() });
        }

        /// <summary>
        /// A 200 answer carries { "Version", "DownloadUrl" }; anything else gives Success false.
        /// </summary>
        public async Task<UpdateCheckResult> CheckForUpdateAsync()
        {
            try
            {
                // The URL adds no separator, so GetBaseURL must end with '/'; for "LicenseView"
                // the route is BASE + "LicenseAuth/update/LicenseView".
                using (HttpClient http = Client())
                using (HttpResponseMessage response = await http.GetAsync(_confSvc.GetBaseURL() + "LicenseAuth/update/" + _program).ConfigureAwait(false))
                {
                    // Every non-200 answer, including a 404, counts as a failed check, not as "no
                    // update".
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        return new UpdateCheckResult();
                    }

                    JObject body = JObject.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                    string latest = (string)body["Version"];
                    return new UpdateCheckResult
                    {
                        Success = true,
                        UpdateAvailable = new Version(latest) > _current,
                        LatestVersion = latest,
                        DownloadUrl = (string)body["DownloadUrl"]
                    };
                }
            }
            catch
            {
                return new UpdateCheckResult();
            }
        }

        public bool CheckForUpdateSync()
        {
            // Task.Run takes the await off the caller's synchronisation context, so blocking with
            // GetResult on a UI thread does not deadlock.
            UpdateCheckResult result = Task.Run(() => CheckForUpdateAsync()).GetAwaiter().GetResult();
            return result.Success && result.UpdateAvailable;
        }

        /// <summary>
        /// Downloads the installer into the temp folder under its own file name and starts it.
        /// True once it has started.
        /// </summary>
        public async Task<bool> DownloadAndInstallUpdateAsync(UpdateCheckResult result, bool silent)
        {
            try
            {
                // The name comes from the URL path: ".../download/LicenseView-2.1.msi" is saved as
                // TEMP\LicenseView-2.1.msi, and a file already there is overwritten.
                string file = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(result.DownloadUrl).LocalPath));
                using (HttpClient http = Client())
                {
                    File.WriteAllBytes(file, await http.GetByteArrayAsync(result.DownloadUrl).ConfigureAwait(false));
                }
                // "/quiet" is passed only when silent. The method returns once the process has
                // started, not when the installer ends.
                Process.Start(file, silent ? "/quiet" : string.Empty);
                return true;
            }
            catch
            {
                // A null or bad DownloadUrl, a failed download or a failed start all end here as
                // false.
                return false;
            }
        }

        public void CheckAndInstallUpdateSilently()
        {
            UpdateCheckResult result = Task.Run(() => CheckForUpdateAsync()).GetAwaiter().GetResult();
            if (result.Success && result.UpdateAvailable)
            {
                // This blocks until the installer has started, and its true or false result is
                // dropped.
                Task.Run(() => DownloadAndInstallUpdateAsync(result, true)).GetAwaiter().GetResult();
            }
        }
    }
}
