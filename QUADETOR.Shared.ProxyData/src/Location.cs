/*
 * Names a place and can attach a GpsLocation plus start and end odometer readings, both of which
 * default to -1. ToLocationString prefers decoded GPS text and falls back to the name. It returns
 * null when neither is available.
 */
using System;
using System.Xml.Serialization;

namespace QUADETOR.Shared.ProxyData
{
	[Serializable]
	[XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
	public class Location:ProxyBase
	{
		#region FIELDS
		string			_name;
		GpsLocation		_gpsInfo;
		Decimal			_odometerReading = -1.0M;
		Decimal			_endOdometerReading = -1.0M;
		#endregion
		#region CONSTRUCTOR
		public Location(){}

		public Location(string name)
		{
			_name = name;
		}
		#endregion
		#region PROPERTIES
		public string Name
		{
			get{ return _name;}
			set{ _name = value;}
		}

		public GpsLocation GpsInfo
		{
			get
			{
				if(_gpsInfo==null)
				{
					_gpsInfo = new GpsLocation();
				}
				return _gpsInfo;
			}
			set{ _gpsInfo = value;}
		}

        public Decimal OdometerReading
		{
			get{ return _odometerReading;}
			set{ _odometerReading = value;}
		}

        public Decimal EndOdometerReading
		{
			get{ return _endOdometerReading;}
			set{ _endOdometerReading = value;}
		}

		#endregion
		#region METHODS
		/// <summary>
		/// Reads the field rather than GpsInfo, so it never creates a GpsLocation. It returns false
		/// when a name is set, or when a non-empty GPS location has non-empty decoded info.
		/// </summary>
		public bool IsEmpty()
		{
			bool result = true;

			if(!string.IsNullOrEmpty(this._name))
			{
				result = false;
			}
			if(result && this._gpsInfo != null && 
				!this._gpsInfo.IsEmpty() && this._gpsInfo.DecodedInfo != null && !this._gpsInfo.DecodedInfo.IsEmpty()
			)
			{
				result = false;
			}
			return result;
		}

		public	string	ToLocationString()
		{
			string result = null;
			// The GpsInfo getter creates an empty GpsLocation if none exists, so calling this can
			// leave one attached to the instance.
			if(this.GpsInfo != null && !this.GpsInfo.IsEmpty() && !this.GpsInfo.DecodedInfo.IsEmpty())
			{
				result = this.GpsInfo.ToLocationString();
			}else if(!string.IsNullOrEmpty(this.Name))
			{
				result = this.Name;
			}
			return  result;
		}
		#endregion
	}
}
