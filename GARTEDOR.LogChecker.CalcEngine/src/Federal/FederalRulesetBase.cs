/*
 * Computes used and remaining time against the weekly duty, daily duty and daily drive limits for
 * the federal rulesets. Each summary method reads one running total from the
 * HoursOfServiceSummary, reports its limit as whole hours, and returns the limit minus the used
 * time only while usage is below the limit. At or over the limit, available time stays zero. The
 * regulatory section is left null so that subclasses can supply one.
 */
using System;

namespace GARTEDOR.LogChecker.CalcEngine.Federal
{
	public abstract class FederalRulesetBase : RulesetBase
	{
		internal FederalRulesetBase()
		{
		}

		/// <summary>
		/// The limit is cast to int, so whole hours are kept and any fraction is dropped. For
		/// example, 60h 30m would report 60.
		/// </summary>
		public override void WeeklyDutySummary(HoursOfServiceSummary summary, out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection)
		{
			used = TimeSpan.Zero;
			avail = TimeSpan.Zero;
			allowedHours = (int)WEEKLY_DUTY_TIME_ALLOWED.TotalHours;
		
			regulatorySection = null;

			used = summary.WeeklyDutyTimeAccumulated;

			// With a 60h limit, 45h 30m used gives 14h 30m available, while 62h used leaves
			// available at its initial zero rather than going negative.
			if (WEEKLY_DUTY_TIME_ALLOWED.CompareTo(used) > 0)
			{
				avail = WEEKLY_DUTY_TIME_ALLOWED.Subtract(used);
			}

			if (avail.CompareTo(TimeSpan.Zero) < 0)
			{
				avail = TimeSpan.Zero;
			}
		}

		public override void DailyDutySummary(HoursOfServiceSummary summary, out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection)
		{
			used = TimeSpan.Zero;
			avail = TimeSpan.Zero;
			allowedHours = (int)DAILY_DUTY_TIME_ALLOWED.TotalHours;
			regulatorySection = null;
		
			used = summary.DutyTimeAccumulated;

			if (DAILY_DUTY_TIME_ALLOWED.CompareTo(used) > 0)
			{
				avail = DAILY_DUTY_TIME_ALLOWED.Subtract(used);
			}

			if (avail.CompareTo(TimeSpan.Zero) < 0)
			{
				avail = TimeSpan.Zero;
			}
		
		}

		public override void DailyDriveSummary(HoursOfServiceSummary summary, out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection)
		{
			used = TimeSpan.Zero;
			avail = TimeSpan.Zero;
			allowedHours = (int)DAILY_DRIVE_TIME_ALLOWED.TotalHours;

			regulatorySection = null;
			used = summary.DriveTimeAccumulated;

			if (DAILY_DRIVE_TIME_ALLOWED.CompareTo(used) > 0)
			{
				avail = DAILY_DRIVE_TIME_ALLOWED.Subtract(used);
			}

			if (avail.CompareTo(TimeSpan.Zero) < 0)
			{
				avail = TimeSpan.Zero;
			}
		}

	}
}
