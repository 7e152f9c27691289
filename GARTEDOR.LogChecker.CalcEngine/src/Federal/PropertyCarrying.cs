/*
 * Tracks federal property-carrying hours of service by adding each duty event's length to the
 * shared Summary and keeping per-calendar-date flags in DutyInfoByDate. Initialize must run first:
 * it sets the 11/14/10/34-hour limits and clears the date table. Before each log's events,
 * PrepareStartOfLog loads the caller's stored flags for that date and chooses the 14- or 16-hour
 * daily duty limit. The Process* overrides then add time to the totals; off-duty and sleeper time
 * counts down toward the 10-hour daily and 34-hour weekly resets, which zero the totals.
 * FetchAtEndOfLog returns the date's flags so the caller can pass them back into later
 * PrepareStartOfLog calls.
 */
using System;
using System.Collections.Generic;

namespace GARTEDOR.LogChecker.CalcEngine.Federal
{
    /// <summary>
    /// The abstract class for Federal Property Carrying.
    /// </summary>
    public abstract class PropertyCarrying : FederalRulesetBase
    {
        /// <summary>
        /// These section codes are used only when the base summary call leaves the section null or
        /// empty. A subclass that assigns its own section after calling these methods still
        /// replaces them.
        /// </summary>
        private const string REGULATORY_SECTION_WEEKLY_DUTY = "395.3(b)";
        private const string REGULATORY_SECTION_DAILY_DRIVE = "395.3(a)(3)(i)";
        private const string REGULATORY_SECTION_DAILY_DUTY = "395.3(a)(2)";
        private const string REGULATORY_SECTION_DAILY_DRIVE_8HOUR = "395.3(a)(3)(ii)";

        /// <summary>
        /// Holds the unextended daily duty limit so that SetStandardDutyLimit can restore
        /// DAILY_DUTY_TIME_ALLOWED after the short-haul extension has raised it.
        /// </summary>
        private TimeSpan DAILY_DUTY_TIME_ALLOWED_STANDARD;
        /// <summary>
        /// Standard limit plus two hours, so 14 + 2 = 16 hours under the values set in Initialize.
        /// </summary>
        private TimeSpan DAILY_DUTY_TIME_ALLOWED_WITH_SHORT_HAUL_ADDITIONAL_DRIVING;
        /// <summary>
        /// Driving ceiling checked against Summary.DriveTimeAccumulated8HourRule when the 8-hour
        /// rule is enabled.
        /// </summary>
        private TimeSpan DAILY_DRIVE_TIME_ALLOWED_8_HOUR_RULE;

        /// <summary>
        /// The weekly reset minimum between resets, 168 hours.
        /// Drivers who use the 34 hour restart cannot use another until 7 days from the start of the previous restart.
        /// </summary>
        private TimeSpan WEEKLY_DUTY_RESET_MINIMUM_ALLOWED_BETWEEN_RESETS;
        /// <summary>
        /// Configuration flag from Initialize. Summary.IsShortHaulExceptionAvailable instead shows
        /// whether the extended limit is in force at the moment.
        /// </summary>
        private bool IsShortHaulExceptionAllowed { get; set; }
        /// <summary>
        /// Start and end of the most recent weekly reset. DateTime.MinValue means no reset is
        /// known, which turns off the 168-hour spacing check and the reset-date cut-off in the
        /// short-haul lookback.
        /// </summary>
        private DateTime WeeklyResetStartingTimestamp { get; set; }
        private DateTime WeeklyResetEndingTimestamp { get; set; }
        /// <summary>
        /// Kept as their own properties because the reset, on-duty and summary logic check them on
        /// every event.
        /// </summary>
        protected bool Is8HourDrivingRuleEnabled { get; set; }
        protected bool Is34HourResetRuleEnabled { get; set; }

        /// <summary>
        /// Is to Indicate if the first event has processed.
        /// </summary>
        private bool _processFirstOnDutyEvent;

        /// <summary>
        /// Internal to Create the property.
        /// </summary>
        internal PropertyCarrying() { }

