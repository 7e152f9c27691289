/*
 * Shows the latest status record read from an EOBR device through AdminController, filling the
 * value labels laid out in the designer part of this class, and offers actions to turn device
 * logging on or off or to leave for the "ucRodsEntry" control. InitController assigns the
 * controller that MyController casts, so LoadControls and every handler depend on it having run
 * first. LoadControls reads the device once per load. If no device is available, it shows a
 * message and navigates away through the same handler as the Done action. Sizing and font setup
 * run only on the first load, guarded by HasAlreadyBeenLoaded.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QUADETOR.UI.Controller;
using QUADETOR.UI.App.Share;
using QUADETOR.UI.Controller.Configuration;

namespace QUADETOR.UI.App.controls
{
    public partial class RptTroubleEOBRRecord : BaseUserControl
    {
        public RptTroubleEOBRRecord()
        {
            // Builds the designer labels. Only the caption labels get text here, so the value
            // labels stay empty until LoadControls fills them.
            InitializeComponent();
        }

        #region Properties

        private AdminController MyController
        {
            // A direct cast, so a Controller of any other type throws InvalidCastException here
            // rather than yielding null.
            get { return (AdminController)Controller; }
        }

        #endregion

        #region Base Class Overrides

        protected override void InitController()
        {
            // The base setup runs first, then Controller is replaced with an AdminController,
            // which the MyController cast relies on.
            base.InitController();

            Controller = new AdminController();
        }

        /// <summary>
        /// Set data on the controls on the screen
        /// </summary>
        protected override void LoadControls()
        {
            base.LoadControls();

            // Hidden before the device check so that, with no device, the empty value panel is
            // never shown.
            pnlControls.Visible = false;

            // Determine if an EOBR device is available or not
            if (MyController.IsEOBRDeviceAvailable)
            {
                pnlControls.Visible = true;

                // Any failure while reading or formatting goes to HandleException. Labels set
                // before the failing line keep their new text and later ones keep their previous
                // text, while the panel stays visible.
                try
                {
                    // Get the current/latest data from the EOBR device
                    QUADETOR.EOBR.StatusRecord currentStatus = MyController.GetCurrentEOBRData(false, false);

                    lblTimestamp.Text = currentStatus.TimeStampUtc.ToString();
                    // Formats the status as lowercase hexadecimal with a "0x" prefix; for example,
                    // a status of 255 shows as "0xff".
                    lblOverallStatus.Text = "0x" + currentStatus.OverallStatus.ToString("x");
                    lblRecordId.Text = currentStatus.RecordID.ToString();
                    lblIsEngineOn.Text = currentStatus.IsEngineRunning.ToString();
                    lblSpeedometer.Text = currentStatus.SpeedometerReading.ToString();
                    lblOdometer.Text = currentStatus.OdometerReading.ToString();
                    lblTachometer.Text = currentStatus.Tachometer.ToString();
                    lblGPSTimestamp.Text = currentStatus.GpsTimeStampUtc.ToString();
                    // Adding a char to a string concatenates it, so this shows the latitude text,
                    // a space, then the hemisphere indicator's text; the longitude line below
                    // works the same way.
                    lblGPSLatitude.Text = currentStatus.GpsLatitude.ToString() + ' ' + currentStatus.NorthSouthInd.ToString();
                    lblGPSLongitude.Text = currentStatus.GpsLongitude.ToString() + ' ' + currentStatus.EastWestInd.ToString();
                    lblGPSPosFix.Text = currentStatus.PosFixIndicator.ToString();
                    // Unlike the other fields, the dashboard odometer is not read from the record
                    // but derived by the controller from the raw odometer reading.
                    lblDashOdometer.Text = MyController.GetEobrDashboardOdometerValue(currentStatus.OdometerReading).ToString();
                }
                catch (ApplicationException eApp)
                {
                    HandleException(eApp);
                }
                catch (Exception ex)
                {
					HandleException(ex);
                }

                // The height is reduced only on the first load, because shrinking on every load
                // would cut the panel again each time; for example, a 497-high panel and a 40-high
                // button panel leave 457.
                if (!HasAlreadyBeenLoaded && Globals.HardwarePlatform != QUADETOR.UI.Controller.Share.HardwarePlatformId.Win32) // ignore for windows desktop
                {
                    // Set the size of the panel containing the textboxes so that only the info panel scrolls
                    System.Drawing.Size pnlDataSize = new System.Drawing.Size(pnlControls.Width, pnlControls.Height - ButtonPanel.Height);
                    pnlControls.Size = pnlDataSize;
                }

                // Runs on every load where a device is present, after any resize, so the panel is
                // registered at its final size.
                RegisterForAutoScroll(pnlControls);
            }
            else
            {
                ShowMessage("No EOBR Device is available.");
                // Passes null for sender and args, which btnClose_Click does not read, so it
                // navigates exactly as the Done action does.
                btnClose_Click(null, null);
            }

            // This runs whether or not a device was found, even after navigating away above.
            if (!HasAlreadyBeenLoaded)
            {
                // Set Font style for lables
                System.Drawing.Font font = lblTimestamp.Font;
                // Every caption and value label takes its name and size from lblTimestamp's font;
                // only the style differs, bold for captions and regular for values.
                lblTitle.Font = new System.Drawing.Font(font.Name, font.Size, System.Drawing.FontStyle.Bold);
                label10.Font = new System.Drawing.Font(font.Name, font.Size, System.Drawing.FontStyle.Bold);
                label11.Font = new System.Drawing.Font(font.Name, font.Size, System.Drawing.FontStyle.Bold);
                label14.Font = new System.Drawing.Font(font.Name, font.Size, System.Drawing.FontStyle.Bold);
                label15.Font = new System.Drawing.Font(font.Name, font.Size, System.Drawing.FontStyle.Bold);
                label2.Font = new System.Drawing.Font(font.Name, font.Size, System.Drawing.FontStyle.Bold);
                label3.Font = new System.Drawing.Font(font.Name, font.Size, System.Drawing.FontStyle.Bold);
                label4.Font = new System.Drawing.Font(font.Name, font.Size, System.Drawing.FontStyle.Bold);
                label6.Font = new System.Drawing.Font(font.Name, font.Size, System.Drawing.FontStyle.Bold);
                label7.Font = new System.Drawing.Font(font.Name, font.Size, System.Drawing.FontStyle.Bold);
                label8.Font = new System.Drawing.Font(font.Name, font.Size, System.Drawing.FontStyle.Bold);
                label9.Font = new System.Drawing.Font(font.Name, font.Size, System.Drawing.FontStyle.Bold);
                label12.Font = new System.Drawing.Font(font.Name, font.Size, System.Drawing.FontStyle.Bold);

                // Set Font Style for display content of lables
                lblTimestamp.Font = new System.Drawing.Font(font.Name, font.Size, System.Drawing.FontStyle.Regular);
                lblOverallStatus.Font = new System.Drawing.Font(font.Name, font.Size, System.Drawing.FontStyle.Regular);
                lblRecordId.Font = new System.Drawing.Font(font.Name, font.Size, System.Drawing.FontStyle.Regular);
                lblIsEngineOn.Font = new System.Drawing.Font(font.Name, font.Size, System.Drawing.FontStyle.Regular);
                lblSpeedometer.Font = new System.Drawing.Font(font.Name, font.Size, System.Drawing.FontStyle.Regular);
                lblOdometer.Font = new System.Drawing.Font(font.Name, font.Size, System.Drawing.FontStyle.Regular);
                lblDashOdometer.Font = new System.Drawing.Font(font.Name, font.Size, System.Drawing.FontStyle.Regular);
                lblGPSTimestamp.Font = new System.Drawing.Font(font.Name, font.Size, System.Drawing.FontStyle.Regular);
                lblTachometer.Font = new System.Drawing.Font(font.Name, font.Size, System.Drawing.FontStyle.Regular);
                lblGPSLongitude.Font = new System.Drawing.Font(font.Name, font.Size, System.Drawing.FontStyle.Regular);
                lblGPSLatitude.Font = new System.Drawing.Font(font.Name, font.Size, System.Drawing.FontStyle.Regular);
                lblGPSPosFix.Font = new System.Drawing.Font(font.Name, font.Size, System.Drawing.FontStyle.Regular);
            }
        }

        /// <summary>
        /// A new list is built on each read, holding two Actions-style logging items and one
        /// Control-style Done item.
        /// </summary>
        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> actionItemList = new List<ActionItem>();

                ActionItem aiEnableLogging = new ActionItem();
                aiEnableLogging.Text = "Enable Logging";
                aiEnableLogging.Handler = new EventHandler(btnEnableLogging_Click);
                aiEnableLogging.ActionItemStyle = ActionItem.ActionItemStyleEnum.Actions;
                actionItemList.Add(aiEnableLogging);

                ActionItem aiDisableLogging = new ActionItem();
                aiDisableLogging.Text = "Disable Logging";
                aiDisableLogging.Handler = new EventHandler(btnDisableLogging_Click);
                aiDisableLogging.ActionItemStyle = ActionItem.ActionItemStyleEnum.Actions;
                actionItemList.Add(aiDisableLogging);

                ActionItem aiFinished = new ActionItem();
                aiFinished.Text = "Done";
                aiFinished.Handler = new EventHandler(btnClose_Click);
                aiFinished.ActionItemStyle = ActionItem.ActionItemStyleEnum.Control;
                actionItemList.Add(aiFinished);

                return actionItemList;
            }
        }
        #endregion

        #region Event Handlers

        private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                // The using block restores the cursor when it is disposed, including when
                // navigation throws.
                using (CursorManager cursor = CursorManager.ShowWaitCursor())
                {
                    string myControlName = "ucRodsEntry";
                    // Reuses an existing control registered under this name; otherwise a new
                    // RodsEntry is created and shown under the same name, so later lookups find
                    // it.
                    BaseUserControl destControl = FindControl(myControlName);

                    if (destControl == null)
                    {
                        destControl = new RodsEntry();
                    }
				
                    ShowNextControlOnForm(destControl, myControlName);
                }
            }
            catch (ApplicationException appEx)
            {
                HandleException(appEx);
            }
            catch (Exception ex)
            {
				HandleException(ex);
            }
        }

        private void btnEnableLogging_Click(object sender, EventArgs e)
        {
            try
            {
                // The log file sits in the application's own folder, and each enable call passes
                // that same fixed path.
                string logFullPath = System.IO.Path.Combine(Globals.ApplicationLocation, "eobrLog.txt");

                MyController.EnableLogging(logFullPath);

                // Reached only if EnableLogging returns without throwing; a failure shows through
                // HandleException instead.
                ShowMessage("Successfully completed.");
            }
            catch (ApplicationException eApp)
            {
                HandleException(eApp);
            }
            catch (Exception ex)
            {
				HandleException(ex);
            }
        }

        private void btnDisableLogging_Click(object sender, EventArgs e)
        {
            try
            {
                MyController.DisableLogging();
                // As with enabling, the success message appears only when DisableLogging does not
                // throw.
                ShowMessage("Successfully completed.");
            }
            catch (ApplicationException eApp)
            {
                HandleException(eApp);
            }
            catch (Exception ex)
            {
				HandleException(ex);
            }
        }
        #endregion
    }
}
