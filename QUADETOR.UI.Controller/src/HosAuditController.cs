/*
 * Keeps hours-of-service figures for drivers who are logged in. For a user it builds a rules calc
 * engine and replays each day's log of the current audit cycle into it, then keeps the engine and
 * its latest summary in shared state through FetchFromState and AddToState. From that cached pair
 * it answers weekly, daily, drive and rest-break summaries. It schedules driving and rest-break
 * alerts as timestamps plus a next-threshold marker, and each confirmation check steps that marker
 * down one threshold. On a timer it also rebuilds an engine for every logged-in user and sends
 * their summaries to a web service, then puts the current user's cached summary back.
 */
namespace QUADETOR.UI.Controller
{
    using System;
    using System.Collections.Generic;    

    using GARTEDOR.LogChecker.CalcEngine;
    using QUADETOR.Shared.ProxyData;
    using QUADETOR.Services.AuthenticationLibrary;
    using QUADETOR.UI.Controller.Configuration;
    using QUADETOR.UI.Controller.Share;
    using QUADETOR.UI.Controller.Utility;

    using CanadaDeferralTypeEnum = GARTEDOR.LogChecker.CalcEngine.CanadaDeferralTypeEnum;
    using DutyStatusEnum = GARTEDOR.LogChecker.CalcEngine.DutyStatusEnum;
    using RuleSetTypeEnum = GARTEDOR.LogChecker.CalcEngine.RuleSetTypeEnum;

    /// <summary>
    /// All state used here goes through the inherited FetchFromState and AddToState under
    /// StateConsts keys, so values outlive a single controller instance. The only field kept on the
    /// instance is the update interval.
    /// </summary>
    public class HosAuditController : ControllerBase
    {
        #region AlertMessageTypeEnum

        /// <summary>
        /// The next alert threshold at which a confirmation is due. The check methods move it
        /// TwoHour, then OneHour, then HalfHour, then ZeroHour, then None as the alert time gets
        /// closer or passes.
        /// </summary>
        private enum AlertMessageTypeEnum
        {
            /// <summary>
            /// No alert is pending. This is also the value the getters return when the state holds
            /// nothing for the key.
            /// </summary>
            None,
            ZeroHour,
            HalfHour,
            OneHour,
            TwoHour
        }

        #endregion

        /// <summary>
        /// False when the configured update minutes are negative. ShouldGenerateServerUpdate then
        /// returns false, so periodic server updates never run.
        /// </summary>
        private bool IsEnabled { get; set; }

        public HosAuditController()
        {
            // The setting is in minutes. A negative value turns periodic updates off. Zero is
            // allowed and gives a zero interval, so an update is due on every call that finds the
            // network available.
            int updateMinutes = Globals.AppSettings.HoursAvailableUpdateMinutes;
            if(updateMinutes < 0)
            {
                this.IsEnabled = false;                
                // The interval is never read while updates are disabled, because
                // ShouldGenerateServerUpdate returns before any timing check.
                this.RecordingInterval = TimeSpan.MinValue;
                return;
            }

            this.IsEnabled = true;
            // Only the minutes field is set; for example, 15 gives a 00:15:00 interval that is
            // added to the time of each update.
            this.RecordingInterval = new TimeSpan(0, 0, updateMinutes, 0);
        }

        #region Public Properties

        /// <summary>
        /// The time added after each periodic update to get the next due time. Both constructor
        /// branches overwrite the field's one-hour initial value.
        /// </summary>
        private TimeSpan RecordingInterval
        {
            get { return this._recordingInterval; }
            set { this._recordingInterval = value; }
        }
        private TimeSpan _recordingInterval = new TimeSpan(0, 1, 0, 0);

        /// <summary>
        /// Calculation engine reference according to the currently selected user.
        /// </summary>
        public IHosRulesetCalcEngine CalcEngine
        {
            get 
            {
                IHosRulesetCalcEngine engineToReturn;
                // The engine is built lazily. When the state holds nothing, it is made for the
                // current user by replaying the cycle's logs, then stored so later reads reuse it.
                object valueInStateRepository = this.FetchFromState(StateConsts.RulesetCalcEngine);
                if(valueInStateRepository == null)
                {
                    // Building the engine also stores that user's replayed summary into
                    // CalcEngineSummary, as a side effect of InitializeCalcEngine.
                    engineToReturn = this.CreateCalcEngineFor(this.CurrentUser);
                    this.CalcEngine = engineToReturn;
                }
                else
                {
                    engineToReturn = (IHosRulesetCalcEngine)valueInStateRepository;
                }

                return engineToReturn;
            }
            // The setter is private, so only this class replaces or clears the cached engine.
            // UpdateForCurrentLogEvent stores null here to force a rebuild.
            private set 
            {
                this.AddToState(StateConsts.RulesetCalcEngine, value);
            }
        }

        /// <summary>
        /// The most recent readings of HOS calc engine.
        /// </summary>
        public HoursOfServiceSummary CalcEngineSummary
        {
            get 
            { 
                // This is null while no summary has been stored. Callers such as DailyDutySummary
                // and the alert methods check for that.
                HoursOfServiceSummary summary = (HoursOfServiceSummary)this.FetchFromState(StateConsts.CalcEngineSummary);
                return summary; 
            }
            private set 
            { 
                this.AddToState(StateConsts.CalcEngineSummary, value); 
            }
        }

        private DateTime NextServerUpdateTimestamp
        {
            get 
            {
                DateTime nextTime;
                object value = this.FetchFromState(StateConsts.NextHosServerUpdateTimestamp);
                if (value == null)
                {
                    // MinValue means no update has been scheduled yet. ShouldGenerateServerUpdate
                    // treats that as due at once.
                    nextTime = DateTime.MinValue;
                }
                else
                {
                    nextTime = (DateTime)value;
                }

                return nextTime;
            }
            set 
            {
                this.AddToState(StateConsts.NextHosServerUpdateTimestamp, value);
            }
        }

        /// <summary>
        /// The local time at which driving time runs out. DateTime.MinValue means no driving alert
        /// is pending, and every alert method tests for that value.
        /// </summary>
        public DateTime DrivingViolationAlertTimestamp
        {
            get 
            {
                DateTime timestamp = DateTime.MinValue;
                if (this.FetchFromState(StateConsts.DrivingViolationAlertTime) != null)
                {
                    timestamp = (DateTime)this.FetchFromState(StateConsts.DrivingViolationAlertTime);
                }
                return timestamp;
            }
            set
            {
                this.AddToState(StateConsts.DrivingViolationAlertTime, value);
            }
        }

