/*
 * Startup reads the connection mode and pass key from Globals when it loads. Search writes the
 * user's choices back into Globals and fills the recorder list. Initialize then connects to the
 * picked entry, can switch on API call logging, and reads the device details. Test Connection
 * repeats only the reads. Every call goes through the single shared Globals.EobrDevice, so
 * whatever is initialised here is what other screens use. A return code of 0 is treated as
 * success.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using QUADETOR.EOBR;
using QUADETOR.Testing.EobrTestAppEmb.Share;

namespace QUADETOR.Testing.EobrTestAppEmb.controls
{
    /// <summary>
    /// First screen: searches for recorders over USB or Bluetooth with a pass key, initialises the
    /// one picked and shows what it reports about itself.
    /// </summary>
    public class Startup : BaseUserControl
    {
        /// <summary>
        /// The log file is written to the application folder, and the check box caption is built
        /// from this name, so the two always match.
        /// </summary>
        public const string API_LOG_FILENAME = "ApiCallLog.txt";

        private Container components = null;
        private Label label1;
        private ComboBox cboCommMode;
        private Label label2;
        private TextBox txtPassKey;
        private Label label3;
        private ComboBox cboDevices;
        private Label label4;
        private Label lblSerialNumber;
        private Label label5;
        private Label lblUniqueId;
        private Label label6;
        private Label lblRevisions;
        private Label label7;
        private Label lblConnection;
        private CheckBox chkApiLog;

        public Startup()
        {
            InitializeComponent();
        }

        public override void LoadControls()
        {
            base.LoadControls();

            // Shows the settings in force, which the search stores back into Globals.
            if (Globals.CommunicationMode == CommunicationsMode.Bluetooth)
            {
                // Index 1 is Bluetooth because InitializeComponent adds USB first and Bluetooth
                // second. btnSearch_Click relies on the same order.
                cboCommMode.SelectedIndex = 1;
            }
            else
            {
                cboCommMode.SelectedIndex = 0;
            }
            txtPassKey.Text = Globals.CompanyPassKey;
        }

        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> actions = new List<ActionItem>();
                // Each access builds a new list holding the three actions in this order.
                actions.Add(new ActionItem { Text = "Search", Handler = btnSearch_Click });
                actions.Add(new ActionItem { Text = "Initialize", Handler = btnInitialize_Click });
                actions.Add(new ActionItem { Text = "Test Connection", Handler = btnTestConnection_Click });
                return actions;
            }
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            // The mode and pass key are stored in Globals before searching, so they stay in force
            // for later searches, including the firmware screen's reconnection polling.
            Globals.CommunicationMode = (cboCommMode.SelectedIndex == 1) ? CommunicationsMode.Bluetooth : CommunicationsMode.USB;
            Globals.CompanyPassKey = txtPassKey.Text;

            string[] devices = null;
            // Starts at -1 so that an exception, including a failure to create the driver, counts
            // as a failed search below.
            int iRetCode = -1;
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    iRetCode = Globals.EobrDevice.SearchForEOBRDevices(Globals.CommunicationMode, Globals.CompanyPassKey, out devices);
                }
                HandleReturnCode(iRetCode);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            // The list is cleared even after a failed search, so a recorder from an earlier search
            // cannot be initialised. The no-recorder message appears only when the search itself
            // returned 0.
            cboDevices.Items.Clear();
            if (iRetCode == 0 && devices != null)
            {
                foreach (string device in devices)
                {
                    cboDevices.Items.Add(device);
                }
            }
            if (cboDevices.Items.Count > 0)
            {
                cboDevices.SelectedIndex = 0;
            }
            else if (iRetCode == 0)
            {
                ShowMessage("No recorder found.");
            }
        }

        private void btnInitialize_Click(object sender, EventArgs e)
        {
            if (cboDevices.SelectedItem == null)
            {
                ShowMessage("Search and pick a recorder first.");
                return;
            }

            int iRetCode = -1;
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    // The text of the chosen list entry is passed as the connection string.
                    iRetCode = Globals.EobrDevice.Initialize(cboDevices.SelectedItem.ToString());
                }
                HandleReturnCode(iRetCode);
                // The driver writes each later call with its arguments and return code to the log.
                if (iRetCode == 0 && chkApiLog.Checked)
                {
                    // The logging call's own return code is reported but does not change iRetCode,
                    // so the device details are still read if logging fails.
                    HandleReturnCode(Globals.EobrDevice.TechnicianIF_EnableAPICallLogging(Path.Combine(Globals.ApplicationLocation, API_LOG_FILENAME)));
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            if (iRetCode == 0)
            {
                ReadDeviceInfo();
            }
            else
            {
                // Only the status changes here. The serial number, id and revision labels keep
                // whatever an earlier read showed.
                lblConnection.Text = EobrConnectionStatus.Failure.ToString();
            }
        }

        private void btnTestConnection_Click(object sender, EventArgs e)
        {
            // No Initialize happens here: the reads go to whichever recorder the shared driver was
            // last initialised with.
            ReadDeviceInfo();
        }

        /// <summary>
        /// Reads serial number, unique id and revisions, then tests the connection.
        /// </summary>
        private void ReadDeviceInfo()
        {
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    string serialNumber, uniqueId;
                    string mainRev, usbRev, recordRev, bootRev, dllRev;

                    // Each read is checked separately, so a failing call shows ERR in its own
                    // label while the remaining reads still run.
                    lblSerialNumber.Text = (Globals.EobrDevice.GetSerialNumber(out serialNumber) == 0) ? serialNumber : "ERR";
                    lblUniqueId.Text = (Globals.EobrDevice.GetUniqueIdentifier(out uniqueId) == 0) ? uniqueId : "ERR";
                    if (Globals.EobrDevice.TechnicianIF_GetEOBRRevisions(out mainRev, out usbRev, out recordRev, out bootRev, out dllRev) == 0)
                    {
                        // One revision per line, and the label is 70 pixels tall to fit all five
                        // lines.
                        lblRevisions.Text = string.Format("main {0}\r\nusb {1}\r\nrecord {2}\r\nboot {3}\r\ndll {4}", mainRev, usbRev, recordRev, bootRev, dllRev);
                    }
                    else
                    {
                        lblRevisions.Text = "ERR";
                    }

                    int iRetCode = Globals.EobrDevice.TestConnection();
                    // A nonzero code is shown after the status name. For example, code 5 gives the
                    // Disconnected name followed by (5).
                    lblConnection.Text = (iRetCode == 0) ? EobrConnectionStatus.Connected.ToString() : EobrConnectionStatus.Disconnected.ToString() + " (" + iRetCode + ")";
                }
            }
            catch (Exception ex)
            {
                // An exception skips the remaining reads, so the labels already set show new
                // values while the later ones keep their old text.
                lblConnection.Text = EobrConnectionStatus.Failure.ToString();
                HandleException(ex);
            }
        }

        #region Designer Code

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
            this.cboCommMode = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtPassKey = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cboDevices = new System.Windows.Forms.ComboBox();
            this.chkApiLog = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.lblSerialNumber = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lblUniqueId = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.lblRevisions = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.lblConnection = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //label1
            this.label1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(3, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 16);
            this.label1.Text = "Connection:";
            //cboCommMode
            this.cboCommMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboCommMode.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.cboCommMode.Items.Add("USB");
            this.cboCommMode.Items.Add("Bluetooth");
            this.cboCommMode.Location = new System.Drawing.Point(86, 3);
            this.cboCommMode.Name = "cboCommMode";
            this.cboCommMode.Size = new System.Drawing.Size(130, 20);
            this.cboCommMode.TabIndex = 1;
            //label2
            this.label2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label2.Location = new System.Drawing.Point(3, 31);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(80, 16);
            this.label2.Text = "Pass Key:";
            //txtPassKey
            this.txtPassKey.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.txtPassKey.Location = new System.Drawing.Point(86, 28);
            this.txtPassKey.Name = "txtPassKey";
            this.txtPassKey.Size = new System.Drawing.Size(130, 19);
            this.txtPassKey.TabIndex = 2;
            //label3
            this.label3.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label3.Location = new System.Drawing.Point(3, 56);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 16);
            this.label3.Text = "Recorder:";
            //cboDevices
            this.cboDevices.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDevices.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.cboDevices.Location = new System.Drawing.Point(86, 53);
            this.cboDevices.Name = "cboDevices";
            this.cboDevices.Size = new System.Drawing.Size(130, 20);
            this.cboDevices.TabIndex = 3;
            //chkApiLog
            this.chkApiLog.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.chkApiLog.Location = new System.Drawing.Point(3, 78);
            this.chkApiLog.Name = "chkApiLog";
            this.chkApiLog.Size = new System.Drawing.Size(213, 20);
            this.chkApiLog.TabIndex = 4;
            this.chkApiLog.Text = "Log API calls to " + API_LOG_FILENAME;
            //label4
            this.label4.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label4.Location = new System.Drawing.Point(3, 104);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(80, 16);
            this.label4.Text = "Serial Nbr:";
            //lblSerialNumber
            this.lblSerialNumber.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblSerialNumber.Location = new System.Drawing.Point(86, 104);
            this.lblSerialNumber.Name = "lblSerialNumber";
            this.lblSerialNumber.Size = new System.Drawing.Size(130, 16);
            //label5
            this.label5.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label5.Location = new System.Drawing.Point(3, 122);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(80, 16);
            this.label5.Text = "Unique Id:";
            //lblUniqueId
            this.lblUniqueId.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblUniqueId.Location = new System.Drawing.Point(86, 122);
            this.lblUniqueId.Name = "lblUniqueId";
            this.lblUniqueId.Size = new System.Drawing.Size(130, 16);
            //label6
            this.label6.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label6.Location = new System.Drawing.Point(3, 140);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(80, 16);
            this.label6.Text = "Revisions:";
            //lblRevisions
            this.lblRevisions.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblRevisions.Location = new System.Drawing.Point(86, 140);
            this.lblRevisions.Name = "lblRevisions";
            this.lblRevisions.Size = new System.Drawing.Size(130, 70);
            //label7
            this.label7.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label7.Location = new System.Drawing.Point(3, 212);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(80, 16);
            this.label7.Text = "Status:";
            //lblConnection
            this.lblConnection.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblConnection.Location = new System.Drawing.Point(86, 212);
            this.lblConnection.Name = "lblConnection";
            this.lblConnection.Size = new System.Drawing.Size(130, 16);
            //Startup
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lblConnection);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.lblRevisions);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.lblUniqueId);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lblSerialNumber);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.chkApiLog);
            this.Controls.Add(this.cboDevices);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtPassKey);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cboCommMode);
            this.Controls.Add(this.label1);
            this.Name = "Startup";
            this.Size = new System.Drawing.Size(220, 232);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
