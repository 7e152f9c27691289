using System;
using System.Collections.Generic;
using System.Net;
using System.ServiceModel;
using QUADETOR.Services.AuthenticationLibrary;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.DataAccess;
using QUADETOR.UI.Controller.EOBR;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.Utility;

namespace QUADETOR.UI.Controller
{
    /// <summary>
    /// The business logic layer for QUADETOR.V2.UI.CF
    /// </summary>
    public class LoginController : ControllerBase
    {
        private AuthenticationInfo _authInfo;

        /// <summary>
        /// Mark this instance of the LoginController as disposed
        /// </summary>
       override public void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Property to get/set a flag indicating whether the user being logged in is a
        /// new user.
        /// </summary>
        public bool IsNewUserBeingLoggedIn
        {
            get
            {
                bool val = false;
                // If the flag was never stored, the result is false. A stored value must be a
                // bool, or the cast throws.
                if (FetchFromState(StateConsts.IsNewUserLogin) != null)
                {
                    val = (bool)FetchFromState(StateConsts.IsNewUserLogin);
                }

                return val;
            }
            set
            {
                AddToState(StateConsts.IsNewUserLogin, value);
            }
        }

        /// <summary>
        /// Step 1. Download company config settings.
        /// </summary>
        /// <param name="activationCode">Activation code from the company</param>
        /// <returns>true upon successful downloading</returns>
        /// <exception cref="ApplicationException">Thrown when cannot reach QuadetorActivation service</exception>
        public bool DownloadCompanyConfig(string activationCode)
        {
            bool retVal = false;
            // A null or empty code returns false without calling the activation service.
            if (string.IsNullOrEmpty(activationCode))
            {
                return false;
            }

            try
            {
                CompanyConfigSettings companyConfig = QuadetorActivationWebService.GetCompanyConfig(activationCode);

                if (companyConfig != null)
                {
                    // The global settings and the service credentials change only when the service
                    // returns a configuration. A null result leaves both untouched and returns
                    // false.
                    Globals.CompanyConfigSettings = companyConfig;
                    UpdateLogCheckerWebServiceCredentials(companyConfig);
                    retVal = true;
                }
            }
            catch (CFFaultException x)
            {
                  HandleException(x);
            }
            catch (CommunicationException x)
            {
                // Communication and timeout failures are logged, reported and rethrown as
                // ApplicationException with a message for the user. Other exceptions go to
                // HandleException instead.
                ErrorLog.RecordMessage("LoginController.DownloadCompanyConfig: CommunicationException error occurred -- " + x.Message); 
                NetworkUtilities.ReportNetworkError(x);
                throw new ApplicationException("Service is unavailable.\nTry again later.");
            }
            catch (TimeoutException x)
            {
               ErrorLog.RecordMessage("LoginController.DownloadCompanyConfig: TimeoutException error occurred -- " + x.Message); 
               NetworkUtilities.ReportNetworkError(x);
               throw new ApplicationException("Service is unavailable.\nTry again later.");
            }
            catch (Exception x)
            {
                HandleException(x);
            }

            return retVal;
        }

