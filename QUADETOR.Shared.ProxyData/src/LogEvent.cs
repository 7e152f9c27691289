namespace QUADETOR.Shared.ProxyData
{
    using System;
    /// <summary>
    /// Duty-status entry of a log. Only the string StartTimeXS goes to XML, so StartTime reaches
    /// the server in the DateTimeSerializer format.
    /// </summary>
    [Serializable]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public class LogEvent : ProxyBase
    {
        
        private bool _isStartTimeValidated;

        private RuleSetTypeEnum _rulesetTypeEnum;

        /// <summary>
        /// DateTime.MinValue means "no start time" and is written to XML as a null string, so the
        /// StartTime element is left out.
        /// </summary>
        private System.DateTime _startTime = System.DateTime.MinValue;

        /// <summary>
        /// A new event defaults to OffDuty, not to DutyStatusEnum.Null.
        /// </summary>
        private DutyStatusEnum _dutyStatusEnum = QUADETOR.Shared.ProxyData.DutyStatusEnum.OffDuty;

        private Location _location = new Location();
        
        /// <summary>
        /// Get/set the activity start date and time.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.DateTime StartTime {
            get {
                return this._startTime;
            }
            set {
                this._startTime = value;
            }
        }

        /// <summary>
        /// Get/set the activity start time as a string.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(ElementName="StartTime")]
        public string StartTimeXS {
            get {
                // Kept out of the XML as a DateTime; this string form is what XmlSerializer reads
                // and writes under the StartTime element.
                return QUADETOR.Shared.ProxyData.Utility.DateTimeSerializer.ToString(this._startTime);
            }
            set {
                // An empty or missing element reads back as DateTime.MinValue, so an unset time
                // survives a round trip.
                _startTime = QUADETOR.Shared.ProxyData.Utility.DateTimeSerializer.FromString(value);
            }
        }
        
        /// <summary>
        /// Get/set the duty status enumeration.
        /// </summary>
        public DutyStatusEnum DutyStatusEnum
        {
            get
            {
                return this._dutyStatusEnum;
            }
            set
            {
                this._dutyStatusEnum = value;
            }
        }

        /// <summary>
        /// Get/set the Location object.
        /// </summary>
        public Location Location
        {
            get { 
                // Never hands back null: a null set through the setter or left by deserialization
                // is replaced here with a new Location on first read.
                if (_location == null) {
                    _location = new Location();
                }
                return _location; 
            }
            set { _location = value; }
        }

        /// <summary>
        /// indicates whether or not the start time of this log event was adjusted 
        /// to be maintained in some sort of order.  This was done at the request of
        /// DOT investigators, where if the adjustment wasn't done, the event wouldn't
        /// appear in the listing of logs since the DOT rule parser requires time order.
        /// </summary>
        public bool IsStartTimeValidated
        {
            get
            {
                return this._isStartTimeValidated;
            }
            set
            {
                this._isStartTimeValidated = value;
            }
        }

        /// <summary>
        /// Has no XML attribute, so it is serialized under its own name as the enum member name.
        /// </summary>
        public RuleSetTypeEnum RulesetType
        {
            get
            {
                return _rulesetTypeEnum;
            }

            set
            {
                _rulesetTypeEnum = value;
            }
        }
    }
}
