/*
 * Holds a signed-in driver's profile: credentials, home terminal time zone, driver type, the
 * active hours-of-service ruleset, driving-detection thresholds, and the list of rulesets the
 * driver may choose from. The setters for the international US and Canadian rulesets each refuse
 * the other country's rulesets. The query methods combine the active ruleset, those two
 * international slots and the available list to decide whether cross-border driving or Canadian
 * rules can be offered. Authentication is derived from whether credentials are set, and CompanyKey
 * stays at -1 until assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.Shared.ProxyData;

namespace QUADETOR.UI.Controller.Share
{
    public class User
    {
        public User()
        {
        }

        /// <summary>
        /// IsAuthenticated is derived only from this field, so assigning null makes it report
        /// false.
        /// </summary>
        private LoginCredentials _credentials;

        public LoginCredentials Credentials
        {
            get { return _credentials; }
            set { _credentials = value; }
        }

        private TimeZoneEnum _homeTerminalTimeZone;

        public TimeZoneEnum HomeTerminalTimeZone
        {
            get { return _homeTerminalTimeZone; }
            set { _homeTerminalTimeZone = value; }
        }

        private DriverTypeEnum _driverType;

        public DriverTypeEnum DriverType
        {
            get { return _driverType; }
            set { _driverType = value; }
        }

        private RuleSetTypeEnum _ruleset;
        public RuleSetTypeEnum RulesetTypeEnum
        {
            get { return _ruleset; }
            set { _ruleset = value; }
        }
        /// <summary>
        /// Defaults to true until the profile sets it otherwise, as does the 34-hour reset flag
        /// below.
        /// </summary>
        private bool _isShortHaulException = true;
        public bool IsShortHaulException
        {
            get { return _isShortHaulException; }
            set { _isShortHaulException = value; }
        }
        private bool _is34HourResetAllowed = true;
        public bool Is34HourResetAllowed
        {
            get { return _is34HourResetAllowed; }
            set { _is34HourResetAllowed = value; }
        }
        /// <summary>
        /// Defaults to half a mile until configured.
        /// </summary>
        private decimal _drivingStartDistanceMiles = 0.5M;
        public decimal DrivingStartDistanceMiles
        {
            get { return _drivingStartDistanceMiles; }
            set { _drivingStartDistanceMiles = value; }
        }
        /// <summary>
        /// Defaults to 10 minutes until configured.
        /// </summary>
        private int _drivingStopTimeMinutes = 10;
        public int DrivingStopTimeMinutes
        {
            get { return _drivingStopTimeMinutes; }
            set { _drivingStopTimeMinutes = value; }
        }

        private DrivingNotificationTypeEnum _drivingNotificationTypeEnum;
        public DrivingNotificationTypeEnum DrivingNotificationTypeEnum
        {
            get { return _drivingNotificationTypeEnum; }
            set { _drivingNotificationTypeEnum = value; }
        }

        /// <summary>
        /// Starts as Null, meaning no international US ruleset; IsInternationalDrivingAllowed needs
        /// both this and the Canadian slot to be non-Null.
        /// </summary>
        private RuleSetTypeEnum _intUSRuleset = RuleSetTypeEnum.Null;
        public RuleSetTypeEnum InternationalUSRuleset
        {
            get { return _intUSRuleset; }
            set 
            {
                // Only the two Canadian cycles are refused; Null and any other value are accepted.
                // A refused value throws before assignment, so the previous ruleset is kept.
                if (value == RuleSetTypeEnum.Canadian_Cycle1 || value == RuleSetTypeEnum.Canadian_Cycle2)
                {
                    throw new ApplicationException(String.Format("International US Ruleset can not be set to '{0}'", value));
                }
                _intUSRuleset = value; 
            }
        }

        private RuleSetTypeEnum _intCanadianRuleset = RuleSetTypeEnum.Null;
        public RuleSetTypeEnum InternationalCDRuleset
        {
            get { return _intCanadianRuleset; }
            set 
            {
                // Mirrors the US setter: only US70Hour and US60Hour are refused, and the old value
                // survives the exception.
                if (value == RuleSetTypeEnum.US70Hour || value == RuleSetTypeEnum.US60Hour) 
                {
                    throw new ApplicationException(String.Format("International Canadian Ruleset can not be set to '{0}'", value));
                }
                _intCanadianRuleset = value; 
            }
        }

        /// <summary>
        /// Starts empty, but the public setter can replace it with null, which AddRuleset and the
        /// availability queries all tolerate.
        /// </summary>
        private List<RuleSetTypeEnum> _availableRulesets = new List<RuleSetTypeEnum>();

        public List<RuleSetTypeEnum> AvailableRulesets
        {
            get { return _availableRulesets; }
            set { _availableRulesets = value; }
        }

        /// <summary>
        /// True only when both international slots are set and the active ruleset is one of the
        /// four US or Canadian rulesets; with both slots set but another active ruleset, the result
        /// is false.
        /// </summary>
        public bool IsInternationalDrivingAllowed()
        {
            bool returnValue = false;

            if (_intCanadianRuleset != RuleSetTypeEnum.Null
                && _intUSRuleset != RuleSetTypeEnum.Null
                && (_ruleset == RuleSetTypeEnum.US70Hour
                || _ruleset == RuleSetTypeEnum.US60Hour
                || _ruleset == RuleSetTypeEnum.Canadian_Cycle1
                || _ruleset == RuleSetTypeEnum.Canadian_Cycle2))
                returnValue = true;

            return returnValue;
        }

        public bool IsHaulingExplosivesAllowed
        {
            get;
            set;
        }

        public bool IsHaulingExplosivesDefault
        {
            get;
            set;
        }

        public bool IsAuthenticated
        {
            get { return _credentials != null; }
        }

        /// <summary>
        /// Recreates the list if it was set to null and skips duplicates, so adding US70Hour twice
        /// leaves one entry.
        /// </summary>
        public void AddRuleset(RuleSetTypeEnum ruleset)
        {
            if (AvailableRulesets == null)
                AvailableRulesets = new List<RuleSetTypeEnum>();

            if (!AvailableRulesets.Contains(ruleset))
                AvailableRulesets.Add(ruleset);
        }

        /// <summary>
        /// Scans the whole list; [US60Hour, Canadian_Cycle2] gives true, [US70Hour, US60Hour] gives
        /// false, and a null or empty list gives false.
        /// </summary>
        public bool AreBothInternationalRulesetsAvailable()
        {
            bool us = false;
            bool canadian = false;

            if (AvailableRulesets != null && AvailableRulesets.Count > 0)
            {
                foreach(RuleSetTypeEnum ruleset in AvailableRulesets)
                {
                    if ((ruleset == RuleSetTypeEnum.US70Hour
                        || ruleset == RuleSetTypeEnum.US60Hour))
                    {
                        us = true;
                    }

                    if ((ruleset == RuleSetTypeEnum.Canadian_Cycle1
                        || ruleset == RuleSetTypeEnum.Canadian_Cycle2))
                    {
                        canadian = true;
                    }                  
                }
            }

            return us && canadian;
        }

        /// <summary>
        /// Stops at the first Canadian cycle found; a null or empty list yields false.
        /// </summary>
        public bool IsCanadianRulesetAvailable()
        {
            bool canadianRuleset = false;

            if (AvailableRulesets != null && AvailableRulesets.Count > 0)
            {
                foreach (RuleSetTypeEnum ruleset in AvailableRulesets)
                {
                    if ((ruleset == RuleSetTypeEnum.Canadian_Cycle1
                        || ruleset == RuleSetTypeEnum.Canadian_Cycle2))
                    {
                        canadianRuleset = true;
                        break;
                    }
                }
            }

            return canadianRuleset;
        }

        private int _companyKey = -1;
        public int CompanyKey
        {
            get { return _companyKey; }
            set { _companyKey = value; }
        }
    }
}
