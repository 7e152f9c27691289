/*
 * Provides the location code dictionary, loading it from storage for the current user on first
 * read and keeping it in controller state afterwards. DownloadLocationCodes fetches codes from the
 * web service, saves them for the user, and replaces the cached dictionary. Communication and
 * timeout errors are logged, reported and rethrown as ApplicationException; other errors go to
 * HandleException.
 */
using System;
using System.Collections.Generic;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.DataAccess;
using QUADETOR.UI.Controller.Utility;
using QUADETOR.Services.AuthenticationLibrary;
using System.ServiceModel;

namespace QUADETOR.UI.Controller
{
    public class LocationCodeController : ControllerBase
    {
        public LocationCodeDictionary LocationCodes
	    {
            get
            {
                // On a miss the codes are loaded and cached, so storage is read only until the
                // dictionary is in state.
                LocationCodeDictionary dict = (LocationCodeDictionary)FetchFromState(StateConsts.LocationCodes);
                if (dict == null)
                {
                    List<LocationCode> list = LoadLocationCodes();
                    dict = new LocationCodeDictionary(list);
                    AddToState(StateConsts.LocationCodes, dict);
                }
                return dict;
            }

            set
            {
                LocationCodeDictionary dict = value;
                AddToState(StateConsts.LocationCodes, dict);
            }
	    }

        public void DownloadLocationCodes()
        {
            QUADETOR.Shared.ProxyData.LocationCode[] locationCodes = null;

            try
            {
                locationCodes = LogCheckerWebService.DownloadLocationCodes();
                List<LocationCode> list = new List<LocationCode>(locationCodes);
                // The codes are saved before the cached dictionary is replaced, so an exception
                // while saving leaves the previous dictionary in place.
                SaveLocationCodes(list);
                LocationCodeDictionary dict = new LocationCodeDictionary(list);
                LocationCodes = dict;
            }
            catch (QUADETOR.Services.AuthenticationLibrary.CFFaultException ex)
            {
                HandleException(ex);
            }
            catch (CommunicationException ex)
            {
                ErrorLog.RecordMessage("LocationCodeController.DownloadLocationCodes: CommunicationException error occurred -- " + ex.Message);
                NetworkUtilities.ReportNetworkError(ex);
                throw new ApplicationException("Service is unavailable.\nTry again later.");
            }
            catch (TimeoutException ex)
            {
                ErrorLog.RecordMessage("LocationCodeController.DownloadLocationCodes: TimeoutException error occurred -- " + ex.Message);
                NetworkUtilities.ReportNetworkError(ex);
                throw new ApplicationException("Service is unavailable.\nTry again later.");
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        public bool AreLocationCodesAvailable()
        {
            // May trigger the lazy load from storage when nothing is cached yet.
            LocationCodeDictionary dict = LocationCodes;
            return (dict.IsEmpty() == false);
        }

        private List<LocationCode> LoadLocationCodes()
        {
            LocationCodeFacade f = new LocationCodeFacade(CurrentUser);
            // Reads with CurrentUser, so the list belongs to whoever is current at first access.
            List<LocationCode> list = f.FetchForUser();
            return list;
        }

        private void SaveLocationCodes(List<LocationCode> list)
        {
            LocationCodeFacade f = new LocationCodeFacade(CurrentUser);
            f.SaveToUser(list);
        }
    }
}
