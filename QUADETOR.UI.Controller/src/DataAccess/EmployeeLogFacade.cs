/*
 * Gives UI code access to one user's daily logs and log events. Each method creates a fresh
 * EmployeeLogPersist or LogEventPersist for CurrentUser and delegates to it, so no state is shared
 * between calls. The list methods can drop today's log, where today is the date in the user's home
 * terminal time zone. The weekly-reset helpers pass date windows or compare timestamps that the
 * persistence layer returns.
 */
using System;
using System.Collections.Generic;

using QUADETOR.UI.Controller.DataAccess.DB;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.Utility;


using QUADETOR.Shared.ProxyData;

using System.ServiceModel;

namespace QUADETOR.UI.Controller.DataAccess 
{
    /// <summary>
    /// enables log access for a specific user 
    /// </summary>
    public class EmployeeLogFacade : FacadeBase
    {
        public EmployeeLogFacade(User user)
            : base(user)
        { }

        #region Fetch Employee Log

        /// <summary>
        /// Returns whatever FetchList gives for the current user, with no filtering here.
        /// </summary>
        public List<EmployeeLog> Fetch()
        {
            EmployeeLogPersist persist = new EmployeeLogPersist(CurrentUser);
            List<EmployeeLog> returnObject = persist.FetchList();

            return returnObject;
        }

        #endregion       
     
        #region Save Employee Log

        /// <summary>
        /// The status given here is passed to the persist constructor and applies to every log in
        /// the list.
        /// </summary>
        public void Save(List<EmployeeLog> employeeLogList, LogSourceStatusEnum logSourceStatusEnum)
        {
            EmployeeLogPersist persist = new EmployeeLogPersist(CurrentUser, logSourceStatusEnum);
            persist.Save(employeeLogList);
        }

        public void Save(EmployeeLog employeeLog, LogSourceStatusEnum logSourceStatusEnum)
        {
            EmployeeLogPersist persist = new EmployeeLogPersist(CurrentUser, logSourceStatusEnum);
            persist.Save(employeeLog);
        }

        #endregion

        #region Get EmployeeLog

        public EmployeeLog GetLocalLogByDate(DateTime logDate)
        {
            EmployeeLogPersist persist = new EmployeeLogPersist(CurrentUser);
            // Searches only local, unsubmitted logs. GetServerLogByDate searches logs from the
            // server instead.
            return persist.FetchByLogDateAndStatus(logDate, LogSourceStatusEnum.LocalUnsubmitted);
        }


        public EmployeeLog GetServerLogByDate(DateTime logDate)
        {
            EmployeeLogPersist persist = new EmployeeLogPersist(CurrentUser);
            return persist.FetchByLogDateAndStatus(logDate, LogSourceStatusEnum.DMOServerLog);
        }

        /// <summary>
        /// method will return a list of the user's local unsubmitted logs 
        /// </summary>
        /// <returns></returns>
        public List<EmployeeLog> GetLocalLogList()
        {
            return GetLocalLogList(false);
        }

        /// <summary>
        /// method will return a list of the user's local unsubmitted logs 
        /// </summary>
        /// <returns></returns>
        public List<EmployeeLog> GetLocalLogList(bool excludeTodaysLog)
        {
            List<EmployeeLog> returnObjs = new List<EmployeeLog>();
            EmployeeLogPersist persist = new EmployeeLogPersist(CurrentUser);
            returnObjs = persist.FetchLocalLogsForUser();

            if (excludeTodaysLog)
            {
                // Today is taken from the user's home terminal time, not the device clock, and
                // trimmed to midnight for comparison with LogDate.
                DateTime today = Utility.ClockUtilities.CurrentHomeTerminalTime(CurrentUser).Date;

                // Removes only the first log dated today. The break ends the loop right after
                // Remove, before the enumerator moves again over a list that has changed.
                foreach (EmployeeLog log in returnObjs)
                {
                    //removed this log from the return List<>
                    if (today.CompareTo(log.LogDate) == 0)
                    {
                        returnObjs.Remove(log);
                        break;
                    }
                }
            }
            return returnObjs;            
        }

