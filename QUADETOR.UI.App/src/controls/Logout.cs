/*
 * Lets the current user choose when they went off duty, then log out, optionally submit records,
 * and close the containing dialog. LoadControls fills the combo with five offset choices,
 * preselects the saved preference, and starts the time picker two minutes past the controller
 * clock. The Submit and Logout actions both validate the choice and pass the selected kind to the
 * controller's logout, along with the picker time for an exact time. Submit then keeps submitting
 * records until they go through or the user declines a retry. Both actions end in CloseApp, while
 * Cancel closes the dialog without logging out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.App.Share;

namespace QUADETOR.UI.App.controls
{
    public class Logout : BaseUserControl
    {
        private IContainer components;
        private Label label1;
        private ComboBox cboOffDuty;
        private DateTimePicker dteOffDuty;
        private Label lblMessage;
        private Label label2;



        public Logout()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Casts the base Controller, which InitController sets to a LoginController; every handler
        /// below relies on this cast succeeding.
        /// </summary>
        protected LoginController MyController
        {
            get
            {
                return (LoginController)this.Controller;
            }
        }

        protected override void InitController()
        {
            base.InitController();

            // Assigned after the base call, so this LoginController is the one in place once
            // InitController returns.
            this.Controller = new LoginController();
        }

        protected override void LoadControls()
        {
            base.LoadControls();

            // Items are KeyValuePair entries, so the list shows each pair's Key text while the
            // TimeOffsetKind sits in Value.
            cboOffDuty.DisplayMember = "Key";
            cboOffDuty.ValueMember = "Value";
            // Cleared first so that loading again does not add the choices twice.
            cboOffDuty.Items.Clear();
            // The order of these five items must match the indexes used in the switch below;
            // adding or moving one means updating both.
            cboOffDuty.Items.Add(new KeyValuePair<string, TimeOffsetKind>("Now", TimeOffsetKind.Now));
            cboOffDuty.Items.Add(new KeyValuePair<string, TimeOffsetKind>("15 Minutes", TimeOffsetKind.FifeteenMinutes));
            cboOffDuty.Items.Add(new KeyValuePair<string, TimeOffsetKind>("30 Minutes", TimeOffsetKind.ThiryMinutes));
            cboOffDuty.Items.Add(new KeyValuePair<string, TimeOffsetKind>("1 Hours", TimeOffsetKind.OneHour));
            cboOffDuty.Items.Add(new KeyValuePair<string, TimeOffsetKind>("Exact time", TimeOffsetKind.ExactTime));
            cboOffDuty.Focus();

            // Preselects the saved preference, and any unlisted value falls back to index 0, Now.
            // A changed SelectedIndex raises cboOffDuty_SelectedIndexChanged, which enables the
            // picker only for Exact time.
            switch (UI.Controller.Configuration.Globals.UserPreference.OffDutyOffset)
            {
                case TimeOffsetKind.Now:
                    cboOffDuty.SelectedIndex = 0;
                    break;
                case TimeOffsetKind.FifeteenMinutes:
                    cboOffDuty.SelectedIndex = 1;
                    break;
                case TimeOffsetKind.ThiryMinutes:
                    cboOffDuty.SelectedIndex = 2;
                    break;
                case TimeOffsetKind.OneHour:
                    cboOffDuty.SelectedIndex = 3;
                    break;
                case TimeOffsetKind.ExactTime:
                    cboOffDuty.SelectedIndex = 4;
                    break;
                default:
                    cboOffDuty.SelectedIndex = 0;
                    break;
            }

            // Starts the picker just ahead of the controller clock, for example 14:03 becomes
            // 14:05, so an untouched exact time passes Validate unless two minutes go by first.
            dteOffDuty.Value = MyController.CurrentClockHomeTerminalTime.AddMinutes(2);

            // Fonts are replaced only on the first load, all sized from lblMessage's font, so
            // later loads keep the fonts set the first time.
            if (!this.HasAlreadyBeenLoaded)
            {
                Font existingFont = lblMessage.Font;
                lblMessage.Font = new Font(existingFont.Name, existingFont.Size, FontStyle.Bold);
                label1.Font = new Font(existingFont.Name, existingFont.Size, FontStyle.Bold);
                label2.Font = new Font(existingFont.Name, existingFont.Size, FontStyle.Bold);

                cboOffDuty.Font = new Font(existingFont.Name, existingFont.Size, FontStyle.Regular);
            }

        }

        /// <summary>
        /// Builds a new list on every read: Submit is styled as an action, while Logout and Cancel
        /// are styled as controls.
        /// </summary>
        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> returnList = new List<ActionItem>();

                ActionItem submit = new ActionItem();
                submit.Text = "Submit";
                submit.Handler = new EventHandler(btnSubmit_Click);
                submit.ActionItemStyle = ActionItem.ActionItemStyleEnum.Actions;
                returnList.Add(submit);

                ActionItem logout = new ActionItem();
                logout.Text = "Logout";
                logout.Handler = new EventHandler(btnLogout_Click);
                logout.ActionItemStyle = ActionItem.ActionItemStyleEnum.Control;
                returnList.Add(logout);

                ActionItem cancel = new ActionItem();
                cancel.Text = "Cancel";
                cancel.Handler = new EventHandler(btnCancel_Click);
                cancel.ActionItemStyle = ActionItem.ActionItemStyleEnum.Control;
                returnList.Add(cancel);

                return returnList;
            }
        }

        /// <summary>
        /// Needs an item to be selected, because SelectedItem is unboxed directly. Only an enabled
        /// exact time is checked, and it must be strictly after the controller clock, so a time
        /// equal to now is rejected with an error.
        /// </summary>
        private bool Validate()
        {
            bool returnValue = true;

            KeyValuePair<string,TimeOffsetKind> selected = (KeyValuePair<string,TimeOffsetKind>)cboOffDuty.SelectedItem;

            TimeOffsetKind timeOffsetKind = selected.Value;
            if (timeOffsetKind == TimeOffsetKind.ExactTime && dteOffDuty.Enabled)
            {
                DateTime time = dteOffDuty.Value;
                DateTime now = MyController.CurrentClockHomeTerminalTime;

                if (time.CompareTo(now) <= 0)
                {
                    ShowError("Time must be in the future.");
                    returnValue = false;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Sends the chosen kind to the controller, with DateTime.MinValue as the time unless Exact
        /// time is chosen and the picker is enabled. Returns true only when the controller call
        /// ends without an exception; any exception goes to HandleException and yields false.
        /// </summary>
        private bool PerformLogout()
        {
            bool returnValue = false;

            try
            {
                using (CursorManager cm = CursorManager.ShowWaitCursor())
                {

                    KeyValuePair<string, TimeOffsetKind> selected = (KeyValuePair<string, TimeOffsetKind>)cboOffDuty.SelectedItem;

                    TimeOffsetKind timeOffsetKind = selected.Value;

                    DateTime newOffDuty = DateTime.MinValue;

                    if (timeOffsetKind == TimeOffsetKind.ExactTime && dteOffDuty.Enabled)
                    {
                        newOffDuty = dteOffDuty.Value;
                    }

                    MyController.PerformLogout(timeOffsetKind, newOffDuty);

                    returnValue = true;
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
            return returnValue;
        }

        /// <summary>
        /// Checks the network before submitting and returns the controller's result. No connection
        /// shows a message and returns false, which btnSubmit_Click treats as a failure and offers
        /// a retry.
        /// </summary>
        private bool PerformSubmitLogs(User submittingUser)
        {
            bool returnValue = false;

            try
            {
                using (CursorManager cm = CursorManager.ShowWaitCursor())
                {
                    if (MyController.VerifyNetworkConnection())
                    {
                        returnValue = MyController.SubmitAllRecords(submittingUser);
                    }
                    else
                    {
                        ShowModalMessage("Network connection is not available.");
                    }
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
            return returnValue;
        }

        /// <summary>
        /// Sets the dialog result to OK only when the controller says shutdown is allowed.
        /// Otherwise it reports the remaining drivers and sets the result to Cancel; in both cases
        /// the dialog then closes.
        /// </summary>
        private void CloseApp()
        {
            if (MyController.IsOKToShutdownApp())
            {
                ContainingForm.DialogResult = DialogResult.OK;
            }
            else
            {
                ShowMessage("Additional Team Drivers remain logged in.");
                // Mono activates a dialog's owner once the dialog closes, which would raise the main
                // window over the message; without an owner the message stays on top.
                ContainingForm.Owner = null;
                ContainingForm.DialogResult = DialogResult.Cancel;
            }
            using (CursorManager cm = CursorManager.ShowWaitCursor())
            {
                ContainingForm.Close();
            }
        }

        /// <summary>
        /// Keeps the picker enabled only while Exact time is selected, which also decides whether
        /// Validate and PerformLogout read the picker at all.
        /// </summary>
        private void cboOffDuty_SelectedIndexChanged(object sender, EventArgs e)
        {
            KeyValuePair<string, TimeOffsetKind> selected = (KeyValuePair<string, TimeOffsetKind>)cboOffDuty.SelectedItem;

            TimeOffsetKind timeOffsetKind = selected.Value;

            dteOffDuty.Enabled = (timeOffsetKind == TimeOffsetKind.ExactTime);
        }

        private void btnSubmit_Click(object sender, EventArgs e)
        {
            // A failed check returns before the try, so the dialog stays open for correction. Past
            // this point, the finally calls CloseApp whether logout and submit succeeded or threw.
            if (!Validate())
            {
                return;
            }

            try
            {
                try
                {
                    // Read before PerformLogout so that records are submitted for the user who was
                    // current when Submit was pressed.
                    User submittingUser = MyController.CurrentUser;

                    bool logoutOK = PerformLogout();

                    if (logoutOK)
                    {
                        bool submitFinished = false;
                        // Repeats the submission until it succeeds or the user answers no to the
                        // retry prompt; each failed attempt asks again.
                        while (!submitFinished)
                        {
                            bool submitOK = PerformSubmitLogs(submittingUser);

                            if (submitOK)
                            {
                                submitFinished = true;
                                
                            }
                            else
                            {
                                bool retry = ShowConfirmationMessage("Error occurred submitting records.\nTry submitting again?");
                                if (!retry)
                                {
                                    submitFinished = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Shown only as information: its answer is ignored and no submission is
                        // attempted after a failed logout.
                        ShowConfirmationMessage("Error occurred logging out. No records submitted.");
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
            finally
            {
                CloseApp();
            }
        }

        /// <summary>
        /// Same flow as Submit without sending records; a failed logout is reported, and the dialog
        /// still closes through CloseApp.
        /// </summary>
        private void btnLogout_Click(object sender, EventArgs e)
        {
            if (!Validate())
            {
                return;
            }

            try
            {
                try
                {
                    bool logoutOK = PerformLogout();

                    if (!logoutOK)
                    {
                        ShowModalMessage("Error occurred while logging out.");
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
            finally
            {
                CloseApp();
            }
        }

        /// <summary>
        /// Closes with Cancel without logging out and without the shutdown check in CloseApp.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager cm = CursorManager.ShowWaitCursor())
                {
                    ContainingForm.DialogResult = DialogResult.Cancel;
                    ContainingForm.Close();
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

        /// <summary>
        /// Disposes the designer container when present before the base class releases the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the child controls. The DropDownList style limits the combo to the listed items,
        /// and the SelectedIndexChanged handler is attached here.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.cboOffDuty = new ComboBox();
            this.dteOffDuty = new DateTimePicker();
            this.lblMessage = new Label();
            this.label2 = new Label();
            base.SuspendLayout();
            this.label1.Location = new Point(3, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(191, 20);
            this.label1.Text = "Actual Time Off-Duty:";
            this.cboOffDuty.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboOffDuty.Location = new Point(3, 32);
            this.cboOffDuty.Name = "cboOffDuty";
            this.cboOffDuty.Size = new Size(147, 22);
            this.cboOffDuty.TabIndex = 0;
            this.cboOffDuty.SelectedIndexChanged += new EventHandler(this.cboOffDuty_SelectedIndexChanged);
            this.dteOffDuty.CustomFormat = "hh:mm tt";
            this.dteOffDuty.Format = DateTimePickerFormat.Custom;
            this.dteOffDuty.Location = new Point(3, 63);
            this.dteOffDuty.Name = "dteOffDuty";
            this.dteOffDuty.Size = new Size(147, 29);
            this.dteOffDuty.TabIndex = 9;
            this.lblMessage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblMessage.Location = new Point(3, 148);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(191, 34);
            this.label2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.label2.Location = new Point(3, 99);
            this.label2.Name = "label2";
            this.label2.Size = new Size(193, 49);
            this.label2.Text = "Submitting logs certifies them as correct.";
            base.AutoScaleDimensions = new SizeF(131F, 131F);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.Controls.Add(this.label2);
            base.Controls.Add(this.lblMessage);
            base.Controls.Add(this.dteOffDuty);
            base.Controls.Add(this.cboOffDuty);
            base.Controls.Add(this.label1);
            base.Name = "Logout";
            base.Size = new Size(197, 227);
            base.ResumeLayout(false);
        }
    }
}
