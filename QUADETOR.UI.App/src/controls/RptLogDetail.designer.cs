namespace QUADETOR.UI.App.controls
{
    partial class RptLogDetail
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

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

        
 
        // <summary> 
        // Required method for Designer support - do not modify 
        // the contents of this method with the code editor.
        // </summary>
        private void InitializeComponent() {
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlDetail = new System.Windows.Forms.Panel();
            this.lblWeeklyResetUsed = new System.Windows.Forms.Label();
            this.lblResetUsedLabel = new System.Windows.Forms.Label();
            this.lblWeeklyResetStartTime = new System.Windows.Forms.Label();
            this.lblResetTimeLabel = new System.Windows.Forms.Label();
            this.lblWeeklyResetStartDate = new System.Windows.Forms.Label();
            this.lblResetDateLabel = new System.Windows.Forms.Label();
            this.lblDeferral = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.lblReturnedToLocation = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.lblTeamDrivers = new System.Windows.Forms.Label();
            this.lstTeamDrivers = new System.Windows.Forms.ListView();
            this.colStartTime = new System.Windows.Forms.ColumnHeader();
            this.colEndTime = new System.Windows.Forms.ColumnHeader();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.lblFailures = new System.Windows.Forms.Label();
            this.lstFailures = new System.Windows.Forms.ListView();
            this.colStart = new System.Windows.Forms.ColumnHeader();
            this.colStop = new System.Windows.Forms.ColumnHeader();
            this.colType = new System.Windows.Forms.ColumnHeader();
            this.colMessage = new System.Windows.Forms.ColumnHeader();
            this.lblDistance = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.lblRuleset = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.lblTimezone = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.lblDriverType = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lblShipment = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.lblTrailer = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.lblTractor = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lblLogDate = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.pnlDetail.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(30, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(208, 20);
            this.lblTitle.Text = "Log Detail";
            // 
            // pnlDetail
            // 
            this.pnlDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlDetail.AutoScroll = true;
            this.pnlDetail.BackColor = System.Drawing.SystemColors.Control;
            this.pnlDetail.Controls.Add(this.lblWeeklyResetUsed);
            this.pnlDetail.Controls.Add(this.lblResetUsedLabel);
            this.pnlDetail.Controls.Add(this.lblWeeklyResetStartTime);
            this.pnlDetail.Controls.Add(this.lblResetTimeLabel);
            this.pnlDetail.Controls.Add(this.lblWeeklyResetStartDate);
            this.pnlDetail.Controls.Add(this.lblResetDateLabel);
            this.pnlDetail.Controls.Add(this.lblDeferral);
            this.pnlDetail.Controls.Add(this.label12);
            this.pnlDetail.Controls.Add(this.lblReturnedToLocation);
            this.pnlDetail.Controls.Add(this.label10);
            this.pnlDetail.Controls.Add(this.label7);
            this.pnlDetail.Controls.Add(this.lblTeamDrivers);
            this.pnlDetail.Controls.Add(this.lstTeamDrivers);
            this.pnlDetail.Controls.Add(this.lblFailures);
            this.pnlDetail.Controls.Add(this.lstFailures);
            this.pnlDetail.Controls.Add(this.lblDistance);
            this.pnlDetail.Controls.Add(this.label15);
            this.pnlDetail.Controls.Add(this.lblRuleset);
            this.pnlDetail.Controls.Add(this.label11);
            this.pnlDetail.Controls.Add(this.lblTimezone);
            this.pnlDetail.Controls.Add(this.label9);
            this.pnlDetail.Controls.Add(this.lblDriverType);
            this.pnlDetail.Controls.Add(this.label5);
            this.pnlDetail.Controls.Add(this.lblShipment);
            this.pnlDetail.Controls.Add(this.label8);
            this.pnlDetail.Controls.Add(this.lblTrailer);
            this.pnlDetail.Controls.Add(this.label6);
            this.pnlDetail.Controls.Add(this.lblTractor);
            this.pnlDetail.Controls.Add(this.label4);
            this.pnlDetail.Controls.Add(this.lblLogDate);
            this.pnlDetail.Controls.Add(this.label2);
            this.pnlDetail.Location = new System.Drawing.Point(3, 23);
            this.pnlDetail.Name = "pnlDetail";
            this.pnlDetail.Size = new System.Drawing.Size(296, 511);
            // 
            // lblWeeklyResetUsed
            // 
            this.lblWeeklyResetUsed.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblWeeklyResetUsed.Location = new System.Drawing.Point(116, 239);
            this.lblWeeklyResetUsed.Name = "lblWeeklyResetUsed";
            this.lblWeeklyResetUsed.Size = new System.Drawing.Size(173, 20);
            this.lblWeeklyResetUsed.Text = "<xx>";
            // 
            // lblResetUsedLabel
            // 
            this.lblResetUsedLabel.Location = new System.Drawing.Point(3, 239);
            this.lblResetUsedLabel.Name = "lblResetUsedLabel";
            this.lblResetUsedLabel.Size = new System.Drawing.Size(115, 20);
            this.lblResetUsedLabel.Text = "Reset Used";
            // 
            // lblWeeklyResetStartTime
            // 
            this.lblWeeklyResetStartTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblWeeklyResetStartTime.Location = new System.Drawing.Point(115, 219);
            this.lblWeeklyResetStartTime.Name = "lblWeeklyResetStartTime";
            this.lblWeeklyResetStartTime.Size = new System.Drawing.Size(173, 20);
            this.lblWeeklyResetStartTime.Text = "<xx>";
            // 
            // lblResetTimeLabel
            // 
            this.lblResetTimeLabel.Location = new System.Drawing.Point(3, 219);
            this.lblResetTimeLabel.Name = "lblResetTimeLabel";
            this.lblResetTimeLabel.Size = new System.Drawing.Size(115, 20);
            this.lblResetTimeLabel.Text = "Reset Time";
            // 
            // lblWeeklyResetStartDate
            // 
            this.lblWeeklyResetStartDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblWeeklyResetStartDate.Location = new System.Drawing.Point(115, 199);
            this.lblWeeklyResetStartDate.Name = "lblWeeklyResetStartDate";
            this.lblWeeklyResetStartDate.Size = new System.Drawing.Size(173, 20);
            this.lblWeeklyResetStartDate.Text = "<xx>";
            // 
            // lblResetDateLabel
            // 
            this.lblResetDateLabel.Location = new System.Drawing.Point(3, 199);
            this.lblResetDateLabel.Name = "lblResetDateLabel";
            this.lblResetDateLabel.Size = new System.Drawing.Size(115, 20);
            this.lblResetDateLabel.Text = "Reset Date";
            // 
            // lblDeferral
            // 
            this.lblDeferral.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDeferral.Location = new System.Drawing.Point(115, 180);
            this.lblDeferral.Name = "lblDeferral";
            this.lblDeferral.Size = new System.Drawing.Size(173, 20);
            this.lblDeferral.Text = "<xx>";
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(3, 180);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(115, 20);
            this.label12.Text = "Deferral";
            // 
            // lblReturnedToLocation
            // 
            this.lblReturnedToLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblReturnedToLocation.Location = new System.Drawing.Point(115, 160);
            this.lblReturnedToLocation.Name = "lblReturnedToLocation";
            this.lblReturnedToLocation.Size = new System.Drawing.Size(173, 20);
            this.lblReturnedToLocation.Text = "<xx>";
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(3, 160);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(115, 20);
            this.label10.Text = "Returned";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(0, 491);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(100, 10);
            // 
            // lblTeamDrivers
            // 
            this.lblTeamDrivers.Location = new System.Drawing.Point(27, 277);
            this.lblTeamDrivers.Name = "lblTeamDrivers";
            this.lblTeamDrivers.Size = new System.Drawing.Size(191, 20);
            this.lblTeamDrivers.Text = "Team Drivers";
            // 
            // lstTeamDrivers
            // 
            this.lstTeamDrivers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstTeamDrivers.Columns.Add(this.colStartTime);
            this.lstTeamDrivers.Columns.Add(this.colEndTime);
            this.lstTeamDrivers.Columns.Add(this.colName);
            this.lstTeamDrivers.Location = new System.Drawing.Point(3, 300);
            this.lstTeamDrivers.Name = "lstTeamDrivers";
            this.lstTeamDrivers.Size = new System.Drawing.Size(290, 73);
            this.lstTeamDrivers.TabIndex = 35;
            this.lstTeamDrivers.View = System.Windows.Forms.View.Details;
            // 
            // colStartTime
            // 
            this.colStartTime.Text = "Start";
            this.colStartTime.Width = 60;
            // 
            // colEndTime
            // 
            this.colEndTime.Text = "End";
            this.colEndTime.Width = 60;
            // 
            // colName
            // 
            this.colName.Text = "Name";
            this.colName.Width = 60;
            // 
            // lblFailures
            // 
            this.lblFailures.Location = new System.Drawing.Point(27, 376);
            this.lblFailures.Name = "lblFailures";
            this.lblFailures.Size = new System.Drawing.Size(191, 20);
            this.lblFailures.Text = "Failures";
            // 
            // lstFailures
            // 
            this.lstFailures.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstFailures.Columns.Add(this.colStart);
            this.lstFailures.Columns.Add(this.colStop);
            this.lstFailures.Columns.Add(this.colType);
            this.lstFailures.Columns.Add(this.colMessage);
            this.lstFailures.Location = new System.Drawing.Point(3, 399);
            this.lstFailures.Name = "lstFailures";
            this.lstFailures.Size = new System.Drawing.Size(290, 73);
            this.lstFailures.TabIndex = 18;
            this.lstFailures.View = System.Windows.Forms.View.Details;
            // 
            // colStart
            // 
            this.colStart.Text = "Start";
            this.colStart.Width = 66;
            // 
            // colStop
            // 
            this.colStop.Text = "Stop";
            this.colStop.Width = 66;
            // 
            // colType
            // 
            this.colType.Text = "Type";
            this.colType.Width = 45;
            // 
            // colMessage
            // 
            this.colMessage.Text = "Message";
            this.colMessage.Width = 75;
            // 
            // lblDistance
            // 
            this.lblDistance.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDistance.Location = new System.Drawing.Point(115, 140);
            this.lblDistance.Name = "lblDistance";
            this.lblDistance.Size = new System.Drawing.Size(173, 20);
            this.lblDistance.Text = "<xx>";
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(3, 140);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(115, 20);
            this.label15.Text = "Distance";
            // 
            // lblRuleset
            // 
            this.lblRuleset.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRuleset.Location = new System.Drawing.Point(115, 120);
            this.lblRuleset.Name = "lblRuleset";
            this.lblRuleset.Size = new System.Drawing.Size(173, 20);
            this.lblRuleset.Text = "<xx>";
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(3, 120);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(115, 20);
            this.label11.Text = "Ruleset";
            // 
            // lblTimezone
            // 
            this.lblTimezone.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTimezone.Location = new System.Drawing.Point(115, 100);
            this.lblTimezone.Name = "lblTimezone";
            this.lblTimezone.Size = new System.Drawing.Size(173, 20);
            this.lblTimezone.Text = "<xx>";
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(3, 100);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(115, 20);
            this.label9.Text = "Timezone";
            // 
            // lblDriverType
            // 
            this.lblDriverType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDriverType.Location = new System.Drawing.Point(115, 80);
            this.lblDriverType.Name = "lblDriverType";
            this.lblDriverType.Size = new System.Drawing.Size(173, 20);
            this.lblDriverType.Text = "<xx>";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(3, 80);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(115, 20);
            this.label5.Text = "Driver Type";
            // 
            // lblShipment
            // 
            this.lblShipment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblShipment.Location = new System.Drawing.Point(115, 60);
            this.lblShipment.Name = "lblShipment";
            this.lblShipment.Size = new System.Drawing.Size(173, 20);
            this.lblShipment.Text = "<xx>";
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(3, 60);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(115, 20);
            this.label8.Text = "Shipment";
            // 
            // lblTrailer
            // 
            this.lblTrailer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTrailer.Location = new System.Drawing.Point(115, 40);
            this.lblTrailer.Name = "lblTrailer";
            this.lblTrailer.Size = new System.Drawing.Size(173, 20);
            this.lblTrailer.Text = "<xx>";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(3, 40);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(115, 20);
            this.label6.Text = "Trailer";
            // 
            // lblTractor
            // 
            this.lblTractor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTractor.Location = new System.Drawing.Point(115, 20);
            this.lblTractor.Name = "lblTractor";
            this.lblTractor.Size = new System.Drawing.Size(173, 20);
            this.lblTractor.Text = "<xx>";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(3, 20);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(115, 20);
            this.label4.Text = "Tractor";
            // 
            // lblLogDate
            // 
            this.lblLogDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblLogDate.Location = new System.Drawing.Point(115, 0);
            this.lblLogDate.Name = "lblLogDate";
            this.lblLogDate.Size = new System.Drawing.Size(173, 20);
            this.lblLogDate.Text = "<xx>";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(115, 20);
            this.label2.Text = "Log Date";
            // 
            // RptLogDetail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.pnlDetail);
            this.Controls.Add(this.lblTitle);
            this.IsAnchoredToActions = true;
            this.Name = "RptLogDetail";
            this.Size = new System.Drawing.Size(302, 537);
            this.VisibleColumns = 30;
            this.VisibleRows = 30;
            this.pnlDetail.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Panel pnlDetail;
        private System.Windows.Forms.Label lblShipment;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label lblTrailer;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label lblTractor;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lblLogDate;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblRuleset;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label lblTimezone;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label lblDriverType;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lblDistance;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.ListView lstFailures;
        private System.Windows.Forms.ColumnHeader colStart;
        private System.Windows.Forms.ColumnHeader colStop;
        private System.Windows.Forms.ColumnHeader colType;
        private System.Windows.Forms.ColumnHeader colMessage;
        private System.Windows.Forms.Label lblFailures;
        private System.Windows.Forms.Label lblTeamDrivers;
        private System.Windows.Forms.ListView lstTeamDrivers;
        private System.Windows.Forms.ColumnHeader colStartTime;
        private System.Windows.Forms.ColumnHeader colEndTime;
        private System.Windows.Forms.ColumnHeader colName;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label lblReturnedToLocation;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label lblDeferral;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label lblWeeklyResetUsed;
        private System.Windows.Forms.Label lblResetUsedLabel;
        private System.Windows.Forms.Label lblWeeklyResetStartTime;
        private System.Windows.Forms.Label lblResetTimeLabel;
        private System.Windows.Forms.Label lblWeeklyResetStartDate;
        private System.Windows.Forms.Label lblResetDateLabel;
    }
}
