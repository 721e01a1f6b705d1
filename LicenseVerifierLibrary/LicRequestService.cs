/*
 * Requests a license for a user's programs from the server, records what the reply says, and saves
 * a local license file. RequestLicense clears the stored error texts, checks connectivity, and
 * sends the machine id, machine name and program list through IConnectService. HandleResponse then
 * logs each program's status, gathers the machines holding seats into LicenseHolders, and writes
 * an error analysis with LogLicenseError. When the reply lists programs, it saves the file through
 * WriteLocalLicenseFile. FreeLicense sends a separate free request. Errors are reported through
 * the GeneralError and ErrorAnalysis settings and the log.
 */
using LicenseModels;
using LicenseModels.DTOs;
using LicenseModels.Tools;
using LicenseVerifierLibrary.Files;
using LicenseVerifierLibrary.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using static LicenseVerifierLibrary.Tools.Enums;

namespace LicenseVerifierLibrary
{
    public class LicRequestService : ILicRequestService
    {
        private ILogService _logSvc;
        private ILicFileService _licSvc;
        private IConfigService _confSvc;
        private IConnectService _connectSvc;
        /// <summary>
        /// Maps each machine entry to a comma-separated list of the programs it holds, for example
        /// "PC1" -&gt; "A, B". It is rebuilt for each reply in HandleResponse and read by
        /// LogLicenseError.
        /// </summary>
        private Dictionary<string, string> LicenseHolders;
      

        public LicRequestService(IConfigService confSvc, ILogService logSvc, ILicFileService licSvc, IConnectService connectSvc)
        {
            _confSvc = confSvc;
            _logSvc = logSvc;
            _licSvc = licSvc;
            _connectSvc = connectSvc;
            LicenseHolders = new Dictionary<string, string>();
        }

        /// <summary>
        /// Splits the server's machine list on every character of Delimiter, not on the whole
        /// string, and records each trimmed, non-empty entry against Program. Example with
        /// Delimiter ";": "PC1; PC2" for A, then "PC1" for B, gives PC1 -&gt; "A, B" and PC2 -&gt;
        /// "A". A null Machines throws at Trim, which HandleResponse's catch turns into
        /// COULD_NOT_CONNECT_TO_SERVER.
        /// </summary>
        private void RegisterLicHolders(string Machines, string Program, string Delimiter)
        {
            Machines = Machines.Trim();
            if (string.IsNullOrEmpty(Machines))
                return;
            string[] MachineInfo = Machines.Split(Delimiter.ToArray());
            if (MachineInfo == null || MachineInfo.Length == 0)
                return;
            string InfoEntry = string.Empty;
            foreach (string entr in MachineInfo)
            {
                InfoEntry = entr.Trim();
                if (string.IsNullOrEmpty(InfoEntry))
                    continue;
                if (!LicenseHolders.ContainsKey(InfoEntry))
                {
                    LicenseHolders.Add(InfoEntry, Program);
                    continue;
                }
                // The check is a substring test on the joined list, so a program whose name occurs
                // inside one already listed is not appended.
                if (!LicenseHolders[InfoEntry].Contains(Program))
                {
                    LicenseHolders[InfoEntry] += string.Format(", {0}", Program);
                }
            }
        }
        /// <summary>
        /// Writes a one-line summary of seat and PC limit errors to the ErrorAnalysis_LOGKEY
        /// setting, or clears it when neither occurred. Example: both flags, with holders PC1 -&gt;
        /// A and PC2 -&gt; "A, B", give "Maximum Seats limit and Maximum PCs limit detected. Active
        /// PCs: PC1 (A), PC2 (A, B)". With no holders, the text ends after "limit" and has no "
        /// detected".
        /// </summary>
        public void LogLicenseError(bool seatsError, bool machinesError)
        {
            string ErrorMessage = string.Empty;
            bool hasMachines = false;
            if (!seatsError && !machinesError)
            {
                _confSvc.Write(ErrorAnalysis_LOGKEY, string.Empty);
                return;
            }
            if (seatsError)
                ErrorMessage = "Maximum Seats limit";
            if (machinesError)
                ErrorMessage = string.IsNullOrEmpty(ErrorMessage) ? "Maximum PCs limit" : string.Format("{0} and Maximum PCs limit", ErrorMessage);
            if(LicenseHolders != null && LicenseHolders.Count > 0)
            {
                ErrorMessage += " detected. Active PCs:";
                foreach (var holder in LicenseHolders)
                {
                    // hasMachines puts a comma before every entry after the first; the space
                    // before each key comes from the format string.
                    ErrorMessage = string.Format("{0}{1} {2} ({3})",
                        ErrorMessage,
                        hasMachines ? "," : string.Empty,
                        holder.Key, holder.Value);
                    hasMachines = true;
                }
            }
            _confSvc.Write(ErrorAnalysis_LOGKEY, ErrorMessage);
        }

