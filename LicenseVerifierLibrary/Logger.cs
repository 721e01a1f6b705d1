/*
 * Collects log lines in a static list shared by every Logger instance, echoes each message to the
 * console, and writes the collected lines to the log file when Flush is called. Lines are buffered
 * only after Init(true); errors can also be copied into the general error setting that GetErrors
 * reports.
 */
namespace LicenseVerifierLibrary
{
    using LicenseVerifierLibrary.Interfaces;
    using LicenseVerifierLibrary.Tools;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using static LicenseVerifierLibrary.Tools.Enums;

    [ComVisible(false)]
    public class Logger: ILogService
    {
        private static readonly object _locker = new object();
        private static List<string> logs = new List<string>();
        private bool log;

        private IConfigService _confSvc;
        private IFilesService _fileSvc;

        public Logger(IConfigService confSvc, IFilesService fileSvc)
        {
            this._confSvc = confSvc;
            this._fileSvc = fileSvc;
        }

        /// <summary>
        /// An empty buffer does nothing; a failed file creation is recorded but writing is still
        /// tried, and a failed write skips Clear, so the lines stay buffered for the next flush
        /// while the exception is swallowed.
        /// </summary>
        public void Flush()
        {
            try
            {
                if (logs.Count == 0)
                {
                    return;
                }

                string error;
                if(!this._fileSvc.CreateLogFile(out error))
                {
                    this._confSvc.Write(GeneralError_LOGKEY, error, string.Empty);
                }

                if (!this._fileSvc.WriteToLogFile(logs, out error))
                {
                    throw new Exception("Failed to write. Error: "+ error);
                }

                logs.Clear();

            }
            catch(Exception)
            {

            }
        }

        private void Write(string message)
        {
            // Each line is the local time as day/month/year - hours:minutes:seconds, then " -- "
            // and the message.
            logs.Add(String.Format("{0} -- {1}", DateTime.Now.ToString("dd/MM/yyyy - HH:mm:ss"), message));
        }

        public void Init(bool WriteInFile)
        {
            this.log = WriteInFile;
        }

        public void LogInfo(string message)
        {
            Console.WriteLine("LVF : " + message);
            if (this.log)
                this.Write(message);
        }

        public void LogError(string message, bool writeToGeneralError = false)
        {
            this.LogInfo("ERROR: " + message);
            // Stores the message without the ERROR: prefix.
            if (writeToGeneralError)
            {
                this._confSvc.Write(GeneralError_LOGKEY, message, string.Empty);
            }
        }

        public void DeleteFile()
        {
            string error;
            if(!this._fileSvc.DeleteLogFile(out error))
            {
                this._confSvc.Write(GeneralError_LOGKEY, error, string.Empty);
            }
        }
    }
}
