using System;
using System.Collections.Generic;
using System.Linq;
using QUADETOR.UI.Controller.Share;

using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller.Utility;
using QUADETOR.Services.AuthenticationLibrary;
using System.ServiceModel;


namespace QUADETOR.UI.Controller
{
    /// <summary>
    /// UI controller for the team driver functions
    /// </summary>
    public class TeamDriverController : ControllerBase
    {
        #region Public Methods

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Starts a team driver in the automated log
        /// </summary>
        /// <param name="employeeCode">Code of the employee</param>
        /// <param name="displayName">Displayed name</param>
        /// <param name="teamDriverStartTime">The start time of the team driver</param>
        public void StartTeamDriver(string employeeCode, string displayName, DateTime teamDriverStartTime)
        {
            LogEntryController logEntryCtrl = new LogEntryController();
            // Changes the current log in place and then saves it. No other logged-in driver's log
            // is touched.
            EmployeeLog log = logEntryCtrl.CurrentEmployeeLog;
            StartTeamDriver(log, employeeCode, displayName, teamDriverStartTime);
            
            // Save the updated log
            EmployeeLogController controller = new EmployeeLogController();
            controller.SaveLocalEmployeeLog(log);
        }

        /// <summary>
        /// Logs in a team driver in the automated log
        /// </summary>
        /// <param name="newTeamDriver">The team driver being logged in</param>
        /// <param name="startTime">The start time of the team driver</param>
        public void LoginTeamDriver(User newTeamDriver, DateTime startTime)
        {
            EmployeeLogController logCtrl = new EmployeeLogController();
            
            // Retrieve the team driver's log
            DateTime homeTerminalTime = CurrentClockHomeTerminalTime;
            // The new driver's log is created if it does not exist, while the other drivers' logs
            // below must already exist.
            EmployeeLog log = logCtrl.GetLocalEmployeeLogOrCreateNew(newTeamDriver, homeTerminalTime);

            // Links the drivers both ways: each other logged-in driver gets the new driver added,
            // and the new driver's log gets each of them.
            foreach (User usr in LoggedInUserList)
            {
                if (newTeamDriver.Credentials.EmployeeId != usr.Credentials.EmployeeId)
                {
                    // Add team driver to the logged in user's log
                    EmployeeLog usrLog = logCtrl.GetLocalEmployeeLog(usr, homeTerminalTime);
                    // Check if usr log is null and then try to traverse back a day 
                    // to find last log transition log from previous day
                    if (usrLog == null)
                    {
                        // Falls back to the previous day's log, for a driver whose log for today
                        // has not been created yet.
                        usrLog = logCtrl.GetLocalEmployeeLog(usr, homeTerminalTime.AddDays(-1));
                    }
                    if (usrLog == null)
                    {
                        // Logs already saved earlier in this loop stay saved, because the
                        // exception stops the rest of the work, including saving the new driver's
                        // log.
                        throw new ApplicationException(string.Format("Could not find other driver '{0}' log to add team driver.",
                            usr.Credentials.EmployeeFullName));
                    }
                    StartTeamDriver(usrLog, newTeamDriver.Credentials.EmployeeCode, newTeamDriver.Credentials.EmployeeFullName, startTime);
                    logCtrl.SaveLocalEmployeeLog(usr, usrLog);
                    // Check if driver is the active context driver, and switch the current drivers log reference in state to this log
                    if (usr.Credentials.EmployeeId == CurrentDesignatedDriver.Credentials.EmployeeId)
                    {
                        // Keeps the state's copy of the current driver's log the same object as
                        // the one just saved, so later edits are not made to an outdated copy.
                        AddToState(StateConsts.CurrentDriversLog, usrLog);
                    }

                    // Add a user to the new team driver's log
                    StartTeamDriver(log, usr.Credentials.EmployeeCode, usr.Credentials.EmployeeFullName, startTime);
                }
            }
            
            // Save the updated log
            logCtrl.SaveLocalEmployeeLog(newTeamDriver, log);
        }

