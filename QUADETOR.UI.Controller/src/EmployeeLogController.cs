using System;
using System.Collections.Generic;

using QUADETOR.UI.Controller.Utility;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.CalcEngine;
using QUADETOR.UI.Controller.DataAccess;
using QUADETOR.Services.AuthenticationLibrary;
using System.ServiceModel;
using QUADETOR.Shared.ProxyData;

namespace QUADETOR.UI.Controller 
{

   /// <summary>
   /// Controller for the duty status logs of an employee.
   /// </summary>
   public class EmployeeLogController : ControllerBase
   {

      public override void Dispose()
      {
         base.Dispose();
      }


      public bool DisplayDistanceAsKilometers
      {
         get
         {
            bool retVal = false;
            if (FetchFromState(StateConsts.DisplayDistanceAsKilometers) != null)
            {
               retVal = Convert.ToBoolean(FetchFromState(StateConsts.DisplayDistanceAsKilometers));
            }
            else
            {
               RuleSetTypeEnum[] availRulesets = CurrentUser.AvailableRulesets.ToArray();
               foreach (RuleSetTypeEnum ruleset in availRulesets)
               {
                  if (ruleset == RuleSetTypeEnum.Canadian_Cycle1 ||
                      ruleset == RuleSetTypeEnum.Canadian_Cycle2)
                  {
                     retVal = true;
                     break;
                  }
               }
            }
            return retVal;
         }
         set
         {
            AddToState(StateConsts.DisplayDistanceAsKilometers, value);
         }
      }


      public List<DateTime> DownloadRecordsForCompliance(bool ignoreAllErrors)
      {
         try
         {
            if (IsNetworkAvailable)
            {
               // Download recent logs.
               DownloadRecentLogs();

               // Download location codes.
               LocationCodeController locationCodeController = new LocationCodeController();
               locationCodeController.DownloadLocationCodes();

               // Recalculate hours and miles information.
               HosAuditController hosAuditController = new HosAuditController();
               hosAuditController.UpdateForCurrentLogEvent();
            }
         }
         catch (Exception)
         {
            // With ignoreAllErrors set, a failed download is swallowed, and the missing-day check
            // below still runs against whatever is stored locally.
            if (ignoreAllErrors == false)
            {
               throw;
            }
         }

         List<DateTime> missingLogDateList = GetMissingLogDateList();
         return missingLogDateList;
      }


      public List<DateTime> GetMissingLogDateList()
      {
         // Number of past days checked for a log: 7 normally, 14 when a Canadian ruleset is
         // available. The range runs from DAYS_BACK days ago through yesterday; today is never
         // counted as missing.
         int DAYS_BACK = 7;
         if (CurrentUser.IsCanadianRulesetAvailable() == true)
         {
            DAYS_BACK = 14;
         }

         // DateTimeKind.Unspecified important for date comparisons.
         DateTime today = ClockUtilities.CurrentHomeTerminalTime(CurrentUser).Date;
         DateTime newestDate = today.AddDays(-1);
         DateTime oldestDate = today.AddDays(DAYS_BACK * -1);

         // The number of logs is likely to match so use that method first.
         EmployeeLogFacade empLogFacade = new EmployeeLogFacade(CurrentUser);
         int logCount = empLogFacade.FetchLogCount(oldestDate, newestDate);
         // The count query is cheaper than fetching the list, so the per-day scan below only runs
         // when fewer logs exist than days in the range. With DAYS_BACK = 7 and 7 logs found,
         // nothing is scanned.
         bool isLogCountMatching = (logCount >= DAYS_BACK);
         if (isLogCountMatching == false)
         {
            // Fetch a list so we can figure out which days are missing.
            List<DateTime> localLogList = empLogFacade.FetchLogList(oldestDate, newestDate);
            List<DateTime> missingLogList = new List<DateTime>();
            // The walk goes from the oldest date forward to yesterday. Contains
            // compares whole DateTime values, so the dates from FetchLogList must be midnight
            // values for a match to be found.
            for (DateTime dt = oldestDate; dt.CompareTo(newestDate) <= 0; dt = dt.AddDays(1))
            {
               if (localLogList.Contains(dt) == false)
               {
                  missingLogList.Add(dt);
               }
            }
            return missingLogList;
         }

         // Callers get null, not an empty list, when no days are missing. Check for null before
         // reading Count.
         return null;
      }


      /// <summary>
      /// Changes the ruleset associated with all the data for the
      /// current log.
      /// </summary>
      public void ChangeRulesetOfEntireLog(RuleSetTypeEnum newRuleset)
      {
         LogEntryController logEntryController = new LogEntryController();
         ChangeRulesetOfEntireLog(CurrentUser, logEntryController.CurrentEmployeeLog, newRuleset);
      }


      /// <summary>
      /// Changes the ruleset for all log events in the log.
      /// </summary>
      /// <param name="user"></param>
      /// <param name="empLog"></param>
      /// <param name="newRuleset"></param>
      public void ChangeRulesetOfEntireLog(User user, EmployeeLog empLog, RuleSetTypeEnum newRuleset)
      {
         // UnplannedPersonal is treated as an unrecognized ruleset elsewhere in this class, so a
         // request to switch to it is ignored. The user, the log and the events are all left
         // unchanged.
         if (newRuleset == RuleSetTypeEnum.Null)
         {
            return;
         }

         // The user's ruleset is changed as well as the log's. Later code compares
         // CurrentUser.RulesetTypeEnum with event rulesets, so both must stay in step.
         user.RulesetTypeEnum = newRuleset;
         empLog.Ruleset = newRuleset;

         foreach (LogEvent logEvent in empLog.LogEventList.LogEvents)
         {
            logEvent.RulesetType = newRuleset;
         }

         SaveLocalEmployeeLog(user, empLog);
      }


