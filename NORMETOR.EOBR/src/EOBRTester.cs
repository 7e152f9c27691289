/*
 * Drives one EOBR unit through an IEobrDevice for bench setup and checks. Setup must run first: it
 * creates the device object, searches for a unit with an ID, and initializes the API for the name
 * it found. Every later call goes through the eobrDevice field and turns the device's integer
 * return codes into a bool. Most setters write a value, read it back through a matching Verify
 * method, and throw if the two differ. EOBRConfiguration carries a full read-back of the unit's
 * settings, and EOBRRevision carries the expected firmware revision strings.
 */
using System;
using System.Text;
using System.Threading;
using System.IO;
using QUADETOR.EOBR;

namespace NORMETOR.EOBR 
{
    /// <summary>
    /// Holds the device interface and the name of the connected unit as state shared by every
    /// method. Setup must have succeeded first, because no other method checks eobrDevice for null.
    /// </summary>
    public class EOBRTester
    {
        /// <summary>
        /// ConnectToDevice sleeps this long after every search pass, including the pass that finds
        /// a unit.
        /// </summary>
        protected const int CONNECTION_ATTEMPT_SLEEP_MS = 1000;
        protected const int PING_SLEEP_MS = 500;
        protected const int CUR_DATA_SLEEP_MS = 700;
        /// <summary>
        /// Caps the search passes in ConnectToDevice, so a search that never finds a unit takes at
        /// least 20 × 1000 ms, about 20 seconds, before Setup returns.
        /// </summary>
        protected const int MAX_CONNECTION_ATTEMPT = 20;
        /// <summary>
        /// InitializeDevice passes this name to the device's API call logging. The name has no
        /// directory part.
        /// </summary>
        protected const string apiLogFilename = "EOBRTesterApiLog.txt";
        protected const int RTC_HOURS_OFFSET = 0;
        protected const int RTC_MINTUES_OFFSET = 10;
        protected const int RTC_SECONDS_OFFSET = 0;
        /// <summary>
        /// Only the minutes constant feeds this span, so VerifyRtc accepts a device clock that
        /// differs from UTC by less than 10 minutes.
        /// </summary>
        protected TimeSpan RTC_TO_UTC_TIME_MAX_OFFSET = new TimeSpan(0, RTC_MINTUES_OFFSET, 0);
        /// <summary>
        /// Stays null until Setup creates it. Every public method apart from Setup dereferences it
        /// without a check.
        /// </summary>
        protected IEobrDevice eobrDevice;
        /// <summary>
        /// ConnectToDevice sets this. It stays empty when no listed unit has an ID, and Setup skips
        /// initialization in that case.
        /// </summary>
        protected string eobrDeviceName;

        #region Constants
        /// <summary>
        /// The four clear flags are single bits, so they can be OR'd into one mask for
        /// TechnicianIF_ClearAllRecordData. For example, EraseAllData passes 0x01 | 0x04 | 0x08 =
        /// 0x0D, which leaves the configuration bit 0x02 out.
        /// </summary>
        private const UInt32 CLEAR_HISTORICAL_DATA = 0x01;
        private const UInt32 CLEAR_CONFIG_DATA = 0x02;
        private const UInt32 CLEAR_ERROR_LOG = 0x04;
        private const UInt32 CLEAR_JBUS_DIAG_DATA = 0x08;
        /// <summary>
        /// Each erase method builds the clear password by putting this prefix in front of the
        /// serial number it reads from the unit.
        /// </summary>
        private const string PASSWORD_PREFIX = "EOBR";
        /// <summary>
        /// VerifyEraseJbusDiagnosticData probes this many historical J-bus slots, indices 0 through
        /// 31.
        /// </summary>
        private const UInt32 HIST_DIAGNOSTIC_RANGE = 32;
        #endregion Constants

        public EOBRTester()
        {
            this.eobrDevice = null; 
            this.eobrDeviceName = String.Empty;
        }

        #region Initialization

        /// <summary>
        /// Returns true only when device creation, connection and initialization all succeed. A
        /// non-success return code from connection or initialization is thrown as an exception, and
        /// that exception is caught and wrapped once more by the same handler. If the search
        /// succeeds but no unit has an ID, the name stays empty and the method returns false
        /// without throwing.
        /// </summary>
        public bool Setup(CommunicationsMode commMode)
        {
            bool success = false;

            try
            {
                this.eobrDevice = new EobrDevice();
            }
            catch (Exception e)
            {
                success = false;
                throw new Exception("FAILED to create EOBR device interface", e);
            }

            if (this.eobrDevice != null)
            {
                try
                {
                    if(this.ConnectToDevice(commMode) != EobrReturnCode.S_SUCCESS)
                    {
                        throw new Exception("FAILED to connect to device.");
                    }
                }
                catch (Exception e)
                {
                    success = false;
                    throw new Exception("FAILED to connect to device.", e);
                }

                // An empty name means the search loop never matched a unit, so there is nothing to
                // initialize.
                if (this.eobrDeviceName != String.Empty)
                {
                      try
                      {
                          if (this.InitializeDevice() != EobrReturnCode.S_SUCCESS)
                          {
                              throw new Exception("FAILED to initialize EOBR API");
                          }
                          success = true;
			            }
                        catch (Exception e)
                        {
                            success = false;
                            throw new Exception("FAILED to initialize EOBR API", e);
                        }
                }
            }

            return success;
        }

