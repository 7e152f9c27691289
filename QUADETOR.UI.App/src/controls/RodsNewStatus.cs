/*
 * Shows a screen where the user picks a new duty status for the current log event and records it
 * at the current home-terminal clock time. On load it asks the LogEntryController for the current
 * event and fills the drop-down with the statuses the user can switch to. It also shows the clock
 * time and decides whether the "maintain driving" option is offered. On OK it either extends the
 * driving segment or performs a manual status change with the chosen status. OK and Cancel both
 * navigate back to the "ucRodsEntry" control. InitController must have run before LoadControls or
 * any button handler, because those reach the controller through MyController.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.App.Share;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Configuration;

namespace QUADETOR.UI.App.controls
{
    public class RodsNewStatus : BaseUserControl
    {
        public RodsNewStatus()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Casts the base Controller on every access, so it only works after InitController has
        /// stored a LogEntryController there.
        /// </summary>
        LogEntryController MyController
        {
            get { return (LogEntryController)Controller; }
        }
        protected override void InitController()
        {
            base.InitController();
            // Assigned after base.InitController so this controller replaces whatever the base
            // set.
            Controller = new LogEntryController();
        }

        protected override void LoadControls()
        {
            base.LoadControls();

            // Failures are passed to HandleException instead of escaping, so the font setup below
            // still runs even when reading the current event fails.
            try
            {
                DateTime logDate;
                DateTime eventStartTime;
                DutyStatusEnum status;
                Location location;
                RuleSetTypeEnum ruleSetType;

                MyController.GetCurrentEventValues(out logDate, out eventStartTime, out status, out location, out ruleSetType);
                DateTime cHomeTime = MyController.CurrentClockHomeTerminalTime;

                // This value comes from the clock at load time. btnOK_Click reads the clock again,
                // so the time it records can be later than the one shown here.
                lblTimestamp.Text = cHomeTime.ToShortTimeString();
                LoadDutyStatusItems(status);

                // Reset on every load so a tick from an earlier visit does not carry over. The
                // option is shown only when extending is enabled and the current user is the
                // driver.
                chkMaintainDriving.Checked = false;
                chkMaintainDriving.Visible = MyController.IsExtendDrivingSegmentEnabled && MyController.IsCurrentUserTheDriver();

                cboStatus.Focus();
            }
            catch (ApplicationException asx) { HandleException(asx); }
            catch (Exception ex) { HandleException(ex); }

            // The fonts are rebuilt only on the first load, so they are not recreated each time
            // the screen is shown again.
            if (!this.HasAlreadyBeenLoaded)
            {
                Font f = lblTitle.Font;
                lblTitle.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Bold);
                label7.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Bold);
                label8.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Bold);

                cboStatus.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Regular);
                lblTimestamp.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Regular);
                chkMaintainDriving.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Regular);
            }
        }

        /// <summary>
        /// A new list is built on each access, with OK first and Cancel second, each tied to its
        /// click handler.
        /// </summary>
        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> actions = new List<ActionItem>();

                ActionItem ok = new ActionItem();
                ok.Text = "OK";
                ok.Handler = this.btnOK_Click;
                actions.Add(ok);

                ActionItem cancel = new ActionItem();
                cancel.Text = "Cancel";
                cancel.Handler = this.btnCancel_Click;
                actions.Add(cancel);

                return actions;
            }
        }

        /// <summary>
        /// Each case lists the statuses other than the current one, paired with display text that
        /// cboStatus shows through its "Key" display member. For example, OffDuty yields "Sleeper"
        /// and "On Duty". Driving and any unlisted status get all three choices. Driving itself is
        /// never offered.
        /// </summary>
        void LoadDutyStatusItems(DutyStatusEnum dutyStatus)
        {
            switch (dutyStatus)
            {
                case DutyStatusEnum.OffDuty:
                    cboStatus.Items.Clear();
                    cboStatus.Items.Add(new KeyValuePair<string, DutyStatusEnum>("Sleeper", DutyStatusEnum.Sleeper));
                    cboStatus.Items.Add(new KeyValuePair<string, DutyStatusEnum>("On Duty", DutyStatusEnum.OnDuty));
                    break;
                case DutyStatusEnum.Sleeper:
                    cboStatus.Items.Clear();
                    cboStatus.Items.Add(new KeyValuePair<string, DutyStatusEnum>("Off Duty", DutyStatusEnum.OffDuty));
                    cboStatus.Items.Add(new KeyValuePair<string, DutyStatusEnum>("On Duty", DutyStatusEnum.OnDuty));
                    break;
                case DutyStatusEnum.Driving:
                    cboStatus.Items.Clear();
                    cboStatus.Items.Add(new KeyValuePair<string, DutyStatusEnum>("Off Duty", DutyStatusEnum.OffDuty));
                    cboStatus.Items.Add(new KeyValuePair<string, DutyStatusEnum>("Sleeper", DutyStatusEnum.Sleeper));
                    cboStatus.Items.Add(new KeyValuePair<string, DutyStatusEnum>("On Duty", DutyStatusEnum.OnDuty));
                    break;
                case DutyStatusEnum.OnDuty:
                    cboStatus.Items.Clear();
                    cboStatus.Items.Add(new KeyValuePair<string, DutyStatusEnum>("Off Duty", DutyStatusEnum.OffDuty));
                    cboStatus.Items.Add(new KeyValuePair<string, DutyStatusEnum>("Sleeper", DutyStatusEnum.Sleeper));
                    break;
                default:
                    cboStatus.Items.Clear();
                    cboStatus.Items.Add(new KeyValuePair<string, DutyStatusEnum>("Off Duty", DutyStatusEnum.OffDuty));
                    cboStatus.Items.Add(new KeyValuePair<string, DutyStatusEnum>("Sleeper", DutyStatusEnum.Sleeper));
                    cboStatus.Items.Add(new KeyValuePair<string, DutyStatusEnum>("On Duty", DutyStatusEnum.OnDuty));
                    break;
            }
            // Every case adds at least two items, so index 0 is always valid and the first choice
            // is preselected, e.g. "Sleeper" when the current status is OffDuty.
            cboStatus.SelectedIndex = 0;
        }

        /// <summary>
        /// Reuses an existing "ucRodsEntry" control when FindControl finds one, and only creates a
        /// new RodsEntry otherwise.
        /// </summary>
        void Return()
        {
            string controlName = "ucRodsEntry";
            BaseUserControl control = FindControl(controlName);
            if (control == null)
                control = new RodsEntry();
            ShowNextControlOnForm(control, controlName);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The extend path is taken only when the box is both visible and ticked, so a hidden
            // box is ignored even if it was somehow checked.
            if (chkMaintainDriving.Visible && chkMaintainDriving.Checked)
            {
                try
                {
                    using (CursorManager.ShowWaitCursor())
                    {
                        MyController.ManuallyExtendDrivingSegment();
                        // Navigation happens only after the extension succeeds. If the call
                        // throws, the user stays on this screen.
                        Return();
                    }
                }
                catch (ApplicationException asx) { HandleException(asx); }
                catch (Exception ex) { HandleException(ex); }
            }
            else
            {
                DateTime homeTime = MyController.CurrentClockHomeTerminalTime;
                // The index is -1 only when nothing is selected, such as when loading failed
                // before the list was filled.
                if (cboStatus.SelectedIndex >= 0)
                {
                    DateTime logDate;
                    DateTime eventStartTime;
                    DutyStatusEnum dutyStatus;
                    QUADETOR.Shared.ProxyData.Location location;             
                    RuleSetTypeEnum ruleSetType;
                    // The current event is read again here rather than reused from load, so a
                    // change made since the screen opened is taken into account.
                    MyController.GetCurrentEventValues(out logDate, out eventStartTime, out dutyStatus, out location, out ruleSetType);

                    // The block needs both conditions. A driving status while the vehicle is
                    // stopped still lets the change through.
                    if (dutyStatus == DutyStatusEnum.Driving && MyController.IsVehicleInMotion())
                    {
                        ShowMessage("Current status is driving.  Cannot add new status when driving.");
                        Return();
                        return;
                    }

                    KeyValuePair<string, DutyStatusEnum> newStatus = (KeyValuePair<string, DutyStatusEnum>)cboStatus.SelectedItem;
                    DutyStatusEnum newDutyStatus = newStatus.Value;

                    // Only the time of day is passed and the date part is dropped. For example, a
                    // clock value of 14:35 on any date gives 14:35.
                    TimeSpan timeOfDay = homeTime.TimeOfDay;
                            
                    try
                    {
                        using (CursorManager.ShowWaitCursor())
                        {
                            // The new status takes the location name of the current event. Return
                            // is reached only if the change succeeds.
                            MyController.PerformManualStatusChange(timeOfDay, newDutyStatus, location.Name);
                            Return();
                        }
                    }
                    catch (ApplicationException asx) { HandleException(asx); }
                    catch (Exception ex) { HandleException(ex); }
                }
                else
                {
                    ShowMessage("Either the time, or duty status needs to be selected.");
                }
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    // Cancel records nothing and only navigates back.
                    Return();
                }
            }
            catch (ApplicationException asx) { HandleException(asx); }
            catch (Exception ex) { HandleException(ex); }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only when called from Dispose and the container
            // exists, then always lets the base class release its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cboStatus = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblTimestamp = new System.Windows.Forms.Label();
            this.chkMaintainDriving = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // cboStatus
            // 
            this.cboStatus.DisplayMember = "Key";
            this.cboStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboStatus.Location = new System.Drawing.Point(3, 52);
            this.cboStatus.Name = "cboStatus";
            this.cboStatus.Size = new System.Drawing.Size(170, 22);
            this.cboStatus.TabIndex = 0;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(3, 29);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(170, 20);
            this.label8.Text = "Status";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(3, 82);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(71, 20);
            this.label7.Text = "Time";
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(51, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(150, 20);
            this.lblTitle.Text = "New Status";
            // 
            // lblTimestamp
            // 
            this.lblTimestamp.Location = new System.Drawing.Point(88, 82);
            this.lblTimestamp.Name = "lblTimestamp";
            this.lblTimestamp.Size = new System.Drawing.Size(101, 20);
            this.lblTimestamp.Text = "<time>";
            // 
            // chkMaintainDriving
            // 
            this.chkMaintainDriving.Location = new System.Drawing.Point(3, 114);
            this.chkMaintainDriving.Name = "chkMaintainDriving";
            this.chkMaintainDriving.Size = new System.Drawing.Size(198, 20);
            this.chkMaintainDriving.TabIndex = 17;
            this.chkMaintainDriving.Text = "Maintain Driving Status";
            this.chkMaintainDriving.Visible = false;
            // 
            // RodsNewStatus
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.chkMaintainDriving);
            this.Controls.Add(this.lblTimestamp);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.cboStatus);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Name = "RodsNewStatus";
            this.Size = new System.Drawing.Size(204, 225);
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Each item is a KeyValuePair of display text and DutyStatusEnum. The drop-down shows the
        /// Key, and btnOK_Click reads the Value.
        /// </summary>
        private System.Windows.Forms.ComboBox cboStatus;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblTimestamp;
        /// <summary>
        /// Starts hidden. LoadControls decides on each load whether it is shown.
        /// </summary>
        private CheckBox chkMaintainDriving;
    }
}
