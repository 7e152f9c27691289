/*
 * Edits the recorder's settings through an AdminController. ReadConfig fills the fields from the
 * device on each load and again after each write, so the screen shows what the device reports
 * back. The two drop-downs hold SystemMode and ActiveBusType values and are filled once; the
 * selections are cast to int for the setters. Save parses its two numbers before writing anything.
 * Set Time, Set Logging and Clear Data each make a single separate call. Every handler sends
 * exceptions to HandleException, and Close goes back to the stored Home screen.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using QUADETOR.EOBR;
using QUADETOR.UI.Controller;

using IxneMex.UI.App.Share;


namespace IxneMex.UI.App.controls
{
    /// <summary>
    /// Screen showing the recorder's settings. Save writes the identifier, serial number, system
    /// mode, data interval, bus type and engine timeout; the clock, the logging and the clearing of
    /// historical data have their own actions. Close returns to the home screen.
    /// </summary>
    public class SetConfig : BaseUserControl
    {
        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private Label lblIdentifier;
        private TextBox txtIdentifier;
        private Label lblSerialNumber;
        private TextBox txtSerialNumber;
        private Label lblSystemMode;
        private ComboBox cboSystemMode;
        private Label lblDataInterval;
        private TextBox txtDataInterval;
        private Label lblBusType;
        private ComboBox cboBusType;
        private Label lblEngineTimeout;
        private TextBox txtEngineTimeout;
        private Label lblDeviceTime;
        private TextBox txtDeviceTime;
        private CheckBox chkLogging;
        private TextBox txtLogFile;

        public SetConfig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cast relies on InitController having assigned an AdminController; any other
        /// controller type would throw InvalidCastException here.
        /// </summary>
        private AdminController MyController
        {
            get { return (AdminController)Controller; }
        }

        protected override void InitController()
        {
            base.InitController();

            Controller = new AdminController();
        }

        /// <summary>
        /// The choice lists are filled on the first visit only; the values are read on every visit.
        /// </summary>
        protected override void LoadControls()
        {
            base.LoadControls();

            // LoadControls runs on every visit, so without this guard each enum value would be
            // added once more each time the screen is shown.
            if (!HasAlreadyBeenLoaded)
            {
                // The items are the enum values themselves rather than strings, so Save can unbox
                // SelectedItem straight back to the enum.
                foreach (SystemMode mode in Enum.GetValues(typeof(SystemMode)))
                {
                    cboSystemMode.Items.Add(mode);
                }
                foreach (ActiveBusType busType in Enum.GetValues(typeof(ActiveBusType)))
                {
                    cboBusType.Items.Add(busType);
                }
            }

            ReadConfig();
        }

        /// <summary>
        /// New items are built on each read; only Set Logging is widened to 80, and the other five
        /// keep the default of 72.
        /// </summary>
        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> actionItems = new List<ActionItem>();

                ActionItem action = null;

                action = new ActionItem();
                action.Text = "Read";
                action.Handler = btnRead_Click;
                actionItems.Add(action);

                action = new ActionItem();
                action.Text = "Save";
                action.Handler = btnSave_Click;
                actionItems.Add(action);

                action = new ActionItem();
                action.Text = "Set Time";
                action.Handler = btnSetTime_Click;
                actionItems.Add(action);

                action = new ActionItem();
                action.Text = "Set Logging";
                action.Handler = btnLogging_Click;
                action.Width = 80;
                actionItems.Add(action);

                action = new ActionItem();
                action.Text = "Clear Data";
                action.Handler = btnClearData_Click;
                actionItems.Add(action);

                action = new ActionItem();
                action.Text = "Close";
                action.Handler = btnClose_Click;
                actionItems.Add(action);

                return actionItems;
            }
        }

        /// <summary>
        /// FindControl reuses a stored Home when there is one; "ucHome" is the same key
        /// SelectDevice uses to go back.
        /// </summary>
        private void Return()
        {
            string ucHomeIndex = "ucHome";
            BaseUserControl uc = FindControl(ucHomeIndex);

            if (uc == null)
            {
                uc = new Home();
            }

            ShowNextControlOnForm(uc, ucHomeIndex);
        }

        private void ReadConfig()
        {
            try
            {
                // The reads run one after another, so a throw part way leaves the later fields
                // showing whatever they held before.
                txtIdentifier.Text = MyController.GetEobrIdentifier();
                txtSerialNumber.Text = MyController.GetEobrSerialNumber();
                cboSystemMode.SelectedItem = MyController.GetEobrSystemMode();
                // The interval and the timeout are shown as plain integer text, the form Save
                // expects when it parses them back.
                txtDataInterval.Text = MyController.GetEobrDataInterval().ToString();
                cboBusType.SelectedItem = MyController.GetBusType();
                txtEngineTimeout.Text = MyController.GetEngineTimeoutDuration().ToString();
                // The device keeps UTC; it is shown and typed in local time.
                txtDeviceTime.Text = MyController.GetEobrDeviceTime().ToLocalTime().ToString("MM/dd/yyyy HH:mm:ss");
            }
            catch (ApplicationException ae)
            {
                HandleException(ae);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void btnRead_Click(object sender, EventArgs e)
        {
            using (CursorManager.ShowWaitCursor())
            {
                ReadConfig();
            }
        }

        /// <summary>
        /// The setters report no result, so the values are read back afterwards and the screen
        /// shows what the recorder kept.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Parsed before anything is written, so a bad number changes nothing.
                int dataInterval = Convert.ToInt32(txtDataInterval.Text);
                // Convert.ToInt32 throws FormatException for empty or non-numeric text and
                // OverflowException past the int range; both land in the general catch.
                int engineTimeout = Convert.ToInt32(txtEngineTimeout.Text);

                using (CursorManager.ShowWaitCursor())
                {
                    MyController.SetEobrIdentifier(txtIdentifier.Text);
                    MyController.SetEobrSerialNumber(txtSerialNumber.Text);
                    // With no selection, the system mode write is skipped and the device keeps its
                    // value, while the other writes still go ahead.
                    if (cboSystemMode.SelectedItem != null)
                    {
                        // The boxed item is unboxed to SystemMode first, then converted to int,
                        // because the setter takes the numeric value.
                        MyController.SetEobrSystemMode((int)(SystemMode)cboSystemMode.SelectedItem);
                    }
                    MyController.SetEobrDataInterval(dataInterval);
                    if (cboBusType.SelectedItem != null)
                    {
                        // As with the system mode, a null bus type selection is skipped and the
                        // other writes still run.
                        MyController.SetBusType((int)(ActiveBusType)cboBusType.SelectedItem);
                    }
                    MyController.SetEngineTimeoutDuration(engineTimeout);
                }

                // The read-back runs only if every setter returned. After a throw part way, the
                // fields stay as typed even though the earlier setters have already been called.
                ReadConfig();
            }
            catch (ApplicationException ae)
            {
                HandleException(ae);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void btnSetTime_Click(object sender, EventArgs e)
        {
            try
            {
                // Text that does not parse throws before the device is touched. The parsed value
                // has Kind Unspecified, which ToUniversalTime treats as local time, matching how
                // ReadConfig shows the clock.
                DateTime deviceTime = DateTime.Parse(txtDeviceTime.Text);
                using (CursorManager.ShowWaitCursor())
                {
                    MyController.SetEobrDeviceTime(deviceTime.ToUniversalTime());
                }

                // Reading back shows the clock the device now holds, converted to local time
                // again.
                ReadConfig();
            }
            catch (ApplicationException ae)
            {
                HandleException(ae);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void btnLogging_Click(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    // The file name is passed only when enabling; the text box is ignored when the
                    // box is unchecked.
                    if (chkLogging.Checked)
                    {
                        MyController.EnableLogging(txtLogFile.Text);
                    }
                    else
                    {
                        MyController.DisableLogging();
                    }
                }

                // The screen is not re-read here, since ReadConfig does not show the logging
                // state.
                ShowMessage(chkLogging.Checked ? "EOBR logging enabled." : "EOBR logging disabled.");
            }
            catch (ApplicationException ae)
            {
                HandleException(ae);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void btnClearData_Click(object sender, EventArgs e)
        {
            try
            {
                // Nothing is sent unless ShowConfirmationMessage returns true; declining ends the
                // handler without a message.
                if (ShowConfirmationMessage("Clear all historical data on the EOBR?"))
                {
                    using (CursorManager.ShowWaitCursor())
                    {
                        MyController.PerformClearHistoricalData();
                    }

                    // Reached only when PerformClearHistoricalData returns; a throw goes to
                    // HandleException instead.
                    ShowMessage("EOBR historical data cleared.");
                }
            }
            catch (ApplicationException ae)
            {
                HandleException(ae);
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
                // The wait cursor covers the switch back to Home, which may build a new Home when
                // none is stored.
                using (CursorManager.ShowWaitCursor())
                {
                    Return();
                }
            }
            catch (ApplicationException ae)
            {
                HandleException(ae);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.lblIdentifier = new System.Windows.Forms.Label();
            this.txtIdentifier = new System.Windows.Forms.TextBox();
            this.lblSerialNumber = new System.Windows.Forms.Label();
            this.txtSerialNumber = new System.Windows.Forms.TextBox();
            this.lblSystemMode = new System.Windows.Forms.Label();
            this.cboSystemMode = new System.Windows.Forms.ComboBox();
            this.lblDataInterval = new System.Windows.Forms.Label();
            this.txtDataInterval = new System.Windows.Forms.TextBox();
            this.lblBusType = new System.Windows.Forms.Label();
            this.cboBusType = new System.Windows.Forms.ComboBox();
            this.lblEngineTimeout = new System.Windows.Forms.Label();
            this.txtEngineTimeout = new System.Windows.Forms.TextBox();
            this.lblDeviceTime = new System.Windows.Forms.Label();
            this.txtDeviceTime = new System.Windows.Forms.TextBox();
            this.chkLogging = new System.Windows.Forms.CheckBox();
            this.txtLogFile = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(169, 20);
            this.label1.Text = "Set Config";
            // 
            // lblIdentifier
            // 
            this.lblIdentifier.Location = new System.Drawing.Point(4, 24);
            this.lblIdentifier.Name = "lblIdentifier";
            this.lblIdentifier.Size = new System.Drawing.Size(94, 20);
            this.lblIdentifier.Text = "EOBR Id:";
            // 
            // txtIdentifier
            // 
            this.txtIdentifier.Location = new System.Drawing.Point(100, 22);
            this.txtIdentifier.Name = "txtIdentifier";
            this.txtIdentifier.Size = new System.Drawing.Size(150, 21);
            this.txtIdentifier.TabIndex = 1;
            // 
            // lblSerialNumber
            // 
            this.lblSerialNumber.Location = new System.Drawing.Point(4, 50);
            this.lblSerialNumber.Name = "lblSerialNumber";
            this.lblSerialNumber.Size = new System.Drawing.Size(94, 20);
            this.lblSerialNumber.Text = "Serial Nbr:";
            // 
            // txtSerialNumber
            // 
            this.txtSerialNumber.Location = new System.Drawing.Point(100, 48);
            this.txtSerialNumber.Name = "txtSerialNumber";
            this.txtSerialNumber.Size = new System.Drawing.Size(150, 21);
            this.txtSerialNumber.TabIndex = 2;
            // 
            // lblSystemMode
            // 
            this.lblSystemMode.Location = new System.Drawing.Point(4, 76);
            this.lblSystemMode.Name = "lblSystemMode";
            this.lblSystemMode.Size = new System.Drawing.Size(94, 20);
            this.lblSystemMode.Text = "System Mode:";
            // 
            // cboSystemMode
            // 
            this.cboSystemMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboSystemMode.Location = new System.Drawing.Point(100, 74);
            this.cboSystemMode.Name = "cboSystemMode";
            this.cboSystemMode.Size = new System.Drawing.Size(150, 22);
            this.cboSystemMode.TabIndex = 3;
            // 
            // lblDataInterval
            // 
            this.lblDataInterval.Location = new System.Drawing.Point(4, 102);
            this.lblDataInterval.Name = "lblDataInterval";
            this.lblDataInterval.Size = new System.Drawing.Size(94, 20);
            this.lblDataInterval.Text = "Data Interval (s):";
            // 
            // txtDataInterval
            // 
            this.txtDataInterval.Location = new System.Drawing.Point(100, 100);
            this.txtDataInterval.Name = "txtDataInterval";
            this.txtDataInterval.Size = new System.Drawing.Size(150, 21);
            this.txtDataInterval.TabIndex = 4;
            // 
            // lblBusType
            // 
            this.lblBusType.Location = new System.Drawing.Point(4, 128);
            this.lblBusType.Name = "lblBusType";
            this.lblBusType.Size = new System.Drawing.Size(94, 20);
            this.lblBusType.Text = "Bus Type:";
            // 
            // cboBusType
            // 
            this.cboBusType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboBusType.Location = new System.Drawing.Point(100, 126);
            this.cboBusType.Name = "cboBusType";
            this.cboBusType.Size = new System.Drawing.Size(150, 22);
            this.cboBusType.TabIndex = 5;
            // 
            // lblEngineTimeout
            // 
            this.lblEngineTimeout.Location = new System.Drawing.Point(4, 154);
            this.lblEngineTimeout.Name = "lblEngineTimeout";
            this.lblEngineTimeout.Size = new System.Drawing.Size(94, 20);
            this.lblEngineTimeout.Text = "Engine Timeout:";
            // 
            // txtEngineTimeout
            // 
            this.txtEngineTimeout.Location = new System.Drawing.Point(100, 152);
            this.txtEngineTimeout.Name = "txtEngineTimeout";
            this.txtEngineTimeout.Size = new System.Drawing.Size(150, 21);
            this.txtEngineTimeout.TabIndex = 6;
            // 
            // lblDeviceTime
            // 
            this.lblDeviceTime.Location = new System.Drawing.Point(4, 180);
            this.lblDeviceTime.Name = "lblDeviceTime";
            this.lblDeviceTime.Size = new System.Drawing.Size(94, 20);
            this.lblDeviceTime.Text = "Device Time:";
            // 
            // txtDeviceTime
            // 
            this.txtDeviceTime.Location = new System.Drawing.Point(100, 178);
            this.txtDeviceTime.Name = "txtDeviceTime";
            this.txtDeviceTime.Size = new System.Drawing.Size(150, 21);
            this.txtDeviceTime.TabIndex = 7;
            // 
            // chkLogging
            // 
            this.chkLogging.Location = new System.Drawing.Point(4, 204);
            this.chkLogging.Name = "chkLogging";
            this.chkLogging.Size = new System.Drawing.Size(94, 20);
            this.chkLogging.TabIndex = 8;
            this.chkLogging.Text = "Logging to:";
            // 
            // txtLogFile
            // 
            this.txtLogFile.Location = new System.Drawing.Point(100, 204);
            this.txtLogFile.Name = "txtLogFile";
            this.txtLogFile.Size = new System.Drawing.Size(150, 21);
            this.txtLogFile.TabIndex = 9;
            this.txtLogFile.Text = "eobrLog.txt";
            // 
            // SetConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.txtLogFile);
            this.Controls.Add(this.chkLogging);
            this.Controls.Add(this.txtDeviceTime);
            this.Controls.Add(this.lblDeviceTime);
            this.Controls.Add(this.txtEngineTimeout);
            this.Controls.Add(this.lblEngineTimeout);
            this.Controls.Add(this.cboBusType);
            this.Controls.Add(this.lblBusType);
            this.Controls.Add(this.txtDataInterval);
            this.Controls.Add(this.lblDataInterval);
            this.Controls.Add(this.cboSystemMode);
            this.Controls.Add(this.lblSystemMode);
            this.Controls.Add(this.txtSerialNumber);
            this.Controls.Add(this.lblSerialNumber);
            this.Controls.Add(this.txtIdentifier);
            this.Controls.Add(this.lblIdentifier);
            this.Controls.Add(this.label1);
            this.Name = "SetConfig";
            this.Size = new System.Drawing.Size(256, 240);
            this.ResumeLayout(false);
        }
    }
}
