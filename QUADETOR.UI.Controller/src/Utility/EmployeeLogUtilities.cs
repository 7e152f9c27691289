using System;
using System.Collections.Generic;

using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller.Share;

namespace QUADETOR.UI.Controller.Utility
{
    /// <summary>
    /// Utility methods that manipulate the EmployeeLog object
    /// </summary>
    internal class EmployeeLogUtilities
    {   
        /// <summary>
        /// Searches an EmployeeLog list for the specified date
        /// </summary>
        /// <param name="logDate">log Date of searched for entry</param>
        /// <param name="logList">list of EmployeeLog objects</param>
        /// <returns>EmployeeLog if found, otherwise null</returns>
        public static EmployeeLog FindLog(DateTime logDate, List<EmployeeLog> logList)
        {
            // Returns the first log whose date matches, ignoring time of day; a null list or no
            // match gives null.
            EmployeeLog log = null;

            if (logList != null)
            {
                DateTime compareDate = logDate.Date;
                foreach (EmployeeLog iterLog in logList)
                {
                    if (compareDate.CompareTo(iterLog.LogDate.Date) == 0)
                    {
                        log = iterLog;
                        break;
                    }
                }
            }

            return log;
        }

        /// <summary>
        /// Creates an EmployeeLog for specified date.
        /// </summary>
        /// <param name="logDate">log date</param>
        /// <returns>EmployeeLog object</returns>
        public static EmployeeLog CreateNewLog(User user, DateTime now, DutyStatusEnum initialDutyStatus, Location initialLocation)
        {
            // Only the calendar date of now is kept, so the log and its first event are anchored
            // to the company's daily start time, not the moment of creation.
            DateTime logDate = now.Date;

            // Construct new log
            EmployeeLog empLog = new EmployeeLog();
            empLog.EmployeeId = user.Credentials.EmployeeId;
            empLog.LogDate = logDate;
            empLog.DriverType = user.DriverType;
            empLog.Ruleset = user.RulesetTypeEnum;
            empLog.Timezone = user.HomeTerminalTimeZone;

            empLog.CanadaDeferralType = CanadaDeferralTypeEnum.None;

            // Under the two Canadian rulesets shown here, returned-to-location starts false and
            // explosives stay unset; other rulesets take both from the user's settings.
            if (user.RulesetTypeEnum == RuleSetTypeEnum.Canadian_Cycle1 ||
                user.RulesetTypeEnum == RuleSetTypeEnum.Canadian_Cycle2)
            {
                empLog.HasReturnedToLocation = false;
            }
            else
            {
                empLog.HasReturnedToLocation = user.IsShortHaulException;
                
                // The user's explosives default applies only when hauling explosives is allowed
                // for this user; otherwise the log always starts false.
                if ( user.IsHaulingExplosivesAllowed )
                {
                    empLog.IsHaulingExplosives = user.IsHaulingExplosivesDefault;
                }
                else
                {
                    empLog.IsHaulingExplosives = false;
                }
            }

            // Add first events
            LogEvent newEvent = new LogEvent();
            newEvent.DutyStatusEnum = initialDutyStatus;
            newEvent.Location = initialLocation;
            // The first event starts at the configured daily log start, so every new log holds
            // exactly one event at its start.
            DateTime newLogEventStartTime = CalculateLogStartTime(logDate);
            newEvent.StartTime = newLogEventStartTime;
            newEvent.RulesetType = user.RulesetTypeEnum;
            empLog.LogEventList = new LogEventList();
            empLog.LogEventList.LogEvents = new LogEvent[1];
            empLog.LogEventList.LogEvents[0] = newEvent;

            // Both failure lists are created empty here because AddFailureReport and
            // StopPendingFailure read them without a null check.
            empLog.TimeSyncFailureList = new FailureReportList();

            empLog.EobrFailureList = new FailureReportList();

            return empLog;
        }

