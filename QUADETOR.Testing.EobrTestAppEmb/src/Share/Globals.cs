/*
 * Holds process-wide settings and environment facts for the test app in static members. The
 * hardware platform, the daylight-saving period and the device object are worked out on first read
 * and then cached in static fields. The device object is built by reflection from
 * DeviceAssemblyName and DeviceTypeName, so those setters must run before EobrDevice is first
 * read. ApplicationLocation turns the code base of the assembly that contains this class into a
 * folder, and DataFileDirectory appends the data folder name to it.
 */
using System;
using System.IO;

namespace QUADETOR.Testing.EobrTestAppEmb.Share
{
    /// <summary>
    /// All members are static, so the class keeps no per-instance state and each cached value lives
    /// for the whole process.
    /// </summary>
    public class Globals
    {
        #region Data

        /* - - - - - - - - - - - - - - - - - - - - - - - - - - - *
         * STATIC DATA: *********************************** STATIC DATA
         * - - - - - - - - - - - - - - - - - - - - - - - - - - - */

        private static HardwarePlatformId _platformId = HardwarePlatformId.Null;
        /// <summary>
        /// Stays null until DaylightSavingPeriod is first read, then keeps that result for the rest
        /// of the process.
        /// </summary>
        private static System.Globalization.DaylightTime _daylightSavingPeriod = null;
        private static string _deviceTypeName = "NORMETOR.EOBR";
        /// <summary>
        /// Has no initializer, so it is null until set; CreateEobrDevice passes it to
        /// Assembly.Load, which throws on null, and that failure is rethrown as an
        /// ApplicationException.
        /// </summary>
        private static string _deviceAssemblyName;
        /// <summary>
        /// Filled on the first read of EobrDevice and never reset here, so setting DeviceTypeName
        /// or DeviceAssemblyName afterwards does not change the returned object.
        /// </summary>
        private static QUADETOR.EOBR.IEobrDevice _eobrDevice = null;
        private static QUADETOR.EOBR.CommunicationsMode _communicationMode = QUADETOR.EOBR.CommunicationsMode.USB;
        /// <summary>
        /// Starts as the discovery key constant until a caller assigns another value through
        /// CompanyPassKey.
        /// </summary>
        private static string _companyPassKey = UNIVERSAL_PASS_KEY_FOR_DISCOVERY;

        /* - - - - - - - - - - - - - - - - - - - - - - - - - - - *
                 * STATIC FIELD MEMBERS *************** STATIC FIELD MEMBERS
                 * - - - - - - - - - - - - - - - - - - - - - - - - - - - */

        #endregion






        #region Constants

        /* - - - - - - - - - - - - - - - - - - - - - - - - - - - *
         * CONSTANTS: *********************************** CONSTANTS
         * - - - - - - - - - - - - - - - - - - - - - - - - - - - */

        public const string CONFIG_FILE_DIRECTORY = "ConfigFiles";
        /// <summary>
        /// Of these names, only DATA_FILE_DIRECTORY is used in this class, where DataFileDirectory
        /// joins it to ApplicationLocation.
        /// </summary>
        public const string DATA_FILE_DIRECTORY = "DataFiles";
        public const string SERVER_LOG_DIRECTORY = "ServerLogs";
        public const string LOCAL_LOG_DIRECTORY = "LocalLogs";
        public const string ERRORLOG_FILENAME = "errorlog.txt";
        public const string LOCATIONCODE_FILENAME = "locationCodes.kmd";
        public const string CREDENTIALS_FILENAME = "login.kmd";
        public const string EMPLOYEERULE_FILENAME = "empRule.kmd";
        public const string ZSVERSION_FILENAME = "zsVersion";
        public const string UNASSIGNED_PERIOD_DIRECTORY = "Unassigned";
        public const string APP_UPDATES_DIRECTORY = "AppUpdates";
        private const string APP_DISPLAY_NAME = "Garviza Mobile";
        private const string ADMINAPP_DISPLAY_NAME = "QUADETOR Admin";
        public const string UNIVERSAL_PASS_KEY_FOR_DISCOVERY = "All Devices";

        public const string USERSETTINGS_FILENAME = "usersettings.txt";

