/*
 * Declares the lookups an address-reuse check draws on. It builds ModuleId values from an
 * attribute accessor plus IO system and station numbers, for logical elements, IePb link subslots
 * and linked slaves. It also detects Profinet interfaces, finds master systems, tests PLC access,
 * filters system data blocks by type, and reads addresses and interface submodules.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir.AddressReuse
{
    internal interface IAddressReuseCheckerHelper
    {
        ModuleId GetModuleId(ICoreObject logicalElement, IAttributeAccess logicalAttribAccess, int ioSystemNumber, 
            int stationNumber, bool isProfinet, bool sourceIsPNSdb);
        ModuleId GetIePbModuleId(IAttributeAccess logicalAttribAccess, int ioSystemNumber, int stationNumber, IePbLinkSubSlotInfo subSlotInfo);
        /// <summary>
        /// Takes the same inputs as GetModuleId plus an unsigned slotOffset for the linked slave.
        /// </summary>
        ModuleId GetModuleIdForLinkedSlave(ICoreObject logicalElement, IAttributeAccess logicalAttribAccess, int ioSystemNumber, int stationNumber, 
            bool isProfinet, bool sourceIsPNSdb, uint slotOffset);
        bool IsProfinetInterface(ICoreObject module);
        ICoreObject GetMasterSystem(ICoreObject controllerInterface, bool isProfinetInterface);
        bool IsElementAcessedByPlc(ICoreObject ioConnector, ICoreObject logicalElement);
        IList<ISystemDataBlock> GetFilteredSdbs(ICoreObject controller, IList<int> sdbTypeList);
        IEnumerable<IPropertyContainer> GetAllAddresses(ICoreObject element);
        ICoreObjectCollection GetInterfaceSubmodules(ICoreObject controller);
    }
}
