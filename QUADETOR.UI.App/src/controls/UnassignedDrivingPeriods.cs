/*
 * Shows the current log's unclaimed driving periods as checkable rows of start time, stop time,
 * distance and unit identifier, and lets the driver claim some of them. LoadControls fetches the
 * periods from UnassignedPeriodController and keeps them in _unclaimedDrivingPeriods, so each
 * row's index maps back to its period. The Claim action copies every row's check state into
 * IsClaimed, passes the whole list back to the controller, and Return then opens EditLogLocations
 * if anything was claimed, otherwise RodsEntry. Done returns to RodsEntry without calling the
 * controller. Claim is enabled only when there are periods to show.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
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
    public class UnassignedDrivingPeriods : BaseUserControl
    {
        /// <summary>
        /// Null until LoadControls runs, and it stays null when the controller returns null.
        /// </summary>
        private List<UnclaimedDrivingPeriod> _unclaimedDrivingPeriods = null;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Panel pnlControls;
        private System.Windows.Forms.Label lblInstructions;
        private System.Windows.Forms.ListView lstDrivingPeriods;
        private System.Windows.Forms.ColumnHeader colStart;
        private System.Windows.Forms.ColumnHeader colEnd;
        private System.Windows.Forms.ColumnHeader colIdentifier;
        private System.Windows.Forms.ColumnHeader colDist;

        /// <summary>
        /// UnassignedDrivingPeriods constructor.
        /// </summary>
        public UnassignedDrivingPeriods()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cast holds because InitController assigns an UnassignedPeriodController to
        /// Controller.
        /// </summary>
        protected UnassignedPeriodController MyController
        {
            get { return (UnassignedPeriodController)this.Controller; }
        }

        protected override void InitController()
        {
            base.InitController();
            // Set after base.InitController, so any controller the base set is replaced by this
            // one.
            this.Controller = new UnassignedPeriodController();
        }

        protected override void LoadControls()
        {
            base.LoadControls();

            //clear out any existing view
            lstDrivingPeriods.Items.Clear();
            // May return null or an empty list, and both are handled as having nothing to claim.
            _unclaimedDrivingPeriods = MyController.GetUnclaimedDrivingPeriodsForCurrentLog();
            
            // Null and an empty list take the same path, so the list stays empty and Claim is
            // disabled.
            if (_unclaimedDrivingPeriods != null && _unclaimedDrivingPeriods.Count > 0)
            {
                // The action is found by its text, which has to match the "Claim" entry built in
                // ActionItems.
                EnableActionItem("Claim", true);
                // Checkboxes are turned on only when there are rows to claim.
                lstDrivingPeriods.CheckBoxes = true;
                // Created on each load only to read the distance unit setting.
                EmployeeLogController empController = new EmployeeLogController();

                foreach (var unassignedDrivingPeriod in _unclaimedDrivingPeriods)
                {
                    var displayPeriod = unassignedDrivingPeriod.UnassignedDrivingPeriod;
                    // The distance is taken from the period as stored and converted only for
                    // display; the period object itself is not changed.
                    Decimal distance = displayPeriod.Distance;
                    if (empController.DisplayDistanceAsKilometers)
                    {
                        // Converts miles to kilometres; for example, 10 miles becomes 16.09344 km
                        // and is shown as "16.1".
                        distance = distance*UI.Controller.Configuration.Globals.MILESTOKILOMETERS;
                    }

                    //lets go ahead and create it here
                    lstDrivingPeriods.Items.Add(new ListViewItem(new string[] { displayPeriod.StartTime.ToShortTimeString(), displayPeriod.StopTime.ToShortTimeString(), distance.ToString("###.0"), displayPeriod.EobrIdentifier }));

                }
                // colDist is left out of auto-sizing and keeps its designer width.
                colStart.Width = -1;
                colEnd.Width = -1;
                // A width of -1 sizes each column to its widest cell text.
                colIdentifier.Width = -1;
                // Focus moves to the list only when it has rows to pick.
                lstDrivingPeriods.Focus();
            }
            else
            {
                // No unassigned driving periods
                EnableActionItem("Claim", false);
            }

            // Done only on the first load because each run shrinks the panel by the button panel
            // height again; Win32 is excluded from this shrink.
            if (!HasAlreadyBeenLoaded && UI.Controller.Configuration.Globals.HardwarePlatform != HardwarePlatformId.Win32)
            { pnlControls.Size = new Size(pnlControls.Width, pnlControls.Height - ButtonPanel.Height); }

            // The new fonts are built only on the first load, from lblTitle's font at that time.
            if (!HasAlreadyBeenLoaded)
            {
                //set control fonts manually (form designer was buggy when saving)
                Font oldFont = lblTitle.Font;
                lblTitle.Font = new System.Drawing.Font(oldFont.Name, oldFont.Size, FontStyle.Bold);
                lblInstructions.Font = new System.Drawing.Font(oldFont.Name, oldFont.Size, FontStyle.Bold);
                lstDrivingPeriods.Font = new System.Drawing.Font(oldFont.Name, oldFont.Size, FontStyle.Regular);
            }

        }

        /// <summary>
        /// Claim comes first and Done second; neither sets a style, so both keep ActionItem's
        /// default.
        /// </summary>
        protected override List<QUADETOR.UI.App.Share.ActionItem> ActionItems
        {
            get
            {
                List<QUADETOR.UI.App.Share.ActionItem> actionItems = new List<QUADETOR.UI.App.Share.ActionItem>();

                ActionItem action = new ActionItem();
                action.Text = "Claim";
                action.Handler = btnOK_Click;
                actionItems.Add(action);

                action = new ActionItem();
                action.Text = "Done";
				action.Handler = btnCancel_Click;
                actionItems.Add(action);

                return actionItems;
            }
        }

        /// <summary>
        /// After a claim the driver goes to the location editor, presumably so the newly added
        /// driving can be given locations; otherwise the driver goes back to log entry.
        /// </summary>
        private void Return(bool isChanged)
        {
            string name;
            BaseUserControl control;
            // For example, with three rows of which only the second is checked, isChanged is true
            // and the driver lands on EditLogLocations.
            if (isChanged)
            {
                name = "ucEditLogLocations";
                control = FindControl(name);
                if (control == null)
                {
                    control = new EditLogLocations();
                }
                ShowNextControlOnForm(control, name);
            }
            else
            {
                name = "ucRodsEntry";
                control = FindControl(name);
                if (control == null)
                {
                    control = new RodsEntry();
                }
                ShowNextControlOnForm(control, name);
            }
        }

        #region Events 

        /// <summary>
        /// Handler for the Claim action; the check states are read only here, since the list has no
        /// ItemCheck handler.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    bool isChanged = false;
                    foreach (ListViewItem item in lstDrivingPeriods.Items)
                    {
                        // item.Index lines up with _unclaimedDrivingPeriods because the rows were
                        // added in list order.
                        UnclaimedDrivingPeriod drivingPeriod = _unclaimedDrivingPeriods[item.Index];
                        // Every period is written, so unchecked rows are explicitly marked as not
                        // claimed.
                        drivingPeriod.IsClaimed = item.Checked;
                        // Once a claimed row is found the flag stays true; for rows unchecked,
                        // checked, unchecked it becomes true at the second row.
                        if (!isChanged && drivingPeriod.IsClaimed)
                            isChanged = true;
                    }
                    // The whole list goes to the controller, including periods that were left
                    // unclaimed.
                    MyController.ProcessClaimedDrivingPeriods(_unclaimedDrivingPeriods);
                    // Navigation happens only after the controller has processed the list, so a
                    // failure there leaves the driver on this screen.
                    Return(isChanged);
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
        /// Nothing is written to IsClaimed and the controller is not called, so leaving through
        /// Done claims no periods.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    Return(false);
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

        #endregion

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
        /// Columns are added as Start, End, Dist, Unit, matching the order of the strings each row
        /// is built from in LoadControls.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.lblInstructions = new System.Windows.Forms.Label();
            this.lstDrivingPeriods = new System.Windows.Forms.ListView();
            this.colStart = new System.Windows.Forms.ColumnHeader();
            this.colEnd = new System.Windows.Forms.ColumnHeader();
            this.colDist = new System.Windows.Forms.ColumnHeader();
            this.colIdentifier = new System.Windows.Forms.ColumnHeader();
            this.pnlControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(10, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(237, 20);
            this.lblTitle.Text = "Unassigned Driving Periods";
            // 
            // pnlControls
            // 
            this.pnlControls.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.pnlControls.BackColor = System.Drawing.SystemColors.Control;
            this.pnlControls.Controls.Add(this.lblInstructions);
            this.pnlControls.Controls.Add(this.lstDrivingPeriods);
            this.pnlControls.Location = new System.Drawing.Point(0, 23);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(247, 168);
            // 
            // lblInstructions
            // 
            this.lblInstructions.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblInstructions.Location = new System.Drawing.Point(0, 117);
            this.lblInstructions.Name = "lblInstructions";
            this.lblInstructions.Size = new System.Drawing.Size(241, 51);
            this.lblInstructions.Text = "Use checkmarks to claim the driving period";
            // 
            // lstDrivingPeriods
            // 
            this.lstDrivingPeriods.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lstDrivingPeriods.Columns.Add(this.colStart);
            this.lstDrivingPeriods.Columns.Add(this.colEnd);
            this.lstDrivingPeriods.Columns.Add(this.colDist);
            this.lstDrivingPeriods.Columns.Add(this.colIdentifier);
            this.lstDrivingPeriods.Location = new System.Drawing.Point(2, 4);
            this.lstDrivingPeriods.Name = "lstDrivingPeriods";
            this.lstDrivingPeriods.Size = new System.Drawing.Size(242, 110);
            this.lstDrivingPeriods.TabIndex = 3;
            this.lstDrivingPeriods.View = System.Windows.Forms.View.Details;
            // 
            // colStart
            // 
            this.colStart.Text = "Start";
            this.colStart.Width = 60;
            // 
            // colEnd
            // 
            this.colEnd.Text = "End";
            this.colEnd.Width = 60;
            // 
            // colDist
            // 
            this.colDist.Text = "Dist";
            this.colDist.Width = 60;
            // 
            // colIdentifier
            // 
            this.colIdentifier.Text = "Unit";
            this.colIdentifier.Width = 60;
            // 
            // UnassignedDrivingPeriods
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.pnlControls);
            this.Controls.Add(this.lblTitle);
            this.IsAnchoredToActions = true;
            this.Name = "UnassignedDrivingPeriods";
            this.Size = new System.Drawing.Size(247, 191);
            this.VisibleColumns = 30;
            this.VisibleRows = 10;
            this.pnlControls.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