        /// <summary>
        /// Method to perform the login for a user.
        /// </summary>
        /// <param name="username">The driver's username</param>
        /// <param name="password">The driver's password</param>
        /// <returns>bool True or false indicating whether the login was successful</returns>
        public bool PerformLogin(string username, string password)
        {
          bool retVal = false;
          bool isLoggedIn = false;

          // Records whether anyone was logged in before this call. Clock synchronization later
          // runs only for the first user.
          if (CurrentUser != null && LoggedInUserList.Count > 0)
          {
              isLoggedIn = true;

              //See if the user is a team driver
              string upperCaseUsername = username.ToUpper();
              foreach (User user in LoggedInUserList)
              {
                  // The duplicate check ignores case, so "Bob" and "BOB" count as the same user.
                  // It runs before authentication, so no service call is made for a duplicate.
                  // When users are logged in, username must not be null.
                  if (user.Credentials.Username.ToUpper() == upperCaseUsername)
                  {
                      throw new ApplicationException("This user is already logged in.");
                  }
              }
          }

          User newUser = new User();
          // Globals.CompanyConfigSettings must already be set, as DownloadCompanyConfig does, or
          // this line throws.
          newUser.CompanyKey = Globals.CompanyConfigSettings.PrimaryKey;

          // A null result means authentication failed. Nothing below runs and the method returns
          // false.
          LoginCredentials loginCredentials = AuthenticateUser(newUser, username, password);

          if (loginCredentials != null)
          {
              retVal = true;

              //setup & save user profile
              EmployeeRuleController erc = new EmployeeRuleController();
              // The employee rule is transferred before the initial ruleset is assigned.
              erc.TransferEmployeeRuleToUser(newUser);
              erc.AssignInitialRulesetForUser(newUser);

              Globals.UserPreference.Username = username;
              Globals.UserPreference.Save();

              CurrentUser = newUser;

              // Setup the Designated Driver
              if (CurrentDesignatedDriver == null)
              {
                  // Only the first user logged in becomes the designated driver. Later team
                  // drivers do not replace it.
                  CurrentDesignatedDriver = newUser;
              }

              //perform clock synchronization with the web service: on first user being logged in
              if (!isLoggedIn && IsNetworkAvailable)
              {
                  try
                  {
                      // _authInfo is set only by an online authentication on this instance, so it
                      // is null if none has happened.
                      if (_authInfo != null)
                      {
                         // Failures of the synchronization below are reported or handled but never
                         // abort the login. A CFFaultException is ignored entirely.
                         DateTime clockSynchTime = _authInfo.ClockSynchronizationTimestampUtc;
                         FailureController failureController = new FailureController();
                         failureController.PerformDMOClockSynchronization(clockSynchTime);
                      }
                  }
                      // Make sure this continues on if there is a CommunicationException
                      // involking the 'PerformDMOClockSynchronization()' web service throws it.
                      // We don't want to through a fatal error -- just log it was there -- and ignore it.
                      catch (CFFaultException x)
                      {
                      }
                      catch (CommunicationException x)
                      {
                          NetworkUtilities.ReportNetworkError(x);
                      }
                      catch (TimeoutException x)
                      {
                          NetworkUtilities.ReportNetworkError(x);
                      }
                      catch (Exception x)
                      {
                          HandleException(x);
                      }
              }

              // Download the Log Checker Compliance Dates from the Web Service
              try
              {
                 LogCheckerComplianceDatesController logChecker = new LogCheckerComplianceDatesController();
                 // The download is skipped offline. Its failures are caught below so the login
                 // still completes.
                 if (IsNetworkAvailable)
                     logChecker.DownloadLogCheckerComplianceDates();

              }
                  // Make sure this continues on if there is a CommunicationException
                  // involking the 'DownloadLogCheckerComplianceDates()' web service throws it.
                  // We don't want to through a fatal error -- just log it was there -- and ignore it.
              catch (CFFaultException x)
              {
              } // Added for the other web service invokations. 
              catch (CommunicationException x)
              {
                  NetworkUtilities.ReportNetworkError(x);
              } // Added for the other web service invokations. 
              catch (TimeoutException x)
              {
                  NetworkUtilities.ReportNetworkError(x);
              }
              catch (Exception x)
              {
                  HandleException(x);
              }

              // Add this user to our list to keep track.
              AddLoggedInUser(newUser);
              // The user is added to the list and the flag is raised only after a successful
              // authentication.
              IsNewUserBeingLoggedIn = true;
          }

          return retVal;
        }
  