        /// <summary>
        /// Add the log missing from the primary list to the secondary list.
        /// </summary>
        /// <param name="primaryList">primary list of EmployeeLogs</param>
        /// <param name="secondaryList">secondary list of EmployeeLogs</param>
        /// <returns>Combined EmployeeLog</returns>
        public static List<EmployeeLog> CombineLogLists(List<EmployeeLog> primaryList, List<EmployeeLog> secondaryList)
        {
            List<EmployeeLog> combinedList = new List<EmployeeLog>();
            // Every primary log is kept; a secondary log is added only when no primary log has the
            // same date.
            combinedList.AddRange(primaryList);            

            LogComparer comparer = new LogComparer(LogComparer.SortDirection.Ascending);

            int resultsIndex;
            foreach (EmployeeLog log in secondaryList)
            {
                // BinarySearch assumes primaryList is already sorted ascending by log date; an
                // unsorted primary list can miss matches and add duplicate dates.
                resultsIndex = primaryList.BinarySearch(log, comparer);
                if (resultsIndex < 0)
                {
                    combinedList.Add(log);
                }
            }

            // The combined list is re-sorted because secondary logs were appended after the
            // primary ones.
            combinedList.Sort(comparer);

            return combinedList;
        }

        /// <summary>
        /// Merge the information from the source log into the destination log.
        /// </summary>
        /// <param name="destinationLog">Destination log</param>
        /// <param name="sourceLog">source of the log that provide information for the destination</param>
        public static void MergeLog(EmployeeLog destinationLog, EmployeeLog sourceLog)
        {
            // Events before the mobile start time are dropped from the destination and refilled
            // from the source, so the source decides everything before that moment and the
            // destination everything from it on.
            DateTime mobileStartTimestamp = destinationLog.MobileStartTimestamp;
            RemoveAllEventsBefore(destinationLog, mobileStartTimestamp);

            // copy log events prior to mobile start time from the previous day
            foreach (LogEvent logEvent in sourceLog.LogEventList.LogEvents)
            {
                if (logEvent.StartTime.CompareTo(mobileStartTimestamp) < 0)
                {
                    // AddEventToLog keeps the list sorted and folds in an event whose duty status
                    // and ruleset match the event before it, so copied events can merge with
                    // neighbours.
                    AddEventToLog(destinationLog,
                                  logEvent.StartTime,
                                  logEvent.DutyStatusEnum,
                                  logEvent.Location,
                                  logEvent.IsStartTimeValidated,
                                  logEvent.RulesetType);
                }
            }

            // copy anything else
            destinationLog.TotalLogDistance = sourceLog.TotalLogDistance;
            // With no team drivers in the destination, the source list is taken as a whole,
            // sharing the same object rather than merging entries.
            if (destinationLog.TeamDriverList == null || 
                destinationLog.TeamDriverList.TeamDrivers == null || 
                destinationLog.TeamDriverList.TeamDrivers.Length == 0)
            {
                destinationLog.TeamDriverList = sourceLog.TeamDriverList;
            }
            else
            {
                // sourceLog.TeamDriverList and its TeamDrivers are dereferenced here without a
                // check, so the source must have a team driver list whenever the destination has
                // entries.
                foreach (TeamDriver sourceTeamDriver in sourceLog.TeamDriverList.TeamDrivers)
                {
                    // Check even if not editable because
                    // it won't hurt and team driver may not have been downloaded.

                    // Assume the team driver is new.
                    bool newTeamDriver = true;

                    foreach (TeamDriver destinationsTeamDriver in destinationLog.TeamDriverList.TeamDrivers)
                    {
                        // Entries match on employee code; an overlapping range widens the
                        // destination entry's start or end, and only a source entry that widens
                        // nothing is added as a new driver.
                        if (destinationsTeamDriver.EmployeeCode == sourceTeamDriver.EmployeeCode)
                        {
                            // The names match.
                            // Determine whether dates overlap.

                            // See if source start date is before or on destination start date.
                            if (sourceTeamDriver.StartTime.CompareTo(destinationsTeamDriver.StartTime) <= 0)
                            {
                                // See if source end date is after destination start date,
                                // meaning that the date ranges overlap.
                                if (destinationsTeamDriver.StartTime.CompareTo(sourceTeamDriver.EndTime) <= 0)
                                {
                                    // The source and destination dates overlap.  To be lenient,
                                    // replace the destination start date.
                                    destinationsTeamDriver.StartTime = sourceTeamDriver.StartTime;
                                    newTeamDriver = false;
                                }
                            }

                            // See if source start date is before or on the destination end date.
                            if (sourceTeamDriver.StartTime.CompareTo(destinationsTeamDriver.EndTime) <= 0)
                            {
                                // See if source end date is after or on the destination end date,
                                // meaning that the ranges overlap on the high end.
                                if (destinationsTeamDriver.EndTime.CompareTo(sourceTeamDriver.EndTime) <= 0)
                                {
                                    // The dates overlap. To be lenient,
                                    // replace the destination end date.
                                    destinationsTeamDriver.EndTime = sourceTeamDriver.EndTime;
                                    newTeamDriver = false;
                                }
                            }
                        }
                    }

                    if (newTeamDriver)
                    {
                        // The team driver was not merged with an existing team driver.  The
                        // difference may be a new name or the start and end dates do not overlap.  
                        // Add the new team driver.
                        destinationLog.TeamDriverList.Add(sourceTeamDriver);
                    }
                }
            }

            // Weekly reset values come from the source unless the destination already has a reset
            // timestamp and its reset flag was overridden.
            if (destinationLog.WeeklyResetStartTimestamp == DateTime.MinValue || !destinationLog.IsWeeklyResetUsedOverridden)               
            {
                destinationLog.WeeklyResetStartTimestamp = sourceLog.WeeklyResetStartTimestamp;
                destinationLog.IsWeeklyResetUsed = sourceLog.IsWeeklyResetUsed;
                destinationLog.IsWeeklyResetUsedOverridden = sourceLog.IsWeeklyResetUsedOverridden;
            }
        }

