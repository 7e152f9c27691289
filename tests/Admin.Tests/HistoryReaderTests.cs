using System;
using System.Diagnostics;
using System.IO;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller.DataAccess;
using Xunit;

namespace Admin.Tests
{
    /// <summary>
    /// The history reader (QUADETORHistoryReader) run as a process, as QUADETOR.UI.Controller EobrReader.ExecuteHistoryReader runs it,
    /// from a "Garviza Mobile History Reader" folder beside a "Keller Mobile" folder.
    /// </summary>
    public class HistoryReaderTests : IDisposable
    {
        static readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;
        readonly string root = Path.Combine(Path.GetTempPath(), "history-reader-" + Guid.NewGuid().ToString("N"));
        readonly string recorder;

        /// <summary>The recorder stand-in with the sample trip, driven from an hour ago and not yet claimed.</summary>
        public HistoryReaderTests()
        {
            recorder = Path.Combine(root, "recorder");
            Directory.CreateDirectory(recorder);
            File.Copy(Path.Combine(BaseDir, "eobr_trip.csv"), Path.Combine(recorder, "eobr_trip.csv"));
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        int RunHistoryReader()
        {
            // Four folders up from the test output directory. The reader must be built there
            // before the tests run, or GetFiles throws.
            string built = Path.GetFullPath(Path.Combine(BaseDir, "../../../../out/Garviza Mobile History Reader"));
            string folder = Path.Combine(root, "Garviza Mobile History Reader");
            foreach (string file in Directory.GetFiles(built, "*", SearchOption.AllDirectories))
            {
                // Substring cuts off the built folder and its separator and keeps each file's
                // relative path, so subfolders are recreated under the copy.
                string copy = Path.Combine(folder, file.Substring(built.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "QUADETORHistoryReader.exe") + "\"");
            start.UseShellExecute = false;
            start.WorkingDirectory = folder;
            // Asks Mono to resolve Windows-style paths, with backslashes or a different letter
            // case, on the Linux file system.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            // The child gets the recorder folder through its own environment block, set here
            // rather than on this process.
            start.EnvironmentVariables["EOBR_STUB_DIR"] = recorder;
            using (Process process = Process.Start(start))
            {
                // 120000 ms is two minutes, so a reader that hangs fails the test instead of
                // blocking the run.
                Assert.True(process.WaitForExit(120000));
                // Linux passes on only the low byte: -1 arrives as 255.
                return (sbyte)process.ExitCode;
            }
        }

        void CreateMainAppDatabase()
        {
            string data = Path.Combine(root, "Keller Mobile", "DataFiles");
            Directory.CreateDirectory(data);
            string database = Path.Combine(data, "QUADETOR.sdf");
            File.Copy(Path.Combine(BaseDir, "DataFiles", "EmptyDB", "QUADETOR.sdf"), database);
            // The path is static, so every facade created afterwards in this test process uses
            // this copy, including the CompanyFacade below and the ones that read the results.
            FacadeBase.DatabaseFilePath = database;
            CompanyConfigSettings settings = new CompanyConfigSettings();
            // The same passkey and USB mode as the direct device search in the calibration test.
            settings.EobrDiscoveryPasskey = "All Devices";
            settings.EobrCommunicationMode = EobrCommunicationModeEnum.USB;
            new CompanyFacade().Save(settings);
        }

        [Fact]
        public void StoresUnassignedPeriodsOfRecorderHistory()
        {
            CreateMainAppDatabase();
            Assert.Equal(0, RunHistoryReader());
            Assert.NotEmpty(new UnassignedDrivingPeriodFacade(null).Fetch());
        }

        [Fact]
        public void StoresTheDriveStillOpenWithItsDistanceAfterAnOdometerCalibration()
        {
            // The main app's calibration: the dashboard reads 12.5 miles more than the recorder.
            CreateMainAppDatabase();
            // The in-process device reads this variable, so it calibrates the same recorder folder
            // that the reader process is given.
            Environment.SetEnvironmentVariable("EOBR_STUB_DIR", recorder);
            NORMETOR.EOBR.EobrDevice device = new NORMETOR.EOBR.EobrDevice();
            string[] names;
            Assert.Equal(0, device.SearchForEOBRDevices(QUADETOR.EOBR.CommunicationsMode.USB, "All Devices", out names));
            Assert.Equal(0, device.Initialize(names[0]));
            Assert.Equal(0, device.TechnicianIF_SetOdometerCalibration(12.5, 0));
            device.Shutdown();

            // The trip's second drive, from 3420 s at 55 mph, goes on as the history is read.
            Assert.Equal(0, RunHistoryReader());
            // Find gives null when no period started in the last ten minutes, and the Distance
            // read below then throws and fails the test.
            UnassignedDrivingPeriod open = new UnassignedDrivingPeriodFacade(null).Fetch().Find(p => p.StartTime > DateTime.UtcNow.AddMinutes(-10));
            Assert.InRange(open.Distance, 2m, 4m);
            // A route position must also have been stored after the open period's start.
            Assert.Contains(new RoutePositionFacade(null).FetchAllUnsubmitted(), r => r.GpsTimestamp > open.StartTime);
        }

        [Fact]
        public void MissingMainAppDatabaseExitsMinusOne()
        {
            // No database is created in this test, so the reader runs without the Keller Mobile
            // folder and must exit with -1.
            Assert.Equal(-1, RunHistoryReader());
        }
    }
}
