/*
 * Dialog that shows the current user id from WebLicense and lets the user submit a new one. A
 * successful change is applied at once through lic.SetNewUserID. It is reported in the public _act
 * and newuser fields, which the caller reads after ShowDialog returns.
 */
using System.Windows.Forms;
using System;

namespace CheckLicense
{
    public partial class ChangeID : Form
    {
        private Resourcer re;
        public Check.ACTIONS _act;
        public string newuser;
        private WebLicense lic;

        /// <summary>
        /// act is the caller's current action and stays as passed unless a change succeeds, so
        /// closing without a change reports nothing new.
        /// </summary>
        public ChangeID(Resourcer m_Re, WebLicense Lic, Check.ACTIONS act)
        {
            InitializeComponent();
            re = m_Re;
            _act = act;
            lic = Lic;
            Load();
        }

        private void Load()
        {
            this.Text = re.GetResourceString("ChangeID");
            this.AttentionLabel.Text = re.GetResourceString("Attention");
            this.InfoLabel.Text = re.GetResourceString("WarningInfo");
            this.LCurrentID.Text = re.GetResourceString("CurrentID");
            this.LNewId.Text = re.GetResourceString("NewID");
            this.btnChange.Text = re.GetResourceString("Changebtn");
            this.btnOK.Text = re.GetResourceString("OKbtn");
            this.btnCancel.Text = re.GetResourceString("Cancelbtn");
            this.BCurrentID.Text = lic.GetUserID();
        }

        private void btnChange_Click(object sender, System.EventArgs e)
        {
            // Empty input never reaches SetNewUserID, and a rejected id leaves both fields and the
            // shown id unchanged.
            if ((!string.IsNullOrEmpty(this.BNewid.Text)) && (lic.SetNewUserID(this.BNewid.Text)))
            {
                this._act = CheckLicense.Check.ACTIONS.CHANGED_ID;
                this.BCurrentID.Text = this.BNewid.Text;
                this.newuser = this.BNewid.Text;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closes the same way OK does; a change already applied with the Change button is not
            // undone.
            this.Close();
        }
    }
}
