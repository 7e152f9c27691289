using System;
using System.Globalization;
using System.Linq;
using GARTEDOR.LogChecker.CalcEngine;
using Xunit;

namespace CalcEngine.Tests
{
    /// <summary>
    /// Engines come from RulesetFactory and are fed the way HosAuditController.AddLogToCalcEngine does:
    /// PrepareStartOfLog per log, then EndOfDutyStatusUpdate per period with the period's start time.
    /// </summary>
    public class RulesetTests
    {
        static readonly DateTime Mon = new DateTime(2024, 3, 4);
        // A property-carrying day to 18:30 (calc.md 4.1): 9.5 h driving from 06:00, 30-minute break at 11:00.
        const string Workday = "OFF 6, ON 1, DRV 4, OFF 0.5, DRV 4, ON 1.5, DRV 1.5";
        // One standard day (calc.md 4.3): 10 h driving, 11 h on duty, 1 h off in between.
        const string StandardDay = "OFF 6, ON 1, DRV 6, OFF 1, DRV 4";

        static IHosRulesetCalcEngine Make(string factory, params object[] args)
        {
            return (IHosRulesetCalcEngine)typeof(RulesetFactory).GetMethod(factory).Invoke(null, args);
        }

        // Starts a finished (not today's) log with no flags set.
        static void Log(IHosRulesetCalcEngine e, DateTime start, CanadaDeferralTypeEnum deferral = CanadaDeferralTypeEnum.None)
        {
            e.PrepareStartOfLog(start, false, false, false, deferral, DateTime.MinValue, false, false, false);
        }

        // Feeds one log per string, each starting a day after the previous one; returns the end time.
        static DateTime Days(IHosRulesetCalcEngine e, DateTime first, params string[] days)
        {
            var t = first;
            for (var i = 0; i < days.Length; i++)
            {
                Log(e, first.AddDays(i));
                t = Feed(e, first.AddDays(i), days[i]);
            }
            return t;
        }

        // Feeds back-to-back periods such as "OFF 6, DRV 4.5" from the given time; returns the end time.
        static DateTime Feed(IHosRulesetCalcEngine e, DateTime t, string periods, RuleSetTypeEnum rs = RuleSetTypeEnum.US70Hour)
        {
            foreach (var p in periods.Split(','))
            {
                var f = p.Trim().Split(' ');
                var length = TimeSpan.FromHours(double.Parse(f[1], CultureInfo.InvariantCulture));
                e.EndOfDutyStatusUpdate(t, (DutyStatusEnum)Enum.Parse(typeof(DutyStatusEnum), f[0]), length, rs);
                t += length;
            }
            return t;
        }

        static string Hm(TimeSpan t)
        {
            return t == TimeSpan.MinValue ? "-" : string.Format("{0}:{1:00}", (int)t.TotalHours, t.Minutes);
        }

        // Rows as the Available Hours report shows them: D drive, U duty, W weekly, B 30-minute break;
        // each "allowed used/avail section".
        static string Rows(IHosRulesetCalcEngine e, string which = "DUWB", HoursOfServiceSummary s = null)
        {
            s = s ?? e.DutySummary;
            return string.Join(" | ", which.Select(c =>
            {
                TimeSpan used, avail; int allowed; string section;
                if (c == 'D') e.DailyDriveSummary(s, out used, out avail, out allowed, out section);
                else if (c == 'U') e.DailyDutySummary(s, out used, out avail, out allowed, out section);
                else if (c == 'W') e.WeeklyDutySummary(s, out used, out avail, out allowed, out section);
                else e.DailyDriveRestBreakSummary(s, out used, out avail, out allowed, out section);
                return string.Format("{0} {1}/{2} {3}", allowed, Hm(used), Hm(avail), section).TrimEnd();
            }));
        }

