using System;
using System.Collections.Generic;
using System.ServiceModel;

using QUADETOR.EOBR;
using QUADETOR.Services.AuthenticationLibrary;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.DataAccess;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.Utility;


namespace QUADETOR.UI.Controller
{

    /// <summary>
    /// A controller class for managing Eobr Status records.
    /// </summary>
    /// <remarks><para>EngineRecords are recorded based on the adjustable interval set 
    /// in Globals.AppSettings.StatusRecordLogIntervalMs. For instance, if this setting
    /// is set to 30,000, then records will be collected every 30 seconds. If this interval
    /// is set to -1, this feature is effectively "disabled", and no records will be collected.
    /// Use this value under limited circumstances, such as during A-B testing.</para>
    /// <para>EngineRecords are saved locally in a local SQL CE database. New records are saved 
    /// to this database on a regular basis. Unsubmitted records are sent to a back-end web 
    /// service whenever an interval record is stored.</para>
    /// </remarks>
    public class EngineRecordController : QUADETOR.UI.Controller.Share.ControllerBase
    {
        /// <summary>
        /// The number of seconds before and after a hard brake occurence to store as extra records.
        /// Note that these are approximations, because the interval is computed as N seconds after 
        /// the time of the record occurrance ... not N EobrReport request record occurrances.
        /// </summary>
        private const int HARD_BRAKE_SURROUNDING_SECONDS = 10;

        // The IsEnabled parameter how gets it's value based on the Globals.AppSettings setting.
        // A value of -1 means that records should not be generated, so this parameter is false.
        // Any other value means records are enabled, and the time interval between each recording
        // is determined to be the value of the Globals setting.
        private bool IsEnabled { set; get; }
        /// <summary>
        /// Zero when the configured interval is 0, so every successful telemetry reading becomes
        /// due for recording; TimeSpan.MinValue when disabled and never read then.
        /// </summary>
        private TimeSpan RecordingInterval { set; get; }

        /// <summary>
        /// Custom EngineRecord constructor to read threshold settings, and pass it 
        /// to some sub-objects for storage.
        /// </summary>
        public EngineRecordController()
        {
            int msInterval = Globals.AppSettings.StatusRecordLogIntervalMS;

            // Any negative value disables recording, not only -1. For example, 30000 gives a 30
            // second interval.
            if (msInterval < 0)
            {
                IsEnabled = false;
                RecordingInterval = TimeSpan.MinValue;
            }
            else
            {
                IsEnabled = true;
                // Uses the milliseconds overload, so 30000 becomes 00:00:30.
                RecordingInterval = new TimeSpan(0, 0, 0, 0, msInterval);
            }
        }
        
        /// <summary>
        /// The next timestamp at which a EOBR query should result in recording an Engine record.
        /// This value should be stored in the service's state, and retrieved from MePortable using the 
        /// StateConsts.NextEngineRecordingTimestamp key.
        /// </summary>
        private DateTime NextEngineRecordingTimestamp 
        { 
            get
            {
                DateTime nextTimestamp;
                object stateObj = FetchFromState(StateConsts.NextEngineRecordingTimestamp);
                // A missing state entry reads as DateTime.MinValue, which
                // ShouldProcessEngineRecord treats as "record now" and CalculateNextRecordingTime
                // also writes after a failed read.
                if (stateObj == null)
                {
                    // If nothing was fetched from state, conclude that the app just started,
                    // and default to the MinValue.
                    nextTimestamp = DateTime.MinValue;
                }
                else
                {
                    // The state entry must hold a DateTime; any other type makes this cast throw.
                    nextTimestamp = (DateTime)stateObj;
                }
                return nextTimestamp;
            }

            set
            {
                AddToState(StateConsts.NextEngineRecordingTimestamp, value);
            }
        }



        /// <summary>
        /// The most recent Eobr Status Record, typically captured during the most
        /// recent EOBR task execution. This is a persistent variable that should be
        /// stored in MePortable under the key StateConsts.PreviousEobrStatusRecord
        /// </summary>
        private StatusRecord PreviousEobrStatusRecord
        {
            get
            {
                StatusRecord prevEobrStatusRecord = null;
                object stateObj = FetchFromState(StateConsts.PreviousEobrStatusRecord);
                if (stateObj != null)
                {
                    prevEobrStatusRecord = (StatusRecord)stateObj;
                }
                return prevEobrStatusRecord;
            }

            set
            {
                AddToState(StateConsts.PreviousEobrStatusRecord, value);
            }
        }



