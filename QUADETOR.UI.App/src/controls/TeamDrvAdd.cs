/*
 * Provides the screen for starting a team driver: the user enters an employee code and a display
 * name, can fetch the name over the network, and either picks a start time or checks "Team at
 * start of log". LoadControls resets the inputs each time the screen loads. The OK action runs
 * Save, which runs Validate and then asks TeamDriverController to record the start. OK and Cancel
 * both hand the form back to the ucRodsEntry control through Return. Every controller call goes
 * through MyController, which depends on InitController having set Controller.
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
    public class TeamDrvAdd : BaseUserControl
    {
        private IContainer components;
        private Label lblTitle;
        private Label label1;
        private TextBox txtEmpCode;
        private TextBox txtName;
        private Label label2;
        private DateTimePicker dteStartTime;
        private CheckBox chkStart;

        public TeamDrvAdd()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Casts the base Controller, which holds a TeamDriverController only once InitController
        /// below has replaced it.
        /// </summary>
        protected TeamDriverController MyController
        {
            get { return (TeamDriverController)this.Controller; }
        }

        protected override void InitController()
        {
            base.InitController();
            // Assigned after the base call so this controller replaces whatever
            // base.InitController set.
            this.Controller = new TeamDriverController();
        }

        protected override void LoadControls()
        {
            base.LoadControls();
            try
            {
                // Inputs are cleared on every load, so coming back to this screen never shows the
                // previous entry; the picker starts at the controller's current home-terminal
                // clock time.
                txtEmpCode.Text = null;
                txtName.Text = null;
                chkStart.Checked = false;
                dteStartTime.Value = MyController.CurrentClockHomeTerminalTime;
                dteStartTime.ShowUpDown = true;
                // Download looks the name up over the network, so its action is disabled while
                // MyController.IsNetworkAvailable is false.
                EnableActionItem("Download", MyController.IsNetworkAvailable);
                txtEmpCode.Focus();
            }
            catch (ApplicationException ex)
            {
                HandleException(ex);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            // Fonts are rebuilt only on the first load, because each line creates new Font objects
            // from lblTitle's font.
            if (!HasAlreadyBeenLoaded)
            {
                Font font = lblTitle.Font;
                lblTitle.Font = new Font(font.Name, font.Size, FontStyle.Bold);
                label1.Font = new Font(font.Name, font.Size, FontStyle.Bold);
                label2.Font = new Font(font.Name, font.Size, FontStyle.Bold);
                chkStart.Font = new Font(font.Name, font.Size, FontStyle.Regular);
            }
        }

        /// <summary>
        /// Builds three action items on each get: OK and Cancel, each 60 wide, and Download, which
        /// LoadControls enables or disables by its text "Download".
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
                item.Width = 60;
                item.ActionItemStyle = ActionItem.ActionItemStyleEnum.Actions;
                items.Add(item);
                item = new ActionItem();
                item.Text = "Download";
                item.Handler = new EventHandler(btnDownload_Click);
                item.ActionItemStyle = ActionItem.ActionItemStyleEnum.Control;
                items.Add(item);
                item = new ActionItem();
                item.Text = "Cancel";
                item.Handler = new EventHandler(btnCancel_Click);
                item.Width = 60;
                item.ActionItemStyle = ActionItem.ActionItemStyleEnum.Control;
                items.Add(item);
                return items;
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: both fields must be non-empty, then
        /// the code must be at most 11 and the name at most 50 characters, then the controller's
        /// ValidateStart runs. For example, a 12-character code fails the second check, so
        /// ValidateStart is never called. A non-empty ValidateStart message is not fatal: it is
        /// shown with a question appended, and the user's answer becomes the result.
        /// </summary>
        private bool Validate(string empCode, string displayName, DateTime startTime)
        {
            bool bRet = true;
            if (empCode.Length == 0 || displayName.Length == 0)
            {
                ShowError("Both Employee Code and Display Name fields are required.");
                bRet = false;
            }
            else if (empCode.Length > 11 || displayName.Length > 50)
            {
                ShowError("Either the Employee Code or Display Name field is too long.");
                bRet = false;
            }
            else
            {
                string sRet = MyController.ValidateStart(empCode, displayName, startTime);
                if (sRet != null && sRet.Length > 0)
                {
                    sRet += "\n\nOK to change start time?";
                    bRet = ShowConfirmationMessage(sRet);
                }
            }
            return bRet;
        }

        /// <summary>
        /// Returns true only when Validate passes and StartTeamDriver returns without throwing;
        /// controller exceptions propagate to btnOK_Click.
        /// </summary>
        private bool Save()
        {
            bool bRet = false;
            string empCode = txtEmpCode.Text;
            string name = txtName.Text;
            // When the checkbox is checked, the picker is ignored and DateTime.MinValue is sent as
            // the start time to both ValidateStart and StartTeamDriver.
            DateTime startTime = DateTime.MinValue;
            if (!chkStart.Checked)
            {
                startTime = dteStartTime.Value;
            }
            if (Validate(empCode, name, startTime))
            {
                using (CursorManager.ShowWaitCursor())
                {
                    MyController.StartTeamDriver(empCode, name, startTime);
                    bRet = true;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Reuses the control named ucRodsEntry if FindControl returns one, and creates a new
        /// RodsEntry only when none is found.
        /// </summary>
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

        /// <summary>
        /// Disables the picker while the box is checked, matching Save, which ignores the picker in
        /// that case.
        /// </summary>
        private void chkStart_CheckStateChanged(object sender, EventArgs e)
        {
            dteStartTime.Enabled = !chkStart.Checked;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Return runs only after a successful save, so a failed check or a declined
                // confirmation leaves the user here with the inputs intact.
                bool bRet = Save();
                 if (bRet)
                 {
                     using (CursorManager.ShowWaitCursor())
                     {
                         Return();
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

        private void btnDownload_Click(object sender, EventArgs e)
        {
            try
            {
                // The lookup needs a code, so an empty box shows an error and the controller is
                // not called.
                if (txtEmpCode.TextLength > 0)
                {
                    string empCode, displayName;
                    using (CursorManager.ShowWaitCursor())
                    {
                        empCode = txtEmpCode.Text;
                        displayName = MyController.DownloadEmployeeName(empCode);
                        if (string.IsNullOrEmpty(displayName))
                        {
                            ShowMessage(string.Format("Employee not found for code '{0}'.", empCode));
                        }
                        // The name box is replaced by the result even when the lookup found
                        // nothing, so a previously typed name is cleared after the not-found
                        // message.
                        txtName.Text = displayName;
                    }
                }
                else
                {
                    ShowError("Employee code must be filled in first.");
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
        /// Sets the tab order to code, name, checkbox, picker, and wires chkStart's
        /// CheckStateChanged to chkStart_CheckStateChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.label1 = new Label();
            this.txtEmpCode = new TextBox();
            this.txtName = new TextBox();
            this.label2 = new Label();
            this.dteStartTime = new DateTimePicker();
            this.chkStart = new CheckBox();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new Point(39, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(160, 20);
            this.lblTitle.Text = "Start Team Driver";
            // 
            // label1
            // 
            this.label1.Location = new Point(5, 20);
            this.label1.Name = "label1";
            this.label1.Size = new Size(160, 20);
            this.label1.Text = "Employee Code";
            // 
            // txtEmpCode
            // 
            this.txtEmpCode.Location = new Point(5, 44);
            this.txtEmpCode.Name = "txtEmpCode";
            this.txtEmpCode.Size = new Size(160, 30);
            this.txtEmpCode.TabIndex = 1;
            // 
            // txtName
            // 
            this.txtName.Location = new Point(5, 100);
            this.txtName.Name = "txtName";
            this.txtName.Size = new Size(160, 30);
            this.txtName.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.Location = new Point(5, 77);
            this.label2.Name = "label2";
            this.label2.Size = new Size(160, 20);
            this.label2.Text = "Display Name";
            // 
            // dteStartTime
            // 
            this.dteStartTime.CustomFormat = "hh:mm tt";
            this.dteStartTime.Format = DateTimePickerFormat.Custom;
            this.dteStartTime.Location = new Point(5, 162);
            this.dteStartTime.Name = "dteStartTime";
            this.dteStartTime.Size = new Size(125, 29);
            this.dteStartTime.TabIndex = 4;
            // 
            // chkStart
            // 
            this.chkStart.Location = new Point(5, 136);
            this.chkStart.Name = "chkStart";
            this.chkStart.Size = new Size(171, 20);
            this.chkStart.TabIndex = 3;
            this.chkStart.Text = "Team at start of log";
            this.chkStart.CheckStateChanged += new EventHandler(this.chkStart_CheckStateChanged);
            // 
            // TeamDrvAdd
            // 
            this.AutoScaleDimensions = new SizeF(131F, 131F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.chkStart);
            this.Controls.Add(this.dteStartTime);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtEmpCode);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblTitle);
            this.Name = "TeamDrvAdd";
            this.Size = new Size(196, 206);
            this.ResumeLayout(false);
        }
    }
}
