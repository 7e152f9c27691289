using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.DataAccess;
using QUADETOR.Shared.ProxyData;
using QUADETOR.Services.AuthenticationLibrary;
using QUADETOR.UI.Controller.Utility;
using QUADETOR.UI.Controller.EOBR;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.EOBR;

namespace QUADETOR.UI.Controller
{
    /// <summary>
    /// Controller for the route positions
    /// </summary>
    public class RouteController : ControllerBase
    {
        #region Constructors

        /// <summary>
        /// Constructor for the controller
        /// </summary>
        public RouteController()
        {
            // A negative setting turns route recording off. Zero keeps it on, with every location
            // due as soon as its timestamp is later than the previous one.
            int routePositionInterval = Globals.AppSettings.RoutePositionIntervalMinutes;
            if (routePositionInterval < 0)
            {
                this.IsEnabled = false;
                // TimeSpan.MinValue is only a marker here. It is never added to a time, because
                // ProcessNewLocation and ReadHistoricalRoutePositions check IsEnabled first.
                this.RecordingInterval = TimeSpan.MinValue;
            }
            else
            {
                this.IsEnabled = true;
                // The setting is in minutes. For example, 15 gives an interval of 15 minutes.
                this.RecordingInterval = new TimeSpan(0, 0, routePositionInterval, 0);
            }
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets and sets whether the controller is enabled
        /// </summary>
        private bool IsEnabled
        { get; set; }

        /// <summary>
        /// Gets and sets the route position recording interval
        /// </summary>
        private TimeSpan RecordingInterval
        {
            get
            {
                return _recordingInterval;
            }
            set
            {
                _recordingInterval = value;
            }
        }
        /// <summary>
        /// This default only applies until the constructor replaces it, which it always does.
        /// </summary>
        private TimeSpan _recordingInterval = new TimeSpan(0, 0, 15, 0);

        /// <summary>
        /// Gets and sets the most recent valid odometer reading
        /// </summary>
        private decimal LastValidOdometer
        { get; set; }

        /// <summary>
        /// Gets and sets the timestamp of the most recent valid odometer reading
        /// </summary>
        private DateTime LastValidOdometerTimestamp
        { get; set; }

        /// <summary>
        /// Property of the next time a route position location entry should be recorded
        /// </summary>
        private DateTime NextRoutingTimestamp
        {
            get
            {
                DateTime timestamp;
                // The next due time is kept in shared state rather than a field, so it carries
                // over between controller instances.
                object value = FetchFromState(StateConsts.NextRoutingTimestamp);
                if (value == null)
                {
                    // MinValue means nothing has been recorded yet, and ShouldProcessLocation
                    // treats it as due right away.
                    timestamp = DateTime.MinValue;
                }
                else
                {
                    timestamp = (DateTime)value;
                }
                return timestamp;
            }
            set
            {
                AddToState(StateConsts.NextRoutingTimestamp, value);
            }
        } 

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Process a new GPS location received from the USB GPS receiver
        /// </summary>
        /// <param name="eobrSerialNbr">The EOBR serial number</param>
        /// <param name="eobrTractorNbr">The EOBR tractor serial number</param>
        /// <param name="gpsLocation">The GPS location received</param>
        /// <param name="odometerReading">The odometer reading (km)</param>
        /// <param name="forceEntry">Indicates whether to ignore checking the timestamp for route position saving</param>
        public void ProcessNewLocation(string eobrSerialNbr, string eobrTractorNbr, GpsLocation gpsLocation, decimal odometerReading, bool forceEntry)
        {
            // A location is dropped when recording is off, the GPS fix is missing or empty, or
            // either EOBR identifier is empty.
            if (this.IsEnabled && gpsLocation != null && !gpsLocation.IsEmpty() && !string.IsNullOrEmpty(eobrSerialNbr)
                && !string.IsNullOrEmpty(eobrTractorNbr))
            {
                // First check if a update location should be saved
                DateTime locationTimestamp = gpsLocation.TimestampUtc;
                // forceEntry skips the interval check, but the next due time is still moved
                // forward from this location's timestamp.
                if (forceEntry || this.ShouldProcessLocation(locationTimestamp))
                {
                    // Now save it
                    ProcessLocation(eobrSerialNbr, eobrTractorNbr, gpsLocation, odometerReading);

                    // Finally, calculate the next route position timestamp
                    DateTime nextRoutingTime = locationTimestamp.Add(RecordingInterval);
                    // The next due time is based on the GPS timestamp, not the clock. For example,
                    // a fix at 10:03 with a 15 minute interval makes 10:18 the next due time.
                    NextRoutingTimestamp = nextRoutingTime;

                    // Finally, sumit to DMO
                    SubmitRoutePositionsToDMO();
                }
            }
        }


        /// <summary>
        /// Submit all new route positions to the DMO
        /// </summary>
        /// <returns>Indication of success</returns>
        public bool SubmitRoutePositionsToDMO()
        {
            bool success = false;

            // Check network availability before attempting anything
            if (IsNetworkAvailable)
            {
                // Here exitLoop means the fetch succeeded. Below it is reused to mean the last
                // batch was sent.
                bool exitLoop = false;
                RoutePositionFacade routePositionFacade = new RoutePositionFacade(CurrentUser);
                List<RoutePosition> allPositions = null;

                // Fetch all unsubmitted route positions
                try
                {
                    allPositions = routePositionFacade.FetchAllUnsubmitted();
                    exitLoop = true;
                }
                catch (ApplicationException appEx)
                {
                    success = false;
                    ErrorLog.RecordException(appEx);
                }
                catch (Exception ex)
                {
                    success = false;
                    HandleException(ex);
                }
                
                // Only continue if a list of positions was retrieved from DB
                if (exitLoop && allPositions != null && allPositions.Count > 0)
                {
                    /* Update all the unsubmitted positions */
                    bool isDone = false;
                    // Positions go out in batches of at most 50. For example, 120 pending
                    // positions are sent as 50, 50 and 20.
                    while (!isDone)
                    {
                        exitLoop = true;
                        
                        // Only send a maximum of 50 positions at a time
                        int maxNbr = 50;
                        if (allPositions.Count < maxNbr)
                        {
                            maxNbr = allPositions.Count;
                        }

                        // Get a range then remove them afterwards
                        List<RoutePosition> posSubset = allPositions.GetRange(0, maxNbr);                    
                        try
                        {
                            // Convert the list to an array
                            RoutePosition[] routeArray = posSubset.ToArray();
                            LogCheckerWebService.SubmitRoutePositions(routeArray);
                            // Mark them as submitted in the DB
                            routePositionFacade.MarkAsSubmitted(posSubset);

                        }
                        catch (CFFaultException cfaultexception)
                        {
                            exitLoop = false;
                            success = false;
                            ErrorLog.RecordException(cfaultexception);
                        }
                        catch (CommunicationException commexception)
                        {
                            exitLoop = false;
                            success = false;
                            ErrorLog.RecordMessage("RouteController.SubmitRoutePositionsToDMO: CommunicationException error occurred -- " + commexception.Message);
                            NetworkUtilities.ReportNetworkError(commexception);
                        }
                        catch (TimeoutException toexception)
                        {
                            exitLoop = false;
                            success = false;
                            ErrorLog.RecordMessage("RouteController.SubmitRoutePositionsToDMO: TimeoutException error occurred -- " + toexception.Message);
                            NetworkUtilities.ReportNetworkError(toexception);
                        }
                        catch (ApplicationException appEx)
                        {
                            exitLoop = false;
                            success = false;
                            ErrorLog.RecordException(appEx);
                        }
                        catch (Exception ex)
                        {
                            exitLoop = false;
                            success = false;
                            HandleException(ex);
                        }

                        // Remove the processed route positions from list
                        allPositions.RemoveRange(0, maxNbr);
                        // If none left ready a successful submit
                        if (allPositions.Count == 0 && exitLoop)
                        {
                            // This sets success to true once the list is empty and the final
                            // batch was sent.
                            success = true;
                        }

                        // Need to exit loop if not successfully sent or if no more positions to check
                        isDone = (!exitLoop || allPositions.Count == 0);
                    }
                }
                else
                {
                    // An empty result or a failed fetch both reach this branch, so a fetch error
                    // is still reported as success.
                    success = true;
                }
            }
            // Returns false when no network is available.
            return success;
        }

        /// <summary>
        /// Read the history of logged in entries
        /// </summary>
        /// <param name="eobrSerialNbr">The EOBR serial number</param>
        /// <param name="eobrTractorNbr">The EOBR Tractor number</param>
        /// <param name="startTimestamp">The timestamp nearest the start of the log entries on the device</param>
        /// <param name="stopTimestamp">The timestamp nearest the end of the log entries on the device</param>
        /// <param name="startOdometer">The odometer reading at the start of the log entries on the device</param>
        public void ReadHistoricalRoutePositions(string eobrSerialNbr, string eobrTractorNbr, DateTime startTimestamp, DateTime stopTimestamp, decimal startOdometer)
        {
            if (!this.IsEnabled)
            {
                return;
            }
            bool done = false;

            /* Data is reader by reading each GetStatus record from the start timestamp to the stopTimeStamp.
             * Data outside of the recording interval is compared against the calculated odometer.
             * However, simulation could be coming in so quickly that we need to check the current odometer for out-of-bounds readings.
             */

            // create the record variable
            DateTime currentRecord = startTimestamp;
            // These counts are only used for the summary log message.
            int processedRecords = 0;
            int attemptedRecords = 0;

            // Use starting values for odometer calculations
            LastValidOdometer = startOdometer;
            // Seeds the baseline that IsOdometerValid uses to judge the first historical readings.
            LastValidOdometerTimestamp = startTimestamp;

            // Loop until all history data has been read and processed
            while (!done)
            {
                // process logged in status record.
                bool success = ProcessHistoricalRecord(eobrSerialNbr, eobrTractorNbr, currentRecord, stopTimestamp);
                // Records are sampled every RecordingInterval from start up to stop, and the stop
                // time is always sampled last. For example, 10:00 to 10:40 at 15 minutes samples
                // 10:00, 10:15, 10:30 and 10:40.
                if (success)
                {
                    processedRecords++;
                }
                attemptedRecords++;

                // Calculate the next record time
                if (currentRecord.CompareTo(stopTimestamp) < 0)
                {
                    // Increment the current record time by the recording interval
                    currentRecord = currentRecord.Add(this.RecordingInterval);
                    // Protect against going beyond the parsed record
                    if (currentRecord.CompareTo(stopTimestamp) > 0 || this.RecordingInterval == TimeSpan.Zero)
                    {
                        // Re-align the current record to the parsed record
                        currentRecord = stopTimestamp;
                    }
                }
                else
                {
                    // If the current record exceeds the last record boundaru, exit the loop.
                    done = true;
                }
            }
            string logMsg = "---- Built historical route positions for '{0}' start: '{1}' stop: '{2}' attempted: '{3}' found: '{4}'\n";
            string logString = string.Format(logMsg,
                eobrSerialNbr, startTimestamp, stopTimestamp, attemptedRecords, processedRecords);
            ErrorLog.RecordMessage(logString);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Indicates whether a location should be processed based on the recording interval
        /// </summary>
        /// <param name="timestamp">The timestamp of the GPS location</param>
        /// <returns>Indication to process the location</returns>
        private bool ShouldProcessLocation(DateTime timestamp)
        {
            bool shouldProcess = false;

            DateTime nextRouteTime = this.NextRoutingTimestamp;
            if (nextRouteTime == DateTime.MinValue)
            {
                shouldProcess = true;
            }
            else
            {
                shouldProcess = (nextRouteTime.CompareTo(timestamp) < 0);
            }

            return shouldProcess;
        }

        /// <summary>
        /// Process the GPS location received from the USB GPS receiver
        /// </summary>
        /// <param name="eobrSerialNbr">The EOBR serial number</param>
        /// <param name="eobrTractorNbr">The EOBR tractor serial number</param>
        /// <param name="newLocation">The GPS location received</param>
        /// <param name="odometerReading">The odometer reading (km)</param>
        private void ProcessLocation(string eobrSerialNbr, string eobrTractorNbr, GpsLocation newLocation, decimal odometerReading)
        {
            // Create a new RoutePosition entry
            RoutePosition position = new RoutePosition();
            position.EobrId = eobrTractorNbr;
            position.EobrSerialNumber = eobrSerialNbr;
            position.GpsTimestamp = newLocation.TimestampUtc;
            if (position.GpsTimestamp == DateTime.MinValue)
            {
                position.GpsTimestamp = DateTime.UtcNow;
            }
            position.GpsLatitude = newLocation.LatitudeDegrees;
            position.GpsLongitude = newLocation.LongitudeDegrees;
            position.Odometer = odometerReading;

            // Save to database
            RoutePositionFacade facade = new RoutePositionFacade(CurrentUser);
            facade.Save(eobrSerialNbr, position);
        }

        /// <summary>
        /// Process a single record of historical information
        /// </summary>
        /// <param name="eobrSerialNbr">The EOBR Serial number</param>
        /// <param name="eobrTractorNbr">The EOBR Tractor number</param>
        /// <param name="startTimestamp">The record timestamp</param>
        /// <param name="stopTimestamp">The last data log timestamp which cannot be exceeded</param>
        /// <returns>Indication of success</returns>
        private bool ProcessHistoricalRecord(string eobrSerialNbr, string eobrTractorNbr, DateTime startTimestamp, DateTime stopTimestamp)
        {
            bool success = false;
            StatusRecord record = null;
            EobrReader reader = EobrReader.Current;
            
            // Set up window boundaries to search for valid odometer reading
            DateTime windowStart = startTimestamp;
            // Each sample searches forward within one recording interval for a usable status
            // record, moving in 15 second steps.
            DateTime windowEnd = windowStart.Add(this.RecordingInterval);
            
            bool exitLoop = false;

            // Loop until window boundary reached or odometer found
            while (!exitLoop && windowStart.CompareTo(windowEnd) < 0)
            {
                StatusRecord current = new StatusRecord();
                // Any non-zero return code ends the search for this sample, on the assumption that
                // later data is invalid too.
                int retCode = reader.Technician_GetHistoricalData(current, windowStart, true);
                if (retCode == 0)
                {
                    /* Process record only if:
                     * 1.) Not empty
                     * 2.) No significant hardware failures
                     * 3.) GPS location is valid
                     * 4.) Odometer reading is greater than -1
                     */
                    if (!current.IsEmpty() && !current.IsSignificantDeviceFailureDetected() &&
                        current.IsGpsLocationValid() && current.OdometerReading > -1)
                    {
                        // A reading that passes the speed bound becomes the new baseline for the
                        // next check.
                        if (IsOdometerValid(current.TimeStampUtc, current.OdometerReading))
                        {
                            record = current;
                            LastValidOdometer = current.OdometerReading;
                            LastValidOdometerTimestamp = current.TimeStampUtc;
                            exitLoop = true;
                        }
                        else
                        {
                            // If no validOdometer record was found then search until one is found or until the stop time is passed
                            StatusRecord odometerRecord = SearchForValidOdometer(current.TimeStampUtc, stopTimestamp);
                            if (odometerRecord != null)
                            {
                                record = odometerRecord;
                                LastValidOdometer = odometerRecord.OdometerReading;
                                LastValidOdometerTimestamp = odometerRecord.TimeStampUtc;
                                exitLoop = true;
                            }
                        }
                    }
                }
                else if (retCode != 0)
                {
                    // It is assumed that all subsequent data is invalid, so exit the loop.
                    exitLoop = true;
                }

                // If no valid record was found, then increment search boundary and try again
                if (!exitLoop)
                {
                    // Records that are rejected or out of bounds move the window forward by 15
                    // seconds.
                    windowStart = windowStart.AddSeconds(15);
                }
            }

            if (record != null)
            {
                // Update the route position record
                GpsLocation gpsLocation = new GpsLocation(record.GpsTimeStampUtc, record.GpsLatitude, record.NorthSouthInd,
                    record.GpsLongitude, record.EastWestInd);
                // The position is saved with the record's own GPS time. ProcessLocation replaces a
                // MinValue time with the current UTC time.
                ProcessLocation(eobrSerialNbr, eobrTractorNbr, gpsLocation, record.OdometerReading);
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Check that the given record values do not exceed the maximum possible values for the tractor
        /// </summary>
        /// <param name="odometerTime">The timestamp of the odometer value</param>
        /// <param name="odometer">The new odometer value to rule out</param>
        /// <returns>boolean indication of valid odometer value</returns>
        private bool IsOdometerValid(DateTime odometerTime, decimal odometer)
        {
            // Define Max Speed
            double maxOdoSpeed = 2040d;

            // Set default max and min odometer for new timestamp
            decimal minOdometer = -1;
            decimal maxOdometer = -1;
            
            bool isValid = false;

            // Calculate days between timestamps
            double days = odometerTime.Subtract(this.LastValidOdometerTimestamp).TotalDays;

            // Moving Backwards
            if (days < 0)
            {
                // Start odometer boundary window; can NOT be valid if before 0
                if ((this.LastValidOdometer + Convert.ToDecimal(days * maxOdoSpeed)) < 0)
                {
                    minOdometer = 0;
                }
                else
                {
                    minOdometer = this.LastValidOdometer + Convert.ToDecimal(days * maxOdoSpeed);
                }
                maxOdometer = this.LastValidOdometer;
            }
            // Moving Forward
            else
            {
                minOdometer = this.LastValidOdometer;
                maxOdometer = this.LastValidOdometer + Convert.ToDecimal(days * maxOdoSpeed);
            }

            // Check minimum odometer window; allow for 2km of change over window
            if ((maxOdometer - minOdometer) < 2.0M)
            {
                maxOdometer = minOdometer + 2.0M;
            }

            // check that value falls within odometer boundaries
            if (odometer >= minOdometer && odometer <= maxOdometer)
            {
                isValid = true;
            }
                        
            return isValid;
        }

        /// <summary>
        /// Search for a StatusRecord with a valid odometer reading
        /// </summary>
        /// <param name="startTime">startTime to begin search</param>
        /// <param name="stopTime">stopTime not to exceed; window++ timeframie greater than time between data records</param>
        /// <returns>found StatusRecord or null for none found</returns>
        private StatusRecord SearchForValidOdometer(DateTime startTime, DateTime stopTime)
        {
            bool isValidOdometerFound = false;
            // Search from the next available search start to the search end to find a new data record
            DateTime searchStart = startTime.AddSeconds(1);
            StatusRecord odometerRecord = null;
            EobrReader reader = EobrReader.Current;
            
            // Start looping until search end reached or valid odometer found
            while (!isValidOdometerFound)
            {
                odometerRecord = new StatusRecord();
                int retCode = reader.Technician_GetHistoricalData(odometerRecord, searchStart, true);

                /* Check for valid result, a status record, never empty,
                * with no significant hardware errors, with GPS, valid odometer, and engine telemetry
                */
                if (retCode == 0
                    && !odometerRecord.IsEmpty()
                    && !odometerRecord.IsSignificantDeviceFailureDetected()
                    && odometerRecord.IsGpsLocationValid()
                    && odometerRecord.IsEngineTelemetryAvailable
                    && IsOdometerValid(odometerRecord.TimeStampUtc, odometerRecord.OdometerReading))
                {
                    return odometerRecord;
                }
                else
                {
                    // Increment the search start by a second
                    searchStart = searchStart.AddSeconds(1);
                    // Check if beyond search window
                    if (searchStart.CompareTo(stopTime) > 0)
                    {
                        // The flag is set when the stop time is passed, and here it ends the loop
                        // without a record being found.
                        isValidOdometerFound = true;
                    }
                }
            }
            return null;
        }
        #endregion Private Methods
    }
}