        /// <summary>
        /// The same as the driving alert timestamp, but for the point at which a rest break becomes
        /// required. MinValue means no rest-break alert is pending.
        /// </summary>
        public DateTime RestBreakViolationAlertTimestamp
        {
            get
            {
                DateTime timestamp = DateTime.MinValue;
                if (this.FetchFromState(StateConsts.RestBreakViolationAlertTime) != null)
                {
                    timestamp = (DateTime)this.FetchFromState(StateConsts.RestBreakViolationAlertTime);
                }
                return timestamp;
            }
            set
            {
                this.AddToState(StateConsts.RestBreakViolationAlertTime, value);
            }
        }

        /// <summary>
        /// The driving threshold still waiting to be confirmed. The getter returns None when
        /// nothing is stored.
        /// </summary>
        private AlertMessageTypeEnum NextDrivingAlertMessageType
        {
            get
            {
                AlertMessageTypeEnum messageType = AlertMessageTypeEnum.None;
                if (this.FetchFromState(StateConsts.NextDrivingAlertMessageType) != null)
                {
                    messageType = (AlertMessageTypeEnum)this.FetchFromState(StateConsts.NextDrivingAlertMessageType);
                }
                return messageType;
            }
            set
            {
                this.AddToState(StateConsts.NextDrivingAlertMessageType, value);
            }
        }

        /// <summary>
        /// The rest-break counterpart of NextDrivingAlertMessageType. It is stepped by
        /// AnyRestBreakMessageRequiresConfirmation.
        /// </summary>
        private AlertMessageTypeEnum NextRestBreakAlertMessageType
        {
            get
            {
                AlertMessageTypeEnum messageType = AlertMessageTypeEnum.None;
                if (this.FetchFromState(StateConsts.NextRestBreakAlertMessageType) != null)
                {
                    messageType = (AlertMessageTypeEnum)this.FetchFromState(StateConsts.NextRestBreakAlertMessageType);
                }
                return messageType;
            }
            set
            {
                this.AddToState(StateConsts.NextRestBreakAlertMessageType, value);
            }
        }

        #endregion

        #region Calc Engine Update Method + Summaries

        /// <summary>
        /// Should be called when the duty status for a user has changed.
        /// </summary>
        public void UpdateForCurrentLogEvent()
        {
            this.CalcEngine = null;

            LogEntryController controller = new LogEntryController();
            DateTime ignoredTimestamp;
            DateTime eventTime;
            QUADETOR.Shared.ProxyData.DutyStatusEnum eventDutyStatus;
            Location locationOfEvent;
            QUADETOR.Shared.ProxyData.RuleSetTypeEnum rulesetType;
            // Only the event's start time, duty status and ruleset are used. The other outputs are
            // read but not needed here.
            controller.GetCurrentEventValues(out ignoredTimestamp, out eventTime, out eventDutyStatus, out locationOfEvent, out rulesetType);

            DateTime currentTime = ClockUtilities.CurrentHomeTerminalTime(this.CurrentUser);
            // The open segment's length is measured from the event start to this adjusted
            // home-terminal time. For example, an event at 08:00 and an adjusted time of 10:15
            // give 2:15.
            currentTime = ClockUtilities.ConvertToPreviousLogEventTime(currentTime);
            TimeSpan duration = currentTime.Subtract(eventTime);            
            DutyStatusEnum dutyStatus = this.Convert(eventDutyStatus);
            RuleSetTypeEnum ruleset = this.Convert(rulesetType);

            // This replaces the summary that the rebuild stored with the engine's check of the
            // still-open current duty status.
            this.CalcEngineSummary = this.CalcEngine.CheckDutyStatusDuration(eventTime, dutyStatus, duration, ruleset);            
        }

        #endregion

        #region Assemble Summary Response

        /// <summary>
        /// The outputs stay zero or null when there is no engine. The cached summary is passed as
        /// it stands, which may be null.
        /// </summary>
        public void WeeklyDutySummary(out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection)
        {
            used = TimeSpan.Zero;
            avail = TimeSpan.Zero;
            allowedHours = 0;
            regulatorySection = null;

            IHosRulesetCalcEngine engine = this.CalcEngine;
            if (engine != null)
            {
                // The engine works out used, available and allowed hours and the regulation
                // section from the summary it is given.
                engine.WeeklyDutySummary(this.CalcEngineSummary, out used, out avail, out allowedHours, out regulatorySection);
            }
        }

        public void DailyDutySummary(out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection, out bool shortHaulExceptionAvailable)
        {
            used = TimeSpan.Zero;
            avail = TimeSpan.Zero;
            allowedHours = 0;
            // Stays false when there is no engine or summary.
            shortHaulExceptionAvailable = false;
            regulatorySection = null;

            IHosRulesetCalcEngine engine = this.CalcEngine;
            if (engine != null)
            {
                engine.DailyDutySummary(this.CalcEngineSummary, out used, out avail, out allowedHours, out regulatorySection);
                // The short-haul flag comes straight from the cached summary, not from the engine
                // call.
                if (this.CalcEngineSummary != null)
                {
                    shortHaulExceptionAvailable = this.CalcEngineSummary.IsShortHaulExceptionAvailable;
                }
            }
        }

        public void DriveTimeSummary(out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection)
        {
            used = TimeSpan.Zero;
            avail = TimeSpan.Zero;
            allowedHours = 0;
            regulatorySection = null;

            IHosRulesetCalcEngine engine = this.CalcEngine;
            if (engine != null)
            {
                // The engine's daily driving limit feeds AlertMessage once driving time has run
                // out.
                engine.DailyDriveSummary(this.CalcEngineSummary, out used, out avail, out allowedHours, out regulatorySection);
            }
        }

        /// <summary>
        /// The engine may report used as TimeSpan.MinValue or allowedHours of zero or less.
        /// MarkBeginningOfRestBreakPeriod and CreateSummariesToSend read either value as no
        /// rest-break limit.
        /// </summary>
        public void DriveTimeRestBreakSummary(out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection)
        {
            used = TimeSpan.Zero;
            avail = TimeSpan.Zero;
            allowedHours = 0;
            regulatorySection = null;

            IHosRulesetCalcEngine engine = this.CalcEngine;
            if (engine != null)
            {
                engine.DailyDriveRestBreakSummary(this.CalcEngineSummary, out used, out avail, out allowedHours, out regulatorySection);
            }
        }

        #endregion

        #region Server Update

        /// <summary>
        /// Uses local DateTime.Now, not home-terminal time, for scheduling. The next due time is
        /// moved on whether or not the send succeeded.
        /// </summary>
        public void PerformPeriodicServerUpdate()
        {
            DateTime currentTime = DateTime.Now;
            if (this.ShouldGenerateServerUpdate(currentTime))
            {
                this.PerformServerUpdate();

                // For example, a run at 10:00 with a 15-minute interval stores 10:15. A call at
                // exactly 10:15 is not yet due, because the comparison is strict.
                DateTime nextTime = currentTime.Add(this.RecordingInterval);
                this.NextServerUpdateTimestamp = nextTime;
            }
        }

