using System.Collections.Generic;
using QUADETOR.UI.Controller.DataAccess.DB;
using QUADETOR.Shared.ProxyData;

namespace QUADETOR.UI.Controller.DataAccess
{
    /// <summary>
    /// Entry point for recorder-unit settings. Fetch and Save build a persist scoped to one serial
    /// number. The list and submit methods use an unscoped persist that covers every unit.
    /// </summary>
    public class EobrConfigurationFacade : FacadeBase
    {
        public EobrConfigurationFacade(Share.User user)
            : base(user)
        {
        }

        /// <summary>
        /// Fetch the persisted eobr configuration from the device for the provided eobr.
        /// </summary>
        /// <param name="eobrSerialNumber">The serial number of the eobr for which to return the eobr data.</param>
        /// <returns>The persisted eobr configuration from the device for the provided eobr.</returns>
        public EobrConfiguration Fetch(string eobrSerialNumber)
        {
            EobrConfigurationPersist persist = new EobrConfigurationPersist(eobrSerialNumber);
            List<EobrConfiguration> eobrList = persist.FetchList();

            if (eobrList.Count > 0)
            {
                return eobrList[0];
            }

            return null;
        }

        /// <summary>
        /// Save the eobr configuration for the specified serial number.
        /// </summary>
        /// <param name="eobrSerialNumber">The serial number of the eobr that must have its configuration updated.</param>
        /// <param name="EobrConfiguration">The new configuration to save.</param>
        public void Save(string eobrSerialNumber, EobrConfiguration EobrConfiguration)
        {
            EobrConfigurationPersist persist = new EobrConfigurationPersist(eobrSerialNumber);

            persist.Save(EobrConfiguration);
        }

        /// <summary>
        /// Retrieve a list of all unsubmitted EOBR configurations from the device.
        /// </summary>
        /// <returns>The list of EOBR configurations.</returns>
        public List<EobrConfiguration> FetchAllUnsubmitted()
        {
            EobrConfigurationPersist persist = new EobrConfigurationPersist();
            return persist.FetchAllUnsubmitted();
        }

        /// <summary>
        /// Retrieve a list of all  EOBR configurations from the device.
        /// </summary>
        /// <returns>The list of EOBR configurations.</returns>
        public List<EobrConfiguration> FetchAll()
        {
            EobrConfigurationPersist persist = new EobrConfigurationPersist();
            return persist.FetchAll();
        }

        /// <summary>
        /// Records the specified eobr configuration as submitted
        /// </summary>
        /// <param name="eobrConfig">The eobr configuration to record as submitted.</param>
        public void MarkAsSubmitted(EobrConfiguration eobrConfig)
        {
            EobrConfigurationPersist persist = new EobrConfigurationPersist();
            persist.MarkAsSubmitted(eobrConfig);
        }

    }
}
