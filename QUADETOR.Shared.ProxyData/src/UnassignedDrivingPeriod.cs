namespace QUADETOR.Shared.ProxyData
{
    using System;
    /// <summary>
    /// A stretch of driving the unit recorded with no driver logged in, with its end points,
    /// distance and odometer readings.
    /// </summary>
    [Serializable]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public class UnassignedDrivingPeriod : ProxyBase
    {
        private string              _eobrId;
        private string              _eobrSerialNumber;
        /// <summary>
        /// These fields have no initializers; the constructor sets their defaults.
        /// </summary>
        private DateTime            _startTime;
        private DateTime            _stopTime;
        private GpsLocation         _startLocation;
        private GpsLocation         _stopLocation;
        /// <summary>
        /// Distance is in miles, according to the property's own doc comment.
        /// </summary>
        private decimal             _distance;
        private decimal             _startOdometer;
        private decimal             _stopOdometer;

        /// <summary>
        /// The EOBR unit where this driving period was recorded.
        /// </summary>
        public string EobrIdentifier
        {
            get
            {
                return _eobrId;
            }
            set
            {
                _eobrId = value;
            }
        }

        /// <summary>
        /// Get/set the serial number of the EOBR unit.
        /// </summary>
        public string EobrSerialNumber
        {
            get
            {
                return _eobrSerialNumber;
            }
            set
            {
                _eobrSerialNumber = value;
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
                return _startTime;
            }
            set
            {
                _startTime = value;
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
                // MinValue is written as a null string, so the element is left out until a start
                // time is set.
                return QUADETOR.Shared.ProxyData.Utility.DateTimeSerializer.ToString(_startTime);
            }
            set
            {
                _startTime = QUADETOR.Shared.ProxyData.Utility.DateTimeSerializer.FromString(value);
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
                return _stopTime;
            }
            set
            {
                _stopTime = value;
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
                return QUADETOR.Shared.ProxyData.Utility.DateTimeSerializer.ToString(_stopTime);
            }
            set
            {
                _stopTime = QUADETOR.Shared.ProxyData.Utility.DateTimeSerializer.FromString(value);
            }
        }

        /// <summary>
        /// Get/set the start location of the unassigned driving segment.
        /// </summary>
        public GpsLocation StartLocation
        {
            get
            {
                // Never returns null; a null location is replaced with a new GpsLocation on first
                // read.
                if (_startLocation == null)
                {
                    _startLocation = new GpsLocation();
                }
                return _startLocation;
            }
            set
            {
                _startLocation = value;
            }
        }

        /// <summary>
        /// Get/set the stop location of the unassigned driving segment.
        /// </summary>
        public GpsLocation StopLocation
        {
            get
            {
                // Uses the same lazy creation as StartLocation.
                if (_stopLocation == null)
                {
                    _stopLocation = new GpsLocation();
                }
                return _stopLocation;
            }
            set
            {
                _stopLocation = value;
            }
        }

        /// <summary>
        /// Get/set the total distance (miles) associated with this driving segment.
        /// </summary>
        public decimal Distance
        {
            get
            {
                return _distance;
            }
            set
            {
                _distance = value;
            }
        }

        /// <summary>
        /// Get/set the start odometer of the GPS location.
        /// </summary>
        public decimal StartOdometer
        {
            get
            {
                return _startOdometer;
            }
            set
            {
                _startOdometer = value;
            }
        }

        /// <summary>
        /// Get/set the stop odometer of the GPS location.
        /// </summary>
        public decimal StopOdometer
        {
            get
            {
                return _stopOdometer;
            }
            set
            {
                _stopOdometer = value;
            }
        }

        /// <summary>
        /// Sets the defaults for a new period.
        /// </summary>
        public UnassignedDrivingPeriod() : base()
        {
            _startTime = DateTime.MinValue;
            _stopTime = DateTime.MinValue;
            _startLocation = new GpsLocation();
            _stopLocation = new GpsLocation();
            _distance = 0.0M;
            // An odometer of -1 means "no reading", so a real reading of 0 can be told apart from
            // a missing one.
            _startOdometer = -1.0M;
            _stopOdometer = -1.0M;
        }
    }
}
