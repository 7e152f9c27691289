/*
 * Lets a tester drive a simulated vehicle state on the EOBR device and watch the result. Each menu
 * action from ActionItems ends in SendCode, which passes a debug-flag code to the device and, when
 * the call returns 0, starts timerCheckEngine at 500 ms. Each tick polls status through
 * CheckEngine, which refreshes the labels and the cached engine and speed fields. While the
 * desired speed in the text box differs from the polled speed, the tick sends one more accelerate
 * or decelerate step every second, and it stops once they match or a call fails.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using QUADETOR.Testing.EobrTestAppEmb.Share;
using QUADETOR.EOBR;

namespace QUADETOR.Testing.EobrTestAppEmb.controls
{
    public partial class Dashboard : BaseUserControl
    {
        #region debug flags & definitions
            /// <summary>
            /// Codes passed to TechnicianIF_SetDebugFlags by SendCode, one per simulated action;
            /// the values are used as they stand.
            /// </summary>
            private const uint START_STOP_ENGINE    = 0x00010010;
            private const uint ACCELLERATE          = 0x00020010;
            private const uint DECELLERATE          = 0x00040010;
            private const uint RESET_TACH           = 0x00080010;
            private const uint RESET_ODOMETER       = 0x00100010;
            private const uint STATUS_ERROR_CLEAR   = 0x80000010;
        #endregion

        #region private variables
            /// <summary>
            /// Cached from the last non-empty status record; ChangeSpeed and the tick handler
            /// compare against _currrentSpeed, so it is only as fresh as the last CheckEngine call.
            /// </summary>
            private bool _isEngineOn = false;
            private decimal _currrentSpeed = 0.0M;
        #endregion

        public Dashboard()
        {
            InitializeComponent();
        }

        public override void LoadControls()
        {
            base.LoadControls();

            //load the tach, desired speed, etc. 
            this.CheckEngine();
            // Prefilling the box with the polled speed means that choosing Change Speed without
            // editing the box sends nothing, because the desired and current speeds are equal.
            if (_currrentSpeed >= 0.0M)
            {
                txtDesiredSpeed.Text = _currrentSpeed.ToString();
            }

            //load device error combobox
            cboDeviceError.Items.Clear();
            // Index 0 is a placeholder carrying the clear code; btnDeviceError_Click ignores index
            // 0, so only the entries after it are ever sent as errors.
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
            cboDeviceError.SelectedIndex = 0;

            txtDesiredSpeed.Focus();
        }

        protected override List<ActionItem> ActionItems
        {
            // A fresh list is built on every read, with the five entries in the order shown.
            get
            {
                var actionMap = new List<ActionItem>();
                var aItem = new ActionItem();

                aItem.Text = "Start/Stop Engine";
                aItem.Handler = new EventHandler(btnStartStop_Click);
                actionMap.Add(aItem);

                aItem = new ActionItem();
                aItem.Text = "Change Speed";
                aItem.Handler = new EventHandler(btnChangeSpeed_Click);
                actionMap.Add(aItem);

                aItem = new ActionItem();
                aItem.Text = "Reset Odometer";
                aItem.Handler = new EventHandler(btnResetOdometer_Click);
                actionMap.Add(aItem);

                aItem = new ActionItem();
                aItem.Text = "Set Device Error";
                aItem.Handler = new EventHandler(btnDeviceError_Click);
                actionMap.Add(aItem);

                aItem = new ActionItem();
                aItem.Text = "Clear Error";
                aItem.Handler = new EventHandler(btnClearDeviceError_Click);
                actionMap.Add(aItem);

                return actionMap;
            }
        }

        /// <summary>
        /// Returns true only when GetCurrentData returns 0; if it throws, rValue stays -1 and the
        /// result is false. The labels and cached fields change only for a non-null, non-empty
        /// record, and otherwise keep their earlier values.
        /// </summary>
        private bool CheckEngine()
        {
            int rValue = -1;

            try
            {
                var data = new StatusRecord();
                rValue = Globals.EobrDevice.GetCurrentData(data, false);
                this.HandleReturnCode(rValue);

                if (data != null && !data.IsEmpty())
                {
                    _isEngineOn = data.IsEngineRunning;
                    _currrentSpeed = data.SpeedometerReading;

                    this.lblCurrentSpeed.Text = data.SpeedometerReading.ToString();
                    this.lblOdometer.Text = data.OdometerReading.ToString();
                    this.lblTrip.Text = data.Tachometer.ToString();
                    if (_isEngineOn)
                    {
                        this.lblEngine.Text = "running";
                    }
                    else
                    {
                        this.lblEngine.Text = "off";
                    }
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }

            return (rValue == 0);
        }

        /// <summary>
        /// Sends a single step code, not a target value. For example, with a current speed of 30
        /// and 55 in the box, one ACCELLERATE is sent; reaching 55 depends on the timer calling
        /// this again. If the text is not numeric, Convert throws, the exception is caught, and
        /// nothing is sent.
        /// </summary>
        private void ChangeSpeed()
        {
            try
            {
                var desiredSpeed = System.Convert.ToDecimal(txtDesiredSpeed.Text);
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
            catch(Exception) { }
        }

        #region handlers

            private void btnStartStop_Click(object sender, EventArgs e)
            {
                // Both sends go through SendCode, so each successful call restarts the polling
                // timer at 500 ms.
                this.SendCode(RESET_TACH);      //this will reset tach to 0.0
                this.SendCode(START_STOP_ENGINE);
            }

            private void btnChangeSpeed_Click(object sender, EventArgs e)
            {
                this.ChangeSpeed();
            }

            private void btnResetOdometer_Click(object sender, EventArgs e)
            {
                this.SendCode(RESET_ODOMETER);
            }

            /// <summary>
            /// A return of 0 counts as success and schedules a status poll half a second later. Any
            /// other value disables the timer, which ends a speed loop that is in progress. If the
            /// call throws, the timer is left as it was.
            /// </summary>
            private void SendCode(uint code)
            {
                var rValue = -1;

                try
                {
                    rValue = Globals.EobrDevice.TechnicianIF_SetDebugFlags(code);
                    this.HandleReturnCode(rValue);

                    if (rValue == 0)
                    {
                        timerCheckEngine.Interval = 500;
                        timerCheckEngine.Enabled = true;
                    }
                    else
                    {
                        timerCheckEngine.Enabled = false;
                    }
                }
                catch (Exception ex)
                {
                    this.HandleException(ex);
                }
            }

            /// <summary>
            /// Example: with 55 in the box and a poll that reads 30, one accelerate step is sent
            /// and the interval becomes 1000 ms; later ticks repeat this until a poll reads exactly
            /// 55, and then the timer stops. If the box holds 0 or less, decelerate steps continue
            /// while the speed is above 0. An empty box leaves the timer polling without sending
            /// steps. Text that does not parse, or a failed poll, stops the timer.
            /// </summary>
            private void timerCheckEngine_Tick(object sender, EventArgs e)
            {
                var results = CheckEngine();
                if (results)
                {
                    if(txtDesiredSpeed.TextLength > 0)
                    {
                        decimal desiredSpeed;
                        if (!decimal.TryParse(txtDesiredSpeed.Text, out desiredSpeed))
                        {
                            timerCheckEngine.Enabled = false;
                            return;
                        }

                        if (desiredSpeed > 0.0M)
                        {
                            if (_currrentSpeed != desiredSpeed)
                            {
                                ChangeSpeed();
                                timerCheckEngine.Interval = 1000;
                            }
                            else
                            {
                                timerCheckEngine.Enabled = false;
                            }
                        }
                        else
                        {
                            if (_currrentSpeed > 0.0M)
                            {
                                ChangeSpeed();
                                timerCheckEngine.Interval = 1000;
                            }
                            else
                            {
                                timerCheckEngine.Enabled = false;
                            }
                        }
                    }
                }
                else
                {
                    timerCheckEngine.Enabled = false;
                }
            }

            private void btnClearDeviceError_Click(object sender, EventArgs e)
            {
                this.SendCode(STATUS_ERROR_CLEAR);
                // The selection returns to the placeholder even when the clear code was not
                // accepted.
                this.cboDeviceError.SelectedIndex = 0;
            }

            private void btnDeviceError_Click(object sender, EventArgs e)
            {
                // Requiring an index above 0 skips both the placeholder and the no-selection value
                // of -1. The cast relies on LoadControls having filled the list only with
                // KeyValuePair<string, uint> items.
                if (this.cboDeviceError.SelectedIndex > 0)
                {
                    var item = (KeyValuePair<string, uint>)this.cboDeviceError.SelectedItem;
                    this.SendCode(item.Value);
                }
            }

        #endregion
    }
}
