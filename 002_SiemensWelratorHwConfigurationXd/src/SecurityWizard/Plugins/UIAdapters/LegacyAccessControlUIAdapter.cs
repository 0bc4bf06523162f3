using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.ModulesFramework;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins
{
    /// <summary>
    /// The view's adapter of whether the legacy access control (by access level) is on as well (the CPU's "EnableLegacyAccessControlViaAccessLevel").
    /// </summary>
    internal class LegacyAccessControlUIAdapter : CommandHandlerUIAdapter
    {
        internal LegacyAccessControlUIAdapter(ICoreObject cpuCommon, IPropertyAdapter blAdapter, IAccessControlConfigCommandHandler commandHandler)
            : base(cpuCommon, "EnableLegacyAccessControlViaAccessLevel", blAdapter, new[] { blAdapter })
        {
            CommandHandler = commandHandler;
        }

        /// <summary>The handler the setting's business-logic adapter comes from.</summary>
        internal IAccessControlConfigCommandHandler CommandHandler { get; }
    }
}