        /// <summary>
        /// Returns true only when at least one summary was built and the web service call returned
        /// without an exception. An empty list sends nothing.
        /// </summary>
        public bool PerformServerUpdate()
        {
            bool didUpdateToServer = false;

            // Building the list recomputes every logged-in user's engine. It may return fewer
            // users than are logged in, because an exception ends the loop early.
            List<DriverHoursAvailableSummary> list = this.CreateSummariesToSend();
            if (list.Count > 0)
            {
                didUpdateToServer = this.SubmitHourSummariesToDMO(list);
            }
            else
            {
                didUpdateToServer = false;
            }

            return didUpdateToServer;
        }

        #endregion

        #region Driving Alerts

        /// <summary>
        /// Schedules the driving alert and then the rest-break alert from the engine's remaining
        /// times. Nothing is scheduled when the designated driver has alerts turned off.
        /// </summary>
        public void MarkBeginningOfDrivingPeriod(System.DateTime drivingStartTime)
        {
            // Selectable Driving Violation Alerts is turned OFF, so no need to schedule any messages.
            if (this.CurrentDesignatedDriver.DrivingNotificationTypeEnum == DrivingNotificationTypeEnum.NoAlert)
            {
                return;
            }

            DateTime alertTimestamp = DateTime.MinValue;

            // This rebuilds the engine and summary, so the remaining drive time reflects the log
            // up to now.
            this.UpdateForCurrentLogEvent();
            if (this.CalcEngine != null && this.CalcEngineSummary != null)
            {
                TimeSpan remaining = this.CalcEngine.CalculateDriveTimeRemaining(this.CalcEngineSummary);
                // The alert time is the moment driving time runs out. For example, 1:40 remaining
                // at 09:00 gives 10:40.
                alertTimestamp = DateTime.Now.Add(remaining);

                // This picks the largest threshold that is still ahead. With the TwoHour setting
                // and 1:40 remaining, it picks OneHour, because 1:40 is not over one hour. Zero or
                // negative remaining gives ZeroHour.
                switch (this.CurrentDesignatedDriver.DrivingNotificationTypeEnum)
                {
                    case DrivingNotificationTypeEnum.OneHour:
                        if (remaining.CompareTo(HALF_HOUR) > 0)
                        {
                            this.NextDrivingAlertMessageType = AlertMessageTypeEnum.OneHour;                            
                        }
                        else if (remaining.CompareTo(TimeSpan.Zero) > 0)
                        {
                            this.NextDrivingAlertMessageType = AlertMessageTypeEnum.HalfHour;
                        }
                        else
                        {
                            this.NextDrivingAlertMessageType = AlertMessageTypeEnum.ZeroHour;
                        }
                        
                        break;

                    case DrivingNotificationTypeEnum.TwoHour:
                        if (remaining.CompareTo(ONE_HOUR) > 0)
                        {
                            this.NextDrivingAlertMessageType = AlertMessageTypeEnum.TwoHour;
                        }
                        else if (remaining.CompareTo(HALF_HOUR) > 0)
                        {
                            this.NextDrivingAlertMessageType = AlertMessageTypeEnum.OneHour;
                        }
                        else if (remaining.CompareTo(TimeSpan.Zero) > 0)
                        {
                            this.NextDrivingAlertMessageType = AlertMessageTypeEnum.HalfHour;
                        }
                        else
                        {
                            this.NextDrivingAlertMessageType = AlertMessageTypeEnum.ZeroHour;
                        }

                        break;
                }
            }

            // The rest-break alert is scheduled before the driving timestamp is stored. If engine
            // or summary is null, the driving timestamp becomes MinValue, which clears any pending
            // driving alert.
            this.MarkBeginningOfRestBreakPeriod(drivingStartTime);
            this.DrivingViolationAlertTimestamp = alertTimestamp;
        }

        /// <summary>
        /// Schedules the rest-break alert with the same threshold selection as the driving alert,
        /// but using the engine's remaining time before a rest break is required.
        /// </summary>
        private void MarkBeginningOfRestBreakPeriod(System.DateTime drivingStartTime)
        {
            // Selectable Driving Violation Alerts is turned OFF, so no need to schedule any messages.
            if (this.CurrentDesignatedDriver.DrivingNotificationTypeEnum == DrivingNotificationTypeEnum.NoAlert)
            {
                return;
            }

            TimeSpan used = TimeSpan.MinValue;
            TimeSpan avail = TimeSpan.MinValue;
            int allowedHours = 0;
            string regSection = null;
            // This reads the summary stored by the caller's update, before this method rebuilds
            // the engine again.
            this.DriveTimeRestBreakSummary(out used, out avail, out allowedHours, out regSection);
            // Either value means the summary has no rest-break limit. The method then returns
            // without changing the stored rest-break timestamp or message type.
            if (used == TimeSpan.MinValue || allowedHours <= 0)
            {
                return;
            }

            DateTime alertTimestamp = DateTime.MinValue;

            // This second rebuild repeats the full log replay already done by
            // MarkBeginningOfDrivingPeriod.
            this.UpdateForCurrentLogEvent();
            if (this.CalcEngine != null && this.CalcEngineSummary != null)
            {
                TimeSpan remaining = this.CalcEngine.CalculateRestBreakTimeRemaining(this.CalcEngineSummary);
                // For example, 0:20 remaining at 14:00 gives a 14:20 alert. Under the OneHour
                // setting the first threshold is then HalfHour.
                alertTimestamp = DateTime.Now.Add(remaining);

                switch (this.CurrentDesignatedDriver.DrivingNotificationTypeEnum)
                {
                    case DrivingNotificationTypeEnum.OneHour:
                        if (remaining.CompareTo(HALF_HOUR) > 0)
                        {
                            this.NextRestBreakAlertMessageType = AlertMessageTypeEnum.OneHour;
                        }
                        else if (remaining.CompareTo(TimeSpan.Zero) > 0)
                        {
                            this.NextRestBreakAlertMessageType = AlertMessageTypeEnum.HalfHour;
                        }
                        else
                        {
                            this.NextRestBreakAlertMessageType = AlertMessageTypeEnum.ZeroHour;
                        }

                        break;

                    case DrivingNotificationTypeEnum.TwoHour:
                        if (remaining.CompareTo(ONE_HOUR) > 0)
                        {
                            this.NextRestBreakAlertMessageType = AlertMessageTypeEnum.TwoHour;
                        }
                        else if (remaining.CompareTo(HALF_HOUR) > 0)
                        {
                            this.NextRestBreakAlertMessageType = AlertMessageTypeEnum.OneHour;
                        }
                        else if (remaining.CompareTo(TimeSpan.Zero) > 0)
                        {
                            this.NextRestBreakAlertMessageType = AlertMessageTypeEnum.HalfHour;
                        }
                        else
                        {
                            this.NextRestBreakAlertMessageType = AlertMessageTypeEnum.ZeroHour;
                        }

                        break;
                }
            }

            this.RestBreakViolationAlertTimestamp = alertTimestamp;
        }

