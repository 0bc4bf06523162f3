/*
 * Declares two ways to wrap an IO connector as an IStation, the second for IePb links.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.UpdateTimeCommand
{
    internal interface IStationFactory
    {
        IStation Create(ICoreObject ioConnector);
        IStation CreateIepbLink(ICoreObject ioConnector);
    }
}