        /// <summary>
        /// The last timestamp in which a hard brake EngineRecord was recorded. This is 
        /// used in relationship to HARD_BRAKE_SURROUNDING_SECONDS, so 
        /// that EngineRecords occuring just after a hard break will be recorded. This 
        /// value is should be stored in state using the key StateConsts.HardBrakeRecordingTimestamp.
        /// If a hard brake has never been recorded, the value will be DateTime.MinValue.
        /// </summary>
        private DateTime HardBrakeRecordingTimestamp
        {
            get 
            {
                // DateTime.MinValue doubles as "no hard brake window open"; DetermineRecordType
                // and ProcessEngineRecord both test for it.
                DateTime lastHardBrakeTimestamp = DateTime.MinValue;
                object stateObj = FetchFromState(StateConsts.HardBrakeRecordingTimestamp);
                if (stateObj != null)
                {
                    lastHardBrakeTimestamp = (DateTime)stateObj;
                }
                return lastHardBrakeTimestamp; 
            }

            set
            {
                AddToState(StateConsts.HardBrakeRecordingTimestamp, value);
            }
        }



        /// <summary>
        /// The current eobr configuration. This should be an option that is persistently
        /// stored using the StateConsts.CurrentEobrConfig key, as it won't change often.
        /// </summary>
        private EobrConfiguration CurrentEobrConfiguration
        {
            get
            {
                EobrConfiguration config = null;
                object stateObj = FetchFromState(StateConsts.CurrentEobrConfig);
                if (stateObj != null)
                {
                    config = (EobrConfiguration)stateObj;
                }
                return config;
            }

            set
            {
                AddToState(StateConsts.CurrentEobrConfig, value);
            }
        }



        /// <summary>
        /// Determine if an Engine record entry should be recorded, and if so, call _Save.
        /// </summary>
        /// <param name="eobrSerialNbr"></param>
        /// <param name="eobrTractorNbr"></param>
        /// <param name="designatedDriver"></param>
        /// <param name="driversLog"></param>
        /// <param name="eobrStatusRecord"></param>
        /// <param name="returnCode"></param>
        public void ProcessNewStatusRecord(
            string eobrSerialNbr,
            string eobrTractorNbr,
            User designatedDriver,
            EmployeeLog driversLog,
            StatusRecord eobrStatusRecord,
            EobrReturnCode returnCode)
        {
            if (IsEnabled == false)
            {
                return;
            }
            else
            {
                //get the last EOBR configuration. This is likely to change
                //less often than instant pings, and should be cached.
                EobrConfiguration eobrConfig = CurrentEobrConfiguration;
                // The cached configuration is reused only while the serial number matches, so
                // switching recorders always forces a fetch from the local store.
                if (eobrConfig == null || eobrConfig.SerialNumber != eobrSerialNbr)
                {
                    EobrConfigurationFacade facade = new EobrConfigurationFacade(CurrentUser);
                    eobrConfig = facade.Fetch(eobrSerialNbr);
                    // An unknown recorder gets a default configuration holding only the serial
                    // number, so its thresholds are whatever EobrConfiguration defaults to.
                    if (eobrConfig == null)
                    {
                        // A brand new EOBR, should get a brand new config.
                        eobrConfig = new EobrConfiguration();
                        eobrConfig.SerialNumber = eobrSerialNbr;
                    }
                    // Cached before the hard brake backfill and DetermineRecordType run, because
                    // both read thresholds from this configuration.
                    CurrentEobrConfiguration = eobrConfig;
                }

                // Because it is possible to have gaps between EobrRequests, and that time gap is when we are most
                // likely to have a hard brake, we double check for any hard brakes here. First make sure we have 
                // a reasonable gap in time.
                if (PreviousEobrStatusRecord != null && eobrStatusRecord != null)
                {
                    // Backfill runs only when the gap exceeds one second; two readings within the
                    // same second need no historical queries.
                    if (PreviousEobrStatusRecord.TimeStampUtc.AddSeconds((double)1) < eobrStatusRecord.TimeStampUtc)
                    {
                        // CheckForPreviousHardBrakes also overwrites PreviousEobrStatusRecord with
                        // the last historical reading, so the checks that follow compare against
                        // the second just before this reading, not the older one.
                        HardBrakeRecordingTimestamp = CheckForPreviousHardBrakes(
                                                            eobrStatusRecord,
                                                            eobrSerialNbr,
                                                            eobrTractorNbr,
                                                            designatedDriver,
                                                            eobrConfig.HardBrakeThreshold);
                    }
                }


                // The next recording time moves only when a record is actually stored; skipped
                // readings leave the schedule unchanged.
                if (ShouldProcessEngineRecord(eobrStatusRecord, returnCode))
                {
                    EngineRecordTypeEnum storedRecordType =
                        ProcessEngineRecord(eobrSerialNbr, eobrTractorNbr, designatedDriver, eobrStatusRecord);

                    DateTime nextRecordingTimestamp = CalculateNextRecordingTime(
                                                            eobrStatusRecord,
                                                            returnCode);
                    NextEngineRecordingTimestamp = nextRecordingTimestamp;

                    // Uploading and saving the driver's log happen only on interval records, so
                    // event records such as hard brakes wait for the next interval record to be
                    // sent.
                    if (storedRecordType == EngineRecordTypeEnum.Standard)
                    {
                        // Submit the stored records
                        SubmitEngineRecordsToDMO();

                        EmployeeLogController employeeLogController = new EmployeeLogController();
                        employeeLogController.SaveLocalEmployeeLog(designatedDriver, driversLog);
                    }
                }

                // Store this item so an EngineRecord can be recorded during a hard brake
                PreviousEobrStatusRecord = eobrStatusRecord;
            }
        }