        /// <summary>
        /// Method to perform the cleanup when a driver is logging out of the system.
        /// </summary>
        /// <param name="timeOffset">The amount of time to offset the Logout event</param>
        /// <param name="exactTime">exact local time at which to log out </param>
        public void PerformLogout(TimeOffsetKind timeOffset, DateTime exactTime)
        {
           ErrorLog.RecordMessage("LoginController.PerformLogout()"); 
           LogEntryController lec = new LogEntryController();
           // Updates are resumed only on the path where another user stays logged in.
           lec.SuspendUpdates();

           // Any TimeOffsetKind not listed below leaves the offset at 0 minutes.
           int Offset = 0;

           // Determine the offset in minutes (local device time)
           switch (timeOffset)
           {
              case (TimeOffsetKind.FifeteenMinutes):
                 Offset = 15;
                 break;
             
              case (TimeOffsetKind.ThiryMinutes):
                 Offset = 30;
                 break;

              case (TimeOffsetKind.OneHour):
                 Offset = 60;
                 break;

              case (TimeOffsetKind.ExactTime):
                 DateTime now = CurrentClockHomeTerminalTime;
                 // An exact time equal to or before the current home-terminal time throws before
                 // the logout event is written.
                 if (exactTime.CompareTo(now) > 0)
                 {
                    TimeSpan diffTime = exactTime.Subtract(now);
                    // Fractions of a minute are truncated. For example, 45.9 minutes ahead gives
                    // an offset of 45.
                    Offset = (int)diffTime.TotalMinutes;
                 }
                    // Should never be equal or before; this control has been preventing this.
                 else
                    throw new ApplicationException("Logout time must be in the future.");

                 break;            
           }

           // The offset is in minutes. For example, 90 becomes 1:30:00.
           TimeSpan timeOffsetSpan = new TimeSpan(0, Offset, 0);

           // determine the current event and location
           DateTime logDate, timestamp;
           DutyStatusEnum dutyStatus;
           Location location;
           RuleSetTypeEnum ruleset;
           // Of these values, only location is used here, for the logout event.
           lec.GetCurrentEventValues(out logDate, out timestamp, out dutyStatus, out location, out ruleset);
           lec.AddLogoutEventToCurrentLog(timeOffsetSpan, location);

           // Captured before the user list and current user change below.
           bool isDriverLoggingOut = lec.IsCurrentUserTheDriver();
        
           // At Logout:  Calculate the Duty Hours Available, and send it to the web service. 
           HosAuditController hos = new HosAuditController();
           
           // A failed submit is only logged and does not stop the logout.
           bool retVal = hos.PerformServerUpdate();
           if(retVal != true)
           {
            string errorLog = "LoginController.PerformLogout: Failed to submit Duty Hours Available.";
            ErrorLog.RecordMessage(errorLog);  
           }
           
           // SAVE the 'Last Time Used Driver Offset' for use when the device restarts
           Globals.UserPreference.OffDutyOffset = timeOffset;
           Globals.UserPreference.Save();

           // logout the driver
           UserFacade uf = new UserFacade(CurrentUser);
           uf.Logout();

           // The team logout runs only while more than one user is logged in.
           if (LoggedInUserList.Count > 1)
           {
              TeamDriverController tc = new TeamDriverController();
              tc.LogoutTeamDriver(CurrentUser);
           }

           // remove the driver from the logged in list
           List<User> loggedInUsers = this.LoggedInUserList;
           // The match below is exact and case-sensitive, while the duplicate check in
           // PerformLogin ignores case.
           string loggedOutUserName = CurrentUser.Credentials.Username;
           int indexForRemoval = -1;
           for (int i = 0; i < loggedInUsers.Count; i++)
           {
              if (loggedInUsers[i].Credentials.Username == loggedOutUserName)
              {
                 indexForRemoval = i;
                 break;
              }
           }

           if (indexForRemoval >= 0)
           {
              loggedInUsers.RemoveAt(indexForRemoval);
              // The modified list is assigned back through the property.
              this.LoggedInUserList = loggedInUsers;

              //restore Current User 
              if (this.LoggedInUserList.Count > 0)
              {
                 // The first remaining user becomes the current user.
                 User firstLoggedInUser = loggedInUsers[0];
                 SwitchUserContext(firstLoggedInUser);

                 //post Driver Login Event (after our shift has been ended 
                 if (isDriverLoggingOut)
                 {
                    // The driver context is switched only when the departing user was the driver
                    // and exactly one user remains.
                    if (LoggedInUserList.Count == 1)
                    {
                       lec.SwitchDriverContext(firstLoggedInUser);
                    }
                 }

                 lec.ResumeUpdates();
              }
           }
           else
           {
              // Reached when the current user is not in the list. The logout event and the service
              // logout have already been done at this point.
              throw new ApplicationException(string.Format("User not found in login list '{0}'", CurrentUser.Credentials.Username));
           }
        }

        /// <summary>
        /// Property to return the logDate, timestamp, dutystatus, location, and ruleset of
        /// the most recent log event.
        ///
        /// This is used only to be able to capture and pass the values to the Logout dialog for
        /// al performance reasons -- because we have to go to another dialog to complete the
        /// Logout step, so we need this powers-that-be to remember values on our behalf so we don't
        /// have to refetch them all and recalculate again in another dialog.
        ///  
        /// Returns out parms.
        /// </summary>
        public void GetCurrentEventValues(out DateTime logDate, 
                                          out DateTime timestamp, 
                                          out DutyStatusEnum dutyStatus,
                                          out Location location,
                                          out RuleSetTypeEnum ruleset)
        {
            LogEntryController lec = new LogEntryController();
            lec.GetCurrentEventValues(out logDate, out timestamp, out dutyStatus, out location, out ruleset);
        }