      /// <summary>
      /// Download any logs from the web service that are in the
      /// specified date range.
      /// Will merge downloaded log with a local log if it has the
      /// same log date.
      /// </summary>
      /// <param name="startDate"></param>
      /// <param name="endDate"></param>
      /// <returns>Number of logs downloaded</returns>
      private int DownloadLogs(DateTime startDate, DateTime endDate)
      {
         // Stays -1 when the service call fails and the exception is handled without a rethrow.
         // DownloadRecentLogs adds this value into its total unchanged.
         int logCount = -1;

         try
         {
            // Both dates are marked Unspecified before they are sent, so that serialization does
            // not shift them to another time zone.
            EmployeeLogList downloadedLogs = LogCheckerWebService.DownloadLogsInDateRange(DateTime.SpecifyKind(startDate, DateTimeKind.Unspecified), DateTime.SpecifyKind(endDate, DateTimeKind.Unspecified));
            logCount = downloadedLogs.EmployeeLogs.Length;

            DateTime now = ClockUtilities.CurrentHomeTerminalTime(CurrentUser);
            // This is the start date of today's log, worked out from the company's daily log start
            // time. Only a downloaded log with exactly this date is merged into the local current
            // log; all other logs are stored as server logs.
            DateTime todaysLogStartTime = EmployeeLogUtilities.CalculateLogStartTime(now).Date;
            EmployeeLog todaysLog = GetLocalEmployeeLog(todaysLogStartTime);

            LogEntryController logEntryController = new LogEntryController();
            for (int index = 0; index < logCount; index++)
            {
               EmployeeLog downloadedLog = downloadedLogs.EmployeeLogs[index];

               // Check to see if the log's ruleset is unrecognized.  If so, set it to the 'default'
               // ruleset for the user that's logged in.
               //
               if (downloadedLog.Ruleset == RuleSetTypeEnum.Null)
               {
                  downloadedLog.Ruleset = CurrentUser.RulesetTypeEnum;
               }

               // Check to see if any of the log events contain an unrecognized ruleset.  If so, set it
               // to the 'default' ruleset for the log.
               //
               foreach (LogEvent le in downloadedLog.LogEventList.LogEvents)
               {
                  if (le.RulesetType == RuleSetTypeEnum.Null)
                  {
                     le.RulesetType = downloadedLog.Ruleset;
                  }
               }

               if (downloadedLog.LogDate.CompareTo(todaysLogStartTime) == 0)
               {
                  if (todaysLog != null)
                  {
                     // The download is merged into the existing local log for today. That local
                     // log, not the downloaded copy, is the one that gets saved.
                     EmployeeLogUtilities.MergeLog(todaysLog, downloadedLog);
                  }
                  else
                  {
                     // There is no local log for today, so the downloaded log becomes today's log.
                     // Its PrimaryKey then matches, and the purge below is skipped.
                     todaysLog = downloadedLog;
                  }
                  SaveLocalEmployeeLog(todaysLog);
                  logEntryController.UpdateCurrentLog(todaysLog);
                  // After a merge, the separate downloaded record is removed, so that the date
                  // does not end up with two stored logs.
                  if (todaysLog.PrimaryKey != downloadedLog.PrimaryKey)
                  {
                     PurgeDownloadedLog(CurrentUser, downloadedLog);
                  }
               }
               else
               {
                  SaveLog(CurrentUser, downloadedLog, LogSourceStatusEnum.DMOServerLog);
               }
            }


            // If the log ruleset for the first log event is not the same as the
            // cargo ruleset, then change the ruleset of the whole log to what
            // we just downloaded.  This assumes that it was downloaded from a 
            // different device.
            //
            if (todaysLog != null)
            {
               // This branch covers a log holding exactly two events. When the last event starts
               // at the mobile start time, it is treated as the login event for this device. The
               // ruleset is then taken from the user's most recent stored event, if that differs
               // from the first event's ruleset.
               if (todaysLog.LogEventList.LogEvents.Length == 2)
               {
                  // Currently, the only way on AT&T phones to set the ruleset in settings
                  // is by synchronizing the clock between the phone and the network
                  // provider.  So here we are checking to see if the user is synchronized
                  // to see if any date/time conversions need to be done.
                  //
                  LogEvent currentEvent = EmployeeLogUtilities.GetLastEventInLog(todaysLog);
                  if (currentEvent.StartTime.CompareTo(todaysLog.MobileStartTimestamp) == 0)
                  {
                     EmployeeLogFacade facade = new EmployeeLogFacade(CurrentUser);
                     LogEvent logEvt = facade.FetchMostRecentLogEventForUser(todaysLog.LogDate);
                     if (logEvt != null)
                     {
                        LogEvent first = EmployeeLogUtilities.GetFirstEventInLog(todaysLog);
                        if (first.RulesetType != logEvt.RulesetType)
                        {
                           ChangeRulesetOfEntireLog(CurrentUser, todaysLog, logEvt.RulesetType);
                           logEntryController.UpdateCurrentLog(todaysLog);
                        }
                     }
                  }
               }
               else
               {
                  // Otherwise, the event in effect just before this device started the log sets
                  // the ruleset, when it differs from the user's current ruleset.
                  LogEvent currentEvent = EmployeeLogUtilities.GetEventPriorToTime(todaysLog, todaysLog.MobileStartTimestamp);
                  if ((currentEvent != null) &&
                      (CurrentUser.RulesetTypeEnum != currentEvent.RulesetType))
                  {
                     ChangeRulesetOfEntireLog(CurrentUser, todaysLog, currentEvent.RulesetType);
                     logEntryController.UpdateCurrentLog(todaysLog);
                  }
               }
            }
         }
         catch (CFFaultException faultException)
         {
            HandleException(faultException);
         }
         catch (CommunicationException commException)
         {
            ErrorLog.RecordMessage("EmployeeLogController.DownloadLogs: CommunicationException error occurred -- " + commException.Message);
            NetworkUtilities.ReportNetworkError(commException);
            // Communication and timeout failures are rethrown as an ApplicationException carrying
            // a user-facing message. Fault and other exceptions go to HandleException, and -1 is
            // returned.
            throw new ApplicationException("Service is unavailable." + '\n' + "Try again later.");
         }
         catch (TimeoutException toe)
         {
            ErrorLog.RecordMessage("EmployeeLogController.DownloadLogs: TimeoutException error occurred -- " + toe.Message);
            NetworkUtilities.ReportNetworkError(toe);
            throw new ApplicationException("Service is unavailable." + '\n' + "Try again later.");
         }
         catch (Exception ex)
         {
            HandleException(ex);
         }

         return logCount;
      }


      private int DownloadRecentLogs()
      {
         // The first call covers today back to 7 days ago. The Canadian call covers days 8 to 14
         // back, so the two ranges do not overlap. For example, if today is the 20th, the calls
         // cover the 13th–20th and the 6th–12th.
         DateTime now = ClockUtilities.CurrentHomeTerminalTime(CurrentUser).Date;
         DateTime end = now.Date;
         DateTime start = now.AddDays(-7);
         int logCount = DownloadLogs(start, end);

         if (CurrentUser.IsCanadianRulesetAvailable() == true)
         {
            start = now.AddDays(-14);
            end = now.AddDays(-8);
            logCount += DownloadLogs(start, end);
         }

         return logCount;
      }


      public List<EmployeeLog> EmployeeLogsToSubmit(User user, bool excludeTodaysLog)
      {
         EmployeeLogFacade empLogFacade = new EmployeeLogFacade(user);
         List<EmployeeLog> logList = empLogFacade.GetLocalLogList(excludeTodaysLog);
         logList.Sort(new LogComparer(LogComparer.SortDirection.Ascending));
         return logList;
      }


