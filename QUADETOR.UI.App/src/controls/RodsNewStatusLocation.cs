/*
 * Lets the user pick a new duty status and location and submit them as a manual status change
 * through a LogEntryController. On load it asks the controller for the current event values. It
 * fills the status list with every status except the current one and Driving, shows the
 * home-terminal clock time, and prefills the actual location with the fixed location's name.
 * Typing a location code replaces the actual location with the controller's lookup. OK validates
 * and submits, or refuses while driving in a moving vehicle; OK and Cancel both navigate back to
 * the "ucRodsEntry" control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QUADETOR.UI.Controller;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.App.Share;

namespace QUADETOR.UI.App.controls
{
    public class RodsNewStatusLocation : BaseUserControl
    {
        private System.ComponentModel.IContainer components;
        private Label lblTitle;
        private Label label2;
        private Label lblTimestamp;
        private Label label3;
        private Label label5;
        private TextBox txtLocationCode;
        private TextBox txtActualLocation;
        private Label label4;
        private ComboBox cboStatus;

        #region Constructors/Dispose

        public RodsNewStatusLocation()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Helpers/Properties
        /// <summary>
        /// Casts the base Controller on every access. InitController installs a LogEntryController,
        /// so the cast holds once that has run.
        /// </summary>
        private LogEntryController MyController
        {
            get { return (LogEntryController)this.Controller; }
        }
        
        #endregion

        #region Overridden base class methods
        /// <summary>
        /// The base initialisation runs first, then its Controller is replaced, so MyController
        /// sees a LogEntryController.
        /// </summary>
        protected override void InitController()
        {
            base.InitController();
            this.Controller = new LogEntryController();
        }

        /// <summary>
        /// Reloads the status list, time and location on every call, but restyles the fonts only on
        /// the first load. Any exception is passed to HandleException, and the font step still runs
        /// afterwards.
        /// </summary>
        protected override void LoadControls()
        {
            base.LoadControls();

            try
            {
                DateTime logDate, originalStatusStartTime;
                DutyStatusEnum originalDutyStatus;
                Location fixedLocationInfo;
                RuleSetTypeEnum ruleSetType;
                // Only originalDutyStatus and fixedLocationInfo are used here; the other out
                // values are discarded.
                MyController.GetCurrentEventValues(out logDate, out originalStatusStartTime, out originalDutyStatus, out fixedLocationInfo, out ruleSetType);
                
                LoadDutyStatusItems(originalDutyStatus);

                DateTime time = MyController.CurrentClockHomeTerminalTime;
                lblTimestamp.Text = time.ToShortTimeString();

                // Clearing the code first matters: if it held text, this raises TextChanged, which
                // overwrites the actual location with a lookup. The next line then restores the
                // fixed location name.
                txtLocationCode.Text = null;
                txtActualLocation.Text = fixedLocationInfo.Name;

                cboStatus.Focus();
            }
            catch (ApplicationException ex)
            {
                HandleException(ex);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            // Every new font takes lblTitle's original name and size. Limiting this to the first
            // load stops the labels from being restyled on each return to the screen.
            if (!HasAlreadyBeenLoaded)
            {
                Font original = lblTitle.Font;
                lblTitle.Font = new Font(original.Name, original.Size, FontStyle.Bold);

                label2.Font = new Font(original.Name, original.Size, FontStyle.Bold);
                label3.Font = new Font(original.Name, original.Size, FontStyle.Bold);
                label4.Font = new Font(original.Name, original.Size, FontStyle.Bold);
                label5.Font = new Font(original.Name, original.Size, FontStyle.Bold);

                lblTimestamp.Font = new Font(original.Name, original.Size, FontStyle.Regular);
                cboStatus.Font = new Font(original.Name, original.Size, FontStyle.Regular);
            }
        }

        #endregion

        #region ActionItems
        /// <summary>
        /// A fresh list is built on each read, with OK first and Cancel second.
        /// </summary>
        protected override List<ActionItem> ActionItems
        {
            get
            {
                var actionItems = new List<ActionItem>();

                ActionItem ok = new ActionItem();
                ok.Text = "OK";
                ok.Handler = new EventHandler(btnOK_Click);
                actionItems.Add(ok);

                ActionItem cancel = new ActionItem();
                cancel.Text = "Cancel";
                cancel.Handler = new EventHandler(btnCancel_Click);
                actionItems.Add(cancel);

                return actionItems;
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Reuses an existing control registered as "ucRodsEntry" if FindControl returns one, and
        /// otherwise creates a new RodsEntry before showing it.
        /// </summary>
        private void Return()
        {
            var id = "ucRodsEntry";
            BaseUserControl ctr = FindControl(id);
            if (ctr == null) { ctr = new RodsEntry(); }
            ShowNextControlOnForm(ctr, id);
        }
        /// <summary>
        /// Each item is a label/status pair. The combo shows the Key, and btnOK_Click casts
        /// SelectedItem back to read the Value. For example, OnDuty yields Off Duty and Sleeper,
        /// and index 0 preselects Off Duty. Driving and unknown values yield all three choices;
        /// Driving is never offered.
        /// </summary>
        private void LoadDutyStatusItems(DutyStatusEnum dutyStatus)
        {
            switch (dutyStatus)
            {
                case DutyStatusEnum.OffDuty:
                    this.cboStatus.Items.Clear();
                    this.cboStatus.Items.Add(new KeyValuePair<string, DutyStatusEnum>("Sleeper", DutyStatusEnum.Sleeper));
                    this.cboStatus.Items.Add(new KeyValuePair<string, DutyStatusEnum>("On Duty", DutyStatusEnum.OnDuty));
                    break;

                case DutyStatusEnum.Sleeper:
                    this.cboStatus.Items.Clear();
                    this.cboStatus.Items.Add(new KeyValuePair<string, DutyStatusEnum>("Off Duty", DutyStatusEnum.OffDuty));
                    this.cboStatus.Items.Add(new KeyValuePair<string, DutyStatusEnum>("On Duty", DutyStatusEnum.OnDuty));
                    break;

                case DutyStatusEnum.Driving:
                    this.cboStatus.Items.Clear();
                    this.cboStatus.Items.Add(new KeyValuePair<string, DutyStatusEnum>("Off Duty", DutyStatusEnum.OffDuty));
                    this.cboStatus.Items.Add(new KeyValuePair<string, DutyStatusEnum>("Sleeper", DutyStatusEnum.Sleeper));
                    this.cboStatus.Items.Add(new KeyValuePair<string, DutyStatusEnum>("On Duty", DutyStatusEnum.OnDuty));
                    break;

                case DutyStatusEnum.OnDuty:
                    this.cboStatus.Items.Clear();
                    this.cboStatus.Items.Add(new KeyValuePair<string, DutyStatusEnum>("Off Duty", DutyStatusEnum.OffDuty));
                    this.cboStatus.Items.Add(new KeyValuePair<string, DutyStatusEnum>("Sleeper", DutyStatusEnum.Sleeper));
                    break;

                default:
                    this.cboStatus.Items.Clear();
                    this.cboStatus.Items.Add(new KeyValuePair<string, DutyStatusEnum>("Off Duty", DutyStatusEnum.OffDuty));
                    this.cboStatus.Items.Add(new KeyValuePair<string, DutyStatusEnum>("Sleeper", DutyStatusEnum.Sleeper));
                    this.cboStatus.Items.Add(new KeyValuePair<string, DutyStatusEnum>("On Duty", DutyStatusEnum.OnDuty));
                    break;
            }

            // Select Duty
            this.cboStatus.SelectedIndex = 0;

        }
        #endregion

        #region Events
        /// <summary>
        /// Runs on every text change, including the clear in LoadControls. Each keystroke asks the
        /// controller for a location and overwrites anything typed into the actual location box.
        /// </summary>
        private void txtLocationCode_TextChanged(object sender, EventArgs e)
        {
            string code = txtLocationCode.Text;
            string location = MyController.LocationForCode(code);
            txtActualLocation.Text = location;
        }
   
        private void btnOK_Click(object sender, EventArgs e)
        {

            // An empty actual location or no selected status stops here, before any controller
            // call.
            if (txtActualLocation.TextLength == 0 || cboStatus.SelectedIndex < 0)
            {
                ShowMessage("Status and Actual Location are required.");
                return;
            }

            try
            {
                using (CursorManager.ShowWaitCursor())
                {

                    DateTime logDate, originalStatusStartTime;
                    DutyStatusEnum originalDutyStatus;
                    Location fixedLocationInfo;
                    RuleSetTypeEnum ruleSetType;
                    // The values are read again at submit time, so the driving check uses the
                    // status at the moment OK is pressed, not the one from when the screen loaded.
                    MyController.GetCurrentEventValues(out logDate, out originalStatusStartTime, out originalDutyStatus, out fixedLocationInfo, out ruleSetType);

                    //Verify you can't add if driving
                    if (originalDutyStatus == DutyStatusEnum.Driving && MyController.IsVehicleInMotion())
                    {
                        ShowMessage("Current status is driving.  Cannot add new status when driving.");
                        // The user is sent back to the entry screen even though no status was
                        // added.
                        Return();
                        return;
                    }
                    // Convert the selections to QUADETOR types
                    KeyValuePair<string, DutyStatusEnum> selectedItem = (KeyValuePair<string, DutyStatusEnum>)this.cboStatus.SelectedItem;
                    // The cast is valid because the DropDownList style limits the selection to the
                    // pairs added in LoadDutyStatusItems.
                    DutyStatusEnum dutyStatus = selectedItem.Value;
                    DateTime now = MyController.CurrentClockHomeTerminalTime;
                    // Only the time of day is passed on, and the date is dropped. For example, a
                    // clock reading of 14:35:10 becomes a TimeSpan of 14:35:10.
                    TimeSpan hms = now.TimeOfDay;

                    string location = this.txtActualLocation.Text;

                    // The location is whatever the actual location box holds: the fixed name, a
                    // code lookup result, or text the user typed.
                    MyController.PerformManualStatusChange(hms, dutyStatus, location);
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
        /// <summary>
        /// Discards all input and returns to the entry screen; nothing is sent to the controller.
        /// </summary>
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
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Builds the fixed layout. cboStatus uses DisplayMember "Key" and DropDownList style, so
        /// it shows the pair labels and accepts no free text.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.label2 = new Label();
            this.lblTimestamp = new Label();
            this.label3 = new Label();
            this.label5 = new Label();
            this.txtLocationCode = new TextBox();
            this.txtActualLocation = new TextBox();
            this.label4 = new Label();
            this.cboStatus = new ComboBox();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new Point(47, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(126, 20);
            this.lblTitle.Text = "New Status";
            // 
            // label2
            // 
            this.label2.Location = new Point(3, 102);
            this.label2.Name = "label2";
            this.label2.Size = new Size(138, 20);
            this.label2.Text = "Location code";
            // 
            // lblTimestamp
            // 
            this.lblTimestamp.Location = new Point(72, 82);
            this.lblTimestamp.Name = "lblTimestamp";
            this.lblTimestamp.Size = new Size(101, 20);
            this.lblTimestamp.Text = "<time>";
            // 
            // label3
            // 
            this.label3.Location = new Point(3, 82);
            this.label3.Name = "label3";
            this.label3.Size = new Size(63, 20);
            this.label3.Text = "Time";
            // 
            // label5
            // 
            this.label5.Location = new Point(3, 31);
            this.label5.Name = "label5";
            this.label5.Size = new Size(170, 20);
            this.label5.Text = "Status";
            // 
            // txtLocationCode
            // 
            this.txtLocationCode.Location = new Point(3, 125);
            this.txtLocationCode.Name = "txtLocationCode";
            this.txtLocationCode.Size = new Size(170, 30);
            this.txtLocationCode.TabIndex = 0;
            this.txtLocationCode.TextChanged += new EventHandler(this.txtLocationCode_TextChanged);
            // 
            // txtActualLocation
            // 
            this.txtActualLocation.AcceptsReturn = true;
            this.txtActualLocation.Location = new Point(3, 181);
            this.txtActualLocation.Name = "txtActualLocation";
            this.txtActualLocation.Size = new Size(170, 30);
            this.txtActualLocation.TabIndex = 8;
            // 
            // label4
            // 
            this.label4.Location = new Point(3, 158);
            this.label4.Name = "label4";
            this.label4.Size = new Size(170, 20);
            this.label4.Text = "Actual Location";
            // 
            // cboStatus
            // 
            this.cboStatus.DisplayMember = "Key";
            this.cboStatus.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboStatus.Location = new Point(3, 54);
            this.cboStatus.Name = "cboStatus";
            this.cboStatus.Size = new Size(170, 22);
            this.cboStatus.TabIndex = 24;
            // 
            // RodsNewStatusLocation
            // 
            this.AutoScaleDimensions = new SizeF(131F, 131F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.cboStatus);
            this.Controls.Add(this.txtActualLocation);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtLocationCode);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblTimestamp);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lblTitle);
            this.Name = "RodsNewStatusLocation";
            this.Size = new Size(204, 266);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