        /// <summary>
        /// Runs serial, ID, clock and bad-block file steps in that order and stops at the first one
        /// that returns false. The ID is written with the serial value. The serial and ID steps can
        /// also throw when the read-back differs, so a caller has to handle both a false result and
        /// an exception.
        /// </summary>
        public bool SetInitialConfigData(string serial)
        {
            bool success = false;

            // **** Set serial number
            success = this.SetSerialNumber(serial);

            if (success)
            {
                 // **** Set ID 
                 success = this.SetId(serial);

                 if (success)
                {
                    success = SetRtcToCurrent();

                    if (success)
                    {
                        // **** capture bad block indices record to file
                        success = this.RecordBadBlocksTextfile(serial);
                    }
                }
            }

            return success;
        }

        #endregion Initialization

        #region Configuration

        /// <summary>
        /// Returns false without throwing when the device rejects the write. It throws only when
        /// the write was accepted but the serial read back differs.
        /// </summary>
        public bool SetSerialNumber(string serial)
        {
            EobrReturnCode retCode = EobrReturnCode.S_GENERAL_ERROR;
            bool success = false;

            // **** Set serial number, then verify
            retCode = (EobrReturnCode)this.eobrDevice.TechnicianIF_SetSerialNumber(serial);

            if (retCode == EobrReturnCode.S_SUCCESS)
            {
                success = VerifySerialNumber(serial);

                if (!success)
                    throw new Exception("Serial number was not set correctly.  Returned serial number did not match the specified serial number.");
            }

            return success;
        }

        /// <summary>
        /// The comparison is an exact, case-sensitive string match. A failed read returns false
        /// rather than throwing.
        /// </summary>
        public bool VerifySerialNumber(string serial)
        {
            EobrReturnCode retCode = EobrReturnCode.S_GENERAL_ERROR;
            string retSerialNumber = String.Empty;
            bool success = false;

            retCode = (EobrReturnCode)this.eobrDevice.GetSerialNumber(out retSerialNumber);
            if (retCode == EobrReturnCode.S_SUCCESS)
            {
                success = retSerialNumber.Equals(serial);
            }

            return success;
        }

        /// <summary>
        /// Passes the device's out value straight through, so serial holds whatever the device
        /// wrote even when the method returns false.
        /// </summary>
        public bool GetSerialNumber(out string serial)
        {
             EobrReturnCode retCode = (EobrReturnCode)this.eobrDevice.GetSerialNumber(out serial);
             bool success = retCode == EobrReturnCode.S_SUCCESS;
             return success;
        }

        /// <summary>
        /// Always hands the caller a new StatusRecord for the device to fill. The bool reports only
        /// whether the call returned S_SUCCESS.
        /// </summary>
        public bool GetCurrentData(out StatusRecord statusRecord)
        {
            statusRecord = new StatusRecord();
            EobrReturnCode retCode = (EobrReturnCode)this.eobrDevice.GetCurrentData(statusRecord, true);
            bool success = retCode == EobrReturnCode.S_SUCCESS;
            return success;
        }
        /// <summary>
        /// Follows the same pattern as SetSerialNumber: false when the device rejects the write,
        /// and an exception when the write is accepted but the ID read back differs.
        /// </summary>
        public bool SetId(string id)
        {
            EobrReturnCode retCode = EobrReturnCode.S_GENERAL_ERROR;
            bool success = false;

            // **** Set ID, then verify
            retCode = (EobrReturnCode)this.eobrDevice.TechnicianIF_SetUniqueIdentifier(id);

            if (retCode == EobrReturnCode.S_SUCCESS)
            {
                success = VerifyIdNumber(id);

                if (!success)
                    throw new Exception("ID was not set correctly.  Returned ID did not match the specified ID.");
            }

            return success;
        }

        public bool VerifyIdNumber(string id)
        {
            EobrReturnCode retCode = EobrReturnCode.S_GENERAL_ERROR;
            string retIdNumber = String.Empty;
            bool success = false;

            retCode = (EobrReturnCode)this.eobrDevice.GetUniqueIdentifier(out retIdNumber);
            if (retCode == EobrReturnCode.S_SUCCESS)
            {
                success = retIdNumber.Equals(id);
            }

            return success;
        }

        /// <summary>
        /// Writes the host's UTC time at the moment of the call. VerifyRtc can later check that the
        /// device clock kept it within the allowed offset.
        /// </summary>
        public bool SetRtcToCurrent()
        {
            EobrReturnCode retCode = (EobrReturnCode)this.eobrDevice.SetClockUniversalTime(DateTime.UtcNow);
            bool success = retCode == EobrReturnCode.S_SUCCESS;

            return success;
        }

