using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.ModulesFramework;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins
{
    /// <summary>
    /// Creates the view's adapters of a CPU's user management settings (local and central user
    /// management ...), each over the business-logic adapter the CPU's user management command
    /// handler gives.
    /// </summary>
    internal class UmcUIAdaptersFactory : IUmcUIAdaptersFactory
    {
        private readonly IConfigBase m_CpuCommon;
        private readonly IDictionary<string, IPropertyAdapter> m_BLPropertyAdapters;

        internal UmcUIAdaptersFactory(IConfigBase cpuCommon)
        {
            m_CpuCommon = cpuCommon;
            IUmcCommandHandlerFactory commandHandlerFactory = cpuCommon.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IUmcCommandHandlerFactory>();
            m_BLPropertyAdapters = commandHandlerFactory?.Create(cpuCommon.CoreObject)?.GetProperties() ?? new Dictionary<string, IPropertyAdapter>();
        }

        public IPropertyAdapter Create(string propertyName)
        {
            return m_BLPropertyAdapters.TryGetValue(propertyName, out IPropertyAdapter blAdapter)
                ? new CommandHandlerUIAdapter(m_CpuCommon.CoreObject, propertyName, blAdapter, new[] { blAdapter })
                : null;
        }
    }
}
