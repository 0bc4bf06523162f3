/*
 * Serves the trusted certificate ids of the user management server as a string property adapter.
 * Reads and writes go straight to IUmcDataAccess, with no caching in between. The adapter is
 * enabled only when global user configuration is on at the moment it is built.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    using System.Collections.Generic;
    using global::Siemens.Automation.Basics.DataBinding;
    using global::Siemens.Welrator.HwConfiguration.Basics.Basics;
    using global::Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

    /// <summary>
    /// The adapter of the certificates trusted for the user management server (their ids, separated
    /// by ';'); it can be changed while the central user management is on.
    /// </summary>
    internal class UmcTrustedCertificateIdBlAdapter : IUmcBlAdapter
    {
        private readonly IUmcDataAccess m_UmcConfigurationDataAccess;

        internal UmcTrustedCertificateIdBlAdapter(IUmcDataAccess umcConfigurationDataAccess)
        {
            this.m_UmcConfigurationDataAccess = umcConfigurationDataAccess;
        }

        IPropertyAdapter IUmcBlAdapter.GetPropertyAdapter(string propertyName, IConfigObject cpuCommonModule)
        {
            // Enable is copied from GlobalUserConfiguration once, when the adapter is built, not
            // on each read; the adapter observes changes to both the ids and the connection state.
            // The adapter's object is the core object under the common module, so cpuCommonModule
            // must not be null.
            return new ThinPropertyAdapter(this, cpuCommonModule.ConfigObject.CoreObject)
            {
                PropertyName = propertyName,
                PropertyType = typeof(string),
                GetHandler = this.GetUmcTrustedCertificateIds,
                SetHandler = this.SetUmcTrustedCertificateIds,
                AttributesToObserve = new List<string>
                {
                    "UmcTrustedCertificateIds",
                    "UmcConnectionState"
                },
                Enable = this.m_UmcConfigurationDataAccess.GlobalUserConfiguration
            };
        }

        private object GetUmcTrustedCertificateIds(PropertyAdapterBase adapter)
        {
            return this.m_UmcConfigurationDataAccess.UmcTrustedCertificateIds;
        }

        private void SetUmcTrustedCertificateIds(PropertyAdapterBase adapter, object propertyValue)
        {
            // A null or non-string value is stored as an empty string, so this setter never writes
            // null into the setting.
            this.m_UmcConfigurationDataAccess.UmcTrustedCertificateIds = propertyValue as string ?? string.Empty;
        }
    }
}
