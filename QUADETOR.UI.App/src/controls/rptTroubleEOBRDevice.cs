/*
 * Shows a read-only page of EOBR device settings, firmware versions, clocks and odometer values,
 * and goes to the ucRodsEntry control when Done is pressed or no device is found. InitController
 * installs an AdminController, which the MyController cast relies on. LoadControls then asks that
 * controller for each value and writes it into the value label under its caption. On the first
 * load only, it trims the panel for the button panel on platforms other than SmartPhone and sets
 * bold captions and regular values. Both the Done action and the no-device path run through
 * btnClose_Click.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using QUADETOR.UI.App.Share;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Configuration;

namespace QUADETOR.UI.App.controls
{
    public partial class RptTroubleEOBRDevice : BaseUserControl
    {
        public RptTroubleEOBRDevice()
        {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// Casts on every access, so it depends on InitController having set Controller to an
        /// AdminController; any other type makes this cast throw InvalidCastException.
        /// </summary>
        private AdminController MyController { get { return (AdminController)Controller; } }
        protected override List<ActionItem> ActionItems
        {
            get
            {
                // A new list is built on each read, holding a single Done item wired to
                // btnClose_Click.
                List<ActionItem> actionItems = new List<ActionItem>();
                ActionItem nextItem = new ActionItem();

                nextItem.Text = "Done";
                nextItem.Handler = new EventHandler(btnClose_Click);
                nextItem.ActionItemStyle = ActionItem.ActionItemStyleEnum.Control;
                actionItems.Add(nextItem);

                return actionItems;
            }
        }
        #endregion

        #region Private Methods
        #region Event Handlers
        private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                // The same name goes to FindControl and to ShowNextControlOnForm, so the two calls
                // must use matching text.
                string sControlName = "ucRodsEntry";
                BaseUserControl foundControl;

                // The wait cursor lasts until the using block disposes the manager, either after
                // the next control is shown or when an exception leaves the block.
                using (CursorManager cm = CursorManager.ShowWaitCursor())
                {
                    foundControl = FindControl(sControlName);

                    if (foundControl == null)
                    {
                        // A new RodsEntry is made only when FindControl returns null for that
                        // name.
                        foundControl = new RodsEntry();
                    }

                    ShowNextControlOnForm(foundControl, sControlName);
                }
            }
            catch (ApplicationException applicationException)
            {
                // The ApplicationException catch must come before the general one, since
                // ApplicationException derives from Exception and C# rejects a catch that a
                // previous catch already covers.
                HandleException(applicationException);
            }
            catch (Exception generalException)
            {
                HandleException(generalException);
            }
        }
        #endregion
        #endregion

        #region Protected Methods
        protected override void InitController()
        {
            base.InitController();
            // base.InitController runs first, and then Controller is replaced with the
            // AdminController that MyController casts to.
            Controller = new AdminController();
        }

        protected override void LoadControls()
        {
            base.LoadControls();

            // The panel is hidden first so that it stays hidden when no device is reported.
            pnlControls.Visible = false;
            if (MyController.IsEOBRDeviceAvailable)
            {
                pnlControls.Visible = true;

                try
                {
                    // These are overwritten by the out parameters of GetEobrVersionInfo.
                    string strEOBRMainVersion = string.Empty;
                    string strEOBRBootloaderVersion = string.Empty;
                    string strUSBVersion = string.Empty;
                    string strRecordVersion = string.Empty;
                    string strDllVersion = string.Empty;

                    // The calls run in order, one label each. If any call throws, the rest of the
                    // try block is skipped: labels already filled keep their new text and the
                    // others keep their old text, which is blank on the first load because the
                    // designer gives value labels no text.
                    lblUniqueId.Text = MyController.GetEobrIdentifier();
                    lblSerialNumber.Text = MyController.GetEobrSerialNumber();
                    lblCompanyPassKey.Text = MyController.GetEobrCompanyPassKey();
                    lblDataCollectionRate.Text = MyController.GetEobrDataInterval().ToString();
                    lblCommTimeout.Text = MyController.GetEngineTimeoutDuration().ToString();
                    lblBusType.Text = MyController.GetBusType().ToString();

                    // The out values come back in the order main, bootloader, USB, record, DLL,
                    // and the assignments below pair them with labels by name, not by that order.
                    MyController.GetEobrVersionInfo(out strEOBRMainVersion, out strEOBRBootloaderVersion, out strUSBVersion, out strRecordVersion, out strDllVersion);
                    lblEOBRMainVersion.Text = strEOBRMainVersion;
                    lblEOBRRecordVersion.Text = strRecordVersion;
                    lblEOBRUSBVersion.Text = strUSBVersion;
                    lblEOBRDLLVersion.Text = strDllVersion;
                    lblEOBRBootloader.Text = strEOBRBootloaderVersion;

                    lblEOBRClock.Text = MyController.GetEobrDeviceTime() + " UTC";
                    // The host clock is read right after the EOBR clock so the two UTC readings
                    // are close in time; DateTime.UtcNow is turned into text with the current
                    // culture's default pattern.
                    lblDeviceClock.Text = DateTime.UtcNow + " UTC";
                    lblReferenceTimestamp.Text = MyController.GetEobrReferenceTimestamp() + " UTC";

                    lblOdometerMultiplier.Text = MyController.GetEobrOdometerMultiplier().ToString();
                    lblOdometerOffset.Text = MyController.GetEobrOdometerOffset().ToString();
                }
                catch (ApplicationException applicationException)
                {
                    HandleException(applicationException);
                }
                catch (Exception generalException)
                {
                    HandleException(generalException);
                }

                // This runs only on the first load, because a repeat would cut another ButtonPanel
                // height each time. For example, the 635 designer height with a 50-pixel button
                // panel becomes 585.
                if (!HasAlreadyBeenLoaded && Globals.HardwarePlatform != QUADETOR.UI.Controller.Share.HardwarePlatformId.SmartPhone)
                {
                    Size size = new Size(pnlControls.Width, pnlControls.Height - ButtonPanel.Height);
                    pnlControls.Size = size;
                }
                RegisterForAutoScroll(pnlControls);
            }
            else
            {
                // After the message, btnClose_Click is called directly with null arguments, which
                // it never reads, so the user moves on to ucRodsEntry.
                ShowMessage("No EOBR Device is available.");
                btnClose_Click(null, null);
            }
            // This block sits outside the device check, so the fonts are set on the first load
            // whether or not a device is present.
            if (!HasAlreadyBeenLoaded)
            {
                // The base font is read from lblUniqueId before it replaces that label's
                // font. Captions get the bold style and values get the regular style at the same
                // name and size.
                System.Drawing.Font baseFont = lblUniqueId.Font;
                lblTitle.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Bold);
                label10.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Bold);
                label11.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Bold);
                label12.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Bold);
                label13.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Bold);
                label14.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Bold);
                label15.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Bold);
                label17.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Bold);
                label18.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Bold);
                label2.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Bold);
                label3.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Bold);
                label4.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Bold);
                label5.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Bold);
                label6.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Bold);
                label7.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Bold);
                label8.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Bold);
                label9.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Bold);
                lblUniqueId.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Regular);
                lblSerialNumber.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Regular);
                lblCompanyPassKey.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Regular);
                lblDataCollectionRate.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Regular);
                lblCommTimeout.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Regular);
                lblBusType.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Regular);
                lblEOBRMainVersion.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Regular);
                lblEOBRBootloader.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Regular);
                lblEOBRRecordVersion.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Regular);
                lblEOBRUSBVersion.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Regular);
                lblEOBRDLLVersion.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Regular);
                lblEOBRClock.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Regular);
                lblDeviceClock.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Regular);
                lblReferenceTimestamp.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Regular);
                lblOdometerMultiplier.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Regular);
                lblOdometerOffset.Font = new System.Drawing.Font(baseFont.Name, baseFont.Size, System.Drawing.FontStyle.Regular);
            }
        }
        #endregion
    }
}
