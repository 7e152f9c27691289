/*
 * Exercises the data-access facades against a real SQL Server Compact file. Each test class
 * inherits FreshDB, and xUnit builds a new instance for every test, so the file and the cached
 * company settings are reset before each one. Drivers are saved through UserFacade first, because
 * the log facades take a User and key rows by its credentials. Most tests write through one facade
 * and read back through another, or through a new instance of the same one, so values must make
 * the trip through the file and not only through memory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.DataAccess;
using QUADETOR.UI.Controller.Share;
using Xunit;

namespace Data.Tests
{
    /// <summary>
    /// Each test starts without a live database, so the first access copies DataFiles/EmptyDB/QUADETOR.sdf.
    /// </summary>
    public abstract class FreshDB
    {
        /// <summary>
        /// A fixed day, so results do not depend on when the tests run; only the tests that work
        /// relative to today use the clock.
        /// </summary>
        protected static readonly DateTime Day = new DateTime(2026, 11, 20);

        protected FreshDB()
        {
            // File.Delete does nothing when the file is already gone, so the first test runs the
            // same way as the rest.
            File.Delete(Globals.DatabaseFilePath);
            // Setting null drops the cached settings, so the next read goes to the newly created
            // file instead of using a value from an earlier test.
            Globals.CompanyConfigSettings = null;
        }

        /// <summary>A driver saved as at login, with the key the log tables point at.</summary>
        protected static User LoggedIn(string name, int companyKey = -1)
        {
            User usr = new User { CompanyKey = companyKey };
            usr.RulesetTypeEnum = RuleSetTypeEnum.US70Hour;
            // The password is "pw" because the authentication checks below test against it; a new
            // Guid gives each driver a distinct employee id.
            usr.Credentials = new LoginCredentials { Username = name, Password = "pw", EmployeeId = Guid.NewGuid().ToString() };
            // Saving is what lets IsAuthenticated find this driver later without the service.
            new UserFacade(usr).Save(usr.Credentials);
            return usr;
        }

        /// <summary>
        /// Every child collection gets at least one row (two events, one team driver, one failure
        /// report), so a read-back shows whether each related table was written and joined.
        /// </summary>
        protected static EmployeeLog NewLog(DateTime date)
        {
            EmployeeLog log = new EmployeeLog { LogDate = date, Ruleset = RuleSetTypeEnum.US70Hour };
            log.LogEventList.LogEvents = new[] {
                new LogEvent { StartTime = date, DutyStatusEnum = DutyStatusEnum.OffDuty, RulesetType = RuleSetTypeEnum.US70Hour },
                new LogEvent { StartTime = date.AddHours(6), DutyStatusEnum = DutyStatusEnum.Driving, RulesetType = RuleSetTypeEnum.US70Hour } };
            log.TeamDriverList.TeamDrivers = new[] { new TeamDriver { StartTime = date.AddHours(6), EndTime = date.AddHours(9), EmployeeCode = "D200", DisplayName = "Mary Jones" } };
            log.EobrFailureList.FailureReports = new[] { new FailureReport { Category = FailureCategory.EobrDevice, StartTime = date.AddHours(7), StopTime = date.AddHours(8), Message = "unplugged" } };
            return log;
        }
    }

    public class SettingsAndLoginTests : FreshDB
    {
        [Fact]
        public void CompanySettingsSavedThroughGlobalsAreFetchedFromTheDatabase()
        {
            Globals.CompanyConfigSettings = new CompanyConfigSettings { DmoCompanyName = "Demo Freight", DailyLogStartTime = new TimeSpan(7, 45, 0), LogPurgeDayCount = 30, AllowDriversCompleteDVIR = false };
            // The setter has stored the settings; clearing the cache makes the read below come
            // from the database.
            Globals.CompanyConfigSettings = null;

            CompanyConfigSettings cfg = Globals.CompanyConfigSettings;
            Assert.Equal("Demo Freight", cfg.DmoCompanyName);
            Assert.Equal(new TimeSpan(7, 45, 0), cfg.DailyLogStartTime);
            Assert.Equal(30, cfg.LogPurgeDayCount);
            Assert.False(cfg.AllowDriversCompleteDVIR);
        }

        [Fact]
        public void AUserSavedAtLoginIsFoundOfflineByAnotherCaseOfTheName()
        {
            User usr = LoggedIn("JSmith");

            LoginCredentials found = new UserFacade(new User()).IsAuthenticated("jsmith", "pw");
            Assert.Equal(usr.Credentials.EmployeeId, found.EmployeeId);
            // The lower-case name matched a user saved with mixed case, so this null comes from
            // the password's case.
            Assert.Null(new UserFacade(new User()).IsAuthenticated("JSMITH", "PW"));
        }
    }

    public class EmployeeLogTests : FreshDB
    {
        [Fact]
        public void ALogWithEventsTeamDriversAndFailuresIsReadBackByDateAndByRange()
        {
            User usr = LoggedIn("jsmith");
            EmployeeLogFacade facade = new EmployeeLogFacade(usr);
            facade.Save(NewLog(Day), LogSourceStatusEnum.LocalUnsubmitted);
            // Logs two days apart, so a range can be chosen that holds one of them or both.
            facade.Save(NewLog(Day.AddDays(2)), LogSourceStatusEnum.LocalUnsubmitted);

            EmployeeLog log = facade.GetLocalLogByDate(Day);
            Assert.Equal(2, log.LogEventList.LogEvents.Length);
            Assert.Equal(DutyStatusEnum.Driving, log.LogEventList.LogEvents[1].DutyStatusEnum);
            Assert.Equal("Mary Jones", log.TeamDriverList.TeamDrivers[0].DisplayName);
            Assert.Equal("unplugged", log.EobrFailureList.FailureReports[0].Message);
            Assert.Equal(usr.Credentials.EmployeeId, log.EmployeeId);
            Assert.Equal(new List<DateTime> { Day, Day.AddDays(2) }, facade.FetchLogList(Day.AddDays(-1), Day.AddDays(3)));
            // The range ends before the second log, so only the first date is listed.
            Assert.Equal(new List<DateTime> { Day }, facade.FetchLogList(Day.AddDays(-1), Day.AddDays(1)));
        }

        [Fact]
        public void TheMostRecentEventComesFromTheLatestEarlierLogOfThatUser()
        {
            User usr = LoggedIn("jsmith"), other = LoggedIn("mjones");
            new EmployeeLogFacade(usr).Save(NewLog(Day), LogSourceStatusEnum.LocalUnsubmitted);
            // The other user's log is later but is ignored, because the lookup is limited to this
            // facade's user.
            new EmployeeLogFacade(other).Save(NewLog(Day.AddDays(1)), LogSourceStatusEnum.LocalUnsubmitted);

            LogEvent evt = new EmployeeLogFacade(usr).FetchMostRecentLogEventForUser(Day.AddDays(3));
            // The driving event at six hours is the last event of the user's only log, which is
            // earlier than the query date.
            Assert.Equal(Day.AddHours(6), evt.StartTime);
            // Nothing comes back when the query date is the log's own date, so a log on that date
            // is not counted as earlier.
            Assert.Null(new EmployeeLogFacade(usr).FetchMostRecentLogEventForUser(Day));
        }

        [Fact]
        public void ThePreviousWeeklyResetIsTheLatestUsedOneBeforeTheLog()
        {
            User usr = LoggedIn("jsmith");
            foreach (int day in new[] { -14, -7 })
            {
                EmployeeLog log = NewLog(Day.AddDays(day));
                // The resets begin a day before each log: fifteen and eight days before Day.
                log.WeeklyResetStartTimestamp = Day.AddDays(day - 1);
                log.IsWeeklyResetUsed = true;
                new EmployeeLogFacade(usr).Save(log, LogSourceStatusEnum.LocalUnsubmitted);
            }

            // Of the two used resets, the later one is returned.
            Assert.Equal(Day.AddDays(-8), new EmployeeLogFacade(usr).FetchPreviousWeeklyResetStartTimestamp(Day));
        }

        [Fact]
        public void TodaysLogOfEveryUserIsLeftOutOfAllUsersLogs()
        {
            // Both users have a log on each day around today, whatever today is in home terminal time.
            User[] users = { LoggedIn("jsmith"), LoggedIn("mjones") };
            foreach (User user in users)
            {
                for (int day = -1; day <= 1; day++)
                {
                    new EmployeeLogFacade(user).Save(NewLog(DateTime.UtcNow.Date.AddDays(day)), LogSourceStatusEnum.LocalUnsubmitted);
                }
            }

            // Six logs were saved; leaving out today's log for each of the two users leaves four.
            Assert.Equal(4, new EmployeeLogFacade(users[0]).GetLocalLogListAllUsers(true).Count);
        }
    }

    public class RecordTests : FreshDB
    {
        [Fact]
        public void TheMostRecentEngineRecordAndComplianceDateAreTheLatest()
        {
            // Engine records are saved with no user.
            EngineRecordFacade engine = new EngineRecordFacade(null);
            engine.Save("S1", new EngineRecord { EobrSerialNumber = "S1", EobrTimestamp = Day.AddHours(2), Odometer = 12.5m });
            // This record is saved second but has the earlier timestamp, so the most recent one is
            // chosen by timestamp and not by save order.
            engine.Save("S1", new EngineRecord { EobrSerialNumber = "S1", EobrTimestamp = Day.AddHours(1) });
            new LogCheckerComplianceDatesFacade().Save(new List<LogCheckerComplianceDates> {
                new LogCheckerComplianceDates { ComplianceDate = Day, ItemEnum = 1 }, new LogCheckerComplianceDates { ComplianceDate = Day.AddDays(5), ItemEnum = 2 } });

            Assert.Equal(12.5m, engine.FetchMostRecent("S1").Odometer);
            // A serial number with no records gives null.
            Assert.Null(engine.FetchMostRecent("S2"));
            // The most recent compliance date is the one five days later.
            Assert.Equal(2, new LogCheckerComplianceDatesFacade().FetchMostRecentComplianceDate().ItemEnum);
            Assert.Equal(Day, new LogCheckerComplianceDatesFacade().FetchLogCheckerComplianceDatesByEnum(1).ComplianceDate);
        }

        [Fact]
        public void AutoPurgeRemovesOnlyOldSubmittedRecordsAndOldLogs()
        {
            // Keeps ten days of data, so anything dated twenty or nineteen days back is outside
            // the window.
            Globals.CompanyConfigSettings = new CompanyConfigSettings { DmoCompanyName = "Demo Freight", LogPurgeDayCount = 10 };
            User usr = LoggedIn("jsmith");
            new EmployeeLogFacade(usr).Save(NewLog(DateTime.Today.AddDays(-20)), LogSourceStatusEnum.LocalUnsubmitted);
            new EmployeeLogFacade(usr).Save(NewLog(DateTime.Today), LogSourceStatusEnum.LocalUnsubmitted);
            EngineRecordFacade engine = new EngineRecordFacade(null);
            engine.Save("S1", new EngineRecord { EobrSerialNumber = "S1", EobrTimestamp = DateTime.Today.AddDays(-20) });
            engine.Save("S1", new EngineRecord { EobrSerialNumber = "S1", EobrTimestamp = DateTime.Today.AddDays(-19) });
            // FetchAllUnsubmitted lists the oldest record first; the checks below depend on that,
            // making the twenty-day-old record the only old submitted one.
            engine.MarkAsSubmitted(new List<EngineRecord> { engine.FetchAllUnsubmitted()[0] });
            engine.Save("S1", new EngineRecord { EobrSerialNumber = "S1", EobrTimestamp = DateTime.Today });
            // Today's record is submitted but inside the window.
            engine.MarkAsSubmitted(new List<EngineRecord> { engine.FetchMostRecent("S1") });

            new EmployeeLogController().AutoPurgeOldRecords();

            // The old log is purged and today's log is kept.
            Assert.Equal(new List<DateTime> { DateTime.Today }, new EmployeeLogFacade(usr).FetchLogList(DateTime.Today.AddDays(-30), DateTime.Today));
            // The nineteen-day-old record survives because it was never submitted.
            Assert.Equal(DateTime.Today.AddDays(-19), engine.FetchAllUnsubmitted()[0].EobrTimestamp);
            // The submitted record from today survives because it is recent.
            Assert.NotNull(engine.FetchMostRecent("S1"));
        }
    }

    public class DatabaseFileTests : FreshDB
    {
        [Fact]
        public void MigrationFromAnOlderLiveCopyCarriesItsDataOver()
        {
            Globals.CompanyConfigSettings = new CompanyConfigSettings { DmoCompanyName = "Demo Freight", LogPurgeDayCount = 30 };
            // The company settings are saved first, so the driver carries their primary key as the
            // company key.
            User usr = LoggedIn("jsmith", Globals.CompanyConfigSettings.PrimaryKey);
            new EmployeeLogFacade(usr).Save(NewLog(Day), LogSourceStatusEnum.LocalUnsubmitted);
            using (SqlCeConnection cn = new SqlCeConnection("Datasource='" + Globals.DatabaseFilePath + "'"))
            {
                cn.Open();
                // Writing another build number into zsVersion makes the file look like a copy that
                // needs updating.
                SqlCeCommand cmd = new SqlCeCommand { Connection = cn, CommandText = "UPDATE zsVersion SET currentBuild=@build" };
                cmd.Parameters.Add(new SqlCeParameter { ParameterName = "@build", DbType = DbType.Int32, Value = 4800 });
                cmd.ExecuteNonQuery();
            }
            AppUpdateController ctl = new AppUpdateController();
            Assert.True(ctl.IsDBUpdateRequired());

            Assert.True(ctl.PerformDBUpdate());

            // After the update the stored build no longer calls for one.
            Assert.False(ctl.IsDBUpdateRequired());
            // The cache is cleared so the settings are read from the migrated file.
            Globals.CompanyConfigSettings = null;
            Assert.Equal("Demo Freight", Globals.CompanyConfigSettings.DmoCompanyName);
            // The credentials are read again from the migrated file before the log lookup, which
            // is keyed by the user.
            usr.Credentials = new UserFacade(usr).IsAuthenticated("jsmith", "pw");
            EmployeeLog log = new EmployeeLogFacade(usr).GetLocalLogByDate(Day);
            Assert.Equal(2, log.LogEventList.LogEvents.Length);
            Assert.Equal("Mary Jones", log.TeamDriverList.TeamDrivers[0].DisplayName);
            Assert.Equal("unplugged", log.EobrFailureList.FailureReports[0].Message);
        }

        [Fact]
        public void ShrinkOfAMissingFileFailsAndCreatesNothing()
        {
            // A path in the data folder that no test creates.
            string missing = Path.Combine(Globals.DataFileDirectory(), "missing.sdf");

            // Shrinking a file that does not exist throws SqlCeException.
            Assert.Throws<SqlCeException>(() => new SqlCeEngine("Data Source=" + missing).Shrink());
            // The failed call leaves no new file behind.
            Assert.False(File.Exists(missing));
        }
    }

    public class NoUserTests : FreshDB
    {
        [Fact]
        public void UnassignedPeriodsAndRoutePositionsAreSavedWithoutALoggedInUser()
        {
            // As the history reader saves them: the facades get the controllers' CurrentUser, which is null.
            DateTime t = new DateTime(2026, 12, 1, 8, 0, 0, DateTimeKind.Utc);
            new UnassignedDrivingPeriodFacade(null).Save(new List<UnassignedDrivingPeriod> { new UnassignedDrivingPeriod { EobrSerialNumber = "S1", StartTime = t, StopTime = t.AddHours(1), Distance = 40 } });
            new UnassignedEobrFailurePeriodFacade(null).Save(new List<UnassignedEobrFailurePeriod> { new UnassignedEobrFailurePeriod { EobrSerialNumber = "S1", StartTime = t, StopTime = t.AddMinutes(5), Message = "m" } });
            new RoutePositionFacade(null).Save("S1", new RoutePosition { EobrSerialNumber = "S1", GpsTimestamp = t, GpsLatitude = 41.5m });

            // Found when the query time is a minute before the period's start.
            Assert.Equal(40, new UnassignedDrivingPeriodFacade(null).FetchUnsubmittedByDate(t.AddMinutes(-1))[0].Distance);
            // Not found a minute after the start, although the period is still running, so the
            // filter goes by start time and not by stop time.
            Assert.Empty(new UnassignedDrivingPeriodFacade(null).FetchUnsubmittedByDate(t.AddMinutes(1)));
            Assert.Equal("m", new UnassignedEobrFailurePeriodFacade(null).FetchUnsubmitted()[0].Message);
            // The decimal latitude comes back with the value that was saved.
            Assert.Equal(41.5m, new RoutePositionFacade(null).FetchAllUnsubmitted()[0].GpsLatitude);
        }
    }
}