      public bool SubmitAllRecords(User submittingUser, bool excludeTodaysLog)
      {
         bool retVal = true;

         bool b = false;
         // Any logged-in users in the list mean only the submitting user's logs are sent.
         // Otherwise, every user's local logs on the device are sent.
         if (LoggedInUserList.Count > 0)
         {
            // If there are multiple users logged into the device, then multi-driver submission
            // is in effect.  So just submit the logs associated with the submitting user (the
            // logged-in user that is initiating the submission process).
            //
            b = SubmitUsersLocalLogs(submittingUser, excludeTodaysLog);
         }
         else
         {
            // If there are no other logged in users so 'SubmitAllLocalLogs' method that will
            // check to see if there are multiple user logs and possibly submit those too.
            //
            b = SubmitAllLocalLogs(excludeTodaysLog);
         }

         // Each kind of record below is still submitted when an earlier kind fails. The result is
         // false when any one of them fails.
         if (b == false)
         {
            retVal = false;
         }

         // Submit unassigned periods for EOBR association for user and
         // vehicle selected on EobrConfigPage.
         UnassignedPeriodController unassignedPeriodController = new UnassignedPeriodController();
         bool unassignedPeriodsSubmitted = unassignedPeriodController.SubmitUnassignedPeriodsToDMO(excludeTodaysLog);
         if (unassignedPeriodsSubmitted == false)
         {
            retVal = false;
         }

         // Submit route positions.
         RouteController routeController = new RouteController();
         bool routePositionsSubmitted = routeController.SubmitRoutePositionsToDMO();
         if (routePositionsSubmitted == false)
         {
            retVal = false;
         }

         // Submit fuel purchases.
         FuelPurchaseController fuelPurchaseController = new FuelPurchaseController();
         bool fuelPurchasesSubmitted = fuelPurchaseController.SubmitFuelPurchasesToDMO();
         if (fuelPurchasesSubmitted == false)
         {
            retVal = false;
         }

         // Submit engine recordings.
         EngineRecordController engineRecordController = new EngineRecordController();
         bool engineRecordsSubmitted = engineRecordController.SubmitEngineRecordsToDMO();
         if (engineRecordsSubmitted == false)
         {
            retVal = false;
         }

         // Submit EOBR configuration changes.
         EobrConfigController eobrController = new EobrConfigController();
         bool eobrConfigSubmitted = eobrController.SubmitEobrConfigurationsToDMO();
         if (eobrConfigSubmitted == false)
         {
            retVal = false;
         }

         // Submit vehicle inspections.
         VehicleInspectionController vehicleInspectionController = new VehicleInspectionController();
         bool vehicleInspectionSubmitted = vehicleInspectionController.SubmitAllInspectionsToDMO();
         if (vehicleInspectionSubmitted == false)
         {
            retVal = false;
         }

         // Download recent logs and other materials.
         DownloadRecordsForCompliance(true);

         // Delete any old records that are no longer required to be local on phone.
         AutoPurgeOldRecords();

         return retVal;
      }


      public void PurgeAllUserData()
      {
         EmployeeLogFacade empLogFacade = new EmployeeLogFacade(CurrentUser);
         empLogFacade.PurgeAllUserLogs();
      }


      private bool SubmitAllLocalLogs(bool excludeTodaysLogs)
      {
         bool retVal = true;

         EmployeeLogFacade empLogFacade = new EmployeeLogFacade(CurrentUser);
         List<EmployeeLog> localLogList = empLogFacade.GetLocalLogListAllUsers(excludeTodaysLogs);

         if (localLogList.Count > 0)
         {
            bool b = SubmitLocalLogsToDMO(localLogList);
            if (b == false)
            {
               retVal = false;
            }
         }

         // Make sure to reset the credentials so that the subsequent calls to the web service
         // are attributed to the logged in user as opposed to the "batch upload" user.
         //
         LogCheckerWebService.QuadetorUserCredentials.DmoEmployeeId = CurrentUser.Credentials.EmployeeId;

         return retVal;
      }


      private bool SubmitUsersLocalLogs(User user, bool excludeTodaysLogs)
      {
         bool retVal = true;

         EmployeeLogFacade empLogFacade = new EmployeeLogFacade(user);
         List<EmployeeLog> localLogList = empLogFacade.GetLocalLogList(excludeTodaysLogs);

         if (localLogList.Count > 0)
         {
            bool b = SubmitLocalLogsToDMO(localLogList);
            if (b == false)
            {
               retVal = false;
            }
         }

         // Make sure to reset the credentials so that the subsequent calls to the web service
         // are attributed to the logged in user as opposed to the "batch upload" user.
         //
         LogCheckerWebService.QuadetorUserCredentials.DmoEmployeeId = CurrentUser.Credentials.EmployeeId;

         return retVal;
      }


      private bool SubmitLocalLogsToDMO(List<EmployeeLog> localLogList)
      {
         bool retVal = false;

         try
         {
            // The 'override' value for the endpoint URL will be explicitly set
            // on AppController.InitDMOWebService..
            //
            AddToState(StateConsts.QUADETORWebService, null);

            // Increase the default time for uploads.
            //
            BindingSendTimeout = new TimeSpan(0, 3, 0);

            LogEventConverter logEventConverter = new LogEventConverter();

            bool hasException = false;
            foreach (EmployeeLog log in localLogList)
            {
               // Each log is sent under the id of its own employee, so that logs from several
               // users on one device are credited correctly.
               LogCheckerWebService.QuadetorUserCredentials.DmoEmployeeId = log.EmployeeId;

               // Re-calculate mobile determined miles.
               decimal mobileDerivedDist = log.MobileDerivedDistance();
               // The mobile distance is recalculated from the log's events just before the upload,
               // so the value sent matches the current events.
               log.MobileRecordedDistance = mobileDerivedDist;

               // Now we need to submit to the QUADETOR Data Services web service that will
               // transfer the data to the DMO Service.
               EmployeeLogList sendList = new EmployeeLogList();
               // Logs are sent one at a time, so that a failure on one log does not stop the
               // others being marked as submitted.
               sendList.EmployeeLogs = new EmployeeLog[] { log };
               try
               {
                  LogCheckerWebService.SubmitLogs(sendList);
                  // The log is marked submitted only after SubmitLogs returns without throwing.
                  ChangeLogStatusToSubmitted(log);
               }
               catch (CFFaultException faultException)
               {
                  // If we had an exception with any log, then set the 'hasException' to true;
                  // the calling method will know that at least one log could not be submitted.
                  //
                  hasException = true;
                  ErrorLog.RecordException(faultException);
               }
               catch (CommunicationException commException)
               {
                  hasException = true;
                  ErrorLog.RecordMessage("EmployeeLogController.SubmitLocalLogsToDMO: CommunicationException error occurred -- " + commException.Message);
                  NetworkUtilities.ReportNetworkError(commException);
               }
               catch (TimeoutException toe)
               {
                  ErrorLog.RecordMessage("EmployeeLogController.SubmitLocalLogsToDMO: TimeoutException error occurred -- " + toe.Message);
                  NetworkUtilities.ReportNetworkError(toe);
                  // A timeout ends the whole batch: the remaining logs are not tried. The outer
                  // catch then passes the exception to HandleException, and false is returned.
                  throw new ApplicationException("Service is unavailable." + '\n' + "Try again later.");
               }
               catch (Exception ex)
               {
                  // Exceptions handled here do not set hasException. Whether the method still
                  // returns true depends on what HandleException does.
                  HandleException(ex);
               }
            }
            if (hasException == false)
            {
               retVal = true;
            }
         }
         catch (Exception ex)
         {
            HandleException(ex);
         }
         finally
         {
            AddToState(StateConsts.QUADETORWebService, null);
            BindingSendTimeout = new TimeSpan(0, 1, 0);
         }

         return retVal;
      }

