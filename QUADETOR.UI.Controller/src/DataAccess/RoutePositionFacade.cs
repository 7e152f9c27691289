/*
 * Gives callers access to stored route positions by creating a new RoutePositionPersist for each
 * call and passing the work on to it. Fetching by EOBR and saving give the EOBR serial number to
 * the persist. Fetching unsubmitted rows, marking them submitted and purging use the parameterless
 * constructor and act across all EOBRs.
 */
using System;
using System.Collections.Generic;

using QUADETOR.UI.Controller.DataAccess.DB;
using QUADETOR.UI.Controller.Share;
using QUADETOR.Shared.ProxyData;

namespace QUADETOR.UI.Controller.DataAccess
{
    public class RoutePositionFacade : FacadeBase
    {
        #region Constructors

        /// <summary>
        /// The user goes to FacadeBase; the RoutePositionPersist objects created here are built
        /// without it.
        /// </summary>
        public RoutePositionFacade(User user)
            : base(user)
        {
        }

        #endregion

        #region Fetch Methods

        /// <param name="eobrSerialNbr"><c>String</c> serial number of the EOBR instance in process</param>
        public List<RoutePosition> FetchForEobrId(string eobrSerialNbr)
        {
            RoutePositionPersist persist = new RoutePositionPersist(eobrSerialNbr);
            return persist.FetchList();
        }

        #endregion

        #region Get Methods

        public List<RoutePosition> FetchAllUnsubmitted()
        {
            RoutePositionPersist persist = new RoutePositionPersist();
            return persist.FetchAllUnsubmitted();
        }

        #endregion

        #region Update Methods

        /// <param name="eobrSerialNbr"><c>String</c> serial number of the EOBR</param>
        /// <param name="routePos"></param>
        public void Save(string eobrSerialNbr, RoutePosition routePos)
        {
            RoutePositionPersist persist = new RoutePositionPersist(eobrSerialNbr);
            persist.Save(routePos);
        }

        public void MarkAsSubmitted(List<QUADETOR.Shared.ProxyData.RoutePosition> routePositionList)
        {
            RoutePositionPersist persist = new RoutePositionPersist();
            persist.MarkAsSubmitted(routePositionList);
        }

        /// <summary>
        /// Deletes only submitted positions older than cutoffDate, as the persist's purge statement
        /// requires both conditions.
        /// </summary>
        public void PurgeOldRecords(DateTime cutoffDate)
        {
            RoutePositionPersist persist = new RoutePositionPersist();
            persist.PurgeOldRecords(cutoffDate);
        }

        #endregion
    }
}