        /// <summary>
        /// Submit all valid (unsent), local engine records to the DMO
        /// </summary>
        /// 
        public bool SubmitEngineRecordsToDMO()
        {
            bool transferSucceeded = false;
            // Returns false without trying when there is no network; unsent records stay marked
            // unsubmitted and are retried later.
            if (base.IsNetworkAvailable)
            {
                try
                {
                    EngineRecordFacade facade = new EngineRecordFacade(CurrentUser);
                    List<EngineRecord> engineRecords = facade.FetchAllUnsubmitted();
                    if ((engineRecords != null) && (engineRecords.Count > 0))
                    {
                        string currentOBRSerialNumber = null;
                        string currentDriverId = null;
                        EngineRecordList container = null;
                        List<EngineRecord> recordsForSingleDmoRequest = null;

                        //in the future this could change, but for 1.0, all records are sent in bulk and treated as one object
                        int NUMBER_OF_ENGINE_RECORDS_TO_SUBMIT_AT_ONCE = 500;

                        foreach (EngineRecord record in engineRecords)
                        {
                            // Batching relies on FetchAllUnsubmitted returning records grouped by
                            // driver and serial number; interleaved records would yield many small
                            // requests but still send each record once.
                            if (record.DriverEmployeeId != currentDriverId || record.EobrSerialNumber != currentOBRSerialNumber)
                            {

                                //Save the data that was cached from the last iteration.
                                //After the first iteration, all iterations will execute this code because the
                                //records have been ordered and grouped by OBRSerialNumber and driverId.
                                if (container != null && recordsForSingleDmoRequest != null && recordsForSingleDmoRequest.Count > 0)
                                {
                                    // Each batch is marked submitted only after the service call
                                    // returns, so a failed call leaves that batch unsent while
                                    // earlier batches stay marked.
                                    container.EngineRecords = recordsForSingleDmoRequest.ToArray();

                                    LogCheckerWebService.SubmitEngineRecords(container);

                                    facade.MarkAsSubmitted(recordsForSingleDmoRequest);
                                }

                                //start caching data at the first iteration, and every time the OBRSerialNumber or driverId changes.
                                container = new EngineRecordList();
                                container.EobrSerialNumber = record.EobrSerialNumber;
                                // Tractor number comes from the first record of the group; a
                                // change of tractor alone does not start a new batch.
                                container.EobrTractorNumber = record.EobrTractorNumber;
                                container.DriverEmployeeId = record.DriverEmployeeId;
                                recordsForSingleDmoRequest = new List<EngineRecord>();

                                //reset these variables
                                currentDriverId = record.DriverEmployeeId;
                                currentOBRSerialNumber = record.EobrSerialNumber;
                            }

                            recordsForSingleDmoRequest.Add(record);
                            // Caps one request at 500 records; for example, 1200 records for one
                            // driver and recorder go out as 500, 500 and 200.
                            if (recordsForSingleDmoRequest.Count >= NUMBER_OF_ENGINE_RECORDS_TO_SUBMIT_AT_ONCE)
                            {
                                container.EngineRecords = recordsForSingleDmoRequest.ToArray();

                                LogCheckerWebService.SubmitEngineRecords(container);

                                facade.MarkAsSubmitted(recordsForSingleDmoRequest);

                                //start caching data
                                container = new EngineRecordList();
                                container.EobrSerialNumber = record.EobrSerialNumber;
                                container.EobrTractorNumber = record.EobrTractorNumber;
                                container.DriverEmployeeId = record.DriverEmployeeId;
                                recordsForSingleDmoRequest = new List<EngineRecord>();
                            }
                        }

                        //End of loop -- save the cached data gathered while looping through all records.
                        if (container != null && recordsForSingleDmoRequest != null && recordsForSingleDmoRequest.Count > 0)
                        {
                            container.EngineRecords = recordsForSingleDmoRequest.ToArray();

                            LogCheckerWebService.SubmitEngineRecords(container);

                            facade.MarkAsSubmitted(recordsForSingleDmoRequest);
                        }
                    }
                    // Also reached when there was nothing to send, so true means no exception, not
                    // that records were transferred.
                    transferSucceeded = true;
                }
                catch (QUADETOR.Services.AuthenticationLibrary.CFFaultException ex)
                {
                    ErrorLog.RecordException(ex);
                }
                catch (CommunicationException ex)
                {
                    // At this stage we'll just record this error in the diagnostic log and let the process continue 
                    // on quietly.  Any network problems will surface when the user tries to login, which is the most
                    // appropriate time to report them.  The condition should be transient anyway, as any problems
                    // will have been identified when we check connectivity on the main startup screen.
                    ErrorLog.RecordMessage("EngineRecordController.SubmitEngineRecordsToDMO: CommunicationException error occurred -- " + ex.Message);
                    // Network and timeout errors are logged and reported, not rethrown; the caller
                    // sees only a false result.
                    NetworkUtilities.ReportNetworkError(ex);
                }
                catch (TimeoutException ex)
                {
                    // At this stage we'll just record this error in the diagnostic log and let the process continue 
                    // on quietly.  Error conditions surface elsewhere.
                    ErrorLog.RecordMessage("EngineRecordController.SubmitEngineRecordsToDMO: TimeoutException error occurred -- " + ex.Message);
                    NetworkUtilities.ReportNetworkError(ex);
                }
                catch (ApplicationException ex)
                {
                    ErrorLog.RecordException(ex);
                }
                catch (Exception ex)
                {
                    // Any other exception goes to the shared handler in ControllerBase instead of
                    // being swallowed here.
                    HandleException(ex);
                }
            }
            return transferSucceeded;
        }

