/*
 * Declares a strategy that returns the greatest selected pip of a station as an int.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.UpdateTimeCommand
{
    internal interface IGreatestSelectedPipFinderStrategy
    {
        int FindGreatestPip(ICoreObject station);
    }
}