      /// <summary>
      /// This method will check if the app can be allowed to shutdown.
      /// Can be used to ensure that any modal dialogs in this app or other
      /// applications are closed prior to returning TRUE.
      /// </summary>
      /// <returns></returns>
      public bool IsOKToShutdownApp()
      {
         LoginController loginController = new LoginController();
         return loginController.IsOKToShutdownApp();
      }


      public List<EmployeeLog> EmployeeLogsForDutyStatusReport()
      {
         List<EmployeeLog> empLogs = EmployeeLogsForReports(false);
         // Logs are sorted newest first.
         empLogs.Sort(new LogComparer(LogComparer.SortDirection.Descending));

         // Add weekly reset information to each log since it's only populated on the
         // first log we create in a week.  For reporting purposes we want this information
         // readily available for any log in the same calendar week.
         //
         EmployeeLogFacade facade = new EmployeeLogFacade(CurrentUser);
         foreach (EmployeeLog log in empLogs)
         {
            // The weekly reset values are copied from the log that holds them, so that every log
            // in the same week shows them.
            EmployeeLog tmpLog = facade.FetchWeeklyReset(log.LogDate);
            if (tmpLog != null)
            {
               log.WeeklyResetStartTimestamp = tmpLog.WeeklyResetStartTimestamp;
               log.IsWeeklyResetUsed = tmpLog.IsWeeklyResetUsed;
            }
         }

         return empLogs;
      }


      public List<EmployeeLog> EmployeeLogsForDutyFailureReport()
      {
          List<EmployeeLog> retList = EmployeeLogsForReports(false);
          retList.Sort(new LogComparer(LogComparer.SortDirection.Descending));
          return retList;
      }


      /// <summary>
      /// Returns a summary of all failures that occurred for the specified log.
      /// </summary>
      /// <param name="empLog"></param>
      /// <returns></returns>
      public List<FailureReport> FailuresForDutyFailureReport(EmployeeLog empLog)
      {
         // New FailureReport copies are built so that sorting does not reorder the failure lists
         // inside the log, which is later transmitted.
         List<FailureReport> failureReportList = new List<FailureReport>();

         // Create a new ArrayList of FailureReport so we can sort it afterwards.  We don't
         // want to change the data in the Log since it will eventually be transmitted to the
         // web service and we don't want the failures sorted in the XML representation.

         FailureReport failureReportInfo = null;

         // Time Zone Violation Failures.
         if ((empLog.TimeSyncFailureList != null) &&
             (empLog.TimeSyncFailureList.FailureReports != null))
         {
            foreach (FailureReport failureLog in empLog.TimeSyncFailureList.FailureReports)
            {
               failureReportInfo = new FailureReport();
               failureReportInfo.Category = failureLog.Category;
               failureReportInfo.StartTime = failureLog.StartTime;
               // MinValue means the failure has not ended, so StopTime is left at its default.
               if (failureLog.StopTime != DateTime.MinValue)
               {
                  failureReportInfo.StopTime = failureLog.StopTime;
               }
               failureReportInfo.Message = failureLog.Message;
               failureReportList.Add(failureReportInfo);
            }
         }


         // Malfunction & Diagnostics Failures.
         if ((empLog.EobrFailureList != null) &&
             (empLog.EobrFailureList.FailureReports != null))
         {
            foreach (FailureReport failureLog in empLog.EobrFailureList.FailureReports)
            {
               failureReportInfo = new FailureReport();
               failureReportInfo.Category = failureLog.Category;
               failureReportInfo.StartTime = failureLog.StartTime;
               if (failureLog.StopTime != DateTime.MinValue)
               {
                  failureReportInfo.StopTime = failureLog.StopTime;
               }
               failureReportInfo.Message = failureLog.Message;
               failureReportList.Add(failureReportInfo);
            }
         }


         // Time sync failures and EOBR failures are listed together and then sorted by
         // FailureReportComparer.
         if (failureReportList.Count > 0)
         {
            failureReportList.Sort(new FailureReportComparer());
         }
         return failureReportList;
      }


      public List<LogSummary> EmployeeLogsForDailyHoursReport()
      {
         List<EmployeeLog> empLogs = EmployeeLogsForReports(false);
         HOSAudit hosAuditor = new HOSAudit();
         DateTime now = ClockUtilities.CurrentHomeTerminalTime(CurrentUser);
         return hosAuditor.PerformCompleteAudit(CurrentUser, empLogs, now);
      }


      /// <summary>
      /// Combines all the list of EmployeeLogs and converts the log events to
      /// a format that's easier to report on.
      /// </summary>
      /// <returns></returns>
      private List<EmployeeLog> EmployeeLogsForReports(bool convertToDMOFormat)
      {
         if (CurrentUser == null)
         {
            return new List<EmployeeLog>();
         }


         EmployeeLogFacade empLogFacade = new EmployeeLogFacade(CurrentUser);
         List<EmployeeLog> localLogList  = empLogFacade.GetLocalLogList();
         List<EmployeeLog> serverLogList = empLogFacade.GetServerLogList();
         List<EmployeeLog> empLogs = EmployeeLogUtilities.CombineLogLists(localLogList, serverLogList);

         // If viewing reports during roadside inspection mode, don't show
         // anything older than the maximum number of days allowed in the
         // ruleset.  So for '70-hours in 7 days' only display the last 7 calendar
         // days.
         //
         LogEntryController logEntryController = new LogEntryController();
         // In roadside inspection mode, the logs are cut to the ruleset's window: 14 days back for
         // the US60 Canada rulesets, 7 days back otherwise. Logs on the cutoff date are kept.
         if (logEntryController.RoadSideInspectionMode == true)
         {
            DateTime now = ClockUtilities.CurrentHomeTerminalTime(CurrentUser);
            DateTime today = now.Date;
            DateTime then = DateTime.MinValue;
            DateTime fromLocationLogTime = DateTime.MinValue;
            DutyStatusEnum fromLocationDutyStatus = DutyStatusEnum.Null;
            Location fromLocation = null;
            RuleSetTypeEnum ruleset = RuleSetTypeEnum.Null;
            logEntryController.GetCurrentEventValues(out then, out fromLocationLogTime, out fromLocationDutyStatus, out fromLocation, out ruleset);
            if ((ruleset == RuleSetTypeEnum.Canadian_Cycle2) ||
                (ruleset == RuleSetTypeEnum.Canadian_Cycle1))
            {
               today = today.AddDays(-14);
            }
            else
            {
               today = today.AddDays(-7);
            }

            List<EmployeeLog> tmpLogList = new List<EmployeeLog>();
            foreach (EmployeeLog log in empLogs)
            {
               if (log.LogDate.CompareTo(today) >= 0)
               {
                  tmpLogList.Add(log);
               }
            }
            empLogs = tmpLogList;
         }


         // Convert the log events back to the format the DMO expects.  This will generate
         // an excessive number of logs that we don't want to save to the local device, but
         // we need them for compliance reporting purposes.
         if (convertToDMOFormat == true)
         {
            LogEventConverter logEventConverter = new LogEventConverter();
            foreach (EmployeeLog log in empLogs)
            {
                logEventConverter.ConvertLogForReporting(log);
            }
         }

         return empLogs;
      }