        /// <summary>
        /// Adjust the logs log events if the timezone has changed 
        /// </summary>
        /// <param name="empLog">EmployeeLog object to adjust</param>
        public static void AdjustLogEventsForTimezoneChange(User user, EmployeeLog empLog)
        {
            TimeZoneEnum originalTimezone = empLog.Timezone;
            TimeZoneEnum currentTimezone = user.HomeTerminalTimeZone;
            // Nothing changes when the home time zone is unchanged, so calling this on every load
            // costs little.
            if (originalTimezone != currentTimezone)
            {
                // set new timezone
                empLog.Timezone = currentTimezone;

                // collect log events that reside in current 24 hour log
                List<LogEvent> logEvents = new List<LogEvent>();

                DateTime logStartTime = EmployeeLogUtilities.CalculateLogStartTime(empLog.LogDate);
                DateTime logEndTime = logStartTime.AddHours(24.0);
                // The first event is kept as the carrier for any events that shift to before the
                // log start; its status and location become those of the last such event.
                LogEvent firstExistingEvent = empLog.LogEventList.LogEvents[0];
                DateTime newWorldTime;
                foreach (LogEvent iterEvent in empLog.LogEventList.LogEvents)
                {
                    // Events exactly on the log's start or end boundary are kept unchanged,
                    // because those boundaries do not move with the time zone.
                    if (iterEvent.StartTime.CompareTo(logStartTime) == 0 || iterEvent.StartTime.CompareTo(logEndTime) == 0)
                    {
                        // Include manual log event
                        logEvents.Add(iterEvent);
                        continue;
                    }

                    // convert event time to the new timezone
                    newWorldTime = ClockUtilities.ConvertLocalTime(originalTimezone, currentTimezone, iterEvent.StartTime);

                    // check if inside 24 hour log
                    if (logStartTime.CompareTo(newWorldTime) < 0 && newWorldTime.CompareTo(logEndTime) < 0)
                    {
                        // within 24 hour log, so add
                        iterEvent.StartTime = newWorldTime;
                        logEvents.Add(iterEvent);
                    }
                    else if (newWorldTime.CompareTo(logStartTime) <= 0)
                    {
                        // log event before start time, so save for first event in log
                        // determine which world time is nearest to start of this log.
                        firstExistingEvent.DutyStatusEnum = iterEvent.DutyStatusEnum;
                        firstExistingEvent.Location = iterEvent.Location;
                    }
                }

                // reset collection
                LogEventComparer comparer = new LogEventComparer();
                logEvents.Sort(comparer);
                // The rebuilt list replaces the stored events; a first event that was not on the
                // boundary and was shifted out is gone, though its fields may have been updated
                // above.
                empLog.LogEventList.LogEvents = logEvents.ToArray();
            }
        }

        /// <summary>
        /// Calculate the log start time for the specified date
        /// </summary>
        /// <param name="logDate">log date</param>
        /// <returns>log start time</returns>
        public static DateTime CalculateLogStartTime(DateTime logDate)
        {
            // Example: a log date at midnight with a 06:00 daily start gives a log that starts at
            // 06:00 that day and, elsewhere, ends at 06:00 the next day.
            DateTime logStartTime = logDate.Add(Configuration.Globals.CompanyConfigSettings.DailyLogStartTime);
            return logStartTime;
        }

