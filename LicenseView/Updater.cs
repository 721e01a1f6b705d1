/*
 * Runs AutoUpdater.exe from the folder of the assembly holding VerifierForm, either to check for
 * an update or to carry one out. Each path first writes an instruction XML file through
 * WriteDataSet and passes that file's path on the updater's command line. Checking runs the
 * updater hidden, waits for it to exit, and on exit code 0 reads its response file through
 * ReadDataSet. Performing starts the updater in a normal window and does not wait for it. The
 * methods taking DoWorkEventArgs fit the BackgroundWorker DoWork signature and report through
 * e.Result, while the Sync variants return to the caller directly.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace LicenseView
{
    public class Updater:System.ComponentModel.BackgroundWorker
    {

        #region Global Variables

        /// <summary>
        /// Written as the only value of the ResourceInfo row in the instruction file.
        /// </summary>
        string culture = null;

        #endregion

        #region CTor

        public Updater(string Culture)
        {
            culture = Culture;
        }
        #endregion

        /// <summary>
        /// Blocks the caller until the updater exits. It returns true only when the instruction
        /// file was written, the updater exists and exits with 0, and the response file reports an
        /// update for LicenseTools. Any exception gives false.
        /// </summary>
        public bool CheckForUpdateSync()
        {
            try
            {
                string xml = string.Empty;
                string runPath = System.IO.Path.GetDirectoryName(Assembly.GetAssembly(typeof(VerifierForm)).Location);

                if (WriteDataSet(ref xml))
                {
                    // The mode comes first, then the instruction path in quotes so that spaces in
                    // the profile folder survive, then two flags passed as they are.
                    string args = string.Format("Check \"{0}\" true true",
                        xml);

                    ProcessStartInfo psInfo = new ProcessStartInfo();
                    psInfo.Arguments = args;
                    psInfo.FileName = Path.Combine(runPath, "AutoUpdater.exe");
                    psInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    psInfo.CreateNoWindow = true;

                    // Returning early here keeps a missing updater from reaching Process.Start,
                    // which would throw.
                    if (File.Exists(psInfo.FileName) == false)
                    {
                        return false;
                    }

                    int result = -1;

                    using (Process updater = Process.Start(psInfo))
                    {
                        // There is no time limit, so the method returns only after the updater
                        // process has ended.
                        updater.WaitForExit();
                        result = updater.ExitCode;
                    }

                    if (result == 0)
                    {
                        return ReadDataSet();
                    }

                    return false;
                    
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// This method has no existence check and no catch, so a failed launch throws to the
        /// caller. If WriteDataSet fails, nothing is started.
        /// </summary>
        public void PerformUpdateSync()
        {

            string xml = string.Empty;
            string runPath = System.IO.Path.GetDirectoryName(Assembly.GetAssembly(typeof(VerifierForm)).Location);


            if (WriteDataSet(ref xml))
            {


                // "All" mode with a single flag, run in a normal window so the user can see the
                // updater.
                string args = string.Format("All \"{0}\" true",xml);

                ProcessStartInfo psInfo = new ProcessStartInfo();

                psInfo.Verb = "open";
                psInfo.Arguments = args;
                psInfo.FileName = Path.Combine(runPath, "AutoUpdater.exe");
                psInfo.WindowStyle = ProcessWindowStyle.Normal;

                // Process.Start can return null when no new process is started, hence the ?. The
                // handle is released at once, and the updater keeps running on its own.
                Process.Start(psInfo)?.Dispose();
               
            }

            
        }

        #region Events

        /// <summary>
        /// Follows the same steps as CheckForUpdateSync, with the bool outcome placed in e.Result.
        /// Attached to DoWork, it runs on the worker thread.
        /// </summary>
        public void CheckForUpdate(object sender, DoWorkEventArgs e)
        {
            try
            {
                string xml = string.Empty;
                string runPath = System.IO.Path.GetDirectoryName(Assembly.GetAssembly(typeof(VerifierForm)).Location);

                if (WriteDataSet(ref xml))
                {
                    string args = string.Format("Check \"{0}\" true true",
                        xml);

                    ProcessStartInfo psInfo = new ProcessStartInfo();
                    psInfo.Arguments = args;
                    psInfo.FileName = Path.Combine(runPath, "AutoUpdater.exe");
                    psInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    psInfo.CreateNoWindow = true;

                    if (File.Exists(psInfo.FileName) == false)
                    {
                        e.Result = false;
                        return;
                    }

                    int result = -1;

                    using (Process updater = Process.Start(psInfo))
                    {
                        updater.WaitForExit();
                        result = updater.ExitCode;
                    }

                    if (result == 0)
                    {
                        if (ReadDataSet())
                        {
                            e.Result = true;
                            return;
                        }
                        
                    }
                    
                }
            }
            catch
            {
            }
            // Reached when the file write fails, the exit code is nonzero, no update is reported,
            // or an exception occurs.
            e.Result = false;

        }

        /// <summary>
        /// When the updater is missing, e.Result is false. After a launch, or when WriteDataSet
        /// fails, e.Result stays unset. Exceptions from Process.Start are not caught here.
        /// </summary>
        public void PerformUpdate(object sender, DoWorkEventArgs e)
        {

            string xml = string.Empty;
            string runPath = System.IO.Path.GetDirectoryName(Assembly.GetAssembly(typeof(VerifierForm)).Location);
            

            if (WriteDataSet(ref xml))
            {

                
                string args = string.Format("All \"{0}\" true",
                    xml);

                ProcessStartInfo psInfo = new ProcessStartInfo();

                psInfo.Verb = "open";
                psInfo.Arguments = args;
                psInfo.FileName = Path.Combine(runPath, "AutoUpdater.exe");

                if (File.Exists(psInfo.FileName) == false)
                {
                    e.Result = false;
                    return;
                }
                psInfo.WindowStyle = ProcessWindowStyle.Normal;

                Process.Start(psInfo)?.Dispose();
                return;
            }

        }
        #endregion

        #region Util Methods
        /// <summary>
        /// Writes the instruction file to LocalApplicationData\VELVORIX\LicenseToolsUpdate.xml and
        /// returns its path through xmlpath, which is set even when writing fails.
        /// </summary>
        public bool WriteDataSet(ref string xmlpath)
        {

            try
            {
                // If the folder under LocalApplicationData does not exist, WriteXml below throws,
                // and the catch turns that into false.
                xmlpath = string.Format("{0}\\{1}",
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    @"VELVORIX");

                xmlpath = System.IO.Path.Combine(xmlpath, "LicenseToolsUpdate.xml");

                System.Version current_version = Assembly.GetExecutingAssembly().GetName().Version;

                string full_version = string.Format("{0}.{1}.{2}",
                    current_version.Major.ToString(), current_version.Minor.ToString(), current_version.Build.ToString());

                string DownPath = System.IO.Path.GetDirectoryName(Assembly.GetAssembly(typeof(VerifierForm)).Location);


                // The DataSet name becomes the root XML element. Each row is written as an element
                // named after its table, with one child per column, and all columns hold strings.
                DataSet ds = new DataSet("Instructions");

                ds.Tables.Add("ResourceInfo");
                ds.Tables.Add("DownloadInfo");

                ds.Tables["ResourceInfo"].Columns.Add("Culture");
                ds.Tables["DownloadInfo"].Columns.Add("Program");
                ds.Tables["DownloadInfo"].Columns.Add("MajorVersion");
                ds.Tables["DownloadInfo"].Columns.Add("FullVersion");
                ds.Tables["DownloadInfo"].Columns.Add("DownPath");
                ds.Tables["DownloadInfo"].Columns.Add("InstallPath");

                ds.Tables["ResourceInfo"].Rows.Add(new object[] { culture });
                // Values fill columns by position: "LicenseTools" goes to Program,
                // "LicenseVerifier/LicenseTools" to DownPath, and the local run folder to
                // InstallPath.
                ds.Tables["DownloadInfo"].Rows.Add(new object[] { "LicenseTools", current_version.Major.ToString(), full_version, "LicenseVerifier/LicenseTools", DownPath });

                ds.WriteXml(xmlpath);
                return true;

            }
            catch
            {
                return false;
            }


        }

        /// <summary>
        /// Reads the updater's answer from LocalApplicationData\VELVORIX\UpdaterLog\Response.xml
        /// and reports true only when a LicenseTools row says an update exists.
        /// </summary>
        public bool ReadDataSet()
        {
            try
            {
                string xmlpath = string.Format("{0}\\{1}\\{2}",
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    @"VELVORIX", "UpdaterLog");

                xmlpath = System.IO.Path.Combine(xmlpath, "Response.xml");

                bool ret = false;

                // A missing response file counts as "no update".
                if (System.IO.File.Exists(xmlpath))
                {
                    DataSet ds = new DataSet();
                    ds.ReadXml(xmlpath);
                    // A response without a Checked table also counts as "no update".
                    if (ds.Tables.Contains("Checked"))
                    {
                        // Columns are read by position: item 0 must equal "LicenseTools" and item
                        // 2 must be the string "True" or "true", so "TRUE" does not count. A
                        // LicenseTools row with another flag does not stop the scan; the first
                        // match ends it.
                        for (int lv = 0; lv < ds.Tables["Checked"].Rows.Count; lv++)
                        {
                            if (ds.Tables["Checked"].Rows[lv].ItemArray[0].Equals("LicenseTools"))
                            {
                                if (ds.Tables["Checked"].Rows[lv].ItemArray[2].Equals("True") ||
                                    ds.Tables["Checked"].Rows[lv].ItemArray[2].Equals("true"))
                                {
                                    ret = true;
                                    break;
                                }
                            }
                        }

                        return ret;
                    }
                    else
                    {
                        return false;

                    }
                }
                else
                {
                    return false;
                }

            }

            catch
            {
                // Malformed XML, or a Checked row with fewer than three columns, ends up here as
                // false.
                return false;
            }

        }

        #endregion
    }
}
