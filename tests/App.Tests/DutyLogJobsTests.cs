using System;
using System.Linq;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.App.controls;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Share;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The duty-log screen's jobs (RodsEntry actions) through the controller calls their screens make, on the
    /// logged-in driver's current log; and the harmless mistakes those screens turn away.
    /// </summary>
    [Collection("2 DutyLogJobs")]
    public class DutyLogJobsTests
    {
        private readonly LogEntryController _log = new LogEntryController();

        public DutyLogJobsTests()
        {
            Services.StartedUp();
        }

        private LogEvent Last()
        {
            return _log.CurrentEmployeeLog.LogEventList.LogEvents.Last();
        }

        [Fact]
        public void LogsANewDutyStatusAtTheLocationOfACode()
        {
            // RodsNewStatusLocation: the code fills the location, OK logs the status there at the clock's time of day.
            string location = _log.LocationForCode("MEM");
            Assert.Equal("Memphis, TN", location);
            Assert.False(_log.IsVehicleInMotion());
            _log.PerformManualStatusChange(_log.CurrentClockHomeTerminalTime.TimeOfDay, DutyStatusEnum.Sleeper, location);

            DateTime logDate, timestamp;
            DutyStatusEnum status;
            Location at;
            RuleSetTypeEnum ruleset;
            _log.GetCurrentEventValues(out logDate, out timestamp, out status, out at, out ruleset);
            Assert.Equal(DutyStatusEnum.Sleeper, status);
            Assert.Equal("Memphis, TN", at.Name);
            Assert.Equal(DutyStatusEnum.Sleeper, new EmployeeLogController().GetLocalEmployeeLog(logDate).LogEventList.LogEvents.Last().DutyStatusEnum);
        }

        [Fact]
        public void EditsTheEventTimeAndTurnsAwayATimeOutsideTheLog()
        {
            using (Host form = new Host())
            {
                // RodsEditTime: a time after the current event is refused and the screen stays.
                RodsEditTime screen = form.Open(new RodsEditTime(), "ucEditTime", "ucRodsEntry");
                DateTime start = Last().StartTime;
                System.Windows.Forms.DateTimePicker time = Host.Field<System.Windows.Forms.DateTimePicker>(screen, "dteStartTime");
                time.Value = start.AddHours(1);
                form.Tap("OK");
                Assert.Contains("can not be newer than current event time", Host.Messages());
                Assert.Equal("ucEditTime", form.Current);
                Assert.Equal(start, Last().StartTime);

                // A minute earlier, still after the event before it: saved, back to the duty log.
                time.Value = start.AddMinutes(-1);
                form.Tap("OK");
                Assert.Equal("", Host.Messages());
                Assert.Equal("ucRodsEntry", form.Current);
                Assert.Equal(start.AddMinutes(-1), new EmployeeLogController().GetLocalEmployeeLog(_log.CurrentEmployeeLog.LogDate).LogEventList.LogEvents.Last().StartTime);
            }
        }

        [Fact]
        public void EditsTheLocationAndTurnsAwayAnEmptyOne()
        {
            using (Host form = new Host())
            {
                // RodsEditLocation: an empty location is refused and the screen stays.
                RodsEditLocation screen = form.Open(new RodsEditLocation(), "ucEditLocation", "ucRodsEntry");
                Host.Field<System.Windows.Forms.TextBox>(screen, "txtActualLocation").Text = "";
                form.Tap("OK");
                Assert.Contains("Actual Location is required.", Host.Messages());
                Assert.Equal("ucEditLocation", form.Current);

                Host.Field<System.Windows.Forms.TextBox>(screen, "txtActualLocation").Text = "Joliet, IL";
                form.Tap("OK");
                Assert.Equal("", Host.Messages());
                Assert.Equal("ucRodsEntry", form.Current);
                Assert.Equal("Joliet, IL", Last().Location.Name);
                Assert.Equal("Joliet, IL", new EmployeeLogController().GetLocalEmployeeLog(_log.CurrentEmployeeLog.LogDate).LogEventList.LogEvents.Last().Location.Name);
            }
        }

        [Fact]
        public void MakesABorderCrossingToTheOtherCountrysRuleset()
        {
            // RodsBorder is offered only to drivers whose rules allow international driving (applied as after a download).
            EmployeeRuleController rules = new EmployeeRuleController();
            EmployeeRule rule = rules.CurrentEmployeeRule;
            rule.InternationalCDRuleset = RuleSetTypeEnum.Canadian_Cycle1;
            rule.InternationalUSRuleset = rule.RulesetTypeEnum;
            rules.ApplyEmployeeRule(rule);

            // The ruleset over the border, a time after the last event, then the change.
            User user = _log.CurrentUser;
            Assert.True(user.IsInternationalDrivingAllowed());
            RuleSetTypeEnum current, next;
            _log.GetBorderCrossingRuleset(out current, out next);
            Assert.Equal(user.RulesetTypeEnum, current);
            Assert.NotEqual(current, next);
            Assert.NotNull(_log.VerifyTimestampForNewEvent(Last().StartTime));
            DateTime time = _log.NextLogEventTime(_log.CurrentClockHomeTerminalTime);
            Assert.Null(_log.VerifyTimestampForNewEvent(time));
            _log.PerformBorderCrossingChange(time.TimeOfDay);
            Assert.Equal(next, Last().RulesetType);
            Assert.Equal(next, user.RulesetTypeEnum);
        }
    }
}
