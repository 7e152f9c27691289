/*
 * Drives a single vehicle inspection held in shared controller state. It creates a tractor or
 * trailer inspection, edits its defect list, attaches an EOBR device or trailer number, and
 * records certification and review. Save writes the current inspection through
 * VehicleInspectionFacade; Submit saves first and only then sends the inspection to
 * LogCheckerWebService and saves the submit time. Download methods pull the newest inspection for
 * a device or trailer from the service, store it locally and make it current, while review methods
 * load it from the local store. SubmitAllInspectionsToDMO sends every unsubmitted stored
 * inspection in one call and marks them afterwards.
 */
using System;
using System.Collections.Generic;
using QUADETOR.Services.AuthenticationLibrary;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.DataAccess.DB;
using QUADETOR.UI.Controller.EOBR;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.Utility;

namespace QUADETOR.UI.Controller
{
    public class VehicleInspectionController : ControllerBase
    {
	    #region Constructor

        public override void Dispose()
        {
            base.Dispose();
        }

	    #endregion
	
        #region Properties

        // Propreties to reduce cast type set/get
        public VehicleInspection CurrentVehicleInspection
        {
            get
            {
                // The explicit cast throws InvalidCastException if the state slot holds an object
                // of another type.
                return (VehicleInspection)FetchFromState(StateConsts.CurrentVehicleInspection);
            }
            set
            {
                AddToState(StateConsts.CurrentVehicleInspection, value);
            }
        }

        #endregion

        #region Inpsection-creation-related methods
        /// <summary>
        /// Replaces whatever inspection was current with a new one; isPoweredUnit chooses the
        /// tractor form, which takes its EOBR data from the reader, or the trailer form, which
        /// leaves EOBR data empty.
        /// </summary>
        public void StartInspection(InspectionTypeEnum inspectionType, bool isPoweredUnit)
        {
            if (isPoweredUnit)
            {
                CurrentVehicleInspection = CreateTractorInspection(inspectionType);
            }
            else
            {
                CurrentVehicleInspection = CreateTrailerInspection(inspectionType);
            }
        }
        
        /// <summary>
        /// This method and the defect methods below dereference CurrentVehicleInspection directly,
        /// so StartInspection, a download or a review must have set it first.
        /// </summary>
        public void AddDefectToInspection(InspectionDefectEnum defect)
        {
            CurrentVehicleInspection.AddDefect(defect);
        }

        public void RemoveDefectFromInspection(InspectionDefectEnum defect)
        {
            CurrentVehicleInspection.RemoveDefect(defect);
        }

        /// <summary>
        /// With every defect gone, the inspection is marked satisfactory again.
        /// </summary>
        public void RemoveAllDefects()
        {
            CurrentVehicleInspection.DefectList.Clear();
            CurrentVehicleInspection.IsConditionSatisfactory = true;
        }

        /// <summary>
        /// Takes the last element of the defect array and removes it by defect type. Afterwards the
        /// condition flag follows whether the list is now empty: removing the only defect sets it
        /// true, while removing one of three leaves it false.
        /// </summary>
        public void RemoveLastDefect()
        {
            VehicleInspectionDefectList currentList = CurrentVehicleInspection.DefectList;
            // An empty list returns early, which keeps the Length - 1 index from going negative.
            if (currentList.IsEmpty)
                return;

            VehicleInspectionDefect defectToBeDeleted = currentList.VehicleInspectionDefects[currentList.VehicleInspectionDefects.Length - 1];

            CurrentVehicleInspection.DefectList.Remove(defectToBeDeleted.InspectionDefectType);

            CurrentVehicleInspection.IsConditionSatisfactory = currentList.IsEmpty;
        }

        /// <summary>
        /// Returns the configured devices and, when the reader is online and its serial is not
        /// among them, appends an entry built from the reader. For example, configured serials A
        /// and B with C connected give A, B, C, with C's tractor number taken from the reader
        /// identifier. A null fetch result is returned unchanged.
        /// </summary>
        public List<EobrConfiguration> AllEobrDevices()
        {
            DataAccess.EobrConfigurationFacade eobrDao = new DataAccess.EobrConfigurationFacade(CurrentUser);
            List<EobrConfiguration> devices = eobrDao.FetchAll();

            if ((devices != null) && (EobrReader.Current.CurrentConnectionState == EobrReader.ConnectionState.ONLINE))
            {
                string serialNumber = EobrReader.Current.EobrSerialNumber;
                string identifier = EobrReader.Current.EobrIdentifier;

                // If list does not contain the currently connected eobr's serial number, add it to the end

                bool eobrFound = false;
                // Stops at the first serial match, so eobrFound stays true only when a match was
                // found.
                foreach (EobrConfiguration deviceElement in devices)
                {
                    eobrFound = (deviceElement.SerialNumber == serialNumber);
                    if (eobrFound)
                        break;
                }

                if (!eobrFound)
                {
                    devices.Add(new EobrConfiguration() { SerialNumber = serialNumber, TractorNumber = identifier });
                }
            }
            
            return devices;
        }

