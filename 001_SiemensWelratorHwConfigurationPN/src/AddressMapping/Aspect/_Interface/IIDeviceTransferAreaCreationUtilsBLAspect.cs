/*
 * Contract for helpers used while creating transfer areas. They find the next free number of a
 * named kind, check a communication type, list a virtual module's submodules and locate a virtual
 * module by position.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect._Interface
{
    internal interface IIDeviceTransferAreaCreationUtilsBLAspect
    {
        int GetNextFreeNumber(IEnumerable<IConfigObject> modules, string tpyeOfNumber);

        bool IsValidCommunicationType(IConfigBase interfaceSubmodule, int communicationType);

        List<IConfigObject> GetAllVirtualSubmodulesOfVirtualModule(IConfigBase virtualModule);

        IConfigBase GetVirtualModule(IConfigBase interfaceSubmodule, bool forLocalSlave, int virtualModulePositionNumber);

        int GetNextFreeNumberForVirtualSubmodule(IConfigBase iDeviceInterfaceSubmodule, string attributeName, bool isIDeviceModus3);
    }
}
