/*
 * Exposes the UMC server address as a string property adapter bound to the CPU's core object. It
 * is enabled according to the central user configuration flag.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    using System.Collections.Generic;
    using global::Siemens.Automation.Basics.DataBinding;
    using global::Siemens.Welrator.HwConfiguration.Basics.Basics;
    using global::Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

    internal class UmcServerAddressBLAdapter : IUmcBlAdapter
    {
        private readonly IUmcDataAccess m_UmcConfigurationDataAccess;

        internal UmcServerAddressBLAdapter(IUmcDataAccess umcConfigurationDataAccess)
        {
            this.m_UmcConfigurationDataAccess = umcConfigurationDataAccess;
        }

        /// <summary>
        /// Enable is read from GlobalUserConfiguration once, when the adapter is built, and this
        /// code does not recompute it. Only UmcServerAddress is observed.
        /// </summary>
        IPropertyAdapter IUmcBlAdapter.GetPropertyAdapter(string propertyName, IConfigObject cpuCommonModule)
        {
#pragma warning disable CA2000
            var adapter = new ThinPropertyAdapter(this, cpuCommonModule.ConfigObject.CoreObject)
            {
                PropertyName = propertyName,
                PropertyType = typeof(string),
                GetHandler =
                    this.GetUmcServerAddress,
                AttributesToObserve = new List<string>
                {
                    "UmcServerAddress"
                },
                Enable = this.m_UmcConfigurationDataAccess.GlobalUserConfiguration
            };

#pragma warning restore CA2000
            return adapter;
        }

        /// <summary>
        /// The adapter argument is ignored. A failed attribute read gives empty text.
        /// </summary>
        private object GetUmcServerAddress(PropertyAdapterBase adapter)
        {
            return this.m_UmcConfigurationDataAccess.ServerAddress;
        }
    }
}
