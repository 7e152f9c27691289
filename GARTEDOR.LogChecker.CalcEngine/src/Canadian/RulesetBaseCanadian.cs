using System;

namespace GARTEDOR.LogChecker.CalcEngine.Canadian
{
	///<summary>
	///Canadian Rules for an HOS Calculation. This class implements
	///the common Canadian regulations: 13 hours of driving, 14 hours on duty, a 16-hour work shift,
	///log-date limits with the deferral rule, and the mandatory 24-hour off-duty period.
	///</summary>
	public abstract class RulesetBaseCanadian : RulesetBase
	{
		private const string REGULATORY_SECTION_WORKSHIFT_DRIVE = "(13)(1)";
		private const string REGULATORY_SECTION_WORKSHIFT_ONDUTY = "(13)(2)";
		private const string REGULATORY_SECTION_WORKSHIFT_ELAPSED = "(13)(3)";

		private const string REGULATORY_SECTION_LOGDATE_DRIVE = "(12)(1)";
		private const string REGULATORY_SECTION_LOGDATE_ONDUTY = "(12)(2)";

		private const string REGULATORY_SECTION_WEEKLY_OFFDUTY = "(25)";

		protected TimeSpan LOGDATE_DUTY_TIME_ALLOWED;
		protected TimeSpan LOGDATE_DRIVE_TIME_ALLOWED;
		protected TimeSpan LOGDATE_DRIVE_TIME_ALLOWED_STANDARD;
		protected TimeSpan WEEKLY_TIME_UNTIL_MANDATORY_OFFDUTY;
		protected TimeSpan DEFERRAL_DRIVE_TIME_TWO_DAY_TOTAL;
		protected TimeSpan WORKSHIFT_LENGTH_ALLOWED;
		protected bool IS_TEAM_DRIVER_PRESENT;

		///<summary>
		///Canadian Rules for an HOS Calculation.
		///</summary>
		internal RulesetBaseCanadian()
		{
		}

		public override void Initialize(TimeSpan weeklyDutyTotal, bool isShortHaulExceptionAllowed, bool isTeamDriverPresent, bool is8HourDrivingRuleEnabled, bool is34HourResetRuleEnabled)
		{
			base.Initialize(weeklyDutyTotal, isShortHaulExceptionAllowed, isTeamDriverPresent, is8HourDrivingRuleEnabled, is34HourResetRuleEnabled);

			DAILY_OFFDUTY_HOURS_FOR_RESET = new TimeSpan(8, 0, 0);
			DAILY_DUTY_TIME_ALLOWED = new TimeSpan(14, 0, 0);
			DAILY_DRIVE_TIME_ALLOWED = new TimeSpan(13, 0, 0);

			LOGDATE_DUTY_TIME_ALLOWED = new TimeSpan(14, 0, 0);
			LOGDATE_DRIVE_TIME_ALLOWED_STANDARD = new TimeSpan(13, 0, 0);
			LOGDATE_DRIVE_TIME_ALLOWED = LOGDATE_DRIVE_TIME_ALLOWED_STANDARD;

			WORKSHIFT_LENGTH_ALLOWED = new TimeSpan(16, 0, 0);

			// This value is 15 whole days, measured in days rather than hours.
			WEEKLY_TIME_UNTIL_MANDATORY_OFFDUTY = new TimeSpan(15, 0, 0, 0);
			DEFERRAL_DRIVE_TIME_TWO_DAY_TOTAL = new TimeSpan(26, 0, 0);

			IS_TEAM_DRIVER_PRESENT = isTeamDriverPresent;
			Summary.CombinableOffDutyPeriod = SplitSleeperCombination.ForCanadianRules(IS_TEAM_DRIVER_PRESENT);
		}

