/*
 * Exposes the UMC server id as a string property adapter bound to the CPU's core object. It is
 * enabled according to the central user configuration flag.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    using System.Collections.Generic;
    using global::Siemens.Automation.Basics.DataBinding;
    using global::Siemens.Welrator.HwConfiguration.Basics.Basics;
    using global::Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

    internal class UmcServerIdBLAdapter : IUmcBlAdapter
    {
        private readonly IUmcDataAccess m_UmcConfigurationDataAccess;

        internal UmcServerIdBLAdapter(IUmcDataAccess umcConfigurationDataAccess)
        {
            this.m_UmcConfigurationDataAccess = umcConfigurationDataAccess;
        }

        /// <summary>
        /// Both UmcServerID and UmcConnectionState are observed, though the value is still only the
        /// server id. Enable is taken from GlobalUserConfiguration once, when the adapter is built.
        /// </summary>
        IPropertyAdapter IUmcBlAdapter.GetPropertyAdapter(string propertyName, IConfigObject cpuCommonModule)
        {
#pragma warning disable CA2000
            var adapter = new ThinPropertyAdapter(this, cpuCommonModule.ConfigObject.CoreObject)
            {
                PropertyName = propertyName,
                PropertyType = typeof(string),
                GetHandler =
                    this.GetUmcServerId,
                AttributesToObserve = new List<string>
                {
                    "UmcServerID",
                    "UmcConnectionState"
                },
                Enable = this.m_UmcConfigurationDataAccess.GlobalUserConfiguration
            };
#pragma warning restore CA2000
            return adapter;
        }

        /// <summary>
        /// The adapter argument is ignored. A failed attribute read gives empty text.
        /// </summary>
        private object GetUmcServerId(PropertyAdapterBase adapter)
        {
            return this.m_UmcConfigurationDataAccess.ServerId;
        }
    }
}