        /// <summary>
        /// Get the last engine record for the currently selected vehicle
        /// </summary>
        public EngineRecord GetLastEngineRecord()
        {
            QUADETOR.UI.Controller.EOBR.EobrReader eobr = QUADETOR.UI.Controller.EOBR.EobrReader.Current;
            EngineRecordFacade facade = new EngineRecordFacade(CurrentUser);
            // Reads the serial number from the current EobrReader, so the result follows whichever
            // recorder is connected, not the last one processed.
            EngineRecord record = facade.FetchMostRecent(eobr.EobrSerialNumber);
            return record;
        }
 
        #region Private members
        
        /// <summary>
        /// Determine if an engine record entry should be recorded.
        /// </summary>
        /// <param name="currentEOBRRecord"></param>
        /// <param name="returnCode"></param>
        /// <returns></returns>
        /// <remarks>
        /// The currentEOBRRecord may be null when this method is called.
        /// </remarks>
        private bool ShouldProcessEngineRecord(StatusRecord currentStatusRecord, EobrReturnCode returnCode)
        {
            // Reads the scheduled time before the null check; the state read has no side effects.
            bool shouldRecord = false;
            DateTime nextRecordingTimestamp = NextEngineRecordingTimestamp;


            // Do not attempt to create a record if the status record is null
            if (currentStatusRecord == null)
            {
                // A null reading never yields a record, even on a failed return code, because the
                // failure path writes into the reading.
                return false;
            }

            if (returnCode == EobrReturnCode.S_SUCCESS)
            {
                // Only records telemetry readings.
                if (currentStatusRecord.IsEngineTelemetryAvailable)
                {
                    // With no schedule yet, the first telemetry reading after startup or after a
                    // failure is always recorded.
                    if (nextRecordingTimestamp == DateTime.MinValue)
                    {
                        // Should record this item because a next timestamp was never set.
                        shouldRecord = true;
                    }
                    else
                    {
                        // Strictly after the scheduled time; a reading stamped exactly on it waits
                        // for the next one.
                        if (nextRecordingTimestamp.CompareTo(currentStatusRecord.TimeStampUtc) < 0)
                        {
                            // Record it because a timestamp has passed.
                            shouldRecord = true;
                        }

                        // If enough data was fetched to evaluate a trasition event, check it out.
                        if (shouldRecord == false && DetermineRecordType(currentStatusRecord) != EngineRecordTypeEnum.Null)
                        {
                            shouldRecord = true;
                        }
                    }
                }
            }
            else
            {
                // The sync attempt failed. This is very bad, and a record may need to be recorded
                // which exposes that the sync record has been lost.
                if (nextRecordingTimestamp != DateTime.MinValue)
                {
                    // Shove the return code into the overall engine status value being stored.
                    currentStatusRecord.OverallStatus = ((int)returnCode * -1);
                    shouldRecord = true;
                }
            }


            return shouldRecord;
         }


