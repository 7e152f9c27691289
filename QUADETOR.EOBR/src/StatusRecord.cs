/*
 * Holds one sampled vehicle data record and answers questions about it. Readings that may be
 * missing default to -1, and the telemetry, engine and motion checks read that sentinel back.
 * OverallStatus carries DeviceErrorFlags bits as an int, and the failure checks and GPS validity
 * test are built on it. Distances and speeds are stored in miles and mph, and kilometre views are
 * derived on read. ToString gives a tab-separated row that lines up with StringHeader, and
 * GUIToString gives a multi-line labelled form.
 */
using System;
using System.Text;  //used for StringBuilder

namespace QUADETOR.EOBR
{
	/// <summary>
	/// Container for a record of data sampled from a vehicle on J1708 / J1939.
	/// </summary>
	public class StatusRecord
	{
		/// <summary>
		/// Null = -1 marks a cruise-control state the device did not report, separate from Off.
		/// </summary>
		public enum CruiseControlSetEnum
		{
			Null = -1,
			Off = 0,
			On = 1
		}
		/// <summary>
		/// The exact international mile, used for both directions of unit conversion.
		/// </summary>
		private const decimal KM_PER_MILE = 1.609344m;
		/// <summary>
		/// These bounds are compared exclusively in IsGpsLocationValid, so an exact pole or the
		/// ±180 meridian counts as invalid.
		/// </summary>
		private const decimal MIN_GPS_LATITUDE = -90.0m;
		private const decimal MAX_GPS_LATITUDE = 90.0m;
		private const decimal MIN_GPS_LONGITUDE = -180.0m;
		private const decimal MAX_GPS_LONGITUDE = 180.0m;

		private uint _recordID;
		private DateTime _timestampUtc;
		/// <summary>
		/// Stores DeviceErrorFlags bits as an int; every failure check below reads this value.
		/// </summary>
		private int _overallStatus;
		private int _activeBusType;
		private bool _isEngineOn;
		private decimal _speedometerReading;   //Unit: mph 
		private decimal _odometerReading;	   //Unit: miles
		private decimal _tachometer;  //Unit: rpm
		private decimal _instantFuelEconomy;
		private decimal _averageFuelEconomy;
		private CruiseControlSetEnum _cruiseControlStatus;
		private TransmissionRange _transmissionRangeSelected;
		private TransmissionRange _transmissionRangeAttained;
		private decimal _totalFuelUsed;
		private decimal _brakePressure;
		private DateTime _gpsTimestampUtc;
		private decimal _gpsLatitudeDeg;
		private decimal _gpsLongitudeDeg;
		private char _northSouthInd;
		private char _eastWestInd;
		private char _posFixIndicator;
		private int _diagnosticData_dwAddress;
		private int _diagnosticData_bReserved;
		private int _diagnosticData_bReserved1;
		private bool _ignored;
		/// <summary>
		/// Block, page and entry are not set by the constructor, so they stay 0 until assigned;
		/// ToString prints them first as B:P:E.
		/// </summary>
		private uint _block;
		private uint _page;
		private uint _entry;

		#region Accessors
		public uint RecordID
		{
			get { return this._recordID; }
			set { this._recordID = value; }
		}

		public DateTime TimeStampUtc
		{
			get { return this._timestampUtc; }
			set { this._timestampUtc = value; }
		}

		public int OverallStatus
		{
			get { return this._overallStatus; }
			set { this._overallStatus = value; }
		}

		public int CurrentActiveBusType
		{
			get { return this._activeBusType; }
			set { this._activeBusType = value; }
		}

		public bool IsEngineOn
		{
			get { return this._isEngineOn; }
			set { this._isEngineOn = value; }
		}

		/// <summary>
		/// Always in mph.
		/// </summary>
		public decimal SpeedometerReading
		{
			get { return this._speedometerReading; }
			set { this._speedometerReading = value; }
		}