        /// <summary>
        /// Ends a team driver in the automated log
        /// </summary>
        /// <param name="employeeCode">Code of the employee</param>
        /// <param name="teamDriverEndTime">The end time of the team driver</param>
        public void EndTeamDriver(string employeeCode, DateTime teamDriverEndTime)
        {
            DateTime currentTime = ClockUtilities.CurrentHomeTerminalTime(CurrentUser);
            
            // Iterate through all logged in users
            EmployeeLogController logCtrl = new EmployeeLogController();
            
            // Clean up any add and end times
            DateTime endTime = teamDriverEndTime;
            // MinValue means the team continues to the end of the log day, which is the computed
            // log start plus 24 hours.
            if (endTime == DateTime.MinValue)
            {
                DateTime logStartTime = EmployeeLogUtilities.CalculateLogStartTime(currentTime);
                endTime = logStartTime.AddHours(24);
            }
            else
            {
                // Seconds are trimmed, and the time of day is moved onto the current home terminal
                // date. For example, 2:30:45 becomes 2:30:00 today.
                endTime = endTime.AddSeconds((endTime.Second * -1));
                endTime = currentTime.Date.Add(endTime.TimeOfDay);
            }

            foreach (User usr in LoggedInUserList)
            {
                // Add team driver to the logged in user's log
                EmployeeLog usrLog = logCtrl.GetLocalEmployeeLogOrCreateTransition(usr, currentTime);
                // The leaving driver's own log ends all of its team drivers, while the other logs
                // end only the leaving driver.
                if (usr.Credentials.EmployeeCode == employeeCode)
                {
                    // A log with no team drivers throws here, which stops the loop and leaves the
                    // remaining users' logs unchanged.
                    EndTeamDriver(usrLog, null, endTime);
                }
                else
                {
                    EndTeamDriver(usrLog, employeeCode, endTime);
                }
                logCtrl.SaveLocalEmployeeLog(usr, usrLog);
                // Check if driver's log is current context log, and switch the current log reference in state to this log
                if (usr.Credentials.EmployeeCode == CurrentUser.Credentials.EmployeeCode)
                {
                    AddToState(StateConsts.CurrentEmployeeLog, usrLog);
                }
                // Check if driver is the active context driver, and switch the current drivers log reference in state to this log
                if (usr.Credentials.EmployeeCode == CurrentDesignatedDriver.Credentials.EmployeeCode)
                {
                    AddToState(StateConsts.CurrentDriversLog, usrLog);
                }
            }
        }

        /// <summary>
        /// Logs out a team driver in the automated log
        /// </summary>
        /// <param name="user">The team driver</param>
        public void LogoutTeamDriver(User user)
        {
            DateTime currentTime = CurrentClockHomeTerminalTime;
            this.EndTeamDriver(user.Credentials.EmployeeCode, currentTime);
        }

        /// <summary>
        /// Retrieve the team drivers that can be ended in the automated log
        /// </summary>
        /// <returns>The team drivers</returns>
        public List<TeamDriver> TeamDriversAvailableToBeEnded()
        {
            LogEntryController logEntryCtrl = new LogEntryController();
            EmployeeLog log = logEntryCtrl.CurrentEmployeeLog;

            List<TeamDriver> teamDriverList = new List<TeamDriver>();
            if (log.TeamDriverList.TeamDrivers != null)
            {
                foreach (TeamDriver teamDriver in log.TeamDriverList.TeamDrivers)
                {
                    // Only drivers still active at the end of the day can be ended. When more than
                    // one driver is logged in, the logged-in drivers themselves are left out.
                    if (teamDriver.IsActiveAtEndOfDay)
                    {
                        if (LoggedInUserList.Count > 1)
                        {
                            // filter out any current logged in driver names.
                            bool doesTeamDriverMatchLoggedInDriver = false;
                            foreach (User usr in LoggedInUserList)
                            {
                                if (usr.Credentials.EmployeeCode == teamDriver.EmployeeCode)
                                {
                                    doesTeamDriverMatchLoggedInDriver = true;
                                    break;
                                }
                            }
                            if (!doesTeamDriverMatchLoggedInDriver)
                            {
                                teamDriverList.Add(teamDriver);
                            }
                        }
                        else
                        {
                            teamDriverList.Add(teamDriver);
                        }
                    }
                }
            }
            return teamDriverList;
        }

