/*
 * Read-only data for an interface submodule: its PnIoOperatingMode communication mode and whether
 * it has a Profinet role.
 */
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.IoModePropertyAdapter.Interfaces
{
    internal interface IInterfaceSubmoduleDto
    {
        PnIoOperatingMode CommunicationMode { get; }
        bool HasProfinetRole { get; }
    }
}
