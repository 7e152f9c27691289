#region Namespace imports

using System;

#endregion

namespace GARTEDOR.LogChecker.CalcEngine.Federal
{
    public class PropertyCarrying60Hour : PropertyCarrying
    {
        #region Constructors

        /// <summary>
        /// Initialize the calculation engine with default values.
        /// </summary>
        /// <param name="isShortHaulExceptionAllowed">Use policy and union to initialize</param>
        /// <param name="is8HourDrivingRuleEnabled">480 minute driving\thirty minute break rule in effect</param>
        /// <param name="is34HourResetRuleEnabled">34-hour restart rule in effect</param>
        internal PropertyCarrying60Hour(bool isShortHaulExceptionAllowed, bool is8HourDrivingRuleEnabled, bool is34HourResetRuleEnabled) :
            base()
        {
            // The team-driver flag is always false here, and the weekly total starts at zero.
            Initialize(TimeSpan.Zero, isShortHaulExceptionAllowed, false, is8HourDrivingRuleEnabled, is34HourResetRuleEnabled);
        }

        #endregion

        #region Public methods

        public override void Initialize(TimeSpan weeklyDutyTotal, bool isShortHaulExceptionAllowed,
            bool isTeamDriverPresent, bool is8HourDrivingRuleEnabled, bool is34HourResetRuleEnabled)
        {
            base.Initialize(weeklyDutyTotal, isShortHaulExceptionAllowed, isTeamDriverPresent,
                is8HourDrivingRuleEnabled, is34HourResetRuleEnabled);
            // Set after base.Initialize, so these 60-hour / 7-day values are the ones that remain.
            base.WEEKLY_DUTY_TIME_ALLOWED = new TimeSpan(60, 0, 0);
            base.WEEKLY_DUTY_PERIOD_DAYS = 7;
        }

        #endregion
    }
}
