/*
 * Holds process-wide settings and paths in static fields, filling most of them lazily on first
 * read and keeping them for the life of the process. Application settings and user preferences
 * come from XML files in the ConfigFiles folder through Serializer. Company settings come from
 * CompanyFacade, and assigning them also saves them. The database paths are built from the folder
 * of the executing assembly unless a caller assigns them first. The platform type and a
 * daylight-saving period are worked out once and cached.
 */
using System;
using System.Reflection;
using System.IO;
using System.Globalization;

using QUADETOR.Shared.Serialization;
using QUADETOR.UI.Controller.Utility;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.DataAccess;
using QUADETOR.Shared.ProxyData;

namespace QUADETOR.UI.Controller.Configuration
{
    public class Globals
    {
        #region Members

        /// <summary>
        /// Exact miles-to-kilometres factor, kept as decimal so scaled values avoid binary
        /// rounding: 10 miles × 1.609344 = 16.09344 km.
        /// </summary>
        static public readonly decimal MILESTOKILOMETERS = 1.609344m;

        #endregion

        #region Externally useable constants

        /// <summary>
        /// Folder name that Serializer receives for AppSettings.config and UserPreference.config.
        /// </summary>
        public const string CONFIG_FILE_DIRECTORY = "ConfigFiles";
        /// <summary>
        /// Subfolder of ApplicationLocation that holds the live database; DataFileDirectory joins
        /// the two.
        /// </summary>
        public const string DATA_FILE_DIRECTORY = "DataFiles";
        /// <summary>
        /// Nested inside DATA_FILE_DIRECTORY, not beside it; EmptyDataFileDirectory combines both
        /// names.
        /// </summary>
        public const string EMPTY_DATA_FILE_DIRECTORY = "EmptyDB";
        public const string TEMP_DATA_DIRECTORY = "Temp";

        public const string ERRORLOG_FILENAME = "errorlog.txt";

        public const string UNASSIGNED_PERIOD_DIRECTORY = "Unassigned";
        public const string APP_UPDATES_DIRECTORY = "AppUpdates";

        public const string KELLERMOBILE_DISPLAY_NAME = "J.J. Garviza Mobile";

        public const string IXNEMEX_DISPLAY_NAME = "QUADETOR Admin";

        public const string UNIVERSAL_PASS_KEY_FOR_DISCOVERY = "All Devices";

        public const string STATUSRECORDLOG_FILENAME = "statusRec.log";

        /// <summary>
        /// Shared by DatabaseFilePath and EmptyDatabaseFilePath, so the live file and its empty
        /// template have the same name in different folders.
        /// </summary>
        public const string DATABASE_FILENAME = "QUADETOR.sdf";
        #endregion

        #region Static Variables

        /// <summary>
        /// Plain storage with no default; it stays null until something assigns it.
        /// </summary>
        private static string _appDisplayName;

        /// <summary>
        /// Each of these caches stays null until its accessor first runs.
        /// </summary>
        private static AppSettings _appSettings;
        private static CompanyConfigSettings _companyConfigSettings;
        private static UserPreference _userPreference;

        #endregion

        #region Accessors

        public static string ApplicationDisplayName
        {
            get { return Globals._appDisplayName; }
            set { Globals._appDisplayName = value; }
        }
        
        /// <summary>
        /// Worked out again on every read, with no caching; the data and empty-database folders are
        /// built from this value.
        /// </summary>
        public static string ApplicationLocation
        {
            get
            {
                Assembly assemblyExe = Assembly.GetExecutingAssembly();
                // CodeBase is a URI ("file:///..."); off Windows CE it is turned into a local
                // path before the folder is taken, so the result is a plain folder on Windows and
                // on Mono alike.
                string location = Path.GetDirectoryName(assemblyExe.GetName().CodeBase);
                // On Windows CE the directory of the raw CodeBase computed above is kept as it is.
                if (Environment.OSVersion.Platform != PlatformID.WinCE)
                {
                    location = Path.GetDirectoryName(new Uri(assemblyExe.GetName().CodeBase).LocalPath);
                }
                
                return location;
            }
        }

