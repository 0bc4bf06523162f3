using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    /// <summary>
    /// The manager of a CPU's user management server settings: the business-logic adapter of each
    /// setting the adapter factory knows, over the CPU common module.
    /// </summary>
    internal class UmcManager : IUmcManager
    {
        /// <summary>The settings, by the names the adapter factory knows them.</summary>
        private static readonly string[] s_Settings =
        {
            "CentralUserConfiguration", "LocalUserConfiguration", "UmcServerAddress", "UmcServerID", "UmcConnectionState", "UmcTrustedCertificateIds"
        };

        private readonly IConfigObject m_CpuCommon;
        private readonly IUmcBlAdapterFactory m_BlAdapterFactory;

        internal UmcManager(IConfigObject cpuCommon, IUmcBlAdapterFactory blAdapterFactory)
        {
            this.m_CpuCommon = cpuCommon;
            this.m_BlAdapterFactory = blAdapterFactory;
        }

        IDictionary<string, IPropertyAdapter> IUmcManager.GetBlPropertyAdapters()
        {
            var adapters = new Dictionary<string, IPropertyAdapter>();
            foreach (string setting in s_Settings)
            {
                adapters[setting] = this.m_BlAdapterFactory.Create(setting).GetPropertyAdapter(setting, this.m_CpuCommon);
            }

            return adapters;
        }
    }
}
