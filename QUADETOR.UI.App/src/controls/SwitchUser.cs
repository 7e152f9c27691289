/*
 * Lists the controller's logged-in users in two drop-downs, one for the active user and one for
 * the driver. It pre-selects the entries whose employee id matches the controller's current user
 * and designated driver. OK passes both chosen employee ids to TeamDriverSwitch and then shows the
 * ucRodsEntry screen; Cancel shows that screen without a switch. Every call goes through
 * MyController, which casts the Controller that InitController sets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUADETOR.UI.App.Share;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Share;

namespace QUADETOR.UI.App.controls
{
    /// <summary>
    /// Picks, among the users logged in on this device, whose log is shown (the active user) and
    /// who drives, then returns to the log entry screen.
    /// </summary>
    public class SwitchUser : BaseUserControl
    {
        private IContainer components;
        private Label lblTitle;
        private Label label1;
        private ComboBox cboUser;
        private Label label2;
        private ComboBox cboDriver;

        public SwitchUser()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Casts the base Controller to the type InitController assigns; any other controller type
        /// there would make this cast throw InvalidCastException.
        /// </summary>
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
                // Both lists are rebuilt on each load, so users who logged in or out since the
                // last visit show up or drop out. Clearing also resets each selection to -1, which
                // stays if no user matches below.
                cboUser.Items.Clear();
                cboDriver.Items.Clear();
                // Items are KeyValuePair entries: the name is shown, the user is the value.
                cboUser.DisplayMember = "Key";
                cboDriver.DisplayMember = "Key";
                foreach (User user in MyController.LoggedInUserList)
                {
                    // The full name is shown when present; a null or empty full name falls back to
                    // the username.
                    string name = user.Credentials.EmployeeFullName;
                    if (string.IsNullOrEmpty(name))
                    {
                        name = user.Credentials.Username;
                    }
                    KeyValuePair<string, User> item = new KeyValuePair<string, User>(name, user);
                    cboUser.Items.Add(item);
                    cboDriver.Items.Add(item);
                    // Matching is by EmployeeId, not by object identity. The item just added is
                    // last, so its index is Count - 1. If two listed users share an id, the later
                    // one ends up selected.
                    if (MyController.CurrentUser != null && user.Credentials.EmployeeId == MyController.CurrentUser.Credentials.EmployeeId)
                    {
                        cboUser.SelectedIndex = cboUser.Items.Count - 1;
                    }
                    if (MyController.CurrentDesignatedDriver != null && user.Credentials.EmployeeId == MyController.CurrentDesignatedDriver.Credentials.EmployeeId)
                    {
                        cboDriver.SelectedIndex = cboDriver.Items.Count - 1;
                    }
                }
                cboUser.Focus();
            }
            catch (ApplicationException ex)
            {
                HandleException(ex);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            // Fonts are rebuilt from the title's family and size, bold for the labels and regular
            // for the drop-downs. This runs only while HasAlreadyBeenLoaded is false.
            if (!HasAlreadyBeenLoaded)
            {
                Font font = lblTitle.Font;
                lblTitle.Font = new Font(font.Name, font.Size, FontStyle.Bold);
                label1.Font = new Font(font.Name, font.Size, FontStyle.Bold);
                label2.Font = new Font(font.Name, font.Size, FontStyle.Bold);
                cboUser.Font = new Font(font.Name, font.Size, FontStyle.Regular);
                cboDriver.Font = new Font(font.Name, font.Size, FontStyle.Regular);
            }
        }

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

        /// <summary>
        /// Reuses the ucRodsEntry control when FindControl returns one, or else creates a new
        /// RodsEntry. It then hands the control and that name to ShowNextControlOnForm; both OK,
        /// after a switch, and Cancel end here.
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

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // An index stays -1 when nothing matched at load and the user picked nothing; the
                // error is shown and no switch is made.
                if (cboUser.SelectedIndex < 0 || cboDriver.SelectedIndex < 0)
                {
                    ShowError("User and driver must be selected.");
                    return;
                }
                // Both drop-downs use DropDownList style, so a selected item is always one of the
                // KeyValuePair entries added at load and the cast holds.
                User activeUser = ((KeyValuePair<string, User>)cboUser.SelectedItem).Value;
                User driver = ((KeyValuePair<string, User>)cboDriver.SelectedItem).Value;
                using (CursorManager.ShowWaitCursor())
                {
                    // If TeamDriverSwitch throws, Return is skipped and the screen stays open with
                    // the exception handled below, so the user can pick again or cancel.
                    MyController.TeamDriverSwitch(activeUser.Credentials.EmployeeId, driver.Credentials.EmployeeId);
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
        /// Positions and sizes are in pixels at 131 DPI; AutoScaleMode.Dpi scales them to the
        /// device's DPI.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.label1 = new Label();
            this.cboUser = new ComboBox();
            this.label2 = new Label();
            this.cboDriver = new ComboBox();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new Point(39, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(179, 20);
            this.lblTitle.Text = "Switch User";
            // 
            // label1
            // 
            this.label1.Location = new Point(4, 23);
            this.label1.Name = "label1";
            this.label1.Size = new Size(160, 20);
            this.label1.Text = "Active User";
            // 
            // cboUser
            // 
            this.cboUser.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboUser.Location = new Point(4, 47);
            this.cboUser.Name = "cboUser";
            this.cboUser.Size = new Size(160, 22);
            this.cboUser.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Location = new Point(4, 75);
            this.label2.Name = "label2";
            this.label2.Size = new Size(160, 20);
            this.label2.Text = "Driver";
            // 
            // cboDriver
            // 
            this.cboDriver.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboDriver.Location = new Point(4, 99);
            this.cboDriver.Name = "cboDriver";
            this.cboDriver.Size = new Size(160, 22);
            this.cboDriver.TabIndex = 2;
            // 
            // SwitchUser
            // 
            this.AutoScaleDimensions = new SizeF(131F, 131F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.cboDriver);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cboUser);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblTitle);
            this.Name = "SwitchUser";
            this.Size = new Size(221, 180);
            this.ResumeLayout(false);
        }
    }
}
