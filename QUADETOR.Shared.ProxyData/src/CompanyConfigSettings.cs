/*
 * Holds company-wide settings that are stored as XML, with FILENAME a public constant file name
 * for callers. Each field has a default in its initializer that stands when the XML omits the
 * element. Every setting is a read/write property with no validation. The one conversion is the
 * daily log start time, which is kept as a TimeSpan but serialized as a string through
 * DailyLogStartTimeXS.
 */
using System;
using System.Xml.Serialization;

namespace QUADETOR.Shared.ProxyData
{
    [Serializable]
    [XmlTypeAttribute(Namespace = "http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public class CompanyConfigSettings : ProxyBase
    {
        public const string FILENAME = "CompanySettings.config";

        #region Data Contract Serialized Members
        string _dmoCompanyName;
        string _dmoUsername;
        string _dmoPasswordEncrypt;
        /// <summary>
        /// TimeSpan.MinValue is the default, and the string setter below recognizes its exact text,
        /// so an unset start time survives a save and reload.
        /// </summary>
        TimeSpan _dailyLogStartTime = TimeSpan.MinValue;
        int _logPurgeDayCount = 10;
        string _eobrDiscoveryPasskey;
        int _sleepModeMinutes = -1;
        int _eobrDataCollectionRateSeconds = 1;
        EobrCommunicationModeEnum _eobrCommMode = EobrCommunicationModeEnum.USB_BT;
        bool _allowDriversCompleteDVIR = true;
        bool _generatePreTripDVIRWithDefectAlert = true;
        string _activationCode;
        decimal _driverStartDistance = 0.5m;
        int _driverStopMinutes = 5;        
        decimal _maxAcceptableSpeed = 70;
        int _maxAcceptableTach = 1800;
        decimal _hardBrakeDecelerationSpeed = 7;
        #endregion

        #region Serialized Properties
        public string DmoCompanyName
        {
            get { return _dmoCompanyName; }
            set { _dmoCompanyName = value; }
        }
        public string DmoUsername
        {
            get { return _dmoUsername; }
            set { _dmoUsername = value; }
        }
        
        /// <summary>
        /// The getter returns the stored text as is; no encryption or decryption happens in this
        /// class.
        /// </summary>
        public string DmoPasswordEncrypt
        {
            get { return _dmoPasswordEncrypt; }
            set { _dmoPasswordEncrypt = value; }
        }

        [XmlIgnoreAttribute]
        public TimeSpan DailyLogStartTime
        {
            get { return _dailyLogStartTime; }
            set { _dailyLogStartTime = value; }
        }
        [XmlElementAttribute(ElementName = "DailyLogStartTime")]
        public string DailyLogStartTimeXS
        {
            // Uses TimeSpan.ToString, so a start time of 6:30 is written as 06:30:00 and MinValue
            // as its own negative form.
            get { return _dailyLogStartTime.ToString(); }
            set
            {
                string dailyLogStartTimeXS = value;
                // An exact match with MinValue's text restores that default. This check has to
                // come first because that negative span is not text DateTime.Parse can read.
                if (dailyLogStartTimeXS == TimeSpan.MinValue.ToString())
                {
                    _dailyLogStartTime = TimeSpan.MinValue;
                }
                else if (dailyLogStartTimeXS != null && dailyLogStartTimeXS.Length > 0)
                {
                    // Any other text is read as a date/time and only its time of day is kept, so
                    // 06:30:00 yields 06:30:00 and 6:30 PM yields 18:30:00. Parsing uses the
                    // current culture and throws FormatException on text it cannot read. A null or
                    // empty value skips both branches and leaves the field as it was.
                    DateTime dailyLogStartDT = DateTime.Parse(dailyLogStartTimeXS);
                    _dailyLogStartTime = dailyLogStartDT.TimeOfDay;
                }
            }
        }

        public int LogPurgeDayCount
        {
            get { return _logPurgeDayCount; }
            set { _logPurgeDayCount = value; }
        }

        public string EobrDiscoveryPasskey
        {
            get { return _eobrDiscoveryPasskey; }
            set { _eobrDiscoveryPasskey = value; }
        }

        /// <summary>
        /// Returned exactly as stored; the -1 default gets no special handling here.
        /// </summary>
        public int EobrSleepModeMinutes
        {
            get { return _sleepModeMinutes; }
            set { _sleepModeMinutes = value; }
        }

        public int EobrDataCollectionRateSeconds
        {
            get { return _eobrDataCollectionRateSeconds; }
            set { _eobrDataCollectionRateSeconds = value; }
        }

        public EobrCommunicationModeEnum EobrCommunicationMode
        {
            get { return _eobrCommMode; }
            set { _eobrCommMode = value; }
        }

        public bool AllowDriversCompleteDVIR
        {
            get { return _allowDriversCompleteDVIR; }
            set { _allowDriversCompleteDVIR = value; }
        }

        public bool GeneratePreTripDVIRWithDefectAlert
        {
            get { return _generatePreTripDVIRWithDefectAlert; }
            set { _generatePreTripDVIRWithDefectAlert = value; }
        }        

        public string ActivationCode
        {
            get { return _activationCode; }
            set { _activationCode = value; }
        }

        public decimal DriverStartDistance
        {
            get { return _driverStartDistance; }
            set { _driverStartDistance = value; }
        }

        public int DriverStopMinutes
        {
            get { return _driverStopMinutes; }
            set { _driverStopMinutes = value; }
        }

        public decimal MaxAcceptableSpeed
        {
            get { return _maxAcceptableSpeed; }
            set { _maxAcceptableSpeed = value; }
        }
        public int MaxAcceptableTach
        {
            get { return _maxAcceptableTach; }
            set { _maxAcceptableTach = value; }
        }

        public decimal HardBrakeDecelerationSpeed
        {
            get { return _hardBrakeDecelerationSpeed; }
            set { _hardBrakeDecelerationSpeed = value; }
        }

        #endregion
    }
}
