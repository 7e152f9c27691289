namespace GARTEDOR.LogChecker.CalcEngine.Federal
{
    using System;

    /// <summary>
    /// Class that holds logic for the Florida 7 day Hours of Service rule set.
    /// </summary>
    public class Florida7DayProperty : PropertyCarrying
    {
        /// <summary>
        /// Reported for all three summaries, replacing any section from the base class.
        /// </summary>
        const string REGULATORY_SECTION_STANDARD = "FL7";

        /// <summary>
        /// Initializes a new instance of the <see cref="Florida7DayProperty"/> class.
        /// </summary>
        internal Florida7DayProperty()
        {
            // All flags are false, so this rule set has no short-haul extension, no 8-hour rule
            // and no 34-hour restart checks.
            Initialize(TimeSpan.Zero, false, false, false, false);
        }

        /// <summary>
        /// Initializes the instance of the Florida 7 day property class.
        /// </summary>
        /// <param name="weeklyDutyTotal">
        /// The weekly duty total.
        /// </param>
        /// <param name="isShortHaulExceptionAllowed">
        /// Whether or not the short haul exception is available for the driver.
        /// </param>
        /// <param name="isTeamDriverPresent">
        /// Whether or not a team driver is present.
        /// </param>
        /// <param name="is8HourDrivingRuleEnabled">
        /// Whether or not the 8 hour driving rule is enabled.
        /// </param>
        /// <param name="is34HourResetRuleEnabled">
        /// Whether or not the resets are enabled for 34 hours.
        /// </param>
        public override void Initialize(TimeSpan weeklyDutyTotal, bool isShortHaulExceptionAllowed, bool isTeamDriverPresent, bool is8HourDrivingRuleEnabled, bool is34HourResetRuleEnabled)
        {
            // Short haul is always passed as false, whatever the caller asks for.
            base.Initialize(weeklyDutyTotal, false, isTeamDriverPresent, is8HourDrivingRuleEnabled, is34HourResetRuleEnabled);

            // Set after base.Initialize, which would otherwise overwrite them; the 7-day period
            // also limits how far back the short-haul check walks.
            WEEKLY_DUTY_TIME_ALLOWED = new TimeSpan(hours: 70, minutes: 0, seconds: 0);
            WEEKLY_DUTY_PERIOD_DAYS = 7;

            DAILY_DRIVE_TIME_ALLOWED = new TimeSpan(hours: 12, minutes: 0, seconds: 0);
            // DAILY_DUTY_TIME_ALLOWED_STANDARD keeps the 14 hours saved in the base Initialize;
            // with short haul off, it is never copied back over these 16 hours.
            DAILY_DUTY_TIME_ALLOWED = new TimeSpan(hours: 16, minutes: 0, seconds: 0);
        }

        /// <summary>
        /// Summarize the number of minutes available to the driver both remaining and used for driving.
        /// </summary>
        /// <param name="summary">
        /// Hours of service summary information for this driver.
        /// </param>
        /// <param name="used">
        /// How much driving time has been used out of the daily allotted time.
        /// </param>
        /// <param name="avail">
        /// How much driving time is available for this driver.
        /// </param>
        /// <param name="allowedHours">
        /// The total number of driving hours allowed under this rule set.
        /// </param>
        /// <param name="regulatorySection">
        /// The regulatory code that is being summarized.
        /// </param>
        public override void DailyDriveSummary(HoursOfServiceSummary summary, out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection)
        {
            base.DailyDriveSummary(summary, out used, out avail, out allowedHours, out regulatorySection);

            regulatorySection = REGULATORY_SECTION_STANDARD;
        }

        /// <summary>
        /// Summarize the number of minutes available to the driver both remaining and used for duty.
        /// </summary>
        /// <param name="summary">
        /// Hours of service summary information for this driver.
        /// </param>
        /// <param name="used">
        /// How much duty time has been used out of the daily allotted time.
        /// </param>
        /// <param name="avail">
        /// How much duty time is available for this driver.
        /// </param>
        /// <param name="allowedHours">
        /// The total number of duty hours allowed under this rule set.
        /// </param>
        /// <param name="regulatorySection">
        /// The regulatory code that is being summarized.
        /// </param>
        public override void DailyDutySummary(HoursOfServiceSummary summary, out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection)
        {
            base.DailyDutySummary(summary, out used, out avail, out allowedHours, out regulatorySection);

            regulatorySection = REGULATORY_SECTION_STANDARD;
        }

        /// <summary>
        /// Summarize the total number of minutes available to the driver both remaining and used for On Duty time.
        /// </summary>
        /// <param name="summary">
        /// Hours of service summary information for this driver.
        /// </param>
        /// <param name="used">
        /// How much duty time has been used out of the weekly allotted time.
        /// </param>
        /// <param name="avail">
        /// How much duty time is available for this driver.
        /// </param>
        /// <param name="allowedHours">
        /// The total number of duty hours allowed under this rule set.
        /// </param>
        /// <param name="regulatorySection">
        /// The regulatory code that is being summarized.
        /// </param>
        public override void WeeklyDutySummary(HoursOfServiceSummary summary, out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection)
        {
            base.WeeklyDutySummary(summary, out used, out avail, out allowedHours, out regulatorySection);

            regulatorySection = REGULATORY_SECTION_STANDARD;
        }
    }
}
