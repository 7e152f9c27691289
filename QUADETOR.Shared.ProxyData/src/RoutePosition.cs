namespace QUADETOR.Shared.ProxyData
{
    using System;
    /// <summary>
    /// One GPS fix from the recording unit, with odometer and load state.
    /// </summary>
    [Serializable]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public class RoutePosition : ProxyBase
    {
        private string _eobrId;
        private string _eobrSerialNumber;
        private bool _isUnladen;
        /// <summary>
        /// MinValue marks an empty position; IsEmpty tests only this field, so a position with
        /// coordinates but no timestamp still counts as empty.
        /// </summary>
        private DateTime _timestampUtc = DateTime.MinValue;
        private decimal _latitudeDeg = 0.0M;
        private decimal _longitudeDeg = 0.0M;
        private decimal _odometer = 0.0M;

        public RoutePosition () : base()
        {
        }

        /// <summary>
        /// Get/set the ID of the EOBR unit where this route position was recorded.
        /// </summary>
        public string EobrId 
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
        /// Get/set the serial number of the EOBR unit where this route position was recorded.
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
        /// Get/set the GPS timestamp in UTC time.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public DateTime GpsTimestamp
        {
            get
            {
                return this._timestampUtc;
            }
            set
            {
                this._timestampUtc = value;
            }
        }

        /// <summary>
        /// Get/set the GPS timestamp in UTC time as a string.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(ElementName = "GpsTimestamp")]
        public String GpsTimestampXS
        {
            get 
            {
                return QUADETOR.Shared.ProxyData.Utility.DateTimeSerializer.ToString(this._timestampUtc);
            }
            set
            {
                _timestampUtc = QUADETOR.Shared.ProxyData.Utility.DateTimeSerializer.FromString(value);
            }
        }        

        /// <summary>
        /// Get/set the latitude in decimal degrees.
        /// </summary>
        public decimal GpsLatitude
        {
            get
            {
                return this._latitudeDeg;
            }
            set
            {
                this._latitudeDeg = value;
            }
        }

        /// <summary>
        /// Get/set the longitude in decimal degrees.
        /// </summary>
        public decimal GpsLongitude
        {
            get
            {
                return this._longitudeDeg;
            }
            set
            {
                this._longitudeDeg = value;
            }
        }

        /// <summary>
        /// Get/set the odometer reading when this route position was reported.
        /// </summary>
        public decimal Odometer
        {
            get
            {
                return this._odometer;
            }
            set
            {
                this._odometer = value;
            }
        }

        /// <summary>
        /// Get/set whether or not the unit is unladen (i.e. unloaded) when this
        /// route position was reported.
        /// </summary>
        public bool IsUnladen
        {
            get
            {
                return this._isUnladen;
            }
            set
            {
                this._isUnladen = value;
            }
        }

        /// <summary>
        /// Convert a value read from GPS media (e.g. the Garmin 18x) to a decimal that can be used
        /// to determine the heading of this route position.  This is simply multiplying the given
        /// decimal value by negative 1 (-1) if the given direction is 'W/w' or 'S/s'.  Anything else
        /// will simply take the decimal value as it was given.
        /// </summary>
        /// <param name="val">Value read from GPS media.</param>
        /// <param name="direction">Direction associated with the value.</param>
        /// <returns>Decimal value of the direction.</returns>
        /// <remarks>
        /// It is the GPS media's responsibility (e.g. Garmin 18x) to determine whether or not 
        /// to negate the value of latitude and longitude (e.g. if 'W/w' or 'S/s' heading is reported).
        /// </remarks>
        public static decimal ToDecimalDegrees(decimal val, char direction)
        {
            // Only positive values are negated. A value that is already negative or zero is
            // returned as is, so a signed input is never flipped twice.
            decimal retVal = val;
            if (val > 0.0M)
            {
                if ((direction == 'W') || (direction == 'S') ||
                    (direction == 'w') || (direction == 's'))
                {
                    retVal *= -1.0M;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Convert a decimal value to DD:MM:SS format.
        /// </summary>
        /// <param name="decimalDegreeValue">Value to convert.</param>
        /// <returns>String value of decimal degree value.</returns>
        public static string ToDMS(decimal decimalDegreeValue)
        {
            // The cast truncates toward zero: 45.9 gives 45 and -45.9 gives -45.
            int deg = (int)decimalDegreeValue;
 
            int minutes = 0;
            int seconds = 0;
 
            // Negative values use the size of the fraction, so minutes and seconds stay positive
            // and only the degrees carry the sign; -45.5 gives "-45:30:00".
            if (decimalDegreeValue != 0.0M)
            {
                //
                // Find the fractional part of the degrees value
                //
                decimal diffValue = Math.Abs(decimalDegreeValue - deg);
 
                // The fraction is turned into whole seconds, truncated. For 45.5125 the fraction
                // 0.5125 gives 1845 s, which is 30 min 45 s, so the result is "45:30:45".
                int tempSeconds = (int)(diffValue * 3600M);
 
                minutes = tempSeconds / 60;
                seconds = tempSeconds - (minutes * 60);
            }
 
            // Longitudes of 100 degrees and more print three digits, because "00" pads but never
            // cuts.
            return String.Format("{0:00}:{1:00}:{2:00}", deg, minutes, seconds);
        }

        public bool IsEmpty()
        {
            // Empty means the timestamp was never set or came in as an empty XML element.
            return (this._timestampUtc == DateTime.MinValue);
        }

        /// <summary>
        /// Convert the latitude from decimal degrees to DD:MM:SS.
        /// </summary>
        /// <returns>String value of latitude.</returns>
        public string LatitudeToDMS()
        {
            return ToDMS(this._latitudeDeg);
        }

        /// <summary>
        /// Convert the longitude from decimal degrees to DD:MM:SS.
        /// </summary>
        /// <returns>String value of longitude.</returns>
        public string LongitudeToDMS()
        {
            return ToDMS(this._longitudeDeg);
        }
    }
}