        /// <summary>
        /// Resets both alerts to their no-alert values. After this,
        /// AnyDrivingAlertsRequireConfirmation returns false and DrivingAlertMessage returns null
        /// until a new driving period is marked.
        /// </summary>
        public void MarkEndOfDrivingPeriod(System.DateTime drivingEndTime)
        {
            this.DrivingViolationAlertTimestamp = DateTime.MinValue;
            this.NextDrivingAlertMessageType = AlertMessageTypeEnum.None;

            this.RestBreakViolationAlertTimestamp = DateTime.MinValue;
            this.NextRestBreakAlertMessageType = AlertMessageTypeEnum.None;                        
        }

        /// <summary>
        /// Only the alert that comes due first is checked. Its check may step its message type
        /// forward, so each call can use up one threshold.
        /// </summary>
        public bool AnyDrivingAlertsRequireConfirmation()
        {
            bool result = false;
            System.DateTime driveViolationAlert = this.DrivingViolationAlertTimestamp;
            System.DateTime restBreakAlert = this.RestBreakViolationAlertTimestamp;

            if(restBreakAlert == DateTime.MinValue && driveViolationAlert == DateTime.MinValue)
            {
                result = false;
            }
            else if(restBreakAlert != DateTime.MinValue && driveViolationAlert == DateTime.MinValue)
            {
                result = this.AnyRestBreakMessageRequiresConfirmation();
            }
            else if(restBreakAlert == DateTime.MinValue && driveViolationAlert != DateTime.MinValue)
            {
                result = this.AnyMessageRequiresConfirmation();
            }
            else if(restBreakAlert != DateTime.MinValue && driveViolationAlert != DateTime.MinValue)
            {
                // When the two times are equal, the driving alert is checked. DrivingAlertMessage
                // uses the same rule, so the message matches the alert just confirmed.
                if(restBreakAlert.CompareTo(driveViolationAlert) < 0)
                {
                    result = this.AnyRestBreakMessageRequiresConfirmation();
                }
                else
                {
                    result = this.AnyMessageRequiresConfirmation();
                }
            }
   
            return result;
        }

        /// <summary>
        /// Returns true once per threshold crossed and moves the stored type to the next lower one.
        /// Repeat calls inside the same threshold window return false.
        /// </summary>
        private bool AnyMessageRequiresConfirmation()
        {
            bool result = false;

            // Selectable Driving Violation Alerts is turned OFF
            if (this.CurrentDesignatedDriver.DrivingNotificationTypeEnum == DrivingNotificationTypeEnum.NoAlert)
            {
                return false;
            }

            AlertMessageTypeEnum messageType = this.NextDrivingAlertMessageType;
            if (messageType == AlertMessageTypeEnum.None)
            {
                return false;
            }

            DateTime alertTimestamp = this.DrivingViolationAlertTimestamp;
            // A MinValue timestamp with a pending type returns false and leaves the type
            // unchanged.
            if (alertTimestamp != DateTime.MinValue)
            {
                DateTime currentTime = DateTime.Now;

                if (currentTime.CompareTo(alertTimestamp) < 0)
                {
                    TimeSpan remaining = alertTimestamp.Subtract(currentTime);

                    // Example: the type is OneHour and 0:50 remains, so this returns true and sets
                    // HalfHour. The next true comes once 0:30 or less remains.
                    switch (messageType)
                    {
                        case AlertMessageTypeEnum.TwoHour:
                            if (remaining.CompareTo(TWO_HOURS) > 0)
                            {
                                break;
                            }

                            result = true;
                            this.NextDrivingAlertMessageType = AlertMessageTypeEnum.OneHour;

                            break;

                        case AlertMessageTypeEnum.OneHour:
                            if (remaining.CompareTo(ONE_HOUR) > 0)
                            {
                                break;
                            }

                            result = true;
                            this.NextDrivingAlertMessageType = AlertMessageTypeEnum.HalfHour;

                            break;

                        case AlertMessageTypeEnum.HalfHour:
                            if (remaining.CompareTo(HALF_HOUR) > 0)
                            {
                                break;
                            }

                            result = true;
                            this.NextDrivingAlertMessageType = AlertMessageTypeEnum.ZeroHour;

                            break;

                        // Inside this branch the alert time is still ahead, so remaining is
                        // positive and this case only breaks. ZeroHour is confirmed by the expired
                        // branch below.
                        case AlertMessageTypeEnum.ZeroHour:
                            if (remaining.CompareTo(TimeSpan.Zero) > 0)
                            {
                                break;
                            }

                            result = true;
                            this.NextDrivingAlertMessageType = AlertMessageTypeEnum.None;

                            break;

                        default:
                            break;
                    }
                }
                else
                {
                    // Once the alert time has passed, any pending type is confirmed at once and
                    // cleared to None. No further confirmations follow for this alert.
                    result = true;
                    this.NextDrivingAlertMessageType = AlertMessageTypeEnum.None;
                }
            }

            return result;                        
        }

        /// <summary>
        /// Works the same way as AnyMessageRequiresConfirmation, but uses the rest-break timestamp
        /// and message type.
        /// </summary>
        private bool AnyRestBreakMessageRequiresConfirmation()
        {
            bool result = false;

            // Selectable Driving Violation Alerts is turned OFF
            if (this.CurrentDesignatedDriver.DrivingNotificationTypeEnum == DrivingNotificationTypeEnum.NoAlert)
            {
                return false;
            }

            AlertMessageTypeEnum messageType = this.NextRestBreakAlertMessageType;
            if (messageType == AlertMessageTypeEnum.None)
            {
                return false;
            }

            DateTime alertTimestamp = this.RestBreakViolationAlertTimestamp;
            if (alertTimestamp != DateTime.MinValue)
            {
                DateTime currentTime = DateTime.Now;

                if (currentTime.CompareTo(alertTimestamp) < 0)
                {
                    TimeSpan remaining = alertTimestamp.Subtract(currentTime);

                    switch (messageType)
                    {
                        case AlertMessageTypeEnum.TwoHour:
                            if (remaining.CompareTo(TWO_HOURS) > 0)
                            {
                                break;
                            }

                            result = true;
                            this.NextRestBreakAlertMessageType = AlertMessageTypeEnum.OneHour;

                            break;

                        case AlertMessageTypeEnum.OneHour:
                            if (remaining.CompareTo(ONE_HOUR) > 0)
                            {
                                break;
                            }

                            result = true;
                            this.NextRestBreakAlertMessageType = AlertMessageTypeEnum.HalfHour;

                            break;

                        case AlertMessageTypeEnum.HalfHour:
                            if (remaining.CompareTo(HALF_HOUR) > 0)
                            {
                                break;
                            }

                            result = true;
                            this.NextRestBreakAlertMessageType = AlertMessageTypeEnum.ZeroHour;

                            break;

                        case AlertMessageTypeEnum.ZeroHour:
                            if (remaining.CompareTo(TimeSpan.Zero) > 0)
                            {
                                break;
                            }

                            result = true;
                            this.NextRestBreakAlertMessageType = AlertMessageTypeEnum.None;

                            break;

                        default:
                            break;
                    }
                }
                else
                {
                    result = true;
                    this.NextRestBreakAlertMessageType = AlertMessageTypeEnum.None;
                }
            }

            return result;            
        }

