/*
 * Lists the current employee log's events as checkable rows of start time, duty status code and
 * location, and opens the location editor for whichever row the driver checks. LoadControls fills
 * the list from LogEntryController and keeps the same event list in _logEventList, so a row's
 * index maps back to its event. lstEvents_ItemCheck relies on that mapping: it hands the chosen
 * event to the controller and then shows RodsEditLocation. The Done action clears the controller's
 * edit-locations flag and returns to RodsEntry. Both screens are looked up by name and created
 * only when FindControl finds none.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.App.Share;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Share;

namespace QUADETOR.UI.App.controls
{
	/// <summary>
	/// The analyzer warning about owned disposable fields is suppressed for this class; the
	/// designer components are released in Dispose.
	/// </summary>
	[SuppressMessageAttribute("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    public class EditLogLocations : BaseUserControl
    {
        /// <summary>
        /// Null until LoadControls assigns it; it is reassigned on every load, so it always matches
        /// the rows currently in lstEvents.
        /// </summary>
        private LogEventList _logEventList = null;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel pnlControls;
        private System.Windows.Forms.ListView lstEvents;
        private System.Windows.Forms.ColumnHeader colTime;
        private System.Windows.Forms.ColumnHeader colStatus;
        private System.Windows.Forms.ColumnHeader colLocation;

        /// <summary>
        /// EditLogLocations constructor.
        /// </summary>
        public EditLogLocations()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cast holds because InitController assigns a LogEntryController to Controller.
        /// </summary>
        private LogEntryController MyController
        {
            get { return (LogEntryController)Controller; }
        }

        protected override void InitController()
        {
            base.InitController();
            // Assigned after base.InitController, so any controller the base set is replaced by
            // this one.
            Controller = new LogEntryController();
        }

        protected override void LoadControls()
        {
            base.LoadControls();

            try
            {
                // Cleared first because LoadControls can run again on a reused instance, and old
                // rows would otherwise pile up and shift the row-to-event indexes.
                lstEvents.Items.Clear();
                // Becomes true once any event has a non-empty location; for events with locations
                // null and "" it stays false, and the location column is then sized to its header.
                bool hasLocationInfo = false;

                // Kept as a field because a row's index in lstEvents is used to look up its event
                // when the row is checked.
                _logEventList = MyController.CurrentEmployeeLog.LogEventList;
                foreach (LogEvent evt in _logEventList.LogEvents)
                {
                    // The cast assumes every event has a start time.
                    DateTime localTime = evt.StartTime;
                    
                    //load the twelve hour time format
                    string time = localTime.ToShortTimeString();

                    string location = evt.Location.ToLocationString();
                    // Stays null for any duty status not listed below, which leaves the status
                    // cell blank.
                    string status = null;
                    
                    // The short codes fit the narrow status column, which the designer sets to 35
                    // pixels.
                    switch (evt.DutyStatusEnum)
                    {
                        case DutyStatusEnum.OffDuty:
                            status = "OFF";
                            break;
                        case DutyStatusEnum.Sleeper:
                            status = "SLP";
                            break;
                        case DutyStatusEnum.Driving:
						    status = "DRV";
                            break;
                        case DutyStatusEnum.OnDuty:
						    status = "ON";
                            break;
                    }
                    // Null and empty strings both count as no location.
                    if (!string.IsNullOrEmpty(location))
                    {
                        hasLocationInfo = true;
                    }
                    //lets go ahead and create it here
                    lstEvents.Items.Add(new ListViewItem(new string[] { time, status, location }));
                }
                //set the size of the columns
                colTime.Width = -1;
                // A width of -1 sizes the column to its widest cell text.
                colStatus.Width = -1;
                if (hasLocationInfo)
                {
                    colLocation.Width = -1;
                }
                else
                {
                    // With no locations at all, the column is sized to its header so it does not
                    // collapse to nothing.
                    colLocation.Width = -2;
                }
            }
            catch (ApplicationException aex)
            {
                // Any failure only reaches HandleException, so rows added before the failure stay
                // in the list and the column sizing above is skipped.
                HandleException(aex);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            //only do this the first time we load
            if (!HasAlreadyBeenLoaded && UI.Controller.Configuration.Globals.HardwarePlatform != HardwarePlatformId.Win32)
            { pnlControls.Size = new Size(pnlControls.Width, pnlControls.Height - ButtonPanel.Height); }

            // The new fonts are built only on the first load, from lblTitle's font at that time.
            if (!HasAlreadyBeenLoaded)
            {
                //set control fonts manually (form designer was buggy when saving)
                Font oldFont = lblTitle.Font;
                lblTitle.Font = new System.Drawing.Font(oldFont.Name, oldFont.Size, FontStyle.Bold);
                label2.Font = new System.Drawing.Font(oldFont.Name, oldFont.Size, FontStyle.Bold);
                lstEvents.Font = new Font(oldFont.Name, oldFont.Size, FontStyle.Regular);
            }
            // Focus goes to the list so the driver can pick a row right away.
            lstEvents.Focus();
        }

        /// <summary>
        /// Only Done is offered here; editing starts by checking a row rather than through an
        /// action.
        /// </summary>
        protected override List<QUADETOR.UI.App.Share.ActionItem> ActionItems
        {
            get
            {
                List<QUADETOR.UI.App.Share.ActionItem> actionItems = new List<QUADETOR.UI.App.Share.ActionItem>();

                ActionItem action = new ActionItem();
                action.Text = "Done";
                action.Handler = btnClose_Click;
                action.ActionItemStyle = QUADETOR.UI.App.Share.ActionItem.ActionItemStyleEnum.Control;
                actionItems.Add(action);
                return actionItems;
            }
        }

        /// <summary>
        /// This signifies that the user has checked a record.  We can try to edit it.
        /// </summary>
		private void lstEvents_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // WinForms raises ItemCheck before the row's check state changes, and e.Index is the
            // row's position in lstEvents.
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    // e.Index matches the position in LogEvents because both were filled in the
                    // same order.
                    LogEvent evt = _logEventList.LogEvents[e.Index];
                    // The chosen event is handed to the controller before the edit screen is
                    // shown.
                    MyController.PerformEditLogLocation(evt);

                    //show it
                    string name = "ucRodsEditLocation";
                    // An existing editor instance is reused by name; a new one is created only
                    // when none is found.
                    BaseUserControl control = FindControl(name);
                    if (control == null)
                    {
                        control = new RodsEditLocation();
                    }
                    // Showing the editor after PerformEditLogLocation lets it work on the event
                    // the controller now holds.
                    ShowNextControlOnForm(control, name);
                }
            }
            catch (ApplicationException aex)
            {
                HandleException(aex);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Handler for the Done action set up in ActionItems.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    // The edit-locations flag is cleared before leaving, so the entry screen does
                    // not treat the driver as still editing.
                    MyController.PerformEditLogLocations = false;
                    string name = "ucRodsEntry";
                    BaseUserControl control = FindControl(name);
                    if (control == null)
                    {
                        control = new RodsEntry();
                    }
                    ShowNextControlOnForm(control, name);
                }
            }
            catch (ApplicationException aex)
            {
                HandleException(aex);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Designer components are released only on an explicit Dispose; the base class handles the
        /// rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// CheckBoxes is turned on here so each row shows the box that triggers
        /// lstEvents_ItemCheck, which is also wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.lstEvents = new System.Windows.Forms.ListView();
            this.colTime = new System.Windows.Forms.ColumnHeader();
            this.colStatus = new System.Windows.Forms.ColumnHeader();
            this.colLocation = new System.Windows.Forms.ColumnHeader();
            this.pnlControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(30, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(186, 20);
            this.lblTitle.Text = "Edit Log Locations";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(4, 20);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(209, 20);
            this.label2.Text = "Check the box to edit";
            // 
            // pnlControls
            // 
            this.pnlControls.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.pnlControls.BackColor = System.Drawing.SystemColors.Control;
            this.pnlControls.Controls.Add(this.lstEvents);
            this.pnlControls.Location = new System.Drawing.Point(0, 43);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(216, 136);
            // 
            // lstEvents
            // 
            this.lstEvents.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lstEvents.CheckBoxes = true;
            this.lstEvents.Columns.Add(this.colTime);
            this.lstEvents.Columns.Add(this.colStatus);
            this.lstEvents.Columns.Add(this.colLocation);
            this.lstEvents.Location = new System.Drawing.Point(3, 1);
            this.lstEvents.Name = "lstEvents";
            this.lstEvents.Size = new System.Drawing.Size(210, 120);
            this.lstEvents.TabIndex = 2;
            this.lstEvents.View = System.Windows.Forms.View.Details;
            this.lstEvents.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lstEvents_ItemCheck);
            // 
            // colTime
            // 
            this.colTime.Text = "Time";
            this.colTime.Width = 66;
            // 
            // colStatus
            // 
            this.colStatus.Text = "Sts";
            this.colStatus.Width = 35;
            // 
            // colLocation
            // 
            this.colLocation.Text = "Location";
            this.colLocation.Width = 75;
            // 
            // EditLogLocations
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.pnlControls);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblTitle);
            this.IsAnchoredToActions = true;
            this.Name = "EditLogLocations";
            this.Size = new System.Drawing.Size(216, 180);
            this.VisibleColumns = 30;
            this.VisibleRows = 10;
            this.pnlControls.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
