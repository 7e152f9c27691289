/*
 * Represents one employee's log for a log date: its duty status events, team drivers, vehicle and
 * shipment text, failure reports, ruleset, driver type, and the timestamps and distance recorded
 * on the mobile side. Date/times are hidden from XML and carried by XS string properties through
 * DateTimeSerializer; the other members serialize as themselves. MobileDerivedDistance is a
 * method, so XmlSerializer does not write it, and it recomputes a distance from the events on each
 * call instead of storing one.
 */
using System;
using System.Xml.Serialization;
using QUADETOR.Shared.ProxyData.Utility;

namespace QUADETOR.Shared.ProxyData
{
    [Serializable]
    [XmlTypeAttribute(Namespace = "http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public class EmployeeLog : ProxyBase
    {
        #region Data Contract Serialized Members

        #region Private Data Members
        /// <summary>
        /// DateTime.MinValue marks a timestamp as not set. MobileDerivedDistance checks
        /// MobileStartTimestamp against it.
        /// </summary>
        DateTime _logDate = DateTime.MinValue;
        string _employeeId;
        decimal _totalLogDistance = 0.0m;
        DriverTypeEnum _driverType = DriverTypeEnum.PropertyCarrying;
        RuleSetTypeEnum _ruleset = RuleSetTypeEnum.US60Hour;
        /// <summary>
        /// The three lists are created with the instance, so a new or deserialized log that lacks
        /// these elements still has empty lists. The setters, however, accept null.
        /// </summary>
        LogEventList _logEventList = new LogEventList();
        bool _hasReturnedToLocation;
        TimeZoneEnum _timezone = TimeZoneEnum.EasternStandardTime;
        TeamDriverList _teamDriverList = new TeamDriverList();

        DateTime _mobileStartTimestamp = DateTime.MinValue;
        DateTime _mobileEndTimestamp = DateTime.MinValue;
        decimal _mobileRecordedDistance = 0.0m;
        string _mobileEobrId;

        string _tractorNumbers;
        string _trailerNumbers;
        string _shipmentInfo;

        FailureReportList _timeSyncFailureList = new FailureReportList();
        FailureReportList _eobrFailureList = new FailureReportList();

        bool _isShortHaulExceptionUsed;
        DateTime _weeklyResetStartTimestamp = DateTime.MinValue;

        CanadaDeferralTypeEnum _canadaDeferralType;
        bool _isHaulingExplosives;

        bool _isWeeklyResetUsed;
        /// <summary>
        /// Stored independently of IsWeeklyResetUsed; nothing in this class combines the two flags.
        /// </summary>
        bool _isWeeklyResetUsedOverridden;
        #endregion

        #endregion

        #region Serialization Properties
        public string EmployeeId
        {
            get { return _employeeId; }
            set { _employeeId = value; }
        }

        [XmlIgnoreAttribute]
        public DateTime LogDate
        {
            get { return _logDate; }
            set { _logDate = value; }
        }
        [XmlElementAttribute(ElementName = "LogDate")]
        public string LogDateXS
        {
            get { return DateTimeSerializer.ToString(_logDate); }
            set { _logDate = DateTimeSerializer.FromString(value); }
        }

        public decimal TotalLogDistance
        {
            get { return _totalLogDistance; }
            set { _totalLogDistance = value; }
        }

        public bool HasReturnedToLocation
        {
            get { return _hasReturnedToLocation; }
            set { _hasReturnedToLocation = value; }
        }

        public DriverTypeEnum DriverType
        {
            get { return _driverType; }
            set { _driverType = value; }
        }

        public RuleSetTypeEnum Ruleset
        {
            get { return _ruleset; }
            set { _ruleset = value; }
        }

        /// <summary>
        /// The list can be replaced, even with null; MobileDerivedDistance checks for null before
        /// reading it.
        /// </summary>
        public LogEventList LogEventList
        {
            get { return _logEventList; }
            set { _logEventList = value; }
        }

        public TimeZoneEnum Timezone
        {
            get { return _timezone; }
            set { _timezone = value; }
        }

        public TeamDriverList TeamDriverList
        {
            get { return _teamDriverList; }
            set { _teamDriverList = value; }
        }

        [XmlIgnoreAttribute]
        public DateTime MobileStartTimestamp
        {
            get { return _mobileStartTimestamp; }
            set { _mobileStartTimestamp = value; }
        }
        [XmlElementAttribute(ElementName = "MobileStartTimestamp")]
        public string MobileStartTimestampXS
        {
            get { return DateTimeSerializer.ToString(_mobileStartTimestamp); }
            set { _mobileStartTimestamp = DateTimeSerializer.FromString(value); }
        }

        [XmlIgnoreAttribute]
        public DateTime MobileEndTimestamp
        {
            get { return _mobileEndTimestamp; }
            set { _mobileEndTimestamp = value; }
        }
        [XmlElementAttribute(ElementName = "MobileEndTimestamp")]
        public string MobileEndTimestampXS
        {
            get { return DateTimeSerializer.ToString(_mobileEndTimestamp); }
            set { _mobileEndTimestamp = DateTimeSerializer.FromString(value); }
        }

        /// <summary>
        /// Stored separately from MobileDerivedDistance, and neither one updates the other.
        /// </summary>
        public decimal MobileRecordedDistance
        {
            get { return _mobileRecordedDistance; }
            set { _mobileRecordedDistance = value; }
        }

        public string MobileEobrIdentifier
        {
            get { return _mobileEobrId; }
            set { _mobileEobrId = value; }
        }

        /// <summary>
        /// Sums the odometer span of each Driving event that starts at or after
        /// MobileStartTimestamp and has both readings above zero. Example: with
        /// MobileStartTimestamp at 09:00, a Driving event at 08:00 reading 1000 to 1050 is skipped,
        /// a Driving event at 10:00 reading 1050 to 1120 adds 70, and any non-driving event is
        /// ignored, giving 70.
        /// </summary>
        public decimal MobileDerivedDistance()
        {
            decimal meterDistance = 0.0m;
            // Returns 0 without looking at any event when the mobile start time was never set, the
            // list is null, or the list holds no events.
            if (MobileStartTimestamp != DateTime.MinValue && this.LogEventList != null && this.LogEventList.LogEvents.Length > 0)
            {
                foreach (LogEvent evt in this.LogEventList.LogEvents)
                {
                    if (evt.DutyStatusEnum == DutyStatusEnum.Driving)
                    {
                        // CompareTo >= 0 includes an event that starts exactly at
                        // MobileStartTimestamp. A zero reading at either end drops the whole
                        // event, so a missing odometer value adds nothing rather than a full
                        // reading.
                        if (evt.StartTime.CompareTo(MobileStartTimestamp) >= 0 && evt.Location.OdometerReading > 0 && evt.Location.EndOdometerReading > 0)
                        {
                            // Nothing checks the order of the two readings; the signed difference
                            // is added.
                            meterDistance += evt.Location.EndOdometerReading - evt.Location.OdometerReading;
                        }
                    }
                }
            }
            return meterDistance;
        }

        /// <summary>
        /// Vehicle numbers and shipment text are single free-form strings that are not parsed here;
        /// they stay null until assigned.
        /// </summary>
        public string TractorNumbers
        {
            get { return _tractorNumbers; }
            set { _tractorNumbers = value; }
        }
        public string TrailerNumbers
        {
            get { return _trailerNumbers; }
            set { _trailerNumbers = value; }
        }
        public string ShipmentInformation
        {
            get { return _shipmentInfo; }
            set { _shipmentInfo = value; }
        }

        public FailureReportList TimeSyncFailureList
        {
            get { return _timeSyncFailureList; }
            set { _timeSyncFailureList = value; }
        }

        public FailureReportList EobrFailureList
        {
            get { return _eobrFailureList; }
            set { _eobrFailureList = value; }
        }

        public bool IsShortHaulExceptionUsed
        {
            get { return _isShortHaulExceptionUsed; }
            set { _isShortHaulExceptionUsed = value; }
        }

        /// <summary>
        /// This field has no initializer, so it holds the enum's zero value until set.
        /// </summary>
        public CanadaDeferralTypeEnum CanadaDeferralType
        {
            get { return _canadaDeferralType; }
            set { _canadaDeferralType = value; }
        }

        /// <summary>
        /// Carried in XML under WeeklyResetStartTimestamp like the other timestamps, and left at
        /// MinValue unless assigned.
        /// </summary>
        [XmlIgnoreAttribute]
        public DateTime WeeklyResetStartTimestamp
        {
            get { return _weeklyResetStartTimestamp; }
            set { _weeklyResetStartTimestamp = value; }
        }
        [XmlElementAttribute(ElementName = "WeeklyResetStartTimestamp")]
        public string WeeklyResetStartTimestampXS
        {
            get { return DateTimeSerializer.ToString(_weeklyResetStartTimestamp); }
            set { _weeklyResetStartTimestamp = DateTimeSerializer.FromString(value); }
        }

        public bool IsHaulingExplosives
        {
            get { return _isHaulingExplosives; }
            set { _isHaulingExplosives = value; }
        }

        public bool IsWeeklyResetUsed
        {
            get { return _isWeeklyResetUsed; }
            set { _isWeeklyResetUsed = value; }
        }

        public bool IsWeeklyResetUsedOverridden
        {
            get { return _isWeeklyResetUsedOverridden; }
            set { _isWeeklyResetUsedOverridden = value; }
        }
        #endregion
    }
}
