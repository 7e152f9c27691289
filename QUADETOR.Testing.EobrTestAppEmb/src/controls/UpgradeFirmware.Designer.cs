namespace QUADETOR.Testing.EobrTestAppEmb.controls
{
    partial class UpgradeFirmware
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.txtFirmwareFilename = new System.Windows.Forms.TextBox();
            this.lblProgress = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.timerCheckProgress = new System.Windows.Forms.Timer();
            this.lblCurrentVersion = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblNewVersion = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtFirmwareFilename
            // 
            this.txtFirmwareFilename.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.txtFirmwareFilename.Location = new System.Drawing.Point(3, 58);
            this.txtFirmwareFilename.Name = "txtFirmwareFilename";
            this.txtFirmwareFilename.Size = new System.Drawing.Size(186, 19);
            this.txtFirmwareFilename.TabIndex = 98;
            // 
            // lblProgress
            // 
            this.lblProgress.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblProgress.Location = new System.Drawing.Point(3, 22);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(186, 33);
            this.lblProgress.Text = "<progress>";
            // 
            // label10
            // 
            this.label10.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label10.Location = new System.Drawing.Point(3, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(102, 22);
            this.label10.Text = "Upgrade Firmware";
            // 
            // timerCheckProgress
            // 
            this.timerCheckProgress.Interval = 5000;
            this.timerCheckProgress.Tick += new System.EventHandler(this.timerCheckProgress_Tick);
            // 
            // lblCurrentVersion
            // 
            this.lblCurrentVersion.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblCurrentVersion.Location = new System.Drawing.Point(97, 80);
            this.lblCurrentVersion.Name = "lblCurrentVersion";
            this.lblCurrentVersion.Size = new System.Drawing.Size(233, 20);
            this.lblCurrentVersion.Text = "<current>";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(3, 80);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(88, 20);
            this.label1.Text = "Current Version:";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label2.Location = new System.Drawing.Point(3, 99);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(88, 20);
            this.label2.Text = "New Version:";
            // 
            // lblNewVersion
            // 
            this.lblNewVersion.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblNewVersion.Location = new System.Drawing.Point(97, 99);
            this.lblNewVersion.Name = "lblNewVersion";
            this.lblNewVersion.Size = new System.Drawing.Size(233, 20);
            this.lblNewVersion.Text = "<new version>";
            // 
            // UpgradeFirmware
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblNewVersion);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblCurrentVersion);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.lblProgress);
            this.Controls.Add(this.txtFirmwareFilename);
            this.Name = "UpgradeFirmware";
            this.Size = new System.Drawing.Size(197, 226);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TextBox txtFirmwareFilename;
        private System.Windows.Forms.Label lblProgress;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Timer timerCheckProgress;
        private System.Windows.Forms.Label lblCurrentVersion;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblNewVersion;
    }
}