		public override void WeeklyDutySummary(HoursOfServiceSummary summary, out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection)
		{
			used = TimeSpan.Zero;
			avail = TimeSpan.Zero;
			allowedHours = (int)WEEKLY_DUTY_TIME_ALLOWED.TotalHours;
			regulatorySection = null;

			used = summary.WeeklyDutyTimeAccumulated;

			// When used reaches or goes over the allowance, avail stays zero instead of going
			// negative.
			if (WEEKLY_DUTY_TIME_ALLOWED.CompareTo(used) > 0)
			{
				avail = WEEKLY_DUTY_TIME_ALLOWED.Subtract(used);
			}

			// This is the time from the last 24-hour off-duty period to the end of the current log
			// date. For example, 10 days after it, 15 days minus 10 days leaves 5 days.
			var nextDay = summary.LogStartTimestamp.AddDays(1);
			var timeSinceLast24HourOffDuty = nextDay.Subtract(summary.Recent24HourOffDutyPeriod);
			var weeklyAvailWithoutOffDuty = WEEKLY_TIME_UNTIL_MANDATORY_OFFDUTY.Subtract(timeSinceLast24HourOffDuty);
			if (weeklyAvailWithoutOffDuty.CompareTo(avail) < 0)
			{
				avail = weeklyAvailWithoutOffDuty;
				regulatorySection = REGULATORY_SECTION_WEEKLY_OFFDUTY;
			}
			if (avail.CompareTo(TimeSpan.Zero) < 0) avail = TimeSpan.Zero;
		}

		public override void DailyDutySummary(HoursOfServiceSummary summary, out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection)
		{
			used = TimeSpan.Zero;
			avail = TimeSpan.Zero;
			allowedHours = (int)DAILY_DUTY_TIME_ALLOWED.TotalHours;
			regulatorySection = null;

			var availDay = DAILY_DUTY_TIME_ALLOWED.Subtract(summary.DutyTimeAccumulated);

			var availLdy = LOGDATE_DUTY_TIME_ALLOWED.Subtract(summary.LogDateDutyTimeAccumulated);

			var availWrk = WORKSHIFT_LENGTH_ALLOWED.Subtract(summary.WorkShiftTimeAccumulated);

			// single switch to keep all regulations in a consistent state
			avail = availDay;
			used = summary.DutyTimeAccumulated;
			regulatorySection = REGULATORY_SECTION_WORKSHIFT_ONDUTY;
			// This reads the engine's own Summary and not the summary parameter, so the deferral
			// state always comes from the live state.
			if (Summary.CanadaDeferralType == CanadaDeferralTypeEnum.None)
			{
				// under the deferral rule, the log-date on duty limit is not applied
				if (availLdy.CompareTo(avail) < 0)
				{
					avail = availLdy;
					used = summary.LogDateDutyTimeAccumulated;
					regulatorySection = REGULATORY_SECTION_LOGDATE_ONDUTY;
					allowedHours = (int)LOGDATE_DUTY_TIME_ALLOWED.TotalHours;
				}
			}
			// The 16-hour work-shift limit applies whether or not deferral is in effect.
			if (availWrk.CompareTo(avail) < 0)
			{
				avail = availWrk;
				used = summary.WorkShiftTimeAccumulated;
				regulatorySection = REGULATORY_SECTION_WORKSHIFT_ELAPSED;
				allowedHours = (int)WORKSHIFT_LENGTH_ALLOWED.TotalHours;
			}
			if (avail.CompareTo(TimeSpan.Zero) < 0) avail = TimeSpan.Zero;
		}

		public override void DailyDriveSummary(HoursOfServiceSummary summary, out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection)
		{
			used = TimeSpan.Zero;
			avail = TimeSpan.Zero;
			allowedHours = (int)DAILY_DRIVE_TIME_ALLOWED.TotalHours;
			regulatorySection = null;

			var availDay = DAILY_DRIVE_TIME_ALLOWED.Subtract(summary.DriveTimeAccumulated);

			var availLdy = LOGDATE_DRIVE_TIME_ALLOWED.Subtract(summary.LogDateDriveTimeAccumulated);

			// single switch to keep all regulations in a consistent state
			avail = availDay;
			used = summary.DriveTimeAccumulated;
			regulatorySection = REGULATORY_SECTION_WORKSHIFT_DRIVE;
			if (Summary.CanadaDeferralType != CanadaDeferralTypeEnum.DayOne)
			{
				// on day one of the deferral rule, the log-date driving limit is not applied
				if (availLdy.CompareTo(avail) < 0)
				{
					avail = availLdy;
					used = summary.LogDateDriveTimeAccumulated;
					regulatorySection = REGULATORY_SECTION_LOGDATE_DRIVE;
				}
			}
			if (avail.CompareTo(TimeSpan.Zero) < 0) avail = TimeSpan.Zero;
		}

