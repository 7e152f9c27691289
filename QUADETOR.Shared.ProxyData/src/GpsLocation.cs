/*
 * Holds a timestamped latitude and longitude in signed decimal degrees and turns it into display
 * text. Input can arrive already signed, or as positive degrees with an N/S/E/W letter, which
 * ToDecimalDegrees converts to a sign. ToLocationString prefers the DecodedLocation's own text and
 * falls back to a degrees-minutes-seconds form built by ToDMS. A location counts as empty whenever
 * its timestamp is MinValue, whatever its coordinates.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using QUADETOR.Shared.ProxyData.Utility;

namespace QUADETOR.Shared.ProxyData
{
	[Serializable]
	[XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
	public class GpsLocation:ProxyBase
	{
		#region CONSTANTS
		const char NORTH='N';
		const char SOUTH='S';
		const char EAST='E';
		const char WEST='W';
		#endregion
		#region FIELDS
		DateTime			_timestampUtc = DateTime.MinValue;
		decimal				_latitudeDeg = 0.0M;
		decimal				_longitudeDeg = 0.0M;
		DecodedLocation		_decodedLocation;
		#endregion

		#region CONSTRUCTOR
		public GpsLocation(){}
		/// <summary>
		/// The timestamp stays MinValue, so IsEmpty reports true and ToLocationString returns an
		/// empty string even though coordinates are set.
		/// </summary>
		public GpsLocation(decimal latitudeDecimalDegrees, decimal longitudeDecimalDegrees):this(DateTime.MinValue, latitudeDecimalDegrees, longitudeDecimalDegrees)
		{	}

		public GpsLocation(DateTime timestampUtc, decimal latitudeDecimalDegrees, decimal longitudeDecimalDegrees)
		{
			_timestampUtc = timestampUtc;
			_latitudeDeg  = latitudeDecimalDegrees;
			_longitudeDeg = longitudeDecimalDegrees;
		}

		/// <summary>
		/// Nothing is checked or stored when timestamp is MinValue; the instance then keeps its
		/// defaults. Otherwise both degree values must be strictly positive, so 0 degrees throws
		/// ArgumentException. The letters are compared in upper case, so 'n' counts as 'N'.
		/// </summary>
		public GpsLocation(DateTime timestamp, decimal latitudeDegrees,char latitudeDirection,
			decimal longitudeDegrees,char longitudeDirection)
		{
			if(timestamp != DateTime.MinValue)
			{
				char latdir  = char.ToUpper(latitudeDirection);
				char longdir = char.ToUpper(longitudeDirection);
				if((latdir == NORTH || latdir == SOUTH) && 
					(longdir == EAST || longdir == WEST) && 
					(latitudeDegrees > 0.0M && longitudeDegrees > 0.0M))
				{
					this._timestampUtc = timestamp;
					this._latitudeDeg = ToDecimalDegrees(latitudeDegrees, latdir);
					this._longitudeDeg = ToDecimalDegrees(longitudeDegrees, longdir);
				}else
				{
					throw new ArgumentException(
						String.Format("Unexpected GPS value found - timestamp: '{0}' lat: '{1}' latdir: '{2}'"
										+ " long: '{3}' longdir: '{4}'",
										timestamp, latitudeDegrees, latitudeDirection, longitudeDegrees, longitudeDirection));
				}
			}	
		}
		#endregion
		#region PROPERTIES
		[XmlIgnore]
		public DateTime TimestampUtc
		{
			get { return this._timestampUtc; }
			set { this._timestampUtc = value; }
		}

		[XmlElement(ElementName="TimestampUtc")]
        public string TimestampUtcXS 
		{ 
			get { return DateTimeSerializer.ToString(_timestampUtc); }
			set { _timestampUtc = DateTimeSerializer.FromString(value); } 
		}
		
		public decimal LatitudeDegrees
		{
			get{ return this._latitudeDeg; }
			set{ this._latitudeDeg = value; }
		}

		public decimal LongitudeDegrees
		{
			get{ return this._longitudeDeg;	}
			set{ this._longitudeDeg = value; }
		}

		/// <summary>
		/// Created lazily, so reading this never returns null; setting it to null only means a new
		/// empty instance appears on the next read.
		/// </summary>
		public DecodedLocation DecodedInfo
		{
			get
			{
				if(this._decodedLocation == null)
				{
					this._decodedLocation = new DecodedLocation();
				}
				return this._decodedLocation;
			}
			set{ this._decodedLocation = value; }
		}
		#endregion
		#region METHODS
		public bool IsEmpty()
		{
			return (this._timestampUtc==DateTime.MinValue);
		}

		public string ToLocationString()
		{
			StringBuilder sb = new StringBuilder();
			if(!IsEmpty())
			{
				if(!this.DecodedInfo.IsEmpty())
				{
					sb.Append(this.DecodedInfo.LocationString());
				}else
				{
					// Latitude above 0 is labeled N and anything else S. Longitude below 0 is
					// labeled W and anything else E. ToDMS drops the sign itself.
					ToDMS(sb, this.LatitudeDegrees, this.LatitudeDegrees>0.0M?NORTH:SOUTH);
					sb.Append(" ");
					ToDMS(sb, this.LongitudeDegrees, this.LongitudeDegrees<0.0M?WEST:EAST);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Negates only positive values paired with W or S. For example, 87.65 with 'W' becomes
		/// -87.65, while a value that is already negative keeps its sign.
		/// </summary>
		private static decimal ToDecimalDegrees(decimal val, char direction)
		{
			decimal result = val;
			char upperDirection = char.ToUpper(direction);
			if (val > 0.0M)
			{
				if (upperDirection == GpsLocation.WEST || upperDirection == GpsLocation.SOUTH) 
				{
					result *= -1.0M;
				}
			}
			return result;
		}

		/// <summary>
		/// Splits the absolute value into whole degrees, minutes and seconds. For example, 40.2525
		/// gives 40 degrees; 0.2525 × 3600 = 909 seconds, which is 15 minutes and 9 seconds,
		/// written as 40°15'9"N. With no seconds left, as for 40.5, only minutes are written
		/// (40°30'N); with neither minutes nor seconds, only degrees.
		/// </summary>
		private void ToDMS(StringBuilder sb, decimal decimalDegrees, char direction)
		{
			decimal val = Math.Abs(decimalDegrees);
			int deg = (int)val;
			sb.Append(deg);
			sb.Append('\u00B0');//'°'
			decimal temp = val - deg;
			decimal seconds = (temp * 3600.0M);
			int min = (int)(seconds/60.0M);
			decimal sec = seconds - (min*60.0M);
			if(sec > 0.0M)
			{
				sb.Append(min);
				sb.Append('\'');
				// The ##.## format keeps at most two decimals and drops trailing zeros, so 9.50
				// seconds prints as 9.5.
				sb.AppendFormat("{0:##.##}",sec);
				sb.Append('"');
			}else if(min > 0)
			{
				sb.Append(min);
				sb.Append('\'');
			}
			sb.Append(direction);
		}
		#endregion
	}
}
