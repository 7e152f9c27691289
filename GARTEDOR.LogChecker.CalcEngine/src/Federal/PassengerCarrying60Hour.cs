/*
 * Passenger-carrying rules limited to 60 duty hours over 7 days. The short-haul flag is forced to
 * false, and the constructor starts with a zero weekly total and all options off.
 */
using System;

namespace GARTEDOR.LogChecker.CalcEngine.Federal
{
	public class PassengerCarrying60Hour : PassengerCarrying
	{
		internal PassengerCarrying60Hour()
		{
			Initialize(TimeSpan.Zero, false, false, false, false);
		}

		public override void Initialize(TimeSpan weeklyDutyTotal, bool isShortHaulExceptionAllowed, bool isTeamDriverPresent, bool is8HourDrivingRuleEnabled, bool is34HourResetRuleEnabled)
		{
			base.Initialize(weeklyDutyTotal, false, isTeamDriverPresent, is8HourDrivingRuleEnabled, is34HourResetRuleEnabled);
			// These are set after base.Initialize, so they are the weekly values in effect.
			WEEKLY_DUTY_TIME_ALLOWED = new TimeSpan(60, 0, 0);
			WEEKLY_DUTY_PERIOD_DAYS = 7;
		}
	}
}