        [Fact]
        public void PropertyDriving11Window14Break30AndReset10()
        {
            var e = RulesetFactory.ForUS60Property(false, true, true);
            Log(e, Mon);
            var t = Feed(e, Mon, "OFF 6, ON 1");
            Assert.Equal("11 0:00/11:00 395.3(a)(3)(i) | 14 1:00/13:00 395.3(a)(2) | 60 1:00/59:00 395.3(b) | 8 1:00/7:00 395.3(a)(3)(ii)", Rows(e));
            t = Feed(e, t, "DRV 4, OFF 0.5");
            // the short break counts in the 14-hour window and clears the 8-hour counter
            Assert.Equal("11 4:00/7:00 395.3(a)(3)(i) | 14 5:30/8:30 395.3(a)(2) | 8 -/- 395.3(a)(3)(i)", Rows(e, "DUB"));
            t = Feed(e, t, "DRV 4, ON 1.5, DRV 1.5");
            Assert.Equal("11 9:30/1:30 395.3(a)(3)(i) | 14 12:30/1:30 395.3(a)(2) | 60 12:00/48:00 395.3(b) | 8 7:00/1:00 395.3(a)(3)(ii)", Rows(e));
            Assert.Equal(TimeSpan.FromHours(1.5), e.CalculateDriveTimeRemaining(e.DutySummary));
            t = Feed(e, t, "OFF 5.5");
            Assert.Equal("11 9:30/1:30 395.3(a)(3)(i) | 14 18:00/0:00 395.3(a)(2)", Rows(e, "DU"));
            Assert.Equal(TimeSpan.Zero, e.CalculateDriveTimeRemaining(e.DutySummary));
            // 6 more hours off on the next log make 11.5 consecutive hours: a daily reset
            Log(e, t);
            Feed(e, t, "OFF 6, ON 1");
            Assert.Equal("11 0:00/11:00 395.3(a)(3)(i) | 14 1:00/13:00 395.3(a)(2) | 60 13:00/47:00 395.3(b)", Rows(e, "DUW"));
        }

        [Theory]
        [InlineData("ForUS60Property", 7, "60 63:00/0:00 395.3(b)", "60 54:00/6:00 395.3(b)")]
        [InlineData("ForUS70Property", 8, "70 72:00/0:00 395.3(b)", "70 63:00/7:00 395.3(b)")]
        public void PropertyWeeklyTotalRollsOverThePeriodDays(string factory, int days, string lastDay, string dayAfter)
        {
            var e = Make(factory, false, false, false);
            var t = Days(e, Mon, Enumerable.Repeat("OFF 8, ON 9, OFF 7", days).ToArray());
            Assert.Equal(lastDay, Rows(e, "W"));
            // the first day drops out of the period
            Log(e, t);
            Feed(e, t, "OFF 8");
            Assert.Equal(dayAfter, Rows(e, "W"));
        }

        [Theory]
        [InlineData(true, "70 10:00/60:00 395.3(b)", 20)]
        [InlineData(false, "70 0:00/70:00 395.3(b)", 16)]
        public void Property34HourRestartWithAndWithout2013Rule(bool rule2013, string onlyUnder2013, int resetStartHour)
        {
            var e = RulesetFactory.ForUS70Property(false, false, rule2013);
            // 34 h off Mon 16:00 - Wed 02:00 hold only one 01:00-05:00 period
            var t = Days(e, Mon, "OFF 6, ON 10, OFF 8", "OFF 24", "OFF 2");
            Assert.Equal(onlyUnder2013, Rows(e, "W"));
            t = Feed(e, t, "OFF 4");
            Assert.Equal("70 0:00/70:00 395.3(b)", Rows(e, "W"));
            bool shortHaulUsed, resetUsed;
            DateTime resetStart;
            e.FetchAtEndOfLog(t, out shortHaulUsed, out resetStart, out resetUsed);
            // the restart counts as the 34 h before its end: Wed 06:00 under the 2013 rule, else Wed 02:00
            Assert.Equal(rule2013, resetUsed);
            Assert.Equal(Mon.AddHours(resetStartHour), resetStart);
            // a second 38 h off with two mornings, but within 168 h of the first restart
            Feed(e, t, "ON 10, OFF 8");
            Days(e, Mon.AddDays(3), "OFF 24", "OFF 6");
            Assert.Equal(onlyUnder2013, Rows(e, "W"));
        }

