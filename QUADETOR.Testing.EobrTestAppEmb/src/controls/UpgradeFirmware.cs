/*
 * Downloads a firmware file to the EOBR device and then polls until the device reappears,
 * comparing its firmware version before and after. The "Upgrade" action calls
 * btnFirmwareUpgrade_Click, which reads and stores the current version, runs a download-only
 * upgrade and, on success, starts timerCheckProgress. Each tick stops the timer, searches for
 * devices, initializes the first one and reads its version again. The timer restarts itself only
 * when no device is found. _currentFirmwareVersion carries the pre-download version from the click
 * handler to the tick handler.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QUADETOR.Testing.EobrTestAppEmb.Share;
using QUADETOR.EOBR;
using System.IO;

#endregion

namespace QUADETOR.Testing.EobrTestAppEmb.controls
{
    public partial class UpgradeFirmware : BaseUserControl
    {
        #region -= Member Variables =-

        /// <summary>
        /// Version read just before the download. The tick handler counts the update as applied
        /// only when it reads a non-empty version that differs from this one.
        /// </summary>
        private string _currentFirmwareVersion;

        #endregion

        #region -= Construction =-

        public UpgradeFirmware()
        {
            InitializeComponent();
        }

        #endregion
        
        #region -= Public Methods =-

        /// <summary>
        /// Resets the filename box and stops any polling left over from an earlier upgrade. The box
        /// holds a path relative to Globals.ApplicationLocation, which the click handler combines
        /// with that location again.
        /// </summary>
        public override void LoadControls()
        {
            base.LoadControls();

            // Set a default value for the firmware filename.
            string localFirmwareFile = Path.Combine("EOBRFiles", "EOBR.sim");
            string defaultFirmwareFile = Path.Combine(Globals.ApplicationLocation, localFirmwareFile);
            if( File.Exists( defaultFirmwareFile ) )
                this.txtFirmwareFilename.Text = localFirmwareFile;
            else
                this.txtFirmwareFilename.Text = null;

            // Turn off the timer.
            this.timerCheckProgress.Enabled = false;
        }

        #endregion

        #region -= Protected Properties =-

        /// <summary>
        /// Builds a new single-item list on every get. The click handler disables this item by
        /// passing the same "Upgrade" text, so the two strings must match.
        /// </summary>
        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> items = new List<ActionItem>();
                ActionItem item = new ActionItem();
                item.Text = "Upgrade";
                item.Handler = new EventHandler(btnFirmwareUpgrade_Click);
                items.Add(item);
                return items;
            }
        }

        #endregion

        #region -= Private Helper Methods =-

        // Reads the current version and handles the return code.
        private string ReadCurrentVersion()
        {
            // Returns null unless the revision query returns 0, and keeps only the firmware
            // revision of the five out values. HandleReturnCode runs for every code, including 0.
            // An exception goes to HandleException and also yields null, so callers treat null or
            // empty as a failed read.
            string version = null;
            int returnCode = -1;
            try
            {
                string firmware, usbRevision, recordRevision, bootloaderRevision, dllRevision;
                using( CursorManager.ShowWaitCursor() )
                {
                    dllRevision = null;
                    returnCode = Globals.EobrDevice.TechnicianIF_GetEOBRRevisions(out firmware, out usbRevision, out recordRevision, out bootloaderRevision, out dllRevision);
                    if( returnCode == 0 )
                    {
                        version = firmware;
                    }
                }
                HandleReturnCode(returnCode);
            }
            catch( Exception ex )
            {
                HandleException(ex);
            }
            return version;
        }

        #endregion

        #region -= Event Handlers =-

        #region -= btnFirmwareUpgrade_Click =-

        private void btnFirmwareUpgrade_Click(object sender, EventArgs e)
        {
            // Disables the action before the blocking download so that a second click cannot start
            // another one.
            this.EnableActionItem("Upgrade", false);

            // Set up the filename.
            string filename = this.txtFirmwareFilename.Text;
            filename = Path.Combine(Globals.ApplicationLocation, filename);
            int returnCode = -1;
            try
            {
                // Get the current firmware version.
                string currentVersion = ReadCurrentVersion();
                // If the version cannot be read, no download is attempted and returnCode stays -1,
                // so the handler ends by showing "Failed download".
                if( !string.IsNullOrEmpty(currentVersion) )
                {
                    // Set the value of the current version.
                    this._currentFirmwareVersion = currentVersion;

                    // Show current version and new version.
                    this.lblCurrentVersion.Text = this._currentFirmwareVersion;
                    this.lblNewVersion.Text = null;
                    this.lblProgress.Text = DateTime.Now.ToLongTimeString() + ": Downloading...";
                    // Lets the labels repaint before the long, blocking download call.
                    Application.DoEvents();

                    // Upgrade the device firmware.
                    using( CursorManager cursorMgr = CursorManager.ShowWaitCursor() )
                    {
                        // DownloadOnly only transfers the image. Whether the device applied it is
                        // found later, when the timer reads the version after the device
                        // reconnects.
                        returnCode = Globals.EobrDevice.TechnicianIF_FirmwareUpgrade(filename, FirmwareUpgradeType.DownloadOnly);
                    }
                    HandleReturnCode(returnCode);
                }
            }
            catch( Exception ex )
            {
                HandleException(ex);
            }

            // If successful, then start a timer and check to see if the device was reconnected.
            if( returnCode == 0 )
            {
                // The wait cursor stays on while the timer polls. The tick handler restores the
                // default cursor once polling stops.
                Cursor.Current = Cursors.WaitCursor;
                this.lblProgress.Text = DateTime.Now.ToLongTimeString() + ": Successfully downloaded.";
                // The first tick fires after the 5000 ms interval set in the designer.
                this.timerCheckProgress.Enabled = true;
            }
            else
            {
                this.lblProgress.Text = DateTime.Now.ToLongTimeString() + ": Failed download.";
            }
        }
        #endregion

        #region -= timerCheckProgress_Tick =-

        private void timerCheckProgress_Tick(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            // Stopping the timer here means polling ends after this tick unless the no-device
            // branch below turns it back on.
            this.timerCheckProgress.Enabled = false;
            int returnCode = -1;
            try
            {
                this.lblProgress.Text = DateTime.Now.ToLongTimeString() + ": Checking progress...";

                // Get a connected list of devices.
                string[] devices = null;
                // A failed search and an empty device list both lead to another poll. This means
                // polling continues until a device appears, but an exception ends it.
                returnCode = Globals.EobrDevice.SearchForEOBRDevices(Globals.CommunicationMode, Globals.CompanyPassKey, out devices);

                // If a device was found then reinitialize the device and get the revision again.
                if( returnCode == 0 && devices != null && devices.Length > 0 )
                {
                    // Get the connection string from the first device.
                    string connectionString = devices[0];
                    
                    // Initialize the device.
                    returnCode = Globals.EobrDevice.Initialize(connectionString);
                    // For example, if the version before was "1.2" and the version now is "1.3",
                    // the update is reported as applied. A second "1.2", or a failed read that
                    // returns null, is reported as a failure.
                    if( returnCode == 0 )
                    {
                        // Get the version.
                        string newVersion = ReadCurrentVersion();

                        // Show the new version.
                        this.lblNewVersion.Text = newVersion;

                        // Test if upgrade successful.
                        if( !string.IsNullOrEmpty(newVersion) && newVersion != _currentFirmwareVersion )
                        {
                            this.lblProgress.Text = DateTime.Now.ToLongTimeString() + ": Successfully applied the update.";
                        }
                        else
                        {
                            this.lblProgress.Text = DateTime.Now.ToLongTimeString() + ": Failed to apply the update.";
                        }
                    }
                    else
                    {
                        // A failed Initialize reports its code and leaves the timer off, so
                        // polling ends here.
                        HandleReturnCode(returnCode);
                    }
                }
                else
                {
                    // Otherwise re-run the timer.
                    this.timerCheckProgress.Enabled = true;
                }                
            }
            catch( Exception ex )
            {
                HandleException(ex);
            }

            // The cursor follows the polling state: it stays a wait cursor while the timer runs
            // and returns to the default once polling stops.
            if( this.timerCheckProgress.Enabled )
                Cursor.Current = Cursors.WaitCursor;
            else
                Cursor.Current = Cursors.Default;
        }

        #endregion

        #endregion


    }
}
