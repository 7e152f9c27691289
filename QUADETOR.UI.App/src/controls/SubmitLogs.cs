/*
 * Shows the current user's logs that EmployeeLogController reports as waiting to be submitted,
 * with a date and a distance for each, and sends them through SubmitAllRecords. ShowLogs runs on
 * every load and again after any submit attempt that reaches the controller. This keeps the list,
 * the message and the Submit button in line with what the controller reports. Done switches back
 * to the ucRodsEntry control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.App.Share;
using QUADETOR.UI.Controller;

namespace QUADETOR.UI.App.controls
{
    /// <summary>
    /// Lists the current driver's local logs that are not yet submitted, and certifies and submits
    /// them. Done returns to the log entry screen.
    /// </summary>
    public class SubmitLogs : BaseUserControl
    {
        private IContainer components;
        private Label lblTitle;
        private Label label2;
        private ListView lstLogs;
        private ColumnHeader colDate;
        private ColumnHeader colDistance;
        private Label lblMessage;

        public SubmitLogs()
        {
            InitializeComponent();
        }

        private EmployeeLogController MyController
        {
            get { return (EmployeeLogController)Controller; }
        }

        protected override void InitController()
        {
            base.InitController();
            Controller = new EmployeeLogController();
        }

        protected override void LoadControls()
        {
            base.LoadControls();

            // ShowLogs handles its own exceptions, so a failed lookup still lets the fonts below
            // be set.
            ShowLogs();

            if (!HasAlreadyBeenLoaded)
            {
                Font f = lblTitle.Font;
                lblTitle.Font = new Font(f.Name, f.Size, FontStyle.Bold);
                label2.Font = new Font(f.Name, f.Size, FontStyle.Bold);
                lstLogs.Font = new Font(f.Name, f.Size, FontStyle.Regular);
            }
        }

        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> items = new List<ActionItem>();

                ActionItem item = new ActionItem();
                item.Text = "Submit";
                item.Handler = new EventHandler(btnSubmit_Click);
                items.Add(item);

                item = new ActionItem();
                item.Text = "Done";
                item.Handler = new EventHandler(btnClose_Click);
                item.ActionItemStyle = ActionItem.ActionItemStyleEnum.Control;
                items.Add(item);

                return items;
            }
        }

        /// <summary>
        /// Lists the logs, oldest first, that a submit would send, today's log included.
        /// </summary>
        private void ShowLogs()
        {
            try
            {
                lstLogs.Items.Clear();
                // The same user and false argument are passed to SubmitAllRecords below.
                List<EmployeeLog> logs = MyController.EmployeeLogsToSubmit(MyController.CurrentUser, false);
                foreach (EmployeeLog log in logs)
                {
                    // Distance is TotalLogDistance plus MobileDerivedDistance(), rounded to a
                    // whole number, so 120.4 and 35.3 show as 156.
                    lstLogs.Items.Add(new ListViewItem(new string[] { log.LogDate.ToShortDateString(), (log.TotalLogDistance + log.MobileDerivedDistance()).ToString("0") }));
                }

                lblMessage.Text = (logs.Count > 0) ? "Submitting logs certifies them as correct." : "No logs to submit.";
                // Submit is disabled when the list is empty. If an exception occurs before this
                // line, the button keeps its previous state.
                EnableActionItem("Submit", logs.Count > 0);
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

        private void btnSubmit_Click(object sender, EventArgs e)
        {
            try
            {
                // Stays false when the network check returns early, and the outcome messages
                // appear only after the wait cursor scope ends.
                bool submitted = false;
                using (CursorManager.ShowWaitCursor())
                {
                    // Without a connection nothing is sent and the logs stay listed.
                    if (!MyController.IsNetworkAvailable)
                    {
                        ShowError("Network connection is not available.");
                        // Returning inside the using still disposes the wait cursor, and it skips
                        // the ShowLogs refresh.
                        return;
                    }

                    lblMessage.Text = "Submitting logs...";
                    // Lets the label repaint before the blocking submit holds the UI thread.
                    Application.DoEvents();
                    submitted = MyController.SubmitAllRecords(MyController.CurrentUser, false);
                }

                // ShowLogs below replaces the progress text whichever message is shown here.
                if (submitted)
                {
                    ShowMessage("Logs successfully submitted.");
                }
                else
                {
                    ShowError("Error occurred submitting records.\nTry submitting again later.");
                }
                // Reloads the list and the Submit state after success and failure alike, from what
                // the controller reports after the attempt.
                ShowLogs();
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

        private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    string controlName = "ucRodsEntry";
                    // Reuses the existing ucRodsEntry control, or builds a new RodsEntry when
                    // FindControl finds none.
                    BaseUserControl control = FindControl(controlName);
                    if (control == null)
                    {
                        control = new RodsEntry();
                    }
                    ShowNextControlOnForm(control, controlName);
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

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// lblMessage and lstLogs are anchored left and right so they widen with the control. Sizes
        /// are authored at 131 DPI and scaled by AutoScaleMode.Dpi.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.label2 = new Label();
            this.lstLogs = new ListView();
            this.colDate = new ColumnHeader();
            this.colDistance = new ColumnHeader();
            this.lblMessage = new Label();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new Point(30, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(189, 20);
            this.lblTitle.Text = "Certify and Submit";
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.lblMessage.Location = new Point(4, 20);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(212, 34);
            // 
            // label2
            // 
            this.label2.Location = new Point(4, 54);
            this.label2.Name = "label2";
            this.label2.Size = new Size(212, 20);
            this.label2.Text = "Logs to submit";
            // 
            // lstLogs
            // 
            this.lstLogs.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.lstLogs.Columns.Add(this.colDate);
            this.lstLogs.Columns.Add(this.colDistance);
            this.lstLogs.FullRowSelect = true;
            this.lstLogs.Location = new Point(4, 77);
            this.lstLogs.Name = "lstLogs";
            this.lstLogs.Size = new Size(212, 100);
            this.lstLogs.TabIndex = 1;
            this.lstLogs.View = View.Details;
            // 
            // colDate
            // 
            this.colDate.Text = "Log Date";
            this.colDate.Width = 100;
            // 
            // colDistance
            // 
            this.colDistance.Text = "Distance";
            this.colDistance.Width = 80;
            // 
            // SubmitLogs
            // 
            this.AutoScaleDimensions = new SizeF(131F, 131F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.lstLogs);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblTitle);
            this.IsAnchoredToActions = true;
            this.Name = "SubmitLogs";
            this.Size = new Size(219, 180);
            this.ResumeLayout(false);
        }
    }
}
