/*
 * Sets a new password for the logged-in user through LoginController. The OK action rejects an
 * empty entry or a mismatch, runs the change under a wait cursor, and then calls Return. Return
 * picks the next screen from the hosting form. On MainApp it reuses or creates the log entry
 * control. In any other form it checks free space, then opens EOBR configuration or trip
 * information as new instances. Cancel goes straight to Return, but LoadControls disables it
 * outside MainApp.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUADETOR.UI.App.Share;
using QUADETOR.UI.Controller;

namespace QUADETOR.UI.App.controls
{
    /// <summary>
    /// Changes the current user's password. On MainApp it returns to the log entry screen; in the
    /// login dialog, where the server requires the change, it carries on with the login steps.
    /// </summary>
    public class ChangePassword : BaseUserControl
    {
        private IContainer components;
        private Label lblTitle;
        private Label label1;
        private TextBox txtPassword;
        private Label label2;
        private TextBox txtConfirm;

        public ChangePassword()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cast holds because InitController assigns a LoginController to Controller.
        /// </summary>
        protected LoginController MyController
        {
            get { return (LoginController)this.Controller; }
        }

        protected override void InitController()
        {
            base.InitController();
            // Set after the base initialisation, so this LoginController is the controller in use.
            this.Controller = new LoginController();
        }

        protected override void LoadControls()
        {
            base.LoadControls();

            // LoadControls runs on each launch, so both boxes are emptied and a reused instance
            // does not show the last typed password.
            txtPassword.Text = null;
            txtConfirm.Text = null;
            // In the login dialog the change is required, so it cannot be skipped.
            EnableActionItem("Cancel", ContainingForm is MainApp);
            txtPassword.Focus();

            // The bold fonts are made only on the first load; later launches keep the fonts
            // already set.
            if (!HasAlreadyBeenLoaded)
            {
                Font f = lblTitle.Font;
                lblTitle.Font = new Font(f.Name, f.Size, FontStyle.Bold);
                label1.Font = new Font(f.Name, f.Size, FontStyle.Bold);
                label2.Font = new Font(f.Name, f.Size, FontStyle.Bold);
            }
        }

        /// <summary>
        /// A new list is built on each get. The "Cancel" text is also the name LoadControls passes
        /// to EnableActionItem, so the two must stay equal.
        /// </summary>
        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> items = new List<ActionItem>();

                ActionItem item = new ActionItem();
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
        /// On MainApp goes back to the log entry screen. In the login dialog it goes on as the
        /// login screen does after a login: free space check, then EOBR configuration (main
        /// driver only, when needed) or trip information.
        /// </summary>
        private void Return()
        {
            if (ContainingForm is MainApp)
            {
                string controlName = "ucRodsEntry";
                // Reuses the log entry control kept by the form, or creates one if it was never
                // shown.
                BaseUserControl control = FindControl(controlName);
                if (control == null)
                {
                    control = new RodsEntry();
                }
                ShowNextControlOnForm(control, controlName);
            }
            else
            {
                // Low storage only brings up a message; the login steps go on either way.
                if (!MyController.VerifyAvailableFreeSpace())
                {
                    ShowMessage("Available storage space is low.\n\nPlease clean up and delete unnecessary files.");
                }

                // More than one logged-in user means this login was a team driver's.
                bool isTeamDriverLogin = MyController.LoggedInUserList.Count > 1;
                // EOBR configuration is shown only when this is not a team login and the
                // controller reports it is needed. Every other case goes to trip information.
                if (!isTeamDriverLogin && MyController.IsEobrConfigurationNeeded())
                {
                    ShowNextControlOnForm(new EobrConfig(), "ucEobrConfig");
                }
                else
                {
                    ShowNextControlOnForm(new TripInfo(), "ucTripInfo");
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                string password = txtPassword.Text;
                // Null or empty text is rejected before the match check, and focus returns to the
                // first box.
                if (string.IsNullOrEmpty(password))
                {
                    ShowError("New password must be entered.");
                    txtPassword.Focus();
                    return;
                }
                // On a mismatch only the confirm box is cleared, so the first entry stays and just
                // the repeat must be typed again.
                if (password != txtConfirm.Text)
                {
                    ShowError("Passwords do not match.");
                    txtConfirm.Text = null;
                    txtConfirm.Focus();
                    return;
                }

                bool changed;
                // The wait cursor covers only the controller call and is disposed before any
                // message box appears.
                using (CursorManager.ShowWaitCursor())
                {
                    changed = MyController.ChangePassword(password);
                }

                // When the change fails the screen stays open with both entries, so the user can
                // try again.
                if (changed)
                {
                    ShowMessage("Password changed.");
                    Return();
                }
                else
                {
                    ShowError("Unable to change password.");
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
                // Return can check free space and build the next screen, so it runs under the wait
                // cursor.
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

        private void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.label1 = new Label();
            this.txtPassword = new TextBox();
            this.label2 = new Label();
            this.txtConfirm = new TextBox();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new Point(39, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(179, 20);
            this.lblTitle.Text = "Change Password";
            // 
            // label1
            // 
            this.label1.Location = new Point(4, 26);
            this.label1.Name = "label1";
            this.label1.Size = new Size(169, 20);
            this.label1.Text = "New Password";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new Point(4, 49);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new Size(169, 30);
            this.txtPassword.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Location = new Point(4, 85);
            this.label2.Name = "label2";
            this.label2.Size = new Size(169, 20);
            this.label2.Text = "Confirm Password";
            // 
            // txtConfirm
            // 
            this.txtConfirm.Location = new Point(4, 108);
            this.txtConfirm.Name = "txtConfirm";
            this.txtConfirm.PasswordChar = '*';
            this.txtConfirm.Size = new Size(169, 30);
            this.txtConfirm.TabIndex = 2;
            // 
            // ChangePassword
            // 
            this.AutoScaleDimensions = new SizeF(131F, 131F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.txtConfirm);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblTitle);
            this.Name = "ChangePassword";
            this.Size = new Size(221, 180);
            this.ResumeLayout(false);
        }
    }
}
