/*
 * Shows the driver's current duty-status screen: log date, duty status with rule set, start time,
 * location and a status message from the controller. A hidden diagnostics list shows fields of the
 * latest Eobr status record. On first load the control registers three callbacks with its
 * LogEntryController (reader events, history events and duty status changes), and Dispose removes
 * them again. Each load and most events read current values from the controller and pass them to
 * ShowNewStatus, then set which action buttons are enabled. Buttons and events open other screens
 * the same way: find the control by resource name or create it, then call ShowNextControlOnForm.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Threading;

using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.App.Share;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.EOBR;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.Share;

namespace QUADETOR.UI.App.controls {

    public class RodsEntry : BaseUserControl {
        /// <summary>
        /// These delegates match the two reader handler signatures, so a handler called off the UI
        /// thread can pass itself to Invoke and run again on the UI thread.
        /// </summary>
        private delegate void EobrReader_OnEventCallback(object sender, EobrEventArgs e);
        private delegate void EobrReader_OnHistoryEventCallback(object sender, EobrHistoryEventArgs e);
        private System.ComponentModel.IContainer components;
        private Label lblTitle;
        private Panel pnlControls;
        private Label lblLogDate;
        private Label label7;
        private Label lblEobrStatus;
        private Label label2;
        private Label lblLocation;
        private Label lblTimestamp;
        private Label label3;
        private Label lblStatus;
        private Label label5;
        private Panel pnlDiag;
        private ListView lstDiag;
        private ColumnHeader colDiagDetails;
        /// <summary>
        /// Defers opening the edit-location screen until after the current load finishes.
        /// ShowNewStatus enables it, and the first Tick disables it again.
        /// </summary>
        private System.Windows.Forms.Timer timerShowLocationEdit;

        /// <summary>
        /// Filled only in LoadControls through GetCurrentEventValues. ActionItems reads it to
        /// decide whether the edit and new buttons start enabled. The event handlers use local
        /// values and do not update it.
        /// </summary>
        private DutyStatusEnum _currentDutyStatus;

        public RodsEntry() {
            InitializeComponent();
        }

        /// <summary>
        /// Casts the base Controller to the LogEntryController that InitController assigns, so it
        /// is only usable after InitController has run.
        /// </summary>
        private LogEntryController MyController {
            get { return (LogEntryController)Controller; }
        }

        /// <summary>
        /// The base initialisation runs first, then the controller is replaced with the log-entry
        /// controller that the rest of this class casts to.
        /// </summary>
        protected override void InitController() {
            base.InitController();
            Controller = new LogEntryController();
        }

        /// <summary>
        /// Runs on every load. Fonts, label clearing and callback registration happen only on the
        /// first load. The title, status, button state and the compliance download check are
        /// repeated on every load. A failure in registration is reported, and the rest of the load
        /// still runs.
        /// </summary>
        protected override void LoadControls() {
            base.LoadControls();
            try {
                // The guard keeps registration to the first load, so the handlers are not attached
                // again each time the screen is shown.
                if (!HasAlreadyBeenLoaded) {
                    Font currentFont = lblTitle.Font;
                    lblTitle.Font = new Font(currentFont.Name, currentFont.Size, FontStyle.Bold);
                    label7.Font = new Font(currentFont.Name, currentFont.Size, FontStyle.Bold);
                    label5.Font = new Font(currentFont.Name, currentFont.Size, FontStyle.Bold);
                    label3.Font = new Font(currentFont.Name, currentFont.Size, FontStyle.Bold);
                    label2.Font = new Font(currentFont.Name, currentFont.Size, FontStyle.Bold);
                    lblLocation.Font = new Font(currentFont.Name, currentFont.Size, FontStyle.Regular);
                    lblLogDate.Font = new Font(currentFont.Name, currentFont.Size, FontStyle.Regular);
                    lblStatus.Font = new Font(currentFont.Name, currentFont.Size, FontStyle.Regular);
                    lblTimestamp.Font = new Font(currentFont.Name, currentFont.Size, FontStyle.Regular);
                    lblEobrStatus.Font = new Font(currentFont.Name, currentFont.Size, FontStyle.Bold);

                    lblLocation.Text = null;
                    lblLogDate.Text = null;
                    lblStatus.Text = null;
                    lblTimestamp.Text = null;
                    lblEobrStatus.Text = null;

                    // Actions stay disabled until the current status has been read further down.
                    // DoEvents lets pending UI messages run before the controller call.
                    EnableActions(false);
                    Application.DoEvents();
                    try {
                        MyController.RegisterForUpdates(
                            new EobrEventHandler(EobrReader_OnEventChange),
                            new EobrHistoryEventHandler(EobrReader_OnHistoryEventChange),
                            new DutyStatusChangeEventHandler(MyController_OnDutyStatusChange));
                    } catch (ApplicationException appEx) {
                        HandleException(appEx);
                    } catch (Exception ex) {
                        HandleException(ex);
                    }
                }

                StringBuilder titleText = new StringBuilder();
                titleText.Append("J.J. AlleLor - ");
                // A " * " is added between the fixed prefix and the name when the logged-in user
                // is not the driver, so the title shows whose log is on screen.
                if (!MyController.IsCurrentUserTheDriver())
                    titleText.Append(" * ");
                titleText.Append(MyController.CurrentUser.Credentials.EmployeeFullName);
                lblTitle.Text = titleText.ToString();

                DateTime logDate;
                DateTime timestamp;
                Location location;
                RuleSetTypeEnum ruleset;
                // Writes straight into _currentDutyStatus, so ActionItems sees the status that was
                // just loaded.
                MyController.GetCurrentEventValues(out logDate, out timestamp, out _currentDutyStatus, out location, out ruleset);
                ShowNewStatus(logDate, timestamp, _currentDutyStatus, location, ruleset);

                bool enableActions = true;
                // Actions are disabled only when the status is Driving and the vehicle is moving.
                // Driving while stopped keeps them enabled, and EnableActions may still allow New.
                if ((_currentDutyStatus == DutyStatusEnum.Driving) && (MyController.IsVehicleInMotion())) {
                    enableActions = false;
                }
                EnableActions(enableActions);

                // Makes the single details column as wide as the list, so each diagnostic line
                // uses the full width.
                colDiagDetails.Width = lstDiag.Width;

                Application.DoEvents();

                // The wait cursor is shown only for the download. A null or empty result means no
                // days are missing and no prompt appears.
                if (MyController.ShouldDownloadRecords()) {
                    List<DateTime> missingDates = null;
                    using (CursorManager.ShowWaitCursor()) {
                        missingDates = MyController.DownloadRecordsForCompliance();
                    }
                    if ((missingDates != null) && (missingDates.Count > 0)) {
                        StringBuilder missing = new StringBuilder();
                        foreach (DateTime date in missingDates) {
                            if (missing.Length > 0) {
                                missing.Append(", ");
                            }
                            // Dates are written as M/d with ", " between them. For example, two
                            // missing days give two short month/day values separated by a comma.
                            missing.Append(date.ToString("M/d"));
                        }
                        // The controller's CreateOffDutyLog and the list of missing dates are
                        // passed as the action tied to this confirmation.
                        UserConfirmationBox.ShowMessage(string.Format("There are {0} logs missing:\n{1}\n\nCreate an off-duty log for each?", missingDates.Count, missing.ToString()), "Confirmation", MyController.CreateOffDutyLog, missingDates);
                    }
                }
            } catch (ApplicationException appEx) {
                HandleException(appEx);
            } catch (Exception ex) {
                HandleException(ex);
            }

            if (!HasAlreadyBeenLoaded) {
                if (Globals.HardwarePlatform != HardwarePlatformId.Win32) {
                    // To save the size for the browse window on the TS/Laptop resize the browse window
                    // after the "HasAlreadyBeenLoaded" is checked. This allows this code to be called
                    // ONLY if the program is being executed on the device.
                    Size newSize = new Size(pnlControls.Width, pnlControls.Height - ButtonPanel.Height);
                    // The panels are shrunk only here, inside the first-load guard, so the height
                    // is not reduced again on later loads. For example, a 194-high panel and a
                    // 30-high ButtonPanel give 164.
                    pnlControls.Size = newSize;
                    pnlDiag.Size = newSize;
                }
            }
            RegisterForAutoScroll(pnlControls);
        }

        /// <summary>
        /// Builds a new list each time it is read. Edit Time, Edit Location and New start disabled
        /// while the status is Driving. Switch User appears only with more than one logged-in user.
        /// Border Crossing is always enabled when it is shown. EnableActionItem finds items by
        /// these Text values, so the strings must match the ones in EnableActions.
        /// </summary>
        protected override List<ActionItem> ActionItems {
            get {
                bool enabled = true;
                if (_currentDutyStatus == DutyStatusEnum.Driving) {
                    enabled = false;
                }

                List<ActionItem> items = new List<ActionItem>();
                ActionItem item;

                item = new ActionItem();
                item.Text = "Edit Time";
                item.Enabled = enabled;
                item.Handler = this.btnEditTime_Click;
                items.Add(item);

                item = new ActionItem();
                item.Text = "Edit Location";
                item.Enabled = enabled;
                item.Width = 90;
                item.Handler = this.btnEditLocation_Click;
                items.Add(item);

                item = new ActionItem();
                item.Text = "New";
                item.Enabled = enabled;
                item.Width = 40;
                item.Handler = this.btnNewStatus_Click;
                items.Add(item);

                // Only show this for team/co-drivers.
                if (MyController.LoggedInUserList.Count > 1) {
                    item = new ActionItem();
                    item.Text = "Switch User";
                    item.Enabled = enabled;
                    item.Width = 40;
                    item.Handler = this.btnTeamDriverSwitch_Click;
                    items.Add(item);
                }

                if (MyController.CurrentUser.IsInternationalDrivingAllowed()) {
                    item = new ActionItem();
                    item.Text = "Border Crossing";
                    item.Enabled = true;
                    item.Width = 40;
                    item.Handler = this.btnBorderCrossing_Click;
                    items.Add(item);
                }

                return items;
            }
        }

        /// <summary>
        /// There are three cases. If the location is empty and the vehicle is stopped, the timer
        /// opens location editing and the labels are left as they are. If the location is empty and
        /// the edit-location screen is visible, the screen goes back to the main entry screen.
        /// Otherwise the labels are filled. An empty location while moving, with no edit screen
        /// showing, takes the third case.
        /// </summary>
        private void ShowNewStatus(DateTime logDate, DateTime timestamp, DutyStatusEnum dutyStatus, Location location, RuleSetTypeEnum ruleset) {
            BaseUserControl ucEditLocation = FindControl("ucEditLocation");
            if (location.IsEmpty() && !MyController.IsVehicleInMotion()) {
                timerShowLocationEdit.Enabled = true;
            } else if (location.IsEmpty() && ucEditLocation != null && ucEditLocation.Visible) {
                string ucResourceName = "ucRodsEntry";
                BaseUserControl ucMainRodsEntry = FindControl(ucResourceName);
                if (ucMainRodsEntry == null)
                    ucMainRodsEntry = new RodsEntry();
                ShowNextControlOnForm(ucMainRodsEntry, ucResourceName);
            } else {
                // DateTime.MinValue means no value, so the label is cleared rather than showing
                // that date.
                if (logDate != DateTime.MinValue) {
                    lblLogDate.Text = logDate.ToShortDateString();
                } else {
                    lblLogDate.Text = null;
                }
                if (timestamp != DateTime.MinValue) {
                    lblTimestamp.Text = timestamp.ToShortTimeString();
                } else {
                    lblTimestamp.Text = null;
                }
                lblLocation.Text = location.ToLocationString();

                string dutyStatusDescr = null;
                switch (dutyStatus) {
                    case DutyStatusEnum.OffDuty: dutyStatusDescr = "Off Duty"; break;
                    case DutyStatusEnum.Sleeper: dutyStatusDescr = "Sleeper"; break;
                    case DutyStatusEnum.Driving: dutyStatusDescr = "Driving"; break;
                    case DutyStatusEnum.OnDuty: dutyStatusDescr = "On Duty"; break;
                    default: dutyStatusDescr = null; break;
                }
                string rulesetDescr = null;
                switch (ruleset) {
                    case RuleSetTypeEnum.US60Hour: rulesetDescr = "US60"; break;
                    case RuleSetTypeEnum.US70Hour: rulesetDescr = "US70"; break;
                    case RuleSetTypeEnum.Canadian_Cycle1: rulesetDescr = "C1"; break;
                    case RuleSetTypeEnum.Canadian_Cycle2: rulesetDescr = "C2"; break;
                    // The Florida rule sets show the short codes FL7 and FL8. Any value not listed
                    // falls back to its enum name, so a new rule set still shows something.
                    case RuleSetTypeEnum.Florida_7Day: rulesetDescr = "FL7"; break;
                    case RuleSetTypeEnum.Florida_8Day: rulesetDescr = "FL8"; break;
                    case RuleSetTypeEnum.Texas: rulesetDescr = "TX"; break;
                    default: rulesetDescr = ruleset.ToString(); break;
                }

                // For example, Driving under US70 gives "Driving (US70)". An unlisted duty status
                // leaves the first part null, which formats as empty and gives " (US70)".
                lblStatus.Text = String.Format("{0} ({1})", dutyStatusDescr, rulesetDescr);

                // The controller's alert is shown each time a status is displayed, and only when
                // it has text.
                string alertMessage = MyController.AlertMessage;
                if (!string.IsNullOrEmpty(alertMessage)) {
                    ShowMessage(alertMessage);
                }

                string statusMessage = MyController.StatusMessage;
                lblEobrStatus.Text = statusMessage;
            }
        }

        /// <summary>
        /// New stays allowed when other actions are disabled but the controller has an extended
        /// driving segment. Roadside inspection mode turns off both. For example, enabled false
        /// with an extended segment and no inspection leaves the two edit items off and New on.
        /// Switch User is always enabled here, even if ActionItems built it disabled.
        /// </summary>
        private void EnableActions(bool enabled) {
            bool allowNew = enabled;
            if (!enabled && MyController.HasExtendedDrivingSegment) {
                allowNew = true;
            }
            if (MyController.RoadSideInspectionMode) {
                enabled = false;
                allowNew = false;
            }
            EnableActionItem("Edit Time", enabled);
            EnableActionItem("Edit Location", enabled);
            EnableActionItem("New", allowNew);
            EnableActionItem("Switch User", true);
        }

        /// <summary>
        /// When called off the UI thread, the event is sent to the UI thread with Invoke and this
        /// call returns. A disposed control makes Invoke throw, and that is ignored. On the UI
        /// thread the controller processes the event first. The diagnostics list is always cleared,
        /// and it is refilled only when the control is visible and a status record is present.
        /// </summary>
        private void EobrReader_OnEventChange(object sender, EobrEventArgs e) {
            if (this.InvokeRequired) {
                try {
                    this.Invoke(new EobrReader_OnEventCallback(EobrReader_OnEventChange), new object[] { sender, e });
                } catch (ObjectDisposedException) {
                    // This is expected if the user has switched to another form while
                    // processing status messages from the TripMate device.
                    // In this scenario: "this" is a reference to the object but
                    // the underlying object has been disposed.
                }
            } else {
                MyController.ProcessEobrReaderEvent(e);

                lstDiag.Items.Clear();
                if (this.Visible && e != null && e.StatusRecord != null) {
                    lstDiag.Items.Add(new ListViewItem("rec: " + e.StatusRecord.RecordID.ToString()));
                    lstDiag.Items.Add(new ListViewItem("utc: " + e.StatusRecord.TimeStampUtc.ToString()));
                    // The overall status is shown in hex. For example, a value of 26 appears as
                    // "st: 0x1a".
                    lstDiag.Items.Add(new ListViewItem("st: 0x" + e.StatusRecord.OverallStatus.ToString("x")));
                    lstDiag.Items.Add(new ListViewItem("eng: " + e.StatusRecord.IsEngineRunning.ToString()));
                    lstDiag.Items.Add(new ListViewItem("sp: " + e.StatusRecord.SpeedometerReading.ToString()));
                    lstDiag.Items.Add(new ListViewItem("od: " + e.StatusRecord.OdometerReading.ToString()));
                    lstDiag.Items.Add(new ListViewItem("tach: " + e.StatusRecord.Tachometer.ToString()));
                    lstDiag.Items.Add(new ListViewItem("gps utc: " + e.StatusRecord.GpsTimeStampUtc.ToString()));
                    lstDiag.Items.Add(new ListViewItem("lat: " + e.StatusRecord.GpsLatitude.ToString()));
                    lstDiag.Items.Add(new ListViewItem("n/s: " + e.StatusRecord.NorthSouthInd.ToString()));
                    lstDiag.Items.Add(new ListViewItem("lon: " + e.StatusRecord.GpsLongitude.ToString()));
                    lstDiag.Items.Add(new ListViewItem("e/w: " + e.StatusRecord.EastWestInd.ToString()));
                }
            }
        }

        /// <summary>
        /// Uses the same UI-thread hand-off as the reader event handler. The controller reports
        /// unassigned driving and invalid periods. Either flag shows a warning and opens the
        /// unassigned-driving screen. After that the shown status is refreshed.
        /// </summary>
        private void EobrReader_OnHistoryEventChange(object sender, EobrHistoryEventArgs e) {
            if (this.InvokeRequired) {
                try {
                    this.Invoke(new EobrReader_OnHistoryEventCallback(EobrReader_OnHistoryEventChange), new object[] { sender, e });
                } catch (ObjectDisposedException) {
                    // This is expected if the user has switched to another form while
                    // processing status messages from the TripMate device.
                    // In this scenario: "this" is a reference to the object but
                    // the underlying object has been disposed.
                }
            } else {
                // The flags start false, so if processing throws, no warning or navigation
                // follows.
                bool hasUnassignedDriving = false;
                bool hasInvalidPeriod = false;
                try {
                    MyController.ProcessEobrReaderHistoryEvent(e, out hasUnassignedDriving, out hasInvalidPeriod);
                } catch (ApplicationException appEx) {
                    HandleException(appEx);
                } catch (Exception ex) {
                    HandleException(ex);
                }
                if (hasUnassignedDriving || hasInvalidPeriod) {
                    // The invalid-period text is checked first, so it wins when both flags are
                    // set.
                    if (hasInvalidPeriod) {
                        ShowMessage(@"Detected unassigned driving periods that may impact the current log.  Check the accuracy of your on duty time.");
                    } else {
                        ShowMessage(@"Detected unassigned driving periods that may impact the current log.");
                    }
                    try {
                        string ucResourceName = "ucUnassignedDrivingPeriods";
                        BaseUserControl ucUnassignedDrivingPeriods = FindControl(ucResourceName);
                        if (ucUnassignedDrivingPeriods == null)
                            ucUnassignedDrivingPeriods = new UnassignedDrivingPeriods();
                        ShowNextControlOnForm(ucUnassignedDrivingPeriods, ucResourceName);
                    } catch (ApplicationException appEx) {
                        HandleException(appEx);
                    } catch (Exception ex) {
                        HandleException(ex);
                    }
                }

                // Tell the UI to update the values of the current status.
                DateTime logDate;
                DateTime timestamp;
                DutyStatusEnum dutyStatus;
                Location location;
                RuleSetTypeEnum ruleset;
                MyController.GetCurrentEventValues(out logDate, out timestamp, out dutyStatus, out location, out ruleset);
                // The status is refreshed only for a non-null, non-empty location; otherwise the
                // screen is left unchanged. If the edit-location screen is open, the main entry
                // screen is shown instead of updating labels.
                if ((location != null) && !location.IsEmpty()) {
                    BaseUserControl ucEditLocation = FindControl("ucEditLocation");
                    if (ucEditLocation != null && ucEditLocation.Visible) {
                        string ucResourceName = "ucRodsEntry";
                        BaseUserControl ucMainRodsEntry = FindControl(ucResourceName);
                        if (ucMainRodsEntry == null)
                            ucMainRodsEntry = new RodsEntry();
                        ShowNextControlOnForm(ucMainRodsEntry, ucResourceName);
                    } else {
                        ShowNewStatus(logDate, timestamp, dutyStatus, location, ruleset);
                    }
                }
            }
        }

        /// <summary>
        /// A LogDate of DateTime.MinValue means the event carries no new status, so only the
        /// messages and button state are refreshed. Here actions depend only on IsVehicleInMotion,
        /// unlike LoadControls, which also requires Driving.
        /// </summary>
        private void MyController_OnDutyStatusChange(object sender, DutyStatusChangeEventArgs e) {
            if (e.LogDate != DateTime.MinValue) {
                ShowNewStatus(e.LogDate, e.Timestamp, e.DutyStatus, e.Location, e.Ruleset);
            }

            string alertMessage = MyController.AlertMessage;
            if (!string.IsNullOrEmpty(alertMessage)) {
                ShowMessage(alertMessage);
            }

            string statusMessage = MyController.StatusMessage;
            lblEobrStatus.Text = statusMessage;

            bool enableActions = true;
            if (e.IsVehicleInMotion) {
                enableActions = false;
            }
            EnableActions(enableActions);
        }

        /// <summary>
        /// The same navigation pattern is used by every button handler: reuse the control
        /// registered under the resource name or create one, then show it. The wait cursor ends
        /// when the using block is disposed.
        /// </summary>
        private void btnEditLocation_Click(object sender, EventArgs e) {
            try {
                using (CursorManager.ShowWaitCursor()) {
                    string ucResourceName = "ucEditLocation";
                    BaseUserControl ucEditLocation = FindControl(ucResourceName);
                    if (ucEditLocation == null)
                        ucEditLocation = new RodsEditLocation();
                    ShowNextControlOnForm(ucEditLocation, ucResourceName);
                }
            } catch (ApplicationException appEx) {
                HandleException(appEx);
            } catch (Exception ex) {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Opens the start-time editor under the "ucEditTime" name, creating it on first use.
        /// </summary>
        private void btnEditTime_Click(object sender, EventArgs e) {
            try {
                using (CursorManager.ShowWaitCursor()) {
                    string ucResourceName = "ucEditTime";
                    BaseUserControl ucEditTime = FindControl(ucResourceName);
                    if (ucEditTime == null)
                        ucEditTime = new RodsEditTime();
                    ShowNextControlOnForm(ucEditTime, ucResourceName);
                }
            } catch (ApplicationException appEx) {
                HandleException(appEx);
            } catch (Exception ex) {
                HandleException(ex);
            }
        }

        private void btnNewStatus_Click(object sender, EventArgs e) {
            try {
                using (CursorManager.ShowWaitCursor()) {
                    // During an extended driving segment with no last valid GPS location, the
                    // variant of the new-status screen that asks for a location is opened. All
                    // other cases open the plain new-status screen.
                    if (MyController.HasExtendedDrivingSegment && MyController.LastValidGPSLocation == null) {
                        string ucResourceName = "ucNewStatusLocation";
                        BaseUserControl ucNewStatusLocationRef = FindControl(ucResourceName);
                        if (ucNewStatusLocationRef == null)
                            ucNewStatusLocationRef = new RodsNewStatusLocation();
                        ShowNextControlOnForm(ucNewStatusLocationRef, ucResourceName);
                    } else {
                        string ucResourceName = "ucNewStatus";
                        BaseUserControl ucNewStatus = FindControl(ucResourceName);
                        if (ucNewStatus == null)
                            ucNewStatus = new RodsNewStatus();
                        ShowNextControlOnForm(ucNewStatus, ucResourceName);
                    }
                }
            } catch (ApplicationException appEx) {
                HandleException(appEx);
            } catch (Exception ex) {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Opens the team-driver switch screen. ActionItems only offers this button when more than
        /// one user is logged in.
        /// </summary>
        private void btnTeamDriverSwitch_Click(object sender, EventArgs e) {
            try {
                using (CursorManager.ShowWaitCursor()) {
                    string ucResourceName = "ucSwitchUser";
                    BaseUserControl ucSwitchUser1 = FindControl(ucResourceName);
                    if (ucSwitchUser1 == null)
                        ucSwitchUser1 = new SwitchUser();
                    ShowNextControlOnForm(ucSwitchUser1, ucResourceName);
                }
            } catch (ApplicationException appEx) {
                HandleException(appEx);
            } catch (Exception ex) {
                HandleException(ex);
            }
        }

        /// <summary>
        /// The diagnostics panel and the main panel switch visibility together, so only one of them
        /// shows at a time.
        /// </summary>
        private void btnDiag_Click(object sender, EventArgs e) {
            pnlDiag.Visible = !pnlDiag.Visible;
            pnlControls.Visible = !pnlDiag.Visible;
        }

        /// <summary>
        /// The timer is disabled before acting, so it fires once per enable. It then behaves like a
        /// press of the Edit Location button.
        /// </summary>
        private void timerShowLocationEdit_Tick(object sender, EventArgs e) {
            timerShowLocationEdit.Enabled = false;
            btnEditLocation_Click(null,null);
        }

        /// <summary>
        /// Opens the border-crossing screen under the "ucBorder" name. ActionItems only offers it
        /// when the current user allows international driving.
        /// </summary>
        private void btnBorderCrossing_Click(object sender, EventArgs e) {
            try {
                using (CursorManager.ShowWaitCursor()) {
                    string ucResourceName = "ucBorder";
                    BaseUserControl ucRodsBorder = FindControl(ucResourceName);
                    if (ucRodsBorder == null)
                        ucRodsBorder = new RodsBorder();
                    ShowNextControlOnForm(ucRodsBorder, ucResourceName);
                }
            } catch (ApplicationException appEx) {
                HandleException(appEx);
            } catch (Exception ex) {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Callbacks are removed with new delegate instances. These are equal by target and method
        /// to the ones passed in LoadControls, so the same handlers are detached.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            if (MyController != null) {
                MyController.UnRegisterForUpdates(
                    new EobrEventHandler(EobrReader_OnEventChange),
                    new EobrHistoryEventHandler(EobrReader_OnHistoryEventChange),
                    new DutyStatusChangeEventHandler(MyController_OnDutyStatusChange));
            
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.colDiagDetails = new System.Windows.Forms.ColumnHeader();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.lblLogDate = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.lblEobrStatus = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblLocation = new System.Windows.Forms.Label();
            this.lblTimestamp = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.pnlDiag = new System.Windows.Forms.Panel();
            this.lstDiag = new System.Windows.Forms.ListView();
            this.timerShowLocationEdit = new System.Windows.Forms.Timer();
            this.pnlControls.SuspendLayout();
            this.pnlDiag.SuspendLayout();
            this.SuspendLayout();
            // 
            // colDiagDetails
            //
            this.colDiagDetails.Text = "Details";
            this.colDiagDetails.Width = 60;
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(3, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(231, 30);
            this.lblTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblTitle.Text = "J.J. AlleLor - Home";
            // 
            // pnlControls
            // 
            this.pnlControls.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlControls.AutoScroll = true;
            this.pnlControls.BackColor = System.Drawing.SystemColors.Control;
            this.pnlControls.Controls.Add(this.lblLogDate);
            this.pnlControls.Controls.Add(this.label7);
            this.pnlControls.Controls.Add(this.lblEobrStatus);
            this.pnlControls.Controls.Add(this.label2);
            this.pnlControls.Controls.Add(this.lblLocation);
            this.pnlControls.Controls.Add(this.lblTimestamp);
            this.pnlControls.Controls.Add(this.label3);
            this.pnlControls.Controls.Add(this.lblStatus);
            this.pnlControls.Controls.Add(this.label5);
            this.pnlControls.Location = new System.Drawing.Point(0, 33);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(234, 194);
            // 
            // lblLogDate
            // 
            this.lblLogDate.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblLogDate.Location = new System.Drawing.Point(109, 3);
            this.lblLogDate.Name = "lblLogDate";
            this.lblLogDate.Size = new System.Drawing.Size(115, 20);
            this.lblLogDate.Text = "<log date>";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(3, 3);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(107, 20);
            this.label7.Text = "Log Date";
            // 
            // lblEobrStatus
            // 
            this.lblEobrStatus.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblEobrStatus.Location = new System.Drawing.Point(3, 123);
            this.lblEobrStatus.Name = "lblEobrStatus";
            this.lblEobrStatus.Size = new System.Drawing.Size(227, 67);
            this.lblEobrStatus.Text = "<status>";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 63);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(107, 20);
            this.label2.Text = "Location";
            // 
            // lblLocation
            // 
            this.lblLocation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblLocation.Location = new System.Drawing.Point(109, 63);
            this.lblLocation.Name = "lblLocation";
            this.lblLocation.Size = new System.Drawing.Size(122, 60);
            this.lblLocation.Text = "<location>";
            // 
            // lblTimestamp
            // 
            this.lblTimestamp.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblTimestamp.Location = new System.Drawing.Point(109, 43);
            this.lblTimestamp.Name = "lblTimestamp";
            this.lblTimestamp.Size = new System.Drawing.Size(115, 20);
            this.lblTimestamp.Text = "<time>";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 43);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(107, 20);
            this.label3.Text = "Start Time";
            // 
            // lblStatus
            // 
            this.lblStatus.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblStatus.Location = new System.Drawing.Point(109, 23);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(115, 20);
            this.lblStatus.Text = "<status>";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(3, 23);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(107, 20);
            this.label5.Text = "Status";
            // 
            // pnlDiag
            // 
            this.pnlDiag.BackColor = System.Drawing.SystemColors.Control;
            this.pnlDiag.Controls.Add(this.lstDiag);
            this.pnlDiag.Location = new System.Drawing.Point(0, 33);
            this.pnlDiag.Name = "pnlDiag";
            this.pnlDiag.Size = new System.Drawing.Size(234, 175);
            this.pnlDiag.Visible = false;
            // 
            // lstDiag
            // 
            this.lstDiag.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lstDiag.Columns.Add(this.colDiagDetails);
            this.lstDiag.HeaderStyle = ColumnHeaderStyle.None;
            this.lstDiag.Location = new System.Drawing.Point(4, 9);
            this.lstDiag.Name = "lstDiag";
            this.lstDiag.Size = new System.Drawing.Size(227, 156);
            this.lstDiag.TabIndex = 0;
            this.lstDiag.View = View.Details;
            // 
            // timerShowLocationEdit
            // 
            this.timerShowLocationEdit.Tick += new EventHandler(timerShowLocationEdit_Tick);
            // 
            // RodsEntry
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.pnlControls);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.pnlDiag);
            this.IsAnchoredToActions = true;
            this.Name = "RodsEntry";
            this.Size = new System.Drawing.Size(234, 230);
            this.VisibleColumns = 30;
            this.VisibleRows = 10;
            this.pnlControls.ResumeLayout(false);
            this.pnlDiag.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
