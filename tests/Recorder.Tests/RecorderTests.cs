using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using QUADETOR.EOBR;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller;
using Xunit;

// One recorder stand-in per process: the tests share one trip and run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Recorder.Tests
{
    /// <summary>
    /// The app's start-up with the recorder stand-in driving a trip: service stand-in, company config,
    /// system start-up (database, recorder ONLINE), login of jsmith (Central time), his rule's motion
    /// thresholds set to 0.1 mile / 1 minute, the first login's EOBR Configuration and Odometer
    /// Calibration, 10.5 hours of driving ending 2.5 hours ago, then the duty-log screen's registration
    /// for recorder events as RodsEntry does: each event handled under one lock (its Invoke onto the UI
    /// thread), and the alert message read on each duty-status change.
    /// Trip (s from the recorder's start, 600 s before now): moving 60 mph from 60 to 180 s (2 miles,
    /// nobody logged in), idle, moving again from 620 s to 700 s, idle from 700 s.
    /// </summary>
    public class Trip : IDisposable
    {
        public readonly object Gate = new object();
        public readonly LogEntryController Log = new LogEntryController();
        public readonly List<string> Alerts = new List<string>();
        public readonly string StateDir;
        public readonly DateTime Start;
        public readonly string DeviceName;
        public bool UnassignedDrivingShown;
        public StatusRecord LastRecord = new StatusRecord();
        readonly Process _services;

        public Trip()
        {
            string home = AppDomain.CurrentDomain.BaseDirectory;
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            File.Delete(Path.Combine(home, "DataFiles/QUADETOR.sdf"));
            string settings = Path.Combine(home, "ConfigFiles/AppSettings.config");
            File.WriteAllText(settings, Regex.Replace(File.ReadAllText(settings), @"127\.0\.0\.1:\d+/", "127.0.0.1:" + port + "/"));
            StateDir = Path.Combine(Path.GetTempPath(), "recorder-tests-" + port);
            _services = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" {1} \"{2}\"", Path.Combine(home, "QUADETORServiceStub.exe"), port, StateDir)) { UseShellExecute = false });
            for (int i = 0; i < 100; i++)
            {
                try { new TcpClient("127.0.0.1", port).Close(); break; }
                catch (SocketException) { Thread.Sleep(100); }
            }

            // A start that fails stops the service stand-in again.
            try
            {
                string dir = Path.Combine(StateDir, "eobr");
                Directory.CreateDirectory(dir);
                Start = DateTime.UtcNow.AddSeconds(-600);
                File.WriteAllLines(Path.Combine(dir, "eobr_trip.csv"), new[] {
                    "start,-600", "bus,2", "odometer,1000",
                    "point,0,1,0,41.80,-87.60", "point,60,1,60,41.80,-87.60", "point,180,1,0,41.83,-87.60",
                    "point,620,1,60,41.83,-87.60", "point,700,1,0,41.85,-87.60", "point,7200,1,0,41.85,-87.60" });
                Environment.SetEnvironmentVariable("EOBR_STUB_DIR", dir);

                LoginController login = new LoginController();
                Assert.True(login.DownloadCompanyConfig("DEMO-1234"));
                bool isDatabaseOK;
                int numDevices;
                new SystemStartupController().PerformSystemStartup(null, out isDatabaseOK, out DeviceName, out numDevices);
                Assert.True(login.PerformLogin("jsmith", "drive1"));

                EmployeeRuleController rules = new EmployeeRuleController();
                EmployeeRule rule = rules.CurrentEmployeeRule;
                rule.DrivingStartDistanceMiles = 0.1m;
                rule.DrivingStopTimeMinutes = 1;
                rules.ApplyEmployeeRule(rule);

                // The first login's EOBR Configuration with the bus chosen, then its Odometer Calibration: the dashboard
                // reads 12.5 miles more than the recorder.
                EobrConfigController config = new EobrConfigController();
                Assert.True(config.PerformEobrConfiguration("TRK-1", ActiveBusType.J1939));
                // The driver takes a few seconds over Trip Information.
                Thread.Sleep(3000);
                bool recorderOdometerValid;
                config.IsOdometerOffSetValid(1014.5m, out recorderOdometerValid);
                Assert.True(config.PerformOdometerCalibrationOffset(new AdminController().GetCurrentEOBRData(false, false).OdometerReading + 12.5m));

                // On duty 13.5 hours ago, driving from 13 to 2.5 hours ago (on yesterday's log and today's as the clock
                // falls), so half an hour of the 11 driving hours and of the 14-hour window is left at any time of day.
                DateTime now = Log.CurrentClockHomeTerminalTime;
                now = now.Date.AddHours(now.Hour).AddMinutes(now.Minute);
                DateTime today = now.Date, yesterday = today.AddDays(-1);
                List<LogEvent> before = new List<LogEvent> { Event(yesterday, DutyStatusEnum.OffDuty) }, after = new List<LogEvent>();
                foreach (LogEvent ev in new[] { Event(now.AddHours(-13.5), DutyStatusEnum.OnDuty), Event(now.AddHours(-13), DutyStatusEnum.Driving), Event(now.AddHours(-2.5), DutyStatusEnum.OffDuty) })
                    (ev.StartTime < today ? before : after).Add(ev);
                after.Insert(0, Event(today, before[before.Count - 1].DutyStatusEnum));
                EmployeeLog old = new EmployeeLog { EmployeeId = login.CurrentUser.Credentials.EmployeeId, LogDate = yesterday, Ruleset = RuleSetTypeEnum.US70Hour };
                old.LogEventList.LogEvents = before.ToArray();
                new EmployeeLogController().SaveLocalEmployeeLog(login.CurrentUser, old);
                Log.CurrentEmployeeLog.LogEventList.LogEvents = after.ToArray();
                new EmployeeLogController().SaveLocalEmployeeLog(login.CurrentUser, Log.CurrentEmployeeLog);

                Log.RegisterForUpdates((s, e) => { lock (Gate) { Log.ProcessEobrReaderEvent(e); LastRecord = e.StatusRecord; } },
                    (s, e) => { bool driving, invalid; lock (Gate) { Log.ProcessEobrReaderHistoryEvent(e, out driving, out invalid); UnassignedDrivingShown |= driving || invalid; } },
                    (s, e) => { string alert = Log.AlertMessage; if (!string.IsNullOrEmpty(alert)) Alerts.Add(alert); });
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        static LogEvent Event(DateTime start, DutyStatusEnum status)
        {
            return new LogEvent { StartTime = start, DutyStatusEnum = status, RulesetType = RuleSetTypeEnum.US70Hour, Location = new Location("Chicago, IL") };
        }

        public void Dispose()
        {
            _services.Kill();
            _services.WaitForExit();
            Directory.Delete(StateDir, true);
        }

        /// <summary>Waits up to the given seconds for the condition, checked under the gate.</summary>
        public bool WaitFor(int seconds, Func<bool> condition)
        {
            for (DateTime end = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < end; Thread.Sleep(500))
            {
                lock (Gate) if (condition()) return true;
            }
            return false;
        }

        public LogEvent[] Events()
        {
            return Log.CurrentEmployeeLog.LogEventList.LogEvents;
        }

        /// <summary>The trip's second drive has ended: Driving followed by On duty.</summary>
        public bool Stopped()
        {
            LogEvent[] events = Events();
            return events[events.Length - 1].DutyStatusEnum == DutyStatusEnum.OnDuty && events[events.Length - 2].DutyStatusEnum == DutyStatusEnum.Driving;
        }
    }

    public class RecorderTests : IClassFixture<Trip>
    {
        readonly Trip _trip;

        public RecorderTests(Trip trip)
        {
            _trip = trip;
        }

        [Fact]
        public void StartUpBringsTheRecorderOnline()
        {
            Assert.StartsWith("601668M07", _trip.DeviceName);
            Assert.True(new SystemStartupController().IsEobrDeviceOnline());
        }

        [Fact]
        public void MovingWhileOffDutyLogsDrivingFromTheStartTimeAndPlace()
        {
            // Off duty at login; the vehicle moves from 620 s, and 0.1 mile (6 s) later the log shows Driving.
            DateTime start = _trip.Start.AddSeconds(620).AddHours(-6);
            Assert.True(_trip.WaitFor(90, () => Array.Exists(_trip.Events(), ev => ev.DutyStatusEnum == DutyStatusEnum.Driving && ev.StartTime > start.AddMinutes(-2))));
            LogEvent driving;
            lock (_trip.Gate) driving = Array.FindLast(_trip.Events(), ev => ev.DutyStatusEnum == DutyStatusEnum.Driving);
            Assert.InRange((driving.StartTime - start).TotalSeconds, -65, 5);
            Assert.Equal(41.83m, Math.Round(driving.Location.GpsInfo.LatitudeDegrees, 2));
        }

        [Fact]
        public void StoppingForTheStopMinutesLogsOnDuty()
        {
            // Stopped from 700 s; one minute later Driving is followed by On duty.
            Assert.True(_trip.WaitFor(180, _trip.Stopped));
        }

        [Fact]
        public void DrivingWithLittleTimeLeftShowsADrivingAlert()
        {
            Assert.True(_trip.WaitFor(120, () => _trip.Alerts.Exists(a => a.StartsWith("Driving may continue until"))));
        }

        [Fact]
        public void DrivingBeforeLoginIsShownAtLoginAfterTheBusWasChosenAtEobrConfiguration()
        {
            // The first history read goes to the duty log's handlers, not to a read started by the configuration.
            Assert.True(_trip.WaitFor(60, () => _trip.UnassignedDrivingShown));
        }

        [Fact]
        public void DrivingBeforeLoginShowsAsUnassignedAndIsClaimedOntoTheLog()
        {
            // Claimed once the live drive is over, so that drive starts off duty.
            Assert.True(_trip.WaitFor(180, _trip.Stopped));
            UnassignedPeriodController periods = new UnassignedPeriodController();
            List<UnclaimedDrivingPeriod> unclaimed = periods.GetUnclaimedDrivingPeriodsForCurrentLog();
            Assert.Single(unclaimed);
            UnassignedDrivingPeriod period = unclaimed[0].UnassignedDrivingPeriod;
            Assert.Equal(2m, Math.Round(period.Distance));

            unclaimed[0].IsClaimed = true;
            lock (_trip.Gate) periods.ProcessClaimedDrivingPeriods(unclaimed);
            DateTime expected = _trip.Start.AddSeconds(60).AddHours(-6);
            lock (_trip.Gate) Assert.Contains(_trip.Events(), ev => ev.DutyStatusEnum == DutyStatusEnum.Driving && (ev.StartTime - expected).TotalSeconds > -65 && (ev.StartTime - expected).TotalSeconds <= 5);
            // The claimed drive counts in the log's distance: the log's mobile start is the minute the drive starts.
            lock (_trip.Gate) Assert.True(_trip.Log.CurrentEmployeeLog.MobileDerivedDistance() >= period.Distance);
            Assert.Empty(periods.GetUnclaimedDrivingPeriodsForCurrentLog());
        }

        [Fact]
        public void ARecorderFailureAppearsInTheFailureReport()
        {
            Assert.True(_trip.WaitFor(180, _trip.Stopped));
            // The recorder reports an internal failure (flag 0x80), then is well again.
            DashboardController dashboard = new DashboardController();
            Assert.Equal(0, dashboard.SendCode(0x80000090));
            EmployeeLogController logs = new EmployeeLogController();
            Func<FailureReport> failure = () => logs.FailuresForDutyFailureReport(_trip.Log.CurrentEmployeeLog).Find(f => f.Category == FailureCategory.EobrDevice);
            Assert.True(_trip.WaitFor(30, () => failure() != null));
            Assert.Equal(0, dashboard.SendCode(0x80000010));
            Assert.True(_trip.WaitFor(30, () => failure().StopTime != DateTime.MinValue));
            Assert.Equal("Device failed with status of '0x80'", failure().Message);
            Assert.InRange((failure().StartTime - _trip.Log.CurrentClockHomeTerminalTime).TotalMinutes, -2, 0);
            Assert.Contains(_trip.Alerts, a => a.StartsWith("Device failed with status of '0x80' Paper logs required from"));
        }

        [Fact]
        public void RecordsAreTakenAtOnceAfterAnOdometerCalibrationFromDiagnostics()
        {
            // Diagnostics > Odometer Calibration while the duty log reads the recorder: 25 miles more, then back.
            Assert.True(_trip.WaitFor(180, _trip.Stopped));
            EobrConfigController config = new EobrConfigController();
            decimal recorder = new AdminController().GetCurrentEOBRData(false, false).OdometerReading;
            foreach (decimal more in new[] { 25m, 12.5m })
            {
                lock (_trip.Gate) Assert.True(config.PerformOdometerCalibrationOffset(recorder + more));
                DateTime calibrated = DateTime.UtcNow;
                Assert.True(_trip.WaitFor(10, () => _trip.LastRecord.TimeStampUtc > calibrated && _trip.LastRecord.OdometerReading == recorder + more));
            }
            // A dashboard reading the recorder cannot take is refused, not reported done.
            lock (_trip.Gate) Assert.False(config.PerformOdometerCalibrationOffset(recorder + 100000000m));
        }

        [Fact]
        public void EngineRecordsAndRoutePositionsReachTheServerOnSubmit()
        {
            Assert.True(_trip.WaitFor(180, _trip.Stopped));
            bool submitted;
            lock (_trip.Gate) submitted = new EmployeeLogController().SubmitAllRecords(_trip.Log.CurrentUser, false);
            Assert.True(submitted);
            // The position and odometer where the second drive stopped are on the server.
            Func<string, string> sent = kind => string.Concat(Array.ConvertAll(Directory.GetFiles(Path.Combine(_trip.StateDir, kind)), File.ReadAllText));
            Assert.Contains("<GpsLatitude xmlns=\"http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData\">41.85<", sent("routepositions"));
            Assert.Contains(">1015.8", sent("enginerecords"));
        }

        [Fact]
        public void EobrConfigAndDataShowTheRecordersValues()
        {
            AdminController admin = new AdminController();
            Assert.True(admin.IsEOBRDeviceAvailable);
            Assert.StartsWith("601668M07", admin.GetEobrSerialNumber());
            Assert.Equal(ActiveBusType.J1939, admin.GetBusType());
            StatusRecord record = admin.GetCurrentEOBRData(false, false);
            Assert.InRange(record.OdometerReading, 1002m, 1004m);
            Assert.Equal(41.85m, Math.Round(record.GpsLatitude, 2));
        }

        [Fact]
        public void DiscoveryFindsAndActivatesTheRecorderAndSetConfigWritesTheTractorNumber()
        {
            Assert.True(_trip.WaitFor(180, _trip.Stopped));
            SystemStartupController startup = new SystemStartupController();
            string[] devices;
            lock (_trip.Gate) devices = startup.PerformFullDeviceDiscovery();
            Assert.Equal(new[] { "TRK-1" }, devices);
            lock (_trip.Gate) Assert.True(startup.ActivateEobrDevice(devices[0]));
            Assert.True(startup.IsEobrDeviceOnline());

            EobrConfigController config = new EobrConfigController();
            lock (_trip.Gate) Assert.True(config.PerformEobrConfiguration("TRK-42"));
            Assert.Equal("TRK-42", config.CurrentTractorNumber());
            Assert.Equal(ActiveBusType.J1939, new AdminController().GetBusType());
        }
    }
}
