using System;
using System.IO;
using QUADETOR.EOBR;
using QUADETOR.UI.Controller;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Admin.Tests
{
    /// <summary>
    /// One test per job of the administration tool (IxneMex.UI.App), each through AdminController as its
    /// screen calls it, on a fresh recorder stand-in found by the start-up discovery.
    /// </summary>
    public class AdminJobTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps each test's folder apart, so files a test writes, such as
        /// api.log or EOBR.sim, never meet another test's.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "admin-tests-" + Guid.NewGuid().ToString("N"));
        readonly AdminController controller = new AdminController();

        public AdminJobTests()
        {
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "eobr_trip.csv"), Path.Combine(dir, "eobr_trip.csv"));
            // Set before the discovery below, so the discovery runs with this test's folder and
            // its copy of the trip.
            Environment.SetEnvironmentVariable("EOBR_STUB_DIR", dir);
            // MainApp.PerformLogin
            Assert.True(AdminController.PerformAutoDiscovery());
        }

        public void Dispose()
        {
            // An ApplicationException from Shutdown is swallowed so the folder below is still
            // deleted; any other exception still fails the test.
            try { AdminController.Shutdown(); } catch (ApplicationException) { }
            Directory.Delete(dir, true);
        }

        [Fact]
        public void StartupDiscoveryShowsRecorderOnHome()
        {
            Assert.False(string.IsNullOrEmpty(controller.GetEobrIdentifier()));
            Assert.False(string.IsNullOrEmpty(controller.GetEobrSerialNumber()));
            Assert.True(controller.IsEOBRDeviceAvailable);
        }

        [Fact]
        public void PerformDiscoveryInitialisesChosenDevice()
        {
            string[] devices = controller.PerformDeviceDiscovery();
            // Exactly one device name must come back, and after InitializeEOBR that name must be
            // the identifier.
            Assert.Single(devices);
            controller.InitializeEOBR(devices[0]);
            Assert.Equal(devices[0], controller.GetEobrIdentifier());
            Assert.True(controller.IsEOBRDeviceAvailable);
        }

        [Fact]
        public void ReadEobrDataAndResetHistorical()
        {
            StatusRecord record = controller.GetCurrentEOBRData(false, false);
            Assert.Equal(DateTime.UtcNow, record.TimeStampUtc, TimeSpan.FromMinutes(2));
            DateTime reference = controller.GetEobrReferenceTimestamp();
            // Before any reset the reference timestamp must lie more than 30 minutes in the past,
            // so the two-minute check after the reset below can pass only if the reset moved it.
            Assert.True(reference < DateTime.UtcNow.AddMinutes(-30));

            // With the first argument true, the same read must also bring the reference timestamp
            // to about now.
            controller.GetCurrentEOBRData(true, false);
            Assert.Equal(DateTime.UtcNow, controller.GetEobrReferenceTimestamp(), TimeSpan.FromMinutes(2));
        }

        [Fact]
        public void ReadEobrErrorLogsListsOnlyStoredEntries()
        {
            int code;
            DateTime timestamp;
            Assert.True(controller.GetEobrErrorLog(0, out code, out timestamp));
            // Slot 0 must hold a stored entry whose code is POWER_UP.
            Assert.Equal((int)LOG_ERROR_T.POWER_UP, code);
            // An empty slot is not an entry.
            Assert.False(controller.GetEobrErrorLog(9, out code, out timestamp));
        }

        [Fact]
        public void SetConfigWritesEachSetting()
        {
            DateTime reference = controller.GetEobrReferenceTimestamp();
            controller.PerformClearHistoricalData();
            // Clearing historical data must move the reference timestamp later than the value read
            // just before.
            Assert.True(controller.GetEobrReferenceTimestamp() > reference);

            controller.SetEobrIdentifier("UNIT-7");
            controller.SetEobrSerialNumber("SN-7");
            controller.SetEobrSystemMode((int)SystemMode.USB);
            controller.SetEobrDataInterval(30);
            controller.SetBusType((int)ActiveBusType.J1708);
            controller.SetEngineTimeoutDuration(15);
            // An hour before now, so a device that ignored the set and kept its own clock would
            // fail the five-second check at the end.
            DateTime time = DateTime.UtcNow.AddHours(-1);
            controller.SetEobrDeviceTime(time);
            controller.EnableLogging(Path.Combine(dir, "api.log"));
            controller.DisableLogging();
            // The log file is checked only after DisableLogging, so it must exist by then.
            Assert.True(File.Exists(Path.Combine(dir, "api.log")));

            Assert.Equal("UNIT-7", controller.GetEobrIdentifier());
            Assert.Equal("SN-7", controller.GetEobrSerialNumber());
            Assert.Equal(SystemMode.USB, controller.GetEobrSystemMode());
            Assert.Equal(30, controller.GetEobrDataInterval());
            Assert.Equal(ActiveBusType.J1708, controller.GetBusType());
            Assert.Equal(15, controller.GetEngineTimeoutDuration());
            Assert.Equal(time, controller.GetEobrDeviceTime(), TimeSpan.FromSeconds(5));
        }

        [Fact]
        public void UpgradeFirmwareLoadsNewVersion()
        {
            string file = Path.Combine(dir, "EOBR.sim");
            File.WriteAllText(file, "9.8.7\n");
            // A result of 0 means success; the file's text 9.8.7 must then come back as the
            // firmware version, and a path to a missing file must give a non-zero result.
            Assert.Equal(0, controller.UpdateEobrFirmware(file));

            string firmware, bootloader, usb, statusRecord, dll;
            Assert.True(controller.GetEobrVersionInfo(out firmware, out bootloader, out usb, out statusRecord, out dll));
            Assert.Equal("9.8.7", firmware);
            Assert.NotEqual(0, controller.UpdateEobrFirmware(file + ".missing"));
        }

        [Fact]
        public void ExitReleasesRecorder()
        {
            Assert.True(AdminController.Shutdown());
            // After the static Shutdown the instance reports no device, and the Shutdown in
            // Dispose then runs a second time.
            Assert.False(controller.IsEOBRDeviceAvailable);
        }
    }
}
