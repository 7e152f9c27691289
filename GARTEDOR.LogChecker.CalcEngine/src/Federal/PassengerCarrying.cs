/*
 * Turns duty-status durations into running totals on the shared Summary for passenger-carrying
 * rules. Driving counts as on-duty time plus drive time. On-duty time restarts the off-duty
 * countdown. Off-duty and sleeper time count down toward a daily reset, which clears the daily
 * totals and starts a fresh split-sleeper tracker. Weekly reset does nothing at this level, so the
 * weekly total only clears where a subclass overrides it. Summary methods fall back to the federal
 * section numbers when the base leaves none.
 */
using System;

namespace GARTEDOR.LogChecker.CalcEngine.Federal
{
	public abstract class PassengerCarrying : FederalRulesetBase
	{
		const string REGULATORY_SECTION_WEEKLY_DUTY = "395.5(b)";
		const string REGULATORY_SECTION_DAILY_DRIVE = "395.5(a)(1)";
		const string REGULATORY_SECTION_DAILY_DUTY = "395.5(a)(2)";

		internal PassengerCarrying()
		{
		}

		public override void Initialize(TimeSpan weeklyDutyTotal, bool isShortHaulExceptionAllowed, bool isTeamDriverPresent, bool is8HourDrivingRuleEnabled, bool is34HourResetRuleEnabled)
		{
			// The short-haul flag is always passed on as false, whatever the caller requests.
			base.Initialize(weeklyDutyTotal, false, isTeamDriverPresent, is8HourDrivingRuleEnabled, is34HourResetRuleEnabled);

			// Subclasses call this first and then set their weekly limits, so any value they
			// reassign here, such as the daily limits in Texas, takes their value.
			Summary.CombinableOffDutyPeriod = SplitSleeperCombination.ForPassengerCarryingRules();
			DAILY_DRIVE_TIME_ALLOWED = new TimeSpan(10, 0, 0);
			DAILY_DUTY_TIME_ALLOWED = new TimeSpan(15, 0, 0);
			DAILY_OFFDUTY_HOURS_FOR_RESET = new TimeSpan(8, 0, 0);
		}

		public override void WeeklyDutySummary(HoursOfServiceSummary summary, out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection)
		{
			base.WeeklyDutySummary(summary, out used, out avail, out allowedHours, out regulatorySection);

			if (string.IsNullOrEmpty(regulatorySection))
			{
				regulatorySection = REGULATORY_SECTION_WEEKLY_DUTY;
			}
		}

		public override void DailyDutySummary(HoursOfServiceSummary summary, out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection)
		{
			base.DailyDutySummary(summary, out used, out avail, out allowedHours, out regulatorySection);

			if (string.IsNullOrEmpty(regulatorySection))
			{
				regulatorySection = REGULATORY_SECTION_DAILY_DUTY;
			}
		}

		public override void DailyDriveSummary(HoursOfServiceSummary summary, out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection)
		{
			base.DailyDriveSummary(summary, out used, out avail, out allowedHours, out regulatorySection);

			if (string.IsNullOrEmpty(regulatorySection))
			{
				regulatorySection = REGULATORY_SECTION_DAILY_DRIVE;
			}
		}

		protected override void CalculateDailyReset(TimeSpan length)
		{
			// DailyResetAmount can go below zero. The check below treats any value at or under
			// zero as a completed reset.
			Summary.DailyResetAmount -= length;

			// With an 8h reset, 3h off duty leaves 5h. A further 5h takes it to 0 and clears the
			// daily drive and duty totals. Any on-duty time in between restores the full 8h, so
			// the hours must be consecutive.
			if (Summary.DailyResetAmount.TotalMinutes <= 0)
			{
				Summary.DriveTimeAccumulated = TimeSpan.Zero;
				Summary.DutyTimeAccumulated = TimeSpan.Zero;

				Summary.CombinableOffDutyPeriod = SplitSleeperCombination.ForPassengerCarryingRules();
			}
		}

		protected override void CalculateWeeklyReset(TimeSpan length)
		{
			// this variant has no weekly reset so we should do nothing.
		}

		protected override void ProcessOnDuty(TimeSpan length)
		{
			Summary.DutyTimeAccumulated += length;
			Summary.WeeklyDutyTimeAccumulated += length;
			// Any on-duty or driving time restarts the full off-duty requirement for the daily
			// reset.
			Summary.DailyResetAmount = DAILY_OFFDUTY_HOURS_FOR_RESET;

			Summary.CombinableOffDutyPeriod.ProcessOnDutyTime(length);
		}

		protected override void ProcessDriveDuty(TimeSpan length)
		{
			// Driving goes through the virtual ProcessOnDuty, so overrides such as Texas also
			// apply to drive time, and the drive hours count toward the duty totals as well.
			ProcessOnDuty(length);

			Summary.DriveTimeAccumulated += length;

			Summary.CombinableOffDutyPeriod.ProcessDriveTime(length);
		}

		protected override void ProcessOffDuty(TimeSpan length)
		{
			CalculateDailyReset(length);
		}

		protected override void ProcessSleepDuty(TimeSpan length)
		{
			// The split-sleeper tracker receives the sleeper time before a completed daily reset
			// replaces it with a fresh tracker.
			Summary.CombinableOffDutyPeriod.ProcessSleeperTime(length, Summary);

			CalculateDailyReset(length);
			// This does nothing here, but it lets subclasses such as Texas count sleeper time
			// toward a weekly reset.
			CalculateWeeklyReset(length);
		}
	}
}
