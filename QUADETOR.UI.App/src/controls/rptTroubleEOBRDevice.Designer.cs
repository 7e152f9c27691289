namespace QUADETOR.UI.App.controls
{
    partial class RptTroubleEOBRDevice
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.lblEOBRBootloader = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblOdometerMultiplier = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.lblOdometerOffset = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblReferenceTimestamp = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.lblDeviceClock = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.lblEOBRClock = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.lblEOBRDLLVersion = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.lblEOBRRecordVersion = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.lblEOBRUSBVersion = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.lblEOBRMainVersion = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.lblBusType = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.lblCommTimeout = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.lblDataCollectionRate = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lblCompanyPassKey = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lblUniqueId = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.lblSerialNumber = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.pnlControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(3, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(205, 38);
            this.lblTitle.Text = "EOBR Configuration";
            // 
            // pnlControls
            // 
            this.pnlControls.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)
                        | System.Windows.Forms.AnchorStyles.Top)));
            this.pnlControls.AutoScroll = true;
            this.pnlControls.BackColor = System.Drawing.SystemColors.Control;
            this.pnlControls.Controls.Add(this.lblEOBRBootloader);
            this.pnlControls.Controls.Add(this.label18);
            this.pnlControls.Controls.Add(this.label1);
            this.pnlControls.Controls.Add(this.lblOdometerMultiplier);
            this.pnlControls.Controls.Add(this.label13);
            this.pnlControls.Controls.Add(this.lblOdometerOffset);
            this.pnlControls.Controls.Add(this.label3);
            this.pnlControls.Controls.Add(this.lblReferenceTimestamp);
            this.pnlControls.Controls.Add(this.label17);
            this.pnlControls.Controls.Add(this.lblDeviceClock);
            this.pnlControls.Controls.Add(this.label15);
            this.pnlControls.Controls.Add(this.lblEOBRClock);
            this.pnlControls.Controls.Add(this.label12);
            this.pnlControls.Controls.Add(this.lblEOBRDLLVersion);
            this.pnlControls.Controls.Add(this.label11);
            this.pnlControls.Controls.Add(this.lblEOBRRecordVersion);
            this.pnlControls.Controls.Add(this.label10);
            this.pnlControls.Controls.Add(this.lblEOBRUSBVersion);
            this.pnlControls.Controls.Add(this.label9);
            this.pnlControls.Controls.Add(this.lblEOBRMainVersion);
            this.pnlControls.Controls.Add(this.label8);
            this.pnlControls.Controls.Add(this.lblBusType);
            this.pnlControls.Controls.Add(this.label7);
            this.pnlControls.Controls.Add(this.lblCommTimeout);
            this.pnlControls.Controls.Add(this.label6);
            this.pnlControls.Controls.Add(this.lblDataCollectionRate);
            this.pnlControls.Controls.Add(this.label5);
            this.pnlControls.Controls.Add(this.lblCompanyPassKey);
            this.pnlControls.Controls.Add(this.label4);
            this.pnlControls.Controls.Add(this.lblUniqueId);
            this.pnlControls.Controls.Add(this.label14);
            this.pnlControls.Controls.Add(this.lblSerialNumber);
            this.pnlControls.Controls.Add(this.label2);
            this.pnlControls.Location = new System.Drawing.Point(0, 41);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(211, 635);
            // 
            // lblEOBRBootloader
            // 
            this.lblEOBRBootloader.Location = new System.Drawing.Point(0, 285);
            this.lblEOBRBootloader.Name = "lblEOBRBootloader";
            this.lblEOBRBootloader.Size = new System.Drawing.Size(176, 19);
            // 
            // label18
            // 
            this.label18.Location = new System.Drawing.Point(0, 266);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(173, 19);
            this.label18.Text = "Bootloader Version";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(4, 610);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(119, 10);
            // 
            // lblOdometerMultiplier
            // 
            this.lblOdometerMultiplier.Location = new System.Drawing.Point(0, 589);
            this.lblOdometerMultiplier.Name = "lblOdometerMultiplier";
            this.lblOdometerMultiplier.Size = new System.Drawing.Size(176, 19);
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(0, 570);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(173, 19);
            this.label13.Text = "Odometer Multiplier";
            // 
            // lblOdometerOffset
            // 
            this.lblOdometerOffset.Location = new System.Drawing.Point(0, 551);
            this.lblOdometerOffset.Name = "lblOdometerOffset";
            this.lblOdometerOffset.Size = new System.Drawing.Size(176, 19);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(0, 532);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(173, 19);
            this.label3.Text = "Odometer Offset";
            // 
            // lblReferenceTimestamp
            // 
            this.lblReferenceTimestamp.Location = new System.Drawing.Point(0, 513);
            this.lblReferenceTimestamp.Name = "lblReferenceTimestamp";
            this.lblReferenceTimestamp.Size = new System.Drawing.Size(176, 19);
            // 
            // label17
            // 
            this.label17.Location = new System.Drawing.Point(0, 494);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(173, 19);
            this.label17.Text = "Reference Timestamp";
            // 
            // lblDeviceClock
            // 
            this.lblDeviceClock.Location = new System.Drawing.Point(0, 475);
            this.lblDeviceClock.Name = "lblDeviceClock";
            this.lblDeviceClock.Size = new System.Drawing.Size(176, 19);
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(0, 456);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(173, 19);
            this.label15.Text = "Device Clock";
            // 
            // lblEOBRClock
            // 
            this.lblEOBRClock.Location = new System.Drawing.Point(0, 437);
            this.lblEOBRClock.Name = "lblEOBRClock";
            this.lblEOBRClock.Size = new System.Drawing.Size(176, 19);
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(0, 418);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(173, 19);
            this.label12.Text = "EOBR Clock";
            // 
            // lblEOBRDLLVersion
            // 
            this.lblEOBRDLLVersion.Location = new System.Drawing.Point(0, 399);
            this.lblEOBRDLLVersion.Name = "lblEOBRDLLVersion";
            this.lblEOBRDLLVersion.Size = new System.Drawing.Size(176, 19);
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(0, 380);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(173, 19);
            this.label11.Text = "DLL Version Nbr";
            // 
            // lblEOBRRecordVersion
            // 
            this.lblEOBRRecordVersion.Location = new System.Drawing.Point(0, 361);
            this.lblEOBRRecordVersion.Name = "lblEOBRRecordVersion";
            this.lblEOBRRecordVersion.Size = new System.Drawing.Size(176, 19);
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(0, 342);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(173, 19);
            this.label10.Text = "Record Version Nbr";
            // 
            // lblEOBRUSBVersion
            // 
            this.lblEOBRUSBVersion.Location = new System.Drawing.Point(0, 323);
            this.lblEOBRUSBVersion.Name = "lblEOBRUSBVersion";
            this.lblEOBRUSBVersion.Size = new System.Drawing.Size(176, 19);
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(0, 304);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(173, 19);
            this.label9.Text = "USB Version Nbr";
            // 
            // lblEOBRMainVersion
            // 
            this.lblEOBRMainVersion.Location = new System.Drawing.Point(0, 247);
            this.lblEOBRMainVersion.Name = "lblEOBRMainVersion";
            this.lblEOBRMainVersion.Size = new System.Drawing.Size(176, 19);
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(0, 228);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(173, 19);
            this.label8.Text = "EOBR Version Nbr";
            // 
            // lblBusType
            // 
            this.lblBusType.Location = new System.Drawing.Point(0, 209);
            this.lblBusType.Name = "lblBusType";
            this.lblBusType.Size = new System.Drawing.Size(176, 19);
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(0, 190);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(173, 19);
            this.label7.Text = "Engine Data Bus";
            // 
            // lblCommTimeout
            // 
            this.lblCommTimeout.Location = new System.Drawing.Point(0, 171);
            this.lblCommTimeout.Name = "lblCommTimeout";
            this.lblCommTimeout.Size = new System.Drawing.Size(176, 19);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(0, 152);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(173, 19);
            this.label6.Text = "Sleep Mode Timeout";
            // 
            // lblDataCollectionRate
            // 
            this.lblDataCollectionRate.Location = new System.Drawing.Point(0, 133);
            this.lblDataCollectionRate.Name = "lblDataCollectionRate";
            this.lblDataCollectionRate.Size = new System.Drawing.Size(176, 19);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(0, 114);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(173, 19);
            this.label5.Text = "Data Collection Rate";
            // 
            // lblCompanyPassKey
            // 
            this.lblCompanyPassKey.Location = new System.Drawing.Point(0, 95);
            this.lblCompanyPassKey.Name = "lblCompanyPassKey";
            this.lblCompanyPassKey.Size = new System.Drawing.Size(176, 19);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(0, 76);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(173, 19);
            this.label4.Text = "Discovery Passkey";
            // 
            // lblUniqueId
            // 
            this.lblUniqueId.Location = new System.Drawing.Point(0, 19);
            this.lblUniqueId.Name = "lblUniqueId";
            this.lblUniqueId.Size = new System.Drawing.Size(176, 19);
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(0, 0);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(173, 19);
            this.label14.Text = "Tractor Number";
            // 
            // lblSerialNumber
            // 
            this.lblSerialNumber.Location = new System.Drawing.Point(0, 57);
            this.lblSerialNumber.Name = "lblSerialNumber";
            this.lblSerialNumber.Size = new System.Drawing.Size(176, 19);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(0, 38);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(173, 19);
            this.label2.Text = "Serial Number";
            // 
            // RptTroubleEOBRDevice
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.pnlControls);
            this.Controls.Add(this.lblTitle);
            this.IsAnchoredToActions = true;
            this.Name = "RptTroubleEOBRDevice";
            this.Size = new System.Drawing.Size(211, 676);
            this.VisibleColumns = 30;
            this.VisibleRows = 10;
            this.pnlControls.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Panel pnlControls;
        private System.Windows.Forms.Label lblSerialNumber;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblUniqueId;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label lblDataCollectionRate;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lblCompanyPassKey;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lblEOBRDLLVersion;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label lblEOBRRecordVersion;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label lblEOBRUSBVersion;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label lblEOBRMainVersion;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label lblBusType;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label lblCommTimeout;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label lblReferenceTimestamp;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label lblDeviceClock;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label lblEOBRClock;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label lblOdometerMultiplier;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label lblOdometerOffset;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblEOBRBootloader;
        private System.Windows.Forms.Label label18;
    }
}