        /// <summary>
        /// method will return a list of all users local unsubmitted logs 
        /// </summary>
        /// <returns></returns>
        public List<EmployeeLog> GetLocalLogListAllUsers(bool excludeTodaysLog)
        {
            List<EmployeeLog> returnObjs = new List<EmployeeLog>();
            EmployeeLogPersist persist = new EmployeeLogPersist(CurrentUser);
            // Loads unsubmitted local logs for every user, not just the current one.
            returnObjs = persist.FetchAllLocalLogs();

            if (excludeTodaysLog)
            {
                DateTime today = Utility.ClockUtilities.CurrentHomeTerminalTime(CurrentUser).Date;

                // Loops over a copy, so every log dated today can be removed from the original
                // list without breaking the enumeration.
                foreach (EmployeeLog log in new List<EmployeeLog>(returnObjs))
                {
                    //removed this log from the return List<>
                    if (today.CompareTo(log.LogDate) == 0)
                    {
                        returnObjs.Remove(log);
                    }
                }
            }
            return returnObjs;
        }

        /// <summary>
        /// method will return a list of the user's server logs
        /// </summary>
        /// <returns></returns>
        public List<EmployeeLog> GetServerLogList()
        {
            return GetServerLogList(false);
        }

        /// <summary>
        /// method will return a list of the user's server logs
        /// </summary>
        /// <returns></returns>
        public List<EmployeeLog> GetServerLogList(bool excludeTodaysLog)
        {
            List<EmployeeLog> returnObjs = new List<EmployeeLog>();
            EmployeeLogPersist persist = new EmployeeLogPersist(CurrentUser);
            returnObjs = persist.FetchServerLogsForUser();

            if (excludeTodaysLog)
            {
                DateTime today = Utility.ClockUtilities.CurrentHomeTerminalTime(CurrentUser).Date;

                // Works like the local list: only the first server log dated today is removed, and
                // the loop then stops.
                foreach (EmployeeLog log in returnObjs)
                {
                    //removed this log from the return List<>
                    if (today.CompareTo(log.LogDate) == 0)
                    {
                        returnObjs.Remove(log);
                        break;
                    }
                }
            }
            return returnObjs;            
        }

        #endregion

        #region Update EmployeeLog

        public void UpdateLogStatus(EmployeeLog log, LogSourceStatusEnum newStatus)
        {
            EmployeeLogPersist persist = new EmployeeLogPersist(CurrentUser);
            persist.UpdateLogStatus(log, newStatus);
        }        

        #endregion

        public void DeleteLog(EmployeeLog empLog)
        {
            EmployeeLogPersist persist = new EmployeeLogPersist(CurrentUser);
            persist.Delete(empLog);
        }

        public int FetchLogCountByStatus(LogSourceStatusEnum status)
        {
            EmployeeLogPersist persist = new EmployeeLogPersist(CurrentUser);
            return persist.FetchLogCountByStatus(status);
        }

        public int FetchLogCount(DateTime startDate, DateTime endDate)
        {
            EmployeeLogPersist persist = new EmployeeLogPersist(CurrentUser);
            List<DateTime> logList = persist.FetchLogList(startDate, endDate);
            // Counts the dates FetchLogList returns for the range, so it is one per returned date
            // and not one per stored row.
            return logList.Count;
        }

        public List<DateTime> FetchLogList(DateTime startDate, DateTime endDate)
        {
            EmployeeLogPersist persist = new EmployeeLogPersist(CurrentUser);
            return persist.FetchLogList(startDate, endDate);
        }

	public void PurgeAllUserLogs()
	{
	    EmployeeLogPersist persist = new EmployeeLogPersist(CurrentUser);
	    // Deletes every log the persist layer links to the current user.
	    persist.DeleteAllByUser();
	}


        /// <summary>
        /// Calling this method will remove all relevant log-related records are removed.
        /// </summary>
        public void PurgeOldRecords(DateTime cutoffDate)
        {
            EmployeeLogPersist persist = new EmployeeLogPersist(CurrentUser);

            // Removes log-related records older than cutoffDate. Which tables are affected is
            // decided in EmployeeLogPersist.
            persist.PurgeOldRecords(cutoffDate);
        }

        #region geocoding       

        public List<LogEvent> FetchUnsubmittedLocationsThatRequireGeocoding() 
        {
            LogEventPersist persist = new LogEventPersist(CurrentUser);
            // Returns unsubmitted log events whose locations still need geocoding. Save the
            // results with UpdateGeocodedLocations.
            return persist.FetchUnsubmittedLocationsThatRequireGeocoding();
        }