        /// <summary>
        /// The file is read only on the first access. If Load yields null, a default AppSettings is
        /// created and cached, so later reads never try the file again and nothing is written back.
        /// </summary>
        public static AppSettings AppSettings
        {
            get 
            {
                if (Globals._appSettings == null)
                {
                    Serializer<AppSettings> serializer = new Serializer<AppSettings>(Globals.CONFIG_FILE_DIRECTORY, SerializationMode.Xml);
                    Globals._appSettings = serializer.Load("AppSettings.config");

                    if (Globals._appSettings == null)
                    {
                        Globals._appSettings = new AppSettings();
                    }
                } 
                
                return Globals._appSettings;
            }
        }

        /// <summary>
        /// The getter fetches through CompanyFacade on first read. If Fetch returns null, the cache
        /// stays null and the next read fetches again. The setter replaces the cache and saves only
        /// non-null values; assigning null clears the cache, which forces a fetch on the next read.
        /// </summary>
        public static CompanyConfigSettings CompanyConfigSettings
        {
            get
            {
                if (_companyConfigSettings == null)
                {
                    CompanyFacade facade = new CompanyFacade();
                    _companyConfigSettings = facade.Fetch();
                }

                return _companyConfigSettings;
            }
            set
            {
                _companyConfigSettings = value;
                if (_companyConfigSettings != null)
                {
                    CompanyFacade facade = new CompanyFacade();
                    facade.Save(_companyConfigSettings);
                }
            }
        }

        /// <summary>
        /// UserPreference.Load falls back to a new instance instead of returning null, so the
        /// cached value is filled after the first read.
        /// </summary>
        public static UserPreference UserPreference
        {
            get
            {
                if (_userPreference == null)
                {
                    _userPreference = UserPreference.Load();
                }

                return _userPreference;
            }
        }

        public static bool IsRunningOnDevice
        {
            get { return (Environment.OSVersion.Platform == PlatformID.WinCE); }
        }

        /// <summary>
        /// Maps the platform name string to the enum once; HardwarePlatformId.Null marks "not yet
        /// resolved". Any name other than the three listed, for example "WindowsMobile", caches
        /// Unsupported.
        /// </summary>
        public static HardwarePlatformId HardwarePlatform
        {
            get
            {
                if (_platformId == HardwarePlatformId.Null)
                {
                    String platform = EnvironmentEx.PlatformName;
                    switch (platform)
                    {
                        case @"Win32":
                            _platformId = HardwarePlatformId.Win32;
                            break;

                        case @"SmartPhone":
                            _platformId = HardwarePlatformId.SmartPhone;
                            break;

                        case @"PocketPC":
                            _platformId = HardwarePlatformId.PocketPC;
                            break;

                        default:
                            _platformId = HardwarePlatformId.Unsupported;
                            break;
                    }
                }

                return _platformId;
            }
        }

        /// <summary>
        /// These two pass straight through to EnvironmentEx on each read, with no caching.
        /// </summary>
        public static CpuInstructionSetId CPUInstructionSet
        {
            get { return EnvironmentEx.InstructionSetEnum; }
        }

        public static CpuArchitectureId CPUArchitecture
        {
            get { return EnvironmentEx.ArchitectureEnum; }
        }