		public decimal SpeedometerReadingMPH
		{
			get { return SpeedometerReading; }
		}

		/// <summary>
		/// Derived on each read from the mph value; the -1 "not available" default becomes -1.6093,
		/// so it stays negative.
		/// </summary>
		public decimal SpeedometerReadingKPH
		{
			get { return this.ConvertToKilometers(SpeedometerReading); }
		}

		/// <summary>
		/// Always in miles.
		/// </summary>
		public decimal OdometerReading
		{
			get { return this._odometerReading; }
			set { this._odometerReading = value; }
		}

		public decimal OdometerReadingMI
		{
			get { return OdometerReading; }
		}

		/// <summary>
		/// 100 miles reads as 160.9344 km; this is rounded to four places by ConvertToKilometers.
		/// </summary>
		public decimal OdometerReadingKM
		{
			get { return this.ConvertToKilometers(OdometerReading); }
		}

		public decimal Tachometer
		{
			get { return this._tachometer; }
			set { this._tachometer = value; }
		}

		public decimal InstantFuelEconomy
		{
			get { return this._instantFuelEconomy; }
			set { this._instantFuelEconomy = value; }
		}

		public decimal AverageFuelEconomy
		{
			get { return this._averageFuelEconomy; }
			set { this._averageFuelEconomy = value; }
		}

		public CruiseControlSetEnum CruiseControlStatus
		{
			get { return this._cruiseControlStatus; }
			set { this._cruiseControlStatus = value; }
		}

		public TransmissionRange TransmissionRangeSelected
		{
			get { return this._transmissionRangeSelected; }
			set { this._transmissionRangeSelected = value; }
		}

		public TransmissionRange TransmissionRangeAttained
		{
			get { return this._transmissionRangeAttained; }
			set { this._transmissionRangeAttained = value; }
		}

		public decimal TotalFuelUsed
		{
			get { return this._totalFuelUsed; }
			set { this._totalFuelUsed = value; }
		}

		public decimal BrakePressure
		{
			get { return this._brakePressure; }
			set { this._brakePressure = value; }
		}

		public DateTime GpsTimeStampUtc
		{
			get { return this._gpsTimestampUtc; }
			set { this._gpsTimestampUtc = value; }
		}

		public decimal GpsLatitude
		{
			get { return this._gpsLatitudeDeg; }
			set { this._gpsLatitudeDeg = value; }
		}

		public decimal GpsLongitude
		{
			get { return this._gpsLongitudeDeg; }
			set { this._gpsLongitudeDeg = value; }
		}

		public char NorthSouthInd
		{
			get { return this._northSouthInd; }
			set { this._northSouthInd = value; }
		}

		public char EastWestInd
		{
			get { return this._eastWestInd; }
			set { this._eastWestInd = value; }
		}

		public char PosFixIndicator
		{
			get { return this._posFixIndicator; }
			set { this._posFixIndicator = value; }
		}

		public int DiagnosticData_dwAddress
		{
			get { return this._diagnosticData_dwAddress; }
			set { this._diagnosticData_dwAddress = value; }
		}

		public int DiagnosticData_bReserved
		{
			get { return this._diagnosticData_bReserved; }
			set { this._diagnosticData_bReserved = value; }
		}

		public int DiagnosticData_bReserved1
		{
			get { return this._diagnosticData_bReserved1; }
			set { this._diagnosticData_bReserved1 = value; }
		}

		public bool Ignored
		{
			get { return this._ignored; }
			set { this._ignored = value; }
		}
		
		public uint Block
		{
			get { return this._block; }
			set { this._block = value; }
		}

		public uint Page
		{
			get { return this._page; }
			set { this._page = value; }
		}

		public uint Entry
		{
			get { return this._entry; }
			set { this._entry = value; }
		}

		#endregion

		/// <summary>
		/// A record counts as empty only while its main timestamp is still the constructor's
		/// DateTime.MinValue.
		/// </summary>
		public bool IsEmpty()
		{
			return this._timestampUtc == DateTime.MinValue;
		}