        public void UpdateGeocodedLocations(List<LogEvent> logEventList)
        {
            LogEventPersist persist = new LogEventPersist(CurrentUser);
            persist.UpdateGeocodedLocations(logEventList);
        }        

        #endregion

        #region LogEventPersist stuff
        public LogEvent FetchMostRecentLogEventForUser()
        {
            LogEventPersist persist = new LogEventPersist(CurrentUser);
            // 24 hours in the future
            DateTime logDate = DateTime.Now.AddDays(1);
            // Uses the current time plus one day as the upper bound, so any event with a timestamp
            // earlier than that, including all of today's, can be returned.
            return persist.FetchMostRecentLogEventPriorTo(logDate);
        }

        public LogEvent FetchMostRecentLogEventForUser(DateTime logDate)
        {
            LogEventPersist persist = new LogEventPersist(CurrentUser);
            // The caller chooses the cutoff, and the query uses the same prior-to rule.
            return persist.FetchMostRecentLogEventPriorTo(logDate);
        }

        public LogEvent FetchMostRecentUSFederalLogEventForUser()
        {
            LogEventPersist persist = new LogEventPersist(CurrentUser);
            // 24 hours in the future
            DateTime logDate = DateTime.Now.AddDays(1);
            // Same one-day-ahead bound as FetchMostRecentLogEventForUser, applied only to US
            // federal events.
            return persist.FetchMostRecentUSFederalLogEventPriorTo(logDate);
        }

        public LogEvent FetchMostRecentCanadianLogEventForUser()
        {
            LogEventPersist persist = new LogEventPersist(CurrentUser);
            // 24 hours in the future
            DateTime logDate = DateTime.Now.AddDays(1);
            // Same one-day-ahead bound, applied only to Canadian events.
            return persist.FetchMostRecentCanadianLogEventPriorTo(logDate);
        }
        #endregion

        public EmployeeLog FetchWeeklyReset(DateTime logDate)
        {
            EmployeeLogPersist persist = new EmployeeLogPersist(CurrentUser);
            // dates are to adjustment by a day because any Reset Type of
            // 15h or 34h must be recorded as the correct date of occurrence
            // but a Reset Type of 36h will be recorded as the day of occurrence
            // plus 1 day
            DateTime logDatePlusDay = logDate.AddDays(1);
            // For log day D, the persist layer gets D, D+1 and D+2, so a 36-hour reset recorded a
            // day late is still found.
            DateTime logDatePlusTwoDays = logDate.AddDays(2);

            return persist.FetchWeeklyReset(logDate, logDatePlusDay, logDatePlusTwoDays);
        }

        public DateTime FetchPreviousWeeklyResetStartTimestamp(DateTime logDate)
        {
            EmployeeLogPersist persist = new EmployeeLogPersist(CurrentUser);
            // Returns the start timestamp of the weekly reset before logDate. What counts as
            // previous is decided in EmployeeLogPersist.
            return persist.FetchPreviousWeeklyResetStartTimestamp(logDate);
        }

        public List<EmployeeLog> GetLogsByWeeklyResetStartTimestamp(DateTime weeklyResetStartTimestamp)
        {
            EmployeeLogPersist persist = new EmployeeLogPersist(CurrentUser);
            // Returns the logs linked to the given weekly reset start timestamp.
            return persist.GetLogsByWeeklyResetStartTimestamp(weeklyResetStartTimestamp);
        }      

        /// <summary>
        /// true when the most recent weekly reset started after the given date
        /// </summary>
        public bool DoesWeeklyResetExistNewerThan(DateTime aDate)
        {
            bool returnValue = false;
            EmployeeLogPersist persist = new EmployeeLogPersist(CurrentUser);
            DateTime mostRecentReset = persist.GetMostRecentWeeklyResetStartTimestamp();
            // DateTime.MinValue on either side means there is no date, and the result is then
            // false.
            if (mostRecentReset != DateTime.MinValue && aDate != DateTime.MinValue)
            {
                // True only when aDate is strictly earlier than the newest reset start. Equal
                // timestamps return false.
                returnValue = aDate.CompareTo(mostRecentReset) < 0;
            }
            return returnValue;
        }
    } // public class EmployeeLogFacade : FacadeBase
}
