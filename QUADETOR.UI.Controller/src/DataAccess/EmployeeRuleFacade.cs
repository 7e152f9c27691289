/*
 * Loads and saves the current user's EmployeeRule by creating an EmployeeRulePersist bound to that
 * user for each call. No state is kept between calls.
 */
using QUADETOR.UI.Controller.DataAccess.DB;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.Utility;


using QUADETOR.Shared.ProxyData;
using QUADETOR.Shared.ProxyData.Utility;


namespace QUADETOR.UI.Controller.DataAccess
{
    /// <summary>
    /// enables proxy EmployeeRule factory calls for a specific user
    /// </summary>
    public class EmployeeRuleFacade : FacadeBase
    {
        public EmployeeRuleFacade(User user)
            : base(user)
        { }

        #region Fetch EmployeeRule

        public EmployeeRule FetchForUser()
        {
            EmployeeRulePersist persist = new EmployeeRulePersist(CurrentUser);
            // Returns whatever EmployeeRulePersist finds for the user.
            EmployeeRule returnObject = persist.FetchForUser();

            return returnObject;
        }        

        #endregion

        #region Save EmployeeRule

        /// <summary>
        /// save rules for a user
        /// </summary>
        /// <param name="empRule"></param>
        public void SaveToUser(EmployeeRule empRule)
        {
            EmployeeRulePersist persist = new EmployeeRulePersist(CurrentUser);
            // Uses the persist's own Save, which decides between insert and update.
            persist.Save(empRule);
        }

        #endregion

    }
}