        /// <summary>
        /// Computed for the year of the first read and then kept for the rest of the process. When
        /// the time zone reports a non-zero delta, the system value is used unchanged.
        /// </summary>
        public static DaylightTime DaylightSavingPeriod
        {
            get
            {
                if (Globals._daylightSavingPeriod == null)
                {
                    DateTime now = DateTime.Today;
                    Globals._daylightSavingPeriod = TimeZone.CurrentTimeZone.GetDaylightChanges(now.Year);

                    // End (start) goes to null if DST is not observed by the time zone
                    // Check this so we don't get the Invalid DateTime error
                    if (Globals._daylightSavingPeriod.Delta.TotalMinutes == 0)
                    {
                        // Determine when daylight saving time for the device starts
                        DateTime dtDt;
                        // For years from 2007 on, the search starts at March 8, so the first
                        // Sunday found is the second Sunday of March. If March 8 is a Monday, the
                        // loop below advances six days to March 14. Before 2007 it starts at April
                        // 1, giving the first Sunday of April.
                        if (now.Year < 2007)
                        {
                            // U.S. Changed in 2007, used locale in case this was going to be
                            // used on devices worldwide before the change.
                            dtDt = new DateTime(now.Year, 4, 1);
                        }
                        else
                        {
                            dtDt = new DateTime(now.Year, 3, 8);
                        }

                        // A walk forward of at most six days reaches the first Sunday on or after
                        // the start date.
                        while (dtDt.DayOfWeek != DayOfWeek.Sunday)
                        {
                            dtDt = dtDt.AddDays(1);
                        }

                        // Assume that most devices run in the US or Canada and
                        // when daylight saving time will end
                        DateTime dtend;
                        // The end date is the first Sunday on or after Oct 25 (the last Sunday of
                        // October) before 2007, or on or after Nov 1 (the first Sunday of
                        // November) from 2007 on.
                        if (now.Year < 2007)
                        {
                            // USA and Canada
                            dtend = new DateTime(now.Year, 10, 25);
                        }
                        else
                        {
                            dtend = new DateTime(now.Year, 11, 1);
                        }

                        while (dtend.DayOfWeek != DayOfWeek.Sunday)
                        {
                            dtend = dtend.AddDays(1);
                        }

                        // Both changes are set to 02:00 local time with a one-hour shift, so the
                        // built period never has a zero delta.
                        TimeSpan offset = new TimeSpan(1, 0, 0);
                        TimeSpan dstTime = new TimeSpan(2, 0, 0);
                        dtDt = dtDt.Add(dstTime);
                        dtend = dtend.Add(dstTime);

                        // Daylight saving period has been determined
                        // Create a daylight information class
                        // NOTE: DST will be treated as if observed all year so the Start and
                        // End times will always have the designated year even though the period
                        // really begins Nov 1 (Oct 25) of the prior year and until March 8 (April 1)
                        // Use the same times if you want to compare in your code month day and time
                        Globals._daylightSavingPeriod = new DaylightTime(dtDt, dtend, offset);
                    }
                }
                
                return Globals._daylightSavingPeriod;
            }
        }

        /// <summary>
        /// Lazily set to DataFiles\QUADETOR.sdf under the application folder. Assigning null or an
        /// empty string makes the next read rebuild that default.
        /// </summary>
        public static string DatabaseFilePath
        {
            get
            {
                if (String.IsNullOrEmpty(Globals._databasePath))
                {
                    Globals._databasePath = Path.Combine(Globals.DataFileDirectory(), Globals.DATABASE_FILENAME);
                }
                return Globals._databasePath;
            }
            set // needed for Admin (non-device)
            {
                Globals._databasePath = value;
            }
        }

        /// <summary>
        /// Same lazy default as DatabaseFilePath, under DataFiles\EmptyDB.
        /// </summary>
        public static string EmptyDatabaseFilePath
        {
            get
            {
                if (String.IsNullOrEmpty(Globals._emptyDatabasePath))
                {
                    Globals._emptyDatabasePath = Path.Combine(Globals.EmptyDataFileDirectory(), Globals.DATABASE_FILENAME);
                }
                return Globals._emptyDatabasePath;
            }
            set // needed for Admin (non-device)
            {
                Globals._emptyDatabasePath = value;
            }
        }
        #endregion

        #region Accessible Methods

        /// <summary>
        /// Only builds the path; it neither checks for the folder nor creates it.
        /// </summary>
        public static string DataFileDirectory()
        {
            string dir = System.IO.Path.Combine(Globals.ApplicationLocation, Globals.DATA_FILE_DIRECTORY);
            
            return dir;
        }
        
        public static string EmptyDataFileDirectory()
        {
            string dir = System.IO.Path.Combine(Globals.ApplicationLocation, Globals.DATA_FILE_DIRECTORY);
            dir = System.IO.Path.Combine(dir, Globals.EMPTY_DATA_FILE_DIRECTORY);

            return dir;
        }

        #endregion

        #region Static Fields

        /// <summary>
        /// Null is the "not computed" sentinel tested by HardwarePlatform.
        /// </summary>
        private static HardwarePlatformId _platformId = HardwarePlatformId.Null;

        private static DaylightTime _daylightSavingPeriod = null;

        /// <summary>
        /// Null or empty means "use the default path"; the property setters override it.
        /// </summary>
        private static string _databasePath = null;
        private static string _emptyDatabasePath = null;

        #endregion
    }
}
