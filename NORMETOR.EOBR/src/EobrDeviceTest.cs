/*
 * Runs hardware regression tests against an EOBR device through an EOBRTester, using the
 * communications mode given at construction, and appends timestamped PASS/FAIL lines to a per-day
 * log file. FirmwareUpgrade flashes a downgrade and then an upgrade image, reconnecting after each
 * step, and stores the device configuration it read beforehand. Configuration compares that stored
 * configuration with the device and then writes and checks each setting in turn. Flash erases and
 * verifies four storage areas. FirmwareUpgrade should run before Configuration on the same
 * instance, or the preservation check is only noted as skipped. Every test reconnects through
 * Setup first, and the logger must be disposed to flush and close the file.
 */
using System;
using System.Threading;
using System.IO;
using QUADETOR.EOBR;

namespace NORMETOR.EOBR
{
    /// <summary>
    /// Device status codes with explicit hexadecimal values from 0x00 to 0xFF, so each fits in one
    /// byte; 0x00 is success.
    /// </summary>
    public enum DllErrorCode
    {
        S_SUCCESS = 0x00,
        S_DEV_FLASH_FAILURE = 0x02,
        S_INVALID_DATE_TIME = 0x03,
        S_NO_DATA = 0x04,
        S_DEV_NO_RESPONSE = 0x05,
        S_FUNC_NOT_IMPLEMENTED = 0x08,
        S_DEV_INTERNAL_ERROR = 0x09,
        S_DEV_NOT_CONNECTED = 0x0A,
        S_NO_HIST_DATA = 0x0B,
        S_COMMS_BUSY = 0x0C,
        S_NO_SERIAL_DRIVER = 0x32,
        S_WRONG_COMMAND_BACK = 0x64,
        S_WRONG_SIGNATURE_CRC = 0xC8,
        S_UNKNOWN_ERROR = 0xFF
    }
    /// <summary>
    /// Owns one EOBRTester and one log StreamWriter for its lifetime, and Dispose writes the
    /// closing log line and releases the writer.
    /// </summary>
    public class EobrDeviceTest : IDisposable
    {
        /// <summary>
        /// Written as both the serial number and the unique ID in Configuration.
        /// </summary>
        protected const string TESTING_SERIAL_NUMBER = "601668M090000";
        /// <summary>
        /// Serial number expected on an unprogrammed device; Configuration writes a new serial only
        /// when the device reports exactly this string.
        /// </summary>
        protected const string DEFAULT_SERIAL_NUMBER = "601668M07xxxx";
        protected const string TESTING_PASSKEY = "NORMETOR PASSKEY";
        /// <summary>
        /// Passed unchanged to SetSleepTimeout; its unit is defined by EOBRTester.
        /// </summary>
        const uint DEFAULT_SLEEP_TIMEOUT = 240;
        const double DEFAULT_CALIBRATION_MULTIPLIER = 0;
        const double DEFAULT_CALIBRATION_OFFSET = -1;
        /// <summary>
        /// Temporary rate that Configuration writes before restoring the device's own rate.
        /// </summary>
        const int TEST_DATA_COLLECTION_RATE = 5;

        protected EOBRTester eobrTest;
        protected StreamWriter logWriter;
        protected CommunicationsMode commMode;
        /// <summary>
        /// Filled by FirmwareUpgrade and read by Configuration, so it stays null until
        /// FirmwareUpgrade has reached its first read on this instance.
        /// </summary>
        protected EOBRConfiguration preUpdateConfiguration;
        /// <summary>
        /// Built once per instance from the local date with no zero padding, so every run on the
        /// same day shares one file name.
        /// </summary>
        protected string testLogFilename = "EOBRRegressionTest_" + DateTime.Now.Year + DateTime.Now.Month + DateTime.Now.Day + ".log";

