/*
 * Fills a read-only detail screen for one driver's daily log and returns to the duty status report
 * when Done is pressed. The log comes from the controller's SelectedLogForReport. InitController
 * installs an EmployeeLogController, which MyController casts back. LoadControls then copies the
 * log's fields into value labels, converts the distance, and fills the failures and team driver
 * lists through two helpers. A compliance date check shows or hides the weekly reset rows, and the
 * isMovedUpForReset flag shifts the lower lists so that repeated loads keep a consistent layout.
 * The panel resize and the font setup run only on the first load.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QUADETOR.UI.App.Share;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Share;
using QUADETOR.Shared.ProxyData;

namespace QUADETOR.UI.App.controls
{
    public partial class RptLogDetail : BaseUserControl
    {
        /// <summary>
        /// Casts the base Controller on every access. It holds an EmployeeLogController only after
        /// InitController has run, and any other type stored there throws InvalidCastException
        /// here.
        /// </summary>
        private EmployeeLogController MyController { get { return (EmployeeLogController) Controller; } }

        /// <summary>
        /// True while the team driver and failure controls sit 60 pixels above their designer
        /// positions. LoadControls reads it to apply or undo that shift only once for each change
        /// between hidden and shown reset rows.
        /// </summary>
        private bool isMovedUpForReset = false;

        public RptLogDetail()
        {
            InitializeComponent();
        }

        protected override void InitController()
        {
            base.InitController();
            // Assigned after the base call, so this control's controller is the one in place once
            // InitController returns.
            Controller = new EmployeeLogController();
        }


        protected override void LoadControls()
        {
            base.LoadControls();
            
            try
            {
                // Every field below comes from this log. A null log throws at the first property
                // read and lands in the catch blocks, leaving the labels with their earlier text.
                EmployeeLog eLog = this.MyController.SelectedLogForReport;

                this.lblLogDate.Text = eLog.LogDate.ToShortDateString();
                this.lblTractor.Text = eLog.TractorNumbers;
                this.lblTrailer.Text = eLog.TrailerNumbers;
                this.lblShipment.Text = eLog.ShipmentInformation;

                //add distance from mobile to the log distance
                decimal dist = eLog.TotalLogDistance + eLog.MobileDerivedDistance();
                // Without this flag the summed value is shown in miles as it stands.
                if (this.MyController.DisplayDistanceAsKilometers)
                {
                    // MILESTOKILOMETERS is the exact number of kilometres in a statute mile, so the sum
                    // above is in miles. For example, 100.0 miles becomes 160.9344 km and shows as
                    // "160.9".
                    dist = dist * QUADETOR.UI.Controller.Configuration.Globals.MILESTOKILOMETERS;
                }
                // The single "0" placeholder forces one integer digit and one decimal, so 0.04
                // shows as "0.0" and 12.37 as "12.4". The "#" signs add no padding.
                this.lblDistance.Text = dist.ToString("######0.0");//don't need 2 decimal places for this

                if (eLog.HasReturnedToLocation)
                    this.lblReturnedToLocation.Text = "Yes";
                else
                    this.lblReturnedToLocation.Text = "No";

                // Only the two listed types set the text. Any other value leaves the label's
                // current text unchanged.
                switch (eLog.DriverType)
                {
                    case DriverTypeEnum.PassengerCarrying:
                        this.lblDriverType.Text = "Passenger";
                        break;
                    case DriverTypeEnum.PropertyCarrying:
                        this.lblDriverType.Text = "Property";
                        break;
                }

                // Only these six zones set the text. Any other value leaves the label's current
                // text unchanged.
                switch(eLog.Timezone)
                {
                    case TimeZoneEnum.AlaskaStandardTime:
                        this.lblTimezone.Text = "Alaska";
                        break;
                    case TimeZoneEnum.AtlanticStandardTime:
                        this.lblTimezone.Text = "Atlantic";
                        break;
                    case TimeZoneEnum.CentralStandardTime:
                        this.lblTimezone.Text = "Central";
                        break;
                    case TimeZoneEnum.EasternStandardTime:
                        this.lblTimezone.Text = "Eastern";
                        break;
                    case TimeZoneEnum.MountainStandardTime:
                        this.lblTimezone.Text = "Mountain";
                        break;
                    case TimeZoneEnum.PacificStandardTime:
                        this.lblTimezone.Text = "Pacific";
                        break;
                }

                // Unlike the other switches, this one has a default, so a rule set without a
                // friendly name still shows its enum member name.
                switch (eLog.Ruleset)
                {
                    case RuleSetTypeEnum.US60Hour:
                        this.lblRuleset.Text = "7 day/60 hour";
                        break;
                    case RuleSetTypeEnum.US70Hour:
                        this.lblRuleset.Text = "8 day/70 hour";
                        break;
                    case RuleSetTypeEnum.Canadian_Cycle1:
                        this.lblRuleset.Text = "Cycle 1";
                        break;
                    case RuleSetTypeEnum.Canadian_Cycle2:
                        this.lblRuleset.Text = "Cycle 2";
                        break;
                    case RuleSetTypeEnum.Florida_7Day:
                        this.lblRuleset.Text = "Florida 7 Day";
                        break;
                    case RuleSetTypeEnum.Florida_8Day:
                        this.lblRuleset.Text = "Florida 8 Day";
                        break;
                    default:
                        this.lblRuleset.Text = eLog.Ruleset.ToString();
                        break;
                }

                // Only the three listed deferral values set the text. Any other value leaves the
                // label's current text unchanged.
                switch (eLog.CanadaDeferralType)
                {
                    case CanadaDeferralTypeEnum.None:
                        this.lblDeferral.Text = "None";
                        break;
                    case CanadaDeferralTypeEnum.DayOne:
                        this.lblDeferral.Text = "Day One";
                        break;
                    case CanadaDeferralTypeEnum.DayTwo:
                        this.lblDeferral.Text = "Day Two";
                        break;
                }

                // A fresh controller is created on each load. When the check reports the date as
                // active, the three reset captions and their values are shown.
                LogCheckerComplianceDatesController dateController = new LogCheckerComplianceDatesController();
                if (dateController.IsLogCheckerComplianceDateActive(LogCheckerComplianceDatesTypeEnum.July2013_34HourReset))
                {
                    this.lblResetDateLabel.Visible = true;
                    this.lblResetTimeLabel.Visible = true;
                    this.lblResetUsedLabel.Visible = true;
                    this.lblWeeklyResetStartDate.Visible = true;
                    this.lblWeeklyResetStartTime.Visible = true;
                    this.lblWeeklyResetUsed.Visible = true;

                    // Undoes an earlier upward shift. It moves the four controls back down by the
                    // same 60 pixels so that they sit below the visible reset rows again.
                    if (isMovedUpForReset)
                    {
                        lblTeamDrivers.Location = new System.Drawing.Point(this.lblTeamDrivers.Location.X, this.lblTeamDrivers.Location.Y + 60);
                        lstTeamDrivers.Location = new System.Drawing.Point(this.lstTeamDrivers.Location.X, this.lstTeamDrivers.Location.Y + 60);
                        lblFailures.Location = new System.Drawing.Point(this.lblFailures.Location.X, this.lblFailures.Location.Y + 60);
                        lstFailures.Location = new System.Drawing.Point(this.lstFailures.Location.X, this.lstFailures.Location.Y + 60);
                        isMovedUpForReset = false;
                    }
                }
                else
                {
                    this.lblResetDateLabel.Visible = false;
                    this.lblResetTimeLabel.Visible = false;
                    this.lblResetUsedLabel.Visible = false;
                    this.lblWeeklyResetStartDate.Visible = false;
                    this.lblWeeklyResetStartTime.Visible = false;
                    this.lblWeeklyResetUsed.Visible = false;

                    //move things up if not displaying weekly reset
                    if (!isMovedUpForReset)
                    {
                        //team driver
                        lblTeamDrivers.Location = new System.Drawing.Point(this.lblTeamDrivers.Location.X, this.lblTeamDrivers.Location.Y - 60);
                        lstTeamDrivers.Location = new System.Drawing.Point(this.lstTeamDrivers.Location.X, this.lstTeamDrivers.Location.Y -60);

                        //failures
                        lblFailures.Location = new System.Drawing.Point(this.lblFailures.Location.X, this.lblFailures.Location.Y - 60);
                        // Both lists and their captions move up 60 pixels, the height of the three
                        // hidden reset rows (199, 219 and 239, each 20 tall). The move is relative to
                        // the current Location, so it is made only once while the reset rows stay
                        // hidden, and undone when they are shown again.
                        lstFailures.Location = new System.Drawing.Point(this.lstFailures.Location.X, this.lstFailures.Location.Y - 60);
                        // Set right after the move, so later loads that still hide the reset rows
                        // skip the shift instead of stacking another 60 pixels.
                        isMovedUpForReset = true;
                    }

                }
                //if there is a timestamp, then put it on screen
                if (eLog.WeeklyResetStartTimestamp != DateTime.MinValue)
                {
                    // DateTime.MinValue stands for no reset start. The values are written even
                    // while the reset rows are hidden, and IsWeeklyResetUsed is shown only when a
                    // start timestamp exists.
                    this.lblWeeklyResetStartDate.Text = eLog.WeeklyResetStartTimestamp.ToShortDateString();
                    this.lblWeeklyResetStartTime.Text = eLog.WeeklyResetStartTimestamp.ToShortTimeString();
                    this.lblWeeklyResetUsed.Text = eLog.IsWeeklyResetUsed ? "Yes" : "No";
                }
                else
                {//just make blank
                    // Blanks the values so the designer's "<xx>" text never shows when there is no
                    // reset.
                    this.lblWeeklyResetStartDate.Text = string.Empty;
                    this.lblWeeklyResetStartTime.Text = string.Empty;
                    this.lblWeeklyResetUsed.Text = string.Empty;
                }

                // The failures list is filled before the team drivers list. ShowLogFailures also
                // registers pnlDetail for auto scroll.
                ShowLogFailures(eLog);
                ShowTeamDrivers(eLog);
            }
            catch (ApplicationException exc)
            {
                // Both catch blocks pass the exception to HandleException and then fall through.
                // The first-load resize and font setup below still run after a failed fill.
                this.HandleException(exc);
            }
            catch (Exception exc)
            {
                this.HandleException(exc);
            }

            if (HasAlreadyBeenLoaded == false && QUADETOR.UI.Controller.Configuration.Globals.HardwarePlatform != HardwarePlatformId.SmartPhone)
            {
                // The panel loses the button panel's height once, on first load only. Without the
                // HasAlreadyBeenLoaded check it would shrink again on every reload. SmartPhone is
                // left out of the resize.
                System.Drawing.Size s = new System.Drawing.Size(this.pnlDetail.Width, this.pnlDetail.Height - this.ButtonPanel.Height);
                this.pnlDetail.Size = s;

            }

            if (HasAlreadyBeenLoaded == false)
            {
                // Captured before lblLogDate's own font is replaced below, so every new font
                // copies the name and size of that label's designer font. Each control gets its
                // own Font object.
                System.Drawing.Font originalFont = this.lblLogDate.Font;

                // Captions, section titles and the screen title are bold.
                this.lblTitle.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Bold);
                this.label11.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Bold);
                this.label15.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Bold);
                this.label2.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Bold);
                this.lblTeamDrivers.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Bold);
                this.label4.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Bold);
                this.label5.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Bold);
                this.label6.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Bold);
                this.label7.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Bold);
                this.label8.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Bold);
                this.label9.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Bold);
                this.label10.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Bold);
                this.label12.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Bold);
                this.lblFailures.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Bold);
                this.lblResetDateLabel.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Bold);
                this.lblResetTimeLabel.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Bold);
                this.lblResetUsedLabel.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Bold);



                // Value labels and both lists keep the same face and size in regular style.
                this.lblLogDate.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Regular);
                this.lblTractor.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Regular);
                this.lblTrailer.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Regular);
                this.lblShipment.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Regular);
                this.lblDriverType.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Regular);
                this.lblTimezone.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Regular);
                this.lblRuleset.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Regular);
                this.lblDistance.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Regular);
                this.lblReturnedToLocation.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Regular);
                this.lblDeferral.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Regular);
                this.lblWeeklyResetStartDate.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Regular);
                this.lblWeeklyResetStartTime.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Regular);
                this.lblWeeklyResetUsed.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Regular);

                this.lstFailures.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Regular);
                this.lstTeamDrivers.Font = new System.Drawing.Font(originalFont.Name, originalFont.Size, System.Drawing.FontStyle.Regular);
            }

        }


        /// <summary>
        /// Builds a new list on every read. It holds one Done action wired to btnClose_Click.
        /// </summary>
        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> list = new List<ActionItem>();

                ActionItem actionItem = new ActionItem();

                actionItem.Text = "Done";
                actionItem.Handler = new EventHandler(btnClose_Click);
                actionItem.ActionItemStyle = ActionItem.ActionItemStyleEnum.Control;
                list.Add(actionItem);

                return list;
            }
        }

        /// <summary>
        /// Clears the list first, so a null or empty result leaves it empty. The caption and list
        /// are made visible only when there is at least one failure.
        /// </summary>
        private void ShowLogFailures(EmployeeLog empLog)
        {
            this.lstFailures.Items.Clear();
            List<FailureReport> failures = this.MyController.FailuresForDutyFailureReport(empLog);

            if (failures != null && failures.Count > 0)
            {
                this.lstFailures.Visible = true;
                this.lblFailures.Visible = true;
                bool showStopTime = false;
                foreach (FailureReport rep in failures)
                {
                    string strStart = rep.StartTime.ToShortTimeString();

                    string strStop = null;
                    // A StopTime of DateTime.MinValue means the failure has no stop, and "-" is
                    // shown. showStopTime becomes true as soon as any failure has a real stop
                    // time.
                    if (rep.StopTime != DateTime.MinValue)
                    {
                        showStopTime = true;
                        strStop = rep.StopTime.ToShortTimeString();
                    }
                    else
                    {
                        strStop = "-";
                    }

                    // Categories other than the two below keep "-".
                    string strType = "-";
                    switch (rep.Category)
                    {
                        case FailureCategory.ClockSynchronization:
                            strType = "Time";
                            break;
                        case FailureCategory.EobrDevice:
                            strType = "EOBR";
                            break;
                    }

                    string strMessage = rep.Message;

                    // The column order of start, stop, type and message matches colStart, colStop,
                    // colType and colMessage.
                    this.lstFailures.Items.Add(new ListViewItem(new string[] { strStart, strStop, strType, strMessage }));
                }
                if (this.lstFailures.Items.Count > 0)
                {
                    // A width of -1 sizes a column to its longest item, and -2 sizes it to its
                    // header text. The Stop column falls back to header width when every row shows
                    // "-". For example, two open failures give a Stop column as wide as "Stop".
                    this.colStart.Width = -1;
                    if (showStopTime == true)
                        this.colStop.Width = -1;
                    else
                        this.colStop.Width = -2;
                    this.colType.Width = -1;
                    this.colMessage.Width = -1;
                }
                else
                {
                    this.colStart.Width = -2;
                    this.colStop.Width = -2;
                    this.colType.Width = -2;
                    this.colMessage.Width = -2;
                }
            }
            // Runs whether or not any failures were found.
            RegisterForAutoScroll(pnlDetail);
        }

        private void ShowTeamDrivers(EmployeeLog empLog)
        {
            // Clears the list first. A null or empty team leaves the list empty and the column
            // widths unchanged.
            this.lstTeamDrivers.Items.Clear();

            List<TeamDriver> team = this.MyController.TeamDriversOnLog(empLog);
            if (team != null && team.Count > 0)
            {
                bool showStartTime = false;
                bool showEndTime = false;
                foreach (TeamDriver td in team)
                {
                    string strStart = null;
                    // A driver active at the start of the day shows "-" instead of a start time.
                    // showStartTime becomes true if any driver has a real start time, and the end
                    // time follows the same rule.
                    if (td.IsActiveAtStartOfDay)
                    {
                        strStart = "-";
                    }
                    else
                    {
                        showStartTime = true;
                        strStart = td.StartTime.ToShortTimeString();
                    }

                    string strEnd = null;
                    if (td.IsActiveAtEndOfDay)
                    {
                        strEnd = "-";
                    }
                    else
                    {
                        showEndTime = true;
                        strEnd = td.EndTime.ToShortTimeString();
                    }

                    // For example, DisplayName "Driver A" with EmployeeCode "17" gives "Driver A
                    // (17)".
                    string strName = string.Format("{0} ({1})", td.DisplayName, td.EmployeeCode);

                    this.lstTeamDrivers.Items.Add(new ListViewItem(new string[] { strStart, strEnd, strName}));
                }
                // Uses the same width rule as the failures list. A column where every row shows
                // "-" is sized to its header, and otherwise to its longest item.
                if (showStartTime == true)
                    this.colStartTime.Width = -1;
                else
                    this.colStartTime.Width = -2;
                if (showEndTime == true)
                    this.colEndTime.Width = -1;
                else
                    this.colEndTime.Width = -2;
                this.colName.Width = -1;
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                // The wait cursor object is disposed when the using block exits, including when an
                // exception leaves it.
                using (CursorManager curs = CursorManager.ShowWaitCursor())
                {

                    string nextControlName = "ucRptDutyStatus";
                    // Reuses an existing control named "ucRptDutyStatus" and creates a new
                    // RptDutyStatus only when none is found. The same name is passed to
                    // ShowNextControlOnForm.
                    BaseUserControl nextControl = FindControl(nextControlName);
                    if (nextControl == null)
                        nextControl = new RptDutyStatus();

                    ShowNextControlOnForm(nextControl, nextControlName);
                }
            }
            catch (ApplicationException exc)
            {
                // Both catch blocks hand the exception to HandleException, so a failed lookup or
                // switch leaves this screen showing.
                HandleException(exc);
            }
            catch (Exception exc)
            {
                HandleException(exc);
            }

        }
    }
}