        /// <summary>
        /// Picks the alert that comes due first, as AnyDrivingAlertsRequireConfirmation does. It
        /// returns null when neither alert is pending.
        /// </summary>
        public string DrivingAlertMessage()
        {
            string message = null;

            System.DateTime driveViolationAlert = this.DrivingViolationAlertTimestamp;
            System.DateTime restBreakAlert = this.RestBreakViolationAlertTimestamp;

            if (restBreakAlert != DateTime.MinValue && driveViolationAlert == DateTime.MinValue)
            {
                message = this.AlertMessageForRestBreak();
            }
            else if (restBreakAlert == DateTime.MinValue && driveViolationAlert != DateTime.MinValue)
            {
                message = this.AlertMessage();
            }
            else if (restBreakAlert != DateTime.MinValue && driveViolationAlert != DateTime.MinValue)
            {
                if (restBreakAlert.CompareTo(driveViolationAlert) < 0)
                {
                    message = this.AlertMessageForRestBreak();
                }
                else
                {
                    message = this.AlertMessage();
                }
            }

            return message;
        }

        /// <summary>
        /// Before the alert time, it gives the time driving may continue until. After it, it names
        /// the regulation section from the daily drive summary.
        /// </summary>
        private string AlertMessage()
        {
            string message = null;
            DateTime alertTimestamp = this.DrivingViolationAlertTimestamp;

            if (alertTimestamp != DateTime.MinValue)
            {
                if (DateTime.Now.CompareTo(alertTimestamp) < 0)
                {
                    // The hh:mm tt format shows a 12-hour clock with an AM or PM marker, for
                    // example 10:40 AM.
                    message = string.Format("Driving may continue until {0:hh:mm tt}.\nAfter that time a violation may occur.", alertTimestamp);
                }
                else
                {
                    TimeSpan used, avail;
                    int allowedHours;
                    string regulatorySection;
                    this.DriveTimeSummary(out used, out avail, out allowedHours, out regulatorySection);
                    // The regulation section is null when there is no engine, and string.Format
                    // then leaves the parentheses empty.
                    message = string.Format("You have exceeded your allowable hours of service ({0}).", regulatorySection);
                }
            }

            return message;
        }

        private string AlertMessageForRestBreak()
        {
            string message = null;
            DateTime alertTimestamp = this.RestBreakViolationAlertTimestamp;

            if (alertTimestamp != DateTime.MinValue)
            {
                if (DateTime.Now.CompareTo(alertTimestamp) < 0)
                {
                    // The rest-break wording covers driving and on-duty time. The time shown is
                    // the rest-break alert timestamp, not the driving one.
                    message = string.Format("Driving/On-Duty may continue until {0:hh:mm tt}.\nAt that point a 30 minute rest break is required.", alertTimestamp);
                }
                else
                {
                    TimeSpan used, avail;
                    int allowedHours;
                    string regulatorySection;
                    this.DriveTimeRestBreakSummary(out used, out avail, out allowedHours, out regulatorySection);
                    message = string.Format("You have exceeded your allowable hours of service prior to a rest break ({0}).", regulatorySection);
                }
            }

            return message;
        }

        #endregion

        #region Calc Engine Creation

