/*
 * Checks for an application update when the control loads, lets the user download it while a
 * progress bar tracks it, then asks for confirmation and installs it, closing the containing form.
 * LoadControls resets the bar and calls CheckForUpdates, which enables either Download or Done
 * from the controller's answer. Download hands Updater_OnAppUpdateDownload to the controller as a
 * progress callback; that callback moves itself onto the UI thread, updates the bar and, on a
 * successful finish, starts Install. Done cancels a running download after confirmation and moves
 * the form to another control. Every controller call goes through MyController, which expects
 * InitController to have run.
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
    /// User control to download/install updates.
    /// </summary>
    public class Updater : BaseUserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.ProgressBar progressBar;

        /// <summary>
        /// Updater constructor.
        /// </summary>
        public Updater()
        {
            InitializeComponent();
        }

        protected AppUpdateController MyController
        {
            // The cast relies on InitController having stored an AppUpdateController; any other
            // type in Controller would throw InvalidCastException here.
            get { return (AppUpdateController)Controller; }
        }

        protected override void InitController()
        {
            base.InitController();
            // Assigned after the base call, so this instance replaces anything the base set and is
            // what MyController returns.
            Controller = new AppUpdateController();
        }

        protected override void LoadControls()
        {
            base.LoadControls();

            //initialize the progress bar
            progressBar.Visible = false;
            // Reset on every load so progress from an earlier visit is not shown before a new
            // download starts.
            progressBar.Value = 0;

            EnableActionItem("Download", false);
            EnableActionItem("Install", false);

            // Runs on every load, not only the first, so each visit to this control re-queries the
            // controller.
            CheckForUpdates();
           
            // Fonts are replaced only on the first load; both labels take the title's face and
            // size in bold, so repeated loads do not keep creating Font objects.
            if (!HasAlreadyBeenLoaded)
            {
                //make some of the font bold
                Font oldFont = lblTitle.Font;
                lblTitle.Font = new Font(oldFont.Name, oldFont.Size, FontStyle.Bold);
                lblMessage.Font = new Font(oldFont.Name, oldFont.Size, FontStyle.Bold);
            }
        }

        /// <summary>
        /// A fresh list is built on each read: Download uses the Actions style and Done the Control
        /// style at width 60, each wired to its private click handler.
        /// </summary>
        protected override List<QUADETOR.UI.App.Share.ActionItem> ActionItems
        {
            get
            {
                List<QUADETOR.UI.App.Share.ActionItem> actionItems = new List<QUADETOR.UI.App.Share.ActionItem>();

                ActionItem action = new ActionItem();
                action.Text = "Download";
                action.Handler = btnDownload_Click;
                action.ActionItemStyle = QUADETOR.UI.App.Share.ActionItem.ActionItemStyleEnum.Actions;
                actionItems.Add(action);

                action = new ActionItem();
                action.Text = "Done";
                action.Width = 60;
                action.Handler = btnClose_Click;
                action.ActionItemStyle = QUADETOR.UI.App.Share.ActionItem.ActionItemStyleEnum.Control;
                actionItems.Add(action);
                return actionItems;
            }
        }

        /// <summary>
        /// First check to see whether any updates are available, and if they are not, display message.
        /// </summary>
        private void CheckForUpdates()
        {
            lblMessage.Text = "Checking for updates...";
            // The update check below blocks the UI thread, so pending messages are pumped first to
            // let the label repaint.
            Application.DoEvents();

            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    // The result decides both the message text and which single action is enabled
                    // afterwards.
                    bool isUpdateAvailable = MyController.IsAppUpdateAvailable(false);

                    if (isUpdateAvailable)
                    {
                        string message = string.Format("Update to version {0} is available.", MyController.NewUpdateVersion);

                        if (MyController.IsFirmwareUpdateIncluded == true)
                        {
							message += "\nThis version will update the EOBR, and may take a few minutes to complete.";
                        }
                        lblMessage.Text = message;
                    }
                    else
                    {
                        lblMessage.Text = "No updates available.";
                    }

                    // Exactly one of the two is enabled: Download when an update exists, Done when
                    // none does. If the check throws, these lines are skipped and Download stays
                    // disabled from LoadControls.
                    EnableActionItem("Download", isUpdateAvailable);
                    EnableActionItem("Done", !isUpdateAvailable);

                }
            }
            catch (ApplicationException aex)
            {
                // Both catch blocks report the error the same way and leave the enabled actions
                // unchanged.
                HandleException(aex);
                lblMessage.Text = "Error occurred.";
            }
            catch (Exception ex)
            {
                HandleException(ex);
                lblMessage.Text = "Error occurred.";
            }
        }

        /// <summary>
        /// Download the updates.  This calls back to the supersetController.OnAppUpdateCallback for progress bar 
        /// updates.
        /// </summary>
        private void Download()
        {
			lblMessage.Text = "Downloading updates...";
            progressBar.Visible = true;
            // Disabled before the call so a second click cannot start another download.
            EnableActionItem("Download", false);
            Application.DoEvents();

            try
            {
                bool bValue;
                using (CursorManager.ShowWaitCursor())
                {
                    // A false result reports failure and enables Done; otherwise completion,
                    // success or failure, is handled in Updater_OnAppUpdateDownload.
                    bValue = MyController.DownloadUpdates(Updater_OnAppUpdateDownload);
                    if (!bValue)
                    {
						lblMessage.Text = "Error occurred downloading the update.";
                        EnableActionItem("Done", true);
                    }
                }
            }
            catch (ApplicationException aex)
            {
                HandleException(aex);
                EnableActionItem("Done", true);
            }
            catch (Exception ex)
            {
                HandleException(ex);
                EnableActionItem("Done", true);
            }
        }

        /// <summary>
        /// Perform the install of the updates.  This will cause the app to close and the installer to run.
        /// </summary>
        private void Install()
        {
            try
            {
				// Declining keeps the downloaded update uninstalled and only re-enables Done, so
				// the user can still leave this control.
				bool isInstall = ShowConfirmationMessage("The application must be closed in order to continue.\n\nIs it OK to shutdown?");
                if (isInstall)
                {
                    bool bValue = false;
                    using (CursorManager.ShowWaitCursor())
                    {
                        bValue = MyController.PerformInstall();
                    }
                    if (bValue)
                    {
                        // The form is closed with DialogResult.Cancel once PerformInstall reports
                        // true.
                        ContainingForm.Focus();
                        ContainingForm.DialogResult = DialogResult.Cancel;
                        ContainingForm.Close();
                    }
                }
                else
                {
                    EnableActionItem("Done", true);
                }
            }
            catch (ApplicationException aex)
            {
                HandleException(aex);
                EnableActionItem("Done", true);
            }
            catch (Exception ex)
            {
                HandleException(ex);
                EnableActionItem("Done", true);
            }
        }

        /// <summary>
        /// Handler for the Superset update controller when downloading updates.
        /// </summary>
        private delegate void AppUpdateController_OnAppUpdateCallback(object sender, AppUpdateEventArgs e);
        /// <summary>
        /// May be called off the UI thread. In that case it calls itself through Invoke on the UI
        /// thread and returns, so the controls below are only touched on the thread that owns them;
        /// ObjectDisposedException is ignored when the control is already gone.
        /// </summary>
        private void Updater_OnAppUpdateDownload(object sender, AppUpdateEventArgs e)
        {
            //trap threading (check to see if we need to invoke)
            if (this.InvokeRequired)
            {
                try
                {
                    AppUpdateController_OnAppUpdateCallback cb = new AppUpdateController_OnAppUpdateCallback(Updater_OnAppUpdateDownload);
                    Invoke(cb, sender, e);
                }
                catch (ObjectDisposedException) { /* ignore */ }
                return;
            }

            //handler:
            progressBar.Maximum = (int)e.MaxSize;
            progressBar.Value = (int)e.TotalReceived;
            if (e.HasDownloadCompleted)
            {
                EnableActionItem("Download", false);
                if (e.WasDownloadSuccessful)
                {
					lblMessage.Text = "Successfully downloaded the update.";
                    // Install starts straight from the callback on the UI thread, with no separate
                    // Install button press.
                    Install();
                }
                else
                {
					// A failed download leaves Download disabled; only Done is offered.
					lblMessage.Text = "Errors occurred during download.";
                    EnableActionItem("Done", true);
                }
            }
        }

        private void btnDownload_Click(object sender, EventArgs e)
        {
            //try to download updates
            Download();
        }

        private void btnInstall_Click(object sender, EventArgs e)
        {
            //try to run the installer
            Install();
        }

        /// <summary>
        /// Leaves the updater for another control, first asking to cancel any download still
        /// running.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                bool isClose = true;

                //make sure we want to close an update is downloading
                if (MyController.IsDownloadInProgress())
                {
                    // If the user refuses to cancel, isClose stays false and the control remains
                    // shown with the download running.
                    isClose = false;
                    bool isOk = ShowConfirmationMessage("Download is in progress.\n\nIs it OK to cancel the download?");
                    if (isOk)
                    {
                        MyController.CancelDownload();
                        isClose = true;
                    }
                }

                if (isClose)
                {
                    using (CursorManager.ShowWaitCursor())
                    {
                        string name;
                        BaseUserControl control;
                        // Under MainApp the next control is the one named ucRodsEntry, otherwise
                        // ucLogin; FindControl reuses an existing instance by name and a new one
                        // is made only when none is found.
                        if (ContainingForm is MainApp)
                        {
                            name = "ucRodsEntry";
                            control = FindControl(name);
                            if (control == null)
                            {
                                control = new RodsEntry();
                            }
                            ShowNextControlOnForm(control, name);
                        }
                        else
                        {
                            name = "ucLogin";
                            control = FindControl(name);
                            if (control == null)
                            {
                                control = new Login();
                            }
                            ShowNextControlOnForm(control, name);
                        }
                    }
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
        /// Disposes the designer container only when called from Dispose rather than a finalizer,
        /// then lets the base release the rest.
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
        /// Lays out the title, message label and progress bar; the message and bar are anchored
        /// left and right so they stretch with the control, which scales by DPI from a 131 design
        /// basis.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblMessage = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(39, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(139, 20);
            this.lblTitle.Text = "Updater";
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblMessage.Location = new System.Drawing.Point(4, 20);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(174, 59);
            this.lblMessage.Text = "<info>";
            // 
            // progressBar
            // 
            this.progressBar.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.progressBar.Location = new System.Drawing.Point(3, 82);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(169, 20);
            // 
            // Updater
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.lblTitle);
            this.Name = "Updater";
            this.Size = new System.Drawing.Size(181, 180);
            this.ResumeLayout(false);
        }
    }
}