        public bool FreeLicense(string UserId, string[] Programs)
        {
            bool result = false;
            try
            {
                // When offline, the method returns false without writing any error text.
                if (!_connectSvc.IsConnectedToInternet())
                {
                    _logSvc.LogInfo("Skipping Free license request. OFFLINE");
                    return false;
                }
                FreeLicenseDTO freeLicense = new FreeLicenseDTO
                {
                    UserId = UserId,
                    MachineId = _confSvc.GetMachineId(),
                    Programs = Programs
                };

                _logSvc.LogInfo("------ Macking free request to API ------");
                _logSvc.LogInfo(string.Format("Requesting FREE License for UserId:{0} and MachineId:{1}", UserId, freeLicense.MachineId));
                _logSvc.LogInfo(string.Format("Programs count:{0}", Programs.Length));

                // This is the server's parsed true or false. ConnectService also yields false for
                // non-200 replies, unparsable bodies and exceptions, so false alone does not tell
                // these cases apart.
                result = _connectSvc.SendFreeLicenseRequest(UserId, freeLicense);
                _logSvc.LogInfo("Free License returned: " + result.ToString());
            }
            catch (Exception ex)
            {
                // A null Programs throws at Programs.Length and lands here, leaving result false.
                _logSvc.LogError("Faile to complete Free License. Error: " + ex.Message);
            }
            return result;
        }

        public LICENSE_ERROR RequestLicense(string UserId, string[] Programs)
        {
            // Error texts from an earlier request are cleared first, so after this call they
            // describe only this attempt.
            _confSvc.Write(GeneralError_LOGKEY, string.Empty); 
            _confSvc.Write(ErrorAnalysis_LOGKEY, string.Empty); 
            try
            {
                // Offline, a null reply and any exception all end as COULD_NOT_CONNECT_TO_SERVER,
                // so the return value cannot tell them apart. Only the exception path writes
                // ErrorAnalysis.
                if (!_connectSvc.IsConnectedToInternet())
                {
                    _logSvc.LogInfo("Skipping Request license call. OFFLINE");
                    return LICENSE_ERROR.COULD_NOT_CONNECT_TO_SERVER;
                }
                _logSvc.LogInfo("------ Macking request to auth API ------");
                RequestLicenseDTO requestLicenseDTO = new RequestLicenseDTO
                {
                    UserId = UserId,
                    MachineId = _confSvc.GetMachineId(),
                    MachineName = _confSvc.Read(MachineName_LOGKEY),
                    Programs = Programs
                };
                _logSvc.LogInfo(string.Format("Requesting License for UserId:{0} and MachineId:{1}", UserId, requestLicenseDTO.MachineId));
                _logSvc.LogInfo(string.Format("Programs count:{0}", Programs.Length));

                // ConnectService returns null for a non-200 status, bad JSON or a transport
                // exception.
                LicenseInfoResponseDTO licInfo = _connectSvc.SendLicenseRequest(UserId, requestLicenseDTO);
                if (licInfo == null)
                    return LICENSE_ERROR.COULD_NOT_CONNECT_TO_SERVER;
                return HandleResponse(UserId, Programs, licInfo);
            }
            catch (Exception ex)
            {
                Console.WriteLine("**Exception occured** Error: " + ex.Message);
                _confSvc.Write(ErrorAnalysis_LOGKEY, "Connection error. Failed to request license. Error Info: " + ex.Message);
            }
            return LICENSE_ERROR.COULD_NOT_CONNECT_TO_SERVER;
        }