        /// <summary>
        /// Fails when the clock read fails or when the drift is too large.
        /// </summary>
        public bool VerifyRtc()
        {
            DateTime retRTC;
            bool success = false;

            EobrReturnCode retCode = (EobrReturnCode)this.eobrDevice.ReadClockUniversalTime(out retRTC);
            if (retCode == EobrReturnCode.S_SUCCESS)
            {
                // Duration() drops the sign, so the device clock may run fast or slow. For
                // example, 5 minutes behind gives a 5-minute duration, which passes, while exactly
                // 10 minutes fails because the test is strict less-than.
                if ((retRTC - DateTime.UtcNow).Duration() < this.RTC_TO_UTC_TIME_MAX_OFFSET)
                {
                    success = true;
                }
            }

            return success;
        }
        /// <summary>
        /// Uses the usual set-then-verify pattern: false on a rejected write, and an exception when
        /// the read-back passkey differs from the one written.
        /// </summary>
        public bool SetCompanyPasskey(string passkey)
        {
            EobrReturnCode retCode = (EobrReturnCode)this.eobrDevice.TechnicianIF_SetCompanyPassKey(passkey);
            bool success = false;

            if (retCode == EobrReturnCode.S_SUCCESS)
            {
                success = VerifyCompanyPasskey(passkey);

                if (!success)
                    throw new Exception("Company Passkey was not set correctly.  Returned passkey did not match the specified passkey.");
            }

            return success;
        }

        public bool VerifyCompanyPasskey(string passkey)
        {
            EobrReturnCode retCode = EobrReturnCode.S_GENERAL_ERROR;
            bool success = false;
            string retPasskey;

            retCode = (EobrReturnCode)this.eobrDevice.TechnicianIF_GetCompanyPassKey(out retPasskey);
            if (retCode == EobrReturnCode.S_SUCCESS)
            {
                success = retPasskey.Equals(passkey);
            }

            return success;
        }

        /// <summary>
        /// Does the same as SetSystemMode(SystemMode.Usb_and_Bluetooth), with a verify that checks
        /// only that one mode.
        /// </summary>
        [Obsolete("Use SetSystemMode() method instead.")]
        public bool SetSystemModeUsbAndBluetooth()
        {
            EobrReturnCode retCode = (EobrReturnCode)this.eobrDevice.TechnicianIF_SetSystemMode(SystemMode.Usb_and_Bluetooth);
            bool success = false;

            if (retCode == EobrReturnCode.S_SUCCESS)
            {
                success = VerifySystemModeUsbAndBluetooth();

                if (!success)
                    throw new Exception("System Mode was not set correctly.  Returned system mode did not match the expected system mode.");
            }

            return success;
        }

        [Obsolete("Use VerifySystemMode() instead.")]
        public bool VerifySystemModeUsbAndBluetooth()
        {
            EobrReturnCode retCode = EobrReturnCode.S_GENERAL_ERROR;
            bool success = false;
            SystemMode retMode;

            retCode = (EobrReturnCode)this.eobrDevice.TechnicianIF_GetSystemMode(out retMode);
            if (retCode == EobrReturnCode.S_SUCCESS)
            {
                success = (retMode == SystemMode.Usb_and_Bluetooth);
            }

            return success;
        }

        /// <summary>
        /// Works for any SystemMode value. It returns false on a rejected write and throws when the
        /// mode read back is not the one requested.
        /// </summary>
        public bool SetSystemMode(SystemMode mode)
        {
            EobrReturnCode retCode = (EobrReturnCode)this.eobrDevice.TechnicianIF_SetSystemMode(mode);
            bool success = false;

            if (retCode == EobrReturnCode.S_SUCCESS)
            {
                success = VerifySystemMode(mode);

                if (!success)
                    throw new Exception("System Mode was not set correctly.  Returned system mode did not match the expected system mode.");
            }

            return success;
        }

        public bool VerifySystemMode(SystemMode mode)
        {
            EobrReturnCode retCode = EobrReturnCode.S_GENERAL_ERROR;
            bool success = false;
            SystemMode retMode;

            retCode = (EobrReturnCode)this.eobrDevice.TechnicianIF_GetSystemMode(out retMode);
            if (retCode == EobrReturnCode.S_SUCCESS)
            {
                success = (retMode == mode);
            }

            return success;
        }

        /// <summary>
        /// The parameters come in offset, multiplier order, matching both device calls. The first
        /// read-back into local variables only gates the step that follows.
        /// VerifyCalibrationMultiplierAndOffset then reads the calibration again for the actual
        /// comparison.
        /// </summary>
        public bool SetOdometerCalibrationMultiplierAndOffset(double offset, double multiplier)
        {
            EobrReturnCode retCode = (EobrReturnCode)this.eobrDevice.TechnicianIF_SetOdometerCalibration(offset, multiplier);
            bool success = false;

            if (retCode == EobrReturnCode.S_SUCCESS)
            {
                double readBackMultiplier = 0;
                double readBackOffset = 0;
                retCode = (EobrReturnCode)this.eobrDevice.GetOdometerCalibration(out readBackOffset, out readBackMultiplier);

                if (retCode == EobrReturnCode.S_SUCCESS)
                {
                    // Reaching this point needs both the write and the first read-back to succeed.
                    // If either fails, the method returns false with no exception.
                    success = VerifyCalibrationMultiplierAndOffset(offset, multiplier);

                    if (!success)
                        throw new Exception("Calibration constants not set correctly.  Returned constants did not match the expected values.");
                }
            }

            return success;
        }