      public List<LogEventSummary> LogEventSummaryFor(EmployeeLog empLog)
      {
         List<LogEventSummary> logEventSummaryList = new List<LogEventSummary>();

         DateTime now = ClockUtilities.CurrentHomeTerminalTime(CurrentUser);

         // For today's log, the last event is still open, so its duration stays TimeSpan.MinValue.
         bool isTodaysLog = false;
         if (empLog.LogDate.Date.CompareTo(now.Date) == 0)
         {
            isTodaysLog = true;
         }

         // The 'logDate' field in the EmployeeLog will be converted to the time zone where the
         // DMO is located currently during deserialization.  The time should reflect
         // the current home terminal time.  What we want for the log date here is to reflect
         // the DateTime as the device sees it, and not the possibly converted date/time value.
         //
         DateTime localStart = EmployeeLogUtilities.CalculateLogStartTime(empLog.LogDate);

         LogEvent[] logEvents = empLog.LogEventList.LogEvents;
         for (int i = 0; i < logEvents.Length; i++)
         {
            LogEvent logEvt = logEvents[i];
            LogEventSummary logEvtSummary = new LogEventSummary();
            TimeSpan logEvtDuration = TimeSpan.MinValue;

            // Each event's duration runs to the start of the next event.
            if (i < logEvents.Length - 1)
            {
               LogEvent nextLogEvt = logEvents[i + 1];
               logEvtDuration = nextLogEvt.StartTime.Subtract(logEvt.StartTime);
            }
            else if ((isTodaysLog == false) &&
                     (logEvt.StartTime.TimeOfDay == Globals.CompanyConfigSettings.DailyLogStartTime))
            {
               if (logEvents.Length == 1)
               {
                  // A single event that starts at the day's log start time covers the full 24
                  // hours.
                  logEvtDuration = new TimeSpan(24, 0, 0);
               }
               else
               {
                  logEvtDuration = new TimeSpan(0, 0, 0);
               }
            }
            else if (isTodaysLog == false)
            {
               // On other past logs, the last event lasts until midnight. For example, an event
               // starting at 18:30 gets 5h30.
               TimeSpan ts = TimeSpan.FromHours(24);
               logEvtDuration = ts.Subtract(logEvt.StartTime.TimeOfDay);
            }


            logEvtSummary.StartTime = logEvt.StartTime;
            logEvtSummary.DutyStatus = logEvt.DutyStatusEnum;
            logEvtSummary.Location = logEvt.Location.ToLocationString();
            logEvtSummary.Duration = logEvtDuration;
            logEvtSummary.Ruleset = logEvt.RulesetType;

            logEventSummaryList.Add(logEvtSummary);
         }

         return logEventSummaryList;
      }


      public void SelectLogForReport(EmployeeLog empLog)
      {
         SelectedLogForReport = empLog;
      }


      public EmployeeLog SelectedLogForReport
      {
         get
         {
            EmployeeLog log = (EmployeeLog)FetchFromState(StateConsts.SelectedLogForReport);
            return log;
         }
         set
         {
            AddToState(StateConsts.SelectedLogForReport, value);
         }
      }


      public EmployeeLog EmployeeLogForGridImageReport()
      {
         EmployeeLog empLog = this.SelectedLogForReport;
         return empLog;
      }

      public DateTime SelectedReportLogStartDate
      {
         get
         {
            // Throws when no log has been selected for the report.
            DateTime localLogStart = EmployeeLogUtilities.CalculateLogStartTime(this.SelectedLogForReport.LogDate);
            return localLogStart;
         }
      }


      public List<TeamDriver> TeamDriversOnLog(EmployeeLog empLog)
      {
         List<TeamDriver> teamDrivers = new List<TeamDriver>();
         // Only TeamDrivers is checked for null. A null TeamDriverList would still throw.
         if (empLog.TeamDriverList.TeamDrivers != null)
         {
            teamDrivers.AddRange(empLog.TeamDriverList.TeamDrivers);
            teamDrivers.Sort(new TeamDriverComparer());
         }
         return teamDrivers;
      }


      /// <summary>
      /// This method will return the EmployeeLog that is associated with the specified log date.
      /// This method will first look for the log locally and return it if it exists; otherwise it
      /// will consult the web service and return the records from there.
      /// </summary>
      /// <param name="logDate"></param>
      /// <returns></returns>
      public EmployeeLog GetEmployeeLog(DateTime logDate)
      {
         return GetEmployeeLog(CurrentUser, logDate);
      }

      public EmployeeLog GetEmployeeLog(User usr, DateTime logDate)
      {
         EmployeeLog empLog = GetLocalEmployeeLog(usr, logDate);
         // The local log comes first; the stored server copy is used only when there is no local
         // log.
         if (empLog == null)
         {
            empLog = GetDownloadedEmployeeLog(usr, logDate);
         }
         return empLog;
      }


      public EmployeeLog GetLocalEmployeeLogOrCreateNew(User user, DateTime logDate)
      {
         EmployeeLog empLog = GetLocalEmployeeLog(user, logDate);

         if (empLog == null)
         {
            empLog = GetDownloadedEmployeeLog(user, logDate);
         }

         if (empLog == null)
         {
            // The new off-duty log is created for CurrentUser, even when a different user was
            // passed in.
            empLog = EmployeeLogUtilities.CreateNewLog(CurrentUser, logDate, DutyStatusEnum.OffDuty, null);
         }


         // This functionality - it seems - was added to support OBC scenario where the user
         // is logged in and detects an OBC event.  The log (if existing) will be retrieved from
         // local storage and a login event will be added to current log state.  This method - as is -
         // checks for the existence of an OBC event in the database and updates the log accordingly.
         //
         AddLoginEventToCurrentLog(empLog);
         return empLog;
      }

