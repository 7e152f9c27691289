/*
 * A screen with one action that asks the recorder for its active J-bus diagnostic records and for
 * the devices it sees on the bus. It then fills two lists and their count labels. Both calls run
 * inside one wait-cursor scope. Each return code goes to HandleReturnCode, and any exception goes
 * to HandleException. The lists are refilled afterwards in every case, but each list is filled
 * only when its own call returned 0 and gave an array.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using QUADETOR.EOBR;
using QUADETOR.Testing.EobrTestAppEmb.Share;

namespace QUADETOR.Testing.EobrTestAppEmb.controls
{
    /// <summary>
    /// Lists the active J-bus diagnostics and the devices the recorder sees on the bus.
    /// </summary>
    public class GetCurrentDiag : BaseUserControl
    {
        private Container components = null;
        private Label lblDiagnostics;
        private ListBox lstDiagnostics;
        private Label lblDevices;
        private ListBox lstDevices;

        public GetCurrentDiag()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A new list is built on each read, holding the single Read Diagnostics action wired to
        /// btnReadDiagnostics_Click.
        /// </summary>
        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> actionItems = new List<ActionItem>();

                ActionItem miRead = new ActionItem();
                miRead.Text = "Read Diagnostics";
                miRead.Handler = new EventHandler(btnReadDiagnostics_Click);
                actionItems.Add(miRead);

                return actionItems;
            }
        }

        private void btnReadDiagnostics_Click(object sender, EventArgs e)
        {
            // Both codes start at -1, so a call that never returned counts as failed and its list
            // stays empty. For example, if GetActiveJbusDiagMsg throws, rvDevices is still -1, so
            // the device list is cleared and shows 0 although it was never asked.
            JbusDiagRecord[] diagRecords = null;
            JbusDeviceInfo[] devices = null;
            int rvDiag = -1;
            int rvDevices = -1;
            try
            {
                // Both device calls sit inside the using block so the wait cursor covers them
                // together; their return codes are handled only after the block has ended.
                using (CursorManager.ShowWaitCursor())
                {
                    rvDiag = Globals.EobrDevice.GetActiveJbusDiagMsg(out diagRecords);
                    rvDevices = Globals.EobrDevice.GetInfoOfDeviceConnectedOnJbus(out devices);
                }
                HandleReturnCode(rvDiag);
                HandleReturnCode(rvDevices);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            // Cleared before refilling so results from an earlier read never remain, even when
            // this read failed.
            lstDiagnostics.Items.Clear();
            if (rvDiag == 0 && diagRecords != null)
            {
                foreach (JbusDiagRecord diag in diagRecords)
                {
                    // The array has fixed slots; those past the count are zeroed, and id 0 means none.
                    if (diag != null && diag.JbusDiagnosticID != 0)
                    {
                        // The lamp status is printed in hex; a lamp value of 20, for example,
                        // shows as 0x14.
                        lstDiagnostics.Items.Add(string.Format("id {0} bus {1} param {2} fmi {3} count {4} lamp 0x{5:X} {6} - {7}",
                            diag.JbusDiagnosticID, diag.CurrentActiveBusType, diag.DiagErrorParam, diag.Fmi, diag.OccurenceCount,
                            diag.LampStatus, diag.TimeStampUtcInitial, diag.TimeStampUtcCurrent));
                    }
                }
            }
            // Counts the rows actually shown, not the array length: eight slots with three nonzero
            // ids give "Active Diagnostics: 3".
            lblDiagnostics.Text = string.Format("Active Diagnostics: {0}", lstDiagnostics.Items.Count);

            lstDevices.Items.Clear();
            if (rvDevices == 0 && devices != null)
            {
                foreach (JbusDeviceInfo device in devices)
                {
                    // The array has fixed slots too; a filled one names the bus (J1708 or J1939).
                    if (device != null && device.CurrentActiveBusType != (byte)ActiveBusType.Unknown)
                    {
                        // Only slots whose bus type is not ActiveBusType.Unknown reach this line.
                        lstDevices.Items.Add(string.Format("bus {0} source {1} {2} {3} sn {4}",
                            device.CurrentActiveBusType, device.SourceDevice, device.Make, device.Model, device.SerialNumber));
                    }
                }
            }
            // Like the diagnostics label, this counts only the filled slots that were listed.
            lblDevices.Text = string.Format("Devices on Bus: {0}", lstDevices.Items.Count);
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

        /// <summary>
        /// Lays out two label-and-list pairs, one above the other, in a 244 by 244 area; both lists
        /// scroll sideways because each row is one long line.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblDiagnostics = new System.Windows.Forms.Label();
            this.lstDiagnostics = new System.Windows.Forms.ListBox();
            this.lblDevices = new System.Windows.Forms.Label();
            this.lstDevices = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            //lblDiagnostics
            this.lblDiagnostics.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblDiagnostics.Location = new System.Drawing.Point(4, 6);
            this.lblDiagnostics.Name = "lblDiagnostics";
            this.lblDiagnostics.Size = new System.Drawing.Size(236, 16);
            this.lblDiagnostics.Text = "Active Diagnostics:";
            //lstDiagnostics
            this.lstDiagnostics.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lstDiagnostics.HorizontalScrollbar = true;
            this.lstDiagnostics.Location = new System.Drawing.Point(4, 25);
            this.lstDiagnostics.Name = "lstDiagnostics";
            this.lstDiagnostics.Size = new System.Drawing.Size(236, 110);
            this.lstDiagnostics.TabIndex = 1;
            //lblDevices
            this.lblDevices.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblDevices.Location = new System.Drawing.Point(4, 141);
            this.lblDevices.Name = "lblDevices";
            this.lblDevices.Size = new System.Drawing.Size(236, 16);
            this.lblDevices.Text = "Devices on Bus:";
            //lstDevices
            this.lstDevices.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lstDevices.HorizontalScrollbar = true;
            this.lstDevices.Location = new System.Drawing.Point(4, 160);
            this.lstDevices.Name = "lstDevices";
            this.lstDevices.Size = new System.Drawing.Size(236, 80);
            this.lstDevices.TabIndex = 2;
            //GetCurrentDiag
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lstDevices);
            this.Controls.Add(this.lblDevices);
            this.Controls.Add(this.lstDiagnostics);
            this.Controls.Add(this.lblDiagnostics);
            this.Name = "GetCurrentDiag";
            this.Size = new System.Drawing.Size(244, 244);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