        /// <summary>
        /// Creates the tester and opens the log; nothing connects to the device until a test method
        /// calls Setup.
        /// </summary>
        public EobrDeviceTest(CommunicationsMode commMode)
        {
            this.commMode = commMode;
            logWriter = null;
            try
            {
                eobrTest = new EOBRTester();
                // Append mode, so repeated runs on one day add to the same file instead of
                // overwriting it.
                logWriter = new StreamWriter(testLogFilename, true);
                // The string holds a newline and WriteLine adds another, leaving blank lines
                // between runs.
                logWriter.WriteLine("\n");
                LogInfo("..:: EOBR Device Test Started with " + commMode + "::..");
            }
            catch (Exception ex)
            {
                // Any failure in this block, including creating EOBRTester, is reported with this
                // log-file message and the original as inner exception.
                throw new Exception("Error attempting to open logfile: " + testLogFilename, ex);
            }
        }

        public void Dispose()
        {
            // After the first call logWriter is null, so further Dispose calls write and close
            // nothing.
            if (logWriter != null)
            {
                LogInfo("..:: EOBR Device Test Ended   ::..");
                logWriter.Close();
            }
            logWriter = null;
        }

        /// <summary>
        /// Returns true only when Setup succeeds. An exception is logged as a failure and gives
        /// false, while a plain false from Setup returns false without a log line.
        /// </summary>
        public bool TestConnection()
        {
            bool connected = false;
            try
            {
                if (eobrTest.Setup(commMode))
                {
                    LogPass("Connected and Initiated using " + commMode.ToString());
                    return true;
                }
            }
            catch (Exception e)
            {
                LogFail("Could not connect or initiate", e);
                return false;
            }
            return connected;
        }

        /// <summary>
        /// Each image goes in two stages, bootloader and then application, from the same ImagePath,
        /// with a two-minute wait and a reconnect after each stage; the revision is checked after
        /// both stages. The first failing step is logged and thrown, so the device can be left
        /// between revisions.
        /// </summary>
        public void FirmwareUpgrade(EOBRRevision downgrade, EOBRRevision upgrade)
        {
            if (!eobrTest.Setup(commMode))
            {
                LogFail("Could not initially connect to the EOBR");
                throw new Exception("Could not initially connect to the EOBR");
            }

            #region get current configuration, to verify it is saved after firmware upgrade
            // Read before any programming so Configuration can later check that settings survived
            // the downgrade and upgrade cycle.
            preUpdateConfiguration = new EOBRConfiguration();
            preUpdateConfiguration = eobrTest.GetEOBRConfiguration();
            #endregion

            if (!eobrTest.ProgramBootloader(downgrade.ImagePath))
            {
                LogFail("Failed to program the downgrade bootloader");
                throw new Exception("Failed to program the downgrade bootloader");
            }
            LogStatusUpdate("Programmed downgrade bootloader");
            // 120000 ms is two minutes for the device to restart; the four waits add at least
            // eight minutes to a full run.
            Thread.Sleep(120000);
            // The connection is set up again after each restart before the next command is sent.
            if (!eobrTest.Setup(commMode))
            {
                LogFail("Could not re-connect to the EOBR after bootloader downgrade");
                throw new Exception("Could not re-connect to the EOBR after bootloader downgrade");
            }

            if (!eobrTest.ProgramApplication(downgrade.ImagePath))
            {
                LogFail("Failed to program the downgrade application");
                throw new Exception("Failed to program the downgrade application");
            }
            LogStatusUpdate("Programmed downgrade application");
            Thread.Sleep(120000);
            if (!eobrTest.Setup(commMode))
            {
                LogFail("Could not re-connect to the EOBR after application downgrade");
                throw new Exception("Could not re-connect to the EOBR after application downgrade");
            }

            // Confirms the downgrade image is actually running before the upgrade starts from it.
            if (!eobrTest.VerifyRevision(downgrade))
            {
                LogFail("Revision after downgrading EOBR does not match expected revision");
                throw new Exception("Revision after downgrading EOBR does not match expected revision");
            }
            LogStatusUpdate("Verified downgrade versions");

            if (!eobrTest.ProgramBootloader(upgrade.ImagePath))
            {
                LogFail("Could not program the upgrade bootloader");
                throw new Exception("Could not program the upgrade bootloader");
            }
            LogStatusUpdate("Programmed upgrade bootloader");
            Thread.Sleep(120000);
            if (!eobrTest.Setup(commMode))
            {
                LogFail("Could not re-connect to the EOBR after bootloader upgrade");
                throw new Exception("Could not re-connect to the EOBR after bootloader upgrade");
            }

            if (!eobrTest.ProgramApplication(upgrade.ImagePath))
            {
                LogFail("Could not program the upgrade application");
                throw new Exception("Could not program the upgrade application");
            }
            LogStatusUpdate("Programmed upgrade application");
            Thread.Sleep(120000);
            if (!eobrTest.Setup(commMode))
            {
                LogFail("Could not re-connect to the EOBR after application upgrade");
                throw new Exception("Could not re-connect to the EOBR after application upgrade");
            }

            if (!eobrTest.VerifyRevision(upgrade))
            {
                LogFail("Revision after upgrading EOBR does not match expected revision");
                throw new Exception("Revision after upgrading EOBR does not match expected revision");
            }
            LogStatusUpdate("Verified upgrade versions");
            LogPass("EOBR successfully downgraded and upgraded to new revision.");
        }
        
