using System;
using QUADETOR.EOBR;
using QUADETOR.UI.Controller.Utility;

namespace QUADETOR.UI.Controller
{
    /// <summary>
    /// This class will monitor status records in an attempt to determine
    /// the start and end times of a "driving session" based on signal
    /// from the odometer or speedometer sensor.
    /// </summary>
    internal class VehicleMotionDetector
    {
        private StatusRecord _currentStatus;
        private Share.User _currentUser;

        private DateTime _potentialStartTimestamp;
        /// <summary>
        /// DateTime.MinValue means no value in all timestamp fields.
        /// </summary>
        private DateTime _confirmedStartTimestamp;
        /// <summary>
        /// -1 means no odometer captured yet.
        /// </summary>
        private decimal _drivingPeriodStartOdometer;
        private Shared.ProxyData.GpsLocation _drivingPeriodStartLocation;

        private DateTime _potentialStopTimestamp;
        private DateTime _confirmedStopTimestamp;
        private Shared.ProxyData.GpsLocation _drivingPeriodStopLocation;
        private decimal _drivingPeriodStopOdometer;

        private bool _isConfirmedStart;
        private bool _isConfirmedStop;
        private bool _enableStopConfirmation;

        /// <summary>
        /// Default constructor
        /// </summary>
        public VehicleMotionDetector()
        {
            _potentialStartTimestamp = DateTime.MinValue;
            _confirmedStartTimestamp = DateTime.MinValue;
            _drivingPeriodStartOdometer = -1.0m;

            _potentialStopTimestamp = DateTime.MinValue;
            _confirmedStopTimestamp = DateTime.MinValue;
            _drivingPeriodStopOdometer = -1.0m;
            _enableStopConfirmation = true;
        }

        /// <summary>
        /// This method receives and processes each status record
        /// Entry point for processing of a StatusRecord.
        /// </summary>
        /// <param name="user">User Information we will need</param>
        /// <param name="currentStatus">StatusRecord with the current status</param>
        public void ProcessStatusRecord(Share.User user, StatusRecord currentStatus)
        {
            _currentStatus = currentStatus;
            _currentUser = user;

            if(currentStatus != null && !currentStatus.IsEmpty())
            {
                // A confirmation lasts only until the next usable record, so callers must read the
                // confirmed values right after the call that set them.
                if(_isConfirmedStart) { ResetStartPeriodParms(); }
                if(_isConfirmedStop) { ResetStopPeriodParms(); }

                if(!currentStatus.IsSignificantDeviceFailureDetected())
                {
                    // Read once so that start and end checks see the same motion state. The start
                    // check runs first because it re-enables stop confirmation.
                    bool isVehicleInMotion = IsVehicleInMotion;
                    ConfirmStartOfDrivingPeriod(isVehicleInMotion);
                    ConfirmEndOfDrivingPeriod(isVehicleInMotion);
                }
                else
                {
                    //Mark the end of the driving period when a failure occurs.
                    ConfirmEndOfDrivingPeriod(false);
                    if(_potentialStopTimestamp == DateTime.MinValue)
                    {
                        _potentialStopTimestamp = _currentStatus.TimeStampUtc;
                    }
                    // On a device failure the period is closed at once, with no wait for the stop
                    // time. This happens even when stop confirmation was disabled. The lines just
                    // before ensure a potential stop timestamp exists, taken from this record if
                    // none was pending.
                    MarkEndOfDrivingPeriod();
                }
            }
            else
            {
                // A null or empty record clears all pending and confirmed state, so a gap in
                // records discards a half-detected period.
                ResetStartPeriodParms();
                ResetStopPeriodParms();
            }
        }

        /// <summary>
        /// Have we confirmed that driving has started???
        /// </summary>
        public bool IsConfirmedDrivingPeriodStart
        {
            get { return _isConfirmedStart; }
        }

        /// <summary>
        /// What is our confirmed start timestamp??
        /// </summary>
        public DateTime ConfirmedDrivingStartTimestamp
        {
            get { return _confirmedStartTimestamp; }
        }

        /// <summary>
        /// GpsLocation of the start of the driving period
        /// </summary>
        public Shared.ProxyData.GpsLocation DrivingPeriodStartLocation
        {
            get { return _drivingPeriodStartLocation; }
        }

        /// <summary>
        /// OdometerReading of the start of the driving period
        /// </summary>
        public decimal DrivingPeriodStartOdometer
        {
            get { return _drivingPeriodStartOdometer; }
        }

        /// <summary>
        /// have we confirmed that we stopped driving??
        /// </summary>
        public bool IsConfirmedDrivingPeriodStop
        {
            get { return _isConfirmedStop; }
        }

        /// <summary>
        /// Get the confirmed stop timestamp
        /// </summary>
        public DateTime ConfirmedDrivingStopTimestamp
        {
            get { return _confirmedStopTimestamp; }
        }

