/*
 * Reads and writes company configuration settings, creating a new CompanyPersist for each call;
 * saving first deactivates every stored set of settings and then saves the given one.
 */
using QUADETOR.UI.Controller.DataAccess.DB;
using QUADETOR.Shared.ProxyData;

namespace QUADETOR.UI.Controller.DataAccess
{
  public class CompanyFacade : FacadeBase
  {
    #region Constructors

    public CompanyFacade()
      : base()
    {
    }

    #endregion

    #region Fetch Methods

    /// <summary>
    /// Gets the current company configuration settings
    /// </summary>
    public CompanyConfigSettings Fetch()
    {
      CompanyPersist persist = new CompanyPersist();
      return persist.Fetch();
    }

    #endregion

    #region Update Methods

    public void Save(QUADETOR.Shared.ProxyData.CompanyConfigSettings companyConfigSettings)
    {
      CompanyPersist persist = new CompanyPersist();
      // it is crucial to deactive the rest.
      persist.DeactivateAll();
      // Runs after DeactivateAll so the settings written here are not caught by that deactivation.
      persist.Save(companyConfigSettings);
    }

    #endregion
  }
}
