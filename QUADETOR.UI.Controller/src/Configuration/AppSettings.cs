/*
 * Holds application settings read from and written to XML through XmlSerializer attributes, with
 * defaults from field initializers for any value the file leaves out. TypeSettings splits a "type,
 * assembly" string into its two names. FirmwareUpdate turns a relative firmware file path into one
 * under the application location. The reference timestamp travels through XML as a string and is
 * parsed into the DateTime that ReferenceTimestamp exposes.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using QUADETOR.UI.Controller;

namespace QUADETOR.UI.Controller.Configuration
{
    public class AppSettings
    {
        public const string FILENAME = "AppSettings.config";

        private string _quadetorWebServiceUrl;
        private string _quadetorActivationUrl;
        /// <summary>
        /// The object initializer runs the type setter, so TypeName and AssemblyName are already
        /// split from this default string before any file is read.
        /// </summary>
        private TypeSettings _eobrDeviceType = new TypeSettings { type = "NORMETOR.EOBR.EobrDevice, NORMETOR.EOBR" };
        private int _eobrIntervalMS = 5000;
        private int _eobrHibernateIntervalMS = 60000;
        private int _statusRecordLogIntervalMS = 30000;
        /// <summary>
        /// No default instance is created, so FirmwareUpdate stays null unless the file has a
        /// FirmwareUpdate element, and callers must check before calling FullyQualifiedFilePath.
        /// </summary>
        private FirmwareUpdate _firmwareUpdate;
        private int _routePositionIntervalMinutes = 15;
        private int _hoursAvailableUpdateMinutes = 60;
        private bool _overrideReferenceTimestamp = false;
        /// <summary>
        /// Stays DateTime.MinValue until ReferenceTimestampXS or ReferenceTimestamp sets it.
        /// </summary>
        private DateTime _referenceTimestamp = DateTime.MinValue;    // QA feature only
        /// <summary>
        /// Keeps the raw string last given to ReferenceTimestampXS; the getter does not read it.
        /// </summary>
        private string _referenceTimestampXS;

        [XmlElement(ElementName="QUADETORWebServiceUrl")]
        public string QuadetorWebServiceUrl
        {
            get { return _quadetorWebServiceUrl; }
            set { _quadetorWebServiceUrl = value; }
        }

        [XmlElement(ElementName="QUADETORActivationUrl")]
        public string QuadetorActivationUrl
        {
            get { return _quadetorActivationUrl; }
            set { _quadetorActivationUrl = value; }
        }
        
        [XmlElement(ElementName="EobrDevice")]
        public TypeSettings EobrDevice
        {
            get { return _eobrDeviceType; }
            set { _eobrDeviceType = value; }
        }
        
        [XmlElement(ElementName="EobrIntervalMilliseconds")]
        public int EobrIntervalMS
        {
            get { return _eobrIntervalMS; }
            set { _eobrIntervalMS = value; }
        }

        [XmlElement(ElementName="EobrHibernateIntervalMilliseconds")]
        public int EobrHibernateIntervalMS
        {
            get { return _eobrHibernateIntervalMS; }
            set { _eobrHibernateIntervalMS = value; }
        }

        [XmlElement(ElementName="StatusRecordLogIntervalMilliseconds")]
        public int StatusRecordLogIntervalMS
        {
            get { return _statusRecordLogIntervalMS; }
            set { _statusRecordLogIntervalMS = value; }
        }

        [XmlElement(ElementName="FirmwareUpdate")]
        public FirmwareUpdate FirmwareUpdate
        {
            get { return _firmwareUpdate; }
            set { _firmwareUpdate = value; }
        }

        [XmlElement(ElementName = "RoutePositionIntervalMinutes")]
        public int RoutePositionIntervalMinutes
        {
            get { return _routePositionIntervalMinutes; }
            set { _routePositionIntervalMinutes = value; }
        }

        [XmlElement(ElementName = "HoursAvailableUpdateMinutes")]
        public int HoursAvailableUpdateMinutes
        {
            get { return _hoursAvailableUpdateMinutes; }
            set { _hoursAvailableUpdateMinutes = value; }
        }

        #region QA feature only
        /// <summary>
        /// Flag to sets whether the "REFERENCE TIMESTAMP" value should be used to override the current system timestamp value. (Testing only)
        /// </summary>
        public bool OverrideReferenceTimestamp
        {
            get { return _overrideReferenceTimestamp; }
            set { _overrideReferenceTimestamp = value; }
        }

        /// <summary>
        /// Carries the reference timestamp through XML because ReferenceTimestamp is XmlIgnore.
        /// With no XmlElement attribute, the element is named after the property, as for
        /// OverrideReferenceTimestamp.
        /// </summary>
        public string ReferenceTimestampXS
        {
            // Writes the parsed DateTime in the current culture's default format rather than the
            // stored string, so an unset value writes DateTime.MinValue as text and fractional
            // seconds are dropped.
            get { return _referenceTimestamp.ToString(); }
            set
            {
                _referenceTimestampXS = value;
                // A null or empty string leaves the previous timestamp in place.
                if (!string.IsNullOrEmpty(_referenceTimestampXS))
                {
                    try
                    {
                        // Parse uses the current culture, so a file round-trips only under the
                        // same culture. An unparseable string leaves the previous timestamp in
                        // place because the exception is swallowed.
                        _referenceTimestamp = DateTime.Parse(_referenceTimestampXS);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// REFERENCE TIMESTAMP value indicating the current system timestamp value. OverrideReferenceTimestamp field must be set to true as well for this to override the current system time (Testing only)
        /// </summary>
        [XmlIgnore]
        public DateTime ReferenceTimestamp
        {
            get { return _referenceTimestamp; }
            set { _referenceTimestamp = value; }
        }
        #endregion
    }

    /// <summary>
    /// Extended Settings class to hold type information
    /// </summary>
    public class TypeSettings
    {
        /// <summary>
        /// _type starts empty while TypeName and AssemblyName start null until a value containing a
        /// comma is set.
        /// </summary>
        private string _type = "";
        private string _typeName;
        private string _assemblyName;

        [XmlAttribute]
        public string type
        {
            get { return _type; }
            set 
            { 
                _type = value; 
                // The value must not be null, since Split is called on it. Only the first two
                // comma parts are used, trimmed, so any further parts such as version or culture
                // are ignored. A value with no comma updates type but leaves the two names as they
                // were.
                string[] args = value.Split(',');
                if(args.Length >= 2)
                {
                    _typeName = args[0].Trim();
                    _assemblyName = args[1].Trim();
                }
            }
        }

        [XmlIgnore]
        public string TypeName
        {
            get { return _typeName; }
        }

        [XmlIgnore]
        public string AssemblyName
        {
            get { return _assemblyName; }
        }
    }

    public class FirmwareUpdate
    {
        private bool _autoInstall;
        private string _version;
        /// <summary>
        /// A relative default, so FullyQualifiedFilePath resolves it under the application
        /// location.
        /// </summary>
        private string _filepath = "EOBR.sim";
        private bool _updateBootloader;
        private bool _readHistoryFirst;
        private bool _forceUpdate;

        [XmlAttribute("autoinstall")]
        public bool AutoInstall
        {
            get { return _autoInstall; }
            set { _autoInstall = value; }
        }

        [XmlAttribute("version")]
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        [XmlAttribute("filepath")]
        public string FilePath
        {
            get { return _filepath; }
            set { _filepath = value; }
        }

        [XmlAttribute("updateLoader")]
        public bool UpdateBootloader
        {
            get { return _updateBootloader; }
            set { _updateBootloader = value; }
        }

        [XmlAttribute("readHistory")]
        public bool ReadHistoryFirst
        {
            get { return _readHistoryFirst; }
            set { _readHistoryFirst = value; }
        }

        [XmlAttribute("forceUpdate")]
        public bool ForceUpdate
        {
            get { return _forceUpdate; }
            set { _forceUpdate = value; }
        }

        public string FullyQualifiedFilePath()
        {
            string ret = FilePath;
            // A relative path such as "EOBR.sim" is joined to Globals.ApplicationLocation, while a
            // rooted path is returned unchanged.
            if (!Path.IsPathRooted(ret))
            {
                ret = Path.Combine(Globals.ApplicationLocation, ret);
            }
            return ret;
        }
	}
}