        /// <summary>
        /// Store an EngineRecord, and if conditions are right, store a set of HardBrakeRecords. If a hard
        /// brake record is fetched, save that, otherwise save a copy of the argument record.
        /// </summary>
        /// <param name="eobrSerialNbr"></param>
        /// <param name="eobrTractorNbr"></param>
        /// <param name="designatedDriver"></param>
        /// <param name="eobrStatusRecord"></param>


        private EngineRecordTypeEnum ProcessEngineRecord(string eobrSerialNbr, string eobrTractorNbr, User designatedDriver, StatusRecord eobrStatusRecord)
        {
            EngineRecordTypeEnum recordType = DetermineRecordType(eobrStatusRecord);
            // Readings with no event are stored as interval records; only those trigger the upload
            // in ProcessNewStatusRecord.
            if (recordType == EngineRecordTypeEnum.Null)
            {
                recordType = EngineRecordTypeEnum.Standard;
            }

            // If we are dealing with a hard break event
            // 1. Get and record the log from 10 seconds before the hard break was triggered
            // 2. Check the next logs collected. Once we have another 10 seconds worth of logs
            //    recorded, the code showing "if (recordType == EngineRecordTypeEnum.HardBrakeStop)"
            //    will then save the current log
            // 3. Keep track of the last time in which we've recorded something, so we'll know
            //    when we have another 10 seconds worth of data to record into the DMO
            if (recordType == EngineRecordTypeEnum.HardBrakeEvent)
            {
                DateTime logTime = eobrStatusRecord.TimeStampUtc;
                // For example, a brake at 12:00:30 requests the reading at 12:00:20 as the lead-in
                // record.
                DateTime start10Secsb4 = logTime.AddSeconds(-1 * HARD_BRAKE_SURROUNDING_SECONDS);
                QUADETOR.UI.Controller.EOBR.EobrReader eobrReader = QUADETOR.UI.Controller.EOBR.EobrReader.Current;

                // Record some additional data 10 seconds before the hard brake was triggered
                StatusRecord history = new StatusRecord();
                // The final false argument is passed as shown; a nonzero return skips the lead-in
                // record without failing the brake record.
                int eobrReturnCode = eobrReader.Technician_GetHistoricalData(history, start10Secsb4, false);  // use historical data
                if (eobrReturnCode == 0)
                {
                    SaveEngineRecord(eobrSerialNbr, eobrTractorNbr, designatedDriver, history, EngineRecordTypeEnum.HardBrakeSurrounding);
                }

                // Opens the post-brake window; DetermineRecordType reports HardBrakeStop for the
                // first reading after this time.
                DateTime end10SecAfter = eobrStatusRecord.TimeStampUtc.AddSeconds(HARD_BRAKE_SURROUNDING_SECONDS);
                HardBrakeRecordingTimestamp = end10SecAfter;
            }
            else if (recordType == EngineRecordTypeEnum.HardBrakeSurrounding)
            {
                // The stored window end, not the current reading, is the time requested, so the
                // saved record sits about 10 seconds after the brake.
                DateTime start10SecsAfter = HardBrakeRecordingTimestamp;

                StatusRecord history = new StatusRecord();
                int eobrReturnCode = QUADETOR.UI.Controller.EOBR.EobrReader.Current.Technician_GetHistoricalData(history, start10SecsAfter, false);
                if (eobrReturnCode == 0)
                {
                    // Set the current eobr record to be the hard brake stop saved 10 seconds after the brake function occurred
                    eobrStatusRecord = history;
                }

                // Closes the window so only one stop record is produced per brake.
                HardBrakeRecordingTimestamp = DateTime.MinValue;
            }

            SaveEngineRecord(eobrSerialNbr, eobrTractorNbr, designatedDriver, eobrStatusRecord, recordType);

            return recordType;
        }