        /// <summary>
        /// Download the employee name for a given employee code
        /// </summary>
        /// <param name="employeeCode">The employee code</param>
        /// <returns>The employee display name</returns>
        public string DownloadEmployeeName(string employeeCode)
        {
            string displayName = null;
            if (this.IsNetworkAvailable)
            {
                try
                {
                    displayName = LogCheckerWebService.EmployeeNameForCode(employeeCode);
                }
                catch (CFFaultException cfaultexception)
                {
                    this.HandleException(cfaultexception);
                }
                catch (CommunicationException commexception)
                {
                    ErrorLog.RecordMessage("TeamDriverController.DownloadEmployeeName: CommunicationException error occurred -- " + commexception.Message);
                    NetworkUtilities.ReportNetworkError(commexception);
                    // Communication and timeout failures reach the caller as ApplicationException.
                    // Other failures go to HandleException and the method returns null.
                    throw new ApplicationException("Service is unavailable.\nTry again later.");
                }
                catch (TimeoutException toexception)
                {
                    ErrorLog.RecordMessage("TeamDriverController.DownloadEmployeeName: TimeoutException error occurred -- " + toexception.Message);
                    NetworkUtilities.ReportNetworkError(toexception);
                    throw new ApplicationException("Service is unavailable.\nTry again later.");
                }
                catch (Exception ex)
                {
                    this.HandleException(ex);
                }
            }
            else
            {
                // Unlike the upload methods, a missing network here raises an error instead of
                // returning quietly.
                throw new ApplicationException("No network connection is available.");
            }

            return displayName;
        }

        public string ValidateStart(string empCode, string displayName, DateTime teamDriverStartTime)
        {
            string resultMsg = null;
            LogEntryController logEntryCtrl = new LogEntryController();
            EmployeeLog log = logEntryCtrl.CurrentEmployeeLog;
            // store the current employeeLog date 
            DateTime logDate = log.LogDate;
            // Only the time of day from the input is used, placed on the current log's date.
            teamDriverStartTime = logDate.Add(teamDriverStartTime.TimeOfDay);

            if (log.TeamDriverList.TeamDrivers != null)
            {
                foreach (TeamDriver teamDriver in log.TeamDriverList.TeamDrivers)
                {
                    if (teamDriver.EmployeeCode == empCode)
                    {
                        DateTime teamDriversEndTime = log.LogDate.Add(teamDriver.EndTime.TimeOfDay);

                        // An end time of exactly midnight on the log date is treated as midnight
                        // at the end of the day. A driver who has not been ended therefore blocks
                        // any new start that day.
                        if (teamDriversEndTime.CompareTo(log.LogDate) == 0)
                        {
                            teamDriversEndTime = teamDriversEndTime.AddHours(24);
                        }

                        if (teamDriverStartTime.CompareTo(teamDriversEndTime) <= 0)
                        {
                            DateTime teamDriverStart = log.LogDate.Add(teamDriver.StartTime.TimeOfDay);
                            resultMsg = string.Format("This team driver is already started at time {0:hh:mm:ss:tt}.", teamDriverStart);
                            break;
                        }
                    }
                }
            }
            return resultMsg;
        }