        /// <summary>
        /// Stand up a calc engine for the logged in user specified by the 
        /// given user
        /// </summary>
        /// <param name="usr">
        /// The user for which we will be calculating HOS limits
        /// </param>
        /// <returns>
        /// One of the IHoursOfServiceCalcEngines
        /// </returns>
        private IHosRulesetCalcEngine CreateCalcEngineFor(User usr)
        {
            // Team driving only affects the Canadian rulesets, so today's log is loaded only for
            // them.
            IHosRulesetCalcEngine engineForcreate = null;

            bool isTeamDriver = false;
            if (usr.RulesetTypeEnum == QUADETOR.Shared.ProxyData.RuleSetTypeEnum.Canadian_Cycle1 || usr.RulesetTypeEnum == QUADETOR.Shared.ProxyData.RuleSetTypeEnum.Canadian_Cycle2)
            {
                DateTime today = ClockUtilities.CurrentHomeTerminalTime(usr);
                EmployeeLogController employeeLogController = new EmployeeLogController();
                EmployeeLog todaysLog = employeeLogController.GetEmployeeLog(usr, today.Date);
                // A missing log or team-driver list leaves the flag false, and so does no team
                // driver at the current home-terminal time.
                if (todaysLog != null && todaysLog.TeamDriverList != null && todaysLog.TeamDriverList.IsTeamDriverPresent(today) == true)
                {
                    isTeamDriver = true;
                }
            }

            // Both compliance-date flags are passed to the US property-carrying factories only.
            LogCheckerComplianceDatesController logCheckerCompController = new LogCheckerComplianceDatesController();
            bool is8HourJuly2013 =
                logCheckerCompController.IsLogCheckerComplianceDateActive(LogCheckerComplianceDatesTypeEnum.July2013_8HourDriving);
            bool is34HourResetJuly2013 =
                logCheckerCompController.IsLogCheckerComplianceDateActive(LogCheckerComplianceDatesTypeEnum.July2013_34HourReset);

            switch (usr.RulesetTypeEnum)
            {
                case QUADETOR.Shared.ProxyData.RuleSetTypeEnum.US60Hour:
                    // For US rulesets, any driver type other than PassengerCarrying gets the
                    // property rules with the short-haul and compliance options.
                    if (usr.DriverType == DriverTypeEnum.PassengerCarrying)
                    {
                        engineForcreate = RulesetFactory.ForUS60Passenger();
                    }
                    else
                    {
                        engineForcreate = RulesetFactory.ForUS60Property(usr.IsShortHaulException, is8HourJuly2013, is34HourResetJuly2013);
                    }
                    break;

                case QUADETOR.Shared.ProxyData.RuleSetTypeEnum.US70Hour:
                    if (usr.DriverType == DriverTypeEnum.PassengerCarrying)
                    {
                        engineForcreate = RulesetFactory.ForUS70Passenger();
                    }
                    else
                    {
                        engineForcreate = RulesetFactory.ForUS70Property(usr.IsShortHaulException, is8HourJuly2013, is34HourResetJuly2013);
                    }
                    break;

                case QUADETOR.Shared.ProxyData.RuleSetTypeEnum.Canadian_Cycle1:
                    engineForcreate = RulesetFactory.ForCanadianCycle1(isTeamDriver);
                    break;

                case QUADETOR.Shared.ProxyData.RuleSetTypeEnum.Canadian_Cycle2:
                    engineForcreate = RulesetFactory.ForCanadianCycle2(isTeamDriver);
                    break;

                case QUADETOR.Shared.ProxyData.RuleSetTypeEnum.Florida_7Day:
                    // For Florida the test is reversed: only PropertyCarrying gets the property
                    // rules, and any other type gets the passenger rules.
                    if (usr.DriverType == DriverTypeEnum.PropertyCarrying)
                    {
                        engineForcreate = RulesetFactory.ForFlorida7DayProperty();
                    }
                    else
                    {
                        engineForcreate = RulesetFactory.ForFlorida7DayPassenger();
                    }
                    break;

                case QUADETOR.Shared.ProxyData.RuleSetTypeEnum.Florida_8Day:
                    if (usr.DriverType == DriverTypeEnum.PropertyCarrying)
                    {
                        engineForcreate = RulesetFactory.ForFlorida8DayProperty();
                    }
                    else
                    {
                        engineForcreate = RulesetFactory.ForFlorida8DayPassenger();
                    }
                    break;

                case QUADETOR.Shared.ProxyData.RuleSetTypeEnum.Texas:
                    engineForcreate = RulesetFactory.ForTexas();
                    break;

                // Any ruleset value not listed here throws. The exception reaches callers such as
                // the CalcEngine getter, or the catch in CreateSummariesToSend.
                default:
                    string err_message = string.Format("Unknown ruleset '{0}' found to build HOS calc engine.", usr.RulesetTypeEnum.ToString());
                    throw new ApplicationException(err_message);
            }

            // The engine is returned only after the cycle's logs are replayed. As a side effect,
            // this user's summary is left in CalcEngineSummary.
            this.InitializeCalcEngine(engineForcreate, usr);
            return engineForcreate;
        }

        /// <summary>
        /// Load the given calcEngine with all the data for the logs for the 
        /// cycle containing the current day.  
        /// </summary>
        private void InitializeCalcEngine(IHosRulesetCalcEngine calcEngine, User usr)
        {
            // This stays null if no day in the cycle has a log. Each log found overwrites it, so
            // the last day with a log decides it.
            HoursOfServiceSummary summary = null;
            DateTime currentDriverTime = ClockUtilities.CurrentHomeTerminalTime(usr);
            // The engine itself decides where its audit period starts for the current driver time.
            DateTime startOfCycle = calcEngine.DateOfAuditPeriodStart(currentDriverTime);
            DateTime todayAsDate = currentDriverTime.Date;
            EmployeeLogController controller = new EmployeeLogController();
            // A date at midnight compares as no later than the current time, so today is always
            // included. For example, a cycle starting six days back replays seven dates.
            for (DateTime currentLogDate = startOfCycle.Date; currentLogDate.CompareTo(currentDriverTime) <= 0; currentLogDate = currentLogDate.AddDays(1))
            {
                EmployeeLog empLog = controller.GetEmployeeLog(usr, currentLogDate);
                if (empLog != null)
                {
                    bool hasLogCompleted = true;
                    // A past day's log is treated as complete and runs a full 24 hours from its
                    // computed log start.
                    DateTime logEndingTimestamp = EmployeeLogUtilities.CalculateLogStartTime(empLog.LogDate).AddHours(24);
                    if (empLog.LogDate.CompareTo(todayAsDate) == 0)
                    {
                        // Today's log is still open, so it ends at the current driver time. Its
                        // last segment is then checked rather than closed.
                        hasLogCompleted = false;
                        logEndingTimestamp = currentDriverTime;
                    }

                    summary = this.AddLogToCalcEngine(calcEngine, empLog, logEndingTimestamp, hasLogCompleted);
                    // Only today's log gets its end-of-log flags written back from the engine's
                    // results.
                    if (currentLogDate == todayAsDate)
                    {
                        bool shortHaulExceptionWasUsed = false;
                        DateTime weeklyResetStartTimestamp = DateTime.MinValue;
                        bool isWeeklyResetUsed = false;
                        calcEngine.FetchAtEndOfLog(currentLogDate, out shortHaulExceptionWasUsed, out weeklyResetStartTimestamp, out isWeeklyResetUsed);
                        // The log is saved only when at least one of the three flags differs, so
                        // most replays do not write to storage.
                        if (empLog.IsShortHaulExceptionUsed != shortHaulExceptionWasUsed 
                            || empLog.WeeklyResetStartTimestamp != weeklyResetStartTimestamp
                            || empLog.IsWeeklyResetUsed != isWeeklyResetUsed )
                        {
                            empLog.IsShortHaulExceptionUsed = shortHaulExceptionWasUsed;
                            
                            bool savePastFlags = true;
                            DateTime pastFlagsTimeLimit = empLog.LogDate.AddDays(-2);
                            // Example: for a log on day D the limit is D minus 2 days at midnight.
                            // A reset starting at 22:00 three days before D is older, so the reset
                            // fields keep their stored values while the short-haul flag is still
                            // updated.
                            if(weeklyResetStartTimestamp != DateTime.MinValue && weeklyResetStartTimestamp.CompareTo(pastFlagsTimeLimit) < 0)
                            {
                                savePastFlags = false;
                            }

                            if (savePastFlags)
                            {
                                empLog.WeeklyResetStartTimestamp = weeklyResetStartTimestamp;
                                empLog.IsWeeklyResetUsed = isWeeklyResetUsed;
                                // A reset value worked out by the engine replaces any override, so
                                // the override flag is cleared with it.
                                empLog.IsWeeklyResetUsedOverridden = false;
                            }

                            // Today's log is saved locally with the updated flags before the
                            // in-memory copies are changed.
                            controller.SaveLocalEmployeeLog(usr, empLog);
                            
                            // The in-memory current logs are updated too, so screens using them
                            // agree with the saved log without reloading it. The current user's log
                            // is only changed when this user is the current user.
                            LogEntryController lec = new LogEntryController();
                            // The driver's current log also receives the short-haul flag, but the
                            // active user's current log receives only the reset fields.
                            if (lec.IsTheCurrentActiveUser(usr) == true)
                            {
                                lec.CurrentEmployeeLog.WeeklyResetStartTimestamp = empLog.WeeklyResetStartTimestamp;
                                lec.CurrentEmployeeLog.IsWeeklyResetUsed = empLog.IsWeeklyResetUsed;
                                lec.CurrentEmployeeLog.IsWeeklyResetUsedOverridden = empLog.IsWeeklyResetUsedOverridden;
                            }
                            if (lec.IsTheDriver(usr) == true)
                            {
                                lec.CurrentDriversLog.IsShortHaulExceptionUsed = empLog.IsShortHaulExceptionUsed;
                                lec.CurrentDriversLog.WeeklyResetStartTimestamp = empLog.WeeklyResetStartTimestamp;
                                lec.CurrentDriversLog.IsWeeklyResetUsed = empLog.IsWeeklyResetUsed;
                                lec.CurrentDriversLog.IsWeeklyResetUsedOverridden = empLog.IsWeeklyResetUsedOverridden;
                            }
                        }
                    }
                }
            }
            // This overwrites the shared summary. CreateSummariesToSend relies on that and
            // restores the current user's summary afterwards.
            this.CalcEngineSummary = summary;
        }