		/// <summary>
		/// Any positive status counts as a failure; zero, and also any negative int, count as no
		/// failure.
		/// </summary>
		public bool AnyDeviceFailuresDetected()
		{
			return this.OverallStatus > (int)DeviceErrorFlags.None;
		}

		/// <summary>
		/// A status of exactly GPS (0x8) alone is not significant, but any other positive value is.
		/// For example, 0x208 (GPS plus Speedometer) returns true.
		/// </summary>
		public bool IsSignificantDeviceFailureDetected()
		{
			bool returnValue = false;
			if (this.OverallStatus <= (int)DeviceErrorFlags.None || this.OverallStatus == (int)DeviceErrorFlags.GPS)
			{
				returnValue = false;
			}
			else
			{
				returnValue = true;
			}
			return returnValue;
		}

		/// <summary>
		/// Tests a single flag by masking. For example, status 0x408 with flag Odometer gives
		/// 0x400, which is greater than None, so the result is true.
		/// </summary>
		public bool IsFailureDetected(DeviceErrorFlags flag)
		{
			DeviceErrorFlags overallStatus = (DeviceErrorFlags)this.OverallStatus;
			bool returnValue = false;
			if ((overallStatus & flag) > DeviceErrorFlags.None)
			{
				returnValue = true;
			}
			return returnValue;
		}

		/// <summary>
		/// The -1 default fails this test, so a record with no tachometer reading reports the
		/// engine as not running.
		/// </summary>
		public bool IsEngineRunning
		{
			get
			{
				return this.Tachometer > 0m;
			}
		}

		public bool IsVehicleMoving
		{
			get
			{
				return this.SpeedometerReading > 0m;
			}
		}

		/// <summary>
		/// Valid only if the GPS error bit is clear, a GPS timestamp has been set, and both
		/// coordinates lie strictly inside their bounds. The default 0,0 position passes the bounds
		/// test, but the default GPS timestamp rejects it.
		/// </summary>
		public bool IsGpsLocationValid()
		{
			bool gpsValid = false;
			if (this.IsFailureDetected(DeviceErrorFlags.GPS) || this.GpsTimeStampUtc == DateTime.MinValue)
			{
				gpsValid = false;
			}
			else
			{
				decimal deg;

				deg = this.GpsLatitude;
				// Strict comparisons: latitude 90.0 returns false, while 89.99999 passes on to the
				// longitude check.
				if (!((this.GpsLatitude > MIN_GPS_LATITUDE) && (deg < MAX_GPS_LATITUDE)))
				{
					gpsValid = false;
				}
				else
				{
					deg = this.GpsLongitude;
					if (!((this.GpsLongitude > MIN_GPS_LONGITUDE) && (deg < MAX_GPS_LONGITUDE)))
					{
						gpsValid = false;
					}
					else
					{
						gpsValid = true;
					}
				}
			}
			return gpsValid;
		}

		/// <summary>
		/// True only when none of the three core readings still holds the constructor's -1
		/// sentinel; a real 0 counts as available.
		/// </summary>
		public bool IsEngineTelemetryAvailable
		{
			get
			{
				return (this.OdometerReading >= 0m &&
						this.SpeedometerReading >= 0m &&
						this.Tachometer >= 0m);
			}
		}

