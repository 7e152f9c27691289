/*
 * Texas passenger-carrying rules: 70 duty hours over 7 days, 12h of driving and 15h of duty per
 * day, and every summary labeled "TX". Unlike its parent, it adds a weekly reset after 34h of
 * consecutive off-duty or sleeper time, which clears the daily and weekly totals. Any on-duty
 * time, including driving, restarts that 34h countdown.
 */
using System;

namespace GARTEDOR.LogChecker.CalcEngine.Federal
{
	public class Texas : PassengerCarrying
	{
		const string REGULATORY_SECTION_STANDARD = "TX";

		internal Texas()
		{
			Initialize(TimeSpan.Zero, false, false, false, false);
		}

		public override void Initialize(TimeSpan weeklyDutyTotal, bool isShortHaulExceptionAllowed, bool isTeamDriverPresent, bool is8HourDrivingRuleEnabled, bool is34HourResetRuleEnabled)
		{
			// This derives directly from PassengerCarrying, so it sets its own weekly limit and
			// period. The 12h drive limit overrides the parent's 10h.
			base.Initialize(weeklyDutyTotal, false, isTeamDriverPresent, is8HourDrivingRuleEnabled, is34HourResetRuleEnabled);

			WEEKLY_DUTY_TIME_ALLOWED = new TimeSpan(70, 0, 0);
			WEEKLY_DUTY_PERIOD_DAYS = 7;
			DAILY_DRIVE_TIME_ALLOWED = new TimeSpan(12, 0, 0);
			DAILY_DUTY_TIME_ALLOWED = new TimeSpan(15, 0, 0);
			WEEKLY_OFFDUTY_HOURS_FOR_RESET = new TimeSpan(34, 0, 0);
		}

		public override void DailyDriveSummary(HoursOfServiceSummary summary, out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection)
		{
			base.DailyDriveSummary(summary, out used, out avail, out allowedHours, out regulatorySection);

			regulatorySection = REGULATORY_SECTION_STANDARD;
		}


		public override void DailyDutySummary(HoursOfServiceSummary summary, out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection)
		{
			base.DailyDutySummary(summary, out used, out avail, out allowedHours, out regulatorySection);

			regulatorySection = REGULATORY_SECTION_STANDARD;
		}


		public override void WeeklyDutySummary(HoursOfServiceSummary summary, out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection)
		{
			base.WeeklyDutySummary(summary, out used, out avail, out allowedHours, out regulatorySection);

			regulatorySection = REGULATORY_SECTION_STANDARD;
		}

		protected override void ProcessOffDuty(TimeSpan length)
		{
			// The parent counts off-duty time only toward the daily reset, so it is added to the
			// weekly countdown here. Sleeper time already reaches the weekly countdown through the
			// inherited ProcessSleepDuty.
			base.ProcessOffDuty(length);

			CalculateWeeklyReset(length);
		}

		protected override void ProcessOnDuty(TimeSpan length)
		{
			base.ProcessOnDuty(length);

			// Drive time also reaches this point through the parent's ProcessDriveDuty, so driving
			// restarts the 34h countdown too.
			Summary.WeeklyResetAmount = WEEKLY_OFFDUTY_HOURS_FOR_RESET;
		}

		protected override void CalculateWeeklyReset(TimeSpan length)
		{
			Summary.WeeklyResetAmount -= length; // reduce the out of service amount by the time taken off duty

			// With 34h required, 20h off duty leaves 14h, and any duty in between restores the
			// full 34h. Taking 34h in one stretch reaches 0, which clears every total, starts a
			// fresh split-sleeper tracker and then calls ResetDailyDutyTotals.
			if (Summary.WeeklyResetAmount.TotalMinutes <= 0)
			{
				// did the driver meet the consecutive off duty hours for the weekly reset?
				Summary.DriveTimeAccumulated = TimeSpan.Zero;
				Summary.DutyTimeAccumulated = TimeSpan.Zero;
				Summary.WeeklyDutyTimeAccumulated = TimeSpan.Zero;
				Summary.CombinableOffDutyPeriod = SplitSleeperCombination.ForPassengerCarryingRules();

				ResetDailyDutyTotals();
			}
		}
	}
}