        /// <summary>
        /// Method to change the password for a user.
        /// </summary>
        /// <param name="newPassword">The driver's new password</param>
        /// <returns>true or false</returns>
        public bool ChangePassword(string newPassword)
        {
            bool retVal = false;

            try
            {
                // The service call comes first, so the local password changes only after the
                // server accepts it. If the call throws, nothing local is changed.
                LogCheckerWebService.ChangePassword(newPassword);

                LoginCredentials credentials = CurrentUser.Credentials;
                credentials.Password = newPassword;

                UserFacade uf = new UserFacade(CurrentUser);
                uf.Save(credentials);

                if (credentials != null)
                {
                    this.CurrentUser.Credentials = credentials;
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
            }
            catch (CFFaultException x)
            {
                HandleException(x);
            }
            catch (CommunicationException x)
            {
                ErrorLog.RecordMessage("LoginController.ChangePassword: CommunicationException error occurred -- " + x.Message); 
                NetworkUtilities.ReportNetworkError(x);
                throw new ApplicationException("Service is unavailable.\nTry again later.");
            }
            catch (TimeoutException x)
            {
                 ErrorLog.RecordMessage("LoginController.ChangePassword: TimeoutException error occurred -- " + x.Message); 
                 NetworkUtilities.ReportNetworkError(x);
                 throw new ApplicationException("Service is unavailable.\nTry again later.");
            }
            catch (Exception x)
            {
                  HandleException(x);
            }

            return retVal;
        }

       /// <summary> 
       /// Method to tell us if the user has to change their password, or not. 
       /// We know this because the web-service tells us when we try to login authenticate, so we
       /// can proceed onwards another dialog to allow the user to change their password.  
       /// </summary> 
        public bool IsUserRequiredToChangePassword()
        {
           bool retVal = false;
            
           // Without an online authentication result, no change is required.
           if(_authInfo != null)
           {
              retVal = _authInfo.RequiredToChangePassword;
           }

           return retVal;
        }
  
        /// <summary>
        /// Method to determine if it is OK or not to shutdown the app
        /// </summary>
        /// <returns>bool True or false</returns>
        public bool IsOKToShutdownApp()
        {
            bool isOK = false;

            // The app may shut down only when no user is logged in.
            if (LoggedInUserList.Count == 0)
            {
                isOK = true;
            }

            return isOK;
        }

        /// <summary>
        /// Method to login a team driver and start the off-duty clock for the team driver.
        /// </summary>
        /// <param name="startTimestamp">The off-duty start event date/time</param>
        public void LoginNewTeamDriver(DateTime startTimestamp)
        {
            // Relies on CurrentUser being the team driver just logged in, which PerformLogin sets
            // on success.
            User newUser = CurrentUser;
           
            // Team Driver - only team driver can be logged in, no need to worry clock synch, or other
            // string cleanup --> handled in 'AuthenticateUser()'.
            TeamDriverController tc = new TeamDriverController();
            tc.LoginTeamDriver(newUser, startTimestamp);

            SwitchUserContext(newUser);
        }   
  
        /// <summary>
        /// Method to verify the device's network connection
        /// </summary>
        /// <returns>bool True or false</returns>
        public bool VerifyNetworkConnection()
        {
            bool retVal = false;

            retVal = NetworkUtilities.VerifyNetworkConnection();

            return retVal;
        }

        /// <summary>
        /// Method to determine of the EOBR is configured or not
        /// </summary>
        /// <returns>bool True or False</returns>
        public bool IsEobrConfigurationNeeded()
        {
            bool retVal = false;

            // With no EOBR device present, configuration is reported as not needed.
            if (EobrReader.IsEobrDeviceAvailable)
            {
                retVal = EobrReader.Current.IsEobrConfigurationNeeded();
            }

            return retVal;
        }

        /// <summary>
        /// Method to return the EOBR Engine's serial number.  As an EOBR is detected upon attachment to SmartDevices (PocketPC/CE),
        /// getting the unique identifier doesn't require a networked connection.
        /// </summary>
        /// <returns>EOBR Engine Serial Number or null reference.</returns>
        public string CurrentEobrIdentifier()
        {
           string retval = null; 

           // Returns null when there is no current reader.
           if (EobrReader.Current != null)
           {
              retval = EobrReader.Current.GetUniqueIdentifier();
           }

           return retval;
        }

        public bool SubmitAllRecords(User submittingUser)
        {
            var elc = new EmployeeLogController();
            return elc.SubmitAllRecords(submittingUser, false);
        }

        public bool VerifyAvailableFreeSpace()
        {
            // 500 * 1000 = 500,000, in the units GetFreeStorageSpace reports.
            const UInt64 limit = 500 * 1000;

            bool retVal = true;

            UInt64 num = 0;
            // If the free space cannot be read, the check passes.
            if (EnvironmentEx.GetFreeStorageSpace(out num))
            {
                // Strictly greater, so exactly 500,000 fails.
                retVal = (num > limit);
            }

            return retVal;
        }
        #region Private Methods

        /// <summary>
        /// Function to authenticate the username & password for a user.
        /// When the network is available, the login credentials are confirmed against
        /// the web service. When the network is not available, we attempt to locally
        /// authenticate the username & password.
        /// </summary>
        /// <param name="username">The username for the driver trying to login</param>
        /// <param name="password">The password for the driver trying to login</param>
        /// <returns>LoginCredentials object or null reference.</returns>
        private LoginCredentials AuthenticateUser(User newUser, string username, string password)
        {
            LoginCredentials loginCredentials = null;

            try
            {
                // Online, the service decides. A network failure below falls back to the locally
                // saved credentials.
                if (IsNetworkAvailable)
                {
                   // This can still throw an exception, which is why we need the others catch blocks
                   // to do cleanup, and return null when there is a problem.
                   _authInfo = LogCheckerWebService.IsAuthenticated(username, password);

                   // A rejection by the service returns null without trying local authentication.
                   if (_authInfo.IsAuthenticated)
                    {
                        loginCredentials = new LoginCredentials();
                        loginCredentials.Username = username;
                        loginCredentials.Password = password;
                        loginCredentials.EmployeeId = _authInfo.EmployeeId;
                        loginCredentials.EmployeeCode = _authInfo.EmployeeCode;
                        loginCredentials.EmployeeFullName = _authInfo.EmployeeFullName;
                        loginCredentials.LastLoginTimestampUtc = DateTime.UtcNow;

                        UserFacade ufacade = new UserFacade(newUser);
                        ufacade.Save(loginCredentials);
                        // CurrentUser is set here, before PerformLogin assigns it again.
                        CurrentUser = newUser;

                        UpdateLogCheckerWebServiceCredentials(loginCredentials);

                        //make sure we don't keep any log record submitted last time this app ran 
                        LogEntryController logCtrl = new LogEntryController();
                        // Clears any log record left over from the previous run.
                        logCtrl.CurrentEmployeeLog = null;
                        EmployeeRuleController erc = new EmployeeRuleController();
                        erc.ApplyEmployeeRule(_authInfo.EmployeeRule);
                    }
                }
                else
                {
                    loginCredentials = IsLocallyAuthenticated(newUser, username, password);
                }
            }
            catch (CFFaultException x)
            {
                // Service faults and unexpected errors do not fall back to local authentication,
                // so the result stays null.
                HandleException(x);
            }
            catch (CommunicationException x)
            {
                // Network-type failures fall back to local authentication and are also reported.
                // These specific types must come before Exception, which the language enforces.
                loginCredentials = IsLocallyAuthenticated(newUser, username, password);
                NetworkUtilities.ReportNetworkError(x);
            }
            catch (System.TimeoutException x)
            {
                loginCredentials = IsLocallyAuthenticated(newUser, username, password);
                NetworkUtilities.ReportNetworkError(x);
            }
            catch (WebException x)
            {
                loginCredentials = IsLocallyAuthenticated(newUser, username, password);
                NetworkUtilities.ReportNetworkError(x);
            }
            catch (Exception x)
            {
                HandleException(x);
            }

            return loginCredentials;
        }

        /// <summary>
        /// Function to authenticate the username & password against the last LoginCredential
        /// information downloaded successfully from the web service.
        /// </summary>
        /// <param name="username">The username</param>
        /// <param name="password">The password</param>
        /// <returns>Logincredentials or null reference</returns>
        private LoginCredentials IsLocallyAuthenticated(User newUser, string username, string password)
        {
            UserFacade uf = new UserFacade(newUser);
            LoginCredentials lc = uf.IsAuthenticated(username, password);
            if (lc != null)
            {
                // CurrentUser and the service credentials change only when local authentication
                // succeeds.
                CurrentUser = newUser;
           
                UpdateLogCheckerWebServiceCredentials(lc);
            }
            return lc;
        }

        /// <summary>
        /// Method to cache a new user in the login (list).  This will help with tracking state.
        /// </summary>
        /// <param name="usr">The user driver/team driver to be added to the list</param>
        private void AddLoggedInUser(User usr)
        {
            List<User> newLoggedInUserList = this.LoggedInUserList;
            
            // this is to insure we do not insert dupe objects into this list, based on our dumb user comparer.
            int userIndex = newLoggedInUserList.BinarySearch(usr, new UserComparer());

            if( userIndex < 0)
            {
               newLoggedInUserList.Add(usr);
               // The modified list is assigned back through the property.
               this.LoggedInUserList = newLoggedInUserList;
            }
        }

        #endregion
    }
}
