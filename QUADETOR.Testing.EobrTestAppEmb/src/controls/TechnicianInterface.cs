/*
 * Lets a technician change device settings and read its error log through Globals.EobrDevice. Each
 * click handler reads one input control, converts the text or selected item to the argument type,
 * and calls one device method while a wait cursor is shown. It then passes the int result to
 * HandleReturnCode, and any exception to HandleException. The handlers and their labels reach the
 * base class through the overridden ActionItems property. LoadControls must run before the list
 * handlers, because it sets the selections they read. txtPassword is shared by the clear-data and
 * password handlers, and both overwrite it with the same derived value.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QUADETOR.Testing.EobrTestAppEmb.Share;
using QUADETOR.EOBR;

namespace QUADETOR.Testing.EobrTestAppEmb.controls
{
    /// <summary>
    /// Derives from BaseUserControl and overrides LoadControls, ActionItems and Dispose. Every
    /// device call goes through the shared Globals.EobrDevice instance rather than a field of this
    /// control.
    /// </summary>
    public class TechnicianInterface : BaseUserControl
    {
        /// <summary>
        /// Only builds and lays out the child controls; the default selections and the debug flag
        /// text are set later by LoadControls. Until then both drop-down lists have no selection,
        /// so SelectedItem would be null in the handlers that read it.
        /// </summary>
        public TechnicianInterface()
        {
            InitializeComponent();
        }
        #region Public members.

        /// <summary>
        /// The base setup runs first, then the defaults below are applied on top of it.
        /// </summary>
        public override void LoadControls()
        {
            base.LoadControls();
            // Index 1 is "USB/Bluetooth" and index 0 is "JI708 - 1", following the order items are
            // added in InitializeComponent; reordering those lists changes these defaults.
            cboCommsMode.SelectedIndex = 1;
            cboActiveBusType.SelectedIndex = 0;
            // Starting at "0" keeps the decimal parse in the debug flag handler from failing on an
            // empty box when it is first pressed.
            txtDebugFlag.Text = "0";
        }
        /// <summary>
        /// A new list is built on every read. The order here is the order the actions are offered,
        /// and each Text is a display label only, independent of the handler it invokes.
        /// </summary>
        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> actions = new List<ActionItem>();
                actions.Add(new ActionItem { Text = "Set Unique Id",            Handler = btnSetUniqueId_Click });
                actions.Add(new ActionItem { Text = "Set Bus Type",             Handler = btnSetActiveBusType_Click });
                actions.Add(new ActionItem { Text = "Set Engine Timeout",       Handler = btnSetEngineTimeout_Click });
                actions.Add(new ActionItem { Text = "Set Pass Key",             Handler = btnSetCompanyPassKey_Click });
                actions.Add(new ActionItem { Text = "Clear Data",               Handler = btnClearData_Click });
                actions.Add(new ActionItem { Text = "Set Coll Rate",            Handler = btnChangeCollectionRate_Click });
                actions.Add(new ActionItem { Text = "Set System Mode",          Handler = btnSetSystemMode_Click });
                actions.Add(new ActionItem { Text = "Set Serial Nbr",           Handler = btnSetSerialNumber_Click });
                actions.Add(new ActionItem { Text = "Set Debug Flag",           Handler =  btnSetDebugFlag_Click });
                actions.Add(new ActionItem { Text = "Read Error Logs",          Handler = btnGetErrorLog_Click });
                return actions;
            }
        }

        #endregion

        #region Private event handlers.
        private void btnSetSystemMode_Click(object sender, EventArgs e)
        {
            // default(SystemMode) is the enum's zero value, which is sent if the selected text
            // matches neither case.
            SystemMode mode = default(SystemMode);
            // The list always has an item selected (LoadControls sets it). An item matching neither
            // case leaves mode at its enum default.
            switch (cboCommsMode.SelectedItem.ToString())
            {
                case "USB":
                    mode = SystemMode.USB;
                    break;
                case "USB/Bluetooth":
                    mode = SystemMode.Usb_and_Bluetooth;
                    break;
            }
    
            // -1 stands until the device call returns, so an exception thrown by that call goes to
            // HandleException with no return code handled.
            int iRetCode = -1;
            try
            {
                // The wait cursor is disposed when the device call returns or throws, so it is
                // restored before the result or exception is shown.
                using (CursorManager curHourGlass = CursorManager.ShowWaitCursor())
                {
                    // Each setting handler in this control follows this shape: device call inside
                    // the cursor scope, result handling after it.
                    iRetCode = Globals.EobrDevice.TechnicianIF_SetSystemMode(mode);
                }

                HandleReturnCode(iRetCode);
            }
            catch (Exception oException)
            {
                HandleException(oException);
            }
        }
        private void btnChangeCollectionRate_Click(object sender, EventArgs e)
        {
            // -1 is kept only when the box is empty; any typed value replaces it before the cast.
            int iRate = -1;
            int iRetCode = -1;
            try
            {
                if (txtCollectionRate.TextLength > 0)
                {
                    // A negative entry such as "-5" parses to -5 and then becomes 4294967291 after
                    // the unsigned cast, with no error raised here. Surrounding spaces are
                    // accepted by the parse, but text of only spaces throws FormatException.
                    iRate = Convert.ToInt32(txtCollectionRate.Text);
                }

                using (CursorManager curHourGlass = CursorManager.ShowWaitCursor())
                {
                    // An empty box leaves iRate at -1, which the unchecked cast sends as
                    // 4294967295. Non-numeric text makes Convert.ToInt32 throw inside the try, so
                    // that exception is routed to HandleException.
                    iRetCode = Globals.EobrDevice.TechnicianIF_ChangeDataCollectionRate((UInt32)iRate);
                }

                HandleReturnCode(iRetCode);
            }
            catch (Exception oException)
            {
                HandleException(oException);
            }
        }
        private void btnSetActiveBusType_Click(object sender, EventArgs e)
        {
            // Left at the enum's zero value when the selected text matches neither case below.
            ActiveBusType busType = default(ActiveBusType);

            // These strings must match the items added in InitializeComponent exactly, or busType
            // stays at its enum default.
            switch (cboActiveBusType.SelectedItem.ToString())
            {
                case "JI708 - 1":
                    busType = ActiveBusType.J1708;
                    break;
                case "JI939 - 2":
                    busType = ActiveBusType.J1939;
                    break;
            }

            int iRetCode = -1;
            try
            {
                using (CursorManager curHourGlass = CursorManager.ShowWaitCursor())
                {
                    // The selected bus type is sent as soon as the button is pressed; nothing is
                    // cached in this control.
                    iRetCode = Globals.EobrDevice.TechnicianIF_ChangeBusType(busType);
                }

                HandleReturnCode(iRetCode);
            }
            catch (Exception oException)
            {
                HandleException(oException);
            }
        }
        private void btnSetUniqueId_Click(object sender, EventArgs e)
        {
            // Reading the text cannot fail, so it happens before the try and the cursor scope.
            string strUniqueId = txtUniqueId.Text;
            int iRetCode = -1;
            try
            {
                using (CursorManager curHourGlass = CursorManager.ShowWaitCursor())
                {
                    // The text goes to the device as typed, with no length or content check on
                    // this side; an empty box sends an empty string.
                    iRetCode = Globals.EobrDevice.TechnicianIF_SetUniqueIdentifier(strUniqueId);
                }

                HandleReturnCode(iRetCode);
            }
            catch (Exception oException)
            {
                HandleException(oException);
            }
        }
        private void btnSetSerialNumber_Click(object sender, EventArgs e)
        {
            // Sent as typed, like the unique id: an empty box sends an empty string, and no format
            // is imposed here.
            string strSerialNumber = txtSerialNumber.Text;
            int iRetCode = -1;
            try
            {
                using (CursorManager curHourGlass = CursorManager.ShowWaitCursor())
                {
                    iRetCode = Globals.EobrDevice.TechnicianIF_SetSerialNumber(strSerialNumber);
                }

                HandleReturnCode(iRetCode);
            }
            catch (Exception oException)
            {
                HandleException(oException);
            }
        }
        private void btnSetEngineTimeout_Click(object sender, EventArgs e)
        {
            // Stays 0 when the box is empty, so pressing the button with no entry sends 0.
            UInt32 ui32Mins = 0;
            int iRetCode = -1;
            try
            {
                if (txtEngineTimeout.TextLength > 0)
                {
                    // This parse sits inside the try, so text that is not a non-negative whole number
                    // is routed to HandleException. An empty box sends 0 minutes.
                    ui32Mins = Convert.ToUInt32(txtEngineTimeout.Text);
                }
                using (CursorManager curHourGlass = CursorManager.ShowWaitCursor())
                {
                    // The parsed value is passed on as-is, with no range check. A value above
                    // 4294967295 makes the parse throw OverflowException instead.
                    iRetCode = Globals.EobrDevice.TechnicianIF_SetEngineOffCommsTimeoutDuration(ui32Mins);
                }

                HandleReturnCode(iRetCode);
            }
            catch (Exception oException)
            {
                HandleException(oException);
            }
        }
        private void btnSetCompanyPassKey_Click(object sender, EventArgs e)
        {
            // Taken before the try; the text is not trimmed or altered.
            string passKey = txtCompanyPassKey.Text;
            int iRetCode = -1;
            try
            {
                using (CursorManager curHourGlass = CursorManager.ShowWaitCursor())
                {
                    // Like the other text settings, the pass key is passed through unvalidated.
                    iRetCode = Globals.EobrDevice.TechnicianIF_SetCompanyPassKey(passKey);
                }

                HandleReturnCode(iRetCode);
            }
            catch (Exception oException)
            {
                HandleException(oException);
            }
        }
        private void btnClearData_Click(object sender, EventArgs e)
        {
            // Holds the serial read's code first, then the combined clear result.
            int iRetCode = -1;
            try
            {
                using (CursorManager curHourGlass = CursorManager.ShowWaitCursor())
                {
                    string strSerialNumber = null;
                    // The password is rebuilt from the unit's own serial number before clearing;
                    // if that read fails, whatever is already typed in txtPassword is sent
                    // instead.
                    iRetCode = Globals.EobrDevice.GetSerialNumber(out strSerialNumber);
                    // The serial read's code is shown straight away. A failed read does not stop
                    // the clears below; they still run with the existing password text.
                    HandleReturnCode(iRetCode);
                    if (iRetCode == 0)
                    {
                        // For a serial number "12345" this gives "EOBR12345".
                        txtPassword.Text = string.Format("EOBR{0}", strSerialNumber);
                    }

                    // The password is read after the possible overwrite above, so a successful
                    // serial read always wins over what was typed.
                    string password = txtPassword.Text;
                    // Three separate clear calls go out with masks 0x0001, 0x0004 and 0x0008, and
                    // the first failing result is kept in iRetCode, so any failure
                    // reaches HandleReturnCode below.
                    iRetCode = Globals.EobrDevice.TechnicianIF_ClearAllRecordData(password, 0x0001);
                    // All three calls run even if an earlier one fails. For results 0, 5 and 7,
                    // iRetCode ends as 5, the first non-zero value.
                    int iClear = Globals.EobrDevice.TechnicianIF_ClearAllRecordData(password, 0x0004);
                    if (iRetCode == 0) iRetCode = iClear;
                    iClear = Globals.EobrDevice.TechnicianIF_ClearAllRecordData(password, 0x0008);
                    if (iRetCode == 0) iRetCode = iClear;
                }
                // Called after the using block, so the cursor is restored before the combined
                // result is shown.
                HandleReturnCode(iRetCode);
            }
            catch (Exception oException)
            {
                HandleException(oException);
            }
        }
        private void btnSetDebugFlag_Click(object sender, EventArgs e)
        {
            int iRetCode = -1;
            try
            {
                using (CursorManager curHourGlass = CursorManager.ShowWaitCursor())
                {
                    // Holds the parsed value; it is assigned in both branches before the device
                    // call.
                    UInt32 dbgFlags;
                    // ToLower makes "0X1F" take the hex branch too. "0x1F" sends 31, "10" sends
                    // 10, and "1F" has no x, so the decimal parse throws FormatException.
                    if (txtDebugFlag.Text.ToLower().IndexOf("x") > 0)
                    {
                        // A value containing "x" after its first character, such as "0x1F", is
                        // parsed as base 16; Convert accepts the optional "0x" prefix there. A
                        // leading "x" sits at index 0, fails the > 0 test and goes to the decimal
                        // parse, which throws FormatException.
                        dbgFlags = Convert.ToUInt32(txtDebugFlag.Text, 16);
                    }
                    else
                    {
                        // Accepts only decimal digits. "-1" throws OverflowException and an empty
                        // box throws FormatException, and both reach HandleException.
                        dbgFlags = Convert.ToUInt32(txtDebugFlag.Text);
                    }
                    // Reached only when a parse above succeeded, so bad text never produces a
                    // device call.
                    iRetCode = Globals.EobrDevice.TechnicianIF_SetDebugFlags(dbgFlags);
                }

                HandleReturnCode(iRetCode);
            }
            catch (Exception oException)
            {
                HandleException(oException);
            }
        }
        /// <summary>
        /// This shows the same derived password that the clear-data handler computes, without
        /// clearing anything.
        /// </summary>
        private void btnCalcPassword_Click(object sender, EventArgs e)
        {
            int iRetCode = -1;
            try
            {
                // Declared outside the cursor scope so the value is still available when the text
                // box is filled after the cursor is restored.
                string strSerialNumber = null;
                using (CursorManager curHourGlass = CursorManager.ShowWaitCursor())
                {
                    iRetCode = Globals.EobrDevice.GetSerialNumber(out strSerialNumber);
                }

                HandleReturnCode(iRetCode);
                // On a failed read the box keeps its previous text, and the code has already been
                // shown by HandleReturnCode.
                if (iRetCode == 0)
                {
                    txtPassword.Text = string.Format("EOBR{0}", strSerialNumber);
                }
            }
            catch (Exception oException)
            {
                HandleException(oException);
            }
        }
        private void btnGetErrorLog_Click(object sender, EventArgs e)
        {
            int iRetCode = -1;
            try
            {
                using (CursorManager curHourGlass = CursorManager.ShowWaitCursor())
                {
                    // Clearing first makes each read replace the list rather than append to it, so
                    // the list holds exactly ten rows after a complete run.
                    lstErrorLog.Items.Clear();
                    // Slots 0 through 9 are always read and listed, and a failed read still adds
                    // an "n: Err" row so the row number keeps matching the slot index.
                    for (int i = 0; i < 10; i++)
                    {
                        // i runs from 0 to 9, so the conversion to Byte cannot overflow.
                        Byte bIndex = Convert.ToByte(i);
                        Byte bErrorCode;
                        DateTime dt;
                        iRetCode = Globals.EobrDevice.TechnicianIF_GetErrorLog(bIndex, out bErrorCode, out dt);
                        if (iRetCode == 0)
                        {
                            // Each row holds the slot number, the entry time on a 12-hour clock
                            // with an AM/PM marker, and the error code byte in decimal.
                            string strMessage = string.Format("{0}: {1} {2}",
                                i,
                                dt.ToString("MM/dd/yy hh:mm:ss tt"),
                                bErrorCode);
                            lstErrorLog.Items.Add(new ListViewItem(strMessage));
                        }
                        else
                        {
                            // A failed slot gives a row such as "4: Err", and the loop moves on to
                            // the next slot.
                            lstErrorLog.Items.Add(new ListViewItem(string.Format("{0}: Err", i)));
                        }
                    }
                }

                // Only the return code of the last slot, index 9, is reported; failures in earlier
                // slots show only as "Err" rows.
                HandleReturnCode(iRetCode);
            }
            catch (Exception oException)
            {
                HandleException(oException);
            }
        }
        #endregion

        #region Designer generated code
        /// <summary>
        /// Disposed only by Dispose below; InitializeComponent does not assign it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Releases the components container only when disposing is true and the container exists,
        /// then always defers to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtDebugFlag = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.lblCommMode = new System.Windows.Forms.Label();
            this.lblCollRate = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.cboCommsMode = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtCollectionRate = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.txtCompanyPassKey = new System.Windows.Forms.TextBox();
            this.lblCompanyPassKey = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.lblClearData = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.txtEngineTimeout = new System.Windows.Forms.TextBox();
            this.lblEngineTimeout = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.txtSerialNumber = new System.Windows.Forms.TextBox();
            this.lblSerialNumber = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txtUniqueId = new System.Windows.Forms.TextBox();
            this.lblUniqueId = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblActiveBusType = new System.Windows.Forms.Label();
            this.cboActiveBusType = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.lstErrorLog = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // txtDebugFlag
            // 
            this.txtDebugFlag.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.txtDebugFlag.Location = new System.Drawing.Point(101, 188);
            this.txtDebugFlag.Name = "txtDebugFlag";
            this.txtDebugFlag.Size = new System.Drawing.Size(90, 19);
            this.txtDebugFlag.TabIndex = 79;
            // 
            // label9
            // 
            this.label9.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label9.Location = new System.Drawing.Point(3, 188);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(102, 22);
            this.label9.Text = "Debug Flag";
            // 
            // lblCommMode
            // 
            this.lblCommMode.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblCommMode.Location = new System.Drawing.Point(200, 143);
            this.lblCommMode.Name = "lblCommMode";
            this.lblCommMode.Size = new System.Drawing.Size(134, 22);
            // 
            // lblCollRate
            // 
            this.lblCollRate.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblCollRate.Location = new System.Drawing.Point(200, 121);
            this.lblCollRate.Name = "lblCollRate";
            this.lblCollRate.Size = new System.Drawing.Size(134, 22);
            // 
            // label8
            // 
            this.label8.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label8.Location = new System.Drawing.Point(3, 143);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(93, 22);
            this.label8.Text = "Comm Mode";
            // 
            // cboCommsMode
            // 
            // A list, as on the Compact Framework, so the handlers always find a selected item.
            this.cboCommsMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboCommsMode.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.cboCommsMode.Items.Add("USB");
            this.cboCommsMode.Items.Add("USB/Bluetooth");
            this.cboCommsMode.Location = new System.Drawing.Point(101, 143);
            this.cboCommsMode.Name = "cboCommsMode";
            this.cboCommsMode.Size = new System.Drawing.Size(90, 20);
            this.cboCommsMode.TabIndex = 61;
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label2.Location = new System.Drawing.Point(3, 121);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(93, 22);
            this.label2.Text = "Collection Rate";
            // 
            // txtCollectionRate
            // 
            this.txtCollectionRate.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.txtCollectionRate.Location = new System.Drawing.Point(101, 121);
            this.txtCollectionRate.Name = "txtCollectionRate";
            this.txtCollectionRate.Size = new System.Drawing.Size(90, 19);
            this.txtCollectionRate.TabIndex = 63;
            // 
            // txtPassword
            // 
            this.txtPassword.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.txtPassword.Location = new System.Drawing.Point(101, 99);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(90, 19);
            this.txtPassword.TabIndex = 74;
            // 
            // txtCompanyPassKey
            // 
            this.txtCompanyPassKey.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.txtCompanyPassKey.Location = new System.Drawing.Point(101, 77);
            this.txtCompanyPassKey.Name = "txtCompanyPassKey";
            this.txtCompanyPassKey.Size = new System.Drawing.Size(90, 19);
            this.txtCompanyPassKey.TabIndex = 76;
            // 
            // lblCompanyPassKey
            // 
            this.lblCompanyPassKey.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblCompanyPassKey.Location = new System.Drawing.Point(200, 76);
            this.lblCompanyPassKey.Name = "lblCompanyPassKey";
            this.lblCompanyPassKey.Size = new System.Drawing.Size(134, 22);
            // 
            // label7
            // 
            this.label7.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label7.Location = new System.Drawing.Point(3, 77);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(102, 22);
            this.label7.Text = "Pass Key";
            // 
            // lblClearData
            // 
            this.lblClearData.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblClearData.Location = new System.Drawing.Point(200, 99);
            this.lblClearData.Name = "lblClearData";
            this.lblClearData.Size = new System.Drawing.Size(134, 22);
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label6.Location = new System.Drawing.Point(3, 99);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(102, 22);
            this.label6.Text = "Clear data";
            // 
            // txtEngineTimeout
            // 
            this.txtEngineTimeout.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.txtEngineTimeout.Location = new System.Drawing.Point(101, 55);
            this.txtEngineTimeout.Name = "txtEngineTimeout";
            this.txtEngineTimeout.Size = new System.Drawing.Size(90, 19);
            this.txtEngineTimeout.TabIndex = 71;
            // 
            // lblEngineTimeout
            // 
            this.lblEngineTimeout.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblEngineTimeout.Location = new System.Drawing.Point(200, 53);
            this.lblEngineTimeout.Name = "lblEngineTimeout";
            this.lblEngineTimeout.Size = new System.Drawing.Size(134, 22);
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label5.Location = new System.Drawing.Point(3, 55);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(102, 22);
            this.label5.Text = "Engine Timeout";
            // 
            // txtSerialNumber
            // 
            this.txtSerialNumber.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.txtSerialNumber.Location = new System.Drawing.Point(101, 166);
            this.txtSerialNumber.Name = "txtSerialNumber";
            this.txtSerialNumber.Size = new System.Drawing.Size(90, 19);
            this.txtSerialNumber.TabIndex = 69;
            // 
            // lblSerialNumber
            // 
            this.lblSerialNumber.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblSerialNumber.Location = new System.Drawing.Point(200, 165);
            this.lblSerialNumber.Name = "lblSerialNumber";
            this.lblSerialNumber.Size = new System.Drawing.Size(134, 22);
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label4.Location = new System.Drawing.Point(3, 166);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(102, 22);
            this.label4.Text = "Serial Number";
            // 
            // txtUniqueId
            // 
            this.txtUniqueId.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.txtUniqueId.Location = new System.Drawing.Point(101, 10);
            this.txtUniqueId.Name = "txtUniqueId";
            this.txtUniqueId.Size = new System.Drawing.Size(90, 19);
            this.txtUniqueId.TabIndex = 67;
            // 
            // lblUniqueId
            // 
            this.lblUniqueId.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblUniqueId.Location = new System.Drawing.Point(200, 9);
            this.lblUniqueId.Name = "lblUniqueId";
            this.lblUniqueId.Size = new System.Drawing.Size(134, 22);
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label3.Location = new System.Drawing.Point(3, 10);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(102, 22);
            this.label3.Text = "Unique Id";
            // 
            // lblActiveBusType
            // 
            this.lblActiveBusType.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblActiveBusType.Location = new System.Drawing.Point(200, 32);
            this.lblActiveBusType.Name = "lblActiveBusType";
            this.lblActiveBusType.Size = new System.Drawing.Size(134, 22);
            // 
            // cboActiveBusType
            // 
            // A list, as on the Compact Framework, so the handlers always find a selected item.
            this.cboActiveBusType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboActiveBusType.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.cboActiveBusType.Items.Add("JI708 - 1");
            this.cboActiveBusType.Items.Add("JI939 - 2");
            this.cboActiveBusType.Location = new System.Drawing.Point(101, 32);
            this.cboActiveBusType.Name = "cboActiveBusType";
            this.cboActiveBusType.Size = new System.Drawing.Size(90, 20);
            this.cboActiveBusType.TabIndex = 65;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(3, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(102, 22);
            this.label1.Text = "J-Bus Type";
            // 
            // label10
            // 
            this.label10.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label10.Location = new System.Drawing.Point(3, 213);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(102, 22);
            this.label10.Text = "Error Log";
            // 
            // lstErrorLog
            // 
            this.lstErrorLog.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lstErrorLog.Location = new System.Drawing.Point(3, 238);
            this.lstErrorLog.Name = "lstErrorLog";
            this.lstErrorLog.Size = new System.Drawing.Size(331, 137);
            this.lstErrorLog.TabIndex = 117;
            this.lstErrorLog.View = System.Windows.Forms.View.SmallIcon;
            // 
            // TechnicianInterface
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lstErrorLog);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.txtDebugFlag);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.lblCommMode);
            this.Controls.Add(this.lblCollRate);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.cboCommsMode);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtCollectionRate);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.txtCompanyPassKey);
            this.Controls.Add(this.lblCompanyPassKey);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.lblClearData);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.txtEngineTimeout);
            this.Controls.Add(this.lblEngineTimeout);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtSerialNumber);
            this.Controls.Add(this.lblSerialNumber);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtUniqueId);
            this.Controls.Add(this.lblUniqueId);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lblActiveBusType);
            this.Controls.Add(this.cboActiveBusType);
            this.Controls.Add(this.label1);
            this.Name = "TechnicianInterface";
            this.Size = new System.Drawing.Size(388, 387);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Its text is parsed on each debug flag click, in hex when it contains an x after the
        /// first character and in decimal otherwise.
        /// </summary>
        private System.Windows.Forms.TextBox txtDebugFlag;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label lblCommMode;
        private System.Windows.Forms.Label lblCollRate;
        private System.Windows.Forms.Label label8;
        /// <summary>
        /// Its two items are matched as text by the system mode handler, so their exact strings
        /// matter.
        /// </summary>
        private System.Windows.Forms.ComboBox cboCommsMode;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtCollectionRate;
        /// <summary>
        /// Written by both the clear-data and the password handlers when the serial read succeeds.
        /// Otherwise its typed text is what the clear calls send.
        /// </summary>
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.TextBox txtCompanyPassKey;
        private System.Windows.Forms.Label lblCompanyPassKey;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label lblClearData;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtEngineTimeout;
        private System.Windows.Forms.Label lblEngineTimeout;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtSerialNumber;
        private System.Windows.Forms.Label lblSerialNumber;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtUniqueId;
        private System.Windows.Forms.Label lblUniqueId;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblActiveBusType;
        /// <summary>
        /// Holds the two bus labels that the bus type handler compares against; item 0 is selected
        /// by LoadControls.
        /// </summary>
        private System.Windows.Forms.ComboBox cboActiveBusType;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label10;
        /// <summary>
        /// Rebuilt on every error log read, one row per slot from 0 to 9, whether or not the slot
        /// read succeeded.
        /// </summary>
        private System.Windows.Forms.ListView lstErrorLog;
        #endregion
    }
}
