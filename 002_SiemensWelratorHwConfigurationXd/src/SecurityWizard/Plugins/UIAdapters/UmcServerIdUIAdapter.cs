using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.ModulesFramework;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins
{
    /// <summary>
    /// The view's adapter of the id of the user management server.
    /// </summary>
    internal class UmcServerIdUIAdapter : CommandHandlerUIAdapter
    {
        internal UmcServerIdUIAdapter(ICoreObject cpuCommon, string propertyName, IUmcCommandHandler commandHandler, IPropertyAdapter blAdapter, IEnumerable<IPropertyAdapter> dependentPropertyAdapters)
            : base(cpuCommon, propertyName, blAdapter, dependentPropertyAdapters)
        {
            CommandHandler = commandHandler;
        }

        /// <summary>The handler the setting's business-logic adapter comes from.</summary>
        internal IUmcCommandHandler CommandHandler { get; }
    }
}
