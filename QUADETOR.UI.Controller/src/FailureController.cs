/*
 * Records clock-synchronization and EOBR-device failures on an employee log. Starting a failure
 * creates a FailureReport whose UTC start is converted to home terminal time. The report is
 * appended to the matching list of the given or current log, the log is saved, and the report is
 * queued in RecentFailureReportList for display. A category with an open report (StopTime still
 * DateTime.MinValue) gets no second one. Stopping closes the open report; for clock sync it also
 * drops log events after the stop time. A stop that arrives with no current log is parked in
 * DelayedFailureReport until ApplyDelayedFailures runs. TransferFailures carries open failures
 * across a change of log day. All state goes through FetchFromState and AddToState rather than
 * instance fields.
 */
using System;
using System.Text;
using System.Collections.Generic;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.DataAccess;
using QUADETOR.UI.Controller.Utility;
using QUADETOR.UI.Controller.EOBR;
using PT = QUADETOR.Shared.ProxyData;

namespace QUADETOR.UI.Controller
{
    public class FailureController : ControllerBase
    {
		/// <summary>
		/// Holds a failure stop that arrived while no current log existed; only its category and
		/// StopTime (UTC) are used, once, by ApplyDelayedFailures.
		/// </summary>
		public FailureReport DelayedFailureReport
		{
            get
            {
                FailureReport report = null;
                if (FetchFromState(StateConsts.DelayedFailureReport) != null)
                {
                    report = (FailureReport)FetchFromState(StateConsts.DelayedFailureReport);
                }
                return report;
            }

            set
            {
                AddToState(StateConsts.DelayedFailureReport, value);
            }
		}

        public List<FailureReport> RecentFailureReportList
        {
            get
            {
                // A missing entry yields a fresh empty list that is not stored. Callers that
                // change the list must assign it back, as StartFailureOnCurrentLog and
                // RecentFailureReport do.
                List<FailureReport> list = (List<FailureReport>)FetchFromState(StateConsts.RecentFailureReportList);
                if (list == null)
                {
                    list = new List<FailureReport>();
                }
                return list;
            }

            set
            {
                AddToState(StateConsts.RecentFailureReportList, value);
            }
        }

        public void ReportClockSyncFailure(DateTime startTimestampUtc, string message)
        {
            // The flag is cleared even when no current log exists, in which case
            // StartFailureOnCurrentLog records nothing.
            IsMobileClockSychronized = false;
            FailureReport report = CreateFailure(FailureCategory.ClockSynchronization, startTimestampUtc, message);
            StartFailureOnCurrentLog(null, report);
        }

        /// <summary>
        /// Returns true when an open clock failure was closed or a delayed stop was stored.
        /// Removing events alone does not make it true.
        /// </summary>
        public bool StopPendingClockSyncFailure(DateTime endTimestampUtc)
        {
            IsMobileClockSychronized = true;
            return StopFailureOnCurrentLog(null, FailureCategory.ClockSynchronization, endTimestampUtc);
        }

        public bool IsMobileClockSychronized
        {
            get
            {
                // An unset state entry reads as not synchronized.
                bool isSync = false;
                if (FetchFromState(StateConsts.IsMobileClockSynchronized) != null)
                {
                    isSync = Convert.ToBoolean(FetchFromState(StateConsts.IsMobileClockSynchronized));
                }
                return isSync;
            }

            set
            {
                AddToState(StateConsts.IsMobileClockSynchronized, value);
            }
        }