        /// <summary>
        /// This timestamp is the timestamp where we began seeing
        /// all the signs of the end of a driving period.
        /// </summary>
        public DateTime PotentialDrivingStopTimestamp
        {
            get { return _potentialStopTimestamp; }
        }

        /// <summary>
        /// This GPS Location is associated with the potential driving stop
        /// </summary>
        public Shared.ProxyData.GpsLocation DrivingPeriodStopLocation
        {
            get { return _drivingPeriodStopLocation; }
        }

        /// <summary>
        /// this is the odometer where we begin to believe the vehicle has stopped
        /// </summary>
        public decimal DrivingPeriodStopOdometer
        {
            get { return _drivingPeriodStopOdometer; }
        }

        /// <summary>
        /// Is the vehicle in motion
        /// </summary>
        public bool IsVehicleInMotion
        {
            get
            {
                bool isMotion = false;
                if(_currentStatus != null)
                {
                    // An engine that is off, or a failed device, counts as not moving whatever the
                    // speedometer says.
                    if(_currentStatus.IsEngineRunning && !_currentStatus.IsSignificantDeviceFailureDetected())
                    {
                        isMotion = _currentStatus.SpeedometerReading > 0;
                    }
                }
                return isMotion;
            }
        }

        /// <summary>
        /// Disable the detector from looking for end of period.
        /// </summary>
        public void DisableStopPeriodConfirmation()
        {
            // Stop confirmation stays off until a new potential start or a stop reset turns it
            // back on.
            _isConfirmedStop = false;
            _enableStopConfirmation = false;
        }

        /// <summary>
        /// Determine whether or not we can confirm the start of a driving session
        /// </summary>
        /// <param name="isVehicleInMotion">supplied externally.  Is the vehicle moving???</param>
        private void ConfirmStartOfDrivingPeriod(bool isVehicleInMotion)
        {
            // The potential start is taken only from the first moving record. Later moving records
            // keep the original timestamp, so the confirmed start is when motion began.
            if(isVehicleInMotion && _potentialStartTimestamp == DateTime.MinValue)
            {
                _potentialStartTimestamp = _currentStatus.TimeStampUtc;
                _drivingPeriodStartOdometer = -1.0M;
                _drivingPeriodStartLocation = null;

                //Enable the potential end.  We don't ever want an end unless we have a start.
                _enableStopConfirmation = true;
            }

            if(_potentialStartTimestamp != DateTime.MinValue)
            {
                // Zero or negative counts as unset (-1 is the sentinel). A reading of 0 is retried
                // on each record until a positive value arrives.
                if(_drivingPeriodStartOdometer <= 0)
                {
                    _drivingPeriodStartOdometer = _currentStatus.OdometerReadingMI;
                }

                // The location is captured from the first record with a valid fix after the
                // potential start. It may therefore be later than the start timestamp.
                if(_drivingPeriodStartLocation == null || _drivingPeriodStartLocation.IsEmpty())
                {
                    if(_currentStatus.IsGpsLocationValid())
                    {
                        try
                        {
                            Shared.ProxyData.GpsLocation startLocation = new Shared.ProxyData.GpsLocation(
                                _currentStatus.GpsTimeStampUtc,
                                _currentStatus.GpsLatitude,
                                _currentStatus.NorthSouthInd,
                                _currentStatus.GpsLongitude,
                                _currentStatus.EastWestInd);
                            _drivingPeriodStartLocation = startLocation;
                        }
                        catch(ArgumentException ex)
                        {
                            // A bad fix is logged and the location stays null, so the next valid
                            // record is tried.
                            ErrorLog.RecordException(ex);
                        }
                    }
                }

                if(HasVehicleDrivenToConfirmStart())
                {
                    MarkStartOfDrivingPeriod();
                }
            }

            // The vehicle has stayed still for the full stop time without driving far enough, so
            // the pending start is dropped and the next motion begins a new one.
            if(!isVehicleInMotion && _potentialStopTimestamp != DateTime.MinValue &&
                    _potentialStartTimestamp != DateTime.MinValue && HasVehicleStoppedToConfirmStop())
            {
                //Reset the potential start timestamp.
                _potentialStartTimestamp = DateTime.MinValue;
            }

        }

