using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp
{
    /// <summary>
    /// Gives the adapter of the button that opens the dialog to select or add the administrators of
    /// a CPU: the button is enabled while the CPU can be changed.
    /// </summary>
    internal class SelectOrAddUserButtonAdapterProvider : ISelectOrAddUserButtonAdapterProvider
    {
        private readonly ICoreObject m_CpuCommon;
        private readonly IResolver m_Resolver;
        private IPropertyAdapter m_SelectOrAddUserButtonAdapter;

        internal SelectOrAddUserButtonAdapterProvider(ICoreObject cpuCommon, IResolver resolver)
        {
            m_CpuCommon = cpuCommon;
            m_Resolver = resolver;
        }

        /// <summary>Made when first asked for.</summary>
        public IPropertyAdapter SelectOrAddUserButtonAdapter =>
            m_SelectOrAddUserButtonAdapter ?? (m_SelectOrAddUserButtonAdapter = new SimplePropertyAdapter(m_CpuCommon, "SelectOrAddUserButton", typeof(bool))
            {
                Enable = m_CpuCommon != null && !m_CpuCommon.GetConfigObject().IsReadOnly()
            });
    }
}
