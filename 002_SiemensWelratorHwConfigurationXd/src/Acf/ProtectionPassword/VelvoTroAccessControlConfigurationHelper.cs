using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.Openness;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword
{
    /// <summary>
    /// Offers a PLC's access control configuration to openness: the CPU common module's attribute
    /// "AccessControlAtRuntime" (0: no access control, 1: access control supplementing the protection levels),
    /// under the name asked for and with the given priority.
    /// </summary>
    internal class VelvoTroAccessControlConfigurationHelper
    {
        private const string c_AccessControlAtRuntime = "AccessControlAtRuntime";
        private readonly IConfigObject m_CpuCommonModule;

        internal VelvoTroAccessControlConfigurationHelper(IConfigObject cpuCommonModule)
        {
            m_CpuCommonModule = cpuCommonModule;
        }

        internal IPropertyAdapter GetPropertyAdapter(string propertyName, int priority)
        {
            var adapter = new ThinPropertyAdapter(this, m_CpuCommonModule.ConfigObject.CoreObject)
            {
                PropertyName = propertyName,
                PropertyType = typeof(int),
                GetHandler = adapterBase => m_CpuCommonModule.AttributeAccess.GetAnyAttribute<int>(c_AccessControlAtRuntime, new AttributeAccessCode(), 0),
                SetHandler = (adapterBase, value) => m_CpuCommonModule.AttributeAccess.SetAnyAttribute(c_AccessControlAtRuntime, System.Convert.ToInt32(value)),
                AttributesToObserve = new[] { c_AccessControlAtRuntime }
            };
            return new PriorityProviderPropertyAdapterWrapper(adapter, priority);
        }
    }
}
