using System;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;

namespace LicenseVerifierLibrary.Tools
{
    /// <summary>
    /// Helper class to detect and use a local backend when one is available
    /// </summary>
    public static class LocalBackendHelper
    {
        // Local development URLs - HTTPS first (preferred), then HTTP
        private const string LOCAL_HTTPS_5001_URL = "https://localhost:5001/api/";
        private const string LOCAL_HTTP_5000_URL = "http://localhost:5000/api/";
        private const string LOCAL_HTTPS_44349_URL = "https://localhost:44349/api/";
        private const string LOCAL_HTTP_5063_URL = "http://localhost:5063/api/";

        // Timeouts
        private const int RELEASE_PORT_TIMEOUT_MS = 50;      // Fast check in release mode
        /// <summary>
        /// Worst case in release: 50 + 200 = about 250 ms. In debug: four ports × (200 + 1000) =
        /// about 4.8 s.
        /// </summary>
        private const int RELEASE_HEALTH_TIMEOUT_MS = 200;    // Fast health check in release mode
        private const int DEBUG_PORT_TIMEOUT_MS = 200;
        private const int DEBUG_HEALTH_TIMEOUT_MS = 1000;

        /// <summary>
        /// Check if we're running in debug mode
        /// </summary>
        public static bool IsDebugMode
        {
            get
            {
                // Read only when a new probe runs, so switching modes takes effect after the cache
                // expires or is invalidated.
                return global::LicenseVerifierLibrary.Properties.Settings.Default.Debugging ||
                       System.Diagnostics.Debugger.IsAttached;
            }
        }

        // Cache for local backend availability - only check once per session
        private static bool? _localBackendAvailable = null;
        /// <summary>
        /// Caches both found and not-found results for 5 minutes. The remote URL is not cached, so
        /// each caller's remoteUrl is the one returned.
        /// </summary>
        private static string? _cachedLocalUrl = null;
        private static DateTime _lastCheckTime = DateTime.MinValue;
        private static readonly TimeSpan CacheTimeout = TimeSpan.FromMinutes(5);

        /// <summary>
        /// Gets the appropriate base URL based on debug mode and local backend availability
        /// Release mode uses fast timeouts, Debug mode waits longer
        /// </summary>
        public static string GetBaseURL(string remoteUrl)
        {
            // Check if we have a cached result that's still valid
            if (_localBackendAvailable.HasValue && (DateTime.Now - _lastCheckTime) < CacheTimeout)
            {
                // A cached "available" with no URL falls through to remote.
                if (_localBackendAvailable.Value && !string.IsNullOrEmpty(_cachedLocalUrl))
                {
                    LogDebug($"Using cached local URL: {_cachedLocalUrl}");
                    return _cachedLocalUrl!;
                }
                LogDebug($"Using cached remote URL: {remoteUrl}");
                return remoteUrl;
            }

            // Try to find local backend with appropriate timeout based on mode
            LogDebug("Checking for local backend availability...");
            // The probe blocks the calling thread for up to the timeouts above.
            String? localUrl = IsDebugMode ? TryGetLocalBackendUrl() : TryGetLocalBackendUrlFast();

            // Stamped after the probe, so the probe's own duration does not shorten the cache
            // window.
            _lastCheckTime = DateTime.Now;

            if (!string.IsNullOrEmpty(localUrl))
            {
                _localBackendAvailable = true;
                _cachedLocalUrl = localUrl;
                LogDebug($"Local backend found, using: {localUrl}");
                return localUrl;
            }

            _localBackendAvailable = false;
            _cachedLocalUrl = null;
            LogDebug($"No local backend found, using remote: {remoteUrl}");
            return remoteUrl;
        }

        /// <summary>
        /// Try to find local backend - release mode optimized for speed
        /// Only checks HTTPS port 5001, falls back to remote if not available
        /// </summary>
        private static String? TryGetLocalBackendUrlFast()
        {
            // Only check HTTPS port 5001 in release mode (faster)
            if (IsPortOpenFast("127.0.0.1", 5001, RELEASE_PORT_TIMEOUT_MS))
            {
                // Probes the IPv4 loopback address only, so a backend listening only on IPv6
                // loopback is not found in release mode.
                if (IsBackendRespondingFast(LOCAL_HTTPS_5001_URL, RELEASE_HEALTH_TIMEOUT_MS))
                {
                    return LOCAL_HTTPS_5001_URL;
                }
            }

            // In release mode, only check one port for speed
            // If it fails, just use remote immediately
            return null;
        }

