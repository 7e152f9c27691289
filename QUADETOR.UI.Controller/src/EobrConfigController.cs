/*
 * Configures the EOBR device in EobrReader.Current and calibrates its odometer, keeping a local
 * copy of each configuration through EobrConfigurationFacade. Most public methods first check
 * IsEobrDeviceOnline and return a failure value if the device is offline. Configuration sets the
 * device's identifier, sleep timeout, data rate and passkey from the company settings, then sets
 * or probes the engine data bus. It then reads the settings back (ReadConfig), saves them locally
 * (SaveConfig) and submits all unsubmitted configurations to the DMO. Calibration writes an offset
 * or a multiplier to the device, saves a configuration that records the dashboard reading, the
 * EOBR reading and the date, resets the last-odometer reference and submits; IsOdometerOffSetValid
 * and IsOdometerCalibrationRequired later check against that record.
 */
using System;
using QUADETOR.Shared.ProxyData;
using System.ServiceModel;
using System.Collections.Generic;
using QUADETOR.UI.Controller.DataAccess;
using QUADETOR.Services.AuthenticationLibrary;
using QUADETOR.UI.Controller.EOBR;
using QUADETOR.UI.Controller.Utility;
using System.Threading;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.EOBR;


namespace QUADETOR.UI.Controller
{
    /// <summary>
    /// Provides configuration and odometer calibration of the EOBR device.
    /// </summary>
    public class EobrConfigController : QUADETOR.UI.Controller.Share.ControllerBase
    {
        #region Constants
        /// <summary>
        /// A calibration counts as current for fewer than this many days after its stored date; see
        /// IsOdometerCalibrationRequired.
        /// </summary>
        private const int ODOMETER_CALIBRATION_PERIOD_DAYS = 30;
        /// <summary>
        /// Pause after each bus-type change, before the bus is read or tested again.
        /// </summary>
        private const int BUS_CONFIG_WAIT_MILLISECONDS = 5000;
        /// <summary>
        /// Exact kilometres per international mile; odometer values are handled in miles and
        /// converted only for display or entry when the employee shows distances in kilometres.
        /// </summary>
        private const decimal MILES_TO_KILOMETERS = 1.609344m;
        #endregion

        #region EOBR Configuration Methods
        /// <summary>
        /// Returns the identifier the device reports, or null when there is no current reader; the
        /// device does not have to be online.
        /// </summary>
        public string CurrentTractorNumber()
        {
            string currentTractorNumber = null;

            if (EobrReader.Current != null)
            {
                currentTractorNumber = EobrReader.Current.Technician_GetUniqueIdentifier();
            }
            return currentTractorNumber;
        }