        /// <summary>
        /// Determine whether the validated event exists for the specified log
        /// </summary>
        /// <param name="empLog">EmployeeLog to test</param>
        /// <returns>true if validate event exists, otherwise false</returns>
        public static bool ValidatedEventExists(EmployeeLog empLog)
        {
            bool foundValidatedEvent = false;

            foreach (LogEvent logEvent in empLog.LogEventList.LogEvents)
            {
                if ( logEvent.IsStartTimeValidated )
                {
                    foundValidatedEvent = true;
                    break;
                }
            }

            return foundValidatedEvent;
        }

        /// <summary>
        /// Gets the first event in the log
        /// </summary>
        /// <param name="empLog">log</param>
        /// <returns>first event in the log</returns>
        public static LogEvent GetFirstEventInLog(EmployeeLog empLog)
        {
            LogEvent foundEvent = null;

            LogEventList eventList = empLog.LogEventList;
            if (eventList.LogEvents.Length > 0)
            {   // Log events were found
                foundEvent = eventList.LogEvents[0];
            }

            return foundEvent;
        }

        /// <summary>
        /// Gets the last event in the speficied log
        /// </summary>
        /// <param name="empLog">log</param>
        /// <returns>last event in the log</returns>
        public static LogEvent GetLastEventInLog(EmployeeLog empLog)
        {
            LogEvent foundEvent = null;

            LogEventList eventList = empLog.LogEventList;
            if (eventList.LogEvents.Length > 0)
            {   // Log events were found
                int index = eventList.LogEvents.Length - 1;
                foundEvent = eventList.LogEvents[index];
            }

            return foundEvent;
        }

        /// <summary>
        /// Gets the last event occurred before time.
        /// </summary>
        /// <param name="empLog">log</param>
        /// <param name="timestamp">the time</param>
        /// <returns>last event</returns>
        public static LogEvent GetEventPriorToTime(EmployeeLog empLog, DateTime timestamp)
        {    // Get appropriate log event from provided clock time
            LogEvent foundEvent = null;

            LogEventList eventList = empLog.LogEventList;
            if (eventList.LogEvents.Length > 0)
            {   // Log events were found
                // Events are assumed sorted by start time; the scan stops at the first event at or
                // after timestamp, so an event exactly at timestamp is not counted as prior.
                for (int i = 0; i < eventList.LogEvents.Length; i++)
                {   
                    LogEvent logEvent = eventList.LogEvents[i];
                    if (logEvent.StartTime.CompareTo(timestamp) >= 0)
                    {   // Clock time preceeds or coincides with log event (validity time from operator clock). Return previous event.
                        break;
                    }

                    foundEvent = logEvent;
                }                
            }

            return foundEvent;
        }

        /// <summary>
        /// Gets the log event that precedes the last event in the specified log
        /// </summary>
        /// <param name="empLog">log</param>
        /// <returns>log event that precedes the last event, otherwise null</returns>
        public static LogEvent GetSecondToLastEventInLog(EmployeeLog empLog)
        {
            LogEvent foundEvent = null;

            LogEventList eventList = empLog.LogEventList;
            if (eventList.LogEvents.Length > 1)
            {   // Log events were found, pass the second log event
                int index = eventList.LogEvents.Length - 2;
                foundEvent = eventList.LogEvents[index];
            }

            return foundEvent;
        }

