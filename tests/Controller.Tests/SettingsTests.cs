/*
 * Checks that Globals.AppSettings is loaded from the configuration file copied beside the test
 * binaries.
 */
using QUADETOR.UI.Controller.Configuration;
using Xunit;

namespace Controller.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void AppSettingsComeFromTheConfigFileInTheProgramFolder()
        {
            // ConfigFiles/AppSettings.config beside the tests, read through Serializer<AppSettings>.
            Assert.Equal("http://127.0.0.1:9/QUADETORServices/LogCheckerService.svc", Globals.AppSettings.QuadetorWebServiceUrl);
            // Checks that a numeric setting is read back as an integer.
            Assert.Equal(4321, Globals.AppSettings.EobrIntervalMS);
        }
    }
}