        /// <summary>
        /// Performs the default configuration on the EOBR assigned to the tractorNumber.
        /// </summary>
        /// <param name="eobrId">The identifier for the Tractor.</param>
        /// <returns>success indicator</returns>
        public bool PerformEobrConfiguration(string eobrId)
        {
            // Probes both engine buses: it tests the active bus, switches to the other, waits,
            // tests that one, and leaves the device on whichever bus tested valid. Returns false
            // when the device is offline, when general setup or a bus change fails, or when
            // neither bus tests valid, and throws when both do.
            bool success = false;
            if (IsEobrDeviceOnline())
            {
                int errorCode = -1;
                EobrReader eobrReader = EobrReader.Current;

                // General setup runs first, and a failure returns before any bus is touched.
                success = PerformGeneralEobrConfiguration(eobrId);
                if (!success)
                {
                    return false;
                }

                bool is4WireJ1708Bus = false;
                bool is6WireJ1939Bus = false;

                // check the Bus Type
                ActiveBusType currentBus = eobrReader.Technician_GetBusType();
                // The test result belongs to the bus that is active now; the switch below records
                // it and moves the device to the other bus.
                bool isCurrBusConfigValid = eobrReader.Technician_TestJBusConfig();


                // check the alternate bus..
                switch (currentBus)
                {
                    case ActiveBusType.J1708:
                        is4WireJ1708Bus = isCurrBusConfigValid;
                        errorCode = eobrReader.Technician_SetBusType((int)ActiveBusType.J1939);
                        break;
                    case ActiveBusType.J1939:
                        is6WireJ1939Bus = isCurrBusConfigValid;
                        errorCode = eobrReader.Technician_SetBusType((int)ActiveBusType.J1708);
                        break;
                }

                // A bus type other than J1708 or J1939 matches no case, so errorCode keeps its -1
                // from above and no switch is made.
                if (errorCode != EobrReader.ERR_SUCCESS)
                {
                    return false;
                }


                //wait a bit for the setbuscodehandler to do its thing...
                Thread.Sleep(BUS_CONFIG_WAIT_MILLISECONDS);

                // check the Bus Type
                currentBus = eobrReader.Technician_GetBusType();
                // After the wait the other bus should be active, so its test result fills the
                // other flag.
                isCurrBusConfigValid = eobrReader.Technician_TestJBusConfig();

                switch (currentBus)
                {
                    case ActiveBusType.J1708:
                        is4WireJ1708Bus = isCurrBusConfigValid;
                        break;
                    case ActiveBusType.J1939:
                        is6WireJ1939Bus = isCurrBusConfigValid;
                        break;
                }

                if (!is4WireJ1708Bus && !is6WireJ1939Bus)
                {
                    return false;
                }

                // When both buses test valid there is no single choice, so this throws instead of
                // returning false.
                if (is4WireJ1708Bus && is6WireJ1939Bus)
                {
                    throw new ApplicationException("Multiple engine data buses detected.  A specific bus must be chosen manually.");
                }

                // now reset to the valid bus
                switch (currentBus)
                {
                    // Exactly one flag is true here. Example: starting on a valid J1708, the probe
                    // leaves J1939 active and invalid, so the device is set back to J1708 and
                    // given the same wait. If the active bus is already the valid one, errorCode
                    // keeps the successful value from the earlier switch.
                    case ActiveBusType.J1708:
                        if (!is4WireJ1708Bus)
                        {
                            errorCode = eobrReader.Technician_SetBusType((int)ActiveBusType.J1939);
                            Thread.Sleep(BUS_CONFIG_WAIT_MILLISECONDS);
                        }
                        break;
                    case ActiveBusType.J1939:
                        if (!is6WireJ1939Bus)
                        {
                            errorCode = eobrReader.Technician_SetBusType((int)ActiveBusType.J1708);
                            Thread.Sleep(BUS_CONFIG_WAIT_MILLISECONDS);
                        }
                        break;
                }

                if (errorCode != EobrReader.ERR_SUCCESS)
                {
                    return false;
                }


                // With the bus settled, the settings are read back from the device, saved locally
                // and submitted, and that outcome is returned.
                success = ReadAndSendCurrentConfigToDMO();
            }

            return success;
        }


        /// <summary>
        /// Performs the default configuration on the EOBR assigned to the tractorNumber.
        /// </summary>
        /// <param name="eobrId">The identifier for the Tractor.</param>
        /// <returns>success indicator</returns>
        public bool PerformEobrConfiguration(string eobrId, ActiveBusType busType)
        {
            // Sets the given bus directly, without probing or waiting. Reading is suspended for
            // the whole sequence, and the finally block runs on every return path, including the
            // early false returns.
            bool success = false;
            if (IsEobrDeviceOnline())
            {
                EobrReader eobrReader = EobrReader.Current;
                try
                {
                    eobrReader.SuspendReading();
                    success = PerformGeneralEobrConfiguration(eobrId);
                    if (!success)
                    {
                        return false;
                    }

                    int errorCode = eobrReader.Technician_SetBusType((int)busType);
                    if (errorCode != EobrReader.ERR_SUCCESS)
                    {
                        return false;
                    }

                    success = ReadAndSendCurrentConfigToDMO();
                }
                finally
                {
                    // Resumes only an existing timer. At the first login the duty-log screen starts
                    // periodic reading once its handlers are attached, so they get the history.
                    if (eobrReader.ReadTimer != null) eobrReader.ResumeReading();
                }
            }

            return success;
        }

        /// <summary>
        /// Calculates the dashboard odometer as: Odometer Calibration Offset + Actual EOBR Odometer.
        /// </summary>
        /// <returns>The calculated dashboard odometer if it can be calculated; otherwise, -1.</returns>
        public decimal CalculateDashboardOdometer()
        {
            // Returns -1 when the device is offline or the status read fails, and 0 when the
            // calibration values cannot be read.
            decimal calcuatedDashboardOdometer = -1.0M;
            if (IsEobrDeviceOnline())
            {
                EobrReader eobrReader = EobrReader.Current;

                QUADETOR.EOBR.StatusRecord record = new QUADETOR.EOBR.StatusRecord();
                int result = eobrReader.Technician_GetCurrentData(record, false, false);
                if (result == EobrReader.ERR_SUCCESS)
                {
                    double offset = 0;
                    double multiplier = 0;

                    // Adds the stored offset to the raw reading: a reading of 119850 with an
                    // offset of 150 gives 120000 miles, or 193121.28 when distances are shown in
                    // kilometres.
                    if (eobrReader.ReadOdometerCalibrationValues(out offset, out multiplier))
                    {
                        calcuatedDashboardOdometer = record.OdometerReading;
                        calcuatedDashboardOdometer += (decimal)offset;

                        EmployeeLogController elc = new EmployeeLogController();
                        if (elc.DisplayDistanceAsKilometers)
                        {
                            calcuatedDashboardOdometer *= MILES_TO_KILOMETERS;
                        }
                    }
                    else
                    {
                        calcuatedDashboardOdometer = 0;
                    }
                }
            }
            return calcuatedDashboardOdometer;
        }

