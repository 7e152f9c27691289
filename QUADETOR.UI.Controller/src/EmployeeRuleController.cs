/*
 * Keeps a user's hours-of-service settings in step with the employee rule. DownloadEmployeeRules
 * fetches a rule from the web service and hands it to ApplyEmployeeRule. That method saves the
 * rule for the current user, reads it back through TransferEmployeeRuleToUser to copy its fields
 * onto the user, stores the user, and refreshes the current log. The download then pulls the EOBR
 * config, company config and compliance dates in that order. AssignInitialRulesetForUser chooses
 * rulesets from the user's most recent log events.
 */
using System;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.DataAccess;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.Utility;
using QUADETOR.Services.AuthenticationLibrary;
using System.ServiceModel;

namespace QUADETOR.UI.Controller
{
    public class EmployeeRuleController : ControllerBase
    {
        public EmployeeRule CurrentEmployeeRule
        {
            get
            {
                // Each read builds a new facade and fetches from storage again; nothing is cached
                // here.
                return EmployeeRuleForUser(CurrentUser);
            }
        }

        public EmployeeRule EmployeeRuleForUser(User user)
        {
            EmployeeRuleFacade f = new EmployeeRuleFacade(user);
            EmployeeRule r = f.FetchForUser();
            return r;
        }

        public void TransferEmployeeRuleToUser(User user)
        {
            // The rule is read back from storage, so a rule must be saved before this call for its
            // values to apply.
            EmployeeRule empRule = EmployeeRuleForUser(user);
            if (empRule != null)
            {
				user.DriverType = empRule.DriverType;
				user.HomeTerminalTimeZone = empRule.HomeTerminalTimeZone;
				user.Is34HourResetAllowed = empRule.Is34HourResetAllowed;
				user.IsShortHaulException = empRule.IsShortHaulException;
				user.DrivingStartDistanceMiles = empRule.DrivingStartDistanceMiles;
				user.DrivingStopTimeMinutes = empRule.DrivingStopTimeMinutes;
				// The notification type is forced to TwoHour whatever the stored rule holds.
				user.DrivingNotificationTypeEnum = DrivingNotificationTypeEnum.TwoHour;
				// A ruleset the user already has is kept; only a Null ruleset takes the rule's
				// default. The rule's default is still added to the available rulesets on the next
				// lines.
				if (user.RulesetTypeEnum == RuleSetTypeEnum.Null)
				{
					user.RulesetTypeEnum = empRule.RulesetTypeEnum;
				}
				user.InternationalCDRuleset = empRule.InternationalCDRuleset;
				user.InternationalUSRuleset = empRule.InternationalUSRuleset;
				user.IsHaulingExplosivesAllowed = empRule.IsHaulingExplosivesAllowed;
				user.IsHaulingExplosivesDefault = empRule.IsHaulingExplosivesDefault;
				user.AddRuleset(empRule.RulesetTypeEnum);
				user.AddRuleset(empRule.InternationalCDRuleset);
				user.AddRuleset(empRule.InternationalUSRuleset);

				// A null or empty AdditionalRulesets array adds nothing beyond the three rulesets
				// above.
				if (empRule.AdditionalRulesets != null)
				{
					if (empRule.AdditionalRulesets.Length > 0)
					{
						foreach (RuleSetTypeEnum rstype in empRule.AdditionalRulesets)
						{
							user.AddRuleset(rstype);
						}
					}
				}
			}
			else
            {
                // Fallback used when no rule is stored. Unlike the branch above, it overwrites the
                // user's ruleset unconditionally.
                user.DriverType = DriverTypeEnum.PropertyCarrying;
                user.HomeTerminalTimeZone = TimeZoneEnum.CentralStandardTime;
                user.Is34HourResetAllowed = true;
                user.IsShortHaulException = true;
                // decimal(lo, mid, hi, isNegative, scale) gives 5 / 10^1, so the start distance is
                // 0.5 miles.
                user.DrivingStartDistanceMiles = new decimal(5, 0, 0, false, 1);
                user.DrivingStopTimeMinutes = 10;
                user.DrivingNotificationTypeEnum = DrivingNotificationTypeEnum.TwoHour;
                user.RulesetTypeEnum = RuleSetTypeEnum.US60Hour;
                // The available rulesets are cleared first, so US60Hour ends up the only one
                // offered.
                user.AvailableRulesets = null;
                user.AddRuleset(user.RulesetTypeEnum);
                user.IsHaulingExplosivesAllowed = false;
                user.IsHaulingExplosivesDefault = false;
            }
        }

