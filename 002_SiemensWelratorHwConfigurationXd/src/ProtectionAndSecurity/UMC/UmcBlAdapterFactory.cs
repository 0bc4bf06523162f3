/*
 * Maps a UMC property name to the adapter that exposes it. Every adapter shares the data access
 * given to the factory.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{

    internal class UmcBlAdapterFactory : IUmcBlAdapterFactory
    {
        private readonly IUmcDataAccess m_UmcConfigurationDataAccess;

        internal UmcBlAdapterFactory(IUmcDataAccess umcConfigurationDataAccess)
        {
            this.m_UmcConfigurationDataAccess = umcConfigurationDataAccess;
        }

        /// <summary>
        /// Only these six names are recognised, matched exactly and case-sensitively. Any other
        /// name, including null, returns null, so callers have to handle a missing adapter.
        /// CentralUserConfiguration maps to the global user management adapter.
        /// </summary>
        IUmcBlAdapter IUmcBlAdapterFactory.Create(string propertyName)
        {
            switch (propertyName)
            {
                case "CentralUserConfiguration":
                    return new UmcGlobalUserManagementBLAdapter(this.m_UmcConfigurationDataAccess);

                case "LocalUserConfiguration":
                    return new UmcLocalUserManagementBLAdapter(this.m_UmcConfigurationDataAccess);

                case "UmcServerAddress":
                    return new UmcServerAddressBLAdapter(this.m_UmcConfigurationDataAccess);

                case "UmcServerID":
                    return new UmcServerIdBLAdapter(this.m_UmcConfigurationDataAccess);

                case "UmcConnectionState":
                    return new UmcConnectionStateBlProvider(this.m_UmcConfigurationDataAccess);

                case "UmcTrustedCertificateIds":
                    return new UmcTrustedCertificateIdBlAdapter(this.m_UmcConfigurationDataAccess);

                default:
                    return null;
            }
        }
    }
}