		/// <summary>
		/// Column order must stay in step with ToString, field for field; GPSInd here is the
		/// PosFixIndicator column.
		/// </summary>
		public static string StringHeader()
		{
			StringBuilder strHeader = new StringBuilder();
			strHeader.Append("B:P:E\t");
			strHeader.Append("RecID\t");
			strHeader.Append("TimeStampUTC\t\t");
			strHeader.Append("Ignore\t");
			strHeader.Append("Status\t\t");
			strHeader.Append("EngOn\t");
			strHeader.Append("Speed\t");
			strHeader.Append("Odom\t");
			strHeader.Append("EngRPM\t");
			strHeader.Append("InstFuelEcon\t");
			strHeader.Append("AvgFuelEcon\t");
			strHeader.Append("Cruise\t");
			strHeader.Append("TransRangeS\t");
			strHeader.Append("TransRangeA\t");
			strHeader.Append("TotalFuelUsed\t");
			strHeader.Append("BrakePressure\t");
			strHeader.Append("GPSTimestamp\t\t");
			strHeader.Append("GPSLat ");
			strHeader.Append("GPSLong\t");
			strHeader.Append("GPSInd\t");
			strHeader.Append("Diag_dwAddress ");
			strHeader.Append("Diag_bReserved");
			return strHeader.ToString();
		}

		/// <summary>
		/// Writes one tab-separated row in StringHeader's column order.
		/// </summary>
		public override string ToString()
		{
			StringBuilder strData = new StringBuilder();
			// Any indicator other than N or S is written back to the record as '-', so after this
			// call the property itself reads '-'; the same holds for E and W below.
			if(!(NorthSouthInd.Equals('N') || NorthSouthInd.Equals('S'))) NorthSouthInd = '-';
			if(!(EastWestInd.Equals('E') || EastWestInd.Equals('W'))) EastWestInd = '-';
			strData.AppendFormat("{0}:{1}:{2}\t", _block , _page , _entry);
			strData.AppendFormat("{0}\t", RecordID);
			strData.AppendFormat("{0}\t", TimeStampUtc);
			strData.AppendFormat("{0}\t", _ignored);
			// Padded to eight hex digits; status 0x208 prints as 0x00000208.
			strData.AppendFormat("0x{0:X8}\t", OverallStatus);
			strData.AppendFormat("{0}\t", IsEngineOn);
			// At least one decimal and at most three: 55 prints "55.0", 12.34567 prints "12.346",
			// and the -1 sentinel prints "-1.0".
			strData.AppendFormat("{0:#0.0##}\t", SpeedometerReading);
			strData.AppendFormat("{0:#0.0##}\t", OdometerReading);
			strData.AppendFormat("{0:#0.0##}\t", Tachometer);
			strData.AppendFormat("{0:#0.0##}\t", InstantFuelEconomy);
			strData.AppendFormat("{0:#0.0##}\t", AverageFuelEconomy);
			strData.AppendFormat("{0}\t", CruiseControlStatus);
			strData.AppendFormat("{0:##}\t", TransmissionRangeSelected);
			strData.AppendFormat("{0:##}\t", TransmissionRangeAttained);
			strData.AppendFormat("{0:#0.0##}\t", TotalFuelUsed);
			strData.AppendFormat("{0:#0.0##}\t", BrakePressure);
			strData.AppendFormat("{0}\t", GpsTimeStampUtc);
			// Coordinates keep up to five decimals, followed by the hemisphere letter.
			strData.AppendFormat("{0:###0.0####} {1}\t", GpsLatitude, NorthSouthInd);
			strData.AppendFormat("{0:###0.0####} {1}\t ", GpsLongitude, EastWestInd);
			strData.AppendFormat("{0}\t", PosFixIndicator);
			strData.AppendFormat("0x{0:X8} ", DiagnosticData_dwAddress);
			strData.AppendFormat("0x{0:X2}", DiagnosticData_bReserved);
			return strData.ToString();
		}

