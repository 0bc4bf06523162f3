/*
 * Builds a boolean property adapter whose value is the role's IsOpcUaServerGdsPushEnable flag,
 * bound to the CPU's core object. Only a get handler is supplied: no set handler, observed
 * attributes or description provider.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.BLPropertyAdapter
{
    internal class OpcUaServerGdsPushAdapter
    {
        private readonly IOpcUaServerGdsPushRole m_OpcUaEnableServerGlobalDiscoveryPushRole;
        private readonly ICoreObject m_CpuCommonModule;

        public OpcUaServerGdsPushAdapter(
            IOpcUaServerGdsPushRole opcUaEnableServerGlobalDiscoveryPushRole, IConfigObject cpuCommonModule)
        {
            m_OpcUaEnableServerGlobalDiscoveryPushRole = opcUaEnableServerGlobalDiscoveryPushRole;
            this.m_CpuCommonModule = cpuCommonModule.ConfigObject.CoreObject;
        }

        public Automation.Basics.DataBinding.IPropertyAdapter GetPropertyAdapter(string propertyName)
        {
            // Each call creates a new adapter, and its value is read from the role on every get.
            return new ThinPropertyAdapter(this, m_CpuCommonModule)
            {
                PropertyName = propertyName,
                PropertyType = typeof(bool),
                GetHandler = this.GetDialougeState,
            };
        }

        private object GetDialougeState(PropertyAdapterBase propertyAdapter)
        {
            // Returns the role's current flag directly, without any conversion.
            return m_OpcUaEnableServerGlobalDiscoveryPushRole.IsOpcUaServerGdsPushEnable;
        }
    }
}