        private HoursOfServiceSummary AddLogToCalcEngine(IHosRulesetCalcEngine calcEngine, EmployeeLog empLog, DateTime empLogEndingTimestamp, bool hasLogCompleted)
        {
            HoursOfServiceSummary summary = null;
            bool isLastLogEvent = false; 
            // Deferral values other than DayOne and DayTwo map to None.
            CanadaDeferralTypeEnum deferralType = CanadaDeferralTypeEnum.None;
            if (empLog.CanadaDeferralType == QUADETOR.Shared.ProxyData.CanadaDeferralTypeEnum.DayOne)
            {
                deferralType = CanadaDeferralTypeEnum.DayOne;
            }
            if (empLog.CanadaDeferralType == QUADETOR.Shared.ProxyData.CanadaDeferralTypeEnum.DayTwo)
            {
                deferralType = CanadaDeferralTypeEnum.DayTwo;
            }

            // The second argument is true for today's open log. The log's reset, short-haul,
            // location-return and explosives flags set the engine's state before any events are
            // added.
            calcEngine.PrepareStartOfLog(EmployeeLogUtilities.CalculateLogStartTime(empLog.LogDate), 
                !hasLogCompleted, 
                empLog.HasReturnedToLocation, 
                empLog.IsShortHaulExceptionUsed,
                deferralType,
                empLog.WeeklyResetStartTimestamp,
                empLog.IsWeeklyResetUsed,
                empLog.IsWeeklyResetUsedOverridden,
                empLog.IsHaulingExplosives);
            // Each event's segment runs until the next event starts. The last one runs until the
            // ending timestamp. Example: events at 06:00 and 08:30 with an 10:00 end give segments
            // of 2:30 and 1:30.
            for(int index = 0; index < empLog.LogEventList.LogEvents.Length; index += 1)
            {
                LogEvent aLogEvent = empLog.LogEventList.LogEvents[index];
                TimeSpan segmentLength = TimeSpan.Zero;

                if(index + 1 < empLog.LogEventList.LogEvents.Length)
                {
                    LogEvent nextLogEvent = empLog.LogEventList.LogEvents[index + 1];
                    segmentLength = nextLogEvent.StartTime.Subtract(aLogEvent.StartTime);
                }
                else
                {
                    segmentLength = empLogEndingTimestamp.Subtract(aLogEvent.StartTime);
                    isLastLogEvent = true;
                }

                DutyStatusEnum dutyStatus = this.Convert(aLogEvent.DutyStatusEnum);
                RuleSetTypeEnum ruleset = this.Convert(aLogEvent.RulesetType);
                // Zero-length segments are skipped. A log with no events, or only zero-length
                // segments, returns a null summary.
                if (segmentLength != TimeSpan.Zero)
                {
                    // Closed segments are recorded with EndOfDutyStatusUpdate. Only the last
                    // segment of an incomplete log is measured with CheckDutyStatusDuration, as
                    // UpdateForCurrentLogEvent does for the live event.
                    if (hasLogCompleted == true || isLastLogEvent == false)
                    {
                        summary = calcEngine.EndOfDutyStatusUpdate(aLogEvent.StartTime, dutyStatus, segmentLength, ruleset);
                    }
                    else
                    {
                        summary = calcEngine.CheckDutyStatusDuration(aLogEvent.StartTime, dutyStatus, segmentLength, ruleset);
                    }
                }
            }
            return summary;
        }
                
        private DutyStatusEnum Convert(QUADETOR.Shared.ProxyData.DutyStatusEnum dutyStatusToConvert)
        {
            // A duty status not matched below maps to OFF.
            DutyStatusEnum statusToReturn = DutyStatusEnum.OFF;
            
            switch (dutyStatusToConvert)
            {
                case QUADETOR.Shared.ProxyData.DutyStatusEnum.OffDuty:
                    statusToReturn = DutyStatusEnum.OFF;
                    break;
                case QUADETOR.Shared.ProxyData.DutyStatusEnum.Sleeper:
                    statusToReturn = DutyStatusEnum.SLP;
                    break;
                case QUADETOR.Shared.ProxyData.DutyStatusEnum.OnDuty:
                    statusToReturn = DutyStatusEnum.ON;
                    break;
                case QUADETOR.Shared.ProxyData.DutyStatusEnum.Driving:
                    statusToReturn = DutyStatusEnum.DRV;
                    break;
            }

            return statusToReturn;
        }

        private RuleSetTypeEnum Convert(QUADETOR.Shared.ProxyData.RuleSetTypeEnum rulesetToConvert)
        {
            // Only four rulesets are matched. Any other value, including Florida and Texas, maps
            // to US60Hour for the engine calls.
            RuleSetTypeEnum rulesetToReturn = RuleSetTypeEnum.US60Hour;

            switch (rulesetToConvert)
            {
                case QUADETOR.Shared.ProxyData.RuleSetTypeEnum.US60Hour:
                    rulesetToReturn = RuleSetTypeEnum.US60Hour;
                    break;

                case QUADETOR.Shared.ProxyData.RuleSetTypeEnum.US70Hour:
                    rulesetToReturn = RuleSetTypeEnum.US70Hour;
                    break;

                case QUADETOR.Shared.ProxyData.RuleSetTypeEnum.Canadian_Cycle1:
                    rulesetToReturn = RuleSetTypeEnum.Canadian_Cycle1;
                    break;

                case QUADETOR.Shared.ProxyData.RuleSetTypeEnum.Canadian_Cycle2:
                    rulesetToReturn = RuleSetTypeEnum.Canadian_Cycle2;
                    break;
            }

            return rulesetToReturn;
        }

