/*
 * Drives each screen of the technician tool through TestApp, using how the calls are used here:
 * Click presses a button by its caption, Set and Text write and read a control by screen key and
 * control name, and On runs a function on a named control and returns its result. Messages
 * collects the messages the app shows, so Assert.Empty(app.Messages) means a job raised no error.
 * Device() returns TestApp.Device so results can be checked on the recorder itself. Each test
 * opens its own TestApp in a using block. ShowFile passes false and then clicks Search and
 * Initialize itself. Files such as StatusRecordLog.txt and dmp-test.txt are read from the
 * application base directory.
 */
using System;
using System.IO;
using System.Windows.Forms;
using QUADETOR.EOBR;
using Xunit;

namespace EobrTestApp.Tests
{
    /// <summary>One test per job of the technician tool, each through its screen on the recorder stand-in.</summary>
    public class JobTests
    {
        /// <summary>
        /// Counts the records bound to the screen's grdRecords grid through its BindingSource. The
        /// cast throws if the grid is bound to anything else.
        /// </summary>
        static int Rows(TestApp app, string key)
        {
            return app.On<DataGrid, int>(key, "grdRecords", g => ((BindingSource)g.DataSource).Count);
        }

        [Fact]
        public void Connect()
        {
            using (var app = new TestApp())
            {
                string serial;
                // The serial number is read straight from the recorder, so the label must show the
                // device's own value.
                Device().GetSerialNumber(out serial);
                Assert.Equal(serial, app.Text("Startup", "lblSerialNumber"));
                Assert.Contains("main ", app.Text("Startup", "lblRevisions"));
                Assert.Equal("Connected", app.Text("Startup", "lblConnection"));
            }
        }

        [Fact]
        public void ClockMaintenance()
        {
            using (var app = new TestApp())
            {
                app.Click("Clock Maint");
                var set = new DateTime(2020, 1, 2, 3, 4, 5);
                // On returns a value, so the lambda returns 0 after setting the picker.
                app.On<DateTimePicker, int>("Clock", "dteClock", p => { p.Value = set; return 0; });
                app.Click("Set EOBR");
                app.Click("Read EOBR");
                // The label ends in " UTC", which is removed before parsing. Five seconds of
                // tolerance covers the time between Set and Read.
                Assert.Equal(set, DateTime.Parse(app.Text("Clock", "lblReadClock").Replace(" UTC", "")), TimeSpan.FromSeconds(5));
                // Sync must leave the recorder clock at the current UTC time, as the next read
                // checks.
                app.Click("Sync");
                app.Click("Read EOBR");
                Assert.Equal(DateTime.UtcNow, DateTime.Parse(app.Text("Clock", "lblReadClock").Replace(" UTC", "")), TimeSpan.FromSeconds(5));
                app.Click("Read GPS");
                Assert.EndsWith(" UTC", app.Text("Clock", "lblReadGPSClock"));
                Assert.Empty(app.Messages);
            }
        }

        [Fact]
        public void TechnicianInterface()
        {
            using (var app = new TestApp())
            {
                app.Click("Technician Interface");
                const string key = "TechnicianInterface";
                app.Set(key, "txtUniqueId", "UNIT-7");
                app.Click("Set Unique Id");
                // Index 1 of the bus combo is expected to become J1939 when read back below.
                app.On<ComboBox, int>(key, "cboActiveBusType", c => c.SelectedIndex = 1);
                app.Click("Set Bus Type");
                app.Set(key, "txtEngineTimeout", "15");
                app.Click("Set Engine Timeout");
                app.Set(key, "txtCompanyPassKey", "KEY-7");
                app.Click("Set Pass Key");
                app.Set(key, "txtCollectionRate", "5");
                app.Click("Set Coll Rate");
                // Index 0 of the comms combo is expected to become SystemMode.USB.
                app.On<ComboBox, int>(key, "cboCommsMode", c => c.SelectedIndex = 0);
                app.Click("Set System Mode");
                app.Set(key, "txtSerialNumber", "SN-7");
                app.Click("Set Serial Nbr");
                app.Set(key, "txtDebugFlag", "0x20");
                app.Click("Set Debug Flag");
                Assert.Empty(app.Messages);
                // The log holds fewer than ten entries, so the last slot reports no data.
                app.Click("Read Error Logs");
                // Only the last word of each message is kept. A single message is expected,
                // S_NO_DATA, from the slot past the log's end.
                Assert.Equal(new[] { "S_NO_DATA" }, app.Messages.ConvertAll(m => m.Substring(m.LastIndexOf(' ') + 1)));
                Assert.Equal(10, app.On<ListView, int>(key, "lstErrorLog", l => l.Items.Count));
                // The first slot must hold a real entry rather than the text "0: Err".
                Assert.NotEqual("0: Err", app.On<ListView, string>(key, "lstErrorLog", l => l.Items[0].Text));
                app.Messages.Clear();
                // Clear Data runs with the password field, which is checked below to hold "EOBR"
                // plus the serial number set above.
                app.Click("Clear Data");
                Assert.Empty(app.Messages);

                string s; uint n; ActiveBusType bus; SystemMode mode;
                Device().GetUniqueIdentifier(out s);
                Assert.Equal("UNIT-7", s);
                Device().TechnicianIF_GetBusType(out bus);
                Assert.Equal(ActiveBusType.J1939, bus);
                Device().TechnicianIF_GetEngineOffCommsTimeoutDuration(out n);
                Assert.Equal(15u, n);
                Device().TechnicianIF_GetCompanyPassKey(out s);
                Assert.Equal("KEY-7", s);
                Device().TechnicianIF_ReadDataCollectionRate(out n);
                Assert.Equal(5u, n);
                Device().TechnicianIF_GetSystemMode(out mode);
                Assert.Equal(SystemMode.USB, mode);
                Assert.Equal("EOBRSN-7", app.Text(key, "txtPassword"));
            }
        }

