using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller.DataAccess.DB;
using QUADETOR.UI.Controller.Share;
using System;
using System.Collections.Generic;

namespace QUADETOR.UI.Controller.DataAccess
{
    /// <summary>
    /// Facade for UnassignedDrivingPeriod class
    /// </summary>
    public class UnassignedDrivingPeriodFacade : FacadeBase
    {
        /// <summary>
        /// Constructor for facade
        /// </summary>
        /// <param name="user"> An instance of a User object used to identify
        /// privileges associated with this access</param>
        public UnassignedDrivingPeriodFacade(User user) : base(user) {}

        /// <summary>
        /// Load all UnassignedDrivingPeriods
        /// </summary>
        /// <returns>List of all UnassignedDrivingPeriods</returns>
        public List<UnassignedDrivingPeriod> Fetch()
        {
            // Every method creates a new persist object tied to the current user, so no database
            // state carries over between calls.
            UnassignedDrivingPeriodPersist db = new UnassignedDrivingPeriodPersist(this.CurrentUser);
            return db.FetchList();
        }

        /// <summary>
        /// Fetches Unsubmitted records
        /// </summary>
        /// <returns>List of UnassignedDrivingPeriod objects</returns>
        public List<UnassignedDrivingPeriod> FetchUnsubmitted()
        {
            UnassignedDrivingPeriodPersist db = new UnassignedDrivingPeriodPersist(this.CurrentUser);
            return db.FetchAllUnsubmitted();
        }

        /// <summary>
        /// Fetches unsubmitted UnassignedDrivingPeriods by date
        /// </summary>
        /// <returns>List of UnassignedDrivingPeriod objects</returns>
        public List<UnassignedDrivingPeriod> FetchUnsubmittedByDate(DateTime date)
        {
            UnassignedDrivingPeriodPersist db = new UnassignedDrivingPeriodPersist(this.CurrentUser);
            return db.FetchUnsubmittedByDate(date);
        }

        /// <summary>
        /// Saves changes to the list UnassignedDrivingPeriod
        /// </summary>
        /// <param name="periodList">the list of UnassignedDrivingPeriod</param>
        public void Save(List<UnassignedDrivingPeriod> periodList)
        {
            // One persist object is reused for all the saves, each period in its own call; if one
            // save throws, the periods before it are already stored.
            UnassignedDrivingPeriodPersist db = new UnassignedDrivingPeriodPersist(this.CurrentUser);
            foreach (UnassignedDrivingPeriod period in periodList)
            {
                db.Save(period);
            }
        }

        /// <summary>
        /// Marks a list of UnassignedDrivingPeriods as submitted
        /// <param name="periodList">The UnassignedDrivingPeriods to mark</param>
        /// </summary>
        public void MarkAsSubmitted(List<UnassignedDrivingPeriod> periodList)
        {
            UnassignedDrivingPeriodPersist db = new UnassignedDrivingPeriodPersist(this.CurrentUser);
            // Marks the whole list as sent in one call to the persist layer.
            db.MarkAsSubmitted(periodList);
        }

        /// <summary>
        /// Passes the period to the persist layer to be recorded as claimed.
        /// </summary>
        public void MarkAsClaimed(UnassignedDrivingPeriod period)
        {
            UnassignedDrivingPeriodPersist db = new UnassignedDrivingPeriodPersist(this.CurrentUser);
            db.MarkAsClaimed(period);
        }

        /// <summary>
        /// Deletes a record
        /// <param name="period">The UnassignedDrivingPeriod to delete</param>
        /// </summary>
        public void Delete(UnassignedDrivingPeriod period)
        {
            UnassignedDrivingPeriodPersist db = new UnassignedDrivingPeriodPersist(this.CurrentUser);
            db.Delete(period);
        }

        /// <summary>
        /// Purges old records
        /// </summary>
        /// <param name="cutoffDate">oldest date to keep</param>
        public void PurgeOldRecords(DateTime cutoffDate)
        {
            UnassignedDrivingPeriodPersist db = new UnassignedDrivingPeriodPersist(this.CurrentUser);
            // cutoffDate is the oldest date kept; which rows are removed depends on the purge
            // command of UnassignedDrivingPeriodPersist.
            db.PurgeOldRecords(cutoffDate);
        }
    }
}
