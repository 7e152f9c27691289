/*
 * Lets the driver type the dashboard odometer and calibrates the EOBR odometer to it through
 * EobrConfigController. LoadControls asks the controller for the current dashboard reading, fills
 * in the box and enables OK only when the device answers. OK checks the input, asks the controller
 * whether the stored offset still fits, and then runs either the offset or the multiplier
 * calibration. OK and Cancel both finish in Return, which swaps in the ucRodsEntry control inside
 * MainApp and otherwise closes the hosting form with DialogResult.OK.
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
    /// Calibrates the EOBR odometer to the dashboard odometer the driver reads off the truck. On
    /// MainApp it returns to the log entry screen; in the login dialog it ends the login, as
    /// TripInfo does.
    /// </summary>
    public class OdometerCalibration : BaseUserControl
    {
        private IContainer components;
        private Label lblTitle;
        private Label label1;
        private TextBox txtOdometer;
        private Label lblMessage;

        public OdometerCalibration()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cast relies on InitController having set Controller to an EobrConfigController.
        /// </summary>
        protected EobrConfigController MyController
        {
            get { return (EobrConfigController)Controller; }
        }

        protected override void InitController()
        {
            base.InitController();
            Controller = new EobrConfigController();
        }

        protected override void LoadControls()
        {
            base.LoadControls();
            try
            {
                // -1 means the EOBR is offline; 0 means it has no calibration values yet.
                decimal odometer = MyController.CalculateDashboardOdometer();
                // Any negative value counts as offline. A value of 0 counts as online, so OK stays
                // enabled and the box is left blank for the driver to fill.
                bool isOnline = odometer >= 0;
                // The "0" format rounds to whole units, so 48213.6 shows as 48214.
                txtOdometer.Text = (odometer > 0) ? odometer.ToString("0") : null;
                lblMessage.Text = isOnline ? "Enter the odometer reading shown on the dashboard." : "EOBR device is not online.";
                EnableActionItem("OK", isOnline);
                txtOdometer.Focus();
            }
            catch (ApplicationException ex)
            {
                HandleException(ex);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            // The bold fonts are built from lblTitle's font only on the first load, so later
            // visits do not create them again.
            if (!HasAlreadyBeenLoaded)
            {
                Font f = lblTitle.Font;
                lblTitle.Font = new Font(f.Name, f.Size, FontStyle.Bold);
                label1.Font = new Font(f.Name, f.Size, FontStyle.Bold);
            }
        }

        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> actions = new List<ActionItem>();

                ActionItem okAction = new ActionItem();
                okAction.Text = "OK";
                okAction.Handler = new EventHandler(btnOK_Click);
                actions.Add(okAction);

                ActionItem cancelAction = new ActionItem();
                cancelAction.Text = "Cancel";
                cancelAction.Handler = new EventHandler(btnCancel_Click);
                actions.Add(cancelAction);

                return actions;
            }
        }

        /// <summary>
        /// Cancel also ends here, so outside MainApp the hosting form closes with DialogResult.OK
        /// whether or not a calibration was stored.
        /// </summary>
        private void Return()
        {
            if (ContainingForm is MainApp)
            {
                string controlName = "ucRodsEntry";
                // Reuses the ucRodsEntry instance that FindControl returns and creates a RodsEntry
                // only when none exists.
                BaseUserControl nextControl = FindControl(controlName);
                if (nextControl == null)
                {
                    nextControl = new RodsEntry();
                }
                ShowNextControlOnForm(nextControl, controlName);
            }
            else
            {
                ContainingForm.DialogResult = DialogResult.OK;
                ContainingForm.Close();
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                decimal odometer;
                // Rejects text that does not parse as a decimal and any value of zero or below,
                // such as "abc", "0" or "-5", before the controller is called.
                if (!decimal.TryParse(txtOdometer.Text, out odometer) || odometer <= 0)
                {
                    ShowError("Dashboard odometer must be a number greater than zero.");
                    txtOdometer.Focus();
                    return;
                }

                bool isEobrOdometerValid;
                // The out flag is checked first, so an unusable EOBR reading stops the calibration
                // whatever the offset check returned.
                bool isOffsetValid = MyController.IsOdometerOffSetValid(odometer, out isEobrOdometerValid);
                if (!isEobrOdometerValid)
                {
                    ShowError("The EOBR odometer reading is not valid.\nThe odometer cannot be calibrated now.");
                    return;
                }

                // A gap that moved since the last calibration means the dashboard rolled over or
                // changed units; a change of units is calibrated with a multiplier.
                bool useMultiplier = !isOffsetValid && ShowConfirmationMessage("The dashboard odometer no longer matches the last calibration.\n\nWas it switched between miles and kilometers?");

                bool success;
                // The using scope covers only the controller call, so the error message or the
                // next screen comes after it is disposed.
                using (CursorManager.ShowWaitCursor())
                {
                    if (useMultiplier)
                    {
                        success = MyController.PerformOdometerCalibrationMultiplier(odometer);
                    }
                    else
                    {
                        success = MyController.PerformOdometerCalibrationOffset(odometer);
                    }
                }

                // On failure the screen stays open with the typed value, so the driver can try
                // again.
                if (success)
                {
                    Return();
                }
                else
                {
                    ShowError("Unable to calibrate the odometer.");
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
        /// Sizes and positions are authored at 131 DPI, and AutoScaleMode.Dpi scales them to the
        /// device's DPI.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.label1 = new Label();
            this.txtOdometer = new TextBox();
            this.lblMessage = new Label();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new Point(30, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(189, 20);
            this.lblTitle.Text = "Odometer Calibration";
            // 
            // label1
            // 
            this.label1.Location = new Point(4, 26);
            this.label1.Name = "label1";
            this.label1.Size = new Size(212, 20);
            this.label1.Text = "Dashboard Odometer";
            // 
            // txtOdometer
            // 
            this.txtOdometer.Location = new Point(4, 49);
            this.txtOdometer.Name = "txtOdometer";
            this.txtOdometer.Size = new Size(169, 30);
            this.txtOdometer.TabIndex = 1;
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new Point(4, 85);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(212, 60);
            // 
            // OdometerCalibration
            // 
            this.AutoScaleDimensions = new SizeF(131F, 131F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.txtOdometer);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblTitle);
            this.Name = "OdometerCalibration";
            this.Size = new Size(221, 180);
            this.ResumeLayout(false);
        }
    }
}
