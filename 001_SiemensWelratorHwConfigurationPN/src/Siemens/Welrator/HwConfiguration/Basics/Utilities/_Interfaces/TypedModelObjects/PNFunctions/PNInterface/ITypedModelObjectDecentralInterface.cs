/*
 * Read-only view of the decentral side of a PN interface, reached through
 * ITypedModelObjectPNInterface.PNDecentralInterfaceSubmodule; it offers data length limits as int
 * getters and one bool, with no setters.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface
{
    public interface ITypedModelObjectDecentralInterface : ITypedModelObjectBase
    {
        int PnIoMaxDeviceOutputNettoDataLength { get; }

        int PnIoMaxDeviceOutputDataLength { get; }

        int PnIoMaxDeviceNettoDataLength { get; }

        int PnIoMaxDeviceInputNettoDataLength { get; }

        int PnIoMaxDeviceInputDataLength { get; }

        int PnIoMaxDeviceDataLength { get; }

        bool PnIoGsdLegacyDataLengthConsistencyCheck { get; }
    }
}