        [Fact]
        public void CheckDutyStatusDurationLeavesEngineStateAsItWas()
        {
            var e = RulesetFactory.ForUS70Property(false, true, true);
            Log(e, Mon);
            var t = Feed(e, Mon, Workday);
            var before = Rows(e);
            var trial = e.CheckDutyStatusDuration(t, DutyStatusEnum.DRV, TimeSpan.FromHours(2), RuleSetTypeEnum.US70Hour);
            Assert.Equal("11 11:30/0:00 395.3(a)(3)(i) | 14 14:30/0:00 395.3(a)(2) | 70 14:00/56:00 395.3(b) | 8 -/- 395.3(a)(3)(i)", Rows(e, s: trial));
            Assert.Equal(before, Rows(e));
            // the day's duty total is restored too: the next log's weekly total leaves the trial out
            Feed(e, t, "OFF 5.5");
            Log(e, Mon.AddDays(1));
            Feed(e, Mon.AddDays(1), "OFF 6");
            Assert.Equal("70 12:00/58:00 395.3(b)", Rows(e, "W"));
        }

        [Fact]
        public void PassengerDriving10OnDuty15OffDutyNotCounted()
        {
            var e = RulesetFactory.ForUS60Passenger();
            Log(e, Mon);
            var t = Feed(e, Mon, StandardDay);
            Assert.Equal("10 10:00/0:00 395.5(a)(1) | 15 11:00/4:00 395.5(a)(2) | 60 11:00/49:00 395.5(b)", Rows(e, "DUW"));
            Feed(e, t, "OFF 8");
            Assert.Equal("10 0:00/10:00 395.5(a)(1) | 15 0:00/15:00 395.5(a)(2)", Rows(e, "DU"));
        }

        [Fact]
        public void PropertySplitSleeper8HourSleeperPlus2HourOff()
        {
            var e = RulesetFactory.ForUS70Property(false, false, false);
            var t = Days(e, Mon, "OFF 10, DRV 8, SLP 6", "SLP 2, DRV 3");
            Assert.Equal("11 11:00/0:00 395.3(a)(3)(i)", Rows(e, "D"));
            // the 2 h off pairs with the 8 h sleeper: counted again from the end of the sleeper period
            Feed(e, t, "OFF 2");
            Assert.Equal("11 3:00/8:00 395.3(a)(3)(i) | 14 5:00/9:00 395.3(a)(2) | 70 11:00/59:00 395.3(b)", Rows(e, "DUW"));
        }

        [Theory]
        [InlineData("ForFlorida7DayProperty", "12 10:00/2:00 FL7 | 16 12:00/4:00 FL7 | 70 11:00/59:00 FL7", 14)]
        [InlineData("ForFlorida8DayProperty", "12 10:00/2:00 FL8 | 16 12:00/4:00 FL8 | 80 11:00/69:00 FL8", 13)]
        [InlineData("ForFlorida7DayPassenger", "10 10:00/0:00 FL7 | 15 11:00/4:00 FL7 | 60 11:00/49:00 FL7", 14)]
        [InlineData("ForFlorida8DayPassenger", "10 10:00/0:00 FL8 | 15 11:00/4:00 FL8 | 70 11:00/59:00 FL8", 13)]
        [InlineData("ForTexas", "12 10:00/2:00 TX | 15 11:00/4:00 TX | 70 11:00/59:00 TX", 14)]
        public void FloridaAndTexasLimits(string factory, string rows, int auditStartDay)
        {
            var e = Make(factory);
            Days(e, Mon, StandardDay);
            Assert.Equal(rows, Rows(e, "DUW"));
            Assert.Equal(new DateTime(2024, 3, auditStartDay), e.DateOfAuditPeriodStart(new DateTime(2024, 3, 20)));
        }

        [Theory]
        [InlineData("ForCanadianCycle1", RuleSetTypeEnum.Canadian_Cycle1, "70 11:00/59:00 (26)", 6)]
        [InlineData("ForCanadianCycle2", RuleSetTypeEnum.Canadian_Cycle2, "120 11:00/59:00 (27)(b)", 7)]
        public void CanadianCycleLimits(string factory, RuleSetTypeEnum rs, string weekly, int auditStartDay)
        {
            var e = Make(factory, false);
            Log(e, Mon);
            Feed(e, Mon, StandardDay, rs);
            Assert.Equal("13 10:00/3:00 (13)(1) | 14 11:00/3:00 (13)(2) | " + weekly, Rows(e, "DUW"));
            Assert.Equal(new DateTime(2024, 3, auditStartDay), e.DateOfAuditPeriodStart(new DateTime(2024, 3, 20)));
        }

