using System;
using System.Collections.Generic;
using System.Linq;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.App.controls;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.CalcEngine;
using QUADETOR.UI.Controller.Share;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The menu's jobs (MainApp.cs:850-1023) through the controller calls their screens make, on the logged-in driver.
    /// </summary>
    [Collection("3 MenuJobs")]
    public class MenuJobsTests
    {
        private readonly LogEntryController _log = new LogEntryController();
        private readonly EmployeeLogController _logs = new EmployeeLogController();

        public MenuJobsTests()
        {
            Services.StartedUp();
        }

        private EmployeeLog Saved()
        {
            return _logs.GetLocalEmployeeLog(_log.CurrentEmployeeLog.LogDate);
        }

        [Fact]
        public void EditsTheTripInformation()
        {
            // TripInfo: the fields saved and read back; the weekly reset this log starts with, used.
            _logs.SaveTripInfo("TR-200, TR-201", "SHP-9", true, CanadaDeferralTypeEnum.None, false);
            string trailers, shipment;
            bool returned, resetUsed, explosives;
            CanadaDeferralTypeEnum deferral;
            DateTime reset;
            _logs.GetTripInfo(out trailers, out shipment, out returned, out deferral, out reset, out resetUsed, out explosives);
            Assert.Equal(new object[] { "TR-200, TR-201", "SHP-9", true }, new object[] { trailers, shipment, returned });
            Assert.True(_logs.IsValidToUseWeeklyResetOnCurrentLog());
            _logs.SaveWeeklyResetUsed(true);
            Assert.Equal("SHP-9", Saved().ShipmentInformation);
            Assert.True(Saved().IsWeeklyResetUsed);
        }

        [Fact]
        public void ShowsDownloadsAndChangesTheEmployeeRules()
        {
            // EmployeeRuleSetting: download (network first), then the driver's rules as the stand-in hands them out.
            EmployeeRuleController rules = new EmployeeRuleController();
            Assert.True(rules.IsNetworkAvailable);
            rules.DownloadEmployeeRules();
            User user = rules.CurrentUser;
            Assert.Equal(TimeZoneEnum.CentralStandardTime, user.HomeTerminalTimeZone);
            Assert.Equal(DriverTypeEnum.PropertyCarrying, user.DriverType);
            Assert.Equal(0.5m, user.DrivingStartDistanceMiles);
            Assert.Equal(5, user.DrivingStopTimeMinutes);

            // ChangeRuleset, for a driver whose rules give another ruleset: that one for the whole current log.
            EmployeeRule rule = rules.CurrentEmployeeRule;
            rule.AdditionalRulesets = new[] { RuleSetTypeEnum.US60Hour };
            rules.ApplyEmployeeRule(rule);
            RuleSetTypeEnum other = RuleSetTypeEnum.US60Hour;
            Assert.Contains(other, rules.CurrentUser.AvailableRulesets);
            _logs.ChangeRulesetOfEntireLog(other);
            Assert.All(Saved().LogEventList.LogEvents, e => Assert.Equal(other, e.RulesetType));
        }

        [Fact]
        public void DownloadsRecordsAndFillsAMissingDayOffDuty()
        {
            // DownloadLogs: the days without a log, the download, then an off-duty log for a ticked day.
            List<DateTime> missing = _logs.GetMissingLogDateList();
            Assert.NotEmpty(missing);
            _logs.DownloadRecordsForCompliance(false);
            _logs.CreateOffDutyLog(missing[0]);
            EmployeeLog created = _logs.GetLocalEmployeeLog(missing[0]);
            Assert.Equal(DutyStatusEnum.OffDuty, created.LogEventList.LogEvents.Single().DutyStatusEnum);
            Assert.DoesNotContain(missing[0], _logs.GetMissingLogDateList() ?? new List<DateTime>());
        }

        [Fact]
        public void EditsTheLocationOfAnEarlierEvent()
        {
            // EditLogLocations: a ticked event goes to RodsEditLocation, whose OK saves it and returns to the list.
            LogEvent first = _log.CurrentEmployeeLog.LogEventList.LogEvents[0];
            _log.PerformEditLogLocation(first);
            using (Host form = new Host())
            {
                RodsEditLocation screen = form.Open(new RodsEditLocation(), "ucRodsEditLocation", "ucEditLogLocations");
                Host.Field<System.Windows.Forms.TextBox>(screen, "txtActualLocation").Text = "Gary, IN";
                form.Tap("OK");
                Assert.Equal("", Host.Messages());
                Assert.Equal("ucEditLogLocations", form.Current);
            }
            _log.PerformEditLogLocations = false;
            Assert.Equal("Gary, IN", Saved().LogEventList.LogEvents[0].Location.Name);
            Assert.NotEqual("Gary, IN", Saved().LogEventList.LogEvents.Last().Location.Name);
        }

        [Fact]
        public void ReportsDutyStatusLogDetailAndFailures()
        {
            // RptDutyStatus lists the logs and the selected log's events; Detail and Grid Image read the selection.
            EmployeeLog today = _logs.EmployeeLogsForDutyStatusReport().Single(l => l.LogDate == _log.CurrentEmployeeLog.LogDate);
            Assert.Equal(today.LogEventList.LogEvents.Count(), _logs.LogEventSummaryFor(today).Count);
            _logs.SelectLogForReport(today);
            Assert.Equal(today.LogDate, _logs.SelectedLogForReport.LogDate);

            // RptLogDetail and RptDutyFailures.
            Assert.NotNull(_logs.FailuresForDutyFailureReport(today));
            Assert.Empty(_logs.TeamDriversOnLog(today));
            Assert.True(new LogCheckerComplianceDatesController().IsLogCheckerComplianceDateActive(LogCheckerComplianceDatesTypeEnum.July2013_34HourReset));
            Assert.Contains(_logs.EmployeeLogsForDutyFailureReport(), l => l.LogDate == today.LogDate);
        }

        [Fact]
        public void ReportsHoursAndLocationCodes()
        {
            // RptAvailHours: the hours left of the driver's cycle, day and driving.
            HosAuditController hos = new HosAuditController();
            hos.UpdateForCurrentLogEvent();
            TimeSpan used, avail;
            int hours;
            string section;
            hos.WeeklyDutySummary(out used, out avail, out hours, out section);
            Assert.Equal(70, hours);
            Assert.InRange(avail, TimeSpan.FromHours(60), TimeSpan.FromHours(70));
            bool shortHaul;
            hos.DailyDutySummary(out used, out avail, out hours, out section, out shortHaul);
            Assert.True(avail > TimeSpan.Zero);
            hos.DriveTimeSummary(out used, out avail, out hours, out section);
            Assert.Equal(TimeSpan.Zero, used);

            // RptDailyHours: today's log among the summaries; RptLocationCodes: the downloaded codes.
            Assert.Contains(_logs.EmployeeLogsForDailyHoursReport(), s => s.LogDate == _log.CurrentEmployeeLog.LogDate && s.LogExists);
            Assert.Contains(_logs.LocationCodeListForReport(), c => c.Code == "DAL" && c.Location == "Dallas, TX");
        }

        [Fact]
        public void ChecksForUpdatesOfThisVersion()
        {
            // Updater: the stand-in's newest release is this build, so none is offered.
            AppUpdateController updates = new AppUpdateController();
            Assert.False(updates.IsAppUpdateAvailable(false));
            Assert.False(updates.IsDownloadInProgress());
        }
    }
}