        public bool VerifyCalibrationMultiplierAndOffset(double offset, double multiplier)
        {
            double retOffset = 0, retMultiplier = 0;
            bool success = false;

            EobrReturnCode retCode = (EobrReturnCode)this.eobrDevice.GetOdometerCalibration(out retOffset, out retMultiplier);
            if (retCode == EobrReturnCode.S_SUCCESS)
            {
                // Exact double equality is used, so the device has to return exactly the values
                // written. For example, 1.0 written and 0.9999999 read back fails.
                success = (retOffset == offset && retMultiplier == multiplier);
            }

            return success;
        }

        /// <summary>
        /// The value is in seconds, as the parameter name states. The method returns false on a
        /// rejected write and throws if the rate read back differs.
        /// </summary>
        public bool SetDataCollectionRate(UInt32 seconds)
        {
            EobrReturnCode retCode = (EobrReturnCode)this.eobrDevice.TechnicianIF_ChangeDataCollectionRate(seconds);
            bool success = false;

            if (retCode == EobrReturnCode.S_SUCCESS)
            {
                success = VerifyDataCollectionRate(seconds);

                if (!success)
                    throw new Exception("Rate was not set correctly.  Returned seconds did not match the expected seconds.");
            }

            return success;
        }
        /// <summary>
        /// Like GetSerialNumber, it leaves the device's out value in place even when the call
        /// fails.
        /// </summary>
        public bool GetDataCollectionRate(out UInt32 seconds)
        {
            EobrReturnCode retCode = (EobrReturnCode)this.eobrDevice.TechnicianIF_ReadDataCollectionRate(out seconds);
            bool success = false;
            success = retCode == EobrReturnCode.S_SUCCESS;
            return success;
        }

        public bool VerifyDataCollectionRate(UInt32 seconds)
        {
            EobrReturnCode retCode = EobrReturnCode.S_GENERAL_ERROR;
            bool success = false;
            UInt32 retSeconds = 0;

            retCode = (EobrReturnCode)this.eobrDevice.TechnicianIF_ReadDataCollectionRate(out retSeconds);
            if (retCode == EobrReturnCode.S_SUCCESS)
            {
                success = (retSeconds == seconds);
            }

            return success;
        }

        /// <summary>
        /// Writes the engine-off communications timeout in minutes. It returns false on a rejected
        /// write and throws if a different value is read back.
        /// </summary>
        public bool SetSleepTimeout(UInt32 timeoutInMinutes)
        {
            EobrReturnCode retCode = (EobrReturnCode)this.eobrDevice.TechnicianIF_SetEngineOffCommsTimeoutDuration(timeoutInMinutes);
            bool success = false;

            if (retCode == EobrReturnCode.S_SUCCESS)
            {
                success = VerifySleepTimeout(timeoutInMinutes);

                if (!success)
                    throw new Exception("Timeout was not set correctly.  Returned timeout did not match the expected timeout.");
            }

            return success;
        }

        public bool VerifySleepTimeout(UInt32 timeoutInMinutes)
        {
            EobrReturnCode retCode = EobrReturnCode.S_GENERAL_ERROR;
            bool success = false;
            UInt32 retTimeout = 0;

            retCode = (EobrReturnCode)this.eobrDevice.TechnicianIF_GetEngineOffCommsTimeoutDuration(out retTimeout);
            if (retCode == EobrReturnCode.S_SUCCESS)
            {
                success = (retTimeout == timeoutInMinutes);
            }

            return success;
        }

        /// <summary>
        /// Follows the same set-then-verify rule for the active bus type: a rejected write returns
        /// false, and a mismatched read-back throws.
        /// </summary>
        public bool SetJBusType(ActiveBusType busType)
        {
            EobrReturnCode retCode = (EobrReturnCode)this.eobrDevice.TechnicianIF_ChangeBusType(busType);
            bool success = false;

            if (retCode == EobrReturnCode.S_SUCCESS)
            {
                success = VerifyJBusType(busType);

                if (!success)
                    throw new Exception("Bus Type was not set correctly.  Returned type did not match the expected type.");
            }

            return success;
        }

        public bool VerifyJBusType(ActiveBusType busType)
        {
            EobrReturnCode retCode = EobrReturnCode.S_GENERAL_ERROR;
            bool success = false;
            ActiveBusType retBusType;

            retCode = (EobrReturnCode)this.eobrDevice.TechnicianIF_GetBusType(out retBusType);
            if (retCode == EobrReturnCode.S_SUCCESS)
            {
                success = (retBusType == busType);
            }

            return success;
        }

        /// <summary>
        /// Writes the bad-block list to a text file named after the serial. The name is relative to
        /// the process's current directory, and an existing file of that name is overwritten. Any
        /// failure, including one from GetBadBlockIndices, is wrapped and rethrown. The finally
        /// block closes the writer whether or not the write succeeded.
        /// </summary>
        public bool RecordBadBlocksTextfile(string serial)
        {
            StreamWriter s = null;
            bool success = false;
            try
            {
                s = new StreamWriter(serial + "_BadBlocks.txt");
                s.WriteLine(this.GetBadBlockIndices());
                success = true;
            }
            catch (Exception e)
            {
                throw new Exception("Error while recording the ", e);
            }
            finally
            {
                if (s != null)
                {
                    s.Close();
                }
            }
            return success;
        }
        /// <summary>
        /// Both firmware entry points go through UpgradeFirmware and differ only in the upgrade
        /// type passed.
        /// </summary>
        public bool ProgramBootloader(string fileName)
        {
            return this.UpgradeFirmware(fileName, FirmwareUpgradeType.BOOTLOADER);
        }