      public EmployeeLog GetLocalEmployeeLogOrCreateTransition(User usr, DateTime timestampNow)
      {
          // The log date is the calendar date of the timestamp.
          DateTime logDate = timestampNow.Date;

          // First thing to do is check to see if we have a log.
          EmployeeLog empLog = GetLocalEmployeeLog(usr, logDate);

          if (empLog == null)
          {
              // Check if a log exists for yesterday.  If one exists, then it is most likely that
              // the user is logged in and driving across the day boundary (during the trip),
              // so we need to roll record into a new log for the logdate.
              //
              DateTime yesterday = logDate.AddDays(-1);
              EmployeeLog empLogDatePrior = GetLocalEmployeeLog(usr, yesterday);
              // If a log exists for yesterday, the new log carries on from it (duty status,
              // location, trips). Otherwise, the new log starts off duty.
              if (empLogDatePrior != null)
              {
                  empLog = CreateNewLogForTransition(usr, empLogDatePrior, timestampNow);
              }
              else
              {
                  empLog = EmployeeLogUtilities.CreateNewLog(usr, logDate, DutyStatusEnum.OffDuty, null);
              }

              // A newly created log is saved straight away, so that later calls find it locally.
              SaveLocalEmployeeLog(usr, empLog);
          }

          return empLog;
      }

      public EmployeeLog GetLocalEmployeeLog(DateTime logDate)
      {
         return GetLocalEmployeeLog(CurrentUser, logDate);
      }

      public EmployeeLog GetLocalEmployeeLog(User user, DateTime logDate)
      {
         EmployeeLog empLog = GetLocalLog(user, logDate);
         return empLog;
      }

      public EmployeeLog GetDownloadedEmployeeLog(DateTime logDate)
      {
         return GetDownloadedEmployeeLog(CurrentUser, logDate);
      }

      public EmployeeLog GetDownloadedEmployeeLog(User user, DateTime logDate)
      {
         EmployeeLog empLog = GetServerLog(user, logDate);
         return empLog;
      }


      public int GetLocalLogCount()
      {
         EmployeeLogFacade empLogFacade = new EmployeeLogFacade(CurrentUser);
         int logCount = empLogFacade.FetchLogCountByStatus(LogSourceStatusEnum.LocalUnsubmitted);
         return logCount;
      }


      public void SaveLocalEmployeeLog(EmployeeLog employeeLog)
      {
         SaveLocalEmployeeLog(CurrentUser, employeeLog);
      }

      public void SaveLocalEmployeeLog(User usr, EmployeeLog employeeLog)
      {
         SaveLog(usr, employeeLog, LogSourceStatusEnum.LocalUnsubmitted);
      }

      public void AutoPurgeOldRecords()
      {
         int daysHistory = Globals.CompanyConfigSettings.LogPurgeDayCount;
         // Uses the device's local date, not home terminal time, to set the purge cutoff. Records
         // dated before this day are removed.
         DateTime date = DateTime.Today.AddDays(-daysHistory);
         EmployeeLogFacade empLogFacade = new EmployeeLogFacade(CurrentUser);
         empLogFacade.PurgeOldRecords(date);
         RoutePositionFacade routePositionFacade = new RoutePositionFacade(CurrentUser);
         routePositionFacade.PurgeOldRecords(date);

         FuelPurchaseFacade fuelPurchaseFacade = new FuelPurchaseFacade(CurrentUser);
         fuelPurchaseFacade.PurgeOldRecords(date);

         EngineRecordFacade engineRecordFacade = new EngineRecordFacade(CurrentUser);
         engineRecordFacade.PurgeOldRecords(date);

         UnassignedDrivingPeriodFacade unassignedDrivingPeriodFacade = new UnassignedDrivingPeriodFacade(CurrentUser);
         unassignedDrivingPeriodFacade.PurgeOldRecords(date);
         UnassignedEobrFailurePeriodFacade unassignedFailurePeriodFacade = new UnassignedEobrFailurePeriodFacade(CurrentUser);
         unassignedFailurePeriodFacade.PurgeOldRecords(date);
      }


      public void CreateOffDutyLog(LogSummary empLogSummary)
      {
         if (empLogSummary.IsComplete == false)
         {
            DateTime logStartTime = empLogSummary.LogDate.Date;
            DateTime now = ClockUtilities.CurrentHomeTerminalTime(CurrentUser);
            // A log is never created for today's date. Only past incomplete days are filled with
            // an off-duty log.
            if (logStartTime.CompareTo(now.Date) != 0)
            {
               CreateOffDutyLog(logStartTime);
               empLogSummary.IsComplete = true;
            }
         }
      }

      public void CreateOffDutyLog(DateTime logDate)
      {
         EmployeeLog offDutyLog = EmployeeLogUtilities.CreateNewLog(CurrentUser, logDate, DutyStatusEnum.OffDuty, null);
         SaveLocalEmployeeLog(offDutyLog);
      }


      public bool AreRecentLogsMissing(List<LogSummary> logSummaryList)
      {
         bool retVal = false;

         DateTime now = ClockUtilities.CurrentHomeTerminalTime(CurrentUser);
         DateTime today = now.Date;

         foreach (LogSummary logSummary in logSummaryList)
         {
            if (logSummary.IsComplete == false)
            {
               // Today's log is always incomplete, so it is never counted as missing.
               if (logSummary.LogDate.CompareTo(today) != 0)
               {
                  retVal = true;
                  break;
               }
            }
         }

         return retVal;
      }

      public void SaveTripInfo(string trailerNumbers, string shipmentInfo,
                   bool returnToWorkLocation, CanadaDeferralTypeEnum canadaDeferralType, bool isHaulingExplosives)
      {
          LogEntryController logEntryController = new LogEntryController();
          EmployeeLog empLog = logEntryController.CurrentEmployeeLog;

          empLog.TrailerNumbers = trailerNumbers;
          empLog.ShipmentInformation = shipmentInfo;
          empLog.HasReturnedToLocation = returnToWorkLocation;
          empLog.CanadaDeferralType = canadaDeferralType;
          empLog.IsHaulingExplosives = isHaulingExplosives;

          logEntryController.CurrentEmployeeLog = empLog;
          SaveLocalEmployeeLog(empLog);
      }

      
      public void GetTripInfo(out string trailerNumbers, out string shipmentInfo, out bool returnToWorkLocation, 
                              out CanadaDeferralTypeEnum canadaDeferralType, out DateTime weeklyResetTimestamnp,
                              out bool isWeeklyResetUsed, out bool isHaulingExplosives)
      {
          LogEntryController logEntryController = new LogEntryController();
          EmployeeLog empLog = logEntryController.CurrentEmployeeLog;

          trailerNumbers = empLog.TrailerNumbers;
          shipmentInfo = empLog.ShipmentInformation;
          returnToWorkLocation = empLog.HasReturnedToLocation;
          canadaDeferralType = empLog.CanadaDeferralType;
          weeklyResetTimestamnp = empLog.WeeklyResetStartTimestamp;
          isWeeklyResetUsed = empLog.IsWeeklyResetUsed;
          isHaulingExplosives = empLog.IsHaulingExplosives;
      }

