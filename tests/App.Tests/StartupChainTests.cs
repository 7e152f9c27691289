using System;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Configuration;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The app's start-up chain through the controllers, in the order MainApp, Login, TripInfo and the duty-log
    /// screen join it: activation, system start-up (database, recorder stand-in), login, trip information, then
    /// the current log.
    /// </summary>
    [Collection("1 StartupChain")]
    public class StartupChainTests
    {
        public StartupChainTests()
        {
            Services.Start();
        }

        [Fact]
        public void ActivatesStartsUpLogsInAndHasTheCurrentLog()
        {
            LoginController login = new LoginController();
            Assert.Null(Globals.CompanyConfigSettings);
            Assert.True(login.VerifyNetworkConnection());
            Assert.True(login.DownloadCompanyConfig("DEMO-1234"));

            bool isDatabaseOK;
            string eobrDeviceName;
            int numDevices;
            new SystemStartupController().PerformSystemStartup(null, out isDatabaseOK, out eobrDeviceName, out numDevices);
            Assert.True(isDatabaseOK);
            Assert.False(string.IsNullOrEmpty(eobrDeviceName));
            Assert.Equal(1, numDevices);
            Assert.True(new SystemStartupController().IsEobrDeviceOnline());

            Assert.True(login.PerformLogin("jsmith", "drive1"));

            // Trip information goes into the driver's current log, whose last event the duty-log screen shows.
            EmployeeLogController logs = new EmployeeLogController();
            logs.SaveTripInfo("TR-100", "SHP-7", false, CanadaDeferralTypeEnum.None, false);
            EmployeeLog log = new LogEntryController().CurrentEmployeeLog;
            Assert.Equal(login.CurrentUser.Credentials.EmployeeId, log.EmployeeId);
            Assert.Equal("TR-100", logs.GetLocalEmployeeLog(log.LogDate).TrailerNumbers);
            DateTime logDate, timestamp;
            DutyStatusEnum status;
            Location location;
            RuleSetTypeEnum ruleset;
            new LogEntryController().GetCurrentEventValues(out logDate, out timestamp, out status, out location, out ruleset);
            Assert.Equal(DutyStatusEnum.OnDuty, status);
            Assert.Equal(RuleSetTypeEnum.US70Hour, ruleset);
        }
    }
}
