/*
 * A dashboard control that shows engine state, speed, odometer and tachometer readings from
 * DashboardController, and sends it command codes to start or stop the engine, change speed, reset
 * counters and set or clear device errors. Every command goes through SendCode, which starts
 * timerCheckEngine at 500 ms when the controller returns zero. Each tick re-reads the status
 * through CheckEngine, which refreshes the labels and _currrentSpeed. While the typed desired
 * speed differs from that reading, the tick sends one more accelerate or decelerate code and slows
 * to 1000 ms. The timer stops once the speeds match or a status read fails; non-zero return codes
 * are shown as messages and exceptions go to HandleException.
 */
using System;
using System.Windows.Forms;
using QUADETOR.EOBR;
using QUADETOR.UI.Controller;
using System.Collections.Generic;
using QUADETOR.UI.App.Share;

namespace QUADETOR.UI.App.controls
{

    /// <summary>
    /// Summary description for Dashboard.
    /// </summary>
    public class Dashboard : BaseUserControl
    {

        /// <summary>
        /// Command codes handed unchanged to MyController.SendCode; STATUS_ERROR_CLEAR is also the
        /// value of the placeholder entry in cboDeviceError.
        /// </summary>
        private const uint START_STOP_ENGINE = 0x00010010;
        private const uint ACCELLERATE = 0x00020010;
        private const uint DECELLERATE = 0x00040010;
        private const uint RESET_TRIP = 0x00080010;
        private const uint RESET_ODOMETER = 0x00100010;
        private const uint STATUS_ERROR_CLEAR = 0x80000010;

        /// <summary>
        /// Written only by CheckEngine, from the last non-empty status record.
        /// </summary>
        private bool _isEngineOn;
        /// <summary>
        /// Last speedometer reading from CheckEngine; it stays 0 until a non-empty status arrives,
        /// and ChangeSpeed and the timer compare the desired speed against it.
        /// </summary>
        private decimal _currrentSpeed = 0.0M;

        public Dashboard()
        {
            // ---
            // required stuff
            // ---
            InitializeComponent();
        }

        #region Local Functions/Properties

        /// <summary>
        /// Casts the base Controller, so it throws InvalidCastException if anything other than the
        /// DashboardController set in InitController is assigned.
        /// </summary>
        protected DashboardController MyController
        {
            get { return (DashboardController)this.Controller; }
        }


        /// <summary>
        /// The base runs first and the controller is assigned after it, so this DashboardController
        /// is the one that MyController later reads.
        /// </summary>
        protected override void InitController()
        {
            base.InitController();
            this.Controller = new DashboardController();
        }

        /// <summary>
        /// Reads the current status before filling the speed box, so the box starts with the real
        /// speed, or 0 when no status was returned.
        /// </summary>
        protected override void LoadControls()
        {
            base.LoadControls();
           
            // ---
            // set up
            // ---
            CheckEngine();

            if (_currrentSpeed >= 0)
            {
                txtDesiredSpeed.Text = _currrentSpeed.ToString();
            }

            // Clears first so that reloading does not duplicate entries; each entry is a
            // KeyValuePair shown by Key, and its Value is the code sent by btnDeviceError_Click.
            cboDeviceError.Items.Clear();

            cboDeviceError.Items.Add(new KeyValuePair<string, uint>("Select one...", STATUS_ERROR_CLEAR));
            cboDeviceError.Items.Add(new KeyValuePair<string, uint>("GPS", 0x80000018));
            cboDeviceError.Items.Add(new KeyValuePair<string, uint>("Speedometer", 0x80000210));
            cboDeviceError.Items.Add(new KeyValuePair<string, uint>("Odometer", 0x80000410));
            cboDeviceError.Items.Add(new KeyValuePair<string, uint>("MemFullEOBR", 0x80000810));
            cboDeviceError.Items.Add(new KeyValuePair<string, uint>("RTC", 0x80000011));
            cboDeviceError.Items.Add(new KeyValuePair<string, uint>("JBus", 0x80000014));
            cboDeviceError.Items.Add(new KeyValuePair<string, uint>("ExternalFlash", 0x80000012));
            cboDeviceError.Items.Add(new KeyValuePair<string, uint>("InternalEOBR", 0x80000090));
            cboDeviceError.Items.Add(new KeyValuePair<string, uint>("InternalFlash", 0x80000030));
            // Index 0 is the placeholder, which btnDeviceError_Click ignores.
            cboDeviceError.SelectedIndex = 0;

            txtDesiredSpeed.Focus();
        }

