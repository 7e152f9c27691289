/*
 * Shows the recorder's identifier, serial number and online state, read through the
 * AdminController that InitController creates. LoadControls calls DisplayEobrInfo on each load, so
 * the labels are refreshed every time. Any exception from the reads goes to HandleException
 * instead of escaping the screen.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using QUADETOR.UI.Controller;

using IxneMex.UI.App.Share;


namespace IxneMex.UI.App.controls
{
    /// <summary>
    /// Landing screen: shows the recorder's identifier, serial number and whether it is online.
    /// The jobs are offered by the main menu, so this screen has no actions.
    /// </summary>
    public class Home : BaseUserControl
    {
        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private Label lblIdentifier;
        private Label lblSerialNumber;
        private Label lblStatus;

        public Home()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cast holds only because InitController assigns an AdminController; a controller of
        /// another type would make every use throw InvalidCastException.
        /// </summary>
        private AdminController MyController
        {
            get { return (AdminController)Controller; }
        }

        protected override void InitController()
        {
            base.InitController();

            Controller = new AdminController();
        }

        /// <summary>
        /// Reads the recorder each time the screen is shown, so a device chosen on another screen
        /// shows on return.
        /// </summary>
        protected override void LoadControls()
        {
            base.LoadControls();

            DisplayEobrInfo();
        }

        private void DisplayEobrInfo()
        {
            try
            {
                // Both getters return null when no recorder answers.
                string identifier = MyController.GetEobrIdentifier();
                string serialNumber = MyController.GetEobrSerialNumber();

                // A null or empty value falls back to a placeholder, so no recorder gives "EOBR
                // Id: none" rather than a bare "EOBR Id: ".
                lblIdentifier.Text = string.Format("EOBR Id: {0}", string.IsNullOrEmpty(identifier) ? "none" : identifier);
                lblSerialNumber.Text = string.Format("Serial Nbr: {0}", string.IsNullOrEmpty(serialNumber) ? "none" : serialNumber);
                // The status comes from a separate IsEOBRDeviceAvailable read, not from whether
                // the two getters returned values.
                lblStatus.Text = string.Format("Status: {0}", MyController.IsEOBRDeviceAvailable ? "Online" : "Offline");
            }
            catch (ApplicationException ae)
            {
                // The reads run in order, so after a failure any label set before it keeps its new
                // text and the later labels keep their old text.
                HandleException(ae);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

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
            this.label1 = new System.Windows.Forms.Label();
            this.lblIdentifier = new System.Windows.Forms.Label();
            this.lblSerialNumber = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Underline);
            this.label1.Location = new System.Drawing.Point(4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(169, 20);
            this.label1.Text = "EOBR Device";
            // 
            // lblIdentifier
            // 
            this.lblIdentifier.Location = new System.Drawing.Point(4, 24);
            this.lblIdentifier.Name = "lblIdentifier";
            this.lblIdentifier.Size = new System.Drawing.Size(214, 20);
            this.lblIdentifier.Text = "EOBR Id:";
            // 
            // lblSerialNumber
            // 
            this.lblSerialNumber.Location = new System.Drawing.Point(4, 48);
            this.lblSerialNumber.Name = "lblSerialNumber";
            this.lblSerialNumber.Size = new System.Drawing.Size(214, 20);
            this.lblSerialNumber.Text = "Serial Nbr:";
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(4, 72);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(214, 20);
            this.lblStatus.Text = "Status:";
            // 
            // Home
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lblSerialNumber);
            this.Controls.Add(this.lblIdentifier);
            this.Controls.Add(this.label1);
            this.Name = "Home";
            this.Size = new System.Drawing.Size(221, 120);
            this.ResumeLayout(false);
        }
    }
}
