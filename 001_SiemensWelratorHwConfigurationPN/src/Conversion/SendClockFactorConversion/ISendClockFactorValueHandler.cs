/*
 * Declares a send clock factor check over the interface connectors of an interface submodule,
 * using a basics facade and returning a long.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Conversion.SendClockFactorConversion
{
    internal interface ISendClockFactorValueHandler
    {
        long CheckSendClockFactorOnInterfaceConnectors(IHwcnBasicsFacade basicsFacade, ICoreObject interfaceSubmodule);
    }
}
