/*
 * Provides the screen for editing the location of the log event that the controller holds as
 * LogEventForEdit. LoadControls fills the status and time labels from that event and shows the
 * location-code field only when the controller reports codes are available; otherwise the
 * actual-location controls move up into its slot. Typing a code looks up its location and fills
 * the actual-location box. OK either extends the driving segment or saves the typed location,
 * while Cancel saves nothing. Both then call Return, which clears LogEventForEdit and shows either
 * the edit-log-locations view or the entry view, reusing an existing instance when one is found.
 */
using System;
using System.Drawing;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.App.Share;
using QUADETOR.UI.Controller;

namespace QUADETOR.UI.App.controls {
    public class RodsEditLocation : BaseUserControl {
        public RodsEditLocation() {
            InitializeComponent();
        }

        /// <summary>
        /// These hold the designer positions of the actual-location label and text box, captured on
        /// the first load; Point.Empty marks them as not yet captured. The no-codes branch moves
        /// those controls, so a later load that shows codes uses these values to put them back.
        /// </summary>
        Point _locationLabel = Point.Empty;
        Point _locationTextbox = Point.Empty;

        private LogEntryController MyController {
            get { return (LogEntryController)Controller; }
        }

        protected override void InitController() {
            base.InitController();
            // MyController casts this field to LogEntryController on every access, so assigning
            // any other controller type would make each MyController call throw
            // InvalidCastException.
            Controller = new LogEntryController();
        }

        protected override void LoadControls() {
            base.LoadControls();

            try {
                var le = MyController.LogEventForEdit;

                // A status not listed here leaves lblStatus showing its previous text, which is
                // either the designer's "<status>" or the last loaded event's status.
                switch (le.DutyStatusEnum) {
                    case DutyStatusEnum.OffDuty:
                        lblStatus.Text = "Off Duty";
                        break;
                    case DutyStatusEnum.Sleeper:
                        lblStatus.Text = "Sleeper";
                        break;
                    case DutyStatusEnum.Driving:
                        lblStatus.Text = "Driving";
                        break;
                    case DutyStatusEnum.OnDuty:
                        lblStatus.Text = "On Duty";
                        break;
                }

                lblTimestamp.Text = le.StartTime.ToShortTimeString();
                // If the code box held text, clearing it raises TextChanged, and that lookup
                // writes txtActualLocation. The next line then overwrites that result with the
                // event's stored location name, so the two assignments must stay in this order.
                txtLocationCode.Text = null;
                txtActualLocation.Text = le.Location.Name;
                chkMaintainDriving.Checked = false;
                // btnOK_Click reads this Visible flag, so hiding the box here also turns off the
                // driving-extension path on OK.
                chkMaintainDriving.Visible = MyController.IsExtendDrivingSegmentEnabled;

                // ---------- Show or hide the Location Code field ------------
                // If our controller says that location codes are available...
                // Otherwise move lblActualLocation up; move txtActualLocation up.

                if (_locationLabel == Point.Empty) {
                    _locationLabel = lblActualLocation.Location;
                    _locationTextbox = txtActualLocation.Location;
                }

                if (MyController.AreLocationCodesAvailable()) {
                    txtLocationCode.Visible = true;
                    lblLocationCode.Visible = true;

                    lblActualLocation.Location = _locationLabel;
                    txtActualLocation.Location = _locationTextbox;

                    txtLocationCode.Focus();
                } else {
                    txtLocationCode.Visible = false;
                    lblLocationCode.Visible = false;

                    // With codes unavailable, the actual-location controls take the hidden code
                    // controls' places. For example, the label moves from (3,126) to (3,70) and
                    // the text box from (3,149) to (3,93).
                    lblActualLocation.Location = lblLocationCode.Location;
                    txtActualLocation.Location = txtLocationCode.Location;

                    txtActualLocation.Focus();
                }

                // -----------------------------------------------------------

                if (!le.Location.GpsInfo.DecodedInfo.IsEmpty()) {
                    // The OK action is disabled by its text, which must match the "OK" item built
                    // in ActionItems.
                    EnableActionItem("OK", false);
                    ShowMessage("This is a GPS decoded location and can not be changed.");
                }
            } catch (ApplicationException exception) {
                HandleException(exception);
            } catch (Exception exception) {
                HandleException(exception);
            }

            // Fonts are rebuilt only on the first load. Every new font takes its name and size
            // from lblTitle's font as read before lblTitle itself is made bold.
            if (!HasAlreadyBeenLoaded) {
                var font = lblTitle.Font;
                lblTitle.Font = new Font(font.Name, font.Size, FontStyle.Bold);

                lblActualLocation.Font = new Font(font.Name, font.Size, FontStyle.Bold);
                lblLocationCode.Font = new Font(font.Name, font.Size, FontStyle.Bold);
                label3.Font = new Font(font.Name, font.Size, FontStyle.Bold);
                label5.Font = new Font(font.Name, font.Size, FontStyle.Bold);
                lblStatus.Font = new Font(font.Name, font.Size, FontStyle.Regular);
                lblTimestamp.Font = new Font(font.Name, font.Size, FontStyle.Regular);
                chkMaintainDriving.Font = new Font(font.Name, font.Size, FontStyle.Regular);
            }
        }

