namespace QUADETOR.Shared.ProxyData
{
    using System;
    using System.Globalization;
    /// <summary>
    /// A period when the recording unit failed, with its failure message.
    /// </summary>
    [Serializable]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public class UnassignedEobrFailurePeriod : ProxyBase
    {
        private string _eobrId;
        private string _eobrSerialNumber;
        /// <summary>
        /// Both times default to MinValue, but the string forms below do not treat MinValue as
        /// unset.
        /// </summary>
        private DateTime _startTime = DateTime.MinValue;
        private DateTime _stopTime = DateTime.MinValue;
        private string _message;

        /// <summary>
        /// Get/set the EOBR Account Identifier.
        /// </summary>
        public string EobrIdentifier
        {
            get
            {
                return this._eobrId;
            }
            set
            {
                this._eobrId = value;
            }
        }

        /// <summary>
        /// Get/set the serial number of the unit.
        /// </summary>
        public string EobrSerialNumber
        {
            get
            {
                return this._eobrSerialNumber;
            }
            set
            {
                this._eobrSerialNumber = value;
            }
        }

        /// <summary>
        /// Get/set the start time of the unassigned driving segment.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public DateTime StartTime 
        {
            get
            {
                return this._startTime;
            }
            set
            {
                this._startTime = value;
            }
        }

        /// <summary>
        /// Get/set the start time of the unassigned driving segment in string form.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(ElementName = "StartTime")]
        public string StartTimeXS 
        {
            get
            {
                // Uses the en-US general date text under the invariant culture rather than
                // DateTimeSerializer, so it reads the same on every device, and MinValue is
                // written out as a date.
                return this._startTime.ToString("M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture);
            }
            set
            {
                // DateTime.Parse throws on a null or empty value, so a missing element fails to
                // deserialize.
                this._startTime = DateTime.Parse(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Get/set the stop time of the unassigned driving segment.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public DateTime StopTime 
        {
            get
            {
                return this._stopTime;
            }
            set
            {
                this._stopTime = value;
            }
        }
        
        /// <summary>
        /// Get/set the stop time of the unassigned driving segment in String form.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(ElementName = "StopTime")]
        public string StopTimeXS
        {
            get
            {
                // Uses the same format as StartTimeXS.
                return this._stopTime.ToString("M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture);
            }
            set
            {
                // Like StartTimeXS, this throws on an empty value instead of mapping it to
                // MinValue.
                this._stopTime = DateTime.Parse(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Get/set the failure message.
        /// </summary>
        public string Message
        {
            get { return this._message; }
            set { this._message = value; }
        }
    }
}