        /// <summary>
        /// Initializes an instance of the Property Carrying class for property.
        /// </summary>
        /// <param name="weeklyDutyTotal"> The Time Span the weekly duty total. (Not Required)
        /// <param name="isShortHaulAllowed">is the short haul exception allowed.
        /// <param name="isTeamDriverPresent">is a team drviver present. (Not)
        /// <param name="is8HourDrivingRuleEnabled">is the 8 hour driving rule enabled.
        /// <param name="is34HourResetRuleEnabled">is the 34 hour reset rule enabled.
        public override void Initialize(TimeSpan weeklyDutyTotal, bool isShortHaulAllowed, bool isTeamDriverPresent, bool is8HourDrivingRuleEnabled, bool is34HourResetRuleEnabled)
        {
            // The base call comes first, so the assignments below win over any it makes to the
            // same members.
            base.Initialize(weeklyDutyTotal, isShortHaulAllowed, isTeamDriverPresent, is8HourDrivingRuleEnabled, is34HourResetRuleEnabled);
            Is8HourDrivingRuleEnabled = is8HourDrivingRuleEnabled;
            Is34HourResetRuleEnabled = is34HourResetRuleEnabled;
            // A fresh split-sleeper tracker. Daily and weekly resets replace it the same way, so
            // pairing of off-duty periods starts over after each reset.
            Summary.CombinableOffDutyPeriod = SplitSleeperCombination.ForPropertyCarryingRules();

            // Drive 11 h, duty 14 h, daily reset 10 h off, weekly reset 34 h off. A subclass that
            // sets these again after this call overrides them.
            DAILY_DRIVE_TIME_ALLOWED = new TimeSpan(hours: 11, minutes: 0, seconds: 0);
            DAILY_DUTY_TIME_ALLOWED = new TimeSpan(hours: 14, minutes: 0, seconds: 0);
            DAILY_DUTY_TIME_ALLOWED_STANDARD = DAILY_DUTY_TIME_ALLOWED;
            DAILY_OFFDUTY_HOURS_FOR_RESET = new TimeSpan(hours: 10, minutes: 0, seconds: 0);
            WEEKLY_OFFDUTY_HOURS_FOR_RESET = new TimeSpan(hours: 34, minutes: 0, seconds: 0);
            DAILY_DRIVE_TIME_ALLOWED_8_HOUR_RULE = new TimeSpan(8, 0, 0);

            // 168 hours is seven days. IsWeeklyResetValid adds it to the previous reset start to
            // find the earliest start of the next reset.
            WEEKLY_DUTY_RESET_MINIMUM_ALLOWED_BETWEEN_RESETS = new TimeSpan(168, 0, 0);
            WeeklyResetEndingTimestamp = DateTime.MinValue;
            // A new table drops every date flag collected earlier, so calling Initialize again
            // starts the history over.
            DutyInfoByDate = new Dictionary<DateTime, DutyInfo>();

            IsShortHaulExceptionAllowed = isShortHaulAllowed;
            // The extension starts off; the branch below turns it on when the driver is allowed
            // short haul.
            Summary.IsShortHaulExceptionAvailable = false;

            // With the values above this is 14 h + 2 h = 16 h.
            DAILY_DUTY_TIME_ALLOWED_WITH_SHORT_HAUL_ADDITIONAL_DRIVING = DAILY_DUTY_TIME_ALLOWED.Add(
                                                                                                    new TimeSpan(hours: 2, minutes: 0, seconds: 0));

            // Allowed drivers begin with the 16-hour limit. PrepareStartOfLog re-evaluates it at
            // the start of every log.
            if (isShortHaulAllowed)
            {
                SetExtendedShorthaulLimit();
            }
        }

        /// <summary>
        /// The Prepare start of log.
        /// </summary>
        /// <param name="logDate">Log Date.
        /// <param name="isTodaysLog">is today log file.
        /// <param name="hasReturnedToWorkLocation">has return to the work location.
        /// <param name="isShortHaulExceptionUsed">Is used short hall exception.
        /// <param name="deferralType">Type of the deferral.
        /// <param name="weeklyResetStartTimestamp">weekly reset start timestamp.
        /// <param name="isWeeklyResetUsed">is weekly reset used.
        /// <param name="isWeeklyResetUsedOverridden">is weekly reset overridden.
        /// <param name="isHaulingExplosives">is hauling explosives present.
        public override void PrepareStartOfLog(DateTime logDate, bool isTodaysLog, bool hasReturnedToWorkLocation,
                                               bool isShortHaulExceptionUsed, CanadaDeferralTypeEnum deferralType,
                                               DateTime weeklyResetStartTimestamp, bool isWeeklyResetUsed,
                                               bool isWeeklyResetUsedOverridden, bool isHaulingExplosives)
        {
            // The base receives the configured allowance flag in the short-haul slot. The caller's
            // per-date used flag is stored in this date's DutyInfo further down.
            base.PrepareStartOfLog(logDate, isTodaysLog, hasReturnedToWorkLocation, IsShortHaulExceptionAllowed,
                                   deferralType, weeklyResetStartTimestamp, isWeeklyResetUsed, isWeeklyResetUsedOverridden, isHaulingExplosives);

            // The time of day is dropped, so every log and event on the same calendar day shares
            // one DutyInfo.
            DateTime dateKey = logDate.Date;

            // An entry that processing has already created, for example through MarkAsDutyTour, is
            // kept, so its IsDutyTour and reset flags survive.
            if (!DutyInfoByDate.ContainsKey(dateKey))
            {
                DutyInfoByDate.Add(dateKey, new DutyInfo());
            }

            DutyInfo info = DutyInfoByDate[dateKey];
            info.HasReturnedToWorkLocation = hasReturnedToWorkLocation;
            info.IsHaulingExplosives = isHaulingExplosives;
            info.IsTodaysLog = isTodaysLog;

            // For a past log, the used flag comes from the caller, normally the value
            // FetchAtEndOfLog returned earlier. For today's log it is left to
            // MarkShortHaulExceptionUsed during processing.
            if (!isTodaysLog)
            {
                info.ShortHaulExceptionUsed = isShortHaulExceptionUsed;
            }

            // The extended or standard limit is chosen here, before any event of this log is
            // processed, by looking back over recent days.
            if (IsShortHaulExceptionAllowed)
            {
                if (CanShortHaulExceptionBeUsed())
                {
                    SetExtendedShorthaulLimit();
                }
                else
                {
                    SetStandardDutyLimit();
                }
            }

            if (Is34HourResetRuleEnabled)
            {
                // As with short haul, a past log takes the caller's stored reset flag, while
                // today's flag is set by MarkWeeklyReset.
                if (!isTodaysLog)
                {
                    info.IsWeeklyResetUsed = isWeeklyResetUsed;
                }
                info.IsWeeklyResetUsedOverridden = isWeeklyResetUsedOverridden;

                // A known reset on this date restores the reset window. For example, a start of
                // Mon 06:00 gives an end of Tue 16:00 (34 hours). IsWeeklyResetValid uses the
                // start for 168-hour spacing, and CanShortHaulExceptionBeUsed uses the end date.
                if (weeklyResetStartTimestamp != DateTime.MinValue && info.IsWeeklyResetUsed)
                {
                    WeeklyResetStartingTimestamp = weeklyResetStartTimestamp;
                    DateTime endResetTime = weeklyResetStartTimestamp.Add(WEEKLY_OFFDUTY_HOURS_FOR_RESET);
                    WeeklyResetEndingTimestamp = endResetTime;
                }
            }
        }

