/*
 * Contract for building a virtual PN submodule under a virtual device from the interface
 * submodule, positions, mapping number, IO type, byte lengths, unit, direction flag, type,
 * communication type, name, routing time and modus-3 flag.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect._Interface
{
    internal interface IIDeviceVirutalPnSubmoduleUtilsBLAspect
    {
        IConfigBase CreateVirtualPnSubmodule(IConfigBase interfaceSubmodule, IConfigBase virtualPnDevice, int virtualModulePositionNumber, int positionNumber, int addressMappingNumber, IoType ioType, int inByteLength, int outByteLength, PnAddressMappingUnit unit, bool isReverseDirectionVirtualSubmodule, IConfigObjectTypeInfo virtualPnSubmoduleType, int communicationType, string transferAreaName, int pnIoRouterTransferModuleRoutingTime, bool isIDeviceModus3);
    }
}
