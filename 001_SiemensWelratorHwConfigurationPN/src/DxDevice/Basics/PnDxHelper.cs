using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics._Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics
{
    /// <summary>
    /// This class is managing and configurating the dx devices, including its modules.
    /// </summary>
    internal class PnDxHelper : _Interfaces.IPnDxHelper
    {
        #region private attributes

        private IHwcnBasicsFacade m_HwcnBasicsFacade;
        private AttributeAccessCode m_AttributeAccessCode;
        private const int m_LengthIOPS = 1;

        #endregion

        #region construction

        /// <summary>
        /// Constructs a new PnDxHelper object.
        /// </summary>
        public PnDxHelper()
        {
            // A new instance always passes this check. The facade stays null until a method
            // fetches it lazily.
            if (this.m_AttributeAccessCode == null)
            {
                this.m_AttributeAccessCode = new AttributeAccessCode();
            }
        }

        /// <summary>
        /// Constructs a new PnDxHelper object for an device item.
        /// </summary>
        /// <param name="hwcnBasicsFacade">hwcnBasicsFacade object as IHwcnBasicsFacade</param>
        public PnDxHelper(IHwcnBasicsFacade hwcnBasicsFacade)
        {
            this.m_HwcnBasicsFacade = hwcnBasicsFacade;
            this.m_AttributeAccessCode = new AttributeAccessCode();
        }

        #endregion

        #region public methods

        /// <summary>
        /// Returns the constant length of the input or output process signal.
        /// </summary>
        /// <value>LengthIOPS as int</value>
        public int LengthIOPS
        {
            get { return m_LengthIOPS; }
        }

        /// <summary>
        /// Returns the receiver dx device of the given sender module.
        /// </summary>
        /// <param name="SenderModule">CoreObject of the sender module</param>
        /// <returns>returns the receiver dx device of the given module</returns>
        public ICoreObject GetPartnerReceiverModule(ICoreObject SenderModule)
        {
            using (ICoreObjectCollection linkedModules = 
                SenderModule.GetLinkedObjects(ConfigDeviceItemData.DeviceItems, GetLinkedObjectsFlags.Children))
            {
                foreach (ICoreObject module in linkedModules)
                {
                    if (module != null && linkedModules.Count > 0)
                    {
                        // Each linked module is checked in turn, and the first one with a
                        // transfer link decides the result.
                        using (ICoreObjectCollection transferredModule = module.GetLinkedObjects(ConfigDeviceItemData.TransferDeviceItems, GetLinkedObjectsFlags.Children))
                        {
                            if (transferredModule != null && transferredModule.Count > 0
                               && transferredModule[0].GetParent() != null)
                            {
                                return transferredModule[0].GetParent();
                            }
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the actual IO length of the device.
        /// </summary>
        /// <param name="virtualDevice">CoreObject of the VirtualDevice</param>
        /// <returns>returns the full length of the device as int</returns>
        public int GetVirtualDeviceCurrentLength(ICoreObject virtualDevice)
        {
            int deviceLength = 0;
            using (ICoreObjectCollection links = virtualDevice.GetLinkedObjects(ConfigDeviceItemData.DeviceItems, GetLinkedObjectsFlags.Children))
            if (links != null)
            {
                foreach (ICoreObject module in links)
                {
                    if (AttributeUtilities.GetPositionNumber(module) != 0)
                    {
                        // Slot 0 holds the device's own submodule, which carries no transfer data.
                        // Every other module adds its address length plus one status byte.
                        deviceLength += GetAddressLength(PnDxUtility.GetVirtualSubmodule(module)) + LengthIOPS;
                    }
                }
            }
            return deviceLength;
        }

        /// <summary>
        /// Gets the full length of the given module.
        /// </summary>
        /// <param name="module">CoreObject of the Module / Submodule</param>
        /// <returns>returns the length of the module as int</returns>
        public int GetModuleLength(ICoreObject module)
        {
            // Position 0 is the device submodule, so it adds nothing to frame lengths.
            if (AttributeUtilities.GetPositionNumber(module) == 0)
            {
                return 0;
            }
            return GetAddressLength(PnDxUtility.GetVirtualSubmodule(module)) + LengthIOPS;
        }

        /// <summary>
        /// Returns the current device length of the given receiver device.
        /// </summary>
        /// <param name="receiverDevice">CoreObject of the ReceiverInterfaceSubmodule</param>
        /// <returns>returns the length of the receiver device as int</returns>        
        public int GetCurrentReceiverDeviceLength(ICoreObject receiverDevice)
        {
            using (ICoreObjectCollection receivingmodules = receiverDevice.GetLinkedObjects(ConfigDeviceItemData.DeviceItems, GetLinkedObjectsFlags.Children))
            {
                if (receivingmodules != null)
                {
                    if (receivingmodules.Count > 0)
                    {
                        foreach (ICoreObject SenderModule in receivingmodules)
                        {
                            AttributeUtilities.GetPositionNumber(SenderModule);
                        }
                    }
                }

                // This always returns 0. The loop only reads position numbers and discards them.
                return 0;
            }
        }

        /// <summary>
        /// Changes the parent device of the module
        /// </summary>
        /// <param name="receiverVirtualModule">CoreObject of the virtual module</param>
        /// <param name="receiverVirtualDeviceNew">CoreObject of DxDevice (New VirtualDevice)</param>
        public void SetNewDeviceReceiverParent(ICoreObject receiverVirtualModule, ICoreObject receiverVirtualDeviceNew)
        {
            ICoreObject receiverVirtualDeviceOld = receiverVirtualModule.GetParent();
            int parent = (int)BaseDeviceItemData.Parent;

            if (receiverVirtualDeviceOld != null && !receiverVirtualDeviceNew.IsDeleted && !receiverVirtualDeviceNew.IsDeleting)
            {
                // The old parent link is removed before the new one is added, so the module never
                // has two parents. Nothing changes when the new device is deleted or being
                // deleted.
                receiverVirtualModule.RemoveLink((RelationId)parent, receiverVirtualDeviceOld);
                receiverVirtualModule.AddLink((RelationId)parent, receiverVirtualDeviceNew);
            }
        }

        /// <summary>
        /// Resolves the parent virtualDevice from the given VirtualSubmodule.
        /// </summary>
        /// <param name="virtualSubmodule">CoreObject of VirtualModule (VirtualSubmodule)</param>
        /// <returns>returns the parent VirtualDevice CoreObject</returns>
        public ICoreObject GetParentVirtualDeviceFromVirtualSubmodule(ICoreObject virtualSubmodule)
        {
            if (virtualSubmodule.GetParent() != null && virtualSubmodule.GetParent().GetParent() != null)
            {
                return virtualSubmodule.GetParent().GetParent();
            }
            return null;
        }

        /// <summary>
        /// Resolves the sender virtualDevice from the given VirtualSubmodule.
        /// </summary>
        /// <param name="virtualSubmodule">virtualSubmodule</param>
        /// <returns>returns the sender VirtualDevice CoreObject</returns>
        public ICoreObject GetSenderVirtualDeviceFromSubmodule(ICoreObject virtualSubmodule)
        {
            // if IO-Type is Output
            if (this.GetAddressIoType(virtualSubmodule) == 2)
            {
                return this.GetParentVirtualDeviceFromVirtualSubmodule(virtualSubmodule);
            }

            // if IO-Type is input
            if (this.GetAddressIoType(virtualSubmodule) == 1)
            {
                using (ICoreObjectCollection linkedModules = virtualSubmodule.GetLinkedObjects(
                    ConfigDeviceItemData.TransferredIOData, GetLinkedObjectsFlags.Children))
                {
                    if (linkedModules != null && linkedModules.Count > 0)
                    {
                        return this.GetParentVirtualDeviceFromVirtualSubmodule(linkedModules[0]);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Resolves the diagnostic virtualSubmodule of the sender device.
        /// </summary>
        /// <param name="virtualSubmodule">virtualSubmodule</param>
        /// <returns>returns the diagnostic CoreObject of virtualSubmodule</returns>
        public ICoreObject GetDiagSubmoduleFromSubmodule(ICoreObject virtualSubmodule)
        {
            if (virtualSubmodule != null)
            {
                //get virtualDevice
                ICoreObject virtualDevice = virtualSubmodule.GetParent();
                if (virtualDevice != null)
                {
                    //get DiagnosticDevice
                    ICoreObject diagnosticDevice = virtualDevice.GetParent();
                    if (diagnosticDevice != null)
                    {
                        //get diagnosticSubmodule
                        return PnDxUtility.GetDiagnosticVirtualSubmodule(diagnosticDevice);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the address IoType of the submodule
        /// </summary>
        /// <param name="submodule">submodule</param>
        /// <returns>returns the IoType value</returns>
        public int GetAddressIoType(ICoreObject submodule)
        {
            int ioType;
            // When the attribute cannot be read, 0 is used. In this file 1 means input and 2 means
            // output.
            CoreAttributeAccess.GetAttribute<int>(submodule, "IoTypeStorage", typeof(IPersistentExpandoData).FullName, out ioType, 0, false);

            return ioType;
        }

        /// <summary>
        /// Gets all virtualSubmodules(slots) of the sender or receiver device.
        /// </summary>
        /// <param name="senderInterfaceSubmodule">senderInterfaceSubmodule or receiverInterfaceSubmodule (VirtualSubmodule)</param>
        /// <param name="virtualSubmoduleHash">virtualSubmodule IDictionary as key and value pair</param>
        /// <param name="virtualSubmodulesHash">virtualSubmodules IDictionary as key and value pair</param>
        /// <param name="onlyWithAddress">bool indicating whether only addressed objects should be included in results</param>
        public void GetVirtualSubmodules(IConfigBase senderInterfaceSubmodule, IDictionary virtualSubmoduleHash, IDictionary virtualSubmodulesHash, bool onlyWithAddress)
        {
            if (senderInterfaceSubmodule == null || virtualSubmoduleHash == null || virtualSubmodulesHash == null)
            {
                return;
            }

            //get DxDevice
            ICoreObject dxDevice = PnDxUtility.GetVirtualDevice(senderInterfaceSubmodule.CoreObject);
            if (dxDevice == null)
            {
                return;
            }

            //get modules for actual device
            List<ICoreObject> virtualModules = PnDxUtility.GetVirtualModules(dxDevice);
            if (virtualModules == null || virtualModules.Count == 0)
            {
                return;
            }

            //Get Cell for Slot Information for edgeCase last module
            ICoreObject virtualSubmodule = PnDxUtility.GetVirtualSubmodule(virtualModules[virtualModules.Count - 1]);

            if (virtualSubmodule != null)
            {
                // init counter
                int virtualSubmoduleCounter = 0;
                int slot;
                MultiLanguageString slotString = new MultiLanguageString("IOData_Slot", typeof(PnDxDetailDialogController));
                String slotStr = slotString.ToString();
                MultiLanguageString dx_SelectModuleString = new MultiLanguageString("DX_SelectModule", typeof(PnDxDetailDialogController));
                String dx_SelectModuleStr = dx_SelectModuleString.ToString();

                if (m_HwcnBasicsFacade == null)
                {
                    // The facade is taken lazily from the submodule's config object. Without one
                    // the dictionaries stay empty.
                    m_HwcnBasicsFacade = (HwcnBasicsFacade)((IConfigObject)senderInterfaceSubmodule).ConfigObject.HwcnBasicsFacade;
                    if (m_HwcnBasicsFacade == null)
                        return;
                }

                bool isPn1AR4CRDevice = false;
                IDeviceItem senderInterfaceSubmoduleDeviceItemSmartConfigObj = (IDeviceItem)m_HwcnBasicsFacade.GetSmartConfigObject(((IConfigObject)senderInterfaceSubmodule).ConfigObject.CoreObject, typeof(IDeviceItem));
                if (senderInterfaceSubmoduleDeviceItemSmartConfigObj != null)
                {
                    IConfigBase parentOfSenderInterfaceSubmoduleDeviceItem = null;
                    // The interface submodule itself is tested first, then its container's parent.
                    isPn1AR4CRDevice = this.IsDxDevice(((IConfigObject)senderInterfaceSubmoduleDeviceItemSmartConfigObj).ConfigObject.CoreObject);
                    if (!isPn1AR4CRDevice)
                    {
                        if (senderInterfaceSubmoduleDeviceItemSmartConfigObj.Container != null)
                        {
                            parentOfSenderInterfaceSubmoduleDeviceItem = ((IConfigObject)senderInterfaceSubmoduleDeviceItemSmartConfigObj.Container).LinkAccess.ParentObject;
                        }
                        if (parentOfSenderInterfaceSubmoduleDeviceItem != null)
                        {
                            isPn1AR4CRDevice = this.IsDxDevice(parentOfSenderInterfaceSubmoduleDeviceItem.CoreObject);
                        }
                    }
                }

                // This loop runs once for each module's submodule. The counter numbers the
                // entries, and the "select module" entry gets the next value.
                for (int idx = 0; idx < virtualModules.Count; idx++)
                {
                    virtualSubmodule = PnDxUtility.GetVirtualSubmodule(virtualModules[idx]);
                    if (virtualSubmodule == null)
                    {
                        continue;
                    }
                    if (onlyWithAddress)
                    {
                        IPropertyContainer inputAddress;
                        IPropertyContainer outputAddress;
                        bool inputSelected;
                        // If the address objects cannot be read, or the input is selected, the
                        // entry is skipped.
                        if (!PnDxUtility.GetAddressObjectsOfModule(virtualSubmodule, out inputAddress, out outputAddress, out inputSelected) || inputSelected)
                        {
                            continue;
                        }
                        // For DX or 1AR4CR devices an output address is required. For other
                        // devices an input address is required.
                        if (isPn1AR4CRDevice)
                        {
                            if (outputAddress == null)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (inputAddress == null)
                            {
                                continue;
                            }
                        }
                    }

                    string moduleName = string.Empty;

                    if (this.m_AttributeAccessCode != null)
                    {
                        this.m_AttributeAccessCode.Reset();

                        moduleName = AttributeUtilities.GetName(virtualSubmodule);
                    }

                    if (string.IsNullOrEmpty(moduleName))
                    {
                        // Unnamed entries get a placeholder key with the counter appended, so keys
                        // stay unique in the dictionary.
                        virtualSubmoduleHash.Add("???_" + virtualSubmoduleCounter, Convert.ToString(virtualSubmoduleCounter));
                    }
                    else
                    {
                        // init StringBuilder
                        slot = AttributeUtilities.GetPositionNumber(virtualSubmodule);
                        StringBuilder moduleNameSlot = new StringBuilder(moduleName);
                        moduleNameSlot.Append(" (");
                        moduleNameSlot.Append(slotStr);
                        moduleNameSlot.Append(": ");
                        moduleNameSlot.Append(Convert.ToString(slot));
                        moduleNameSlot.Append(")");
                        virtualSubmoduleHash.Add(moduleNameSlot.ToString(), Convert.ToString(virtualSubmoduleCounter));
                    }
                    virtualSubmodulesHash.Add(Convert.ToString(virtualSubmoduleCounter), senderInterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(virtualSubmodule));
                    virtualSubmoduleCounter++;
                }
                // The "select module" entry always comes last and maps to null, meaning no module
                // is chosen.
                virtualSubmoduleHash.Add(dx_SelectModuleStr, Convert.ToString(virtualSubmoduleCounter));
                virtualSubmodulesHash.Add(Convert.ToString(virtualSubmoduleCounter), null);// no module selected
            }
            return;
        }

        /// <summary>
        /// Gets virtualSubmodules (slots) as Hashtable of the sender or receiver device.
        /// </summary>
        /// <param name="configObject"> </param>
        /// <param name="sender">boolean indicating whether sender or receiver virtual submodules should be returned</param>
        /// <param name="onlyWithAddress">boolean indicating whether addresses with or without own structures are forwanted</param>
        /// <param name="virtualSubmodules"> </param>
        /// <returns>returns Hashtable</returns>
        public Siemens.Automation.UI.Controls.Grid.ItemHashtable GetVirtualSubmodules(IConfigBase configObject, bool sender, bool onlyWithAddress, out Siemens.Automation.UI.Controls.Grid.ItemHashtable virtualSubmodules)
        {
            var senderInterfaceHashSubmodule = new Siemens.Automation.UI.Controls.Grid.ItemHashtable();
            IConfigBase senderInterfaceSubmodule = null;
            virtualSubmodules = new Siemens.Automation.UI.Controls.Grid.ItemHashtable(); 

            if (configObject == null)
            {
                return senderInterfaceHashSubmodule;
            }
            if (sender)
            {
                //get sender interface submodule
                AcfPnDxIOCommunication acfCommunication = configObject.AcfManager.GetAcfByName("AcfPnDxIOCommunication") as AcfPnDxIOCommunication;
                if (acfCommunication != null)
                {
                    //get partnerSenderDeviceItem 
                    IConfigBase SenderDeviceItem = acfCommunication.GetSenderDeviceItem();
                    IConfigBase ReceiverDeviceItem = acfCommunication.GetReceiverDeviceItem();
                    if (SenderDeviceItem == null || ReceiverDeviceItem == null)
                    {
                        return senderInterfaceHashSubmodule;
                    }
                    senderInterfaceSubmodule = SenderDeviceItem;
                }
                if (senderInterfaceSubmodule != null)
                {
                    // Consider Dx and 1AR4CR devices
                    if (IsDxDevice(senderInterfaceSubmodule.ConfigObject.CoreObject))
                    {
                        //get all submodules
                        GetVirtualSubmodules(senderInterfaceSubmodule, senderInterfaceHashSubmodule, virtualSubmodules, onlyWithAddress);
                        return senderInterfaceHashSubmodule;
                    }
                }
            }
            return senderInterfaceHashSubmodule;
        }

        /// <summary>
        /// Gets the modules name of the device.
        /// </summary>
        /// <param name="configObject">device</param>
        /// <param name="addressMapItemUtils"></param>
        /// <param name="onlyFreeModules">
        ///     If true then the list of modules will contain only those modules that don't have a connection to another device
        ///     (that is true even if actual selected module is to be also returned in the list - this must be indicated via dedicated flag 
        ///     returnActualSenderAsWell).
        /// </param>
        /// <param name="returnActualSenderAsWell">
        ///     If true then actual sender module is returned as well even if there is already 
        ///     established a connection to another device with it, used to rearrange existing links with GuiUtilDxAreaConnect
        ///     <br/>
        ///     For Sender's DX-AR module: 
        ///     The actual selected sender module is not returned in the list if you add IgnoreActualModule in filter. 
        ///     Otherwise it is returned if its position in frame allows it even if it has already a connection to another receiver
        ///     with these actual process image lengths.
        ///     <br/>
        ///     For Receiver's 1AR4CR module:
        ///     The actual selected sender module is always returned in the list (for sure if there didn't exist a connection,
        ///     depending on position in frame with current lengths).
        /// </param>
        /// <param name="formatReceiverModuleNames">
        ///     If true than the returned module names of the receiver 1AR4CR device's modules will have format:
        ///     &lt; slot partner &gt; &lt; IO &gt; address(&lt; slot &gt;), e.g. for slot partner 8 with in address I12.2 and own slot 3 :
        ///     8 I 12.2(3)
        ///     <br/>
        ///     Each selection of such DX-AR module will start with module formatted string containing name!
        /// </param>
        /// <returns>List of names of submodules.</returns>
        public List<string> GetModulesName(IConfigBase configObject, IPnDxAddressMapItemUtils addressMapItemUtils
            , bool onlyFreeModules, bool returnActualSenderAsWell, bool formatReceiverModuleNames)
        {
            MultiLanguageString dx_SelectModuleString = new MultiLanguageString("DX_SelectModule", typeof(PnDxDetailDialogController));
            String dx_SelectModuleStr = dx_SelectModuleString.ToString();

            List<string> modulesList = new List<string>();
            string moduleName;

            SortedDictionary<int, string> sortedModuleListWithSlot = new SortedDictionary<int, string>();

            if (configObject == null)
            {
                return modulesList;
            }

            //Get interface submodules
            PnDxHelper dxHelper = new PnDxHelper();
            Siemens.Automation.UI.Controls.Grid.ItemHashtable interfaceSubmodules;
            IDictionaryEnumerator enumerator = ((IDictionary)dxHelper.GetVirtualSubmodules((IConfigObject)configObject, true, true, out interfaceSubmodules)).GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current != null)
                {
                    DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
                    IConfigBase virtualModule = (IConfigBase)interfaceSubmodules[entry.Value];
                    moduleName = entry.Key.ToString();

                    //Formatting receiver module name as string <slot partner> <IO> address(<slot>), e.g. for slot partner 8 with inaddress I12.2 and own slot 3 : 8 I 12.2(3)
                    if (formatReceiverModuleNames && IsDxDevice(configObject.CoreObject) && virtualModule != null)
                    {
                        IPropertyContainer addressContainer = AddressUtility.GetAllAddresses(virtualModule.CoreObject).FirstOrDefault();

                        moduleName = String.Format("{0} ({1})", addressMapItemUtils.GetAddressFormattedString(addressContainer), entry.Key);
                    }

                    if (virtualModule != null && onlyFreeModules)
                    {
                        IConfigObjectCollection senderList = virtualModule.LinkAccess.GetObjectCollection("Publisher2DirectDataExchange", typeof(IConfigBase));
                        //show only free submodules
                        if (senderList != null && senderList.Count > 0)
                        {
                            //show actual selected submodule even if the sender submodule has already created a connection
                            //to another receiver (but not DDX connection to output modules)
                            if (!returnActualSenderAsWell || !moduleName.Contains(configObject.AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), String.Empty)))
                            {
                                continue;
                            }
                        }
                    }
                    // Adding with the counter as key orders modules by their counter. A duplicate
                    // counter would throw.
                    if (moduleName!= dx_SelectModuleStr)
                    {
                        //sort the modules by its slot for name output
                        sortedModuleListWithSlot.Add(Convert.ToInt32(entry.Value), moduleName);
                    }
                }
            }
            modulesList.Clear();
            foreach (KeyValuePair<int, string> kvp in sortedModuleListWithSlot)
            {
                modulesList.Add(kvp.Value);
            }
            return modulesList;
        }

        /// <summary>
        /// Gets all tree objects from a given subnet.
        /// </summary>
        /// <param name="subnet">subnet as IConfigObject</param>
        /// <returns>returns a flattened subnetnode collection as IConfigObjectCollection</returns>
        public IConfigObjectCollection GetSubnetNodes(IConfigObject subnet)
        {
            IConfigObjectCollection subnetNodes = null;

            if (subnet != null)
            {
                subnetNodes = subnet.LinkAccess.GetObjectCollection("SubnetNodes", null);
            }
            return subnetNodes;
        }

        /// <summary>
        /// Gets if object is dx device
        /// </summary>
        /// <param name="device">CoreObject of DxDevice (VirtualDevice)</param>
        /// <returns>returns dx device indicator as true (dx device) or false (nope)</returns>
        public bool IsDxDevice(ICoreObject device)
        {
            if (device == null)
            {
                return false;
            }
            if (PnDxUtility.IsSenderOrReceiverInterfaceSubmodule(device, false))
            {
                return true;
            }
            if (PnDxUtility.IsSenderOrReceiverInterfaceSubmodule(device, true))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the subnet of the device item.
        /// </summary>
        /// <param name="localDeviceItem">local device item.</param>
        /// <param name="acfNodeType">ACF node type.</param>
        /// <returns>The subnet of the device item.</returns>
        public IConfigBase GetSubnet(IConfigBase localDeviceItem, System.Type acfNodeType)
        {
            IDeviceItem deviceItem = null;
            IConfigBase parentDeviceItem = null;
            IConfigBase subnet = null;

            IConfigObjectCollection deviceItemNodesCollection = null;
            if (localDeviceItem == null)
            {
                return subnet;
            }
            if (localDeviceItem.ConfigObject.IsTypeOf("Siemens.Automation.DomainModel.DeviceItemData", true))
            {
                if (m_HwcnBasicsFacade != null)
                {
                    deviceItem = (IDeviceItem)m_HwcnBasicsFacade.GetSmartConfigObject(localDeviceItem.ConfigObject.CoreObject, typeof(IDeviceItem));
                } 
                else if (localDeviceItem.ConfigObject.HwcnBasicsFacade != null)
                {
                    m_HwcnBasicsFacade = (HwcnBasicsFacade)localDeviceItem.ConfigObject.HwcnBasicsFacade;
                    // extract device item
                    deviceItem =
                        (IDeviceItem) m_HwcnBasicsFacade.GetSmartConfigObject(localDeviceItem.ConfigObject.CoreObject, typeof (IDeviceItem));
                }
            }
            if (deviceItem != null)
            {
                // extract all device item nodes for the selected device item
                deviceItemNodesCollection = ((IConfigObject)deviceItem).LinkAccess.GetObjectCollection("DeviceItemNodes", null);
            }

            if (deviceItemNodesCollection != null)
            {
                subnet = this.GetSubnetFromDeviceNodes(acfNodeType, deviceItemNodesCollection);
                // When the DX item itself has no subnet of this type, the search recurses into its
                // parent item.
                if (subnet == null)
                {
                    if (IsDxDevice(localDeviceItem.CoreObject))
                    {
                        parentDeviceItem = localDeviceItem.LinkAccess.ParentObject;
                    }
                    if (parentDeviceItem != null)
                    {
                        return this.GetSubnet(parentDeviceItem, acfNodeType);
                    }
                }
            }
            else
            {
                return subnet;
            }
            return subnet;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Checks if CoreObject is DX-AR SenderInterfaceSubmodule or DX-AR ReceiverInterfaceSubmodule and inserts it into 'returnArray' if it is.
        /// </summary>
        /// <param name="device">The device whose objects are going to be returned right now.</param>
        /// <param name="asReceiver">
        /// If true than submodule of type ReceiverInterfaceSubmodule of the given device is inserted into 'returnArray'
        /// <br/>
        /// PLUS SenderInterfaceSubmodule if 'asSender' flag is set.
        /// </param>
        /// <param name="asSender">
        /// If true than submodule of type SenderInterfaceSubmodule of the given device is inserted into 'returnArray'
        /// </param>
        /// <param name="returnArray">The array into which sender or receiver virtual submodules will be inserted.</param>
        private void GetDxObjects(IConfigBase device, Boolean asReceiver, Boolean asSender, ICollection<IConfigBase> returnArray)
        {
            ICoreObject virtualSubmodule = null;
            if (asSender)
            {
                virtualSubmodule = PnDxUtility.GetLocalVirtualSubmoduleDxSender(device.CoreObject);
            }
            else if (asReceiver)
            {
                virtualSubmodule = PnDxUtility.GetLocalVirtualSubmoduleDxReceiver(device.CoreObject);
            }

            if (virtualSubmodule != null)
            {
                IConfigBase virtualSubmoduleConfigObject = device.HwcnBasicsFacade.GetConfigObject(virtualSubmodule);
                returnArray.Add(virtualSubmoduleConfigObject);
            }
        }

        /// <summary>
        /// Returns all DeviceItems sorted by slot.
        /// </summary>
        /// <param name="dxDeviceItems">Collection of all device items of a device.</param>
        /// <param name="slotZeroLast">
        /// If true than the DeviceItems with position 0 or smaller (acting on submodule level) are returned in the end of the returned list,
        /// should be set to true when looking for the next sender
        /// If false than the DeviceItems with position 0 are returned at the beginning of the returned list, should be set to false when 
        /// initiating the search of next sender, because the device submodule slot has always the number 0.
        /// </param>
        /// <returns>All DeviceItems sorted by slot.</returns>
        private IList GetSlotSortDeviceArray(IBaseConfigObjectCollection dxDeviceItems, Boolean slotZeroLast)
        {
            //sort module under slot
            IDictionary<int, List<IConfigBase>> sortDictionary;
            List<IConfigBase> returnArray = new List<IConfigBase>();

            //no device item were found
            if (dxDeviceItems == null)
            {
                return returnArray;
            }

            //sort list by slot, in every slot there could be more than 1 device
            sortDictionary = new SortedDictionary<int, List<IConfigBase>>();
            AttributeAccessCode aAC = new AttributeAccessCode();
            foreach (IConfigBase dxDevice in dxDeviceItems)
            {
                if (dxDevice != null)
                {
                    aAC.Reset();
                    int position = dxDevice.AttributeAccess.GetAnyAttribute<int>("PositionNumber", aAC, 0); //get slot number
                    // position cant be negative
                    if (position >= 0)
                    {
                        // Positions below 0 are dropped. Several items can share a slot and keep
                        // their enumeration order.
                        if (!sortDictionary.ContainsKey(position) || sortDictionary[position] == null)
                        {
                            sortDictionary[position] = new List<IConfigBase>();
                        }
                        sortDictionary[position].Add(dxDevice);
                    }
                }
            }
            // search and extract the 0-position module from the list
            List<IConfigBase> zeroPositionModules = null;
            // When requested, slot 0 items are moved to the end of the list.
            if (slotZeroLast && sortDictionary.TryGetValue(0, out zeroPositionModules))
            {
                sortDictionary.Remove(0);
            }
            //generate output list out of dictionary
            if (sortDictionary.Values.Count > 0)
            {
                foreach (List<IConfigBase> value in sortDictionary.Values)
                {
                    returnArray.AddRange(value);
                }
                //add 0-position module to the end of the list
                if (zeroPositionModules != null)
                {
                    returnArray.AddRange(zeroPositionModules);
                }
                return returnArray;
            }
            else
            {
                return returnArray;
            }
        }

        #region DxSenderSearch

        /// <summary>
        /// Returns the next DX-AR sender of given currentDevice.
        /// </summary>
        /// <param name="currentSelection">The device for which partners are being viewed right now.</param>
        /// <param name="senderInterfaceSubmodule">IConfigBase object</param>
        /// <param name="receiverInterfaceSubmodule">IConfigBase object</param>
        /// <returns>returns the partner device as IList</returns>
        public IList GetDxConnections(IConfigBase currentSelection, IConfigBase senderInterfaceSubmodule, IConfigBase receiverInterfaceSubmodule)
        {
            IList partnerVirtualSubmodules;

            Boolean currentSelectionIsInterfaceSubmodule = false;
            if (currentSelection != null)
            {
                currentSelectionIsInterfaceSubmodule = PnDxUtility.IsDxInterface(currentSelection.ConfigObject.CoreObject);
            }

            //get partner
            if (!currentSelectionIsInterfaceSubmodule)
            {
                if(this.AreTheItemsOnTheSameDevice(senderInterfaceSubmodule, currentSelection))    
                {
                    //currentSelection is part of sender device
                    partnerVirtualSubmodules = this.GetAllVirtualSubmodules(senderInterfaceSubmodule, false);
                }
                else
                {
                    //currentSelection is part of receiver device
                    partnerVirtualSubmodules = this.GetAllVirtualSubmodules(receiverInterfaceSubmodule, false);
                }
            }
            else
            {
                //currentSelection is itsSelf the dxDevice
                partnerVirtualSubmodules = this.GetAllVirtualSubmodules(currentSelection, false);
            }
            return partnerVirtualSubmodules;
        }

        /// <summary>
        /// Searches recursively the given device for DX-AR sender or receiver devices and returns them starting in the end of the DeviceItems collection.
        /// The list contains one entry representing CoreObject of the Device's DxObject (in case of 1AR4CR device it is the corressponding 
        /// interface submodule CoreObject) without any link to another VirtualSubmodule. After that one can find all the VirtualSubmodules
        /// on the device, every device module can have several VirtualSubmodules (and the list will contain all of them). Then there is the
        /// device sorted by slots number and in the end VirtualSubmodules of device with slot number 0 if any.
        /// </summary>
        /// <param name="device">The device whose objects are going to be returned right now.</param>
        /// <param name="asReceiver">If true than submodule of type ReceiverInterfaceSubmodule of the given device is included in 'returnArray'.</param>
        /// <param name="asSender">If true than submodule of type SenderInterfaceSubmodule of the given device is included in 'returnArray' </param>
        /// <param name="withDxObject">If true then the device's global DX-AR object (VirtualSubmodule of type Receiver or Sender Interface) is also returned as first object in the collection</param>
        /// <returns>An array of IConfigBase (virtualSubmodules) or null.</returns>
        public IList<IConfigBase> GetDxConnections(IConfigBase device, Boolean asReceiver, Boolean asSender, Boolean withDxObject)
        {
            List<IConfigBase> returnArray = new List<IConfigBase>();

            if (device == null || !PnDxUtility.ExistsDirectDataExchange(device))
            {
                return returnArray;
            }

            if (PnDxUtility.IsInterfaceSubmodule(device))
            {
                List<ICoreObject> virtualSubmodules = null;

                if (asSender)
                {
                    virtualSubmodules = PnDxUtility.GetVirtualSubmodulesOfVirtualDevice(PnDxUtility.GetVirtualDeviceSender(device.CoreObject),false);
                }
                else if (asReceiver)
                {
                    virtualSubmodules = PnDxUtility.GetVirtualSubmodulesOfVirtualDevice(PnDxUtility.GetVirtualDeviceReceiver(device.CoreObject), false);
                }

                if (virtualSubmodules != null && virtualSubmodules.Count > 0)
                {
                    foreach (ICoreObject virtSubModule in virtualSubmodules)
                    {
                        returnArray.Add(device.HwcnBasicsFacade.GetConfigObject(virtSubModule));
                    }
                }

                // don't want to have the device's global DX-AR object itsef contained in the returned collection
                if (!withDxObject && returnArray.Count > 0)
                {
                    // The first entry is the device's own DX object. It is dropped unless
                    // withDxObject is set.
                    returnArray.RemoveAt(0);
                }
            }
            else
            {
                IList sortedDevices = null;
                IBaseConfigObjectCollection deviceItemSubObjects = device.LinkAccess.GetObjectCollection("DeviceItems", null);

                if (deviceItemSubObjects != null && deviceItemSubObjects.Count > 0)
                {
                    // we start searching from the module with the last slot number towards going to slot 0
                    sortedDevices = GetSlotSortDeviceArray(deviceItemSubObjects, true);
                }
                if (sortedDevices != null && sortedDevices.Count > 0)
                {
                    foreach (IConfigBase deviceItemSubObject in sortedDevices)
                    {
                        IList<IConfigBase> virtSubmodules = this.GetDxConnections(deviceItemSubObject, asReceiver, asSender, withDxObject);
                        returnArray.AddRange(virtSubmodules);
                    }
                }

                // The device's own interface submodule is appended after all of its sub-items.
                this.GetDxObjects(device, asReceiver, asSender, returnArray);
            }

            return returnArray;
        }

        #endregion
    
        /// <summary>
        /// Returns all virtualSubmodules of the device.
        /// </summary>
        /// <param name="interfaceSubmodule">interfaceSubmodule with parent device</param>
        /// <param name="withoutDDXSubmodule">indicates whether DDX modules should be included in result</param>
        /// <returns>array of IConfigBase</returns>
        public IList GetAllVirtualSubmodules(IConfigBase interfaceSubmodule, Boolean withoutDDXSubmodule)
        {
            return GetVirtualSubmodules(interfaceSubmodule, delegate(ICoreObject virtualSubmoduleCore) 
            { 
                return !withoutDDXSubmodule || !PnDxUtility.IsDiagnostic(virtualSubmoduleCore); 
            });
        }

        /// <summary>
        /// Returns all DDX virtualSubmodules of the device.
        /// </summary>
        /// <param name="interfaceSubmodule">InterfaceSubmodule with parent device</param>
        /// <returns>array of IConfigBase</returns>
        public IList<IConfigBase> GetAllDDXVirtualSubmodules(IConfigBase interfaceSubmodule)
        {
            return GetVirtualSubmodules(interfaceSubmodule, delegate(ICoreObject virtualSubmoduleCore) 
            { 
                return PnDxUtility.IsDiagnostic(virtualSubmoduleCore); 
            });
        }

        /// <summary>
        /// Checks whether both items belong to the same device.
        /// </summary>
        /// <param name="itemOne">Device item as IConfigObject.</param>
        /// <param name="itemTwo">Device item as IConfigBase.</param>
        /// <returns>True if both objects are belonging to the same device.</returns>
        public bool AreTheItemsOnTheSameDevice(IConfigBase itemOne, IConfigBase itemTwo)
        {
            if (itemOne == null || itemTwo == null)
            {
                return false;
            }
            // get the parent of the given module modules
            IConfigObjectCollection oneTerminal = itemOne.LinkAccess.GetObjects("LinkNavigator", "GetDeviceStatic");
            if (oneTerminal != null && oneTerminal.Count > 0)
            {
                IConfigBase one = oneTerminal[0];
                IConfigObjectCollection twoTerminal = itemTwo.LinkAccess.GetObjects("LinkNavigator", "GetDeviceStatic");
                if (twoTerminal != null && twoTerminal.Count > 0) //multiple selected module and its parent
                {
                    IConfigBase two = twoTerminal[0];
                    // The device identities are compared by core object Id.
                    if (one.CoreObject.Id == two.CoreObject.Id) // found module parent and the partner parent is in the same device
                    {
                        return true;
                    }
                }
                else if (one.CoreObject.Id == itemTwo.CoreObject.Id) // only single module is selected and it has the same id as the parent of given module
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the other partner interfaceSubmodule from PartnerDevice according to itsSelf.
        /// </summary>
        /// <param name="interfaceSubmodule">InterfaceSubmodule</param>
        /// <param name="currentSelection"> </param>
        /// <returns>returns interfaceSubmodule</returns>
        public IConfigBase FindPartnerInterfaceSubmodule(IConfigBase interfaceSubmodule, IConfigBase currentSelection)
        {
            if (interfaceSubmodule != null)
            {
                if (currentSelection != null)
                {
                    IList<IConfigBase> virtualDeviceModules = GetAllDDXVirtualSubmodules(interfaceSubmodule);
                    if (virtualDeviceModules == null)
                    {
                        return null;
                    }

                    foreach (IConfigBase virtualSubmodule in virtualDeviceModules)
                    {
                        using (ICoreObjectCollection partnerVirtualSubmoduleCollection = PnDxUtility.GetPartnersVirtualSubmoduleDDX(virtualSubmodule.CoreObject))
                        {
                            {
                                foreach (ICoreObject partnerVirtualSubmodule in partnerVirtualSubmoduleCollection)//step through all ddx links
                                {
                                    IConfigObject partnerVirtualModule = interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(partnerVirtualSubmodule);//configObject from core
                                    // The first partner on the same device as the current
                                    // selection is used. Its interface submodule is returned.
                                    if (this.AreTheItemsOnTheSameDevice(partnerVirtualModule, currentSelection))
                                    {
                                        //partnerInterfaceSubmodule found
                                        return interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(PnDxUtility.GetInterfaceSubmodule(partnerVirtualSubmodule));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Deletes a transfer area (virtual submodule) in the sender and the receiver device.
        /// Asks not questions, results in a exception of the device is part of the domain.
        /// </summary>
        /// <param name="transferArea">transferArea</param>
        public void DeleteTransferArea(ICoreObject transferArea)
        {
            if (transferArea != null)
            {
                // The partner is deleted before the transfer area itself, while the DDX link can
                // still be resolved.
                ICoreObject receiveVirtualSubmdule = PnDxUtility.GetPartnerVirtualSubmoduleDDx(transferArea);
                DeleteVirtualSubmodule(receiveVirtualSubmdule);
                DeleteVirtualSubmodule(transferArea);
            }
        }

        /// <summary>
        /// Deletes a transfer area DDx link (virtual submodule) in the sender and the receiver device.
        /// 
        /// The transferArea can be the sender VirtualSubmodule or the receiver VirtualSubmodule. This method finds the partner
        /// VirtualSubmodule and deletes both of them only in case if there isn't any other DDx links (more than a current one).
        ///     
        /// Asks not questions, results in a exception of the device is part of the domain.
        /// </summary>
        /// <param name="transferArea">transferArea</param>
        /// <param name="numberOfPartner">number of partner</param>
        public void DeleteTransferArea(ICoreObject transferArea, int numberOfPartner)
        {
            if (transferArea != null) 
            {
                using (ICoreObjectCollection coreObjCol = PnDxUtility.GetPartnersVirtualSubmoduleDDX(transferArea))
                {
                    if (coreObjCol != null && coreObjCol.Count > 0)
                    {
                        // An index past the end is clamped to the last partner.
                        if (numberOfPartner >= coreObjCol.Count)
                        {
                            numberOfPartner = coreObjCol.Count - 1;
                        }
                        ICoreObject receiveVirtualSubmdule = coreObjCol[numberOfPartner];

                        using (ICoreObjectCollection receiveColList = PnDxUtility.GetPartnersVirtualSubmoduleDDX(receiveVirtualSubmdule)) 
                        {
                            // A partner is deleted only when this is its sole DDX link. The
                            // transfer area is deleted only when it has a single partner.
                            if (receiveColList != null && receiveColList.Count < 2)
                            {
                                DeleteVirtualSubmodule(receiveVirtualSubmdule);
                            }
                            if (coreObjCol.Count < 2)
                            {
                                DeleteVirtualSubmodule(transferArea);
                            }
                            return;
                        }
                    }
                    // This is reached when the transfer area has no DDX partners, so it is deleted
                    // on its own.
                    DeleteVirtualSubmodule(transferArea);
                }
            }
        }

        /// <summary>
        /// Deletes a virtual submodule in the device.
        /// Asks not questions, results in a exception of the device is part of the domain.
        /// </summary>
        /// <param name="virtualSubmodule">virtualSubmodule</param>
        public void DeleteVirtualSubmodule(ICoreObject virtualSubmodule)
        {
            if (virtualSubmodule != null)
            {
                ICoreObject virtualDevice = virtualSubmodule.GetParent();
                ICoreObject diagdevice = null;
                
                //if is not diag or output
                if (!PnDxUtility.IsOutput(virtualSubmodule) && !PnDxUtility.IsDiagnostic(virtualSubmodule))
                {
                    diagdevice = virtualDevice.GetParent();
                }

                if (!virtualSubmodule.IsDeleted)
                {
                    // The submodule is deleted first, then its parent virtual device, unless that
                    // device was already removed along with it.
                    DeleteConfigObject(virtualSubmodule.GetConfigObject());
                    if (!virtualDevice.IsDeleted)
                    {
                        DeleteConfigObject(virtualDevice.GetConfigObject());
                    }
                }

                //delete the diagnostic device if it holds no other module
                if (diagdevice != null && (PnDxUtility.GetVirtualModules(diagdevice).Count < 2) && this.ExiststCCDX1AR4CRWithTheReceiverDevice(diagdevice, diagdevice.GetParent()))
                {
                    DeleteVirtualDevice(diagdevice);
                }
            }
        }

        /// <summary>
        /// Deletes a device in the plugin.
        /// Asks not questions, results in a exception of the device is part of the domain.
        /// </summary>
        /// <param name="virtualDevice">virtualDevice</param>
        public void DeleteVirtualDevice(ICoreObject virtualDevice)
        {
            // Already deleted devices are skipped, so repeated calls do nothing.
            if (virtualDevice != null && !virtualDevice.IsDeleted)
            {
                // Removing links is not necessary because ObjectFrame does that automatically.
                virtualDevice.Delete();
            }
        }

        /// <summary>
        /// deletes the configObject
        /// </summary>
        /// <param name="configObject">configObject</param>
        private void DeleteConfigObject(IConfigBase configObject)
        {
            if (configObject == null)
            {
                return;
            }
            IHwcnBasicsFacade basicsFacade = configObject.HwcnBasicsFacade;
            IActionData data = basicsFacade.CreateActionData();
            // Deletion runs through the delete action manager with the default feedback context,
            // not through a direct Delete call.
            data.Init(basicsFacade.FeedbackService.DefaultContext);
            data.AddObject(configObject.CoreObject);
            basicsFacade.CreateDeleteActionManager().Execute(data);
        }

        /// <summary>
        /// Gets the DataTag connected to a device.
        /// </summary>
        /// <param name="device">device</param>
        /// <returns>The DataTag connected to a device.</returns>
        public IPropertyContainer GetAddressObject(IConfigBase device)
        {
            if (device != null)
            {
                IPropertyContainer addressContainer = AddressUtility.GetAllAddressesChecked(device.CoreObject).FirstOrDefault();

                if (addressContainer != null)
                {
                    return addressContainer;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the DataTag connected to a core device.
        /// </summary>
        /// <param name="device">device</param>
        /// <returns>The DataTag connected to a device.</returns>
        public IPropertyContainer GetAddressObject(ICoreObject device)
        {
            if (device != null)
            {
                IPropertyContainer addressContainer = AddressUtility.GetAllAddressesChecked(device).FirstOrDefault();

                if (addressContainer != null)
                {
                    return addressContainer;
                }
            }
            return null;
        }

        /// <summary>
        /// Sets the attribute at the config object.
        /// </summary>
        /// <param name="objAttribute">device</param>
        /// <param name="attribute">attribute name</param>
        /// <param name="value">attribute value</param>
        /// <returns>0 if successful</returns>
        public long SetBooleanAttribute(IConfigObject objAttribute, string attribute, bool value)
        {
            if (objAttribute == null)
            {
                return -1;
            }

            var at = objAttribute.AcfManager.ConfigObject.AttributeAccess;
            if (m_AttributeAccessCode != null)
            {
                m_AttributeAccessCode.Reset();
                // The access code is replaced by the result of the set call, so later calls reset
                // that result.
                m_AttributeAccessCode = at.AttributeAccess.SetAnyAttribute<bool>(attribute, value);
            }

            return 0;
        }

        /// <summary>
        /// Gets the value of the requested attribute.
        /// </summary>
        /// <param name="objAttribute">device</param>
        /// <param name="attribute">attribute name</param>
        /// <param name="error">error code</param>
        /// <returns>returns the value of the attribute as int</returns>
        public int GetInt32Attribute(IConfigBase objAttribute, string attribute, ref int error)
        {
            int returnValue = 0;
            error = 0;

            if (objAttribute == null)
            {
                error = -1;// if obj == null indicate an error
                return -1;
            }

            var at = objAttribute.AcfManager.ConfigObject.AttributeAccess;
            if (m_AttributeAccessCode != null)
            {
                m_AttributeAccessCode.Reset();
                // Without an access code this returns 0, not the -1 fallback.
                returnValue = at.AttributeAccess.GetAnyAttribute<int>(attribute, m_AttributeAccessCode, -1);
            }
            return returnValue;
        }

        /// <summary>
        /// Sets a integer (Int32) attribute at the config object.
        /// </summary>
        /// <param name="attributeObject">attributeObject</param>
        /// <param name="attribute">attribute</param>
        /// <param name="value">value</param>
        /// <returns>0 if successful</returns>
        public long SetInt32Attribute(IConfigBase attributeObject, string attribute, int value)
        {
            if (attributeObject == null)
            {
                return -1;
            }

            var at = attributeObject.AcfManager.ConfigObject.AttributeAccess;
            if (m_AttributeAccessCode != null)
            {
                m_AttributeAccessCode.Reset();
                m_AttributeAccessCode = at.AttributeAccess.SetAnyAttribute<int>(attribute, value);
            }

            return 0;
        }

        /// <summary>
        /// Gets the value of the requested attribute.
        /// </summary>
        /// <param name="objAttribute">device</param>
        /// <param name="attribute">attribute name</param>
        /// <param name="error">error code</param>
        /// <returns>returns the value of the attribute as string</returns>
        public string GetStringAttribute(IConfigObject objAttribute, string attribute, ref int error)
        {
            string returnValue = string.Empty;

            if (objAttribute == null)
            {
                error = -1;// if obj == null indicate an error
                return returnValue;
            }


            var at = objAttribute.AcfManager.ConfigObject.AttributeAccess;
            if (m_AttributeAccessCode != null)
            {
                m_AttributeAccessCode.Reset();
                // The fallback string "-1" is returned when the attribute is unavailable.
                returnValue = at.AttributeAccess.GetAnyAttribute<string>(attribute, m_AttributeAccessCode, "-1");
            }

            return returnValue;
        }

        /// <summary>
        /// Sets the length of the address (in bytes)
        /// </summary>
        /// <param name="submodule">submodule</param>
        /// <param name="addressLength">addressLength</param>
        /// <returns>true if setting was successful</returns>
        public bool SetAddressLength(IConfigBase submodule, object addressLength)
        {
            int objErr = 0;

            if (submodule != null)
            {
                var lengthInBytes = Convert.ToInt32(addressLength);

                // In case we're dealing with a data area of word unit size the real address range is the double
                if (this.GetInt32Attribute(submodule.ConfigObject, "DXUnit", ref objErr) == 1)
                {
                    lengthInBytes *= 2;
                }

                // Input and output ranges are always set to the same byte count, whatever the IO
                // type of the submodule.
                submodule.AttributeAccess.SetAnyAttribute<int>("InAddressRange", Convert.ToInt32(lengthInBytes));
                submodule.AttributeAccess.SetAnyAttribute<int>("OutAddressRange", Convert.ToInt32(lengthInBytes));

                AddressUtility.UpdateAddresses(submodule.CoreObject, RewireTagsMode.Strict);

                // objErr comes from the DXUnit read. When the read fails, false is returned, but
                // the ranges and addresses have already been written.
                if (objErr < 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the address length (in bytes) of the VirtualSubmodule.
        /// ATTENTION: The length of the process image for both KOM (=DXAreaUnit.Bytes) and non-KOM (=DXAreaUnit.Words) submodules
        /// is always stored in the InputAddress regardless if it is an input or output submodule!
        /// </summary>
        /// <param name="selectedObject">selected object</param>
        /// <param name="skipWordConversion">True if word to byte conversion should be ignored, false otherwise. It could be possible when we need size in bytes of non Kom data.</param>
        /// <returns>returns the address length (in bytes) of selected address as int</returns>
        public int GetAddressLength(ICoreObject selectedObject, bool skipWordConversion = false)
        {
            int length;
            int lengthInBytes = 0;

            if (selectedObject != null)
            {
                // Get the attribute DXUnit value, will be 0 (byteLength) or 1 (wordLength)
                int dxUnit;
                CoreAttributeAccess.GetAttribute<int>(
                    selectedObject, "DXUnit", typeof(IPersistentExpandoData).FullName, out dxUnit, 0, false);

                // Read from the model as:
                // non-KOM => Words
                // KOM => Bytes
                IPropertyContainer inputAddressObject = this.GetAddressObject(selectedObject);
                if (inputAddressObject != null)
                {
                    lengthInBytes = inputAddressObject.GetLength(0);
                    // GetLength returns bits. Dividing by 8 gives bytes, so 16 bits give 2 bytes
                    // and 12 bits give 1 byte, because integer division drops the remainder.
                    length = lengthInBytes / 8;
                    // edge case 1 bit
                    if (length == 0)
                    {
                        // Any address shorter than 8 bits would otherwise yield length 0. Here it
                        // counts as one whole byte.
                        length = 1;
                    }

                    //Convert to words (if system dXUnit is in words) when needed. This could be necessary only on data composition phase.
                    if (!skipWordConversion && dxUnit != 0 && (length != 1))
                    {
                        // Word-unit submodules report half the byte count, for example 8 bytes
                        // become 4 words. A 1-byte length is never halved, because 1 / 2 would
                        // give 0.
                        length /= 2;
                    }

                    return length;
                }
            }

            // This is reached only when there is no address object. lengthInBytes is then still 0.
            return lengthInBytes;
        }

        /// <summary>
        /// Gets the address length of virtualSubmodules
        /// </summary>
        /// <param name="virtualSubmodules">virtualSubmodules</param>
        /// <returns>returns the address length of virtualSubmodules as int</returns>
        public int GetAddressLengthOfVirtualSubmodules(List<ICoreObject> virtualSubmodules)
        {
            int lenAddr = 0;
            if (virtualSubmodules != null)
            {
                foreach (ICoreObject submodule in virtualSubmodules)
                {
                    // The + 1 reserves one status byte for each submodule, the same as LengthIOPS.
                    // Two submodules of 10 and 4 bytes sum to 16.
                    lenAddr += GetAddressLength(submodule) + 1;
                }
            }
            return lenAddr;
        }

        /// <summary>
        /// Verifies and sets new startaddress if it is free. Otherwise the method will streach the addresses so that the input range is possible.
        /// </summary>
        /// <param name="device">input module</param>
        /// <param name="startAddress">input address</param>
        public static void SetStartAddress(IConfigBase device, int startAddress)
        {
            if (device != null)
            {
                IEnumerable<IPropertyContainer> addresses = AddressUtility.GetAllAddressesChecked(device.CoreObject);

                if (addresses != null && addresses.FirstOrDefault() != null)
                {
                    // If the start address is free it is set directly. Otherwise the VerifyAddress
                    // method proposes a new one in the summary slot, where -1 means none.
                    if (AddressUtility.IsAddressFree(device.CoreObject, startAddress, addresses.FirstOrDefault().GetLength(0), addresses.FirstOrDefault().GetIoType()))
                    {
                        addresses.FirstOrDefault().SetStartAddress(startAddress);
                    }
                    else
                    {
                        // use addr manager to stretch addresses
                        int[] paramSummary;
                        VerifyDDXAddress(device, startAddress, null, null, null, addresses, out paramSummary);
                        if (paramSummary[1] != -1)
                        {
                            addresses.FirstOrDefault().SetStartAddress(paramSummary[1]);
                        }
                    }
                }

                AddressUtility.UpdateAddresses(device.CoreObject, RewireTagsMode.Strict);
            }
        }

        /// <summary>
        /// Verifies startaddress, length, bitoffset, and tag with AddressManager
        /// </summary>
        /// <param name="device">The device on which the address is to be verified.</param>
        /// <param name="byteStartAddress">startaddress of datatag in bytes</param>
        /// <param name="length">length of datatag</param>
        /// <param name="bitOffset">bitOffset of datatag</param>
        /// <param name="tag">tag value</param>
        /// <param name="address">startaddress attribte of DataTag</param>
        /// <param name="outParameterSummary">new values are returned in this array</param>
        /// <returns>validation sucessful or not</returns>
        public static bool VerifyDDXAddress(IConfigBase device, int? byteStartAddress, Int32? length, Int32? bitOffset, Int32? tag,
            IEnumerable<IPropertyContainer> address, out Int32[] outParameterSummary)
        {
            IMethodData methodData = device.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "VerifyAddress";
            outParameterSummary = new Int32[3];
            if (byteStartAddress != null)
            {
                methodData.Arguments["StartAddress"] = byteStartAddress;
            }
            if (length != null)
            {
                methodData.Arguments["Length"] = length;
            }
            if (bitOffset != null)
            {
                methodData.Arguments["BitOffset"] = bitOffset;
            }
            if (tag != null)
            {
                methodData.Arguments["Tag"] = tag;
            }
            methodData.Arguments["IoType"] = address.FirstOrDefault().GetIoType();
            // The method fills this array. The caller reads the start address from index 1.
            methodData.Arguments["OutParameterSummary"] = outParameterSummary;

            device.AcfManager.ConfigObject.BaseActions.CallMethod(methodData);

            return (bool)methodData.ReturnValue;
        }

        /// <summary>
        /// Get the startaddress of a selected device
        /// </summary>
        /// <param name="device">selected device</param>
        /// <returns>the addressStart of the selected device</returns>
        public static int GetStartAddress(IConfigBase device)
        {
            if (device != null)
            {
                PnDxHelper dxHelper = new PnDxHelper();
                IPropertyContainer addressObject = dxHelper.GetAddressObject(device.CoreObject);
                if (addressObject != null)
                {
                    return addressObject.GetStartAddress(0);
                }
            }
            return -1;
        }

        /// <summary>
        /// Function to verify if a new value is allowed.
        /// </summary>
        /// <param name="attributeName">attribute name (e.g. XddLengthTransferAreaRead)</param>
        /// <param name="configObject">selected object</param>
        /// <returns>returns the XDD property adapter</returns>
        public IPropertyAdapter GetXddPropertyAdapter(string attributeName, IConfigBase configObject)
        {
            if (configObject == null)
            {
                throw new System.ArgumentNullException("configObject");
            }
            IActionManager manager = configObject.HwcnBasicsFacade.CreateEditActionManager();
            IEditActionData data = configObject.HwcnBasicsFacade.CreateEditActionData();
            data.Init(configObject.HwcnBasicsFacade.FeedbackService.DefaultContext, "PropertiesForTable");
            data.AddItemToEdit(configObject).AddPropertyAdapterRequest(attributeName, attributeName);
            manager.Execute(data);

            IPropertyAdapter ret = data.PropertyContainer[attributeName];

            // The adapter is read before the container is disposed.
            data.PropertyContainer.Dispose();
            return ret;
        }

        /// <summary>
        /// Checks whether it is allowed to change the lentgh of the output virtualSubmodule,
        /// </summary>
        /// <param name="outputVirtualSubmodule">output virtualSubmodule</param>
        /// <param name="linkedPartners">partner devices</param>
        /// <param name="addressLength">addressLength</param>
        /// <returns>returns whether new length are supported as bool</returns>
        public bool IsNewLengthSupported(IConfigBase outputVirtualSubmodule, ICoreObjectCollection linkedPartners, int addressLength)
        {
            if (outputVirtualSubmodule == null || linkedPartners == null)
            {
                return false;
            }

            IConfigBase receiverInterfaceSubmodule = outputVirtualSubmodule.HwcnBasicsFacade.GetConfigObject(PnDxUtility.GetInterfaceSubmodule(outputVirtualSubmodule.CoreObject));
            if (receiverInterfaceSubmodule == null)
            {
                return false;
            }

            //get MaxOutputLength, MaxSenderFrames (MaxSender)and MaxSenderFramesMRPD of partner
            int pnMulticastMaxOutputLength = receiverInterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnMulticastMaxOutputLength", new AttributeAccessCode(), 768);
            int pnMulticastMaxSender = receiverInterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnMulticastMaxSender", new AttributeAccessCode(), 1);
            int pnMulticastMaxSenderMRPD = receiverInterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnMulticastMaxSenderMRPD", new AttributeAccessCode(), 1);

            //collect device limits for easy transport
            IPnDxFrameDataLimitObject pnDxFrameDataLimits = new PnDxFrameDataLimitObject(pnMulticastMaxOutputLength, pnMulticastMaxSender, pnMulticastMaxSenderMRPD);

            // This is the growth in bytes of the resized output. A negative value means it shrank.
            int newDataLengthCurrentSubmodule = addressLength - this.GetAddressLength(outputVirtualSubmodule.CoreObject);

            ICoreObject virtualDevice = PnDxUtility.GetVirtualDeviceFromVirtualSubmodule(outputVirtualSubmodule.CoreObject);
            if (virtualDevice == null)
            {
                return false;
            }

            int addressLengthOfAllSubmodules = GetAddressLengthOfVirtualSubmodules(PnDxUtility.GetVirtualSubmodulesOfVirtualDevice(virtualDevice, true));
            // check device limits
            if (pnDxFrameDataLimits.MaxTotalDataLength < addressLengthOfAllSubmodules + newDataLengthCurrentSubmodule)
            {
                return false;
            }

            // check receiver devices
            foreach (ICoreObject linkedPartner in linkedPartners)
            {
                // Output partners do not split frames, so only receiving partners are checked
                // against the frame limits.
                if (!PnDxUtility.IsOutput(linkedPartner))
                {
                    // the modul is part of the receiver, so we need to find the partner interfaceSubmodule
                    ICoreObject linkedPartnerInterfaceSubmodule = PnDxUtility.GetInterfaceSubmodule(linkedPartner);
                    if (linkedPartnerInterfaceSubmodule == null)
                    {
                        return false;
                    }

                    int newDataLengthPartner = addressLength - this.GetAddressLength(linkedPartner);
                    // we have to check if all the other receivers has left enoungh space to add the new length

                    IEnumerable<ICoreObject> partnerReceiverVirtualDevices = PnDxUtility.GetPartnerVirtualDevices(virtualDevice);

                    ICoreObject linkedPartnerVirtualDevice = PnDxUtility.GetVirtualDeviceFromVirtualSubmodule(linkedPartner);
                    // The frame data is accumulated over all matching receiver devices of this
                    // partner interface.
                    IPnDxFrameData pnDxFrameData = new PnDxFrameData();

                    foreach (ICoreObject receiverDevice in partnerReceiverVirtualDevices)
                    {
                        // Only partner devices under this partner's interface submodule are
                        // checked.
                        if (receiverDevice != null && receiverDevice.GetParent().Id == linkedPartnerInterfaceSubmodule.Id)
                        {
                            bool isReceiverInTheMrpdRing = PnDxUtility.IsReceiverInTheMrpdRing(receiverDevice, outputVirtualSubmodule);

                            this.CalculateFrameDataForReceiverVirtualDevice(receiverDevice, linkedPartner, linkedPartnerVirtualDevice,
                                isReceiverInTheMrpdRing, newDataLengthPartner, pnDxFrameDataLimits, ref pnDxFrameData);

                            if (this.IsFrameDataLimitExceeded(pnDxFrameData, pnDxFrameDataLimits))
                            {
                                return false;
                            }
                        }
                    }
                } // else do nothing -> a DX-AC has no influence on the frame splitting
            }
            return true;
        }

        /// <summary>
        /// Returns the index of the sender frame the given sender module belongs to.
        /// </summary>
        /// <param name="senderDevice">device that has the sender virtual submodule as modules</param>
        /// <param name="senderModul">sender virtual submodule</param>
        /// <returns>returns index of sender frames</returns>
        public int GetSenderFrameIndex(ICoreObject senderDevice, ICoreObject senderModul)
        {
            int tempCount = 0;
            // Frame numbering starts at 1. A new frame begins each time the running sum passes the
            // parent's PnMulticastMaxOutputLength (768 when the attribute is unset).
            int frameIndex = 1;//starts with one

            if (senderDevice != null)
            {
                //get the max output length of the parent of the sender device
                int pnDxMaxLength = senderDevice.GetConfigObject().LinkAccess.ParentObject.AttributeAccess.GetAnyAttribute<int>("PnMulticastMaxOutputLength", new AttributeAccessCode(), 768);

                using (ICoreObjectCollection senderVirtualSubmoduleCollection = senderDevice.GetLinkedObjects(ConfigDeviceItemData.DeviceItems, GetLinkedObjectsFlags.Children))
                {
                    for (int i = 0; i < senderVirtualSubmoduleCollection.Count; i++)
                    {
                        if (AttributeUtilities.GetPositionNumber(senderVirtualSubmoduleCollection[i]) != 0)
                        {
                            int newLengths = GetModuleLength(senderVirtualSubmoduleCollection[i]);
                            tempCount += newLengths;
                            // When the running sum overflows, the current module opens the next
                            // frame and its length seeds that frame. With a maximum of 768,
                            // modules of 500 and 300 land in frames 1 and 2.
                            if (tempCount > pnDxMaxLength)
                            {
                                frameIndex += 1;
                                tempCount = newLengths;
                            }
                            if (senderModul != null && senderModul.Id == senderVirtualSubmoduleCollection[i].Id)
                            {
                                return frameIndex;
                            }
                        }
                    }
                }
            }

            // If the module is not found, or senderModul is null, this returns the index of the
            // last frame that was counted.
            return frameIndex;
        }

        /// <summary>
        /// Returns if the outputVirtualSubmodule is the last module in the list.
        /// </summary>
        /// <param name="senderVirtualDeviceCore">Device that has the submodule.</param>
        /// <param name="outputVirtualSubmodule">submodule</param>
        /// <returns>returns information as bool</returns>
        public bool IsLastSenderSubmodule(ICoreObject senderVirtualDeviceCore, ICoreObject outputVirtualSubmodule)
        {
            using (ICoreObjectCollection senderVirtualSubmoduleCollection = senderVirtualDeviceCore.GetLinkedObjects(ConfigDeviceItemData.DeviceItems, GetLinkedObjectsFlags.Children))
            {
                if (senderVirtualSubmoduleCollection == null || senderVirtualSubmoduleCollection.Count == 0)
                {
                    return false;
                }

                int i = 0;
                for (i = 0; i < senderVirtualSubmoduleCollection.Count; i++)
                {
                    if (senderVirtualSubmoduleCollection[i].Id == outputVirtualSubmodule.GetParent().Id)
                    {
                        break;
                    }
                }
                // If no module matches, the loop ends at Count, so the result is false. A match
                // counts as last only when it is at the final index.
                return i == (senderVirtualSubmoduleCollection.Count - 1);
            }
        }

        /// <summary>
        /// Returns the module count of the given virtual device.
        /// </summary>
        /// <param name="receiverVirtualDeviceCore"> </param>
        /// <returns>returns module count as int</returns>
        public int GetVirtualDeviceModuleCount(ICoreObject receiverVirtualDeviceCore)
        {
            using (ICoreObjectCollection receivingVirtualSubmodules = receiverVirtualDeviceCore.GetLinkedObjects(ConfigDeviceItemData.DeviceItems, GetLinkedObjectsFlags.Children))
            {
                if (receivingVirtualSubmodules == null)
                {
                    return 0;
                }
                return receivingVirtualSubmodules.Count;
            }
        }

        /// <summary>
        /// Synchronizes the length of all receivers.
        /// </summary>
        /// <param name="outputVirtualSubmodule">sender virtual submodule</param>
        /// <param name="senderVirtualDevice">sender virtual device</param>
        private void SyncReceivers(IConfigBase outputVirtualSubmodule, IConfigBase senderVirtualDevice)
        {
            //get the list of all receiver dxdevices (related through the DDX domain)
            List<ICoreObject> virtualDeviceReceiverList = new List<ICoreObject>();
            List<PnDx1AR4CRHelper> SyncReceiverList = new List<PnDx1AR4CRHelper>();

            int pnDxMaxLength = senderVirtualDevice.LinkAccess.ParentObject.AttributeAccess.GetAnyAttribute<int>("PnMulticastMaxOutputLength", new AttributeAccessCode(), 768);

            using (ICoreObjectCollection receivingVirtualSubmodules = outputVirtualSubmodule.HwcnBasicsFacade.GetConfigObject(PnDxUtility.GetDiagnosticVirtualSubmodule(senderVirtualDevice.CoreObject)).CoreObject.GetLinkedObjects(ConfigDeviceItemData.TransferDeviceItems, GetLinkedObjectsFlags.Children))
            {
                if (receivingVirtualSubmodules != null && receivingVirtualSubmodules.Count > 0)
                {
                    foreach (ICoreObject receivingVirtualSubmodule in receivingVirtualSubmodules)
                    {
                        ICoreObject interfaceFromVirtualSubmodule = PnDxUtility.GetInterfaceFromVirtualSubmodule(receivingVirtualSubmodule);

                        if (virtualDeviceReceiverList.Contains(interfaceFromVirtualSubmodule) == false)
                        {
                            using (ICoreObjectCollection virtualDevices = receivingVirtualSubmodule.GetParent().GetParent().GetLinkedObjects(ConfigDeviceItemData.DeviceItems, GetLinkedObjectsFlags.Children))
                            {
                                if (virtualDevices != null && virtualDevices.Count > 1)
                                {
                                    virtualDeviceReceiverList.Add(interfaceFromVirtualSubmodule);
                                    using (ICoreObjectCollection virtualDevicesCC = virtualDevices[1].GetLinkedObjects(ConfigDeviceItemData.DeviceItems, GetLinkedObjectsFlags.Children))
                                    {
                                        // Each receiver interface is synchronized once. The first
                                        // item of the second device item is used, with the
                                        // sender's frame limit.
                                        SyncReceiverList.Add(new PnDx1AR4CRHelper(virtualDevicesCC[0],pnDxMaxLength));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //syncronize all reccivers
            for (int i = 0; i < SyncReceiverList.Count; i++)
            {
                SyncReceiverList[i].Synchronize(outputVirtualSubmodule);
            }
        }

        /// <summary>
        /// Sets the name of the input to the name of the output module
        /// </summary>
        /// <param name="outputVirtualSubmodule">outputVirtualSubmodule</param>
        /// <param name="inputVirtualSubmodule">inputVirtualSubmodule</param>
        public void SetName(IConfigBase outputVirtualSubmodule, IConfigBase inputVirtualSubmodule)
        {
            if (outputVirtualSubmodule == null || inputVirtualSubmodule == null)
            {
                return;
            }
            string outputVirtualCreatedFromModule = ((IConfigObject)outputVirtualSubmodule.LinkAccess).AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), String.Empty);
            inputVirtualSubmodule.AttributeAccess.SetAnyAttribute<string>("Name", outputVirtualCreatedFromModule);
        }

        /// <summary>
        /// Creates the receiver and its links.
        /// </summary>
        /// <param name="outputVirtualSubmodule">sender submodule</param>
        /// <param name="inputVirtualSubmodule">receiver submodule</param>
        /// <param name="addressLength">addressLength</param>
        public void CreateVirtualDeviceAndLinks(IConfigBase outputVirtualSubmodule, IConfigBase inputVirtualSubmodule, int addressLength)
        {
            if (outputVirtualSubmodule == null || inputVirtualSubmodule == null)
            {
                return;
            }

            if (PnDxUtility.IsOutput(inputVirtualSubmodule) == false)
            {
                
                ICoreObject virtualDeviceReceiver = PnDxUtility.GetVirtualDeviceFromVirtualSubmodule(inputVirtualSubmodule.CoreObject);
                ICoreObject virtualDeviceSender = PnDxUtility.GetVirtualDeviceFromVirtualSubmodule(outputVirtualSubmodule.CoreObject);
                IConfigBase virtualDeviceSenderConfigObject = outputVirtualSubmodule.HwcnBasicsFacade.GetConfigObject(virtualDeviceSender);
                IConfigBase virtualDeviceReceiverConfigObject = outputVirtualSubmodule.HwcnBasicsFacade.GetConfigObject(virtualDeviceReceiver);

                //save the index before the changes in length
                int frameIndexBeforeResizing = GetSenderFrameIndex(virtualDeviceSender, outputVirtualSubmodule.CoreObject.GetParent());

                // The receiver is resized first, then the sender. The receiver's name is then
                // taken from the sender.
                SetAddressLength(inputVirtualSubmodule, addressLength);
                SetAddressLength(outputVirtualSubmodule, addressLength);
                SetName(outputVirtualSubmodule, inputVirtualSubmodule); //modify names, because the receiver takes the name from the OA (which is not unique)
                int frameIndexAfterResizing = GetSenderFrameIndex(virtualDeviceSender, outputVirtualSubmodule.CoreObject.GetParent());

                //check if the index changed, compare if has the oldIndex is smaller than the newIndex
                if (IsLastSenderSubmodule(virtualDeviceSender, outputVirtualSubmodule.CoreObject))
                {
                    if (frameIndexBeforeResizing < frameIndexAfterResizing)
                    {
                        // create link for a new device
                        if (GetVirtualDeviceModuleCount(virtualDeviceReceiver) > 2) // more than 2 modules on device create a new device
                        {
                            CreateNewVirtualDevice(outputVirtualSubmodule, inputVirtualSubmodule, virtualDeviceSenderConfigObject, virtualDeviceReceiverConfigObject);
                        }
                    }
                    else
                    {
                        SyncReceivers(outputVirtualSubmodule, virtualDeviceSenderConfigObject);
                    }
                }
                else // sync all receiver
                {
                    SyncReceivers(outputVirtualSubmodule, virtualDeviceSenderConfigObject);
                }
            }
        }

        /// <summary>
        /// Relinks the parent of the module. 
        /// </summary>
        /// <param name="receiverVirtualModule">real core</param>
        /// <param name="newVirtualDeviceReceiverCore">receiver device it should connect to</param>
        public void ReLinkModuleParent(ICoreObject receiverVirtualModule, ICoreObject newVirtualDeviceReceiverCore)
        {
            if (newVirtualDeviceReceiverCore.IsDeleted || newVirtualDeviceReceiverCore.IsDeleting)
            {
                return;
            }
            int parent = (int)BaseDeviceItemData.Parent;
            // There is no null check on the old parent, unlike SetNewDeviceReceiverParent.
            receiverVirtualModule.RemoveLink((RelationId)parent, receiverVirtualModule.GetParent());
            receiverVirtualModule.AddLink((RelationId)parent, newVirtualDeviceReceiverCore);
        }

        /// <summary>
        /// Checks whether it is allowed to change the lentgh of the output VirtualSubmodule
        /// </summary>
        /// <param name="inputVirtualSubmodule">VirtualSubmodule</param>
        /// <param name="outputVirtualSubmodule">output VirtualSubmodule</param>
        /// <param name="addressLength">addressLength</param>
        /// <returns>returns whether output Length is supported as bool bool</returns>
        public Boolean IsOutputLengthSupported(IConfigBase inputVirtualSubmodule, IConfigBase outputVirtualSubmodule, int addressLength)
        {
            if (inputVirtualSubmodule == null || outputVirtualSubmodule == null)
            {
                return false;
            }

            PnDxHelper dxHelper = new PnDxHelper();
            IPropertyContainer addressObject = dxHelper.GetAddressObject(inputVirtualSubmodule.CoreObject);
            // A missing address object gives length 0 here, and the null check below then
            // returns false.
            int addressLengthReceiving = addressObject != null ? addressObject.GetLength(0) : 0;

            
            ICoreObject virtDev = PnDxUtility.GetVirtualDeviceFromVirtualSubmodule(inputVirtualSubmodule.CoreObject);
            IConfigBase receiverInterfaceSubmodule = inputVirtualSubmodule.HwcnBasicsFacade.GetConfigObject(PnDxUtility.GetInterfaceSubmodule(inputVirtualSubmodule.CoreObject));

            if (addressObject == null || virtDev == null || receiverInterfaceSubmodule == null)
            {
                return false;
            }

            int pnMulticastMaxOutputLength = receiverInterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnMulticastMaxOutputLength", new AttributeAccessCode(), 768);
            int newDataLengthModule = dxHelper.GetAddressLengthOfVirtualSubmodules(PnDxUtility.GetVirtualSubmodulesOfVirtualDevice(virtDev, true));
            
            // The incoming and current receiving lengths are in bits, so they are divided by 8 to
            // get bytes. The sum from GetAddressLengthOfVirtualSubmodules already counts one
            // status byte per submodule.
            newDataLengthModule = newDataLengthModule + addressLength / 8 - addressLengthReceiving / 8;

            // The receiver device overflows its output limit, so the input must move. It goes to a
            // partner device with room, or to a new device when the sender limit allows one.
            if (pnMulticastMaxOutputLength < newDataLengthModule)
            {
                ICoreObject virtualDeviceReceiver = PnDxUtility.GetVirtualDeviceFromVirtualSubmodule(outputVirtualSubmodule.CoreObject);
                if (virtualDeviceReceiver == null)
                {
                    return false;
                }

                int pnMulticastMaxSender = receiverInterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnMulticastMaxSender", new AttributeAccessCode(), 1);
                int pnMulticastMaxReceiver = receiverInterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnMulticastMaxReceiver", new AttributeAccessCode(), 64);
                ICoreObject frameDataSpaceVirtualDevice = null;
                int numberOfReceiverVirtualDevices = 0;
                Boolean newFrameDataSpaceVirtualDeviceFound = false;

                //Try to find a receiver device 
                //1. with enough space  OR
                //2. if no device had not enough space try to find a free receiver device.
                //Also search of the number of the receiver devices. Stop searching and create a new receiver device if we have already pnMulticastMaxReceiver receiver number.
                foreach (ICoreObject receiverDevice in PnDxUtility.GetPartnerVirtualDevices(virtualDeviceReceiver))
                {
                    if (receiverDevice != null && receiverDevice.GetParent().Id == receiverInterfaceSubmodule.CoreObject.Id)
                    {
                        newDataLengthModule = dxHelper.GetAddressLengthOfVirtualSubmodules(PnDxUtility.GetVirtualSubmodulesOfVirtualDevice(receiverDevice, true));

                        newDataLengthModule = newDataLengthModule + addressLength / 8 - addressLengthReceiving / 8;

                        // The last partner device that fits wins, because later matches overwrite
                        // earlier ones.
                        if (pnMulticastMaxOutputLength >= newDataLengthModule)
                        {
                            //found free space
                            frameDataSpaceVirtualDevice = receiverDevice;
                            newFrameDataSpaceVirtualDeviceFound = true;
                        } 
                        numberOfReceiverVirtualDevices++;
                    }
                }

                //create new device if no space and the number of receivers is smaller than the max pnMulticastMaxSender number
                Boolean createNewDevice = false;
                // A new device is created only if none fits and the device count is under
                // PnMulticastMaxSender (default 1). It is refused when PnMulticastMaxReceiver
                // devices (default 64) already exist.
                if (frameDataSpaceVirtualDevice == null && numberOfReceiverVirtualDevices < pnMulticastMaxSender)
                {

                    List<ICoreObject> receivingVirtualSubmodules = PnDxUtility.GetAllVirtualDevices(receiverInterfaceSubmodule.CoreObject, true);
                    if (receivingVirtualSubmodules != null && receivingVirtualSubmodules.Count >= pnMulticastMaxReceiver) 
                    {
                        return false;
                    }

                    // frameDataSpaceVirtualDevice is null at this point. The ref argument
                    // therefore starts empty and receives the newly created device.
                    IConfigBase frameDataSpaceVirtualDeviceConfigObject = receiverInterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(frameDataSpaceVirtualDevice);

                    IConfigBase receiverDdxVirtualModule;
                    createNewDevice = PnDxUtility.CreateVirtualModules(receiverInterfaceSubmodule, IoType.Input, false, ref frameDataSpaceVirtualDeviceConfigObject, out receiverDdxVirtualModule, outputVirtualSubmodule, String.Empty, true, null);

                    if(createNewDevice)
                    {
                        frameDataSpaceVirtualDevice = frameDataSpaceVirtualDeviceConfigObject.CoreObject;

                        IConfigObject ddxModule = receiverInterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(PnDxUtility.GetDiagnosticVirtualSubmodule(virtualDeviceReceiver));
                        IConfigBase dxDevice = receiverInterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(virtualDeviceReceiver);

                        PnDxUtility.CreateVirtualSubmoduleLink(ddxModule, receiverDdxVirtualModule);
                        PnDxUtility.SetPnStationNumber(dxDevice, frameDataSpaceVirtualDeviceConfigObject);
                    }
                    
                }

                // The input's module is relinked from its old parent device to the chosen or new
                // device.
                if (createNewDevice || newFrameDataSpaceVirtualDeviceFound)
                {
                    //delete and create link
                    IConfigBase inputParentOfReceiver = ((IConfigObject)inputVirtualSubmodule).LinkAccess.ParentObject;
                    int parent = (int)BaseDeviceItemData.Parent;
                    ((IConfigObject)inputParentOfReceiver).ConfigObject.CoreObject.RemoveLink((RelationId)parent, ((IConfigObject)((IConfigObject)inputParentOfReceiver).LinkAccess.ParentObject).ConfigObject.CoreObject);
                    ((IConfigObject)inputParentOfReceiver).ConfigObject.CoreObject.AddLink((RelationId)parent, frameDataSpaceVirtualDevice);
                }

                return true;
            }

            // if current virtual module belongs to 1:N relation and the above 1:1 relation is tested above it is necessary
            // to examine remaining partners whether they have space for their modules. if yes than change the parent of the 
            // submodule to this partner device and delete the old virtual device (in case there is only the 1 submodule left).
            return CheckIfOneToNRelationAndResolve(virtDev, outputVirtualSubmodule, inputVirtualSubmodule, receiverInterfaceSubmodule, addressLength);
        }

        /// <summary>
        /// Checks whether the given VirtualSubmodule is part of an 1:N relation and if it is then if the remaing
        /// partners (in fact 1AR4CR modules) have enough space left for the new process image of its own module,
        /// relinks device of the VirtualSubmodule in case of positive found result, deletes current VirtualSubmodule
        /// if it is the only one left on device.
        /// </summary>
        /// <param name="virtualDeviceReceiver">The old virtual device.</param>
        /// <param name="outputVirtualSubmodule">The output virtual submodule.</param>
        /// <param name="inputVirtualSubmodule">The input virtual submodule.</param>
        /// <param name="receiverInterfaceSubmodule">The receiver interface submodule.</param>
        /// <param name="addressLength">length of the module</param>
        /// <returns>returns whether it was possible to resolve 1:N relation.</returns>
        private Boolean CheckIfOneToNRelationAndResolve(ICoreObject virtualDeviceReceiver, IConfigBase outputVirtualSubmodule, IConfigBase inputVirtualSubmodule, IConfigBase receiverInterfaceSubmodule, int addressLength)
        {
            if (virtualDeviceReceiver == null || outputVirtualSubmodule == null || inputVirtualSubmodule == null || receiverInterfaceSubmodule == null)
            {
                return false;
            }

            ICoreObject virtualDeviceSender = PnDxUtility.GetVirtualDeviceFromVirtualSubmodule(outputVirtualSubmodule.CoreObject);
            if (virtualDeviceSender == null)
            {
                return false;
            }

            int pnMulticastMaxOutputLength = receiverInterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnMulticastMaxOutputLength", new AttributeAccessCode(), 768);
            int pnMulticastMaxSender = receiverInterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnMulticastMaxSender", new AttributeAccessCode(), 1);
            int pnMulticastMaxReceiver = receiverInterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnMulticastMaxReceiver", new AttributeAccessCode(), 64);
            int currentInputSubmoduleLength = GetAddressObject(inputVirtualSubmodule).GetLength(0);
            ICoreObject frameDataSpaceVirtualDevice = null;
            int numberOfReceiverVirtualDevices = 0;
            Boolean newFrameDataSpaceVirtualDeviceFound = false;
            int newDataLength = 0;

            // Only modules in the same sender frame as the output can share a receiver device.
            List<ICoreObject> outputSubmodulesBelongingToSameFrame = this.GetOutputSubmodulesBelongingToSameFrame(outputVirtualSubmodule.CoreObject, virtualDeviceSender, pnMulticastMaxOutputLength);
            if (outputSubmodulesBelongingToSameFrame.Count > 0)
            {
                //Try to find a device 
                //      1. either which will be appropriate for frame data sharing (only one looking for such)
                //      OR
                //      2. which so far hasn't got any submodule
                //Also search of the number of the receiver devices. Stop searching and create a new receiver device if we have already pnMulticastMaxReceiver receiver number.

                foreach (ICoreObject receiverDevice in PnDxUtility.GetPartnerVirtualDevices(virtualDeviceSender))
                {
                    if (receiverDevice != null && receiverDevice.GetParent().Id == receiverInterfaceSubmodule.CoreObject.Id)
                    {
                        // A device qualifies when it already receives one of these frame modules
                        // and the new length fits. Otherwise it qualifies when it is nearly empty,
                        // holding fewer than two modules.
                        if (IsAppropriateReceiverDevice(receiverDevice, outputSubmodulesBelongingToSameFrame))
                        {
                            newDataLength = GetAddressLengthOfVirtualSubmodules(PnDxUtility.GetVirtualSubmodulesOfVirtualDevice(receiverDevice, true));

                            newDataLength = newDataLength + addressLength / 8 - currentInputSubmoduleLength / 8;

                            if (pnMulticastMaxOutputLength >= newDataLength)
                            {
                                frameDataSpaceVirtualDevice = receiverDevice;
                                newFrameDataSpaceVirtualDeviceFound = true;
                            }
                        }
                        else if (PnDxUtility.GetVirtualModules(receiverDevice).Count < 2)
                        {
                            frameDataSpaceVirtualDevice = receiverDevice;
                            newFrameDataSpaceVirtualDeviceFound = true;
                        }

                        numberOfReceiverVirtualDevices++;
                    }
                }
            }

            //create new device if no space 
            Boolean createNewDevice = false;
            // This is looked up before creation. If no device was found, it starts null and is
            // filled by CreateVirtualModules.
            IConfigBase frameDataSpaceVirtualDeviceConfigObject = receiverInterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(frameDataSpaceVirtualDevice);

            if (frameDataSpaceVirtualDevice == null && numberOfReceiverVirtualDevices < pnMulticastMaxSender)
            {
                List<ICoreObject> receivingVirtualSubmodules = PnDxUtility.GetAllVirtualDevices(receiverInterfaceSubmodule.CoreObject, true);
                if (receivingVirtualSubmodules != null && receivingVirtualSubmodules.Count >= pnMulticastMaxReceiver)
                {
                    return false;
                }

                IConfigBase receiverDdxVirtualModule;
                createNewDevice = PnDxUtility.CreateVirtualModules(receiverInterfaceSubmodule, IoType.Input, false, ref frameDataSpaceVirtualDeviceConfigObject, out receiverDdxVirtualModule, outputVirtualSubmodule, String.Empty, true, null);
                if (createNewDevice)
                {
                    PnDxUtility.CreateVirtualSubmoduleLink(receiverInterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(PnDxUtility.GetDiagnosticVirtualSubmodule(virtualDeviceSender)), receiverDdxVirtualModule);
                    PnDxUtility.SetPnStationNumber(receiverInterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(virtualDeviceSender), frameDataSpaceVirtualDeviceConfigObject);
                }
            }
            if (createNewDevice || newFrameDataSpaceVirtualDeviceFound)
            {
                //delete and create link
                IConfigBase inputParentOfReceiver = ((IConfigObject)inputVirtualSubmodule).LinkAccess.ParentObject;
                int parent = (int)BaseDeviceItemData.Parent;
                ((IConfigObject)inputParentOfReceiver).ConfigObject.CoreObject.RemoveLink((RelationId)parent, ((IConfigObject)((IConfigObject)inputParentOfReceiver).LinkAccess.ParentObject).ConfigObject.CoreObject);
                ((IConfigObject)inputParentOfReceiver).ConfigObject.CoreObject.AddLink((RelationId)parent, frameDataSpaceVirtualDeviceConfigObject.CoreObject);

                //delete the device if no virtual submodule exists
                if(PnDxUtility.GetVirtualModules(virtualDeviceReceiver).Count < 2 && ExiststCCDX1AR4CRWithTheReceiverDevice(virtualDeviceReceiver, receiverInterfaceSubmodule.CoreObject))
                {
                    DeleteVirtualDevice(virtualDeviceReceiver);
                }
            }
            // This returns true even when nothing was moved.
            return true;
        }

        /// <summary>
        /// Gets a list of all SenderVirtualSubmodules, which will be sent in one frame.
        /// The given outputSubmodule is part of this list.
        /// </summary>
        /// <param name="outputSubmodule">An output submodule.</param>
        /// <param name="virtualDeviceSender">The corresponding virtual sender device.</param>
        /// <param name="pnMulticastMaxOutputLength">The maximum data length, which is allowed for one sender device.</param>
        /// <returns>List of all SenderVirtualSubmodules, which will be sent in one frame.</returns>
        public List<ICoreObject> GetOutputSubmodulesBelongingToSameFrame(ICoreObject outputSubmodule, ICoreObject virtualDeviceSender, int pnMulticastMaxOutputLength)
        {
            List<ICoreObject> submodules = new List<ICoreObject>();

            if (outputSubmodule == null || virtualDeviceSender == null)
            {
                return submodules;
            }

            // get the dxAr module for this sender module
            ICoreObject dxDevice = virtualDeviceSender.GetParent();
            int slot = PnDxUtility.GetPnStationNumber(virtualDeviceSender);
            long addressLengthSum = 0;
            Boolean outputSubmoduleFound = false;

            // Modules are taken in sorted order for the sender's station slot, so frame boundaries
            // are rebuilt in transmission order.
            foreach (ICoreObject module in PnDxUtility.GetModulesFromCoreObjectsSorted(PnDxUtility.GetModules(dxDevice, slot)))
            {
                ICoreObject submod = PnDxUtility.GetVirtualSubmodule(module);
                if (!PnDxUtility.IsDiagnostic(submod))
                {
                    // collect modules of this frame
                    if (submod.Id == outputSubmodule.Id)
                    {
                        outputSubmoduleFound = true;
                    }
                    submodules.Add(submod);

                    addressLengthSum += GetAddressLength(submod) + LengthIOPS;
                    // When the sum overflows after the output was found, the current module starts
                    // the next frame and is excluded. Otherwise the list restarts at this module.
                    if (addressLengthSum > pnMulticastMaxOutputLength)
                    {
                        // start a new frame with virtualsubmodule
                        if (!(submod == outputSubmodule) && outputSubmoduleFound)
                        {
                            // the submodule dont need to be moved
                            submodules.Remove(submod);
                            return submodules;
                        }
                        else
                        {
                            // this module should be moved
                            submodules.Clear();
                            submodules.Add(submod);
                            addressLengthSum = GetAddressLength(submod) + LengthIOPS;
                        }
                    }
                }
            }

            return submodules;
        }
        
        /// <summary>
        /// checks if device is appropriate to receive DX-AR submodules of the given other submodules list
        /// </summary>
        /// <param name="receiverVirtualDevice">receiverVirtualDevice</param>
        /// <param name="outputSubmodules">outputSubmodules</param>
        /// <returns>returns receiver as IAppropriateReceiverDevice bool</returns>
        public Boolean IsAppropriateReceiverDevice(ICoreObject receiverVirtualDevice, ICollection<ICoreObject> outputSubmodules)
        {
            if (receiverVirtualDevice == null || outputSubmodules == null)
            {
                return false;
            }

            List<ICoreObject> virtualSubmodules = PnDxUtility.GetVirtualSubmodulesOfVirtualDevice(receiverVirtualDevice, true);

            foreach (ICoreObject module in virtualSubmodules)
            {
                ICoreObject partnerVirtualSubmodule = PnDxUtility.GetPartnerVirtualSubmoduleDDx(module);
                if (outputSubmodules.Contains(partnerVirtualSubmodule))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks if the virtual device is existing with more than one 1AR4CR device.
        /// </summary>
        /// <param name="virtualDeviceReceiver">VirtualDeviceReceiver</param>
        /// <param name="receiverInterfaceSubmodule">ReceiverInterfaceSubmodule</param>
        /// <returns>returns whether virtual device is with more than one 1AR4CR device</returns>
        private Boolean ExiststCCDX1AR4CRWithTheReceiverDevice(ICoreObject virtualDeviceReceiver, ICoreObject receiverInterfaceSubmodule)
        {
            // This returns false only when both are null. If just one is null, the calls below
            // fail.
            if (virtualDeviceReceiver == null && receiverInterfaceSubmodule == null)
            {
                return false;
            }
            //get collection of 1AR4CR-Modules that are linked to the Dx-Module via DDX
            using (ICoreObjectCollection diagnosticVirtualSubmoduleLinkCollection =
                PnDxUtility.GetPartnersVirtualSubmoduleDDX(PnDxUtility.GetPartnerVirtualSubmoduleDDx(PnDxUtility.GetDiagnosticVirtualSubmodule(virtualDeviceReceiver))))
            {
                if (diagnosticVirtualSubmoduleLinkCollection != null)
                {
                    int cellCounter = 0;

                    //search trought the links until virtual devices with more than one slot are found
                    foreach(ICoreObject diagnosticVirtualSubmoduleLinkObject in diagnosticVirtualSubmoduleLinkCollection)
                    {
                        if (PnDxUtility.GetVirtualDeviceFromVirtualSubmodule(diagnosticVirtualSubmoduleLinkObject).GetParent().Id == receiverInterfaceSubmodule.Id)
                        {
                            cellCounter += 1;
                        }
                    }

                    // This is true only when at least two DDX partner links point to virtual
                    // devices under this receiver interface.
                    if (cellCounter > 1)
                    {
                        return true;// there are more than 1 modules
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Calculates the frame data and number of frames needed for the receiver virtual device to be created
        /// and writes the results to the pnDxFrameData.
        /// </summary>
        /// <param name="receiverVirtualDevice">Receiver virtual device to be working with. </param>
        /// <param name="linkedPartner">Virtual submodule that has been just refreshed (initiater of refreshment procedure).</param>
        /// <param name="linkedPartnerVirtualDevice">The virtual device which datalengthes have been refreshed (belongs to linkedPartner).</param>
        /// <param name="isReceiverInTheMrpdRing">Indicates whether current receiver virtual device is part of MRPD ring. </param>
        /// <param name="newDataLengthPartner">New data length of linkedPartner.</param>
        /// <param name="pnFrameDataLimits">The limitations, which are given by this device.</param>
        /// <param name="pnDxFrameData">data frame information</param>
        private void CalculateFrameDataForReceiverVirtualDevice(ICoreObject receiverVirtualDevice, ICoreObject linkedPartner, ICoreObject linkedPartnerVirtualDevice,
            bool isReceiverInTheMrpdRing, int newDataLengthPartner, IPnDxFrameDataLimitObject pnFrameDataLimits, ref IPnDxFrameData pnDxFrameData)
        {
            IList<ICoreObject> virtualModules = PnDxUtility.GetVirtualModules(receiverVirtualDevice);
            if (virtualModules != null)
            {
                foreach (ICoreObject virtualModule in virtualModules)
                {
                    ICoreObject submodule = PnDxUtility.GetVirtualSubmodule(virtualModule);

                    if (submodule != null)
                    {
                        int submoduleAddressLength = GetAddressLength(submodule);
                        // Submodules with zero length add no frame data.
                        if (submoduleAddressLength > 0)
                        {
                            int frameDataIncrease = CalculateFrameDataIncrease(linkedPartner, newDataLengthPartner, linkedPartnerVirtualDevice,
                                receiverVirtualDevice, submodule, submoduleAddressLength);

                            this.IncreaseFrameDataLength(ref pnDxFrameData, frameDataIncrease);
                            // The order matters. The frame count is checked against the
                            // overflowing LastFrameData before CalculateNewFrameDataLength resets
                            // it to the current increase.
                            this.IncrementFrameCount(ref pnDxFrameData, pnFrameDataLimits.MaxFrameDataLength, isReceiverInTheMrpdRing);
                            this.CalculateNewFrameDataLength(ref pnDxFrameData, pnFrameDataLimits.MaxFrameDataLength, frameDataIncrease);

                            // we don't need further calculation if everything is locked at this point
                            if (this.IsFrameDataLimitExceeded(pnDxFrameData, pnFrameDataLimits))
                            {
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns whether data length limit has been exceeded.
        /// </summary>
        /// <param name="pnDxFrameData">frame limit</param>
        /// <param name="pnFrameDataLimits">frame limits</param>
        /// <returns>returns whether the limits are exceeding as bool</returns>
        private bool IsFrameDataLimitExceeded(IPnDxFrameData pnDxFrameData, IPnDxFrameDataLimitObject pnFrameDataLimits)
        {
            // The limit is exceeded when any one of these holds: total data is too large, frames
            // plus MRPD frames are too many, MRPD frames alone are too many, or the last frame is
            // too full.
            return pnDxFrameData.TotalFrameData > pnFrameDataLimits.MaxTotalDataLength ||
                   (pnDxFrameData.FrameCount + pnDxFrameData.MRPDFrameCount > pnFrameDataLimits.MaxSenderFrames) ||
                   pnDxFrameData.MRPDFrameCount > pnFrameDataLimits.MaxSenderFramesMRPD ||
                   pnDxFrameData.LastFrameData > pnFrameDataLimits.MaxFrameDataLength;
        }

        /// <summary>
        /// Increases frame data lengths by given amount.
        /// </summary>
        /// <param name="pnDxFrameData">frame data</param>
        /// <param name="frameDataIncrease">frame data increase</param>
        private void IncreaseFrameDataLength(ref IPnDxFrameData pnDxFrameData, int frameDataIncrease)
        {
            pnDxFrameData.LastFrameData += frameDataIncrease;
            pnDxFrameData.TotalFrameData += frameDataIncrease;
        }

        /// <summary>
        /// Calculates new the frame data length. If necessary the name <see cref="IPnDxFrameData.LastFrameData"/> is acknowledged
        /// because a new device will come into existence.
        /// </summary>
        /// <param name="pnDxFrameData">frame data</param>
        /// <param name="pnMulticastMaxOutputLength">max output length</param>
        /// <param name="frameDataLengthIncrease">length increase</param>
        private void CalculateNewFrameDataLength(ref IPnDxFrameData pnDxFrameData, int pnMulticastMaxOutputLength, int frameDataLengthIncrease)
        {
            if (pnDxFrameData.LastFrameData > pnMulticastMaxOutputLength)
            {
                // On overflow the current submodule opens a new frame. LastFrameData keeps only
                // its own contribution.
                pnDxFrameData.LastFrameData = frameDataLengthIncrease;
            }
        }

        /// <summary>
        /// Increments frame count if still capable of holding more data.
        /// </summary>
        /// <param name="pnDxFrameData">frame data</param>
        /// <param name="pnMulticastMaxOutputLength">max output length</param>
        /// <param name="isReceiverInTheMrpdRing">mrpd ring receiver</param>
        private void IncrementFrameCount(ref IPnDxFrameData pnDxFrameData, int pnMulticastMaxOutputLength, bool isReceiverInTheMrpdRing)
        {
            if (pnDxFrameData.LastFrameData > pnMulticastMaxOutputLength)
            {
                pnDxFrameData.FrameCount++;
                if (isReceiverInTheMrpdRing)
                {
                    pnDxFrameData.MRPDFrameCount++;
                }
            }
        }

        /// <summary>
        /// Calculates frame data increase for given receiver device. (initial value for given receiver device should always be 1).
        /// </summary>
        /// <param name="linkedPartner">Virtual submodule that has been just refreshed (initiater of refreshment procedure).</param>
        /// <param name="newDataLengthPartner">New data length of linkedPartner.</param>
        /// <param name="linkedPartnerVirtualDevice">The virtual device which datalengthes have been refreshed (belongs to linkedPartner).</param>
        /// <param name="receiverVirtualDevice">Receiver virtual device to be working with. </param>
        /// <param name="currentVirtualSubmodule">Current virtual submodule, which data length increase will be calculated now.</param>
        /// <param name="currentVirtualSubmoduleAddressLength">Old data length of current virtual submodule.</param>
        /// <returns>Data length increase for give receiver device.</returns>
        private int CalculateFrameDataIncrease(ICoreObject linkedPartner, int newDataLengthPartner, 
            ICoreObject linkedPartnerVirtualDevice, ICoreObject receiverVirtualDevice, ICoreObject currentVirtualSubmodule, int currentVirtualSubmoduleAddressLength)
        {
            // The resized partner submodule also adds its length delta. Every other submodule
            // contributes its current length only.
            int frameDataIncrease = currentVirtualSubmoduleAddressLength + 1;  // + 1 for the frame data status
            if (newDataLengthPartner != 0)
            {
                // The delta is applied only to the exact submodule on the same virtual device that
                // was resized.
                if (linkedPartnerVirtualDevice.Id == receiverVirtualDevice.Id && linkedPartner.Id == currentVirtualSubmodule.Id)
                {
                    frameDataIncrease += newDataLengthPartner;
                }
            }
            return frameDataIncrease;
        }

        private List<IConfigBase> GetVirtualSubmodules(IConfigBase interfaceSubmodule, Func<ICoreObject, bool> virtualSubmoduleFilter)
        {
            List<IConfigBase> returnList = new List<IConfigBase>();

            if (interfaceSubmodule == null || (!PnDxUtility.ExistsDirectDataExchange(interfaceSubmodule)))
            {
                return returnList;
            }

            List<ICoreObject> virtualDevices = PnDxUtility.GetAllVirtualDevices(interfaceSubmodule.CoreObject, false);
            if (virtualDevices == null || virtualDevices.Count <= 0)
            {
                return returnList;
            }

            foreach (ICoreObject virtualDeviceReal in virtualDevices)
            {
                List<ICoreObject> virtualModules = PnDxUtility.GetVirtualModules(virtualDeviceReal);
                if (virtualModules != null && virtualModules.Count > 0)
                {
                    foreach (ICoreObject virtualModule in virtualModules)
                    {
                        ICoreObject virtualSubmodule = PnDxUtility.GetVirtualSubmodule(virtualModule);

                        if (virtualSubmodule != null && virtualSubmoduleFilter(virtualSubmodule))
                        {
                            returnList.Add(interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(virtualSubmodule));
                        }
                    }
                }
            }
            return returnList;
        }

        private void CreateNewVirtualDevice(IConfigBase outputVirtualSubmodule, IConfigBase inputVirtualSubmodule, IConfigBase senderVirtualDevice, IConfigBase receiverVirtualDevice)
        {
            ICoreObject createdVirtualDeviceReceiverCoreObj = null;

            // create a new device
            IConfigBase createdOutputVirtualModule = outputVirtualSubmodule.HwcnBasicsFacade.GetConfigObject(createdVirtualDeviceReceiverCoreObj);
            IConfigBase createdReceiverDdxVirtualModule;
            // The created device is returned through the ref parameter, which starts as the config
            // object for null.
            bool result = PnDxUtility.CreateVirtualModules(receiverVirtualDevice.LinkAccess.ParentObject, IoType.Input, false, ref createdOutputVirtualModule, out createdReceiverDdxVirtualModule, outputVirtualSubmodule, String.Empty, true, null);

            if (result)
            {
                createdVirtualDeviceReceiverCoreObj = createdOutputVirtualModule.CoreObject;

                // create link from dx-sender to the diag cell of the belonging 1ar4-cr device
                PnDxUtility.CreateVirtualSubmoduleLink(outputVirtualSubmodule.HwcnBasicsFacade.GetConfigObject(PnDxUtility.GetDiagnosticVirtualSubmodule(senderVirtualDevice.CoreObject)), createdReceiverDdxVirtualModule);
                PnDxUtility.SetPnStationNumber(senderVirtualDevice, createdOutputVirtualModule);

                // re-link the old submodule to the new device
                ReLinkModuleParent(inputVirtualSubmodule.CoreObject.GetParent(), createdVirtualDeviceReceiverCoreObj);
            }
        }

        /// <summary>
        /// Gets the subnet from the collection containing the device's nodes.
        /// </summary>
        /// <param name="acfNodeType">ACF node type.</param>
        /// <param name="deviceNodesCollection">The collection containing the device's nodes.</param>
        /// <returns>Subnet of the specified type.</returns>
        private IConfigBase GetSubnetFromDeviceNodes(System.Type acfNodeType, IConfigObjectCollection deviceNodesCollection)
        {
            IConfigBase subnet = null;
            foreach (IConfigBase deviceNode in deviceNodesCollection)
            {
                INode node = deviceNode as INode;
                if (node == null)
                {
                    // try to get from object
                    node = deviceNode.ConfigObject.HwcnBasicsFacade.GetSmartConfigObject(deviceNode.ConfigObject, typeof(INode)) as INode;
                }
                if (node != null)
                {
                    // A null node type accepts any node. When several nodes match, the last one's
                    // subnet wins.
                    if (node.GetType() == acfNodeType || acfNodeType == null)
                    {
                        IConfigBase attachedSubnet = node.Subnet;
                        if (attachedSubnet != null)
                        {
                            subnet = attachedSubnet;
                        }
                    }
                }
            }
            return subnet;
        }

        #endregion
    }
}
