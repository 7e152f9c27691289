namespace QUADETOR.UI.App.controls
{
    partial class TripInfo
    {
        /// <summary> Required designer variable. </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> Clean up any resources being used. </summary>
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

        private void InitializeComponent()
        {
            this.txtShipmentInfo = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtTrailer = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.chkReturnToWorkLocation = new System.Windows.Forms.CheckBox();
            this.pnlDeferral = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.cboDeferral = new System.Windows.Forms.ComboBox();
            this.chkIsWeeklyResetUsed = new System.Windows.Forms.CheckBox();
            this.chkIsHaulingExplosives = new System.Windows.Forms.CheckBox();
            this.pnlDeferral.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtShipmentInfo
            // 
            this.txtShipmentInfo.Location = new System.Drawing.Point(3, 100);
            this.txtShipmentInfo.Name = "txtShipmentInfo";
            this.txtShipmentInfo.Size = new System.Drawing.Size(170, 30);
            this.txtShipmentInfo.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 77);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(170, 20);
            this.label3.Text = "Shipment Info";
            // 
            // txtTrailer
            // 
            this.txtTrailer.Location = new System.Drawing.Point(3, 44);
            this.txtTrailer.Name = "txtTrailer";
            this.txtTrailer.Size = new System.Drawing.Size(170, 30);
            this.txtTrailer.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 20);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(170, 20);
            this.label2.Text = "Trailer Number(s)";
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(39, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(188, 20);
            this.lblTitle.Text = "Trip Information";
            // 
            // chkReturnToWorkLocation
            // 
            this.chkReturnToWorkLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.chkReturnToWorkLocation.Location = new System.Drawing.Point(3, 136);
            this.chkReturnToWorkLocation.Name = "chkReturnToWorkLocation";
            this.chkReturnToWorkLocation.Size = new System.Drawing.Size(224, 30);
            this.chkReturnToWorkLocation.TabIndex = 3;
            this.chkReturnToWorkLocation.Text = "Returned To Work Location";
            // 
            // pnlDeferral
            // 
            this.pnlDeferral.BackColor = System.Drawing.SystemColors.Control;
            this.pnlDeferral.Controls.Add(this.label1);
            this.pnlDeferral.Controls.Add(this.cboDeferral);
            this.pnlDeferral.Location = new System.Drawing.Point(0, 136);
            this.pnlDeferral.Name = "pnlDeferral";
            this.pnlDeferral.Size = new System.Drawing.Size(227, 79);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(170, 20);
            this.label1.Text = "Off-Duty Deferral";
            // 
            // cboDeferral
            // 
            this.cboDeferral.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDeferral.Location = new System.Drawing.Point(3, 28);
            this.cboDeferral.Name = "cboDeferral";
            this.cboDeferral.Size = new System.Drawing.Size(170, 22);
            this.cboDeferral.TabIndex = 4;
            // 
            // chkIsWeeklyResetUsed
            // 
            this.chkIsWeeklyResetUsed.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.chkIsWeeklyResetUsed.Location = new System.Drawing.Point(3, 161);
            this.chkIsWeeklyResetUsed.Name = "chkIsWeeklyResetUsed";
            this.chkIsWeeklyResetUsed.Size = new System.Drawing.Size(224, 30);
            this.chkIsWeeklyResetUsed.TabIndex = 8;
            this.chkIsWeeklyResetUsed.Text = "Is Weekly Reset Used";
            // 
            // chkIsHaulingExplosives
            // 
            this.chkIsHaulingExplosives.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.chkIsHaulingExplosives.Location = new System.Drawing.Point(3, 188);
            this.chkIsHaulingExplosives.Name = "chkIsHaulingExplosives";
            this.chkIsHaulingExplosives.Size = new System.Drawing.Size(224, 30);
            this.chkIsHaulingExplosives.TabIndex = 13;
            this.chkIsHaulingExplosives.Text = "Is Hauling Explosives";
            // 
            // TripInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.chkIsHaulingExplosives);
            this.Controls.Add(this.chkIsWeeklyResetUsed);
            this.Controls.Add(this.chkReturnToWorkLocation);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.txtShipmentInfo);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtTrailer);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.pnlDeferral);
            this.Name = "TripInfo";
            this.Size = new System.Drawing.Size(230, 294);
            this.pnlDeferral.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TextBox txtShipmentInfo;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtTrailer;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.CheckBox chkReturnToWorkLocation;
        private System.Windows.Forms.Panel pnlDeferral;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cboDeferral;
        private System.Windows.Forms.CheckBox chkIsWeeklyResetUsed;
        private System.Windows.Forms.CheckBox chkIsHaulingExplosives;
    }
}
