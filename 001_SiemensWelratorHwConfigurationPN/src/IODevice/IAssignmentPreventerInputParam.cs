/*
 * Pairs one controller DTO with a sequence of device DTOs as the input of the assignment
 * preventer.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice
{
    internal interface IAssignmentPreventerInputParam
    {
        IIOControllerDto IOControllerDto { get; }
        IEnumerable<IIODeviceDto> IODeviceDtos { get; }
    }
}