        public string CurrentConnectedTractorNumber()
        {
            return EobrReader.Current.EobrIdentifier;
        }

        /// <summary>
        /// Overwrites both EOBR fields of the current inspection from the connected reader and
        /// returns the tractor number that was just written.
        /// </summary>
        public string AssignTractorNumberFromEobr()
        {
            VehicleInspection inspection = CurrentVehicleInspection;
            inspection.EobrSerialNumber = EobrReader.Current.EobrSerialNumber;
            inspection.EobrTractorNumber = EobrReader.Current.EobrIdentifier;
            return inspection.EobrTractorNumber;
        }

        /// <summary>
        /// A null device is ignored, leaving the EOBR fields already on the inspection untouched.
        /// </summary>
        public void AssignEobrDevice(EobrConfiguration eobrDevice)
        {
            if (eobrDevice == null)
                return;

            CurrentVehicleInspection.EobrTractorNumber = eobrDevice.TractorNumber;
            CurrentVehicleInspection.EobrSerialNumber = eobrDevice.SerialNumber;
        }

        public void AssignTrailerNumber(string trailerNumber)
        {
            CurrentVehicleInspection.TrailerNumber = trailerNumber;
        }

        /// <summary>
        /// Returns null, not an empty list, when there are no defects, so callers must check for
        /// null; otherwise the types come back in the order of the defect array.
        /// </summary>
        public List<InspectionDefectEnum> DefectList()
        {
            if (CurrentVehicleInspection.DefectList.IsEmpty)
                return null;

            List<InspectionDefectEnum> list = new List<InspectionDefectEnum>();

            foreach (VehicleInspectionDefect defect in CurrentVehicleInspection.DefectList.VehicleInspectionDefects)
            {
                list.Add(defect.InspectionDefectType);
            }
            return list;
        }

        /// <summary>
        /// Does nothing when no inspection is current. The certification stamp is written only
        /// while AreDefectsCorrected is false, whereas the review stamp is written on every call
        /// and overwrites any earlier reviewer. Both stamps use DateTime.Now rather than the
        /// home-terminal clock used at creation.
        /// </summary>
        public void CertifyAsCorrected()
        {
            VehicleInspection inspection = CurrentVehicleInspection;
            if (inspection == null)
            {
                return;
            }

            // When manager is reviewing the defects, and marks them as corrected (or not done).

            if (!inspection.AreDefectsCorrected)
            {
                inspection.CertifiedByDate = DateTime.Now;
                inspection.CertifiedByName = CurrentUser.Credentials.EmployeeFullName;                
            }

            inspection.ReviewedByDate = DateTime.Now;
            inspection.ReviewedByName = CurrentUser.Credentials.EmployeeFullName;
            inspection.ReviewedByEmployeeId = CurrentUser.Credentials.EmployeeId;
        }

        /// <summary>
        /// The service call runs only after a successful local save; the result is false if either
        /// step fails.
        /// </summary>
        public bool Submit()
        {
            bool submitted = true;

            submitted = Save();
            if (submitted)
            {
                submitted = SubmitInspectionToDMO(CurrentVehicleInspection);
            }

            return submitted;
        }

        /// <summary>
        /// Only ApplicationException is caught and turned into a false result after
        /// HandleException; any other exception propagates to the caller.
        /// </summary>
        public bool Save()
        {
            bool saved = false;
            DataAccess.VehicleInspectionFacade inspectionDao = new DataAccess.VehicleInspectionFacade(CurrentUser);
            try
            {
                inspectionDao.Save(CurrentVehicleInspection);
                saved = true;
            }
            catch (ApplicationException excp)
            {
                HandleException(excp);
            }

            return saved;
        }

        /// <summary>
        /// A null device returns false without any service call.
        /// </summary>
        public bool DownloadRecentInspectionFor(EobrConfiguration eobrDevice)
        {
            bool downloaded = false;

            if (eobrDevice != null)
            {
                downloaded = DownloadRecentVehicleInspection(eobrDevice.SerialNumber);
            }
            return downloaded;
        }
        /// <summary>
        /// A null or empty trailer number returns false without any service call.
        /// </summary>
        public bool DownloadRecentTrailerInspectionFor(string trailerNumber)
        {
            bool downloaded = false;

            if (!String.IsNullOrEmpty(trailerNumber))
            {
                downloaded = DownloadRecentTrailerInspection(trailerNumber);
            }
            return downloaded;
        }