        #region Action Items

        /// <summary>
        /// Builds a new list on every read, pairing each label with the click handler it runs.
        /// </summary>
        protected override List<ActionItem> ActionItems
        {
            get
            {
                // ---
                // build base list
                // ---
                var result = new List<ActionItem>();

                var aItem = new ActionItem();
                aItem.Text = "Start/Stop Engine";
                aItem.Handler = btnStartStop_Click;
                result.Add(aItem);

                aItem = new ActionItem();
                aItem.Text = "Change Speed";
                aItem.Handler = btnChangeSpeed_Click;
                result.Add(aItem);

                aItem = new ActionItem();
                aItem.Text = "Reset Odometer";
                aItem.Handler = btnResetOdometer_Click;
                result.Add(aItem);

                aItem = new ActionItem();
                aItem.Text = "Reset Trip";
                aItem.Handler = btnResetTrip_Click;
                result.Add(aItem);

                aItem = new ActionItem();
                aItem.Text = "Set Device Error";
                aItem.Handler = btnDeviceError_Click;
                result.Add(aItem);

                aItem = new ActionItem();
                aItem.Text = "Clear Error";
                aItem.Handler = btnClearDeviceError_Click;
                result.Add(aItem);

                // ---
                // Done
                // ---
                aItem = new ActionItem();
                aItem.Text = "Done";
                aItem.Handler = btnReturn_Click;
                aItem.ActionItemStyle = ActionItem.ActionItemStyleEnum.Control;    // create a control ActionItem - by default it is a Menu
                result.Add(aItem);

                return result;
            }
        }

        #endregion

        /// <summary>
        /// Fills a StatusRecord through the controller and copies it into the labels and fields
        /// only when it is non-null and non-empty. It returns true only for a zero return code, so
        /// an empty record still counts as success. If the call throws, rc keeps -1 and the result
        /// is false.
        /// </summary>
        bool CheckEngine()
        {
            int rc = -1;
            try
            {

                StatusRecord eobrStatus = new StatusRecord();

                rc = MyController.GetCurrentData(eobrStatus);
                HandleReturnCode(rc);

                if (eobrStatus != null && !eobrStatus.IsEmpty())
                {
                    _isEngineOn = eobrStatus.IsEngineRunning;
                    _currrentSpeed = eobrStatus.SpeedometerReading;
                    lblCurrentSpeed.Text = eobrStatus.SpeedometerReading.ToString();
                    lblOdometer.Text = eobrStatus.OdometerReading.ToString();
                    lblTrip.Text = eobrStatus.Tachometer.ToString();
                    if (_isEngineOn)
                    {
                        lblEngine.Text = "running";
                    }
                    else
                    {
                        lblEngine.Text = "off";
                    }
                }

            }
            catch (Exception exc)
            {
                HandleException(exc);
            }

            return (rc == 0);
        }


        /// <summary>
        /// Sends a single accelerate or decelerate step, or nothing when the speeds are equal;
        /// reaching the target depends on timerCheckEngine calling this again. For example, desired
        /// 55 and current 50 sends ACCELLERATE once. Non-numeric text makes Convert.ToDecimal
        /// throw, the empty catch absorbs it, and no code is sent.
        /// </summary>
        private void ChangeSpeed()
        {

            try
            {
                decimal desiredSpeed = Convert.ToDecimal(txtDesiredSpeed.Text);

                if (desiredSpeed != _currrentSpeed)
                {
                    if (desiredSpeed > _currrentSpeed)
                    {
                        this.SendCode(ACCELLERATE);
                    }

                    if (desiredSpeed < _currrentSpeed)
                    {
                        this.SendCode(DECELLERATE);
                    }
                }
            }
            catch (Exception) { }

        }

        #endregion

        #region Control Events

        private void btnStartStop_Click(object sender, EventArgs e)
        {
            this.SendCode(START_STOP_ENGINE);
        }

        private void btnChangeSpeed_Click(object sender, EventArgs e)
        {
            ChangeSpeed();
        }

        private void btnResetTrip_Click(object sender, EventArgs e)
        {
            this.SendCode(RESET_TRIP);
        }