        #endregion

        #region Automatic Update

        /// <summary>
        /// An update is due when none has been scheduled yet, or when the stored due time is
        /// strictly earlier than the given time. Either way the network must be available.
        /// </summary>
        private bool ShouldGenerateServerUpdate(DateTime timestamp)
        {
            if(this.IsEnabled == false)
            {
                return false;
            }
            bool result = false;

            DateTime nextUpdateTimestamp = this.NextServerUpdateTimestamp;
            if(nextUpdateTimestamp == DateTime.MinValue)
            {
                result = true;
            }
            else
            {
                // Example: with 10:15 stored, 10:15:00 is not due and 10:15:01 is due.
                result = nextUpdateTimestamp.CompareTo(timestamp) < 0 ? true : false;
            }

            // With no network nothing is sent, and the due time is not moved, so the next call
            // with the network back sends at once.
            if(result == true && this.IsNetworkAvailable == false)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Builds one summary record per logged-in user from a freshly built engine. These engines
        /// are not stored as the cached CalcEngine.
        /// </summary>
        private List<DriverHoursAvailableSummary> CreateSummariesToSend()
        {
            List<DriverHoursAvailableSummary> list = new List<DriverHoursAvailableSummary>();
            // The current user's summary is put back after the loop, so it again matches the
            // cached engine.
            HoursOfServiceSummary currentUsersSummary = this.CalcEngineSummary;

            try
            {
                // An exception for any user ends the loop. The users added so far are still
                // returned.
                foreach(User targetUser in this.LoggedInUserList)
                {
                    // Building the engine stores that user's summary in the shared
                    // CalcEngineSummary. The next line reads it from there, so the two must stay
                    // together.
                    IHosRulesetCalcEngine engine = this.CreateCalcEngineFor(targetUser);
                    HoursOfServiceSummary summary = this.CalcEngineSummary;

                    DriverHoursAvailableSummary driverSummary = new DriverHoursAvailableSummary();
                    // The record is keyed by the user's employee id. The regulation section
                    // outputs are discarded.
                    driverSummary.EmployeeId = targetUser.Credentials.EmployeeId;

                    int allowedHours;
                    TimeSpan used, avail;
                    string unused;
                    engine.WeeklyDutySummary(summary, out used, out avail, out allowedHours, out unused);
                    driverSummary.WeeklyDutyHoursAllowed = allowedHours;
                    driverSummary.WeeklyDutyTimeUsed = used;

                    engine.DailyDutySummary(summary, out used, out avail, out allowedHours, out unused);
                    driverSummary.DailyDutyHoursAllowed = allowedHours;
                    driverSummary.DailyDutyTimeUsed = used;

                    engine.DailyDriveSummary(summary, out used, out avail, out allowedHours, out unused);
                    driverSummary.DrivingHoursAllowed = allowedHours;
                    driverSummary.DrivingTimeUsed = used;

                    engine.DailyDriveRestBreakSummary(summary, out used, out avail, out allowedHours, out unused);
                    // The rest-break fields are only set when the engine reports a limit and
                    // usage. Otherwise they keep the record's default values.
                    if (allowedHours > 0)
                    {
                        driverSummary.DrivingHoursRestBreakAllowed = allowedHours;
                    }
                    if (used != TimeSpan.MinValue)
                    {
                        driverSummary.DrivingTimeRestBreakUsed = used;
                    }

                    driverSummary.IsShortHaulExceptionAvailable = summary.IsShortHaulExceptionAvailable;
                    // The calculation time is the end of the most recent duty segment. For
                    // example, a segment starting at 09:00 with length 1:15 gives 10:15.
                    driverSummary.CalculationTimestamp = summary.RecentDutyTimestamp.Add(summary.RecentDutyLength);
                    
                    list.Add(driverSummary);
                }
            }
            catch(Exception e)
            {
                // Errors are only logged. The current user's summary is still restored below.
                ErrorLog.RecordException(e);
            }
            // This runs on both the normal path and the error path. Without it, the cached summary
            // would hold the last replayed user's figures.
            this.CalcEngineSummary = currentUsersSummary;

            return list;
        }

        /// <summary>
        /// Wraps the list in a web service request object. It returns true only when the submit
        /// call completes without an exception.
        /// </summary>
        private bool SubmitHourSummariesToDMO(List<DriverHoursAvailableSummary> list)
        {
            bool result = false;

            // The network is checked again here because PerformServerUpdate can be called
            // directly, without the check in ShouldGenerateServerUpdate.
            if (this.IsNetworkAvailable == true)
            {
                try
                {
                    DriveHoursAvailableSummaryList dhaSummaryList = new DriveHoursAvailableSummaryList();
                    dhaSummaryList.DriverHoursAvailableSummaries = list.ToArray();

                    this.LogCheckerWebService.SubmitDriverHoursAvailableSummaries(dhaSummaryList);
                    result = true;
                }
                catch (CFFaultException authEx)
                {
                    result = false;
                    ErrorLog.RecordException(authEx);
                }
                catch (System.ServiceModel.CommunicationException cEx)
                {
                    result = false;
                    ErrorLog.RecordMessage("HosAuditController.SubmitHourSummariesToDMO: CommunicationException error occurred -- " + cEx.Message);
                    // Communication and timeout failures are reported to NetworkUtilities as
                    // network errors, unlike the fault and application exceptions, which are only
                    // logged.
                    NetworkUtilities.ReportNetworkError(cEx);
                }
                catch (TimeoutException tEx)
                {
                    result = false;
                    ErrorLog.RecordMessage("HosAuditController.SubmitHourSummariesToDMO: TimeoutException error occurred -- " + tEx.Message);
                    NetworkUtilities.ReportNetworkError(tEx);
                }
                catch (ApplicationException appEx)
                {
                    result = false;
                    ErrorLog.RecordException(appEx);
                }
                catch (Exception ex)
                {
                    result = false;
                    // Exceptions not caught by the handlers above go to the inherited
                    // HandleException, and the method returns false.
                    HandleException(ex);
                }
            }

            return result;
        }

        #endregion

        /// <summary>
        /// These thresholds are used both to pick the first alert type and to decide when each
        /// later confirmation is due.
        /// </summary>
        private static TimeSpan TWO_HOURS = new TimeSpan(2, 0, 0);
        private static TimeSpan ONE_HOUR = new TimeSpan(1, 0, 0);
        private static TimeSpan HALF_HOUR = new TimeSpan(0, 30, 0);
    }
}
