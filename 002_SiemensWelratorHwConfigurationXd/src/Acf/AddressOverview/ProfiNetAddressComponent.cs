/*
 * Collects PROFINET addressing data from the hardware object tree for an address overview: the IO
 * system position number, a device's station number with its IO system, and interface or port
 * details written into an AddressDetails record. Lookups walk Children links, match objects by
 * their core attribute Subtype, mostly by substring, and keep the caller's default when nothing is
 * found. FillSlaveNumber first classifies the parent attribute set as an interface or, failing
 * that, a port. Each branch picks the related object collection, derives the node number and
 * writes model name, system name and device number. Station numbers come either straight from the
 * PnStationNumber attribute (GetPnNodeAddress path) or from an IPnStationNumberProvider resolved
 * through the object's context (FillSlaveNumber path). Some helpers dispose the collections they
 * receive, which fixes the order in which a collection can be used.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PnStationNumberProvider;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AddressOverview
{
    class ProfinetAddressComponent
    {
        /// <summary>
        /// Method to get the IoSystem address for the objects
        /// </summary>
        /// <param name="module"></param>
        /// <param name="deviceItemType"></param>
        /// <param name="ioSystemAddress"></param>
        public string GetIoBusSystemAddress(ICoreObject module, DeviceItemType deviceItemType, string ioSystemAddress)
        {
            // Only an IO controller with no address yet is searched; otherwise the given address
            // is returned unchanged.
            if (deviceItemType.IOControllerDevice && string.IsNullOrEmpty(ioSystemAddress))
            {
                using (ICoreObjectCollection childrenObjects = module.GetLinkedObjects(DeviceItemData.Children, GetLinkedObjectsFlags.SearchWithCommonFlag))
                {
                    // No break: the last child with subtype exactly BusSystem.IOSystem and a
                    // readable PositionNumber supplies the address.
                    foreach (ICoreObject child in childrenObjects)
                    {
                        var subnet = child.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
                        object positionNumber;
                        if (subnet != null && subnet.Subtype == "BusSystem.IOSystem" && CoreAttributeAccess.GetAttribute(child, "PositionNumber", typeof(IPersistentExpandoData).FullName, out positionNumber) == CoreAttributeAccess.AccessCode.Ok)
                        {
                            ioSystemAddress = positionNumber.ToString();
                        }
                    }
                }
            }
            return ioSystemAddress;
        }
        /// <summary>
        /// Method to get the DeviceNodeAddress of Profinet device.
        /// Returns deviceAddress with updated Profinet Address information
        /// </summary>
        /// <param name="deviceNodeAddress">Holds the collected address of a device</param>
        /// <param name="ioSystemObject">List of bus system objects</param>
        /// <param name="busSystemCollection">List of bus system objects</param>        
        public DeviceNodeAddress GetPnNodeAddress(DeviceNodeAddress deviceNodeAddress, IHwcnCoreObjectCollection ioSystemObject, ICoreObjectCollection busSystemCollection)
        {
            // Returned unchanged when no object in the collection matches.
            DeviceNodeAddress deviceAddress = deviceNodeAddress;
            foreach (ICoreObject coreObject in busSystemCollection)
            {
                var subnet = coreObject.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
                // The first object whose subtype contains IM.PN wins because of the break.
                if (subnet != null && subnet.Subtype.Contains("IM.PN"))
                {
                    deviceAddress = GetDeviceNodeAddress(ioSystemObject, coreObject, deviceNodeAddress);
                    break;
                }
            }
            return deviceAddress;
        }

        /// <summary>
        /// Method to fill the Slave information details
        /// </summary>
        /// <param name="moduleCoreObject">"GetHeadModule" or "0"</param> 
        /// <param name="ioSystemAddress">Getting Configured IO SYstem address by defalut "-"</param>
        /// <param name="tempAddressDetails">Address details to be filled for the Module</param>
        /// <param name="addressObjectParentAttr">CoreAttributes of Interface Module</param>
        /// <param name="nodeAddress">NodeAddress</param>
        /// <param name="isSlaveSubModuleProfinet">true if subModuleProfinet content object type is SpecificNodeObject</param>
        public void FillSlaveNumber(ICoreObject moduleCoreObject, string ioSystemAddress, AddressDetails tempAddressDetails, ICoreAttributes addressObjectParentAttr, string nodeAddress, bool isSlaveSubModuleProfinet, int ieNodeAddress)
        {
            // The parent of the passed object is the one whose type, GSD status and children are
            // examined below.
            ICoreObject objectWithCommonFlag = moduleCoreObject.GetParent();
            
            // True only when that parent is a module and the subtype contains GSD.DeviceItem.PN;
            // it makes the node search look one level deeper.
            bool isGsdModule = IsGsdModule(addressObjectParentAttr, objectWithCommonFlag);
            // The interface test runs first and is true whenever isSlaveSubModuleProfinet is true,
            // so the port branch only ever sees that flag as false.
            if (IsProfinetInterface(addressObjectParentAttr, isSlaveSubModuleProfinet))
            {
                // Interface addresses
                using (ICoreObjectCollection subnetnodes = GetSubnetnodes(addressObjectParentAttr, tempAddressDetails, objectWithCommonFlag))
                {
                    // Overrides ModelName only for virtual PN submodule subtypes; otherwise the
                    // value already present, possibly set just above, is kept.
                    tempAddressDetails.ModelName = GetModelName(tempAddressDetails.ModelName, addressObjectParentAttr);
                    if (subnetnodes != null)
                    {
                        ieNodeAddress = GetIeNodeAddressFromSubNet(subnetnodes, ieNodeAddress, isGsdModule);
                    }
                }
                // Example: not a slave submodule and a resolved station number 3 give "3"; a slave
                // submodule gives nodeAddress only when ioSystemAddress is non-empty, else "-".
                string IeNodeAddressAsString = GetIoSystemNumber(isSlaveSubModuleProfinet, ieNodeAddress, ioSystemAddress, nodeAddress);
                if (!IeNodeAddressAsString.Equals("-"))
                {
                    tempAddressDetails.DeviceNumber = IeNodeAddressAsString;
                }
            }
            else if (IsProfinetPort(addressObjectParentAttr, isSlaveSubModuleProfinet))
            {
                // Port part

                using (ICoreObjectCollection subnodes = GetSubnetnodes(moduleCoreObject, addressObjectParentAttr))
                {
                    string name;
                    // Must run before GetIeNodeAddress, which disposes subnodes; it also replaces
                    // ioSystemAddress, which feeds SystemName, SystemAddress and the device number
                    // below.
                    GetIoSystemAddressAndName(subnodes, addressObjectParentAttr, ioSystemAddress, out ioSystemAddress, out name);
                    ieNodeAddress = GetIeNodeAddress(subnodes, ieNodeAddress, isGsdModule);

                    tempAddressDetails.ModelName = GetModelName(tempAddressDetails.ModelName, addressObjectParentAttr);

                    // Only virtual PN submodules can produce a real master system name, so for any
                    // other port both system fields become "-".
                    if (name.Equals("-"))
                    {
                        tempAddressDetails.SystemName = name;
                        tempAddressDetails.SystemAddress = "-";
                    }
                    else
                    {
                        // Example: name N and address 1 give SystemName "N [1]" and SystemAddress
                        // "1".
                        tempAddressDetails.SystemName = string.Format("{0} [{1}]", name, ioSystemAddress);
                        tempAddressDetails.SystemAddress = ioSystemAddress;
                        tempAddressDetails.IsPnDp = TypePnDp.Profinet;
                    }
                }

                // isSlaveSubModuleProfinet is false here, so the result is the station number as
                // an invariant string, never "-".
                string IeNodeAddressAsString = GetIoSystemNumber(isSlaveSubModuleProfinet, ieNodeAddress, ioSystemAddress, nodeAddress);

                if (!IeNodeAddressAsString.Equals("-"))
                {
                    tempAddressDetails.DeviceNumber = IeNodeAddressAsString;
                }
            }
        }
        private string GetModelName(string modelName, ICoreAttributes addressObjectParentAttr)
        {
            if (addressObjectParentAttr == null)
            {
                return modelName;
            }
            // Virtual PN submodule subtypes take their own Name; all others, and a null attribute
            // set, keep the incoming model name.
            if (addressObjectParentAttr.Subtype.Contains("Internal.Virtual.PnSubmodule") || addressObjectParentAttr.Subtype.Contains("PnPn.Virtual.PnSubmodule"))
            {
                return addressObjectParentAttr.Name;
            }
                return modelName;
            
        }
        private void GetIoSystemAddressAndName(ICoreObjectCollection subnetNodes, ICoreAttributes addressObjectParentAttr, string ioSystemAddress, out string address, out string name)
        {
            // Name stays "-" on every path except the one where both the position number and the
            // name are read.
            name = "-";
            if (addressObjectParentAttr == null)
            {
                // The address is null only when there is no attribute set.
                address = null;
            }
            else if (addressObjectParentAttr.Subtype.Contains("Internal.Virtual.PnSubmodule") || addressObjectParentAttr.Subtype.Contains("PnPn.Virtual.PnSubmodule"))
            {

                // The IO device child, the first whose subtype contains Internal.IODevice, carries
                // the master system link; without it the incoming address is kept.
                ICoreObject pnTransferAddressObject = FindIoDeviceAddressObject(subnetNodes);
                if (pnTransferAddressObject == null)
                {
                    address = ioSystemAddress;
                    return;
                }

                ICoreObject masterLinkedModule = pnTransferAddressObject.GetLinkedObject(DeviceItemData.HeadModuleToMastersystem);
                if (masterLinkedModule == null)
                {
                    address = ioSystemAddress;
                    return;
                }

                object positionNumber;
                // The access codes are not checked; the tests below rely on the out values
                // instead.
                CoreAttributeAccess.GetAttribute(masterLinkedModule, "PositionNumber", typeof(IPersistentExpandoData).FullName, out positionNumber);

                object mastername;
                CoreAttributeAccess.GetAttribute(masterLinkedModule, "Name", typeof(ICoreAttributes).FullName, out mastername);
                // No position number: keep the incoming address, and the name stays "-" even if it
                // was read.
                if (positionNumber == null)
                {
                    address = ioSystemAddress;
                }
                else if (mastername == null)
                {
                    address = positionNumber.ToString();
                }
                else
                {
                    address = positionNumber.ToString();
                    name = mastername.ToString();
                }
            }
            else
            {
                // Non-virtual subtypes keep the incoming address and the name "-".
                address = ioSystemAddress;
            }
        }
        private ICoreObject FindIoDeviceAddressObject(ICoreObjectCollection subnetNodes)
        {
            foreach (ICoreObject child in subnetNodes)
            {
                var childCoreAttributes = child.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;

                if (childCoreAttributes != null && childCoreAttributes.Subtype.Contains("Internal.IODevice"))
                {
                    return child;
                }
            }
            return null;
        }
        /// <summary>
        /// The caller owns and disposes the returned collection; null only for a missing attribute
        /// set.
        /// </summary>
        private ICoreObjectCollection GetSubnetnodes(ICoreObject moduleCoreObject, ICoreAttributes addressObjectParentAttr)
        {
            if (addressObjectParentAttr == null)
            {
                return null;
            }
            ICoreObject objectWithCommonFlag = moduleCoreObject.GetParent();
            if (addressObjectParentAttr.Subtype.Contains("Internal.Virtual.PnSubmodule") || addressObjectParentAttr.Subtype.Contains("PnPn.Virtual.PnSubmodule"))
            {
                return objectWithCommonFlag.GetParent().GetParent().GetLinkedObjects(DeviceItemData.Children, GetLinkedObjectsFlags.SearchWithCommonFlag);
            }
            return objectWithCommonFlag.GetLinkedObjects(DeviceItemData.Children, GetLinkedObjectsFlags.SearchWithCommonFlag);
        }
        /// <summary>
        /// The station number found last overwrites earlier ones, and the input comes back when
        /// none is found.
        /// </summary>
        private int GetIeNodeAddressFromSubNet(ICoreObjectCollection subnetNodes, int ieNodeAddress, bool gsdModule)
        {
            foreach (var subnetNode in subnetNodes)
            {
                using (ICoreObjectCollection subnetNodesChildren = ((ICoreObject)subnetNode).GetLinkedObjects(DeviceItemData.Children, GetLinkedObjectsFlags.SearchWithCommonFlag))
                {
                    ieNodeAddress = GetIeNodeAddress(subnetNodesChildren, ieNodeAddress, gsdModule);
                }
            }
            return ieNodeAddress;
        }
        /// <summary>
        /// Method to get the DeviceNodeAddress of Profinet device.
        /// Returns deviceAddress with updated Profinet Address information
        /// </summary> 
        /// <returns></returns>
        /// <param name="masterSystemObject">List of master system objects</param>
        /// <param name="subnetNode">It returns Profinet busSystemCollection</param>
        /// <param name="deviceNodeAddress">Holds the collected address of a device</param>
        private DeviceNodeAddress GetDeviceNodeAddress(IHwcnCoreObjectCollection masterSystemObject, ICoreObject subnetNode, DeviceNodeAddress deviceNodeAddress)
        {
            // masterSystemObject must contain at least one element once a device matches, since
            // index 0 is read.
            using (ICoreObjectCollection subnetObject = subnetNode.GetLinkedObjects(DeviceItemData.Children, GetLinkedObjectsFlags.SearchWithCommonFlag))
            {
                foreach (ICoreObject node in subnetObject)
                {
                    // Get Node address
                    var subSubnet = node.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
                    if (subSubnet != null)
                    {
                        // Only interface nodes are searched: subtypes containing IM.Interface or
                        // GSD.IM.PN.Interface, or one of the starter interface subtypes.
                        if (subSubnet.Subtype.Contains("IM.Interface") || subSubnet.Subtype.Contains("GSD.IM.PN.Interface") || InterfaceTypeStarters(subSubnet))
                        {
                            using (ICoreObjectCollection deviceCollection = node.GetLinkedObjects(DeviceItemData.Children, GetLinkedObjectsFlags.SearchWithCommonFlag))
                            {
                                foreach (ICoreObject device in deviceCollection)
                                {
                                    var deviceCoreAttributes = device.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
                                    object pnNodeAddress;
                                    // Exact subtype match on Internal.IODevice plus a readable
                                    // PnStationNumber; the value must be a boxed int for the cast
                                    // below.
                                    if (deviceCoreAttributes != null && deviceCoreAttributes.Subtype.Equals("Internal.IODevice") && CoreAttributeAccess.GetAttribute(device, "PnStationNumber", typeof(IPersistentExpandoData).FullName, out pnNodeAddress) == CoreAttributeAccess.AccessCode.Ok)
                                    {
                                        int nodeAddr = (int)pnNodeAddress;
                                        deviceNodeAddress.NodeAddr = new NodeAddress { BusSystem = "BusSystem.IOSystem", NodeAddr = nodeAddr.ToString(CultureInfo.InvariantCulture) };
                                        object positionNumber;
                                        // The IO system address comes from the first element of
                                        // masterSystemObject, whichever node matched.
                                        if (CoreAttributeAccess.GetAttribute(masterSystemObject[0], "PositionNumber", typeof(IPersistentExpandoData).FullName, out positionNumber) == CoreAttributeAccess.AccessCode.Ok)
                                        {
                                            deviceNodeAddress.IoSystemAddress = positionNumber.ToString();
                                        }
                                        // Returns at the first device with a station number,
                                        // leaving all outer loops.
                                        return deviceNodeAddress;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return deviceNodeAddress;
        }
        /// <summary>
        /// Checks whether its interface type starters
        /// </summary>
        /// <param name="interfaceModule">coreattributes</param>
        private bool InterfaceTypeStarters(ICoreAttributes interfaceModule)
        {
            // Each substring is tested separately; DSStarter3RW5.Interface.PN is not matched by
            // DSStarter.Interface.PN because of the text in between.
            if (interfaceModule.Subtype.Contains("DSStarter.Interface.PN") || interfaceModule.Subtype.Contains("M200D.Interface.PN") || interfaceModule.Subtype.Contains("DSStarter3RW5.Interface.PN") || interfaceModule.Subtype.Contains("SimocodePro.Interface.PN") || interfaceModule.Subtype.Contains("SimocodeM.Interface.PN") || interfaceModule.Subtype.Contains("SafetyRelay.PN"))
            {
                return true;
            }
            return false;
        }
        private ICoreObjectCollection GetSubnetnodes(ICoreAttributes addressObjectParentAttr, AddressDetails tempAddressDetails, ICoreObject addressObjectWithCommonFlag)
        {
            // Null when either input is missing; FillSlaveNumber then skips the node search.
            if (addressObjectWithCommonFlag == null)
            {
                return null;
            }
            if (addressObjectParentAttr == null)
            {
                return null;
            }

            ICoreObjectCollection subnetnodes;
            // Same condition as IsGsdModule: a module under a GSD PN device item.
            if (DeviceItemType.Get(addressObjectWithCommonFlag).Module && addressObjectParentAttr.Subtype.Contains("GSD.DeviceItem.PN"))
            {
                var parentobj = addressObjectWithCommonFlag.GetParent();
                if (parentobj == null)
                {
                    return null;
                }
                // Only one extra step up is taken; if that object is not a device either, its
                // children are used anyway.
                if (!Subtype.Get(parentobj).Device)
                {
                    parentobj = parentobj.GetParent();
                    if (parentobj==null)
                    {
                        return null;
                    }
                }

                subnetnodes = parentobj.GetLinkedObjects(DeviceItemData.Children, GetLinkedObjectsFlags.SearchWithCommonFlag);
                var parentAddressWithCommonFlagAttribute = addressObjectWithCommonFlag.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
                if (parentAddressWithCommonFlagAttribute != null)
                {
                    // Side effect: ModelName is set to the GSD module's name, which
                    // FillSlaveNumber keeps unless the subtype is a virtual submodule.
                    tempAddressDetails.ModelName = parentAddressWithCommonFlagAttribute.Name;
                }
            }
            else
            {
                subnetnodes = addressObjectWithCommonFlag.GetLinkedObjects(DeviceItemData.Children, GetLinkedObjectsFlags.SearchWithCommonFlag);
            }

            return subnetnodes;
        }
        private bool IsGsdModule(ICoreAttributes addressObjectParentAttr, ICoreObject addressObjectWithCommonFlag)
        {
            if (addressObjectWithCommonFlag == null)
            {
                return false;
            }
            if (DeviceItemType.Get(addressObjectWithCommonFlag).Module && addressObjectParentAttr.Subtype.Contains("GSD.DeviceItem.PN"))
            {
                return true;
            }
            return false;
        }
        private bool IsProfinetPort(ICoreAttributes addressObjectParentAttr, bool isSlaveSubModuleProfinet)
        {
            // Port when the subtype contains a port marker or a virtual PN submodule marker, or
            // when the slave flag is set; only consulted after IsProfinetInterface returns false.
            return (addressObjectParentAttr.Subtype.Contains("IM.Port") || addressObjectParentAttr.Subtype.Contains("GSD.IM.PN.Port")) || isSlaveSubModuleProfinet || addressObjectParentAttr.Subtype.Contains("Internal.Virtual.PnSubmodule") || addressObjectParentAttr.Subtype.Contains("PnPn.Virtual.PnSubmodule");
        }
        private bool IsProfinetInterface(ICoreAttributes addressObjectParentAttr, bool isSlaveSubModuleProfinet)
        {
            return (addressObjectParentAttr.Subtype.Contains("IM.Submodule") || addressObjectParentAttr.Subtype.Contains("IM.Interface")) || isSlaveSubModuleProfinet || addressObjectParentAttr.Subtype.Contains("GSD.DeviceItem.PN") || addressObjectParentAttr.Subtype.Contains("GSD.IM.PN.Interface");
        }
        /// <summary>
        /// Returns "-" only for a slave submodule with an empty or null ioSystemAddress; a
        /// non-slave always gets the node address as an invariant string, 0 included.
        /// </summary>
        private string GetIoSystemNumber(bool isSlaveSubModuleProfinet, int ieNodeAddress, string ioSystemAddress, string nodeAddress)
        {
            if (isSlaveSubModuleProfinet)
            {
                if (!string.IsNullOrEmpty(ioSystemAddress))
                {
                    return nodeAddress;
                }
            }
            else
            {
                return ieNodeAddress.ToString(CultureInfo.InvariantCulture);
            }
            return "-";
        }
        /// <summary>
        /// Method to get the node address for Profinet
        /// </summary>
        /// <param name="subnetNodesChildren">Collection of SubnetAddresses</param>
        /// <param name="ieNodeAddress"> Node Address</param>
        /// <param name="gsdModule">true if module is gsd module</param>
        private int GetIeNodeAddress(ICoreObjectCollection subnetNodesChildren, int ieNodeAddress, bool gsdModule)
        {
            // For a GSD module the IO device sits one level below each node, so the node's
            // children are checked instead of the node.
            foreach (ICoreObject subnetNode in subnetNodesChildren)
            {
                if (gsdModule)
                {
                    using (ICoreObjectCollection deviceCollection = subnetNode.GetLinkedObjects(DeviceItemData.Children, GetLinkedObjectsFlags.SearchWithCommonFlag))
                    {
                        foreach (ICoreObject device in deviceCollection)
                        {
                            ieNodeAddress = GetIeNodeAddressFromSubnetNodes(device, ieNodeAddress);
                        }
                    }
                }
                else
                {
                    ieNodeAddress = GetIeNodeAddressFromSubnetNodes(subnetNode, ieNodeAddress);
                }
            }
            // Disposes the collection it was given, so callers must read it before this call.
            subnetNodesChildren.Dispose();
            return ieNodeAddress;
        }

        /// <summary>
        /// Get the IE node address from dapi object subnet nodes.
        /// </summary>
        /// <param name="module"></param>
        /// <param name="ieNodeAddress"></param>
        /// <returns></returns>
        private int GetIeNodeAddressFromSubnetNodes(ICoreObject module, int ieNodeAddress)
        {
            var child = module.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
            // Only objects whose subtype is exactly Internal.IODevice carry a station number;
            // others leave the value unchanged.
            if (child != null && child.Subtype == "Internal.IODevice")
            {
                // The station number is requested for the IO device's parent, the interface
                // submodule.
                var interfaceSubModule = module.GetLinkedObject(DeviceItemData.Parent);
                // The explicit cast throws if Context is not an IDlc; a null Context yields a null
                // resolver through ?. and the input value is kept.
                var resolver = ((IDlc)interfaceSubModule.Context)?.WorkingContext.DlcResolver.Get<IPnStationNumberProvider>();

                if (resolver != null)
                {
                    // Overwrites the running value, so across the callers' loops the last resolved
                    // IO device decides.
                    ieNodeAddress = resolver.GetPnStationNumber(interfaceSubModule);
                }
            }

            return ieNodeAddress;
        }

    }
}