        /* - - - - - - - - - - - - - - - - - - - - - - - - - - - *
                 * CONSTANTS ******************************** CONSTANTS
                 * - - - - - - - - - - - - - - - - - - - - - - - - - - - */

        #endregion

        #region Utilities

        #endregion

        #region Properties

        /* - - - - - - - - - - - - - - - - - - - - - - - - - - - *
                 * PROPERTIES: ****************************** PROPERTIES
                 * - - - - - - - - - - - - - - - - - - - - - - - - - - - */

        public static string ApplicationDisplayName
        {
            get { return APP_DISPLAY_NAME; }
        }

        public static string AdminApplicationDisplayName
        {
            get{return ADMINAPP_DISPLAY_NAME;}
        }

        /// <summary>
        /// Recomputed on every read and not cached.
        /// </summary>
        public static string ApplicationLocation
        {
            get
            {
                // Isn't this an ugly format?
                System.Reflection.Assembly assy = System.Reflection.Assembly.GetExecutingAssembly();
                // CodeBase is a URI ("file:///..."). Off Windows CE it is turned into a local path
                // first, so the folder is a plain path on Windows and on Mono alike.
                string assyLocation = Path.GetDirectoryName(assy.GetName().CodeBase);

                // On Windows CE the CodeBase folder is used as returned.
                if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
                {
                    assyLocation = Path.GetDirectoryName(new Uri(assy.GetName().CodeBase).LocalPath);
                }

                return assyLocation;
            }
        }

        public static bool IsRunningOnDevice
        {
            // Uses the same WinCE test as ApplicationLocation, so true here means the code base
            // folder is used without conversion.
            get { return (System.Environment.OSVersion.Platform == PlatformID.WinCE); }
        }

        public static HardwarePlatformId HardwarePlatform
        {
            get
            {
                // Null marks a value not yet resolved; each branch below stores a non-Null value,
                // so the switch runs only on the first read.
                if (_platformId == HardwarePlatformId.Null)
                {

                    switch (EnvironmentEx.PlatformName)
                    {
                        case "Win32":
                            _platformId = HardwarePlatformId.Win32;
                            break;

                        case "SmartPhone":
                            _platformId = HardwarePlatformId.SmartPhone;
                            break;

                        case "PocketPC":
                            _platformId = HardwarePlatformId.PocketPC;
                            break;

                        // Any other name, including a different casing of the three above, is
                        // recorded as Unsupported and not retried.
                        default:
                            _platformId = HardwarePlatformId.Unsupported;
                            break;
                    }
                }

                return _platformId;
            }
        }

        public static CpuInstructionSetId CPUInstructionSet
        {
            // Passed through on each access with no caching, unlike HardwarePlatform.
            get { return EnvironmentEx.InstructionSetEnum; }
        }

        public static CpuArchitectureId CPUArchitecture
        {
            get { return EnvironmentEx.ArchitectureEnum; }
        }