        /// <summary>
        /// The fetch after processing at end of log.
        /// </summary>
        /// <param name="logDate">The Log date.
        /// <param name="isShortHaulExceptionUsed">Is short hall exception used.
        /// <param name="weeklyResetStartTimestamp">weekly reset start timestamp.
        /// <param name="isWeeklyResetUsed">is Weekly reset used.
        public override void FetchAtEndOfLog(DateTime logDate, out bool isShortHaulExceptionUsed, out DateTime weeklyResetStartTimestamp, out bool isWeeklyResetUsed)
        {
            // When the date has no entry, the defaults are returned: not used, DateTime.MinValue
            // and false.
            isShortHaulExceptionUsed = false;
            weeklyResetStartTimestamp = DateTime.MinValue;
            isWeeklyResetUsed = false;
            DateTime dateKey = logDate.Date;

            if (DutyInfoByDate.ContainsKey(dateKey))
            {
                // These three values match the parameters that PrepareStartOfLog takes for past
                // logs, which lets the caller carry them between logs.
                isShortHaulExceptionUsed = DutyInfoByDate[dateKey].ShortHaulExceptionUsed;
                weeklyResetStartTimestamp = DutyInfoByDate[dateKey].WeeklyResetStartTimestamp;
                isWeeklyResetUsed = DutyInfoByDate[dateKey].IsWeeklyResetUsed;
            }
        }

        /// <summary>
        /// The weekly duty summary.
        /// </summary>
        /// <param name="summary">The hours of service summary.
        /// <param name="used">The  Time Span used.
        /// <param name="avail">The Time Span avail.
        /// <param name="allowedHours">The integer allowed hours.
        /// <param name="regulatorySection">The string regulatory section.
        public override void WeeklyDutySummary(HoursOfServiceSummary summary, out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection)
        {
            base.WeeklyDutySummary(summary, out used, out avail, out allowedHours, out regulatorySection);

            // The base result is kept when it is non-empty; otherwise the federal weekly section
            // code is used.
            if (string.IsNullOrEmpty(regulatorySection))
                regulatorySection = REGULATORY_SECTION_WEEKLY_DUTY;
        }

        /// <summary>
        /// The daily duty summary.
        /// </summary>
        /// <param name="summary">The hours of service summary.
        /// <param name="used">The  Time Span used.
        /// <param name="avail">The Time Span avail.
        /// <param name="allowedHours">The integer allowed hours.
        /// <param name="regulatorySection">The string regulatory section.
        public override void DailyDutySummary(HoursOfServiceSummary summary, out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection)
        {
            base.DailyDutySummary(summary, out used, out avail, out allowedHours, out regulatorySection);

            // The base result is kept when it is non-empty; otherwise the federal daily duty
            // section code is used.
            if (string.IsNullOrEmpty(regulatorySection))
                regulatorySection = REGULATORY_SECTION_DAILY_DUTY;
        }

        /// <summary>
        /// The daily drive summary.
        /// </summary>
        /// <param name="summary">The hours of service summary.
        /// <param name="used">The  Time Span used.
        /// <param name="avail">The Time Span avail.
        /// <param name="allowedHours">The integer allowed hours.
        /// <param name="regulatorySection">The string regulatory section.
        public override void DailyDriveSummary(HoursOfServiceSummary summary, out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection)
        {
            base.DailyDriveSummary(summary, out used, out avail, out allowedHours, out regulatorySection);
            // The base result is kept when it is non-empty; otherwise the 11-hour driving section
            // code is used.
            if (string.IsNullOrEmpty(regulatorySection))
                regulatorySection = REGULATORY_SECTION_DAILY_DRIVE;
        }

        /// <summary>
        /// The daily drive rest break summary.
        /// </summary>
        /// <param name="summary">The hours of service summary.
        /// <param name="used">The  Time Span used.
        /// <param name="avail">The Time Span avail.
        /// <param name="allowedHours">The integer allowed hours.
        /// <param name="regulatorySection">The string regulatory section.
        public override void DailyDriveRestBreakSummary(HoursOfServiceSummary summary, out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection)
        {
            // Without the 8-hour rule, the base results are returned unchanged.
            base.DailyDriveRestBreakSummary(summary, out used, out avail, out allowedHours, out regulatorySection);

            if (Is8HourDrivingRuleEnabled)
            {
                // All outputs are overwritten with the 11-hour drive figures, and the 8-hour
                // remainder is then compared against them.
                DailyDriveSummary(summary, out used, out avail, out allowedHours, out regulatorySection);
                allowedHours = (int)DAILY_DRIVE_TIME_ALLOWED_8_HOUR_RULE.TotalHours;
                TimeSpan currentAvail = avail;
                TimeSpan currentUsed = summary.DriveTimeAccumulated8HourRule;
                TimeSpan alteredAvail = TimeSpan.Zero;

                // When 8 hours or more have already accumulated, alteredAvail stays zero.
                if (DAILY_DRIVE_TIME_ALLOWED_8_HOUR_RULE.CompareTo(currentUsed) > 0)
                {
                    alteredAvail = DAILY_DRIVE_TIME_ALLOWED_8_HOUR_RULE.Subtract(currentUsed);
                }
                if (alteredAvail.CompareTo(TimeSpan.Zero) < 0)
                {
                    alteredAvail = TimeSpan.Zero;
                }

                // The 8-hour figures are reported only when they are the tighter limit. Example: 9
                // h of 11 h driven leaves 2 h; with 7 h on the 8-hour counter, alteredAvail is 1
                // h, so the method reports used 7 h, available 1 h and section (ii). With only 5 h
                // on the counter the remainder is 3 h, so the else branch runs.
                if (alteredAvail < currentAvail)
                {
                    used = currentUsed;
                    avail = alteredAvail;
                    regulatorySection = REGULATORY_SECTION_DAILY_DRIVE_8HOUR;
                }
                else
                {
                    // When the 8-hour limit is not the tighter one, used and available are set to
                    // TimeSpan.MinValue instead of real durations. allowedHours stays 8 and the
                    // section comes from DailyDriveSummary.
                    used = TimeSpan.MinValue;
                    avail = TimeSpan.MinValue;
                }
            }
        }


