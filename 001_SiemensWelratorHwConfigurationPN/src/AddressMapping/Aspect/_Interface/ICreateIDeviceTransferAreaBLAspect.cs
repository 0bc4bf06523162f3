/*
 * Contract for creating a transfer area. Optional parameters default to -1 for the byte lengths
 * and the required virtual module position, to null for the name and to 0 for the numbers. The
 * chosen module and submodule positions come back through out parameters.
 */
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect.ReturnObject;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Aspect._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect._Interface
{
    internal interface ICreateIDeviceTransferAreaBLAspect : IBLAspect
    {
        IIDeviceTransferAreaReturnObject CreateTransferArea(IoType ioType, IConfigObjectTypeInfo configObjectTypeInfo, int communicationType, out int virtualModulePositionNumber, out int virtualSubmodulePositionNumber, int inByteLength = -1, int outByteLength = -1, string transferAreaName = null, int addressMappingNumber = 0, int positionNumber = 0, int requiredVirtualModulePositionNumber = -1);
    }
}
