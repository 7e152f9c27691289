/*
 * Loads and saves the current user's location codes as a list. Each call creates a new
 * LocationCodePersist bound to CurrentUser and delegates to it, so no state is kept between calls.
 */
using System.Collections.Generic;

using QUADETOR.UI.Controller.DataAccess.DB;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.Utility;


using QUADETOR.Shared.ProxyData;
using QUADETOR.Shared.ProxyData.Utility;


namespace QUADETOR.UI.Controller.DataAccess
{
    /// <summary>
    /// enables proxy LocationCode factory calls for a specific user
    /// </summary>
    public class LocationCodeFacade : FacadeBase
    {
        public LocationCodeFacade(User user)
            : base(user)
        { }

        #region Fetch LocationCode

        public List<LocationCode> FetchForUser()
        {
            LocationCodePersist persist = new LocationCodePersist(CurrentUser);
            // Returns the list produced by FetchList, unchanged.
            List<LocationCode> returnObject = persist.FetchList();             

            return returnObject;
        }

        #endregion

        #region Save LocationCode

        /// <summary>
        /// save list of location codes
        /// </summary>
        /// <param name="locationCodeList"></param>
        public void SaveToUser(List<LocationCode> locationCodeList)
        {
            LocationCodePersist persist = new LocationCodePersist(CurrentUser);
            // Saves the whole list through one persist instance.
            persist.Save(locationCodeList);
        }

        #endregion

    }

}