        /// <summary>
        /// Add event to the correct location in the log.  Exactly same log events (duty status, 
        /// ruleset, and location) are not duplicated in the log. Location may be null.
        /// </summary>
        /// <param name="empLog">EmployeeLog destination</param>
        /// <param name="timestamp">event 'world' timestamp</param>
        /// <param name="dutyStatus">event duty status</param>
        /// <param name="location">location, may be null</param>
        /// <param name="ruleset">event ruleset</param>
        public static LogEvent AddEventToLog(EmployeeLog empLog, DateTime timestamp, DutyStatusEnum dutyStatus, Location location, bool isStartTimeValidated, RuleSetTypeEnum ruleset)
        {   // Add event to log
            LogEvent addedEvent = null;

            // Determine log event prior to new log event
            LogEvent priorLogEvent = EmployeeLogUtilities.GetEventPriorToTime(empLog, timestamp);

            // An Unknown ruleset falls back to the log's current ruleset.
            if (ruleset == RuleSetTypeEnum.Null)
            {
                ruleset = empLog.Ruleset;
            }

            // Add new event
            addedEvent = new LogEvent();
            addedEvent.DutyStatusEnum = dutyStatus;
            addedEvent.Location = location;
            addedEvent.IsStartTimeValidated = isStartTimeValidated;
            addedEvent.RulesetType = ruleset;

            // convert world time back to local time to store
            DateTime newEventTimestamp = empLog.LogDate.Add(timestamp.TimeOfDay);
            newEventTimestamp = ClockUtilities.ConvertToPreviousLogEventTime(newEventTimestamp);
            addedEvent.StartTime = newEventTimestamp;

            LogEventComparer comparer = new LogEventComparer();
            List<LogEvent> logEvntList = new List<LogEvent>(empLog.LogEventList.LogEvents);

            // An existing event with the same start time is replaced; the prior event is then the
            // one just before the removed slot.
            int resultsIndex = logEvntList.BinarySearch(addedEvent, comparer);
            if (resultsIndex >= 0)
            {   // remove old event
                logEvntList.RemoveAt(resultsIndex);
                if (resultsIndex > 0)
                    priorLogEvent = logEvntList[--resultsIndex];
            }

            // A new event is stored only when its duty status or ruleset differs from the event
            // before it; otherwise the earlier event absorbs it and is returned instead.
            if (priorLogEvent == null || 
                priorLogEvent.DutyStatusEnum != addedEvent.DutyStatusEnum || 
                priorLogEvent.RulesetType != addedEvent.RulesetType)
            {   // Add event that is being replace or add new event
                logEvntList.Add(addedEvent);
                logEvntList.Sort(comparer);

            }
            else
            {   // Determine if beginning and ending odometer values need updating
                // When two on-duty events fold together, the earlier event's odometer range widens
                // to cover both; a zero starting reading never lowers the start.
                if (priorLogEvent.DutyStatusEnum == DutyStatusEnum.OnDuty &&
                    addedEvent.Location != null && priorLogEvent.Location != null)
                {   // Both logs events are on duty
                    if (addedEvent.Location.OdometerReading > 0M &&
                        addedEvent.Location.OdometerReading < priorLogEvent.Location.OdometerReading)
                    {   // Update beginning odometer value
                        priorLogEvent.Location.OdometerReading = addedEvent.Location.OdometerReading;
                    }

                    if (addedEvent.Location.EndOdometerReading > priorLogEvent.Location.EndOdometerReading)
                    {   // Update ending odometer value
                        priorLogEvent.Location.EndOdometerReading = addedEvent.Location.EndOdometerReading;
                    }
                }

                // Use the prior event with updated values
                addedEvent = priorLogEvent;
            }

            empLog.LogEventList.LogEvents = logEvntList.ToArray();

            // update log ruleset
            if (logEvntList.Count > 0)
            {
                // The log's ruleset always follows its latest event.
                empLog.Ruleset = logEvntList[logEvntList.Count - 1].RulesetType;
            }

            return addedEvent;
        }

        /// <summary>
        /// Remove all log events that were stored after a specific date.  Used to prevent a
        /// log from being created prematurely.
        /// </summary>
        /// <param name="empLog">log to adjust log events</param>
        /// <param name="timestamp">DateTime used to end multi-day log</param>
        public static bool RemoveAllEventsAfter(EmployeeLog empLog, DateTime timestamp)
        {
            bool logAdjusted = false;

            LogEventList eventList = empLog.LogEventList;

            if (eventList.LogEvents.Length > 0)
            {   // Create new list of log events
                List<LogEvent> logEvents = new List<LogEvent>(eventList.LogEvents.Length);

                for (int i = 0; i < eventList.LogEvents.Length; i++ )
                {   
                    LogEvent logEvent = eventList.LogEvents[i];

                    // Events exactly at timestamp are kept; the list is rewritten only when
                    // something was actually removed, and the return value reports that.
                    if (logEvent.StartTime.CompareTo(timestamp) <= 0)
                    {
                        logEvents.Add(logEvent);
                    }
                    else
                    {
                        logAdjusted = true;
                    }
                }

                if (logAdjusted)
                {
                    logEvents.Sort(new LogEventComparer());
                    empLog.LogEventList.LogEvents = logEvents.ToArray();
                }
            }

            return logAdjusted;
        }