        public bool ProgramApplication(string fileName)
        {
            return this.UpgradeFirmware(fileName, FirmwareUpgradeType.APP);
        }

        /// <summary>
        /// Clears historical data, the error log and J-bus diagnostic data in one call, but keeps
        /// configuration. If the serial read fails, the method returns false and no clear is
        /// attempted.
        /// </summary>
        public bool EraseAllData()
        {
            EobrReturnCode retCode = EobrReturnCode.S_GENERAL_ERROR;
            // The password is rebuilt from the unit's own serial on every call, so it changes with
            // whatever serial the device currently reports.
            string password = PASSWORD_PREFIX;
            string serialNumber;
            retCode = (EobrReturnCode)this.eobrDevice.GetSerialNumber(out serialNumber);
            if (retCode == EobrReturnCode.S_SUCCESS)
            {
                password += serialNumber;
                retCode = (EobrReturnCode)this.eobrDevice.TechnicianIF_ClearAllRecordData(password, CLEAR_HISTORICAL_DATA | CLEAR_ERROR_LOG | CLEAR_JBUS_DIAG_DATA);
            }
            return retCode == EobrReturnCode.S_SUCCESS;
        }
        /// <summary>
        /// Same flow as EraseAllData, with only the historical-data bit set.
        /// </summary>
        public bool EraseHistoricalData()
        {
            EobrReturnCode retCode = EobrReturnCode.S_GENERAL_ERROR;
            string password = PASSWORD_PREFIX;
            string serialNumber;
            retCode = (EobrReturnCode)this.eobrDevice.GetSerialNumber(out serialNumber);
            if (retCode == EobrReturnCode.S_SUCCESS)
            {
                password += serialNumber;
                retCode = (EobrReturnCode)this.eobrDevice.TechnicianIF_ClearAllRecordData(password, CLEAR_HISTORICAL_DATA);
            }
            return retCode == EobrReturnCode.S_SUCCESS;
        }

        /// <summary>
        /// Fails when the clock read or the rate read fails, or when the historical query returns
        /// anything other than S_NO_HISTORICAL_DATA. That includes a successful query, which means
        /// a record still exists.
        /// </summary>
        public bool VerifyEraseHistoricalData()
        {
            bool success = false;
            EobrReturnCode retCode = EobrReturnCode.S_GENERAL_ERROR;
            StatusRecord record = new StatusRecord();
            DateTime rtc;
            UInt32 seconds = 0;

            // Erasure counts only when no record is left from before the erase: one collection
            // interval and a minute before the unit's clock, no record may be in force.
            retCode = (EobrReturnCode)this.eobrDevice.ReadClockUniversalTime(out rtc);
            if (retCode == EobrReturnCode.S_SUCCESS)
            {
                retCode = (EobrReturnCode)this.eobrDevice.TechnicianIF_ReadDataCollectionRate(out seconds);
                if (retCode == EobrReturnCode.S_SUCCESS)
                {
                    // For example, with a 30-second collection rate and a device clock reading T,
                    // the query starts from T minus 90 seconds.
                    retCode = (EobrReturnCode)this.eobrDevice.GetHistoricalData(rtc.AddSeconds(-(seconds + 60.0)), record);
                    success = (retCode == EobrReturnCode.S_NO_HISTORICAL_DATA);
                }
            }

            return success;
        }

        /// <summary>
        /// Same flow as EraseAllData, with only the error-log bit set.
        /// </summary>
        public bool EraseErrorLog()
        {
            EobrReturnCode retCode = EobrReturnCode.S_GENERAL_ERROR;
            string password = PASSWORD_PREFIX;
            string serialNumber;
            retCode = (EobrReturnCode)this.eobrDevice.GetSerialNumber(out serialNumber);
            if (retCode == EobrReturnCode.S_SUCCESS)
            {
                password += serialNumber;
                retCode = (EobrReturnCode)this.eobrDevice.TechnicianIF_ClearAllRecordData(password, CLEAR_ERROR_LOG);
            }
            return retCode == EobrReturnCode.S_SUCCESS;
        }

        /// <summary>
        /// Starts from true and fails on the first slot whose status is anything other than
        /// NoMoreRecords. If MAX_ERROR_LOG_NUM were 0, no slot would be read and the method would
        /// return true.
        /// </summary>
        public bool VerifyEraseErrorLog()
        {
            bool success = true;
            byte errorCode = 0;
            DateTime timestamp = new DateTime();
            ErrorLogStatus status;


            // Slots are probed from index 0 up to MAX_ERROR_LOG_NUM − 1, and every probed slot has
            // to report NoMoreRecords.
            for (byte ctr = 0; ctr < EobrDevice.MAX_ERROR_LOG_NUM; ctr++)
            {
                status = (ErrorLogStatus)this.eobrDevice.TechnicianIF_GetErrorLog(ctr, out errorCode, out timestamp);
                if (status != ErrorLogStatus.NoMoreRecords)
                {
                    success = false;
                    break;
                }
            }

            return success;
        }