        /// <summary>
        /// Handle saving an engine record to its local sqlce database.
        /// </summary>
        /// <param name="eobrSerialNbr"></param>
        /// <param name="eobrTractorNbr"></param>
        /// <param name="designatedDriver"></param>
        /// <param name="eobrStatusRecord"></param>
        private void SaveEngineRecord(string eobrSerialNbr, string eobrTractorNbr, User designatedDriver, StatusRecord eobrStatusRecord, EngineRecordTypeEnum recordType)
        {
            EngineRecord engineRecord = new EngineRecord();
            engineRecord.EobrSerialNumber = eobrSerialNbr;
            engineRecord.EobrTractorNumber = eobrTractorNbr;
            // designatedDriver and its Credentials must be non-null; a null here throws before
            // anything is saved.
            engineRecord.DriverEmployeeId = designatedDriver.Credentials.EmployeeId;
            engineRecord.EobrOverallStatus = eobrStatusRecord.OverallStatus;
            engineRecord.EobrTimestamp = eobrStatusRecord.TimeStampUtc;
            engineRecord.Speedometer = eobrStatusRecord.SpeedometerReading;
            engineRecord.Odometer = eobrStatusRecord.OdometerReading;
            engineRecord.Tachometer = eobrStatusRecord.Tachometer;
            engineRecord.FuelEconomyAverage = eobrStatusRecord.AverageFuelEconomy;
            engineRecord.FuelEconomyInstant = eobrStatusRecord.InstantFuelEconomy;
            engineRecord.FuelUseTotal = eobrStatusRecord.TotalFuelUsed;
            engineRecord.CruiseControlSet = (eobrStatusRecord.CruiseControlStatus == StatusRecord.CruiseControlSetEnum.On);
            engineRecord.BrakePressure = eobrStatusRecord.BrakePressure;
            // Transmission ranges are stored as their string forms, or null when the recorder gave
            // none.
            engineRecord.TransmissionAttained = eobrStatusRecord.TransmissionRangeAttained == null ? null : eobrStatusRecord.TransmissionRangeAttained.ToString();
            engineRecord.TransmissionSelected = eobrStatusRecord.TransmissionRangeSelected == null ? null : eobrStatusRecord.TransmissionRangeSelected.ToString();
            engineRecord.RecordType = recordType;

            // GPS fields are left unset when the fix is invalid rather than storing zeros.
            if (eobrStatusRecord.IsGpsLocationValid())
            {
                GpsLocation gpsLocation = new GpsLocation(
                        eobrStatusRecord.TimeStampUtc,
                        eobrStatusRecord.GpsLatitude,
                        eobrStatusRecord.NorthSouthInd,
                        eobrStatusRecord.GpsLongitude,
                        eobrStatusRecord.EastWestInd
                );

                engineRecord.GpsTimestamp = gpsLocation.TimestampUtc;
                engineRecord.GpsLatitude = gpsLocation.LatitudeDegrees;
                engineRecord.GpsLongitude = gpsLocation.LongitudeDegrees;
            }

            EngineRecordFacade facade = new EngineRecordFacade(CurrentUser);
            facade.Save(eobrSerialNbr, engineRecord);
        }



        /// <summary>
        /// Calculate the next recording time based on the current recording time.
        /// </summary>
        /// <param name="eobrStatusRecord"></param>
        /// <param name="returnCode"></param>
        /// <returns></returns>
        private DateTime CalculateNextRecordingTime(StatusRecord eobrStatusRecord, EobrReturnCode returnCode)
        {
            DateTime calculatedTime;
            if (returnCode == EobrReturnCode.S_SUCCESS)
            {
                // The next recording timestamp should be set to the current boundary
                // value plus the next desired boundary value.
                calculatedTime = eobrStatusRecord.TimeStampUtc.Add(RecordingInterval);
            }
            else
            {
                // Jump to the next step. This value will be DateTime.MinValue if the task 
                // is failing repeatedly. This is a good thing, because it forces engine
                // status records to interrogate the eobr's status as often as possible,
                // instead of waiting until after a timeout is processed.
                calculatedTime = DateTime.MinValue;
            }
            return calculatedTime;
        }