		public override void PrepareStartOfLog(DateTime logDate, Boolean isTodaysLog, Boolean hasReturnedToWorkLocation, bool isShortHaulExceptionUsed, CanadaDeferralTypeEnum deferralType, DateTime weeklyResetStartTimestamp, bool isWeeklyResetUsed, bool isWeeklyResetUsedOverridden, bool isHaulingExplosives)
		{
			// The limit is restored to the standard value on every log, so the reduced day-two
			// limit never carries over to a later log.
			LOGDATE_DRIVE_TIME_ALLOWED = LOGDATE_DRIVE_TIME_ALLOWED_STANDARD;

			Summary.CanadaDeferralType = deferralType;

			if (deferralType == CanadaDeferralTypeEnum.DayTwo)
			{
				LOGDATE_DRIVE_TIME_ALLOWED = LOGDATE_DRIVE_TIME_ALLOWED_STANDARD;

				if (Summary != null && Summary.LogStartTimestamp != DateTime.MinValue)
				{
					// The reduction applies only when the previous log started exactly one day
					// earlier. Here Summary still holds that log's driving total, because
					// base.PrepareStartOfLog has not yet moved LogStartTimestamp. For example, 15
					// h on day one leaves 26 - 15 = 11 h.
					if (Summary.LogStartTimestamp.CompareTo(logDate.AddDays(-1)) == 0)
					{
						var adjustedTime = DEFERRAL_DRIVE_TIME_TWO_DAY_TOTAL.Subtract(Summary.LogDateDriveTimeAccumulated);
						if (adjustedTime.CompareTo(TimeSpan.Zero) < 0) adjustedTime = TimeSpan.Zero;
						LOGDATE_DRIVE_TIME_ALLOWED = adjustedTime;
					}
				}
			}

			// This must run after the deferral check above, since it overwrites LogStartTimestamp.
			base.PrepareStartOfLog(logDate, isTodaysLog, hasReturnedToWorkLocation, isShortHaulExceptionUsed, deferralType, weeklyResetStartTimestamp, isWeeklyResetUsed, isWeeklyResetUsedOverridden, isHaulingExplosives);
		}

		protected override void ProcessOnDuty(TimeSpan length)
		{
			// update counters
			Summary.DutyTimeAccumulated += length;
			Summary.WeeklyDutyTimeAccumulated += length;
			Summary.WorkShiftTimeAccumulated += length;

			// On-Duty events restart the minimum amount of off-duty time that will reset the daily counters.
			Summary.DailyResetAmount = DAILY_OFFDUTY_HOURS_FOR_RESET;

			// On-Duty events also restart the off-duty time required to reset the weekly cycle.
			Summary.WeeklyResetAmount = WEEKLY_OFFDUTY_HOURS_FOR_RESET;

			Summary.CombinableOffDutyPeriod.ProcessOnDutyTime(length);

			// Log-Date processing is the same as workshift - until it is time to reset the log-date driving and on duty limit
			var effectiveLength = length;
			// When an event started before the current log began, only the part inside the log
			// counts. For example, a 3 h event that began 1 h before the log start adds 2 h.
			if (Summary.LogStartTimestamp.CompareTo(Summary.RecentDutyTimestamp) > 0)
			{
				var priorAmount = Summary.LogStartTimestamp.Subtract(Summary.RecentDutyTimestamp);
				effectiveLength = length.Subtract(priorAmount);
			}

			// update the log-date counters - need to do this here, for On-Duty and Driving counts are same for Log-Date counters
			Summary.LogDateDutyTimeAccumulated += effectiveLength;
		}

