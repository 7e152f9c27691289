/*
 * Holds one timestamped sample of vehicle readings as a plain serializable object: position,
 * speed, odometer, tachometer, fuel, brake and transmission values. Each DateTime is stored once
 * and exposed twice. One property is a DateTime hidden from XML, and its string twin is what XML
 * uses under the same element name, converted through DateTimeSerializer. The serial, tractor and
 * driver properties are left out of XML, and neither of EngineRecordList's binary layouts writes
 * them, so those values are not carried by either path.
 */
using System;
using System.Xml.Serialization;
using QUADETOR.Shared.ProxyData.Utility;

namespace QUADETOR.Shared.ProxyData
{
	/// <summary>
	/// Summary description for EngineRecord
	/// </summary>
	[Serializable]
	[XmlTypeAttribute(Namespace = "http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
	public class EngineRecord : ProxyBase
	{
		#region FIELDS

		private	DateTime			_eobrTimestampUtc;
		private	DateTime			_gpsTimestampUtc;
		private decimal				_latitudeDeg;
		private decimal				_longitudeDeg;
		private decimal				_speedometer;
		private decimal				_odometer;
		private decimal				_tachometer;
		private int					_eobrOverallStatus;
		private EngineRecordTypeEnum _recordType;
		private decimal				_fuelEconomyInstant;
		private decimal				_fuelEconomyAverage;
		private bool				_cruiseControlSet;
		private decimal				_fuelUseTotal;
		private decimal				_brakePressure;
		private string				_transmissionSelected;
		private string				_transmissionAttained;
		private string				_eobrSerialNumber;
		private string				_eobrTractorNumber;
		private string				_driverEmployeeId;
		#endregion

		#region CONSTRUCTOR
		/// <summary>
		/// Fuel economy, fuel use and brake pressure start at -1 while the other decimals start at
		/// 0. When EngineRecordList reads a payload whose version build is 3176 or lower, those
		/// four fields are never assigned and keep -1, and the transmission strings stay null.
		/// </summary>
		public EngineRecord()
		{
			_eobrTimestampUtc	= DateTime.MinValue;
			_gpsTimestampUtc	= DateTime.MinValue;
			_latitudeDeg		= 0.0M;
			_longitudeDeg		= 0.0M;
			_speedometer		= 0.0M;
			_odometer			= 0.0M;
			_tachometer			= 0.0M;
			_fuelEconomyInstant = -1.0M;
			_fuelEconomyAverage = -1.0M;
			_fuelUseTotal = -1.0M;
			_brakePressure = -1.0M;
		}
		#endregion

		#region PROPERTIES
		/// <summary>
		/// Hidden from XML so the string form below is serialized instead. Both properties share
		/// one field, so setting either one changes what the other returns.
		/// </summary>
		[XmlIgnore]
		public DateTime EobrTimestamp
		{
			get { return _eobrTimestampUtc; }
			set { _eobrTimestampUtc = value; }
		}

		/// <summary>
		/// XML reading fills the timestamp only through this setter, and XML writing only through
		/// this getter, both by way of DateTimeSerializer.
		/// </summary>
		[XmlElement(ElementName="EobrTimestamp")]
		public string EobrTimestampXS 
		{ 
			get { return DateTimeSerializer.ToString(_eobrTimestampUtc); }
			set { _eobrTimestampUtc = DateTimeSerializer.FromString(value); } 
		}

		[XmlIgnore]
		public DateTime GpsTimestamp
		{
			get { return _gpsTimestampUtc; }
			set { _gpsTimestampUtc = value; }
		}

		[XmlElement(ElementName="GpsTimestamp")]
		public string GpsTimestampXS 
		{ 
			get { return DateTimeSerializer.ToString(_gpsTimestampUtc); }
			set { _gpsTimestampUtc = DateTimeSerializer.FromString(value); } 
		}

		public decimal GpsLatitude
		{
			get { return _latitudeDeg; }
			set { _latitudeDeg = value; }
		}
		
		public decimal GpsLongitude
		{
			get { return _longitudeDeg; }
			set { _longitudeDeg = value; }
		}
		
		public decimal Speedometer
		{
			get { return _speedometer; }
			set { _speedometer = value; }
		}
		
		public decimal Odometer
		{
			get { return _odometer; }
			set { _odometer = value; }
		}
		
		public decimal Tachometer
		{
			get { return _tachometer; }
			set { _tachometer = value; }
		}
		
		public int EobrOverallStatus
		{
			get { return _eobrOverallStatus; }
			set { _eobrOverallStatus = value; }
		}

		public EngineRecordTypeEnum RecordType
		{
			get { return _recordType; }
			set { _recordType = value; }
		}

		public decimal FuelEconomyInstant
		{
			get { return _fuelEconomyInstant; }
			set { _fuelEconomyInstant = value; }
		}
		public decimal FuelEconomyAverage
		{
			get { return _fuelEconomyAverage; }
			set { _fuelEconomyAverage = value; }
		}
		public bool CruiseControlSet
		{
			get { return _cruiseControlSet; }
			set { _cruiseControlSet = value; }
		}
		public decimal FuelUseTotal
		{
			get { return _fuelUseTotal; }
			set { _fuelUseTotal = value; }
		}
		public decimal BrakePressure
		{
			get { return _brakePressure; }
			set { _brakePressure = value; }
		}
		public string TransmissionSelected
		{
			get { return _transmissionSelected; }
			set { _transmissionSelected = value; }
		}
		public string TransmissionAttained
		{
			get { return _transmissionAttained; }
			set { _transmissionAttained = value; }
		}

		/// <summary>
		/// Left out of XML. EngineRecordList carries its own serial, tractor and driver values at
		/// list level instead.
		/// </summary>
		[XmlIgnore]
		public string EobrSerialNumber
		{
			get { return _eobrSerialNumber; }
			set { _eobrSerialNumber = value; }
		}
		
		[XmlIgnore]
		public string EobrTractorNumber
		{
			get { return _eobrTractorNumber; }
			set { _eobrTractorNumber = value; }
		}

		[XmlIgnore]
		public string DriverEmployeeId
		{
			get { return _driverEmployeeId; }
			set { _driverEmployeeId = value; }
		}

		#endregion
	}
}