        /// <summary>
        /// Checks are ordered by priority and the first match wins, so an engine on or off change
        /// hides a hard brake in the same reading. Returns None when there is no previous reading.
        /// </summary>
        private EngineRecordTypeEnum DetermineRecordType(StatusRecord currentStatusRecord)
        {
            EngineRecordTypeEnum type = EngineRecordTypeEnum.Null;

            EobrConfiguration configuration = CurrentEobrConfiguration;
            StatusRecord prevStatusRecord = PreviousEobrStatusRecord;

            if (prevStatusRecord != null)
            {
                // Check if engine has been turned off/on
                if (prevStatusRecord.IsEngineRunning != currentStatusRecord.IsEngineRunning)
                {
                    // Engine on and off changes are reported as QueueRecord.
                    return EngineRecordTypeEnum.EngineRunningChange;
                }

                // When the engine is first turned on after telemetry has been received, we don't have 
                // the data points to evaluate a trigger.  During this state, we delay checking for the
                // trigger until the time when engine running telemetry is coming in.
                if (prevStatusRecord.IsEngineTelemetryAvailable &&
                    (prevStatusRecord.IsVehicleMoving != currentStatusRecord.IsVehicleMoving))
                {
                    return EngineRecordTypeEnum.VehicleMovementChange;
                }

                // Compares raw speed drop between consecutive readings against the threshold; for
                // example, 60 to 45 with a threshold of 10 triggers. A null configuration would
                // throw here.
                bool speedChangeTriggersHardBrakeEvent =
                    prevStatusRecord.IsVehicleMoving &&
                    (prevStatusRecord.SpeedometerReading - currentStatusRecord.SpeedometerReading > configuration.HardBrakeThreshold);
                if (speedChangeTriggersHardBrakeEvent)
                {
                    return EngineRecordTypeEnum.HardBrakeEvent;
                }

                // Evalaute speed and tach from being below threshold to being above threshold, or vice versa.
                if (prevStatusRecord.IsVehicleMoving && currentStatusRecord.IsVehicleMoving)
                {
                    bool isPreviousSpeedAboveThreshold = (prevStatusRecord.SpeedometerReading > configuration.SpeedometerThreshold);
                    bool isCurrentSpeedAboveThreshold = (currentStatusRecord.SpeedometerReading > configuration.SpeedometerThreshold);

                    if (isPreviousSpeedAboveThreshold != isCurrentSpeedAboveThreshold)
                    {
                        // Crossing either the speed or the tachometer threshold in either
                        // direction reports the same VehicleSpeedAnomaly type.
                        return EngineRecordTypeEnum.ThresholdExceeded;
                    }

                    bool isPreviousTachAboveThreshold = (prevStatusRecord.Tachometer > configuration.TachometerThreshold);
                    bool isCurrentTachAboveThreshold = (currentStatusRecord.Tachometer > configuration.TachometerThreshold);

                    if (isPreviousTachAboveThreshold != isCurrentTachAboveThreshold)
                    {
                        return EngineRecordTypeEnum.ThresholdExceeded;
                    }
                }

                // HardBrake events are recorded 10 seconds before and after the hard brake
                // occurred. This if block checks if 10 subsequent seconds have occurred and
                // have stopped recording data
                if (HardBrakeRecordingTimestamp != DateTime.MinValue)
                {
                    // Checked last, so any other event during the window ends the window later
                    // rather than now.
                    if (HardBrakeRecordingTimestamp.CompareTo(currentStatusRecord.TimeStampUtc) < 0)
                    {
                        return EngineRecordTypeEnum.HardBrakeSurrounding;
                    }
                }
            }
            return type;
        }


