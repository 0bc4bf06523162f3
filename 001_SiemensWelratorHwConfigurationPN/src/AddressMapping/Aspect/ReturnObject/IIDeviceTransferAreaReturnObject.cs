/*
 * Read-only view of a created transfer area's submodule, name, and its mapping and position
 * numbers.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect.ReturnObject
{
    internal interface IIDeviceTransferAreaReturnObject
    {
        string Name { get; }

        int AddressMappingNumber { get; }

        int PositionNumber { get; }

        int VirtualModulePositionNumber { get; }

        ICoreObject VirtualPnSubmodule { get; }
    }
}