		protected override void ProcessDriveDuty(TimeSpan length)
		{
			// Driving also counts as on-duty time, so all duty counters and reset countdowns are
			// handled there first.
			ProcessOnDuty(length);

			// update the remaining (Canada-specific) driving time accumulator
			Summary.DriveTimeAccumulated += length;

			Summary.CombinableOffDutyPeriod.ProcessDriveTime(length);

			// Log-Date processing is the same as workshift - until it is time to reset the log-date driving and on duty limit
			var effectiveLength = length;
			if (Summary.LogStartTimestamp.CompareTo(Summary.RecentDutyTimestamp) > 0)
			{
				var priorAmount = Summary.LogStartTimestamp.Subtract(Summary.RecentDutyTimestamp);
				effectiveLength = length.Subtract(priorAmount);
			}

			// update the log-date counters - need to do this here, for On-Duty and Driving counts are same for Log-Date counters
			Summary.LogDateDriveTimeAccumulated += effectiveLength;
		}

		protected override void ProcessOffDuty(TimeSpan length)
		{
			// Off-duty time still uses up the elapsed work shift until a daily reset clears it.
			Summary.WorkShiftTimeAccumulated += length;
			Summary.CombinableOffDutyPeriod.ProcessOffDutyTime(length, Summary);

			CalculateDailyReset(length);
			CalculateWeeklyReset(length);
		}

		protected override void ProcessSleepDuty(TimeSpan length)
		{
			// Sleeper periods shorter than 8 hours count toward the work shift and may be combined with
			// other off-duty periods. Longer periods count toward the work shift unless they started the log,
			// and periods under 10 hours may still be combined.
			if (length.TotalHours < 8.0)
			{
				Summary.WorkShiftTimeAccumulated += length;
				Summary.CombinableOffDutyPeriod.ProcessSleeperTime(length, Summary);
				CalculateDailyReset(length);
				CalculateWeeklyReset(length);
			}
			else
			{
				// An 8-hour or longer sleeper period counts toward the work shift only when it did
				// not begin exactly at the log start.
				if (Summary.RecentDutyTimestamp.CompareTo(Summary.LogStartTimestamp) != 0)
				{
					Summary.WorkShiftTimeAccumulated += length;
				}
				CalculateDailyReset(length);
				CalculateWeeklyReset(length);
				if (length.TotalHours < 10.0)
				{
					Summary.CombinableOffDutyPeriod.ProcessSleeperTime(length, Summary);
				}
			}
		}

		protected override void CalculateDailyReset(TimeSpan length)
		{
			// if enough off-duty time has accumulated for a daily reset, reset the daily durations now
			Summary.DailyResetAmount = Summary.DailyResetAmount.Subtract(length);
			// Both countdowns are reset to their full value only by on-duty or driving time. A run
			// of short off-duty periods with no duty between them therefore adds up toward a
			// reset.
			if (Summary.DailyResetAmount.TotalMinutes <= 0.0)
			{
				Summary.DriveTimeAccumulated = TimeSpan.Zero;
				Summary.DutyTimeAccumulated = TimeSpan.Zero;
				Summary.WorkShiftTimeAccumulated = TimeSpan.Zero;
				Summary.CombinableOffDutyPeriod = SplitSleeperCombination.ForCanadianRules(IS_TEAM_DRIVER_PRESENT);
			}

			// does this reset enough hours to qualify for the 24-hour off-duty period
			if (length.TotalHours >= 24.0)
			{
				Process24HourOffDutyPeriod(length);
			}
		}

		protected override void CalculateWeeklyReset(TimeSpan length)
		{
			// if enough off-duty time has accumulated for a weekly cycle reset, reset it now
			Summary.WeeklyResetAmount = Summary.WeeklyResetAmount.Subtract(length);
			if (Summary.WeeklyResetAmount.TotalMinutes <= 0.0)
			{
				Summary.DriveTimeAccumulated = TimeSpan.Zero;
				Summary.DutyTimeAccumulated = TimeSpan.Zero;
				Summary.WorkShiftTimeAccumulated = TimeSpan.Zero;
				Summary.WeeklyDutyTimeAccumulated = TimeSpan.Zero;
				Summary.CombinableOffDutyPeriod = SplitSleeperCombination.ForCanadianRules(IS_TEAM_DRIVER_PRESENT);
				ResetDailyDutyTotals();
			}
		}

		protected virtual void Process24HourOffDutyPeriod(TimeSpan length)
		{
			// This records the start of the current log and not the time the off-duty period
			// began.
			Summary.Recent24HourOffDutyPeriod = Summary.LogStartTimestamp;
		}
	}
}
