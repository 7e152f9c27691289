#region Namespace imports

using System;

#endregion

namespace GARTEDOR.LogChecker.CalcEngine
{
    /// <summary>
    /// Running hours-of-service totals at one point in a log, passed into the split-sleeper logic
    /// and overwritten by it when a full break is found.
    /// </summary>
    public class HoursOfServiceSummary : ICloneable
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the HoursOfServiceSummary class.
        /// </summary>
        public HoursOfServiceSummary()
        {
            this.DailyResetAmount = TimeSpan.Zero;
            this.DriveTimeAccumulated = TimeSpan.Zero;
            this.DutyTimeAccumulated = TimeSpan.Zero;
            this.IsShortHaulExceptionAvailable = false;
            this.RecentDutyLength = TimeSpan.Zero;
            this.RecentDutyTimestamp = DateTime.MinValue;
            // RecentDutyStatus is not set here, so it keeps the enum default, OFF.
            this.RecentDutyRuleset = RuleSetTypeEnum.Null;
            this.ValidityTimestamp = DateTime.MinValue;
            this.WeeklyDutyTimeAccumulated = TimeSpan.Zero;
            this.WeeklyResetAmount = TimeSpan.Zero;
            this.LogDateDriveTimeAccumulated = TimeSpan.Zero;
            this.LogDateDutyTimeAccumulated = TimeSpan.Zero;
            this.LogStartTimestamp = DateTime.MinValue;
            this.WorkShiftTimeAccumulated = TimeSpan.Zero;
            this.Recent24HourOffDutyPeriod = DateTime.MinValue;
            this.Cycle2OffDutyResetAmount = TimeSpan.Zero;
            this.CanadaDeferralType = CanadaDeferralTypeEnum.None;
            this.DriveTimeAccumulated8HourRule = TimeSpan.Zero;
            this.ConsecutiveOffDutyAccumulated = TimeSpan.Zero;
            this.HasDrivingOccurredAfterDailyReset = false;
        }

        #endregion

        #region ICloneable implementation

        public object Clone()
        {
            // The constructor leaves CombinableOffDutyPeriod null, so it is only set when the
            // source has one.
            HoursOfServiceSummary hos = new HoursOfServiceSummary();
            hos.DailyResetAmount = this.DailyResetAmount;
            hos.DriveTimeAccumulated = this.DriveTimeAccumulated;
            hos.DutyTimeAccumulated = this.DutyTimeAccumulated;
            hos.IsShortHaulExceptionAvailable = this.IsShortHaulExceptionAvailable;
            hos.RecentDutyLength = this.RecentDutyLength;
            hos.RecentDutyStatus = this.RecentDutyStatus;
            hos.RecentDutyTimestamp = this.RecentDutyTimestamp;
            hos.RecentDutyRuleset = this.RecentDutyRuleset;
            hos.ValidityTimestamp = this.ValidityTimestamp;
            hos.WeeklyDutyTimeAccumulated = this.WeeklyDutyTimeAccumulated;
            hos.WeeklyResetAmount = this.WeeklyResetAmount;
            hos.LogDateDriveTimeAccumulated = this.LogDateDriveTimeAccumulated;
            hos.LogDateDutyTimeAccumulated = this.LogDateDutyTimeAccumulated;
            hos.LogStartTimestamp = this.LogStartTimestamp;
            hos.WorkShiftTimeAccumulated = this.WorkShiftTimeAccumulated;
            hos.Recent24HourOffDutyPeriod = this.Recent24HourOffDutyPeriod;
            hos.Cycle2OffDutyResetAmount = this.Cycle2OffDutyResetAmount;
            hos.CanadaDeferralType = this.CanadaDeferralType;
            hos.DriveTimeAccumulated8HourRule = this.DriveTimeAccumulated8HourRule;
            hos.ConsecutiveOffDutyAccumulated = this.ConsecutiveOffDutyAccumulated;
            hos.HasDrivingOccurredAfterDailyReset = this.HasDrivingOccurredAfterDailyReset;

            if (this.CombinableOffDutyPeriod != null)
            {
                // A deep clone, so further processing on the copy does not change the source's
                // accumulator stack.
                hos.CombinableOffDutyPeriod = (SplitSleeperCombination)this.CombinableOffDutyPeriod.Clone();
            }

            return hos;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the OFF duty date-time at which the daily reset\off time was calculated and accumulated.
        /// </summary>
        public DateTime ValidityTimestamp { get; internal set; }

