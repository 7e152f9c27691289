using System;
using System.Data.SqlServerCe;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.DataAccess;
using QUADETOR.UI.Controller.EOBR;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.Utility;
using QUADETOR.Shared.ProxyData;

namespace QUADETOR.UI.Controller
{
    #region UnclaimedDrivingPeriod

    /// <summary>
    /// Provides extended information about an unassigned driving period that has not been claimed yet, together with
    /// whether it has been claimed.
    /// </summary>
    public class UnclaimedDrivingPeriod
    {
        public bool IsClaimed { get; set; }
        public UnassignedDrivingPeriod UnassignedDrivingPeriod { get; set; }
    }
    #endregion UnclaimedDrivingPeriod

    #region SystemStartupProgressEventHandler
    /// <summary>
    /// Provides information about the progress of the Application startup.
    /// </summary>
    /// <param name="sender">The SystemStartupController that fired this event.</param>
    /// <param name="e">The arguments for this event.</param>
    public delegate void SystemStartupProgressEventHandler(object sender, SystemStartupProgressEventArgs e);

    /// <summary>
    /// Event arguments for Application startup progress events.
    /// </summary>
    public class SystemStartupProgressEventArgs : EventArgs
    {
        /// <summary>
        /// The message to display to the operator.
        /// </summary>
        public string Message { get; set; }
    }
    #endregion

    /// <summary>
    /// The controller class that handles activities of the SystemStartupView.
    /// </summary>
    public class SystemStartupController : ControllerBase
    {

        #region Progress Event

        // Our event to raise
        private event SystemStartupProgressEventHandler OnSystemStartupProgress;

        #endregion Progress Event

        #region Public Methods

        /// <summary>
        /// This method is the main method called by the SystemStartup screen to review the Database and EOBR available at startup.
        /// </summary>
        /// <param name="isDatabaseOK">Indicates whether the Database is present and up to date.</param>
        /// <param name="eobrDeviceName">The Device name of the active EOBR device.</param>
        /// <param name="numDevicesDiscovered">The total number of EOBR devices detected in the port search.</param>
        public void PerformSystemStartup(SystemStartupProgressEventHandler eventHandler, out bool isDatabaseOK, out string eobrDeviceName, out int numDevicesDiscovered)
        {
            // The handler is added on every call and never removed, so calling this twice delivers
            // each progress message twice to the first handler.
            OnSystemStartupProgress += eventHandler;

            PublishUpdateEvent("Checking database...");
            // Device work is skipped entirely when the database check fails, so both device
            // outputs keep their defaults of null and zero.
            isDatabaseOK = PerformDatabaseStartup();

            eobrDeviceName = null;
            numDevicesDiscovered = 0;
            if (isDatabaseOK)
            {
                // The USB driver is loaded only in the AutomaticUsb or Both modes; discovery still
                // runs in every other mode.
                if ((Globals.CompanyConfigSettings.EobrCommunicationMode == EobrCommunicationModeEnum.USB) || (Globals.CompanyConfigSettings.EobrCommunicationMode == EobrCommunicationModeEnum.USB_BT))
                {
                    PublishUpdateEvent("Loading driver...");
                    EobrReader.LoadUsbDriver();
                }
                PublishUpdateEvent("Device discovery...");
                eobrDeviceName = PerformEobrDeviceStartup(out numDevicesDiscovered);
            }

            ErrorLog.RecordMessage(string.Format("SystemStartupController.PerformSystemStartup complete numEobrs '{0}' activatedEobr '{1}' isDatabaseOk '{2}' ", numDevicesDiscovered,eobrDeviceName, isDatabaseOK));
        }

        public void ResumeOnActivate()
        {
            if (EobrReader.Current != null)
            {
                // Each method here does nothing when no reader is current, so the view may call
                // them before discovery has run.
                EobrReader.Current.TerminateHiberation();
            }
        }
        public void SuspendOnDeactivate()
        {
            if (EobrReader.Current != null)
            {
                EobrReader.Current.Hibernate();
            }
        }

        public bool IsAppStarted()
        {
            // A signed-in user is what counts as a started app; this value is passed on when a
            // device is activated.
            return !(this.CurrentUser == null);
        }

        /// <summary>
        /// Returns null rather than an empty array when no reader is current.
        /// </summary>
        public string[] PerformFullDeviceDiscovery()
        {
            string[] retval = null;
            if (EobrReader.Current != null)
            {
                retval = EobrReader.Current.PerformFullDeviceDiscovery();
            }
            return retval;
        }