        /// <summary>
        /// Fast port check with shorter timeout for release mode
        /// </summary>
        private static bool IsPortOpenFast(string host, int port, int timeoutMs)
        {
            try
            {
                using (var client = new TcpClient())
                {
                    var result = client.BeginConnect(host, port, null, null);
                    var success = result.AsyncWaitHandle.WaitOne(timeoutMs);
                    
                    // WaitOne also succeeds when the connection is refused, so Connected is what
                    // tells an open port from a closed one.
                    if (success && client.Connected)
                    {
                        client.EndConnect(result);
                        return true;
                    }
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Fast backend health check with shorter timeout
        /// </summary>
        private static bool IsBackendRespondingFast(string baseUrl, int timeoutMs)
        {
            try
            {
                // This callback is process-wide. It applies to every request made through
                // ServicePointManager, not just this probe.
                ServicePointManager.ServerCertificateValidationCallback +=
                    (sender, certificate, chain, sslPolicyErrors) => IsTrustedCertificate(sender, sslPolicyErrors);

                var request = WebRequest.Create(baseUrl + "LicenseAuth/health") as HttpWebRequest;
                if (request == null) return false;

                request.Timeout = timeoutMs;
                request.Method = "GET";

                // Any HTTP response counts as "responding", whatever its status.
                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    return true;
                }
            }
            catch (WebException ex)
            {
                // An error status, such as 404 or 500, still means a server answered. A timeout or
                // a refused connection has no Response and gives false.
                using (ex.Response)
                    return ex.Response != null;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Ports are tried in order, and the first one that answers wins. HTTPS 5001 takes
        /// precedence over everything else.
        /// </summary>
        private static String? TryGetLocalBackendUrl()
        {
            // Try common local backend ports - HTTPS first

            // 1. Try port 5001 HTTPS (most common for ASP.NET Core)
            if (IsPortOpen("localhost", 5001) && IsBackendResponding(LOCAL_HTTPS_5001_URL))
            {
                return LOCAL_HTTPS_5001_URL;
            }

            // 2. Try port 5000 HTTP
            if (IsPortOpen("localhost", 5000) && IsBackendResponding(LOCAL_HTTP_5000_URL))
            {
                return LOCAL_HTTP_5000_URL;
            }

            // 3. Try port 44349 HTTPS (IIS Express)
            if (IsPortOpen("localhost", 44349) && IsBackendResponding(LOCAL_HTTPS_44349_URL))
            {
                return LOCAL_HTTPS_44349_URL;
            }

            // 4. Try port 5063 HTTP
            if (IsPortOpen("localhost", 5063) && IsBackendResponding(LOCAL_HTTP_5063_URL))
            {
                return LOCAL_HTTP_5063_URL;
            }

            return null;
        }

        private static bool IsPortOpen(string host, int port)
        {
            try
            {
                using (var client = new TcpClient())
                {
                    var result = client.BeginConnect(host, port, null, null);
                    var success = result.AsyncWaitHandle.WaitOne(TimeSpan.FromMilliseconds(DEBUG_PORT_TIMEOUT_MS));

                    // A refused connect completes the wait, and EndConnect then throws. The catch
                    // turns that into false.
                    if (success)
                    {
                        client.EndConnect(result);
                        return true;
                    }
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        private static bool IsBackendResponding(string baseUrl)
        {
            try
            {
                // Trust local development SSL certificates
                ServicePointManager.ServerCertificateValidationCallback +=
                    (sender, certificate, chain, sslPolicyErrors) => IsTrustedCertificate(sender, sslPolicyErrors);

                var request = WebRequest.Create(baseUrl + "LicenseAuth/health") as HttpWebRequest;
                if (request == null) return false;

                request.Timeout = DEBUG_HEALTH_TIMEOUT_MS;
                request.Method = "GET";

                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    return true;
                }
            }
            catch (WebException ex)
            {
                // Same rule as the fast check: any HTTP status means the backend is up.
                using (ex.Response)
                {
                    if (ex.Response != null)
                        return true;
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Accepts valid certificates, and untrusted ones only for loopback requests
        /// </summary>
        private static bool IsTrustedCertificate(object? sender, SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == SslPolicyErrors.None) return true;

            // A certificate error is tolerated only when the request targets a loopback address.
            // Every other sender type is rejected.
            if (sender is HttpWebRequest webRequest)
                return webRequest.RequestUri != null && webRequest.RequestUri.IsLoopback;

            if (sender is HttpRequestMessage requestMessage)
                return requestMessage.RequestUri != null && requestMessage.RequestUri.IsLoopback;

            return false;
        }

        /// <summary>
        /// Clear the cached backend availability (useful if backend state changes)
        /// </summary>
        public static void InvalidateCache()
        {
            // Clearing the flag alone forces a new probe. The time reset keeps the state
            // consistent.
            _localBackendAvailable = null;
            _cachedLocalUrl = null;
            _lastCheckTime = DateTime.MinValue;
        }

        /// <summary>
        /// Check if local backend is currently being used
        /// </summary>
        public static bool IsUsingLocalBackend => _localBackendAvailable.GetValueOrDefault();

        /// <summary>
        /// Get the current local backend URL if available, null otherwise
        /// </summary>
        public static String? CurrentLocalUrl => _cachedLocalUrl;

        /// <summary>
        /// Appends to the log file only if it already exists. This method never creates the
        /// directory or the file.
        /// </summary>
        private static void LogDebug(string message)
        {
            // Write to console output
            Console.WriteLine($"LVF : [LocalBackend] {message}");

            // Also write to log file if directory exists
            try
            {
                string logDirPath = System.IO.Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VELVORIX", "Log");
                string logFilePath = System.IO.Path.Combine(logDirPath, "log.txt");

                if (System.IO.Directory.Exists(logDirPath) && System.IO.File.Exists(logFilePath))
                {
                    // The timestamp is day-first, for example 31/12/2024 - 23:59:59.
                    string logMessage = $"{DateTime.Now:dd/MM/yyyy - HH:mm:ss} -- [LocalBackend] {message}";
                    System.IO.File.AppendAllText(logFilePath, logMessage + Environment.NewLine);
                }
            }
            catch { }
        }
    }
}