        private void btnResetOdometer_Click(object sender, EventArgs e)
        {
            this.SendCode(RESET_ODOMETER);
        }

        /// <summary>
        /// The entry point for every command. A zero return code starts polling at 500 ms so the
        /// display follows the change, and a non-zero code stops the timer. If the call throws, the
        /// timer is left as it was.
        /// </summary>
        private void SendCode(uint code)
        {
            int rc = -1;
            try
            {
                rc = MyController.SendCode(code);
                HandleReturnCode(rc);

                if (rc == 0)
                {
                    // ---
                    // we need to monitor the progress - since this may take a bit of time
                    // ---
                    timerCheckEngine.Interval = 500;
                    timerCheckEngine.Enabled = true;
                }
                else
                {
                    timerCheckEngine.Enabled = false;
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
            }
        }

        #endregion

        /// <summary>
        /// Drives the speed loop. After a successful status read, an unmatched desired speed
        /// triggers another step and sets a 1000 ms interval, while a match stops the timer. A
        /// failed read stops it at once. With empty text nothing changes, so the timer keeps
        /// polling at its current interval.
        /// </summary>
        private void timerCheckEngine_Tick(object sender, EventArgs e)
        {
            bool hasNewData = CheckEngine();

            if (hasNewData)
            {
                if (txtDesiredSpeed.TextLength > 0)
                {
                    try
                    {
                        decimal desiredSpeed = Convert.ToDecimal(txtDesiredSpeed.Text);

                        // A desired speed of 0 or below takes the else branch. There, a positive
                        // current speed makes ChangeSpeed send DECELLERATE, because the target is
                        // below the reading; for example, desired 0 against current 20 sends one
                        // DECELLERATE per tick until the reading reaches 0.
                        if (desiredSpeed > 0.0M)
                        {
                            if (_currrentSpeed != desiredSpeed)
                            {
                                ChangeSpeed();
                                // ---
                                // reduce check engine status interval
                                // ---
                                this.timerCheckEngine.Interval = 1000;
                            }
                            else
                            {
                                this.timerCheckEngine.Enabled = false;
                            }
                        }
                        else  // having a desired speed of 0 mean LOW GEAR
                        {
                            if (_currrentSpeed > 0)
                            {
                                ChangeSpeed();

                                // ---
                                // reduce check engine status interval
                                // ---
                                this.timerCheckEngine.Interval = 1000;
                            }
                            else
                            {
                                this.timerCheckEngine.Enabled = false;
                            }
                        }
                    }
                    catch (Exception) { }
                }
            }
            else
            {
                this.timerCheckEngine.Enabled = false;
            }
        }

        /// <summary>
        /// The combo box returns to the placeholder whatever the controller returns.
        /// </summary>
        private void btnClearDeviceError_Click(object sender, EventArgs e)
        {
            this.SendCode(STATUS_ERROR_CLEAR);
            cboDeviceError.SelectedIndex = 0;
        }

        /// <summary>
        /// Index 0 is skipped, so the placeholder's clear code is sent only by the Clear Error
        /// action.
        /// </summary>
        private void btnDeviceError_Click(object sender, EventArgs e)
        {
            if (cboDeviceError.SelectedIndex > 0)
            {
                KeyValuePair<string, uint> item = (KeyValuePair<string, uint>)cboDeviceError.SelectedItem;
                SendCode(item.Value);
            }
        }

        /// <summary>
        /// Reuses an existing control named "ucRodsEntry" if FindControl finds one, and otherwise
        /// creates a new RodsEntry. The using block restores the cursor even when navigation
        /// throws.
        /// </summary>
        private void btnReturn_Click(object sender, EventArgs e)
        {

            try
            {
                using (CursorManager mgr = CursorManager.ShowWaitCursor())
                {
                    string name = "ucRodsEntry";
                    BaseUserControl ctrl = FindControl(name);
                    if (ctrl == null) ctrl = new RodsEntry();
                    ShowNextControlOnForm(ctrl, name);
                }
            }
            catch (ApplicationException exc) { HandleException(exc); }
            catch (Exception exc) { HandleException(exc); }
        }

        /// <summary>
        /// Any non-zero code is reported; for example, a return of 3 shows "Failed with return code
        /// - 3".
        /// </summary>
        private void HandleReturnCode(int rc)
        {
            if (rc != 0)
            {
                ShowMessage("Failed with return code - " + rc.ToString());
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtDesiredSpeed;
        private System.Windows.Forms.ComboBox cboDeviceError;
        private System.Windows.Forms.Label lblOdometer;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lblTrip;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lblCurrentSpeed;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblEngine;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Timer timerCheckEngine;

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, then lets the base release
        /// the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the labels, speed box and combo box, and subscribes timerCheckEngine_Tick to
        /// the timer. The timer is not enabled here, so polling starts only when SendCode succeeds.
        /// </summary>
        private void InitializeComponent()
        {
            this.label6 = new System.Windows.Forms.Label();
            this.txtDesiredSpeed = new System.Windows.Forms.TextBox();
            this.cboDeviceError = new System.Windows.Forms.ComboBox();
            this.lblOdometer = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lblTrip = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lblCurrentSpeed = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblEngine = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.timerCheckEngine = new System.Windows.Forms.Timer();
            this.SuspendLayout();
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label6.Location = new System.Drawing.Point(4, 118);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(78, 13);
            this.label6.Text = "Device Error:";
            // 
            // txtDesiredSpeed
            // 
            this.txtDesiredSpeed.Location = new System.Drawing.Point(90, 36);
            this.txtDesiredSpeed.Name = "txtDesiredSpeed";
            this.txtDesiredSpeed.Size = new System.Drawing.Size(58, 22);
            this.txtDesiredSpeed.TabIndex = 59;
            // 
            // cboDeviceError
            // 
            this.cboDeviceError.DisplayMember = "Key";
            this.cboDeviceError.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDeviceError.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.cboDeviceError.Location = new System.Drawing.Point(3, 134);
            this.cboDeviceError.Name = "cboDeviceError";
            this.cboDeviceError.Size = new System.Drawing.Size(127, 20);
            this.cboDeviceError.TabIndex = 58;
            this.cboDeviceError.ValueMember = "Value";
            // 
            // lblOdometer
            // 
            this.lblOdometer.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblOdometer.Location = new System.Drawing.Point(86, 84);
            this.lblOdometer.Name = "lblOdometer";
            this.lblOdometer.Size = new System.Drawing.Size(63, 13);
            this.lblOdometer.Text = "<odometer>";
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label5.Location = new System.Drawing.Point(4, 84);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(56, 13);
            this.label5.Text = "Odometer:";
            // 
            // lblTrip
            // 
            this.lblTrip.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblTrip.Location = new System.Drawing.Point(86, 68);
            this.lblTrip.Name = "lblTrip";
            this.lblTrip.Size = new System.Drawing.Size(48, 13);
            this.lblTrip.Text = "<trip>";
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label4.Location = new System.Drawing.Point(4, 68);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(76, 13);
            this.label4.Text = "Tachometer:";
            // 
            // lblCurrentSpeed
            // 
            this.lblCurrentSpeed.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblCurrentSpeed.Location = new System.Drawing.Point(84, 18);
            this.lblCurrentSpeed.Name = "lblCurrentSpeed";
            this.lblCurrentSpeed.Size = new System.Drawing.Size(55, 13);
            this.lblCurrentSpeed.Text = "<speed>";
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label3.Location = new System.Drawing.Point(3, 36);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 13);
            this.label3.Text = "Desired Speed:";
            // 
            // lblEngine
            // 
            this.lblEngine.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblEngine.Location = new System.Drawing.Point(84, 0);
            this.lblEngine.Name = "lblEngine";
            this.lblEngine.Size = new System.Drawing.Size(55, 13);
            this.lblEngine.Text = "<on/off>";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label2.Location = new System.Drawing.Point(3, 18);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(78, 13);
            this.label2.Text = "Current Speed:";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(43, 13);
            this.label1.Text = "Engine:";
            // 
            // timerCheckEngine
            // 
            this.timerCheckEngine.Tick += new System.EventHandler(this.timerCheckEngine_Tick);
            // 
            // Dashboard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.label6);
            this.Controls.Add(this.txtDesiredSpeed);
            this.Controls.Add(this.cboDeviceError);
            this.Controls.Add(this.lblOdometer);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lblTrip);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lblCurrentSpeed);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lblEngine);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "Dashboard";
            this.Size = new System.Drawing.Size(262, 225);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
