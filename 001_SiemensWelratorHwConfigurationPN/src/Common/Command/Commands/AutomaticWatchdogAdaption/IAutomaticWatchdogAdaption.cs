/*
 * Declares one adaptation step for an IO device using an extended watchdog factor role, returning
 * a bool, plus a settable Adapted flag kept on the implementing object.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.AutomaticWatchdogAdaption
{
    internal interface IAutomaticWatchdogAdaption
    {
        bool Adapt(ICoreObject ioDevice, IWatchdogFactorConsistencyRoleExtended watchdogFactorRole);
        bool Adapted { get; set; }
    }
}
