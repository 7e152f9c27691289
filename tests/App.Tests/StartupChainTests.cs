using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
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
    public class StartupChainTests : IDisposable
    {
        private readonly Process _services;

        public StartupChainTests()
        {
            string home = AppDomain.CurrentDomain.BaseDirectory;
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            // A first start: no database yet; the service addresses at this test's stand-in.
            File.Delete(Path.Combine(home, "DataFiles/QUADETOR.sdf"));
            string settings = Path.Combine(home, "ConfigFiles/AppSettings.config");
            File.WriteAllText(settings, Regex.Replace(File.ReadAllText(settings), @"127\.0\.0\.1:\d+/", "127.0.0.1:" + port + "/"));
            string state = Path.Combine(Path.GetTempPath(), "app-tests-services-" + port);
            _services = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" {1} \"{2}\"", Path.Combine(home, "QUADETORServiceStub.exe"), port, state)) { UseShellExecute = false });
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    break;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            _services.Kill();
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
