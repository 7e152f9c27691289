/*
 * Gives callers one method per operation on unassigned failure periods. Each call builds a new
 * UnassignedEobrFailurePeriodPersist for the current user and delegates to it, so no state is kept
 * between calls.
 */
using System;
using System.Collections.Generic;

using QUADETOR.UI.Controller.DataAccess.DB;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller.Share;

namespace QUADETOR.UI.Controller.DataAccess
{
    /// <summary>
    /// This class is the public access to perform UnassignedEobrFailurePeriod operations.
    /// </summary>
    public class UnassignedEobrFailurePeriodFacade : FacadeBase
    {
        public UnassignedEobrFailurePeriodFacade(User user) : base(user){ }

        /// <summary>
        /// Returns the persist's FetchList result, while FetchUnsubmitted uses the persist's own
        /// unsubmitted query plus its related-data step.
        /// </summary>
        public List<UnassignedEobrFailurePeriod> Fetch()
        {
            UnassignedEobrFailurePeriodPersist persist = new UnassignedEobrFailurePeriodPersist(this.CurrentUser);

            // fetch the list
            List<UnassignedEobrFailurePeriod> unassignedFailureList = persist.FetchList();

            return unassignedFailureList;
        }


        public List<UnassignedEobrFailurePeriod> FetchUnsubmitted()
        {
            UnassignedEobrFailurePeriodPersist persist = new UnassignedEobrFailurePeriodPersist(this.CurrentUser);

            // fetch the list
            List<UnassignedEobrFailurePeriod> unassignedFailureList = persist.FetchAllUnsubmitted();

            return unassignedFailureList;
        }


        /// <summary>
        /// One persist instance saves every period in list order; an empty list saves nothing and a
        /// null list throws at the foreach.
        /// </summary>
        public void Save(List<UnassignedEobrFailurePeriod> periodList)
        {
            UnassignedEobrFailurePeriodPersist persist = new UnassignedEobrFailurePeriodPersist(this.CurrentUser);

            foreach (UnassignedEobrFailurePeriod period in periodList)
            {
                persist.Save(period);
            }
        }

        public void MarkAsSubmitted(List<UnassignedEobrFailurePeriod> periodList)
        {
            UnassignedEobrFailurePeriodPersist persist = new UnassignedEobrFailurePeriodPersist(this.CurrentUser);
            persist.MarkAsSubmitted(periodList);
        }


        public void Delete(UnassignedEobrFailurePeriod period)
        {
            UnassignedEobrFailurePeriodPersist persist = new UnassignedEobrFailurePeriodPersist(this.CurrentUser);

            persist.Delete(period);
        }

        /// <summary>
        /// Removes only submitted periods that started before cutoffDate.
        /// </summary>
        public void PurgeOldRecords(DateTime cutoffDate)
        {
            UnassignedEobrFailurePeriodPersist persist = new UnassignedEobrFailurePeriodPersist(this.CurrentUser);
            persist.PurgeOldRecords(cutoffDate);
        }

    }
}