        [Fact]
        public void CurrentStatusIsShownAndLogged()
        {
            using (var app = new TestApp())
            {
                // Deleting the old log first makes the line count exact: opening the screen and
                // two Get Status clicks give three lines, one per step.
                File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StatusRecordLog.txt"));
                app.Click("Get Current Status");
                app.Click("Get Status");
                app.Click("Get Status");
                Assert.Empty(app.Messages);
                Assert.StartsWith("record ID: ", app.Text("StatusRecord", "txtStatusRecord"));
                Assert.Equal(3, File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StatusRecordLog.txt")).Length);
            }
        }

        [Fact]
        public void ReadStatusRecordLog()
        {
            using (var app = new TestApp())
            {
                app.Click("Get Current Status");
                app.Click("Get Status");
                app.Click("Read StatusRecord log");
                Assert.Contains(" records in StatusRecordLog.txt", app.Text("ReadStatusRecordLog", "lblRecordCount"));
                // The log view starts with the "B:P:E" text.
                Assert.StartsWith("B:P:E", app.Text("ReadStatusRecordLog", "txtLog"));
            }
        }

        [Fact]
        public void ShowHistory()
        {
            using (var app = new TestApp())
            {
                DateTime reference;
                // The recorder's reference timestamp is used as the start of the dump by
                // timestamp, so the dump lands where records exist.
                Device().ReadReferenceTimestamp(out reference);
                app.Click("Show History");
                app.On<DateTimePicker, int>("ShowHistory", "dteTimestamp", p => { p.Value = reference; return 0; });
                app.Set("ShowHistory", "txtNumRecords", "20");
                app.Click("Dump By Timestamp");
                Assert.Equal(20, Rows(app, "ShowHistory"));
                app.Set("ShowHistory", "txtRecordId", "1");
                app.Click("Dump By RecordId");
                Assert.Equal(20, Rows(app, "ShowHistory"));
                app.Click("Save To Log");
                // dump.txt, in the current directory, holds one line more than the 20 rows shown.
                Assert.Equal(21, File.ReadAllLines("dump.txt").Length);
                Assert.Empty(app.Messages);
                // Each build reads motion changes until the recorder answers with a code, which it shows.
                app.Click("Build By RecordId");
                Assert.True(Rows(app, "ShowHistory") > 2);
                app.Click("Build By Timestamp");
                Assert.True(Rows(app, "ShowHistory") > 2);
                // Each of the two builds ends on a return code that it shows, giving two messages.
                Assert.Equal(2, app.Messages.Count);
                app.Messages.Clear();
                app.Click("Find Driving");
                Assert.Empty(app.Messages);
                // After Find Driving, the first row must show the engine running or the vehicle
                // moving.
                var first = app.On<DataGrid, StatusRecord>("ShowHistory", "grdRecords", g => (StatusRecord)((BindingSource)g.DataSource)[0]);
                Assert.True(first.IsEngineRunning || first.IsVehicleMoving);
            }
        }

        [Fact]
        public void DumpRecords()
        {
            using (var app = new TestApp())
            {
                app.Click("Dump Records");
                // With the save box checked, the dump is written to dmp-test.txt in the base
                // directory.
                app.On<CheckBox, bool>("DumpRecords", "chkSaveLog", c => c.Checked = true);
                app.Set("DumpRecords", "txtLogName", "dmp-test");
                app.Click("Dump Pages");
                Assert.Equal(20, Rows(app, "DumpRecords"));
                app.Click("Dump Full Block");
                Assert.True(File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dmp-test.txt")).Length > 1);
                Assert.Empty(app.Messages);
            }
        }

        [Fact]
        public void HistoryByTimestamp()
        {
            using (var app = new TestApp())
            {
                app.Click("History By Timestamp");
                app.Click("Read Reference Time");
                app.Click("Get Historical");
                app.Click("Next Motion Change");
                Assert.Empty(app.Messages);
                Assert.StartsWith("record ID: ", app.Text("HistoryByTimestamp", "txtStatusRecord"));
            }
        }

        [Fact]
        public void HistoryByRecordId()
        {
            using (var app = new TestApp())
            {
                app.Click("History By Record Id");
                app.Click("Read Reference Time");
                app.Click("Record Id For Timestamp");
                app.Click("Get Historical");
                Assert.StartsWith("record ID: ", app.Text("HistoryByRecordId", "txtStatusRecord"));
                app.Click("Next Motion Change");
                Assert.Empty(app.Messages);
            }
        }

        [Fact]
        public void CurrentDiagnostics()
        {
            using (var app = new TestApp())
            {
                app.Click("Get Current Diagnostics");
                app.Click("Read Diagnostics");
                Assert.Empty(app.Messages);
                // The counts and the device line come from the recorder's current diagnostic data.
                // The list item is compared as the exact text shown.
                Assert.Equal("Active Diagnostics: 1", app.Text("GetCurrentDiag", "lblDiagnostics"));
                Assert.Equal("Devices on Bus: 2", app.Text("GetCurrentDiag", "lblDevices"));
                Assert.Equal("bus 2 source 0 CMNS ISX15 sn 79512345", app.On<ListBox, object>("GetCurrentDiag", "lstDevices", l => l.Items[0]));
            }
        }

        [Fact]
        public void UpgradeFirmware()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EOBRFiles");
            Directory.CreateDirectory(dir);
            // An hour-minute-second revision differs between runs, so a matching label proves this
            // upgrade was applied rather than an earlier one.
            string rev = "T" + DateTime.Now.ToString("HHmmss");
            File.WriteAllText(Path.Combine(dir, "EOBR.sim"), rev + "\n");
            using (var app = new TestApp())
            {
                app.Click("Upgrade Firmware");
                app.Click("Upgrade");
                // The upgrade finishes while messages are pumped, with up to 15 s to show the new
                // version.
                Assert.True(app.PumpUntil(() => app.Text("UpgradeFirmware", "lblNewVersion") == rev, 15000));
                Assert.EndsWith("Successfully applied the update.", app.Text("UpgradeFirmware", "lblProgress"));
                Assert.Empty(app.Messages);
            }
        }

        [Fact]
        public void Dashboard()
        {
            using (var app = new TestApp())
            {
                app.Click("Dashboard");
                // The trip ended parked, engine off.
                Assert.Equal("off", app.Text("Dashboard", "lblEngine"));
                // The engine state changes while messages are pumped, so the test waits up to 5 s
                // for "running".
                app.Click("Start/Stop Engine");
                Assert.True(app.PumpUntil(() => app.Text("Dashboard", "lblEngine") == "running", 5000));
                app.Set("Dashboard", "txtDesiredSpeed", "3");
                app.Click("Change Speed");
                Assert.True(app.PumpUntil(() => app.Text("Dashboard", "lblCurrentSpeed") == "3", 10000));
                app.Click("Reset Odometer");
                // Index 1 of the error combo is expected to set the GPS failure flag, which is
                // checked on the recorder itself.
                app.On<ComboBox, int>("Dashboard", "cboDeviceError", c => c.SelectedIndex = 1);
                app.Click("Set Device Error");
                var sr = new StatusRecord();
                Device().GetCurrentData(sr, false);
                Assert.True(sr.IsFailureDetected(DeviceErrorFlags.GPS));
                app.Click("Clear Error");
                Device().GetCurrentData(sr, false);
                // After Clear Error, the overall status must read 0.
                Assert.Equal(0, sr.OverallStatus);
                // Lets the screen's last poll run before the form closes.
                app.PumpUntil(() => false, 1500);
                Assert.Empty(app.Messages);
            }
        }

        [Fact]
        public void ShowFile()
        {
            using (var app = new TestApp(false))
            {
                // The API log is switched on before Search and Initialize, so the calls made while
                // connecting are written to ApiCallLog.txt, and GetSerialNumber is expected among
                // them.
                app.On<CheckBox, bool>("Startup", "chkApiLog", c => c.Checked = true);
                app.Click("Search");
                app.Click("Initialize");
                app.Click("Show File");
                app.Set("ShowFile", "cboFileName", "ApiCallLog.txt");
                app.Click("Show");
                Assert.Contains("GetSerialNumber", app.Text("ShowFile", "txtFile"));
                Assert.Empty(app.Messages);
            }
        }

        [Fact]
        public void Exit()
        {
            using (var app = new TestApp())
            {
                app.Click("Exit");
                Assert.Empty(app.Messages);
                // After Exit, the device reports that it is no longer connected.
                Assert.Equal((int)EobrReturnCode.S_DEV_NOT_CONNECTED, Device().TestConnection());
            }
        }

        /// <summary>
        /// Returns the app's device so tests can check results directly, bypassing the screens.
        /// </summary>
        static IEobrDevice Device() { return TestApp.Device; }
    }
}