        /// <summary>
        /// Remove all log events that were stored before a specific date.  Used to prevent
        /// a log for starting earlier than allowed.
        /// </summary>
        /// <param name="empLog">Employee log to remove log events from</param>
        /// <param name="timestamp">log event date used for multi-day log</param>
        public static void RemoveAllEventsBefore(EmployeeLog empLog, DateTime timestamp)
        {
            LogEventList eventList = empLog.LogEventList;

            if (eventList.LogEvents.Length > 0)
            {   // Create new list of log events
                List<LogEvent> logEvents = new List<LogEvent>(eventList.LogEvents.Length);

                for (int i = 0; i < eventList.LogEvents.Length; i++)
                {
                    LogEvent logEvent = eventList.LogEvents[i];

                    // Events exactly at timestamp are kept.
                    if (logEvent.StartTime.CompareTo(timestamp) >= 0)
                    {
                        logEvents.Add(logEvent);
                    }
                }
                LogEventComparer comparer = new LogEventComparer();
                logEvents.Sort(comparer);
                empLog.LogEventList.LogEvents = logEvents.ToArray();
            }
        }

        /// <summary>
        /// Removes do to inconsistent log events from log
        /// </summary>
        /// <param name="empLog">empLog that contains events</param>
        /// <param name="timestamp">timestamp of event to be removed</param>
        public static void RemoveEventFromLog(EmployeeLog empLog, DateTime timestamp)
        {
            LogEventList eventList = empLog.LogEventList;

            if (eventList.LogEvents.Length > 0)
            {   // Create new list of log events
                List<LogEvent> logEvents = new List<LogEvent>(eventList.LogEvents.Length);

                for (int i = 0; i < eventList.LogEvents.Length; i++)
                {
                    LogEvent logEvent = eventList.LogEvents[i];

                    // Every event with exactly this start time is removed; other times leave the
                    // log unchanged apart from a re-sort.
                    if (logEvent.StartTime.CompareTo(timestamp) != 0)
                    {
                        logEvents.Add(logEvent);
                    }
                }
                LogEventComparer comparer = new LogEventComparer();
                logEvents.Sort(comparer);
                empLog.LogEventList.LogEvents = logEvents.ToArray();
            }
        }

        /// <summary>
        /// Remove log events matching the startTimestamp through the endTimestamp range.
        /// </summary>
        /// <param name="empLog">EmployeeLog to adjust log events</param>
        /// <param name="startTimestamp">starting timestamp for removed log events</param>
        /// <param name="endTimestamp">ending timestamp for removed log events</param>
        /// <returns>last removed log event, otherwise null</returns>
        public static LogEvent RemoveAllEventsBetween(EmployeeLog empLog, DateTime startTimestamp, DateTime endTimestamp)
        {
            LogEvent matchingLogEvent = null;

            LogEventList eventList = empLog.LogEventList;

            if (eventList.LogEvents.Length > 0)
            {   // Create new list of log events
                List<LogEvent> logEvents = new List<LogEvent>(eventList.LogEvents.Length);

                for (int i = 0; i < eventList.LogEvents.Length; i++)
                {
                    LogEvent logEvent = eventList.LogEvents[i];

                    // Both range ends are inclusive; when several events fall in the range, the
                    // last one in list order is returned.
                    if (logEvent.StartTime.CompareTo(startTimestamp) < 0 || logEvent.StartTime.CompareTo(endTimestamp) > 0)
                    {
                        logEvents.Add(logEvent);
                    }
                    else
                    {
                        matchingLogEvent = logEvent;
                    }
                } // end of for loop

                LogEventComparer comparer = new LogEventComparer();
                logEvents.Sort(comparer);
                empLog.LogEventList.LogEvents = logEvents.ToArray();
            }

            return matchingLogEvent;
        }

