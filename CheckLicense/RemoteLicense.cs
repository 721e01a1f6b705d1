/*
 * Modal error dialog opened by Check.ShowError. It shows the error reason together with the user
 * id, guid, error analysis and machine name read from WebLicense. It offers two recoveries:
 * changing the id through ChangeID, or importing a license file. The public act field reports
 * which recovery last succeeded and is read by the caller after the dialog closes; OK and Cancel
 * both just close it.
 */
using System.Windows.Forms;
using System;
namespace CheckLicense
{
    public partial class RemoteLicense : Form
    {
        private Resourcer re;
        private string error;
        private WebLicense lic;
        public Check.ACTIONS act;

        public RemoteLicense(Resourcer m_re, WebLicense Lic, string Error, Check.ACTIONS Action)
        {
            InitializeComponent();
            re = m_re;
            lic = Lic;
            act = Action;
            error = Error;
        }

        /// <summary>
        /// Runs on the form's Load event, after the constructor, so re, lic and error are already
        /// set; the machine line stays empty when no name is returned.
        /// </summary>
        private void RemoteLicense_Load(object sender, System.EventArgs e)
        {
            this.Text = re.GetResourceString("TITLE");
            this.btnOK.Text = re.GetResourceString("OKbtn");
            this.btnCancel.Text = re.GetResourceString("Cancelbtn");
            this.LCurUsercode.Text = re.GetResourceString("CurrentID");
            this.btnChangeId.Text = re.GetResourceString("ChangeID");
            this.LicError.Text = string.Format("{0} {1}", re.GetResourceString("LicError"), error);
            this.ContactInfo.Text = re.GetResourceString("ContactInfo");
            this.GuidLabel.Text = re.GetResourceString("GuidLabel");
            this.LFileOpen.Text = re.GetResourceString("WhenFileGot");
            this.LFileLocation.Text = re.GetResourceString("FileLocation");
            this.btnOpen.Text = re.GetResourceString("OpenFile");
            this.BCurUserCode.Text = lic.GetUserID();
            this.BGuidBox.Text = lic.GetGuid();
            this.txtErrorAna.Text = lic.GetErrorAnalysis();
            string machineName = lic.GetMachineName();
            if (!string.IsNullOrEmpty(machineName))
            {
                this.lblCurPC.Text = re.GetResourceString("CurrentPC") + " " + machineName;
            }
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void btnChangeId_Click(object sender, System.EventArgs e)
        {
            // The current act is passed in and read back, so cancelling ChangeID keeps an earlier
            // LOAD_FILE, while a successful change overrides it.
            ChangeID changeId=new ChangeID(re,lic,act);
            changeId.ShowDialog();
            act=changeId._act;
            if (act == Check.ACTIONS.CHANGED_ID)
                BCurUserCode.Text = changeId.newuser;
        }

        private void btnOpen_Click(object sender, System.EventArgs e)
        {
            string fdest;
            OpenFileDialog ofd=new OpenFileDialog();
            ofd.Title = re.GetResourceString("OpenTitle");
            // The filter offers only files named exactly License.lic.
            ofd.Filter = "License files (License.lic)|License.lic";
            if (DialogResult.OK == ofd.ShowDialog())
            {
                fdest = ofd.FileName;
                if (System.IO.File.Exists(fdest))
                {
                    try
                    {
                        string new_path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                        // The chosen file overwrites any existing License.lic in the VELVORIX
                        // folder under local application data. DirectoryNotFoundException is an
                        // IOException, so a missing folder ends in the error box.
                        new_path += "/VELVORIX/License.lic";
                        System.IO.File.Copy(fdest, new_path, true);
                        // These steps run only after the copy succeeds, so a failed import leaves
                        // act unchanged and lic.Reset uncalled.
                        act=Check.ACTIONS.LOAD_FILE;
                        BFileLocation.Text = fdest;
                        lic.Reset();
                    }
                    catch (System.IO.IOException ex)
                    {
                        MessageBox.Show(string.Format("{0}\n{1}", re.GetResourceString("ImportError"),ex.Message), re.GetResourceString("TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }
    }
}
