/*
 * Carries settings tied to a serial number and tractor number as a serializable property bag with
 * no logic: databus type, sleep and collection values, firmware, passkey, odometer calibration and
 * three thresholds. Sleep minutes and collection rate default to -1, the thresholds to 65, 1800
 * and 7, and both odometers to 0, so a new instance holds those values until set. Unlike the
 * timestamps elsewhere in this namespace, OdometerCalibrationDate has no string twin and is
 * serialized directly as a DateTime.
 */
using System;
using System.Xml.Serialization;

namespace QUADETOR.Shared.ProxyData
{
	/// <summary>
	/// Summary description for EobrConfiguration.
	/// </summary>
	[Serializable]
	[XmlTypeAttribute(Namespace = "http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
	public class EobrConfiguration : ProxyBase
	{
		#region FIELDS
		private	string				_serialNumber;
		private	string				_tractorNumber;
		private	DatabusTypeEnum		_databusType;
		/// <summary>
		/// Starts at -1 rather than 0, so a caller reading -1 is seeing the unassigned default.
		/// </summary>
		private	Int32				_sleepModeMinutes = -1;
		private	Int32				_dataCollectionRate = -1;
		private	string				_firmwareVersion;
		private	string				_discoveryPasskey;
		/// <summary>
		/// Stays MinValue until a calibration date is assigned.
		/// </summary>
		private DateTime			_odometerCalibrationDate = DateTime.MinValue;
		private decimal				_eobrOdometer = 0.0M;
		private decimal				_dashboardOdometer = 0.0M;
		private decimal				_speedometerThreshold = 65.0M;
		private decimal				_tachometerThreshold = 1800.0M;
		private decimal				_hardBrakeThreshold = 7.0M;
		private int					_generation;
		#endregion

		#region PROPERTIES
		public string SerialNumber
		{ 
			get { return _serialNumber; }
			set { _serialNumber = value; }
		}

		public string TractorNumber
		{
			get { return _tractorNumber; }
			set { _tractorNumber = value; }
		}

		public DatabusTypeEnum DatabusType
		{
			get { return _databusType; }
			set { _databusType = value; }
		}

		public Int32 SleepModeMinutes
		{
			get { return _sleepModeMinutes; }
			set { _sleepModeMinutes = value; }
		}

		public Int32 DataCollectionRate
		{
			get { return _dataCollectionRate; }
			set { _dataCollectionRate = value; }
		}
		
		public string FirmwareVersion
		{
			get { return _firmwareVersion; }
			set { _firmwareVersion = value; }
		}
		
		public string DiscoveryPasskey 
		{
			get { return _discoveryPasskey; }
			set { _discoveryPasskey = value; }
		}
			   
		public DateTime OdometerCalibrationDate
		{ 
			get { return _odometerCalibrationDate; }
			set { _odometerCalibrationDate = value; }
		}

		public decimal EobrOdometer
		{ 
			get { return _eobrOdometer; }
			set { _eobrOdometer = value; }
		}

		public decimal DashboardOdometer
		{ 
			get { return _dashboardOdometer; } 
			set { _dashboardOdometer = value; } 
		}

		public decimal SpeedometerThreshold
		{
			get { return _speedometerThreshold; }
			set { _speedometerThreshold = value; }
		}

		public decimal TachometerThreshold
		{
			get { return _tachometerThreshold; }
			set { _tachometerThreshold = value; }
		}

		public decimal HardBrakeThreshold
		{
			get { return _hardBrakeThreshold; }
			set { _hardBrakeThreshold = value; }
		}

        /// <summary>
        /// Defaults to 0; no other member of this class reads it.
        /// </summary>
        public int Generation
        {
            get { return _generation; }
            set { _generation = value; }
        }
		#endregion
	}
}