        /// <summary>
        /// Each read builds a new list of two items that map OK and Cancel to their click handlers.
        /// </summary>
        protected override System.Collections.Generic.List<ActionItem> ActionItems {
            get {
                var list = new System.Collections.Generic.List<ActionItem>();

                var item = new ActionItem();
                item.Text = "OK";
                item.Handler = btnOK_Click;
                list.Add(item);

                item = new ActionItem();
                item.Text = "Cancel";
                item.Handler = btnCancel_Click;
                list.Add(item);

                return list;
            }
        }

        /// <summary>
        /// LogEventForEdit is cleared before navigating. FindControl returns an existing view by
        /// session name; a new view is created only when none is found.
        /// </summary>
        private void Return() {
            MyController.LogEventForEdit = null;

            if (MyController.PerformEditLogLocations) {
                const string sessionName = "ucEditLogLocations";
                var ucEditLogLocations = FindControl(sessionName) ?? new EditLogLocations();
                ShowNextControlOnForm(ucEditLogLocations, sessionName);
            } else {
                const string sessionName = "ucRodsEntry";
                var ucRodsEntry = FindControl(sessionName) ?? new RodsEntry();
                ShowNextControlOnForm(ucRodsEntry, sessionName);
            }
        }


        //
        //  Child Control Event Handlers
        //

        // ===================================
        // Update the location when the user 
        // enters a code in the location_code text box

        private void txtLocationCode_TextChanged(object sender, EventArgs e) {
            // This lookup runs on every text change, including each keystroke, and replaces
            // whatever the user typed in the actual-location box with the lookup result.
            var locationCode = txtLocationCode.Text;
            var locationDescription = MyController.LocationForCode(locationCode);

            txtActualLocation.Text = locationDescription;
        }

        // =================================== 

        private void btnOK_Click(object sender, EventArgs e) {
            // When the checkbox is shown and checked, OK extends the driving segment instead. This
            // path skips the required-location check and does not save the typed location.
            if (chkMaintainDriving.Visible && chkMaintainDriving.Checked) {
                try {
                    // The using block ends the wait cursor even when the controller call or
                    // navigation throws, before the catch blocks run.
                    using (CursorManager.ShowWaitCursor()) {
                        MyController.ManuallyExtendDrivingSegment();
                        Return();
                    }
                } catch (ApplicationException exception) {
                    HandleException(exception);
                } catch (Exception exception) {
                    HandleException(exception);
                }
            } else {
                // Only an empty box is rejected; whitespace-only text passes this check. On
                // rejection the method returns without navigating, so the screen stays open.
                if (txtActualLocation.TextLength == 0) {
                    ShowMessage("Actual Location is required.");
                    return;
                }

                try {
                    using (CursorManager.ShowWaitCursor()) {
                        var actualLocation = txtActualLocation.Text;
                        MyController.UpdateCurrentEventLocation(actualLocation);
                        // After a successful update, this value is reset to null so it no longer
                        // holds what was stored before the location changed. It is skipped if
                        // UpdateCurrentEventLocation throws.
                        MyController.AnyLocationsMissingOnCurrentLog = null;
                        Return();
                    }
                } catch (ApplicationException exception) {
                    HandleException(exception);
                } catch (Exception exception) {
                    HandleException(exception);
                }
            }
        }

