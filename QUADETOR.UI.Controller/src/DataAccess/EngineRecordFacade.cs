using System;
using System.Collections.Generic;

using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.DataAccess.DB;
using QUADETOR.Shared.ProxyData;


namespace QUADETOR.UI.Controller.DataAccess
{
    /// <summary>
    /// This class is the public access to perform EngineRecord operations.
    /// </summary>
    public class EngineRecordFacade : FacadeBase
    {
        public EngineRecordFacade(User user) : base(user){ }

        /// <summary>
        /// Save an EngineRecord.  This method will do a detect whether it is an add or an update.
        /// </summary>
        public void Save(string eobrSerialNumber, EngineRecord engineRecord)
        {
            // The persist instance holds the serial number, but the stored serial number comes
            // from engineRecord.
            EngineRecordPersist persist = new EngineRecordPersist(eobrSerialNumber);

            persist.Save(engineRecord);
        }


        public List<EngineRecord> FetchAllUnsubmitted()
        {
            // No serial number is needed here. This returns unsent rows for every recorder, and
            // may return null if the fetch failed.
            EngineRecordPersist persist = new EngineRecordPersist();

            return persist.FetchAllUnsubmitted();
        }

        public void MarkAsSubmitted(List<EngineRecord> engineRecordList)
        {
            EngineRecordPersist persist = new EngineRecordPersist();
            persist.MarkAsSubmitted(engineRecordList);
        }

        public void PurgeOldRecords(DateTime cutoffDate)
        {
            // Only submitted rows recorded before cutoffDate are removed.
            EngineRecordPersist persist = new EngineRecordPersist();
            persist.PurgeOldRecords(cutoffDate);
        }


        /// <summary>
        /// Returns null when there is no reading for this recorder.
        /// </summary>
        public EngineRecord FetchMostRecent(string eobrSerialNumber)
        {
            EngineRecordPersist persist = new EngineRecordPersist(eobrSerialNumber);
            EngineRecord record = persist.FetchMostRecentEngineRecord();

            return record;
        }


    }
}