        /// <summary>
        /// Checks preservation, then writes each setting in a fixed order, stopping at the first
        /// setting that fails. In each block the catch also receives the exception thrown just
        /// above it, so that failure is logged again with its exception text and wrapped once more.
        /// </summary>
        public void Configuration()
        {
            EOBRConfiguration eobrConfiguration = new EOBRConfiguration();
            if (!eobrTest.Setup(commMode))
            {
                LogFail("Could not connect to the EOBR to test Configuration");
                throw new Exception("Could not connect to the EOBR to test Configuration");
            }
            #region Test Configuration Was Preserved
            // A mismatch is logged as a failure but not thrown, so the setting tests below still
            // run.
            if (preUpdateConfiguration == null)//if no previous configuration stored....
                LogStatusUpdate("Configuration was not previously saved.  FirmwareUpgrade test was not done?");
            else
                if (!eobrTest.VerifyConfiguration(preUpdateConfiguration))
                    LogFail("Configuration was NOT preserved after upgrading");
                else
                    LogPass("Configuration was preserved after upgrading");
            #endregion

            #region Get Configuration
            // Read before any setting changes; dataCollectionRate from this snapshot is what the
            // rate test restores.
            eobrConfiguration = eobrTest.GetEOBRConfiguration();
            #endregion
            #region Set Serial Number
            // Any serial other than the placeholder is kept, and only a device reporting the
            // placeholder gets TESTING_SERIAL_NUMBER.
            if (eobrConfiguration.serialNumber != DEFAULT_SERIAL_NUMBER)
                LogStatusUpdate("Serial Number already set, skipping Set Serial Number Test.");
            else
                try
                {
                    if (eobrTest.SetSerialNumber(TESTING_SERIAL_NUMBER))
                        LogPass("Serial Number set correctly.");
                    else
                    {
                        LogFail("Serial Number could not be set.");
                        throw new Exception("Serial Number could not be set.");
                    }
                }
                catch (Exception e)
                {
                    LogFail("Serial Number could not be set.", e);
                    throw new Exception("Serial Number could not be set.", e);
                }
            #endregion

            #region Set Id
            try
            {
                // The ID written is the testing serial number string, not a separate value.
                if (eobrTest.SetId(TESTING_SERIAL_NUMBER))
                    LogPass("Unique ID set correctly.");
                else
                {
                    LogFail("Unique ID could not be set.");
                    throw new Exception("Unique ID could not be set.");
                }
            }
            catch (Exception e)
            {
                LogFail("Unique ID could not be set.", e);
                throw new Exception("Unique ID could not be set.", e);
            }
            #endregion
            #region Set Passkey
            try
            {
                if (eobrTest.SetCompanyPasskey(TESTING_PASSKEY))
                    LogPass("Company Passkey set correctly.");
                else
                {
                    LogFail("Company Passkey could not be set.");
                    throw new Exception("Company Passkey could not be set.");
                }
            }
            catch (Exception e)
            {
                LogFail("Company Passkey could not be set.", e);
                throw new Exception("Company Passkey could not be set.", e);
            }
            #endregion
            #region Set System Mode
            try
            {
                // Usb_and_Bluetooth is always set first. Over USB the mode is then switched to
                // USB, but over Bluetooth it is left as is. If the first call returns
                // false, a failure is logged and an exception is thrown.
                if (eobrTest.SetSystemMode(SystemMode.Usb_and_Bluetooth))
                {
                    // Over Bluetooth, switching to USB only could cut the link this test is
                    // running on, so the combined mode is kept and counted as a pass.
                    if (commMode == CommunicationsMode.Bluetooth)
                    {
                        LogStatusUpdate("Current system mode is bluetooth.  Skipping setting System Mode to just USB.");
                        LogPass("System Mode set correctly.");
                    }
                    else if (eobrTest.SetSystemMode(SystemMode.USB))
                        LogPass("System Mode set correctly.");
                    else
                    {
                        LogFail("System Mode could not be set.");
                        throw new Exception("System Mode could not be set.");
                    }
                }
                else
                {
                    LogFail("System Mode could not be set.");
                    throw new Exception("System Mode could not be set.");
                }
            }
            catch (Exception e)
            {
                LogFail("System Mode could not be set.", e);
                throw new Exception("System Mode could not be set.", e);
            }
            #endregion
            #region Set Bus Type
            try
            {
                // Both bus types are written in turn, so the device ends up on J1708. The &&
                // stops after the first false, and the second type is then never written.
                if (eobrTest.SetJBusType(ActiveBusType.J1939) && eobrTest.SetJBusType(ActiveBusType.J1708))
                    LogPass("Bus Type set correctly.");
                else
                {
                    LogFail("Bus Type could not be set.");
                    throw new Exception("Bus Type could not be set.");
                }
            }
            catch (Exception e)
            {
                LogFail("Bus Type could not be set.", e);
                throw new Exception("Bus Type could not be set.", e);
            }
            #endregion
            #region Set Data Collection Rate
            try
            {
                // Writes the test rate and then the rate read earlier, so the device ends on its
                // original value. For example, a device reporting 10 is set to 5 and then back to
                // 10; if the first write fails, the && skips the restore.
                if (eobrTest.SetDataCollectionRate(TEST_DATA_COLLECTION_RATE) && eobrTest.SetDataCollectionRate(eobrConfiguration.dataCollectionRate))
                    LogPass("Data Collection Rate set correctly.");
                else
                {
                    LogFail("Data Collection Rate could not be set.");
                    throw new Exception("Data Collection Rate could not be set.");
                }
            }
            catch (Exception e)
            {
                LogFail("Data Collection Rate could not be set.", e);
                throw new Exception("Data Collection Rate could not be set.", e);
            }
            #endregion
            #region Set Real Time Clock
            try
            {
                // VerifyRtc runs only if the set call returned true; either one returning false
                // produces the same "too far off" message.
                if (eobrTest.SetRtcToCurrent() && eobrTest.VerifyRtc())
                    LogPass("Real Time Clock set correctly.");
                else
                {
                    LogFail("Real Time Clock was set, but returned a time that was too far off.");
                    throw new Exception("Real Time Clock was set, but returned a time that was too far off.");
                }
            }
            catch (Exception e)
            {
                LogFail("Real Time Clock could not be set.", e);
                throw new Exception("Real Time Clock was set, but returned a time that was too far off.", e);
            }
            #endregion
            #region Set Sleep Timeout
            try
            {
                // Only the return value of the write is checked; the timeout is not read back.
                if (eobrTest.SetSleepTimeout(DEFAULT_SLEEP_TIMEOUT))
                    LogPass("Engine Off Timeout set correctly.");
                else
                {
                    LogFail("Engine Off Timeout could not be set.");
                    throw new Exception("Engine Off Timeout could not be set.");
                }
            }
            catch (Exception e)
            {
                LogFail("Engine Off Timeout could not be set.", e);
                throw new Exception("Engine Off Timeout could not be set.", e);
            }
            #endregion
            #region Set Odometer Calibration
            try
            {
                // These are the class defaults, offset -1 and multiplier 0, applied on every run.
                // The previous calibration is not restored.
                if (eobrTest.SetOdometerCalibrationMultiplierAndOffset(DEFAULT_CALIBRATION_OFFSET, DEFAULT_CALIBRATION_MULTIPLIER))
                    LogPass("Odometer Calibration set correctly.");
                else
                {
                    LogFail("Odometer Calibration could not be set.");
                    throw new Exception("Odometer Calibration could not be set.");
                }
            }
            catch (Exception e)
            {
                LogFail("Odometer Calibration could not be set.", e);
                throw new Exception("Odometer Calibration could not be set.", e);
            }
            #endregion
        }

