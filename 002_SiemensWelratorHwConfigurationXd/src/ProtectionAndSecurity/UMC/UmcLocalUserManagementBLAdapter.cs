/*
 * Exposes the local user configuration flag as a bool property adapter bound to the CPU's core
 * object. It sets a get handler and no set handler.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    using System.Collections.Generic;
    using global::Siemens.Automation.Basics.DataBinding;
    using global::Siemens.Welrator.HwConfiguration.Basics.Basics;
    using global::Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

    internal class UmcLocalUserManagementBLAdapter : IUmcBlAdapter
    {
        private readonly IUmcDataAccess m_UmcConfigurationDataAccess;

        internal UmcLocalUserManagementBLAdapter(IUmcDataAccess umcConfigurationDataAccess)
        {
            this.m_UmcConfigurationDataAccess = umcConfigurationDataAccess;
        }

        /// <summary>
        /// cpuCommonModule only supplies the core object, and the value comes from the shared data
        /// access. Only the LocalUserConfiguration attribute is observed, so the account-locking
        /// attributes written alongside it are not watched here.
        /// </summary>
        IPropertyAdapter IUmcBlAdapter.GetPropertyAdapter(string propertyName, IConfigObject cpuCommonModule)
        {
#pragma warning disable CA2000
            var adapter = new ThinPropertyAdapter(this, cpuCommonModule.ConfigObject.CoreObject)
            {
                PropertyName = propertyName,
                PropertyType = typeof(bool),
                GetHandler =
                    this.GetUmcLocalUserManagement,
                AttributesToObserve = new List<string>
                                          {
                                              "LocalUserConfiguration"
                                          },
            };
#pragma warning restore CA2000
            return adapter;
        }

        /// <summary>
        /// The adapter argument is ignored. A failed attribute read gives false.
        /// </summary>
        private object GetUmcLocalUserManagement(PropertyAdapterBase adapter)
        {
            return this.m_UmcConfigurationDataAccess.LocalUserConfiguration;
        }
    }
}
