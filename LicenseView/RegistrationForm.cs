/*
 * A fixed-size WinForms dialog that shows the stored user ID and hands a trimmed new one to the
 * library's SetUserID. Every text is fetched from SResourcer by key, and Cancel closes it through
 * its DialogResult, with no handler.
 */
using System;
using System.Windows.Forms;
using LicenseVerifierLibrary;

namespace LicenseView
{
    /// <summary>
    /// Asks for the user ID and stores it through the library. Closes with DialogResult.OK once
    /// an ID is stored; an empty box changes nothing.
    /// </summary>
    public class RegistrationForm : Form
    {
        private LicenseVerifierInterface _Instance;
        private SResourcer sR;
        private Label lblInfo;
        private Label lblCurrentID;
        private Label lblNewID;
        private TextBox txtNewID;
        private Button btnRegister;
        private Button btnCancel;

        public RegistrationForm(LicenseVerifierInterface instance, string userId)
        {
            this._Instance = instance;
            this.sR = new SResourcer();
            // This must run before the text assignments below, because the labels and buttons are
            // null until it creates them.
            InitializeComponent();

            this.Text = sR.GetResourceString("TitleRegister");
            lblInfo.Text = sR.GetResourceString("InfoRegister");
            lblCurrentID.Text = string.Format("{0} {1}", sR.GetResourceString("CurrentID"), userId);
            lblNewID.Text = sR.GetResourceString("NewID");
            btnRegister.Text = sR.GetResourceString("Register");
            btnCancel.Text = sR.GetResourceString("CancelButton");
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            string userId = txtNewID.Text.Trim();
            // A box of only spaces trims to empty and never reaches SetUserID. When SetUserID
            // returns false the form stays open for another try.
            if (!string.IsNullOrEmpty(userId) && _Instance.SetUserID(userId))
            {
                this.DialogResult = DialogResult.OK;
            }
        }

        private void InitializeComponent()
        {
            this.lblInfo = new Label { Name = "lblInfo", Location = new System.Drawing.Point(12, 12), Size = new System.Drawing.Size(360, 32) };
            this.lblCurrentID = new Label { Name = "lblCurrentID", Location = new System.Drawing.Point(12, 52), Size = new System.Drawing.Size(360, 16) };
            this.lblNewID = new Label { Name = "lblNewID", Location = new System.Drawing.Point(12, 83), Size = new System.Drawing.Size(100, 16) };
            this.txtNewID = new TextBox { Name = "txtNewID", Location = new System.Drawing.Point(115, 80), Size = new System.Drawing.Size(257, 20) };
            this.btnRegister = new Button { Name = "btnRegister", Location = new System.Drawing.Point(216, 115), Size = new System.Drawing.Size(75, 23) };
            this.btnCancel = new Button { Name = "btnCancel", Location = new System.Drawing.Point(297, 115), Size = new System.Drawing.Size(75, 23), DialogResult = DialogResult.Cancel };
            this.btnRegister.Click += new EventHandler(this.btnRegister_Click);

            this.AcceptButton = this.btnRegister;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(384, 150);
            this.Controls.AddRange(new Control[] { lblInfo, lblCurrentID, lblNewID, txtNewID, btnRegister, btnCancel });
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "RegistrationForm";
            this.StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
