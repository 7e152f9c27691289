/*
 * Drives each controller operation that talks to the web services against the process started by
 * ServiceFixture. xUnit builds that fixture once for the class, so the local database, the current
 * user and the service's state folder carry over from test to test. A new class instance, with its
 * own EmployeeLogController, is built for each test. Results are checked through the controllers
 * and facades. Some tests also check files written to the fixture's state folder or the output
 * lines it recorded.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.DataAccess;
using QUADETOR.UI.Controller.Share;
using Xunit;

namespace Services.Tests
{
    /// <summary>
    /// Each job that calls the web services, through the controllers as the programs call them, against the stand-in.
    /// </summary>
    public class ServiceTests : IClassFixture<ServiceFixture>
    {
        readonly ServiceFixture fixture;
        readonly EmployeeLogController logs = new EmployeeLogController();

        public ServiceTests(ServiceFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ActivationStoresTheCompanySettings()
        {
            Assert.True(new LoginController().DownloadCompanyConfig("DEMO-1234"));
            // Clearing the cached settings before reading them makes the getter supply them again,
            // so the assertions check what activation stored rather than the object already in
            // memory.
            Globals.CompanyConfigSettings = null;
            Assert.Equal("Demo Freight", Globals.CompanyConfigSettings.DmoCompanyName);
            Assert.Equal(TimeSpan.Zero, Globals.CompanyConfigSettings.DailyLogStartTime);
        }

        [Fact]
        public void ServiceFaultReachesTheCallerAsItsMessage()
        {
            // An unknown activation code makes the service answer with a fault, and the controller
            // raises it as ApplicationException carrying the fault's text.
            ApplicationException e = Assert.Throws<ApplicationException>(() => new LoginController().DownloadCompanyConfig("NOPE"));
            Assert.Equal("Invalid activation code.", e.Message);
        }

        [Fact]
        public void OnlineLoginSavesTheUserAppliesTheRuleAndGetsComplianceDates()
        {
            LoginController login = new LoginController();
            Assert.True(login.PerformLogin("mjones", "drive2"));
            Assert.Equal(RuleSetTypeEnum.US60Hour, login.CurrentUser.RulesetTypeEnum);
            Assert.True(login.CurrentUser.IsShortHaulException);
            // Authenticating through the local facade with the same credentials shows the online
            // login saved the user locally.
            Assert.NotNull(new UserFacade(new User()).IsAuthenticated("mjones", "drive2"));
            Assert.True(new LogCheckerComplianceDatesController().IsLogCheckerComplianceDateActive(LogCheckerComplianceDatesTypeEnum.July2013_34HourReset));
        }

        [Fact]
        public void ChangePasswordIsKeptLocally()
        {
            LoginController login = new LoginController();
            Assert.True(login.ChangePassword("fresh99"));
            // The username is read from CurrentUser instead of written out because which driver is
            // current depends on which login ran last.
            Assert.NotNull(new UserFacade(new User()).IsAuthenticated(login.CurrentUser.Credentials.Username, "fresh99"));
        }

        [Fact]
        public void TeamDriverNameComesFromTheEmployeeCode()
        {
            Assert.Equal("Mary Jones", new TeamDriverController().DownloadEmployeeName("D200"));
        }

        [Fact]
        public void SubmitAllRecordsMarksLogsAndRecordsSubmitted()
        {
            // Captured once so record creation, submission and every later query refer to the same
            // user.
            User user = logs.CurrentUser;
            logs.CreateOffDutyLog(DateTime.Today.AddDays(-2));
            FuelPurchaseController fuel = new FuelPurchaseController();
            fuel.StartFuelPurchase(100m, FuelUnitEnum.Gallons, "TN", "T-7");
            fuel.AddFuelTypeToPurchase(FuelClassificationEnum.Receipted, DateTime.Today);
            fuel.AddFuelReceipt(350m, "Fuel Stop", "INV-1");
            VehicleInspectionController inspection = new VehicleInspectionController();
            inspection.StartInspection(InspectionTypeEnum.PreTrip, false);
            inspection.AssignTrailerNumber("TR-9");
            Assert.True(inspection.Save());

            // One call submits logs, fuel purchases and inspections. The empty unsubmitted lists
            // show each was marked locally, and the file in the fuelpurchases folder shows the
            // purchase reached the service.
            Assert.True(logs.SubmitAllRecords(user, true));
            Assert.Empty(logs.EmployeeLogsToSubmit(user, true));
            Assert.Empty(fuel.UnsubmittedFuelPurchaseList());
            Assert.Empty(new VehicleInspectionFacade(user).FetchAllUnsubmitted());
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(fixture.State, "fuelpurchases")));
        }

        [Fact]
        public void SubmittedLogsComeBackInTheDateRangeDownload()
        {
            DateTime day = DateTime.Today.AddDays(-3);
            logs.CreateOffDutyLog(day);
            Assert.True(logs.SubmitAllRecords(logs.CurrentUser, true));
            // Purging and confirming the log is gone means the later non-null result can only come
            // from the download.
            logs.PurgeAllUserData();
            Assert.Null(logs.GetEmployeeLog(day));

            logs.DownloadRecordsForCompliance(false);
            Assert.NotNull(logs.GetEmployeeLog(day));
        }

        [Fact]
        public void LogDatesKeepTheirCenturyInTheServiceMessages()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(EmployeeLog));
            StringWriter text = new StringWriter();
            // A date with year 2051 must come back unchanged after an XML round trip, so the
            // four-digit year is preserved in both directions.
            serializer.Serialize(text, new EmployeeLog { LogDate = new DateTime(2051, 3, 1) });
            EmployeeLog read = (EmployeeLog)serializer.Deserialize(new StringReader(text.ToString()));
            Assert.Equal(new DateTime(2051, 3, 1), read.LogDate);
        }

        [Fact]
        public void ReverseGeocodingDecodesEveryLogLocation()
        {
            EmployeeLog log = logs.GetLocalEmployeeLogOrCreateNew(logs.CurrentUser, DateTime.Today.AddDays(-1));
            GpsLocation earlier = new GpsLocation(DateTime.UtcNow.AddHours(-2), 32.8m, -96.8m);
            // Giving the log's first event an older position means a single call has to decode
            // both the new fix and the location already in the log.
            log.LogEventList.LogEvents[0].Location.GpsInfo = earlier;
            GpsLocation now = new GpsLocation(DateTime.UtcNow, 35.15m, -90.05m);

            logs.ReverseGeocodeLocation(log, now);
            Assert.Equal("Memphis, TN", now.DecodedInfo.LocationString());
            Assert.Equal("Dallas, TX", earlier.DecodedInfo.LocationString());
        }

        [Fact]
        public void LocationCodesAndEmployeeRulesAreDownloaded()
        {
            LocationCodeController codes = new LocationCodeController();
            codes.DownloadLocationCodes();
            // Setting the property to null drops the in-memory list, so the check reads what the
            // download stored.
            codes.LocationCodes = null;
            Assert.Contains(codes.LocationCodes.AllCodes(), c => c.Code == "MEM");

            EmployeeRuleController rules = new EmployeeRuleController();
            rules.DownloadEmployeeRules();
            Assert.NotEqual(RuleSetTypeEnum.Null, rules.CurrentEmployeeRule.RulesetTypeEnum);
        }

        [Fact]
        public void NoUpdateIsOfferedWhenNoNewerVersionExists()
        {
            Assert.False(new AppUpdateController().IsAppUpdateAvailable(false));
            lock (fixture.Calls)
            {
                // The recorded output proves CheckForUpdates actually reached the service, so the
                // false result is the service's answer; the null check covers the null line sent
                // at end of output.
                Assert.Contains(fixture.Calls, line => line != null && line.Contains("CheckForUpdates"));
            }
        }
    }
}