        /// <summary>
        /// Each area is erased and then checked, and the &amp;&amp; skips the check when the erase
        /// returns false. Failures are only logged, not thrown, so all four areas are always
        /// attempted after a successful connect.
        /// </summary>
        public void Flash()
        {
            if (!eobrTest.Setup(commMode))
            {
                LogFail("Could not connect to the EOBR to test flash");
                throw new Exception("Could not connect to the EOBR to test flash");
            }
            if (eobrTest.EraseJbusDiagnosticData() && eobrTest.VerifyEraseJbusDiagnosticData())
                LogPass("JBus Diagnostic data successfully erased.");
            else
                LogFail("JBus Diagnostic data could not be erased.");

            if (eobrTest.EraseErrorLog() && eobrTest.VerifyEraseErrorLog())
                LogPass("Error log data successfully erased.");
            else
                LogFail("Error log data could not be erased.");

            if (eobrTest.EraseHistoricalData() && eobrTest.VerifyEraseHistoricalData())
                LogPass("Error Historical data successfully erased.");
            else
                LogFail("Error Historical data could not be erased.");

            // Erases the configuration area, so settings written by Configuration on this device
            // are expected to be cleared.
            if (eobrTest.EraseConfigurationData() && eobrTest.VerifyEraseConfigurationData())
                LogPass("Error Configuration data successfully erased.");
            else
                LogFail("Error Configuration data could not be erased.");
        }

        #region logging functions
        /// <summary>
        /// Every log line passes through here and is prefixed with the local time in the current
        /// culture's format. Nothing is written once logWriter is null, which is the case after
        /// Dispose.
        /// </summary>
        private void LogInfo(string info)
        {
            string logText = DateTime.Now.ToString() + " " + info;
            if (logWriter != null)
                logWriter.WriteLine(logText);
        }
        /// <summary>
        /// Indented with eight spaces so progress notes line up under the PASS and FAIL markers.
        /// </summary>
        private void LogStatusUpdate(string info)
        {
            LogInfo("        " + info);
        }
        private void LogPass(string info)
        {
            LogInfo(" + PASS " + info);
        }
        private void LogFail(string info)
        {
            LogInfo(" - FAIL " + info);
        }
        /// <summary>
        /// Exception.ToString adds the exception type, message, stack trace and inner exceptions on
        /// the lines after the message.
        /// </summary>
        private void LogFail(string info, Exception ex)
        {
            LogFail(info + '\n' + ex.ToString());
        }

        #endregion
    }
}
