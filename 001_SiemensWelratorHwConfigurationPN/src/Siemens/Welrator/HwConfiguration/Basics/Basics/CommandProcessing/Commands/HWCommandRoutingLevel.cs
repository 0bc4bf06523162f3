using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.CommandProcessing.Commands
{
    /// <summary>
    /// The levels at which the hardware configuration's views register their command targets with the command router.
    /// </summary>
    public static class HWCommandRoutingLevel
    {
        /// <summary>The commands reach the target while the window it shows in (e.g. a property view's grid) has the focus.</summary>
        public const CommandRoutingLevel WithinCurrentWindow = CommandRoutingLevel.Dialog;
    }
}
