/*
 * Lets the user read a device clock, set it from a date picker, sync it to the PC's current UTC
 * time and read the device's GPS time. The ActionItems list maps four action captions to the
 * private click handlers. Each device handler calls Globals.EobrDevice under a wait cursor, sends
 * the integer result to HandleReturnCode and any exception to HandleException. The read handlers
 * then show the returned time with a " UTC" suffix, or "ERR" on failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using QUADETOR.Testing.EobrTestAppEmb.Share;

namespace QUADETOR.Testing.EobrTestAppEmb.controls {
    public class ClockMaint : BaseUserControl {
        private Container components = null;
        private DateTimePicker dteClock;
        private Label lblReadClock;
        private Label lblReadGPSClock;
        private Label label6;
        private Label label1;
        private Label label2;

        public ClockMaint() {
            InitializeComponent();
        }

        public override void LoadControls() {
            base.LoadControls();

            // Seeds the picker with UTC, so Set EOBR sends UTC unless the user edits it;
            // ShowUpDown swaps the drop-down calendar for spin buttons.
            this.dteClock.Value = DateTime.UtcNow;
            this.dteClock.ShowUpDown = true;
        }

        /// <summary>
        /// A new list is built on every get, in the order Read, Set, Sync, Read GPS.
        /// </summary>
        protected override List<ActionItem> ActionItems {
            get {
                List<ActionItem> actionItems = new List<ActionItem>();

                ActionItem miRequestClock = new ActionItem();
                miRequestClock.Text = "Read EOBR";
                miRequestClock.Handler = new EventHandler(btnReadClock_Click);
                actionItems.Add(miRequestClock);

                ActionItem miSetClock = new ActionItem();
                miSetClock.Text = "Set EOBR";
                miSetClock.Handler = new EventHandler(btnSetClock_Click);
                actionItems.Add(miSetClock);

                ActionItem miSyncClock = new ActionItem();
                miSyncClock.Text = "Sync";
                miSyncClock.Handler = new EventHandler(btnSyncToPC_Click);
                actionItems.Add(miSyncClock);

                ActionItem miRequestGPS = new ActionItem();
                miRequestGPS.Text = "Read GPS";
                miRequestGPS.Handler = new EventHandler(btnReadGPSClock_Click);
                actionItems.Add(miRequestGPS);

                return actionItems;
            }
        }

        private void btnReadClock_Click(object sender, EventArgs e) {
            DateTime lClock = DateTime.MinValue;
            // Starting at -1 means that if the device call throws, ret stays non-zero and the
            // label falls through to "ERR".
            int ret = -1;
            try {
                using (CursorManager.ShowWaitCursor()) {

                    ret = Globals.EobrDevice.ReadClockUniversalTime(out lClock);
                }
                HandleReturnCode(ret);
            }
            catch (Exception ex) {
                HandleException(ex);
            }

            // Only a return of 0 counts as success; for example, a return of 2 or a thrown
            // exception both show "ERR".
            if (ret == 0) {
                this.lblReadClock.Text = lClock.ToString() + " UTC";
            }
            else {
                this.lblReadClock.Text = "ERR";
            }
        }

        private void btnSetClock_Click(object sender, EventArgs e) {
            // The set handler updates no label, so its outcome is reported only through
            // HandleReturnCode or HandleException.
            DateTime newTime = dteClock.Value;
            int ret = -1;
            try {
                using (CursorManager.ShowWaitCursor()) {

                    ret = Globals.EobrDevice.SetClockUniversalTime(newTime);
                }
                HandleReturnCode(ret);
            }
            catch (Exception ex) {
                HandleException(ex);
            }
        }

        private void btnReadGPSClock_Click(object sender, EventArgs e) {
            DateTime lClock = DateTime.MinValue;
            int ret = -1;
            try {
                using (CursorManager.ShowWaitCursor()) {

                    ret = Globals.EobrDevice.ReadGPSTime(out lClock);
                }
                HandleReturnCode(ret);
            }
            catch (Exception ex) {
                HandleException(ex);
            }
            if (ret == 0) {
                this.lblReadGPSClock.Text = lClock.ToString() + " UTC";
            }
            else {
                this.lblReadGPSClock.Text = "ERR";
            }

        }

        private void btnSyncToPC_Click(object sender, EventArgs e) {
            this.dteClock.Value = DateTime.UtcNow;
            // The picker is updated first so that the set handler reads the fresh time; null
            // arguments are fine because the handler never uses them.
            btnSetClock_Click(null, null);
        }

        #region Designer Code

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both value labels show "&lt;read clock value&gt;" until their first read replaces the
        /// text.
        /// </summary>
        private void InitializeComponent() {
            this.dteClock = new System.Windows.Forms.DateTimePicker();
            this.lblReadClock = new System.Windows.Forms.Label();
            this.lblReadGPSClock = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //dteClock
            this.dteClock.CustomFormat = "MM/dd/yyyy hh:mm:ss tt";
            this.dteClock.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.dteClock.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dteClock.Location = new System.Drawing.Point(3, 71);
            this.dteClock.Name = "dteClock";
            this.dteClock.Size = new System.Drawing.Size(157, 20);
            this.dteClock.TabIndex = 8;
            //lblReadClock
            this.lblReadClock.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblReadClock.Location = new System.Drawing.Point(4, 23);
            this.lblReadClock.Name = "lblReadClock";
            this.lblReadClock.Size = new System.Drawing.Size(157, 13);
            this.lblReadClock.Text = "<read clock value>";
            //lblReadGPSClock
            this.lblReadGPSClock.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblReadGPSClock.Location = new System.Drawing.Point(3, 129);
            this.lblReadGPSClock.Name = "lblReadGPSClock";
            this.lblReadGPSClock.Size = new System.Drawing.Size(157, 13);
            this.lblReadGPSClock.Text = "<read clock value>";
            //label6
            this.label6.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label6.Location = new System.Drawing.Point(4, 10);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(108, 13);
            this.label6.Text = "Read EOBR Clock:";
            //label1
            this.label1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(4, 55);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(99, 13);
            this.label1.Text = "Set EOBR Clock:";
            //label2
            this.label2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label2.Location = new System.Drawing.Point(4, 116);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(78, 13);
            this.label2.Text = "GPS Clock:";
            //ClockMaint
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.lblReadGPSClock);
            this.Controls.Add(this.dteClock);
            this.Controls.Add(this.lblReadClock);
            this.Name = "ClockMaint";
            this.Size = new System.Drawing.Size(220, 303);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