        public string ValidateEnd(string empCode, DateTime teamDriverEndTime)
        {
            string resultMsg = null;
            LogEntryController logEntryCtrl = new LogEntryController();
            EmployeeLog log = logEntryCtrl.CurrentEmployeeLog;

            // MinValue means the end of the log day, 24 hours after the log date.
            if (teamDriverEndTime == DateTime.MinValue)
            {
                DateTime logEndTime = log.LogDate;
                teamDriverEndTime = logEndTime.AddHours(24);
            }
            else
            {
                teamDriverEndTime = log.LogDate.Add(teamDriverEndTime.TimeOfDay);
            }

            if (log.TeamDriverList.TeamDrivers != null)
            {
                foreach (TeamDriver teamDriver in log.TeamDriverList.TeamDrivers)
                {
                    if (teamDriver.EmployeeCode == empCode && teamDriver.IsActiveAtEndOfDay &&
                        teamDriverEndTime.CompareTo(teamDriver.StartTime) <= 0)
                    {
                        resultMsg = string.Format("The end time is before the start time of {0:hh:mm:ss:tt}, and must be changed.", teamDriver.StartTime);
                        break;
                    }
                }
            }
            return resultMsg;
        }

        /// <summary>
        /// Updates a given empLog.TeamDriverList with Yesterdays log TeamDriverList
        /// </summary>
        /// <param name="usr">User, usually team driver object</param>
        /// <param name="empLog">The employee log to update with new team driver list</param>
        public void TransferTeamDrivers(User usr, EmployeeLog empLog)
        {
            // Fetch the previous days log
            DateTime logDate = empLog.LogDate.AddDays(-1);
            EmployeeLogController employeeLogCtrl = new EmployeeLogController();
            EmployeeLog log = employeeLogCtrl.GetLocalEmployeeLog(usr, logDate);

            if (log != null)
            {
                // Update the Team Driver List 
                if (log.TeamDriverList.TeamDrivers != null)
                {
                    List<TeamDriver> updatedList = new List<TeamDriver>();
                    foreach (TeamDriver teamDriver in log.TeamDriverList.TeamDrivers)
                    {
                        if (teamDriver.IsActiveAtEndOfDay)
                        {
                            TeamDriver newTeamDriver = new TeamDriver();
                            newTeamDriver.EmployeeCode = teamDriver.EmployeeCode;
                            newTeamDriver.EmployeeId = teamDriver.EmployeeId;
                            newTeamDriver.DisplayName = teamDriver.DisplayName;
                            // Carried-over drivers start at the beginning of the new log day.
                            // Their end time is left at its default, which counts as still
                            // running.
                            newTeamDriver.StartTime = EmployeeLogUtilities.CalculateLogStartTime(empLog.LogDate);
                            updatedList.Add(newTeamDriver);
                        }
                    }
                    // The previous day's list replaces the current one. If the previous log has no
                    // team drivers, the current list stays as it is.
                    empLog.TeamDriverList.TeamDrivers = updatedList.ToArray();
                }
            }
        }

