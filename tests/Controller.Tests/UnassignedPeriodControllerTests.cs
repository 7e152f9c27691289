using System;
using System.Collections.Generic;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.DataAccess;
using QUADETOR.UI.Controller.Share;
using Xunit;
using PD = QUADETOR.Shared.ProxyData;

// The controllers keep their state in one shared store, so these tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Controller.Tests
{
    public class UnassignedPeriodControllerTests
    {
        [Fact]
        public void DrivingBeforeTheFirstLoginOfTheDayIsListedAndYesterdaysIsNot()
        {
            Globals.CompanyConfigSettings = new PD.CompanyConfigSettings { DailyLogStartTime = TimeSpan.Zero };
            User driver = HosAuditControllerTests.NewUser();
            LogEntryController lec = new LogEntryController();
            lec.CurrentUser = driver;
            lec.CurrentDesignatedDriver = driver;
            DateTime today = lec.CurrentClockHomeTerminalTime.Date;
            // The driver first logged in late in the evening (Central time).
            PD.EmployeeLog log = HosAuditControllerTests.NewLog(driver, today);
            log.MobileStartTimestamp = today.AddHours(23);
            lec.CurrentEmployeeLog = log;

            // The recorder's periods are stored in UTC: 04:00 UTC is the evening before in Central time, 07:00 UTC is after midnight.
            string serial = Guid.NewGuid().ToString("N");
            List<PD.UnassignedDrivingPeriod> periods = new List<PD.UnassignedDrivingPeriod>();
            foreach (double hour in new[] { 4.0, 7.0 })
            {
                periods.Add(new PD.UnassignedDrivingPeriod { EobrSerialNumber = serial, EobrIdentifier = serial, StartTime = today.AddHours(hour), StopTime = today.AddHours(hour + 0.5), Distance = 30m });
            }
            new UnassignedDrivingPeriodFacade(driver).Save(periods);

            List<UnclaimedDrivingPeriod> listed = new UnassignedPeriodController().GetUnclaimedDrivingPeriodsForCurrentLog()
                .FindAll(p => p.UnassignedDrivingPeriod.EobrSerialNumber == serial);
            Assert.Single(listed);
            TimeSpan homeOffset = TimeSpan.FromHours(Math.Round((lec.CurrentClockHomeTerminalTime - DateTime.UtcNow).TotalHours));
            Assert.Equal(today.AddHours(7).Add(homeOffset), listed[0].UnassignedDrivingPeriod.StartTime);
        }
    }
}
