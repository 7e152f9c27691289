/*
 * Turns a batch of device status records into unassigned driving periods and device-failure
 * periods, stores them locally, and later sends them to a web service or lets the driver claim
 * them into the log. ProcessEobrReaderHistoryEvent is the entry point for a batch. It must run
 * BuildUnassignedPeriods first, because that method fills the two shared list fields that
 * auto-claim, saving, detection and route reading then use in that order.
 * GetUnclaimedDrivingPeriodsForCurrentLog and ProcessClaimedDrivingPeriods are a separate pair:
 * the periods the first returns are handed back to the second. SubmitUnassignedPeriodsToDMO sends
 * stored unsubmitted periods in batches of 50 and marks each batch that was accepted.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Text;
using QUADETOR.EOBR;
using QUADETOR.Services.AuthenticationLibrary;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller.DataAccess;
using QUADETOR.UI.Controller.EOBR;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.Utility;

namespace QUADETOR.UI.Controller
{
    /// <summary>
    /// Keeps the periods built from the latest history batch between the steps of one
    /// ProcessEobrReaderHistoryEvent call. Every other member works against the local store through
    /// facades that are created fresh for each call with CurrentUser.
    /// </summary>
    public class UnassignedPeriodController : ControllerBase
    {
        private const string UNASSIGNED_DRIVING_PERIOD_FILENAME = "udp.kmd";
        private const string UNASSIGNED_FAILURE_PERIOD_FILENAME = "ufp.kmd";

        /// <summary>
        /// Replaced as a whole by each BuildUnassignedPeriods call and null before the first one.
        /// PerformAutoClaimDrivingPeriod can remove its only element, so later reads in the same
        /// call see the list without the auto-claimed period.
        /// </summary>
        private List<UnassignedDrivingPeriod> _drivingPeriodList;
        /// <summary>
        /// After BuildUnassignedPeriods this holds only failure periods longer than one minute,
        /// because RemoveInsignificantItems has already filtered it.
        /// </summary>
        private List<UnassignedEobrFailurePeriod> _failurePeriodList;

        #region Public Methods
        
        /// <summary>
        /// If any step inside the batch work throws, the exception is logged and rethrown as an
        /// ApplicationException that carries the original message, so callers only have to catch
        /// one type. Both out flags are written before anything else, so they are defined even when
        /// an exception escapes.
        /// </summary>
        public void ProcessEobrReaderHistoryEvent(EobrHistoryEventArgs e, User currentDriver, EmployeeLog empLog, out bool detectedDrivingPeriods, out bool detectedPreloginDrivingPeriods)
        {
            // The logic for processing the EOBR at the HDT is slightly different, 
            // For each event from the EOBR there will be the following actions.
            // 1) The status publisher will send the status info up to the DMO site to process
            //    which will populate a table in the consolidated the driving periods table.
            // 2) When a HOS driving event is triggered by the status publisher, the process 
            //    will consolidate all unassigned driving periods and instead update the HOS driving event.

            // set default values to always be false, they will be set to true if something is detected.
            detectedDrivingPeriods = false;
            detectedPreloginDrivingPeriods = false;

            // A null or empty batch skips all work. The two list fields then keep whatever an
            // earlier call left in them.
            List<StatusRecord> historyList = e.HistoryList;
            if (historyList != null && historyList.Count > 0)
            {
                try
                {
                    // The serial number and identifier are read once, so every period built from
                    // this batch and the route reading at the end share the same values.
                    string eobrSerialNumber = EobrReader.Current.EobrSerialNumber;
                    string eobrTractorNumber = EobrReader.Current.EobrIdentifier;

                    // Build the unassigned driving periods into DrivingPeriodList and the failures into FailurePeriodList
                    BuildUnassignedPeriods(currentDriver, empLog, eobrSerialNumber, eobrTractorNumber, historyList);

                    // Only the last record in the batch decides whether the vehicle counts as
                    // moving now. For a batch of 20 records, that is
                    // historyList[19].IsVehicleMoving.
                    bool vehicleIsCurrentlyMoving = historyList[historyList.Count - 1].IsVehicleMoving;
                    // This runs before saving. A period that is auto-claimed is removed from
                    // DrivingPeriodList, so it is never stored as unassigned, never counted by the
                    // detection flags and never read for route positions.
                    PerformAutoClaimDrivingPeriod( currentDriver, empLog, vehicleIsCurrentlyMoving );

                    // This is the same list object as the field, not a copy, so it already lacks
                    // any period removed by the auto-claim.
                    List<UnassignedDrivingPeriod> drivingPeriodList = DrivingPeriodList;
                    SaveUnassignedDrivingPeriods(drivingPeriodList);

                    List<UnassignedEobrFailurePeriod> failurePeriodList = FailurePeriodList;
                    SaveUnassignedFailurePeriods(failurePeriodList);

                    // The detection flags are computed only when a log was passed in. Both helpers
                    // still read the controller's CurrentEmployeeLog rather than the empLog
                    // parameter.
                    if (empLog != null)
                    {
                        detectedDrivingPeriods = AnyDrivingPeriodsForCurrentLog(drivingPeriodList);
                        detectedPreloginDrivingPeriods = AnyUnassignedDrivingPeriodsPriorToLogin(drivingPeriodList);
                    }
                    // Reads route positions for each remaining period, using each period's UTC
                    // start and stop times as the window.
                    ProcessHistoricalRoutePositions(eobrSerialNumber, eobrTractorNumber, DrivingPeriodList);
                }
                catch (Exception ex)
                {
                    ErrorLog.RecordException(ex);
                    throw new ApplicationException("Unable to process EOBR history. " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Creates one wrapper for each stored unsubmitted period from the log start onward. The
        /// start and stop times of the loaded period objects are converted in place to home
        /// terminal time. Because each wrapper refers to the same object,
        /// ProcessClaimedDrivingPeriods later writes those converted times straight into the log.
        /// </summary>
        public List<UnclaimedDrivingPeriod> GetUnclaimedDrivingPeriodsForCurrentLog()
        {
            List<UnclaimedDrivingPeriod> list = new List<UnclaimedDrivingPeriod>();

            LogEntryController ctl = new LogEntryController();
            EmployeeLog empLog = ctl.CurrentEmployeeLog;
            // Only periods from the start of the current log's day onward are listed, driving before
            // the first login included, as AnyUnassignedDrivingPeriodsPriorToLogin counts them. Home
            // terminal time runs behind UTC, so loading from the same clock reading in UTC takes in
            // every such period; each is then compared in home terminal time.
            DateTime logStartTime = EmployeeLogUtilities.CalculateLogStartTime(empLog.LogDate);

            // The loaded times are labelled as UTC and can be null when nothing is stored.
            List<UnassignedDrivingPeriod> periodList = LoadUnassignedDrivingPeriods(logStartTime);
            if (periodList != null && periodList.Count > 0)
            {
                foreach (UnassignedDrivingPeriod period in periodList)
                {
                    UnclaimedDrivingPeriod unclaimedDrivingPeriod = new UnclaimedDrivingPeriod();
                    unclaimedDrivingPeriod.UnassignedDrivingPeriod = period;
                    //Need conversion for the StartTime and StopTime
                    DateTime newStartTime = ClockUtilities.ToHomeTerminalTime(CurrentUser, period.StartTime);
                    // A period whose converted start falls before logStartTime is dropped, even
                    // when its stop time lies after it. Its wrapper was already created but is
                    // never added to the list.
                    if (newStartTime.CompareTo(logStartTime) < 0)
                    {
                        continue;
                    }
                    // The period object is overwritten here, so after this point its times are no
                    // longer UTC.
                    period.StartTime = newStartTime;
                    DateTime newStopTime = ClockUtilities.ToHomeTerminalTime(CurrentUser, period.StopTime);
                    period.StopTime = newStopTime;

                    list.Add(unclaimedDrivingPeriod);

                }
            }
            return list;
        }

        /// <summary>
        /// For each wrapper marked as claimed, this rewrites the log around the period: it removes
        /// the events inside the period, writes a Driving event at the start and a resumed status
        /// at the stop, moves the mobile start earlier if needed, adds the distance, and saves the
        /// log. Only then is the stored period marked as claimed. Wrappers that are not claimed are
        /// ignored. The log is saved once for each claimed period, so an exception on a later
        /// period leaves the earlier claims already saved.
        /// </summary>
        public void ProcessClaimedDrivingPeriods(List<UnclaimedDrivingPeriod> unclaimedDrivingPeriods)
        {
            LogEntryController ctl = new LogEntryController();
            EmployeeLog empLog = ctl.CurrentEmployeeLog;
            // creates a new log if one does not exist for 'today'
            ctl.CreateNewLogIfNecessary(CurrentUser, ref empLog, DateTime.Now);
            // if a new log is created the orig might get lost. e.g. counter driver setting

            foreach (UnclaimedDrivingPeriod unclaimedDrivingPeriod in unclaimedDrivingPeriods)
            {
                if (unclaimedDrivingPeriod.IsClaimed)
                {
                    UnassignedDrivingPeriod period = unclaimedDrivingPeriod.UnassignedDrivingPeriod;

                    // remove all events between start and stop 
                    // If an event start time is during driving interval, remove it
                    //  If it has changed duty status, if mobileapp sync, we get wrong data
                    //   If it is switched to driving after the condition, removing time will be ahead with divergent date
                    // If an event stop time is during driving interval, remove it
                    LogEvent lastEvent = EmployeeLogUtilities.RemoveAllEventsBetween(empLog, period.StartTime, period.StopTime);

                    // The start location carries both the start and end odometer, so the new
                    // Driving event covers the whole distance of the period.
                    Location driveStartLocation = new Location();
                    driveStartLocation.GpsInfo = period.StartLocation;
                    driveStartLocation.OdometerReading = period.StartOdometer;
                    driveStartLocation.EndOdometerReading = period.StopOdometer;

                    Location driveStopLocation = new Location();
                    driveStopLocation.GpsInfo = period.StopLocation;
                    driveStopLocation.OdometerReading = period.StopOdometer;

                    // Both end points are passed to reverse geocoding in a single call.
                    EmployeeLogController geocodeCtl = new EmployeeLogController();
                    List<GpsLocation> gpsList = new List<GpsLocation>();
                    gpsList.Add(driveStartLocation.GpsInfo);
                    gpsList.Add(driveStopLocation.GpsInfo);
                    geocodeCtl.ReverseGeocodeLocation(gpsList);

                    // If the last removed event was itself Driving and reached further, its end
                    // odometer is kept instead. For example, a period ending at 1,250 against a
                    // removed Driving event ending at 1,262 gives 1,262.
                    if ( lastEvent != null && lastEvent.DutyStatusEnum == DutyStatusEnum.Driving && lastEvent.Location.EndOdometerReading > driveStartLocation.EndOdometerReading )
                    {
                        driveStartLocation.EndOdometerReading = lastEvent.Location.EndOdometerReading;
                    }

                    EmployeeLogUtilities.AddEventToLog(empLog, period.StartTime,
                                           DutyStatusEnum.Driving, driveStartLocation, true, CurrentUser.RulesetTypeEnum);

                    // When no event comes back from the removal, the log resumes in OnDuty after
                    // the claimed driving. Otherwise it resumes in the status of the returned
                    // event.
                    DutyStatusEnum newStatus = DutyStatusEnum.OnDuty;
                    if (lastEvent != null)
                    {
                        newStatus = lastEvent.DutyStatusEnum;
                    }

                    EmployeeLogUtilities.AddEventToLog(empLog, period.StopTime,
                                            newStatus, driveStopLocation, true, CurrentUser.RulesetTypeEnum);

                    // If the claimed driving starts before the log's mobile start, the mobile
                    // start is moved back to the driving start, passed through
                    // ConvertToPreviousLogEventTime.
                    if (unclaimedDrivingPeriod.UnassignedDrivingPeriod.StartTime.CompareTo(empLog.MobileStartTimestamp) < 0)
                    {
                        empLog.MobileStartTimestamp = ClockUtilities.ConvertToPreviousLogEventTime(period.StartTime);
                    }

                    // The distance is added for every claimed period, so claiming two periods of
                    // 12 and 30 adds 42 in total.
                    empLog.MobileRecordedDistance += period.Distance;

                    string msg = string.Format("Claim unassigned driving period: " +
                        "DRV startTime '{0}' DRV startOdom '{1}' DRV endOdom '{2}' DRV dist '{3}' new status '{4}' new status startTime '{5}' mobileDerivedDist '{6}' " +
                        "startLoc: '{7}' endLoc: '{8}'.",
                        period.StartTime,
                        driveStartLocation.OdometerReading,
                        driveStartLocation.EndOdometerReading,
                        unclaimedDrivingPeriod.UnassignedDrivingPeriod.Distance,
                        newStatus,
                        period.StopTime,
                        empLog.MobileDerivedDistance(),
                        driveStartLocation.ToLocationString(),
                        driveStopLocation.ToLocationString());
                    // Records the claim, including the resumed status, the odometers and both
                    // locations.
                    ErrorLog.RecordMessage(msg);

                    EmployeeLogController logCtl = new EmployeeLogController();
                    // The log is saved before the period is marked. If marking fails, the log
                    // already holds the new events while the period still appears unclaimed.
                    logCtl.SaveLocalEmployeeLog(empLog);

                    // Mark the unassigned period as claimed
                    MarkUnassignedDrivingPeriodAsClaimed(period);
                }
            }
        }

        /// <summary>
        /// Submit the outstanding events to the DMO for consolidating
        /// </summary>
        /// <returns>true if nothing went wrong. If we encountered any exception the consolidating was stopped and false is returned.</returns>
        public bool SubmitUnassignedPeriodsToDMO(bool excludeTodaysLog)
        {
            // One result flag is shared by both loops below. Once the driving-period loop fails,
            // the failure-period loop still sends its first batch but stops after it, whatever
            // that batch's outcome.
            bool result = true;

            // submit the driving periods until failure or all has been sent
            List<UnassignedDrivingPeriod> unassignedDrivingPeriodList = LoadUnassignedDrivingPeriods(excludeTodaysLog);
            if (unassignedDrivingPeriodList != null && unassignedDrivingPeriodList.Count > 0)
            {
                bool isCompleted = false;
                while (!isCompleted)
                {
                    // Batches hold at most 50 items. For example, 120 periods are sent as 50, 50
                    // and 20.
                    int numToSend = 50;
                    if (unassignedDrivingPeriodList.Count < numToSend)
                    {
                        numToSend = unassignedDrivingPeriodList.Count;
                    }

                    List<UnassignedDrivingPeriod> subList = unassignedDrivingPeriodList.GetRange(0, numToSend);
                    try
                    {
                        // A batch is marked as submitted only after the send returned without an
                        // exception. A failed batch stays unmarked locally and is loaded again on
                        // the next call.
                        LogCheckerWebService.SubmitUnassignedDrivingPeriods(subList.ToArray());
                        MarkUnassignedDrivingPeriodsAsSubmitted(subList);
                    }
                    catch (CFFaultException fault)
                    {
                        result = false;
                        ErrorLog.RecordException(fault);
                    }
                    catch (CommunicationException comEx)
                    {
                        result = false;
                        ErrorLog.RecordMessage("UnassignedPeriodController.SubmitUnassignedPeriodsToDMO: CommunicationException error occurred -- " + comEx.Message);
                        NetworkUtilities.ReportNetworkError(comEx);
                    }
                    catch (TimeoutException timeEx)
                    {
                        result = false;
                        ErrorLog.RecordMessage("UnassignedPeriodController.SubmitUnassignedPeriodsToDMO: TimeoutException error occurred -- " + timeEx.Message);
                        NetworkUtilities.ReportNetworkError(timeEx);
                    }
                    catch (Exception ex)
                    {
                        result = false;
                        HandleException(ex);
                    }

                    // remove the range as processed
                    unassignedDrivingPeriodList.RemoveRange(0, numToSend);
                    if (result == false || unassignedDrivingPeriodList.Count == 0)
                    {
                        isCompleted = true;
                    }
                }
            }

            // Failure periods are loaded as every unsubmitted period, regardless of
            // excludeTodaysLog.
            List<UnassignedEobrFailurePeriod> unassignedFailureList = LoadUnassignedFailurePeriods();
            if (unassignedFailureList != null && unassignedFailureList.Count > 0)
            {
                bool isCompleted = false;
                while (!isCompleted)
                {
                    int numToSend = 50;
                    if (unassignedFailureList.Count < numToSend)
                    {
                        numToSend = unassignedFailureList.Count;
                    }

                    // Same batching, marking and stop-on-failure pattern as the driving-period
                    // loop above.
                    List<UnassignedEobrFailurePeriod> subList = unassignedFailureList.GetRange(0, numToSend);
                    try
                    {
                        LogCheckerWebService.SubmitUnassignedEobrFailurePeriods(subList.ToArray());
                        MarkUnassignedFailurePeriodsAsSubmitted(subList);
                    }
                    catch (CFFaultException fault)
                    {
                        result = false;
                        ErrorLog.RecordException(fault);
                    }
                    catch (CommunicationException comEx)
                    {
                        result = false;
                        ErrorLog.RecordMessage("UnassignedPeriodController.SubmitUnassignedPeriodsToDMO: CommunicationException error occurred -- " + comEx.Message);
                        NetworkUtilities.ReportNetworkError(comEx);
                    }
                    catch (TimeoutException timeEx)
                    {
                        result = false;
                        ErrorLog.RecordMessage("UnassignedPeriodController.SubmitUnassignedPeriodsToDMO: TimeoutException error occurred -- " + timeEx.Message);
                        NetworkUtilities.ReportNetworkError(timeEx);
                    }
                    catch (Exception ex)
                    {
                        result = false;
                        HandleException(ex);
                    }

                    // remove the range as processed
                    unassignedFailureList.RemoveRange(0, numToSend);
                    if (result == false || unassignedFailureList.Count == 0)
                    {
                        isCompleted = true;
                    }
                }
            }

            // True only if every batch attempted in both loops was sent and marked without an
            // exception.
            return result;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Plain accessors over the fields, with no extra logic. Using them or the fields directly
        /// gives the same list.
        /// </summary>
        private List<UnassignedDrivingPeriod> DrivingPeriodList
        {
            get { return _drivingPeriodList; }
            set { _drivingPeriodList = value; }
        }

        private List<UnassignedEobrFailurePeriod> FailurePeriodList
        {
            get { return _failurePeriodList; }
            set { _failurePeriodList = value; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// This method scans the EOBR History List for driving events.
        /// It finds these events and calculates the start location/time and stores the results
        /// in the appropriate unassigned driving period collection.
        /// 
        /// Driving is determined as follows
        /// Step 1) Engine On and Speedo/Odom increasing in the History
        /// Step 2) This criteria is confirmed by a location change within the GPS data of the driving history
        /// Step 3) Confirmation that the GPS data matches the odometer data
        ///
        /// Step 4) Continue to confirm driving until some idle time, stopping, or engine heading changes
        /// </summary>
        /// <param name="currentDriver"></param>
        /// <param name="empLog"></param>
        /// <param name="eobrSerialNumber"></param>
        /// <param name="eobrTractorNumber"></param>
        /// <param name="historyList"></param>
        private void BuildUnassignedPeriods(User currentDriver, EmployeeLog empLog, string eobrSerialNumber, string eobrTractorNumber, List<StatusRecord> historyList)
        {
            // endTime follows the timestamp of the last record that was used and serves as the
            // fallback stop for periods still open at the end. endOdometer keeps the last positive
            // reading, so a zero reading does not wipe out distance.
            DateTime endTime = DateTime.MinValue;
            decimal startOdometer = 0;
            decimal endOdometer = 0;

            StringBuilder builder = new StringBuilder();
            // The trace is always built but written only when at least one period was found.
            builder.AppendFormat("---- Build unassigned periods for '{0}' item count: {1} time now: '{2}'\n", eobrSerialNumber, historyList.Count, DateTime.Now);

            List<UnassignedDrivingPeriod> pList = new List<UnassignedDrivingPeriod>();
            UnassignedDrivingPeriod drivingPeriod = null;

            List<UnassignedEobrFailurePeriod> fList = new List<UnassignedEobrFailurePeriod>();
            UnassignedEobrFailurePeriod failurePeriod = null;

            // The caller only calls this with a non-empty list. The first record is handled on its
            // own and is not checked with IsEmpty.
            StatusRecord status = historyList[0];
            builder.AppendFormat("Hist {4}. ts:{0} e:{1} s:{2} o:{3} " + "status:{5} g:{6}\n",
                         status.TimeStampUtc.ToString(),
                         status.IsEngineRunning,
                         status.SpeedometerReadingMPH,
                         status.OdometerReadingMI,
                         0,
                         status.OverallStatus,
                         status.GpsTimeStampUtc.ToString()
                         );

            VehicleMotionDetector motionDetector = new VehicleMotionDetector();
            // One detector instance is fed every record in order. Its motion and confirmation
            // results depend on the records it has seen before.
            motionDetector.ProcessStatusRecord(currentDriver, status);
            // When the vehicle is already moving in the first record, the period starts at that
            // record's own timestamp, position and odometer rather than at a confirmed start from
            // the detector.
            if (motionDetector.IsVehicleInMotion)
            {
                drivingPeriod = new UnassignedDrivingPeriod();
                drivingPeriod.EobrIdentifier = eobrTractorNumber;
                drivingPeriod.EobrSerialNumber = eobrSerialNumber;
                drivingPeriod.StartTime = status.TimeStampUtc;
                // Without a valid position, StartLocation stays unset. If the GpsLocation
                // constructor throws an ArgumentException, it is logged and the period is kept
                // without a start location.
                if (status.IsGpsLocationValid())
                {
                    try
                    {
                        GpsLocation glocation = new GpsLocation(status.GpsTimeStampUtc, status.GpsLatitude, status.NorthSouthInd, status.GpsLongitude, status.EastWestInd);
                        drivingPeriod.StartLocation = glocation;
                    }
                    catch (ArgumentException argEx)
                    {
                        ErrorLog.RecordException(argEx);
                    }
                }
                // The start odometer is taken even when it is zero, but the end odometer only
                // moves to positive readings.
                startOdometer = status.OdometerReadingMI;
                endTime = status.TimeStampUtc; // mark the last valid record
                if (status.OdometerReadingMI > 0)
                {
                    endOdometer = status.OdometerReadingMI;
                }

                builder.AppendFormat("\tDRV start: {0} od: {1}\n", drivingPeriod.StartTime, startOdometer);
            }

            // A failure on the first record opens a failure period that starts and stops at the
            // same time. Later failing records extend it; if none do, its zero length gets it
            // dropped by RemoveInsignificantItems.
            if (status.AnyDeviceFailuresDetected())
            {
                failurePeriod = new UnassignedEobrFailurePeriod();
                fList.Add(failurePeriod);
                failurePeriod.EobrIdentifier = eobrTractorNumber;
                failurePeriod.EobrSerialNumber = eobrSerialNumber;
                failurePeriod.StartTime = status.TimeStampUtc;
                failurePeriod.StopTime = status.TimeStampUtc;
                // The overall status is written as lowercase hex, so a value of 26 gives '0x1a'.
                string msg = string.Format("Device failed with status of '0x{0:x}'", status.OverallStatus);
                failurePeriod.Message = msg;
                builder.AppendFormat("\tFAILURE start: {0}\n", failurePeriod.StartTime);
            }

            for (int i = 1; i < historyList.Count; i++)
            {
                status = historyList[i];
                builder.AppendFormat("Hist {4}. ts:{0} e:{1} s:{2} o:{3} " + "status:{5} g:{6}\n",
                                     status.TimeStampUtc.ToString(),
                                     status.IsEngineRunning,
                                     status.SpeedometerReadingMPH,
                                     status.OdometerReadingMI,
                                     i,
                                     status.OverallStatus,
                                     status.GpsTimeStampUtc.ToString()
                                     );

                // Empty records are skipped completely. They do not move endTime, are not fed to
                // the detector, and neither open nor close a failure period.
                if (!status.IsEmpty())
                {
                    endTime = status.TimeStampUtc; // mark the last valid record
                    if (status.OdometerReadingMI > 0)
                    {
                        endOdometer = status.OdometerReadingMI;
                    }
                    motionDetector.ProcessStatusRecord(currentDriver, status);
                    // A new period opens only when none is open. Its start time, location and
                    // odometer come from the detector and can come before the current record.
                    if (motionDetector.IsConfirmedDrivingPeriodStart && drivingPeriod == null)
                    {
                        drivingPeriod = new UnassignedDrivingPeriod();
                        drivingPeriod.EobrIdentifier = eobrTractorNumber;
                        drivingPeriod.EobrSerialNumber = eobrSerialNumber;
                        drivingPeriod.StartTime = motionDetector.ConfirmedDrivingStartTimestamp;
                        drivingPeriod.StartLocation = motionDetector.DrivingPeriodStartLocation;
                        startOdometer = motionDetector.DrivingPeriodStartOdometer;

                        builder.AppendFormat("\tDRV start: {0} od: {1}\n", drivingPeriod.StartTime, startOdometer);
                    }
                    else if (motionDetector.IsConfirmedDrivingPeriodStop && drivingPeriod != null)
                    {
                        drivingPeriod.StopTime = motionDetector.ConfirmedDrivingStopTimestamp;
                        drivingPeriod.StopLocation = motionDetector.DrivingPeriodStopLocation;

                        // calculate the distance
                        drivingPeriod.StartOdometer = startOdometer;
                        // The detector's stop odometer is preferred when it is positive. Otherwise
                        // the last positive reading seen in the batch is used.
                        if (motionDetector.DrivingPeriodStopOdometer > 0)
                        {
                            drivingPeriod.StopOdometer = motionDetector.DrivingPeriodStopOdometer;
                        }
                        else
                        {
                            drivingPeriod.StopOdometer = endOdometer;
                        }

                        // For example, a start at 10,412.3 and a stop at 10,437.8 give a distance
                        // of 25.5.
                        drivingPeriod.Distance = drivingPeriod.StopOdometer - drivingPeriod.StartOdometer;

                        // remove insignificant driving periods
                        // Discard driving events before 4AM on the day of the driving event.
                        DateTime drivingStart = ClockUtilities.ConvertToPreviousLogEventTime(drivingPeriod.StartTime);
                        DateTime drivingEnd = ClockUtilities.ConvertToPreviousLogEventTime(drivingPeriod.StopTime);
                        // A period is kept only if its converted start is strictly earlier than
                        // its converted stop and it covered a positive distance. Equal converted
                        // times, or a stop odometer not above the start, drop it.
                        if (drivingStart.CompareTo(drivingEnd) < 0 && drivingPeriod.Distance > 0)
                        {
                            pList.Add(drivingPeriod);
                            builder.AppendFormat("\tDRV stop: {0} dist: {1}\n", drivingPeriod.StopTime, drivingPeriod.Distance);
                        }
                        else
                        {
                            builder.AppendFormat("\tDRV period ignored: {0}\n", drivingPeriod.StopTime);
                        }

                        // Clearing the period lets a later start in the same batch open a new one,
                        // so one batch can produce several periods.
                        drivingPeriod = null;
                    }

                    // A run of failing records in a row forms one period. The first failing record
                    // opens it, each further failing record moves its stop, and the first healthy
                    // record closes it at that record's time. For example, failing records at
                    // 10:00, 10:01 and 10:02 followed by a healthy one at 10:03 give 10:00 to
                    // 10:03.
                    if (status.AnyDeviceFailuresDetected())
                    {
                        if (failurePeriod == null)
                        {
                            failurePeriod = new UnassignedEobrFailurePeriod();
                            fList.Add(failurePeriod);
                            failurePeriod.EobrIdentifier = eobrTractorNumber;
                            failurePeriod.EobrSerialNumber = eobrSerialNumber;
                            failurePeriod.StartTime = status.TimeStampUtc;
                            string msg = string.Format("Device failed with status of '0x{0:x}'", status.OverallStatus);
                            failurePeriod.Message = msg;
                        }
                        else
                        {
                            failurePeriod.StopTime = status.TimeStampUtc;
                        }
                    }
                    else if (failurePeriod != null)
                    {
                        failurePeriod.StopTime = status.TimeStampUtc;
                        failurePeriod = null;
                    }

                }
            }

            // a driving period was detected but did not exist a stop time so use the current TimeStamp
            if (drivingPeriod != null)
            {
                // Unlike a confirmed stop, a period still open at the end of the batch always
                // takes endOdometer as its stop odometer.
                drivingPeriod.StopTime = motionDetector.PotentialDrivingStopTimestamp;
                drivingPeriod.StopLocation = motionDetector.DrivingPeriodStopLocation;
                // if PotentialDrivingStopTimestamp had a problem, then the endTime
                // stored is all we have left.
                if (drivingPeriod.StopTime == DateTime.MinValue)
                {
                    drivingPeriod.StopTime = endTime;
                }

                drivingPeriod.StartOdometer = startOdometer;
                // The same keep-or-drop test as for confirmed stops applies below.
                drivingPeriod.StopOdometer = endOdometer;
                drivingPeriod.Distance = drivingPeriod.StopOdometer - drivingPeriod.StartOdometer;

                // remove insignificant driving periods
                // Discard driving events before 4AM on the day of the driving event.
                DateTime drivingStart = ClockUtilities.ConvertToPreviousLogEventTime(drivingPeriod.StartTime);
                DateTime drivingEnd = ClockUtilities.ConvertToPreviousLogEventTime(drivingPeriod.StopTime);
                if (drivingStart.CompareTo(drivingEnd) < 0 && drivingPeriod.Distance > 0)
                {
                    pList.Add(drivingPeriod);
                    builder.AppendFormat("\tDRV stop: {0} dist: {1}\n", drivingPeriod.StopTime, drivingPeriod.Distance);
                }
                else
                {
                    builder.AppendFormat("\tDRV period ignored: {0}\n", drivingPeriod.StopTime);
                }
            }

            // close the failure period if we have one
            if (failurePeriod != null)
            {
                // A failure run still open at the end of the batch stops at the last record used.
                // If that record is the one that opened the run, the period has zero length and is
                // dropped.
                failurePeriod.StopTime = endTime;
                failurePeriod = null;
            }

            builder.AppendFormat("---- done, time now: '{0}' ----\n", DateTime.Now);
            // The trace is logged only when the batch produced at least one period of either kind.
            if (pList.Count > 0 || fList.Count > 0)
            {
                ErrorLog.RecordMessage(builder.ToString());
            }

            DrivingPeriodList = pList;
            // Both fields are replaced for this batch. Only the failure list is filtered here,
            // since driving periods were already filtered as they closed.
            FailurePeriodList = RemoveInsignificantItems(fList);
        }

        #region Unassigned Driving Period handling

        private void SaveUnassignedDrivingPeriods(List<UnassignedDrivingPeriod> unassignedDrivingPeriods)
        {
            // Saves the list as built, even when it is empty.
            UnassignedDrivingPeriodFacade facade = new UnassignedDrivingPeriodFacade(CurrentUser);
            facade.Save(unassignedDrivingPeriods);
        }

        private List<UnassignedDrivingPeriod> LoadUnassignedDrivingPeriods(DateTime date)
        {
            List<UnassignedDrivingPeriod> unassignedDrivingPeriodList = null;
            UnassignedDrivingPeriodFacade facade = new UnassignedDrivingPeriodFacade(CurrentUser);

            // Loads unsubmitted periods from the given date. The result can be null, which callers
            // check.
            unassignedDrivingPeriodList = facade.FetchUnsubmittedByDate(date);
            if (unassignedDrivingPeriodList != null && unassignedDrivingPeriodList.Count > 0)
            {
                foreach (UnassignedDrivingPeriod period in unassignedDrivingPeriodList)
                {
                    // specify UTC because the time recorded at tablet is ALWAYS UTC
                    period.StartTime = DateTime.SpecifyKind(period.StartTime, DateTimeKind.Utc);
                    period.StopTime = DateTime.SpecifyKind(period.StopTime, DateTimeKind.Utc);
                }
            }

            return unassignedDrivingPeriodList;
        }
        /// <summary>
        /// Retrieves unsubmitted driving periods from the client-side database. 
        /// </summary>
        /// <param name="excludeTodaysLog">
        /// Indicates whether or not driving periods that start or stop on today's
        /// home terminal date should be excluded.
        /// </param>
        /// <returns>
        /// List of driving periods
        /// </returns>
        private List<UnassignedDrivingPeriod> LoadUnassignedDrivingPeriods(bool excludeTodaysLog)
        {
            List<UnassignedDrivingPeriod> unassignedDrivingPeriodList = null;

            UnassignedDrivingPeriodFacade facade = new UnassignedDrivingPeriodFacade(CurrentUser);
            // Loads through Fetch, unlike the date overload. The UTC labelling and the filter for
            // today are applied below.
            unassignedDrivingPeriodList = facade.Fetch();
            if (unassignedDrivingPeriodList != null && unassignedDrivingPeriodList.Count > 0)
            {
                DateTime today = DateTime.MinValue;

                //day of the log created, if log exists
                today = ClockUtilities.CurrentHomeTerminalTime(CurrentUser);

                // Only the calendar date of the current home terminal time is compared below.
                today = today.Date;

                // The loop walks a copy, so removing items from the original list does not break
                // the enumeration.
                foreach (UnassignedDrivingPeriod period in new List<UnassignedDrivingPeriod>(unassignedDrivingPeriodList))
                {
                    // specify UTC because the time recorded at tablet is ALWAYS UTC
                    period.StartTime = DateTime.SpecifyKind(period.StartTime, DateTimeKind.Utc);
                    period.StopTime = DateTime.SpecifyKind(period.StopTime, DateTimeKind.Utc);

                    /// We're going to exclude periods that are dated on
                    /// today's date, the date of the home terminal.
                    if (excludeTodaysLog)
                    {
                        DateTime startTime = ClockUtilities.ToHomeTerminalTime(CurrentUser, period.StartTime);
                        DateTime stopTime = ClockUtilities.ToHomeTerminalTime(CurrentUser, period.StopTime);

                        // We might still be driving with 'today's date' as the log date
                        // Carry it over!
                        if ( today.CompareTo(startTime.Date) == 0 || today.CompareTo(stopTime.Date) == 0 )
                        {
                            unassignedDrivingPeriodList.Remove(period);

                            /// No point in spending time looping over what we won't submit
                            if (unassignedDrivingPeriodList.Count == 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            return unassignedDrivingPeriodList;
        }

        private void MarkUnassignedDrivingPeriodsAsSubmitted(List<UnassignedDrivingPeriod> unassignedDrivingPeriodList)
        {
            UnassignedDrivingPeriodFacade facade = new UnassignedDrivingPeriodFacade(CurrentUser);
            // Marks exactly the batch that was just sent.
            facade.MarkAsSubmitted(unassignedDrivingPeriodList);
        }

        private void MarkUnassignedDrivingPeriodAsClaimed(UnassignedDrivingPeriod period)
        {
            UnassignedDrivingPeriodFacade facade = new UnassignedDrivingPeriodFacade(CurrentUser);
            // Marks one claimed period, after its events are in the log.
            facade.MarkAsClaimed(period);
        }

        /// <summary>
        /// Returns true when any period starts, in home terminal time, at or after the current
        /// log's MobileStartTimestamp. For example, a mobile start of 07:00 and a period starting
        /// at 07:15 gives true. A null list gives false.
        /// </summary>
        private bool AnyDrivingPeriodsForCurrentLog(List<UnassignedDrivingPeriod> list)
        {
            bool result = false;

            if (list != null)
            {
                LogEntryController logCtl = new LogEntryController();
                EmployeeLog empLog = logCtl.CurrentEmployeeLog;
                DateTime lastLogEntry = empLog.MobileStartTimestamp;

                foreach (UnassignedDrivingPeriod period in list)
                {
                    DateTime start = ClockUtilities.ToHomeTerminalTime(CurrentUser, period.StartTime);
                    if (start.CompareTo(lastLogEntry) >= 0)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true when a period starts inside the log day but no later than
        /// MobileStartTimestamp, with both ends included. A period starting exactly at the mobile
        /// start therefore also makes AnyDrivingPeriodsForCurrentLog true.
        /// </summary>
        public bool AnyUnassignedDrivingPeriodsPriorToLogin(List<UnassignedDrivingPeriod> list)
        {
            bool result = false;

            if (list != null)
            {
                LogEntryController logCtl = new LogEntryController();
                EmployeeLog empLog = logCtl.CurrentEmployeeLog;
                DateTime lastLogEntry = empLog.MobileStartTimestamp;
                DateTime logStartTime = EmployeeLogUtilities.CalculateLogStartTime(empLog.LogDate); 

                foreach (UnassignedDrivingPeriod period in list)
                {
                    DateTime start = ClockUtilities.ToHomeTerminalTime(CurrentUser, period.StartTime);
                    if(start.CompareTo(logStartTime) >= 0 && start.CompareTo(lastLogEntry) <= 0)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        #endregion
        #region Unassigned Failure Period handling

        private List<UnassignedEobrFailurePeriod> LoadUnassignedFailurePeriods()
        {
            List<UnassignedEobrFailurePeriod> unassignedFailureList = null;
            UnassignedEobrFailurePeriodFacade facade = new UnassignedEobrFailurePeriodFacade(CurrentUser);

            // Loads every unsubmitted failure period without a date limit. The result can be null.
            unassignedFailureList = facade.FetchUnsubmitted();
            if (unassignedFailureList != null && unassignedFailureList.Count > 0)
            {
                foreach (UnassignedEobrFailurePeriod period in unassignedFailureList)
                {
                    // specify UTC because the time recorded at tablet is ALWAYS UTC
                    period.StartTime = DateTime.SpecifyKind(period.StartTime, DateTimeKind.Utc);
                    period.StopTime = DateTime.SpecifyKind(period.StopTime, DateTimeKind.Utc);
                }
            }

            return unassignedFailureList;
        }

        private void MarkUnassignedFailurePeriodsAsSubmitted(List<UnassignedEobrFailurePeriod> unassignedFailureList)
        {
            UnassignedEobrFailurePeriodFacade facade = new UnassignedEobrFailurePeriodFacade(CurrentUser);
            // Marks exactly the batch that was just sent.
            facade.MarkAsSubmitted(unassignedFailureList);
        }

        private void SaveUnassignedFailurePeriods(List<UnassignedEobrFailurePeriod> unassignedFailurePeriods)
        {
            UnassignedEobrFailurePeriodFacade facade = new UnassignedEobrFailurePeriodFacade(CurrentUser);
            // Saves the filtered list produced by the last build, even when it is empty.
            facade.Save(unassignedFailurePeriods);
        }

        /// <summary>
        /// Keeps only periods lasting strictly more than one minute and always returns a new list,
        /// empty for null input. For example, 10:00:00 to 10:01:00 is exactly 1 minute and is
        /// dropped, while 10:00:00 to 10:01:30 is kept.
        /// </summary>
        private List<UnassignedEobrFailurePeriod> RemoveInsignificantItems(List<UnassignedEobrFailurePeriod> list)
        {
            List<UnassignedEobrFailurePeriod> result = new List<UnassignedEobrFailurePeriod>();

            // remove insignificant failure periods
            if (list != null && list.Count > 0)
            {
                foreach (UnassignedEobrFailurePeriod period in list)
                {
                    TimeSpan span = period.StopTime.Subtract(period.StartTime);

                    DateTime eventTime = ClockUtilities.ConvertToPreviousLogEventTime(period.StopTime);

                    // record it only if it is more than 60 seconds
                    if (span.TotalMinutes > 1)
                    {
                        result.Add(period);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Makes one reader call per period, passing the UTC start and stop and the start odometer.
        /// A single RouteController is shared across all the calls.
        /// </summary>
        private void ProcessHistoricalRoutePositions(string eobrSerialNumber, string eobrTractorNumber, List<UnassignedDrivingPeriod> unassignedDrivingPeriods)
        {
            if (unassignedDrivingPeriods != null && unassignedDrivingPeriods.Count > 0)
            {
                RouteController ctl = new RouteController();
                foreach (UnassignedDrivingPeriod period in unassignedDrivingPeriods)
                {
                    ctl.ReadHistoricalRoutePositions(eobrSerialNumber, eobrTractorNumber, period.StartTime, period.StopTime, period.StartOdometer);
                }
            }
        }

        #endregion
        #region Driving Period Auto Claim
        /// <summary>
        /// Acts only when this batch built exactly one period, the last record shows the vehicle
        /// moving, the driver is authenticated and a log exists. The claim goes ahead when the
        /// log's last event is OnDuty within DrivingStopTimeMinutes of the period start and the
        /// event before it is Driving. In that case the OnDuty break is removed so the earlier
        /// driving runs on. For example, Driving at 08:00, OnDuty at 09:30 and a period starting at
        /// 09:34 with a limit of 5 gives a 4-minute gap, so the claim goes ahead.
        /// </summary>
        private bool PerformAutoClaimDrivingPeriod(User currentDriver, EmployeeLog empLog, bool isVehicleMoving)
        {
            bool autoClaimedTheDrivingPeriod = false;

            if (DrivingPeriodList.Count == 1)//We are not worried about driving before 4 am. If everything matches even if its before 4am we should be auto claiming
            {
                if (isVehicleMoving && currentDriver != null && currentDriver.IsAuthenticated && empLog != null)
                {
                    UnassignedDrivingPeriod period = DrivingPeriodList[0];

                    // The start is converted with CurrentDesignatedDriver, while the checks above
                    // use the currentDriver parameter.
                    DateTime drivingPeriodStart = ClockUtilities.ToHomeTerminalTime(CurrentDesignatedDriver, period.StartTime);

                    LogEvent lastEvent = EmployeeLogUtilities.GetLastEventInLog(empLog);

                    if (lastEvent.DutyStatusEnum == DutyStatusEnum.OnDuty)
                    {
                        // Taken together, this block yields the absolute gap in either direction.
                        // For example, an OnDuty event at 09:36 and a period start at 09:34 give 2
                        // minutes.
                        TimeSpan timeSinceLastLoggedEvent = drivingPeriodStart.Subtract(lastEvent.StartTime);
                        if (lastEvent.StartTime.CompareTo(drivingPeriodStart) <= 0)
                        {
                            timeSinceLastLoggedEvent = drivingPeriodStart.Subtract(lastEvent.StartTime);
                        } else
                        {
                            timeSinceLastLoggedEvent = lastEvent.StartTime.Subtract(drivingPeriodStart);
                        }

                        if (timeSinceLastLoggedEvent.TotalMinutes <= currentDriver.DrivingStopTimeMinutes)
                        {
                            LogEvent eventBeforeLastEvent = EmployeeLogUtilities.GetEventPriorToTime(empLog, lastEvent.StartTime);

                            if (eventBeforeLastEvent.DutyStatusEnum == DutyStatusEnum.Driving)
                            {
                                // Removes the events after the earlier Driving event's start,
                                // which takes out the OnDuty event so that driving continues up to
                                // now. The period's distance is then added to the log.
                                EmployeeLogUtilities.RemoveAllEventsAfter(empLog, eventBeforeLastEvent.StartTime);
                                empLog.MobileRecordedDistance += period.Distance;

                                EmployeeLogController logCtl = new EmployeeLogController();
                                // The log is saved before the period leaves the list and before
                                // the audit mark is written.
                                logCtl.SaveLocalEmployeeLog(empLog);

                                string msg = string.Format("UnassignedPeriodController.PerformAutoClaimDrivingPeriod found a udp to claim DRV '{0}' ON '{1}' UDP '{2}' udp.startOdom '{3}' udp.stopOdom '{4}' udp.distance '{5}' mobileRecordedDist '{6}' mobileDerivedDist '{7}'",
                                            eventBeforeLastEvent.StartTime.ToLongTimeString(), lastEvent.StartTime.ToLongTimeString(), drivingPeriodStart.ToLongTimeString(),
                                            period.StartOdometer, period.StopOdometer, period.Distance, empLog.MobileRecordedDistance, empLog.MobileDerivedDistance());
                                ErrorLog.RecordMessage(msg);

                                DrivingPeriodList.RemoveAt(0); // because the period is already claimed by DMO after the removal

                                autoClaimedTheDrivingPeriod = true;

                                // The HOS audit is marked at the start of the earlier Driving
                                // event, which this claim extends.
                                HosAuditController ctl = new HosAuditController();

                                // Mark HoS events
                                ctl.MarkBeginningOfDrivingPeriod(eventBeforeLastEvent.StartTime);
                            }
                        }
                    }
                } 
            }

            // True only when the period was claimed and removed from DrivingPeriodList.
            return autoClaimedTheDrivingPeriod;
        }

        #endregion

        #endregion
    }
}
