/*
 * Main window of the license viewer. On load it localizes its texts, creates the license library,
 * asks for registration when no user ID exists, and fills the programs grid from the server,
 * falling back to the local list. Picking a program fills the features grid for that user. Other
 * code can push debug lines and progress steps into the form through its public methods, and those
 * may run off the UI thread. A background task checks for updates at startup, and users can import
 * a license file by hand.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using LicenseVerifierLibrary;
using System.IO;
using System.Data;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading.Tasks;
using System.Net.Http;

namespace LicenseView
{
    public class VerifierForm : Form
    {
        #region Components
        /// <summary>
        /// Resource helper for the chosen culture, created in InitializeForm; every text lookup
        /// after that goes through it, so Init_Tables and the handlers need it set first.
        /// </summary>
        private SResourcer sR;
        /// <summary>
        /// Current progress step, on the 0–5 scale that matches progressBar1.Maximum of 5.
        /// </summary>
        private int barStatus; // progress bar status
        /// <summary>
        /// License library instance, created in InitializeLicenseLibrary; program, feature, error
        /// and reset calls all go through it.
        /// </summary>
        private LicenseVerifierInterface _Instance;
        /// <summary>
        /// User ID read from the library; stays empty until registration completes, and it keys
        /// every program and feature lookup.
        /// </summary>
        private string UserID;
        /// <summary>
        /// Set while InitializeForm selects the language itself, so LangBox_SelectedIndexChanged
        /// ignores that selection; Verifier_Load clears it afterwards.
        /// </summary>
        private bool auto;
        /// <summary>
        /// Culture resolved at startup, stored once initialization gets past registration.
        /// </summary>
        private string culture;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label InfoView;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader Debug;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label LVLversion;
        private System.Windows.Forms.Label ManagerVersion;
        private System.Windows.Forms.Label Lang;
        private System.Windows.Forms.ComboBox LangBox;
        private System.Windows.Forms.DataGridView ProgGrid;
        private System.Windows.Forms.DataGridView PermisionsGrid;
        private System.Windows.Forms.Button SettingsButton;
        private System.Windows.Forms.Button btnOpenLic;
        #endregion
        #region Constructors
        //
        // Default constructor
        //
        public VerifierForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Panel2 holds the debug list; its height is read before collapsing so the window can
            // shrink by that much, e.g. a 254-pixel panel takes 254 pixels off the form.
            int Old_Height = this.splitContainer1.Panel2.Height;
            this.splitContainer1.Panel2Collapsed = true;
            // Panel1 stays disabled until Verifier_Load finishes initializing.
            this.splitContainer1.Panel1.Enabled = false;
            this.Height -= Old_Height;
        }

        /// <summary>
        /// Keeps the debug list panel visible, so messages from Set_New_toList can be seen; the
        /// form height is left as designed.
        /// </summary>
        public VerifierForm(string mode)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            this.splitContainer1.Panel2Collapsed = false;
            this.splitContainer1.Panel1.Enabled = false;
        }
        #endregion
        #region Event Handlers

        private void Verifier_Load(object sender, System.EventArgs e)
        {
            // Shows a wait cursor during the possibly slow library and server calls; the finally
            // block restores it and enables the panel even if initialization throws or returns
            // early.
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                InitializeForm();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
                this.splitContainer1.Panel1.Enabled = true;
                // Clearing this only after load ends means any later language change comes from
                // the user.
                auto = false;
            }
        }

        private void InitializeForm()
        {
            // Get the culture info
            string culture = SResourcer.GetCulture();
            // An empty stored culture makes the resource helper use its default; either way the
            // culture is read back so the switch below sees the value actually in effect.
            if (string.IsNullOrEmpty(culture))
            {
                sR = new SResourcer();
                culture = SResourcer.GetCulture();
            }
            else
            {
                sR = new SResourcer(culture);
                culture = SResourcer.GetCulture();
            }

            // Set texts
            this.Text = sR.GetResourceString("TitleView");
            Lang.Text = sR.GetResourceString("Language");
            LangBox.Items.Add(sR.GetResourceString("Greek"));
            LangBox.Items.Add(sR.GetResourceString("English"));
            SettingsButton.Text = sR.GetResourceString("Settings");
            btnOpenLic.Text = sR.GetResourceString("OpenFile");
            // Must be set before SelectedIndex changes below, because that fires
            // LangBox_SelectedIndexChanged.
            auto = true;
            // Combo items were added as Greek then English, so indexes 0 and 1 follow that order;
            // any other culture leaves nothing selected.
            switch (culture.ToLower())
            {
                case "el-gr":
                case "el":
                    LangBox.SelectedIndex = 0;
                    break;
                case "en-us":
                case "en":
                    LangBox.SelectedIndex = 1;
                    break;
            }

            AssemblyName exe = Assembly.GetExecutingAssembly().GetName();
            // Overwrites the localized title set above with the executable name and version.
            this.Text = string.Format("{0} {1}", exe.Name, exe.Version.ToString());

            listView1.Items.Clear();
            barStatus = 0;

            // Initialize tables
            Init_Tables();

            // Initialize License Library
            if (!InitializeLicenseLibrary(exe))
                return;

            // Handle user registration if needed
            if (!HandleUserRegistration())
                return;

            // Update UI info
            InfoView.Text = string.Format(sR.GetResourceString("InfoView"), UserID);
            this.culture = culture;
            // Stops here when the library fails to load or registration is cancelled, so no
            // program lookup runs without a user ID.
            LoadPrograms();

            // Launch silent background update check on startup (non-blocking)
            System.Threading.Tasks.Task.Run(() =>
            {
                // Runs on a thread-pool thread, so the update check cannot block the form; all
                // errors are swallowed, and the method logs its own.
                try
                {
                    System.Threading.Thread.Sleep(500); // Let UI render first
                    CheckForUpdatesBackground();
                }
                catch { /* Silent - startup update check fails gracefully */ }
            });
        }

        /// <summary>
        /// Creates the library, shows its version and reads the user ID. Returns false and closes
        /// the form if any step throws, including a version string that System.Version cannot parse
        /// in CanRun.
        /// </summary>
        private bool InitializeLicenseLibrary(AssemblyName exe)
        {
            try
            {
                _Instance = new LicenseVerifierLibrary.License();
                AssemblyName asm_LVL = _Instance.GetType().Assembly.GetName();
                LVLversion.Text = asm_LVL.Version.ToString();

                // Fully initialize the library with the User's setting
                if (!_Instance.Initialize(Properties.Settings.Default.UseINI))
                {
                    MessageBox.Show(
                        "Warning: Failed to initialize settings. Some features may not work correctly.",
                        exe.Name,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }

                UserID = _Instance.GetUserID();

                // Compares the library version with a fixed minimum; see CanRun for the
                // comparison.
                if (!CanRun(LVLversion.Text))
                    this.splitContainer1.Panel1.Enabled = true;

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    sR.GetResourceString("DLLNot") + $"\n\nError details:\n{ex.Message}",
                    exe.Name,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                this.splitContainer1.Panel1.Enabled = true;
                this.Close();
                return false;
            }
        }

        /// <summary>
        /// With no user ID, hides this form and shows the registration dialog modally. Any result
        /// other than OK exits the application and returns false; after OK the ID is read again
        /// from the library.
        /// </summary>
        private bool HandleUserRegistration()
        {
            if (string.IsNullOrEmpty(UserID))
            {
                this.Hide();
                var regForm = new RegistrationForm(_Instance, UserID);
                if (regForm.ShowDialog() != DialogResult.OK)
                {
                    Application.Exit();
                    return false;
                }
                this.Show();
                UserID = _Instance.GetUserID();
            }
            return true;
        }

        /// <summary>
        /// Fills ProgGrid for the current user, stepping the progress bar 1, 3, then 5.
        /// Application.DoEvents lets the bar repaint, because the library calls run on the UI
        /// thread.
        /// </summary>
        private void LoadPrograms()
        {
            progressBar1.Visible = true;
            progressBar1.Value = 1;
            Application.DoEvents();

            try
            {
                // First try to get programs from server
                DataTable Programs = _Instance.GetProgramsFromServer(UserID);

                // Fallback to GetPrograms if the server returns nothing
                if (Programs == null || Programs.Rows.Count == 0)
                {
                    // The server result is used only when it has rows; otherwise the library's own
                    // list is tried.
                    Programs = _Instance.GetPrograms(UserID);
                }

                progressBar1.Value = 3;
                Application.DoEvents();

                // Both sources empty: builds a warning from the resource text, any library error
                // text and the user ID, and leaves the grid as it was.
                if (Programs == null || Programs.Rows.Count == 0)
                {
                    // Check for error messages from license library
                    string licenseError = "";
                    try
                    {
                        // Reading library errors is guarded separately, so a failure there cannot
                        // hide the main warning.
                        licenseError = _Instance?.GetErrors() ?? "";
                    }
                    catch { }

                    string errorMsg = sR.GetResourceString("FileError");
                    if (!string.IsNullOrEmpty(licenseError))
                    {
                        errorMsg += "\n\nDetails: " + licenseError;
                    }
                    errorMsg += "\n\nUserID: " + UserID;

                    MessageBox.Show(
                        errorMsg,
                        sR.GetResourceString("TitleView"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
                else
                {
                    ProgGrid.DataSource = Programs;
                    // Header indexes assume the returned table has at least three columns in
                    // program, version, days order.
                    ProgGrid.Columns[0].HeaderText = sR.GetResourceString("Programs");
                    ProgGrid.Columns[1].HeaderText = sR.GetResourceString("Version");
                    ProgGrid.Columns[2].HeaderText = sR.GetResourceString("Days");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    $"Error loading programs:\n{ex.Message}",
                    "License Verification Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            finally
            {
                // Runs on success, warning and exception alike, so the bar never stays visible.
                progressBar1.Value = 5;
                progressBar1.Visible = false;
            }
        }

        // Manual check for updates
        private void CheckForUpdates()
        {
            try
            {
                // Interactive update flow. A quick sync check decides whether to ask the user;
                // only after Yes is the full async check run to get the download details. Each
                // async call runs on the thread pool and blocks this thread until it ends.
                var updater = ApiUpdater.Instance;
                // Update log file under the app's folder in local application data; each step
                // below appends a timestamped line.
                string logPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "VELVORIX", "LicenseView", "update_check.log");
                Directory.CreateDirectory(Path.GetDirectoryName(logPath));
                File.AppendAllText(logPath, $"\n[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Starting update check...\n");

                bool updateAvailable = updater.CheckForUpdateSync();
                File.AppendAllText(logPath, $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Update check result: {updateAvailable}\n");

                if (updateAvailable &&
                    MessageBox.Show(sR.GetResourceString("UpdateMessage"),
                                    sR.GetResourceString("UpdateTitle"),
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    File.AppendAllText(logPath, $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] User clicked Yes, starting download...\n");

                    UpdateCheckResult updateResult = Task.Run(async () =>
                        await updater.CheckForUpdateAsync()).GetAwaiter().GetResult();

                    if (updateResult.Success && updateResult.UpdateAvailable)
                    {
                        File.AppendAllText(logPath, $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Downloading update from {updateResult.DownloadUrl}...\n");

                        bool success = Task.Run(async () =>
                            await updater.DownloadAndInstallUpdateAsync(updateResult, false)).GetAwaiter().GetResult();

                        File.AppendAllText(logPath, $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Download result: {success}\n");

                        if (success)
                        {
                            // The installer has been launched, close the application
                            Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Log update check error for debugging
                try
                {
                    // The path is rebuilt because the try-block local is out of scope here; errors
                    // only go to the log, never to the user.
                    string logPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        "VELVORIX", "LicenseView", "update_check.log");
                    Directory.CreateDirectory(Path.GetDirectoryName(logPath));
                    File.AppendAllText(logPath, $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] ERROR: {ex.Message}\n{ex.StackTrace}\n");
                }
                catch
                {
                    // Silent - don't disrupt user experience if logging fails
                }
            }
        }

        // Background silent update check (on startup - non-blocking)
        // This will automatically download and install updates in the background
        // and close the application once the user has seen the final message
        private void CheckForUpdatesBackground()
        {
            // Same steps as CheckForUpdates, but with no question to the user. It runs on a worker
            // thread, so the final message and Close are posted to the UI thread with BeginInvoke.
            try
            {
                // Log to file for debugging
                var updater = ApiUpdater.Instance;
                string logPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "VELVORIX", "LicenseView", "update_check.log");
                Directory.CreateDirectory(Path.GetDirectoryName(logPath));
                File.AppendAllText(logPath, $"\n[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Starting background silent update check...\n");

                // Check for available update first
                bool updateAvailable = updater.CheckForUpdateSync();
                File.AppendAllText(logPath, $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Background update check result: {updateAvailable}\n");

                // No update means nothing but the result is logged.
                if (!updateAvailable)
                    return;

                // Update is available - start SILENT download in background (non-blocking)
                var updateResult = Task.Run(async () => await updater.CheckForUpdateAsync()).GetAwaiter().GetResult();
                if (updateResult.Success && updateResult.UpdateAvailable)
                {
                    File.AppendAllText(logPath, $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Downloading update silently from {updateResult.DownloadUrl}...\n");
                    
                    bool success = Task.Run(async () => await updater.DownloadAndInstallUpdateAsync(updateResult, true)).GetAwaiter().GetResult();
                    File.AppendAllText(logPath, $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Silent download result: {success}\n");
                    
                    // If the installer was launched successfully, show success message
                    if (success) 
                    {
                        // Show success notification (non-blocking, on UI thread)
                        this.BeginInvoke(new Action(() =>
                        {
                            try 
                            {
                                MessageBox.Show(
                                    $"License View {updateResult.LatestVersion} has been downloaded.\n\nThe update will now be installed.",
                                    "Update Ready",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Information);

                                this.Close();
                            } 
                            catch (Exception ex) 
                            {
                                // logPath is captured from the outer scope, so UI errors go to the
                                // same log file.
                                File.AppendAllText(logPath, $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] UI ERROR: {ex.Message}\n");
                            }
                        }));
                    }
                }
            } 
            catch (Exception ex) 
            {
                // Log background update errors for debugging
                try
                {
                    string logPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        "VELVORIX", "LicenseView", "update_check.log");
                    Directory.CreateDirectory(Path.GetDirectoryName(logPath));
                    File.AppendAllText(logPath, $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] BACKGROUND ERROR: {ex.Message}\n{ex.StackTrace}\n");
                }
                catch
                {
                    // Silent - don't disrupt user experience if logging fails
                }
            }
        }


        // Refresh programs list after license update
        public void RefreshPrograms()
        {
            // Public entry point used after a license import; it wraps LoadPrograms in a wait
            // cursor that is reset even if loading throws.
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                LoadPrograms();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
        #endregion
        #region Auxiliary Functions
        /// <summary>
        /// Binds empty tables so the grids have columns, letting the header indexes below exist
        /// before any real data comes in.
        /// </summary>
        private void Init_Tables()
        {
            // Initialize with safe empty data to prevent DataGridView exceptions
            DataTable Empty = new DataTable();
            // The column name "Program" is what ProgGrid_SelectionChanged looks up, so loaded
            // tables must use the same name.
            Empty.Columns.Add("Program");
            Empty.Columns.Add("Version");
            Empty.Columns.Add("Days");
            ProgGrid.DataSource = Empty;
            ProgGrid.Columns[0].HeaderText = sR.GetResourceString("Programs");
            ProgGrid.Columns[1].HeaderText = sR.GetResourceString("Version");
            ProgGrid.Columns[2].HeaderText = sR.GetResourceString("Days");

            DataTable Features = new DataTable();
            Features.Columns.Add("Feature");
            PermisionsGrid.DataSource = Features;
            PermisionsGrid.Columns[0].HeaderText = sR.GetResourceString("Features");
        }

        /// <summary>
        /// Adds a debug line to the list. Calls from other threads re-post themselves to the UI
        /// thread and return at once, so ordering follows the message queue.
        /// </summary>
        public void Set_New_toList(string message)
        {
            // Thread-safe UI update
            if (listView1.InvokeRequired)
            {
                BeginInvoke(new System.Windows.Forms.MethodInvoker(() => Set_New_toList(message)));
                return;
            }

            // Check for termination signal
            if (message.Equals("_KILL_"))
            {
                Close();
                Dispose();
                return;
            }

            // Append and scroll to bottom
            listView1.Items.Add(message);
            // Scrolls to the newest item so the latest line is always in view.
            int count = listView1.Items.Count;
            listView1.Items[count - 1].EnsureVisible();
        }

        /// <summary>
        /// Maps known status texts to progress steps: file reading 1, data 3, and the three final
        /// texts 5. An unknown text keeps the previous step; terminate forces 5 and hides the bar.
        /// </summary>
        public void Bar_status(bool terminate, string message)
        {
            if (!terminate)
            {
                progressBar1.Visible = true;
                // Matching is exact, including the dots, so any change in the sender's wording
                // leaves the bar where it was.
                switch (message)
                {
                    case "Reading License File........":
                        barStatus = 1;
                        break;
                    case "Reading Data........":
                        barStatus = 3;
                        break;
                    case "Reading Programs........Success":
                        barStatus = 5;
                        break;
                    case "Reading License File........Failed":
                        barStatus = 5;
                        break;
                    case "Reading Features........Success":
                        barStatus = 5;
                        break;
                }
            }
            else
            {
                barStatus = 5;
                progressBar1.Visible = false;
            }
            progressBar1.Value = barStatus;
        }
        #endregion
        #region UserEvents
        /// <summary>
        /// Reacts only to user changes (see auto). It maps the shown item text back to a culture by
        /// comparing with the same resource strings, defaults to "en", and stores it with
        /// SetCulture.
        /// </summary>
        private void LangBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (!auto)
            {
                string msg = LangBox.SelectedItem.ToString();
                string culture = "en";

                string greek = sR.GetResourceString("Greek");
                string english = sR.GetResourceString("English");

                if (msg.Equals(greek))
                {
                    culture = "el";
                }
                else if (msg.Equals(english))
                {
                    culture = "en";
                }

                SResourcer.SetCulture(culture);
                // The stored culture is not applied to the open form; only the message is shown.
                MessageBox.Show(sR.GetResourceString("CultureInfo"), sR.GetResourceString("CultureTitle"));
            }
        }

        private void ProgGrid_SelectionChanged(object sender, System.EventArgs e)
        {
            // Clears the old features first, so a failed lookup or empty selection never shows the
            // last program's features.
            PermisionsGrid.DataSource = null;
            if (ProgGrid.SelectedRows.Count > 0)
            {
                try
                {
                    // Reads the "Program" column of the selected row; a table without that column
                    // or a null cell throws, and the catch reports it.
                    string selectedProgram = ProgGrid.SelectedRows[0].Cells["Program"].Value.ToString();
                    DataTable dt = new DataTable();
                    dt.Columns.Add("Features");
                    // A result that is not a string array gives an empty list instead of an error.
                    string[] features = _Instance._getAllFeatures(UserID, selectedProgram) as string[] ?? Array.Empty<string>();
                    foreach (string feature in features)
                    {
                        dt.Rows.Add(feature);
                    }
                    PermisionsGrid.DataSource = dt;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(
                        $"Error loading features:\n{ex.Message}",
                        "Error",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Compares full versions part by part: "2012.0.0.2" or later gives true, e.g. "2012.0.0.1"
        /// gives false. Text that is not a valid version throws.
        /// </summary>
        private bool CanRun(string version)
        {
            Version v1 = new Version(version);
            Version v2 = new Version("2012.0.0.2");
            if (v1.CompareTo(v2) >= 0)
                return true;
            return false;
        }

        private void SettingsButton_Click(object sender, EventArgs e)
        {
            // Modal dialog with the shared library, resource helper and user ID; using disposes it
            // when it closes.
            using (var settingsForm = new Settings(_Instance, sR, UserID))
                settingsForm.ShowDialog();
        }
        #endregion
        #region Manually import
        /// <summary>
        /// Copies the chosen license file over License.lic in the app folder, overwriting any old
        /// one, checks that it landed, then asks the library to reset its modification state and
        /// reloads the programs.
        /// </summary>
        private void btnOpenLic_Click(object sender, EventArgs e)
        {
            string ViewFile;

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = sR.GetResourceString("OpenTitle");
            openFileDialog.Filter = "License files (License.lic)|*.lic";

            if (DialogResult.OK == openFileDialog.ShowDialog())
            {
                ViewFile = openFileDialog.FileName;
                if (File.Exists(ViewFile))
                {
                    try
                    {
                        // Copy and paste to native directory

                        string install_directory = Path.Combine(
                            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                            "VELVORIX");
                        string exportFile = Path.Combine(install_directory, "License.lic");

                        // CreateDirectory does nothing when the folder exists; the check only
                        // makes the intent clear.
                        if (!Directory.Exists(install_directory))
                        {
                            Directory.CreateDirectory(install_directory);
                        }
                        File.Copy(ViewFile, exportFile, true);

                        // The existence check turns a silent copy problem into the error path
                        // below.
                        if (!File.Exists(exportFile))
                        {
                            throw new Exception("License file copy failed or path mismatch: " + exportFile);
                        }

                        bool ok_reset = false;

                        try
                        {
                            // Reset is tried twice: one failure waits 200 ms and retries, and a
                            // second throw counts as false.
                            ok_reset = _Instance.ResetModification();
                        }
                        catch (Exception)
                        {
                            System.Threading.Thread.Sleep(200);
                            try
                            {
                                ok_reset = _Instance.ResetModification();
                            }
                            catch
                            {
                                ok_reset = false;
                            }
                        }

                        if (!ok_reset)
                        {
                            string errMsg = string.Empty;
                            try { errMsg = _Instance.GetErrors(); } catch { }
                            // Library error text comes first; the generic resource message is used
                            // only when it is empty.
                            string baseErr = string.IsNullOrEmpty(errMsg) ? sR.GetResourceString("ResetError") : errMsg;
                            throw new Exception("Failed to reset license logs. " + baseErr);
                        }

                        MessageBox.Show(
                            "License file imported successfully.",
                            sR.GetResourceString("TitleView"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);

                        // Reloads the grids from the library so the imported license shows at
                        // once.
                        RefreshPrograms();
                    }
                    catch (Exception ex)
                    {
                        // Copy, check and reset failures all end here with the localized import
                        // error plus the exception text.
                        MessageBox.Show(
                            $"{sR.GetResourceString("ImportError")}\n{ex.Message}",
                            sR.GetResourceString("ErrorTitle"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    }
                }
            }
        }
        #endregion
        #region Windows Designer generated code
        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on explicit disposal, not from a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated InitializeComponent
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VerifierForm));
            this.InfoView = new System.Windows.Forms.Label();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.btnOpenLic = new System.Windows.Forms.Button();
            this.SettingsButton = new System.Windows.Forms.Button();
            this.PermisionsGrid = new System.Windows.Forms.DataGridView();
            this.ProgGrid = new System.Windows.Forms.DataGridView();
            this.Lang = new System.Windows.Forms.Label();
            this.LangBox = new System.Windows.Forms.ComboBox();
            this.LVLversion = new System.Windows.Forms.Label();
            this.ManagerVersion = new System.Windows.Forms.Label();
            this.listView1 = new System.Windows.Forms.ListView();
            this.Debug = new System.Windows.Forms.ColumnHeader();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PermisionsGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ProgGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // InfoView
            // 
            this.InfoView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.InfoView.AutoSize = true;
            this.InfoView.ForeColor = System.Drawing.Color.DarkBlue;
            this.InfoView.Location = new System.Drawing.Point(12, 31);
            this.InfoView.Name = "InfoView";
            this.InfoView.Size = new System.Drawing.Size(148, 13);
            this.InfoView.TabIndex = 21;
            this.InfoView.Text = "Features of User for program";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.btnOpenLic);
            this.splitContainer1.Panel1.Controls.Add(this.SettingsButton);
            this.splitContainer1.Panel1.Controls.Add(this.PermisionsGrid);
            this.splitContainer1.Panel1.Controls.Add(this.ProgGrid);
            this.splitContainer1.Panel1.Controls.Add(this.Lang);
            this.splitContainer1.Panel1.Controls.Add(this.LangBox);
            this.splitContainer1.Panel1.Controls.Add(this.LVLversion);
            this.splitContainer1.Panel1.Controls.Add(this.ManagerVersion);
            this.splitContainer1.Panel1.Controls.Add(this.InfoView);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.listView1);
            this.splitContainer1.Size = new System.Drawing.Size(599, 559);
            this.splitContainer1.SplitterDistance = 301;
            this.splitContainer1.TabIndex = 48;
            // 
            // btnOpenLic
            // 
            this.btnOpenLic.Location = new System.Drawing.Point(9, 275);
            this.btnOpenLic.Name = "btnOpenLic";
            this.btnOpenLic.Size = new System.Drawing.Size(151, 23);
            this.btnOpenLic.TabIndex = 39;
            this.btnOpenLic.Text = "Settings";
            this.btnOpenLic.UseVisualStyleBackColor = true;
            this.btnOpenLic.Click += new System.EventHandler(this.btnOpenLic_Click);
            // 
            // SettingsButton
            // 
            this.SettingsButton.Location = new System.Drawing.Point(483, 275);
            this.SettingsButton.Name = "SettingsButton";
            this.SettingsButton.Size = new System.Drawing.Size(104, 23);
            this.SettingsButton.TabIndex = 38;
            this.SettingsButton.Text = "Settings";
            this.SettingsButton.UseVisualStyleBackColor = true;
            this.SettingsButton.Click += new System.EventHandler(this.SettingsButton_Click);
            // 
            // PermisionsGrid
            // 
            this.PermisionsGrid.AllowUserToAddRows = false;
            this.PermisionsGrid.AllowUserToDeleteRows = false;
            this.PermisionsGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.PermisionsGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.PermisionsGrid.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            this.PermisionsGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.PermisionsGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.PermisionsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.PermisionsGrid.Location = new System.Drawing.Point(360, 58);
            this.PermisionsGrid.MultiSelect = false;
            this.PermisionsGrid.Name = "PermisionsGrid";
            this.PermisionsGrid.ReadOnly = true;
            this.PermisionsGrid.Size = new System.Drawing.Size(226, 211);
            this.PermisionsGrid.TabIndex = 37;
            // 
            // ProgGrid
            // 
            this.ProgGrid.AllowUserToAddRows = false;
            this.ProgGrid.AllowUserToDeleteRows = false;
            this.ProgGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.ProgGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.ProgGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.ProgGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.ProgGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.ProgGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.ProgGrid.DefaultCellStyle = dataGridViewCellStyle4;
            this.ProgGrid.Location = new System.Drawing.Point(9, 58);
            this.ProgGrid.MultiSelect = false;
            this.ProgGrid.Name = "ProgGrid";
            this.ProgGrid.ReadOnly = true;
            this.ProgGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ProgGrid.Size = new System.Drawing.Size(345, 211);
            this.ProgGrid.TabIndex = 36;
            this.ProgGrid.SelectionChanged += new System.EventHandler(this.ProgGrid_SelectionChanged);
            // 
            // Lang
            // 
            this.Lang.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.Lang.AutoSize = true;
            this.Lang.ForeColor = System.Drawing.Color.DimGray;
            this.Lang.Location = new System.Drawing.Point(430, 31);
            this.Lang.Name = "Lang";
            this.Lang.Size = new System.Drawing.Size(54, 13);
            this.Lang.TabIndex = 35;
            this.Lang.Text = "Language";
            // 
            // LangBox
            // 
            this.LangBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.LangBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.LangBox.FormattingEnabled = true;
            this.LangBox.Location = new System.Drawing.Point(490, 28);
            this.LangBox.Name = "LangBox";
            this.LangBox.Size = new System.Drawing.Size(96, 21);
            this.LangBox.TabIndex = 34;
            this.LangBox.SelectedIndexChanged += new System.EventHandler(this.LangBox_SelectedIndexChanged);
            // 
            // LVLversion
            // 
            this.LVLversion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.LVLversion.AutoSize = true;
            this.LVLversion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.LVLversion.Location = new System.Drawing.Point(148, 9);
            this.LVLversion.Name = "LVLversion";
            this.LVLversion.Size = new System.Drawing.Size(103, 13);
            this.LVLversion.TabIndex = 33;
            this.LVLversion.Text = "Current  LVL version";
            // 
            // ManagerVersion
            // 
            this.ManagerVersion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.ManagerVersion.AutoSize = true;
            this.ManagerVersion.ForeColor = System.Drawing.Color.DimGray;
            this.ManagerVersion.Location = new System.Drawing.Point(13, 9);
            this.ManagerVersion.Name = "ManagerVersion";
            this.ManagerVersion.Size = new System.Drawing.Size(129, 13);
            this.ManagerVersion.TabIndex = 32;
            this.ManagerVersion.Text = "License Manager version:";
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Debug});
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listView1.ForeColor = System.Drawing.SystemColors.MenuText;
            this.listView1.GridLines = true;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(599, 254);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // Debug
            // 
            this.Debug.Text = "Debug";
            this.Debug.Width = 500;
            // 
            // progressBar1
            // 
            this.progressBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.progressBar1.Location = new System.Drawing.Point(0, 542);
            this.progressBar1.Maximum = 5;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(599, 17);
            this.progressBar1.TabIndex = 49;
            this.progressBar1.Visible = false;
            // 
            // VerifierForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(599, 559);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.splitContainer1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "VerifierForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Verifier";
            this.Load += new System.EventHandler(this.Verifier_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PermisionsGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ProgGrid)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
