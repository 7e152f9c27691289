using System;
using System.Diagnostics;
using System.IO;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller.DataAccess;
using Xunit;

namespace Admin.Tests
{
    /// <summary>
    /// The history reader (001) run as a process, as 006 EobrReader.ExecuteHistoryReader runs it,
    /// from a "Garviza Mobile History Reader" folder beside a "Keller Mobile" folder.
    /// </summary>
    public class HistoryReaderTests : IDisposable
    {
        static readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;
        readonly string root = Path.Combine(Path.GetTempPath(), "history-reader-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        int RunHistoryReader()
        {
            string built = Path.GetFullPath(Path.Combine(BaseDir, "../../../../out/Garviza Mobile History Reader"));
            string folder = Path.Combine(root, "Garviza Mobile History Reader");
            foreach (string file in Directory.GetFiles(built, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(folder, file.Substring(built.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            // The recorder stand-in with the sample trip, driven two hours ago and not yet claimed.
            string recorder = Path.Combine(root, "recorder");
            Directory.CreateDirectory(recorder);
            File.Copy(Path.Combine(BaseDir, "eobr_trip.csv"), Path.Combine(recorder, "eobr_trip.csv"));

            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "QUADETORHistoryReader.exe") + "\"");
            start.UseShellExecute = false;
            start.WorkingDirectory = folder;
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.EnvironmentVariables["EOBR_STUB_DIR"] = recorder;
            using (Process process = Process.Start(start))
            {
                Assert.True(process.WaitForExit(120000));
                // Linux passes on only the low byte: -1 arrives as 255.
                return (sbyte)process.ExitCode;
            }
        }

        [Fact]
        public void StoresUnassignedPeriodsOfRecorderHistory()
        {
            string data = Path.Combine(root, "Keller Mobile", "DataFiles");
            Directory.CreateDirectory(data);
            string database = Path.Combine(data, "QUADETOR.sdf");
            File.Copy(Path.Combine(BaseDir, "DataFiles", "EmptyDB", "QUADETOR.sdf"), database);
            FacadeBase.DatabaseFilePath = database;
            CompanyConfigSettings settings = new CompanyConfigSettings();
            settings.EobrDiscoveryPasskey = "All Devices";
            settings.EobrCommunicationMode = EobrCommunicationModeEnum.USB;
            new CompanyFacade().Save(settings);

            Assert.Equal(0, RunHistoryReader());
            Assert.NotEmpty(new UnassignedDrivingPeriodFacade(null).Fetch());
        }

        [Fact]
        public void MissingMainAppDatabaseExitsMinusOne()
        {
            Assert.Equal(-1, RunHistoryReader());
        }
    }
}