        /// <summary>
        /// Calculates the total time for the specified duty status
        /// </summary>
        /// <param name="empLog">log</param>
        /// <param name="dutyStatus">duty status</param>
        /// <param name="currentClockTime">current clock</param>
        /// <returns>TimeSpan for duty status total</returns>
        public static TimeSpan CalculateLogEventTotal(EmployeeLog empLog, DutyStatusEnum dutyStatus, DateTime currentClockTime)
        {
            TimeSpan total = TimeSpan.Zero;

            LogEventList eventList = empLog.LogEventList;
            if (eventList.LogEvents.Length > 0)
            {   // Log events were found
                TimeSpan difference;
                LogEvent curEvent = null;
                for (int i = 0; i < eventList.LogEvents.Length; i++)
                {   // Get log event detail
                    LogEvent newEvent = eventList.LogEvents[i];

                    // Each event's time runs until the next event starts, so this adds the span of
                    // the previous event when it had the requested status.
                    if (curEvent != null && curEvent.DutyStatusEnum == dutyStatus)
                    {   // Cumulate time from prior event
                        difference = newEvent.StartTime.Subtract(curEvent.StartTime);
                        total = total.Add(difference);
                    }

                    curEvent = newEvent;
                }

                // The last event runs up to the current clock; a MinValue clock means the log is
                // closed and it runs to 24 hours after the first event. Example: last event at
                // 20:00, first at 06:00 gives 10 hours.
                if (curEvent.DutyStatusEnum == dutyStatus)
                {   // Last log event included current clock time
                    DateTime logEventEndTime = currentClockTime;
                    if (currentClockTime == DateTime.MinValue)
                    {
                        logEventEndTime = eventList.LogEvents[0].StartTime.AddHours(24.0);
                    }
                    difference = logEventEndTime.Subtract(curEvent.StartTime);
                    total = total.Add(difference);
                }
            }

            return total;
        }

        /// <summary>
        /// Measures the unbroken off-duty or sleeper span from the first event until the first
        /// on-duty or driving event; zero when the log does not start off duty.
        /// </summary>
        public static TimeSpan CalculateContiguousOffDutyStart(EmployeeLog empLog, DateTime currentClockTime)
        {
            TimeSpan totalStart = TimeSpan.Zero;

            LogEventList eventList = empLog.LogEventList;
            if (eventList.LogEvents.Length > 0)
            {   // Log events were found
                TimeSpan difference = new TimeSpan(0,0,0);

                // Get the time from the start of the log until the first on duty event.
                LogEvent startEvent = eventList.LogEvents[0];

                // If the log doesn't start off duty, the difference is zero.
                if( startEvent.DutyStatusEnum == DutyStatusEnum.OffDuty || startEvent.DutyStatusEnum == DutyStatusEnum.Sleeper )
                {
                    LogEvent previousEvent = startEvent;
                    LogEvent firstOnDuty = null;

                    for (int i = 1; i < eventList.LogEvents.Length; ++i)
                    {
                        LogEvent currentEvent = eventList.LogEvents[i];
                        if (currentEvent.DutyStatusEnum == DutyStatusEnum.OnDuty || currentEvent.DutyStatusEnum == DutyStatusEnum.Driving)
                        {
                            firstOnDuty = currentEvent;
                            break;
                        }
                    }
                    
                    // If the driver goes on duty at all, the difference can vary.
                    if( firstOnDuty != null )
                    {
                        difference = firstOnDuty.StartTime.Subtract(previousEvent.StartTime);
                    }
                    // If the driver didn't go on duty and the day ended before the log ends, it's still 24, otherwise it's clock time - start.
                    else
                    {
                        // With no on-duty event, a closed log (MinValue clock) or a log for
                        // another day counts as a full 24 hours; today's log counts up to the
                        // clock.
                        if (currentClockTime == DateTime.MinValue)
                        {
                            difference = new TimeSpan(24,0,0);
                        }
                        else if (currentClockTime.Date.CompareTo(empLog.LogDate) == 0)
                        {
                            difference = currentClockTime.Subtract(previousEvent.StartTime);
                        }
                        else
                        {
                            difference = new TimeSpan(24,0,0);
                        }
                    }
                }

                totalStart = difference;
            }

            return totalStart;
        }

