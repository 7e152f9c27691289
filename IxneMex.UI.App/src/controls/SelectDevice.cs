/*
 * Lists the names that AdminController.PerformDeviceDiscovery returns, running a discovery on each
 * load and on Discover. Select passes the highlighted name to InitializeEOBR, reports success and
 * then shows the Home screen stored under "ucHome", creating a Home only when none is stored.
 * Close takes the same route back without touching the recorder. Each handler sends exceptions to
 * HandleException, so a failed discovery or initialisation leaves this screen showing.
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
    /// Screen listing the recorders found by a discovery. Select initialises the chosen one and
    /// returns to the home screen; Close returns without a change.
    /// </summary>
    public class SelectDevice : BaseUserControl
    {
        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private Label label4;
        private ListBox lstDevices;

        public SelectDevice()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cast relies on InitController having set an AdminController; any other controller
        /// type would throw InvalidCastException here.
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
        /// Discovers on every visit, so the list shows the recorders attached now.
        /// </summary>
        protected override void LoadControls()
        {
            base.LoadControls();

            DiscoverDevices();
        }

        /// <summary>
        /// A new list and new items are built on each read, in the order Discover, Select, Close,
        /// each at the default width of 72.
        /// </summary>
        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> actionItems = new List<ActionItem>();

                ActionItem action = null;

                action = new ActionItem();
                action.Text = "Discover";
                action.Handler = btnDiscover_Click;
                actionItems.Add(action);

                action = new ActionItem();
                action.Text = "Select";
                action.Handler = btnSelect_Click;
                actionItems.Add(action);

                action = new ActionItem();
                action.Text = "Close";
                action.Handler = btnClose_Click;
                actionItems.Add(action);

                return actionItems;
            }
        }

        /// <summary>
        /// FindControl reuses a stored Home when there is one, so its state is kept; "ucHome" is
        /// the same key SetConfig uses to go back.
        /// </summary>
        private void Return()
        {
            string ucHomeIndex = "ucHome";
            BaseUserControl uc = FindControl(ucHomeIndex);

            if (uc == null)
            {
                uc = new Home();
            }

            ShowNextControlOnForm(uc, ucHomeIndex);
        }

        private void DiscoverDevices()
        {
            try
            {
                // The list is cleared before the call, so a run that finds nothing, or throws,
                // shows no names left from an earlier discovery.
                lstDevices.Items.Clear();

                // Null when nothing answers.
                string[] devices = MyController.PerformDeviceDiscovery();
                if (devices != null)
                {
                    foreach (string device in devices)
                    {
                        lstDevices.Items.Add(device);
                    }
                }

                // Highlighting the first entry lets Select work at once; for example, three names
                // found leaves the first one selected.
                if (lstDevices.Items.Count > 0)
                {
                    lstDevices.SelectedIndex = 0;
                }
                else
                {
                    ShowMessage("No EOBR device found.");
                }
            }
            catch (ApplicationException ae)
            {
                HandleException(ae);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void btnDiscover_Click(object sender, EventArgs e)
        {
            using (CursorManager.ShowWaitCursor())
            {
                DiscoverDevices();
            }
        }

        private void btnSelect_Click(object sender, EventArgs e)
        {
            try
            {
                // SelectedItem is null when the list is empty or nothing is highlighted, so the
                // guard returns before any call reaches the controller.
                if (lstDevices.SelectedItem == null)
                {
                    ShowMessage("Select an EOBR device first.");
                    return;
                }

                string deviceName = lstDevices.SelectedItem.ToString();
                // The using block resets the cursor even when InitializeEOBR throws, before the
                // catch below runs.
                using (CursorManager.ShowWaitCursor())
                {
                    // Throws when the device does not initialise.
                    MyController.InitializeEOBR(deviceName);
                }

                // Reached only after InitializeEOBR returns; when it throws, both the message and
                // the return to Home are skipped.
                ShowMessage(string.Format("EOBR '{0}' initialized.", deviceName));
                Return();
            }
            catch (ApplicationException ae)
            {
                HandleException(ae);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                // The wait cursor covers the switch back to Home, which may build a new Home when
                // none is stored.
                using (CursorManager.ShowWaitCursor())
                {
                    Return();
                }
            }
            catch (ApplicationException ae)
            {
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
            this.label4 = new System.Windows.Forms.Label();
            this.lstDevices = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(169, 20);
            this.label1.Text = "Select Device";
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Underline);
            this.label4.Location = new System.Drawing.Point(0, 20);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(141, 15);
            this.label4.Text = "Devices found:";
            // 
            // lstDevices
            // 
            this.lstDevices.Location = new System.Drawing.Point(4, 39);
            this.lstDevices.Name = "lstDevices";
            this.lstDevices.Size = new System.Drawing.Size(214, 100);
            this.lstDevices.TabIndex = 20;
            // 
            // SelectDevice
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lstDevices);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label1);
            this.Name = "SelectDevice";
            this.Size = new System.Drawing.Size(221, 180);
            this.ResumeLayout(false);
        }
    }
}
