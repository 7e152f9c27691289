/*
 * Applies the 60-hour, 7-day passenger-carrying limits, with 10h of driving and 15h of duty per
 * day, and labels every summary with "FL7" instead of a federal section number. The constructor
 * runs the inherited 60-hour Initialize, with a zero weekly total and all options off.
 */
using System;

namespace GARTEDOR.LogChecker.CalcEngine.Federal
{
	public class Florida7DayPassenger : PassengerCarrying60Hour
	{
		const string REGULATORY_SECTION_STANDARD = "FL7";
		internal Florida7DayPassenger()
		{
			Initialize(TimeSpan.Zero, false, false, false, false);
		}


		public override void DailyDriveSummary(HoursOfServiceSummary summary, out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection)
		{
			base.DailyDriveSummary(summary, out used, out avail, out allowedHours, out regulatorySection);

			// The label is assigned after the base call, so it replaces the section that
			// PassengerCarrying would otherwise supply.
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
	}
}
