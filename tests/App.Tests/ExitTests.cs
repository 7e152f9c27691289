using System;
using System.Linq;
using System.Windows.Forms;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.App.controls;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Share;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// File > Exit: the logout dialog for a team driver while another stays, then for the last user logged in, after which
    /// the app may close. Runs last.
    /// </summary>
    [Collection("6 Exit")]
    public class ExitTests
    {
        public ExitTests()
        {
            Services.StartedUp();
        }

        [Fact]
        public void LogsATeamDriverOutAndSubmitsAfterEscape()
        {
            // John Smith logs in again (with the password ScreenTests gave him) beside Mary Jones and opens Logout; Escape
            // (closing a list or menu) reaches the combo as a key press (WM_CHAR), which Mono hands to an editable combo's
            // text, dropping its choice.
            LoginController login = new LoginController();
            Assert.True(login.PerformLogin("jsmith", "drive7"));
            login.LoginNewTeamDriver(login.CurrentClockHomeTerminalTime);
            User smith = login.CurrentUser;
            using (Host form = new Host())
            {
                Logout screen = new Logout();
                form.ShowControl(screen, "ucLogout");
                ComboBox choice = Host.Field<ComboBox>(screen, "cboOffDuty");
                Message escape = Message.Create(choice.Handle, 0x0102, (IntPtr)27, IntPtr.Zero);
                choice.WindowTarget.OnMessage(ref escape);

                // Submit logs him out at the choice shown and submits his logs; Mary Jones stays logged in.
                form.Tap("Submit");
                Assert.Equal(DialogResult.Cancel, form.DialogResult);
            }
            Assert.Equal(new[] { "MJONES" }, login.LoggedInUserList.Select(u => u.Credentials.Username.ToUpper()));
            Assert.Empty(new EmployeeLogController().EmployeeLogsToSubmit(smith, false));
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
