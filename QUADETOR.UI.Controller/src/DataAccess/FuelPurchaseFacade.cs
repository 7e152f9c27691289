using System;
using System.Collections.Generic;

using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.DataAccess.DB;
using QUADETOR.Shared.ProxyData;

namespace QUADETOR.UI.Controller.DataAccess
{
    /// <summary>
    /// Facade for FuelPurchase
    /// </summary>
    public class FuelPurchaseFacade : FacadeBase
    {
        /// <summary>
        /// Constructor
        /// <param name="user">An instance of a User object used to identify
        /// privileges associated with this access</param>
        /// </summary>
        public FuelPurchaseFacade(User user) : base(user) { }

        /// <summary>
        /// Fetches Unsubmitted fuel purchases
        /// </summary>
        /// <returns>List of FuelPurchase objects</returns>
        public List<FuelPurchase> FetchAllUnsubmitted()
        {
            // Each call builds a new persist object, so nothing is shared between calls.
            FuelPurchasePersist db = new FuelPurchasePersist();
            // May return null when the fetch fails, so callers must check it.
            return db.FetchAllUnsubmitted();
        }

        /// <summary>
        /// Saves changes to the FuelPurchase
        /// </summary>
        /// <param name="purchase">The FuelPurchase to save</param>
        public void Save(FuelPurchase purchase)
        {
            FuelPurchasePersist db = new FuelPurchasePersist();
            db.Save(purchase);
        }

        /// <summary>
        /// Marks a list of fuel purchases as submitted
        /// </summary>
        /// <param name="fuelPurchaseList">List of FuelPurchase objects</param>
        public void MarkAsSubmitted(List<FuelPurchase> fuelPurchaseList)
        {
            FuelPurchasePersist db = new FuelPurchasePersist();
            // Items are marked one by one, so a failure part-way through leaves the list only
            // partly marked.
            db.MarkAsSubmitted(fuelPurchaseList);
        }

        /// <summary>
        /// Purges old records
        /// </summary>
        /// <param name="cutoffDate">oldest date to keep</param>
        public void PurgeOldRecords(DateTime cutoffDate)
        {
            FuelPurchasePersist db = new FuelPurchasePersist();
            // Only submitted rows older than cutoffDate are deleted; unsent rows are always kept.
            db.PurgeOldRecords(cutoffDate);
        }
    }
}