        /// <summary>
        /// Cancel only navigates back, and the location is left unchanged.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e) {
            try {
                using (CursorManager.ShowWaitCursor()) {
                    Return();
                }
            } catch (ApplicationException exception) {
                HandleException(exception);
            } catch (Exception exception) {
                HandleException(exception);
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            // Managed components are disposed only on an explicit dispose, not during
            // finalization.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblLocationCode = new System.Windows.Forms.Label();
            this.lblTimestamp = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.txtLocationCode = new System.Windows.Forms.TextBox();
            this.txtActualLocation = new System.Windows.Forms.TextBox();
            this.lblActualLocation = new System.Windows.Forms.Label();
            this.chkMaintainDriving = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(47, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(143, 20);
            this.lblTitle.Text = "Edit Location";
            // 
            // lblLocationCode
            // 
            this.lblLocationCode.Location = new System.Drawing.Point(3, 70);
            this.lblLocationCode.Name = "lblLocationCode";
            this.lblLocationCode.Size = new System.Drawing.Size(170, 20);
            this.lblLocationCode.Text = "Location code";
            // 
            // lblTimestamp
            // 
            this.lblTimestamp.Location = new System.Drawing.Point(87, 50);
            this.lblTimestamp.Name = "lblTimestamp";
            this.lblTimestamp.Size = new System.Drawing.Size(101, 20);
            this.lblTimestamp.Text = "<time>";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 50);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(78, 20);
            this.label3.Text = "Time";
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(87, 30);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(101, 20);
            this.lblStatus.Text = "<status>";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(3, 30);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(78, 20);
            this.label5.Text = "Status";
            // 
            // txtLocationCode
            // 
            this.txtLocationCode.Location = new System.Drawing.Point(3, 93);
            this.txtLocationCode.Name = "txtLocationCode";
            this.txtLocationCode.Size = new System.Drawing.Size(170, 30);
            this.txtLocationCode.TabIndex = 0;
            this.txtLocationCode.TextChanged += new System.EventHandler(this.txtLocationCode_TextChanged);
            // 
            // txtActualLocation
            // 
            this.txtActualLocation.Location = new System.Drawing.Point(3, 149);
            this.txtActualLocation.Name = "txtActualLocation";
            this.txtActualLocation.Size = new System.Drawing.Size(170, 30);
            this.txtActualLocation.TabIndex = 8;
            // 
            // lblActualLocation
            // 
            this.lblActualLocation.Location = new System.Drawing.Point(3, 126);
            this.lblActualLocation.Name = "lblActualLocation";
            this.lblActualLocation.Size = new System.Drawing.Size(171, 20);
            this.lblActualLocation.Text = "Actual Location";
            // 
            // chkMaintainDriving
            // 
            this.chkMaintainDriving.Location = new System.Drawing.Point(3, 185);
            this.chkMaintainDriving.Name = "chkMaintainDriving";
            this.chkMaintainDriving.Size = new System.Drawing.Size(191, 20);
            this.chkMaintainDriving.TabIndex = 16;
            this.chkMaintainDriving.Text = "Maintain Driving Status";
            this.chkMaintainDriving.Visible = false;
            // 
            // RodsEditLocation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.chkMaintainDriving);
            this.Controls.Add(this.txtActualLocation);
            this.Controls.Add(this.lblActualLocation);
            this.Controls.Add(this.txtLocationCode);
            this.Controls.Add(this.lblLocationCode);
            this.Controls.Add(this.lblTimestamp);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lblTitle);
            this.Name = "RodsEditLocation";
            this.Size = new System.Drawing.Size(204, 225);
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblLocationCode;
        private System.Windows.Forms.Label lblTimestamp;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label label5;
        /// <summary>
        /// The designer wires this box's TextChanged event to txtLocationCode_TextChanged, which
        /// keeps the actual-location box in step with the code.
        /// </summary>
        private System.Windows.Forms.TextBox txtLocationCode;
        private System.Windows.Forms.TextBox txtActualLocation;
        private System.Windows.Forms.Label lblActualLocation;
        private System.Windows.Forms.CheckBox chkMaintainDriving;

        #endregion
    }
}