        /// <summary>
        /// Measures the unbroken off-duty or sleeper span from after the last on-duty or driving
        /// event to the log end, taken as 24 hours after the first event.
        /// </summary>
        public static TimeSpan CalculateContiguousOffDutyEnd( EmployeeLog empLog )
        {
            TimeSpan totalFinish = TimeSpan.Zero;

            LogEventList eventList = empLog.LogEventList;
            if (eventList.LogEvents.Length > 0)
            {   // Log events were found
                TimeSpan difference = new TimeSpan(0, 0, 0);

                // Get the time from the last on duty event until the end of the log.
                LogEvent finishEvent = eventList.LogEvents[eventList.LogEvents.Length - 1];

                // If the log doesn't finish off duty, the difference is zero.
                if (finishEvent.DutyStatusEnum == DutyStatusEnum.OffDuty || finishEvent.DutyStatusEnum == DutyStatusEnum.Sleeper)
                {
                    LogEvent previousEvent = finishEvent;

                    // Walking backward, previousEvent ends as the earliest event of the trailing
                    // off-duty run; if the whole log is off duty, the result is the full 24 hours.
                    for (int i = eventList.LogEvents.Length - 1; i >= 0; --i)
                    {
                        LogEvent currentEvent = eventList.LogEvents[i];
                        if (currentEvent.DutyStatusEnum == DutyStatusEnum.OnDuty || currentEvent.DutyStatusEnum == DutyStatusEnum.Driving)
                        {
                            // The day can end before off duty, but extends into the next day.
                            break;
                        }

                        // The difference is where the start start and the end start.
                        previousEvent = currentEvent;
                    }
                    // The difference is the end of the log time and the last off or sleeper event.
                    LogEvent firstEvent = eventList.LogEvents[0];
                    DateTime endTime = firstEvent.StartTime.AddHours(24.0);
                    difference = endTime.Subtract(previousEvent.StartTime);
                }

                totalFinish = difference;
            }

            return totalFinish;
        }

        /// <summary>
        /// Gets the driver's location at the specified time
        /// </summary>
        /// <param name="empLog">log</param>
        /// <param name="timestamp">date time</param>
        /// <returns>location of driver</returns>
        public static Location LocationAtTime(EmployeeLog empLog, DateTime timestamp)
        {
            Location location = null;

            LogEventList eventList = empLog.LogEventList;
            if (eventList.LogEvents.Length > 0)
            {   // Log events were found
                for (int i = 0; i < eventList.LogEvents.Length; i++)
                {   // Get log event detail
                    LogEvent curEvent = eventList.LogEvents[i];

                    // Events are assumed sorted; the location of the last event starting at or
                    // before timestamp wins, and an event exactly at timestamp counts.
                    if (curEvent.StartTime.CompareTo(timestamp) > 0)
                    {   // Found event after user time, which means that a break has occurred
                        break;
                    }

                    // Use log event location
                    location = curEvent.Location;
                }
            }

            return location;
        }

        public static void AddFailureReport(EmployeeLog empLog, FailureReport failureReport)
        {
            FailureReportList failureReportList = null;
            // Only elapsed-time and engine failures have a list; any other category leaves the
            // list null and the dereference below throws.
            switch( failureReport.Category )
            {
                case FailureCategory.ClockSynchronization:
                    failureReportList = empLog.TimeSyncFailureList;
                    break;
                case FailureCategory.EobrDevice:
                    failureReportList = empLog.EobrFailureList;
                    break;
                default:
                    break;
            }

            List<FailureReport> failureReports = null;

            if (failureReportList.FailureReports != null)
            {
                failureReports = new List<FailureReport>(failureReportList.FailureReports);
            }
            else
            {
                failureReports = new List<FailureReport>();
            }

            failureReports.Add(failureReport);
            // The array is replaced rather than grown, so any holder of the old array keeps the
            // old contents.
            failureReportList.FailureReports = failureReports.ToArray();
        }

        public static bool StopPendingFailure(EmployeeLog empLog, FailureCategory category, DateTime stopTimestamp)
        {
            bool foundPendingFailure = false;

            FailureReportList failureReportList = null;
            switch (category)
            {
                case FailureCategory.ClockSynchronization:
                    failureReportList = empLog.TimeSyncFailureList;
                    break;
                case FailureCategory.EobrDevice:
                    failureReportList = empLog.EobrFailureList;
                    break;
                default:
                    break;
            }

            if (failureReportList.FailureReports != null)
            {
                foreach (FailureReport failureReport in failureReportList.FailureReports)
                {
                    // A MinValue stop time marks a failure as still open; every open failure in
                    // the category is closed with the same timestamp.
                    if (failureReport.StopTime == DateTime.MinValue)
                    {
                        failureReport.StopTime = stopTimestamp;
                        foundPendingFailure = true;
                    }
                }
            }

            return foundPendingFailure;
        }
    }
}
