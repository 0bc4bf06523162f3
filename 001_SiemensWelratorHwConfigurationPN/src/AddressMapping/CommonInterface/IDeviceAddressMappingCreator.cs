/*
 * Creates one I-device transfer area on an interface submodule and returns its virtual PN
 * submodule. The communication data type is derived from the submodule's config object, and its
 * config object type is looked up among the possible type elements. Both are then handed to the
 * transfer area BL aspect, which does the creation.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.PnFunction.CommunicationType;
using Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect.Container;
using Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect.Container._Interface;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.CommonInterface
{
  public class IDeviceAddressMappingCreator : IIDeviceAddressMappingCreator
  {
    public ICoreObject CreateTransferArea(ICoreObject interfaceSubmodule, IoType ioType, int byteLength = -1, string transferAreaName = null)
    {
      if (interfaceSubmodule == null)
        throw new ArgumentNullException(nameof (interfaceSubmodule));
      ICommunicationDataType communicationDataType = new CommunicationDataTypeFactory().GetCommunicationDataType(CommunicationTypeRequester.ContextMenuCreation, (object) interfaceSubmodule.GetConfigObject(), (object) null);
      // If the entry for the communication type is null, null type info is passed on to the
      // creation call.
      Siemens.Welrator.HwConfiguration.Basics.Meta.IConfigObjectTypeInfo configObjectTypeInfo = ((ICommunicationTypesProvider) new CommunicationTypesProvider(communicationDataType)).PossibleTypeElements[communicationDataType.CommunicationType]?.ConfigObjectType;
      int addressMappingNumber;
      int positionNumber;
      // byteLength fills two length parameters, so the default -1 reaches both; the mapping and
      // position numbers reported through the out parameters are discarded.
      return ((IIDeviceTransferAreaBLAspectContainer) new IDeviceTransferAreaBLAspectContainer(interfaceSubmodule)).CreateTransferAreaBLAspect.CreateTransferArea(ioType, configObjectTypeInfo, communicationDataType.CommunicationType, out addressMappingNumber, out positionNumber, byteLength, byteLength, transferAreaName, 0, 0, -1).VirtualPnSubmodule;
    }
  }
}
