/*
 * Exposes the central user configuration flag as a bool property adapter bound to the CPU's core
 * object. It sets a get handler and no set handler.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    using System.Collections.Generic;
    using global::Siemens.Automation.Basics.DataBinding;
    using global::Siemens.Welrator.HwConfiguration.Basics.Basics;
    using global::Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using global::Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;

    internal class UmcGlobalUserManagementBLAdapter : IUmcBlAdapter
    {
        private readonly IUmcDataAccess m_UmcConfigurationDataAccess;

        internal UmcGlobalUserManagementBLAdapter(IUmcDataAccess umcConfigurationDataAccess)
        {
            this.m_UmcConfigurationDataAccess = umcConfigurationDataAccess;
        }

        /// <summary>
        /// cpuCommonModule only supplies the core object. The value comes from the data access
        /// given at construction. The adapter observes CentralUserConfiguration, the attribute
        /// behind GlobalUserConfiguration.
        /// </summary>
        IPropertyAdapter IUmcBlAdapter.GetPropertyAdapter(string propertyName, IConfigObject cpuCommonModule)
        {
#pragma warning disable CA2000
            var adapter = new ThinPropertyAdapter(this, cpuCommonModule.ConfigObject.CoreObject)
            {
                PropertyName = propertyName,
                PropertyType = typeof(bool),
                GetHandler =
                    this
                        .GetGlobalUserManagement,
                AttributesToObserve = new List<string>
                {
                    "CentralUserConfiguration"
                },
            };
#pragma warning restore CA2000
            return adapter;
        }

        /// <summary>
        /// The adapter argument is ignored. A failed attribute read gives false.
        /// </summary>
        private object GetGlobalUserManagement(PropertyAdapterBase adapter)
        {
            return this.m_UmcConfigurationDataAccess.GlobalUserConfiguration;
        }
    }
}
