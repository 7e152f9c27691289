/*
 * Runs EobrDevice end to end against a simulated recorder whose trip is written as a CSV into a
 * new temp folder for each test, found through the EOBR_STUB_DIR environment variable. Every test
 * starts with Connect, which writes the trip, searches over USB and initializes the first name
 * found. Dispose then shuts the device down and deletes that folder, so it relies on Connect
 * having set dir. History wraps GetHistoricalData with an expected return code. Return codes are
 * compared as plain integers: 0 for success, and 3, 10, 11 or 12 where a test expects a refusal.
 */
using System;
using System.IO;
using NORMETOR.EOBR;
using QUADETOR.EOBR;
using Xunit;

// The stand-in simulates one recorder per process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Device.Tests
{
    /// <summary>
    /// Calls NORMETOR.EOBR.EobrDevice as QUADETOR.UI.Controller's EobrReader and QUADETOR.Testing.EobrTestAppEmb do, on the recorder stand-in
    /// (stubs/eobr), with a trip that started an hour ago: idle, driving at 50 mph from +600 s,
    /// a stop from +1800 s, driving again from +2400 s (now is +3600 s).
    /// </summary>
    public class DeviceTests : IDisposable
    {
        /// <summary>
        /// Cuts the time to whole seconds, so that it equals the "yyyy-MM-dd HH:mm:ss" text written
        /// to the trip file: 12:34:56.789 becomes 12:34:56.000. Without this, the exact equality on
        /// record timestamps in RecordIdForTimestampAndHistoryByRecordId would fail.
        /// </summary>
        readonly DateTime start = new DateTime(DateTime.UtcNow.AddHours(-1).Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond, DateTimeKind.Utc);
        readonly EobrDevice device = new EobrDevice();
        /// <summary>
        /// Set by Connect and later read by Dispose and RegressionRoutinesPass; it is null until
        /// Connect runs.
        /// </summary>
        string dir;

        public void Dispose()
        {
            device.Shutdown();
            Directory.Delete(dir, true);
        }

        // A new recorder in a new folder with the test trip; searched and opened over USB.
        string Connect()
        {
            dir = Path.Combine(Path.GetTempPath(), "eobr-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Point lines give an offset in seconds from start, then the values for that moment.
            // The last point, at +7200 s, is an hour past now, so the vehicle is still in the
            // driving segment that began at +2400 s.
            File.WriteAllLines(Path.Combine(dir, "eobr_trip.csv"), new[] {
                "start," + start.ToString("yyyy-MM-dd HH:mm:ss"), "bus,2", "odometer,1000",
                "point,0,1,0,41.8,-87.6", "point,600,1,50,41.9,-87.7", "point,1800,1,0,42.0,-87.8",
                "point,2400,1,50,42.0,-87.8", "point,7200,0,0,42.5,-88.0",
                "diag,1001,2,110,3,2,4,1200,2400" });
            // The variable is process-wide, which is why tests must not run in parallel.
            Environment.SetEnvironmentVariable("EOBR_STUB_DIR", dir);
            string[] names;
            // "All Devices" is accepted as the pass key. The first name returned is the one that
            // gets opened.
            Assert.Equal(0, device.SearchForEOBRDevices(CommunicationsMode.USB, "All Devices", out names));
            Assert.Equal(0, device.Initialize(names[0]));
            return dir;
        }

        /// <summary>
        /// Defaults to expecting success and returns the filled record. Callers pass 11 for
        /// timestamps outside the trip or after the data is cleared.
        /// </summary>
        StatusRecord History(DateTime t, int expected = 0)
        {
            var sr = new StatusRecord();
            Assert.Equal(expected, device.GetHistoricalData(t, sr));
            return sr;
        }

        [Fact]
        public void SearchFindsTheRecorderByPassKeyAndInitializesIt()
        {
            Connect();
            string[] names;
            // A wrong pass key gives 10 and a null name list, while an empty key is accepted like
            // "All Devices".
            Assert.Equal(10, device.SearchForEOBRDevices(CommunicationsMode.USB, "WRONG KEY", out names));
            Assert.Null(names);
            Assert.Equal(0, device.SearchForEOBRDevices(CommunicationsMode.USB, "", out names));
            Assert.Equal(new[] { "601668M07xxxx" }, names);
            // An unknown device name is refused with 10 and does not stop the correct name from
            // opening afterwards.
            Assert.Equal(10, device.Initialize("other"));
            Assert.Equal(0, device.Initialize(names[0]));
            Assert.Equal(0, device.TestConnection());
        }

        [Fact]
        public void CurrentDataFollowsTheDrivingVehicle()
        {
            Connect();
            var sr = new StatusRecord();
            Assert.Equal(0, device.GetCurrentData(sr, false));
            Assert.True(sr.IsEngineOn);
            Assert.Equal(50m, sr.SpeedometerReading);
            // Worked value: 1000 + 50 mph × (1200 s from +600 to +1800 plus 1200 s from +2400 to
            // now) / 3600 = 1000 + 33.3 = 1033.3. The upper bound of 1034 leaves room for time
            // spent during the test.
            Assert.InRange(sr.OdometerReading, 1033m, 1034m);   // 2 x 1200 s at 50 mph
            Assert.InRange(sr.TimeStampUtc, DateTime.UtcNow.AddSeconds(-2), DateTime.UtcNow.AddSeconds(1));
            // Waits more than a second: at 50 mph the odometer grows about 0.014 miles per second,
            // so the second reading must be larger.
            System.Threading.Thread.Sleep(1100);
            var later = new StatusRecord();
            Assert.Equal(0, device.GetCurrentData(later, false));
            Assert.True(later.OdometerReading > sr.OdometerReading);
        }

        [Fact]
        public void HistoryByTimestampAndMotionChangeWalk()
        {
            Connect();
            // 700 s falls inside the driving segment. The record returned lies between the +600 s
            // point and the requested time.
            var sr = History(start.AddSeconds(700));
            Assert.Equal(50m, sr.SpeedometerReading);
            Assert.InRange(sr.TimeStampUtc, start.AddSeconds(600), start.AddSeconds(700));
            // Times before the trip or in the future both return 11.
            History(start.AddSeconds(-1), 11);
            History(DateTime.UtcNow.AddMinutes(5), 11);

            var changes = new System.Collections.Generic.List<double>();
            var t = start;
            var next = new StatusRecord();
            // Each call returns the first motion change after t. The walk ends when the call
            // succeeds but leaves the record empty, and the trip's start itself is not counted as
            // a change.
            while (true)
            {
                Assert.Equal(0, device.GetNextVehicleMotionChange(t, next));
                if (next.IsEmpty()) break;
                Assert.True(next.TimeStampUtc > t);
                t = next.TimeStampUtc;
                changes.Add((t - start).TotalSeconds);
            }
            Assert.Equal(new double[] { 600, 1800, 2400 }, changes);
            // A date before the trip gives 3 here, unlike the 11 returned by GetHistoricalData for
            // out-of-range times.
            Assert.Equal(3, device.GetNextVehicleMotionChange(new DateTime(1999, 12, 31), next));
        }

        [Fact]
        public void RecordIdForTimestampAndHistoryByRecordId()
        {
            Connect();
            uint id;
            // +1800 s is an exact trip point, so reading by the returned id gives back that exact
            // timestamp.
            Assert.Equal(0, device.GetRecordIDGivenTimestamp(start.AddSeconds(1800), out id));
            var sr = new StatusRecord();
            Assert.Equal(0, device.GetHistoricalData(id, sr));
            Assert.Equal(start.AddSeconds(1800), sr.TimeStampUtc);
            Assert.Equal(0m, sr.SpeedometerReading);
            Assert.Equal(0, device.GetNextVehicleMotionChange(id, sr));
            Assert.Equal(start.AddSeconds(2400), sr.TimeStampUtc);
            // By record id, asking past the last change returns 11 rather than an empty record.
            Assert.Equal(11, device.GetNextVehicleMotionChange(sr.RecordID, sr));
            // Record id 0 is not valid and returns 11.
            Assert.Equal(11, device.GetHistoricalData(0u, sr));
        }

        [Fact]
        public void TechnicianSettingsReadBack()
        {
            Connect();
            string s; uint n; SystemMode mode; ActiveBusType bus; double offset, multiplier; DateTime clock;
            // Each setter is followed by its getter, which must read back the same value.
            Assert.Equal(0, device.TechnicianIF_SetSerialNumber("SN42"));
            Assert.Equal(0, device.GetSerialNumber(out s)); Assert.Equal("SN42", s);
            Assert.Equal(0, device.TechnicianIF_SetUniqueIdentifier("TRUCK7"));
            Assert.Equal(0, device.GetUniqueIdentifier(out s)); Assert.Equal("TRUCK7", s);
            Assert.Equal(0, device.TechnicianIF_SetCompanyPassKey("KEY"));
            Assert.Equal(0, device.TechnicianIF_GetCompanyPassKey(out s)); Assert.Equal("KEY", s);
            Assert.Equal(0, device.TechnicianIF_SetSystemMode(SystemMode.Usb_and_Bluetooth));
            Assert.Equal(0, device.TechnicianIF_GetSystemMode(out mode)); Assert.Equal(SystemMode.Usb_and_Bluetooth, mode);
            Assert.Equal(0, device.TechnicianIF_ChangeBusType(ActiveBusType.J1708));
            Assert.Equal(0, device.TechnicianIF_GetBusType(out bus)); Assert.Equal(ActiveBusType.J1708, bus);
            Assert.Equal(0, device.TechnicianIF_ChangeDataCollectionRate(5));
            Assert.Equal(0, device.TechnicianIF_ReadDataCollectionRate(out n)); Assert.Equal(5u, n);
            Assert.Equal(0, device.TechnicianIF_SetEngineOffCommsTimeoutDuration(30));
            Assert.Equal(0, device.TechnicianIF_GetEngineOffCommsTimeoutDuration(out n)); Assert.Equal(30u, n);
            Assert.Equal(0, device.TechnicianIF_SetOdometerCalibration(-1.5, 1.25));
            Assert.Equal(0, device.GetOdometerCalibration(out offset, out multiplier));
            Assert.Equal(-1.5, offset); Assert.Equal(1.25, multiplier);
            // The clock is moved two hours ahead. The read-back is allowed ±3 s for the time the
            // calls take.
            Assert.Equal(0, device.SetClockUniversalTime(DateTime.UtcNow.AddHours(2)));
            Assert.Equal(0, device.ReadClockUniversalTime(out clock));
            Assert.InRange(clock, DateTime.UtcNow.AddHours(2).AddSeconds(-3), DateTime.UtcNow.AddHours(2).AddSeconds(3));
        }

        [Fact]
        public void ClearDataNeedsTheSerialPassword()
        {
            Connect();
            History(start.AddSeconds(700));
            // A wrong password is refused with 12, and the history is still readable afterwards.
            Assert.Equal(12, device.TechnicianIF_ClearAllRecordData("EOBR", 0x01));
            History(start.AddSeconds(700));
            // The accepted password is "EOBR" followed by the name the search returned. After
            // clearing, the same timestamp gives 11.
            Assert.Equal(0, device.TechnicianIF_ClearAllRecordData("EOBR601668M07xxxx", 0x01));
            History(start.AddSeconds(700), 11);
        }

        [Fact]
        public void FirmwareUpgradeTakesTheRevisionFromTheFile()
        {
            // The first line of the firmware file is taken as the new main revision.
            string file = Path.Combine(Connect(), "EOBR.sim");
            File.WriteAllText(file, "4.0.7\nimage");
            string main, usb, record, boot, dlls;
            Assert.Equal(0, device.TechnicianIF_FirmwareUpgrade(file, FirmwareUpgradeType.APP));
            Assert.Equal(0, device.TechnicianIF_GetEOBRRevisions(out main, out usb, out record, out boot, out dlls));
            Assert.Equal("4.0.7", main);
            Assert.NotEqual(0, device.TechnicianIF_FirmwareUpgrade(file + ".missing", FirmwareUpgradeType.APP));
        }

        [Fact]
        public void ErrorLogEndsAfterTheLastEntry()
        {
            Connect();
            byte type; DateTime when;
            // Index 0 holds a power-up entry and index 1 already reports NoMoreRecords, so the log
            // holds one entry.
            Assert.Equal(0, device.TechnicianIF_GetErrorLog(0, out type, out when));
            Assert.Equal((byte)LOG_ERROR_T.POWER_UP, type);
            Assert.Equal((int)ErrorLogStatus.NoMoreRecords, device.TechnicianIF_GetErrorLog(1, out type, out when));
        }

        [Fact]
        public void RegressionRoutinesPass()
        {
            // The regression routines write their EOBRRegressionTest_*.log to the current
            // directory. Pointing it at dir lets Dispose delete the log, and the finally block
            // restores it because the setting is process-wide.
            string cwd = Environment.CurrentDirectory;
            Connect();
            Environment.CurrentDirectory = dir;
            try
            {
                // EobrDeviceTest makes its own connection while the device opened by Connect is
                // still initialized.
                using (var test = new EobrDeviceTest(CommunicationsMode.USB))
                {
                    Assert.True(test.TestConnection());
                    test.Configuration();
                    test.Flash();
                }
                // Index [0] throws if no log was written, which fails the test.
                string log = File.ReadAllText(Directory.GetFiles(dir, "EOBRRegressionTest_*.log")[0]);
                Assert.DoesNotContain("FAIL", log);
                Assert.Contains("PASS Error Historical data successfully erased.", log);
                Assert.Contains("PASS Error Configuration data successfully erased.", log);
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
        }
    }
}