        /// <summary>
        /// Turns a parsed server reply into a result code. A reply with IsOk false returns
        /// COULD_NOT_CONNECT_TO_SERVER before any status is read. Otherwise, each licensed
        /// program's status is logged, limit errors are flagged with their holders registered, and
        /// the error analysis is written. The local file is written whenever licInfo.Programs is
        /// non-empty, even if some programs reported errors; an empty or null list returns
        /// LICENSE_DENIED. Any exception, including one from a null licInfo, returns
        /// COULD_NOT_CONNECT_TO_SERVER.
        /// </summary>
        public LICENSE_ERROR HandleResponse(string UserId, string[] Programs, LicenseInfoResponseDTO licInfo)
        {
            // A fresh dictionary for each reply keeps holders from an earlier reply out of this
            // analysis.
            LicenseHolders = new Dictionary<string, string>();
            bool seatsError = false;
            bool machinesError = false;
            bool errorOccured = false;
            string errorMessage = string.Empty;
            try
            {
                _logSvc.LogInfo("Auth Request Response: " + licInfo.IsOk.ToString());

                if (!licInfo.IsOk)
                {
                    _logSvc.LogError("Auth Request Error: " + licInfo.Error);
                    return LICENSE_ERROR.COULD_NOT_CONNECT_TO_SERVER;
                }
                //Log accesses detected
                if (licInfo.LicensedProgs != null && licInfo.LicensedProgs.Count > 0)
                {
                    foreach (var program in licInfo.LicensedProgs)
                    {
                        // Statuses not listed here are skipped. The expired, not-owned and invalid
                        // cases set errorMessage, which only needs to be non-empty below, so only
                        // the last such message is kept.
                        switch ((LicenseModels.Tools.Responses.LICENSE)program.Status)
                        {
                            case LicenseModels.Tools.Responses.LICENSE.NEW_LICENSE:
                                _logSvc.LogInfo(string.Format("Response: New License for program {0}", program.Program));
                                break;
                            case LicenseModels.Tools.Responses.LICENSE.VALID_LICENSE:
                                _logSvc.LogInfo(string.Format("Response: Detected Existing license for program {0}", program.Program));
                                break;
                            case LicenseModels.Tools.Responses.LICENSE.LOCAL_DATA:
                                _logSvc.LogInfo(string.Format("Response: Detected LOCAL license for program {0}", program.Program));
                                break;
                            case LicenseModels.Tools.Responses.LICENSE.LICENSE_EXPIRED:
                                errorMessage = string.Format("License for program {0} has EXPIRED", program.Program);
                                _logSvc.LogError(errorMessage, true);
                                break;
                            case LicenseModels.Tools.Responses.LICENSE.LICENSE_NOT_OWNED:
                                errorMessage = string.Format("License for program {0} DENIED. Due to failure in retrieving data from database.", program.Program);
                                _logSvc.LogError(errorMessage, true);
                                break;
                            case LicenseModels.Tools.Responses.LICENSE.INVALID_LICENSE:
                                errorMessage = string.Format("INVALID License for program {0}", program.Program);
                                _logSvc.LogError(errorMessage, true);
                                break;
                            // Both limit cases pass the reply's delimited ErrorAnalysis text to
                            // RegisterLicHolders so that LogLicenseError can list the holders.
                            case LicenseModels.Tools.Responses.LICENSE.MACHINE_LIMIT_REACHED:
                                machinesError = true;
                                RegisterLicHolders(program.ErrorAnalysis, program.Program, licInfo.Delimiter);
                                _logSvc.LogInfo(string.Format("Response: License for program {0} DENIED. Max PCs limit reached. Detected: {1}", program.Program, program.ErrorAnalysis));
                                break;
                            case LicenseModels.Tools.Responses.LICENSE.USER_LIMIT_REACHED:
                                seatsError = true;
                                RegisterLicHolders(program.ErrorAnalysis, program.Program, licInfo.Delimiter);
                                _logSvc.LogInfo(string.Format("Response: License for program {0} DENIED. Max Seats limit reached. Detected: {1}", program.Program, program.ErrorAnalysis));
                                break;
                        }
                    }
                }
                // errorOccured is passed to WriteLocalLicenseFile, where it keeps "Connection
                // successful!" from overwriting an error already stored.
                errorOccured = machinesError || seatsError || !string.IsNullOrEmpty(errorMessage);
                // Called even when no limit was hit, so a stale analysis from an earlier reply is
                // cleared.
                LogLicenseError(seatsError, machinesError);
                if (licInfo.Programs != null && licInfo.Programs.Count > 0)
                    return WriteLocalLicenseFile(UserId, Programs, licInfo, errorOccured);   
                return LICENSE_ERROR.LICENSE_DENIED;
            }
            catch (Exception ex)
            {
                Console.WriteLine("**Exception occured** Error: " + ex.Message);
            }
            return LICENSE_ERROR.COULD_NOT_CONNECT_TO_SERVER;
        }

        /// <summary>
        /// Saves the reply as the user's XML license file while a SingleGlobalInstance is held; it
        /// is released when the using block ends. On success, "Connection successful!" becomes the
        /// general error text only when errorOccured is false, so earlier per-program errors stay
        /// visible. A CreateNewXML failure returns LICENSE_NOT_LOCALLY_SAVED. An exception is
        /// logged, and it is stored as the general error unless errorOccured is set.
        /// </summary>
        public LICENSE_ERROR WriteLocalLicenseFile(string UserId, string[] Programs, LicenseInfoResponseDTO info, bool errorOccured = false)
        {
            try
            {
                using (new SingleGlobalInstance(-1, _logSvc))
                {
                    _logSvc.LogInfo("Creating XML local license file........");
                    if (!_licSvc.CreateNewXML(UserId, info))
                    {
                        _logSvc.LogError("Creating local license file failed", true);
                        errorOccured = true;
                        return LICENSE_ERROR.LICENSE_NOT_LOCALLY_SAVED;
                    }
                    _logSvc.LogInfo("Creating XML local license file........Success");
                    _logSvc.LogInfo("LICENSE CREATED LOCALLY");
                    if (!errorOccured)
                        _confSvc.Write(GeneralError_LOGKEY, "Connection successful!");
                }

                return LICENSE_ERROR.LICENSE_CREATED;
            }
            catch (Exception ex)
            {
                _logSvc.LogError("Create local license file exception occured: " + ex.Message);
                if (!errorOccured)
                    _confSvc.Write(GeneralError_LOGKEY, "Create license hile exception occured: " + ex.Message);
            }
            return LICENSE_ERROR.LICENSE_CREATED;
        }
    }
}