        /// <summary>
        /// Same flow as EraseAllData, with only the J-bus diagnostic bit set.
        /// </summary>
        public bool EraseJbusDiagnosticData()
        {
            EobrReturnCode retCode = EobrReturnCode.S_GENERAL_ERROR;
            string password = PASSWORD_PREFIX;
            string serialNumber;
            retCode = (EobrReturnCode)this.eobrDevice.GetSerialNumber(out serialNumber);
            if (retCode == EobrReturnCode.S_SUCCESS)
            {
                password += serialNumber;
                retCode = (EobrReturnCode)this.eobrDevice.TechnicianIF_ClearAllRecordData(password, CLEAR_JBUS_DIAG_DATA);
            }
            return retCode == EobrReturnCode.S_SUCCESS;
        }

        /// <summary>
        /// Passes only when the active-message read succeeds with a null or empty list, and none of
        /// the 32 historical slots returns S_SUCCESS.
        /// </summary>
        public bool VerifyEraseJbusDiagnosticData()
        {
            bool success = true;
            EobrReturnCode retCode = EobrReturnCode.S_GENERAL_ERROR;
            EobrReturnCode retCode2 = EobrReturnCode.S_GENERAL_ERROR;
            JbusDiagRecord record = new JbusDiagRecord();
            JbusDiagRecord[] activeRecords;

            retCode2 = (EobrReturnCode)this.eobrDevice.GetActiveJbusDiagMsg(out activeRecords);
            // A failed active read counts as not erased, as does any active message still present.
            // Both cases go to the else branch.
            if (retCode2 == EobrReturnCode.S_SUCCESS && (activeRecords == null || activeRecords.Length == 0))
            {
                // Any non-success code on a slot, not just one particular code, is taken to mean
                // the slot is empty. The first slot that still returns data ends the loop.
                for (uint ctr = 0; ctr < HIST_DIAGNOSTIC_RANGE; ctr++)
                {
                    retCode = (EobrReturnCode)this.eobrDevice.GetHistoricalJbusDiagMsg(record, ctr);
                    if (retCode == EobrReturnCode.S_SUCCESS)
                    {
                        success = false;
                        break;
                    }
                }
            }
            else
            {
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Same flow as EraseAllData, with only the configuration bit set, which EraseAllData
        /// leaves out.
        /// </summary>
        public bool EraseConfigurationData()
        {
            EobrReturnCode retCode = EobrReturnCode.S_GENERAL_ERROR;
            string password = PASSWORD_PREFIX;
            string serialNumber;
            retCode = (EobrReturnCode)this.eobrDevice.GetSerialNumber(out serialNumber);
            if (retCode == EobrReturnCode.S_SUCCESS)
            {
                password += serialNumber;
                retCode = (EobrReturnCode)this.eobrDevice.TechnicianIF_ClearAllRecordData(password, CLEAR_CONFIG_DATA);
            }
            return retCode == EobrReturnCode.S_SUCCESS;
        }
        /// <summary>
        /// GetEOBRConfiguration puts empty strings and zeros in place of failed reads. Because of
        /// that, a failed passkey or calibration read is indistinguishable here from an erased one.
        /// The serial check rules out a unit whose reads all failed.
        /// </summary>
        public bool VerifyEraseConfigurationData()
        {
            EOBRConfiguration readConfig = GetEOBRConfiguration();

            // An erased unit is unconfigured again: its ID is back to its serial number and it
            // holds no company passkey and no odometer calibration.
            return (readConfig.serialNumber != String.Empty &&
                    readConfig.unitID == readConfig.serialNumber &&
                    readConfig.companyPasskey == String.Empty &&
                    readConfig.odometerCalibrationOffset == 0 &&
                    readConfig.odometerCalibrationMultiplier == 0);
        }
        #endregion Configuration

        #region Firmware

        /// <summary>
        /// Compares the firmware, USB, record and bootloader revisions. The DLL revision is read
        /// but not compared, and ImagePath plays no part. The return code of the revision call is
        /// not checked.
        /// </summary>
        public bool VerifyRevision(EOBRRevision expectedRev)
        {
            bool success = false;

            string mainRev;
            string usbRev;
            string recordRev;
            string bootloaderRev;
            string dllRev;

            this.eobrDevice.TechnicianIF_GetEOBRRevisions(out mainRev, out usbRev, out recordRev, out bootloaderRev, out dllRev);

            if (expectedRev.FirmwareRevision == mainRev &&
                expectedRev.UsbRevision == usbRev &&
                expectedRev.RecordRevision == recordRev &&
                expectedRev.BootloaderRevision == bootloaderRev)
            {
                success = true;
            }

            return success;
        }

        #endregion Firmware

        #region Data

        /// <summary>
        /// Reads each setting in its own call, so one failed read does not stop the others. A
        /// failed read gets the same default the EOBRConfiguration constructor uses. busType is
        /// never read here and keeps its constructor value, an empty string.
        /// </summary>
        public EOBRConfiguration GetEOBRConfiguration()
        {
            EOBRConfiguration config = new EOBRConfiguration();

            // The device calls return int, so the enum is cast to int for the comparison rather
            // than casting the result.
            if (this.eobrDevice.GetSerialNumber(out config.serialNumber) != (int)EobrReturnCode.S_SUCCESS)
            {
                config.serialNumber = String.Empty;
            }
            if (this.eobrDevice.GetUniqueIdentifier(out config.unitID) != (int)EobrReturnCode.S_SUCCESS)
            {
                config.unitID = String.Empty;
            }
            if (this.eobrDevice.TechnicianIF_GetCompanyPassKey(out config.companyPasskey) != (int)EobrReturnCode.S_SUCCESS)
            {
                config.companyPasskey = String.Empty;
            }
            if (this.eobrDevice.TechnicianIF_GetSystemMode(out config.systemMode) != (int)EobrReturnCode.S_SUCCESS)
            {
                config.systemMode = SystemMode.Unknown;
            }
            if (this.eobrDevice.TechnicianIF_ReadDataCollectionRate(out config.dataCollectionRate) != (int)EobrReturnCode.S_SUCCESS)
            {
                config.dataCollectionRate = 0;
            }
            if (this.eobrDevice.ReadClockUniversalTime(out config.realTimeClock) != (int)EobrReturnCode.S_SUCCESS)
            {
                config.realTimeClock = DateTime.MinValue;
            }
            if (this.eobrDevice.TechnicianIF_GetEngineOffCommsTimeoutDuration(out config.engineOffTimeout) != (int)EobrReturnCode.S_SUCCESS)
            {
                config.engineOffTimeout = 0;
            }
            // One call fills both calibration values. On failure both are reset to 0 together, so
            // a partial result is never kept.
            if (this.eobrDevice.GetOdometerCalibration(out config.odometerCalibrationOffset, 
                                                       out config.odometerCalibrationMultiplier) != (int)EobrReturnCode.S_SUCCESS)
            {
                config.odometerCalibrationOffset = 0;
                config.odometerCalibrationMultiplier = 0;
            }

            return config;
        }

        /// <summary>
        /// realTimeClock is left out of the comparison. busType is compared, but
        /// GetEOBRConfiguration leaves it empty, so that term holds only when config.busType is
        /// empty too. The calibration values use exact double equality.
        /// </summary>
        public bool VerifyConfiguration(EOBRConfiguration config)
        {
            EOBRConfiguration readConfig = new EOBRConfiguration();

            readConfig = GetEOBRConfiguration();

            return (readConfig.serialNumber == config.serialNumber &&    
                    readConfig.unitID == config.unitID &&
                    readConfig.companyPasskey == config.companyPasskey &&
                    readConfig.systemMode == config.systemMode &&
                    readConfig.busType == config.busType &&
                    readConfig.dataCollectionRate == config.dataCollectionRate &&
                    readConfig.engineOffTimeout == config.engineOffTimeout &&
                    readConfig.odometerCalibrationOffset == config.odometerCalibrationOffset &&
                    readConfig.odometerCalibrationMultiplier == config.odometerCalibrationMultiplier);
        }

        /// <summary>
        /// The device's return code is discarded. The caller gets a StatusRecord in every case and
        /// cannot tell from the result whether the call succeeded.
        /// </summary>
        public StatusRecord GetNextMotionChange(UInt32 recordID)
        {
            StatusRecord statusRecord = new StatusRecord();
            this.eobrDevice.GetNextVehicleMotionChange(recordID, statusRecord);
            return statusRecord;
        }
        #endregion Data

        #region Protected methods

        /// <summary>
        /// Clears the stored name first, so an earlier unit's name never survives a failed search.
        /// Returns the code of the last search pass, which is success even when every listed unit
        /// lacked an ID. That is why Setup also checks the name.
        /// </summary>
        protected EobrReturnCode ConnectToDevice(CommunicationsMode commMode)
        {
            EobrReturnCode retCode = EobrReturnCode.S_GENERAL_ERROR;
            this.eobrDeviceName = String.Empty;
            bool found = false;

            // The loop stops as soon as a unit is found or after MAX_CONNECTION_ATTEMPT passes.
            for (int ctr = 0; ctr < MAX_CONNECTION_ATTEMPT && !found; ctr++)
            {
                string[] deviceList;
                string search = "All Devices";
                retCode = (EobrReturnCode)this.eobrDevice.SearchForEOBRDevices(commMode, search, out deviceList);
                if (retCode == EobrReturnCode.S_SUCCESS && deviceList != null)
                {
                    for (int ii = 0; ii < deviceList.Length && !found; ii++)
                    {
                        // Entries containing "<No Id:" are skipped. The first entry without that
                        // marker wins, so with several units attached, list order decides which
                        // one is used.
                        if (deviceList[ii].IndexOf("<No Id:") < 0)
                        {
                            this.eobrDeviceName = deviceList[ii];
                            found = true;
                        }
                    }
                }
                // The sleep comes after the found check inside the loop body, so a successful pass
                // still waits CONNECTION_ATTEMPT_SLEEP_MS before returning.
                Thread.Sleep(CONNECTION_ATTEMPT_SLEEP_MS);
            }

            return retCode;

        }

        /// <summary>
        /// Makes three calls in a fixed order, and each one overwrites retCode. The result
        /// therefore reflects only TestConnection: a failed Initialize or logging call is not
        /// reported if the connection test passes.
        /// </summary>
        protected EobrReturnCode InitializeDevice()
        {
            EobrReturnCode retCode = EobrReturnCode.S_GENERAL_ERROR;

            retCode = (EobrReturnCode)this.eobrDevice.Initialize(this.eobrDeviceName);
            retCode = (EobrReturnCode)this.eobrDevice.TechnicianIF_EnableAPICallLogging(EOBRTester.apiLogFilename);
            retCode = (EobrReturnCode)this.eobrDevice.TestConnection();

            return retCode;
        }

        /// <summary>
        /// Walks the device's bad-block chain by feeding each returned index back in as the next
        /// start. It returns the indices one per line, or a fixed message when there are none. Any
        /// exception from the device is wrapped and rethrown.
        /// </summary>
        protected string GetBadBlockIndices()
        {
            StringBuilder sb = new StringBuilder();
            EobrReturnCode retCode = EobrReturnCode.S_SUCCESS;
            int prevIndex = 0;
            // Starting index at 1 only lets the loop run its first pass. The first device call
            // always uses prevIndex 0.
            int index = 1;
            try
            {
                // The walk ends on the first non-success code or the first index of 0 or below.
                // For example, replies of 5, 12 and then 0 produce "5\r\n12".
                while (index > 0 && retCode == EobrReturnCode.S_SUCCESS)
                {
                    retCode = (EobrReturnCode)this.eobrDevice.TechnicianIF_GetNextBadBlock(prevIndex, out index);
                    if (retCode == EobrReturnCode.S_SUCCESS && index > 0)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append("\r\n");
                        }
                        sb.Append(index);
                    }
                    // prevIndex takes the new index even on the last pass, but the loop condition
                    // stops before it would be used again.
                    prevIndex = index;
                }

                // An empty builder means no index above 0 was returned, whether the chain was
                // empty or the first call failed.
                if (sb.Length == 0)
                {
                    sb.Append("No Bad Blocks found.");
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error retrieving next bad block.", e);
            }

            return sb.ToString();
        }

        #endregion Protected methods

        #region Private Methods

        /// <summary>
        /// Returns false when the device returns a non-success code, and throws only when the
        /// upgrade call itself raises an exception. The same wrapper message is used for both
        /// upgrade types.
        /// </summary>
        private bool UpgradeFirmware(string fileName, FirmwareUpgradeType upgradeType)
        {
            bool success = false;

            try
            {
                EobrReturnCode retCode = EobrReturnCode.S_GENERAL_ERROR;
                retCode = (EobrReturnCode)this.eobrDevice.TechnicianIF_FirmwareUpgrade(fileName, upgradeType);
                success = (retCode == EobrReturnCode.S_SUCCESS);
            }
            catch (Exception e)
            {
                throw new Exception("Error while programming bootloader", e);
            }

            return success;
        }

        #endregion Private Methods

    }

