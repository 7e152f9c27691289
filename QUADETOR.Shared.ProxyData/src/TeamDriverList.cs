/*
 * Holds the team drivers for a log as an array and answers whether any driver's time window covers
 * a given moment. Add grows the array by copying, and IsTeamDriverPresent reads each TeamDriver's
 * StartTime and EndTime.
 */
namespace QUADETOR.Shared.ProxyData
{
    using System;
    [Serializable]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public class TeamDriverList : ProxyBase
    {
        private TeamDriver[] _teamDrivers;

        public TeamDriver[] TeamDrivers
        {
            get { return this._teamDrivers; }
            set { this._teamDrivers = value; }
        }

        public void Add(TeamDriver driver)
        {
            // A null array becomes a one-element array; otherwise the contents are copied into an
            // ArrayList, extended and copied back, so each Add allocates a new array.
            if (_teamDrivers == null)
            {
                _teamDrivers = new TeamDriver[1] { driver };
            }
            else
            {
                System.Collections.ArrayList list = new System.Collections.ArrayList(_teamDrivers);
                list.Add(driver);
                _teamDrivers = (TeamDriver[])list.ToArray(typeof(TeamDriver));
            }

            return;
        }

        public bool IsEmpty
        {
            get
            {
                return (_teamDrivers == null || _teamDrivers.Length == 0);
            }
        }

        public bool IsTeamDriverPresent(
            DateTime timestamp)
        {
            bool bIsPresent = false;
            if (!IsEmpty)
            {
                foreach (TeamDriver driver in _teamDrivers)
                {
                    // A driver counts when StartTime <= timestamp and either EndTime is MinValue
                    // (open-ended) or timestamp <= EndTime, both ends inclusive; an unset
                    // StartTime is MinValue, so it always passes the first test.
                    if (driver.StartTime.CompareTo(timestamp) <= 0)
                    {
                        if ((driver.EndTime == DateTime.MinValue) ||
                            (timestamp.CompareTo(driver.EndTime) <= 0))
                        {
                            bIsPresent = true;
                        }
                    }
                }
            }

            return bIsPresent;
        }
    }
}
