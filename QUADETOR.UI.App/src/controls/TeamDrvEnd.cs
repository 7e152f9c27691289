/*
 * Provides the screen for ending a team driver. LoadControls fills a drop-down with the TeamDriver
 * objects the controller reports as available to end, and enables OK only when there is at least
 * one. OK reads the selected TeamDriver and takes the end time from the picker, or
 * DateTime.MinValue when "Stop team at end of log" is checked. It then calls ValidateEnd and
 * EndTeamDriver, both keyed by the driver's EmployeeCode. Unlike the start screen, a validation
 * message here is a hard error with no confirmation, and OK and Cancel both return to ucRodsEntry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using QUADETOR.UI.App.Share;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller;

namespace QUADETOR.UI.App.controls
{
    public class TeamDrvEnd : BaseUserControl
    {
        private IContainer components;
        private Label lblTitle;
        private Label label1;
        private ComboBox cboDriver;
        private DateTimePicker dteEndTime;
        private CheckBox chkStop;

        public TeamDrvEnd()
        {
            InitializeComponent();
        }

        protected TeamDriverController MyController
        {
            get { return (TeamDriverController)this.Controller; }
        }

        protected override void InitController()
        {
            base.InitController();
            this.Controller = new TeamDriverController();
        }

        protected override void LoadControls()
        {
            base.LoadControls();
            try
            {
                // The combo is cleared and refilled on every load, so it always reflects the
                // controller's current list.
                cboDriver.Items.Clear();
                List<TeamDriver> list = MyController.TeamDriversAvailableToBeEnded();
                if (list != null && list.Count > 0)
                {
                    foreach (TeamDriver team in list)
                    {
                        cboDriver.Items.Add(team);
                    }
                    // Preselecting the first driver gives OK a valid SelectedIndex from the start.
                    cboDriver.SelectedIndex = 0;
                    EnableActionItem("OK", true);
                }
                else
                {
                    // With a null or empty list, OK is disabled and Cancel is the only action
                    // left.
                    ShowError("No team drivers are currently available to be ended.");
                    EnableActionItem("OK", false);
                }
                chkStop.Checked = false;
                dteEndTime.Value = MyController.CurrentClockHomeTerminalTime;
                dteEndTime.ShowUpDown = true;
                cboDriver.Focus();
            }
            catch (ApplicationException ex)
            {
                HandleException(ex);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            // Fonts are rebuilt only on the first load, because each line creates new Font
            // objects.
            if (!HasAlreadyBeenLoaded)
            {
                Font font = lblTitle.Font;
                lblTitle.Font = new Font(font.Name, font.Size, FontStyle.Bold);
                label1.Font = new Font(font.Name, font.Size, FontStyle.Bold);
                chkStop.Font = new Font(font.Name, font.Size, FontStyle.Regular);
                cboDriver.Font = new Font(font.Name, font.Size, FontStyle.Regular);
            }
        }

        /// <summary>
        /// Two actions, OK and Cancel; LoadControls enables or disables OK by its text "OK".
        /// </summary>
        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> items = new List<ActionItem>();
                ActionItem item;
                item = new ActionItem();
                item.Text = "OK";
                item.Handler = new EventHandler(btnOK_Click);
                items.Add(item);
                item = new ActionItem();
                item.Text = "Cancel";
                item.Handler = new EventHandler(btnCancel_Click);
                items.Add(item);
                return items;
            }
        }

        private void Return()
        {
            string controlName = "ucRodsEntry";
            BaseUserControl control = FindControl(controlName);
            if (control == null)
            {
                control = new RodsEntry();
            }
            ShowNextControlOnForm(control, controlName);
        }

        private void chkStop_CheckStateChanged(object sender, EventArgs e)
        {
            dteEndTime.Enabled = !chkStop.Checked;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Guards the index lookup and the cast below when nothing is selected.
                if (cboDriver.SelectedIndex < 0)
                {
                    ShowError("Team driver must be selected.");
                    return;
                }
                // Items hold the TeamDriver objects themselves, so the cast recovers the full
                // record; DisplayMember only decides the text shown.
                TeamDriver teamDrv = (TeamDriver)cboDriver.Items[cboDriver.SelectedIndex];
                DateTime endTime = DateTime.MinValue;
                if (!chkStop.Checked)
                {
                    endTime = dteEndTime.Value;
                }
                // Any non-empty message from ValidateEnd is shown and aborts the action, so
                // nothing is ended.
                string sRet = MyController.ValidateEnd(teamDrv.EmployeeCode, endTime);
                if (sRet != null && sRet.Length > 0)
                {
                    ShowError(sRet);
                    return;
                }
                // EndTeamDriver runs before Return, so if it throws, the screen stays open and
                // HandleException reports the error.
                using (CursorManager.ShowWaitCursor())
                {
                    MyController.EndTeamDriver(teamDrv.EmployeeCode, endTime);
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

        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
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

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates a DropDownList combo that shows each TeamDriver's DisplayName, and wires
        /// chkStop's CheckStateChanged to the handler that disables the picker.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.label1 = new Label();
            this.cboDriver = new ComboBox();
            this.dteEndTime = new DateTimePicker();
            this.chkStop = new CheckBox();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new Point(39, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(179, 20);
            this.lblTitle.Text = "End Team Driver";
            // 
            // label1
            // 
            this.label1.Location = new Point(4, 23);
            this.label1.Name = "label1";
            this.label1.Size = new Size(160, 20);
            this.label1.Text = "Team Driver";
            // 
            // cboDriver
            // 
            this.cboDriver.DisplayMember = "DisplayName";
            this.cboDriver.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboDriver.Location = new Point(4, 47);
            this.cboDriver.Name = "cboDriver";
            this.cboDriver.Size = new Size(160, 22);
            this.cboDriver.TabIndex = 1;
            this.cboDriver.ValueMember = "EmployeeCode";
            // 
            // dteEndTime
            // 
            this.dteEndTime.CustomFormat = "hh:mm tt";
            this.dteEndTime.Format = DateTimePickerFormat.Custom;
            this.dteEndTime.Location = new Point(4, 101);
            this.dteEndTime.Name = "dteEndTime";
            this.dteEndTime.Size = new Size(125, 29);
            this.dteEndTime.TabIndex = 3;
            // 
            // chkStop
            // 
            this.chkStop.Location = new Point(4, 75);
            this.chkStop.Name = "chkStop";
            this.chkStop.Size = new Size(214, 20);
            this.chkStop.TabIndex = 2;
            this.chkStop.Text = "Stop team at end of log";
            this.chkStop.CheckStateChanged += new EventHandler(this.chkStop_CheckStateChanged);
            // 
            // TeamDrvEnd
            // 
            this.AutoScaleDimensions = new SizeF(131F, 131F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.chkStop);
            this.Controls.Add(this.dteEndTime);
            this.Controls.Add(this.cboDriver);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblTitle);
            this.Name = "TeamDrvEnd";
            this.Size = new Size(221, 180);
            this.ResumeLayout(false);
        }
    }
}
