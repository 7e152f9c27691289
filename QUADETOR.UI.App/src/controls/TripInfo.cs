/*
 * Shows and saves trip details for the current employee log through EmployeeLogController.
 * LoadControls reads every value with one GetTripInfo call and then picks the visible fields by
 * ruleset: the two Canadian cycles show a deferral list, and other rulesets show checkboxes that
 * depend on whether the containing form is MainApp and on the user's permissions. OK saves the
 * values, checks any weekly reset claim, and on success calls Return. Return goes to RodsEntry
 * inside MainApp, otherwise to odometer calibration when required, and otherwise closes the form
 * with OK. Cancel skips saving and calls Return directly.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QUADETOR.UI.App.Share;
using QUADETOR.UI.Controller;

namespace QUADETOR.UI.App.controls
{
    /// <summary> user control for entering trip information (optional) </summary>
    public partial class TripInfo : BaseUserControl
    {
        public TripInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Casts the base Controller to EmployeeLogController; this is valid only after
        /// InitController has run.
        /// </summary>
        protected EmployeeLogController MyController
        {
            get
            {
                return (EmployeeLogController)this.Controller;
            }
        }

        #region protected methods

        protected override void InitController()
        {
            base.InitController();
            // The base runs first, then Controller is replaced with the controller that
            // MyController casts to.
            this.Controller = new EmployeeLogController();
        }

        protected override void LoadControls()
        {
            base.LoadControls();

            try
            {
                string trailer;
                string shipmentInfo;
                bool returnedToWorkLocation;
                QUADETOR.Shared.ProxyData.CanadaDeferralTypeEnum deferralTypeEnum;
                DateTime lastWeeklyResetUsed;
                bool isWeeklyResetUsed;
                bool isHaulingExplosives;

                // All seven values come back from a single call; any exception here skips the
                // whole setup and goes to HandleException.
                MyController.GetTripInfo(out trailer, out shipmentInfo, out returnedToWorkLocation, out deferralTypeEnum, out lastWeeklyResetUsed, out isWeeklyResetUsed, out isHaulingExplosives);

                txtTrailer.Text = trailer;
                txtShipmentInfo.Text = shipmentInfo;
                chkReturnToWorkLocation.Checked = returnedToWorkLocation;
                chkIsHaulingExplosives.Checked = isHaulingExplosives;

                // Canadian_Cycle1 and Canadian_Cycle2 show only the deferral panel and hide all
                // three US checkboxes.
                if (MyController.CurrentUser.RulesetTypeEnum == QUADETOR.Shared.ProxyData.RuleSetTypeEnum.Canadian_Cycle1      ||
                    MyController.CurrentUser.RulesetTypeEnum == QUADETOR.Shared.ProxyData.RuleSetTypeEnum.Canadian_Cycle2)
                {
                    //
                    // In Canada, the driver always returns to the work locator when 
                    // they go off duty.  This is already recorded in the EOBR.
                    //
                    chkReturnToWorkLocation.Visible = false;
                    chkIsHaulingExplosives.Visible = false;
                    chkIsWeeklyResetUsed.Visible = false;
                    pnlDeferral.Visible = true;

                    // Clearing first stops items from piling up when the control is loaded again;
                    // DisplayMember "Key" shows the label while each item carries its enum value.
                    cboDeferral.Items.Clear();
                    cboDeferral.DisplayMember = "Key";
                    cboDeferral.Items.Add(new KeyValuePair<string, QUADETOR.Shared.ProxyData.CanadaDeferralTypeEnum>("None", QUADETOR.Shared.ProxyData.CanadaDeferralTypeEnum.None));
                    cboDeferral.Items.Add(new KeyValuePair<string, QUADETOR.Shared.ProxyData.CanadaDeferralTypeEnum>("Day One", QUADETOR.Shared.ProxyData.CanadaDeferralTypeEnum.DayOne));
                    cboDeferral.Items.Add(new KeyValuePair<string, QUADETOR.Shared.ProxyData.CanadaDeferralTypeEnum>("Day Two", QUADETOR.Shared.ProxyData.CanadaDeferralTypeEnum.DayTwo));
                    // The enum's numeric value is used as the list index, so the items must stay
                    // in enum order; DayOne picks index 1 only because it was added second.
                    cboDeferral.SelectedIndex = (int)deferralTypeEnum;

                }
                else
                {
                    //
                    // In US (aka Rule-US-Interstate), the driver must select whether they returned to their 
                    // work location or not, since it is not always recorded in the EOBR.
                    //
                    chkReturnToWorkLocation.Visible = (ContainingForm is MainApp);
                    // Outside MainApp both the return-to-work and the weekly reset checkboxes are
                    // hidden; the deferral panel is hidden for every non-Canadian ruleset.
                    pnlDeferral.Visible = false;
                    chkIsWeeklyResetUsed.Visible = (ContainingForm is MainApp);

                    if (ContainingForm is MainApp)
                    {
                        // Inside MainApp this replaces the visibility set just above: the checkbox
                        // shows only when a previous weekly reset date exists, meaning it is not
                        // MinValue.
                        chkIsWeeklyResetUsed.Visible = (lastWeeklyResetUsed != DateTime.MinValue);
                        chkIsWeeklyResetUsed.Checked = isWeeklyResetUsed;
                    }

                    // The explosives checkbox appears only when the current user is allowed to
                    // haul explosives.
                    chkIsHaulingExplosives.Visible = MyController.CurrentUser.IsHaulingExplosivesAllowed;

                    if (chkIsHaulingExplosives.Visible)
                    {
                        // Moves the explosives checkbox up into the first hidden slot: the
                        // designer Y positions are 136, 161 and 188, so outside MainApp it moves
                        // to 136, and inside MainApp with no earlier reset it moves to 161.
                        if (!chkReturnToWorkLocation.Visible)
                        {
                            chkIsHaulingExplosives.Location = chkReturnToWorkLocation.Location;
                        }
                        else if (!chkIsWeeklyResetUsed.Visible)
                        {
                            chkIsHaulingExplosives.Location = chkIsWeeklyResetUsed.Location;
                        }
                    }
                }

                // set initial focus to first field
                txtTrailer.Focus();
            }
            catch (ApplicationException ex)
            {
                HandleException(ex);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            //
            // Modify settings that should only be done once
            //
            if (!HasAlreadyBeenLoaded)
            {
                // Runs only on the first load: the title and field labels are bold, the checkboxes
                // and the list are regular, and all use the title's font name and size.
                System.Drawing.Font myFont = lblTitle.Font;
                lblTitle.Font = new System.Drawing.Font(myFont.Name, myFont.Size, System.Drawing.FontStyle.Bold);
                label1.Font = new System.Drawing.Font(myFont.Name, myFont.Size, System.Drawing.FontStyle.Bold);
                label2.Font = new System.Drawing.Font(myFont.Name, myFont.Size, System.Drawing.FontStyle.Bold);
                label3.Font = new System.Drawing.Font(myFont.Name, myFont.Size, System.Drawing.FontStyle.Bold);

                chkReturnToWorkLocation.Font = new System.Drawing.Font(myFont.Name, myFont.Size, System.Drawing.FontStyle.Regular);
                chkIsWeeklyResetUsed.Font = new System.Drawing.Font(myFont.Name, myFont.Size, System.Drawing.FontStyle.Regular);
                cboDeferral.Font = new System.Drawing.Font(myFont.Name, myFont.Size, System.Drawing.FontStyle.Regular);
            }
        }

        /// <summary>
        /// Builds a new list on each read, with OK first and Cancel second, wired to the handlers
        /// below.
        /// </summary>
        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> menuItems = new List<ActionItem>();

                ActionItem item = new ActionItem();
                item.Text = "OK";
                item.Handler = new EventHandler(btnOK_Click);
                menuItems.Add(item);

                item = new ActionItem();
                item.Text = "Cancel";
                item.Handler = new EventHandler(btnCancel_Click);
                menuItems.Add(item);

                return menuItems;
            }
        }

        #endregion protected methods


        #region private methods

        private void Return()
        {
            if (ContainingForm is MainApp)
            {
                const string rodsFormName = "ucRodsEntry";
                // An existing control registered under this name is reused; a new one is created
                // only when none is found.
                BaseUserControl ucRodsForm = FindControl(rodsFormName);

                if (ucRodsForm == null)
                {
                    ucRodsForm = new RodsEntry();
                }

                ShowNextControlOnForm(ucRodsForm, rodsFormName);
            }
            else if (MyController.IsOdometerCalibrationRequired())
            {
                const string nextFormName = "ucOdometerCalibration";
                BaseUserControl ucNextForm = FindControl(nextFormName);

                if (ucNextForm == null)
                {
                    ucNextForm = new OdometerCalibration();
                }

                ShowNextControlOnForm(ucNextForm, nextFormName);
            }
            else
            {
                // Outside MainApp with no calibration needed, the form is closed with OK.
                ContainingForm.DialogResult = DialogResult.OK;
                ContainingForm.Close();
            }
        }

        #endregion private methods

        #region event handlers

        /// <summary> raised when the OK button is clicked on the form. </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    string trailer = txtTrailer.Text;
                    string shipmentInfo = txtShipmentInfo.Text;
                    QUADETOR.Shared.ProxyData.CanadaDeferralTypeEnum deferralTypeEnum = QUADETOR.Shared.ProxyData.CanadaDeferralTypeEnum.None;
                    bool isHaulingExplosives = chkIsHaulingExplosives.Checked;

                    // SelectedItem is null when the list was never filled, as for non-Canadian
                    // rulesets, so the deferral then stays None.
                    if (cboDeferral.SelectedItem != null)
                    {
                        KeyValuePair<string, QUADETOR.Shared.ProxyData.CanadaDeferralTypeEnum> pair = (KeyValuePair<string, QUADETOR.Shared.ProxyData.CanadaDeferralTypeEnum>)cboDeferral.SelectedItem;
                        deferralTypeEnum = pair.Value;
                    }

                    // Trip details are saved before the weekly reset check, so they stay saved
                    // even when the reset is rejected below.
                    MyController.SaveTripInfo(trailer, shipmentInfo, chkReturnToWorkLocation.Checked, deferralTypeEnum, isHaulingExplosives);

                    bool valid = false;

                    // A hidden checkbox means no weekly reset decision is needed, so the entry
                    // counts as valid.
                    if (chkIsWeeklyResetUsed.Visible)
                    {
                        bool wasWeeklyResetUsed = chkIsWeeklyResetUsed.Checked;

                        if (wasWeeklyResetUsed)
                        {
                            // A checked reset is saved only when the controller accepts it for the
                            // current log; otherwise nothing more is saved and an error is shown.
                            if (MyController.IsValidToUseWeeklyResetOnCurrentLog())
                            {
                                MyController.SaveWeeklyResetUsed(true);
                                valid = true;
                            }
                            else
                            {
                                valid = false;
                            }
                        }
                        else
                        {
                            // An unchecked box explicitly saves false, replacing any earlier
                            // value.
                            MyController.SaveWeeklyResetUsed(false);
                            valid = true;
                        }
                    }
                    else
                    {
                        valid = true;
                    }

                    if (valid)
                    {
                        Return();
                    }
                    else
                    {
                        // On rejection the user stays on this control and can clear the checkbox
                        // and press OK again.
                        ShowError("The weekly reset cannot be used on this log.\nA reset was detected less than 168 hours ago.");
                    }
                }
            }
            catch (ApplicationException ex)
            {
                HandleException(ex);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary> raised when the Cancel button is clicked on the form. </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    // Cancel saves nothing and follows the same navigation as a successful OK.
                    Return();
                }
            }
            catch (ApplicationException ex)
            {
                HandleException(ex);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        #endregion event handlers
    }
}
