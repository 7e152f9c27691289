/*
 * Declares the ruleset, duty status and Canada deferral enums and the contract for a ruleset
 * calculation engine. The per-status methods take a status's start time, kind, length and ruleset
 * and return a HoursOfServiceSummary. The summary methods read such a summary and report used and
 * available time, allowed hours and a regulatory section through out parameters.
 */
#region Namespace imports

using System;

#endregion

namespace GARTEDOR.LogChecker.CalcEngine
{
    public enum RuleSetTypeEnum
    {
        /// <summary>
        /// The HoursOfServiceSummary constructor starts RecentDutyRuleset at Null, so it marks a
        /// summary with no ruleset recorded yet.
        /// </summary>
        Null,
        US60Hour,
        US70Hour,
        Canadian_Cycle1,
        Canadian_Cycle2,
        Florida_7Day,
        Florida_8Day,
        Texas
    }
    /// <summary>
    /// SplitSleeperCombination handles SLP through ProcessSleeperTime and OFF through
    /// ProcessOffDutyTime, so the two statuses are counted differently.
    /// </summary>
    public enum DutyStatusEnum { OFF, ON, DRV, SLP };
    public enum CanadaDeferralTypeEnum { None, DayOne, DayTwo };

    public interface IHosRulesetCalcEngine
    {
        /// <summary>
        /// PropertyCarrying60Hour and PropertyCarrying70Hour call the base version, then set the
        /// weekly limit to 60 hours over 7 days or 70 hours over 8 days.
        /// </summary>
        void Initialize(TimeSpan weeklyDutyTotal, bool isShortHaulExceptionAllowed,
            bool isTeamDriverPresent, bool is8HourDrivingRuleEnabled, bool is34HourResetRuleEnabled);

        HoursOfServiceSummary CheckDutyStatusDuration(DateTime dutyTimestamp, DutyStatusEnum dutyStatus,
            TimeSpan dutyLength, RuleSetTypeEnum ruleset);

        HoursOfServiceSummary EndOfDutyStatusUpdate(DateTime dutyTimestamp, DutyStatusEnum dutyStatus,
            TimeSpan dutyLength, RuleSetTypeEnum ruleset);

        DateTime DateOfAuditPeriodStart(DateTime endingDate);
        DateTime  DateOfAuditPeriodEnd(DateTime startingDate);

        HoursOfServiceSummary DutySummary { get; }

        void PrepareStartOfLog(DateTime logDate, bool isTodaysLog, bool hasReturnedToWorkLocation,
            bool isShortHaulExceptionUsed, CanadaDeferralTypeEnum deferralType, DateTime weeklyResetStartTimestamp,
            bool isWeeklyResetUsed, bool isWeeklyResetUsedOverridden, bool isHaulingExplosives);

        /// <summary>
        /// Its out values mirror three PrepareStartOfLog inputs: isShortHaulExceptionUsed,
        /// weeklyResetStartTimestamp and isWeeklyResetUsed.
        /// </summary>
        void FetchAtEndOfLog(DateTime logDate, out bool isShortHaulExceptionUsed, out DateTime weeklyResetStartTimestamp,
            out bool isWeeklyResetUsed);

        void WeeklyDutySummary(HoursOfServiceSummary summary, out TimeSpan used,
            out TimeSpan avail, out int allowedHours, out string regulatorySection);
        void DailyDutySummary(HoursOfServiceSummary summary, out TimeSpan used,
            out TimeSpan avail, out int allowedHours, out string regulatorySection);
        void DailyDriveSummary(HoursOfServiceSummary summary, out TimeSpan used, 
            out TimeSpan avail, out int allowedHours, out string regulatorySection);
        void DailyDriveRestBreakSummary(HoursOfServiceSummary summary, out TimeSpan used, 
            out TimeSpan avail, out int allowedHours, out string regulatorySection);

        TimeSpan CalculateDriveTimeRemaining(HoursOfServiceSummary summary);
        TimeSpan CalculateRestBreakTimeRemaining(HoursOfServiceSummary summary);
    }
}
