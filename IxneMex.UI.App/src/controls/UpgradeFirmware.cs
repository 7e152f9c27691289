/*
 * Lets the user load a firmware file into the recorder through AdminController and then watch for
 * the result. The Upgrade action reads and remembers the current version string and the recorder's
 * identifier, then downloads the file under a wait cursor. On return code 0 it disables Upgrade
 * and starts a 5000 ms timer. Each tick stops the timer, runs device discovery and restarts the
 * timer until the remembered identifier appears again; it then initialises that device, reads its
 * version and re-enables Upgrade. The two private fields carry state from the click to the ticks,
 * so the timer is only meaningful after a click.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Configuration;

using IxneMex.UI.App.Share;


namespace IxneMex.UI.App.controls
{
    /// <summary>
    /// Screen showing the recorder's versions and loading a firmware file into it. After a
    /// successful download a timer waits for the recorder to come back, initialises it again and
    /// shows the new version. Close returns to the home screen.
    /// </summary>
    public class UpgradeFirmware : BaseUserControl
    {
        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private Label lblProgress;
        private TextBox txtFirmwareFilename;
        private Label label2;
        private Label lblCurrentVersion;
        private Label label3;
        private Label lblNewVersion;
        private Timer timerCheckProgress;

        /// <summary>
        /// Version string read just before the download; the tick counts any different non-empty
        /// string as success. For example, "1.2 (...)" before and "1.3 (...)" after means applied,
        /// while the same string means failed.
        /// </summary>
        private string _currentFirmwareVersion;
        /// <summary>
        /// Captured before the download so the tick can pick the same recorder out of the
        /// discovered devices once it comes back.
        /// </summary>
        private string _eobrIdentifier;

        public UpgradeFirmware()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Relies on InitController having assigned an AdminController; the cast throws for any
        /// other type.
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
        /// Offers EOBRFiles/EOBR.sim in the application folder when it exists, and shows the
        /// versions read now.
        /// </summary>
        protected override void LoadControls()
        {
            base.LoadControls();

            // Kept relative, so the text box shows it as is and btnUpgrade_Click joins it with the
            // application folder again.
            string localFirmwareFile = Path.Combine("EOBRFiles", "EOBR.sim");
            if (File.Exists(Path.Combine(Globals.ApplicationLocation, localFirmwareFile)))
                this.txtFirmwareFilename.Text = localFirmwareFile;

            this.timerCheckProgress.Enabled = false;
            this.lblProgress.Text = null;
            this.lblNewVersion.Text = null;
            // ReadCurrentVersion returns null when the versions cannot be read, which leaves the
            // label empty.
            this.lblCurrentVersion.Text = ReadCurrentVersion();
        }

        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> actionItems = new List<ActionItem>();

                ActionItem action = null;

                // "Upgrade" is also the name passed to EnableActionItem in this class, so both
                // must change together.
                action = new ActionItem();
                action.Text = "Upgrade";
                action.Handler = btnUpgrade_Click;
                actionItems.Add(action);

                action = new ActionItem();
                action.Text = "Close";
                action.Handler = btnClose_Click;
                actionItems.Add(action);

                return actionItems;
            }
        }

        private void Return()
        {
            // The same key is used for the lookup and for showing the control, so an existing Home
            // is reused and a new one is made only when none is found.
            string ucHomeIndex = "ucHome";
            BaseUserControl uc = FindControl(ucHomeIndex);

            if (uc == null)
            {
                uc = new Home();
            }

            ShowNextControlOnForm(uc, ucHomeIndex);
        }

        /// <summary>
        /// Returns the firmware version with the other versions, or null when they cannot be read.
        /// </summary>
        private string ReadCurrentVersion()
        {
            string version = null;
            string firmware, bootloader, usb, statusRecord, dll;

            if (MyController.GetEobrVersionInfo(out firmware, out bootloader, out usb, out statusRecord, out dll))
            {
                version = string.Format("{0} (loader {1}, usb {2}, rec {3}, dll {4})", firmware, bootloader, usb, statusRecord, dll);
            }

            return version;
        }

        private void btnUpgrade_Click(object sender, EventArgs e)
        {
            // A relative name is taken from the application folder; Path.Combine keeps an absolute one.
            string filename = Path.Combine(Globals.ApplicationLocation, this.txtFirmwareFilename.Text);
            // An exception leaves this at -1, so the code after the try reports a failed download.
            int returnCode = -1;
            try
            {
                this._currentFirmwareVersion = ReadCurrentVersion();
                this._eobrIdentifier = MyController.GetEobrIdentifier();
                this.lblCurrentVersion.Text = this._currentFirmwareVersion;
                this.lblNewVersion.Text = null;

                if (!File.Exists(filename))
                {
                    ShowError(string.Format("Firmware file '{0}' not found.", filename));
                    return;
                }

                this.lblProgress.Text = DateTime.Now.ToLongTimeString() + ": Downloading...";
                // Lets the "Downloading..." text paint before the blocking download call.
                Application.DoEvents();

                using (CursorManager.ShowWaitCursor())
                {
                    returnCode = MyController.UpdateEobrFirmware(filename);
                }
                HandleReturnCode(returnCode);
            }
            catch (ApplicationException ae)
            {
                HandleException(ae);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            // Only 0 counts as success. Upgrade stays disabled until a tick finishes or Close
            // runs, so no second download can start while waiting.
            if (returnCode == 0)
            {
                this.EnableActionItem("Upgrade", false);
                this.lblProgress.Text = DateTime.Now.ToLongTimeString() + ": Successfully downloaded.";
                this.timerCheckProgress.Enabled = true;
            }
            else
            {
                this.lblProgress.Text = DateTime.Now.ToLongTimeString() + ": Failed download.";
            }
        }

        /// <summary>
        /// Polls until the recorder is found again under its identifier, then initialises it and
        /// compares the version with the one before the download.
        /// </summary>
        private void timerCheckProgress_Tick(object sender, EventArgs e)
        {
            // Stopped first so ticks cannot pile up while discovery runs. It is turned on again
            // only when the device is not yet found, so polling goes on until the device appears,
            // Close runs or an exception occurs.
            this.timerCheckProgress.Enabled = false;
            try
            {
                this.lblProgress.Text = DateTime.Now.ToLongTimeString() + ": Checking progress...";

                string[] devices = MyController.PerformDeviceDiscovery();
                // A null list counts as not found. Array.IndexOf needs an exact string match with
                // the saved identifier.
                if (devices != null && Array.IndexOf(devices, this._eobrIdentifier) >= 0)
                {
                    MyController.InitializeEOBR(this._eobrIdentifier);

                    string newVersion = ReadCurrentVersion();
                    this.lblNewVersion.Text = newVersion;
                    // A null or empty version counts as a failed update even though the device
                    // came back.
                    if (!string.IsNullOrEmpty(newVersion) && newVersion != this._currentFirmwareVersion)
                    {
                        this.lblProgress.Text = DateTime.Now.ToLongTimeString() + ": Successfully applied the update.";
                    }
                    else
                    {
                        this.lblProgress.Text = DateTime.Now.ToLongTimeString() + ": Failed to apply the update.";
                    }
                    this.EnableActionItem("Upgrade", true);
                }
                else
                {
                    this.timerCheckProgress.Enabled = true;
                }
            }
            catch (ApplicationException ae)
            {
                // The timer stays off here, so an exception ends polling for good.
                this.EnableActionItem("Upgrade", true);
                HandleException(ae);
            }
            catch (Exception ex)
            {
                this.EnableActionItem("Upgrade", true);
                HandleException(ex);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    // Stops polling before leaving so no tick runs for a screen that is no longer
                    // shown.
                    this.timerCheckProgress.Enabled = false;
                    // Restores Upgrade in case a successful download left it disabled.
                    this.EnableActionItem("Upgrade", true);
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
                // The timer was created in this container, so disposing it also disposes the
                // timer.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.lblProgress = new System.Windows.Forms.Label();
            this.txtFirmwareFilename = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lblCurrentVersion = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblNewVersion = new System.Windows.Forms.Label();
            this.timerCheckProgress = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(169, 20);
            this.label1.Text = "Upgrade Firmware";
            // 
            // lblProgress
            // 
            this.lblProgress.Location = new System.Drawing.Point(4, 22);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(300, 33);
            // 
            // txtFirmwareFilename
            // 
            this.txtFirmwareFilename.Location = new System.Drawing.Point(4, 58);
            this.txtFirmwareFilename.Name = "txtFirmwareFilename";
            this.txtFirmwareFilename.Size = new System.Drawing.Size(300, 21);
            this.txtFirmwareFilename.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(4, 84);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(94, 20);
            this.label2.Text = "Current Version:";
            // 
            // lblCurrentVersion
            // 
            this.lblCurrentVersion.Location = new System.Drawing.Point(100, 84);
            this.lblCurrentVersion.Name = "lblCurrentVersion";
            this.lblCurrentVersion.Size = new System.Drawing.Size(300, 20);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(4, 106);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(94, 20);
            this.label3.Text = "New Version:";
            // 
            // lblNewVersion
            // 
            this.lblNewVersion.Location = new System.Drawing.Point(100, 106);
            this.lblNewVersion.Name = "lblNewVersion";
            this.lblNewVersion.Size = new System.Drawing.Size(300, 20);
            // 
            // timerCheckProgress
            // 
            this.timerCheckProgress.Interval = 5000;
            this.timerCheckProgress.Tick += new System.EventHandler(this.timerCheckProgress_Tick);
            // 
            // UpgradeFirmware
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lblNewVersion);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lblCurrentVersion);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtFirmwareFilename);
            this.Controls.Add(this.lblProgress);
            this.Controls.Add(this.label1);
            this.Name = "UpgradeFirmware";
            this.Size = new System.Drawing.Size(410, 140);
            this.ResumeLayout(false);
        }
    }
}