        /// <summary>
        /// We will tell tell whether we confirmed the end of a driving session
        /// </summary>
        /// <param name="isVehicleInMotion">tell us whether the vehicle is in motion</param>
        private void ConfirmEndOfDrivingPeriod(bool isVehicleInMotion)
        {
            if(_enableStopConfirmation)
            {
                // Only the first stationary record sets the potential stop, so the stop time is
                // measured from when the vehicle first stood still.
                if(!isVehicleInMotion && _potentialStopTimestamp == DateTime.MinValue)
                {
                    _potentialStopTimestamp = _currentStatus.TimeStampUtc;
                    _drivingPeriodStopOdometer = -1.0M;
                    _drivingPeriodStopLocation = null;
                }

                if(_potentialStopTimestamp != DateTime.MinValue)
                {
                    if(_drivingPeriodStopOdometer <= 0)
                    {
                        _drivingPeriodStopOdometer = _currentStatus.OdometerReadingMI;
                    }

                    if(_drivingPeriodStopLocation == null || _drivingPeriodStopLocation.IsEmpty())
                    {
                        if(_currentStatus.IsGpsLocationValid())
                        {
                            try
                            {
                                Shared.ProxyData.GpsLocation stopLocation = new Shared.ProxyData.GpsLocation(
                                    _currentStatus.GpsTimeStampUtc,
                                    _currentStatus.GpsLatitude,
                                    _currentStatus.NorthSouthInd,
                                    _currentStatus.GpsLongitude,
                                    _currentStatus.EastWestInd);
                                _drivingPeriodStopLocation = stopLocation;
                            }
                            catch(ArgumentException ex)
                            {
                                ErrorLog.RecordException(ex);
                            }
                        }
                    }

                    if(HasVehicleStoppedToConfirmStop())
                    {
                        MarkEndOfDrivingPeriod();
                    }
                }

                // Any motion cancels the pending stop, so the stationary time must be continuous.
                // For example, moving at 10:10 restarts the count.
                if(isVehicleInMotion)
                {
                    _potentialStopTimestamp = DateTime.MinValue;
                }
            }
        }

        /// <summary>
        /// Has a sufficient distance been driven to confirm that the
        /// odometer readings correspond with driving
        /// </summary>
        /// <returns>bool</returns>
        private bool HasVehicleDrivenToConfirmStart()
        {
            bool hasStarted = false;

            // Both readings must be positive, so a missing odometer never confirms a start. For
            // example, with a start of 1000.0, a current reading of 1000.5 and a threshold of 0.5,
            // the start is confirmed.
            if(_currentStatus.OdometerReadingMI > 0 && _drivingPeriodStartOdometer > 0)
            {
                decimal distanceDriven = _currentStatus.OdometerReadingMI - _drivingPeriodStartOdometer;
                if(distanceDriven >= _currentUser.DrivingStartDistanceMiles)
                {
                    hasStarted = true;
                }
            }


            return hasStarted;
        }

        /// <summary>
        /// Has a sufficient number of minutes passed since the potential stop
        /// to confirm we have stopped.
        /// </summary>
        /// <returns>bool</returns>
        private bool HasVehicleStoppedToConfirmStop()
        {
            bool hasStopped = false;
            // For example, with a potential stop at 10:00, a record at 10:15 and a threshold of 15
            // minutes, the stop is confirmed. If no potential stop is set, the span from
            // DateTime.MinValue is huge and this returns true, so callers check the timestamp
            // first.
            TimeSpan stoppedPeriod = _currentStatus.TimeStampUtc.Subtract(_potentialStopTimestamp);

            if(stoppedPeriod.TotalMinutes >= _currentUser.DrivingStopTimeMinutes)
            {
                hasStopped = true;
            }

            return hasStopped;
        }

        /// <summary>
        /// Confirm the start of this driving session and log the timestamp
        /// </summary>
        private void MarkStartOfDrivingPeriod()
        {
            _isConfirmedStart = true;
            // The confirmed start is the first moving record's time, not the time the distance
            // threshold was reached.
            _confirmedStartTimestamp = _potentialStartTimestamp;
        }

        /// <summary>
        /// Confirm the end of this driving session and the timestamp
        /// </summary>
        private void MarkEndOfDrivingPeriod()
        {
            _isConfirmedStop = true;
            // The confirmed stop is the first stationary record's time, not the current record's
            // time.
            _confirmedStopTimestamp = _potentialStopTimestamp;

            //If the potential start timestamp is less than the end of this driving period
            //it is invalid and we need to reset it.
            if(_potentialStartTimestamp != DateTime.MinValue && _potentialStartTimestamp.CompareTo(_confirmedStopTimestamp) < 0)
            {
                ResetStartPeriodParms();
                ConfirmStartOfDrivingPeriod(IsVehicleInMotion);
            }
        }

        /// <summary>
        /// This resets all parameters associated with the start of a driving period
        /// This is used after confirmation of the end of a driving period.
        /// </summary>
        private void ResetStartPeriodParms()
        {
            _drivingPeriodStartOdometer = -1.0M;
            _potentialStartTimestamp = DateTime.MinValue;
            _confirmedStartTimestamp = DateTime.MinValue;
            _isConfirmedStart = false;
            _drivingPeriodStartLocation = null;
        }

        /// <summary>
        /// This resets all parameters associated with the end of a driving period.
        /// This is used after confirmation of the start of a driving period
        /// </summary>
        private void ResetStopPeriodParms()
        {
            _drivingPeriodStopOdometer = -1.0M;
            _potentialStopTimestamp = DateTime.MinValue;
            _confirmedStopTimestamp = DateTime.MinValue;
            _isConfirmedStop = false;
            _drivingPeriodStopLocation = null;
            // After a reset the detector looks for an end again.
            _enableStopConfirmation = true;
        }
    }
}
