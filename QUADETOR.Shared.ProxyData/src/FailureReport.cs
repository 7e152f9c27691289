/*
 * Records one failure: a category, a start and stop time, and a message. Each time is kept in one
 * DateTime field exposed two ways: as a DateTime hidden from XML, and as a DateTimeSerializer
 * string that XML uses under the plain element name. Both times default to DateTime.MinValue until
 * set.
 */
using System;
using System.Xml.Serialization;
using QUADETOR.Shared.ProxyData.Utility;

namespace QUADETOR.Shared.ProxyData
{
    [Serializable]
    [XmlTypeAttribute(Namespace = "http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public class FailureReport : ProxyBase
    {
        #region FIELDS
        private FailureCategory _category;
        private DateTime _startTime = DateTime.MinValue;
        private DateTime _stopTime = DateTime.MinValue;
        private string _message;
        #endregion

        #region PROPERTIES
        public FailureCategory Category
        {
            get { return _category; }
            set { _category = value; }
        }

        [XmlIgnore]
        public DateTime StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }

        /// <summary>
        /// The XML element keeps the name StartTime, so the serialized name matches the DateTime
        /// property while the value goes through DateTimeSerializer.
        /// </summary>
        [XmlElement(ElementName = "StartTime")]
        public string StartTimeXS
        {
            get { return DateTimeSerializer.ToString(_startTime); }
            set { _startTime = DateTimeSerializer.FromString(value); }
        }

        [XmlIgnore]
        public DateTime StopTime
        {
            get { return _stopTime; }
            set { _stopTime = value; }
        }

        [XmlElement(ElementName = "StopTime")]
        public string StopTimeXS
        {
            get { return DateTimeSerializer.ToString(_stopTime); }
            set { _stopTime = DateTimeSerializer.FromString(value); }
        }

        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }
        #endregion
    }
}
