/*
 * Reports, for one employee, the hours allowed against the time already used for weekly duty,
 * daily duty, driving and rest-break driving. It also records when the figures were calculated and
 * whether the short-haul exception is available. Allowed hours are plain ints. Each used time and
 * the timestamp are hidden from XML and carried by a matching XS string property through
 * TimeSpanSerializer or DateTimeSerializer.
 */
using System;
using System.Xml.Serialization;
using QUADETOR.Shared.ProxyData.Utility;

namespace QUADETOR.Shared.ProxyData
{
    [Serializable]
    [XmlTypeAttribute(Namespace = "http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public class DriverHoursAvailableSummary : ProxyBase
    {
        /// <summary>
        /// Used times default to TimeSpan.MinValue rather than zero, so an unset figure stays
        /// distinct from no time used.
        /// </summary>
        private TimeSpan _weeklyDutyTimeUsed = TimeSpan.MinValue;
        private TimeSpan _dailyDutyTimeUsed = TimeSpan.MinValue;
        private TimeSpan _drivingTimeUsed = TimeSpan.MinValue;
        private DateTime _calculationTimestamp = DateTime.MinValue;
        /// <summary>
        /// Unlike the others, this field is nullable. It stays null until a rest-break setter
        /// assigns it, and the getter reports null as TimeSpan.MinValue.
        /// </summary>
        private TimeSpan? _drivingTimeRestBreakUsed = null;

        public string EmployeeId { get; set; }
        public int WeeklyDutyHoursAllowed { get; set; }
        [XmlIgnoreAttribute]
        public TimeSpan WeeklyDutyTimeUsed
        {
            get { return _weeklyDutyTimeUsed; }
            set { _weeklyDutyTimeUsed = value; }
        }
        [XmlElementAttribute(ElementName = "WeeklyDutyTimeUsed")]
        public string WeeklyDutyTimeUsedXS
        {
            get { return TimeSpanSerializer.ToString(_weeklyDutyTimeUsed); }
            set { _weeklyDutyTimeUsed = TimeSpanSerializer.FromString(value); }
        }
        public int DailyDutyHoursAllowed { get; set; }
        [XmlIgnoreAttribute]
        public TimeSpan DailyDutyTimeUsed
        {
            get { return _dailyDutyTimeUsed; }
            set { _dailyDutyTimeUsed = value; }
        }
        [XmlElementAttribute(ElementName = "DailyDutyTimeUsed")]
        public string DailyDutyTimeUsedXS
        {
            get { return TimeSpanSerializer.ToString(_dailyDutyTimeUsed); }
            set { _dailyDutyTimeUsed = TimeSpanSerializer.FromString(value); }
        }
        public int DrivingHoursAllowed { get; set; }
        [XmlIgnoreAttribute]
        public TimeSpan DrivingTimeUsed
        {
            get { return _drivingTimeUsed; }
            set { _drivingTimeUsed = value; }
        }

        [XmlElementAttribute(ElementName = "DrivingTimeUsed")]
        public string DrivingTimeUsedXS
        {
            get { return TimeSpanSerializer.ToString(_drivingTimeUsed); }
            set { _drivingTimeUsed = TimeSpanSerializer.FromString(value); }
        }
        [XmlIgnoreAttribute]
        public DateTime CalculationTimestamp
        {
            get { return _calculationTimestamp; }
            set { _calculationTimestamp = value; }
        }
        [XmlElementAttribute(ElementName = "CalculationTimestamp")]
        public string CalculationTimestampXS
        {
            get { return DateTimeSerializer.ToString(_calculationTimestamp); }
            // Unlike the clock sync time in AuthenticationInfo, no DateTimeKind is applied after
            // parsing, so the kind is whatever DateTimeSerializer returns.
            set { _calculationTimestamp = DateTimeSerializer.FromString(value); }
        }

        public bool IsShortHaulExceptionAvailable { get; set; }

        public int DrivingHoursRestBreakAllowed { get; set; }
        [XmlIgnoreAttribute]
        public TimeSpan DrivingTimeRestBreakUsed
        {
            get { return _drivingTimeRestBreakUsed.HasValue ? _drivingTimeRestBreakUsed.Value : TimeSpan.MinValue; }
            set { _drivingTimeRestBreakUsed = value; }
        }
        [XmlElementAttribute(ElementName = "DrivingTimeRestBreakUsed")]
        public string DrivingTimeRestBreakUsedXS
        {
            // Reads through the property rather than the field, so a null rest-break time is
            // written in the same form as the other unset times that hold TimeSpan.MinValue.
            get { return TimeSpanSerializer.ToString(DrivingTimeRestBreakUsed); }
            set { _drivingTimeRestBreakUsed = TimeSpanSerializer.FromString(value); }
        }
    }
}
