/*
 * Describes the rules that apply to one employee: home terminal time zone, driver type, primary
 * ruleset, additional and international rulesets, driving start and stop thresholds, data profile,
 * distance units and explosives permissions. All settings are read/write properties that serialize
 * as themselves. AddRuleset is the one method, and it grows the AdditionalRulesets array without
 * adding duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace QUADETOR.Shared.ProxyData
{
    [Serializable]
    [XmlTypeAttribute(Namespace = "http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public class EmployeeRule : ProxyBase
    {
        #region Data Contract Serialized Members
        TimeZoneEnum _homeTerminalTimeZone = TimeZoneEnum.EasternStandardTime;
        DriverTypeEnum _driverType = DriverTypeEnum.PropertyCarrying;
        RuleSetTypeEnum _ruleset = RuleSetTypeEnum.US60Hour;
        bool _isShortHaulException;
        bool _is34HourResetAllowed;
        decimal _drivingStartDistanceMiles = 0.5m;
        int _drivingStopTimeMinutes = 10;
        /// <summary>
        /// Null until assigned or until AddRuleset first runs. The property setter accepts any
        /// array, duplicates included, because only AddRuleset filters them.
        /// </summary>
        RuleSetTypeEnum[] _additionalRulesets;
        /// <summary>
        /// The international rulesets have no initializer, so they hold the enum's zero value until
        /// set.
        /// </summary>
        RuleSetTypeEnum _intCDRuleset;
        RuleSetTypeEnum _intUSRuleset;
        DataProfileEnum _dataProfile;
        string _distanceUnit = "";
        bool _isHaulingExplosivesAllowed;
        bool _isHaulingExplosivesDefault;
        #endregion

        #region Serialized Properties
        #region Serializable Properties
        public TimeZoneEnum HomeTerminalTimeZone
        {
            get { return _homeTerminalTimeZone; }
            set { _homeTerminalTimeZone = value; }
        }
        public DriverTypeEnum DriverType
        {
            get { return _driverType; }
            set { _driverType = value; }
        }
        /// <summary>
        /// Serialized under the element name RulesetTypeEnum, not Ruleset as in EmployeeLog.
        /// </summary>
        public RuleSetTypeEnum RulesetTypeEnum
        {
            get { return _ruleset; }
            set { _ruleset = value; }
        }
        public bool IsShortHaulException
        {
            get { return _isShortHaulException; }
            set { _isShortHaulException = value; }
        }
        public bool Is34HourResetAllowed
        {
            get { return _is34HourResetAllowed; }
            set { _is34HourResetAllowed = value; }
        }
        public decimal DrivingStartDistanceMiles
        {
            get { return _drivingStartDistanceMiles; }
            set { _drivingStartDistanceMiles = value; }
        }
        public int DrivingStopTimeMinutes
        {
            get { return _drivingStopTimeMinutes; }
            set { _drivingStopTimeMinutes = value; }
        }
        public RuleSetTypeEnum[] AdditionalRulesets
        {
            get { return _additionalRulesets; }
            set { _additionalRulesets = value; }
        }

        public RuleSetTypeEnum InternationalCDRuleset
        {
            get { return _intCDRuleset; }
            set { _intCDRuleset = value; }
        }

        public RuleSetTypeEnum InternationalUSRuleset
        {
            get { return _intUSRuleset; }
            set { _intUSRuleset = value; }
        }

        public DataProfileEnum DataProfile
        {
            get { return _dataProfile; }
            set { _dataProfile = value; }
        }

        public string DistanceUnits
        {
            get { return _distanceUnit; }
            set { _distanceUnit = value; }
        }

        public bool IsHaulingExplosivesAllowed
        {
            get { return _isHaulingExplosivesAllowed; }
            set { _isHaulingExplosivesAllowed = value; }
        }

        public bool IsHaulingExplosivesDefault
        {
            get { return _isHaulingExplosivesDefault; }
            set { _isHaulingExplosivesDefault = value; }
        }
        #endregion

        /// <summary>
        /// adds the specified ruleset(unless it already exists) to the additional rulesets
        /// allowed for this employee
        /// </summary>
        /// <param name="ruleset"></param>
        public void AddRuleset(RuleSetTypeEnum ruleset)
        {
            // Copies the current array into a list, so a null array counts as empty, then adds the
            // ruleset only if it is absent. Example: starting from [US60Hour], adding US60Hour
            // leaves the same array in place, while adding another value replaces it with a new
            // two-element array; starting from null, the result is a one-element array. The
            // primary RulesetTypeEnum is not consulted, so it can also appear here.
            List<RuleSetTypeEnum> rulesetTemp = new List<RuleSetTypeEnum>();
            if (_additionalRulesets != null)
            {
                rulesetTemp.AddRange(_additionalRulesets);
            }
            if (!rulesetTemp.Contains(ruleset))
            {
                rulesetTemp.Add(ruleset);
                // A new array is assigned rather than the old one being changed, so an array a
                // caller got earlier from AdditionalRulesets keeps its old contents.
                _additionalRulesets = rulesetTemp.ToArray();
            }
        }
        #endregion
    }
}