    /// <summary>
    /// Holds the expected revision strings that VerifyRevision compares against the unit. ImagePath
    /// is filled from the constructor's last argument.
    /// </summary>
    public class EOBRRevision
    {
        public string FirmwareRevision;
        public string UsbRevision;
        public string RecordRevision;
        public string BootloaderRevision;
        public string DllRevision;
        public string ImagePath;

        public EOBRRevision(string main, string usb, string record, string bootloader, string dll, string simPath)
        {
            this.FirmwareRevision = main;
            this.UsbRevision = usb;
            this.RecordRevision = record;
            this.BootloaderRevision = bootloader;
            this.DllRevision = dll;
            this.ImagePath = simPath;
        }
    }
    /// <summary>
    /// GetEOBRConfiguration fills this with the values read from the unit, and VerifyConfiguration
    /// compares one instance against another. dataCollectionRate is in seconds and engineOffTimeout
    /// in minutes, as the setters use them.
    /// </summary>
    public class EOBRConfiguration
    {
        public string serialNumber;
        public string unitID;
        public string companyPasskey;
        public SystemMode systemMode;
        public string busType;
        public UInt32 dataCollectionRate;
        public DateTime realTimeClock;
        public UInt32 engineOffTimeout;
        public double odometerCalibrationOffset;
        public double odometerCalibrationMultiplier;

        /// <summary>
        /// These defaults match the values GetEOBRConfiguration substitutes for failed reads. A
        /// freshly built instance therefore looks the same as a fully failed read-back, apart from
        /// serialNumber being checked elsewhere.
        /// </summary>
        public EOBRConfiguration()
         {
            serialNumber = String.Empty;
            unitID = String.Empty;
            companyPasskey = String.Empty;
            systemMode = SystemMode.Unknown;
            busType = String.Empty;
            dataCollectionRate = 0;
            realTimeClock = DateTime.MinValue;
            engineOffTimeout = 0;
            odometerCalibrationOffset = 0;
            odometerCalibrationMultiplier = 0;
         }
    }
}
