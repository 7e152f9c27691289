using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Diagnostics;
using System.Runtime.CompilerServices;

using QUADETOR.UI.Controller.Utility;

namespace QUADETOR.UI.Controller.EOBR
{
    /// <summary>
    /// EobrReader - Wraps the QUADETOR.DriverApp.EOBR DLL and presents a simple
    /// interface that can be used by any portion of the Driver application.  
    /// It is wrapped in a helper singleton class to allow the MobilePCCE app to share this EobrReader.
    /// This class, itself, can also be instantiated for unit test cases, without invoking the singleton creation.
    /// </summary>
    internal class EobrReader : IDisposable
    {
        #region Constants
        private const int EOBR_FAILURE_IGNORE_DURATION_SECONDS = 60;

        internal const int ERR_SUCCESS = 0;
        private const int ERR_POTENTIAL_INCOMPLETE_RECORD = 9;
        private const int ERR_NOT_CONNECTED = 10;
        private const int ERR_TIMESTAMP_NOT_FOUND = 11;
        private const int ERR_SECURITY_PASSWORD_REQUIRED = 12;
        private const int ERR_UNSUPPORTED_DRIVER = 50;
        private const int ERR_READ_FAILURE = 255;
        #endregion

        #region Fields

        private static EobrReader _current;
                
        private System.Threading.Timer _readTimer;
        /// <summary>
        /// Not constant: Hibernate and TerminateHiberation change it, and VerifyClockConsistency
        /// adds it to the reset time.
        /// </summary>
        private int TIMERINTERVAL_MS = 1000;

        private EobrEventHandler _statusChangeHandler;
        private EobrHistoryEventHandler _historyStatusChangeHandler;

        private QUADETOR.EOBR.IEobrDevice _eobrDevice = null;
        private ConnectionState _connectionState = ConnectionState.OFFLINE;
        internal enum ConnectionState { ONLINE, OFFLINE, READINGHISTORICAL, DEVICEFAILURE, FIRMWAREUPDATE, SHUTDOWN }
        private DateTime _clockCheckTimestamp = DateTime.UtcNow;
        /// <summary>
        /// One minute, used by both clock guards.
        /// </summary>
        TimeSpan _clockSyncConsistencyTolerance = new TimeSpan(0, 1, 0);

        private bool _hibernateOnNextOffline;
        private bool _needToReadHistoryOnNextTimerPop;
        private bool _needToUpdateFirmwareOnNextTimerPop;

        /// <summary>
        /// MinValue means no failure streak is in progress.
        /// </summary>
        private DateTime _eobrFailureStartTimestamp = DateTime.MinValue;

        private bool _onStatusChangeEnabled = true;

        private String _eobrId;
        private String _eobrSerialNumber;
        private QUADETOR.EOBR.CommunicationsMode _currentCommMode;

        private double _odometerOffset;
        private double _odometeMultiplier;

        /// <summary>
        /// -1 means no odometer reference yet.
        /// </summary>
        private decimal _lastEobrOdometer = -1.0m;
        private DateTime _lastEobrOdometerUTCTime = DateTime.MinValue;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Current - the singleton accessor for the EOBR Reader.
        /// Lazy instantiaton, that validates application settings prior to any construction.
        /// </summary>
        public static EobrReader Current
        {
            get
            {
                if (_current == null)
                {
                    // Shutdown sets this back to null, so the next access builds a fresh reader.
                    _current = new EobrReader();
                }
                return _current;
            }
            private set
            {
                _current = value;
            }
        }
        /// <summary>
        /// OnStatusChange - Event handler pub/sub approach used to broadcast any adjustments to the EOBR
        /// indices, as well as operational anomalies (e.g., EOBR device not responding).
        /// </summary>
        public event EobrEventHandler OnStatusChange
        {
            // Synchronized locks the instance for add and remove only, not for raising the event.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _statusChangeHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _statusChangeHandler -= value; }
        }

