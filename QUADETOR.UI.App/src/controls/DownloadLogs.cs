/*
 * Shows a checklist of dates that the EmployeeLogController reports as missing logs. The user can
 * either download compliance records or create off-duty logs for the checked dates. LoadControls
 * rebuilds the list from the controller every time it runs, and the download handler calls it
 * again after a successful download. The panel resize and font setup are guarded by
 * HasAlreadyBeenLoaded, so they run only on the first load. Done creates an off-duty log for each
 * checked row, then moves to the "ucRodsEntry" control and clears the list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using QUADETOR.UI.App;
using QUADETOR.UI.App.Share;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.Share;

namespace QUADETOR.UI.App.controls
{

    /// <summary>
    /// This UserControl is used for Download Logs
    /// </summary>
    public class DownloadLogs
        : QUADETOR.UI.App.Share.BaseUserControl
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public DownloadLogs()
            : base()
        {
            //This is required for the designer
            InitializeComponent();
        }

        #endregion

        #region Properties


        /// <summary>
        /// Controller Object
        /// </summary>
        protected EmployeeLogController MyController
        {
            // Casts the base Controller back to its concrete type; this holds only because
            // InitController stores an EmployeeLogController there, and any other type would make
            // the cast throw.
            get { return (EmployeeLogController)this.Controller; }
        }


        #endregion

        #region Methods

        /// <summary>
        /// Initialize the Controller class to be used.
        /// </summary>
        protected override void InitController()
        {
            base.InitController();

            // Assigned after the base call, so whatever the base setup does runs first and this
            // instance is what MyController reads.
            this.Controller = new EmployeeLogController();
        }

        /// <summary>
        /// Load the list of missing log dates
        /// </summary>
        protected override void LoadControls()
        {
            base.LoadControls();

            try
            {
                // Cleared first because LoadControls also runs after every download; without this,
                // the rows would be appended again.
                this.lstAvailableLogs.Items.Clear();

                List<DateTime> missingLogs = MyController.GetMissingLogDateList();
                // A null or empty list simply leaves the view empty; the column sizing and the
                // Download enable state below still run.
                if ((missingLogs != null) && (missingLogs.Count > 0))
                {
                    foreach (DateTime missingLog in missingLogs)
                    {
                        // The first column holds the short date string, and btnOK_Click parses it
                        // back with Convert.ToDateTime, so both steps must use the same date
                        // format.
                        this.lstAvailableLogs.Items.Add(new ListViewItem(new string[] { missingLog.ToShortDateString(), "No" }));
                    }
                }

                // Add a little space between columns

                this.colDate.Width = -2;
                // A width of -2 sizes a column to its header text.
                this.colExists.Width = -2;

                // The Download action is enabled or disabled on every load according to the
                // controller's current network availability.
                EnableActionItem("Download", MyController.IsNetworkAvailable);
            }
            catch (ApplicationException appEx)
            {
                // Exceptions are handed to HandleException rather than rethrown, so the first-load
                // layout and focus steps below still run after a failure.
                this.HandleException(appEx);
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }


            // Guarded so the panel is shortened only once; repeating this on each reload would
            // shrink it by the button panel height every time.
            if (!HasAlreadyBeenLoaded)
            {
                if (Globals.HardwarePlatform != HardwarePlatformId.PocketPC)
                {
                    // For example, a 164-pixel panel with a 30-pixel button panel becomes 134
                    // pixels high, leaving room for the buttons.
                    Size size = new System.Drawing.Size(this.pnlControls.Width, this.pnlControls.Height - this.ButtonPanel.Height);
                    this.pnlControls.Size = size;
                }

            } // if (!this.HasAlreadyBeenLoaded)

            if (!HasAlreadyBeenLoaded)
            {
                // Cache the Default font Information...Note. This needs to cached after the call to the BaseClass.Load
                Font defaultFont = this.lblTitle.Font;

                // New Font objects are built from the title's current name and size, so only the
                // style changes.
                this.lblTitle.Font = new Font(defaultFont.Name, defaultFont.Size, FontStyle.Bold);
                this.lblMessage.Font = new Font(defaultFont.Name, defaultFont.Size, FontStyle.Bold);
                this.lstAvailableLogs.Font = new Font(defaultFont.Name, defaultFont.Size, FontStyle.Regular);

            } // if (!this.HasAlreadyBeenLoaded)

            lstAvailableLogs.Focus();

        } //protected void LoadControls()

        /// <summary>
        /// Returns a collection of ActionItems (name, handler, and button type)
        /// that will be added to the Main Form.
        /// </summary>
        protected override List<ActionItem> ActionItems
        {
            get
            {
                // A fresh list is built on every get, with Download first and then Done.
                List<ActionItem> items = new List<ActionItem>();

                ActionItem download = new ActionItem();

                download.Text = "Download";
                download.Handler = new EventHandler(this.btnDownloadRecords_Click);

                items.Add(download);

                ActionItem done = new ActionItem();

                done.Text = "Done";
                done.Handler = new EventHandler(this.btnOK_Click);
                // Only Done gets the Control style; Download keeps the ActionItem default.
                done.ActionItemStyle = ActionItem.ActionItemStyleEnum.Control;

                items.Add(done);

                return items;
            }
        }

        /// <summary>
        /// Done button Click handler
        /// </summary>
        private void btnOK_Click(System.Object sender, System.EventArgs e)
        {

            DateTime downloadDateValue;
            string strControlName;
            BaseUserControl control;

            using (CursorManager cwcursor = CursorManager.ShowWaitCursor())
            {
                // Only checked rows produce a log, one CreateOffDutyLog call per checked date.
                foreach (ListViewItem item in this.lstAvailableLogs.Items)
                {
                    if (item.Checked)
                    {
                        // item.Text is the first column, the date string written by LoadControls.
                        downloadDateValue = Convert.ToDateTime(item.Text);

                        MyController.CreateOffDutyLog(downloadDateValue);
                    }
                } // foreach (ListViewItem item in this.lstAvailableLogs.Items)
            } //using (QUADETOR.UI.App.Share.CursorManager.ShowWaitCursor())

            using (CursorManager cwcursor = CursorManager.ShowWaitCursor())
            {
                strControlName = "ucRodsEntry";

                // Reuses an existing control registered under that name before creating a new
                // RodsEntry.
                control = this.FindControl(strControlName);
                if (control == null)
                {
                    control = new RodsEntry();
                }

                this.ShowNextControlOnForm(control, strControlName);

                // Clears the rows so stale check marks are gone; the list is rebuilt on the next
                // LoadControls.
                this.lstAvailableLogs.Items.Clear();
            }

        } //private void btnOK_Click(System.Object sender, System.EventArgs e)

        /// <summary>
        /// Click handler used to download the driver's records for compliance
        /// </summary>
        private void btnDownloadRecords_Click(System.Object sender, System.EventArgs e)
        {
            lblMessage.Text = "Contacting...";

            // Pumps pending messages so "Contacting..." is painted before the blocking download
            // call.
            System.Windows.Forms.Application.DoEvents();

            try
            {
                using (CursorManager cwcursor = CursorManager.ShowWaitCursor())
                {
                    MyController.DownloadRecordsForCompliance(false);

                    lblMessage.Text = "Successfully downloaded records.";

                    // Reloads so the missing-date list and the Download enable state reflect the
                    // records just downloaded.
                    LoadControls();
                } //using (QUADETOR.UI.App.Share.CursorManager.ShowWaitCursor()) 
            }
            catch (ApplicationException appEx)
            {
                // The status label is set before HandleException, so the user sees the failure
                // even if the handler shows a dialog.
                lblMessage.Text = "Error occurred.";
                this.HandleException(appEx);
            }
            catch (Exception ex)
            {
                lblMessage.Text = "Error occurred.";
                this.HandleException(ex);
            }
        } //private void btnDownloadRecords_Click(System.Object sender, System.EventArgs e)

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only when called from Dispose() and only if it
            // exists; the base then releases its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.lblMessage = new System.Windows.Forms.Label();
            this.lstAvailableLogs = new System.Windows.Forms.ListView();
            this.colDate = new System.Windows.Forms.ColumnHeader();
            this.colExists = new System.Windows.Forms.ColumnHeader();
            this.pnlControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(28, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(145, 20);
            this.lblTitle.Text = "Download Logs";
            // 
            // pnlControls
            // 
            this.pnlControls.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
            this.pnlControls.BackColor = System.Drawing.SystemColors.Control;
            this.pnlControls.Controls.Add(this.lblMessage);
            this.pnlControls.Controls.Add(this.lstAvailableLogs);
            this.pnlControls.Location = new System.Drawing.Point(0, 23);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(212, 164);
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
            this.lblMessage.Location = new System.Drawing.Point(4, 111);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(205, 53);
            this.lblMessage.Text = "Check next to log date to create off-duty log";
            // 
            // lstAvailableLogs
            // 
            this.lstAvailableLogs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)));
            this.lstAvailableLogs.CheckBoxes = true;
            this.lstAvailableLogs.Columns.Add(this.colDate);
            this.lstAvailableLogs.Columns.Add(this.colExists);
            this.lstAvailableLogs.Location = new System.Drawing.Point(3, 3);
            this.lstAvailableLogs.Name = "lstAvailableLogs";
            this.lstAvailableLogs.Size = new System.Drawing.Size(205, 105);
            this.lstAvailableLogs.TabIndex = 1;
            this.lstAvailableLogs.View = System.Windows.Forms.View.Details;
            // 
            // colDate
            // 
            this.colDate.Text = "Log Date";
            this.colDate.Width = 90;
            // 
            // colExists
            // 
            this.colExists.Text = "Exists";
            this.colExists.Width = 90;
            // 
            // DownloadLogs
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.pnlControls);
            this.Controls.Add(this.lblTitle);
            this.IsAnchoredToActions = true;
            this.Name = "DownloadLogs";
            this.Size = new System.Drawing.Size(212, 187);
            this.VisibleColumns = 30;
            this.VisibleRows = 10;
            this.pnlControls.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Panel pnlControls;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.ListView lstAvailableLogs;
        private System.Windows.Forms.ColumnHeader colDate;
        private System.Windows.Forms.ColumnHeader colExists;

        #endregion

        #endregion
    }
}
