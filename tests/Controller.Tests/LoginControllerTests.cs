/*
 * Checks that a failed login by a second driver, whose password is checked against the local
 * store, leaves the controller's current user as it was. The second driver is saved locally first,
 * so the only failure is the password.
 */
using System;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.DataAccess;
using QUADETOR.UI.Controller.Share;
using Xunit;
using PD = QUADETOR.Shared.ProxyData;

namespace Controller.Tests
{
    public class LoginControllerTests
    {
        [Fact]
        public void ASecondDriversWrongPasswordWithoutTheServiceLeavesTheLoggedInDriverCurrent()
        {
            // The service address of these tests' settings answers nothing, so the password is checked locally.
            Globals.CompanyConfigSettings = new PD.CompanyConfigSettings { DailyLogStartTime = TimeSpan.Zero };
            User second = HosAuditControllerTests.NewUser();
            second.Credentials.Password = "pw";
            // A fresh Guid keeps this user's key apart from users saved by earlier tests in the
            // shared store.
            second.Credentials.EmployeeId = Guid.NewGuid().ToString();
            new UserFacade(second).Save(second.Credentials);
            LoginController login = new LoginController();
            User driver = HosAuditControllerTests.NewUser();
            login.CurrentUser = driver;

            Assert.False(login.PerformLogin(second.Credentials.Username, "wrong"));

            // Same, not Equal: the very instance set before the login attempt is still current.
            Assert.Same(driver, login.CurrentUser);
        }
    }
}