        /// <summary>
        /// Activates the specified EOBR device
        /// </summary>
        /// <param name="deviceName">The name of the serial device we are going to activate.</param>
        /// <returns>
        /// true if the EOBR was found and activated, false in all other cases.
        /// </returns>
        public bool ActivateEobrDevice(string deviceName)
        {
            bool retval = false;

            if (EobrReader.Current != null)
            {
                try
                {
                    // The result becomes true only if activation returns without throwing; the
                    // odometer is then read from the newly active device.
                    EobrReader.Current.ActivateEobrDevice(deviceName, IsAppStarted());
                    retval = true;
                    //Get the odometer reading
                    var logEntryController = new LogEntryController();
                    logEntryController.SetLastEobrOdometer();
                }
                catch (System.ApplicationException e)
                {
                    // Rethrowing with "throw e" resets the stack trace to this method.
                    throw e;
                }
            }

            return retval;
        }

        /// <summary>
        /// Returns the unique EOBR identifier.
        /// </summary>
        /// <returns>
        /// Returns the EOBR identifier.
        /// </returns>
        public string CurrentEobrIdentifier()
        {
            string retval = null;
            if (EobrReader.Current != null)
            {
                retval = EobrReader.Current.GetUniqueIdentifier();
            }
            return retval;
        }
        
        /// <summary>
        /// Determines if the current EOBR device is online and available to communicate.
        /// </summary>
        /// <returns>true if the device is availble to communicate; false in all other cases.</returns>
        public bool IsEobrDeviceOnline()
        {
            bool retval = false;
            if (EobrReader.Current != null)
            {
                try
                {
                    // Any connection state other than Connected counts as offline.
                    if (EobrReader.Current.CurrentConnectionState == EobrReader.ConnectionState.ONLINE)
                    {
                        retval = true;
                    }
                }
                catch (System.ApplicationException e)
                {
                    throw e;
                }
            }
            return retval;
        }

        public bool ShutdownEobrDevice()
        {
            bool retval = false;
            if (EobrReader.Current != null)
            {
                try
                {
                    // The device is shut down only while connected; in any other state this
                    // returns false and does nothing.
                    if (EobrReader.Current.CurrentConnectionState == EobrReader.ConnectionState.ONLINE)
                    {
                        EobrReader.Current.ShutdownEobrDevice();
                        retval = true;
                    }
                }
                catch (System.ApplicationException e)
                {
                    throw e;
                }
            }
            return retval;
        }

        public bool StartInDifferentAppLocation(string appLocation)
        {
            bool retval = false;
            // Each level is checked in turn, and the database path is switched only when the
            // folder, its DataFiles subfolder and the QUADETOR.sdf file all exist. On any miss the
            // current path stays unchanged.
            if (System.IO.Directory.Exists(appLocation))
            {
                var dataPath = System.IO.Path.Combine(appLocation, "DataFiles");
                if (System.IO.Directory.Exists(dataPath))
                {
                    var dataFile = System.IO.Path.Combine(dataPath, "QUADETOR.sdf");
                    if (System.IO.File.Exists(dataFile))
                    {
                        FacadeBase.DatabaseFilePath = dataFile;
                        retval = true;
                    }
                }
            }

            return retval;
        }

        public bool ReadEobrHistoryBeforeFirmwareUpdate()
        {
            bool retval = false;
            int numDevicesFound;
            // Discovery runs here without the USB driver step that startup performs.
            var deviceName = PerformEobrDeviceStartup(out numDevicesFound);
            ErrorLog.RecordMessage(string.Format("Search found device '{0}'", string.IsNullOrEmpty(deviceName)? "" : deviceName));
            if (!string.IsNullOrEmpty(deviceName))
            {
                try 
                {
                    if (EobrReader.Current != null)
                    {
                        var history = EobrReader.Current.ReadHistoricalDrivingRecords();
                        if ((history != null) && (history.Count > 0))
                        {
                            ErrorLog.RecordMessage(string.Format("ReadEobrHistory detected '{0}' status records", history.Count));
                            var upController = new UnassignedPeriodController();
                            bool periodsLoaded;
                            bool driverUpdated;
                            // History is processed against a new, empty User with a null third
                            // argument, because no driver has signed in at this point.
                            upController.ProcessEobrReaderHistoryEvent(new EobrHistoryEventArgs(history), new User(), null, out periodsLoaded, out driverUpdated);
                            ErrorLog.RecordMessage(string.Format("ReadEobrHistory done."));
                            // True only when at least one history record was found and processed;
                            // an empty or null history returns false.
                            retval = true;
                        }
                        else 
                        {
                            ErrorLog.RecordMessage(string.Format("ReadEobrHistory no history records found."));
                        }
                    }
                }
                catch (System.ApplicationException e)
                {
                    throw e;
                }
                finally
                {
                    // The device is shut down even when reading throws, but only if a device name
                    // was found.
                    ShutdownEobrDevice();
                }
            }

            return retval;
        }
        #endregion Public Methods
        #region Private Helper

