using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.ModulesFramework;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins
{
    /// <summary>
    /// The view's adapter of whether the access to the CPU is controlled at runtime (the CPU's "AccessControlAtRuntime").
    /// </summary>
    internal class AccessControlAtRuntimeUIAdapter : CommandHandlerUIAdapter
    {
        internal AccessControlAtRuntimeUIAdapter(ICoreObject cpuCommon, IPropertyAdapter blAdapter, IAccessControlConfigCommandHandler commandHandler)
            : base(cpuCommon, "AccessControlAtRuntime", blAdapter, new[] { blAdapter })
        {
            CommandHandler = commandHandler;
        }

        /// <summary>The handler the setting's business-logic adapter comes from.</summary>
        internal IAccessControlConfigCommandHandler CommandHandler { get; }
    }
}
