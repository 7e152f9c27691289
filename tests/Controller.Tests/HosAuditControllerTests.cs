/*
 * Tests HosAuditController against values put into the controllers' shared store. An engine and a
 * summary placed there through a small ControllerBase subclass are read back by DailyDutySummary.
 * With a second logged-in user, PerformServerUpdate must recalculate and save that user's log,
 * while the current log keeps its hand-set flag and the screens' summary stays the same object.
 * NewUser and NewLog build a Central-time US 70-hour property driver and a log that holds only an
 * off-duty event at its start, and the unassigned-period tests reuse both.
 */
using System;
using System.Collections.Generic;
using GARTEDOR.LogChecker.CalcEngine;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.Share;
using Xunit;
using PD = QUADETOR.Shared.ProxyData;

namespace Controller.Tests
{
    public class HosAuditControllerTests
    {
        // Puts values into the controllers' shared state, as the controllers themselves do.
        class State : ControllerBase
        {
            /// <summary>
            /// AddToState is protected, so this wrapper lets a test seed the store; separate State
            /// instances are used below and the controller still finds both values.
            /// </summary>
            public void Put(StateConsts key, object value) { AddToState(key, value); }
        }

        [Fact]
        public void DailyDutySummaryReturnsTheShortHaulFlagOfTheEngine()
        {
            // A US 70-hour property engine that allows the short-haul exception, after one hour on duty.
            IHosRulesetCalcEngine engine = RulesetFactory.ForUS70Property(true, false, false);
            // The log is started as today's and with the short-haul exception allowed, so the
            // summary returned after one hour on duty should report the exception as available.
            engine.PrepareStartOfLog(DateTime.Today, true, true, false, CanadaDeferralTypeEnum.None, DateTime.MinValue, false, false, false);
            HoursOfServiceSummary summary = engine.EndOfDutyStatusUpdate(DateTime.Today, DutyStatusEnum.ON, TimeSpan.FromHours(1), RuleSetTypeEnum.US70Hour);
            new State().Put(StateConsts.RulesetCalcEngine, engine);
            new State().Put(StateConsts.CalcEngineSummary, summary);

            TimeSpan used, avail;
            int allowedHours;
            string section;
            bool shortHaulAvailable;
            // The controller gets no engine or summary as arguments: it reads both from the store
            // seeded above.
            new HosAuditController().DailyDutySummary(out used, out avail, out allowedHours, out section, out shortHaulAvailable);

            Assert.True(summary.IsShortHaulExceptionAvailable);
            Assert.True(shortHaulAvailable);
        }

        [Fact]
        public void AnotherUsersRecalculatedFlagsStayOffTheCurrentLog()
        {
            // A log start time of zero makes every log run from midnight, so the date taken from
            // the home-terminal clock is the date of both logs.
            Globals.CompanyConfigSettings = new PD.CompanyConfigSettings { DailyLogStartTime = TimeSpan.Zero };
            User current = NewUser(), other = NewUser();
            LogEntryController lec = new LogEntryController();
            lec.CurrentUser = current;
            lec.CurrentDesignatedDriver = current;
            // The other user is only in the logged-in list, so the server update reaches that log
            // through the list, not as the current user's.
            lec.LoggedInUserList = new List<User> { other };
            DateTime today = lec.CurrentClockHomeTerminalTime.Date;

            // The current user's log carries a weekly reset the driver set by hand.
            PD.EmployeeLog currentLog = NewLog(current, today);
            currentLog.IsWeeklyResetUsedOverridden = true;
            lec.CurrentEmployeeLog = currentLog;
            // The other user's log claims a short-haul use the engine does not find, so it is recalculated and saved.
            PD.EmployeeLog otherLog = NewLog(other, today);
            otherLog.IsShortHaulExceptionUsed = true;
            EmployeeLogController elc = new EmployeeLogController();
            elc.SaveLocalEmployeeLog(other, otherLog);
            HoursOfServiceSummary currentSummary = new HoursOfServiceSummary();
            // A fresh summary in the store lets Assert.Same prove that the recalculation for the
            // other user does not replace it.
            new State().Put(StateConsts.CalcEngineSummary, currentSummary);

            HosAuditController audit = new HosAuditController();
            audit.PerformServerUpdate();

            Assert.False(elc.GetLocalEmployeeLog(other, today).IsShortHaulExceptionUsed);
            Assert.True(currentLog.IsWeeklyResetUsedOverridden);
            // The screens' summary is still the current user's.
            Assert.Same(currentSummary, audit.CalcEngineSummary);
        }

        internal static User NewUser()
        {
            // A random ten-character id keeps each test's user and the logs saved for it apart
            // from those of other tests.
            string id = Guid.NewGuid().ToString("N").Substring(0, 10);
            User usr = new User();
            usr.Credentials = new LoginCredentials { Username = id, EmployeeId = id };
            usr.HomeTerminalTimeZone = PD.TimeZoneEnum.CentralStandardTime;
            usr.DriverType = PD.DriverTypeEnum.PropertyCarrying;
            usr.RulesetTypeEnum = PD.RuleSetTypeEnum.US70Hour;
            return usr;
        }

        internal static PD.EmployeeLog NewLog(User usr, DateTime logDate)
        {
            PD.EmployeeLog log = new PD.EmployeeLog { EmployeeId = usr.Credentials.EmployeeId, LogDate = logDate, Ruleset = usr.RulesetTypeEnum };
            log.LogEventList.LogEvents = new[] { new PD.LogEvent { StartTime = logDate, DutyStatusEnum = PD.DutyStatusEnum.OffDuty, RulesetType = usr.RulesetTypeEnum } };
            return log;
        }
    }
}