        /// <summary>
        /// Gets or sets the date-time at which the driver signs\account for the calendar day. It is this timestamp, and not 
        /// the HoursOfServiceSummary timestamps that distinguishes one day from another. This is important in cases in which the 
        /// calendar day does not commence with a new trip, team stopover, off duty event, or sleeper berth event.
        /// </summary>
        public DateTime LogStartTimestamp { get; internal set; }

        /// <summary>
        /// Gets or sets the timestamp of the current duty status.
        /// </summary>
        public DateTime RecentDutyTimestamp { get; internal set; }

        /// <summary>
        /// Gets or sets the current duty status; at the end of a log, this shows which status has ended.
        /// </summary>
        public DutyStatusEnum RecentDutyStatus { get; set; }

        /// <summary>
        /// Gets or sets the current duration of the duty status.
        /// </summary>
        public TimeSpan RecentDutyLength { get; set; }

        /// <summary>
        /// Gets or sets the current duty status ruleset.
        /// </summary>
        public RuleSetTypeEnum RecentDutyRuleset { get; set; }

        /// <summary>
        /// Gets or sets the accumulated Drive Time.
        /// </summary>
        public TimeSpan DriveTimeAccumulated { get; internal set; }

        /// <summary>
        /// Gets or sets the accumulated ON and DRV Duty Time.
        /// </summary>
        public TimeSpan DutyTimeAccumulated { get; internal set; }

        /// <summary>
        /// Gets or sets the Drive Time Accumulated during the current calendar day.
        /// </summary>
        public TimeSpan LogDateDriveTimeAccumulated { get; internal set; }

        /// <summary>
        /// Gets or sets the ON and DRV Duty Time accumulated during the current calendar day.
        /// </summary>
        public TimeSpan LogDateDutyTimeAccumulated { get; internal set; }

        /// <summary>
        /// Gets or sets the Work Shift Driving Window accumulated Drive Time.
        /// </summary>
        public TimeSpan WorkShiftTimeAccumulated { get; internal set; }

        /// <summary>
        /// Gets or sets the weekly Drive Time accumulated during the qualifying cycle.
        /// </summary>
        public TimeSpan WeeklyDutyTimeAccumulated { get; internal set; }

        /// <summary>
        /// Gets or sets the Drive or Duty Time that can be deducted from the daily drive or duty time sums.
        /// </summary>
        public TimeSpan DailyResetAmount { get; internal set; }

        /// <summary>
        /// Gets or sets the Drive Time that can be deducted from the weekly drive time sum for the qualifying cycle.
        /// </summary>
        public TimeSpan WeeklyResetAmount { get; internal set; }

        /// <summary>
        /// Gets or sets a value indicating whether or not the current driving period\shift qualifies for the Short Work Shift Exception Option
        /// </summary>
        public bool IsShortHaulExceptionAvailable { get; internal set; }

        /// <summary>
        /// Gets the current OFF Duty Status combinable period, allowing for the split\sleeper berth combination rules
        /// (US 49CFR395.3(b))
        /// </summary>
        public SplitSleeperCombination CombinableOffDutyPeriod { get; internal set; }

        /// <summary>
        /// Gets or sets the accumulated Off Duty time from a Cycle 2 24-hour rest period.
        /// </summary>
        public TimeSpan Cycle2OffDutyResetAmount { get; internal set; }

        /// <summary>
        /// Gets or sets the date-time at which the 24-hour Off Duty Status Cycle 2 Reset period was accumulated.
        /// </summary>
        public DateTime Recent24HourOffDutyPeriod { get; internal set; }

        /// <summary>
        /// Gets or sets a value indicating whether or not the current qualifying shift\driving window should use Day One 13-Hour rule or the Day Two 14-Hour rule
        /// </summary>
        public CanadaDeferralTypeEnum CanadaDeferralType { get; internal set; }

        /// <summary>
        /// Gets or sets the accumulated Drive Time Window
        /// </summary>
        public TimeSpan DriveTimeAccumulated8HourRule { get; internal set; }

        /// <summary>
        /// Gets or sets the accumulated Off Duty Time
        /// </summary>
        public TimeSpan ConsecutiveOffDutyAccumulated { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether any driving has been recorded since the most recent
        /// daily reset.
        /// </summary>
        public bool HasDrivingOccurredAfterDailyReset { get; internal set; }

        #endregion
    }
}
