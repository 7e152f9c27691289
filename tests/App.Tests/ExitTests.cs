using System;
using System.Linq;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Share;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// File > Exit: the logout dialog for the last user logged in, then the app may close. Runs last.
    /// </summary>
    [Collection("6 Exit")]
    public class ExitTests
    {
        public ExitTests()
        {
            Services.StartedUp();
        }

        [Fact]
        public void LogsTheLastUserOffDutyAtAnExactTimeSubmitsAndMayClose()
        {
            // Logout: an exact off-duty time must lie ahead; half an hour from now is logged as the last event.
            LoginController login = new LoginController();
            User user = login.CurrentUser;
            DateTime logDate = new LogEntryController().CurrentEmployeeLog.LogDate;
            DateTime now = login.CurrentClockHomeTerminalTime;
            Assert.Throws<ApplicationException>(() => login.PerformLogout(TimeOffsetKind.ExactTime, now.AddMinutes(-5)));
            login.PerformLogout(TimeOffsetKind.ExactTime, now.AddMinutes(30));
            LogEvent last = new EmployeeLogController().GetLocalEmployeeLog(user, logDate).LogEventList.LogEvents.Last();
            Assert.Equal(DutyStatusEnum.OffDuty, last.DutyStatusEnum);
            Assert.InRange(last.StartTime, now.AddMinutes(29), now.AddMinutes(30));

            // Then the logs are submitted and, no one being logged in, the app closes.
            Assert.True(login.VerifyNetworkConnection());
            Assert.True(login.SubmitAllRecords(user));
            Assert.True(login.IsOKToShutdownApp());
        }
    }
}
