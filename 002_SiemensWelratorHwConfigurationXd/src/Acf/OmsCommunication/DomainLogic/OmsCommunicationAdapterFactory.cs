/*
 * Maps a property name to a freshly built property adapter for one CPU core object and
 * communication role. Each call constructs a new domain adapter class and immediately asks it for
 * its ThinPropertyAdapter, so nothing is reused between calls.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DomainLogic.BLPropertyAdapters;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DomainLogic
{
    /// <summary>
    /// This class creates the OmsCommunication property adapters
    /// </summary>
    internal class OmsCommunicationAdapterFactory : IOmsCommunicationAdapterFactory
    {
        #region Private Members
        private readonly ICoreObject m_CoreObject;
        private readonly IOMSCommunicationRole m_CommunicationRole;
        #endregion

        #region Public Members

        internal OmsCommunicationAdapterFactory(ICoreObject coreObject, IOMSCommunicationRole communicationRole)
        {
            m_CoreObject = coreObject;
            m_CommunicationRole = communicationRole;
        }

        #endregion

        #region IOmsCommunicationAdapterFactory Members

        IPropertyAdapter? IOmsCommunicationAdapterFactory.GetPropertyAdapter(string propertyName)
        {
            // Matching is exact and case-sensitive on four names. Any other name, including one
            // that differs only in case, returns null, which OmsCommunicationPropertyContainer
            // drops from its result.
            switch (propertyName)
            {
                case "OmsCertificateId":
                    return new OmsCertificateIdPropertyAdapter(m_CommunicationRole, m_CoreObject).GetPropertyAdapter(propertyName);

                case "OmsCommunicationMode":
                    return new OmsCommunicationModePropertyAdapter(m_CommunicationRole, m_CoreObject).GetPropertyAdapter(propertyName);
                case "UsesOnlyOMSoverTLSCommunications":
                    return new UsesOnlyOmsOverTlsCommunicationsAdapter(m_CommunicationRole, m_CoreObject).GetPropertyAdapter(propertyName);
                // The master secret adapter is the only one here that gets no role; it queries the
                // core object itself.
                case "IsMasterSecretConfigured":
                    return new MasterSecretConfiguredPropertyAdapter(m_CoreObject).GetPropertyAdapter(propertyName);
                default:
                    return null;
            }
        }
        #endregion
    }
}
