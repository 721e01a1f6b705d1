/*
 * Sends license, free-license and assigned-program calls to the license server over REST and turns
 * the replies into DTOs or flags. Each public call goes through MakeRequest, which stores the
 * license id and then runs Configure. Configure sets process-wide TLS and certificate options and
 * builds a fresh RestClient, using the proxy from ConfigureProxy and a request carrying the JSON
 * body and a Basic header. ValidateResponse then accepts only HTTP 200. The fields _client,
 * _request and licenseId are overwritten on every call, and each public call catches exceptions
 * and returns null or false.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using LicenseModels.DTOs;
using LicenseVerifierLibrary.Interfaces;
using Newtonsoft.Json;
using RestSharp;

namespace LicenseVerifierLibrary.Connect
{
    public class ConnectService : IConnectService
    {
        public const SslProtocols _Tls12 = SslProtocols.Tls12;
        public const SecurityProtocolType Tls12 = SecurityProtocolType.Tls12;

        /// <summary>
        /// Set by OverrideCertIssue so that its validation handler is chained only once per
        /// instance.
        /// </summary>
        private bool _init;
        private string licenseId;
        private RestClient _client;
        private RestRequest _request;
        private IConfigService _confSvc;
        private IFilesService _filesSvc;
        private ILogService _logSvc;

        public ConnectService(IConfigService confSvc, IFilesService fileSvc, ILogService logSvc)
        {
            _init = false;
            _confSvc = confSvc;
            _filesSvc = fileSvc;
            _logSvc = logSvc;
            licenseId = string.Empty;
        }


        private void OverrideCertIssue()
        {
            if (_init)
            {
                return;
            }
            _init = true;
            // ServicePointManager callbacks are global to the process. This handler is chained
            // onto any existing one with Delegate.Combine and accepts a certificate only when the
            // SSL policy reports no errors. For a combined delegate, the value the caller sees is
            // the last handler's return value.
            ServicePointManager.ServerCertificateValidationCallback =
                  (RemoteCertificateValidationCallback)Delegate.Combine
                  (ServicePointManager.ServerCertificateValidationCallback,
              (RemoteCertificateValidationCallback)((object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) =>
              {
                  return sslPolicyErrors == SslPolicyErrors.None;
              }));
        }
        private string Base64Encode(string plainText)
        {
            // Example: "abc" encodes to "YWJj"; a null input throws in GetBytes.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));
        }
        private void Configure(string resource, Method method, object requestBody)
        {
            OverrideCertIssue();
            // Both settings apply to the whole process, not only this client: no Expect:
            // 100-continue handshake, and TLS 1.2 only.
            ServicePointManager.Expect100Continue = false;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ConfigureProxy configureProxy = new ConfigureProxy(_confSvc, _filesSvc);
            IWebProxy proxy = configureProxy.GetProxy();
            // The configured base URL is the root, and the resource passed in is appended to it,
            // as the logged URL shows.
            RestClientOptions options = new RestClientOptions(_confSvc.GetBaseURL())
            {
                Proxy = proxy
            };
            _client = new RestClient(options, null, null, false);
            _request = new RestRequest(resource, method);
            _logSvc.LogInfo($"URL: {_confSvc.GetBaseURL()}{resource}");
            if (requestBody != null)
            {
                _request.AddJsonBody(requestBody);
            }
            // MakeRequest sets licenseId just before this, so the header matches the current call,
            // and an empty id sends no Authorization header. Example: id "abc" gives "Basic YWJj".
            if (licenseId != "")
            {
                _request.AddHeader("Authorization", "Basic " + Base64Encode(licenseId));
            }
        }
        private RestResponse MakeRequest(string LicenseId, string resource, Method method, object requestBody)
        {
            licenseId = LicenseId;
            Configure(resource, method, requestBody);
            // Configure must run first because it replaces _client and _request.
            return _client.Execute(_request);
        }
        private bool ValidateResponse(RestResponse resp)
        {
            _logSvc.LogInfo("Server returned " + resp.StatusCode.ToString());
            // Only 200 counts as success; any other status, such as 201 or 404, logs the body and
            // makes the caller return null or false.
            if (resp.StatusCode == HttpStatusCode.OK)
            {
                return true;
            }
            _logSvc.LogInfo("Server response " + resp.Content);
            return false;
        }

        public bool IsConnectedToInternet()
        {
            return Internet.IsConnectedToInternet();
        }
        public LicenseInfoResponseDTO SendLicenseRequest(string LicenseId, RequestLicenseDTO request)
        {
            try
            {
                RestResponse response = MakeRequest(LicenseId, _confSvc.GetRequestSubURL(), Method.Post, request);
                if (!ValidateResponse(response))
                {
                    return null;
                }
                // A body that fails to deserialize throws into the catch below, giving null.
                return JsonConvert.DeserializeObject<LicenseInfoResponseDTO>(response.Content);
            }
            catch (Exception ex)
            {
                _logSvc.LogError("License Request Failed. Error: " + ex.Message);
                return null;
            }
        }

        public bool SendFreeLicenseRequest(string LicenseId, FreeLicenseDTO request)
        {
            try
            {
                RestResponse response = MakeRequest(LicenseId, _confSvc.GetFreeSubURL(), Method.Post, request);
                if (!ValidateResponse(response))
                {
                    return false;
                }
                _logSvc.LogInfo("Free response: " + response.Content);
                // bool.Parse accepts only "true" or "false", ignoring case and surrounding
                // whitespace. Any other body throws, and the catch returns false.
                return bool.Parse(response.Content);
            }
            catch (Exception ex)
            {
                _logSvc.LogError("Free License Request Failed. Error: " + ex.Message);
                return false;
            }
        }

        public System.Collections.Generic.List<LicenseModels.DTOs.LicProgramDTO> GetAssignedPrograms(string LicenseId)
{
    try
    {
        // GET /LicenseAuth/programs/{licenseId}
        string route = "/LicenseAuth/programs/" + LicenseId;
        // The id is both the last path segment and, through MakeRequest, the Basic Authorization
        // value; it is concatenated without escaping.
        RestResponse response = MakeRequest(LicenseId, route, Method.Get, null);

        if (!ValidateResponse(response))
            return null;

        var result = JsonConvert.DeserializeObject<System.Collections.Generic.List<LicenseModels.DTOs.LicProgramDTO>>(response.Content);
        // A body of "null" deserializes to a null list, which is logged as 0 programs and returned
        // as null.
        _logSvc.LogInfo($"GetAssignedPrograms: Retrieved {result?.Count ?? 0} programs for {LicenseId}");
        return result;
    }
    catch (Exception ex)
    {
        _logSvc.LogError("GetAssignedPrograms Failed. Error: " + ex.Message);
        return null;
    }
}

    }
}
