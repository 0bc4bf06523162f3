/*
 * Declares a subnet-wide watchdog factor adaptation returning a bool, and exposes a read-only
 * sequence of IAutomaticAdaptedWatchdogDto for the devices whose factor changed.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.AutomaticWatchdogAdaption
{
    internal interface IDoAdaptWatchdogFactor
    {
        bool AdaptWatchdogfactor(ICoreObject subnet);
        IEnumerable<IAutomaticAdaptedWatchdogDto> DevicesWithChangedWatchdogFactor { get; }
    }
}
