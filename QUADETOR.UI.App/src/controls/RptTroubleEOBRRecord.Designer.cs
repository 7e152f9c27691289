namespace QUADETOR.UI.App.controls
{
    partial class RptTroubleEOBRRecord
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.lblOdometer = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblGPSLatitude = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.lblGPSLongitude = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.lblGPSTimestamp = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.lblTachometer = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.lblDashOdometer = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.lblSpeedometer = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.lblIsEngineOn = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.lblRecordId = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lblTimestamp = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.lblOverallStatus = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblGPSPosFix = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.pnlControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(3, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(170, 38);
            this.lblTitle.Text = "EOBR Data";
            // 
            // pnlControls
            // 
            this.pnlControls.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlControls.AutoScroll = true;
            this.pnlControls.BackColor = System.Drawing.SystemColors.Control;
            this.pnlControls.Controls.Add(this.lblGPSPosFix);
            this.pnlControls.Controls.Add(this.label12);
            this.pnlControls.Controls.Add(this.label1);
            this.pnlControls.Controls.Add(this.lblOdometer);
            this.pnlControls.Controls.Add(this.label3);
            this.pnlControls.Controls.Add(this.lblGPSLatitude);
            this.pnlControls.Controls.Add(this.label15);
            this.pnlControls.Controls.Add(this.lblGPSLongitude);
            this.pnlControls.Controls.Add(this.label11);
            this.pnlControls.Controls.Add(this.lblGPSTimestamp);
            this.pnlControls.Controls.Add(this.label10);
            this.pnlControls.Controls.Add(this.lblTachometer);
            this.pnlControls.Controls.Add(this.label9);
            this.pnlControls.Controls.Add(this.lblDashOdometer);
            this.pnlControls.Controls.Add(this.label8);
            this.pnlControls.Controls.Add(this.lblSpeedometer);
            this.pnlControls.Controls.Add(this.label7);
            this.pnlControls.Controls.Add(this.lblIsEngineOn);
            this.pnlControls.Controls.Add(this.label6);
            this.pnlControls.Controls.Add(this.lblRecordId);
            this.pnlControls.Controls.Add(this.label4);
            this.pnlControls.Controls.Add(this.lblTimestamp);
            this.pnlControls.Controls.Add(this.label14);
            this.pnlControls.Controls.Add(this.lblOverallStatus);
            this.pnlControls.Controls.Add(this.label2);
            this.pnlControls.Location = new System.Drawing.Point(0, 42);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(176, 497);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(7, 468);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(119, 10);
            // 
            // lblOdometer
            // 
            this.lblOdometer.Location = new System.Drawing.Point(0, 209);
            this.lblOdometer.Name = "lblOdometer";
            this.lblOdometer.Size = new System.Drawing.Size(176, 19);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(0, 190);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(173, 19);
            this.label3.Text = "Odometer";
            // 
            // lblGPSLatitude
            // 
            this.lblGPSLatitude.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblGPSLatitude.Location = new System.Drawing.Point(0, 361);
            this.lblGPSLatitude.Name = "lblGPSLatitude";
            this.lblGPSLatitude.Size = new System.Drawing.Size(176, 19);
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(0, 342);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(173, 19);
            this.label15.Text = "GPS Latitude";
            // 
            // lblGPSLongitude
            // 
            this.lblGPSLongitude.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblGPSLongitude.Location = new System.Drawing.Point(0, 399);
            this.lblGPSLongitude.Name = "lblGPSLongitude";
            this.lblGPSLongitude.Size = new System.Drawing.Size(176, 19);
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(0, 380);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(173, 19);
            this.label11.Text = "GPS Longitude";
            // 
            // lblGPSTimestamp
            // 
            this.lblGPSTimestamp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblGPSTimestamp.Location = new System.Drawing.Point(0, 323);
            this.lblGPSTimestamp.Name = "lblGPSTimestamp";
            this.lblGPSTimestamp.Size = new System.Drawing.Size(176, 19);
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(0, 304);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(173, 19);
            this.label10.Text = "GPS Timestamp";
            // 
            // lblTachometer
            // 
            this.lblTachometer.Location = new System.Drawing.Point(0, 285);
            this.lblTachometer.Name = "lblTachometer";
            this.lblTachometer.Size = new System.Drawing.Size(176, 19);
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(0, 266);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(173, 19);
            this.label9.Text = "Tachometer";
            // 
            // lblDashOdometer
            // 
            this.lblDashOdometer.Location = new System.Drawing.Point(0, 247);
            this.lblDashOdometer.Name = "lblDashOdometer";
            this.lblDashOdometer.Size = new System.Drawing.Size(176, 19);
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(0, 228);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(173, 19);
            this.label8.Text = "Dashboard Odometer";
            // 
            // lblSpeedometer
            // 
            this.lblSpeedometer.Location = new System.Drawing.Point(0, 171);
            this.lblSpeedometer.Name = "lblSpeedometer";
            this.lblSpeedometer.Size = new System.Drawing.Size(176, 19);
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(0, 152);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(173, 19);
            this.label7.Text = "Speedometer";
            // 
            // lblIsEngineOn
            // 
            this.lblIsEngineOn.Location = new System.Drawing.Point(0, 133);
            this.lblIsEngineOn.Name = "lblIsEngineOn";
            this.lblIsEngineOn.Size = new System.Drawing.Size(176, 19);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(0, 114);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(173, 19);
            this.label6.Text = "Is Engine Running?";
            // 
            // lblRecordId
            // 
            this.lblRecordId.Location = new System.Drawing.Point(0, 95);
            this.lblRecordId.Name = "lblRecordId";
            this.lblRecordId.Size = new System.Drawing.Size(176, 19);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(0, 76);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(173, 19);
            this.label4.Text = "Record Id";
            // 
            // lblTimestamp
            // 
            this.lblTimestamp.Location = new System.Drawing.Point(0, 19);
            this.lblTimestamp.Name = "lblTimestamp";
            this.lblTimestamp.Size = new System.Drawing.Size(176, 19);
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(0, 0);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(173, 19);
            this.label14.Text = "Timestamp";
            // 
            // lblOverallStatus
            // 
            this.lblOverallStatus.Location = new System.Drawing.Point(0, 57);
            this.lblOverallStatus.Name = "lblOverallStatus";
            this.lblOverallStatus.Size = new System.Drawing.Size(176, 19);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(0, 38);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(173, 19);
            this.label2.Text = "Overall Status";
            // 
            // lblGPSPosFix
            // 
            this.lblGPSPosFix.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblGPSPosFix.Location = new System.Drawing.Point(0, 437);
            this.lblGPSPosFix.Name = "lblGPSPosFix";
            this.lblGPSPosFix.Size = new System.Drawing.Size(176, 19);
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(0, 418);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(173, 19);
            this.label12.Text = "GPS Fix Indicator";
            // 
            // RptTroubleEOBRRecord
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.pnlControls);
            this.Controls.Add(this.lblTitle);
            this.IsAnchoredToActions = true;
            this.Name = "RptTroubleEOBRRecord";
            this.Size = new System.Drawing.Size(176, 539);
            this.VisibleColumns = 30;
            this.VisibleRows = 15;
            this.pnlControls.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Panel pnlControls;
        private System.Windows.Forms.Label lblOverallStatus;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblTimestamp;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label lblRecordId;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lblGPSLongitude;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label lblGPSTimestamp;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label lblTachometer;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label lblDashOdometer;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label lblSpeedometer;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label lblIsEngineOn;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label lblGPSLatitude;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label lblOdometer;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblGPSPosFix;
        private System.Windows.Forms.Label label12;
    }
}