        [Fact]
        public void CanadianDeferralDayOneAndDayTwo()
        {
            var e = RulesetFactory.ForCanadianCycle1(false);
            Log(e, Mon, CanadaDeferralTypeEnum.DayOne);
            Feed(e, Mon, "DRV 7, OFF 8, DRV 7, OFF 2", RuleSetTypeEnum.Canadian_Cycle1);
            // day one: the 13 h log-date driving limit is not applied to the 14 h driven
            Assert.Equal("13 7:00/6:00 (13)(1)", Rows(e, "D"));
            Log(e, Mon.AddDays(1), CanadaDeferralTypeEnum.DayTwo);
            Feed(e, Mon.AddDays(1), "OFF 8, DRV 5", RuleSetTypeEnum.Canadian_Cycle1);
            // day two: 26 h over both days - 14 - 5
            Assert.Equal("13 5:00/7:00 (12)(1)", Rows(e, "D"));
        }

        [Fact]
        public void ShortHaulUseIsCarriedToTheNextLog()
        {
            const string longDay = "ON 1, DRV 5, OFF 1, DRV 5, ON 2, DRV 1, OFF 9";
            var e = RulesetFactory.ForUS70Property(true, false, false);
            e.PrepareStartOfLog(Mon, true, true, false, CanadaDeferralTypeEnum.None, DateTime.MinValue, false, false, false);
            Feed(e, Mon, longDay.Replace(", OFF 9", ""));
            Assert.Equal("16 15:00/1:00 395.3(a)(2)", Rows(e, "U"));
            bool used, resetUsed;
            DateTime resetStart;
            e.FetchAtEndOfLog(Mon, out used, out resetStart, out resetUsed);
            Assert.True(used);
            // the rebuild on Tuesday replays Monday with the stored flag: no extension within 7 days
            Func<bool, string> tuesday = mondayUsed =>
            {
                var r = RulesetFactory.ForUS70Property(true, false, false);
                r.PrepareStartOfLog(Mon, false, true, mondayUsed, CanadaDeferralTypeEnum.None, DateTime.MinValue, false, false, false);
                Feed(r, Mon, longDay);
                r.PrepareStartOfLog(Mon.AddDays(1), true, true, false, CanadaDeferralTypeEnum.None, DateTime.MinValue, false, false, false);
                Feed(r, Mon.AddDays(1), "OFF 6, ON 1");
                return Rows(r, "U");
            };
            Assert.Equal("14 1:00/13:00 395.3(a)(2)", tuesday(used));
            Assert.Equal("16 1:00/15:00 395.3(a)(2)", tuesday(false));
        }

        [Fact]
        public void PropertyLogDayStartingAt0600KeepsItsExplosivesAndResetFlags()
        {
            var start = Mon.AddHours(6);
            // hauling explosives: on duty after driving counts as the 30-minute break
            var e = RulesetFactory.ForUS70Property(false, true, false);
            e.PrepareStartOfLog(start, false, false, false, CanadaDeferralTypeEnum.None, DateTime.MinValue, false, false, true);
            Feed(e, start, "DRV 2, ON 1, DRV 5");
            Assert.Equal("8 5:00/3:00 395.3(a)(3)(ii)", Rows(e, "B"));
            // a log whose weekly reset is overridden keeps the weekly total after 38 h off
            e = RulesetFactory.ForUS70Property(false, false, true);
            Log(e, start);
            Feed(e, start, "ON 10, OFF 14");
            e.PrepareStartOfLog(start.AddDays(1), false, false, false, CanadaDeferralTypeEnum.None, DateTime.MinValue, false, true, false);
            Feed(e, start.AddDays(1), "OFF 24");
            Assert.Equal("70 10:00/60:00 395.3(b)", Rows(e, "W"));
        }
    }
}
