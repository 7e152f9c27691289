using GARTEDOR.LogChecker.CalcEngine.Federal;
using GARTEDOR.LogChecker.CalcEngine.Canadian;

namespace GARTEDOR.LogChecker.CalcEngine
{
    /// <summary>
    /// Each call returns a new engine, and the property engines keep per-day state, so one instance
    /// should not be shared between drivers.
    /// </summary>
    public class RulesetFactory
    {
        /// <summary>
        /// Create a new calc engine with US 60 hour Passenger Carrier Ruleset.
        /// </summary>
        /// <returns>
        /// US 60 hour Passenger Carrier Ruleset.
        /// </returns>
        public static IHosRulesetCalcEngine ForUS60Passenger()
        {
            return new PassengerCarrying60Hour();
        }

        /// <summary>
        /// Create a new calc engine with US 70 hour Passenger Carrier Ruleset.
        /// </summary>
        /// <returns>
        /// US 70 hour Passenger Carrier Ruleset.
        /// </returns>
        public static IHosRulesetCalcEngine ForUS70Passenger()
        {
            return new PassengerCarrying70Hour();
        }

        /// <summary>
        /// Create a new calc engine with US 60 hour Property Carrier Ruleset.
        /// </summary>
        /// <param name="isShortHaulExceptionAllowed">
        /// Whether or not the short haul exception is available for the driver.
        /// </param>
        /// <param name="is8HourDrivingRuleEnabled">
        /// Whether or not the 8 hour driving rule is enabled.
        /// </param>
        /// <param name="is34HourResetRuleEnabled">
        /// Whether or not the resets are enabled for 34 hours.
        /// </param>
        /// <returns>
        /// US 60 hour Property Carrier Ruleset.
        /// </returns>
        public static IHosRulesetCalcEngine ForUS60Property(bool isShortHaulExceptionAllowed, bool is8HourDrivingRuleEnabled, bool is34HourResetRuleEnabled)
        {
            // The three flags go straight to the constructor; the factory does not check them
            // against each other.
            return new PropertyCarrying60Hour(isShortHaulExceptionAllowed, is8HourDrivingRuleEnabled, is34HourResetRuleEnabled);
        }

        /// <summary>
        /// Create a new calc engine with US 70 hour Property Carrier Ruleset.
        /// </summary>
        /// <param name="isShortHaulExceptionAllowed">
        /// Whether or not the short haul exception is available for the driver.
        /// </param>
        /// <param name="is8HourDrivingRuleEnabled">
        /// Whether or not the 8 hour driving rule is enabled.
        /// </param>
        /// <param name="is34HourResetRuleEnabled">
        /// Whether or not the resets are enabled for 34 hours.
        /// </param>
        /// <returns>
        /// US 70 hour Property Carrier Ruleset.
        /// </returns>
        public static IHosRulesetCalcEngine ForUS70Property(bool isShortHaulExceptionAllowed, bool is8HourDrivingRuleEnabled, bool is34HourResetRuleEnabled)
        {
            return new PropertyCarrying70Hour(isShortHaulExceptionAllowed, is8HourDrivingRuleEnabled, is34HourResetRuleEnabled);
        }

        /// <summary>
        /// Create a new calc engine with Canada Cycle 1 Ruleset.
        /// </summary>
        /// <param name="isTeamDriverPresent">
        /// Whether or not a team driver is present.
        /// </param>
        /// <returns>
        /// Canada Cycle 1 Ruleset.
        /// </returns>
        public static IHosRulesetCalcEngine ForCanadianCycle1(bool isTeamDriverPresent)
        {
            return new Cycle1(isTeamDriverPresent);
        }

        /// <summary>
        /// Create a new calc engine with Canada Cycle 2 Ruleset.
        /// </summary>
        /// <param name="isTeamDriverPresent">
        /// Whether or not a team driver is present.
        /// </param>
        /// <returns>
        /// Canada Cycle 2 Ruleset.
        /// </returns>
        public static IHosRulesetCalcEngine ForCanadianCycle2(bool isTeamDriverPresent)
        {
            return new Cycle2(isTeamDriverPresent);
        }
        
        /// <summary>
        /// Create a new calc engine with Florida 7 Day Property Carrier Ruleset.
        /// </summary>
        /// <returns>
        /// Florida 7 Day Property Carrier Ruleset.
        /// </returns>
        public static IHosRulesetCalcEngine ForFlorida7DayProperty()
        {
            // Takes no options, so its Florida engine always has short haul, the 8-hour rule and
            // the 34-hour restart turned off.
            return new Florida7DayProperty();
        }

        /// <summary>
        /// Create a new calc engine with Florida 8 Day Property Carrier Ruleset.
        /// </summary>
        /// <returns>
        /// Florida 8 Day Property Carrier Ruleset.
        /// </returns>
        public static IHosRulesetCalcEngine ForFlorida8DayProperty()
        {
            // Takes no options, so its Florida engine always has short haul, the 8-hour rule and
            // the 34-hour restart turned off.
            return new Florida8DayProperty();
        }

        /// <summary>
        /// Create a new calc engine with Florida 7 Day Passenger Carrier Ruleset.
        /// </summary>
        /// <returns>
        /// Florida 7 Day Passenger Carrier Ruleset.
        /// </returns>
        public static IHosRulesetCalcEngine ForFlorida7DayPassenger()
        {
            return new Florida7DayPassenger();
        }

        /// <summary>
        /// Create a new calc engine with Florida 8 Day Passenger Carrier Ruleset.
        /// </summary>
        /// <returns>
        /// Florida 8 Day Passenger Carrier Ruleset.
        /// </returns>
        public static IHosRulesetCalcEngine ForFlorida8DayPassenger()
        {
            return new Florida8DayPassenger();
        }

        /// <summary>
        /// Create a new calc engine with Texas Carrier Ruleset.
        /// </summary>
        /// <returns>
        /// Texas Ruleset.
        /// </returns>
        public static IHosRulesetCalcEngine ForTexas()
        {
            return new Texas();
        }
    }
}
