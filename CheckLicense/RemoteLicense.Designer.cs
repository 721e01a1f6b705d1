namespace CheckLicense
{
    partial class RemoteLicense
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.LCurUsercode = new System.Windows.Forms.Label();
            this.BCurUserCode = new System.Windows.Forms.TextBox();
            this.btnChangeId = new System.Windows.Forms.Button();
            this.LicError = new System.Windows.Forms.Label();
            this.ContactInfo = new System.Windows.Forms.Label();
            this.GuidLabel = new System.Windows.Forms.Label();
            this.BGuidBox = new System.Windows.Forms.TextBox();
            this.LFileOpen = new System.Windows.Forms.Label();
            this.LFileLocation = new System.Windows.Forms.Label();
            this.BFileLocation = new System.Windows.Forms.TextBox();
            this.btnOpen = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.txtErrorAna = new System.Windows.Forms.TextBox();
            this.lblCurPC = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // LCurUsercode
            // 
            this.LCurUsercode.AutoSize = true;
            this.LCurUsercode.Location = new System.Drawing.Point(13, 13);
            this.LCurUsercode.Name = "LCurUsercode";
            this.LCurUsercode.Size = new System.Drawing.Size(93, 13);
            this.LCurUsercode.TabIndex = 0;
            this.LCurUsercode.Text = "Current User code";
            // 
            // BCurUserCode
            // 
            this.BCurUserCode.Location = new System.Drawing.Point(16, 40);
            this.BCurUserCode.Name = "BCurUserCode";
            this.BCurUserCode.ReadOnly = true;
            this.BCurUserCode.Size = new System.Drawing.Size(407, 20);
            this.BCurUserCode.TabIndex = 1;
            // 
            // btnChangeId
            // 
            this.btnChangeId.Location = new System.Drawing.Point(439, 38);
            this.btnChangeId.Name = "btnChangeId";
            this.btnChangeId.Size = new System.Drawing.Size(122, 23);
            this.btnChangeId.TabIndex = 2;
            this.btnChangeId.Text = "Change Code";
            this.btnChangeId.UseVisualStyleBackColor = true;
            this.btnChangeId.Click += new System.EventHandler(this.btnChangeId_Click);
            // 
            // LicError
            // 
            this.LicError.AutoSize = true;
            this.LicError.Location = new System.Drawing.Point(13, 82);
            this.LicError.MaximumSize = new System.Drawing.Size(500, 100);
            this.LicError.Name = "LicError";
            this.LicError.Size = new System.Drawing.Size(159, 13);
            this.LicError.TabIndex = 3;
            this.LicError.Text = "License produced error +lic error";
            // 
            // ContactInfo
            // 
            this.ContactInfo.AutoSize = true;
            this.ContactInfo.Location = new System.Drawing.Point(9, 195);
            this.ContactInfo.Name = "ContactInfo";
            this.ContactInfo.Size = new System.Drawing.Size(190, 13);
            this.ContactInfo.TabIndex = 4;
            this.ContactInfo.Text = "To obtain remote file contact C.C.S. at ";
            // 
            // GuidLabel
            // 
            this.GuidLabel.AutoSize = true;
            this.GuidLabel.Location = new System.Drawing.Point(9, 220);
            this.GuidLabel.Name = "GuidLabel";
            this.GuidLabel.Size = new System.Drawing.Size(219, 13);
            this.GuidLabel.TabIndex = 5;
            this.GuidLabel.Text = "To obtain remote file the nex code is required";
            // 
            // BGuidBox
            // 
            this.BGuidBox.Location = new System.Drawing.Point(12, 245);
            this.BGuidBox.Name = "BGuidBox";
            this.BGuidBox.ReadOnly = true;
            this.BGuidBox.Size = new System.Drawing.Size(407, 20);
            this.BGuidBox.TabIndex = 6;
            // 
            // LFileOpen
            // 
            this.LFileOpen.AutoSize = true;
            this.LFileOpen.Location = new System.Drawing.Point(9, 307);
            this.LFileOpen.Name = "LFileOpen";
            this.LFileOpen.Size = new System.Drawing.Size(175, 13);
            this.LFileOpen.TabIndex = 7;
            this.LFileOpen.Text = "When you obtain license file open it";
            // 
            // LFileLocation
            // 
            this.LFileLocation.AutoSize = true;
            this.LFileLocation.Location = new System.Drawing.Point(9, 329);
            this.LFileLocation.Name = "LFileLocation";
            this.LFileLocation.Size = new System.Drawing.Size(63, 13);
            this.LFileLocation.TabIndex = 8;
            this.LFileLocation.Text = "File location";
            // 
            // BFileLocation
            // 
            this.BFileLocation.Location = new System.Drawing.Point(12, 345);
            this.BFileLocation.Name = "BFileLocation";
            this.BFileLocation.ReadOnly = true;
            this.BFileLocation.Size = new System.Drawing.Size(407, 20);
            this.BFileLocation.TabIndex = 9;
            // 
            // btnOpen
            // 
            this.btnOpen.Location = new System.Drawing.Point(436, 342);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(122, 23);
            this.btnOpen.TabIndex = 10;
            this.btnOpen.Text = "Open File";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(405, 389);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(486, 389);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // txtErrorAna
            // 
            this.txtErrorAna.AcceptsReturn = true;
            this.txtErrorAna.Location = new System.Drawing.Point(12, 99);
            this.txtErrorAna.Multiline = true;
            this.txtErrorAna.Name = "txtErrorAna";
            this.txtErrorAna.ReadOnly = true;
            this.txtErrorAna.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtErrorAna.Size = new System.Drawing.Size(546, 85);
            this.txtErrorAna.TabIndex = 13;
            // 
            // lblCurPC
            // 
            this.lblCurPC.AutoSize = true;
            this.lblCurPC.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCurPC.Location = new System.Drawing.Point(13, 268);
            this.lblCurPC.Name = "lblCurPC";
            this.lblCurPC.Size = new System.Drawing.Size(0, 13);
            this.lblCurPC.TabIndex = 14;
            // 
            // RemoteLicense
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(570, 424);
            this.Controls.Add(this.lblCurPC);
            this.Controls.Add(this.txtErrorAna);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnOpen);
            this.Controls.Add(this.BFileLocation);
            this.Controls.Add(this.LFileLocation);
            this.Controls.Add(this.LFileOpen);
            this.Controls.Add(this.BGuidBox);
            this.Controls.Add(this.GuidLabel);
            this.Controls.Add(this.ContactInfo);
            this.Controls.Add(this.LicError);
            this.Controls.Add(this.btnChangeId);
            this.Controls.Add(this.BCurUserCode);
            this.Controls.Add(this.LCurUsercode);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "RemoteLicense";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "RemoteLicense";
            this.Load += new System.EventHandler(this.RemoteLicense_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label LCurUsercode;
        private System.Windows.Forms.TextBox BCurUserCode;
        private System.Windows.Forms.Button btnChangeId;
        private System.Windows.Forms.Label LicError;
        private System.Windows.Forms.Label ContactInfo;
        private System.Windows.Forms.Label GuidLabel;
        private System.Windows.Forms.TextBox BGuidBox;
        private System.Windows.Forms.Label LFileOpen;
        private System.Windows.Forms.Label LFileLocation;
        private System.Windows.Forms.TextBox BFileLocation;
        private System.Windows.Forms.Button btnOpen;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TextBox txtErrorAna;
        private System.Windows.Forms.Label lblCurPC;
    }
}
