/*
 * Reads PROFIBUS addressing data from the hardware object tree for an address overview: the master
 * system position number, a device's node address, and the slave details written into an
 * AddressDetails record. Each lookup walks the Children links of a given object, matches children
 * by their core attribute Subtype, and reads values through CoreAttributeAccess. When nothing
 * matches or a read fails, the caller's value is left in place. GetPbDeviceNodeAddress picks the
 * first PROFIBUS interface-like object and hands it to GetDeviceNodeAddress. FillSlaveNumber
 * combines the node address lookup, the I-slave master system lookup and the model name. The class
 * holds no fields, so every method works only on its arguments.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AddressOverview
{
    class ProfibusAddressComponent
    {
        /// <summary>
        /// Method to get the master system address for Profibus
        /// </summary>
        /// <param name="module"></param>
        /// <param name="deviceItemType"></param>
        /// <param name="masterSystemAddress"></param>
        public string GetMasterBusSystemAddress(ICoreObject module, DeviceItemType deviceItemType, string masterSystemAddress)
        {
            // Only a master device with no address yet is searched; a non-empty address passed in
            // is returned as is, so a value from an earlier lookup wins.
            if (deviceItemType.Master && string.IsNullOrEmpty(masterSystemAddress))
            {
                using (
                    ICoreObjectCollection childrenObjects = module.GetLinkedObjects(DeviceItemData.Children,
                                                                                    GetLinkedObjectsFlags.SearchWithCommonFlag))
                {
                    // No break: if several children have subtype BusSystem.Mastersystem and a
                    // readable PositionNumber, the last one in the collection supplies the
                    // address.
                    foreach (ICoreObject child in childrenObjects)
                    {
                        var subnet = child.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
                        object positionNumber;
                        // Subtype must equal the string exactly, unlike the substring tests
                        // elsewhere in this class.
                        if (subnet != null && subnet.Subtype == "BusSystem.Mastersystem" && CoreAttributeAccess.GetAttribute(child, "PositionNumber", typeof(IPersistentExpandoData).FullName, out positionNumber) == CoreAttributeAccess.AccessCode.Ok)
                        {
                            masterSystemAddress = positionNumber.ToString();
                        }
                    }
                }
            }
            return masterSystemAddress;
        }

        /// <summary>
        /// Method to get the DeviceNodeAddress of Profibus device.
        /// </summary>
        /// <param name="deviceNodeAddress"> It returns 'DeviceNodeAddress'</param>
        /// <param name="masterSystemObject">list of mastersystem object</param>
        /// <param name="busSystemCollection">List of Busystem object</param>        
        public DeviceNodeAddress GetPbDeviceNodeAddress(DeviceNodeAddress deviceNodeAddress, IHwcnCoreObjectCollection masterSystemObject, ICoreObjectCollection busSystemCollection)
        {
            // Starts as the input so that, when no object matches, the caller gets its own value
            // back unchanged.
            DeviceNodeAddress deviceAddress = deviceNodeAddress;
            foreach (ICoreObject coreObject in busSystemCollection)
            {
                var subnet = coreObject.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
                if (subnet != null)
                {
                    // Substring match, so any subtype containing IM.PB or CP.PB qualifies; only
                    // the first such object in collection order is used because of the break.
                    if (subnet.Subtype.Contains("IM.PB") || subnet.Subtype.Contains("CP.PB"))
                    {
                        deviceAddress = GetDeviceNodeAddress(masterSystemObject, coreObject,deviceNodeAddress);
                        break;
                    }
                }
            }
            return deviceAddress;
        }

        /// <summary>
        /// Method to fill the Slave Profibus device information details 
        /// </summary>
        /// <param name="module">Module</param> 
        /// <param name="masterSystemAddress"> It returns masterSystemAddress</param>
        /// <param name="tempAddressDetails">Address details to be filled for the Module</param>
        /// <param name="addressObjectParentAttr">CoreAttributes of Interface Module</param>
        /// <param name="nodeAddress">NodeAddress</param>
        /// <param name="isSlaveSubModuleProfibus">true if subModuleProfibus content object type is SpecificNodeObject</param>
        public void FillSlaveNumber(ICoreObject module, string masterSystemAddress, AddressDetails tempAddressDetails, ICoreAttributes addressObjectParentAttr, string nodeAddress, bool isSlaveSubModuleProfibus, byte pbNodeadress)
        {
            // Interface addresses
            if (addressObjectParentAttr.Subtype.Contains("IM.PB") | isSlaveSubModuleProfibus)
            {
                // This collection is disposed inside GetPbNodeAddress, which is why it is not
                // wrapped in a using block here.
                var objColc = module.GetLinkedObjects(DeviceItemData.Children, GetLinkedObjectsFlags.SearchWithCommonFlag);
                // pbNodeadress is a by-value byte, so this updates only the local copy; the
                // caller's value is the fallback when no child with a subtype starting with "1"
                // has a readable node address.
                pbNodeadress = GetPbNodeAddress(objColc, pbNodeadress);
                // Example: not a slave submodule and a child reports node address 5 gives "5"; for
                // a slave submodule the caller's nodeAddress is used only when masterSystemAddress
                // is non-empty, otherwise "-".
                string IeNodeAddressAsString = GetPbNodeAddress(isSlaveSubModuleProfibus, pbNodeadress, masterSystemAddress, nodeAddress);

                // A "-" result leaves DeviceNumber as it was.
                if (!IeNodeAddressAsString.Equals("-"))
                {
                    tempAddressDetails.DeviceNumber = IeNodeAddressAsString;
                }
            }
            
            // Not an else: this block runs on its own, so a subtype matching both tests writes
            // DeviceNumber twice, and the I-slave value, when written, is the final one.
            if (addressObjectParentAttr.Subtype.Contains("ISlave"))
            {
                Byte IManagedNodeAddress = 0;
                // The node address for an I-slave comes from the children of the module's
                // grandparent, not from the module itself; 0 stays when none matches.
                var pnInterfaceCollection = module.GetParent().GetParent().GetLinkedObjects(DeviceItemData.Children, GetLinkedObjectsFlags.SearchWithCommonFlag);
                IManagedNodeAddress = GetPbNodeAddress(pnInterfaceCollection, IManagedNodeAddress);
                string IManagedSystemname;
                int nISlaveMasterPositionNumber;
                // Yields position 0 and name "-" when the grandparent has no
                // HeadModuleToMastersystem link.
                GetISlaveMasterPositionNumberAndName(module, out nISlaveMasterPositionNumber,out IManagedSystemname);              
                

                // The name alone decides; a readable position with an unreadable name still gives
                // "-" for both system fields. Example: name M and position 2 give SystemAddress
                // "2" and SystemName "M [2]".
                if (!IManagedSystemname.Equals("-"))
                {
                    tempAddressDetails.SystemAddress = nISlaveMasterPositionNumber.ToString(CultureInfo.InvariantCulture);
                    tempAddressDetails.SystemName = string.Format("{0} [{1}]", IManagedSystemname, nISlaveMasterPositionNumber);
                    tempAddressDetails.IsPnDp = TypePnDp.Profibus;
                }
                else
                {
                    tempAddressDetails.SystemName = "-";
                    tempAddressDetails.SystemAddress = "-";
                }
                // The value 99 in either the node address or the master position number suppresses
                // the DeviceNumber write.
                if (!(IManagedNodeAddress == 99 || nISlaveMasterPositionNumber == 99))
                {
                    var IManagedNodeAddressAsString = IManagedNodeAddress.ToString(CultureInfo.InvariantCulture);
                    if (!IManagedNodeAddressAsString.Equals("-"))
                    {
                        tempAddressDetails.DeviceNumber = IManagedNodeAddressAsString;
                    }
                }
                // Set for every I-slave from the module's own core attribute Name, or empty when
                // that attribute set is missing.
                tempAddressDetails.ModelName = GetPbModelName(module);
            }
        }
        /// <summary>
        /// Method to get the DeviceNodeAddress of Profibus device.
        /// Returns deviceAddress with updated Profibus Address information
        /// </summary> 
        /// <param name="masterSystemObject">It returns masterSystemObject </param>
        /// <param name="subnetNode">It returns Node Address of Profibus</param>
        /// <param name="deviceNodeAddress">Holds the collected address of a device</param>
        private DeviceNodeAddress GetDeviceNodeAddress(IHwcnCoreObjectCollection masterSystemObject, ICoreObject subnetNode, DeviceNodeAddress deviceNodeAddress)
        {
            // Caller contract: masterSystemObject must hold at least one element, since index 0 is
            // read once a node matches.
            using (ICoreObjectCollection subnetObject = subnetNode.GetLinkedObjects(DeviceItemData.Children, GetLinkedObjectsFlags.SearchWithCommonFlag))
            {
                foreach (ICoreObject node in subnetObject)
                {
                    // Get Node address
                    var coreAttributes = node.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
                    // Exact match on "1" here, whereas the byte overload of GetPbNodeAddress
                    // accepts any subtype starting with "1".
                    if (coreAttributes != null && coreAttributes.Subtype.Equals("1"))
                    {
                        object nodeAddress;
                        if (CoreAttributeAccess.GetAttribute(node, "NodePBMpiAddress", typeof(IPersistentExpandoData).FullName, out nodeAddress) == CoreAttributeAccess.AccessCode.Ok)
                        {
                            // Unboxing cast: the stored attribute must be a boxed byte, or this
                            // throws InvalidCastException.
                            byte nodeAddr = (byte)nodeAddress;
                            deviceNodeAddress.NodeAddr = new NodeAddress { BusSystem = "BusSystem.Mastersystem", NodeAddr = nodeAddr.ToString(CultureInfo.InvariantCulture) };
                            object positionNumber;
                            // The position number comes from the first master system object,
                            // whichever node matched.
                            if (CoreAttributeAccess.GetAttribute(masterSystemObject[0], "PositionNumber", typeof(IPersistentExpandoData).FullName, out positionNumber) == CoreAttributeAccess.AccessCode.Ok)
                            {
                                deviceNodeAddress.MasterSystemAddress = positionNumber.ToString();
                            }
                            // Stops at the first node whose address could be read; later nodes are
                            // ignored.
                            break;
                        }
                    }
                }
            }
            return deviceNodeAddress;
        }
      /// <summary>
      /// This Method will return islave parent profibus address which form islave master system object
      /// </summary>
      /// <param name="moduleCoreObject"></param>
      /// <param name="islaveMasterPositionNumber"></param>
      /// <param name="masterSystemName"></param>
        private void GetISlaveMasterPositionNumberAndName(ICoreObject moduleCoreObject, out int islaveMasterPositionNumber, out string masterSystemName)
        {
            // Defaults returned when the link or an attribute is missing; FillSlaveNumber treats
            // the name "-" as no master system.
            islaveMasterPositionNumber = 0;
            masterSystemName = "-";
            // The module's grandparent holds the HeadModuleToMastersystem link to the master
            // system.
            ICoreObject proxyMasterLinkedModule = moduleCoreObject.GetParent().GetParent().GetLinkedObject(DeviceItemData.HeadModuleToMastersystem);
            if (proxyMasterLinkedModule != null)
            {
                object positionNumber;
               
                if (CoreAttributeAccess.GetAttribute(proxyMasterLinkedModule, "PositionNumber", typeof(IPersistentExpandoData).FullName, out positionNumber) == CoreAttributeAccess.AccessCode.Ok)
                {
                    // Each attribute is read on its own, so the position can be set while the name
                    // stays "-"; the value must be a boxed int for this cast.
                    islaveMasterPositionNumber = (int)positionNumber;
                }

                object name;
                if (CoreAttributeAccess.GetAttribute(proxyMasterLinkedModule, "Name", typeof(ICoreAttributes).FullName, out name) == CoreAttributeAccess.AccessCode.Ok)
                {
                    masterSystemName = (string)name;
                }
            }
        }

        /// <summary>
        /// Method to get the Node address for Profibus
        /// </summary>
        /// <param name="isSlaveSubModuleProfibus"></param>
        /// <param name="pbNodeAddress">Profibus Node Address</param>
        /// <param name="masterSystemAddress">master System Address</param>
        /// <param name="nodeAddress">Node Address</param>        
        private string GetPbNodeAddress(bool isSlaveSubModuleProfibus, int pbNodeAddress, string masterSystemAddress, string nodeAddress)
        {
            // "-" is the value callers check to skip writing DeviceNumber.
            var IeNodeAddressAsString = "-";
            if (isSlaveSubModuleProfibus)
            {
                if (!string.IsNullOrEmpty(masterSystemAddress))
                {
                    IeNodeAddressAsString = nodeAddress;
                }
            }
            else
            {
                // The non-slave case always yields a number, including the caller's default when
                // no address was found.
                IeNodeAddressAsString = pbNodeAddress.ToString(CultureInfo.InvariantCulture);
            }

            return IeNodeAddressAsString;

        }

        /// <summary>
        /// Method to get the ModelName of Profibus device
        /// </summary>
        /// <param name="module">Module</param>        
        private string GetPbModelName(ICoreObject module)
        {
            var addressObjectParentAttr = module.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
            // The model name falls back to an empty string when the module has no ICoreAttributes
            // set.
            if (addressObjectParentAttr == null)
            {
                return string.Empty;
            }
            return addressObjectParentAttr.Name;
        }

        /// <summary>
        /// Method to get the node address for Profibus
        /// </summary>
        /// <param name="profibusCollection">Collection of Profibus Children Objects</param>
        private byte GetPbNodeAddress(ICoreObjectCollection profibusCollection, byte pbNodeAddress)
        {
            // Loops over all children without stopping, so the last matching child wins; the
            // incoming value is returned when none matches.
            foreach (ICoreObject child in profibusCollection)
            {
                var profibusChild = child.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
                object profibusNodeAddress;
                if (profibusChild != null && profibusChild.Subtype.StartsWith("1") && CoreAttributeAccess.GetAttribute(child, "NodePBMpiAddress", typeof(IPersistentExpandoData).FullName, out profibusNodeAddress) == CoreAttributeAccess.AccessCode.Ok)
                {
                    pbNodeAddress = (byte)profibusNodeAddress;
                }
            }
            // Disposes the collection it was given; callers pass a fresh collection and must not
            // use it afterward.
            profibusCollection.Dispose();
            return pbNodeAddress;
        }

    }
}
