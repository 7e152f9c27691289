/*
 * Gives the controllers one entry point for compliance-date storage; each call builds a fresh
 * LogCheckerComplianceDatesPersist with CurrentUser and forwards the work to it.
 */
using System.Collections.Generic;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller.DataAccess.DB;
using QUADETOR.UI.Controller.Share;

namespace QUADETOR.UI.Controller.DataAccess
{
    /// <summary>
    /// Declares no constructor, so only the parameterless FacadeBase constructor applies and
    /// CurrentUser stays null unless a subclass sets it.
    /// </summary>
    public class LogCheckerComplianceDatesFacade: FacadeBase
    {
        /// <summary>
        /// Saves the items one at a time, in list order, through one persist instance; a null list
        /// throws NullReferenceException at the foreach.
        /// </summary>
        public void Save(List<LogCheckerComplianceDates> complianceDates)
        {
            LogCheckerComplianceDatesPersist dao = new LogCheckerComplianceDatesPersist(CurrentUser);
            foreach (LogCheckerComplianceDates bucket in complianceDates)
            {
                dao.Save(bucket);
            }
        }

        public LogCheckerComplianceDates FetchMostRecentComplianceDate()
        {
            LogCheckerComplianceDatesPersist dao = new LogCheckerComplianceDatesPersist(CurrentUser);
            return dao.FetchMostRecentComplianceDate();
        }
        
        public LogCheckerComplianceDates FetchLogCheckerComplianceDatesByEnum(int complianceDatesType)
        {
            LogCheckerComplianceDatesPersist dao = new LogCheckerComplianceDatesPersist(CurrentUser);
            return dao.FetchLogCheckerComplianceDatesByEnum(complianceDatesType);
        }

    }
}
