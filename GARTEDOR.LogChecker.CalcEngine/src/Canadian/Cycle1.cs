using System;

namespace GARTEDOR.LogChecker.CalcEngine.Canadian
{
	///<summary>
	///Canadian Cycle One Rules for Hours of Service Calculation. This class implements
	///the Canadian regulations for a 70-hour, 7-day cycle with a reset of 36-hours off-duty.
	///</summary>
	public class Cycle1 : RulesetBaseCanadian
	{
		private const string WEEKLY_DUTY_REGULATORY_SECTION = "(26)";
		private const int AUDIT_PERIOD_DAYS = 14;

		///<summary>
		///Canadian Cycle One Rules for Hours of Service Calculation.
		///</summary>
		internal Cycle1(bool isTeamDriverPresent)
		{
			Initialize(TimeSpan.Zero, false /* short haul exception */, isTeamDriverPresent, false /* 8-hour drive exception */, false /* 34-hour reset exception */);
		}

		public override void Initialize(TimeSpan weeklyDutyTotal, bool isShortHaulExceptionAllowed, bool isTeamDriverPresent, bool is8HourDrivingRuleEnabled, bool is34HourResetRuleEnabled)
		{
			base.Initialize(weeklyDutyTotal, isShortHaulExceptionAllowed, isTeamDriverPresent, is8HourDrivingRuleEnabled, is34HourResetRuleEnabled);

			WEEKLY_DUTY_TIME_ALLOWED = new TimeSpan(70, 0, 0);
			WEEKLY_DUTY_PERIOD_DAYS = 7;
			WEEKLY_OFFDUTY_HOURS_FOR_RESET = new TimeSpan(36, 0, 0);
		}

		public override DateTime DateOfAuditPeriodStart(DateTime fromEndingDate)
		{
			// Cycle 1 uses a fixed 14-day audit period that goes 14 days back from the end date,
			// instead of the 7-day cycle length.
			return fromEndingDate.AddDays(AUDIT_PERIOD_DAYS * -1);
		}

		public override void WeeklyDutySummary(HoursOfServiceSummary summary, out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection)
		{
			base.WeeklyDutySummary(summary, out used, out avail, out allowedHours, out regulatorySection);

			// The weekly section is used only when the base class found no off-duty limit to be
			// the binding one.
			if (string.IsNullOrEmpty(regulatorySection)) regulatorySection = WEEKLY_DUTY_REGULATORY_SECTION;
		} // method WeeklyDutySummary() 

	} // class Cycle1
}
