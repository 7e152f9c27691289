/*
 * Shows a duty status report: employee logs are listed by date in a combo box, and picking one
 * fills a list view with that log's event summaries. LoadControls fills the combo. Setting its
 * index fires cboLogs_SelectedIndexChanged, which calls ShowLog to build the rows. The
 * controller's SelectedLogForReport is shared with the other report screens: it is read on load to
 * reselect a date, set by Detail and Grid Image before they navigate, and cleared by Done. Each
 * navigation reuses a control found by name, or creates one if none is found.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.App.Share;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.CalcEngine;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.Share;
using ListViewItemCs = System.Windows.Forms.ListViewItem;
using String = System.String;

#endregion

namespace QUADETOR.UI.App.controls
{
    public class RptDutyStatus : BaseUserControl
    {
        private IContainer components;
        private Label lblTitle;
        private Panel pnlControls;
        private ComboBox cboLogs;
        private Label label2;
        private ListView lstEvents;
        private ColumnHeader colTime;
        private ColumnHeader colStatus;
        private ColumnHeader colDuration;
        private ColumnHeader colLocation;
        private ColumnHeader colRuleset;

        public RptDutyStatus()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Casts the base Controller that InitController assigned; if Controller held any other
        /// type the cast would throw.
        /// </summary>
        private EmployeeLogController MyController
        {
            get { return (EmployeeLogController) Controller; }
        }

        /// <summary>
        /// The base setup runs first, and the assignment after it makes EmployeeLogController the
        /// controller this screen uses.
        /// </summary>
        protected override void InitController()
        {
            base.InitController();
            Controller = new EmployeeLogController();
        }

        protected override void LoadControls()
        {
            base.LoadControls();

            try
            {
                // A null or empty result shows a message and leaves the combo's existing items
                // unchanged.
                List<EmployeeLog> logs = MyController.EmployeeLogsForDutyStatusReport();
                if (logs != null && logs.Count > 0)
                {
                    cboLogs.Items.Clear();
                    // Each item is a KeyValuePair, so "Key" makes the combo display the short date
                    // string while the EmployeeLog travels as the Value.
                    cboLogs.DisplayMember = "Key";
                    // Stays 0 when no log was selected earlier or none matches, so the first log
                    // is shown. Example: logs for the 1st, 2nd and 3rd with a selected log dated
                    // the 2nd give index 1.
                    int indexToSelect = 0;
                    int idx = 0;
                    EmployeeLog selectedLog = MyController.SelectedLogForReport;
                    foreach (EmployeeLog log in logs)
                    {
                        // Only LogDate is compared; if two logs share a date, the later one in the
                        // list wins.
                        if (selectedLog != null && selectedLog.LogDate == log.LogDate)
                            indexToSelect = idx;
                        var cboItem = new KeyValuePair<string, EmployeeLog>(log.LogDate.ToShortDateString(), log);
                        cboLogs.Items.Add(cboItem);
                        idx++;
                    }
                    // Items.Clear emptied the selection, so this assignment changes the index and
                    // raises SelectedIndexChanged, which renders the chosen log's events.
                    cboLogs.SelectedIndex = indexToSelect;
                    cboLogs.Focus();
                }
                else
                {
                    ShowMessage("No logs to display.");
                }
            }
            catch (ApplicationException ax)
            {
                HandleException(ax);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            // Runs only on first load because the shrink is relative to the current height;
            // repeating it would lose another button-panel height on every reload. PocketPC hardware
            // keeps the full panel height.
            if (!HasAlreadyBeenLoaded && Globals.HardwarePlatform != HardwarePlatformId.PocketPC)
            {
                Size size = new Size(pnlControls.Width, pnlControls.Height - ButtonPanel.Height);
                pnlControls.Size = size;
            }

            // The fonts are rebuilt once, from the title's font name and size: title and label
            // become bold, and the list and combo use regular weight.
            if (!HasAlreadyBeenLoaded)
            {
                Font f = lblTitle.Font;
                lblTitle.Font = new Font(f.Name, f.Size, FontStyle.Bold);
                label2.Font = new Font(f.Name, f.Size, FontStyle.Bold);
                lstEvents.Font = new Font(f.Name, f.Size, FontStyle.Regular);
                cboLogs.Font = new Font(f.Name, f.Size, FontStyle.Regular);
            }
        }

        /// <summary>
        /// A new list is built on every read. Detail has the Actions style; Grid Image and Done
        /// have the Control style.
        /// </summary>
        protected override List<ActionItem> ActionItems
        {
            get
            {
                var menuItems = new List<ActionItem>();

                var detailItem = new ActionItem();
                detailItem.Text = "Detail";
                detailItem.Handler = btnDetail_Click;
                detailItem.ActionItemStyle = ActionItem.ActionItemStyleEnum.Actions;
                menuItems.Add(detailItem);

                var gridImageMenu = new ActionItem();
                gridImageMenu.Text = "Grid Image";
                gridImageMenu.Handler = btnGridImage_Click;
                gridImageMenu.ActionItemStyle = ActionItem.ActionItemStyleEnum.Control;
                menuItems.Add(gridImageMenu);

                var doneMenu = new ActionItem();
                doneMenu.Text = "Done";
                doneMenu.Handler = btnClose_Click;
                doneMenu.ActionItemStyle = ActionItem.ActionItemStyleEnum.Control;
                menuItems.Add(doneMenu);
                return menuItems;
            }
        }

        /// <summary>
        /// Clears the list and adds one row per event summary from the controller, then sizes the
        /// columns to their contents.
        /// </summary>
        private void ShowLog(EmployeeLog empLog)
        {
            if (empLog != null)
            {
                lstEvents.Items.Clear();

                List<LogEventSummary> events = MyController.LogEventSummaryFor(empLog);

                bool haveLocationData = false;

                foreach (LogEventSummary evt in events)
                {
                    // "hh:mm tt" is a 12-hour clock with AM/PM, for example 01:30 PM.
                    string time = evt.StartTime.ToString("hh:mm tt");
                    string location = evt.Location;
                    string durStr = null;
                    // TimeSpan.MinValue marks an event with no duration; it is shown as "-".
                    if (evt.Duration != TimeSpan.MinValue)
                    {
                        TimeSpan duration = evt.Duration;
                        // Days are folded into hours so that long spans don't wrap past 24.
                        // Example: 1 day 3 hours 5 minutes gives 27:05. Seconds are dropped.
                        durStr = String.Format("{0:00}:{1:00}", duration.Hours + (duration.Days*24), duration.Minutes);
                    }
                    else
                    {
                        durStr = "-";
                    }

                    string statusStr = null;
                    // A status outside these four cases leaves statusStr null, so the Sts cell is
                    // blank.
                    switch (evt.DutyStatus)
                    {
                        case DutyStatusEnum.OffDuty:
                            statusStr = "OFF";
                            break;
                        case DutyStatusEnum.Sleeper:
                            statusStr = "SLP";
                            break;
                        case DutyStatusEnum.Driving:
                            statusStr = "DRV";
                            break;
                        case DutyStatusEnum.OnDuty:
                            statusStr = "ON";
                            break;
                    }

                    string ruleSet = null;
                    // Rule sets not listed here fall back to the enum member's name.
                    switch (evt.Ruleset)
                    {
                        case RuleSetTypeEnum.US60Hour:
                            ruleSet = "US 60 Hour";
                            break;
                        case RuleSetTypeEnum.US70Hour:
                            ruleSet = "US 70 Hour";
                            break;
                        case RuleSetTypeEnum.Canadian_Cycle1:
                            ruleSet = "Cycle 1";
                            break;
                        case RuleSetTypeEnum.Canadian_Cycle2:
                            ruleSet = "Cycle 2";
                            break;
                        case RuleSetTypeEnum.Florida_7Day:
                            ruleSet = "Florida 7 Day";
                            break;
                        case RuleSetTypeEnum.Florida_8Day:
                            ruleSet = "Florida 8 Day";
                            break;
                        default:
                            ruleSet = evt.Ruleset.ToString();
                            break;
                    }

                    if (location != null && location.Length > 0)
                    {
                        haveLocationData = true;
                    }

                    // The order of the strings must match the column order added in
                    // InitializeComponent: time, status, duration, location, ruleset.
                    lstEvents.Items.Add(new ListViewItemCs(new String[] { time, statusStr, durStr, location, ruleSet }));
                }

                // In WinForms a width of -1 fits a column to its longest item and -2 fits it to
                // the header. The Location column uses -2 when every location is empty so its
                // header is not cut off.
                colTime.Width = -1;
                colStatus.Width = -1;
                colDuration.Width = -1;
                if (haveLocationData)
                {
                    colLocation.Width = -1;
                }
                else
                {
                    colLocation.Width = -2;
                }
                colRuleset.Width = -1;

                // Adds 5 pixels of padding to each auto-sized width.
                colTime.Width += 5;
                colStatus.Width += 5;
                colDuration.Width += 5;
                colLocation.Width += 5;
                colRuleset.Width += 5;
            }
            else
            {
                ShowMessage("No selected log.");
            }
        }

        /// <summary>
        /// Unboxes the combo's selected pair. If nothing is selected, SelectedItem is null and the
        /// unboxing throws; the callers' catch blocks handle that.
        /// </summary>
        private EmployeeLog SelectedLog()
        {
            var selectedItem = (KeyValuePair<string, EmployeeLog>) cboLogs.SelectedItem;
            EmployeeLog empLog = selectedItem.Value;
            return empLog;
        }

        private void cboLogs_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    // Guards against the -1 index that the combo reports when nothing is selected.
                    if (cboLogs.SelectedIndex >= 0)
                    {
                        EmployeeLog empLog = SelectedLog();
                        ShowLog(empLog);
                    }
                }
            }
            catch (ApplicationException ax)
            {
                HandleException(ax);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Clearing SelectedLogForReport means the next load of this screen selects the first log
        /// again. After that it navigates to the ucRodsEntry control, creating it if it is not
        /// found.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    MyController.SelectedLogForReport = null;
                    const String controlName = "ucRodsEntry";
                    BaseUserControl control = FindControl(controlName);
                    if (control == null)
                    {
                        control = new RodsEntry();
                    }
                    ShowNextControlOnForm(control, controlName);
                }
            }
            catch (ApplicationException ax)
            {
                HandleException(ax);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// The log is stored through SelectLogForReport before navigating, so the detail screen can
        /// read which log to show.
        /// </summary>
        private void btnDetail_Click(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    EmployeeLog selectedLog = SelectedLog();
                    MyController.SelectLogForReport(selectedLog);

                    const String controlName = "ucRptLogDetail";
                    BaseUserControl control = FindControl(controlName);
                    if (control == null)
                    {
                        control = new RptLogDetail();
                    }
                    ShowNextControlOnForm(control, controlName);
                }
            }
            catch (ApplicationException ax)
            {
                HandleException(ax);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Works like Detail, but opens the ucRptGridImage screen for the same selected log.
        /// </summary>
        private void btnGridImage_Click(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    EmployeeLog selectedLog = SelectedLog();
                    MyController.SelectLogForReport(selectedLog);
                    const String controlName = "ucRptGridImage";
                    BaseUserControl control = FindControl(controlName);
                    if (control == null)
                    {
                        control = new RptGridImage();
                    }
                    ShowNextControlOnForm(control, controlName);
                }
            }
            catch (ApplicationException ax)
            {
                HandleException(ax);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Releases the designer container when disposing, then lets the base class dispose the
        /// child controls.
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
        /// Builds the layout and wires SelectedIndexChanged. DropDownList stops users from typing,
        /// so every selection is one of the KeyValuePair items that SelectedLog unboxes.
        /// </summary>
        private void InitializeComponent()
        {
            lblTitle = new Label();
            pnlControls = new Panel();
            cboLogs = new ComboBox();
            label2 = new Label();
            lstEvents = new ListView();
            colTime = new ColumnHeader();
            colStatus = new ColumnHeader();
            colDuration = new ColumnHeader();
            colLocation = new ColumnHeader();
            colRuleset = new ColumnHeader();
            pnlControls.SuspendLayout();
            SuspendLayout();
            // 
            // lblTitle
            // 
            lblTitle.Location = new Point(30, 0);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(201, 20);
            lblTitle.Text = "Duty Status Report";
            // 
            // pnlControls
            // 
            pnlControls.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pnlControls.BackColor = SystemColors.Control;
            pnlControls.Controls.Add(cboLogs);
            pnlControls.Controls.Add(label2);
            pnlControls.Controls.Add(lstEvents);
            pnlControls.Location = new Point(0, 23);
            pnlControls.Name = "pnlControls";
            pnlControls.Size = new Size(291, 163);
            // 
            // cboLogs
            // 
            cboLogs.DropDownStyle = ComboBoxStyle.DropDownList;
            cboLogs.Location = new Point(88, 4);
            cboLogs.Name = "cboLogs";
            cboLogs.Size = new Size(123, 22);
            cboLogs.TabIndex = 1;
            cboLogs.SelectedIndexChanged += cboLogs_SelectedIndexChanged;
            // 
            // label2
            // 
            label2.Location = new Point(3, 5);
            label2.Name = "label2";
            label2.Size = new Size(79, 20);
            label2.Text = "Log Date";
            // 
            // lstEvents
            // 
            lstEvents.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lstEvents.Columns.Add(colTime);
            lstEvents.Columns.Add(colStatus);
            lstEvents.Columns.Add(colDuration);
            lstEvents.Columns.Add(colLocation);
            lstEvents.Columns.Add(colRuleset);
            lstEvents.Location = new Point(3, 42);
            lstEvents.Name = "lstEvents";
            lstEvents.Size = new Size(285, 117);
            lstEvents.TabIndex = 2;
            lstEvents.View = View.Details;
            // 
            // colTime
            // 
            colTime.Text = "Time";
            colTime.Width = 66;
            // 
            // colStatus
            // 
            colStatus.Text = "Sts";
            colStatus.Width = 35;
            // 
            // colDuration
            // 
            colDuration.Text = "Dur";
            colDuration.TextAlign = HorizontalAlignment.Right;
            colDuration.Width = 45;
            // 
            // colLocation
            // 
            colLocation.Text = "Location";
            colLocation.Width = 75;
            // 
            // colRuleset
            // 
            colRuleset.Text = "Ruleset";
            colRuleset.Width = 60;
            // 
            // RptDutyStatus
            // 
            AutoScaleDimensions = new SizeF(131F, 131F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(pnlControls);
            Controls.Add(lblTitle);
            IsAnchoredToActions = true;
            Name = "RptDutyStatus";
            Size = new Size(291, 189);
            VisibleColumns = 30;
            VisibleRows = 10;
            pnlControls.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