        /// <summary>
        /// Adjusts (if possible) the EOBR odometer so that it aligns with the actual dashboard odometer value.
        /// </summary>
        /// <param name="actualDashboardOdometerValue">The current actual odometer reading on the truck dashboard odometer.</param>
        /// <returns>true or false if the adjustment succeeded.</returns>
        public bool PerformOdometerCalibrationOffset(decimal actualDashboardOdometerValue)
        {
            // Writes offset = dashboard minus EOBR reading, in miles, to the device with
            // multiplier 0, then saves the calibration record and syncs. Returns false unless the
            // device is online, has engine telemetry, and both the write and the save succeed.
            bool success = false;
            if (IsEobrDeviceOnline())
            {
                EobrReader reader = EobrReader.Current;
                QUADETOR.EOBR.StatusRecord record = new QUADETOR.EOBR.StatusRecord();
                int result = reader.Technician_GetCurrentData(record, false, false);
                if (result == EobrReader.ERR_SUCCESS && record.IsEngineTelemetryAvailable)
                {

                    decimal lastDashBoardOdometer = -1.0m;
                    decimal lastEobrOdometer = -1.0m;

                    decimal currentOdometer = -1;

                    // The reading is used only when OdometerInValidRange accepts it, checked
                    // against its dashboard-converted value; otherwise currentOdometer stays -1
                    // and the else branch logs instead of calibrating.
                    if (reader.OdometerInValidRange(record.TimeStampUtc, reader.Technician_ConvertToDashboardOdometer(record.OdometerReading), out lastDashBoardOdometer, out lastEobrOdometer))
                    {
                        currentOdometer = record.OdometerReading;
                    }

                    double offset = 0;

                    if (currentOdometer > 0)
                    {

                        EmployeeLogController elc = new EmployeeLogController();
                        if (elc.DisplayDistanceAsKilometers)
                        {
                            // A value entered in kilometres is turned back into miles, so
                            // 193121.28 km becomes 120000 before it is compared with the EOBR
                            // reading.
                            actualDashboardOdometerValue /= MILES_TO_KILOMETERS;
                        }

                        if (actualDashboardOdometerValue != currentOdometer)
                        {
                            // Example: a dashboard reading of 120000 and an EOBR reading of 119850
                            // give an offset of 150; equal values leave the offset at 0, which is
                            // still written to the device.
                            offset = (double)(actualDashboardOdometerValue - currentOdometer);
                        }

                        success = SaveOdometerCalibrations(offset, 0);

                    }
                    else
                    {
                        ErrorLog.RecordMessage(string.Format("EOBR '{0}' Perform calibration:  Current eobr odometer is invalid.  Current odometer: {1};{2}.  Last odometer: {3};{4}",
                            EobrReader.Current.EobrIdentifier, record.OdometerReading, record.TimeStampUtc.ToString("M/d/yyyy hh:mm:ss tt"), reader.LastEobrOdometer, reader.LastEobrOdometerUTCTime.ToString("M/d/yyyy hh:mm:ss tt")));
                    }
                    if (success)
                    {
                        // create the configuration entity
                        EobrConfiguration config = ReadConfig();
                        // set custom values for odometer calibration
                        config.OdometerCalibrationDate = DateTime.Now;
                        // Stored in miles after the conversion above, the same units as
                        // EobrOdometer, so IsOdometerOffSetValid can subtract the two.
                        config.DashboardOdometer = actualDashboardOdometerValue;
                        config.EobrOdometer = currentOdometer;
                        success = SaveConfig(config);

                        if (success)
                        {
                            // The reader's odometer reference moves to the new calibration, so the
                            // next records are checked in its units.
                            new LogEntryController().SetLastEobrOdometer();

                            // This also returns true when nothing was left to submit; the clock is
                            // checked only after a successful submit.
                            bool synced = SubmitEobrConfigurationsToDMO();

                            if (synced)
                            {
                                DateTime eobrClockUniversalTime = reader.ReadClockUniversalTime();
                                if (eobrClockUniversalTime != DateTime.MinValue)
                                {
                                    try
                                    {
                                        DateTime dmoTime = LogCheckerWebService.GetDMOTime();

                                        if (dmoTime != DateTime.MinValue)
                                        {

                                            // Takes the absolute difference between DMO time and
                                            // the device's UTC clock; the device clock is reset to
                                            // DMO time only when the difference exceeds the
                                            // reader's tolerance.
                                            TimeSpan deltaTime = dmoTime.Subtract(eobrClockUniversalTime);
                                            if (deltaTime.CompareTo(new TimeSpan(0, 0, 0)) < 0)
                                            {
                                                deltaTime = deltaTime.Negate();
                                            }

                                            if (deltaTime.CompareTo(reader.ClockSyncConsistencyTolerance) > 0)
                                            {
                                                reader.SetClockUniversalTime(dmoTime);
                                            }
                                        }
                                    }
                                    catch (QUADETOR.Services.AuthenticationLibrary.CFFaultException fault)
                                    {
                                        // A failure while reading or setting the clock is logged
                                        // and does not change success, which already reflects the
                                        // saved calibration.
                                        ErrorLog.RecordException(fault);
                                    }
                                    catch (CommunicationException commEx)
                                    {
                                        //Connection problems
                                        ErrorLog.RecordMessage("EobrConfigController.SubmitEobrConfigurationsToDMO: " +
                                            "CommunicationException error occurred -- " + commEx.Message);
                                        NetworkUtilities.ReportNetworkError(commEx);
                                    }
                                    catch (TimeoutException timeoutException)
                                    {
                                        // Extra handling for the timeout exception, so that we can
                                        // ReportNetworkError() for this exception
                                        ErrorLog.RecordMessage("EobrConfigController.SubmitEobrConfigurationsToDMO: " +
                                            "TimeoutException error occurred -- " + timeoutException.Message);
                                        NetworkUtilities.ReportNetworkError(timeoutException);
                                    }
                                    catch (ApplicationException appE)
                                    {
                                        ErrorLog.RecordException(appE);
                                    }
                                    catch (Exception e)
                                    {
                                        HandleException(e);
                                    }

                                }
                            }
                        }

                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Adjusts (if possible) the EOBR odometer so that it aligns with the actual dashboard odometer value with a multiplier.
        /// </summary>
        /// <param name="actualDashboardOdometerValue">The current actual odometer reading on the truck dashboard odometer.</param>
        /// <returns>true or false if the adjustment succeeded.</returns>
        public bool PerformOdometerCalibrationMultiplier(decimal actualDashboardOdometerValue)
        {
            // Follows the same flow as the offset method, but writes a ratio with offset 0 and
            // does not resync the clock; the result of SubmitEobrConfigurationsToDMO is not used.
            bool success = false;
            if (IsEobrDeviceOnline())
            {
                EobrReader reader = EobrReader.Current;
                QUADETOR.EOBR.StatusRecord record = new QUADETOR.EOBR.StatusRecord();
                int result = reader.Technician_GetCurrentData(record, false, false);
                if (result == EobrReader.ERR_SUCCESS && record.IsEngineTelemetryAvailable)
                {
                    decimal lastDashBoardOdometer = -1.0m;
                    decimal lastEobrOdometer = -1.0m;

                    decimal currentOdometer = -1;

                    if (reader.OdometerInValidRange(record.TimeStampUtc, reader.Technician_ConvertToDashboardOdometer(record.OdometerReading), out lastDashBoardOdometer, out lastEobrOdometer))
                    {
                        currentOdometer = record.OdometerReading;
                    }

                    EmployeeLogController elc = new EmployeeLogController();
                    if (elc.DisplayDistanceAsKilometers)
                    {
                        // Unlike the offset method, the kilometre conversion happens before the
                        // validity check, so it also runs when the EOBR reading is invalid.
                        actualDashboardOdometerValue /= MILES_TO_KILOMETERS;
                    }

                    double multiplier = 0;
                    if (currentOdometer > 0 && actualDashboardOdometerValue != currentOdometer)
                    {
                        // Example: a dashboard reading of 120000 over an EOBR reading of 100000
                        // gives 1.2; when the two are equal the multiplier stays 0, and 0 is
                        // written.
                        multiplier = (double)(actualDashboardOdometerValue / currentOdometer);
                    }

                    // As in the offset method, an invalid EOBR reading calibrates and saves nothing.
                    if (currentOdometer > 0)
                    {
                        success = SaveOdometerCalibrations(0, multiplier);
                    }
                    if (success)
                    {
                        // create the configuration entity
                        EobrConfiguration config = ReadConfig();
                        // set custom values for odometer calibration
                        config.OdometerCalibrationDate = DateTime.Now;
                        config.DashboardOdometer = actualDashboardOdometerValue;
                        config.EobrOdometer = currentOdometer;
                        success = SaveConfig(config);
                        if (success)
                        {
                            new LogEntryController().SetLastEobrOdometer();

                            SubmitEobrConfigurationsToDMO();
                        }

                    }
                }
            }
            return success;
        }


        /// <summary>
        /// Submits any unsubmitted EOBR Configurations that are in the SD Database to the DMO if network connectivity is available.
        /// </summary>
        /// <returns>true or false, true if no unsubmitted EOBR Configurations exist, true if all unsubmitted
        /// EOBR Configurations were submitted, false otherwise.</returns>
        public bool SubmitEobrConfigurationsToDMO()
        {
            // Returns false only when the network is unavailable or an exception is caught; an
            // empty list of unsubmitted configurations counts as success.
            bool success = false;
            if (IsNetworkAvailable)
            {
                try
                {
                    EobrConfigurationFacade facade = new EobrConfigurationFacade(CurrentUser);
                    List<EobrConfiguration> configs = facade.FetchAllUnsubmitted();
                    if (configs != null && configs.Count > 0)
                    {
                        for (int i = 0; i < configs.Count; i++)
                        {
                            EobrConfiguration config = configs[i];
                            // Each configuration is replaced by the one the web service returns,
                            // saved under its serial number, and then marked as submitted.
                            config = LogCheckerWebService.SubmitEobrConfiguration(config);

                            // If a later submit throws, the earlier configurations stay marked and
                            // the rest stay unsubmitted for the next call.
                            facade.Save(config.SerialNumber, config);
                            facade.MarkAsSubmitted(config);
                        }
                    }

                    success = true;
                }
                catch (QUADETOR.Services.AuthenticationLibrary.CFFaultException fault)
                {
                    ErrorLog.RecordException(fault);
                }
                catch (CommunicationException commEx)
                {
                    //Connection problems
                    ErrorLog.RecordMessage("EobrConfigController.SubmitEobrConfigurationsToDMO: " +
                        "CommunicationException error occurred -- " + commEx.Message);
                    NetworkUtilities.ReportNetworkError(commEx);
                }
                catch (TimeoutException timeoutException)
                {
                    // Extra handling for the timeout exception, so that we can
                    // ReportNetworkError() for this exception
                    ErrorLog.RecordMessage("EobrConfigController.SubmitEobrConfigurationsToDMO: " +
                        "TimeoutException error occurred -- " + timeoutException.Message);
                    NetworkUtilities.ReportNetworkError(timeoutException);
                }
                catch (ApplicationException appE)
                {
                    ErrorLog.RecordException(appE);
                }
                catch (Exception e)
                {
                    HandleException(e);
                }
            }

            return success;
        }

        /// <summary>
        /// Indicates if the odometer calibration is required.  It is required if calibration has never been performed
        /// or if the last calibration occurred more than 30 days prior to now.
        /// </summary>
        /// <returns>true or false, true if the odometer calibration is required; otherwise, false.</returns>
        public bool IsOdometerCalibrationRequired()
        {
            // Returns false when the device is offline; otherwise true unless a stored or
            // downloaded configuration has a calibration date less than 30 days back.
            bool isCalibrationRequired = false;
            if (IsEobrDeviceOnline())
            {
                isCalibrationRequired = true;
                // retrieve the company configuration for the eobr
                EobrConfigurationFacade facade = new EobrConfigurationFacade(CurrentUser);
                // The lookup uses the device serial number; a missing record triggers a download,
                // which needs the network, and a null result keeps the answer true.
                EobrConfiguration config = facade.Fetch(EobrReader.Current.EobrSerialNumber);

                // if it still doesn't exist, download the configuration from the DMO
                if (config == null)
                {
                    config = DowloadConfigFromDMO();

                }

                if (config != null && config.OdometerCalibrationDate != DateTime.MinValue)
                {
                    // Today is midnight, while the stored date carries the time it was saved.
                    // Calibrated at 18:00 on the 1st, the span on the 31st is 29.25 days and still
                    // current; a day later it is 30.25, so calibration is required.
                    TimeSpan span = DateTime.Today.Subtract(config.OdometerCalibrationDate);
                    if (span.TotalDays < ODOMETER_CALIBRATION_PERIOD_DAYS)
                    {
                        isCalibrationRequired = false;
                    }
                }
            }

            return isCalibrationRequired;
        }

        /// <summary>
        /// Indicates if the odometer offset is valid, assuming that the tractor odometer has not rolled over.
        /// </summary>
        /// <returns>
        /// true or false, true if the odometer offset is valid OR an odometer offset has never been performed; otherwise, false (which indicates
        /// that the tractor odometer has rolled over or the odometer has been switched to measure metric such as miles to kilometers).
        /// </returns>
        public bool IsOdometerOffSetValid(decimal curDashboardOdom, out bool eobrOdometerValid)
        {
            // Starts true and turns false only when a stored calibration and both current readings
            // are positive and the dashboard-minus-EOBR gap has moved by more than 20.
            // eobrOdometerValid turns false only when the current EOBR reading fails the range
            // check; EobrReader.Current is used without the online check.
            bool result = true;
            eobrOdometerValid = true;

            EobrReader reader = EobrReader.Current;

            // load the last offset condition
            EobrConfigurationFacade facade = new EobrConfigurationFacade(CurrentUser);
            EobrConfiguration config = facade.Fetch(reader.EobrSerialNumber);

            // A reader with no reference yet is given the EOBR odometer and time of the last log
            // entry before the range check below.
            if (reader.LastEobrOdometerUTCTime == DateTime.MinValue)
            {
                // load the last log entry's eobr odometer
                LogEntryController controller = new LogEntryController();
                decimal eobrOdom = -1;
                DateTime time = DateTime.MinValue;
                controller.GetLastEobrOdometer(out eobrOdom, out time);
                reader.LastEobrOdometer = eobrOdom;
                reader.LastEobrOdometerUTCTime = time;
            }

            QUADETOR.EOBR.StatusRecord record = new QUADETOR.EOBR.StatusRecord();
            int statusResult = reader.Technician_GetCurrentData(record, false, false);
            // When the status read fails, both results stay true.
            if (statusResult == EobrReader.ERR_SUCCESS)
            {
                decimal lastDashOdom = -1.0m;
                decimal lastEobrOdom = -1.0m;

                decimal currentEobrOdometer = -1;
                if (reader.OdometerInValidRange(record.TimeStampUtc, reader.Technician_ConvertToDashboardOdometer(record.OdometerReading), out lastDashOdom, out lastEobrOdom))
                {
                    currentEobrOdometer = record.OdometerReading;
                }
                else
                {
                    eobrOdometerValid = false;
                    ErrorLog.RecordMessage(string.Format("EOBR '{0}' Perform calibration:  Current eobr odometer is invalid.  Current odometer: {1};{2}.  Last odometer: {3};{4}",
                        EobrReader.Current.EobrIdentifier, record.OdometerReading, record.TimeStampUtc.ToString("M/d/yyyy hh:mm:ss tt"),
                        reader.LastEobrOdometer, reader.LastEobrOdometerUTCTime.ToString("M/d/yyyy hh:mm:ss tt")));
                }

                // the last config record must be valid and both eobrs must have readings
                if (config != null && config.DashboardOdometer > 0 && config.EobrOdometer > 0 &&
                    curDashboardOdom > 0 && currentEobrOdometer > 0)
                {
                    // for the EOBR odometer to be valid, the difference between the dashboard odometer and the eobr odometer cannot have
                    // changed by more than 20
                    decimal previousDelta = config.DashboardOdometer - config.EobrOdometer;
                    decimal currentDelta = curDashboardOdom - currentEobrOdometer;

                    // Example: a stored 100000 dashboard and 99000 EOBR give a gap of 1000; now
                    // 105020 and 104000 give 1020, a change of 20, so the offset is still valid,
                    // while a gap of 1021 would make it invalid.
                    if (Math.Abs(previousDelta - currentDelta) > 20.0m)
                    {
                        result = false;
                    }
                }

            }

            return result;
        }


        #endregion

        #region EobrConfiguration Methods

        /// <summary>
        /// Attempts to download the EOBR Configuration from the DMO for the connected EOBR.
        /// </summary>
        /// <returns>The downloaded <cref>EobrConfiguration</cref> if it was successfully downloaded; otherwise, null.</returns>
        public EobrConfiguration DowloadConfigFromDMO()
        {
            // Returns null when the network or the device is unavailable or a failure is caught. A
            // downloaded configuration is saved locally and returned even if the save fails, since
            // SaveConfig reports failure only through its return value, which is not checked here.
            EobrConfiguration config = null;

            if (IsNetworkAvailable && IsEobrDeviceOnline())
            {
                try
                {
                    string serialNumber = EobrReader.Current.EobrSerialNumber;
                    config = LogCheckerWebService.DownloadEobrConfiguration(serialNumber);

                    SaveConfig(config);
                }
                catch (QUADETOR.Services.AuthenticationLibrary.CFFaultException fault)
                {
                    ErrorLog.RecordException(fault);
                }
                catch (CommunicationException commEx)
                {
                    //Connection problems
                    ErrorLog.RecordMessage("EobrConfigController.DowloadConfigFromDMO: " +
                        "CommunicationException error occurred -- " + commEx.Message);
                    NetworkUtilities.ReportNetworkError(commEx);
                }
                catch (TimeoutException timeoutException)
                {
                    // Extra handling for the timeout exception, so that we can
                    // ReportNetworkError() for this exception
                    ErrorLog.RecordMessage("EobrConfigController.DowloadConfigFromDMO: " +
                        "TimeoutException error occurred -- " + timeoutException.Message);
                    NetworkUtilities.ReportNetworkError(timeoutException);
                }
                catch (Exception e)
                {
                    HandleException(e);
                }
            }
            return config;
        }

        /// <summary>
        /// Retrieves the Eobr Configuration for the connected EOBR from the local database.
        /// </summary>
        /// <returns>The configuration for the connected EOBR, or null if one doesn't exist.</returns>
        public EobrConfiguration GetConfigFromDB()
        {
            EobrReader reader = EobrReader.Current;
            EobrConfigurationFacade facade = new EobrConfigurationFacade(CurrentUser);

            // Looks up by the serial number of the current reader, whether or not it is online.
            return facade.Fetch(reader.EobrSerialNumber);
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Returns false when there is no current reader or its state is anything other than
        /// ONLINE; an ApplicationException raised while reading the state is passed on to the
        /// caller.
        /// </summary>
        private bool IsEobrDeviceOnline()
        {
            bool selectedEobrIsOnline = false;

            if (EobrReader.Current != null)
            {
                // verify that the eobr selection is connected.
                try
                {
                    if (EobrReader.Current.CurrentConnectionState == EobrReader.ConnectionState.ONLINE)
                    {
                        selectedEobrIsOnline = true;
                    }
                }
                catch (ApplicationException appE)
                {
                    throw appE;
                }
            }

            return selectedEobrIsOnline;
        }

        /// <summary>
        /// Brings four device settings into line with the company settings: identifier, sleep
        /// timeout, collection rate and passkey. Each is written only when it differs, and the
        /// method returns false at the first failed write, so the settings after it stay unchanged.
        /// </summary>
        private bool PerformGeneralEobrConfiguration(string eobrId)
        {
            int errorCode = -1;
            EobrReader eobrReader = EobrReader.Current;

            // get current unique identifier
            string tractorNumber = eobrReader.GetUniqueIdentifier();
            if (tractorNumber != eobrId)
            {
                // set unique identifier
                errorCode = eobrReader.SetUniqueIdentifier(eobrId);
                if (errorCode != EobrReader.ERR_SUCCESS)
                {
                    return false;
                }
            }

            int sleepModeMinutes = eobrReader.Technician_GetEngineOffCommsTimeoutDuration();
            if (sleepModeMinutes != Globals.CompanyConfigSettings.EobrSleepModeMinutes)
            {
                // set Eobr sleep mode setting
                errorCode = eobrReader.Technician_SetEngineOffCommsTimeoutDuration(Globals.CompanyConfigSettings.EobrSleepModeMinutes);
                if (errorCode != EobrReader.ERR_SUCCESS)
                {
                    return false;
                }
            }
            int dataRateSeconds = eobrReader.GetDataCollectionRate();
            if (dataRateSeconds != Globals.CompanyConfigSettings.EobrDataCollectionRateSeconds)
            {
                // set Eobr Data Collection Rate Seconds setting
                errorCode = eobrReader.Technician_SetDataCollectionRate(Globals.CompanyConfigSettings.EobrDataCollectionRateSeconds);
                if (errorCode != EobrReader.ERR_SUCCESS)
                {
                    return false;
                }
            }

            string passKey = eobrReader.Technician_GetCompanyPassKey();
            if (passKey != Globals.CompanyConfigSettings.EobrDiscoveryPasskey)
            {
                // set Passkey
                errorCode = eobrReader.Technician_SetCompanyPassKey(Globals.CompanyConfigSettings.EobrDiscoveryPasskey);
                if (errorCode != EobrReader.ERR_SUCCESS)
                {
                    return false;
                }
            }

            // a reference clock will not exist at the time of the initial configuration.
            try
            {
                DateTime timeValue = eobrReader.Technician_ReadReferenceTimestamp();
                // With no reference timestamp yet, it makes a status read with its first flag set
                // to true, unlike the other status reads; if that read fails, the whole setup
                // fails.
                if (timeValue == DateTime.MinValue)
                {
                    QUADETOR.EOBR.StatusRecord record = new QUADETOR.EOBR.StatusRecord();
                    errorCode = eobrReader.Technician_GetCurrentData(record, true, false);
                    if (errorCode != EobrReader.ERR_SUCCESS)
                    {
                        return false;
                    }
                }
            }
            catch (ApplicationException)
            {
                // An ApplicationException from the timestamp read or the status read counts as
                // failure instead of reaching the caller.
                return false;
            }

            return true;
        }

        private bool ReadAndSendCurrentConfigToDMO()
        {
            // Each stage runs only if the one before it succeeded: device online, configuration
            // read, local save, DMO submit.
            bool success = false;
            if (IsEobrDeviceOnline())
            {
                EobrConfiguration config = ReadConfig();
                if (config != null)
                {
                    success = SaveConfig(config);
                    if (success)
                    {
                        success = SubmitEobrConfigurationsToDMO();
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Reads the EOBR configuration from the connected device.
        /// </summary>
        /// <returns>The EobrConfiguration of the connected device.</returns>
        private EobrConfiguration ReadConfig()
        {
            // Returns null when the device is offline; otherwise it fills the serial number,
            // identifier, timeout, rate, passkey, bus type and firmware revision from the device.
            EobrConfiguration config = null;

            if (IsEobrDeviceOnline())
            {
                config = new EobrConfiguration();

                EobrReader eobrReader = EobrReader.Current;
                config.SerialNumber = eobrReader.GetSerialNumber();
                config.TractorNumber = eobrReader.GetUniqueIdentifier();
                config.SleepModeMinutes = eobrReader.Technician_GetEngineOffCommsTimeoutDuration();
                config.DataCollectionRate = eobrReader.GetDataCollectionRate();
                config.DiscoveryPasskey = eobrReader.Technician_GetCompanyPassKey();
                ActiveBusType bustype = eobrReader.Technician_GetBusType();
                // A bus type other than J1708 or J1939 leaves DatabusType at its default.
                switch (bustype)
                {
                    case ActiveBusType.J1708:
                        config.DatabusType = DatabusTypeEnum.J1708;
                        break;
                    case ActiveBusType.J1939:
                        config.DatabusType = DatabusTypeEnum.J1939;
                        break;
                }

                string firmwareRev, usbFirmwareRevision, statusRecordRevision, dllRevision, bootloaderRevision;
                // Only the firmware revision is kept; the other revisions are read and then
                // dropped.
                eobrReader.Technician_GetEOBRRevisions(out firmwareRev, out usbFirmwareRevision, out statusRecordRevision, out dllRevision, out  bootloaderRevision);

                config.FirmwareVersion = firmwareRev;
            }

            return config;
        }

        private bool SaveOdometerCalibrations(double offset, double multiplier)
        {
            bool success = false;
            EobrReader reader = EobrReader.Current;
            // The offset method passes multiplier 0 and the multiplier method passes offset 0;
            // success means the device returned ERR_SUCCESS.
            int result = reader.Technician_SetOdometerCalibration(offset, multiplier);
            success = (result == EobrReader.ERR_SUCCESS);

            return success;
        }

        private bool SaveConfig(EobrConfiguration eobrConfig)
        {
            bool success = false;
            try
            {
                // A null configuration stores nothing but still counts as success.
                if (eobrConfig != null)
                {
                    EobrConfigurationFacade facade = new EobrConfigurationFacade(CurrentUser);
                    facade.Save(eobrConfig.SerialNumber, eobrConfig);
                }

                success = true;
            }
            catch (Exception e)
            {
                // Any exception during the save is handled here and turns into a false result.
                HandleException(e);
            }

            return success;
        }

        #endregion
    }
}
