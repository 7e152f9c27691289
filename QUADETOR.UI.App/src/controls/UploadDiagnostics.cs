/*
 * Offers four actions: upload the diagnostic package through FileUploadController, clear the
 * EOBR's diagnostics, clear the application's diagnostics, and go back to the ucRodsEntry screen.
 * The upload call does not return until it ends, so progress reaches the screen only through
 * UploadDiagnostics_OnFileUpload, which turns each event into message text and a bar position.
 * Each clear asks for confirmation first and reports the controller's true or false result in
 * lblMessage. Exceptions from any action go to HandleException.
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
    /// Uploads the diagnostic package (error log and database) to the office with a progress
    /// bar, and clears the EOBR's or the application's diagnostic logs.
    /// </summary>
    public class UploadDiagnostics : BaseUserControl
    {
        private IContainer components;
        private Label lblTitle;
        private Label lblMessage;
        private ProgressBar progressBar;

        public UploadDiagnostics()
        {
            InitializeComponent();
        }

        protected FileUploadController MyController
        {
            get { return (FileUploadController)Controller; }
        }

        protected override void InitController()
        {
            base.InitController();
            Controller = new FileUploadController();
        }

        protected override void LoadControls()
        {
            base.LoadControls();

            // These reset on every load, not just the first, so coming back to this screen starts
            // with a hidden, empty bar and the default prompt.
            progressBar.Visible = false;
            progressBar.Value = 0;
            lblMessage.Text = "Select an action.";

            if (!HasAlreadyBeenLoaded)
            {
                // The title and message are restyled bold only while HasAlreadyBeenLoaded is
                // false.
                Font oldFont = lblTitle.Font;
                lblTitle.Font = new Font(oldFont.Name, oldFont.Size, FontStyle.Bold);
                lblMessage.Font = new Font(oldFont.Name, oldFont.Size, FontStyle.Bold);
            }
        }

        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> actionItems = new List<ActionItem>();

                ActionItem action = new ActionItem();
                action.Text = "Upload";
                action.Handler = btnUpload_Click;
                actionItems.Add(action);

                action = new ActionItem();
                action.Text = "Clear EOBR Diagnostics";
                action.Handler = btnClearEobr_Click;
                actionItems.Add(action);

                action = new ActionItem();
                action.Text = "Clear App Diagnostics";
                action.Handler = btnClearApp_Click;
                actionItems.Add(action);

                action = new ActionItem();
                action.Text = "Done";
                action.Width = 60;
                action.Handler = btnClose_Click;
                action.ActionItemStyle = ActionItem.ActionItemStyleEnum.Control;
                actionItems.Add(action);
                return actionItems;
            }
        }

        /// <summary>
        /// The upload runs on the UI thread and raises its progress there, so each event repaints
        /// before the next block is sent.
        /// </summary>
        private void UploadDiagnostics_OnFileUpload(object sender, FileUploadEventArgs e)
        {
            lblMessage.Text = e.Message;
            // An event whose MaxSize is zero or less only changes the text and leaves the bar
            // where it was.
            if (e.MaxSize > 0)
            {
                // Maximum is set before Value because ProgressBar rejects a Value above Maximum.
                // Math.Min clamps any overshoot: MaxSize 40000 with TotalSent 40960 gives Value
                // 40000.
                progressBar.Maximum = (int)e.MaxSize;
                progressBar.Value = (int)Math.Min(e.TotalSent, e.MaxSize);
            }
            // Lets the label and bar repaint now, while the upload still holds this thread.
            Application.DoEvents();
        }

        private void btnUpload_Click(object sender, EventArgs e)
        {
            lblMessage.Text = "Uploading diagnostic info...";
            // Zeroed before the call so that a repeated upload starts from an empty bar.
            progressBar.Value = 0;
            progressBar.Visible = true;
            // Disabled so a second tap cannot start another upload while this one runs.
            EnableActionItem("Upload", false);
            // Pumps messages so the new text, the visible bar and the disabled action are painted
            // before the blocking upload begins.
            Application.DoEvents();

            try
            {
                // The controller reports a failed upload by returning false and an error by
                // throwing; the two paths leave different messages.
                bool uploaded;
                using (CursorManager.ShowWaitCursor())
                {
                    uploaded = MyController.UploadDiagnosticPackage(UploadDiagnostics_OnFileUpload);
                }
                // No progress event is raised without a network, so the message is set here.
                if (!uploaded)
                {
                    lblMessage.Text = "Upload failed. Check the network connection and try again.";
                }
            }
            catch (ApplicationException aex)
            {
                HandleException(aex);
                // Set after HandleException, so this text replaces whatever the last progress
                // event wrote.
                lblMessage.Text = "Error occurred.";
            }
            catch (Exception ex)
            {
                HandleException(ex);
                lblMessage.Text = "Error occurred.";
            }
            // Reached after success, after a false result and after a caught exception, so Upload
            // is enabled again in each case.
            EnableActionItem("Upload", true);
        }

        private void btnClearEobr_Click(object sender, EventArgs e)
        {
            try
            {
                // Declining the confirmation leaves the logs and the message unchanged.
                if (ShowConfirmationMessage("Clear the EOBR error logs and statistics?"))
                {
                    bool cleared;
                    using (CursorManager.ShowWaitCursor())
                    {
                        // A false result is reported only in lblMessage; only thrown exceptions go
                        // to HandleException.
                        cleared = MyController.ClearEobrDiagnostics();
                    }
                    lblMessage.Text = cleared ? "EOBR diagnostics cleared." : "Unable to clear EOBR diagnostics.";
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

        private void btnClearApp_Click(object sender, EventArgs e)
        {
            try
            {
                if (ShowConfirmationMessage("Clear the application's error log?"))
                {
                    bool cleared;
                    using (CursorManager.ShowWaitCursor())
                    {
                        // Follows the same flow as the EOBR clear, applied to the application's
                        // log through ClearQuadetorDiagnostics.
                        cleared = MyController.ClearQuadetorDiagnostics();
                    }
                    lblMessage.Text = cleared ? "App diagnostics cleared." : "Unable to clear app diagnostics.";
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

        private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    // Reuses the ucRodsEntry control when FindControl finds one, or else creates a
                    // new RodsEntry, the same return path that SwitchUser takes.
                    string name = "ucRodsEntry";
                    BaseUserControl control = FindControl(name);
                    if (control == null)
                    {
                        control = new RodsEntry();
                    }
                    ShowNextControlOnForm(control, name);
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

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Positions and sizes are in pixels at 131 DPI and are scaled to the device's DPI by
        /// AutoScaleMode.Dpi.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.lblMessage = new Label();
            this.progressBar = new ProgressBar();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new Point(3, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(205, 20);
            this.lblTitle.Text = "Upload Diagnostic Info";
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new Point(3, 30);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(205, 60);
            // 
            // progressBar
            // 
            this.progressBar.Location = new Point(3, 95);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(205, 20);
            // 
            // UploadDiagnostics
            // 
            this.AutoScaleDimensions = new SizeF(131F, 131F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.lblTitle);
            this.Name = "UploadDiagnostics";
            this.Size = new Size(211, 176);
            this.ResumeLayout(false);
        }
    }
}
