/*
 * Shows a settings dialog over a license verifier object that is passed in. The dialog covers
 * proxy credentials, machine name and ID, user ID, a logging flag and error status. On Load, every
 * caption is replaced by a resource string and the fields are filled from the verifier. A failed
 * credentials read disposes the form, and Load then stops before the other reads run. OK writes
 * the credentials and the log flag back, then closes; Cancel only closes. The change buttons open
 * modal child dialogs and re-read the affected field after they return. The connection test builds
 * its own Check object and works on files under local application data.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using CheckLicense;
using LicenseVerifierLibrary;
using ResLicenseView;

namespace LicenseView
{
	public partial class Settings : Form
    {
		/// <summary>
		/// Every read and write in the dialog goes through this verifier; it is used without a null
		/// check.
		/// </summary>
		private LicenseVerifierInterface _Instance;
		private SResourcer sr;
		/// <summary>
		/// Only forwarded to RegistrationForm when the user ID is changed.
		/// </summary>
		private string userid;

		private IContainer components;

		private Label Defaultlabel;
		private Label UserLabel;
		private Label PassLabel;
		private TextBox UserText;
		private TextBox PassText;
		private CheckBox DefaultCheck;
		private TextBox ErrorText;
		private Label ErrorLabel;
		private Button btnOK;
		private Button btnCancel;
		private TextBox DomainText;
		private TextBox AddressText;
		private Label Domain;
		private Label AddressLabel;
        private Button btnChangeID;
        private Label lblLog;
        private CheckBox chkLog;
        private Button btnTestConn;
        private Button btnOpenLog;
        private Button btnResetLogs;
        private GroupBox gBoxProxy;
        private GroupBox gBoxMac;
        private TextBox txtMacName;
        private TextBox txtMacID;
        private Label lblMacName;
        private Label lblMacId;
        private GroupBox gBoxUID;
        private Label lblUID;
        private GroupBox gBoxLog;
        private TextBox txtUID;
        private Button btnChangeMacName;

		/// <summary>
		/// Load fires only when the form is shown, so all three fields are set by the time
		/// Settings_Load reads them, even though userid is assigned after InitializeComponent.
		/// </summary>
		public Settings(LicenseVerifierInterface instance, SResourcer SR, string UserID)
		{
			this._Instance = instance;
			this.sr = SR;
			InitializeComponent();
            this.userid = UserID;
		}

		// ----------------------------------------------------------------
		private void Settings_Load(object sender, EventArgs e)
		{
			// resource file
			this.Text = sr.GetResourceString("Settings");
			// These assignments overwrite the English captions set in InitializeComponent, so a
			// caption change belongs in the resource strings.
			gBoxProxy.Text = sr.GetResourceString("InfoSettings");
			UserLabel.Text = sr.GetResourceString("Username");
			PassLabel.Text = sr.GetResourceString("Password");
			AddressLabel.Text = sr.GetResourceString("AddressPort");
			Domain.Text = sr.GetResourceString("Domain");
			Defaultlabel.Text = sr.GetResourceString("AutoDetect");

            gBoxMac.Text = sr.GetResourceString("MachineInfo");
            lblMacId.Text = sr.GetResourceString("MacID");
            lblMacName.Text = sr.GetResourceString("MacName");
            btnChangeMacName.Text = sr.GetResourceString("ChangeMacName");
            gBoxUID.Text = sr.GetResourceString("UserID");
            lblUID.Text = sr.GetResourceString("CurrentIDClean");
            btnChangeID.Text = sr.GetResourceString("ChangeUserID");
            gBoxLog.Text = sr.GetResourceString("LogsInfo");
            lblLog.Text = sr.GetResourceString("KeepLog");
            btnOpenLog.Text = sr.GetResourceString("OpenLogFile");
            // The "Reset logs" button gets the license-status caption because its click handler
            // resets license status through ResetLicenseStatus.
            btnResetLogs.Text = sr.GetResourceString("ResetLicStatus");
			
			ErrorLabel.Text = sr.GetResourceString("ErrorMessage");
            btnTestConn.Text = sr.GetResourceString("btnTestConnection");

            btnOK.Text = sr.GetResourceString("OKButton");
            btnCancel.Text = sr.GetResourceString("CancelButton");
            


			// fill the fields
            _getCredentials();
            // A failed read has already shown the error and disposed the form.
            if (IsDisposed)
                return;
            // Each of these reads catches its own exceptions and falls back to "-", false or an
            // error message, so one failure does not stop the others.
            ReadMachineInfo();
            ReadUserID();
            ReadLog();
            ReadErrors();



            // set the enabled
            if (String.IsNullOrEmpty(this.UserText.Text) && String.IsNullOrEmpty(this.AddressText.Text) && String.IsNullOrEmpty(this.DomainText.Text))
            {
                // Password is not part of this test: a stored password with empty user, address
                // and domain still selects auto detection. Setting Checked here raises
                // DefaultCheck_CheckedChanged, which disables the fields.
                DefaultCheck.Checked = true;
            }

            // Repeats the handler's logic because no CheckedChanged event fires when the box stays
            // unchecked, and the fields still need an explicit state.
            if (DefaultCheck.Checked)
            {
                this.UserText.Enabled = false;
                this.PassText.Enabled = false;
                this.AddressText.Enabled = false;
                this.DomainText.Enabled = false;
            }
            else
            {
                this.UserText.Enabled = true;
                this.PassText.Enabled = true;
                this.AddressText.Enabled = true;
                this.DomainText.Enabled = true;
            }
		}

        /// <summary>
        /// A verifier exception is shown as logging off, and the Open log button is enabled only
        /// while logging is on.
        /// </summary>
        private void ReadLog()
        {
            try
            {
                // Setting Checked raises chkLog_CheckedChanged, which also updates btnOpenLog.
                chkLog.Checked = _Instance.GetLog();
            }
            catch
            {
                chkLog.Checked = false;
            }

            btnOpenLog.Enabled = chkLog.Checked;
        }

        /// <summary>
        /// On failure the box is unchecked, but when called from OkButton_Click the form closes
        /// immediately afterwards.
        /// </summary>
        private void SetLog(bool log)
        {
            try
            {
                _Instance.SetLog(log);
            }
            catch
            {
                chkLog.Checked = false;
            }
        }

        private void ReadErrors()
        {
            try
            {
                ErrorText.Text = String.Empty;
                ErrorText.Text = _Instance.GetErrors();
            }
            catch (Exception e)
            {
                // The exception message goes into the read-only Status box instead of a message
                // box.
                ErrorText.Text = String.Format("Failed to read error status. Ex: {0}", e.Message);
            }
        }
        
        /// <summary>
        /// An empty path or a file that does not exist gets an information box; otherwise the user
        /// confirms before the file is opened.
        /// </summary>
        private void OpenLogFile(string filePath)
        {
            if (String.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                MessageBox.Show(sr.GetResourceString("LogFileMissing"), sr.GetResourceString("OpenLogFile"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            var ask = MessageBox.Show(sr.GetResourceString("OpenLogFileQuestion"), sr.GetResourceString("btnTestConnection"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (ask == System.Windows.Forms.DialogResult.Yes)
            {
                try
                {
                    var psi = new ProcessStartInfo
                    {
                        FileName = filePath,
                        UseShellExecute = true
                    };

                    // With UseShellExecute the shell opens log.txt in the program associated with
                    // its type rather than running it.
                    Process.Start(psi);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Could not open log file: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

		// ----------------------------------------------------------------
		private void DefaultCheck_CheckedChanged(object sender, EventArgs e)
		{
			// Auto detection greys out all four proxy fields; the password field follows the same
			// state even though Load ignores it when choosing auto detection.
			if (DefaultCheck.Checked)
			{
				this.UserText.Enabled = false;
				this.PassText.Enabled = false;
				this.AddressText.Enabled = false;
				this.DomainText.Enabled = false;
			}
			else
			{
				this.UserText.Enabled = true;
				this.PassText.Enabled = true;
				this.AddressText.Enabled = true;
				this.DomainText.Enabled = true;
			}
		}

		// ----------------------------------------------------------------
		// reading user credentials
		// ----------------------------------------------------------------
		private void _getCredentials()
		{
			// Expects the first row to hold user, password, address and domain in columns 0 to 3.
			// An empty table throws at Rows[0] and lands in the catch with the generic message.
			try
			{
                // get the values from the library
                DataTable DT = _Instance.GetCredentials();
				// Every failure path shows an error, then disposes and closes the form;
				// Settings_Load checks IsDisposed right after this call.
				if (DT == null)
				{
					MessageBox.Show(sr.GetResourceString("ErrorInReading"),sr.GetResourceString("ErrorTitle"),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
					this.Dispose();
					this.Close();
					return;
				}

				// test if exists an error in the DT
				if (DT.Rows[0].ItemArray.Length == 1)
				{
					// A first row with exactly one column carries an error text from the library,
					// and that text is appended to the message. Example: a row { "access denied" }
					// shows the generic reading error followed by "access denied".
					MessageBox.Show(sr.GetResourceString("ErrorInReading")+" \n"+DT.Rows[0].ItemArray[0],sr.GetResourceString("ErrorTitle"),
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					this.Dispose();
					this.Close();
					return;
				}

				// get the username, password , domain and address 
				// in the first record of the DT
				this.UserText.Text = DT.Rows[0].ItemArray[0].ToString();
				// Values are shown as stored, including the password in plain text, because
				// PassText has no password character set.
				this.PassText.Text = DT.Rows[0].ItemArray[1].ToString();
				this.AddressText.Text = DT.Rows[0].ItemArray[2].ToString();

                this.DomainText.Text = DT.Rows[0].ItemArray[3].ToString();
			}
			catch
			{
                
                    MessageBox.Show(sr.GetResourceString("ErrorInReading"), sr.GetResourceString("ErrorTitle"),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.Dispose();
                    this.Close();
                    return;
             
			}
		}

		// ----------------------------------------------------------------
		// writing user credentials
		// ----------------------------------------------------------------
		private void _setCredentials()
		{
            // Receives the verifier's reply; only the exact string "ok" counts as success.
            string status;
			try
            {
                string user = this.UserText.Text.Trim();
                string pass = this.PassText.Text.Trim();
                string address = this.AddressText.Text.Trim();
                string domain = this.DomainText.Text.Trim();

                if (String.IsNullOrEmpty(user))
                    user = String.Empty;
                
                if (String.IsNullOrEmpty(pass))
                    pass = String.Empty;
                
                if (String.IsNullOrEmpty(address))
                    address = String.Empty;
                
                if (String.IsNullOrEmpty(domain))
                    domain = String.Empty;
                
                
				// With auto detection on, all four values are saved empty, so the next Load finds
				// empty fields and checks the box again.
				if (DefaultCheck.Checked)
				{
                    status = _Instance.SetCredentials(String.Empty,
						                                  String.Empty,
                                                          String.Empty,
														  String.Empty);
				}
				else
				{
                    status = _Instance.SetCredentials(user,
                                                          pass,
                                                          address,
														  domain);
				}
                
                // A null reply makes Equals throw, and the catch below handles it like any other
                // failure.
                if (!status.Equals("ok"))
                {

                    MessageBox.Show(sr.GetResourceString("ErrorInReading") + " \n" + status, sr.GetResourceString("ErrorTitle"),
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // After a failed save the form is disposed here, while OkButton_Click still
                    // goes on to SetLog and Close.
                    this.Dispose();
                    this.Close();
                }
			}
			catch
			{
                MessageBox.Show(sr.GetResourceString("ErrorInReading"), sr.GetResourceString("ErrorTitle"),
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
						
				this.Dispose();
				this.Close();
			}

		}

        // -------------------------------------------------------------------
        // Reset license status
        // -------------------------------------------------------------------
        private void ResetLicenseStatus()
        {
            // Stays false when the verifier throws, so an exception is reported as a failed reset.
            bool status = false;
            try
            {
                // ask user reset license status
                var ask = MessageBox.Show(sr.GetResourceString("ResetLicStatusQuestion"), sr.GetResourceString("ResetLicStatus"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                
                if (ask != System.Windows.Forms.DialogResult.Yes)
                {
                    // Answering No leaves without refreshing errors or showing a result.
                    return;
                }

                status = _Instance.ResetModification();
            }
            catch
            {
                status = false;
            }

            // The Status box is re-read before the result is shown, so it already reflects the
            // verifier's state after the reset.
            ReadErrors();
            MessageBox.Show(status ?  sr.GetResourceString("ResetStatusCompleted") : 
                                      sr.GetResourceString("ResetStatusFailed"), 
                                    sr.GetResourceString("ResetLicStatus"), 
                                    MessageBoxButtons.OK,
                                    status ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Both boxes fall back to "-" together, even when only GetMachineName throws after the ID
        /// was read.
        /// </summary>
        private void ReadMachineInfo()
        {
            try
            {
                txtMacID.Text = _Instance.GetMachineID();
                txtMacName.Text = _Instance.GetMachineName();
            }
            catch
            {
                txtMacID.Text = "-";
                txtMacName.Text = "-";
            }
        }

        private void ReadUserID()
        {
            try
            {
                txtUID.Text = _Instance.GetUserID();
            }
            catch
            {
                txtUID.Text = "-";
            }
        }

		// ----------------------------------------------------------------
		// pass value to the library
		// ----------------------------------------------------------------
		private void OkButton_Click(object sender, EventArgs e)
		{
            // Credentials are saved first and the log flag second; a credential failure has
            // already disposed the form before SetLog runs.
            _setCredentials();
            SetLog(chkLog.Checked);
	
			this.Close();
			this.Dispose();
		}

		// ----------------------------------------------------------------
		private void CancelButton_Click(object sender, EventArgs e)
		{
			this.Close();
			this.Dispose();
		}

        // ----------------------------------------------------------------
        private void btnChangeID_Click(object sender, EventArgs e)
        {
            // The registration dialog is modal, so ReadUserID runs only after it closes and shows
            // whatever ID the verifier now reports.
            RegistrationForm registrationForm = new RegistrationForm(_Instance, this.userid);
            registrationForm.ShowDialog();
            ReadUserID();
        }

        /// <summary>
        /// Keeps the Open log button in step with the check box for both user clicks and the
        /// programmatic change in ReadLog.
        /// </summary>
        private void chkLog_CheckedChanged(object sender, EventArgs e)
        {
            btnOpenLog.Enabled = chkLog.Checked;
        }

        private void btnTestConn_Click(object sender, EventArgs e)
        {
            var ask = MessageBox.Show(sr.GetResourceString("TestConnQuestion"), sr.GetResourceString("btnTestConnection"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (ask == System.Windows.Forms.DialogResult.Yes)
            {
                // The wait cursor is restored only after the whole check sequence below has
                // finished.
                Cursor.Current = Cursors.WaitCursor;
                // copy current license
                try
                {
                    // Copies the current License.lic into a Test subfolder, overwriting an earlier
                    // copy. Any I/O error is swallowed so that the test still runs without a copy.
                    string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    string license = Path.Combine(appDataFolder, "VELVORIX", "License.lic");
                    string testFolderPath = Path.Combine(appDataFolder, "VELVORIX", "Test");
                    string licTestPath = Path.Combine(testFolderPath, "License.lic");
                    if (File.Exists(license))
                    {
                        if (!Directory.Exists(testFolderPath))
                        {
                            Directory.CreateDirectory(testFolderPath);
                        }
                        File.Copy(license, licTestPath, true);
                    }
                }
                catch (Exception)
                {
                }
                
                // create the library instance
                Check check = new Check();
                // The connection test runs on a new Check object and never uses the verifier
                // passed to the constructor.
                string[] args = new string[1];

                args[0] = "TestConnection";

                // get the language
                string language = SResourcer.GetCulture();
                // default value
                if (string.IsNullOrEmpty(language))
                {
                    // Falls back to "en" when no culture is set, because Init receives the
                    // language as an argument.
                    language = "en";
                }

                // PerformTest is set before Init, and FreeLicense follows CheckRun, so the license
                // taken for the test is released before the result is shown.
                check.PerformTest = true;
                check.Init(args, language);
                check.SetParameters(1, true.ToString());
                bool status = check.CheckRun(args[0], 1, true, false);
                check.FreeLicense();
                Cursor.Current = Cursors.Default;
                
                // show result
                if (status)
                {
                    MessageBox.Show(sr.GetResourceString("TestConnSuccess"), sr.GetResourceString("btnTestConnection"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    // A failed test looks for its log in the Test\Log folder, which is separate
                    // from the main log opened by btnOpenLog_Click.
                    var pathOfLog = Path.Combine(new string[] { Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VELVORIX", "Test", "Log", "log.txt" });
                    MessageBox.Show(sr.GetResourceString("TestConnFailure"), sr.GetResourceString("btnTestConnection"), MessageBoxButtons.OK, MessageBoxIcon.Error);

                    // The test log is offered only when logging is checked in this dialog and the
                    // file exists; OpenLogFile still asks before opening it.
                    if (chkLog.Checked && File.Exists(pathOfLog))
                    {
                        OpenLogFile(pathOfLog);
                    }
                }
            }
        }

        private void btnOpenLog_Click(object sender, EventArgs e)
        {
            // Resolves the main log to LocalApplicationData\VELVORIX\Log\log.txt.
            var logPath =Path.Combine(new string[] { Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),"VELVORIX", "Log", "log.txt" });
            OpenLogFile(logPath);
        }

        private void btnResetLogs_Click(object sender, EventArgs e)
        {
            ResetLicenseStatus();
        }

        /// <summary>
        /// The current name is passed to the dialog, and both machine fields are re-read after it
        /// closes so that the displayed name matches the verifier.
        /// </summary>
        private void btnChangeMacName_Click(object sender, EventArgs e)
        {
            ChangeMachineName form = new ChangeMachineName(_Instance, txtMacName.Text);
            form.ShowDialog();
            ReadMachineInfo();
        }
	}
}
