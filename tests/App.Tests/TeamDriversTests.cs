using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QUADETOR.UI.App.controls;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Share;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// Team Drivers (a co-driver named on the log) and Team Drivers Share (a second driver logged in on this device).
    /// </summary>
    [Collection("5 TeamDrivers")]
    public class TeamDriversTests
    {
        private readonly TeamDriverController _team = new TeamDriverController();

        public TeamDriversTests()
        {
            Services.StartedUp();
        }

        [Fact]
        public void AddsAndEndsATeamDriverOnTheLog()
        {
            // TeamDrvAdd: the name from the code, checked, started from the log's start.
            Assert.Equal("Mary Jones", _team.DownloadEmployeeName("D200"));
            Assert.True(string.IsNullOrEmpty(_team.ValidateStart("D200", "Mary Jones", DateTime.MinValue)));
            _team.StartTeamDriver("D200", "Mary Jones", DateTime.MinValue);
            Assert.Contains(_team.TeamDriversAvailableToBeEnded(), t => t.EmployeeCode == "D200");

            // TeamDrvEnd: ended now, so no longer on the team at the end of the day.
            DateTime now = _team.CurrentClockHomeTerminalTime;
            Assert.True(string.IsNullOrEmpty(_team.ValidateEnd("D200", now)));
            _team.EndTeamDriver("D200", now);
            Assert.DoesNotContain(_team.TeamDriversAvailableToBeEnded(), t => t.EmployeeCode == "D200");
            Assert.Contains(new EmployeeLogController().TeamDriversOnLog(new LogEntryController().CurrentEmployeeLog), t => t.EmployeeCode == "D200");

            // Started again later the same day and ended again: the new entry is the one ended.
            _team.StartTeamDriver("D200", "Mary Jones", now.AddMinutes(1));
            Assert.Contains(_team.TeamDriversAvailableToBeEnded(), t => t.EmployeeCode == "D200");
            _team.EndTeamDriver("D200", now.AddMinutes(2));
            Assert.DoesNotContain(_team.TeamDriversAvailableToBeEnded(), t => t.EmployeeCode == "D200");
        }

        [Fact]
        public void LogsInSwitchesAndLogsOutASharedTeamDriver()
        {
            // Login (team mode): Mary Jones logs in beside John Smith from now and becomes the active user.
            LoginController login = new LoginController();
            string smith = login.CurrentUser.Credentials.EmployeeId;
            Assert.True(login.PerformLogin("mjones", "drive2"));
            login.LoginNewTeamDriver(login.CurrentClockHomeTerminalTime);
            Assert.Equal(new[] { "JSMITH", "MJONES" }, login.LoggedInUserList.Select(u => u.Credentials.Username.ToUpper()));
            Assert.Equal("MJONES", login.CurrentUser.Credentials.Username.ToUpper());
            Assert.Equal(smith, login.CurrentDesignatedDriver.Credentials.EmployeeId);

            // SwitchUser: John Smith picked as the active user, the driver left as it is.
            using (Host form = new Host())
            {
                SwitchUser screen = form.Open(new SwitchUser(), "ucSwitchUser", "ucRodsEntry");
                ComboBox user = Host.Field<ComboBox>(screen, "cboUser");
                Assert.Equal("Mary Jones", ((KeyValuePair<string, User>)user.SelectedItem).Key);
                user.SelectedIndex = 0;
                form.Tap("OK");
                Assert.Equal("", Host.Messages());
                Assert.Equal("ucRodsEntry", form.Current);
            }
            Assert.Equal(smith, login.CurrentUser.Credentials.EmployeeId);

            // Logout (team): John Smith, the driver, goes off duty now and his logs are submitted; Mary Jones stays as
            // the active user and the driver, so the app keeps running.
            User smithUser = login.CurrentUser;
            DateTime logDate = new LogEntryController().CurrentEmployeeLog.LogDate;
            DateTime now = login.CurrentClockHomeTerminalTime;
            login.PerformLogout(TimeOffsetKind.Now, DateTime.MinValue);
            Assert.Equal(QUADETOR.Shared.ProxyData.DutyStatusEnum.OffDuty, new EmployeeLogController().GetLocalEmployeeLog(smithUser, logDate).LogEventList.LogEvents.Last(e => e.StartTime <= now).DutyStatusEnum);
            Assert.True(login.VerifyNetworkConnection());
            Assert.True(login.SubmitAllRecords(smithUser));
            Assert.Equal("MJONES", login.CurrentUser.Credentials.Username.ToUpper());
            Assert.Equal("MJONES", login.CurrentDesignatedDriver.Credentials.Username.ToUpper());
            Assert.False(login.IsOKToShutdownApp());
        }
    }
}
