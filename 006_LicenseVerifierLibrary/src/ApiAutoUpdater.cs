using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using LicenseVerifierLibrary.Properties;
using LicenseVerifierLibrary.Tools;
using Newtonsoft.Json.Linq;

namespace LicenseVerifierLibrary
{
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
        private static readonly HttpClient _http = new HttpClient();
        private readonly string _program;
        private readonly Version _current;

        /// <summary>
        /// The library's own updater.
        /// </summary>
        public static ApiAutoUpdater Instance { get; } =
            new ApiAutoUpdater("LicenseVerifierLibrary", Assembly.GetExecutingAssembly().GetName().Version);

        public ApiAutoUpdater(string program, Version current)
        {
            _program = program;
            _current = current;
        }

        /// <summary>
        /// A 200 answer carries { "Version", "DownloadUrl" }; anything else gives Success false.
        /// </summary>
        public async Task<UpdateCheckResult> CheckForUpdateAsync()
        {
            try
            {
                string url = LocalBackendHelper.GetBaseURL(Settings.Default.BaseURL) + "LicenseAuth/update/" + _program;
                using (HttpResponseMessage response = await _http.GetAsync(url).ConfigureAwait(false))
                {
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
                string file = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(result.DownloadUrl).LocalPath));
                byte[] data = await _http.GetByteArrayAsync(result.DownloadUrl).ConfigureAwait(false);
                File.WriteAllBytes(file, data);
                Process.Start(file, silent ? "/quiet" : string.Empty);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public void CheckAndInstallUpdateSilently()
        {
            UpdateCheckResult result = Task.Run(() => CheckForUpdateAsync()).GetAwaiter().GetResult();
            if (result.Success && result.UpdateAvailable)
            {
                Task.Run(() => DownloadAndInstallUpdateAsync(result, true)).GetAwaiter().GetResult();
            }
        }
    }
}
