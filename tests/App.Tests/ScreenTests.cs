/*
 * Drives single app screens on a Host form: each test fills the screen's private fields by
 * reflection, taps a menu action, then checks the message box texts, the key of the screen now
 * current and what the controllers saved. Host.Open first shows a blank screen under the key
 * passed as its last argument, so an action that goes back lands on that key and form.Current
 * reports it. The constructor's Services.StartedUp gives every test a logged-in driver and a
 * current log. The tests run in ordinal name order and share one database, so later tests and
 * classes see earlier tests' changes, such as the new password.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.App.controls;
using QUADETOR.UI.Controller;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The new screens on a form under Xvfb, each with its main action as the user taps it (the form is not MainApp,
    /// so the screens that end a login dialog end it); and the road-side inspection password.
    /// </summary>
    [Collection("4 Screens")]
    public class ScreenTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so this controller is not shared
        /// between tests; the database behind it is.
        /// </summary>
        private readonly EmployeeLogController _logs = new EmployeeLogController();

        public ScreenTests()
        {
            // After the first call, Start returns at once and the start-up chain is skipped while
            // Globals.CompanyConfigSettings is set, so each test still finds the same logged-in
            // driver.
            Services.StartedUp();
        }

        [Fact]
        public void CertifiesAndSubmitsTheLogs()
        {
            using (Host form = new Host())
            {
                SubmitLogs screen = form.Open(new SubmitLogs(), "ucSubmitRecords", "ucRodsEntry");
                // The number of rows listed must equal the count of logs the controller returns
                // for the current user with the flag false.
                int listed = Host.Field<ListView>(screen, "lstLogs").Items.Count;
                Assert.Equal(_logs.EmployeeLogsToSubmit(_logs.CurrentUser, false).Count, listed);
                Assert.NotEqual(0, listed);
                form.Tap("Submit");
                Assert.Contains("Logs successfully submitted.", Host.Messages());
                // After Submit, the same query with the flag true returns nothing.
                Assert.Empty(_logs.EmployeeLogsToSubmit(_logs.CurrentUser, true));
                form.Tap("Done");
                Assert.Equal("ucRodsEntry", form.Current);
            }
        }

        [Fact]
        public void ListsTheDistanceOfAClaimedDriveInTheLogsToSubmit()
        {
            // A recorded 42-mile drive claimed onto today's log, as the Unassigned Driving Periods screen's Claim hands it
            // over, counts in the log's distance on Certify and Submit, as in the reports.
            DateTime now = new LogEntryController().CurrentClockHomeTerminalTime;
            // Distance 42 agrees with the odometers, 1042 − 1000, and is the figure the Distance
            // column must show for today's log.
            UnassignedDrivingPeriod drive = new UnassignedDrivingPeriod { StartTime = now.AddMinutes(-10), StopTime = now.AddMinutes(-5), StartOdometer = 1000, StopOdometer = 1042, Distance = 42,
                StartLocation = new GpsLocation(DateTime.UtcNow.AddMinutes(-10), 41.8m, -87.6m), StopLocation = new GpsLocation(DateTime.UtcNow.AddMinutes(-5), 42.2m, -88.3m) };
            // Wrapping the period as claimed routes it through the same controller call the Claim
            // action uses, so it lands on the current log.
            new UnassignedPeriodController().ProcessClaimedDrivingPeriods(new List<UnclaimedDrivingPeriod> { new UnclaimedDrivingPeriod { IsClaimed = true, UnassignedDrivingPeriod = drive } });
            using (Host form = new Host())
            {
                SubmitLogs screen = form.Open(new SubmitLogs(), "ucSubmitRecords", "ucRodsEntry");
                // The last row of the list is taken as today's log, and its second column holds
                // the distance.
                ListViewItem today = Host.Field<ListView>(screen, "lstLogs").Items.Cast<ListViewItem>().Last();
                Assert.Equal("42", today.SubItems[1].Text);
            }
        }

        [Fact]
        public void ChangesThePassword()
        {
            using (Host form = new Host())
            {
                ChangePassword screen = form.Open(new ChangePassword(), "ucChangePassword", "ucLogin");
                // The entries differ, so OK shows the mismatch message and the screen stays.
                Host.Field<TextBox>(screen, "txtPassword").Text = "drive7";
                Host.Field<TextBox>(screen, "txtConfirm").Text = "drive8";
                form.Tap("OK");
                Assert.Contains("Passwords do not match.", Host.Messages());
                Assert.Equal("ucChangePassword", form.Current);

                Host.Field<TextBox>(screen, "txtConfirm").Text = "drive7";
                form.Tap("OK");
                Assert.Contains("Password changed.", Host.Messages());
                // The saved password is the one typed. The roadside test below reads it back, and
                // ExitTests logs in with it.
                Assert.Equal("drive7", _logs.CurrentUser.Credentials.Password);
                // In the login dialog it carries on to the recorder's configuration when due, else trip information.
                Assert.Equal(new LoginController().IsEobrConfigurationNeeded() ? "ucEobrConfig" : "ucTripInfo", form.Current);
            }
        }

        [Fact]
        public void ShowsTheAppSettings()
        {
            using (Host form = new Host())
            {
                RptTroubleApplication screen = form.Open(new RptTroubleApplication(), "ucRptTroubleApplication", "ucRodsEntry");
                ListView rows = Host.Field<ListView>(screen, "lstSettings");
                // Single throws if a setting name is missing or appears twice, which fails the
                // test as clearly as a wrong value.
                Func<string, string> row = name => rows.Items.Cast<ListViewItem>().Single(i => i.Text == name).SubItems[1].Text;
                // Only the prefix is fixed, because Services.Start rewrote the port in the
                // settings file to a free one chosen at run time.
                Assert.StartsWith("http://127.0.0.1:", row("Web Service"));
                Assert.Equal("Demo Freight", row("Company"));
                Assert.Equal("jsmith", row("Last Username"));
                form.Tap("Done");
                Assert.Equal("ucRodsEntry", form.Current);
            }
        }

        [Fact]
        public void UploadsTheDiagnosticInfo()
        {
            using (Host form = new Host())
            {
                UploadDiagnostics screen = form.Open(new UploadDiagnostics(), "ucUploadDiagnostics", "ucRodsEntry");
                form.Tap("Upload");
                Assert.Equal("", Host.Messages());
                ProgressBar progress = Host.Field<ProgressBar>(screen, "progressBar");
                // If the bar is not full, the screen's message label becomes the failure text, so
                // the cause shows in the test output.
                Assert.True(progress.Maximum > 0 && progress.Value == progress.Maximum, Host.Field<Label>(screen, "lblMessage").Text);
            }
        }

        [Fact]
        public void CalibratesTheOdometer()
        {
            using (Host form = new Host())
            {
                OdometerCalibration screen = form.Open(new OdometerCalibration(), "ucOdometerCalibration", "ucTripInfo");
                TextBox odometer = Host.Field<TextBox>(screen, "txtOdometer");
                odometer.Text = "0";
                form.Tap("OK");
                // A reading of zero is refused with a message.
                Assert.Contains("greater than zero", Host.Messages());

                // The dashboard reads 250000: calibrated, and the login dialog closes with OK.
                odometer.Text = "250000";
                form.Tap("OK");
                Assert.Equal("", Host.Messages());
                // On this form, a successful calibration ends the dialog with OK.
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.InRange(new EobrConfigController().CalculateDashboardOdometer(), 249999m, 250010m);
            }
        }

        [Fact]
        public void AddsAndReopensAFuelPurchase()
        {
            using (Host form = new Host())
            {
                FuelPurchaseEdit screen = form.Open(new FuelPurchaseEdit(), "ucFuelPurchaseEdit", "ucEditFuelPurchaseList");
                Host.Field<TextBox>(screen, "txtAmount").Text = "112.5";
                // The state is typed in lower case. The check below expects it saved as "IL".
                Host.Field<TextBox>(screen, "txtState").Text = "il";
                Host.Field<TextBox>(screen, "txtCost").Text = "421.80";
                Host.Field<TextBox>(screen, "txtVendor").Text = "Pilot";
                form.Tap("OK");
                Assert.Equal("", Host.Messages());
                Assert.Equal("ucEditFuelPurchaseList", form.Current);
            }
            // Single fails if any other unsubmitted fuel purchase exists, so this must be the only
            // test that leaves one.
            FuelPurchase saved = new FuelPurchaseController().UnsubmittedFuelPurchaseList().Single();
            Assert.Equal(new object[] { 112.5m, "IL", 421.80m, "Pilot" }, new object[] { saved.FuelAmount, saved.StateCode, saved.FuelCost, saved.VendorName });

            // A row of the list opens it again with its values; Cancel goes back to the list.
            new FuelPurchaseController().SetWorkingFuelPurchase(saved);
            using (Host form = new Host())
            {
                // The new screen fills its fields from the working purchase set just above, so the
                // state shows as saved.
                FuelPurchaseEdit screen = form.Open(new FuelPurchaseEdit(), "ucFuelPurchaseEdit", "ucEditFuelPurchaseList");
                Assert.Equal("IL", Host.Field<TextBox>(screen, "txtState").Text);
                form.Tap("Cancel");
                Assert.Equal("ucEditFuelPurchaseList", form.Current);
            }
        }

        [Fact]
        public void DrawsTheGridImageOfTheSelectedLog()
        {
            EmployeeLog today = new LogEntryController().CurrentEmployeeLog;
            // The selection must be set before the screen opens, because the grid image reads the
            // selected log.
            _logs.SelectLogForReport(today);
            using (Host form = new Host())
            {
                RptGridImage screen = form.Open(new RptGridImage(), "ucRptGridImage", "ucRptDutyStatus");
                Assert.Equal("", Host.Messages());
                // The label is compared with ToShortDateString, so both sides follow the same
                // culture.
                Assert.Equal(today.LogDate.ToShortDateString(), Host.Field<Label>(screen, "lblLogDate").Text);
                Assert.NotNull(Host.Field<PictureBox>(screen, "picGrid").Image);
            }
        }

        [Fact]
        public void SubmitsATrailerInspectionOnTheDateChosen()
        {
            DateTime yesterday;
            using (Host form = new Host())
            {
                VehicleInspectionCreate screen = form.Open(new VehicleInspectionCreate(), "ucVehicleInspectionCreate", "ucRodsEntry");
                // Initialize is called after Open, with the post-trip type, before any field is
                // filled.
                screen.Initialize(InspectionTypeEnum.PostTrip, false);
                Host.Field<TextBox>(screen, "txtTrailerNbr").Text = "TR-31";
                // The date picker is read only after Change Date is tapped.
                form.Tap("Change Date");
                DateTimePicker date = Host.Field<DateTimePicker>(screen, "dteDate");
                // The date is one day before the picker's own value, with the time of day kept. If
                // it shows today at 10:00, the submit saves yesterday at 10:00, and the timestamp
                // read back must match exactly.
                yesterday = date.Value.AddDays(-1);
                date.Value = yesterday;
                form.Tap("Submit");
                Assert.Equal("", Host.Messages());
                Assert.Equal("ucRodsEntry", form.Current);
            }
            VehicleInspectionController inspections = new VehicleInspectionController();
            // Reviewing the trailer's most recent inspection loads it into
            // CurrentVehicleInspection for the check.
            inspections.ReviewRecentTrailerInspectionFor("TR-31");
            Assert.Equal(yesterday, inspections.CurrentVehicleInspection.InspectionTimestamp);
        }

        [Fact]
        public void TurnsRoadsideInspectionOnAndOffWithThePasswordOnly()
        {
            LogEntryController log = new LogEntryController();
            using (Host form = new Host())
            {
                RoadsideInsepction screen = form.Open(new RoadsideInsepction(), "ucRoadsideInspection", "ucRodsEntry");
                TextBox password = Host.Field<TextBox>(screen, "txtPassword");
                password.Text = "wrong";
                form.Tap("OK");
                // A wrong password shows the mismatch message and leaves the mode off.
                Assert.Contains("Passwords do not match.", Host.Messages());
                Assert.False(log.RoadSideInspectionMode);

                // The user's own password turns the mode on and returns to "ucRodsEntry".
                password.Text = log.CurrentUser.Credentials.Password;
                form.Tap("OK");
                Assert.True(log.RoadSideInspectionMode);
                Assert.Equal("ucRodsEntry", form.Current);
                // The same screen object is shown again under its key. OK with the same password
                // then turns the mode off, so each correct entry flips it.
                form.ShowControl(screen, "ucRoadsideInspection");
                password.Text = log.CurrentUser.Credentials.Password;
                form.Tap("OK");
                Assert.False(log.RoadSideInspectionMode);
            }
        }
    }
}
