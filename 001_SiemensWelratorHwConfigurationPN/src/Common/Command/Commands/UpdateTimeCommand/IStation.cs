/*
 * Exposes a station to the update-time command: writable update time and mode, read-only identity
 * and capability flags, its greatest selected pip, and whether any slave is assigned.
 */
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.UpdateTimeCommand
{
    internal interface IStation
    {
        float UpdateTime { get; set; }
        PnUpdateTimeMode UpdateTimeMode { get; set; }
        int Number { get; }
        string Name { get; }
        bool IsIepbLink { get; }
        bool IsCirSupported { get; }
        int FindGreatestSelectedPip();
        bool HasAnyAssignedSlave();
    }
}
