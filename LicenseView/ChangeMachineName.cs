/*
 * A fixed-size WinForms dialog that shows the current machine name next to localised labels and
 * hands a trimmed new name to the library's SetMachineName. It closes with OK only when that call
 * succeeds. Cancel closes it through its DialogResult, with no handler.
 */
using System;
using System.Windows.Forms;
using LicenseVerifierLibrary;

namespace LicenseView
{
    /// <summary>
    /// Changes the machine name through the library; an empty box changes nothing.
    /// </summary>
    public class ChangeMachineName : Form
    {
        private LicenseVerifierInterface _Instance;
        private SResourcer sR;
        private Label lblCurName;
        private Label lblNewName;
        private TextBox txtNewName;
        private Button btnChange;
        private Button btnCancel;

        public ChangeMachineName(LicenseVerifierInterface instance, string machineName)
        {
            this._Instance = instance;
            this.sR = new SResourcer();
            InitializeComponent();

            this.Text = sR.GetResourceString("ChangeMacName");
            lblCurName.Text = string.Format("{0} {1}", sR.GetResourceString("CurName"), machineName);
            lblNewName.Text = sR.GetResourceString("NewName");
            btnChange.Text = sR.GetResourceString("Change");
            btnCancel.Text = sR.GetResourceString("CancelButton");
        }

        private void btnChange_Click(object sender, EventArgs e)
        {
            string machineName = txtNewName.Text.Trim();
            // Trimming first means a box of only spaces counts as empty. When SetMachineName
            // returns false the dialog stays open, so the user can try again or cancel.
            if (!string.IsNullOrEmpty(machineName) && _Instance.SetMachineName(machineName))
            {
                this.DialogResult = DialogResult.OK;
            }
        }

        private void InitializeComponent()
        {
            this.lblCurName = new Label { Name = "lblCurName", Location = new System.Drawing.Point(12, 15), Size = new System.Drawing.Size(360, 16) };
            this.lblNewName = new Label { Name = "lblNewName", Location = new System.Drawing.Point(12, 46), Size = new System.Drawing.Size(100, 16) };
            this.txtNewName = new TextBox { Name = "txtNewName", Location = new System.Drawing.Point(115, 43), Size = new System.Drawing.Size(257, 20) };
            this.btnChange = new Button { Name = "btnChange", Location = new System.Drawing.Point(216, 78), Size = new System.Drawing.Size(75, 23) };
            this.btnCancel = new Button { Name = "btnCancel", Location = new System.Drawing.Point(297, 78), Size = new System.Drawing.Size(75, 23), DialogResult = DialogResult.Cancel };
            this.btnChange.Click += new EventHandler(this.btnChange_Click);

            this.AcceptButton = this.btnChange;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(384, 113);
            this.Controls.AddRange(new Control[] { lblCurName, lblNewName, txtNewName, btnChange, btnCancel });
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "ChangeMachineName";
            this.StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