        /// <summary>
        /// Clears the current inspection first, so a null device leaves nothing current; otherwise
        /// the current inspection becomes whatever the local fetch returns.
        /// </summary>
        public void ReviewRecentTractorInspectionFor(EobrConfiguration eobrDevice)
        {
            CurrentVehicleInspection = null;
            if (eobrDevice != null)
            {
                DataAccess.VehicleInspectionFacade inspectionDao = new DataAccess.VehicleInspectionFacade(CurrentUser);
                VehicleInspection inspection = inspectionDao.FetchRecentTractorInspectionForCurrentUser(eobrDevice);
                CurrentVehicleInspection = inspection;
            }
        }
        public void ReviewRecentTrailerInspectionFor(string trailerNumber)
        {
            CurrentVehicleInspection = null;
            if (!String.IsNullOrEmpty(trailerNumber))
            {
                DataAccess.VehicleInspectionFacade inspectionDao = new DataAccess.VehicleInspectionFacade(CurrentUser);
                VehicleInspection inspection = inspectionDao.FetchRecentTrailerInspectionForCurrentUser(trailerNumber);
                CurrentVehicleInspection = inspection;
            }
        }

        #endregion

        public bool IsEobrOnline()
        {
            return EobrReader.Current.CurrentConnectionState == EobrReader.ConnectionState.ONLINE;
        }

