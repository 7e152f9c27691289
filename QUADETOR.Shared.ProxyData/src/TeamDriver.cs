namespace QUADETOR.Shared.ProxyData
{
    using System;
    /// <summary>
    /// A team member riding with the driver for part of a log day, with the time window they were
    /// present.
    /// </summary>
    [Serializable]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public class TeamDriver : ProxyBase
    {
        private string _employeeCode;
        private string _employeeId;
        private string _displayName;
        /// <summary>
        /// MinValue at either end means the window is open on that side; see IsActiveAtStartOfDay
        /// and IsActiveAtEndOfDay.
        /// </summary>
        private DateTime _startTime = DateTime.MinValue;
        private DateTime _endTime = DateTime.MinValue;

        /// <summary>
        /// Get/set the start time.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.DateTime StartTime
        {
            get { return this._startTime; }
            set { this._startTime = value; }
        }

        /// <summary>
        /// Get/set the start time as a string.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(ElementName = "StartTime")]
        public string StartTimeXS
        {
            get { return QUADETOR.Shared.ProxyData.Utility.DateTimeSerializer.ToString(this._startTime); }
            set { this._startTime = QUADETOR.Shared.ProxyData.Utility.DateTimeSerializer.FromString(value); }
         }

        /// <summary>
        /// Get/set the end time.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.DateTime EndTime
        {
            get { return this._endTime; }
            set { this._endTime = value; }
        }

        /// <summary>
        /// Get/set the end time as a string
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(ElementName = "EndTime")]
        public string EndTimeXS
        {
            // Like StartTimeXS, this uses DateTimeSerializer.
            get { return QUADETOR.Shared.ProxyData.Utility.DateTimeSerializer.ToString(this._endTime); }
            // Reads the same format that StartTimeXS reads.
            set { this._endTime = QUADETOR.Shared.ProxyData.Utility.DateTimeSerializer.FromString(value); }
        }

        /// <summary>
        /// Employee Code
        /// </summary>
        public string EmployeeCode
        {
            get
            {
                return this._employeeCode;
            }
            set
            {
                this._employeeCode = value;
            }
        }
        
        /// <summary>
        /// Employee ID
        /// </summary>
        public string EmployeeId
        {
            get
            {
                return this._employeeId;
            }
            set
            {
                this._employeeId = value;
            }
        }

        /// <summary>
        /// Display Name
        /// </summary>
        public string DisplayName
        {
            get
            {
                return this._displayName;
            }
            set
            {
                this._displayName = value;
            }
        }
        
        /// <summary>
        /// indicates whether or not this team driver was active at the start of the day
        /// where the log belonged to.
        /// </summary>
        public bool IsActiveAtStartOfDay
        {
            get
            {
                bool bActive = false;
                // No start time means the driver was present from the start of the day; a start at
                // exactly midnight counts the same way.
                if (_startTime == DateTime.MinValue)
                {
                    bActive = true;
                }
                else
                {
                    bActive = (_startTime.TimeOfDay == TimeSpan.Zero);
                }

                return (bActive);
            }
        }

        /// <summary>
        /// indicates whether or not this team driver was active at the end of the day
        /// where the log belonged to.
        /// </summary>
        public bool IsActiveAtEndOfDay
        {
            get
            {
                bool bActive = false;
                // No end time, or an end at exactly midnight, counts as still present when the day
                // ends.
                if (_endTime == DateTime.MinValue)
                {
                    bActive = true;
                }
                else
                {
                    bActive = (_endTime.TimeOfDay == TimeSpan.Zero);
                }

                return (bActive);
            }
        }
   }
}