        /// <summary>
         /// Handle any Hard Braking that may have occurred in the time since the last interrogation of the 
         /// EOBR. This may ocurr when the previous interval of EOBR requests is longer than 1 second
         /// every X EOBR requests. This will iteratively check each second between the timestamp from the
         /// current EobrPreviousReport and the currently collected EobrReport,
         /// requesting eobr data for any time intervals that are missing. For each historical request
         /// for EOBR information, the method checks if a hard brake occurred. If so, it will record
         /// an EngineRecord for the hard brake event, as well as log any EobrReports received 
         /// _HardBrakeSurroundingSeconds_ before and after the hard brake, unless those records were already queried.
         /// 
         /// Note on EOBR algorithm on determining hard brakes:
         /// <quote>
         /// At regular intervals, the EOBR stores the vehicle's speed in an indexed buffer and compares the current speedometer reading
         /// to the previous reading, as given in the buffer.  If the speed has decreased at a rate greater than the hard brake threshold 
         /// (determined in the Configuration, set with the manuf_settings command), the EOBR will report the hard braking event afterward 
         /// using the next Engine Monitoring Status (0x63) command. The EOBR will check for the speed decrease on each even-numbered second, 
         /// starting with the first even-numbered second following vehicle movement. This check interval is done to accommodate the Jbus 
         /// protocol and not to miss any queries. 
         /// </quote>
         /// </summary>
         /// <param name="currentEobrReport"></param>
         /// <param name="eobrSerialNbr"></param>
         /// <param name="eobrTractorNbr"></param>
         /// <param name="designatedDriver"></param>
        private DateTime CheckForPreviousHardBrakes(StatusRecord currentEobrReport, string eobrSerialNbr, string eobrTractorNbr, User designatedDriver, decimal hardBrakeThreshold)
        {
            // compare each second between the previous EOBR request and the current one.
            // If multiple requests were processed in the same second, just ignore it.
            StatusRecord prevEobrReport = PreviousEobrStatusRecord;
            // Starts one second after the previous reading and stops before the current one; for
            // example, readings at :00 and :04 query :01, :02 and :03.
            DateTime secondAfterPrevReport = prevEobrReport.TimeStampUtc.AddSeconds((double)1);
            DateTime hardBrakeUpperBound = DateTime.MinValue;
            
            for (DateTime iterDate = secondAfterPrevReport; iterDate < currentEobrReport.TimeStampUtc; iterDate = iterDate.AddSeconds((double)1))
            {
                StatusRecord tenSecEobrReport = new StatusRecord();
                // Each second costs one historical query to the recorder, so a long gap means many
                // sequential calls here.
                int prevTenSecReturnCode = QUADETOR.UI.Controller.EOBR.EobrReader.Current.Technician_GetHistoricalData(tenSecEobrReport, iterDate, false);
                if (prevTenSecReturnCode == 0)
                {
                    // Check if a hard brake occurred
                    if (prevEobrReport.SpeedometerReading - tenSecEobrReport.SpeedometerReading > hardBrakeThreshold)
                    {
                        SaveEngineRecord(eobrSerialNbr, eobrTractorNbr, designatedDriver, tenSecEobrReport, EngineRecordTypeEnum.HardBrakeEvent);

                        // Record the EobrRequest from HARD_BRAKE_SURROUNDING seconds before the hard brake occured
                        DateTime hardBrakeTime = tenSecEobrReport.TimeStampUtc;
                        DateTime start10SecsBehind = hardBrakeTime.AddSeconds((double)(-1 * HARD_BRAKE_SURROUNDING_SECONDS));

                        StatusRecord prevEobrRequest10SecsBehind = new StatusRecord();
                        prevTenSecReturnCode = QUADETOR.UI.Controller.EOBR.EobrReader.Current.Technician_GetHistoricalData(prevEobrRequest10SecsBehind, start10SecsBehind, false);
                        if (prevTenSecReturnCode == 0)
                        {
                            SaveEngineRecord(eobrSerialNbr, eobrTractorNbr, designatedDriver, prevEobrRequest10SecsBehind, EngineRecordTypeEnum.HardBrakeSurrounding);
                        }

                        // Record the EobrRequest from HARD_BRAKE_SURROUNDING seconds after the hard brake occured
                        if ((tenSecEobrReport.TimeStampUtc.AddSeconds((double)HARD_BRAKE_SURROUNDING_SECONDS)) < currentEobrReport.TimeStampUtc)
                        {
                            DateTime start10SecsAfter = tenSecEobrReport.TimeStampUtc.AddSeconds((double)HARD_BRAKE_SURROUNDING_SECONDS);
                            StatusRecord eobrRequest10SecsAfter = new StatusRecord();
                            prevTenSecReturnCode = QUADETOR.UI.Controller.EOBR.EobrReader.Current.Technician_GetHistoricalData(eobrRequest10SecsAfter, start10SecsAfter, false);
                            
                            if (prevTenSecReturnCode == 0)
                            {
                                SaveEngineRecord(eobrSerialNbr, eobrTractorNbr, designatedDriver, eobrRequest10SecsAfter, EngineRecordTypeEnum.HardBrakeSurrounding);
                            } 
                        }
                        else
                        {
                            // Only the last brake whose window is still open is kept; an earlier
                            // open window is overwritten.
                            hardBrakeUpperBound = tenSecEobrReport.TimeStampUtc.AddSeconds((double)HARD_BRAKE_SURROUNDING_SECONDS);
                        }
                    }
                    // Advances only on a reading; a failed query keeps the last reading as the
                    // comparison base.
                    prevEobrReport = tenSecEobrReport;
                }
            }
            // The caller sees this as the previous reading from here on, so brakes already found
            // here are not detected again against the old reading.
            PreviousEobrStatusRecord = prevEobrReport;

            // If no hard brakes were detected between these two timestamps, hardBrakeUpperBound will
            // be DateTime.MinValue, and the correct operation is to check the persistent HardBrakeRecordingTimestamp
            // to see if we should collect records on this iteration.
            //
            // On the other hand, if we found a brake event in the historical data, and there's not enough time
            // left to record hard brake records surrounding the brake event, then we can just set the boundary to
            // be the value we calculated during this pass.
            if (hardBrakeUpperBound != DateTime.MinValue)
            {
                // Becomes the new HardBrakeRecordingTimestamp, so the next live reading past it
                // yields HardBrakeStop.
                return hardBrakeUpperBound;
            }
            return HardBrakeRecordingTimestamp;
        }
        #endregion
    }
}