        /// <summary>
        /// The daily reset.
        /// </summary>
        /// <param name="length">The time span length.
        protected override void CalculateDailyReset(TimeSpan length)
        {
            // DailyResetAmount counts down from 10 hours, which ProcessOnDuty restores. Example: 6
            // h off leaves 4 h; a further 4 h off reaches 0, and the daily reset fires.
            Summary.DailyResetAmount = Summary.DailyResetAmount - length;

            // Reaching exactly zero counts. While the amount stays at or below zero, each further
            // off-duty block calls MarkDailyReset again.
            if (Summary.DailyResetAmount.TotalMinutes <= 0)
            {
                MarkDailyReset();
            }
        }

        /// <summary>
        /// The weekly reset.
        /// </summary>
        /// <param name="length">The time span length.
        protected override void CalculateWeeklyReset(TimeSpan length)
        {
            // Counts down from 34 hours, which ProcessOnDuty restores whenever on-duty time
            // interrupts the stretch.
            Summary.WeeklyResetAmount = Summary.WeeklyResetAmount - length;

            // The window tested is only the current event, from its start to start plus length,
            // not the whole accumulated off-duty stretch.
            DateTime opportunityStart = Summary.RecentDutyTimestamp;
            DateTime opportunityEnd = Summary.RecentDutyTimestamp.Add(Summary.RecentDutyLength);

            if (IsWeeklyResetValid(opportunityStart, opportunityEnd))
            {
                DutyInfo dateDutyInfo = GetCurrentDutyInfo();
                // A date whose reset the caller has marked as overridden keeps all its totals even
                // when the reset is valid.
                if (!dateDutyInfo.IsWeeklyResetUsedOverridden)
                {
                    // A weekly reset clears the weekly total as well as the daily totals and the
                    // split-sleeper and 8-hour counters.
                    Summary.DriveTimeAccumulated = TimeSpan.Zero;
                    Summary.DutyTimeAccumulated = TimeSpan.Zero;
                    Summary.WeeklyDutyTimeAccumulated = TimeSpan.Zero;
                    Summary.CombinableOffDutyPeriod = SplitSleeperCombination.ForPropertyCarryingRules();
                    if (Is8HourDrivingRuleEnabled)
                    {
                        Summary.DriveTimeAccumulated8HourRule = TimeSpan.Zero;
                    }
                    ResetDailyDutyTotals();
                    // The reset timestamps are recorded here, after the totals have been cleared.
                    MarkWeeklyReset();
                    Summary.ConsecutiveOffDutyAccumulated = TimeSpan.Zero;
                }
            }
        }