        /// <summary>
        /// DaylightSavingPeriod
        /// </summary>
        public static System.Globalization.DaylightTime DaylightSavingPeriod
        {
            get
            {
                // Computed once from the year current at the first read; later reads return the
                // same object.
                if (_daylightSavingPeriod == null)
                {
                    System.DateTime today = System.DateTime.Today;
                    _daylightSavingPeriod = TimeZone.CurrentTimeZone.GetDaylightChanges(today.Year);

                    // A zero delta means the time zone reports no clock shift for the year, so a
                    // period is built by hand instead of returning the reported one.
                    if (_daylightSavingPeriod.Delta.TotalMinutes == 0)
                    {
                        // Start at the beginnning of the week and add date(s)
                        // until we get to the desired day of week.

                        System.DateTime start;
                        System.DateTime end;

                        // Years before 2007 start the search at April 1, so the loop finds the
                        // first Sunday in April; later years start at March 8, so it finds the
                        // second Sunday in March.
                        if (today.Year < 2007)
                        {
                            start = new System.DateTime(today.Year, 4, 1);
                        }
                        else
                        {
                            start = new System.DateTime(today.Year, 3, 8);
                        }

                        // Steps forward one day at a time until it reaches a Sunday, and a start
                        // that is already a Sunday is kept. For example, a March 8 that falls on a
                        // Friday moves two days to March 10.
                        for (; start.DayOfWeek != DayOfWeek.Sunday; start = start.AddDays(1))
                        {
                            ;
                        }

                        // Before 2007 the end search starts at October 25, which gives the last
                        // Sunday in October; otherwise it starts at November 1, which gives the
                        // first Sunday in November.
                        if (today.Year < 2007)
                        {
                            end = new System.DateTime(today.Year, 10, 25);
                        }
                        else
                        {
                            end = new System.DateTime(today.Year, 11, 1);
                        }

                        for (; end.DayOfWeek != DayOfWeek.Sunday; end = end.AddDays(1))
                        {
                            ;
                        }

                        System.TimeSpan positiveOneHour = new System.TimeSpan(1, 0, 0);
                        // Both boundaries move from midnight to 02:00, and the shift itself is one
                        // hour.
                        System.TimeSpan offSet = new TimeSpan(2, 0, 0);
                        start = start.Add(offSet);
                        end = end.Add(offSet);
                        // The built period replaces the zero-delta one in the cache, so this
                        // fallback is also computed only once.
                        _daylightSavingPeriod = new System.Globalization.DaylightTime(start, end, positiveOneHour);
                    }
                }

                return _daylightSavingPeriod;
            }
        }

        public static string DeviceTypeName
        {
            get { return _deviceTypeName; }
            set { _deviceTypeName = value; }
        }

        public static string DeviceAssemblyName
        {
            get { return _deviceAssemblyName; }
            set { _deviceAssemblyName = value; }
        }
        public static QUADETOR.EOBR.IEobrDevice EobrDevice
        {
            get
            {
                // If CreateEobrDevice throws, the field stays null and the next read tries again.
                if (_eobrDevice == null)
                {
                    _eobrDevice = CreateEobrDevice();
                }

                return _eobrDevice;
            }
        }

        public static QUADETOR.EOBR.CommunicationsMode CommunicationMode
        {
            get { return _communicationMode; }
            set { _communicationMode = value; }
        }

        public static string CompanyPassKey
        {
            get { return _companyPassKey; }
            set { _companyPassKey = value; }
        }

        /// <summary>
        /// Retrieves the data file directory for the device.
        /// </summary>
        /// <returns>
        /// The data file directory for the device.
        /// </returns>
        public static string DataFileDirectory()
        {

            // Does not create the folder and does not cache the result; it only joins the name to
            // ApplicationLocation.
            string directory = Path.Combine(
                ApplicationLocation,
                DATA_FILE_DIRECTORY);

            return directory;
        }

        /// <summary>
        /// Private Methods
        /// </summary>
        /// <returns></returns>
        private static QUADETOR.EOBR.IEobrDevice CreateEobrDevice()
        {
            // The null start value is never returned, because each path either assigns it or
            // throws.
            QUADETOR.EOBR.IEobrDevice eobrDevice = null;
            string assemblyName = Globals.DeviceAssemblyName;
            string deviceName = Globals.DeviceTypeName;

            try
            {
                System.Reflection.Assembly assembly = null;
                Type EobrDeviceType = null;

                // Assembly.Load expects an assembly name, not a file path.
                assembly = System.Reflection.Assembly.Load(assemblyName);
                // Passing true makes a missing type throw instead of returning null, so that
                // failure reaches the catch below.
                EobrDeviceType = assembly.GetType(deviceName, true);
                // The type needs a public parameterless constructor.
                object obj = Activator.CreateInstance(EobrDeviceType);
                // A type that does not implement IEobrDevice fails here with an
                // InvalidCastException, which is also wrapped below.
                eobrDevice = (QUADETOR.EOBR.IEobrDevice)obj;
            }

            catch (Exception exception)
            {
                // A failure in loading, type lookup, construction or the cast comes out as one
                // ApplicationException, with the original kept as its inner exception.
                ApplicationException applicationException = new ApplicationException(
                    "Error creating EOBR Device Interface.",
                    exception);

                throw applicationException;
            }

            return eobrDevice;
        }
        #endregion
    }

}