      public void SaveWeeklyResetUsed(bool isWeeklyResetUsed)
      {
          LogEntryController logEntryController = new LogEntryController();
          EmployeeLog empLog = logEntryController.CurrentEmployeeLog;
          empLog.IsWeeklyResetUsed = isWeeklyResetUsed;
          // An override is recorded only when the user turns the weekly reset off.
          empLog.IsWeeklyResetUsedOverridden = (isWeeklyResetUsed == false);
          logEntryController.CurrentEmployeeLog = empLog;
          SaveLocalEmployeeLog(empLog);
      }

      public bool IsValidToUseWeeklyResetOnCurrentLog()
      {
         bool retVal = false;

         LogEntryController logEntryController = new LogEntryController();
         EmployeeLog empLog = logEntryController.CurrentEmployeeLog;

         if (empLog.WeeklyResetStartTimestamp != DateTime.MinValue)
         {
            EmployeeLogFacade empLogFacade = new EmployeeLogFacade(CurrentUser);
            DateTime previousWeeklyResetStartTimestamp = empLogFacade.FetchPreviousWeeklyResetStartTimestamp(empLog.LogDate);

            // A weekly reset is valid when there is no earlier reset, or the earlier one is this
            // same reset. Otherwise the two must be at least 168 hours (7 days) apart.
            if ((previousWeeklyResetStartTimestamp == DateTime.MinValue) ||
                (previousWeeklyResetStartTimestamp.CompareTo(empLog.WeeklyResetStartTimestamp) == 0))
            {
               retVal = true;
            }
            else
            {
               TimeSpan ts = empLog.WeeklyResetStartTimestamp.Subtract(previousWeeklyResetStartTimestamp);
               if (ts.CompareTo(new TimeSpan(168, 0, 0)) >= 0)
               {
                  retVal = true;
               }
            }
         }
         return retVal;
      }

      public void UpdateTractorNumber(string unitId, EmployeeLog empLog)
      {
         if (String.IsNullOrEmpty(empLog.TractorNumbers) == true)
         {
            empLog.TractorNumbers = unitId;
            this.SaveLocalEmployeeLog(empLog);
         }
         else if (empLog.TractorNumbers.IndexOf(unitId) < 0)
         {
            // The user is switching vehicles during the day so separate logs with a comma.
            String appendStr = ", " + unitId;
            empLog.TractorNumbers += appendStr;
            this.SaveLocalEmployeeLog(empLog);
         }
      }

      public bool ValidatedEventsExistForTodaysLog()
      {
         bool retVal = false;

         DateTime now = ClockUtilities.CurrentHomeTerminalTime(CurrentUser);
         EmployeeLog empLog = GetLocalEmployeeLog(now);
         if (empLog != null)
         {
            retVal = EmployeeLogUtilities.ValidatedEventExists(empLog);
         }

         return retVal;
      }


      public List<LocationCode> LocationCodeListForReport()
      {
         LocationCodeController locationCodeController = new LocationCodeController();
         LocationCodeDictionary locationCodeList = locationCodeController.LocationCodes;
         return locationCodeList.AllCodes();
      }


      public void AddLoginEventToCurrentLog(EmployeeLog empLog)
      {
         DateTime now = CurrentClockHomeTerminalTime;
         // Events after the current time are removed first, so that the login event becomes the
         // last event in the log.
         EmployeeLogUtilities.RemoveAllEventsAfter(empLog, now);

         // Grab the last location from the last event and use it for the
         // "Log-in" location transition event.
         LogEvent lastEvent = EmployeeLogUtilities.GetLastEventInLog(empLog);
         Location loc = new Location();
         loc.Name = lastEvent.Location.Name;
         loc.GpsInfo = lastEvent.Location.GpsInfo;
         loc.OdometerReading = lastEvent.Location.OdometerReading;

         LogEntryController logEntryController = new LogEntryController();
         // The last known GPS fix and odometer reading replace the values copied from the previous
         // event. The odometer is replaced only when the reading is positive.
         if (logEntryController.LastValidGPSLocation != null)
         {
            loc.GpsInfo = logEntryController.LastValidGPSLocation;
            ReverseGeocodeLocation(empLog, loc.GpsInfo);
         }

         if (logEntryController.LastValidOdometerReading > 0)
         {
             loc.OdometerReading = logEntryController.LastValidOdometerReading;
         }

         FailureController failureController = new FailureController();
         LogEvent le = EmployeeLogUtilities.AddEventToLog(empLog, now, DutyStatusEnum.OnDuty, loc, failureController.IsMobileClockSychronized, this.CurrentUser.RulesetTypeEnum);

         // Only the first login sets the mobile start time. Later logins leave it unchanged.
         if (empLog.MobileStartTimestamp == DateTime.MinValue)
         {
             empLog.MobileStartTimestamp = le.StartTime;
         }

      }

      public EmployeeLog CreateNewLogForTransition(User usr, EmployeeLog currentLog, DateTime timestamp)
      {
          ErrorLog.RecordMessage(String.Format("LogEntryController.CreateNewLogForTransition from dt: {0} emp: {1}", currentLog.LogDate, usr.Credentials.EmployeeId));

          LogEvent le = EmployeeLogUtilities.GetLastEventInLog(currentLog);

          // The old log is closed exactly 24 hours after its start time.
          currentLog.MobileEndTimestamp = EmployeeLogUtilities.CalculateLogStartTime(currentLog.LogDate).AddHours(24);

          LogEntryController logEntryController = new LogEntryController();
          if ((le.DutyStatusEnum == DutyStatusEnum.Driving))
          {
              decimal drivingStartOdom = le.Location.OdometerReading;
              decimal currentOdom = logEntryController.LastValidOdometerReading;
              // The distance from the driving event's starting odometer to the current reading is
              // added to the old log. For example, a start of 1000 and a current reading of 1042
              // add 42.
              decimal distance = (currentOdom - drivingStartOdom);
              le.Location.EndOdometerReading = currentOdom;

              //Add segment distance for vehiche in motion
              currentLog.MobileRecordedDistance += distance;

              string info = String.Format("Transition final mileage segment: drivingStartOdom '{0}' currentOdom '{1}' distance '{2}' mobileDerivedDist '{3}'.",
                                          drivingStartOdom, currentOdom, distance, currentLog.MobileDerivedDistance());
              ErrorLog.RecordMessage(info);

              // When the vehicle was about to stop, an on-duty event at that stop time is added to
              // the old log. The new log then starts in that status instead of driving.
              if (logEntryController.VehicleMotionDetector.PotentialDrivingStopTimestamp != DateTime.MinValue)
              {
                  Location transLocation = new Location(le.Location.Name);
                  transLocation.GpsInfo = logEntryController.LastValidGPSLocation;
                  transLocation.OdometerReading = logEntryController.LastValidOdometerReading;

                  DateTime trasitionTime = ClockUtilities.ToHomeTerminalTime(this.CurrentUser, logEntryController.VehicleMotionDetector.PotentialDrivingStopTimestamp); 

                  le = EmployeeLogUtilities.AddEventToLog(currentLog, trasitionTime, DutyStatusEnum.OnDuty, transLocation, true, usr.RulesetTypeEnum);
              }
          }

          // need to create a location that has the name and gps.
          Location loc = new Location(le.Location.ToLocationString());
          loc.GpsInfo = logEntryController.LastValidGPSLocation;
          loc.OdometerReading = logEntryController.LastValidOdometerReading;

          EmployeeLog newLog = EmployeeLogUtilities.CreateNewLog(usr, timestamp, le.DutyStatusEnum, loc);
          //todays log will start at the daily log starttime
          newLog.MobileStartTimestamp = newLog.LogDate.Add(Globals.CompanyConfigSettings.DailyLogStartTime);

          FailureController failureController = new FailureController();
          failureController.TransferFailures(currentLog, newLog);

          newLog.TractorNumbers = currentLog.TractorNumbers;
          newLog.TrailerNumbers = currentLog.TrailerNumbers;
          newLog.ShipmentInformation = currentLog.ShipmentInformation;

          TeamDriverController teamDriverController = new TeamDriverController();
          teamDriverController.TransferTeamDrivers(usr, newLog);

          // Only the old log is saved here. Saving the new log is left to the caller.
          SaveLocalEmployeeLog(usr, currentLog);

          return newLog;
      }


