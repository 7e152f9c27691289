/*
 * Builds a daily hours report. On each load it gets log summaries from the employee log controller
 * and fills a five-column list view with date, driving and on-duty totals as hours:minutes,
 * distance, and a weekly total. Days that are not complete show "-" in every column except the
 * date. The column widths are refit to the new rows each time. On the first load only, the fonts
 * are set, and on platforms other than Pocket PC the panel is shortened. The single Done action
 * goes back to the entry screen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.App.Share;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.CalcEngine;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.Share;

namespace QUADETOR.UI.App.controls
{
    public class RptDailyHours : BaseUserControl
    {
        public RptDailyHours()
        {
            InitializeComponent();
        }

        EmployeeLogController MyController
        {
            get { return (EmployeeLogController)Controller; }
        }
        /// <summary>
        /// MyController casts Controller to EmployeeLogController, so the object created here must
        /// stay that type or every MyController access throws InvalidCastException.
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
                // Load up the log data
                List<LogSummary> logs = MyController.EmployeeLogsForDailyHoursReport();

                // A null or empty list only shows a message and leaves the list view and column
                // headers as they are.
                if (logs != null && logs.Count > 0)
                {
                    // Uses the same setting as the per-row conversion below, so the header always
                    // names the unit the values are shown in.
                    if (MyController.DisplayDistanceAsKilometers)
                        colMileage.Text = "Kilometers";
                    else
                        colMileage.Text = "Miles";

                    // Fill in the log summaries
                    lstLogSummary.Items.Clear();
                    foreach (LogSummary l in logs)
                    {
                        // ToShortDateString uses the current culture, so the date format follows
                        // the device settings.
                        string date = l.LogDate.ToShortDateString();
                        string driving = "-";
                        string onduty = "-";
                        string distance = "-";
                        string weeklytotal = "-";

                        // Rows that are not complete skip this whole block, so all four value
                        // columns keep "-".
                        if (l.IsComplete)
                        {
                            // TotalHours is used, not Hours, so totals of a day or more still show
                            // in full. For example, 25h10m shows as "25:10", not "01:10".
                            driving = string.Format("{0:00}:{1:00}", (int)l.DrivingTotal.TotalHours, l.DrivingTotal.Minutes);
                            // The cast to int drops the fraction of an hour, and the minutes part
                            // leaves out the seconds. For example, 7h45m30s shows as "07:45".
                            onduty = string.Format("{0:00}:{1:00}", (int)l.OnDutyTotal.TotalHours, l.OnDutyTotal.Minutes);

                            if (MyController.DisplayDistanceAsKilometers)
                            {
                                // Distance is taken to be distance and is turned into kilometers for
                                // display, for example 100 becomes "160.9".
                                decimal kilometers = l.Distance * Globals.MILESTOKILOMETERS;
                                // "0.0" rounds to one decimal place. For example, 12.34 kilometers
                                // shows as "12.3".
                                distance = kilometers.ToString("0.0");
                            }
                            else
                                distance = l.Distance.ToString("0.0");

                            // Only the row whose date matches the first log gets the weekly total.
                            // Other complete rows are left blank, and incomplete rows keep "-".
                            if (l.LogDate == logs[0].LogDate)
                                weeklytotal = string.Format("{0:00}:{1:00}", (int)l.WeeklyTotal.TotalHours, l.WeeklyTotal.Minutes);
                            else
                                weeklytotal = "";

                        }

                        // The string order must match the column order added in
                        // InitializeComponent: Date, Drive, Duty, Miles, Weekly.
                        lstLogSummary.Items.Add(new ListViewItem(new string[] { date, driving, onduty, distance, weeklytotal }));
                    }

                    // Auto size the columns.
                    colDate.Width = -1; // Auto size to content.
                    colDriving.Width = -1; // Auto size to content.
                    colOnDuty.Width = -1; // Auto size to content.
                    // Sizing to the header lets the column fit "Kilometers" when the header text
                    // was switched above.
                    colMileage.Width = -2; // Auto size to header text.
                    colWeeklyTotal.Width = -2; // Auto size to header text.

                    // Fudge a little.
                    colDate.Width = colDate.Width + 5;
                    colDriving.Width = colDriving.Width + 5;
                    colOnDuty.Width = colOnDuty.Width + 5;
                    colMileage.Width = colMileage.Width + 5;
                    colWeeklyTotal.Width = colWeeklyTotal.Width + 5;

                    // Focus is given only when rows were loaded. On the empty path only the
                    // message is shown.
                    this.lstLogSummary.Focus();
                }
                else
                    ShowMessage("No logs to display.");
            }
            catch (ApplicationException asx) { HandleException(asx); }
            catch (Exception ex) { HandleException(ex); }

            // ButtonPanel is no longer used and this control is 
            // resized to occupy it's space.  This makes the display work
            // correctly in the simulator.  We don't want to do this on the
            // device.
            if (!this.HasAlreadyBeenLoaded &&
                Globals.HardwarePlatform != HardwarePlatformId.PocketPC)
            {
                // Runs on the first load, and only when the platform is not Windows Mobile, so the
                // device layout is never changed.
                Size newPnlControlSize = new Size(
                    this.pnlControls.Width,
                    this.pnlControls.Height - this.ButtonPanel.Height);
                // Only the height shrinks, by the button panel's height. The width is kept.
                this.pnlControls.Size = newPnlControlSize;
            }

            // The fonts are built once, so later loads do not create new Font objects.
            if (!this.HasAlreadyBeenLoaded)
            {
                Font f = lblTitle.Font;
                lblTitle.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Bold);

                // f was read before the title font was replaced, so the list gets the title's
                // original name and size in regular style.
                lstLogSummary.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Regular);
            }
        }

        /// <summary>
        /// Offers only one action, Done, with the Control style. It is rebuilt as a new list on
        /// every read.
        /// </summary>
        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> actions = new List<ActionItem>();

                ActionItem close = new ActionItem();
                close.Text = "Done";
                close.Handler = this.btnClose_Click;
                close.ActionItemStyle = ActionItem.ActionItemStyleEnum.Control;
                actions.Add(close);

                return actions;
            }
        }

        /// <summary>
        /// Goes back to the entry screen. An existing instance found under the name is reused, and
        /// a new RodsEntry is made only when none is found.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    // The same name is passed to both FindControl and ShowNextControlOnForm, so
                    // the lookup and the shown control use one key.
                    const string controlName = "ucRodsEntry";
                    BaseUserControl control = FindControl(controlName);
                    if (control == null)
                        control = new RodsEntry();
                    ShowNextControlOnForm(control, controlName);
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
            // components is never assigned in InitializeComponent, so the null check keeps this
            // from throwing.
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
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.lstLogSummary = new System.Windows.Forms.ListView();
            this.colDate = new System.Windows.Forms.ColumnHeader();
            this.colDriving = new System.Windows.Forms.ColumnHeader();
            this.colOnDuty = new System.Windows.Forms.ColumnHeader();
            this.colMileage = new System.Windows.Forms.ColumnHeader();
            this.colWeeklyTotal = new System.Windows.Forms.ColumnHeader();
            this.pnlControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(33, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(184, 20);
            this.lblTitle.Text = "Daily Hours Report";
            // 
            // pnlControls
            // 
            this.pnlControls.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.pnlControls.BackColor = System.Drawing.SystemColors.Control;
            this.pnlControls.Controls.Add(this.lstLogSummary);
            this.pnlControls.Location = new System.Drawing.Point(0, 35);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(220, 142);
            // 
            // lstLogSummary
            // 
            this.lstLogSummary.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstLogSummary.Columns.Add(this.colDate);
            this.lstLogSummary.Columns.Add(this.colDriving);
            this.lstLogSummary.Columns.Add(this.colOnDuty);
            this.lstLogSummary.Columns.Add(this.colMileage);
            this.lstLogSummary.Columns.Add(this.colWeeklyTotal);
            this.lstLogSummary.Location = new System.Drawing.Point(3, 3);
            this.lstLogSummary.Name = "lstLogSummary";
            this.lstLogSummary.Size = new System.Drawing.Size(214, 137);
            this.lstLogSummary.TabIndex = 1;
            this.lstLogSummary.View = System.Windows.Forms.View.Details;
            // 
            // colDate
            // 
            this.colDate.Text = "Date";
            this.colDate.Width = 41;
            // 
            // colDriving
            // 
            this.colDriving.Text = "Drive";
            this.colDriving.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.colDriving.Width = 38;
            // 
            // colOnDuty
            // 
            this.colOnDuty.Text = "Duty";
            this.colOnDuty.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.colOnDuty.Width = 32;
            // 
            // colMileage
            // 
            this.colMileage.Text = "Miles";
            this.colMileage.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.colMileage.Width = 38;
            // 
            // colWeeklyTotal
            // 
            this.colWeeklyTotal.Text = "Weekly";
            this.colWeeklyTotal.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.colWeeklyTotal.Width = 68;
            // 
            // RptDailyHours
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.pnlControls);
            this.Controls.Add(this.lblTitle);
            this.IsAnchoredToActions = true;
            this.Name = "RptDailyHours";
            this.Size = new System.Drawing.Size(220, 180);
            this.VisibleColumns = 30;
            this.VisibleRows = 10;
            this.pnlControls.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Panel pnlControls;
        private System.Windows.Forms.ListView lstLogSummary;
        private System.Windows.Forms.ColumnHeader colDate;
        private System.Windows.Forms.ColumnHeader colDriving;
        private System.Windows.Forms.ColumnHeader colOnDuty;
        /// <summary>
        /// Its header text is replaced on each load that finds logs, so the designer's "Miles"
        /// shows only until then.
        /// </summary>
        private System.Windows.Forms.ColumnHeader colMileage;
        private System.Windows.Forms.ColumnHeader colWeeklyTotal;
    }
}
