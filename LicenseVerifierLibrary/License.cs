/*
 * Exposes the license-checking API to COM clients and hands each call to a set of services built
 * once in the constructor, from file service up to request service. Calls from scripts arrive with
 * loosely typed program lists, which ToStringArray turns into string arrays before the services
 * see them. Most public methods end by flushing the shared log buffer, so lines gathered during a
 * call reach the log file before returning. Initialize picks the configuration storage mode and
 * turns file logging on; until then log lines only go to the console. License checks fall back to
 * a server download when the local file is missing or rejected.
 */
namespace LicenseVerifierLibrary
{
    using LicenseVerifierLibrary.Connect;
    using LicenseVerifierLibrary.Encryption;
    using LicenseVerifierLibrary.Files;
    using LicenseVerifierLibrary.Interfaces;
    using LicenseVerifierLibrary.Properties;
    using LicenseVerifierLibrary.Tools;
    using System;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Linq;
    using static LicenseVerifierLibrary.Tools.Enums;

    [ComVisible(true), Guid("7D9F3E3E-5E7D-4A47-9A10-1E9B8D7A0F3C"), ProgId("LicenseVerifierLibrary.License"), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(LicenseVerifierInterface))]
    public class License : LicenseVerifierInterface
    {
        private ILogService _logSvc;
        private ILicFileService _licSvc;
        private IConfigService _confSvc;
        private IFilesService _fileSvc;
        private ILicRequestService _requestSvc;
        private IConnectService _connectSvc;
        private IXMLService _xmlSvc;
        private bool initialized;
        private bool useIni;

        /// <summary>
        /// Fallback timeout value that TimeOut writes into configuration when none is stored.
        /// </summary>
        public const int DefaultTimeOut = 10000;

        // COM-friendly parsing for program names (supports VBScript arrays which arrive as Object[])
        private static string[] ToStringArray(object input)
        {
            // Null becomes an empty array, which getLicenseDays then rejects with -1.
            if (input == null)
            {
                return Array.Empty<string>();
            }

            // If already string[] return it
            if (input is string[] ssArray)
            {
                // This test comes before the object[] one because array covariance makes a
                // string[] also match object[]; checked first, it is returned as is instead of
                // copied.
                return ssArray;
            }

            // VBScript arrays are marshaled as object[]
            if (input is object[] objArray)
            {
                // Null elements become empty strings, so {"A", null} yields {"A", ""}.
                return objArray.Select(o => o?.ToString() ?? string.Empty).ToArray();
            }

            // Single string
            if (input is string single)
            {
                return new[] { single };
            }

            // Any other Array
            if (input is System.Array systemArray)
            {
                // Covers other element types, for example an int array {1, 2} becomes {"1", "2"}.
                var list = new string[systemArray.Length];
                for (var i = 0; i < systemArray.Length; i++)
                {
                    list[i] = systemArray.GetValue(i)?.ToString() ?? string.Empty;
                }
                return list;
            }

            // Fallback: treat as single value
            return new[] { input.ToString() };
        }

        /// <summary>
        /// Reads the stored timeout, writing DefaultTimeOut back on first use so the key exists; a
        /// stored value that is not an integer makes Convert.ToInt32 throw.
        /// </summary>
        public int TimeOut
        {
            get
            {
                var result = _confSvc.Read(TimeOut_LOGKEY, string.Empty);
                if(string.IsNullOrEmpty(result))
                {
                    result = DefaultTimeOut.ToString();
                    _confSvc.Write(TimeOut_LOGKEY, result, string.Empty);
                }

                return System.Convert.ToInt32(result);
            }
            set
            {
                _confSvc.Write(TimeOut_LOGKEY, value.ToString(), string.Empty);
            }
        }

        /// <summary>
        /// Builds the service graph, switches test mode off and queues the one-time update check.
        /// </summary>
        public License()
        {
            this.initialized = false;
            this.useIni = Settings.Default.UseINI;

            // Initialize file service and core use-cases
            this._fileSvc = new FilesService(new Crypt());
            // Order matters: each service takes ones built before it, so the config store needs
            // the file service, the logger needs both, and the request service needs the
            // license-file and connect services.
            this._confSvc = new AccessData(_fileSvc);
            this._logSvc = new Logger(_confSvc, _fileSvc);
            this._xmlSvc = new XMLService(_confSvc, _fileSvc, _logSvc);
            this._connectSvc = new ConnectService(_confSvc, _fileSvc, _logSvc);
            this._licSvc = new LicFileService(_confSvc, _logSvc, _xmlSvc);
            this._requestSvc = new LicRequestService(_confSvc, _logSvc, _licSvc, _connectSvc);

            // Test mode starts off; only SetParams version 1 with "true" turns it on.
            this._fileSvc.SetTest(false);

            // Check for library update after initialization (runs in background, affects all TOs)
            CheckForLibraryUpdateAsync();
        }

        /// <summary>
        /// Static, so the flag is shared by all License instances and the update check is queued at
        /// most once however many objects COM creates.
        /// </summary>
        private static bool _updateCheckDone = false;
        private static readonly object _updateCheckLock = new object();

        /// <summary>
        /// Checks for library updates in a background thread.
        /// This ensures updates are checked regardless of which TO is used.
        /// </summary>
        private void CheckForLibraryUpdateAsync()
        {
            // Only check once per application session
            if (_updateCheckDone) return;
            
            // Checked again under the lock so two instances constructed at once cannot both queue
            // the check; the flag is set before queuing, so a failed check is not retried.
            lock (_updateCheckLock)
            {
                if (_updateCheckDone) return;
                _updateCheckDone = true;
                
                // Run in background thread to not block initialization
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    // Runs on a pool thread after a two-second pause; every exception is
                    // swallowed, since an unhandled exception on a pool thread would end the host
                    // process.
                    try
                    {
                        // Small delay to let the TO finish its own operations
                        Thread.Sleep(2000);
                        ApiAutoUpdater.Instance.CheckAndInstallUpdateSilently();
                    }
                    catch { }
                });
            }
        }

        /// <summary>
        /// Writes the buffered log lines inside a SingleGlobalInstance created with timeOut -1 and
        /// the logger, disposed as soon as the flush returns.
        /// </summary>
        private void FlushLogger()
        {
            using (var singleGlobalInstance = new SingleGlobalInstance(timeOut: -1, _logSvc))
            {
                this._logSvc.Flush();
            }
        }

        /// <summary>
        /// Sets the storage mode first so the Logging key is read from the chosen store; file
        /// logging is enabled only when that key reads "true" in any letter case, and the method
        /// always returns true.
        /// </summary>
        public bool Initialize(bool bUseIni)
        {
            _confSvc.SetUseINI(bUseIni);

            string logText = string.Empty;
            bool canLog = false;

            if(string.IsNullOrEmpty(_confSvc.Read(Logging_LOGKEY, string.Empty)))
            {
                this.useIni = false;
            }
            else
            {
                try
                {
                    if (_confSvc.Read(Logging_LOGKEY, string.Empty).ToLower().Equals("true"))
                    {
                        canLog = true;
                    }
                }
                catch (Exception ex)
                {
                    logText = "Initialize method failed with error: " + ex.Message;
                }
            }

            if(canLog)
            {
                this._logSvc.Init(canLog);
                if (!string.IsNullOrEmpty(logText))
                {
                    this._logSvc.LogError(logText);
                }
            }

            initialized = true;
            return initialized;
        }

        /// <summary>
        /// Only version 1 is acted on: a parameter reading "true" after lowercasing and trimming
        /// turns test mode on and clears the inner file, while any other text, or a null that
        /// throws, switches test mode off.
        /// </summary>
        public void SetParams(int version, string parameters)
        {
            // future extra settings if any
            if (version == 1)
            {
                try
                {
                    if (parameters.ToLower().Trim().Equals("true"))
                    {
                        this._fileSvc.SetTest(true);
                        this._fileSvc.ClearInnerFile();
                    }
                    else
                    {
                        this._fileSvc.SetTest(false);
                    }
                }
                catch
                {
                    this._fileSvc.SetTest(false);
                }
            }
        }

        /// <summary>
        /// CPP_GET_LICENSE, GET_LICENSE and RequestLicense are three COM names for the same request
        /// path, returning the LICENSE_ERROR value as an int.
        /// </summary>
        public int CPP_GET_LICENSE(string UserId, object ProgramName)
        {
            var programs = ToStringArray(ProgramName);
            return (int)GET_LICENSE_Internal(UserId, programs);
        }

        public int GET_LICENSE(string UserId, object ProgramName)
        {
            var programs = ToStringArray(ProgramName);
            return (int)GET_LICENSE_Internal(UserId, programs);
        }

        public int RequestLicense(string UserId, object ProgramName)
        {
            var programs = ToStringArray(ProgramName);
            return (int)GET_LICENSE_Internal(UserId, programs);
        }

        /// <summary>
        /// Lowercases the user id, deletes the existing log file and then flushes pending lines, so
        /// Flush recreates the file before the server request adds more.
        /// </summary>
        private LICENSE_ERROR GET_LICENSE_Internal(string UserID, string[] ProgramName) 
        {
            UserID = UserID.ToLower();

            this._logSvc.DeleteFile();
            FlushLogger();

            return this._requestSvc.RequestLicense(UserID, ProgramName);
        }


        /// <summary>
        /// Both CheckLicense entry points share one implementation and differ only in name.
        /// </summary>
        public int CPP_CheckLicense(string UserId, string ProgramName, int VersionID) 
        {
            return (int)CheckLicense_Internal(UserId, ProgramName, VersionID);
        }

        public int CheckLicense(string UserId, string ProgramName, int VersionID) 
        {
            return (int)CheckLicense_Internal(UserId, ProgramName, VersionID);
        }

        private LICENSE_ERROR CheckLicense_Internal(string UserId, string ProgramName, int VersionID) 
        {
            // An empty user or program, or a negative version, is denied without touching the
            // license file or the server.
            if (string.IsNullOrEmpty(UserId) ||
                string.IsNullOrEmpty(ProgramName) ||
                VersionID < 0)
            {
                return LICENSE_ERROR.LICENSE_DENIED;
            }

            // The local check uses trimmed inputs; the three outcomes handled below trigger one
            // server download for this single program followed by one retry of the local check.
            LICENSE_ERROR eResult = this._licSvc.CheckLicense(UserId.Trim(), ProgramName.Trim(), VersionID);

            // If local license is missing, denied, or mismatched, try downloading from server
            if (eResult == LICENSE_ERROR.FILE_NOT_EXIST || 
                eResult == LICENSE_ERROR.LICENSE_DENIED || 
                eResult == LICENSE_ERROR.LOCAL_LICENSE_MISMATCH)
            {
                string reason = eResult switch
                {
                    LICENSE_ERROR.FILE_NOT_EXIST => "No local license file exists",
                    LICENSE_ERROR.LOCAL_LICENSE_MISMATCH => "Local license file mismatch",
                    _ => "License denied"
                };

                this._logSvc.LogInfo($"{reason} for {ProgramName}. Attempting to download license from server...");

                // Try to download license from server
                string[] singleProgram = { ProgramName };
                // The user id is sent trimmed and lowercased, as in GET_LICENSE_Internal, but this
                // path does not delete the log file first.
                LICENSE_ERROR requestResult = this._requestSvc.RequestLicense(UserId.Trim().ToLower(), singleProgram);

                if (requestResult == LICENSE_ERROR.LICENSE_CREATED || requestResult == LICENSE_ERROR.LICENSE_GRANTED)
                {
                    this._logSvc.LogInfo("License downloaded successfully. Retrying license check for " + ProgramName + "...");
                    // Retry the license check after successful download
                    eResult = this._licSvc.CheckLicense(UserId.Trim(), ProgramName.Trim(), VersionID);

                    // After a successful download, any result other than granted is logged and
                    // also stored as the general error shown by GetErrors.
                    if (eResult != LICENSE_ERROR.LICENSE_GRANTED)
                    {
                        this._logSvc.LogError($"License check failed for {ProgramName} after download. Result: {eResult}", true);
                    }
                }
                else
                {
                    this._logSvc.LogError($"Failed to download license for {ProgramName}. Server returned: {requestResult}", true);
                }
            }

            // VERSION_ERROR, from either the first check or the retry, releases this program's
            // license through FreeLicense, which flushes the log as well.
            if (eResult == LICENSE_ERROR.VERSION_ERROR)
            {
                string[] names = { ProgramName };
                FreeLicense(UserId, names);
            }

            FlushLogger();

            return eResult;
        }

        /// <summary>
        /// Returns false at once for any empty argument; otherwise the answer comes from the
        /// license service using trimmed inputs.
        /// </summary>
        public bool CheckFeature(string userid, string programName, string FeatureName) 
        {
            if (string.IsNullOrEmpty(userid) ||
                string.IsNullOrEmpty(programName) ||
                string.IsNullOrEmpty(FeatureName))
            {
                return false;
            }

            bool result = this._licSvc.CheckFeature(userid.Trim(), programName.Trim(), FeatureName.Trim());

            FlushLogger();

            return result;
        }

        /// <summary>
        /// Accepts one program name or a COM array of names; the user id is lowercased, not
        /// trimmed, before the request service releases them.
        /// </summary>
        public bool FreeLicense(string UserID, object ProgramName) 
        {
            UserID = UserID.ToLower();

            var programs = ToStringArray(ProgramName);
            bool result = this._requestSvc.FreeLicense(UserID, programs);

            FlushLogger();

            return result;
        }

        

        /// <summary>
        /// Returns -1 when the user id is empty or no program names arrive; otherwise the day count
        /// comes from the license service for the given programs.
        /// </summary>
        public int getLicenseDays(string UserId, object Programs) 
        {
            string[] arrPrograms = ToStringArray(Programs);

            if(string.IsNullOrEmpty(UserId) ||
                arrPrograms == null ||
                arrPrograms.Length == 0)
            {
                return -1;
            }

            int result = this._licSvc.GetLicenseDays(UserId.Trim(), arrPrograms);

            FlushLogger();

            return result;
        }

        /// <summary>
        /// Same as getLicenseDays under another COM-callable name.
        /// </summary>
        public int CheckDays(string UserId, object Programs) 
        {
            return getLicenseDays(UserId, Programs);
        }

        

        /// <summary>
        /// Returns object so COM receives the feature list as an array; null means empty arguments
        /// or no list from the service.
        /// </summary>
        public object _getAllFeatures(string userid, string programName) 
        {
            if (string.IsNullOrEmpty(userid) ||
                string.IsNullOrEmpty(programName))
            {
                return null;
            }

            var list = this._licSvc.GetAllFeatures(userid.Trim(), programName.Trim());

            FlushLogger();

            if (list == null)
            {
                return null;
            }

            return list.ToArray();
        }

        /// <summary>
        /// Reads the program table through the license service; an empty user id returns null
        /// without flushing.
        /// </summary>
        public DataTable GetPrograms(string userid) 
        {
            if(string.IsNullOrEmpty(userid))
            {
                return null;
            }

            DataTable dt = this._licSvc.GetPrograms(userid.Trim());

            FlushLogger();

            return dt;
        }

        /// <summary>
        /// Asks the server directly and builds the table here, unlike GetPrograms; null is returned
        /// for an empty user id, no connection, no list or any exception, and each failure after
        /// the id check is logged and flushed.
        /// </summary>
        public DataTable GetProgramsFromServer(string userid)
        {
            if(string.IsNullOrEmpty(userid))
            {
                return null;
            }

            try
            {
                // Check internet connectivity
                if (!_connectSvc.IsConnectedToInternet())
                {
                    _logSvc.LogError("GetProgramsFromServer: No internet connection", false);
                    FlushLogger();
                    return null;
                }

                // Get programs from server via HTTP GET (no license validation needed)
                var programs = _connectSvc.GetAssignedPrograms(userid.Trim());
                
                if (programs == null)
                {
                    _logSvc.LogError("GetProgramsFromServer: Failed to retrieve programs from server", false);
                    FlushLogger();
                    return null;
                }

                // Convert to DataTable
                DataTable dt = new DataTable();
                dt.Columns.Add("Program");
                dt.Columns.Add("Version");
                dt.Columns.Add("Days");

                foreach (var program in programs)
                {
                    DataRow row = dt.NewRow();
                    row["Program"] = program.Name;
                    row["Version"] = program.Version?.Name ?? "";
                    // Days shows the count only when positive, so 15 becomes "15" while 0 or a
                    // negative count becomes "-"; all three columns hold strings.
                    row["Days"] = program.RemainingDays > 0 ? program.RemainingDays.ToString() : "-";
                    dt.Rows.Add(row);
                }

                _logSvc.LogInfo($"GetProgramsFromServer: Retrieved {programs.Count} programs for {userid}");
                FlushLogger();

                return dt;
            }
            catch (Exception ex)
            {
                _logSvc.LogError("GetProgramsFromServer error: " + ex.Message, false);
                FlushLogger();
                return null;
            }
        }

        /// <summary>
        /// Re-requests licenses for the stored user id with an empty program list and returns true
        /// only for LICENSE_CREATED or LICENSE_GRANTED; with no user id set it returns false before
        /// any flush, leaving that error line buffered.
        /// </summary>
        public bool RefreshLicense()
        {
            try
            {
                string userId = GetUserID();
                if (string.IsNullOrEmpty(userId))
                {
                    _logSvc.LogError("Cannot refresh license: UserID is not set", false);
                    return false;
                }

                this._logSvc.LogInfo("Attempting to refresh license from server...");

                // Request ALL programs (empty array = all programs for this user)
                string[] allPrograms = new string[0];
                this._logSvc.LogInfo("Requesting full license refresh (all programs)");

                var result = this._requestSvc.RequestLicense(userId.Trim().ToLower(), allPrograms);

                if (result == LICENSE_ERROR.LICENSE_CREATED || result == LICENSE_ERROR.LICENSE_GRANTED)
                {
                    this._logSvc.LogInfo("License refreshed successfully from server");
                    FlushLogger();
                    return true;
                }
                else
                {
                    this._logSvc.LogInfo($"License refresh returned: {result}. Will use local license if available.");
                    FlushLogger();
                    return false;
                }
            }
            catch (Exception ex)
            {
                this._logSvc.LogError("Failed to refresh license: " + ex.Message, false);
                FlushLogger();
                return false;
            }
        }

        /// <summary>
        /// Writes Update.ini instructions into the local path, finds the AutoUpdater executable and
        /// starts it without waiting; true means the process was launched, false means the
        /// executable was not found or a step threw.
        /// </summary>
        public bool PerformUpdate(string culture) 
        {
            try
            {
                //starting update process
                this._logSvc.LogInfo("Starting PerformUpdate");

                if (string.IsNullOrEmpty(culture))
                {
                    culture = "en";
                }

                Version libraryVersion = Assembly.GetExecutingAssembly().GetName().Version;
                // Only the first three version parts are used, so a version with parts 1, 2, 3 and
                // 4 is written as "1.2.3".
                string currentVersion = libraryVersion.Major + "." +
                                        libraryVersion.Minor + "." +
                                        libraryVersion.Build;
                string txtVersionPath = _fileSvc.GetLocalPath() + @"\Update.ini";

                // StreamWriter replaces any existing Update.ini, and the using block closes the
                // file before the updater is started with its path.
                using (StreamWriter txtVersion = new StreamWriter(txtVersionPath))
                {
                    //configuration section
                    txtVersion.WriteLine("[Configuration]");
                    txtVersion.WriteLine("Culture = " + culture);
                    //updateinfo section
                    txtVersion.WriteLine("[UpdateInfo]");
                    txtVersion.WriteLine("Version = " + currentVersion);
                    txtVersion.WriteLine("VersionLink = " + Resources.TxtLink);
                    txtVersion.WriteLine("ZipLink = " + Resources.ZipLink);
                    txtVersion.WriteLine("ZipName = " + Resources.Set_Name);
                    txtVersion.WriteLine("MsiName = " + Resources.Set_Name);
                    txtVersion.WriteLine("Operation = " + Resources.PassUp);
                }

                // A configured updater Path names a folder to which the executable name from
                // resources is appended; without it the file service supplies a full path.
                string pathDirAutoUp = this._confSvc.ReadUpdater("Path");

                if (string.IsNullOrEmpty(pathDirAutoUp))
                {
                    pathDirAutoUp = this._fileSvc.UpdaterPath();
                }
                else
                {
                    pathDirAutoUp = pathDirAutoUp + @"\" + Resources.AutoUpdater;
                }
                
                // Existence is checked first so a missing updater returns false with a logged
                // error instead of Process.Start throwing.
                if (string.IsNullOrEmpty(pathDirAutoUp) || !File.Exists(pathDirAutoUp))
                {
                    this._logSvc.LogError("**Could not locate AutoUpdater.exe!**");
                    FlushLogger();
                    return false;
                }

                // close the script processor and let autoupdater run
                this._logSvc.LogInfo("Starting AutoUpdater.exe with arguments:");
                this._logSvc.LogInfo(txtVersionPath);

                // The instruction path is quoted so spaces survive as one argument. Process.Start
                // does not wait for the updater.
                Process.Start(pathDirAutoUp, "\"" + txtVersionPath + "\"");

                //update end process
                this._logSvc.LogInfo("Finishing PerfomUpdate");
                FlushLogger();
            }
            catch
            {
                FlushLogger();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same launch flow as PerformUpdate, but the instructions go into LicenseUpdate.xml
        /// written from a DataSet, and only version 2012 is accepted; any other value returns false
        /// before anything is logged or written.
        /// </summary>
        public bool PerformUpdateNew(int version, string culture) 
        {
            try
            {
                # region Pass test values to the ini file
                if (version != 2012)
                {
                    return false;
                }

                //starting update process
                this._logSvc.LogInfo("Starting PerformUpdate");

                if (string.IsNullOrEmpty(culture))
                    culture = "en";

                Version libraryVersion = Assembly.GetExecutingAssembly().GetName().Version;
                string currentVersion = libraryVersion.Major + "." +
                                        libraryVersion.Minor + "." +
                                        libraryVersion.Build;
                string xmlVersionPath = this._fileSvc.GetLocalPath() + @"\LicenseUpdate.xml";

                // The DataSet name becomes the XML root and each table row becomes a child
                // element: one ResourceInfo row with the culture and one DownloadInfo row
                // describing this library.
                DataSet dsxml = new DataSet("Instructions");

                dsxml.Tables.Add("ResourceInfo");
                dsxml.Tables.Add("DownloadInfo");

                dsxml.Tables["ResourceInfo"].Columns.Add("Culture");
                dsxml.Tables["DownloadInfo"].Columns.Add("Program");
                dsxml.Tables["DownloadInfo"].Columns.Add("MajorVersion");
                dsxml.Tables["DownloadInfo"].Columns.Add("FullVersion");
                dsxml.Tables["DownloadInfo"].Columns.Add("DownPath");
                dsxml.Tables["DownloadInfo"].Columns.Add("InstallPath");

                dsxml.Tables["ResourceInfo"].Rows.Add(culture);
                // Values follow the column order above: program, major version, three-part
                // version, download path and an empty install path.
                dsxml.Tables["DownloadInfo"].Rows.Add("LicenseVerifier", libraryVersion.Major.ToString(), currentVersion, "LicenseVerifier", "");

                dsxml.WriteXml(xmlVersionPath);
                #endregion

                #region Start the AutoUpdater

                string pathDirAutoUp = this._confSvc.ReadUpdater("Path");
                if (string.IsNullOrEmpty(pathDirAutoUp))
                {
                    pathDirAutoUp = this._fileSvc.UpdaterPath();
                }
                else
                {
                    pathDirAutoUp = pathDirAutoUp + @"\" + Resources.AutoUpdater;
                }
                
                if (string.IsNullOrEmpty(pathDirAutoUp) || !File.Exists(pathDirAutoUp))
                {
                    this._logSvc.LogError("**Could not locate AutoUpdater.exe!**");
                    FlushLogger();
                    return false;
                }

                // close the script processor and let autoupdater run
                this._logSvc.LogInfo("Starting AutoUpdater.exe from: " + pathDirAutoUp);

                this._logSvc.LogInfo("Starting AutoUpdater.exe with arguments:");
                this._logSvc.LogInfo("All " + xmlVersionPath + " true");

                // The updater gets three arguments: All, the quoted XML path, and true.
                Process.Start(pathDirAutoUp, "All \"" + xmlVersionPath + "\" " + "true");

                this._logSvc.LogInfo("Finishing PerfomUpdate");
                FlushLogger();
                #endregion
            }
            catch
            {
                FlushLogger();
                return false;
            }

            return true;
        }

        public string GetMachineID() 
        {
            return this._confSvc.GetMachineId();
        }

        /// <summary>
        /// Stores the name lowercased and trimmed; a null name throws inside the try and yields
        /// false.
        /// </summary>
        public bool SetMachineName(string Name) 
        {
            try
            {
                this._confSvc.Write(MachineName_LOGKEY, Name.ToLower().Trim(), string.Empty);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes an empty entry when the key is missing or empty, then reads it again; the result
        /// is lowercased and trimmed, and any failure yields an empty string.
        /// </summary>
        public string GetMachineName() 
        {
            try
            {
                if (string.IsNullOrEmpty(_confSvc.Read(MachineName_LOGKEY, string.Empty)))
                {
                    this._confSvc.Write(MachineName_LOGKEY, string.Empty, string.Empty);
                }

                return this._confSvc.Read(MachineName_LOGKEY, string.Empty).ToLower().Trim();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Stores the four proxy settings in order and returns "ok", or the message of the first
        /// failing write, leaving earlier writes in place.
        /// </summary>
        public string SetCredentials(string Username, string Password, string AdressPort, string Domain) 
        {
            try
            {
                this._confSvc.Write(ProxyUsername_LOGKEY, Username, string.Empty);
                this._confSvc.Write(ProxyPassword_LOGKEY, Password, string.Empty);
                this._confSvc.Write(ProxyAddress_LOGKEY, AdressPort, string.Empty);
                this._confSvc.Write(ProxyDomain_LOGKEY, Domain, string.Empty);
            }
            catch(Exception e)
            {
                return e.Message;
            }

            return "ok";
        }

        /// <summary>
        /// A null proxy address read is taken as an unset store: the proxy keys and general error
        /// are seeded empty, and the user id only when it has no value yet; the table then holds
        /// one row of the five stored values.
        /// </summary>
        public DataTable GetCredentials() 
        {
            DataTable dt = new DataTable();

            try
            {
                if (_confSvc.Read(ProxyAddress_LOGKEY, string.Empty) == null)
                {
                    _confSvc.Write(ProxyUsername_LOGKEY, string.Empty, string.Empty);
                    _confSvc.Write(ProxyPassword_LOGKEY, string.Empty, string.Empty);
                    _confSvc.Write(ProxyAddress_LOGKEY, string.Empty, string.Empty);
                    _confSvc.Write(ProxyDomain_LOGKEY, string.Empty, string.Empty);
                    _confSvc.Write(GeneralError_LOGKEY, string.Empty, string.Empty);
                    if (string.IsNullOrEmpty(_confSvc.Read(UserId_LOGKEY, string.Empty)))
                    {
                        _confSvc.Write(UserId_LOGKEY, string.Empty, string.Empty);
                    }
                }

                dt.Columns.Add("Username");
                dt.Columns.Add("Password");
                dt.Columns.Add("AdressPort");
                dt.Columns.Add("Domain");
                dt.Columns.Add("Error");

                dt.Rows.Add(_confSvc.Read(ProxyUsername_LOGKEY, string.Empty),
                    _confSvc.Read(ProxyPassword_LOGKEY, string.Empty),
                    _confSvc.Read(ProxyAddress_LOGKEY, string.Empty),
                    _confSvc.Read(ProxyDomain_LOGKEY, string.Empty),
                    _confSvc.Read(GeneralError_LOGKEY, string.Empty));
            }
            catch(Exception e)
            {
                dt.Columns.Add("Error");
                dt.Rows.Add(e.Message);
            }

            return dt;
        }

        /// <summary>
        /// Creates the local directory before writing the lowercased, trimmed id; a null id or any
        /// failure yields false.
        /// </summary>
        public bool SetUserID(string UserID) 
        {
            try
            {
                this._fileSvc.CreateLocalDirectory();
                this._confSvc.Write(UserId_LOGKEY, UserID.ToLower().Trim(), string.Empty);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same seeding as GetMachineName, plus creating the local directory before the empty entry
        /// is written.
        /// </summary>
        public string GetUserID() 
        {
            try
            {
                if (string.IsNullOrEmpty(_confSvc.Read(UserId_LOGKEY, string.Empty)))
                {
                    this._fileSvc.CreateLocalDirectory();
                    this._confSvc.Write(UserId_LOGKEY, string.Empty, string.Empty);
                }

                return this._confSvc.Read(UserId_LOGKEY, string.Empty).ToLower().Trim();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Clears the error and license time entries, then deletes the log file; if deletion fails,
        /// the general error just cleared is set to the failure message and false is returned.
        /// </summary>
        public bool ResetModification() 
        {
            string error = string.Empty;
            try
            {
                this._confSvc.Write(ErrorAnalysis_LOGKEY, string.Empty, string.Empty);
                this._confSvc.Write(GeneralError_LOGKEY, string.Empty, string.Empty);
                this._confSvc.Write(LicenseServerTime_LOGKEY, string.Empty, string.Empty);
                this._confSvc.Write(LicenseTime_LOGKEY, string.Empty, string.Empty);

                if(!this._fileSvc.DeleteLogFile(out error))
                {
                    this._confSvc.Write(GeneralError_LOGKEY, "Failed to delete log file. Error: " + error, string.Empty);
                    return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Stores the flag for the next Initialize, which is what reads it; the current logger
        /// state is not changed here.
        /// </summary>
        public bool SetLog(bool log) 
        {
            this._confSvc.Write(Logging_LOGKEY, log, string.Empty);
            return true;
        }

        /// <summary>
        /// bool.Parse accepts True or False in any letter case with surrounding whitespace; a
        /// missing or other value throws and yields false.
        /// </summary>
        public bool GetLog()
        {
            try
            {
                return bool.Parse(this._confSvc.Read(Logging_LOGKEY, string.Empty));
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Joins the two stored errors: "X" and "Y" give "License status: X --- Activation Error:
        /// Y", only "Y" gives "Activation Error: Y", and neither gives an empty string.
        /// </summary>
        public string GetErrors() 
        {
            try
            {
                string generalError = _confSvc.Read(GeneralError_LOGKEY, string.Empty);
                string errorAnalysis = _confSvc.Read(ErrorAnalysis_LOGKEY, string.Empty);
                string result = string.IsNullOrEmpty(generalError)? "": "License status: " + generalError;
                result += $"{(!string.IsNullOrEmpty(result) && !string.IsNullOrEmpty(errorAnalysis)? " --- " :
                    string.Empty)}{(string.IsNullOrEmpty(errorAnalysis)? string.Empty : "Activation Error: "+ errorAnalysis)}";
                return result;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Another name for GetErrors.
        /// </summary>
        public string GetErrorAnalysis()
        {
            return GetErrors();
        }
    }
}