      public void ReverseGeocodeLocation(EmployeeLog empLog, GpsLocation gpsLocation)
      {
         try
         {
            if ((IsNetworkAvailable == true) &&
                (gpsLocation != null) &&
                (gpsLocation.IsEmpty() == false) &&
                (gpsLocation.DecodedInfo.IsEmpty() == true))
            {
               List<GpsLocation> locList = new List<GpsLocation>();
               locList.Add(gpsLocation);

               // Add any other locations that haven't been reverse geocoded yet.
               foreach (LogEvent logEvt in empLog.LogEventList.LogEvents)
               {
                  GpsLocation gpsLoc = logEvt.Location.GpsInfo;
                  if ((gpsLoc != null) &&
                      (gpsLoc.IsEmpty() == false) &&
                      (gpsLoc.DecodedInfo.IsEmpty() == true))
                  {
                     locList.Add(gpsLoc);
                  }
               }

               ReverseGeocodeLocation(locList);
            }
         }

         catch (CFFaultException faultException)
         {
            ErrorLog.RecordException(faultException);
         }
         catch (CommunicationException commException)
         {
            ErrorLog.RecordMessage("EmployeeLogController.ReverseGeocodeLocation: CommunicationException error occurred -- " + commException.Message);
            NetworkUtilities.ReportNetworkError(commException);
         }
         catch (TimeoutException toe)
         {
            ErrorLog.RecordMessage("EmployeeLogController.ReverseGeocodeLocation: TimeoutException error occurred -- " + toe.Message);
            NetworkUtilities.ReportNetworkError(toe);
         }
         catch (Exception ex)
         {
            HandleException(ex);
         }
      }


      public void ReverseGeocodeLocation(List<GpsLocation> gpsLocations)
      {
         try
         {
            if ((IsNetworkAvailable == true) &&
                (gpsLocations != null) &&
                (gpsLocations.Count > 0))
            {
               GpsLocation[] locs = LogCheckerWebService.ReverseGeocode(gpsLocations.ToArray());
               // The results are matched to the inputs by position, so this relies on the service
               // returning one location per input, in the same order.
               for (int i = 0; i < gpsLocations.Count; i++)
               {
                  GpsLocation locA = gpsLocations[i];
                  GpsLocation locB = locs[i];
                  locA.DecodedInfo = locB.DecodedInfo;
               }
            }
         }
         catch (CFFaultException faultException)
         {
            ErrorLog.RecordException(faultException);
         }
         catch (CommunicationException commException)
         {
            ErrorLog.RecordMessage("EmployeeLogController.ReverseGeocodeLocation: CommunicationException error occurred -- " + commException.Message);
            NetworkUtilities.ReportNetworkError(commException);
         }
         catch (TimeoutException toe)
         {
            ErrorLog.RecordMessage("EmployeeLogController.ReverseGeocodeLocation: TimeoutException error occurred -- " + toe.Message);
            NetworkUtilities.ReportNetworkError(toe);
         }
         catch (Exception ex)
         {
            HandleException(ex);
         }
      }


      public void ValidateAllReverseGeocoding()
      {
         if (IsNetworkAvailable == true)
         {
            EmployeeLogFacade empLogFacade = new EmployeeLogFacade(CurrentUser);
            List<LogEvent> missingDecodedInfoList = empLogFacade.FetchUnsubmittedLocationsThatRequireGeocoding();
            if ((missingDecodedInfoList != null) && (missingDecodedInfoList.Count > 0))
            {
               List<GpsLocation> gpsLocList = new List<GpsLocation>();
               foreach (LogEvent logEvt in missingDecodedInfoList)
               {
                  GpsLocation gpsLoc = logEvt.Location.GpsInfo;
                  if ((gpsLoc != null) &&
                      (gpsLoc.IsEmpty() == false) &&
                      (gpsLoc.DecodedInfo.IsEmpty() == true))
                  {
                     gpsLocList.Add(gpsLoc);
                  }
               }

               this.ReverseGeocodeLocation(gpsLocList);
               // The updated locations are written back even when the service call failed and was
               // only logged.
               empLogFacade.UpdateGeocodedLocations(missingDecodedInfoList);
            }
         }
      }

      public bool IsOdometerCalibrationRequired()
      {
         EobrConfigController eobrCtl = new EobrConfigController();
         return eobrCtl.IsOdometerCalibrationRequired();
      }

      private void SaveLog(User usr, EmployeeLog empLog, LogSourceStatusEnum logSourceStatusEnum)
      {
         EmployeeLogFacade empLogFacade = new EmployeeLogFacade(usr);
         empLogFacade.Save(empLog, logSourceStatusEnum);
      }

      private EmployeeLog GetLocalLog(User user, DateTime logDate)
      {
         EmployeeLogFacade empLogFacade = new EmployeeLogFacade(user);
         EmployeeLog empLog = empLogFacade.GetLocalLogByDate(logDate.Date);
         return empLog;
      }

      private EmployeeLog GetServerLog(User user, DateTime logDate)
      {
         EmployeeLogFacade employeeLogFacade = new EmployeeLogFacade(user);
         EmployeeLog empLog = employeeLogFacade.GetServerLogByDate(logDate.Date);
         return empLog;
      }

      private void ChangeLogStatusToSubmitted(EmployeeLog log)
      {
         EmployeeLogFacade employeeLogFacade = new EmployeeLogFacade(CurrentUser);
         employeeLogFacade.UpdateLogStatus(log, LogSourceStatusEnum.LocalSubmitted);
      }

      private void PurgeDownloadedLog(User user, EmployeeLog empLog)
      {
         EmployeeLogFacade employeeLogFacade = new EmployeeLogFacade(user);
         employeeLogFacade.DeleteLog(empLog);
      }
   }

}