		/// <summary>
		/// Labelled, one field per CRLF line, for display. It does not normalise the indicator
		/// characters the way ToString does.
		/// </summary>
		public string GUIToString()
		{
			StringBuilder strData = new StringBuilder();
			strData.Append(String.Format("record ID: {0}\r\n", RecordID));
			strData.Append(String.Format("time: {0}\r\n", TimeStampUtc));
			strData.Append(String.Format("status: 0x{0:X8}\r\n", OverallStatus));
			strData.Append(String.Format("bus: {0}\r\n", CurrentActiveBusType));
			strData.Append(String.Format("engine on: {0}\r\n", IsEngineOn));
			// Shows the masked error bit, not a flag: the speed status prints 0 or 512, and the
			// odometer status prints 0 or 1024.
			strData.Append(String.Format("speed: {0} \t\tstatus: {1}\r\n", SpeedometerReading, OverallStatus & (int)DeviceErrorFlags.Speedometer));
			strData.Append(String.Format("odometer: {0} \tstatus: {1}\r\n", OdometerReading, OverallStatus & (int)DeviceErrorFlags.Odometer));
			strData.Append(String.Format("engine RPM: {0}\r\n", Tachometer));
			strData.Append(String.Format("inst fuel Econ: {0}\r\n", InstantFuelEconomy));
			strData.Append(String.Format("avg fuel Econ: {0}\r\n", AverageFuelEconomy));
			strData.Append(String.Format("cruise control: {0}\r\n", CruiseControlStatus));
			strData.Append(String.Format("transmission selected: {0}\r\n", TransmissionRangeSelected));
			strData.Append(String.Format("transmission attained: {0}\r\n", TransmissionRangeAttained));
			strData.Append(String.Format("total fuel used: {0}\r\n", TotalFuelUsed));
			strData.Append(String.Format("brake pressure: {0}\r\n", BrakePressure));
			strData.Append(String.Format("gps time: {0}\r\n", GpsTimeStampUtc));
			strData.Append(String.Format("gps latitude: {0}° {1}\r\n", GpsLatitude, NorthSouthInd));
			strData.Append(String.Format("gps longtitude: {0}° {1}\r\n", GpsLongitude, EastWestInd));
			strData.Append(String.Format("gps PosFixIndicator: {0}\r\n", PosFixIndicator));
			strData.Append(String.Format("debug address: {0}\r\n", DiagnosticData_dwAddress));
			return strData.ToString();
		}


		#region SpeedometerReadingDisplayAccessor

		/// <summary>
		/// Converts to miles.
		/// </summary>
		/// <param name="kilometers"></param>
		private decimal ConvertToMiles(decimal kilometers)
		{
			// Decimal division rounded to four places with Math.Round's default to-even rule: 100
			// km gives 62.1371.
			return Math.Round(kilometers / KM_PER_MILE, 4);
		}

		/// <summary>
		/// Converts to kilometers.
		/// </summary>
		/// <param name="miles"></param>
		private decimal ConvertToKilometers(decimal miles)
		{
			// 60 mph times 1.609344 is 96.56064, which rounds to 96.5606.
			return Math.Round(miles * KM_PER_MILE, 4);
		}
		#endregion

		/// <summary>
		/// Sets the "nothing read yet" state the query methods rely on: MinValue timestamps, a zero
		/// status, and -1 for speed, odometer and tachometer. Fuel, brake, cruise and the
		/// transmission ranges keep their type defaults, so both ranges start null.
		/// </summary>
		public StatusRecord()
		{
			this._recordID = 0;
			this._timestampUtc = DateTime.MinValue;
			this._overallStatus = 0;
			this._activeBusType = 0;
			this._isEngineOn = false;
			// -1 rather than 0, so that IsEngineTelemetryAvailable can tell a missing reading from
			// a real zero.
			this._speedometerReading = -1.0m;
			this._odometerReading = -1.0m;
			this._tachometer = -1.0m;
			this._gpsTimestampUtc = DateTime.MinValue;
			this._gpsLatitudeDeg = 0.0m; 
			this._gpsLongitudeDeg = 0.0m;
			this._northSouthInd = '-';
			this._eastWestInd = '-';
			this._posFixIndicator = '-';
			this._diagnosticData_dwAddress = 0;
			this._diagnosticData_bReserved = 0;
			this._diagnosticData_bReserved1 = 0;
			this._ignored = false;
		}
	}
}
