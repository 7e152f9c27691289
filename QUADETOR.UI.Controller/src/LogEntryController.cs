using System;
using System.Collections.Generic;
using System.Linq;
using QUADETOR.EOBR;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.DataAccess;
using QUADETOR.UI.Controller.EOBR;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.Utility;

namespace QUADETOR.UI.Controller
{
    /// <summary>
    /// Session-scoped controller for the current user's and designated driver's logs. All state
    /// lives in the session store through FetchFromState/AddToState, so every instance sees the
    /// same logs, motion detector and flags; new instances are created freely and hold nothing of
    /// their own.
    /// </summary>
    public class LogEntryController : ControllerBase
    {
        #region Events

        public event DutyStatusChangeEventHandler OnDutyStatusChange;

        #endregion



        #region Public Properties

        /// <summary>
        /// Gets or sets the current user's log
        /// </summary>
        /// <value>Instance of <see cref="EmployeeLog"/></value>
        public EmployeeLog CurrentEmployeeLog
        {
            get
            {
                // The log is created lazily. The first read after login builds it and applies any
                // delayed failures through CreateCurrentLog.
                EmployeeLog empLog = (EmployeeLog)FetchFromState(StateConsts.CurrentEmployeeLog);
                if (empLog == null)
                {
                    empLog = CreateCurrentLog();
                    this.CurrentEmployeeLog = empLog;
                }
                return empLog;
            }
            set
            {
                AddToState(StateConsts.CurrentEmployeeLog, value);
                // When the session user is also the designated driver, both state slots must point
                // at the same log object. Otherwise edits made through one property would be
                // invisible through the other.
                if (this.IsCurrentUserTheDriver())
                {
                    this.CurrentDriversLog = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the current designated driver's log
        /// This object will be different from the CurrentEmployeeLog only when the designated driver is someone else, other than the current user account.
        /// </summary>
        /// <value>Instance of <see cref="EmployeeLog"/></value>
        public EmployeeLog CurrentDriversLog
        {
            get
            {
                EmployeeLog empLog = (EmployeeLog)FetchFromState(StateConsts.CurrentDriversLog);
                // The cached driver's log is reloaded when it belongs to someone other than the
                // designated driver, for example after SwitchDriverContext changes the driver.
                if (empLog == null || empLog.EmployeeId != this.CurrentDesignatedDriver.Credentials.EmployeeId)
                {
                    // The driver's log is always fetched for the session user's log date, so both
                    // logs stay on the same day.
                    DateTime logDate = this.CurrentEmployeeLog.LogDate;
                    EmployeeLogController logCtrl = new EmployeeLogController();
                    empLog = logCtrl.GetLocalEmployeeLog(this.CurrentDesignatedDriver, logDate);
                    this.CurrentDriversLog = empLog;
                }
                return empLog;
            }
            set
            {
                AddToState(StateConsts.CurrentDriversLog, value);
            }
        }

        /// <summary>
        /// Gets or sets the instance of vehicle motion detector stored in the session
        /// </summary>
        internal VehicleMotionDetector VehicleMotionDetector
        {
            get
            {
                // A null value means motion detection starts over. Setting this property to null
                // elsewhere is how the code forgets any driving period in progress.
                VehicleMotionDetector vmd = (VehicleMotionDetector)FetchFromState(StateConsts.VehicleMotionDetector);
                if (vmd == null)
                {
                    vmd = new VehicleMotionDetector();
                    this.VehicleMotionDetector = vmd;
                }
                return vmd;
            }
            set
            {
                AddToState(StateConsts.VehicleMotionDetector, value);
            }
        }

        /// <summary>
        /// Indicates whether periodic extension of possible driving stop time is possible.
        /// Periodic extension is enabled when system detects that truck has stopped for 5 minutes
        /// and the driver can no longer click CANCEL button to cancel the transition from driving state to unknown state.
        /// </summary>
        public bool IsExtendDrivingSegmentEnabled
        {
            get
            {
                bool isExtendEnabled = false;

                if (FetchFromState(StateConsts.IsExtendDrivingSegmentEnabled) != null)
                {
                    isExtendEnabled = Convert.ToBoolean(FetchFromState(StateConsts.IsExtendDrivingSegmentEnabled));
                }

                return isExtendEnabled;
            }
            set
            {
                AddToState(StateConsts.IsExtendDrivingSegmentEnabled, value);
            }
        }


        /// <summary>
        /// Indicates whether the driving period that started with periodic extension of possible driving stop time
        /// feature of the mobile clock has been extended. Periodic extension is enabled when system detects that
        /// truck has stopped for 5 minutes and the driver can no longer click CANCEL button to cancel the transition
        /// from driving state to unknown state.
        /// System sets this indicator to true in two conditions:
        /// 1. Everytime when manual duty status change to DRIVING was initiated.
        /// 2. Everytime when track starts moving after driving period was extended.
        /// </summary>
        public bool HasExtendedDrivingSegment
        {
            get
            {
                bool hasExtended = false;

                if (FetchFromState(StateConsts.HasExtendedDrivingSegment) != null)
                {
                    hasExtended = Convert.ToBoolean(FetchFromState(StateConsts.HasExtendedDrivingSegment));
                }

                return hasExtended;
            }
            set
            {
                AddToState(StateConsts.HasExtendedDrivingSegment, value);
            }
        }



        /// <summary>
        /// Stays 0 until a positive reading has been seen. Callers treat 0 as "no odometer known".
        /// </summary>
        public decimal LastValidOdometerReading
        {
            get
            {
                decimal last = 0m;

                if (FetchFromState(StateConsts.LastOdometerReading) != null)
                {
                    last = Convert.ToDecimal(FetchFromState(StateConsts.LastOdometerReading));
                }

                return last;
            }
            set
            {
                // Zero and negative readings are ignored, so a bad record never replaces the last
                // good odometer value.
                if (value > 0)
                {
                    AddToState(StateConsts.LastOdometerReading, value);
                }
            }
        }



        /// <summary>
        /// Stores the last known GPS location
        /// </summary>
        public GpsLocation LastValidGPSLocation
        {
            get
            {
                GpsLocation last = null;

                if (FetchFromState(StateConsts.LastGPSLocation) != null)
                {
                    last = (GpsLocation)FetchFromState(StateConsts.LastGPSLocation);
                }

                return last;
            }
            set
            {
                AddToState(StateConsts.LastGPSLocation, value);
            }
        }



        public bool RoadSideInspectionMode
        {
            get
            {
                bool isRoadSideModeOn = false;

                if (FetchFromState(StateConsts.RoadSideInspectionMode) != null)
                {
                    isRoadSideModeOn = Convert.ToBoolean(FetchFromState(StateConsts.RoadSideInspectionMode));
                }

                return isRoadSideModeOn;
            }
            set
            {
                AddToState(StateConsts.RoadSideInspectionMode, value);
            }
        }

        public bool PerformEditLogLocations
        {
            get
            {
                bool isTrue = false;

                if (FetchFromState(StateConsts.PerformEditLogLocations) != null)
                {
                    isTrue = Convert.ToBoolean(FetchFromState(StateConsts.PerformEditLogLocations));
                }

                return isTrue;
            }
            set
            {
                AddToState(StateConsts.PerformEditLogLocations, value);
            }
        }

        /// <summary>
        /// When nothing has been picked for editing, this falls back to the last event of the
        /// session user's log.
        /// </summary>
        public LogEvent LogEventForEdit
        {
            get
            {
                LogEvent logEvent = null;

                if (FetchFromState(StateConsts.LogEventForEdit) != null)
                {
                    logEvent = (LogEvent)FetchFromState(StateConsts.LogEventForEdit);
                }
                else
                {
                    EmployeeLog log = this.CurrentEmployeeLog;
                    logEvent = EmployeeLogUtilities.GetLastEventInLog(log);
                }

                return logEvent;
            }
            set
            {
                AddToState(StateConsts.LogEventForEdit, value);
            }
        }



        public DateTime NextEobrReaderEventProcessingTimestamp
        {
            get
            {
                DateTime lastTimestamp = DateTime.MinValue;

                if (FetchFromState(StateConsts.NextEobrRecordProcessingTimestamp) != null)
                {
                    lastTimestamp = (DateTime)FetchFromState(StateConsts.NextEobrRecordProcessingTimestamp);
                }

                return lastTimestamp;
            }
            set
            {
                AddToState(StateConsts.NextEobrRecordProcessingTimestamp, value);
            }
        }


        /// <summary>
        /// Typed as object, so callers must cast the result to bool. A stored value takes
        /// precedence; otherwise the driver's log is scanned on every read.
        /// </summary>
        public object AnyLocationsMissingOnCurrentLog
        {
            get
            {
                bool isMissing = false;

                if (FetchFromState(StateConsts.AnyLocationsMissing) != null)
                {
                    isMissing = (bool)FetchFromState(StateConsts.AnyLocationsMissing);
                }
                else
                {
                    EmployeeLog log = this.CurrentDriversLog;

                    foreach (LogEvent logEvent in log.LogEventList.LogEvents)
                    {
                        // do not check if location is missing for DAILY OFFSET EVENT
                        if (logEvent.StartTime.TimeOfDay != Globals.CompanyConfigSettings.DailyLogStartTime)
                        {
                            if (logEvent.Location.IsEmpty())
                            {
                                isMissing = true;
                                break;
                            }
                        }
                    }
                }

                return isMissing;
            }
            set
            {
                AddToState(StateConsts.AnyLocationsMissing, value);
            }
        }



        #endregion



        #region Public Methods

        public override void Dispose()
        {

            // do base first 
            base.Dispose();

            // Subscribers are dropped before the reader is disposed, so no duty status event can
            // reach them during shutdown.
            OnDutyStatusChange = null;

            // Failures while stopping the reader are logged and swallowed so that disposal always
            // finishes.
            try
            {
                this.SuspendUpdates();
                EobrReader.Current.Dispose();
            }
            catch (Exception ex)
            {
                ErrorLog.RecordException(ex);
            }
        }


        public void GetCurrentEventValues(out DateTime logDate, out DateTime timestamp, out DutyStatusEnum dutyStatus,
                                          out Location location, out RuleSetTypeEnum ruleset)
        {
            EmployeeLog log = this.CurrentEmployeeLog;
            LogEvent logEvent = EmployeeLogUtilities.GetLastEventInLog(log);

            logDate = log.LogDate;
            timestamp = logEvent.StartTime;
            dutyStatus = logEvent.DutyStatusEnum;
            location = logEvent.Location;
            ruleset = logEvent.RulesetType;
        }




        /// <summary>
        /// This edits whichever event is selected for editing, which may not be the last one. The
        /// saved log is then stored back into the session.
        /// </summary>
        public void UpdateCurrentEventLocation(string location)
        {
            EmployeeLog log = this.CurrentEmployeeLog;
            LogEvent logEvent = this.LogEventForEdit;
            logEvent.Location.Name = location;

            EmployeeLogController logCtrl = new EmployeeLogController();
            logCtrl.SaveLocalEmployeeLog(log);
            this.CurrentEmployeeLog = log;

            // After a location edit, the driver can no longer extend the driving segment.
            this.IsExtendDrivingSegmentEnabled = false;
        }



        /// <summary>
        /// Returns null when the time is acceptable, otherwise a message for the user. Like the
        /// other checks, it snaps the time to the log's event granularity first.
        /// </summary>
        public string VerifyTimestampForUpdate(DateTime timestamp)
        {
            string errMsg = null;

            DateTime newLogEventTime = ClockUtilities.ConvertToPreviousLogEventTime(timestamp);

            EmployeeLog log = this.CurrentEmployeeLog;
            LogEvent lastLogEvent = EmployeeLogUtilities.GetLastEventInLog(log);
            LogEvent earlierLogEvent = EmployeeLogUtilities.GetSecondToLastEventInLog(log);

            // Times next to a driving event are never editable. This applies when either the last
            // event or the one before it is driving.
            if (lastLogEvent.DutyStatusEnum == DutyStatusEnum.Driving || (earlierLogEvent != null && earlierLogEvent.DutyStatusEnum == DutyStatusEnum.Driving))
            {
                errMsg = string.Format("The time can not be changed because 'Driving' time will be effected.");
            }
            else
            {
                // The new time must fall strictly after the previous event and no later than the
                // current one. When there is no previous event, the bound is the log start time
                // instead.
                if (newLogEventTime.CompareTo(lastLogEvent.StartTime) > 0)
                {
                    errMsg = string.Format("New time '{0}' can not be newer than current event time on log of '{1}'.",
                        timestamp.ToShortTimeString(), lastLogEvent.StartTime.ToShortTimeString());
                }
                else
                {
                    if (earlierLogEvent != null)
                    {
                        if (newLogEventTime.CompareTo(earlierLogEvent.StartTime) <= 0)
                        {
                            errMsg = string.Format("New time '{0}' must be newer than previous event time of '{1}'.",
                                timestamp.ToShortTimeString(), earlierLogEvent.StartTime.ToShortTimeString());
                        }
                    }
                    else
                    {
                        // handle the case for the single event with OFF DS type at log start time
                        DateTime clockHomeTerminalTime = this.CurrentClockHomeTerminalTime;
                        // The log start is computed from the clock's home-terminal date, not from
                        // the log's own LogDate.
                        DateTime logStartTime = EmployeeLogUtilities.CalculateLogStartTime(clockHomeTerminalTime.Date);
                        if (newLogEventTime.CompareTo(logStartTime) < 0)
                        {
                            errMsg = string.Format("New time '{0}' must be newer than log start time of '{1}'.",
                            timestamp.ToShortTimeString(), logStartTime.ToShortTimeString());
                        }
                    }
                }
            }

            return errMsg;
        }


        /// <summary>
        /// A new event must start strictly after the last event. An equal time is rejected.
        /// </summary>
        public string VerifyTimestampForNewEvent(DateTime timestamp)
        {
            string errMsg = null;

            DateTime newLogEventTime = ClockUtilities.ConvertToPreviousLogEventTime(timestamp);

            EmployeeLog log = this.CurrentEmployeeLog;
            LogEvent lastLogEvent = EmployeeLogUtilities.GetLastEventInLog(log);

            if (newLogEventTime.CompareTo(lastLogEvent.StartTime) <= 0)
            {
                errMsg = string.Format("New time '{0}' can not be earlier than current event time on log of '{1}'.",
                    timestamp.ToShortTimeString(), lastLogEvent.StartTime.ToShortTimeString());
            }

            return errMsg;
        }


        public void UpdateCurrentEventTimestamp(DateTime timestamp)
        {
            EmployeeLog log = this.CurrentEmployeeLog;
            LogEvent logEvent = EmployeeLogUtilities.GetLastEventInLog(log);

            DateTime newLogEventTime = ClockUtilities.ConvertToPreviousLogEventTime(timestamp);
            logEvent.StartTime = newLogEventTime;

            // If the event moves before the recorded mobile start, the start is pulled back with
            // it so the event always falls inside the log's range.
            if (newLogEventTime.CompareTo(log.MobileStartTimestamp) < 0)
            {
                log.MobileStartTimestamp = newLogEventTime;
            }

            EmployeeLogController logCtrl = new EmployeeLogController();
            logCtrl.SaveLocalEmployeeLog(log);
            this.CurrentEmployeeLog = log;
        }




        /// <summary>
        /// Order matters here. Handlers are attached before periodic reading starts, and the
        /// reader's last odometer is seeded before reading begins, so the first records are checked
        /// against it.
        /// </summary>
        public void RegisterForUpdates(EobrEventHandler eobrHandler, EobrHistoryEventHandler eobrHistoryHandler,
                                       DutyStatusChangeEventHandler dutyStatusChangeHandler)
        {
            try
            {
                this.OnDutyStatusChange += dutyStatusChangeHandler;

                EobrReader.Current.OnStatusChange += eobrHandler;
                EobrReader.Current.OnHistoryStatusChange += eobrHistoryHandler;

                FailureController failureCtrl = new FailureController();
                failureCtrl.VerifyLoginTimeConsistency(this.CurrentUser);

                // A fresh controller shares the same session state, so this call acts the same as
                // calling it on this instance.
                LogEntryController logEntryCtrl = new LogEntryController();
                logEntryCtrl.SetLastEobrOdometer();

                EobrReader.Current.InitiatePeriodicReading();

                if (EobrReader.IsEobrDeviceAvailable)
                {
                    this.CurrentEmployeeLog.MobileEobrIdentifier = EobrReader.Current.GetUniqueIdentifier();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }



        public void UnRegisterForUpdates(EobrEventHandler eobrHandler, EobrHistoryEventHandler eobrHistoryHandler,
                                         DutyStatusChangeEventHandler dutyStatusChangeHandler)
        {
            try
            {
                // Handlers are detached only when a device is present. Without a device the
                // subscriptions stay in place.
                if (EobrReader.IsEobrDeviceAvailable)
                {
                    this.OnDutyStatusChange -= dutyStatusChangeHandler;
                    EobrReader.Current.OnStatusChange -= eobrHandler;
                    EobrReader.Current.OnHistoryStatusChange -= eobrHistoryHandler;

                    EobrReader.Current.SuspendReading();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }



        /// <summary>
        /// timeOfNewEvent is applied to the current home-terminal date, so a time past midnight
        /// lands on today's date, not tomorrow's.
        /// </summary>
        public void PerformManualStatusChange(TimeSpan timeOfNewEvent, DutyStatusEnum dutyStatus, string location)
        {
            // TimeSpan time of the new event is time with fractions of hours and minutes.
            // Example: 14:55:23:483, where 483 is the number of milliseconds.
            // In addition to hours and minutes the combined new event time
            // can consist of hd, tp, te, te fractions.

            DateTime timestamp = this.CurrentClockHomeTerminalTime;
            DateTime newEventTime = timestamp.Date.Add(timeOfNewEvent);
            EmployeeLog empLog = this.CurrentEmployeeLog;

            LogEvent lastLogEventOnEmpLog = EmployeeLogUtilities.GetLastEventInLog(empLog);

            DateTime drivingStopTime = DateTime.MinValue;
            if (lastLogEventOnEmpLog.DutyStatusEnum == DutyStatusEnum.Driving)
            {
                VehicleMotionDetector vmd = this.VehicleMotionDetector;

                // A pending stop from the motion detector is used only when the driver has not
                // extended the driving segment.
                if (!this.HasExtendedDrivingSegment)
                {
                    if (vmd.PotentialDrivingStopTimestamp != DateTime.MinValue)
                    {
                        drivingStopTime = vmd.PotentialDrivingStopTimestamp;
                        drivingStopTime = ClockUtilities.ToHomeTerminalTime(this.CurrentUser, drivingStopTime);
                    }
                }

                // for some reason location is sent for the new duty status change event
                // even though we are currently in driving state and removing driving state 
                // does not change the effect of the location that is restored.
                // Wipe the location out - set to null.
                location = null;
            }

            // The new event always takes the last known odometer reading and GPS position,
            // whatever location text it is given.
            Location newLocation = new Location(location);
            newLocation.OdometerReading = this.LastValidOdometerReading;
            newLocation.GpsInfo = this.LastValidGPSLocation;

            EmployeeLogController empLogCtrl = new EmployeeLogController();
            empLogCtrl.ReverseGeocodeLocation(empLog, newLocation.GpsInfo);

            // automatically change to ON status if current status is in driving state.
            // use the last possibly driving time as the timestamp.
            if (drivingStopTime != DateTime.MinValue)
            {
                // Leaving driving for OFF or SB first writes an ON event at the detected stop
                // time, so the log shows the stop when it happened. For ON or D targets, the stop
                // time becomes the new event's own time instead.
                if (dutyStatus != DutyStatusEnum.OnDuty && dutyStatus != DutyStatusEnum.Driving)
                {
                    this.PerformStatusChange(this.CurrentUser, ref empLog, drivingStopTime, DutyStatusEnum.OnDuty, newLocation, false);
                }
                else
                {
                    newEventTime = drivingStopTime;
                }
            }


            // actual logging of the event
            this.PerformStatusChange(this.CurrentUser, ref empLog, newEventTime, dutyStatus, newLocation, false);

            this.CurrentEmployeeLog = empLog;

            // Any non-driving status resets motion detection, so the next movement begins a new
            // driving period.
            if (dutyStatus != DutyStatusEnum.Driving)
            {
                // We are not in driving, so reset VehicleMotionDetect object to accept new driving
                // periods and force prompt cation when necessary.
                this.VehicleMotionDetector = null;
            }

            // Both extension flags are cleared after every manual change, whatever the status.
            IsExtendDrivingSegmentEnabled = false;
            HasExtendedDrivingSegment = false;
        }


        /// <summary>
        /// This only swaps the ruleset. The new event repeats the current duty status so that the
        /// ruleset change is recorded at the given time.
        /// </summary>
        public void PerformBorderCrossingChange(TimeSpan timeOfNewEvent)
        {
            if (this.CurrentUser.IsInternationalDrivingAllowed())
            {
                LogEvent currentEmployeeLogEventEntry = EmployeeLogUtilities.GetLastEventInLog(this.CurrentEmployeeLog);
                RuleSetTypeEnum currentRuleset;
                RuleSetTypeEnum newRuleset;

                this.GetBorderCrossingRuleset(out currentRuleset, out newRuleset);

                // Rulesets not covered by GetBorderCrossingRuleset map to NONE. In that case
                // nothing is recorded and the user's ruleset is left unchanged.
                if (newRuleset == RuleSetTypeEnum.Null)
                {
                    return;
                }
                this.CurrentUser.RulesetTypeEnum = newRuleset;

                this.PerformManualStatusChange(timeOfNewEvent, currentEmployeeLogEventEntry.DutyStatusEnum, null);
            }
        }



        /// <summary>
        /// Gets the time of the next allowed log event based on the specified timestamp.
        /// This method does not specify what duty status is for the log event.
        /// </summary>
        /// <param name="timestamp">Time from which to calculate the next log event time time. This time is in the unspecified time zone.</param>
        /// <returns>Timestamp of the next log event.</returns>
        public DateTime NextLogEventTime(DateTime timestamp)
        {
            DateTime nextLogEventTime = ClockUtilities.ConvertToNextLogEventTime(timestamp);
            return nextLogEventTime;
        }


        /// <summary>
        /// Records off duty event on the log to indicate the drive end signoff.
        /// The off part of the day offset drive end signoff is not implemented, because we have no way to communicate
        /// with the eobr to change the current time of the core eobr unit. We would have to make this communication in
        /// the future.
        /// </summary>
        /// <param name="offDutyOffset">time span that shifts off duty status change from the current time</param>
        public void AddLogoutEventToCurrentLog(TimeSpan offDutyOffset, Location location)
        {
            DateTime timestamp = this.CurrentClockHomeTerminalTime;

            // TimeSpan.MinValue is the sentinel meaning "no offset".
            if (offDutyOffset != TimeSpan.MinValue)
            {
                timestamp = timestamp.Add(offDutyOffset);
            }

            // Only the time of day is passed on, so an offset that crosses midnight wraps onto the
            // current date.
            this.PerformManualStatusChange(timestamp.TimeOfDay, DutyStatusEnum.OffDuty, location.Name);

            EmployeeLog empLog = this.CurrentEmployeeLog;
            LogEvent logEvent = EmployeeLogUtilities.GetLastEventInLog(empLog);
            // The log ends at the OFF event that was just written.
            empLog.MobileEndTimestamp = logEvent.StartTime;

            EmployeeLogController empLogCtrl = new EmployeeLogController();
            empLogCtrl.SaveLocalEmployeeLog(empLog);
        }


        public void SuspendUpdates()
        {
            try
            {
                if (EobrReader.IsEobrDeviceAvailable)
                {
                    EobrReader.Current.SuspendReading();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }


        public void ResumeUpdates()
        {
            try
            {
                if (EobrReader.IsEobrDeviceAvailable)
                {
                    EobrReader.Current.ResumeReading();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }




        public String StatusMessage
        {
            get
            {
                String statusMsg = null;

                FailureController failCtrl = new FailureController();

                EmployeeLog elog = this.CurrentEmployeeLog;

                if (failCtrl.AnyFailuresToReport(elog))
                {
                    statusMsg = failCtrl.MessageForMostRecentFailure(elog);
                }
                else
                {
                    // The most recent failure message takes priority. Connection state is shown
                    // only when there are no failures to report.
                    switch (EobrReader.Current.CurrentConnectionState)
                    {
                        case EobrReader.ConnectionState.OFFLINE:
                        case EobrReader.ConnectionState.SHUTDOWN:
                            String id = EobrReader.Current.GetUniqueIdentifier();
                            if (String.IsNullOrEmpty(id))
                            {
                                statusMsg = "EOBR Disconnected";
                            }
                            else
                            {
                                statusMsg = String.Format("EOBR '{0}' Disconnected", id);
                            }
                            break;

                        case EobrReader.ConnectionState.ONLINE:
                            String onlineId = EobrReader.Current.GetUniqueIdentifier();
                            statusMsg = String.Format("EOBR '{0}' Online", onlineId);
                            break;

                        case EobrReader.ConnectionState.READINGHISTORICAL:
                            String histId = EobrReader.Current.GetUniqueIdentifier();
                            statusMsg = string.Format("EOBR '{0}' Reading History", histId);
                            break;

                        case EobrReader.ConnectionState.DEVICEFAILURE:
                            statusMsg = "EOBR Device Failure";
                            break;

                        case EobrReader.ConnectionState.FIRMWAREUPDATE:
                            String firmwareId = EobrReader.Current.GetUniqueIdentifier();
                            statusMsg = String.Format("EOBR '{0}' Firmware Update", firmwareId);
                            break;
                    }

                    if ((bool)this.AnyLocationsMissingOnCurrentLog)
                    {
                        // If no connection state matched, statusMsg is still null. The suffix is
                        // then added to an empty string.
                        statusMsg += " - **Some locations are missing.";
                    }
                }

                return statusMsg;
            }
        }


        public String AlertMessage
        {
            get
            {
                // A failure that needs confirmation is shown ahead of driving alerts. The driving
                // alert is checked only when no failure message exists.
                string alertMsg = string.Empty;

                FailureController failCtrl = new FailureController();
                if (failCtrl.AnyFailuresRequireConfirmation())
                {
                    alertMsg = failCtrl.MessageForMostRecentFailure(this.CurrentEmployeeLog);
                }

                HosAuditController hosCtrl = new HosAuditController();

                if (String.IsNullOrEmpty(alertMsg) && hosCtrl.AnyDrivingAlertsRequireConfirmation())
                {
                    alertMsg = hosCtrl.DrivingAlertMessage();
                }

                return alertMsg;
            }
        }



        public String LocationForCode(string locationCode)
        {
            LocationCodeController locationCodeCtrl = new LocationCodeController();
            LocationCodeDictionary locCodes = locationCodeCtrl.LocationCodes;
            string location = locCodes.LocationFromCode(locationCode);
            return location;
        }


        public void UpdateCurrentLog(EmployeeLog newLocalLog)
        {
            // The log is replaced only when a session log already exists. Before login this call
            // does nothing.
            object oldLog = this.FetchFromState(StateConsts.CurrentEmployeeLog);
            if (oldLog != null)
            {
                this.CurrentEmployeeLog = newLocalLog;
            }
        }



        /// <summary>
        /// Used by the log entry handler when core EOBR logon exception is detected in order to transition to the
        /// unsigned condition.
        /// </summary>
        /// <returns>true if user is logged in and false otherwise</returns>
        public bool IsCurrentLogCreated()
        {
            object emplogObj = this.FetchFromState(StateConsts.CurrentEmployeeLog);
            return emplogObj != null;
        }



        /// <summary>
        /// Changes the roadside inspection mode from on to off and vice versa.
        /// 
        /// The roadside inspection mode is always initially in the off position.
        /// 
        /// Roadside inspection mode can be toggled by entering a password. We are
        /// handling two cases: password is not found and password is not what expected.
        /// 
        /// The state of the roadside mode is maintained for each individual session.
        /// </summary>
        /// <param name="password">Password entered by the user</param>
        /// <returns>true if password is correct and false, if password is incorrect or can not be found.</returns>
        public bool ToggleRoadsideInspectionMode(string password)
        {
            bool passwordIsCorrect = false;

            // Both switching on and switching off need the password. A wrong password leaves the
            // mode unchanged.
            if (password == this.CurrentUser.Credentials.Password)
            {
                this.RoadSideInspectionMode = !this.RoadSideInspectionMode;

                // Entering inspection mode first validates all reverse geocoding, so the displayed
                // locations are resolved.
                if (this.RoadSideInspectionMode)
                {
                    EmployeeLogController controller = new EmployeeLogController();
                    controller.ValidateAllReverseGeocoding();
                }

                passwordIsCorrect = true;

            }

            return passwordIsCorrect;
        }



        public bool IsLocationGeocodingComplete()
        {
            EmployeeLogFacade employeeLogFacade = new EmployeeLogFacade(this.CurrentUser);

            List<LogEvent> unsubmittedLogEventList = employeeLogFacade.FetchUnsubmittedLocationsThatRequireGeocoding();

            return unsubmittedLogEventList.Count == 0;
        }



        public void PerformEditLogLocation(LogEvent logEvent)
        {
            this.LogEventForEdit = logEvent;
            this.PerformEditLogLocations = true;
        }



        public bool AreLocationCodesAvailable()
        {
            LocationCodeController locationCodeCtrl = new LocationCodeController();
            return locationCodeCtrl.AreLocationCodesAvailable();
        }



        /// <summary>
        /// This reads and clears the flag in one step. Only the first call after a new login
        /// returns true.
        /// </summary>
        public bool ShouldDownloadRecords()
        {
            LoginController loginCtrl = new LoginController();
            bool isNewUserBeingLoggedIn = loginCtrl.IsNewUserBeingLoggedIn;
            loginCtrl.IsNewUserBeingLoggedIn = false;
            return isNewUserBeingLoggedIn;
        }



        public List<DateTime> DownloadRecordsForCompliance()
        {
            EmployeeLogController employeeLogCtrl = new EmployeeLogController();
            List<DateTime> offDutyDates = employeeLogCtrl.DownloadRecordsForCompliance(true);
            HosAuditController hosAuditCtrl = new HosAuditController();
            hosAuditCtrl.UpdateForCurrentLogEvent();

            return offDutyDates;
        }



        /// <summary>
        /// The parameter is typed object so the method can be used as a callback. It expects a
        /// List&lt;DateTime&gt;, and a null or empty list does nothing.
        /// </summary>
        public void CreateOffDutyLog(object state)
        {
            List<DateTime> offDutyDates = (List<DateTime>)state;

            if (offDutyDates != null && offDutyDates.Count > 0)
            {
                EmployeeLogController employeeLogCtrl = new EmployeeLogController();

                foreach (DateTime offDutyDate in offDutyDates)
                {
                    employeeLogCtrl.CreateOffDutyLog(offDutyDate);
                }
            }
        }


        /// <summary>
        /// Gets the current ruleset of the user and the ruleset behind the border.
        /// </summary>
        /// <param name="currentRuleset">current ruleset</param>
        /// <param name="newRuleset">ruleset after border crossing</param>
        public void GetBorderCrossingRuleset(out RuleSetTypeEnum currentRuleset, out RuleSetTypeEnum newRuleset)
        {
            currentRuleset = this.CurrentUser.RulesetTypeEnum;
            newRuleset = RuleSetTypeEnum.Null;

            // AZ_US and ALTA_US map to the user's international CD ruleset, and NV_US and TEX_US
            // to the international US ruleset. Every other ruleset yields NONE.
            switch (currentRuleset)
            {
                case RuleSetTypeEnum.US60Hour:
                case RuleSetTypeEnum.US70Hour:

                    newRuleset = this.CurrentUser.InternationalCDRuleset;
                    break;

                case RuleSetTypeEnum.Canadian_Cycle1:
                case RuleSetTypeEnum.Canadian_Cycle2:

                    newRuleset = this.CurrentUser.InternationalUSRuleset;
                    break;
            }
        }



        public void SetLastEobrOdometer()
        {
            // This initial value is overwritten by the out call that follows.
            decimal lastEobrOdometer = -1;
            DateTime lastEobrOdometerDateTime = DateTime.MinValue;

            this.GetLastEobrOdometer(out lastEobrOdometer, out lastEobrOdometerDateTime);

            EobrReader.Current.LastEobrOdometer = lastEobrOdometer;
            EobrReader.Current.LastEobrOdometerUTCTime = lastEobrOdometerDateTime;
        }


        public void GetLastEobrOdometer(out decimal lastEobrOdometer, out DateTime lastEobrOdometerDateTime)
        {
            // The value -0.1 stands for "no usable odometer" and is returned when there is no
            // positive calibration odometer.
            lastEobrOdometer = -0.1m;
            lastEobrOdometerDateTime = DateTime.MinValue;
            EobrConfiguration eobrConfig = null;
            EngineRecord engineRecord = null;

            EobrConfigController config = new EobrConfigController();
            eobrConfig = config.GetConfigFromDB();

            EngineRecordController engineRecordCtrl = new EngineRecordController();
            engineRecord = engineRecordCtrl.GetLastEngineRecord();

            if (eobrConfig != null && eobrConfig.EobrOdometer > 0.0m && engineRecord != null && engineRecord.Odometer > 0.0m)
            {
                // The odometer is given in dashboard units, as the reader's records are. The allowed
                // drift is the time between the calibration date and the last engine record, at 2040
                // per day. Example: calibration dashboard odometer 100000 and a record 2 days later
                // gives an allowed range of 100000 to 104080. A record from before the calibration
                // holds the odometer of the calibration before, so the calibration is used then.
                double days = engineRecord.EobrTimestamp.Subtract(eobrConfig.OdometerCalibrationDate.ToUniversalTime()).TotalDays;
                decimal minDrift = eobrConfig.DashboardOdometer;
                decimal maxDrift = eobrConfig.DashboardOdometer + Convert.ToDecimal(days) * 2040;

                // This handles the corner case that no drift is possible like potentially with a brand new unit.
                if (maxDrift - minDrift < 0.1m)
                {
                    // Example: days = 0 gives min = max = calibration. Widening to 0.1 lets a
                    // reading equal to the calibration value pass.
                    maxDrift = minDrift + 0.1m; 
                }

                // A reading outside the range is treated as not plausible, so the calibration
                // odometer and its date are used in its place.
                if (days >= 0 && engineRecord.Odometer >= minDrift && engineRecord.Odometer <= maxDrift)
                {
                    lastEobrOdometer = engineRecord.Odometer;
                    lastEobrOdometerDateTime = engineRecord.EobrTimestamp;
                }
                else
                {
                    lastEobrOdometer = eobrConfig.DashboardOdometer;
                    lastEobrOdometerDateTime = eobrConfig.OdometerCalibrationDate.ToUniversalTime();
                }
            }
            else if (eobrConfig != null && eobrConfig.EobrOdometer > 0.0m)
            {
                lastEobrOdometer = eobrConfig.DashboardOdometer;
                lastEobrOdometerDateTime = eobrConfig.OdometerCalibrationDate.ToUniversalTime();
            }
        }


        /// <summary>
        /// Event handler for the status change event from the EobrReader.
        /// This method is the processing control point for the data received from the elightware eobr.
        /// The method works in conjunction with the EobrReader and VehicleMotionDetector classes in order to appropriately
        /// record only driving duty status change events.
        /// </summary>
        /// <param name="e">contains eobr status record transmitted with the event</param>
        public void ProcessEobrReaderEvent(EobrEventArgs e)
        {
            EmployeeLogController employeeLogCtrl = new EmployeeLogController();
            EmployeeLog log = this.CurrentDriversLog;
            LogEvent currentEmployeeLogEventEntry = EmployeeLogUtilities.GetLastEventInLog(log);

            EngineRecordController engineRecordCtrl = new EngineRecordController();
            engineRecordCtrl.ProcessNewStatusRecord(EobrReader.Current.EobrSerialNumber, EobrReader.Current.EobrIdentifier,
                this.CurrentDesignatedDriver, log, e.StatusRecord, (EobrReturnCode)e.ReturnCode);

            // Only non-empty records are throttled and can roll a driving log onto the next day.
            if (e.StatusRecord != null && !e.StatusRecord.IsEmpty())
            {
                DateTime nextTimestamp = this.NextEobrReaderEventProcessingTimestamp;

                // EOBR timestamp is sent as UTC time. Do not apply timezone conversion here
                if (e.ReturnCode == (int)EobrReturnCode.S_SUCCESS && nextTimestamp.CompareTo(e.StatusRecord.TimeStampUtc) > 0)
                {
                    // Eobr is transmitting data faster than expected. Wait for the expected delay time between consecutive
                    // data transmit sequences before processing the next report
                    return;
                }

                // The next record is accepted only after the timestamp plus EobrIntervalMS.
                // Example: with an interval of 1000 ms, a record at 12:00:00 blocks records until
                // just after 12:00:01.
                this.NextEobrReaderEventProcessingTimestamp = e.StatusRecord.TimeStampUtc.AddMilliseconds(Globals.AppSettings.EobrIntervalMS);


                DateTime fromStatusRecordTimestamp = ClockUtilities.ToHomeTerminalTime(this.CurrentDesignatedDriver, e.StatusRecord.TimeStampUtc);


                // A driving log that runs past the next day's log start is rolled over before the
                // record is applied, so events land on the correct day.
                if (currentEmployeeLogEventEntry.DutyStatusEnum == DutyStatusEnum.Driving && this.BelongOnFutureLog(log, fromStatusRecordTimestamp))
                {
                    this.CreateNewLogIfNecessary(this.CurrentDesignatedDriver, ref log, fromStatusRecordTimestamp);
                }
            }
        

            // Only successful records without a significant device failure drive duty status
            // detection. Everything else goes to the failure branch below.
            if (e.ReturnCode == (int)EobrReturnCode.S_SUCCESS && e.StatusRecord != null && !e.StatusRecord.IsSignificantDeviceFailureDetected())
            {
                FailureController failureCtrl = new FailureController();
                // A working record closes any pending device failure. The result decides which
                // duty status event is published when no status change occurs.
                bool pendingFailureStopped = failureCtrl.StopPendingEobrFailure(log, e.StatusRecord.TimeStampUtc);

                DateTime timestamp = ClockUtilities.ToHomeTerminalTime(this.CurrentUser, e.StatusRecord.TimeStampUtc);

                DutyStatusEnum selectedDutyStatus = DutyStatusEnum.Null;
                DutyStatusEnum currentEmployeeLogEventDS = DutyStatusEnum.Null;
                bool isVmdInMotion = false;

                Location newLocation = new Location();

                // The odometer is skipped while the odometer-failed flag is set, so readings from
                // a failed odometer never become the last valid value.
                if (!e.StatusRecord.IsFailureDetected(DeviceErrorFlags.Odometer))
                {
                    if (e.StatusRecord.OdometerReading > 0)
                    {
                        this.LastValidOdometerReading = e.StatusRecord.OdometerReading;
                    }
                }

                if (e.StatusRecord.IsGpsLocationValid())
                {
                    try
                    {
                        GpsLocation gpsLocation = new GpsLocation(e.StatusRecord.GpsTimeStampUtc, e.StatusRecord.GpsLatitude,
                            e.StatusRecord.NorthSouthInd, e.StatusRecord.GpsLongitude, e.StatusRecord.EastWestInd);

                        this.LastValidGPSLocation = gpsLocation;

                        RouteController routeCtrl = new RouteController();
                        routeCtrl.ProcessNewLocation(EobrReader.Current.EobrSerialNumber, EobrReader.Current.EobrIdentifier,
                            gpsLocation, this.LastValidOdometerReading, false);

                    }
                    catch (ArgumentException ex)
                    {
                        ErrorLog.RecordException(ex);
                    }
                }

                // If this record has no valid fix, the previous GPS location is kept.
                newLocation.GpsInfo = this.LastValidGPSLocation;
                newLocation.OdometerReading = this.LastValidOdometerReading;

                if (currentEmployeeLogEventEntry != null)
                {
                    // Tentatively set new location values to be the same as values on the log event.
                    // Later on new location values will be changed to reflect the starting position of the driving period, if driving change event is in order.
                    newLocation.Name = currentEmployeeLogEventEntry.Location.Name;
                    currentEmployeeLogEventDS = currentEmployeeLogEventEntry.DutyStatusEnum;

                    VehicleMotionDetector vmd = this.VehicleMotionDetector;
                    vmd.ProcessStatusRecord(this.CurrentDesignatedDriver, e.StatusRecord);

                    isVmdInMotion = vmd.IsVehicleInMotion;

                    // Only changes between driving and not driving are automatic. OFF, SB or ON
                    // can become D, and D can become ON. Other statuses are never changed here.
                    switch (currentEmployeeLogEventDS)
                    {
                        case DutyStatusEnum.OffDuty:
                        case DutyStatusEnum.Sleeper:
                        case DutyStatusEnum.OnDuty:

                            if (vmd.IsConfirmedDrivingPeriodStart)
                            {
                                selectedDutyStatus = DutyStatusEnum.Driving;
                                // The driving event is dated back to the confirmed start, and uses
                                // the start's position and odometer, not those of the current
                                // record.
                                timestamp = ClockUtilities.ToHomeTerminalTime(this.CurrentUser, vmd.ConfirmedDrivingStartTimestamp);
                                newLocation.GpsInfo = vmd.DrivingPeriodStartLocation;
                                newLocation.OdometerReading = vmd.DrivingPeriodStartOdometer;
                            }

                            break;

                        case DutyStatusEnum.Driving:

                            // Movement again after a stop cancels any pending extension.
                            if (isVmdInMotion)
                            {
                                this.IsExtendDrivingSegmentEnabled = false;
                                this.HasExtendedDrivingSegment = false;
                            }

                            if (!isVmdInMotion && vmd.IsConfirmedDrivingPeriodStop)
                            {
                                selectedDutyStatus = DutyStatusEnum.OnDuty;
                                timestamp = ClockUtilities.ToHomeTerminalTime(this.CurrentUser, vmd.ConfirmedDrivingStopTimestamp);
                                newLocation.GpsInfo = vmd.DrivingPeriodStopLocation;
                                newLocation.OdometerReading = vmd.DrivingPeriodStopOdometer;
                                // The stop location name is cleared so that reverse geocoding
                                // fills it in.
                                newLocation.Name = null; // reverse geocode location for the on log entry
                                // After a confirmed stop, extension is enabled, which lets
                                // ManuallyExtendDrivingSegment turn the ON event back into
                                // driving.
                                this.IsExtendDrivingSegmentEnabled = true;
                                this.HasExtendedDrivingSegment = false;
                            }

                            break;
                    }
                    // The detector is written back because state may hold a fresh instance created
                    // by the getter.
                    this.VehicleMotionDetector = vmd; // re-save the instance of the VMD back to the state cache
                    currentEmployeeLogEventEntry.Location.EndOdometerReading = this.LastValidOdometerReading; 
                }

                //
                // Don't process records of the existing driving period - log only initial driving period for this case
                //
                if (selectedDutyStatus != DutyStatusEnum.Null)
                {
                    employeeLogCtrl.ReverseGeocodeLocation(log, newLocation.GpsInfo);

                    this.PerformStatusChange(CurrentDesignatedDriver, ref log, timestamp, selectedDutyStatus, newLocation, isVmdInMotion);

                    // this is true if we transition into driving state
                    if (selectedDutyStatus == DutyStatusEnum.Driving)
                    {
                        // load the trailer data once per driving period
                        string eobrId = EobrReader.Current.EobrIdentifier;
                        // The tractor number is refreshed only when driving starts, never on each
                        // record.
                        employeeLogCtrl.UpdateTractorNumber(eobrId, log);
                    }
                }
                else
                {
                    // With no status change, subscribers still get an update. The general refresh
                    // is used when a failure has just cleared, and the motion update otherwise.
                    if (pendingFailureStopped)
                    {
                        this.PublishDutyStatusChange();
                    }
                    else
                    {
                        this.PublishDutyStatusChange(DateTime.MinValue, null, isVmdInMotion);
                    }
                }
            }
            else // status record is empty or we have a return code failure status - we can do nothing in this case
            { 
                bool reportFailure = false;
                string failureMessage = null;

                switch ((EobrReturnCode)e.ReturnCode)
                {
                    case EobrReturnCode.S_SUCCESS:
                        // do nothing
                        break;

                    default:

                        reportFailure = true;
                        failureMessage = String.Format("Device failed with return code of '0x{0:x}'", e.ReturnCode);
                        break;
                }

                // detect status record failure 
                if (e.StatusRecord != null && !e.StatusRecord.IsEmpty())
                {
                    // only report failure of EOBR Certification failure. those are the only critical failures that stop EOBR in the middle
                    // of its operation and require unit replacement
                    if (e.StatusRecord.IsSignificantDeviceFailureDetected())
                    {
                        reportFailure = true;
                        failureMessage = String.Format("Device failed with status of '0x{0:x}'",
                         e.StatusRecord.OverallStatus);
                    }
                }

                if (reportFailure)
                {
                    FailureController failureCtrl = new FailureController();
                    failureCtrl.ReportEobrFailure(log, DateTime.UtcNow, failureMessage);
                }

                // device is not connected, no idea whether it is in motion or not at this point!
                this.VehicleMotionDetector = null;

                // if we were in motion then we are certainly not in motion.
                // transition to the on state
                if (currentEmployeeLogEventEntry.DutyStatusEnum == DutyStatusEnum.Driving && e.ConnectionState == EobrReader.ConnectionState.OFFLINE)
                {
                    DateTime localTimestamp = this.CurrentClockHomeTerminalTime;
                    Location newLocation = new Location();
                    newLocation.GpsInfo = this.LastValidGPSLocation;
                    newLocation.OdometerReading = this.LastValidOdometerReading;
                    this.PerformStatusChange(this.CurrentDesignatedDriver, ref log, localTimestamp, DutyStatusEnum.OnDuty, newLocation, false);
                }
                else
                {
                    this.PublishDutyStatusChange();
                }
            }


            // this updates distance in current elog with values of distance, etc that 
            // are entered by the driver. This must be done this way to pick up time change events on the clock
            // as well as faults and failures processing.
            HosAuditController hosCtrl = new HosAuditController(); 
            // This runs after every record, whether it succeeded or failed, so time changes and
            // failures reach the server.
            hosCtrl.PerformPeriodicServerUpdate();

            // The driver's log may have been replaced by a rollover, so it is saved back to both
            // slots.
            this.CurrentDriversLog = log;
            if (this.IsCurrentUserTheDriver())
            {
                this.CurrentEmployeeLog = log;
            }
        }


        public void ProcessEobrReaderHistoryEvent(EobrHistoryEventArgs e, out bool detectedDrivingPeriods, out bool detectedPreloginDrivingPeriods)
        {
            UnassignedPeriodController unassignCtrl = new UnassignedPeriodController();
            EmployeeLog log = this.CurrentDriversLog;
            
            // A null history list means nothing was read. The failure is reported only when the
            // reader flags one.
            if (e.HistoryList == null)
            {
                detectedDrivingPeriods = false;
                detectedPreloginDrivingPeriods = false;
                
                if (e.HasFailureOccurred)
                {
                    FailureController failureCtrl = new FailureController();
                    failureCtrl.ReportEobrFailure(log, DateTime.UtcNow, "Failed to read historical driving records.");
                }
            }
            else
            {
                unassignCtrl.ProcessEobrReaderHistoryEvent(e, this.CurrentDesignatedDriver, 
                    log, out detectedDrivingPeriods, out detectedPreloginDrivingPeriods);

                // resave log to account for driving periods that were added for the sign up on log
                this.CurrentDriversLog = log;
                if (this.IsCurrentUserTheDriver())
                {
                    this.CurrentEmployeeLog = log;
                }

                List<StatusRecord> eobrHistory = e.HistoryList;
                decimal lastOdometer = 0.0m;
                GpsLocation gpsLocation = null;

                // The list is walked from the newest record back, taking the most recent positive
                // odometer and valid fix. The walk stops once both are found.
                for (int i = eobrHistory.Count - 1; i >= 0; i--)
                {
                    StatusRecord statusRecord = eobrHistory[i];

                    if (lastOdometer == 0.0m && statusRecord.OdometerReading > 0m)
                    {
                        lastOdometer = statusRecord.OdometerReading;
                    }

                    if (gpsLocation == null && statusRecord.IsGpsLocationValid())
                    {
                        gpsLocation = new GpsLocation(statusRecord.GpsTimeStampUtc, statusRecord.GpsLatitude, statusRecord.NorthSouthInd, statusRecord.GpsLongitude, statusRecord.EastWestInd);
                    }

                    if (lastOdometer > 0m && gpsLocation != null)
                    {
                        break;
                    }
                }

                if (lastOdometer > 0m)
                {
                    this.LastValidOdometerReading = lastOdometer;
                }

                if (gpsLocation != null)
                {
                    this.LastValidGPSLocation = gpsLocation;
                }
            }
        }


        /// <summary>
        /// This turns the automatic stop back into driving. When the ON event directly follows a
        /// driving event, it is removed so the driving event continues; otherwise the ON event is
        /// relabeled as D.
        /// </summary>
        public void ManuallyExtendDrivingSegment()
        {
            this.IsExtendDrivingSegmentEnabled = false;
            this.HasExtendedDrivingSegment = true;
            // The detector's stop confirmation is disabled so it does not immediately set the ON
            // state again.
            this.VehicleMotionDetector.DisableStopPeriodConfirmation();

            EmployeeLog log = this.CurrentEmployeeLog;
            LogEvent lastLogEvent = EmployeeLogUtilities.GetLastEventInLog(log);

            if (lastLogEvent.DutyStatusEnum == DutyStatusEnum.OnDuty)
            {
                LogEvent previousLogEvent = EmployeeLogUtilities.GetEventPriorToTime(log, lastLogEvent.StartTime);

                if (previousLogEvent != null && previousLogEvent.DutyStatusEnum == DutyStatusEnum.Driving)
                {
                    EmployeeLogUtilities.RemoveEventFromLog(log, lastLogEvent.StartTime);
                }
                else
                {
                    lastLogEvent.DutyStatusEnum = DutyStatusEnum.Driving;
                }

                EmployeeLogController empLogCtrl = new EmployeeLogController();
                empLogCtrl.SaveLocalEmployeeLog(log);
                this.CurrentEmployeeLog = log;
            }
        }



        public void UpdateCurrentLogForEmployeeRuleChanges()
        {
            object emplogObj = this.FetchFromState(StateConsts.CurrentEmployeeLog);

            if (emplogObj != null)
            {
                EmployeeLog log = this.CurrentEmployeeLog;
                // The log is adjusted only when the user's home terminal time zone changed. Events
                // are shifted and the log is saved.
                if (log.Timezone != this.CurrentUser.HomeTerminalTimeZone)
                {
                    EmployeeLogUtilities.AdjustLogEventsForTimezoneChange(this.CurrentUser, log);

                    EmployeeLogController empLogCtrl = new EmployeeLogController();
                    empLogCtrl.SaveLocalEmployeeLog(log);

                    this.CurrentEmployeeLog = log;
                }
            }

        }


        public void SwitchUserContext()
        {
            DateTime dt = this.CurrentClockHomeTerminalTime;
            this.UpdateLogCheckerWebServiceCredentials(this.CurrentUser.Credentials);

            EmployeeLogController empLogCtrl = new EmployeeLogController();
            EmployeeLog log = empLogCtrl.GetLocalEmployeeLog(this.CurrentUser, dt);


            // this is a strange corner case, if the clock was advanced past 
            // the start of the line while the log was off duty
            if (log == null)
            {
                log = empLogCtrl.GetLocalEmployeeLog(this.CurrentUser, dt.AddDays(-1));
            }

            // handle start of a week or start of a day
            if (log == null)
            {
                log = empLogCtrl.GetLocalEmployeeLogOrCreateTransition(this.CurrentUser, dt);
            }

            this.CurrentEmployeeLog = log;
        }



        /// <summary>
        /// Switches from the old user context to the new user context.
        /// 
        /// This method assumes that neither of the users is driving.
        /// </summary>
        /// <param name="newDriver">A new driver.</param>
        public void SwitchDriverContext(User newDriver)
        {
            DateTime timestamp = this.CurrentClockHomeTerminalTime;
            User oldDriver = this.CurrentDesignatedDriver;

            // check whether we are really switching to someone else.
            if (newDriver.Credentials.EmployeeId != oldDriver.Credentials.EmployeeId)
            {
                EmployeeLogController employeeLogCtrl = new EmployeeLogController();
                EmployeeLog oldDriverLog = employeeLogCtrl.GetLocalEmployeeLogOrCreateTransition(oldDriver, timestamp);

                LogEvent lastEventInOldDriversLog = EmployeeLogUtilities.GetLastEventInLog(oldDriverLog);

                // if we are still driving change to ON DS - this is the drive end signoff behavior
                if (lastEventInOldDriversLog.DutyStatusEnum == DutyStatusEnum.Driving)
                {
                    // The old driver is moved out of driving before the designated driver changes,
                    // so the old log never stays in driving.
                    this.PerformStatusChange(oldDriver, ref oldDriverLog, timestamp, DutyStatusEnum.OnDuty, null, true);
                }

                this.CurrentDesignatedDriver = newDriver;
                 
                // Stores the old driver's log for now. The CurrentDriversLog getter reloads it for
                // the new driver because the employee IDs differ.
                this.CurrentDriversLog = oldDriverLog;

                // current employee log will be determined when new employee home terminal time is determined
                // this must be done in the view layer, because clock variance control is there and we can not move
                // it into the controller
            }
        }



        /// <summary>
        /// Determines if the current in-session account is the driver
        /// </summary>
        /// <returns>true if account is the driver and false otherwise</returns>
        public Boolean IsCurrentUserTheDriver()
        {
            return this.IsTheDriver(this.CurrentUser);
        }



        public Boolean IsTheDriver(User usr)
        {
            Boolean isTheDriver = false;
            User designatedDriver = this.CurrentDesignatedDriver;

            // A missing driver, user or credentials counts as not the driver.
            if (designatedDriver != null && usr != null && usr.Credentials != null && 
                usr.Credentials.EmployeeId == designatedDriver.Credentials.EmployeeId)
            {
                isTheDriver = true;
            }

            return isTheDriver;
        }



        /// <summary>
        /// Determines if the user passed is the current active user account.
        /// </summary>
        /// <param name="usr"></param>
        /// <returns>true if user passed is the current active user</returns>
        public bool IsTheCurrentActiveUser(User usr)
        {
            Boolean isCurrentActiveUser = false;
            User currentUser = this.CurrentUser;

            if (currentUser != null && usr != null && usr.Credentials != null && 
                usr.Credentials.EmployeeId == currentUser.Credentials.EmployeeId)
            {
                isCurrentActiveUser = true;
            }

            return isCurrentActiveUser;
        }



        /// <summary>
        /// Indicates whether vehicle is in motion.
        /// </summary>
        /// <returns>true or false</returns>
        public bool IsVehicleInMotion()
        {
            
            return this.VehicleMotionDetector.IsVehicleInMotion;
        }

        #endregion



        #region Private Methods

        /// <summary>
        /// Records the new duty status change event for the session user.
        /// Sets the log entry on the current user's log.
        /// </summary>
        /// <param name="timestampOfNewEvent">Time of the new event.</param>
        /// <param name="dutyStatus">Duty status of the new event</param>
        /// <param name="location">location of the new event</param>
        /// <param name="isVehicleInMotion">provides vehicle motion information for the transition event. 
        /// vehicle motion information is only present when the EOBR wasn't failing setting the value to false.</param>
        private void PerformStatusChange(User user, ref EmployeeLog empLog, DateTime timestampOfNewEvent, DutyStatusEnum dutyStatus, Location location, bool isVehicleInMotion)
        {
            EmployeeLogController empLogCtrl = new EmployeeLogController();

            // A rollover happens first, so the distance and the new event go onto the log that
            // matches the timestamp, and empLog may be replaced.
            this.CreateNewLogIfNecessary(user, ref empLog, timestampOfNewEvent);

            decimal currentOdometer = this.LastValidOdometerReading;
            LogEvent existingEvent = EmployeeLogUtilities.GetLastEventInLog(empLog);

            // check for driving state and log the distance



            if (existingEvent.DutyStatusEnum == DutyStatusEnum.Driving)
            {
                decimal lastOdometer = existingEvent.Location.OdometerReading;
                decimal difDistance = currentOdometer - lastOdometer;

                // Distance is added only when both odometers are positive and the value increased.
                // A lower reading, such as after a device swap, adds nothing.
                if (lastOdometer > 0m && currentOdometer > 0m && difDistance > 0m) 
                {
                    empLog.MobileRecordedDistance = empLog.MobileRecordedDistance + difDistance;
                    existingEvent.Location.EndOdometerReading = currentOdometer;

                    String odomMessage = String.Format("PerformStatusChange ts: '{0}' ds: '{1}' drv start '{2}' drv startOdom '{3}' drv endOdom '{4}' curOdom '{5}' dist '{6}' mobileDerivedDist '{7}' location:'{8}'.",
                        timestampOfNewEvent, dutyStatus, existingEvent.StartTime, existingEvent.Location.OdometerReading, existingEvent.Location.EndOdometerReading,
                        currentOdometer, difDistance, empLog.MobileDerivedDistance(), location != null? location.ToLocationString(): String.Empty);
                    ErrorLog.RecordMessage(odomMessage);


                }

                if (dutyStatus != DutyStatusEnum.Driving)
                {
                    // We are not in driving, so reset VehicleMotionDetect object to accept new driving
                    // periods and force prompt cation when necessary.
                    this.VehicleMotionDetector = null;
                }
                    
                HosAuditController hosCtrl = new HosAuditController();
                hosCtrl.MarkEndOfDrivingPeriod(timestampOfNewEvent);
            }

            // This is written for every previous event, driving or not, using the last valid
            // odometer.
            existingEvent.Location.EndOdometerReading = currentOdometer; 


            if (dutyStatus == DutyStatusEnum.Driving || existingEvent.DutyStatusEnum == DutyStatusEnum.Driving)
            {
                // only record end routes we are leaving driving state

                if (location != null && EobrReader.Current != null)
                {
                   RouteController routeCtrl = new RouteController();
                   routeCtrl.ProcessNewLocation(EobrReader.Current.EobrSerialNumber, EobrReader.Current.EobrIdentifier,
                     location.GpsInfo, location.OdometerReading, true);
                }
            }

            FailureController failureCtrl = new FailureController();
            LogEvent newLogEvent = EmployeeLogUtilities.AddEventToLog(empLog, timestampOfNewEvent, dutyStatus, location,
                failureCtrl.IsMobileClockSychronized, user.RulesetTypeEnum);

            // The log is saved before the beginning of driving is marked and before the change is
            // published, so listeners read the stored log.
            empLogCtrl.SaveLocalEmployeeLog(user, empLog);

            if (dutyStatus == DutyStatusEnum.Driving)
            {
                HosAuditController hosCtrl = new HosAuditController();
                hosCtrl.MarkBeginningOfDrivingPeriod(timestampOfNewEvent);
            }

            PublishDutyStatusChange(empLog.LogDate, newLogEvent, isVehicleInMotion);
        }



        /// <summary>
        /// Determines if the given timestamp belongs to the future log.
        /// </summary>
        /// <param name="empLog">original or pending transition log</param>
        /// <param name="timestamp">timestamp to check</param>
        /// <returns>true, if the timestamp belongs in the future log</returns>
        private bool BelongOnFutureLog(EmployeeLog empLog, DateTime timestamp)
        {
            bool isFutureLog = false;
            DateTime nextLogDate;
            DateTime nextTransitionTime;

            nextLogDate = empLog.LogDate.AddDays(1).Date;
            nextTransitionTime = EmployeeLogUtilities.CalculateLogStartTime(nextLogDate);

            // it is a future log event if the next transition time is earlier than time of the new event.
            if (nextTransitionTime.CompareTo(timestamp) < 0) // transition time < timestamp
            {
                isFutureLog = true;
            }

            return isFutureLog;
        }



        private void PublishDutyStatusChange()
        {
            if (this.OnDutyStatusChange != null)
            {
                DutyStatusChangeEventArgs dutyArgs = new DutyStatusChangeEventArgs();
                // A LogDate of MinValue tells listeners this is a general refresh with no specific
                // event.
                dutyArgs.LogDate = DateTime.MinValue;

                this.OnDutyStatusChange(this, dutyArgs);
            }
        }



        private void PublishDutyStatusChange(DateTime logDate, LogEvent logEvent, bool isVehicleInMotion)
        {
            // Unlike the plain overload, this one publishes only when the session user is the
            // designated driver.
            if (this.OnDutyStatusChange != null && this.IsCurrentUserTheDriver()) // only do this if driver is the current user
            {
                DutyStatusChangeEventArgs dutyArgs = new DutyStatusChangeEventArgs();
                dutyArgs.LogDate = logDate;
                dutyArgs.IsVehicleInMotion = isVehicleInMotion;

                if (logEvent != null)
                {
                    dutyArgs.Timestamp = logEvent.StartTime;
                    dutyArgs.DutyStatus = logEvent.DutyStatusEnum;
                    dutyArgs.Location = logEvent.Location;
                    dutyArgs.Ruleset = logEvent.RulesetType;
                }

                this.OnDutyStatusChange(this, dutyArgs);
            }
        }



        private EmployeeLog CreateCurrentLog()
        {
            DateTime clockHomeTerminalTime = this.CurrentClockHomeTerminalTime;
            EmployeeLogController employeeLogCtrl = new EmployeeLogController();

            EmployeeLog empLog = employeeLogCtrl.GetLocalEmployeeLogOrCreateNew(this.CurrentUser, clockHomeTerminalTime);
            this.CurrentEmployeeLog = empLog;

            FailureController failureCtrl = new FailureController();
            failureCtrl.ApplyDelayedFailures(empLog);

            employeeLogCtrl.SaveLocalEmployeeLog(empLog);

            return empLog;
        }


        /// <summary>
        /// Used by log event manipulation when the host process is acting as if the driver was in driving state.
        /// This is needed to handle exactly the situation where the driver is moving without it is known. Under
        /// such conditions the log must be recorded in the realtime. With time travel and log creation caused by such
        /// time travel, we can say that all log event manipulations use full compliance, and can again implement real
        /// time calculations even in the presense of log graph techniques.
        /// </summary>
        /// <param name="usr">user that owns the log</param>
        /// <param name="empLog">empLog for which to operate prospectively; replaced by the log that the timestamp should be recorded on.</param>
        /// <param name="timestamp">timestamp of new event</param>
        public void CreateNewLogIfNecessary(User usr, ref EmployeeLog empLog, DateTime timestamp)
        {
            if (this.BelongOnFutureLog(empLog, timestamp))
            {
                EmployeeLogController logCtrl = new EmployeeLogController();
                EmployeeLog newEmployeeLog = logCtrl.CreateNewLogForTransition(usr, empLog, timestamp);
                logCtrl.SaveLocalEmployeeLog(usr, newEmployeeLog);

                if (this.IsTheDriver(usr))
                {
                    this.CurrentDriversLog = newEmployeeLog;
                }

                if (this.IsTheCurrentActiveUser(usr))
                {
                    this.CurrentEmployeeLog = newEmployeeLog;
                }

                // Motion detection restarts on the new log, so a driving period in progress is
                // never carried across the rollover.
                this.VehicleMotionDetector = null;

                empLog = newEmployeeLog;
            }
        }

        #endregion
    }
}