        /// <summary>
        /// Returns the activated device name, or null when none was activated. Every exception is
        /// logged and swallowed, so a failure here never stops startup.
        /// </summary>
        private string PerformEobrDeviceStartup(out int numDevicesDiscovered)
        {
            numDevicesDiscovered = 0;
            string retval = null;

            try
            {
                retval = EobrReader.DiscoverAndActivate(out numDevicesDiscovered);

                if (!string.IsNullOrEmpty(retval))
                {
                    if (EobrReader.Current.CurrentConnectionState == EobrReader.ConnectionState.ONLINE)
                    {
                        //set these so they are available on the app screen when it loads
                        //cannot do after login because the EOBR would likely have its own lat/long becuse it is lost while the phone sleeps.
                        var record = new QUADETOR.EOBR.StatusRecord();
                        // A return value of 0 is treated as a good read; the GPS position is
                        // stored only then.
                        var returnCode = EobrReader.Current.Technician_GetCurrentData(record, false, true);
                        // If this is the first read of this device out of the box, reset the EOBR's media.
                        if (returnCode == 0)
                        {
                            var logController = new LogEntryController();
                            // The location is stored before login so the app screen has it when it
                            // loads.
                            if (record.IsGpsLocationValid())
                            {
                                try
                                {
                                    var gpsLocation = new GpsLocation(record.GpsTimeStampUtc, record.GpsLatitude, record.NorthSouthInd, record.GpsLongitude, record.EastWestInd);
                                    logController.LastValidGPSLocation = gpsLocation;
                                }
                                catch (ArgumentException ae)
                                {
                                    // A record whose values the location rejects is logged and
                                    // skipped, so a bad fix does not abort the rest of startup.
                                    ErrorLog.RecordException(ae);
                                }
                            }

                            // The media is cleared only when this status value is set and a serial
                            // number is returned; the clear's result overwrites returnCode, which is
                            // not read again.
                            if (record.OverallStatus == 32768)
                            {
                                //get the serial number to complete the IRM10
                                var serialNumber = EobrReader.Current.GetSerialNumber();
                                if (!string.IsNullOrEmpty(serialNumber))
                                {
                                    returnCode = EobrReader.Current.Technician_ClearAllRecordData("EOBR" + serialNumber, DataRecordType.FuelAndDistanceSummaryRecord);
                                }  
                            }

                        }
                    }
                }
            }
            catch(Exception e)
            {
                ErrorLog.RecordException(e);
            }

            return retval;
        }

        private bool PerformDatabaseStartup()
        {
            bool retval = false;
            var appController = new AppUpdateController();
            bool updateRequired = appController.IsDBUpdateRequired();

            if (updateRequired)
            {
                PublishUpdateEvent("Updating database...");
                // When an update runs, the database is not compacted, and the update's result
                // decides the outcome.
                retval = appController.PerformDBUpdate();
            }
            else
            {
                // Force a database compact.
                try
                {
                    var filename = Globals.DatabaseFilePath;
                    // A compact is forced on every startup that needs no update. Any failure is
                    // logged and makes the database check report false, which skips device
                    // startup.
                    SqlCeEngine dbEngine = new SqlCeEngine("Data Source=" + filename);
                    
                    dbEngine.Shrink();
                    retval = true;
                }
                catch (Exception e)
                {
                    ErrorLog.RecordException(e);
                }
            }

            return retval;
        }

        private void PublishUpdateEvent(string message)
        {
            // Progress is published only when a handler is attached; with none, the messages are
            // dropped.
            if (OnSystemStartupProgress != null)
            {
                SystemStartupProgressEventArgs evArgs = new SystemStartupProgressEventArgs();
                evArgs.Message = message;
                OnSystemStartupProgress(this, evArgs);
            }
        }
        #endregion Private Helper
    }
}
