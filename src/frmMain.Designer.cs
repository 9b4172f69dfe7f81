namespace FA_Analysis_Tool
{
    partial class frmMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.lblUserName = new System.Windows.Forms.Label();
            this.lblRadiusID = new System.Windows.Forms.Label();
            this.lblCenterID = new System.Windows.Forms.Label();
            this.lblDatabase = new System.Windows.Forms.Label();
            this.progBar = new System.Windows.Forms.ProgressBar();
            this.lblProgress = new System.Windows.Forms.Label();
            this.btnStart = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.lblConnFile = new System.Windows.Forms.Label();
            this.txtRadiusId = new System.Windows.Forms.MaskedTextBox();
            this.lblRunMode = new System.Windows.Forms.Label();
            this.cboRunMode = new System.Windows.Forms.ComboBox();
            this.chkPdf = new System.Windows.Forms.CheckBox();
            this.chkIncludeName = new System.Windows.Forms.CheckBox();
            this.picMouseDown = new System.Windows.Forms.PictureBox();
            this.picMouseUp = new System.Windows.Forms.PictureBox();
            this.picHelp = new System.Windows.Forms.PictureBox();
            this.txtCenterId = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.picMouseDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMouseUp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHelp)).BeginInit();
            this.SuspendLayout();
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(52, 143);
            this.txtUserName.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtUserName.MaxLength = 32;
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(365, 26);
            this.txtUserName.TabIndex = 5;
            this.txtUserName.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.BackColor = System.Drawing.Color.Transparent;
            this.lblUserName.Location = new System.Drawing.Point(50, 118);
            this.lblUserName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(89, 20);
            this.lblUserName.TabIndex = 4;
            this.lblUserName.Text = "User Name";
            // 
            // lblRadiusID
            // 
            this.lblRadiusID.AutoSize = true;
            this.lblRadiusID.BackColor = System.Drawing.Color.Transparent;
            this.lblRadiusID.Location = new System.Drawing.Point(438, 45);
            this.lblRadiusID.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblRadiusID.Name = "lblRadiusID";
            this.lblRadiusID.Size = new System.Drawing.Size(207, 20);
            this.lblRadiusID.TabIndex = 2;
            this.lblRadiusID.Text = "RADIUS Case ID (Optional)";
            // 
            // lblCenterID
            // 
            this.lblCenterID.AutoSize = true;
            this.lblCenterID.BackColor = System.Drawing.Color.Transparent;
            this.lblCenterID.Location = new System.Drawing.Point(50, 45);
            this.lblCenterID.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblCenterID.Name = "lblCenterID";
            this.lblCenterID.Size = new System.Drawing.Size(194, 20);
            this.lblCenterID.TabIndex = 0;
            this.lblCenterID.Text = "Center Name or Center ID";
            // 
            // lblDatabase
            // 
            this.lblDatabase.AutoSize = true;
            this.lblDatabase.BackColor = System.Drawing.Color.Transparent;
            this.lblDatabase.Location = new System.Drawing.Point(438, 118);
            this.lblDatabase.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDatabase.Name = "lblDatabase";
            this.lblDatabase.Size = new System.Drawing.Size(170, 20);
            this.lblDatabase.TabIndex = 6;
            this.lblDatabase.Text = "SoundWave Database";
            // 
            // progBar
            // 
            this.progBar.Location = new System.Drawing.Point(52, 265);
            this.progBar.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.progBar.Name = "progBar";
            this.progBar.Size = new System.Drawing.Size(622, 29);
            this.progBar.TabIndex = 11;
            // 
            // lblProgress
            // 
            this.lblProgress.AutoSize = true;
            this.lblProgress.BackColor = System.Drawing.Color.Transparent;
            this.lblProgress.Location = new System.Drawing.Point(48, 240);
            this.lblProgress.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(72, 20);
            this.lblProgress.TabIndex = 10;
            this.lblProgress.Text = "Progress";
            // 
            // btnStart
            // 
            this.btnStart.Enabled = false;
            this.btnStart.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnStart.Location = new System.Drawing.Point(52, 332);
            this.btnStart.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(189, 49);
            this.btnStart.TabIndex = 12;
            this.btnStart.Text = "Start Analysis";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnExit
            // 
            this.btnExit.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnExit.Location = new System.Drawing.Point(487, 332);
            this.btnExit.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(189, 49);
            this.btnExit.TabIndex = 15;
            this.btnExit.Text = "Exit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // lblConnFile
            // 
            this.lblConnFile.BackColor = System.Drawing.SystemColors.Control;
            this.lblConnFile.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblConnFile.Location = new System.Drawing.Point(439, 143);
            this.lblConnFile.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblConnFile.Name = "lblConnFile";
            this.lblConnFile.Size = new System.Drawing.Size(235, 26);
            this.lblConnFile.TabIndex = 7;
            this.lblConnFile.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtRadiusId
            // 
            this.txtRadiusId.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.txtRadiusId.Location = new System.Drawing.Point(441, 70);
            this.txtRadiusId.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtRadiusId.Mask = "\\I00000000";
            this.txtRadiusId.Name = "txtRadiusId";
            this.txtRadiusId.Size = new System.Drawing.Size(235, 26);
            this.txtRadiusId.TabIndex = 3;
            this.txtRadiusId.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtRadiusId.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // lblRunMode
            // 
            this.lblRunMode.AutoSize = true;
            this.lblRunMode.BackColor = System.Drawing.Color.Transparent;
            this.lblRunMode.Location = new System.Drawing.Point(273, 330);
            this.lblRunMode.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblRunMode.Name = "lblRunMode";
            this.lblRunMode.Size = new System.Drawing.Size(83, 20);
            this.lblRunMode.TabIndex = 13;
            this.lblRunMode.Text = "Run Mode";
            this.lblRunMode.Visible = false;
            // 
            // cboRunMode
            // 
            this.cboRunMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboRunMode.FormattingEnabled = true;
            this.cboRunMode.Items.AddRange(new object[] {
            "Production",
            "Qual",
            "Development"});
            this.cboRunMode.Location = new System.Drawing.Point(277, 351);
            this.cboRunMode.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cboRunMode.Name = "cboRunMode";
            this.cboRunMode.Size = new System.Drawing.Size(173, 28);
            this.cboRunMode.TabIndex = 14;
            this.cboRunMode.Visible = false;
            this.cboRunMode.SelectedIndexChanged += new System.EventHandler(this.cboRunMode_SelectedIndexChanged);
            // 
            // chkPdf
            // 
            this.chkPdf.AutoSize = true;
            this.chkPdf.BackColor = System.Drawing.Color.Transparent;
            this.chkPdf.Checked = true;
            this.chkPdf.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkPdf.Location = new System.Drawing.Point(439, 195);
            this.chkPdf.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chkPdf.Name = "chkPdf";
            this.chkPdf.Size = new System.Drawing.Size(118, 24);
            this.chkPdf.TabIndex = 9;
            this.chkPdf.Text = "Save to PDF";
            this.chkPdf.UseVisualStyleBackColor = false;
            this.chkPdf.Visible = false;
            // 
            // chkIncludeName
            // 
            this.chkIncludeName.AutoSize = true;
            this.chkIncludeName.BackColor = System.Drawing.Color.Transparent;
            this.chkIncludeName.Checked = true;
            this.chkIncludeName.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkIncludeName.Location = new System.Drawing.Point(52, 195);
            this.chkIncludeName.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chkIncludeName.Name = "chkIncludeName";
            this.chkIncludeName.Size = new System.Drawing.Size(249, 24);
            this.chkIncludeName.TabIndex = 8;
            this.chkIncludeName.Text = "Include Patient Name in Report";
            this.chkIncludeName.UseVisualStyleBackColor = false;
            // 
            // picMouseDown
            // 
            this.picMouseDown.BackColor = System.Drawing.Color.Transparent;
            this.picMouseDown.Image = global::FA_Analysis_Tool.Properties.Resources.Image_LicenseSyntax_24x24;
            this.picMouseDown.Location = new System.Drawing.Point(32, 5);
            this.picMouseDown.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.picMouseDown.Name = "picMouseDown";
            this.picMouseDown.Size = new System.Drawing.Size(24, 24);
            this.picMouseDown.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picMouseDown.TabIndex = 37;
            this.picMouseDown.TabStop = false;
            this.picMouseDown.Visible = false;
            // 
            // picMouseUp
            // 
            this.picMouseUp.BackColor = System.Drawing.Color.Transparent;
            this.picMouseUp.Image = global::FA_Analysis_Tool.Properties.Resources.Image_LicenseInvalid_24x24;
            this.picMouseUp.Location = new System.Drawing.Point(4, 5);
            this.picMouseUp.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.picMouseUp.Name = "picMouseUp";
            this.picMouseUp.Size = new System.Drawing.Size(24, 24);
            this.picMouseUp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picMouseUp.TabIndex = 36;
            this.picMouseUp.TabStop = false;
            this.picMouseUp.Visible = false;
            // 
            // picHelp
            // 
            this.picHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picHelp.BackColor = System.Drawing.Color.Transparent;
            this.picHelp.Image = global::FA_Analysis_Tool.Properties.Resources.Image_LicenseInvalid_24x24;
            this.picHelp.Location = new System.Drawing.Point(688, 10);
            this.picHelp.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.picHelp.Name = "picHelp";
            this.picHelp.Size = new System.Drawing.Size(24, 24);
            this.picHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picHelp.TabIndex = 35;
            this.picHelp.TabStop = false;
            this.picHelp.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picHelp_MouseDown);
            this.picHelp.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picHelp_MouseUp);
            // 
            // txtCenterId
            // 
            this.txtCenterId.Location = new System.Drawing.Point(52, 70);
            this.txtCenterId.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtCenterId.MaxLength = 32;
            this.txtCenterId.Name = "txtCenterId";
            this.txtCenterId.Size = new System.Drawing.Size(365, 26);
            this.txtCenterId.TabIndex = 1;
            this.txtCenterId.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(726, 424);
            this.Controls.Add(this.txtCenterId);
            this.Controls.Add(this.picMouseDown);
            this.Controls.Add(this.picMouseUp);
            this.Controls.Add(this.picHelp);
            this.Controls.Add(this.chkIncludeName);
            this.Controls.Add(this.cboRunMode);
            this.Controls.Add(this.lblRunMode);
            this.Controls.Add(this.txtRadiusId);
            this.Controls.Add(this.lblConnFile);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.lblProgress);
            this.Controls.Add(this.progBar);
            this.Controls.Add(this.lblDatabase);
            this.Controls.Add(this.txtUserName);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.lblRadiusID);
            this.Controls.Add(this.lblCenterID);
            this.Controls.Add(this.chkPdf);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FA Analysis Tool";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.Shown += new System.EventHandler(this.frmMain_Shown);
            this.DoubleClick += new System.EventHandler(this.frmMain_DoubleClick);
            this.Resize += new System.EventHandler(this.frmMain_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.picMouseDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMouseUp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHelp)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.Label lblRadiusID;
        private System.Windows.Forms.Label lblCenterID;
        private System.Windows.Forms.Label lblDatabase;
        private System.Windows.Forms.ProgressBar progBar;
        private System.Windows.Forms.Label lblProgress;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Label lblConnFile;
        private System.Windows.Forms.MaskedTextBox txtRadiusId;
        private System.Windows.Forms.Label lblRunMode;
        private System.Windows.Forms.ComboBox cboRunMode;
        private System.Windows.Forms.CheckBox chkPdf;
        private System.Windows.Forms.CheckBox chkIncludeName;
        private System.Windows.Forms.PictureBox picHelp;
        private System.Windows.Forms.PictureBox picMouseUp;
        private System.Windows.Forms.PictureBox picMouseDown;
        private System.Windows.Forms.TextBox txtCenterId;
    }
}
