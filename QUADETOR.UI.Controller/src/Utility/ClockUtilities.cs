/*
 * Produces home-terminal wall-clock times from UTC and rounds timestamps to minute and
 * quarter-hour boundaries. The current time comes from the onboard recorder's clock when that
 * device is present, otherwise from system UTC. LocalizeToTimezone applies a whole-hour standard
 * offset from UniversalTimeAdjustment, then adds the shared daylight-saving delta from Globals
 * when the shifted time falls inside that period. SetSystemTime fills a Win32-layout SYSTEMTIME
 * and calls the Windows CE or desktop entry point depending on the running platform.
 */
using System;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.EOBR;
using QUADETOR.UI.Controller.Share;
using QUADETOR.Shared.ProxyData;

namespace QUADETOR.UI.Controller.Utility
{
    class ClockUtilities
    {
        /// <summary>
        /// Field order and short widths follow the Win32 SYSTEMTIME layout that both imported
        /// SetSystemTime entry points expect.
        /// </summary>
        public struct SYSTEMTIME
        {
            public short year;
            public short month;
            public short dayOfWeek;
            public short day;
            public short hour;
            public short minute;
            public short second;
            public short milliseconds;
        };

        /// <summary>
        /// The same native function is imported twice, from coredll.dll for Windows CE and from
        /// kernel32.dll for desktop Windows; SetSystemTime chooses between them at run time.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint = "SetSystemTime", SetLastError = true)]
        internal static extern bool SetSystemTimeWinCE(ref SYSTEMTIME systemTime);

        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "SetSystemTime", SetLastError = true)]
        internal static extern bool SetSystemTimeWin32(ref SYSTEMTIME systemTime);

        public static DateTime CurrentHomeTerminalTime(User user)
        {
            DateTime dateTime;

            if (EobrReader.IsEobrDeviceAvailable == true)
            {
                // Any exception while reading the device clock falls back to system UTC, so a home
                // terminal time is still returned.
                try
                {
                    dateTime = EobrReader.Current.ReadClockUniversalTime();
                }
                catch (Exception)
                {
                    dateTime = DateTime.UtcNow;
                }
            }
            else
            {
                dateTime = DateTime.UtcNow;
            }

            DateTime retVal = LocalizeToTimezone(user.HomeTerminalTimeZone, dateTime);
            return retVal;
        }
        
        public static DateTime ToHomeTerminalTime(User user, DateTime timestampToConvert)
        {
            return LocalizeToTimezone(user.HomeTerminalTimeZone, timestampToConvert);
        }

        /// <summary>
        /// Example: CentralStandardTime is -6, so 18:00 UTC becomes 12:00; if that falls inside the
        /// daylight period, Delta is added on top. The result carries Utc kind even though it holds
        /// home-terminal wall-clock time.
        /// </summary>
        public static DateTime LocalizeToTimezone(TimeZoneEnum tz, DateTime timestampToConvert)
        {
            int universalTimeAdjustment = UniversalTimeAdjustment(tz);
            DateTime retVal = timestampToConvert.ToUniversalTime();

            retVal = retVal.AddHours(Convert.ToDouble(universalTimeAdjustment));
            retVal = DateTime.SpecifyKind(retVal, DateTimeKind.Utc);

            // Both ends are inclusive, and the check uses the already shifted local time, not the
            // original UTC value.
            if (retVal.CompareTo(Globals.DaylightSavingPeriod.Start) >= 0 &&
                retVal.CompareTo(Globals.DaylightSavingPeriod.End) <= 0)
            {
                retVal = retVal.Add(Globals.DaylightSavingPeriod.Delta);
            }

            return retVal;
        }

        /// <summary>
        /// Only the difference between the two standard offsets is applied, with no daylight-saving
        /// check; Pacific (-8) to Eastern (-5) adds 3 hours.
        /// </summary>
        public static DateTime ConvertLocalTime(TimeZoneEnum currentTimezone, TimeZoneEnum newTimezone, DateTime timestampToConvert)
        {
            DateTime retVal = timestampToConvert;
            int currentTimeAdjustment = UniversalTimeAdjustment(currentTimezone);
            int newTimeAdjustment = UniversalTimeAdjustment(newTimezone);

            int totalAdjust = newTimeAdjustment - currentTimeAdjustment;
            retVal = retVal.AddHours(Convert.ToDouble(totalAdjust));

            return retVal;
        }

        /// <summary>
        /// Offsets are whole hours; any zone not listed falls to -5, the same as Eastern.
        /// </summary>
        private static int UniversalTimeAdjustment(TimeZoneEnum tz)
        {
            int universalTimeAdjustment = 0;
            switch (tz)
            {
                case TimeZoneEnum.AlaskaStandardTime:
                    universalTimeAdjustment = -9;
                    break;
                case TimeZoneEnum.PacificStandardTime:
                    universalTimeAdjustment = -8;
                    break;
                case TimeZoneEnum.MountainStandardTime:
                    universalTimeAdjustment = -7;
                    break;
                case TimeZoneEnum.CentralStandardTime:
                    universalTimeAdjustment = -6;
                    break;
                case TimeZoneEnum.EasternStandardTime:
                    universalTimeAdjustment = -5;
                    break;
                case TimeZoneEnum.AtlanticStandardTime:
                    universalTimeAdjustment = -4;
                    break;
                default:
                    universalTimeAdjustment = -5;
                    break;
            }

            return universalTimeAdjustment;
        }

        /// <summary>
        /// Removes only the seconds, so 10:07:42.500 becomes 10:07:00.500 because milliseconds are
        /// kept.
        /// </summary>
        public static DateTime ConvertToPreviousLogEventTime(DateTime timestampToConvert)
        {
            int converToSecondsValue = timestampToConvert.Second;
            DateTime retVal = timestampToConvert.AddSeconds(-1 * converToSecondsValue);

            return retVal;
        }

        /// <summary>
        /// Adds a minute and then truncates, so 10:07:42 gives 10:08:00, and an exact 10:07:00 also
        /// moves on to 10:08:00.
        /// </summary>
        public static DateTime ConvertToNextLogEventTime(DateTime timestampToConvert)
        {
            DateTime retVal = timestampToConvert.AddMinutes(1);
            retVal = ConvertToPreviousLogEventTime(retVal);

            return retVal;
        }

        /// <summary>
        /// Floors the minute to 0, 15, 30 or 45, zeroes seconds and milliseconds and keeps the
        /// Kind; 10:37:20 gives 10:30:00.
        /// </summary>
        public static DateTime ConvertToPreviousReportingEventTime(DateTime timestampToConvert)
        {
            int convertedMinuteValue = 0;
            int minuteValue = timestampToConvert.Minute;

            if (minuteValue >= 0 && minuteValue < 15)
            {
                convertedMinuteValue = 0;
            }
            else if (minuteValue >= 15 && minuteValue < 30)
            {
                convertedMinuteValue = 15;
            }
            else if (minuteValue >= 30 && minuteValue < 45)
            {
                convertedMinuteValue = 30;
            }
            else if (minuteValue >= 45)
            {
                convertedMinuteValue = 45;
            }

            DateTime retVal = new DateTime(
                timestampToConvert.Year,
                timestampToConvert.Month,
                timestampToConvert.Day,
                timestampToConvert.Hour,
                convertedMinuteValue,
                0,
                0,
                timestampToConvert.Kind);

            return retVal;
        }

        /// <summary>
        /// Adds 15 minutes before flooring, so 10:37 gives 10:45, and an exact 10:45 moves on to
        /// 11:00.
        /// </summary>
        public static DateTime ConvertToNextReportingEventTime(DateTime timestampToConvert)
        {
            DateTime retVal = timestampToConvert.AddMinutes(15);
            retVal = ConvertToPreviousReportingEventTime(retVal);

            return retVal;
        }

        /// <summary>
        /// The components are copied as given with no conversion, so the caller must pass UTC;
        /// dayOfWeek comes from the DayOfWeek enum, where Sunday is 0.
        /// </summary>
        public static void SetSystemTime(DateTime timestampUtc)
        {
            SYSTEMTIME systemTime;
            systemTime = new SYSTEMTIME();

            systemTime.year = (short)timestampUtc.Year;
            systemTime.month = (short)timestampUtc.Month;
            systemTime.dayOfWeek = (short)timestampUtc.DayOfWeek;
            systemTime.day = (short)timestampUtc.Day;
            systemTime.hour = (short)timestampUtc.Hour;
            systemTime.minute = (short)timestampUtc.Minute;
            systemTime.second = (short)timestampUtc.Second;
            systemTime.milliseconds = (short)timestampUtc.Millisecond;

            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                SetSystemTimeWinCE(ref systemTime);
            }
            else
            {
                SetSystemTimeWin32(ref systemTime);
            }
        }
    }
}
