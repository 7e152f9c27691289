/*
 * Gives callers one entry point for vehicle inspection storage. Each call creates a new
 * VehicleInspectionPersist bound to CurrentUser and forwards to it, so no persist object is kept
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;

using QUADETOR.UI.Controller.DataAccess.DB;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller.Share;

namespace QUADETOR.UI.Controller.DataAccess
{
    public class VehicleInspectionFacade : FacadeBase
    {
        public VehicleInspectionFacade(User user)
            : base(user)
        {
        }

        public void Save(VehicleInspection vehicleInspection)
        {
            VehicleInspectionPersist persist = new VehicleInspectionPersist(CurrentUser);
            persist.Save(vehicleInspection);
        }

        public List<VehicleInspection> FetchAllUnsubmitted()
        {
            VehicleInspectionPersist persist = new VehicleInspectionPersist(CurrentUser);
            return persist.FetchAllUnsubmitted();
        }

        /// <summary>
        /// Each inspection is marked with its own update statement.
        /// </summary>
        public void MarkAsSubmitted(List<VehicleInspection> vehicleInspectionList)
        {
            VehicleInspectionPersist persist = new VehicleInspectionPersist(CurrentUser);
            persist.MarkAsSubmitted(vehicleInspectionList);
        }

        /// <summary>
        /// Only submitted inspections older than cutoffDate are deleted; unsubmitted ones are kept.
        /// </summary>
        public void PurgeOldRecords(DateTime cutoffDate)
        {
            VehicleInspectionPersist persist = new VehicleInspectionPersist(CurrentUser);
            persist.PurgeOldRecords(cutoffDate);
        }

        public VehicleInspection FetchRecentTractorInspectionForCurrentUser(EobrConfiguration eobr)
        {
            VehicleInspectionPersist persist = new VehicleInspectionPersist(CurrentUser);
            // eobr must not be null, because its SerialNumber is read before the query runs; the
            // lookup is limited to CurrentUser's inspections.
            return persist.FetchTractorForUser(this.CurrentUser, eobr.SerialNumber);
        }

        public VehicleInspection FetchRecentTrailerInspectionForCurrentUser(string trailerNumber)
        {
            VehicleInspectionPersist persist = new VehicleInspectionPersist(CurrentUser);
            return persist.FetchTrailerForUser(this.CurrentUser, trailerNumber);
        }
    }
}