        #region  Utility methods
        /// <summary>
        /// Returns false when the network is unavailable or any handled exception occurs, and true
        /// otherwise, including when there is nothing to send. MarkAsSubmitted runs only after the
        /// service call returns, so a failed call leaves the inspections unmarked.
        /// </summary>
        public bool SubmitAllInspectionsToDMO()
        {
            bool submitted = false;

            if (IsNetworkAvailable)
            {
                try
                {
                    DataAccess.VehicleInspectionFacade inspectionDao = new DataAccess.VehicleInspectionFacade(CurrentUser);

                    List<VehicleInspection> inspectionList = inspectionDao.FetchAllUnsubmitted();

                    if ((inspectionList != null) && (inspectionList.Count > 0))
                    {
                        VehicleInspectionList list = new VehicleInspectionList();
                        // All unsubmitted inspections go to the service in one list, so they
                        // succeed or fail together.
                        list.VehicleInspections = inspectionList.ToArray();
                        LogCheckerWebService.SubmitVehicleInspections(list);

                        //after submitted, update the database
                        inspectionDao.MarkAsSubmitted(inspectionList);

                    }
                    submitted = true;
                }
                catch (CFFaultException e)
                {
                    ErrorLog.RecordException(e);
                }
                catch (System.ServiceModel.CommunicationException e)
                {
                    ErrorLog.RecordMessage("VehicleInspectionController.SubmitInspectionsToDMO: CommunicationException error occurred -- " +
                        e.Message);
                    NetworkUtilities.ReportNetworkError(e);
                }
                catch (TimeoutException e)
                {
                    ErrorLog.RecordMessage("VehicleInspectionController.SubmitInspectionsToDMO: TimeoutException error occurred -- " +
                        e.Message);
                    NetworkUtilities.ReportNetworkError(e);
                }
                catch (ApplicationException excp)
                {
                    ErrorLog.RecordException(excp);
                }
                catch (Exception e)
                {
                    HandleException(e);
                }
            }
            return submitted;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// New tractor inspections start satisfactory, use the home-terminal clock for their
        /// timestamp, and take their serial and tractor number from the connected reader.
        /// </summary>
        private VehicleInspection CreateTractorInspection(InspectionTypeEnum inspectionType)
        {
            VehicleInspection _vehicleInspection = new VehicleInspection();
            _vehicleInspection.CreatedByEmployeeId = CurrentUser.Credentials.EmployeeId;
            _vehicleInspection.InspectionType = inspectionType;
            _vehicleInspection.InspectionTimestamp = CurrentClockHomeTerminalTime;
            _vehicleInspection.IsPoweredUnit = true;
            _vehicleInspection.EobrSerialNumber = EobrReader.Current.EobrSerialNumber;
            _vehicleInspection.EobrTractorNumber = EobrReader.Current.EobrIdentifier;
            _vehicleInspection.IsConditionSatisfactory = true;
            
            return _vehicleInspection;

        }

        /// <summary>
        /// Trailer inspections carry no EOBR data; the trailer number is set later through
        /// AssignTrailerNumber.
        /// </summary>
        private VehicleInspection CreateTrailerInspection(InspectionTypeEnum inspectionType)
        {
            VehicleInspection _vehicleInspection = new VehicleInspection();
            _vehicleInspection.CreatedByEmployeeId = CurrentUser.Credentials.EmployeeId;
            _vehicleInspection.InspectionType = inspectionType;
            _vehicleInspection.InspectionTimestamp = CurrentClockHomeTerminalTime;
            _vehicleInspection.IsPoweredUnit = false;
            _vehicleInspection.EobrSerialNumber = null;
            _vehicleInspection.EobrTractorNumber = null;
            _vehicleInspection.IsConditionSatisfactory = true;

            return _vehicleInspection;
        }

        /// <summary>
        /// A null reply returns false and leaves the current inspection unchanged. A received
        /// inspection is saved locally before it becomes current. Network and timeout failures are
        /// rethrown as ApplicationException; other errors go to HandleException and rc stays false.
        /// </summary>
        private bool DownloadRecentVehicleInspection(string eobrSerialNumber)
        {
            bool rc = false;
            try
            {
                VehicleInspection inspection = LogCheckerWebService.DownloadRecentVehicleInspection(eobrSerialNumber);
                if (inspection != null)
                {
                    DataAccess.VehicleInspectionFacade inspectionDao = new DataAccess.VehicleInspectionFacade(CurrentUser);
                    inspectionDao.Save(inspection);
                    CurrentVehicleInspection = inspection;
                    rc = true;
                }
            }
            catch (CFFaultException e)
            {
                HandleException(e);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                ErrorLog.RecordMessage("EmployeeLogController.DownloadLogs: CommunicationException error occurred -- " +
                    e.Message);
                NetworkUtilities.ReportNetworkError(e);
                throw new ApplicationException("Service is unavailable.\nTry again later.");
            }
            catch (TimeoutException e)
            {
                ErrorLog.RecordMessage("EmployeeLogController.DownloadLogs: TimeoutException error occurred -- " +
                    e.Message);
                NetworkUtilities.ReportNetworkError(e);
                throw new ApplicationException("Service is unavailable.\nTry again later.");
            }
            catch (Exception e)
            {
                HandleException(e);
            }

            return rc;
        }

        /// <summary>
        /// Same flow as DownloadRecentVehicleInspection, but the lookup is by trailer number.
        /// </summary>
        private bool DownloadRecentTrailerInspection(string trailerNumber)
        {
            bool rc = false;
            try
            {
                VehicleInspection inspection = LogCheckerWebService.DownloadRecentTrailerInspection(trailerNumber);
                if (inspection != null)
                {
                    DataAccess.VehicleInspectionFacade inspectionDao = new DataAccess.VehicleInspectionFacade(CurrentUser);
                    inspectionDao.Save(inspection);
                    CurrentVehicleInspection = inspection;
                    rc = true;
                }
            }
            catch (CFFaultException e)
            {
                HandleException(e);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                ErrorLog.RecordMessage("EmployeeLogController.DownloadLogs: CommunicationException error occurred -- " +
                    e.Message);
                NetworkUtilities.ReportNetworkError(e);
                throw new ApplicationException("Service is unavailable.\nTry again later.");
            }
            catch (TimeoutException e)
            {
                ErrorLog.RecordMessage("EmployeeLogController.DownloadLogs: TimeoutException error occurred -- " +
                    e.Message);
                NetworkUtilities.ReportNetworkError(e);
                throw new ApplicationException("Service is unavailable.\nTry again later.");
            }
            catch (Exception e)
            {
                HandleException(e);
            }

            return rc;
        }


        /// <summary>
        /// Sends one inspection wrapped in a list, then stamps SubmitTimestamp with local time and
        /// saves again so the stored record reflects the send. When the network is down or the send
        /// fails, the method returns false and the inspection stays saved without a submit
        /// timestamp.
        /// </summary>
        private bool SubmitInspectionToDMO(VehicleInspection inspection)
        {
            bool rc = false;

            if (IsNetworkAvailable)
            {
                try
                {
                    DataAccess.VehicleInspectionFacade inspectionDao = new DataAccess.VehicleInspectionFacade(CurrentUser);
                    VehicleInspectionList list = new VehicleInspectionList();
                    list.Add(inspection);
                    LogCheckerWebService.SubmitVehicleInspections(list);
                    inspection.SubmitTimestamp = DateTime.Now;
                    inspectionDao.Save(inspection);
                    rc = true;
                }
                catch (CFFaultException e)
                {
                    ErrorLog.RecordException(e);
                }
                catch (System.ServiceModel.CommunicationException e)
                {
                    ErrorLog.RecordMessage("VehicleInspectionController.SubmitInspectionsToDMO: CommunicationException error occurred -- " +
                        e.Message);
                    NetworkUtilities.ReportNetworkError(e);
                }
                catch (TimeoutException e)
                {
                    ErrorLog.RecordMessage("VehicleInspectionController.SubmitInspectionsToDMO: TimeoutException error occurred -- " +
                        e.Message);
                    NetworkUtilities.ReportNetworkError(e);
                }
                catch (ApplicationException excp)
                {
                    ErrorLog.RecordException(excp);
                }
                catch (Exception e)
                {
                    HandleException(e);
                }
            }
            return rc;
        }
        #endregion
    }
}
