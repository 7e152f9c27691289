using System;

namespace GARTEDOR.LogChecker.CalcEngine.Canadian
{
	///<summary>
	///Canadian Cycle Two Rules for Hours of Service Calculation. This class implements
	///the Canadian regulations for a 120-hour, 14-day cycle with a reset of 72-hours off-duty.
	///</summary> 
	public class Cycle2 : RulesetBaseCanadian
	{
		private const string REGULATORY_SECTION_WEEKLY_DUTY = "(27)";
		private const string REGULATORY_SECTION_CYCLE2_OFFDUTY = "(27)(b)";

		protected TimeSpan CYCLE2_REQUIRED_OFFDUTY_RESET;

		///<summary>
		///Canadian Cycle Two Rules for Hours of Service Calculation.
		///</summary>
		internal Cycle2(bool isTeamDriverPresent)
		{
			Initialize(TimeSpan.Zero, false /* short haul exception */, isTeamDriverPresent, false /* 8-hour drive exception */, false /* 34-hour reset exception */);
		}

		public override void Initialize(TimeSpan weeklyDutyTotal, bool isShortHaulExceptionAllowed, bool isTeamDriverPresent, bool is8HourDrivingRuleEnabled, bool is34HourResetRuleEnabled)
		{
			base.Initialize(weeklyDutyTotal, isShortHaulExceptionAllowed, isTeamDriverPresent, is8HourDrivingRuleEnabled, is34HourResetRuleEnabled);

			WEEKLY_DUTY_TIME_ALLOWED = new TimeSpan(120, 0, 0);
			WEEKLY_DUTY_PERIOD_DAYS = 14;
			WEEKLY_OFFDUTY_HOURS_FOR_RESET = new TimeSpan(72, 0, 0);

			// This countdown is separate from the 72-hour cycle reset. It is restored to 70 h
			// whenever a 24-hour off-duty period occurs.
			CYCLE2_REQUIRED_OFFDUTY_RESET = new TimeSpan(70, 0, 0);
		}

		public override void WeeklyDutySummary(HoursOfServiceSummary summary, out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection)
		{
			base.WeeklyDutySummary(summary, out used, out avail, out allowedHours, out regulatorySection);

			var cycle2ResetDutyTimeRemaining = summary.Cycle2OffDutyResetAmount;
			if (cycle2ResetDutyTimeRemaining.CompareTo(avail) < 0)
			{
				avail = cycle2ResetDutyTimeRemaining;
				// When this limit is the binding one, used reports the log-date on-duty total
				// rather than the weekly total.
				used = summary.LogDateDutyTimeAccumulated;
				regulatorySection = REGULATORY_SECTION_CYCLE2_OFFDUTY;
			}
			if (avail.CompareTo(TimeSpan.Zero) < 0) avail = TimeSpan.Zero;
			if (string.IsNullOrEmpty(regulatorySection)) regulatorySection = REGULATORY_SECTION_WEEKLY_DUTY;
		} // method WeeklyDutySummary() 

		public override void PrepareStartOfLog(DateTime logDate, Boolean isTodaysLog, Boolean hasReturnedToWorkLocation, bool isShortHaulExceptionUsed, CanadaDeferralTypeEnum deferralType, DateTime weeklyResetStartTimestamp, bool isWeeklyResetUsed, bool isWeeklyResetUsedOverridden, bool isHaulingExplosives)
		{
			base.PrepareStartOfLog(logDate, isTodaysLog, hasReturnedToWorkLocation, isShortHaulExceptionUsed, deferralType, weeklyResetStartTimestamp, isWeeklyResetUsed, isWeeklyResetUsedOverridden, isHaulingExplosives);

			// The countdown is started only before the first event has been processed; later logs
			// keep the running value.
			if (this.Summary.ValidityTimestamp == DateTime.MinValue)
			{
				this.Summary.Cycle2OffDutyResetAmount = CYCLE2_REQUIRED_OFFDUTY_RESET;
			}
		}

		protected override void ProcessOnDuty(TimeSpan length)
		{
			// on duty time counts down the time remaining until a 24-hour off-duty period is required
			base.ProcessOnDuty(length);

			// This can go negative; WeeklyDutySummary clamps avail to zero.
			Summary.Cycle2OffDutyResetAmount -= length;
		}

		protected override void Process24HourOffDutyPeriod(TimeSpan length)
		{
			// a 24-hour off-duty period restarts the cycle two off-duty countdown
			base.Process24HourOffDutyPeriod(length);
			Summary.Cycle2OffDutyResetAmount = CYCLE2_REQUIRED_OFFDUTY_RESET;
		}

		protected override void ProcessRulesetTransition(RuleSetTypeEnum oldRuleset, RuleSetTypeEnum newRuleset)
		{
			base.ProcessRulesetTransition(oldRuleset, newRuleset);

			// Only a switch from Cycle 1 to Cycle 2 clears the counters, and today's daily total
			// is kept so the new weekly total still includes it.
			if (oldRuleset == RuleSetTypeEnum.Canadian_Cycle1 && newRuleset == RuleSetTypeEnum.Canadian_Cycle2)
			{
				Summary.DriveTimeAccumulated = TimeSpan.Zero;
				Summary.DutyTimeAccumulated = TimeSpan.Zero;
				Summary.WorkShiftTimeAccumulated = TimeSpan.Zero;
				Summary.WeeklyDutyTimeAccumulated = TimeSpan.Zero;
				ResetDailyDutyTotalsExceptCurrent();
			}
		}
	} // class Cycle2
}