        /// <summary>
        /// OnHistoryStatusChange - Event handler pub/sub approach used to broadcast any available historical 
        /// EOBR status records to those who need to perform analysis for events others than current
        /// status changes.  For example, walking backwards upon a discovery not have having a valid
        /// GPS coordinate or to perform failsafe analysis to fill potential holes in log book data.
        /// </summary>
        public event EobrHistoryEventHandler OnHistoryStatusChange
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _historyStatusChangeHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _historyStatusChangeHandler -= value; }
        }

        /// <summary>
        /// OnStatusChangeEnabled - setting to disable the EOBR OnStatusChange event.  This can
        /// be useful while performing functions such as firmware update, where we want to temporarily
        /// suspend the normal DA processing of the event, while maintaining the rest of the DA
        /// setup/configuration that occurs via the event.
        /// </summary>
        public bool OnStatusChangeEnabled
        {
            get { return _onStatusChangeEnabled; }
            set { _onStatusChangeEnabled = value; }
        }

        /// <summary>
        /// ReadTimer - the static handle to the ReadTimer used to instantiate the initial periodic Eobr reading via
        /// the ProcessTimerPop, which wraps the call to ReadAndPublishEobrStatusChangeEvent.
        /// </summary>
        internal System.Threading.Timer ReadTimer
        {
            get
            {
                return _readTimer;
            }
            set
            {
                _readTimer = value;
            }
        }

        /// <summary>
        /// EobrDevice - a handle to the IEobrDevice interface, which actually does all the interfacing with
        /// the actual EOBR DLL dependency.
        /// </summary>
        private QUADETOR.EOBR.IEobrDevice EobrDevice
        {
            get
            {
                if (_eobrDevice == null)
                {
                    _eobrDevice = CreateEobrDevice();
                }
                return _eobrDevice;
            }
            set
            {
                _eobrDevice = value;
            }
        }

        /// <summary>
        /// CurrentConnectionState - tracking the current connection state across the last read.
        /// </summary>
        internal ConnectionState CurrentConnectionState
        {
            get
            {
                return _connectionState;
            }
            set
            {
                // Any change away from ONLINE applies a pending hibernate, including
                // READINGHISTORICAL and FIRMWAREUPDATE.
                _connectionState = value;

                // Determine if we should hibernate on this boundary.
                if (value != ConnectionState.ONLINE && _hibernateOnNextOffline) Hibernate();
            }
        }
        public DateTime ClockCheckTimestamp
        {
            get
            {
                return _clockCheckTimestamp;
            }
            set
            {
                _clockCheckTimestamp = value;
            }
        }
        public DateTime EobrOfflineTimestamp { get; set; }

        public String EobrIdentifier
        {
            get
            {
                return _eobrId;
            }
            private set
            {
                _eobrId = value;
            }
        }

        public String EobrSerialNumber
        {
            get
            {
                return _eobrSerialNumber;
            }
            private set
            {
                _eobrSerialNumber = value;
            }
        }

        public QUADETOR.EOBR.CommunicationsMode CurrentCommunicationMode
        {
            get
            {
                return _currentCommMode;
            }
            private set
            {
                _currentCommMode = value;
            }
        }
        public double OdometerOffset
        {
            get
            {
                return _odometerOffset;
            }
            private set
            {
                _odometerOffset = value;
            }
        }

        public double OdometerMultiplier
        {
            get
            {
                return _odometeMultiplier;
            }
            private set
            {
                _odometeMultiplier = value;
            }
        }

        public decimal LastEobrOdometer
        {
            get
            {
                return _lastEobrOdometer;
            }
            set
            {
                _lastEobrOdometer = value;
            }
        }

        public DateTime LastEobrOdometerUTCTime
        {
            get
            {
                return _lastEobrOdometerUTCTime;
            }
            set
            {
                _lastEobrOdometerUTCTime = value;
            }
        }

        public TimeSpan ClockSyncConsistencyTolerance
        {
            get
            {
                return this._clockSyncConsistencyTolerance;
            }
        }

        #endregion

        #region Lifecycle Methods

        public EobrReader()
        {
            // Minimal construction to support unit tests, pre-app instantiation of an event handler.

            if (QUADETOR.UI.Controller.Configuration.Globals.AppSettings.FirmwareUpdate != null &&
                QUADETOR.UI.Controller.Configuration.Globals.AppSettings.FirmwareUpdate.AutoInstall)
            {
                // The first ONLINE pop then checks for firmware before reading any history or
                // status.
                _needToUpdateFirmwareOnNextTimerPop = true;
            }
        }


        /// <summary>
        /// IDisposable - required to support any Unit Test cases.  Not
        /// really implemented.
        /// </summary>
        public void Dispose()
        {
            // Shuts down the device and throws if the device reports failure.
            Shutdown();
        }

        #endregion

        #region Public Static Properties

        public static bool IsEobrDeviceAvailable
        {
            get
            {
                bool foundEOBR = false;
                if (Current != null)
                {
                    foundEOBR = (Current.CurrentConnectionState == EobrReader.ConnectionState.ONLINE);
                }
                return (foundEOBR);
            }
        }

        #endregion

        #region Public Static Methods

        public static void LoadUsbDriver()
        {
            try
            {
                // The loader path is relative to the application folder. All failures are
                // swallowed, and a missing file does nothing.
                String usbLoaderPath = Path.Combine(QUADETOR.UI.Controller.Configuration.Globals.ApplicationLocation, "..\\Garviza Mobile USB Driver\\QUADETORUsbLoader.exe");
                String loaderArgs = string.Format("\"{0}\"", QUADETOR.UI.Controller.Configuration.Globals.AppSettings.EobrDevice.type);
                if (File.Exists(usbLoaderPath))
                {
                    Process usbLoader = Process.Start(usbLoaderPath, loaderArgs);
                    // Blocks until the loader exits, so the search that follows sees the loaded
                    // driver.
                    usbLoader.WaitForExit();
                }
            }
            catch ( Exception )
            { 
            }
        }
        /// <summary>
        /// DiscoverAndActivate - the initial start to acquisition of the Eobr device:
        ///  Discover what device is attached, initialize, and begin status change polling.
        /// </summary>
        public static String DiscoverAndActivate(out int numDevicesDetected)
        {
            // -1 until discovery runs. It is forced to 0 when no id is found.
            numDevicesDetected = -1;
            String deviceFoundId = null;

            EobrReader er = null;
            try
            {
                // Get a handle to the Eobr singleton.
                er = Current;
            }
            catch (Exception e)
            {
                // Only construction failures are wrapped. Discovery exceptions propagate
                // unchanged.
                throw new ApplicationException("Error occurred loading EobrReader.Current: " + e.Message);
            }

            deviceFoundId = er.PerformDeviceDiscovery(out numDevicesDetected);
            if (String.IsNullOrEmpty(deviceFoundId))
            {
                numDevicesDetected = 0;
            }

            return deviceFoundId;
        }

        #endregion Public Static Methods

        #region Public Methods

        /// <summary>
        /// PerformDeviceDiscovery - Normally used prior to ActivateEobrDevice (with argument False) due to a lack of being able
        /// to successfully read history from a previous session.  Running this command and having it succeed will
        /// ensure that any subsequent public interface function invocation will be able to have an EOBR Device handle.
        /// In the case where a user has no data in their device, reading history will fail and discovery and device
        /// activation is the way to proceed.
        /// </summary>
        /// <returns>The id of the first detected Eobr that is discovered on the USB bus.</returns>
        public String PerformDeviceDiscovery(out int numDevicesDiscovered)
        {
            // Called from UI, while still online, but wanting to proceed with commissioning.
            TransitionDeviceToNewState(ConnectionState.OFFLINE, "PerformDeviceDiscovery");
            // Reading stays suspended on return. The caller resumes it.
            SuspendReading();

            EobrIdentifier = null;
            EobrSerialNumber = null;

            String discoveredEobrId = null;

            // Different modes have been observed to have issues on different platforms.  To this end,
            // how we use this is driven by what was authored in config.  Again, two views into the
            // same thing for the app. People driving us, might see one only.
            QUADETOR.EOBR.CommunicationsMode currentMode = QUADETOR.EOBR.CommunicationsMode.USB;

            // Pass_Through, BTH_USB_Fallback and any unlisted value all start in USB_MODE.
            switch (QUADETOR.UI.Controller.Configuration.Globals.CompanyConfigSettings.EobrCommunicationMode)
            {
                case QUADETOR.Shared.ProxyData.EobrCommunicationModeEnum.USB:
                    currentMode = QUADETOR.EOBR.CommunicationsMode.USB;
                    break;
                case QUADETOR.Shared.ProxyData.EobrCommunicationModeEnum.BT:
                    currentMode = QUADETOR.EOBR.CommunicationsMode.Bluetooth;
                    break;
                case QUADETOR.Shared.ProxyData.EobrCommunicationModeEnum.USB_BT:
                    currentMode = QUADETOR.EOBR.CommunicationsMode.USB;
                    break;
                default:
                    currentMode = QUADETOR.EOBR.CommunicationsMode.USB;
                    break;
            }

            // Let's first attempt to disover with the configured mode.
            discoveredEobrId = DiscoverFirstDeviceOnBus(currentMode, QUADETOR.UI.Controller.Configuration.Globals.CompanyConfigSettings.EobrDiscoveryPasskey, out numDevicesDiscovered);
            
            // If we couldn't discover with the configured setting, try the other one.
            if (String.IsNullOrEmpty(discoveredEobrId) &&
                QUADETOR.UI.Controller.Configuration.Globals.CompanyConfigSettings.EobrCommunicationMode == QUADETOR.Shared.ProxyData.EobrCommunicationModeEnum.USB_BT)
            {
                // Only BTH_USB_Fallback gets a second try in USB_DIRECT_MODE. numDevicesDiscovered
                // comes from the last attempt.
                currentMode = QUADETOR.EOBR.CommunicationsMode.Bluetooth;
                discoveredEobrId = DiscoverFirstDeviceOnBus(currentMode, QUADETOR.UI.Controller.Configuration.Globals.CompanyConfigSettings.EobrDiscoveryPasskey, out numDevicesDiscovered);
            }
            
            // Initialization throws on failure, so a found id does not guarantee an ONLINE state.
            if (!String.IsNullOrEmpty(discoveredEobrId))
            {
                // Yippee!  Try and initialize using the normal process.
                InitializeEobrDevice(discoveredEobrId);
            }

            return (discoveredEobrId);
        }

        /// <summary>
        /// Lists devices without initializing any of them. EobrIdentifier is left unchanged.
        /// </summary>
        public String[] PerformFullDeviceDiscovery()
        {
            // Called from UI, while still online, but wanting to proceed with commissioning.
            TransitionDeviceToNewState(ConnectionState.OFFLINE, "PerformFullDeviceDiscovery");
            SuspendReading();
           
            String[] discoveredEobrId = null;

            // Different modes have been observed to have issues on different platforms.  To this end,
            // how we use this is driven by what was authored in config.  Again, two views into the
            // same thing for the app. People driving us, might see one only.
            QUADETOR.EOBR.CommunicationsMode currentMode = QUADETOR.EOBR.CommunicationsMode.USB;

            switch (QUADETOR.UI.Controller.Configuration.Globals.CompanyConfigSettings.EobrCommunicationMode)
            {
                case QUADETOR.Shared.ProxyData.EobrCommunicationModeEnum.USB:
                    currentMode = QUADETOR.EOBR.CommunicationsMode.USB;
                    break;
                case QUADETOR.Shared.ProxyData.EobrCommunicationModeEnum.BT:
                    currentMode = QUADETOR.EOBR.CommunicationsMode.Bluetooth;
                    break;
                case QUADETOR.Shared.ProxyData.EobrCommunicationModeEnum.USB_BT:
                    currentMode = QUADETOR.EOBR.CommunicationsMode.USB;
                    break;
                default:
                    currentMode = QUADETOR.EOBR.CommunicationsMode.USB;
                    break;
            }

            // Let's first attempt to disover with the configured mode.
            discoveredEobrId = DiscoverAllDevicesOnBus(currentMode, QUADETOR.UI.Controller.Configuration.Globals.CompanyConfigSettings.EobrDiscoveryPasskey);
            
            // If we couldn't discover with the configured setting, try the other one.
            if (QUADETOR.UI.Controller.Configuration.Globals.CompanyConfigSettings.EobrCommunicationMode == QUADETOR.Shared.ProxyData.EobrCommunicationModeEnum.USB_BT)
            {                
                if ((discoveredEobrId == null) || (discoveredEobrId.Length == 0))
                {
                    discoveredEobrId = DiscoverAllDevicesOnBus(QUADETOR.EOBR.CommunicationsMode.Bluetooth, QUADETOR.UI.Controller.Configuration.Globals.CompanyConfigSettings.EobrDiscoveryPasskey);
                }
            }
            
            // Resumes only an existing timer. It never starts periodic reading.
            if (ReadTimer != null) ResumeReading();

            return (discoveredEobrId);
        }

        /// <summary>
        /// ActivateEobrDevice - where the caller knows the identity of the Eobr via a previous Discovery
        /// and where the caller has connected the Eobr to the source vehicle.
        /// </summary>
        /// <param name="deviceName">an identity returned via a prior discovery, by the DiscoverFirstDeviceOnBus.</param>
        ///
        public void ActivateEobrDevice(String deviceName, bool readHistory)
        {
            // The transition comes first so listeners see OFFLINE before the device is
            // reinitialized.
            TransitionDeviceToNewState(ConnectionState.OFFLINE, "ActivateEobrDevice: deviceName '" + deviceName + "'");
            
            // Called from UI, while still online, but wanting to proceed with commissioning.
            SuspendReading();

            // Assume we'll go online, if and only if we can initialize.
            // Proceed with initialization, where this sets the current comm mode on our successful
            // initialization.

            InitializeEobrDevice(deviceName);

            // Without history the timer stays suspended and the state stays as
            // InitializeEobrDevice left it.
            if (readHistory)
            {
                // Side effect of reading history is to set the connection state to online, and if our reading
                // fails because the Eobr is in a failed state, we can change states.
                ReadAndPublishHistoricalStatusRecords();

                // Resumed only after history, so the first pop does not race the history read.
                if (ReadTimer != null) ResumeReading();
            }
        }

        public bool IsEobrConfigurationNeeded()
        {
            // Also true when both are null, as after discovery resets or a device shutdown.
            return (EobrSerialNumber == EobrIdentifier);
        }

        /// <summary>
        /// InitiatePeriodicReading - Main timer that is common to any reading technique across the application,
        /// particularly the MobilePCCE app sharing this DriverApp Controller dependency.  This function once
        /// broadcast events based on the results of a poll of the EOBR, when there's a change. Now the app will
        /// explicitly read the EOBR via GetCurrentData and publish the result if it has changed.
        /// </summary>
        public void InitiatePeriodicReading()
        {
            // May run discovery as a side effect when no identifier is known.
            if (IsDevicePhysicallyConnected())
            {
                // Our edge cases are these:
                // 1) We've terminated at wake-up and our comport might have dropped
                //    (but we've gone online) and we need to drive public/Mobile access
                //    to our old data records.
                // 2) We might have performed a firmware update and now we need to
                //    read the history we lost.
                _needToReadHistoryOnNextTimerPop = true;
            }
            
            // Initialize the ReadTimer with a new instance to invoke the EOBR
            // via reading the status or attempting to Trigger via the public
            // events, the upon data changes in arguments.            
            TimerCallback ProcessTimerPopRef = new TimerCallback(ProcessTimerPop);
            // One-shot timer. Each pop reschedules itself through ResumeReading, so interval
            // changes take effect on the next reschedule.
            ReadTimer = new System.Threading.Timer(ProcessTimerPopRef, null, TIMERINTERVAL_MS, Timeout.Infinite);
            // Starts the clock guard from now, so the first offline pop does not reset the clock.
            ClockCheckTimestamp = DateTime.UtcNow;
        }

        /// <summary>
        /// SuspendReading - a placeholder to pause the poll interval.  For
        /// example, needed during the firmware upgrade to suspend the read
        /// timer.
        /// </summary>
        public void SuspendReading()
        {
            if (ReadTimer != null) ReadTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// ResumeReading - a placeholder to resume the poll timer.  For
        /// example, needed during the firmware upgrade to resume the read
        /// timer.
        /// </summary>
        public void ResumeReading()
        {
            // With no timer, this starts periodic reading, which also probes the device.
            if (ReadTimer != null)
            {
                ClockCheckTimestamp = DateTime.UtcNow;
                ReadTimer.Change(TIMERINTERVAL_MS, Timeout.Infinite);
            }
            else
                InitiatePeriodicReading();
        }

        public void Hibernate()
        {
            // While ONLINE, hibernation is deferred. The CurrentConnectionState setter applies it
            // on the next change away from ONLINE.
            if (CurrentConnectionState == ConnectionState.ONLINE)
            {
                _hibernateOnNextOffline = true;
                return;
            }
            // The longer interval takes effect at the next reschedule.
            TIMERINTERVAL_MS = QUADETOR.UI.Controller.Configuration.Globals.AppSettings.EobrHibernateIntervalMS;
            _hibernateOnNextOffline = false;
        }
        
        public void TerminateHiberation()
        {
            TIMERINTERVAL_MS = 1000;
            _hibernateOnNextOffline = false;
        }

        /// <summary>
        /// Returns device time, or local UTC on a non-zero code. Only ERR_NOT_CONNECTED while
        /// ONLINE changes state. Exceptions move to OFFLINE and are rethrown.
        /// </summary>
        public DateTime ReadClockUniversalTime()
        {
            DateTime universalTime = DateTime.MinValue;
            try
            {
                DateTime eobrTime;
                int rc = EobrDevice.ReadClockUniversalTime(out eobrTime);

                if (rc == 0)
                {
                    // Return the value, since the clock was read okay.
                    universalTime = eobrTime;
                }
                else
                {
                    QUADETOR.UI.Controller.Utility.ErrorLog.RecordMessage(String.Format("EobrReader.ReadClockUniversalTime failed with RC='{0}'", rc));
                    universalTime = DateTime.UtcNow;
                    // 10 is ERR_NOT_CONNECTED.
                    if (CurrentConnectionState == ConnectionState.ONLINE && rc == ERR_NOT_CONNECTED)
                    {
                        TransitionDeviceToNewState(ConnectionState.OFFLINE, "EobrReader.ReadClockUniversalTime detected disconnection.");
                    }
                }
            }
            catch (Exception e)
            {
                // We assume that the sync didn't happen, because of driver support, so seed the clock.
                TransitionDeviceToNewState(ConnectionState.OFFLINE, "ReadClockUniversalTime: exception occurred '" + e.Message + "'");
                universalTime = DateTime.UtcNow;
                throw e;
            }

            return universalTime;
        }

        public void SetClockUniversalTime(DateTime newTimestampUtc)
        {
            int rc = EobrDevice.SetClockUniversalTime(newTimestampUtc);
            // A non-zero code moves to OFFLINE instead of throwing.
            if (rc != 0)
            {
                TransitionDeviceToNewState(ConnectionState.OFFLINE, "SetClockUniversalTime: bad return code '" + rc + "'");
            }
        }

        public String GetUniqueIdentifier()
        {
            // A value of null means that we haven't been initialized.
            return EobrIdentifier;
        }

        public void ShutdownEobrDevice()
        {
            if (EobrDevice != null)
            {
                // Transitioning before the identifiers are cleared keeps the device id in the
                // shutdown log line. In SHUTDOWN, pops do nothing and are not rescheduled.
                TransitionDeviceToNewState(ConnectionState.SHUTDOWN, "ShutdownEobrDevice");
                EobrIdentifier = null;
                EobrSerialNumber = null;
                // The identifiers are already cleared, so a failed shutdown throws without
                // restoring them.
                int rc = EobrDevice.Shutdown();
                if (rc != 0)
                {
                    throw new ApplicationException(String.Format("Shutdown of EOBR device failed. RC({0})", rc));
                }
            }
        }

        /// <summary>
        /// Reads one second at a time from startTime + 1 through startTime + 31, which is 31 reads.
        /// Returns: the first in-range record; a record with odometer -1 once speed class or status
        /// differs; null on a non-positive or out-of-range-flagged odometer; a -1 record once past
        /// recorded data; null after the window.
        /// </summary>
        private QUADETOR.EOBR.StatusRecord SearchForValidOdometer(DateTime startTime, decimal originalSpeedometer, int originalStatus, decimal startOdometerRange, decimal endOdometerRange)
        {
            bool readTimeOut = false;
            QUADETOR.EOBR.StatusRecord newRecord = null;
            DateTime nextReadTime = startTime.AddSeconds(1);
            DateTime stopReadingTime = nextReadTime.AddSeconds(30);

            while (!readTimeOut)
            {
                newRecord = new QUADETOR.EOBR.StatusRecord();
                int rc = EobrDevice.GetHistoricalData(nextReadTime, newRecord);
                if (rc == 0)
                {
                    // The first record with no usable odometer ends the search with null. It does
                    // not skip ahead.
                    if ((newRecord.OdometerReading > 0) && !newRecord.IsFailureDetected(QUADETOR.EOBR.DeviceErrorFlags.Odometer))
                    {
                        newRecord.OdometerReading = ConvertToDashboardOdometer(newRecord.OdometerReading);
                        //Check if odometer is valid
                        if ((newRecord.OdometerReading >= startOdometerRange) && (newRecord.OdometerReading <= endOdometerRange))
                        {
                            return newRecord;
                        }
                        else
                        {
                            //Return record with a found invalid odometer if other information has changed.
                            if (((originalSpeedometer <= 0) && (newRecord.SpeedometerReading > 0)) || ((originalSpeedometer > 0) && (newRecord.SpeedometerReading <= 0)))
                            {
                                newRecord.OdometerReading = -1;
                                return newRecord;
                            }
                            else if (originalStatus != newRecord.OverallStatus)
                            {
                                newRecord.OdometerReading = -1;
                                return newRecord;
                            }
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else if (rc == ERR_TIMESTAMP_NOT_FOUND)
                {
                    // The search has run past recorded data, so the record is returned with
                    // odometer -1.
                    newRecord.OdometerReading = -1;
                    return newRecord;
                }

                // Read codes other than success and timestamp-not-found just move on to the next
                // second.
                nextReadTime = nextReadTime.AddSeconds(1);
                if (nextReadTime.CompareTo(stopReadingTime) > 0)
                {
                    readTimeOut = true;
                }
            }

            return null;
        }

        /// <summary>
        /// Steps 5 seconds at a time with no step limit. It ends only when a record shows a good
        /// odometer, a significant failure or a stop, when data runs out, or when a failing read
        /// lies in the future.
        /// </summary>
        private QUADETOR.EOBR.StatusRecord SearchFirstValidOdometer(DateTime startTime)
        {
            bool readTimeOut = false;
            QUADETOR.EOBR.StatusRecord newRecord = null;
            DateTime nextReadTime = startTime.AddSeconds(5);
            decimal startOdometerRange = -1;
            decimal endOdometerRange = -1;
            bool searchForValid = false;

            while (!readTimeOut)
            {
                newRecord = new QUADETOR.EOBR.StatusRecord();
                int rc = EobrDevice.GetHistoricalData(nextReadTime, newRecord);
                if (rc == 0)
                {
                    // Reset per record. The -1 marking applies only when this same record had an
                    // out-of-range odometer.
                    searchForValid = false;

                    if (newRecord.OdometerReading > 0)
                    {
                        newRecord.OdometerReading = ConvertToDashboardOdometer(newRecord.OdometerReading);
                        //Check if odometer is valid
                        if (OdometerInValidRange(newRecord.TimeStampUtc, newRecord.OdometerReading, out startOdometerRange, out endOdometerRange))
                        {
                            return newRecord;
                        }
                        else
                        {
                            searchForValid = true;
                        }
                    }

                    if (newRecord.IsSignificantDeviceFailureDetected())
                    {
                        if (searchForValid)
                        {
                            newRecord.OdometerReading = -1;
                        }

                        return newRecord;
                    }
                    else if (newRecord.SpeedometerReading <= 0)
                    {
                        if (searchForValid)
                        {
                            newRecord.OdometerReading = -1;
                        }

                        return newRecord;
                    }
                }
                else if (rc == ERR_TIMESTAMP_NOT_FOUND)
                {
                    // Past recorded data, so the live record is used. It is returned only when its
                    // odometer fits the window.
                    rc = EobrDevice.GetCurrentData(newRecord, true);
                    if (rc == 0)
                    {
                        if (newRecord.OdometerReading > 0)
                        {
                            newRecord.OdometerReading = ConvertToDashboardOdometer(newRecord.OdometerReading);
                        }
                        if (OdometerInValidRange(newRecord.TimeStampUtc, newRecord.OdometerReading, out startOdometerRange, out endOdometerRange))
                        {
                            return newRecord;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else if (rc != ERR_SUCCESS)
                {
                    DateTime currentTime = DateTime.UtcNow;

                    // A failing read is tolerated while it is not later than now, so the search
                    // continues through gaps in older data.
                    if (nextReadTime.CompareTo(currentTime) > 0)
                    {
                        return null;
                    }
                }

                nextReadTime = nextReadTime.AddSeconds(5);
            }

            return null;
        }

        /// <summary>
        /// Rule: with no reference time, every reading is valid and both ranges stay -1. Otherwise
        /// the window allows 2040 per day of elapsed time from LastEobrOdometer, forward for later
        /// readings and backward for earlier ones. The ranges are returned whether or not the
        /// reading fits, so callers can pass them to SearchForValidOdometer.
        /// </summary>
        public bool OdometerInValidRange(DateTime odometerTime, decimal odometer, out decimal startRange, out decimal endRange)
        {
            bool inValidRange = false;
            startRange = -1;
            endRange = -1;

            if (LastEobrOdometerUTCTime == DateTime.MinValue)
            {
                return true;
            }

            // Example: last 10000 at 08:00. A reading at 14:00 is 0.25 day, giving 10000 to 10510.
            // A reading at 05:00 is -0.125 day, giving 9745 to 10000.
            double totalDays = odometerTime.Subtract(LastEobrOdometerUTCTime).TotalDays;
            if (totalDays < 0)
            {
                // The backward start is floored at 0, so a large negative span never produces a
                // negative lower bound.
                if ((LastEobrOdometer + Convert.ToDecimal(totalDays * 2040)) < 0)
                {
                    startRange = 0;
                }
                else
                {
                    startRange = LastEobrOdometer + Convert.ToDecimal(totalDays * 2040);
                }
                
                endRange = LastEobrOdometer;
            }
            else
            {
                startRange = LastEobrOdometer;
                endRange = LastEobrOdometer + Convert.ToDecimal(totalDays * 2040);
            }

            //Always allow at least a 2 miles difference
            if ((endRange - startRange) < 2)
            {
                // Minimum width of 2. Example: one minute after the reference the span is about
                // 1.4, which is widened to last to last + 2.
                endRange = startRange + 2;
            }

            if ((odometer >= startRange) && (odometer <= endRange))
            {
                inValidRange = true;
            }

            return inValidRange;
        }

        #endregion

        #region Technician Shell Functions

        public String Technician_GetUniqueIdentifier()
        {
            String eobrId = null;

            EobrDevice.GetUniqueIdentifier(out eobrId);
            return eobrId;
        }

        public int SetUniqueIdentifier(String uniqueId)
        {
            int rc = EobrDevice.TechnicianIF_SetUniqueIdentifier(uniqueId);
            // EobrIdentifier takes the new value whatever code the device returns.
            EobrIdentifier = uniqueId;
            return rc;
        }

        public String GetSerialNumber()
        {
            String serialNumber = null;

            int rc = EobrDevice.GetSerialNumber(out serialNumber);
            // An empty serial number is treated as a failure, the same as a non-zero code.
            if (rc != 0 || (String.IsNullOrEmpty(serialNumber)))
            {
                throw new ApplicationException(String.Format("Read of EOBR Serial Number failed. RC({0}) serial number '{1}'", rc, serialNumber));
            }
            return serialNumber;
        }

        public int SetSerialNumber(String serialNumber)
        {
            int rc = EobrDevice.TechnicianIF_SetSerialNumber(serialNumber);
            return rc;
        }

        public int GetSystemMode()
        {
            QUADETOR.EOBR.SystemMode mode = QUADETOR.EOBR.SystemMode.Unknown;
            EobrDevice.TechnicianIF_GetSystemMode(out mode);
            return (int)mode;
        }

        public int SetSystemMode(int systemMode)
        {
            QUADETOR.EOBR.SystemMode mode = (QUADETOR.EOBR.SystemMode)systemMode;

            int rc = EobrDevice.TechnicianIF_SetSystemMode(mode);
            return rc;
        }

        public int GetDataCollectionRate()
        {
            UInt32 seconds = 1;
            EobrDevice.TechnicianIF_ReadDataCollectionRate(out seconds);
            return (int)seconds;
        }

        public String[] Technician_PerformFullDeviceDiscovery(QUADETOR.EOBR.CommunicationsMode mode, String passKey)
        {
            String[] discoveredEobrId = DiscoverAllDevicesOnBus(mode, passKey);

            return (discoveredEobrId);
        }

        public void Technician_InitializeEobrDevice(String eobrId)
        {
            EobrIdentifier = eobrId;

            // Unlike InitializeEobrDevice, this skips clock sync and the hibernate reset, and a
            // serial-number failure does not revert to OFFLINE.
            int rc = EobrDevice.Initialize(EobrIdentifier);
            if (rc == 0)
            {
                TransitionDeviceToNewState(ConnectionState.ONLINE, "Technician_InitializeEobrDevice: deviceName '" + eobrId + "'");
                LoadOdometerCalibrationValues();
                EobrSerialNumber = GetSerialNumber();
            }
            else
            {
                String message = String.Format("Initialization of EOBR device failed. RC({0})", rc);
                TransitionDeviceToNewState(ConnectionState.OFFLINE, message);
                throw new ApplicationException(message);
            }
        }

        public int Technician_SetClockUniversalTime(DateTime newTimestampUtc)
        {
            int rc = EobrDevice.SetClockUniversalTime(newTimestampUtc);
            return rc;
        }

        public DateTime Technician_ReadClockUniversalTime()
        {
            DateTime clockTime = DateTime.MinValue;
            DateTime eobrTime;

            int rc = EobrDevice.ReadClockUniversalTime(out eobrTime);
            // Returns MinValue on failure and changes no state.
            if (rc == 0)
            {
                clockTime = eobrTime;
            }

            return clockTime;
        }

        public DateTime Technician_ReadReferenceTimestamp()
        {
            DateTime refTime = DateTime.MinValue;
            DateTime eobrRefTime;

            int rc = EobrDevice.ReadReferenceTimestamp(out eobrRefTime);
            if (rc == 0)
            {
                refTime = eobrRefTime;
            }
            else
            {
                throw new ApplicationException(String.Format("Read ReferenceTimestamp failed. RC({0})", rc));
            }

            return refTime;
        }

        public int Technician_FirmwareUpgrade(String fileName)
        {
            int rc = EobrDevice.TechnicianIF_FirmwareUpgrade(fileName, QUADETOR.EOBR.FirmwareUpgradeType.APP);
            return rc;
        }

        public QUADETOR.EOBR.ActiveBusType Technician_GetBusType()
        {
            QUADETOR.EOBR.ActiveBusType type = QUADETOR.EOBR.ActiveBusType.J1939;
            EobrDevice.TechnicianIF_GetBusType(out type);
            return type;
        }

        public int Technician_SetBusType(int busType)
        {
            QUADETOR.EOBR.ActiveBusType type = (QUADETOR.EOBR.ActiveBusType)busType;
            int rc = EobrDevice.TechnicianIF_ChangeBusType(type);
            return rc;
        }

        public int Technician_GetEngineOffCommsTimeoutDuration()
        {
            UInt32 seconds = 0;
            EobrDevice.TechnicianIF_GetEngineOffCommsTimeoutDuration(out seconds);
            return (int)seconds;
        }

        public int Technician_SetEngineOffCommsTimeoutDuration(int timeout)
        {
            int rc = EobrDevice.TechnicianIF_SetEngineOffCommsTimeoutDuration((UInt32)timeout);
            return rc;
        }

        public int Technician_GetEOBRRevisions(out String firmwareRevision, out String usbFirmwareRevision, out String statusRecordRevision, out String eobrDLLRevision, out String bootloaderRevision)
        {
            int rc = EobrDevice.TechnicianIF_GetEOBRRevisions(out firmwareRevision, out usbFirmwareRevision, out statusRecordRevision, out bootloaderRevision, out eobrDLLRevision);
            return rc;
        }

        public String Technician_GetCompanyPassKey()
        {
            String passKey = String.Empty;
            EobrDevice.TechnicianIF_GetCompanyPassKey(out passKey);
            return passKey;
        }

        public int Technician_SetDebugFlag(UInt32 flag)
        {
            int rc = EobrDevice.TechnicianIF_SetDebugFlags(flag);
            return rc;
        }

        public int Technician_GetCurrentData(QUADETOR.EOBR.StatusRecord statusRec, bool updateRefTimestamp, bool convertOdometer)
        {
            int rc = EobrDevice.GetCurrentData(statusRec, updateRefTimestamp);

            // Applied even when the read failed.
            if (convertOdometer)
            {
                statusRec.OdometerReading = ConvertToDashboardOdometer(statusRec.OdometerReading);
            }

            return rc;
        }

        public int Technician_GetHistoricalData(QUADETOR.EOBR.StatusRecord statusRec, DateTime timestamp, bool convertOdometer)
        {
            int rc = EobrDevice.GetHistoricalData(timestamp, statusRec);

            if (convertOdometer)
            {
                statusRec.OdometerReading = ConvertToDashboardOdometer(statusRec.OdometerReading);
            }

            return rc;
        }

        public int Technician_GetErrorLog(byte errLogNumber, out byte info, out DateTime timestamp)
        {
            int rc = EobrDevice.TechnicianIF_GetErrorLog(errLogNumber, out info, out timestamp);
            return rc;
        }

        public int Technician_EnableLogging(String filename)
        {
            int code = EobrDevice.TechnicianIF_EnableAPICallLogging(filename);
            return code;
        }

        public int Technician_DisableLogging()
        {
            int code = EobrDevice.TechnicianIF_DisableAPICallLogging();
            return code;
        }

        public int Technician_ClearAllRecordData(String password, UInt32 clearFlags)
        {
            int code = EobrDevice.TechnicianIF_ClearAllRecordData(password, clearFlags);
            return code;
        }

        public int Technician_SetDataCollectionRate(int collectionRateSeconds)
        {
            int code = EobrDevice.TechnicianIF_ChangeDataCollectionRate((UInt32)collectionRateSeconds);
            return code;
        }

        public int Technician_SetCompanyPassKey(String passkey)
        {
            int code = EobrDevice.TechnicianIF_SetCompanyPassKey(passkey);
            return code;
        }

        public bool Technician_TestJBusConfig()
        {
            bool connected = false;
            QUADETOR.EOBR.StatusRecord statusRec = new QUADETOR.EOBR.StatusRecord();
            int rc = EobrDevice.GetCurrentData(statusRec, false);

            // All three readings must be non-negative on a successful read.
            if ((rc == 0) && (statusRec.SpeedometerReading >= 0) && (statusRec.OdometerReading >= 0) && (statusRec.Tachometer >= 0))
            {
                connected = true;
            }

            return connected;
        }

        public int Technician_SetOdometerCalibration(double offset, double multiplier)
        {
            int code = EobrDevice.TechnicianIF_SetOdometerCalibration(offset, multiplier);

            // Calibration is reloaded only after the device accepts it.
            if (code == 0)
            {
                LoadOdometerCalibrationValues();
            }

            return code;
        }

        public decimal Technician_ConvertToDashboardOdometer(decimal odometerValue)
        {
            return ConvertToDashboardOdometer(odometerValue);
        }

        /// <summary>
        /// Publishes nothing and never moves back to ONLINE. The state is left at READINGHISTORICAL
        /// or at whatever failure the read set.
        /// </summary>
        public List<QUADETOR.EOBR.StatusRecord> ReadHistoricalDrivingRecords()
        {
            return ReadHistoricalStatusRecords();
        }

        #endregion Technician Shell Functions

        #region Private Methods
        /// <summary>
        /// CreateEobrDevice - a factory method to load the assembly for the Eobr.  At present, the
        /// configuration is reading the appconfig assembly name for the project that delivers this
        /// class.  If it does not agree with any other Eobr-delivered assemblies, it will throw a
        /// not-found exception (#File, #Assembly-is-important). 
        /// </summary>
        /// <returns>an instance of the Eobr configured to talk to a USB-connected-to-vehicle EOBR device.</returns>
        private QUADETOR.EOBR.IEobrDevice CreateEobrDevice()
        {
            QUADETOR.EOBR.IEobrDevice eobrDevice = null;

            if (QUADETOR.UI.Controller.Configuration.Globals.AppSettings.EobrDevice != null)
            {
                string assemblyName = QUADETOR.UI.Controller.Configuration.Globals.AppSettings.EobrDevice.AssemblyName;
                string typeName     = QUADETOR.UI.Controller.Configuration.Globals.AppSettings.EobrDevice.TypeName;
                // Throws when the configuration section is missing. Otherwise the factory result
                // is used as-is.
                eobrDevice = ClassFactory.CreateEobrDeviceInterface(assemblyName, typeName);
            }
            else
            {
                throw new ApplicationException("Application configuration settings missing for EobrDevice.");
            }
            
            return eobrDevice;
        }

        /// <summary>
        /// EobrIdentifier is set before Initialize and is kept even when it fails. On a non-zero
        /// code the state goes OFFLINE and the method throws.
        /// </summary>
        private void InitializeEobrDevice(String deviceName)
        {
            // Proceed with initialization
            EobrIdentifier = deviceName;
            int rc = EobrDevice.Initialize(deviceName);
            if (rc == 0)
            {
                // ONLINE is published before calibration, clock sync and serial read. Any failure
                // among them reverts to OFFLINE and rethrows.
                TransitionDeviceToNewState(ConnectionState.ONLINE, "InitializeEobrDevice: deviceName '" + deviceName + "' commMode: '" + CurrentCommunicationMode + "'");

                try
                {
                    LoadOdometerCalibrationValues();
                    PerformClockSynchronization();
                    // Restores the 1 second poll interval after a reconnect.
                    TerminateHiberation();
                    // Throws on a failed read or an empty serial number.
                    EobrSerialNumber = GetSerialNumber();
                }
                catch (Exception e)
                {
                    TransitionDeviceToNewState(ConnectionState.OFFLINE, "InitializeEobrDevice: device '" + deviceName + "' exception occurred '" + e.Message + "'");
                    throw e;
                }
            }
            else
            {
                String message = String.Format("Initialization of EOBR device failed. RC({0})", rc);
                TransitionDeviceToNewState(ConnectionState.OFFLINE, message);
                throw new ApplicationException(message);
            }
        }

        /// <summary>
        /// DiscoverFirstDeviceOnBus - helper method to ease in initializing the Eobr by default discovering the first EOBR discovered.  If none is discovered, returns null.
        /// </summary>
        /// <returns>the deviceName referring to the first EOBR discovered on the USB bus.</returns>
        private String DiscoverFirstDeviceOnBus(QUADETOR.EOBR.CommunicationsMode mode, String companyPassKey, out int numDevicesDiscovered)
        {
            String deviceName = null;
            numDevicesDiscovered = 0;

            String[] allEOBRs = DiscoverAllDevicesOnBus(mode, companyPassKey);

            // Discovery order decides which device is used when several answer.
            if (allEOBRs != null && allEOBRs.Length > 0)
            {
                deviceName = allEOBRs[0];
                numDevicesDiscovered = allEOBRs.Length;
            }
            return deviceName;
        }

        /// <summary>
        /// DiscoverSpecificDeviceOnBus - helper method to ease in initializing the Eobr by discovering a specific EOBR 
        /// on the USB bus, whose eobrId was acquired at some time in a distance before or a previous configuration of the Eobr.
        /// </summary>
        /// <param name="eobrId">the ID whose value was originally provided as a device name in effect during an initialization.</param>
        /// <param name="mode">the comm mode whose value was originally provided as a mode in effect during an initialization.</param>
        /// <param name="companyPassKey">an optional company passkey, if required for discovery, with an empty string compared against all discoverable DPV.</param>
        /// <returns>true, if an EOBR with the name passed is found.</returns>
        private bool DiscoverSpecificDeviceOnBus(String eobrId, QUADETOR.EOBR.CommunicationsMode mode, String companyPassKey)
        {
            bool deviceDiscovered = false;

            String[] allEobrsFound = DiscoverAllDevicesOnBus(mode, companyPassKey);
            if (allEobrsFound != null && allEobrsFound.Length > 0)
            {
                foreach (String eobrFound in allEobrsFound)
                {
                    // An exact, case-sensitive match.
                    if (eobrId == eobrFound)
                    {
                        deviceDiscovered = true;
                        break;
                    }
                }
            }

            return deviceDiscovered;
        }

        /// <summary>
        /// Returns null or an empty array when nothing is found. CurrentCommunicationMode is
        /// NOT_SET afterwards unless this search succeeded.
        /// </summary>
        private string[] DiscoverAllDevicesOnBus(QUADETOR.EOBR.CommunicationsMode mode, string companyPassKey)
        {
            String[] eobrIds = null;

            // Start off always assuming failure to discover/initialize.
            CurrentCommunicationMode = QUADETOR.EOBR.CommunicationsMode.Unknown;

            // USB_MODE always searches with this fixed key, ignoring the configured one.
            if (mode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                // Force pass-key to All Devices for this mode.
                companyPassKey = "All Devices";
            }

            // Proceed with detection
            int rc = EobrDevice.SearchForEOBRDevices(mode, companyPassKey, out eobrIds);
            // The driver loader runs only for USB_MODE and only once, followed by one repeat of
            // the search.
            if (mode == QUADETOR.EOBR.CommunicationsMode.USB && rc == ERR_UNSUPPORTED_DRIVER)
            {

                LoadUsbDriver();
                rc = EobrDevice.SearchForEOBRDevices(mode, companyPassKey, out eobrIds);
            }

            switch (rc)
            {
                case ERR_SUCCESS:
                    break;
                // No device is not an error at start-up, so it is not logged.
                case ERR_NOT_CONNECTED:
                    // This isn't an issue, since we attempt detection on boot-up
                    // and might not have a device plugged in.
                    break;
                default:
                    QUADETOR.UI.Controller.Utility.ErrorLog.RecordMessage(String.Format("EobrDevice.SearchForEOBRDevices failed. RC: '{0}' mode: '{1}'", rc, mode));
                    break;
            }

            if (rc == ERR_SUCCESS)
            {
                // We have a device detected, which implies mode setting was valid.
                CurrentCommunicationMode = mode;
            }

            return eobrIds;
        }

        /// <summary>
        /// Shutdown - a totally internal shutdown approach to disable timers and handles/upon exit via Dispose.
        /// </summary>
        private void Shutdown()
        {
            // The timer is stopped and dropped first, so no further pops are scheduled against a
            // device being shut down.
            if (ReadTimer != null)
            {
                SuspendReading();
                ReadTimer.Dispose();
                ReadTimer = null;
            }
            // Only status listeners are detached. History listeners stay attached.
            this._statusChangeHandler = null;
            ShutdownEobrDevice();

            // Dropping the handle makes the next EobrDevice access create a new device through the
            // factory.
            EobrDevice = null;
            Current = null;
        }

        /// <summary>
        /// Reads the odometer calibration offset and multiplier from the device.
        /// </summary>
        public bool ReadOdometerCalibrationValues(out double offset, out double multiplier)
        {
            bool success = false;
            offset = 0.0;
            multiplier = 0.0;
            double tmpOffset = 0.0;
            double tmpMultiplier = 0.0;

            int rc = EobrDevice.GetOdometerCalibration(out tmpOffset, out tmpMultiplier);

            // On a failed read both outputs stay 0 and the method returns false.
            if (rc == 0)
            {
                offset = tmpOffset;

                // A non-positive multiplier stays 0, which ConvertToDashboardOdometer treats as
                // "no multiplier".
                if (tmpMultiplier > 0.0)
                {
                    multiplier = tmpMultiplier;
                }

                success = true;
            }

            return success;
        }

        private void LoadOdometerCalibrationValues()
        {
            // A failed read leaves the values loaded before.
            double offset;
            double multiplier;
            if (ReadOdometerCalibrationValues(out offset, out multiplier))
            {
                OdometerOffset = offset;
                OdometerMultiplier = multiplier;
            }
        }

        #region ProcessTimerPop Logic
        /// <summary>
        /// One pop per timer shot. The timer is one-shot, so pops never overlap. The pop
        /// reschedules itself unless the state has ended at DEVICEFAILURE or SHUTDOWN. Any
        /// exception, including one thrown by a listener, lands in DEVICEFAILURE, which suspends
        /// the timer, so polling stops until ResumeReading or InitiatePeriodicReading is called.
        /// </summary>
        private void ProcessTimerPop(Object state)
        {
            try
            {
                Thread.CurrentThread.Name = "EOBR Reader";

                switch (CurrentConnectionState)
                {
                    case ConnectionState.ONLINE:

                        // Each ONLINE pop does exactly one job, in this priority order: firmware,
                        // then history, then current status. A flag is cleared only after its job
                        // returns; if the job throws, the flag stays set.
                        if (_needToUpdateFirmwareOnNextTimerPop)
                        {
                            DownloadFirmwareUpdate();
                            _needToUpdateFirmwareOnNextTimerPop = false;
                        }
                        else if (_needToReadHistoryOnNextTimerPop)
                        {
                            ReadAndPublishHistoricalStatusRecords();
                            _needToReadHistoryOnNextTimerPop = false;
                        }
                        else
                        {
                            ReadAndPublishCurrentStatusRecord(null);
                        }                        
                        break;

                    case ConnectionState.SHUTDOWN:
                        break;

                    default:
                        // Probably Offline or in a Failed State, where we would do a primitive check of being Online and try again.
                        // Try reading the data rather than simply checking the connection.  If the device is unattended for a long period
                        // of time and the GPS pin gets rubbed off, the connection state will still be considered valid by the EOBR read timer
                        // at boot-up.
                        VerifyClockConsistency();

                        // Decides whether this pop probes the device. ClockCheckTimestamp is
                        // stamped at the end of every pop, and EobrOfflineTimestamp is stamped at
                        // every OFFLINE transition, so the gap between them grows by one interval
                        // per pop. Example with 1 s pops: offline at 10:00:00, and the first probe
                        // runs once the previous pop's stamp is past 10:00:50. If either stamp is
                        // MinValue, the probe runs on this pop.
                        bool readHistory = true;
                        if (ClockCheckTimestamp != DateTime.MinValue && EobrOfflineTimestamp != DateTime.MinValue)
                        {
                            TimeSpan diff = ClockCheckTimestamp.Subtract(EobrOfflineTimestamp);

                            readHistory = diff.TotalSeconds > 50;
                        }

                        // IsDevicePhysicallyConnected runs full discovery when no identifier is
                        // known. That discovery transitions to OFFLINE (restamping
                        // EobrOfflineTimestamp) and may initialize the device to ONLINE.
                        if (readHistory && IsDevicePhysicallyConnected())
                        {
                            // After a test, we found that when connecting the device, while running, then the device
                            // had to have a dwell time that ensured that any status address change time would happen
                            // before the next read of current data. To this end, we always read history first, and will
                            // use the last processed history status change as our current status record.
                            QUADETOR.EOBR.StatusRecord lastHistoricalStatusRecord = ReadAndPublishHistoricalStatusRecords();

                            // Cleared so that later offline pops probe at once instead of waiting
                            // out the 50 second gap. Only a new OFFLINE transition restarts that
                            // wait.
                            EobrOfflineTimestamp = DateTime.MinValue;

                            // We're back, so also go to current status while we're here, to ensure that we don't have
                            // any ignition status change that took place during the reading that can remain lost until
                            // the next periodic poll.  This covers off cases where we are waking up from the failed
                            // driver updated, and our database is time-horizon limited by age of the last known
                            // current status record. 
                            if (CurrentConnectionState == ConnectionState.ONLINE)
                            {
                                // Only a non-empty history read moves the state back to ONLINE, so
                                // the current record is read only when history returned data. The
                                // last history record is published here in place of a fresh device
                                // read.
                                ReadAndPublishCurrentStatusRecord(lastHistoricalStatusRecord);
                            }
                        }                        
                        break;
                }

                // Ensure that we only reschedule when we are in some operational states.
                if (CurrentConnectionState != ConnectionState.DEVICEFAILURE && CurrentConnectionState != ConnectionState.SHUTDOWN)
                    ResumeReading();

                // Stamped after the work, so the next VerifyClockConsistency and the 50 second
                // offline gap both measure from the end of this pop.
                ClockCheckTimestamp = DateTime.UtcNow;

            }
            catch (Exception e)
            {
                ErrorLog.RecordException(e);
                TransitionDeviceToNewState(ConnectionState.DEVICEFAILURE, e.Message);
            }
        }

        /// <summary>
        /// A non-null argument is published in place of a fresh read. An empty record publishes
        /// nothing and changes no state.
        /// </summary>
        private void ReadAndPublishCurrentStatusRecord(QUADETOR.EOBR.StatusRecord currentStatus)
        {
            int rc = ERR_SUCCESS;
            // A record passed in comes from the history read, which has converted its odometer.
            bool isDeviceRead = (currentStatus == null);

            if (currentStatus == null)
            {
                currentStatus = new QUADETOR.EOBR.StatusRecord();

                rc = EobrDevice.GetCurrentData(currentStatus, true);
                // One retry before the read counts as failed.
                if (rc != ERR_SUCCESS)
                {
                    rc = EobrDevice.GetCurrentData(currentStatus, true);
                }
            }

            if (rc == ERR_SUCCESS)
            {
                if (!currentStatus.IsEmpty())
                {
                    // The idea here is to help the user by accepting a more reliable time - EOBR against
                    // their DA time.  Furthermore, when we are performing manual process, where the EOBR
                    // is being turned off by a user-act and the DA might not have the correct time
                    // when it boots, such as hibernation, we want to be able to adjust the clock
                    // as soon as possible.
                    VerifyClockConsistency(currentStatus.TimeStampUtc);

                    // Convert a record read here to Driver Dashboard odometer reading.  That is, apply the offset and multiplier factors
                    // to raw Eobr. Some people have tried to do this in config, while others have been forced to do it
                    // in code to support a certain source vehicle.
                    if (isDeviceRead)
                    {
                        currentStatus.OdometerReading = ConvertToDashboardOdometer(currentStatus.OdometerReading);
                    }

                    //If the speedometer is exactly this value at this time, then we should stop accruing time.
                    if (currentStatus.SpeedometerReading == 127.5m)
                    {
                        // A speedometer reading of exactly 127.5 replaces OverallStatus with 512.
                        // This runs before the ignore check, so both that check and listeners see
                        // 512.
                        currentStatus.OverallStatus = 512;
                    }

                    // Check to see if the record should be ignored.
                    bool ignoreStatusRecord = ShouldIgnoreEobrStatusRecord(currentStatus, true);
                    // Ignored records are neither published nor used as the next odometer
                    // reference.
                    if (!ignoreStatusRecord)
                    {
                        PublishEobrStatusChange(rc, currentStatus);

                        // The odometer reference is stored after dashboard conversion.
                        if (currentStatus.OdometerReading > 0 && LastEobrOdometerUTCTime != DateTime.MinValue)
                        {
                            LastEobrOdometer = currentStatus.OdometerReading;
                            LastEobrOdometerUTCTime = currentStatus.TimeStampUtc;
                        }
                    }
                }
            }
            else
            {
                TransitionDeviceToNewState(ConnectionState.OFFLINE, "ReadAndPublishCurrentStatusRecord: GetCurrentData() bad return code '" + rc + "'");
                // This may throw, which makes the pop end in DEVICEFAILURE. Otherwise the failed
                // record is published with its return code.
                currentStatus.TimeStampUtc = ReadClockUniversalTime();
                PublishEobrStatusChange(rc, currentStatus);
            }
        }

        /// <summary>
        /// Publishes the list to history listeners, even when it is null or empty. Returns the last
        /// record, or null when nothing was read.
        /// </summary>
        private QUADETOR.EOBR.StatusRecord ReadAndPublishHistoricalStatusRecords()
        {
            QUADETOR.EOBR.StatusRecord statusRec = null;
            List<QUADETOR.EOBR.StatusRecord> readList = ReadHistoricalStatusRecords();

            // Published before the ONLINE transition below, so HasFailureOccurred reflects only
            // failures set during the read.
            PublishEobrHistoricalRecords(readList);

            // We can only conclude reading the EOBR okay if we actually got back some data, because
            // our driver controller/dll/eobr will return okay even when the eobr is in a failure
            // state - as long as the data's integrity is consistent internally.
            
            if (readList != null && readList.Count > 0)
            {
                // We have read an EOBR history. That should be enough to conclude we are okay on driver function.
                TransitionDeviceToNewState(ConnectionState.ONLINE, "ReadAndPublishHistoricalStatusRecords: back online");
                statusRec = readList[readList.Count-1];
            }

            // Cleared whatever the outcome, so a failed read is not retried just because of this
            // flag.
            _needToReadHistoryOnNextTimerPop = false;

            return statusRec;
        }
        /// <summary>
        /// ReadHistoricalStatusRecords - Function which reads the historical status records on the device
        /// and return them in a list of StatusRecords, it is up to the caller to handle the return 
        /// list and publish any events.
        /// </summary>
        private List<QUADETOR.EOBR.StatusRecord> ReadHistoricalStatusRecords()
        {
            // Despite its name, this flag means "stop reading". Setting it skips the first-record
            // add and the motion-change loop below.
            bool firstReadEncountered = false;
            
            List<QUADETOR.EOBR.StatusRecord> readList = new List<QUADETOR.EOBR.StatusRecord>();
            decimal startOdometerRange = -1;
            decimal endOdometerRange = -1;
            // This transition also publishes a status change, and it triggers any pending
            // hibernate because the state is no longer ONLINE. An empty result leaves the state
            // here, so the next pop takes the offline branch again.
            TransitionDeviceToNewState(ConnectionState.READINGHISTORICAL);

            DateTime referenceTimestamp;
            int rc = EobrDevice.ReadReferenceTimestamp(out referenceTimestamp);
            switch (rc)
            {
                case ERR_SUCCESS:
                    // Be sure that we have performed discovery so that we can have a serial number at hand.
                    if (EobrSerialNumber == null || EobrSerialNumber == String.Empty)
                    {
                        // This can happen, if we are solely initialized from shut down and not from discovery.
                        try
                        {
                            EobrSerialNumber = GetSerialNumber();
                        }
                        catch
                        {
                            // Ignore, see if we can still haul data.
                        }

                        // Without a serial number the read is abandoned. The method returns null
                        // with the state OFFLINE.
                        if (EobrSerialNumber == null || EobrSerialNumber == String.Empty)
                        {
                            TransitionDeviceToNewState(ConnectionState.OFFLINE, "Failure while reading EOBR Serial Number.");
                            return null;
                        }
                    }

                    // Perform hackery here to allow start-time override of the DateTime we read the history
                    // from.  This is convenient for new technicians having tremendous troubles with
                    // setting device date/times hrs/minutes off and have troubles re-launching DA old history
                    // records. It obviously would not be supported for actual DMV compliance.
                    if (QUADETOR.UI.Controller.Configuration.Globals.AppSettings.OverrideReferenceTimestamp)
                    {
                        // The override replaces the device reference time and stays in force until
                        // a pass reaches the break below. Early returns leave it set for the next
                        // pass.
                        referenceTimestamp = QUADETOR.UI.Controller.Configuration.Globals.AppSettings.ReferenceTimestamp;

                        // Since this is in UI space, it will always be passed in without DateTimeKind,
                        // normally, and so we must make it UTC.
                        referenceTimestamp = DateTime.SpecifyKind(referenceTimestamp, DateTimeKind.Utc);

                        // Be sure not to perform history read for a date-time that spans into the future.
                        // Shouldn't happen, but make it safer...
                        DateTime utcNow = DateTime.UtcNow;
                        // An override later than now is replaced with now minus 5 minutes.
                        // Example: at 14:00 UTC an override of tomorrow becomes 13:55.
                        if (utcNow.CompareTo(referenceTimestamp) < 0)
                        {
                            // If we are trying to provide an ITC implausible start, then we need to remove this,
                            // and start off another way.
                            DateTime defaultHistoryStart = DateTime.UtcNow;
                            referenceTimestamp = defaultHistoryStart.AddMinutes(-5);

                            // Setting the stop flag here means the first record is not added and
                            // the loop is skipped. This pass adds a record only through the
                            // failed-odometer branch below.
                            firstReadEncountered = true;
                        }
                    }

                    QUADETOR.EOBR.StatusRecord currentRecord = new QUADETOR.EOBR.StatusRecord();
                    // Get the history from the reference timestamp.
                    rc = EobrDevice.GetHistoricalData(referenceTimestamp, currentRecord);

                    // The read will come back as an ERR_SUCCESS, if the ts from which we are reading is within
                    // what the ED considers 'incomplete' or the config did not set the setting to off.
                    // Merge this way with the version above that performs device preparation at DA start up
                    // for this high-speed test mode - minor cleanup warranted.
                    if (rc != ERR_SUCCESS)
                    {
                        // These three codes get exactly one retry at the same timestamp. Any other
                        // failure goes straight to the state change below.
                        if (rc == ERR_POTENTIAL_INCOMPLETE_RECORD || rc == ERR_SECURITY_PASSWORD_REQUIRED || rc == ERR_READ_FAILURE)
                        {
                            rc = EobrDevice.GetHistoricalData(referenceTimestamp, currentRecord);
                        }
                    }

                    // Odometer check for the first record. An out-of-range value triggers a 1
                    // second forward search of up to 31 reads for an in-range neighbour.
                    if (rc == ERR_SUCCESS)
                    {
                        // Make sure we have a valid odometer.  If the first record had a bad odometer, find the closest record
                        if (currentRecord.OdometerReading > 0)
                        {
                            currentRecord.OdometerReading = ConvertToDashboardOdometer(currentRecord.OdometerReading);
                            if (!OdometerInValidRange(currentRecord.TimeStampUtc, currentRecord.OdometerReading, out startOdometerRange, out endOdometerRange))
                            {
                                QUADETOR.EOBR.StatusRecord newRecord = SearchForValidOdometer(currentRecord.TimeStampUtc, currentRecord.SpeedometerReading, currentRecord.OverallStatus, startOdometerRange, endOdometerRange);

                                // A replacement is adopted only when its moving/stopped class and
                                // its OverallStatus match the original. Otherwise the original is
                                // kept with odometer -1, so a status change is never hidden behind
                                // a borrowed odometer.
                                if (newRecord == null)
                                {
                                    //Odometer is still invalid, so mark it as bad
                                    currentRecord.OdometerReading = -1;
                                }
                                else if ((currentRecord.SpeedometerReading > 0 && newRecord.SpeedometerReading <= 0) || (currentRecord.SpeedometerReading <= 0 && newRecord.SpeedometerReading > 0) || (currentRecord.OverallStatus != newRecord.OverallStatus))
                                {
                                    //Speedometer or status has changed so mark as bad odometer
                                    currentRecord.OdometerReading = -1;
                                }
                                else
                                {
                                    currentRecord = newRecord;
                                }
                            }

                            // The last-odometer reference advances only when a previous reference
                            // time already exists. Until then OdometerInValidRange accepts every
                            // reading.
                            if (currentRecord.OdometerReading > 0 && LastEobrOdometerUTCTime != DateTime.MinValue)
                            {
                                LastEobrOdometer = currentRecord.OdometerReading;
                                LastEobrOdometerUTCTime = currentRecord.TimeStampUtc;
                            }
                        }

                        if (!currentRecord.IsEmpty())
                        {
                            // If we get no motion changes because there was a gap in the history, we want to add the first one we found
                            if (currentRecord.SpeedometerReading > 0 && currentRecord.OdometerReading < 0)
                            {
                                // A moving first record with no usable odometer triggers a search
                                // forward in 5 second steps. If none is found, the record is kept
                                // as-is and the whole read stops after it.
                                QUADETOR.EOBR.StatusRecord curRec = SearchFirstValidOdometer(currentRecord.TimeStampUtc);
                                
                                if (curRec != null)
                                {
                                    currentRecord = curRec;

                                    if (currentRecord.OdometerReading > 0 && LastEobrOdometerUTCTime != DateTime.MinValue)
                                    {
                                        LastEobrOdometer = currentRecord.OdometerReading;
                                        LastEobrOdometerUTCTime = currentRecord.TimeStampUtc;
                                    }
                                }
                                else
                                {
                                    //end it right now since this is a failed event
                                    readList.Add(currentRecord);
                                    firstReadEncountered = true;                                    
                                    QUADETOR.UI.Controller.Utility.ErrorLog.RecordMessage(String.Format("ReadHistoricalStatusRecords:  Valid odometer not found for first entry - {0}", currentRecord.TimeStampUtc.ToString("MM/dd/yyyy hh:mm:ss tt")));
                                }
                            }

                            // The new reference timestamp is the start point for the motion-change
                            // walk.
                            if (!firstReadEncountered)
                            {
                                readList.Add(currentRecord);
                                referenceTimestamp = currentRecord.TimeStampUtc;
                            }
                        }
                        else
                        {
                            // An empty first record ends the read with no records. This is logged
                            // but no state change is made.
                            firstReadEncountered = true;
                            ErrorLog.RecordMessage(String.Format("ReadHistoricalStatusRecords:  Current StatusRecord is empty: {0}:{1}:{2}", currentRecord.Block, currentRecord.Page, currentRecord.Entry));
                        }
                    }
                    else
                    {
                        // ERR_NOT_CONNECTED gives OFFLINE, so polling continues. Every other code
                        // gives DEVICEFAILURE, which stops polling.
                        ConnectionState postRcState = (rc == ERR_NOT_CONNECTED) ? ConnectionState.OFFLINE : ConnectionState.DEVICEFAILURE;
                        TransitionDeviceToNewState(postRcState, "ReadAndPublishHistoricalStatusRecords: GetHistoricalData() bad return code '" + rc + "' ts: '" + referenceTimestamp + "'");
                        return null;
                    }
                    
                    // Walks motion changes forward from the last accepted timestamp until the
                    // device returns an empty record or a read fails.
                    while (!firstReadEncountered)
                    {
                        DateTime readTimestamp = referenceTimestamp;

                        // A fresh record each pass, so a partial read never leaks fields from the
                        // previous one.
                        currentRecord = new QUADETOR.EOBR.StatusRecord();
                        rc = EobrDevice.GetNextVehicleMotionChange(referenceTimestamp, currentRecord);
                        
                        if (rc != ERR_SUCCESS)
                        {
                            if (rc == ERR_POTENTIAL_INCOMPLETE_RECORD || rc == ERR_SECURITY_PASSWORD_REQUIRED || rc == ERR_READ_FAILURE)
                            {
                                rc = EobrDevice.GetNextVehicleMotionChange(referenceTimestamp, currentRecord);
                            }
                        }

                        if (rc == ERR_SUCCESS)
                        {
                            // An empty motion change means the end of history. The live record is
                            // appended as the final entry, and it does not pass through
                            // AddToHistoryList.
                            if (currentRecord.IsEmpty())
                            {
                                currentRecord = new QUADETOR.EOBR.StatusRecord();
                                rc = EobrDevice.GetCurrentData(currentRecord, true);

                                if (rc == ERR_SUCCESS)
                                {
                                    if (currentRecord.OdometerReading > 0)
                                    {
                                        currentRecord.OdometerReading = ConvertToDashboardOdometer(currentRecord.OdometerReading);
                                    }

                                    //need to make sure the odometer is still valid on the last record.
                                    if ((currentRecord.OdometerReading > 0) && !OdometerInValidRange(currentRecord.TimeStampUtc, currentRecord.OdometerReading, out startOdometerRange, out endOdometerRange))
                                    {
                                        // The live record keeps its other fields but has its
                                        // odometer marked -1 when it falls outside the allowed
                                        // range.
                                        currentRecord.OdometerReading = -1;
                                    }


                                    readList.Add(currentRecord);

                                    if (currentRecord.OdometerReading > 0 && LastEobrOdometerUTCTime != DateTime.MinValue)
                                    {
                                        LastEobrOdometer = currentRecord.OdometerReading;
                                        LastEobrOdometerUTCTime = currentRecord.TimeStampUtc;
                                    }
                                }
                                else
                                {
                                    ConnectionState postRcState = (rc == ERR_NOT_CONNECTED) ? ConnectionState.OFFLINE : ConnectionState.DEVICEFAILURE;
                                    TransitionDeviceToNewState(postRcState, "ReadAndPublishHistoricalStatusRecords: GetCurrentData() bad return code '" + rc + "'");

                                    // A lost connection here still returns the records gathered so
                                    // far. Any other failure discards them and returns null.
                                    if (postRcState == ConnectionState.DEVICEFAILURE)
                                    {
                                        return null;
                                    }
                                }
                                firstReadEncountered = true;
                            }
                            else
                            {
                                if (currentRecord.OdometerReading > 0)
                                {
                                    currentRecord.OdometerReading = ConvertToDashboardOdometer(currentRecord.OdometerReading);
                                    //Check if odometer is still valid
                                    if (!OdometerInValidRange(currentRecord.TimeStampUtc, currentRecord.OdometerReading, out startOdometerRange, out endOdometerRange))
                                    {
                                        QUADETOR.EOBR.StatusRecord newRecord = SearchForValidOdometer(currentRecord.TimeStampUtc, currentRecord.SpeedometerReading, currentRecord.OverallStatus, startOdometerRange, endOdometerRange);
                                        if (newRecord == null)
                                        {
                                            currentRecord.OdometerReading = -1;
                                        }
                                        else if ((currentRecord.SpeedometerReading <= 0 && newRecord.SpeedometerReading > 0) || (currentRecord.SpeedometerReading > 0 && newRecord.SpeedometerReading <= 0) || (currentRecord.OverallStatus != newRecord.OverallStatus))
                                        {
                                            currentRecord.OdometerReading = -1;
                                        }
                                        else
                                        {
                                            currentRecord = newRecord;
                                        }
                                    }

                                    if (currentRecord.OdometerReading > 0 && LastEobrOdometerUTCTime != DateTime.MinValue)
                                    {
                                        LastEobrOdometer = currentRecord.OdometerReading;
                                        LastEobrOdometerUTCTime = currentRecord.TimeStampUtc;
                                    }
                                }

                                // A motion change earlier than the previous one aborts the whole
                                // read. rc is ERR_SUCCESS on this path, so the state set is always
                                // DEVICEFAILURE.
                                if (currentRecord.TimeStampUtc.CompareTo(readTimestamp) < 0)
                                {
                                    ConnectionState postRcState = (rc == ERR_NOT_CONNECTED) ? ConnectionState.OFFLINE : ConnectionState.DEVICEFAILURE;
                                    TransitionDeviceToNewState(postRcState, "Reading History detected loopback, NextMotionChange() returned new record: '" + currentRecord.TimeStampUtc + "', earlier than previous record: '" + readTimestamp + "'");
                                    return null;
                                }

                                // Otherwise, add this record to the list and bump our reference timestamp.
                                // It could also be that we have seen that the same engine state flag from NextComm()
                                // could be the same, when the speedometer drops from a non-positive to a positive 
                                // reading - so we protect the TMF from healthy conditions that have same engine speed
                                // but different speedometer speeds (for the purposes of ignition off validation - where
                                // engine speed and speedometer reading both drop to zero.

                                AddToHistoryList(readList, currentRecord);
                                // The next motion-change read starts from this record, whether or
                                // not AddToHistoryList kept it.
                                referenceTimestamp = currentRecord.TimeStampUtc;

                                // The look-ahead reads one collection interval later. Example: a
                                // 60 s rate and a record at 12:00:00 gives a read at 12:01:00. The
                                // result is added only if its GPS is valid; it skips
                                // AddToHistoryList and does not move referenceTimestamp.
                                if (!currentRecord.IsGpsLocationValid())
                                {
                                    // We sometimes register a non-valid GPS record at the same timestamp,
                                    // which is the problem in checker errors (TMF) under the Data Capture
                                    // validation.  Therefore, we will add a subsequent dataCollectionInterval,
                                    // to provide for a lookahead to try and get the valid GPS data that is
                                    // consistent with the data collection archiecture.

                                    DateTime nextLookAhead = referenceTimestamp.AddSeconds(QUADETOR.UI.Controller.Configuration.Globals.CompanyConfigSettings.EobrDataCollectionRateSeconds);
                                    QUADETOR.EOBR.StatusRecord currentRecord2 = new QUADETOR.EOBR.StatusRecord();

                                    rc = EobrDevice.GetHistoricalData(nextLookAhead, currentRecord2);
                                    if (rc == ERR_SUCCESS && currentRecord2.IsGpsLocationValid())
                                    {
                                        currentRecord2.OdometerReading = ConvertToDashboardOdometer(currentRecord2.OdometerReading);
                                        // We want to look at this data in our outer process loop, so set it up for
                                        // replay back for another status change processing iteration.
                                        readList.Add(currentRecord2);
                                    }
                                }
                            }
                        }
                        else
                        {
                            ConnectionState postRcState = (rc == ERR_NOT_CONNECTED) ? ConnectionState.OFFLINE : ConnectionState.DEVICEFAILURE;
                            TransitionDeviceToNewState(postRcState, "ReadAndPublishHistoricalStatusRecords: NextMotionChange() bad return code '" + rc + "'");
                            return null;
                        }
                    }

                    // Reached only after a full pass. This clears the override so the next read
                    // uses the device reference time.
                    if (QUADETOR.UI.Controller.Configuration.Globals.AppSettings.OverrideReferenceTimestamp)
                    {
                        // Put back origin state so we change back when we'v eleft DA and come back.
                        QUADETOR.UI.Controller.Configuration.Globals.AppSettings.OverrideReferenceTimestamp = false;
                    }
                    break;

                default:
                    // A failed ReadReferenceTimestamp is mapped to a state the same way as the
                    // other read failures.
                    ConnectionState postRcState2 = (rc == ERR_NOT_CONNECTED) ? ConnectionState.OFFLINE : ConnectionState.DEVICEFAILURE;
                    TransitionDeviceToNewState(postRcState2, "ReadAndPublishHistoricalStatusRecords: ReadReferenceTimestamp() bad return code '" + rc + "'");
                    return null;
            }
            return readList;
        }
        #endregion ProcessTimerPop Logic

        /// <summary>
        /// Keeps only state changes relative to the last list entry. A record is dropped when both
        /// its zero/non-zero OverallStatus class and its moving/stopped speed class match. Example:
        /// last {status 0, speed 55} and new {status 0, speed 60} is dropped; new {status 0, speed
        /// 0} is added.
        /// </summary>
        private void AddToHistoryList(List<QUADETOR.EOBR.StatusRecord> list, QUADETOR.EOBR.StatusRecord statusRecToAdd)
        {
            bool addStatusRec = true;

            //Need to make sure that we check the old record to see if we should even add it.
            //This should have changed if the we want to add it.
            if (list.Count > 0)
            {
                QUADETOR.EOBR.StatusRecord oldStatusRec = list[list.Count-1];
                // The && binds tighter than ||, so this reads "both zero, or both non-zero".
                if (((statusRecToAdd.OverallStatus == 0) && (oldStatusRec.OverallStatus == 0)) ||
                    (statusRecToAdd.OverallStatus != 0) && (oldStatusRec.OverallStatus != 0))
                {
                    if ((statusRecToAdd.SpeedometerReading > 0) && (oldStatusRec.SpeedometerReading > 0))
                    {
                        addStatusRec = false;
                    }
                    else if ((statusRecToAdd.SpeedometerReading <= 0) && (oldStatusRec.SpeedometerReading <= 0))
                    {
                        addStatusRec = false;
                    }
                }
            }

            if (addStatusRec)
            {
                list.Add(statusRecToAdd);
            }
        }

        private void TransitionDeviceToNewState(ConnectionState newState)
        {
            TransitionDeviceToNewState(newState, String.Empty);
        }

        private void TransitionDeviceToNewState(ConnectionState newState, String message)
        {
            // The state is set before logging and publishing, so a pending hibernate takes effect
            // first. The state change is published even when the state has not changed.
            CurrentConnectionState = newState;
            String eobrId = EobrIdentifier;
            if (eobrId == null) eobrId = String.Empty;

            switch (newState)
            {
                case ConnectionState.ONLINE:
                    QUADETOR.UI.Controller.Utility.ErrorLog.RecordMessage(String.Format("EOBR '{0}' Online {1}", eobrId, message));
                    break;
                case ConnectionState.OFFLINE:
                    // Every OFFLINE transition restamps this, which restarts the 50 second wait
                    // before the next probe.
                    EobrOfflineTimestamp = DateTime.UtcNow;
                    QUADETOR.UI.Controller.Utility.ErrorLog.RecordMessage(String.Format("EOBR '{0}' Offline {1}", eobrId, message));
                    break;
                case ConnectionState.READINGHISTORICAL:
                    QUADETOR.UI.Controller.Utility.ErrorLog.RecordMessage(String.Format("EOBR '{0}' Reading History {1}", eobrId, message));
                    break;
                case ConnectionState.FIRMWAREUPDATE:
                    QUADETOR.UI.Controller.Utility.ErrorLog.RecordMessage(String.Format("EOBR '{0}' Firmware Update: '{1}'", eobrId, message));
                    break;
                case ConnectionState.DEVICEFAILURE:
                    // DEVICEFAILURE suspends the timer, and ProcessTimerPop will not reschedule
                    // it.
                    SuspendReading();
                    QUADETOR.UI.Controller.Utility.ErrorLog.RecordMessage(String.Format("EOBR '{0}' Device Failure occurred: '{1}'", eobrId, message));
                    break;
                case ConnectionState.SHUTDOWN:
                    QUADETOR.UI.Controller.Utility.ErrorLog.RecordMessage(String.Format("EOBR '{0}' Shutdown: '{1}'", eobrId, message));
                    break;
            }

            PublishEobrStatusChange(newState);
        }

        private void PublishEobrStatusChange(ConnectionState connectionState)
        {
            PublishEobrStatusChange(0, null, connectionState);
        }

        private void PublishEobrStatusChange(int returnCode, QUADETOR.EOBR.StatusRecord currentStatus)
        {
            // Always tags the event OFFLINE, so ConnectionState on these data events does not
            // reflect the reader's state. Use ReturnCode and the record instead.
            PublishEobrStatusChange(returnCode, currentStatus, ConnectionState.OFFLINE);
        }

        private void PublishEobrStatusChange(int returnCode, QUADETOR.EOBR.StatusRecord currentStatus, ConnectionState connectionState)
        {
            // Listeners run synchronously on the calling thread, which is usually the timer
            // thread. Nothing is sent while OnStatusChangeEnabled is false.
            if (this._statusChangeHandler != null && OnStatusChangeEnabled)
            {
                EobrEventArgs args = new EobrEventArgs(currentStatus);
                args.ReturnCode = returnCode;
                args.ConnectionState = connectionState;
                this._statusChangeHandler(this, args);
            }

        }

        private void PublishEobrHistoricalRecords(List<QUADETOR.EOBR.StatusRecord> historyList)
        {
            // Not gated by OnStatusChangeEnabled.
            if (this._historyStatusChangeHandler != null)
            {
                EobrHistoryEventArgs args = new EobrHistoryEventArgs(historyList);
                args.HasFailureOccurred = CurrentConnectionState == ConnectionState.DEVICEFAILURE;
                this._historyStatusChangeHandler(this, args);
            }
        }

        /// <summary>
        /// With a known identifier this is only a connection test. Without one it runs full
        /// discovery, which changes state, suspends the timer and may initialize the device.
        /// </summary>
        private bool IsDevicePhysicallyConnected()
        {

            bool deviceConnected = false;
            if ((EobrIdentifier != null) && (EobrIdentifier.Length > 0))
            {
                // This is a more direct approach at simply being called when a DPV has been previously discovered.
                int rc = EobrDevice.TestConnection();
                // Only a successful test counts as connected. Any other code counts as not
                // connected.
                if (rc == ERR_SUCCESS)
                {
                    deviceConnected = true;
                }
            }
            else
            {
                // Not yet performed discovery and/or initialization?  Well, we're probably in a state where we should
                // or the app is just coming up, so do it, if it is a possible thing to do.
                int numDevicesDiscovered = 0;
                String deviceId = PerformDeviceDiscovery(out numDevicesDiscovered);
                if ((deviceId != null) && (deviceId.Length > 0))
                {
                    deviceConnected = true;
                }
            }
            return deviceConnected;
        }

        /// <summary>
        /// Returns false for a null or empty record. Checks run in this order: shutdown masking,
        /// odometer window, speed over 300.
        /// </summary>
        private bool ShouldIgnoreEobrStatusRecord(QUADETOR.EOBR.StatusRecord statusRec, bool checkOdometer)
        {
            bool ignoreEobrStatusRecord = false;

            if ((statusRec != null) && (!statusRec.IsEmpty()))
            {
                if (statusRec.AnyDeviceFailuresDetected())
                {
                    // Marks the start of a failure streak using the record's own timestamp. The
                    // first record without failures resets it.
                    if (_eobrFailureStartTimestamp == DateTime.MinValue)
                    {                        
                        _eobrFailureStartTimestamp = statusRec.TimeStampUtc;
                    }

                    //Mask off the shutdown failure
                    int overallStatus = statusRec.OverallStatus;

                    // Only a status exactly equal to SHUTDOWN_REASON is masked. Combined with any
                    // other flag, it is published.
                    if (overallStatus == (int)QUADETOR.EOBR.DeviceErrorFlags.TemperatureShutdown)
                    {
                        DateTime timeNow = statusRec.TimeStampUtc;
                        TimeSpan diffTime = timeNow.Subtract(_eobrFailureStartTimestamp);
                        // The 60 second grace is measured between record timestamps, not on the
                        // local clock. Example: a streak starting 08:00:00 masks until 08:00:59.
                        if (diffTime.TotalSeconds < EOBR_FAILURE_IGNORE_DURATION_SECONDS)
                        {
                            //We need to ignore this failure
                            ignoreEobrStatusRecord = true;
                        }
                    }
                    else
                    {
                        ignoreEobrStatusRecord = false;
                    }
                }
                else
                {
                    _eobrFailureStartTimestamp = DateTime.MinValue;
                }

                if (!ignoreEobrStatusRecord)
                {
                    //Check the odometer reading if checkOdometer is true.
                    if (checkOdometer && statusRec.OdometerReading > 0 && LastEobrOdometer > 0.0m && LastEobrOdometerUTCTime != DateTime.MinValue)
                    {
                        //Calculate the next odometer range by using the max speed of the vehicle.
                        decimal odometerRange = Convert.ToDecimal(statusRec.TimeStampUtc.Subtract(LastEobrOdometerUTCTime).TotalDays * 2040);

                        // This window is forward only, at 2040 per day (85 per hour), with a
                        // minimum of 2. Example: last 20000 at 09:00 and a record at 09:30 allows
                        // 20000 to 20042.5. A record older than the last one gets the 2 floor.
                        if (odometerRange < 2.0m)
                        {
                            odometerRange = 2.0m;
                        }

                        decimal startOdometerRange = LastEobrOdometer;
                        decimal endOdometerRange = LastEobrOdometer + odometerRange;

                        //Verify the odometer range
                        if ((statusRec.OdometerReading < startOdometerRange) || (statusRec.OdometerReading > endOdometerRange))
                        {
                            ignoreEobrStatusRecord = true;
                            QUADETOR.UI.Controller.Utility.ErrorLog.RecordMessage(String.Format("ReadAndPublishCurrentStatusRecord:  Status record ignored because of invalid odometer.  Current odometer:  {0},{1};  Last Odometer:  {2},{3}",statusRec.OdometerReading, statusRec.TimeStampUtc.ToString("M/d/yyyy hh:mm:ss tt"), LastEobrOdometer, LastEobrOdometerUTCTime.ToString("M/d/yyyy hh:mm:ss tt")));
                        }
                    }
                }

                if (!ignoreEobrStatusRecord)
                {
                    // Strictly above 300. A reading of exactly 300 passes.
                    if (statusRec.SpeedometerReading > 300)
                    {
                        ignoreEobrStatusRecord = true;
                        QUADETOR.UI.Controller.Utility.ErrorLog.RecordMessage(String.Format("ReadAndPublishCurrentStatusRecord:  Status record ignored because of invalid speedometer ({0}).", statusRec.SpeedometerReading));
                    }
                }
            }

            return ignoreEobrStatusRecord;
        }

        /// <summary>
        /// Runs once per reader from the first ONLINE pop when AutoInstall is set. It skips
        /// everything when the revision read fails or when the version already matches and
        /// ForceUpdate is off.
        /// </summary>
        private void DownloadFirmwareUpdate()
        {
            //Make sure this update is different first
            String firmwareVersion = null;
            // A sink for the revision outputs that are not used.
            String empty = String.Empty;
            // Captured now because Shutdown and ShutdownEobrDevice clear EobrIdentifier, and
            // rediscovery needs the same id.
            String existingEobrId = EobrIdentifier;
            int rc = Technician_GetEOBRRevisions(out firmwareVersion, out empty, out empty, out empty, out empty);

            if (rc == ERR_SUCCESS)
            {
                if (firmwareVersion != QUADETOR.UI.Controller.Configuration.Globals.AppSettings.FirmwareUpdate.Version || QUADETOR.UI.Controller.Configuration.Globals.AppSettings.FirmwareUpdate.ForceUpdate == true)
                {
                    bool firmwareUpdated = false;
                    String firmwareUpdateFile = QUADETOR.UI.Controller.Configuration.Globals.AppSettings.FirmwareUpdate.FullyQualifiedFilePath();

                    if (File.Exists(firmwareUpdateFile))
                    {
                        // The history reader step runs first when configured. Its failure blocks
                        // both upgrade steps.
                        bool success = true;
                        //Should the history reader be executed first?
                        if (QUADETOR.UI.Controller.Configuration.Globals.AppSettings.FirmwareUpdate.ReadHistoryFirst)
                        {
                            success = ExecuteHistoryReader();
                            if (!success)
                            {
                                QUADETOR.UI.Controller.Utility.ErrorLog.RecordMessage("EOBR history reading failed.");
                            }
                        }

                        if (success && QUADETOR.UI.Controller.Configuration.Globals.AppSettings.FirmwareUpdate.UpdateBootloader)
                        {
                            TransitionDeviceToNewState(ConnectionState.FIRMWAREUPDATE, QUADETOR.EOBR.FirmwareUpgradeType.BOOTLOADER.ToString());

                            // Reset so the application upgrade runs only if the device is
                            // rediscovered after the bootloader upgrade.
                            success = false;
                            rc = EobrDevice.TechnicianIF_FirmwareUpgrade(firmwareUpdateFile, QUADETOR.EOBR.FirmwareUpgradeType.BOOTLOADER);

                            if (rc == ERR_SUCCESS)
                            {
                                // The device is shut down and its handle cleared; the timer and
                                // listeners are kept. The device is rebuilt through the EobrDevice
                                // getter when WaitForEobrDiscovery initializes it.
                                ShutdownEobrDevice();
                                EobrDevice = null;

                                success = WaitForEobrDiscovery(existingEobrId, new TimeSpan(0, 10, 0));
                                if (!success)
                                {
                                    QUADETOR.UI.Controller.Utility.ErrorLog.RecordMessage("Discovery of EOBR failed after firmware BOOTLOADER update.");
                                }
                            }
                            else
                            {
                                QUADETOR.UI.Controller.Utility.ErrorLog.RecordMessage("Firmware download for the BOOTLOADER failed, rc: '" + rc + "'");
                            }
                        }

                        if (success)
                        {
                            TransitionDeviceToNewState(ConnectionState.FIRMWAREUPDATE, QUADETOR.EOBR.FirmwareUpgradeType.APP.ToString());

                            Current.OnStatusChangeEnabled = false; // Disable OnStatusChange while we are doing firmware update

                            rc = EobrDevice.TechnicianIF_FirmwareUpgrade(firmwareUpdateFile, QUADETOR.EOBR.FirmwareUpgradeType.APP);

                            if (rc == ERR_SUCCESS)
                            {
                                // Success of the application upgrade means the same id was
                                // rediscovered and initialized within 10 minutes.
                                firmwareUpdated = WaitForEobrDiscovery(existingEobrId, new TimeSpan(0, 10, 0));
                                if (!firmwareUpdated)
                                {
                                    QUADETOR.UI.Controller.Utility.ErrorLog.RecordMessage("Discovery of EOBR failed after firmware APP update.");
                                }
                            }
                            else
                            {
                                QUADETOR.UI.Controller.Utility.ErrorLog.RecordMessage("Firmware download for APP failed, rc: '" + rc + "'");
                            }

                            // The version is re-read even after a failed wait. A mismatch forces
                            // failure, and a failed read keeps the wait result.
                            rc = Technician_GetEOBRRevisions(out firmwareVersion, out empty, out empty, out empty, out empty);
                            if (rc == ERR_SUCCESS)
                            {
                                String updateVersion = QUADETOR.UI.Controller.Configuration.Globals.AppSettings.FirmwareUpdate.Version;
                                if (updateVersion != firmwareVersion)
                                {
                                    QUADETOR.UI.Controller.Utility.ErrorLog.RecordMessage("Firmware update version in EOBR '" + firmwareVersion + "' does not match expected version '" + updateVersion + "'");
                                    firmwareUpdated = false;
                                }
                                else
                                {
                                    QUADETOR.UI.Controller.Utility.ErrorLog.RecordMessage("Firmware successfully updated in EOBR to '" + firmwareVersion + "' ");
                                }
                            }
                        }

                        // Always ends OFFLINE so the next pop goes through the reconnect branch.
                        TransitionDeviceToNewState(ConnectionState.OFFLINE, "DownloadFirmwareUpdate: go offline");

                        Current.OnStatusChangeEnabled = true; // Enable OnStatusChange
                    }
                    else
                    {
                        QUADETOR.UI.Controller.Utility.ErrorLog.RecordMessage(String.Format("Firmware update file does not exist '{0}'", firmwareUpdateFile));
                    }

                    // A missing file or any unconfirmed step ends in DEVICEFAILURE, which stops
                    // polling.
                    if (!firmwareUpdated)
                    {
                        TransitionDeviceToNewState(ConnectionState.DEVICEFAILURE, "EOBR Firmware Update failed.");
                    }
                }
            }
        }

        /// <summary>
        /// Polls for the id every 30 seconds until it is found or the deadline passes, then
        /// initializes it; InitializeEobrDevice can throw. The mode is the one in effect at entry.
        /// </summary>
        private bool WaitForEobrDiscovery(String eobrId, TimeSpan duration)
        {
            bool deviceInitialized = false;
            // The deadline uses local DateTime.Now, so a system clock change during the wait moves
            // it.
            DateTime endTime = DateTime.Now.Add(duration);
            bool endWait = false;
            QUADETOR.EOBR.CommunicationsMode companyCommMode = CurrentCommunicationMode;

            while (!endWait)
            {
                // Just found something, and let the Eobr sort it out.  We get occassional timeout on ACK messages, but ultimately
                // get device back.
                bool discovered = DiscoverSpecificDeviceOnBus(eobrId, companyCommMode, QUADETOR.UI.Controller.Configuration.Globals.CompanyConfigSettings.EobrDiscoveryPasskey);
                if (discovered)
                {
                    InitializeEobrDevice(eobrId);
                    endWait = true;
                    deviceInitialized = true;
                }
                else
                {
                    // The deadline is checked before the sleep, and the 30 second sleep still runs
                    // on the last pass. A miss returns about 30 seconds after the deadline.
                    if (DateTime.Now.CompareTo(endTime) > 0)
                    {
                        endWait = true;
                        deviceInitialized = false;
                    }

                    // This blocks the calling thread, which is the timer thread when called from a
                    // pop.
                    System.Threading.Thread.Sleep(30000);
                }
            }

            return deviceInitialized;
        }

        /// <summary>
        /// This method accepts the odometer value and applies the offset&amp;multiplier to the value to create the dashboard odometer.
        /// </summary>
        /// <param name="odometerValue">The odometer value to apply the offset to.</param>
        /// <returns>The dashboard odometer.</returns>
        private decimal ConvertToDashboardOdometer(decimal odometerValue)
        {
            // Multiplies first, then adds the offset. Example: raw 1000 with multiplier 1.02 and
            // offset 150 gives 1170. The math runs in double, so decimal precision is not kept.
            double multiplier = this.OdometerMultiplier;

            if (multiplier > 0.0)
            {
                odometerValue = (decimal)(((double)odometerValue) * multiplier);
            }

            double offset = this.OdometerOffset;
            if (offset != 0.0)
            {
                odometerValue = (decimal)(((double)odometerValue) + offset);
            }

            return odometerValue;
        }

        /// <summary>
        /// Hands the device to the external history reader and then takes it back. Returns true
        /// only if the reader ends ONLINE. Any exception gives false.
        /// </summary>
        private bool ExecuteHistoryReader()
        {
            bool success = false;
            try
            {
                String historyReaderPath = Path.Combine(QUADETOR.UI.Controller.Configuration.Globals.ApplicationLocation, "..", "Garviza Mobile History Reader", "QUADETORHistoryReader.exe");

                if (File.Exists(historyReaderPath))
                {                    
                    TransitionDeviceToNewState(ConnectionState.FIRMWAREUPDATE, "Reading historical driving records before firmware update.");
                    
                    // Kept so the same device is reactivated after the external reader exits.
                    String eobrId = EobrIdentifier;
                                       
                    //Shutdow the device and call the history reader.
                    int shutdownRC = EobrDevice.Shutdown();
                    if (shutdownRC == ERR_SUCCESS)
                    {
                        // Blocks until the external reader exits. It runs only if the device shut
                        // down cleanly.
                        Process process = Process.Start(historyReaderPath, null);
                        process.WaitForExit();

                        try
                        {
                            // Status events are off while rediscovering, so the OFFLINE/ONLINE
                            // churn is not published. The finally turns them back on.
                            OnStatusChangeEnabled = false;
                            // The result is not used. The call sets CurrentCommunicationMode on
                            // success.
                            PerformFullDeviceDiscovery();

                            // Reactivates without history, and InitializeEobrDevice throws on
                            // failure. The timer stays suspended here and the pop reschedules it
                            // later.
                            ActivateEobrDevice(eobrId, false);

                            success = CurrentConnectionState == ConnectionState.ONLINE;
                        }
                        catch (System.Exception e)
                        {
                            ErrorLog.RecordException(e);
                            success = false;
                        }
                        finally
                        {
                            OnStatusChangeEnabled = true;
                        }
                    }
                    else
                    {
                        QUADETOR.UI.Controller.Utility.ErrorLog.RecordMessage(String.Format("QUADETORHistoryReader failed to shutdown: '{0}'", shutdownRC));
                    }
                }
            }
            catch (System.Exception e)
            {
                ErrorLog.RecordException(e);
            }

            return success;
        }

        /// <summary>
        /// Offline-path clock guard. The system clock must stay between the last pop stamp and that
        /// stamp plus one minute. Otherwise it is reset to the stamp plus one timer interval.
        /// </summary>
        private void VerifyClockConsistency()
        {
            /* See if our clock was messed with by the user and while we are in UI,
             * so that we keep everything relatively in sync.
             */
            DateTime nowUtc = DateTime.UtcNow;

            if (nowUtc.CompareTo(ClockCheckTimestamp) < 0)
            {
                // Someone went back in time with the DA clock;
                // Put it back before things changed.
                DateTime adjustedTimestamp = ClockCheckTimestamp.Add(new TimeSpan(0, 0, 0, 0, TIMERINTERVAL_MS));
                // Example: last stamp 12:00:00 with a 1000 ms interval and the clock now at 11:55
                // resets the clock to 12:00:01.
                QUADETOR.UI.Controller.Utility.ClockUtilities.SetSystemTime(adjustedTimestamp);
                QUADETOR.UI.Controller.Utility.ErrorLog.RecordMessage(String.Format("EOBR Clock inconsistency past last: {0} now: {1} new: {2}", ClockCheckTimestamp, nowUtc, adjustedTimestamp));
            }
            else if (nowUtc.CompareTo(ClockCheckTimestamp + _clockSyncConsistencyTolerance) > 0)
            {
                // Someone went FORWARD in time on the DA clock, as compared to the last read, so
                // put it back before things change.
                DateTime adjustedTimestamp = ClockCheckTimestamp.Add(new TimeSpan(0, 0, 0, 0, TIMERINTERVAL_MS));
                // The same reset is applied for a forward jump. Example: last 12:00:00 and now
                // 12:02:00 is past the 1 minute tolerance, so the clock is set to 12:00:01.
                QUADETOR.UI.Controller.Utility.ClockUtilities.SetSystemTime(adjustedTimestamp);
                QUADETOR.UI.Controller.Utility.ErrorLog.RecordMessage(String.Format("EOBR Clock inconsistency future last: {0} now: {1} new: {2}", ClockCheckTimestamp, nowUtc, adjustedTimestamp));
            }
        }

        /// <summary>
        /// Sets the system clock to the device time when the two differ by more than the tolerance
        /// in either direction.
        /// </summary>
        private void VerifyClockConsistency(DateTime eobrTimestampUtc)
        {
        /* See if our clock is drastically off from the EOBR, so that we can attempt
         * to fix our clock, since most people (well, someone) has complained that since
         * our DMV reports are based off our clock, we must make it jive with the
         * current offset value that is driving correctness of the app.
         */
            DateTime nowUtc = DateTime.UtcNow;
            TimeSpan timestampDifference;

            if (nowUtc.CompareTo(eobrTimestampUtc) < 0)
            {
                timestampDifference = eobrTimestampUtc.Subtract(nowUtc);
            }
            else
            {
                timestampDifference = nowUtc.Subtract(eobrTimestampUtc);
            }

            // Strictly greater. Example: the system clock at 12:03:00 and the device at 12:01:30
            // differ by 90 s against a 60 s tolerance, so the clock is reset. A 60 s difference is
            // left alone.
            if (timestampDifference.CompareTo(_clockSyncConsistencyTolerance) > 0)
            {
                // Reset the clock.
                QUADETOR.UI.Controller.Utility.ClockUtilities.SetSystemTime(eobrTimestampUtc);
            }
        }

        /// <summary>
        /// Does nothing when the device clock cannot be read; the state is not changed.
        /// </summary>
        private void PerformClockSynchronization()
        {
            DateTime eobrTimestampUtc;

            int rc = EobrDevice.ReadClockUniversalTime(out eobrTimestampUtc);
            if (rc == 0)
            {
                DateTime localUtcNow = DateTime.UtcNow;
                // TimeSpan.MinValue is passed on when no timer exists yet, that is, on
                // initialization before periodic reading starts.
                TimeSpan difference = TimeSpan.MinValue;

                // Only log a difference time when the device is already up and runnin.
                if (ReadTimer != null)
                    difference = localUtcNow.Subtract(eobrTimestampUtc);

                DateTime drivenClockTimestampUtc = eobrTimestampUtc;

                //We don't want to sync to the company setting TMZ, as it screws up the offset and it should all be UTC
                FailureController controller = new QUADETOR.UI.Controller.FailureController();
                controller.PerformEOBRClockSynchronization(drivenClockTimestampUtc, difference);

                // Later clock guards measure from device time, not from the local clock.
                ClockCheckTimestamp = drivenClockTimestampUtc;
            }
        }

        #endregion Private Methods
    }
}