        public void DownloadEmployeeRules()
        {
            try
            {
                // The employee rule is applied before the three config downloads. An exception in
                // any step skips the steps after it.
                EmployeeRule empRule = LogCheckerWebService.DownloadEmployeeRuleSettings();
                ApplyEmployeeRule(empRule);

                EobrConfigController eobrConfigController = new EobrConfigController();
                eobrConfigController.DowloadConfigFromDMO();

                LoginController loginController = new LoginController();
                loginController.DownloadCompanyConfig(Globals.CompanyConfigSettings.ActivationCode);

                LogCheckerComplianceDatesController complianceDatesController = new LogCheckerComplianceDatesController();
                complianceDatesController.DownloadLogCheckerComplianceDates();
            }
            catch (QUADETOR.Services.AuthenticationLibrary.CFFaultException ex)
            {
                HandleException(ex);
            }
            catch (CommunicationException ex)
            {
                ErrorLog.RecordMessage("EmployeeRuleController.DownloadEmployeeRules: CommunicationException error occurred -- " + ex.Message);
                NetworkUtilities.ReportNetworkError(ex);
                // Network failures surface to the caller as this ApplicationException; other
                // faults are passed to HandleException instead.
                throw new ApplicationException("Service is unavailable.\nTry again later.");
            }
            catch (TimeoutException ex)
            {
                ErrorLog.RecordMessage("EmployeeRuleController.DownloadEmployeeRules: TimeoutException error occurred -- " + ex.Message);
                NetworkUtilities.ReportNetworkError(ex);
                throw new ApplicationException("Service is unavailable.\nTry again later.");
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        public void ApplyEmployeeRule(EmployeeRule empRule)
        {
            if (empRule != null)
            {
                // The user is taken from state, changed, and assigned back on the CurrentUser line
                // below so the changes reach the stored user.
                User user = CurrentUser;

                // Saving must come first, because TransferEmployeeRuleToUser re-reads the rule
                // from storage rather than using empRule.
                SaveEmployeeRule(empRule);

                TransferEmployeeRuleToUser(user);

                CurrentUser = user;
                
                LogEntryController c = new LogEntryController();
                // Runs after CurrentUser is stored, so the log update sees the new rule values.
                c.UpdateCurrentLogForEmployeeRuleChanges();
            }
        }

        public void AssignInitialRulesetForUser(User user)
        {
            EmployeeLogFacade f = new EmployeeLogFacade(user);

            LogEvent latest = f.FetchMostRecentLogEventForUser();
            if (latest != null)
            {
                // An event with a Null ruleset leaves the user's current ruleset unchanged.
                if (latest.RulesetType != RuleSetTypeEnum.Null)
                {
                    user.RulesetTypeEnum = latest.RulesetType;
                }
            }

            // Applies only when both international rulesets are available. Each side takes the
            // ruleset of its latest US or Canadian event, or falls back to US60Hour or
            // Canadian_Cycle1 when no such event exists.
            if (user.AreBothInternationalRulesetsAvailable())
            {
                latest = f.FetchMostRecentUSFederalLogEventForUser();
                if (latest != null)
                {
                    user.InternationalUSRuleset = latest.RulesetType;
                }
                else
                {
                    user.InternationalUSRuleset = RuleSetTypeEnum.US60Hour;
                }

                latest = f.FetchMostRecentCanadianLogEventForUser();
                if (latest != null)
                {
                    user.InternationalCDRuleset = latest.RulesetType;
                }
                else
                {
                    user.InternationalCDRuleset = RuleSetTypeEnum.Canadian_Cycle1;
                }
            }
        }

        private void SaveEmployeeRule(EmployeeRule empRule)
        {
            // Saves under CurrentUser, not under any user passed to other methods.
            EmployeeRuleFacade f = new EmployeeRuleFacade(this.CurrentUser);
            f.SaveToUser(empRule);
        }
    }
}