        /// <summary>
        /// Switches the context for the team drivers and switches the authenticated tasks
        /// </summary>
        /// <param name="activeUserId">Current display log login credential EmployeeId</param>
        /// <param name="driverUserId">Current selected driver login credential EmployeeId</param>
        public void TeamDriverSwitch(string activeUserId, string driverUserId)
        {
            // Validate User List
            List<User> userList = LoggedInUserList;
            if (userList != null && userList.Count > 0)
            {
                User activeUsr = null;
                User driverUsr = null;
                foreach (User usr in userList)
                {
                    string employeeId = usr.Credentials.EmployeeId;

                    if (employeeId == activeUserId)
                    {
                        activeUsr = usr;
                    }
                    if (employeeId == driverUserId)
                    {
                        driverUsr = usr;
                    }
                }
                // Switches to the active user even when no id matched, in which case the value
                // passed is null. The driver context only changes when a match was found.
                this.SwitchUserContext(activeUsr);
                if (driverUsr != null)
                {
                    LogEntryController logCtrl = new LogEntryController();
                    logCtrl.SwitchDriverContext(driverUsr);
                }
            }
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Starts a team driver in the automated log
        /// </summary>
        /// <param name="empLog">The employee log containing the team driver</param>
        /// <param name="employeeCode">Code of the employee</param>
        /// <param name="displayName">Displayed name</param>
        /// <param name="teamDriverStartTime">The start time of the team driver</param>
        private void StartTeamDriver(EmployeeLog empLog, string employeeCode, string displayName, DateTime teamDriverStartTime)
        {
            // Normalize the start time to count period minutes and trim seconds
            teamDriverStartTime = teamDriverStartTime.AddSeconds((teamDriverStartTime.Second * -1));
            // MinValue stays MinValue after trimming seconds, so no supplied time means the start
            // of the log day.
            if (teamDriverStartTime == DateTime.MinValue)
            {
                teamDriverStartTime = EmployeeLogUtilities.CalculateLogStartTime(empLog.LogDate);
            }
            else
            {
                // Adjust the team drivers start time to the log date
                teamDriverStartTime = empLog.LogDate.Add(teamDriverStartTime.TimeOfDay);
            }

            // Determine if any existing team drivers match and are within the range
            TeamDriver existingTeamDriver = null;
            if (empLog.TeamDriverList.TeamDrivers != null)
            {
                foreach (TeamDriver tm in empLog.TeamDriverList.TeamDrivers)
                {
                    if (tm.EmployeeCode == employeeCode)
                    {
                        // Normalize DateTimes.
                        DateTime tmEndTime = empLog.LogDate.Add(tm.EndTime.TimeOfDay);
                        // An end time of midnight on the log date counts as end of day. This keeps
                        // an entry that is still running, or later in the day, as the one that
                        // gets reused.
                        if (tmEndTime.CompareTo(empLog.LogDate) == 0)
                        {
                            tmEndTime = tmEndTime.AddHours(24);
                        }

                        if (teamDriverStartTime.CompareTo(tmEndTime) <= 0)
                        {
                            // A matching entry whose end time is not before the new start is
                            // restarted instead of duplicated.
                            existingTeamDriver = tm;
                            break;
                        }
                    }
                }
            }

            // If no existing team driver found, create a new one
            if (existingTeamDriver == null)
            {
                existingTeamDriver = new TeamDriver();
                existingTeamDriver.EmployeeCode = employeeCode;
                existingTeamDriver.DisplayName = displayName;
                empLog.TeamDriverList.Add(existingTeamDriver);
            }

            // An existing entry only has its start time moved. Its end time is kept.
            existingTeamDriver.StartTime = teamDriverStartTime;
        }

        /// <summary>
        /// Ends a team driver in the employee log
        /// </summary>
        /// <param name="empLog">The employee log containing the team driver</param>
        /// <param name="employeeCode">Employee Code to end of team drivers, null to end all</param>
        /// <param name="teamDriverEndTime">Approximated endTime of team driver</param>
        private void EndTeamDriver(EmployeeLog empLog, string employeeCode, DateTime teamDriverEndTime)
        {
            bool isFound = false;
            if (empLog.TeamDriverList.TeamDrivers != null)
            {
                foreach (TeamDriver tm in empLog.TeamDriverList.TeamDrivers)
                {
                    // When employeeCode is null, every team driver on the log is ended. Otherwise
                    // only the first entry with that code is ended.
                    if (employeeCode == null)
                    {
                        isFound = true;
                        tm.EndTime = teamDriverEndTime;
                    }
                    else if (tm.EmployeeCode == employeeCode)
                    {
                        isFound = true;
                        TeamDriver target = empLog.TeamDriverList.TeamDrivers.FirstOrDefault(t => t.EmployeeCode == employeeCode && t.IsActiveAtEndOfDay) ?? tm;
                        target.EndTime = teamDriverEndTime;
                        break;
                    }
                }
            }
            if (!isFound)
            {
                throw new ApplicationException(string.Format("Team driver not found with code '{0}'", employeeCode));
            }
        }
        #endregion Private methods
    }
}