        /// <summary>
        /// Runs only while the clock is unsynchronized and a logout has been recorded. A last login
        /// earlier than the last logout means the clock went backwards. If today's log holds
        /// validated events, the system clock is moved to the logout time. Either way, a clock
        /// failure starting at the login time is reported.
        /// </summary>
        public void VerifyLoginTimeConsistency(User user)
        {
            if (IsMobileClockSychronized == false)
            {
                if (user.Credentials.LastLogoutTimestampUtc != DateTime.MinValue)
                {
                    DateTime loginTime = user.Credentials.LastLoginTimestampUtc;
                    DateTime logoutTime = user.Credentials.LastLogoutTimestampUtc;
                    if (loginTime.CompareTo(logoutTime) < 0)
                    {
                        EmployeeLogController elController = new EmployeeLogController();
                        if (elController.ValidatedEventsExistForTodaysLog())
                        {
                            ClockUtilities.SetSystemTime(logoutTime);
                            DateTime homeTerminalTime = ClockUtilities.ToHomeTerminalTime(CurrentUser, logoutTime);
                            ReportClockSyncFailure(loginTime, String.Format("Setting clock to LOGOUT time {0}.", homeTerminalTime.ToShortTimeString()));
                        }
                        else
                        {
                            ReportClockSyncFailure(loginTime, "Detected login earlier than logout.");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The clocks are set first, then any open clock failure is closed at the same timestamp.
        /// </summary>
        public void PerformDMOClockSynchronization(DateTime syncTimestampUtc)
        {
            SyncClocks(syncTimestampUtc);
            StopPendingClockSyncFailure(syncTimestampUtc);
        }

        public void PerformEOBRClockSynchronization(DateTime syncTimestampUtc, TimeSpan clockDifference)
        {
            // TimeSpan.MinValue means no difference was measured, so only the sync and stop below
            // run.
            if (clockDifference != TimeSpan.MinValue)
            {

                DateTime simulatedTimestamp = CurrentUser.Credentials.LastLoginTimestampUtc;

                // A negative difference moves the failure start back by that amount. With a login
                // at 12:00 and a difference of -7 min, the start is 11:53. The difference becomes
                // +7 min, which exceeds the 5-minute threshold, so a failure is reported. Exactly
                // 5 min is not reported.
                if (clockDifference.CompareTo(TimeSpan.Zero) < 0)
                {
                    simulatedTimestamp = simulatedTimestamp.Add(clockDifference);
                    clockDifference = clockDifference.Negate();
                }

                if (clockDifference.CompareTo(_clockSyncFailureThreshhold) > 0)
                {
                    ReportClockSyncFailure(simulatedTimestamp, String.Format("Device clock not synchronized with EOBR."));
                }
            }

            // This always runs, so a failure just reported above is closed at syncTimestampUtc in
            // the same call.
            SyncClocks(syncTimestampUtc);
            StopPendingClockSyncFailure(syncTimestampUtc);
        }

        public void ReportEobrFailure(EmployeeLog empLog, DateTime startTimestampUtc, string message)
        {
            FailureReport report = CreateFailure(FailureCategory.EobrDevice, startTimestampUtc, message);
            StartFailureOnCurrentLog(empLog, report);
        }

        public bool StopPendingEobrFailure(EmployeeLog empLog, DateTime endTimestampUtc)
        {
            bool foundFailure = false;
            // While the reader is in DEVICEFAILURE, the EOBR failure stays open and false is
            // returned.
            if (EobrReader.Current.CurrentConnectionState != EobrReader.ConnectionState.DEVICEFAILURE)
            {
                foundFailure = StopFailureOnCurrentLog(empLog, FailureCategory.EobrDevice, endTimestampUtc);
            }
            return foundFailure;
        }

        public bool AnyFailuresRequireConfirmation()
        {
            // Only queued reports count here; open reports stored on the log do not.
            bool anyRecentFailures = (RecentFailureReportList.Count > 0);
            return anyRecentFailures;
        }

        public bool AnyFailuresToReport(EmployeeLog empLog)
        {
            bool anyFailures = false;
            // The queue is checked first, then open time-sync reports, then open EOBR reports.
            // When the queue is empty, empLog must be non-null.
            if (RecentFailureReportList.Count > 0)
            {
                anyFailures = true;
            }
            else
            {
                anyFailures = AnyFailuresToReport(empLog.TimeSyncFailureList);
                if (anyFailures == false)
                {
                    anyFailures = AnyFailuresToReport(empLog.EobrFailureList);
                }
            }
            return anyFailures;
        }

        /// <summary>
        /// Building the message consumes a queued report, because RecentFailureReport dequeues it.
        /// An example result is "&lt;message&gt; Paper logs required from 8:15 AM until 9:00 AM."
        /// The "until" part is left out while StopTime is unset.
        /// </summary>
        public string MessageForMostRecentFailure(EmployeeLog empLog)
        {
            string message = null;
            FailureReport failureReport = RecentFailureReport(empLog);
            if (failureReport != null)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(failureReport.Message);
                sb.Append(" Paper logs required from ");
                sb.Append(failureReport.StartTime.ToShortTimeString());
                if (failureReport.StopTime != DateTime.MinValue)
                {
                    sb.Append(" until ");
                    sb.Append(failureReport.StopTime.ToShortTimeString());
                }
                sb.Append(".");
                message = sb.ToString();
            }
            return message;
        }

        public FailureReport RecentFailureReport(EmployeeLog empLog)
        {
            FailureReport report = null;
            // With an empty queue, nothing is removed. The last entry of the time-sync list is
            // returned if that list has any open report, else the last EOBR entry under the same
            // test, else null.
            if (RecentFailureReportList.Count == 0)
            {
                if (AnyFailuresToReport(empLog.TimeSyncFailureList))
                {
                    report = MostRecentFailure(empLog.TimeSyncFailureList);
                }
                else if (AnyFailuresToReport(empLog.EobrFailureList))
                {
                    report = MostRecentFailure(empLog.EobrFailureList);
                }
            }
            else
            {
                // Returns the oldest queued report and removes it, so repeated calls walk the
                // queue in order of arrival. The shortened list is written back to state.
                List<FailureReport> list = RecentFailureReportList;
                report = list[0];
                list.RemoveAt(0);
                RecentFailureReportList = list;
            }
            return report;
        }

        public void ApplyDelayedFailures(EmployeeLog empLog)
        {
            FailureReport delayedFailure = DelayedFailureReport;
            if (delayedFailure != null)
            {
                // The stored StopTime is UTC and is converted to home terminal time before closing
                // the open failure of that category. Clearing the report afterwards keeps it from
                // being applied again.
                DateTime timestamp = ClockUtilities.ToHomeTerminalTime(CurrentUser, delayedFailure.StopTime);
                FailureCategory category = delayedFailure.Category;
                EmployeeLogUtilities.StopPendingFailure(empLog, category, timestamp);
                DelayedFailureReport = null;
            }
        }

        public void TransferFailures(EmployeeLog oldLog, EmployeeLog newLog)
        {
            // Open reports in the old log are closed at the old log's start plus 24 hours, its end
            // of day. Each one is copied as a new open report starting at the new log's start. The
            // new log's list is replaced by these copies only, and becomes empty if none were
            // open. Its list objects must already exist whenever the old log's lists are present.
            DateTime startTime = EmployeeLogUtilities.CalculateLogStartTime(newLog.LogDate);
            DateTime stopTime = EmployeeLogUtilities.CalculateLogStartTime(oldLog.LogDate).AddHours(24);
            
            if (oldLog.TimeSyncFailureList != null && oldLog.TimeSyncFailureList.FailureReports != null)
            {
                List<FailureReport> newFailures = new List<FailureReport>();
                foreach (FailureReport f in oldLog.TimeSyncFailureList.FailureReports)
                {
                    if (f.StopTime == DateTime.MinValue)
                    {
                        FailureReport newFailure = new FailureReport();
                        newFailure.Category = f.Category;
                        newFailure.Message = f.Message;
                        newFailure.StartTime = startTime;
                        newFailures.Add(newFailure);
                        f.StopTime = stopTime;
                    }
                }
                newLog.TimeSyncFailureList.FailureReports = newFailures.ToArray();
            }

            if (oldLog.EobrFailureList != null && oldLog.EobrFailureList.FailureReports != null)
            {
                List<FailureReport> newFailures = new List<FailureReport>();
                foreach (FailureReport f in oldLog.EobrFailureList.FailureReports)
                {
                    if (f.StopTime == DateTime.MinValue)
                    {
                        FailureReport newFailure = new FailureReport();
                        newFailure.Category = f.Category;
                        newFailure.Message = f.Message;
                        newFailure.StartTime = startTime;
                        newFailures.Add(newFailure);
                        f.StopTime = stopTime;
                    }
                }
                newLog.EobrFailureList.FailureReports = newFailures.ToArray();
            }
        }

        private void SyncClocks(DateTime syncTimeUtc)
        {
            // The EOBR clock is set only when a device is available; the system clock is set every
            // time.
            if (EobrReader.IsEobrDeviceAvailable)
            {
                EobrReader.Current.SetClockUniversalTime(syncTimeUtc);
            }
            ClockUtilities.SetSystemTime(syncTimeUtc);
        }

        private FailureReport CreateFailure(FailureCategory failureCategory, DateTime startTimestampUtc, string message)
        {
            FailureReport failure = new FailureReport();
            failure.Category = failureCategory;
            failure.Message = message;
            // StartTime is still UTC here; StartFailureOnCurrentLog converts it in place.
            failure.StartTime = startTimestampUtc;
            return failure;
        }

        private bool AnyFailuresToReport(FailureReportList list)
        {
            bool anyFailures = false;
            // An open report is one whose StopTime is still DateTime.MinValue. The list object
            // itself must be non-null, or this throws.
            if (list.FailureReports != null && list.FailureReports.Length > 0)
            {
                foreach (FailureReport f in list.FailureReports)
                {
                    if (f.StopTime == DateTime.MinValue)
                    {
                        anyFailures = true;
                        break;
                    }
                }
            }
            return anyFailures;
        }

        private FailureReport MostRecentFailure(FailureReportList reportList)
        {
            FailureReport failureReport = null;
            if (reportList.FailureReports != null && reportList.FailureReports.Length > 0)
            {
                // Takes the last element without checking whether it is open.
                failureReport = reportList.FailureReports[reportList.FailureReports.Length - 1];
            }
            return failureReport;
        }

        private void StartFailureOnCurrentLog(EmployeeLog empLog, FailureReport report)
        {
            // With no log passed and no current log created, the report is dropped: it is neither
            // saved nor queued nor delayed.
            if (empLog == null)
            {
                LogEntryController logController = new LogEntryController();
                if (logController.IsCurrentLogCreated())
                {
                    empLog = logController.CurrentEmployeeLog;
                }
            }

            if (empLog != null)
            {
                bool anyFailuresToReport = false;
                switch (report.Category)
                {
                    case FailureCategory.ClockSynchronization:
                        anyFailuresToReport = AnyFailuresToReport(empLog.TimeSyncFailureList);
                        break;

                    case FailureCategory.EobrDevice:
                        anyFailuresToReport = AnyFailuresToReport(empLog.EobrFailureList);
                        break;
                }

                // Only one open report per category is kept, so a repeated start while one is open
                // is ignored entirely.
                if (!anyFailuresToReport)
                {
                    DateTime homeTerminalTime = ClockUtilities.ToHomeTerminalTime(CurrentUser, report.StartTime);
                    report.StartTime = homeTerminalTime;
                    EmployeeLogUtilities.AddFailureReport(empLog, report);

                    EmployeeLogController elc = new EmployeeLogController();
                    elc.SaveLocalEmployeeLog(empLog);

                    List<FailureReport> list = RecentFailureReportList;
                    list.Add(report);
                    RecentFailureReportList = list;
                }
            }
        }

        /// <summary>
        /// The return value is true when an open failure was found or a delayed stop was stored. It
        /// does not report whether the log was saved.
        /// </summary>
        private bool StopFailureOnCurrentLog(EmployeeLog empLog, FailureCategory category, DateTime stopTimestampUtc)
        {
            bool dataUpdated = false;

            if (empLog == null)
            {
                LogEntryController logController = new LogEntryController();
                if (logController.IsCurrentLogCreated())
                {
                    empLog = logController.CurrentEmployeeLog;
                }
            }
            
            if (empLog != null)
            {
                bool pendingFailure = false;
                switch (category)
                {
                    case FailureCategory.ClockSynchronization:
                        pendingFailure = AnyFailuresToReport(empLog.TimeSyncFailureList);
                        break;

                    case FailureCategory.EobrDevice:
                        pendingFailure = AnyFailuresToReport(empLog.EobrFailureList);
                        break;
                }

                bool updateFailures = false;
                // The stop time is converted once and used both to close the failure and as the
                // cutoff for removing events.
                DateTime endTime = ClockUtilities.ToHomeTerminalTime(CurrentUser, stopTimestampUtc);

                if (pendingFailure)
                {
                    updateFailures = EmployeeLogUtilities.StopPendingFailure(empLog, category, endTime);
                    dataUpdated = true;
                }

                // For clock failures, events after the stop time are removed even when no failure
                // was open. The log is saved if either change happened.
                if (category == FailureCategory.ClockSynchronization)
                {
                    if (EmployeeLogUtilities.RemoveAllEventsAfter(empLog, endTime))
                    {
                        updateFailures = true;
                    }
                }

                if (updateFailures)
                {
                    EmployeeLogController elc = new EmployeeLogController();
                    elc.SaveLocalEmployeeLog(empLog);
                }
            }
            else
            {
                // With no log available, a report is stored whose start and stop both equal the
                // UTC stop time. It replaces any earlier delayed report, so only the latest stop
                // survives.
                FailureReport report = CreateFailure(category, stopTimestampUtc, null);
                report.StopTime = stopTimestampUtc;
                DelayedFailureReport = report;
                dataUpdated = true;
            }

            return dataUpdated;
        }

        /// <summary>
        /// A 5-minute tolerance. PerformEOBRClockSynchronization reports a failure only for a
        /// larger absolute difference.
        /// </summary>
        private TimeSpan _clockSyncFailureThreshhold = new TimeSpan(0, 5, 0);
    }
}
