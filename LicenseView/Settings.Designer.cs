namespace LicenseView
{
    partial class Settings
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseView.Settings));
            this.Defaultlabel = new System.Windows.Forms.Label();
            this.UserLabel = new System.Windows.Forms.Label();
            this.PassLabel = new System.Windows.Forms.Label();
            this.UserText = new System.Windows.Forms.TextBox();
            this.PassText = new System.Windows.Forms.TextBox();
            this.DefaultCheck = new System.Windows.Forms.CheckBox();
            this.ErrorText = new System.Windows.Forms.TextBox();
            this.ErrorLabel = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.DomainText = new System.Windows.Forms.TextBox();
            this.AddressText = new System.Windows.Forms.TextBox();
            this.Domain = new System.Windows.Forms.Label();
            this.AddressLabel = new System.Windows.Forms.Label();
            this.btnChangeID = new System.Windows.Forms.Button();
            this.lblLog = new System.Windows.Forms.Label();
            this.chkLog = new System.Windows.Forms.CheckBox();
            this.btnTestConn = new System.Windows.Forms.Button();
            this.btnOpenLog = new System.Windows.Forms.Button();
            this.btnResetLogs = new System.Windows.Forms.Button();
            this.gBoxProxy = new System.Windows.Forms.GroupBox();
            this.gBoxMac = new System.Windows.Forms.GroupBox();
            this.txtMacName = new System.Windows.Forms.TextBox();
            this.txtMacID = new System.Windows.Forms.TextBox();
            this.lblMacName = new System.Windows.Forms.Label();
            this.lblMacId = new System.Windows.Forms.Label();
            this.gBoxUID = new System.Windows.Forms.GroupBox();
            this.txtUID = new System.Windows.Forms.TextBox();
            this.lblUID = new System.Windows.Forms.Label();
            this.gBoxLog = new System.Windows.Forms.GroupBox();
            this.btnChangeMacName = new System.Windows.Forms.Button();
            this.gBoxProxy.SuspendLayout();
            this.gBoxMac.SuspendLayout();
            this.gBoxUID.SuspendLayout();
            this.gBoxLog.SuspendLayout();
            this.SuspendLayout();
            // 
            // Defaultlabel
            // 
            this.Defaultlabel.AutoSize = true;
            this.Defaultlabel.Location = new System.Drawing.Point(6, 135);
            this.Defaultlabel.Name = "Defaultlabel";
            this.Defaultlabel.Size = new System.Drawing.Size(177, 13);
            this.Defaultlabel.TabIndex = 1;
            this.Defaultlabel.Text = "Automatic detection (recommended)";
            // 
            // UserLabel
            // 
            this.UserLabel.AutoSize = true;
            this.UserLabel.Location = new System.Drawing.Point(6, 19);
            this.UserLabel.Name = "UserLabel";
            this.UserLabel.Size = new System.Drawing.Size(58, 13);
            this.UserLabel.TabIndex = 2;
            this.UserLabel.Text = "User name";
            // 
            // PassLabel
            // 
            this.PassLabel.AutoSize = true;
            this.PassLabel.Location = new System.Drawing.Point(6, 45);
            this.PassLabel.Name = "PassLabel";
            this.PassLabel.Size = new System.Drawing.Size(53, 13);
            this.PassLabel.TabIndex = 3;
            this.PassLabel.Text = "Password";
            // 
            // UserText
            // 
            this.UserText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UserText.Location = new System.Drawing.Point(163, 19);
            this.UserText.Name = "UserText";
            this.UserText.Size = new System.Drawing.Size(301, 20);
            this.UserText.TabIndex = 6;
            // 
            // PassText
            // 
            this.PassText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PassText.Location = new System.Drawing.Point(163, 45);
            this.PassText.Name = "PassText";
            this.PassText.Size = new System.Drawing.Size(301, 20);
            this.PassText.TabIndex = 7;
            // 
            // DefaultCheck
            // 
            this.DefaultCheck.AutoSize = true;
            this.DefaultCheck.Location = new System.Drawing.Point(189, 135);
            this.DefaultCheck.Name = "DefaultCheck";
            this.DefaultCheck.Size = new System.Drawing.Size(15, 14);
            this.DefaultCheck.TabIndex = 10;
            this.DefaultCheck.UseVisualStyleBackColor = true;
            this.DefaultCheck.CheckedChanged += new System.EventHandler(this.DefaultCheck_CheckedChanged);
            // 
            // ErrorText
            // 
            this.ErrorText.AcceptsReturn = true;
            this.ErrorText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ErrorText.Location = new System.Drawing.Point(6, 474);
            this.ErrorText.Multiline = true;
            this.ErrorText.Name = "ErrorText";
            this.ErrorText.ReadOnly = true;
            this.ErrorText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.ErrorText.Size = new System.Drawing.Size(476, 97);
            this.ErrorText.TabIndex = 11;
            // 
            // ErrorLabel
            // 
            this.ErrorLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.ErrorLabel.AutoSize = true;
            this.ErrorLabel.Location = new System.Drawing.Point(6, 458);
            this.ErrorLabel.Name = "ErrorLabel";
            this.ErrorLabel.Size = new System.Drawing.Size(37, 13);
            this.ErrorLabel.TabIndex = 12;
            this.ErrorLabel.Text = "Status";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(326, 589);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 13;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(407, 589);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 14;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // DomainText
            // 
            this.DomainText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DomainText.Location = new System.Drawing.Point(163, 97);
            this.DomainText.Name = "DomainText";
            this.DomainText.Size = new System.Drawing.Size(301, 20);
            this.DomainText.TabIndex = 18;
            // 
            // AddressText
            // 
            this.AddressText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.AddressText.Location = new System.Drawing.Point(163, 71);
            this.AddressText.Name = "AddressText";
            this.AddressText.Size = new System.Drawing.Size(301, 20);
            this.AddressText.TabIndex = 17;
            // 
            // Domain
            // 
            this.Domain.AutoSize = true;
            this.Domain.Location = new System.Drawing.Point(6, 97);
            this.Domain.Name = "Domain";
            this.Domain.Size = new System.Drawing.Size(72, 13);
            this.Domain.TabIndex = 16;
            this.Domain.Text = "Domain name";
            // 
            // AddressLabel
            // 
            this.AddressLabel.AutoSize = true;
            this.AddressLabel.Location = new System.Drawing.Point(6, 71);
            this.AddressLabel.Name = "AddressLabel";
            this.AddressLabel.Size = new System.Drawing.Size(66, 13);
            this.AddressLabel.TabIndex = 15;
            this.AddressLabel.Text = "Address:port";
            // 
            // btnChangeID
            // 
            this.btnChangeID.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChangeID.Location = new System.Drawing.Point(252, 43);
            this.btnChangeID.Name = "btnChangeID";
            this.btnChangeID.Size = new System.Drawing.Size(205, 23);
            this.btnChangeID.TabIndex = 19;
            this.btnChangeID.Text = "Change User Id";
            this.btnChangeID.UseVisualStyleBackColor = true;
            this.btnChangeID.Click += new System.EventHandler(this.btnChangeID_Click);
            // 
            // lblLog
            // 
            this.lblLog.AutoSize = true;
            this.lblLog.Location = new System.Drawing.Point(3, 20);
            this.lblLog.Name = "lblLog";
            this.lblLog.Size = new System.Drawing.Size(44, 13);
            this.lblLog.TabIndex = 20;
            this.lblLog.Text = "Log File";
            // 
            // chkLog
            // 
            this.chkLog.AutoSize = true;
            this.chkLog.Location = new System.Drawing.Point(192, 19);
            this.chkLog.Name = "chkLog";
            this.chkLog.Size = new System.Drawing.Size(15, 14);
            this.chkLog.TabIndex = 21;
            this.chkLog.UseVisualStyleBackColor = true;
            this.chkLog.CheckedChanged += new System.EventHandler(this.chkLog_CheckedChanged);
            // 
            // btnTestConn
            // 
            this.btnTestConn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnTestConn.Location = new System.Drawing.Point(6, 589);
            this.btnTestConn.Name = "btnTestConn";
            this.btnTestConn.Size = new System.Drawing.Size(150, 23);
            this.btnTestConn.TabIndex = 22;
            this.btnTestConn.Text = "Test Connection";
            this.btnTestConn.UseVisualStyleBackColor = true;
            this.btnTestConn.Click += new System.EventHandler(this.btnTestConn_Click);
            // 
            // btnOpenLog
            // 
            this.btnOpenLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOpenLog.Location = new System.Drawing.Point(253, 15);
            this.btnOpenLog.Name = "btnOpenLog";
            this.btnOpenLog.Size = new System.Drawing.Size(205, 23);
            this.btnOpenLog.TabIndex = 23;
            this.btnOpenLog.Text = "Open log";
            this.btnOpenLog.UseVisualStyleBackColor = true;
            this.btnOpenLog.Click += new System.EventHandler(this.btnOpenLog_Click);
            // 
            // btnResetLogs
            // 
            this.btnResetLogs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnResetLogs.Location = new System.Drawing.Point(253, 44);
            this.btnResetLogs.Name = "btnResetLogs";
            this.btnResetLogs.Size = new System.Drawing.Size(205, 23);
            this.btnResetLogs.TabIndex = 24;
            this.btnResetLogs.Text = "Reset logs";
            this.btnResetLogs.UseVisualStyleBackColor = true;
            this.btnResetLogs.Click += new System.EventHandler(this.btnResetLogs_Click);
            // 
            // gBoxProxy
            // 
            this.gBoxProxy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gBoxProxy.Controls.Add(this.UserLabel);
            this.gBoxProxy.Controls.Add(this.PassLabel);
            this.gBoxProxy.Controls.Add(this.UserText);
            this.gBoxProxy.Controls.Add(this.PassText);
            this.gBoxProxy.Controls.Add(this.AddressText);
            this.gBoxProxy.Controls.Add(this.DomainText);
            this.gBoxProxy.Controls.Add(this.AddressLabel);
            this.gBoxProxy.Controls.Add(this.Domain);
            this.gBoxProxy.Controls.Add(this.Defaultlabel);
            this.gBoxProxy.Controls.Add(this.DefaultCheck);
            this.gBoxProxy.Location = new System.Drawing.Point(12, 12);
            this.gBoxProxy.Name = "gBoxProxy";
            this.gBoxProxy.Size = new System.Drawing.Size(470, 164);
            this.gBoxProxy.TabIndex = 25;
            this.gBoxProxy.TabStop = false;
            this.gBoxProxy.Text = "Proxy";
            // 
            // gBoxMac
            // 
            this.gBoxMac.Controls.Add(this.btnChangeMacName);
            this.gBoxMac.Controls.Add(this.txtMacName);
            this.gBoxMac.Controls.Add(this.txtMacID);
            this.gBoxMac.Controls.Add(this.lblMacName);
            this.gBoxMac.Controls.Add(this.lblMacId);
            this.gBoxMac.Location = new System.Drawing.Point(9, 182);
            this.gBoxMac.Name = "gBoxMac";
            this.gBoxMac.Size = new System.Drawing.Size(473, 107);
            this.gBoxMac.TabIndex = 26;
            this.gBoxMac.TabStop = false;
            this.gBoxMac.Text = "Machine info";
            // 
            // txtMacName
            // 
            this.txtMacName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtMacName.Location = new System.Drawing.Point(166, 47);
            this.txtMacName.Name = "txtMacName";
            this.txtMacName.ReadOnly = true;
            this.txtMacName.Size = new System.Drawing.Size(301, 20);
            this.txtMacName.TabIndex = 8;
            // 
            // txtMacID
            // 
            this.txtMacID.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtMacID.Location = new System.Drawing.Point(166, 19);
            this.txtMacID.Name = "txtMacID";
            this.txtMacID.ReadOnly = true;
            this.txtMacID.Size = new System.Drawing.Size(301, 20);
            this.txtMacID.TabIndex = 7;
            // 
            // lblMacName
            // 
            this.lblMacName.AutoSize = true;
            this.lblMacName.Location = new System.Drawing.Point(6, 47);
            this.lblMacName.Name = "lblMacName";
            this.lblMacName.Size = new System.Drawing.Size(35, 13);
            this.lblMacName.TabIndex = 1;
            this.lblMacName.Text = "Name";
            // 
            // lblMacId
            // 
            this.lblMacId.AutoSize = true;
            this.lblMacId.Location = new System.Drawing.Point(6, 19);
            this.lblMacId.Name = "lblMacId";
            this.lblMacId.Size = new System.Drawing.Size(18, 13);
            this.lblMacId.TabIndex = 0;
            this.lblMacId.Text = "ID";
            // 
            // gBoxUID
            // 
            this.gBoxUID.Controls.Add(this.txtUID);
            this.gBoxUID.Controls.Add(this.lblUID);
            this.gBoxUID.Controls.Add(this.btnChangeID);
            this.gBoxUID.Location = new System.Drawing.Point(9, 295);
            this.gBoxUID.Name = "gBoxUID";
            this.gBoxUID.Size = new System.Drawing.Size(473, 72);
            this.gBoxUID.TabIndex = 27;
            this.gBoxUID.TabStop = false;
            this.gBoxUID.Text = "UserId";
            // 
            // txtUID
            // 
            this.txtUID.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtUID.Location = new System.Drawing.Point(166, 17);
            this.txtUID.Name = "txtUID";
            this.txtUID.ReadOnly = true;
            this.txtUID.Size = new System.Drawing.Size(291, 20);
            this.txtUID.TabIndex = 9;
            // 
            // lblUID
            // 
            this.lblUID.AutoSize = true;
            this.lblUID.Location = new System.Drawing.Point(6, 20);
            this.lblUID.Name = "lblUID";
            this.lblUID.Size = new System.Drawing.Size(38, 13);
            this.lblUID.TabIndex = 21;
            this.lblUID.Text = "UserId";
            // 
            // gBoxLog
            // 
            this.gBoxLog.Controls.Add(this.lblLog);
            this.gBoxLog.Controls.Add(this.chkLog);
            this.gBoxLog.Controls.Add(this.btnOpenLog);
            this.gBoxLog.Controls.Add(this.btnResetLogs);
            this.gBoxLog.Location = new System.Drawing.Point(9, 373);
            this.gBoxLog.Name = "gBoxLog";
            this.gBoxLog.Size = new System.Drawing.Size(473, 82);
            this.gBoxLog.TabIndex = 28;
            this.gBoxLog.TabStop = false;
            this.gBoxLog.Text = "Logs";
            // 
            // btnChangeMacName
            // 
            this.btnChangeMacName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChangeMacName.Location = new System.Drawing.Point(259, 78);
            this.btnChangeMacName.Name = "btnChangeMacName";
            this.btnChangeMacName.Size = new System.Drawing.Size(205, 23);
            this.btnChangeMacName.TabIndex = 20;
            this.btnChangeMacName.Text = "Change Mac name";
            this.btnChangeMacName.UseVisualStyleBackColor = true;
            this.btnChangeMacName.Click += new System.EventHandler(this.btnChangeMacName_Click);
            // 
            // Settings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(494, 624);
            this.Controls.Add(this.gBoxLog);
            this.Controls.Add(this.gBoxUID);
            this.Controls.Add(this.gBoxMac);
            this.Controls.Add(this.gBoxProxy);
            this.Controls.Add(this.btnTestConn);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.ErrorLabel);
            this.Controls.Add(this.ErrorText);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Settings";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Settings";
            this.Load += new System.EventHandler(this.Settings_Load);
            this.gBoxProxy.ResumeLayout(false);
            this.gBoxProxy.PerformLayout();
            this.gBoxMac.ResumeLayout(false);
            this.gBoxMac.PerformLayout();
            this.gBoxUID.ResumeLayout(false);
            this.gBoxUID.PerformLayout();
            this.gBoxLog.ResumeLayout(false);
            this.gBoxLog.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