        /// <summary>
        /// Is weekly reset valid.
        /// </summary>
        /// <param name="startTimestamp">The date time start timestamp.
        /// <param name="endTimestamp">The end timestamp.
        /// <return>Returns is weekly valid.
        private bool IsWeeklyResetValid(DateTime startTimestamp, DateTime endTimestamp)
        {
            // Returns false until the 34-hour countdown has reached zero. With the 34-hour rule
            // disabled, no further checks apply.
            bool isValid = false;

            if (Summary.WeeklyResetAmount.TotalMinutes <= 0)
            {
                if (Is34HourResetRuleEnabled)
                {
                    DutyInfo dateDutyInfo = GetCurrentDutyInfo();
                    // Side effect: every check under the 34-hour rule stamps the current log date
                    // with this event's start as its reset start, even if the check then fails.
                    dateDutyInfo.WeeklyResetStartTimestamp = Summary.RecentDutyTimestamp;
                    if (this.WeeklyResetStartingTimestamp != DateTime.MinValue)
                    {
                        // Example: a previous reset that started Mon 00:00 gives a minimum start
                        // of the next Mon 00:00 and a minimum end of the next Tue 10:00.
                        DateTime minimumStartTimestamp = WeeklyResetStartingTimestamp.Add(WEEKLY_DUTY_RESET_MINIMUM_ALLOWED_BETWEEN_RESETS);
                        DateTime minimumEndTimestamp = minimumStartTimestamp.Add(WEEKLY_OFFDUTY_HOURS_FOR_RESET);

                        // Across these three branches, the window passes when it ends at or after
                        // the minimum end, whatever its start, or when the current date already
                        // carries IsWeeklyResetUsed.
                        if (startTimestamp.CompareTo(minimumStartTimestamp) <= 0 && endTimestamp.CompareTo(minimumEndTimestamp) >= 0)
                        {
                            isValid = true;
                        }
                        else if (endTimestamp.CompareTo(minimumEndTimestamp) >= 0)
                        {
                            isValid = true;
                        }
                        else if (dateDutyInfo.IsWeeklyResetUsed)
                        {
                            isValid = true;
                        }
                    }
                    else
                    {
                        // With no earlier reset on record, the spacing check is skipped.
                        isValid = true;
                    }

                    if (isValid)
                    {
                        // A window that passes spacing must also cover two overnight periods,
                        // unless the date's reset was already marked as used.
                        isValid = dateDutyInfo.IsWeeklyResetUsed || DoesPeriodContainTwoMornings(startTimestamp, endTimestamp);
                    }
                }
                else
                {
                    isValid = true;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Does period contain two mornings.  This is required for the weekly reset rules.
        /// </summary>
        /// <param name="startDate">the start date.
        /// <param name="endDate">the end date.
        /// <return>Returns does the period contain two mornings.
        private bool DoesPeriodContainTwoMornings(DateTime startDate, DateTime endDate)
        {
            // Candidate mornings are 01:00 and 05:00 on each day, starting from the start date and
            // advancing one day at a time while that day's 01:00 falls before the end. Both ends
            // of the period are included. Example: Fri 20:00 to Sun 06:00 counts Sat and Sun at
            // both hours, so it returns true. Ending at Sun 04:00 misses Sun 05:00, so it returns
            // false.
            DateTime mySleepPeriodStart = new DateTime(startDate.Year, startDate.Month, startDate.Day, 1, 0, 0);
            DateTime mySleepPeriodEnd = new DateTime(startDate.Year, startDate.Month, startDate.Day, 5, 0, 0);

            int mySleepPeriodStartCount = 0;
            int mySleepPeriodEndCount = 0;
            while (mySleepPeriodStart.CompareTo(endDate) < 0)
            {
                if (mySleepPeriodStart.CompareTo(startDate) >= 0 && mySleepPeriodStart.CompareTo(endDate) <= 0)
                {
                    mySleepPeriodStartCount++;
                }
                if (mySleepPeriodEnd.CompareTo(startDate) >= 0 && mySleepPeriodEnd.CompareTo(endDate) <= 0)
                {
                    mySleepPeriodEndCount++;
                }

                mySleepPeriodStart = mySleepPeriodStart.AddDays(1);
                mySleepPeriodEnd = mySleepPeriodEnd.AddDays(1);
            }
            return (mySleepPeriodStartCount >= 2 && mySleepPeriodEndCount >= 2);
        }

         

        /// <summary>
        /// The Process on duty.
        /// </summary>
        /// <param name="length">The time span length.
        protected override void ProcessOnDuty(TimeSpan length)
        {
            // On-duty time counts toward both the daily and the weekly totals.
            Summary.DutyTimeAccumulated += length;
            Summary.WeeklyDutyTimeAccumulated += length;
            // Any on-duty time restarts both reset countdowns at full length, so off-duty time has
            // to be consecutive to reset.
            Summary.DailyResetAmount = DAILY_OFFDUTY_HOURS_FOR_RESET;
            Summary.WeeklyResetAmount = WEEKLY_OFFDUTY_HOURS_FOR_RESET;
            bool hasConsecutiveReset = true;

            if (Is8HourDrivingRuleEnabled)
            {
                bool isHaulingExplosives = false;
                // Keyed by date, as PrepareStartOfLog stores it, so any log start time matches.
                DateTime dateKey = Summary.LogStartTimestamp.Date;
                if (DutyInfoByDate.ContainsKey(dateKey))
                {
                    DutyInfo info = DutyInfoByDate[dateKey];
                    isHaulingExplosives = info.IsHaulingExplosives;
                }

                // Under the 8-hour rule, on a date flagged for explosives, DutyStatusEnum.ON time
                // after driving since the last daily reset counts toward the 30-minute
                // interruption rather than toward the 8-hour total. hasConsecutiveReset = false
                // then keeps that break counter from being cleared below.
                if (isHaulingExplosives && Summary.RecentDutyStatus == DutyStatusEnum.ON && Summary.HasDrivingOccurredAfterDailyReset)
                {
                    ProcessOffDutyFor8HourDrivingRule(length);
                    hasConsecutiveReset = false;
                }
                else
                {
                    // In every other case, on-duty time adds to the 8-hour counter.
                    Summary.DriveTimeAccumulated8HourRule += length;
                }
            }

            // Flags the event's date as a duty tour for the short-haul lookback. This can also
            // drop the extended limit.
            MarkAsDutyTour();
            Summary.CombinableOffDutyPeriod.ProcessOnDutyTime(length);
            if (hasConsecutiveReset)
            {
                // Clears the 8-hour break counter so that a 30-minute break has to be
                // uninterrupted.
                Summary.ConsecutiveOffDutyAccumulated = TimeSpan.Zero;
            }
            if (!_processFirstOnDutyEvent)
            {
                _processFirstOnDutyEvent = true;
            }
        }

        /// <summary>
        /// The Process on duty.
        /// </summary>
        /// <param name="length">The time span length.
        protected override void ProcessDriveDuty(TimeSpan length)
        {
            // Driving is handled as on-duty time first, which updates the duty totals, the
            // countdowns and the 8-hour counter. Only after that is the drive total increased.
            ProcessOnDuty(length);
            // Once set, this flag enables the explosives branch in ProcessOnDuty for later on-duty
            // events. A full break or a daily reset clears it.
            Summary.HasDrivingOccurredAfterDailyReset = true;
            Summary.DriveTimeAccumulated += length;

            // The lookback runs again on each drive event. MarkShortHaulExceptionUsed then records
            // usage only when duty time has entered the band between the standard and extended
            // limits.
            if (CanShortHaulExceptionBeUsed())
            {
                MarkShortHaulExceptionUsed();
            }

            Summary.CombinableOffDutyPeriod.ProcessDriveTime(length);
        }

        /// <summary>
        /// The process off duty.
        /// </summary>
        /// <param name="length">The time span length.
        protected override void ProcessOffDuty(TimeSpan length)
        {
            // Off-duty blocks shorter than 10 hours also add to DutyTimeAccumulated. Example: a
            // 2-hour break adds 2 h, while a 10-hour break adds nothing and its countdown triggers
            // the daily reset instead.
            if (length.TotalHours < 10)
            {
                // A full break reported by the split-sleeper tracker clears the driving flag,
                // which ends the explosives handling in ProcessOnDuty.
                bool isFullBreak = Summary.CombinableOffDutyPeriod.ProcessOffDutyTime(length, Summary);
                if (isFullBreak)
                {
                    Summary.HasDrivingOccurredAfterDailyReset = false;
                }
                Summary.DutyTimeAccumulated += length;
            }
            else
            {
                bool isFullBreak = Summary.CombinableOffDutyPeriod.ProcessOffDutyTime(length, Summary);
                if (isFullBreak)
                {
                    Summary.HasDrivingOccurredAfterDailyReset = false;
                }
            }

            // The order matters: the 8-hour break tracking runs first, then the daily reset and
            // then the weekly reset, so a weekly reset can follow a daily one for the same event.
            ProcessOffDutyFor8HourDrivingRule(length);
            CalculateDailyReset(length);
            CalculateWeeklyReset(length);
        }

        /// <summary>
        /// The process sleep duty.
        /// </summary>
        /// <param name="length">The time span length.
        protected override void ProcessSleepDuty(TimeSpan length)
        {
            // Sleeper time under 8 hours is handled exactly like off-duty, including being added
            // to duty time.
            if (length.TotalHours < 8)
            {
                ProcessOffDuty(length);
            }
            else
            {
                // Sleeper time of 8 hours or more goes to the split-sleeper tracker as sleeper
                // time, is not added to duty time, and still counts toward both reset countdowns.
                ProcessOffDutyFor8HourDrivingRule(length);
                bool isFullBreak = Summary.CombinableOffDutyPeriod.ProcessSleeperTime(length, Summary);
                if (isFullBreak)
                {
                    Summary.HasDrivingOccurredAfterDailyReset = false;
                }
                CalculateDailyReset(length);
                CalculateWeeklyReset(length);
            }
        }

        /// <summary>
        /// The Process off duty for 8 hour driving rule.
        /// </summary>
        /// <param name="length">The time span length.
        private void ProcessOffDutyFor8HourDrivingRule(TimeSpan length)
        {
            if (Is8HourDrivingRuleEnabled)
            {
                // Consecutive non-driving time builds up here. ProcessOnDuty clears it except on
                // the explosives path, and reaching 30 minutes clears it below.
                Summary.ConsecutiveOffDutyAccumulated += length;

                //// Rule 382130  check to see if consecutive off duty time processed is less then 30
                if (Summary.ConsecutiveOffDutyAccumulated.TotalMinutes < 30)
                {
                    // Breaks shorter than 30 minutes still count as time toward the 8-hour limit.
                    // Example: 20 minutes off brings the counter to 20 min, and that time is
                    // added. Another 15 minutes brings it to 35, and both counters are zeroed.
                    Summary.DriveTimeAccumulated8HourRule += length;
                }
                else
                {
                    Summary.DriveTimeAccumulated8HourRule = TimeSpan.Zero;
                    Summary.ConsecutiveOffDutyAccumulated = TimeSpan.Zero;
                }
            }
        }

        /// <summary>
        /// The mark as duty tour.
        /// </summary>
        private void MarkAsDutyTour()
        {
            // The date comes from the event's start, so an event crossing midnight marks the
            // earlier day.
            DateTime dateKey = Summary.RecentDutyTimestamp.Date;
            if (!DutyInfoByDate.ContainsKey(dateKey))
            {
                DutyInfoByDate.Add(dateKey, new DutyInfo());
            }

            DutyInfoByDate[dateKey].IsDutyTour = true;

            // While the extension is in force, DAILY_DUTY_TIME_ALLOWED holds the extended value.
            // Once duty time reaches it, the limit falls back to standard.
            if (IsShortHaulExceptionAllowed && this.Summary.IsShortHaulExceptionAvailable)
            {
                if (this.Summary.DutyTimeAccumulated.CompareTo(DAILY_DUTY_TIME_ALLOWED) >= 0)
                {
                    SetStandardDutyLimit();
                }
            }
        }

        /// <summary>
        /// The mark short hall exception.
        /// </summary>
        private void MarkShortHaulExceptionUsed()
        {
            DateTime myDaysStart;
            // Usage is recorded only while weekly duty is within its limit and daily duty lies
            // above the standard limit and at or below the extended one. Example: 15 h is
            // recorded, while 13 h or 17 h is not.
            TimeSpan myWeeklyTimeAccumulated = Summary.WeeklyDutyTimeAccumulated;
            if (myWeeklyTimeAccumulated.CompareTo(WEEKLY_DUTY_TIME_ALLOWED) <= 0)
            {
                TimeSpan myDutyTimeAccumulated = Summary.DutyTimeAccumulated;
                if (myDutyTimeAccumulated.CompareTo(DAILY_DUTY_TIME_ALLOWED_STANDARD) > 0)
                {
                    if (Summary.DutyTimeAccumulated.CompareTo(DAILY_DUTY_TIME_ALLOWED_WITH_SHORT_HAUL_ADDITIONAL_DRIVING) <= 0)
                    {                        
                        // The key is the date on which the current event ends.
                        myDaysStart = Summary.RecentDutyTimestamp.Add(Summary.RecentDutyLength).Date;
                        if (!DutyInfoByDate.ContainsKey(myDaysStart))
                        {
                            DutyInfoByDate.Add(myDaysStart, new DutyInfo());
                        }

                        DutyInfoByDate[myDaysStart].ShortHaulExceptionUsed = true;
                    }
                }
            }
        }

        /// <summary>
        /// The Mark weekly duty start timestamp.
        /// </summary>
        private void MarkWeekyDutyStartTimestamp()
        {
            DateTime myDaysStart;
            // Stores the reset start under the date on which the current event ends, so
            // FetchAtEndOfLog returns it for that date.
            myDaysStart = Summary.RecentDutyTimestamp.Add(Summary.RecentDutyLength).Date;

            if (!DutyInfoByDate.ContainsKey(myDaysStart))
            {
                DutyInfoByDate.Add(myDaysStart, new DutyInfo());
            }

            DutyInfoByDate[myDaysStart].WeeklyResetStartTimestamp = this.WeeklyResetStartingTimestamp;
        }

        /// <summary>
        /// The mark daily reset.
        /// </summary>
        private void MarkDailyReset()
        {
            // Clears the daily totals and the break tracking. WeeklyDutyTimeAccumulated is left
            // unchanged.
            Summary.DriveTimeAccumulated = TimeSpan.Zero;
            Summary.DutyTimeAccumulated = TimeSpan.Zero;
            Summary.CombinableOffDutyPeriod = SplitSleeperCombination.ForPropertyCarryingRules();
            if (Is8HourDrivingRuleEnabled)
            {
                Summary.DriveTimeAccumulated8HourRule = TimeSpan.Zero;
            }
            Summary.ConsecutiveOffDutyAccumulated = TimeSpan.Zero;
            Summary.HasDrivingOccurredAfterDailyReset = false;
        }

        /// <summary>
        /// The mark weekly reset.
        /// </summary>
        private void MarkWeeklyReset()
        {
            DateTime weeklyResetStart = Summary.RecentDutyTimestamp;
            DateTime weeklyResetEnd = Summary.RecentDutyTimestamp.Add(Summary.RecentDutyLength);

            // The recorded end can fall before the actual end of the off-duty event, at the
            // earliest point where the window becomes valid.
            DateTime calculatedResetEnd = CalculateOptimalWeeklyResetEnd(weeklyResetStart, weeklyResetEnd);
            WeeklyResetEndingTimestamp = calculatedResetEnd;

            // The start is taken as the end minus 34 hours. Example: an end of Sun 06:00 gives a
            // start of Fri 20:00.
            if (_processFirstOnDutyEvent)
            {
                WeeklyResetStartingTimestamp = calculatedResetEnd.Subtract(WEEKLY_OFFDUTY_HOURS_FOR_RESET);
                MarkWeekyDutyStartTimestamp();
            }

            DateTime dateKey = WeeklyResetEndingTimestamp.Date;

            if (!DutyInfoByDate.ContainsKey(dateKey))
            {
                DutyInfoByDate.Add(dateKey, new DutyInfo());
            }

            DutyInfo info = DutyInfoByDate[dateKey];
            // After a reset, the extended limit is switched on if the lookback now allows it. This
            // call never switches it off.
            if (CanShortHaulExceptionBeUsed())
            {
                SetExtendedShorthaulLimit();
            }

            // The reset is flagged on the date of the reset end, and any earlier override for that
            // date is cleared.
            if (Is34HourResetRuleEnabled)
            {
                info.IsWeeklyResetUsed = true;
                info.IsWeeklyResetUsedOverridden = false;
            }
        }

        /// <summary>
        /// The calculate optimal weekly reset end.
        /// </summary>
        /// <param name="startTimestamp">The start timestamp.
        /// <param name="endTimestamp">The end timestamp.
        private DateTime CalculateOptimalWeeklyResetEnd(DateTime startTimestamp, DateTime endTimestamp)
        {
            // Tries the plain 34-hour end first and keeps it when the window from the start to
            // that end is valid.
            DateTime calculatedResetEnd = startTimestamp + WEEKLY_OFFDUTY_HOURS_FOR_RESET;

            if (!IsWeeklyResetValid(startTimestamp, calculatedResetEnd))
            {
                // The candidate end keeps the day of start plus 34 h but takes its time of day
                // from the previous reset end, which is still unchanged at this point. With none
                // on record, that time is 00:00, so the candidate can fall before the 34-hour
                // mark.
                DateTime nextCalculatedEnd = new DateTime(calculatedResetEnd.Year, calculatedResetEnd.Month, calculatedResetEnd.Day,
                                                            WeeklyResetEndingTimestamp.Hour, WeeklyResetEndingTimestamp.Minute, 0);

                // The end moves forward one day at a time until the window passes. Example: a
                // start of Sat 04:00 and candidate ends at 00:00: Sun and Mon each fall short of
                // two 01:00 mornings, and Tue 00:00 passes.
                while (!IsWeeklyResetValid(startTimestamp, nextCalculatedEnd))
                {
                    nextCalculatedEnd = nextCalculatedEnd.AddDays(1);
                }

                // The result never runs past the actual end of the off-duty event.
                if (nextCalculatedEnd.CompareTo(endTimestamp) < 0)
                {
                    calculatedResetEnd = nextCalculatedEnd;
                }
                else
                {
                    calculatedResetEnd = endTimestamp;
                }
            }

            return calculatedResetEnd;
        }

        /// <summary>
        /// The can short hall exception be used.
        /// </summary>
        /// <return>The Has short hal exception been used.
        private bool CanShortHaulExceptionBeUsed()
        {
            // Walks back one calendar day at a time from the log date for WEEKLY_DUTY_PERIOD_DAYS
            // days, newest first. Dates without an entry count as days but are skipped. Any failed
            // check ends the walk and returns false.
            bool isExceptionAllowed = false;

            if (IsShortHaulExceptionAllowed)
            {
                isExceptionAllowed = true;

                DateTime myDaysStart = Summary.LogStartTimestamp.Date;
                bool isEndLoop = false;
                int totalDaysInConsideration = 0;
                int totalDutyTour = 0;

                // For a past log the answer is false straight away; that log's usage comes from
                // the caller's stored flag.
                if (DutyInfoByDate.ContainsKey(myDaysStart))
                {
                    if (!DutyInfoByDate[myDaysStart].IsTodaysLog)
                    {
                        isEndLoop = true;
                        isExceptionAllowed = false;
                    }
                }

                bool isUsedRulePath = true;
                bool isDutyTourRulePath = true;

                while (!isEndLoop)
                {
                    totalDaysInConsideration++;

                    if (DutyInfoByDate.ContainsKey(myDaysStart))
                    {                                           
                        DutyInfo info = DutyInfoByDate[myDaysStart];
                        if (info.IsDutyTour)
                        {
                            totalDutyTour++;
                        }

                        if (!isEndLoop)
                        {
                            // A past day that used the exception, among the first seven days
                            // examined, blocks its use today.
                            if (isUsedRulePath && totalDaysInConsideration <= 7)
                            {
                                if (info.ShortHaulExceptionUsed && !info.IsTodaysLog)
                                {
                                    isExceptionAllowed = false;
                                    isEndLoop = true;
                                }
                            }
                        }

                        if (!isEndLoop)
                        {
                            // Entries not set up by PrepareStartOfLog default to IsTodaysLog =
                            // true, so they are also subject to this return-to-work check.
                            if (info.IsTodaysLog && !info.HasReturnedToWorkLocation)
                            {
                                isExceptionAllowed = false;
                                isEndLoop = true;
                            }
                        }

                        if (!isEndLoop)
                        {
                            // Duty-tour days are counted from newest to oldest. Each of the five
                            // most recent must have returned to the work location; once the fifth
                            // has passed, older tours are not checked.
                            if (isDutyTourRulePath && info.IsDutyTour)
                            {
                                if (!info.HasReturnedToWorkLocation && totalDutyTour <= 5)
                                {
                                    isExceptionAllowed = false;
                                    isEndLoop = true;
                                }
                                else if(totalDutyTour >= 5)
                                {
                                    isDutyTourRulePath = false;
                                }    
                            }
                        }

                        if (!isEndLoop)
                        {
                            // On reaching the date of the last reset end, older days stop counting
                            // as prior usage. This check runs after the usage check for the same
                            // day, so usage on that day itself still blocks.
                            if (isUsedRulePath && this.WeeklyResetEndingTimestamp != DateTime.MinValue)
                            {
                                if (this.WeeklyResetEndingTimestamp.Date.CompareTo(myDaysStart) == 0)
                                {
                                    isUsedRulePath = false;
                                }
                            }
                        }
                    }

                    //  Get the previous day from the rolling period evaluation 
                    myDaysStart = myDaysStart.AddDays(-1);

                    // With a seven-day period, the dates checked are D through D-6.
                    if (totalDaysInConsideration >= WEEKLY_DUTY_PERIOD_DAYS)
                    {
                        isEndLoop = true;
                    }
                }
            }

            return isExceptionAllowed;
        }

        /// <summary>
        /// The set extended shorthaul limit.
        /// </summary>
        private void SetExtendedShorthaulLimit()
        {
            // The flag and the limit always change together. MarkAsDutyTour relies on the flag to
            // know that the extended limit is active.
            Summary.IsShortHaulExceptionAvailable = true;
            DAILY_DUTY_TIME_ALLOWED = DAILY_DUTY_TIME_ALLOWED_WITH_SHORT_HAUL_ADDITIONAL_DRIVING;
        }

        /// <summary>
        /// The set standard duty limit.
        /// </summary>
        private void SetStandardDutyLimit()
        {
            Summary.IsShortHaulExceptionAvailable = false;
            DAILY_DUTY_TIME_ALLOWED = DAILY_DUTY_TIME_ALLOWED_STANDARD;
        }

        /// <summary>
        /// The Get current date info.
        /// </summary>
        /// <return>The current date info.
        private DutyInfo GetCurrentDutyInfo()
        {
            // Keyed by date, as PrepareStartOfLog stores it, so any log start time matches.
            DateTime myDaysStart = Summary.LogStartTimestamp.Date;
            // Calling this adds an entry for the log date if none exists. That new entry defaults
            // to IsTodaysLog = true, which the short-haul lookback then sees.
            if (!DutyInfoByDate.ContainsKey(myDaysStart))
            {
                DutyInfoByDate.Add(myDaysStart, new DutyInfo());
            }

            return DutyInfoByDate[myDaysStart];
        }

        /// <summary>
        /// The duty info by date.
        /// </summary>
        private Dictionary<DateTime, DutyInfo> DutyInfoByDate { get; set; }

        /// <summary>
        /// The duty info.
        /// </summary>
        private class DutyInfo
        {
            /// <summary>
            /// Set by MarkShortHaulExceptionUsed during processing, or copied from the caller for
            /// past logs.
            /// </summary>
            internal bool ShortHaulExceptionUsed { get; set; }

            /// <summary>
            /// Has returned to work location.
            /// </summary>
            internal bool HasReturnedToWorkLocation { get; set; }

            /// <summary>
            /// Is duty tour.
            /// </summary>
            internal bool IsDutyTour { get; set; }

            /// <summary>
            /// Is today a log ie today
            /// </summary>
            internal bool IsTodaysLog { get; set; }

            /// <summary>
            /// The reset start stored for this date. DateTime.MinValue means none.
            /// </summary>
            internal DateTime WeeklyResetStartTimestamp { get; set; }
            internal bool IsWeeklyResetUsed { get; set; }
            /// <summary>
            /// When the overridden flag is set, CalculateWeeklyReset keeps the totals despite a
            /// valid reset. MarkWeeklyReset clears it again.
            /// </summary>
            internal bool IsWeeklyResetUsedOverridden { get; set; }
            /// <summary>
            /// Read only when the 8-hour rule is enabled, to let on-duty time count as a break.
            /// </summary>
            internal bool IsHaulingExplosives { get; set; }

            /// <summary>
            ///  Initializes a new instance of the <see cref="PropertyCarrying.DutyInfo"/> class.
            /// </summary>
            internal DutyInfo()
            {
                ShortHaulExceptionUsed = false;
                HasReturnedToWorkLocation = false;
                IsDutyTour = false;
                // Because of this default, any entry created during processing is treated as
                // belonging to today's log.
                IsTodaysLog = true;  //  assume true
                IsWeeklyResetUsed = false;
                IsWeeklyResetUsedOverridden = false;
                WeeklyResetStartTimestamp = DateTime.MinValue;
                IsHaulingExplosives = false;
            }
        }
    }
}
