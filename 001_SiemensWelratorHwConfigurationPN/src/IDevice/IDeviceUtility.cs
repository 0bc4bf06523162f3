using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.PnFunction.CommunicationType;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.BusinessLogic.UploadProxy;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>
    /// This class provides useful methods for iDevice functionalities.
    /// </summary>
    internal static class IDeviceUtility
    {
        #region Field (public)

        /// <summary>
        /// Virtual F-Submodule name
        /// </summary>
        public const string VirtualFSubmoduleTypeName = "IDevice\\MDD_Virtual_F_PnSubmodule_1.0";

        #endregion

        #region Methods (internal)

        /// <summary>
        /// Gets the interface sub module
        /// </summary>
        /// <param name="virtualSubmodule">Local Virtual Submodule</param>
        internal static IConfigBase GetInterfaceSubmodule(IConfigObject virtualSubmodule)
        {
            // Goes up three parents from the virtual submodule and gives null as soon as one link
            // is missing.
            IConfigBase subModule = null;

            // goes upwards 3 layers to get interface submodule
            if (virtualSubmodule != null)
            {
                IConfigBase parentSubModule = virtualSubmodule.LinkAccess.ParentObject;
                if (parentSubModule != null)
                {
                    IConfigBase parentSubSlot = ((IConfigObject)parentSubModule).LinkAccess.ParentObject;
                    if (parentSubSlot != null)
                    {
                        subModule = ((IConfigObject)parentSubSlot).LinkAccess.ParentObject;
                    }
                }
            }
            
            return subModule;
        }

        /// <summary>
        /// Gets the I/O type.
        /// </summary>
        /// <param name="virtualSubmodule">Local Virtual Submodule</param>        
        internal static IoType GetIOType(IConfigBase virtualSubmodule)
        {
            return (IoType)virtualSubmodule.AttributeAccess.GetAnyAttribute<int>("IoType", new AttributeAccessCode(), 0);
        }

        /// <summary>
        /// Returns the opposite I/O value for multi I/O case
        /// </summary>
        /// <param name="ioType">IoType</param>
        internal static IoType InvertIOType(IoType ioType)
        {
            switch (ioType)
            {
                case IoType.Input:
                    return IoType.Output;
                case IoType.Output:
                    return IoType.Input;
                case IoType.Undefined:
                    return IoType.Undefined;
                case IoType.Inout:
                    return IoType.Inout;
                default:
                    // An unknown IO type maps to the enum's zero value.
                    return 0;
            }
        }

        /// <summary>
        /// Gets the unit.
        /// </summary>
        /// <param name="virtualSubmodule">Local Virtual Submodule</param>
        private static PnAddressMappingUnit GetUnit(IConfigObject virtualSubmodule)
        {
            return (PnAddressMappingUnit)virtualSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnAddressMappingUnit", new AttributeAccessCode(), 0u);
        }

        /// <summary>
        /// Gets the byte length of module.
        /// </summary>
        /// <param name="virtualSubmodule">Local Virtual Submodule</param>        
        internal static int GetByteLength(IConfigBase virtualSubmodule)
        {
            int byteLength = 0;
            // Only pure Input or Output submodules have a length; Inout and Undefined give 0.
            IoType ioType = GetIOType(virtualSubmodule);

            if (ioType == IoType.Input)
            {
                byteLength = virtualSubmodule.AttributeAccess.GetAnyAttribute<int>("InAddressRange", new AttributeAccessCode(), 0);
            }
            else if (ioType == IoType.Output)
            {
                byteLength = virtualSubmodule.AttributeAccess.GetAnyAttribute<int>("OutAddressRange", new AttributeAccessCode(), 0);
            }
            return byteLength;
        }

        /// <summary>
        /// Gets the length of module.
        /// </summary>
        /// <param name="virtualSubmodule">Local Virtual Submodule</param>        
        internal static int GetLength(IConfigObject virtualSubmodule)
        {
            int length = GetByteLength(virtualSubmodule);
            if (GetUnit(virtualSubmodule) == PnAddressMappingUnit.Words)
            {
                // In word units the byte length is halved with integer division, so 7 bytes become
                // 3 words.
                length = length / 2;
            }

            return length;
        }

        /// <summary>
        /// Checks the communication type.
        /// </summary>
        /// <param name="virtualSubmodule">Virtual subModul</param>
        /// <param name="commType">The type of the comm</param>
        internal static bool IsCommunicationTypeOf(IConfigObject virtualSubmodule, int commType)
        {
            if (virtualSubmodule == null)
            {
                throw new ArgumentNullException("virtualSubmodule");
            }

            AttributeAccessCode attributeCode = new AttributeAccessCode();
            int type = virtualSubmodule.AttributeAccess.GetAnyAttribute<int>("AMCommunicationType", attributeCode, 0);

            // A failed read gives false even when commType is 0, the default value.
            return attributeCode.IsOkay && type == commType;
        }

        /// <summary>
        /// Gets the opposite submodule.
        /// </summary>
        /// <param name="virtualSubmodule">The virtual submodule.</param>
        internal static IConfigBase GetOppositeVirtualSubmodule(this IConfigBase virtualSubmodule)
        {
            return NavigationUtilities.GetOppositeVirtualSubmodule(virtualSubmodule.CoreObject).GetConfigObject();
        }

        /// <summary>
        /// Gets the virtual module connected to the pc
        /// </summary>
        /// <param name="pc">property container</param>
        internal static ICoreObject GetVirtualModuleOfAddressPC(IPropertyContainer pc)
        {
            ICoreObject addressee = pc.GetAddressee(false);
            // The virtual module is the parent of the addressee; with no addressee the result is
            // null.
            return (addressee != null) ? addressee.GetParent() : null;
        }

        /// <summary>
        /// Gets the position number of the submodule or the device the addressPC is connected to.
        /// </summary>
        /// <param name="pc">The addressPC.</param>
        /// <param name="useSubslot">if set to <c>true</c> [use subslot].</param>
        internal static int GetPositionNumberOfAddressPC(IPropertyContainer pc, bool useSubslot)
        {
            // -1 is returned when pc is null or has no addressee.
            int returnValue = -1;
            if (pc != null)
            {
                ICoreObject addressee = useSubslot ? pc.GetAddressee(false) : GetVirtualModuleOfAddressPC(pc);

                if (addressee != null)
                {
                    returnValue = AttributeUtilities.GetPositionNumber(addressee);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the xdd property adapter.
        /// </summary>
        /// <param name="attribute">The attribute.</param>
        /// <param name="address">The address.</param>
        internal static IPropertyAdapter GetXddPropertyAdapter(AddressMappingUtilityAddressAttribute attribute, IPropertyContainer address)
        {
            if (address == null)
            {
                return null;
            }
            
            switch (attribute)
            {
                case AddressMappingUtilityAddressAttribute.AddressValue:
                    return address["StartAddress"];
                case AddressMappingUtilityAddressAttribute.ProcessImagePartitionNumber:
                    return address["ProcessImagePartNumber"];
                case AddressMappingUtilityAddressAttribute.TransferAreaName:
                    IConfigBase module = (IConfigBase)address.GetAddresseeConfigObject(true);
                    // The input range is shown for input addresses; all other IO types use the
                    // output range.
                    string attributeInfoName = (address.GetIoType() == IoType.Input) ? "InAddressRangeUI" : "OutAddressRangeUI";

                    return MDDUtility.GetXddPropertyAdapter(module, attributeInfoName);
                case AddressMappingUtilityAddressAttribute.SlotNumber:
                    IConfigBase localSubModule = (IConfigBase)address.GetAddresseeConfigObject(true);
                    string name = "PositionNumberUI";

                    return MDDUtility.GetXddPropertyAdapter(localSubModule, name);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns Addresses IO Types
        /// </summary>
        /// <param name="sourceObject">Interface PC</param>
        internal static IoType GetIoType(IConfigBase sourceObject)
        {
            AttributeAccessCode attributeCode = new AttributeAccessCode();
            // A missing attribute gives -1 cast to IoType, which may not be a defined member,
            // unlike GetIOType, which defaults to 0.
            return (IoType)sourceObject.AttributeAccess.GetAnyAttribute<int>("IoType", attributeCode, -1);
        }

        /// <summary>
        /// Gets the address objects pc.
        /// </summary>
        /// <param name="virtualModule">The virtual module.</param>
        /// <param name="ioType">The new io type.</param>
        internal static IList<IPropertyContainer> GetAddressObjectsPC(IConfigBase virtualModule, int ioType)
        {
            IList<IPropertyContainer> list = new List<IPropertyContainer>();
            if (virtualModule != null)
            {
                IList<IPropertyContainer> allAddressesChecked = virtualModule.CoreObject.GetAllAddressesChecked().ToList();

                foreach (IPropertyContainer address in allAddressesChecked)
                {
                    int addressIoType = (int)address.GetIoType();
                    // The IO type works as a bit mask, so any shared bit selects the address; for
                    // example, asking for Inout also picks up Input and Output addresses if their
                    // bits are part of Inout.
                    if ((ioType & addressIoType) != 0)
                    {
                        list.Add(address);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Gets the address objects.
        /// </summary>
        /// <param name="virtualModule">The virtual module.</param>
        /// <param name="firstAddressObject">The first address object.</param>
        /// <param name="secondAddressObject">The second address object.</param>
        internal static void GetAddressObjects(IConfigBase virtualModule, ref IPropertyContainer firstAddressObject, ref IPropertyContainer secondAddressObject)
        {
            // If several addresses have the same IO type, the last one wins; addresses of other
            // types leave both references unchanged.
            foreach (IPropertyContainer address in virtualModule.CoreObject.GetAllAddressesChecked())
            {
                IoType ioType = address.GetIoType();
                if (ioType == IoType.Input)
                {
                    firstAddressObject = address;
                }
                else if (ioType == IoType.Output)
                {
                    secondAddressObject = address;
                }
            }
        }

        /// <summary>
        /// Gets the address object of virtual device PC.
        /// </summary>
        /// <param name="virtualDevice">The virtual device.</param>
        internal static IPropertyContainer GetAddressObjectOfVirtualDevicePC(IConfigObject virtualDevice, int positionNumber)
        {
            if (virtualDevice == null)
            {
                return null;
            }

            IPropertyContainer inputPC = null;
            IPropertyContainer outputPC = null;

            IConfigBase virtualSubmodule = (IConfigBase)VirtualObjectsUtility.GetVirtualSubmodule(virtualDevice, positionNumber);
            if (virtualSubmodule != null)
            {
                GetAddressObjects(virtualSubmodule, ref inputPC, ref outputPC);
            }

            // The input address is preferred; the output address is returned only when there is no
            // input address.
            return (inputPC != null) ? inputPC : outputPC;
        }

        /// <summary>
        /// Determines whether this decentral Device as iDevice (DEC-PDEV).
        /// </summary>
        /// <param name="iDeviceInterfaceSubmodule">The i device interface submodule.</param>
        public static bool IsStandaloneDecPDEV(IConfigBase iDeviceInterfaceSubmodule)
        {
            bool isStandaloneDecPDEV = false;

            // A null submodule or a system HMI is never a standalone DEC-PDEV.
            if (iDeviceInterfaceSubmodule == null || Subtype.IsSystemHMI((IConfigObject)iDeviceInterfaceSubmodule))
            {
                return isStandaloneDecPDEV;
            }

            ICoreObject ioController = iDeviceInterfaceSubmodule.CoreObject.GetIOControllerFromIODevice();
            uint deviceSupportRouting = ((IConfigObject)iDeviceInterfaceSubmodule).AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", new AttributeAccessCode(), 0u);

            // It counts as standalone only when no IO controller is assigned and
            // "PnPdevParametrizationDecentral" is exactly 1.
            if (ioController == null && deviceSupportRouting == 1)
            {
                isStandaloneDecPDEV = true;
            }

            return isStandaloneDecPDEV;
        }
   
        /// <summary>
        /// Gets sorted List of PD submodules
        /// which can have datasets (submodules and port submodules) of iDevice module 
        /// </summary>
        /// <param name="interfaceSubmodule">Interface Submodule</param>
        internal static IList<IConfigBase> GetPnPDEVSubmodulesSortedOfIDeviceModule(this IConfigBase interfaceSubmodule)
        {
            IList<IConfigBase> subModuleList = new List<IConfigBase>();
            SortedList<int, IConfigBase> portList = new SortedList<int, IConfigBase>();

            if (interfaceSubmodule == null)
            {
                return subModuleList;
            }

            DeviceItemType deviceItemType = DeviceItemType.Get(interfaceSubmodule);
            if (deviceItemType == null)
            {
                return subModuleList;
            }

            if (deviceItemType.InterfaceSubmodule && AttributeUtilities.IsActiveProfinetInterfaceSubmodule(interfaceSubmodule))
            {
                subModuleList.Add(interfaceSubmodule as IConfigBase);
                // Elements with no ConfigObjectType are skipped before their item type is read.
                foreach (IConfigBase configObject in ((IConfigObject)interfaceSubmodule.AcfManager).LinkAccess.GetLinkedObjects((int)DeviceItemData.Elements, null))
                {
                    if (configObject.ConfigObjectType != null)
                    {
                        deviceItemType = DeviceItemType.Get((IConfigObject)configObject);
                        if (deviceItemType.Port)
                        {
                            int positionNumber = ((IConfigObject)configObject).AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), 0);
                            // SortedList.Add throws on a duplicate position number; the list keeps
                            // ports in ascending position order.
                            portList.Add(positionNumber, configObject);
                        }
                    }
                }
            }

            // The interface submodule always comes first, followed by the ports in position order;
            // an inactive or non-interface submodule gives an empty list.
            foreach (IConfigBase port in portList.Values)
            {
                subModuleList.Add(port);
            }

            return subModuleList;
        }

        /// <summary>
        /// Gets the common synchronous protocols.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        internal static List<PnIrtSupportedSyncProtocols> GetCommonSyncProtocols(IConfigBase interfaceSubmodule)
        {
            List<PnIrtSupportedSyncProtocols> commonSyncProtocols = new List<PnIrtSupportedSyncProtocols>();

            IConfigBase interfaceOwner = NavigationUtilities.GetControllerOfDevice(interfaceSubmodule);
            if (interfaceOwner != null)
            {
                AttributeAccessCode attributeCode = new AttributeAccessCode();
                // The controller's list is only read when the device has a controller; without one
                // the result is empty.
                ICompositeAttribute suppSyncProtocols = ((IConfigObject)interfaceOwner).AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnIrtSupportedSyncProtocols/Enumerated", attributeCode, null);

                if (attributeCode.IsOkay)
                {
                    foreach (ICompositeAttribute attr in suppSyncProtocols.Children)
                    {
                        // Enum.Parse ignores case here but throws for a value that is not a member
                        // of the enum.
                        PnIrtSupportedSyncProtocols syncProtocol = (PnIrtSupportedSyncProtocols)Enum.Parse(typeof(PnIrtSupportedSyncProtocols), attr.Value, true);
                        //// We will show only those sync protocols, which are supported by both - controller and device.
                        if (GetSuppSyncProtocols(interfaceSubmodule).Contains(syncProtocol))
                        {
                            commonSyncProtocols.Add(syncProtocol);
                        }
                    }
                }
            }

            return commonSyncProtocols;
        }

        /// <summary>
        /// Gets the supp sync protocols.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        private static List<PnIrtSupportedSyncProtocols> GetSuppSyncProtocols(IConfigBase interfaceSubmodule)
        {
            List<PnIrtSupportedSyncProtocols> syncProtocols = new List<PnIrtSupportedSyncProtocols>();

            AttributeAccessCode attributeCode = new AttributeAccessCode();
            ICompositeAttribute pnIrtSupportedSyncProtocols = interfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnIrtSupportedSyncProtocols/Enumerated", attributeCode, null);

            // A failed read gives an empty list instead of an error.
            if (attributeCode.IsOkay)
            {
                foreach (ICompositeAttribute attr in pnIrtSupportedSyncProtocols.Children)
                {
                    PnIrtSupportedSyncProtocols syncProtocol = (PnIrtSupportedSyncProtocols)Enum.Parse(typeof(PnIrtSupportedSyncProtocols), attr.Value, true);
                    syncProtocols.Add(syncProtocol);
                }
            }

            return syncProtocols;
        }

        /// <summary>
        /// Gets the supp frame classes.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        internal static List<PnIoFrameClass> GetSuppFrameClasses(this IConfigBase interfaceSubmodule)
        {
            List<PnIoFrameClass> frameClasses = new List<PnIoFrameClass>();

            AttributeAccessCode attributeCode = new AttributeAccessCode();
            ICompositeAttribute pnIrtSupportedFrameClasses = interfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnIoSuppFrameClass/Enumerated", attributeCode, null);

            // A failed read gives an empty list; an unknown frame-class value makes Enum.Parse
            // throw.
            if (attributeCode.IsOkay)
            {
                foreach (ICompositeAttribute attr in pnIrtSupportedFrameClasses.Children)
                {
                    PnIoFrameClass ioFrameClass = (PnIoFrameClass)Enum.Parse(typeof(PnIoFrameClass), attr.Value, true);
                    frameClasses.Add(ioFrameClass);
                }
            }

            return frameClasses;
        }

        /// <summary>
        /// Gets the frame data list.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        [Obsolete("Isn't used anymore")]
        internal static IPnFrameData GetFrameDataList(IConfigObject interfaceSubmodule)
        {
            List<IPnFrameData> frameDataList = NavigationUtilities.GetPnFrameDataListOfDevice((IConfigObject)interfaceSubmodule.ConfigObject, false);
            if (frameDataList != null && frameDataList.Count > 0)
            {
                return frameDataList[0];
            }
            return null;
        }

        /// <summary>
        /// Deletes the address map item.
        /// </summary>
        /// <param name="pnInterface">The pn interface.</param>
        /// <param name="subslotNumber">The subslot number.</param>
        /// <param name="useSubslot">if set to <c>true</c> [use subslot].</param>
        [Obsolete("Isn't used anymore")]
        private static void DeleteAddressMapItem(IConfigBase pnInterface, int subslotNumber, bool useSubslot)
        {
            List<IConfigObject> virtualSubmodules = new List<IConfigObject>();
            IConfigObject localLayer = NavigationUtilities.GetVirtualIDevice((IConfigObject)pnInterface, true);
            IConfigObject remoteLayer = NavigationUtilities.GetVirtualIDevice((IConfigObject)pnInterface, false);

            if (localLayer != null)
            {
                virtualSubmodules.Add((IConfigObject)VirtualObjectsUtility.GetVirtualSubmodule(localLayer, subslotNumber, false, useSubslot));
            }
            if (remoteLayer != null)
            {
                virtualSubmodules.Add((IConfigObject)VirtualObjectsUtility.GetVirtualSubmodule(remoteLayer, subslotNumber, false, useSubslot));
            }

            IMethodData action = pnInterface.HwcnBasicsFacade.CreateMethodData();
            action.Name = "DeleteAddressMapping";
            action.Arguments["VirtualSubmodulesToDelete"] = virtualSubmodules;
            ((IConfigObject)pnInterface).BaseActions.CallMethod(action);
        }

        /// <summary>
        /// Sets name of the area.
        /// </summary>
        /// <param name="subModule">The sub module.</param>
        /// <param name="propertyValue">The property value.</param>
        /// <param name="useSubSlot">if set to <c>true</c> [use sub slot].</param>
        internal static bool SetTransferAreaName(IConfigBase subModule, object propertyValue, bool useSubSlot)
        {
            if (subModule == null)
            {
                throw new ArgumentNullException("subModule");
            }

            if (propertyValue == null)
            {
                return false;
            }

            // Surrounding whitespace is dropped, so a name of spaces only counts as empty and
            // nothing is written.
            string newName = propertyValue.ToString().Trim();
            if (string.IsNullOrEmpty(newName))
            {
                return false;
            }

            AttributeAccessCode attCode = new AttributeAccessCode();
            // With useSubslot the submodule's own position number is used, otherwise the parent's;
            // -1 marks a missing attribute.
            int positionNumber = useSubSlot ? subModule.AttributeAccess.GetAnyAttribute<int>("PositionNumber", attCode, -1) :
                ((IConfigObject)subModule.LinkAccess.ParentObject).AttributeAccess.GetAnyAttribute<int>("PositionNumber", attCode, -1);


            // The result of this write is returned only when no partner exists; otherwise the
            // partner's write result replaces it.
            attCode = subModule.AttributeAccess.SetAnyAttribute<string>("Name", newName);

            // The partner is found by going up from the submodule through its parent to the
            // grandparent and following the ISlave link from there.
            IConfigObject partner = ((IConfigObject)((IConfigObject)subModule.LinkAccess.ParentObject).LinkAccess.ParentObject).LinkAccess.GetLinkedObject((int)DeviceItemBaseData.ISlave);
            IConfigObject remotePartner = NavigationUtilities.GetVirtualIDevice(partner, false);

            // The remote virtual device is tried first and the local one is used only when no
            // remote one exists.
            if (remotePartner == null)
            {
                remotePartner = NavigationUtilities.GetVirtualIDevice(partner, true);
            }

            IConfigBase virtualSubmodulePartner = VirtualObjectsUtility.GetVirtualSubmodule(remotePartner, positionNumber, false, useSubSlot);

            // If the lookup found the renamed submodule itself, the partner must sit on the local
            // layer, so the search is repeated there.
            if (subModule == virtualSubmodulePartner)
            {
                remotePartner = NavigationUtilities.GetVirtualIDevice(partner, true);
                virtualSubmodulePartner = VirtualObjectsUtility.GetVirtualSubmodule(remotePartner, positionNumber, false, useSubSlot);
            }

            if (virtualSubmodulePartner != null)
            {
                attCode = ((IConfigObject)virtualSubmodulePartner).AttributeAccess.SetAnyAttribute<string>("Name", newName);
            }

            return attCode.IsOkay;
        }

        /// <summary>
        /// Gets a value indicating whether [can set multiple send bus].
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">The device interface submodule.</param>
        internal static bool CanDeviceSupportMultipleSCF(IConfigBase deviceInterfaceSubmodule)
        {
            AttributeAccessCode attCode = new AttributeAccessCode();

            // The default of 1 makes a missing attribute count as support; the IDevice variant
            // below uses 0, so a missing attribute counts as no support there.
            if (deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", attCode, 1u) > 0)
            {
                return true;
            }

            // GetNew gives a fresh access code so the first read's status does not affect this
            // read.
            if (deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIDeviceMultipleSendClock", attCode.GetNew(), false))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets a value indicating whether [can set multiple send bus] of the IDeviceInterface.
        /// </summary>
        /// <param name="iDeviceInterfaceSubmodule">The IDevice Interface submodule.</param>
        internal static bool CanIDeviceSupportMultipleSCF(IConfigObject iDeviceInterfaceSubmodule)
        {
            AttributeAccessCode attCode = new AttributeAccessCode();

            // Unlike the device variant, a missing attribute defaults to 0 here and therefore does
            // not count as support.
            if (iDeviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute("PnPdevParametrizationDecentral", attCode, 0u) > 0)
            {
                return true;
            }

            if (iDeviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIDeviceMultipleSendClock", attCode.GetNew(), false))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether [is attribute read only] [the specified name].
        /// </summary>
        /// <param name="DetailsController">Details controller.</param>
        /// <param name="PossibleTypeElements">PossibleTypeElements.</param>
        /// <param name="name">The name.</param>
        internal static bool IsAttributeReadOnly(IDetailsControllerBase DetailsController, IDictionary<int, CommunicationClientData> PossibleTypeElements, string name)
        {
            // Only the first address found for the adapter name is checked; the check is always
            // done for "ProcessImagePartNumberUI", whatever name is given.
            IPropertyContainer address = DetailsController.GetAddressObjectsByPropertyAdapterNamePC(name).FirstOrDefault();
            bool isReadOnlyValue = false;
            
            if (address != null)
            {
                IConfigBase module = (IConfigBase)address.GetAddresseeConfigObject(true);

                if (module != null)
                {
                    isReadOnlyValue = AddressMappingUtility.IsReadonlyAttribute("ProcessImagePartNumberUI",(IConfigObject)module,(IConfigObject)DetailsController.InterfaceSubmodule,PossibleTypeElements);
                }
            }


            return isReadOnlyValue;
        }
        
        /// <summary>
        /// Determines whether [is bidirectional I/o type] [the specified io type].
        /// </summary>
        /// <param name="ioType">Type of the io.</param>
        internal static bool IsBidirectionalIoType(IoType ioType)
        {
            return ioType == IoType.Inout;
        }

        /// <summary>
        /// Checks the word unit should use.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <param name="positionNumber">The position number.</param>
        internal static bool CheckWordUnitShouldUse(ICoreObject interfaceSubmodule, int positionNumber)
        {
            return CheckWordUnitShouldUse(interfaceSubmodule, null, positionNumber);
        }

        /// <summary>
        /// Checks the word unit should use.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <param name="virtualSubModule">The virtual sub submodule.</param>
        internal static bool CheckWordUnitShouldUse(ICoreObject interfaceSubmodule, IConfigBase virtualSubModule)
        {
            return CheckWordUnitShouldUse(interfaceSubmodule, virtualSubModule, -1);
        }

        /// <summary>
        /// Checks the word unit should use.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <param name="virtualSubModule">The virtual sub submodule.</param>
        /// <param name="positionNumber">The position number.</param>
        private static bool CheckWordUnitShouldUse(ICoreObject interfaceSubmodule, IConfigBase virtualSubModule, int positionNumber)
        {
            // Only the Proxy IDevice model can use word units; every other model returns false.
            if (AddressMappingUtility.GetIDeviceModelFromInterface((IConfigObject)interfaceSubmodule.GetConfigObject()) == PnIDeviceModel.Proxy)
            {
                ICoreObject virtualIDevice = NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, false);
                if (virtualIDevice == null)
                {
                    return false;
                }

                // An explicit virtual submodule wins; otherwise it is looked up by position number
                // on the remote virtual device.
                if (!IsProfiSafeVirtualModule(virtualSubModule ?? VirtualObjectsUtility.GetVirtualSubmodule((IConfigObject)virtualIDevice.GetConfigObject(), positionNumber)))
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Gets a value indicating whether [is profi safe virtual module] [the specified virtual submodule].
        /// </summary>
        /// <param name="virtualSubmodule">The virtual submodule.</param>
        private static bool IsProfiSafeVirtualModule(IConfigBase virtualSubmodule)
        {
            if(virtualSubmodule == null)
            {
                return false;
            }
            AttributeAccessCode attCode = new AttributeAccessCode();
            // All three reads share one access code, so attCode.IsOkay below stands for all of
            // them together.
            int inputUnit = virtualSubmodule.AttributeAccess.GetAnyAttribute<int>("AddressUnitInput", attCode, 1);
            int outputUnit = virtualSubmodule.AttributeAccess.GetAnyAttribute<int>("AddressUnitOutput", attCode, 1);
            bool isSinamicsDrive = virtualSubmodule.AttributeAccess.GetAnyAttribute<bool>("IsSinamicsDrive", attCode, false);

            // Only a SINAMICS drive with both address units 0 counts as PROFIsafe; units default
            // to 1, so missing attributes never give a match.
            if (attCode.IsOkay && isSinamicsDrive)
            {
                if (inputUnit == 0 &&
                    outputUnit == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the command processor.
        /// </summary>
        /// <param name="configObject">The config object.</param>
        internal static ICommandProcessor GetCommandProcessor(IConfigBase configObject)
        {
            return configObject.GetWorkingContext().DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
        }

        /// <summary>
        /// Fires the get A m_ meta info details dialog name command.
        /// </summary>
        /// <param name="iAcfIDevice">The I acf I device.</param>
        /// <param name="virtualSubmodule">The virtual submodule.</param>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <param name="useSubslot">if set to <c>true</c> [use subslot].</param>
        /// <param name="positionNumber">The position number.</param>
        /// <param name="baseDetailsPage">The base details page.</param>
        /// <param name="communicationType">Type of the communication.</param>
        /// <param name="detailsDialogName">Name of the details dialog.</param>
        /// <param name="clientDetailsController">The client details controller.</param>
        /// <param name="notUsedBaseAMProperties">The not used base AM properties.</param>
        internal static bool FireGetAMMetaInfoDetailsDialogNameCommand(IAcfIDevice iAcfIDevice, IConfigBase virtualSubmodule,
            IConfigBase interfaceSubmodule, bool useSubslot, int positionNumber, IDetailsControllerBase baseDetailsPage,
            int communicationType, out string detailsDialogName, out IDeviceDetalisControllerClient clientDetailsController,
            out List<string> notUsedBaseAMProperties)
        {
            detailsDialogName = String.Empty;
            clientDetailsController = null;
            notUsedBaseAMProperties = null;

            ICommandProcessor cp = GetCommandProcessor(interfaceSubmodule);
            // A missing command processor throws here, while FireCommand treats it as success.
            if (cp != null)
            {
                NameObjectCollection namedArguments = new NameObjectCollection();

                namedArguments["IDeviceAcf"] = iAcfIDevice;
                namedArguments["AMUseSubslot"] = useSubslot;
                namedArguments["AMVirtualModuleOrSubmodule"] = virtualSubmodule;
                namedArguments["AMPositionNumber"] = positionNumber;
                namedArguments["AMInterfaceSubmodule"] = interfaceSubmodule;
                namedArguments["AMDetailsController"] = baseDetailsPage;
                namedArguments["AMCommunicationType"] = communicationType;

                ICoreObject[] coreObjects = new ICoreObject[] { interfaceSubmodule.CoreObject };

                ICommand command = cp.CreateCommand("Hwcn.AddressMapping.AMGetMetaInfoDetailsDialogNameCommand",
                    coreObjects, namedArguments, null);

                ICommandExecutionResult executeCommand = cp.Execute(command);
                // The out values keep their defaults when the command fails or leaves an entry
                // unset.
                if (executeCommand.CommandResult.ReturnCode == CommandReturnCodes.OK)
                {
                    object result = executeCommand.Arguments["AMXMLDialogName"];
                    if (result != null)
                    {
                        detailsDialogName = result.ToString();
                    }

                    result = executeCommand.Arguments["AMClientDetailsController"];
                    if (result != null)
                    {
                        // A result of the wrong type becomes null because of the "as" casts.
                        clientDetailsController = result as IDeviceDetalisControllerClient;
                    }

                    result = executeCommand.Arguments["AMBaseAMProperties"];
                    if (result != null)
                    {
                        notUsedBaseAMProperties = result as List<string>;
                    }

                    return true;
                }
            }
            else
            {
                throw new InvalidOperationException("Command processor cannot be loaded!");
            }

            return false;
        }

        /// <summary>
        /// Fires the A m_ address changed command.
        /// </summary>
        /// <param name="communicationClientData">The communication client data.</param>
        /// <param name="pnInterface">The pn interface.</param>
        /// <param name="addressInterface">The address interface.</param>
        internal static void FireAMAddressChangedCommand(CommunicationClientData communicationClientData, IConfigBase pnInterface,
            IPropertyContainer addressInterface)
        {
            NameObjectCollection namedArguments = new NameObjectCollection();
            IAcfIDevice iAcfIDevice = GetIAcfIDevice(pnInterface);

            namedArguments["AMCommunicationClientData"] = communicationClientData;
            namedArguments["IDeviceAcf"] = iAcfIDevice;
            namedArguments["AMAddressInterface"] = addressInterface;

            IoType ioType = addressInterface.GetIoType();

            namedArguments["AMIOTypeForLocalVirtualSubmodule"] = ioType;
            namedArguments["AMByteLength"] = addressInterface.GetLengthInByte();
            namedArguments["AMUseSubslot"] = pnInterface.GetIDeviceUseSubslot();

            FireCommand(pnInterface, namedArguments, "Hwcn.AddressMapping.AMAddressChangedCommand");
        }

        /// <summary>
        /// Fires the I device connect to the I o system.
        /// </summary>
        /// <param name="ioDevice">The io device.</param>
        /// <param name="ioController">The io controller.</param>
        /// <param name="communicationType">Type of the communication.</param>
        internal static void FireIDeviceConnectToIOSystem(IConfigBase ioDevice, IConfigObject ioController, int communicationType)
        {
            NameObjectCollection namedArguments = new NameObjectCollection();

            // The controller and device interfaces are the parents of the objects passed in.
            namedArguments["AMControllerInterface"] = ioController.LinkAccess.ParentObject;
            namedArguments["AMInterfaceSubmodule"] = ((IConfigObject)ioDevice).LinkAccess.ParentObject;
            namedArguments["IDeviceAcf"] = GetIAcfIDevice(((IConfigObject)ioDevice).LinkAccess.ParentObject);
            namedArguments["AMCommunicationType"] = communicationType;
            namedArguments["AMUseSubslot"] = ((IConfigObject)ioDevice).LinkAccess.ParentObject.GetIDeviceUseSubslot();

            FireCommand(ioDevice, namedArguments, "Hwcn.AddressMapping.AMConnectToMasterSystem");
        }

        /// <summary>
        /// Fires the command.
        /// </summary>
        /// <param name="configObject">The config object.</param>
        /// <param name="arguments">The arguments.</param>
        /// <param name="commandID">The command ID.</param>
        internal static bool FireCommand(IConfigBase configObject, NameObjectCollection arguments, string commandID)
        {
            if (configObject == null)
            {
                throw new ArgumentNullException("configObject");
            }

            bool success = true;
            ICommandProcessor cp = GetCommandProcessor(configObject);

            // Without a command processor nothing is run and true is returned.
            if (cp != null)
            {
                ICoreObject[] coreObjects = new ICoreObject[] { configObject.CoreObject };
                ICommand command = cp.CreateCommand(commandID, coreObjects, arguments, null);

                success = (cp.Execute(command).CommandResult.ReturnCode == CommandReturnCodes.OK);
            }

            return success;
        }

        /// <summary>
        /// Gets the I acf I device.
        /// </summary>
        /// <param name="pnInterface">The pn interface.</param>
        internal static IAcfIDevice GetIAcfIDevice(IConfigBase pnInterface)
        {
            if (pnInterface == null)
            {
                throw new ArgumentNullException("pnInterface");
            }

            // A pnInterface with no container gives null before any ACF lookup; a null pnInterface
            // throws instead.
            IConfigBase configObject = NavigationUtilities.GetContainer((IConfigObject)pnInterface);
            if (configObject == null)
            {
                return null;
            }

            // In case of IO-Firmware modification, there are two AcfPnModeDeviceIF*** acfes to create.
            // Firstly, try to get "AcfPnModeDeviceIFCpu". But when the PLC is an IO-Device, try to get "AcfPnModeDeviceIFCp".
            //  Especially, Fx8 does not support IO-Controller mode. Then the PLC is always an IO-Device.

            // Get idevice function in plc of cpu
            // create object acf by object model (calls "AcfPnModeDeviceIFCpu" or "AcfPnModeDeviceIFCp").
            IAcfIDevice cpIDevAcf = ((IConfigObject)pnInterface).AcfManager.GetAcfByName("AcfPnModeDeviceIFCpu") as IAcfIDevice;

            IAcfIDevice cpIAcf = null;
            IAcfIDevice cpIAcfWithoutSubslot = null;

            // Lookup order: "AcfPnModeDeviceIFCpu", then the Cp and CpIDevice ACFs, then the
            // isochron ACF, and finally any ACF that implements IAcfIDevice.
            if (cpIDevAcf == null)
            {
                // If the device is cp, AcfPnModeDeviceIFCp will be used
                cpIAcf = ((IConfigObject)pnInterface).AcfManager.GetAcfByName("AcfPnModeDeviceIFCp") as IAcfIDevice;
                // If the device is cp and is the proxy, AcfPnModeDeviceIFCpIDevice will be used
                cpIAcfWithoutSubslot = ((IConfigObject)pnInterface).AcfManager.GetAcfByName("AcfPnModeDeviceIFCpIDevice") as IAcfIDevice;

                //// Try to retrieve isochron acf.
                if (cpIAcf == null && cpIAcfWithoutSubslot == null)
                {
                    cpIAcf = ((IConfigObject)pnInterface).AcfManager.GetAcfByName("AcfPnModeDeviceIFIsochron") as IAcfIDevice;
                }
            }
            // If both Cp ACFs exist, the one with subslot support is chosen over the proxy
            // variant.
            IAcfIDevice iAcfIDevice = cpIDevAcf ?? cpIAcf ?? cpIAcfWithoutSubslot;


            //// Try to retrieve IAcfIdevice again.
            if (iAcfIDevice == null)
            {
                iAcfIDevice = (IAcfIDevice)((IConfigObject)pnInterface).AcfManager.GetSingleAcfByInterface(typeof(IAcfIDevice));
            }

            return iAcfIDevice;
        }

        /// <summary>
        /// Gets the communication types.
        /// </summary>
        /// <param name="configObject">The config object.</param>
        internal static IDictionary<int, CommunicationClientData> GetCommunicationTypes(object configObject)
        {
            IConfigObject submodule = configObject as IConfigObject;

            // This must run before the provider reads the types, so the transfer-area objects are
            // already in place.
            EnsureTransferAreaConfigObjectsAreCreated(submodule);

            return ((ICommunicationTypesProvider)new CommunicationTypesProvider(new CommunicationDataTypeFactory()
                .GetCommunicationDataType(CommunicationTypeRequester.AddressMapping, configObject, null))).PossibleTypeElements;
        }

        /// <summary>
        /// Gets the list of possible type elements.
        /// </summary>
        /// <param name="possibleTypeElements">The possible type elements.</param>
        internal static List<String> GetListOfPossibleTypeElements(IDictionary<int, CommunicationClientData> possibleTypeElements)
        {
            List<String> availableCommunicationTypeNames = new List<string>();
            foreach (CommunicationClientData data in possibleTypeElements.Values)
            {
                if (data.UserProjectable)
                {
                    availableCommunicationTypeNames.Add(data.TypeName.ToString());
                }
            }

            return availableCommunicationTypeNames;
        }

        /// <summary>
        /// Gets the communication client data.
        /// </summary>
        /// <param name="communicationTypes">The communication types.</param>
        /// <param name="communicationType">Type of the communication.</param>
        internal static CommunicationClientData GetCommunicationClientData(IDictionary<int, CommunicationClientData> communicationTypes, int communicationType)
        {
            CommunicationClientData result = null;

            var type = from communicationClientData in communicationTypes.Values
                       where communicationClientData.Type == communicationType
                       select communicationClientData;

            // The first match wins when several entries share a type number.
            if (type.Count() > 0)
            {
                result = type.First();
            }
            else if (communicationType == 11)
            {
                return new CommunicationClientData
                {
                    Type = communicationType,
                    TypeName = (MultiLanguageString)"F-CD",
                    UserProjectable = false
                };
            }

            return result;
        }

        /// <summary>
        /// Gets the type of the communication client.
        /// </summary>
        /// <param name="communicationTypes">The communication types.</param>
        /// <param name="typeName">Name of the type.</param>
        public static CommunicationClientData GetCommunicationClientData(IDictionary<int, CommunicationClientData> communicationTypes, string typeName)
        {
            CommunicationClientData result = null;

            var type = from communicationClientData in communicationTypes.Values
                       where communicationClientData.TypeName.ToString() == typeName
                       select communicationClientData;
            // Names are compared with their ToString text, so the match follows that string
            // exactly and is case-sensitive.
            if (type.Count() > 0)
            {
                result = type.First();
            }

            return result;
        }

        /// <summary>
        /// Changes the type of virtual submodule.
        /// </summary>
        /// <param name="oldClientData">The old client data.</param>
        /// <param name="newClientData">The new client data.</param>
        /// <param name="iAcfIDevice">I acf I device.</param>
        /// <param name="useSubslot">if set to <c>true</c> [use subslot].</param>
        /// <param name="subslotNumber">The subslot number.</param>
        /// <param name="hwcnFacade">The hardware configuration facade.</param>
        internal static bool ChangeTypeOfVirtualSubmodule(CommunicationClientData oldClientData, CommunicationClientData newClientData, IAcfIDevice iAcfIDevice,
            bool useSubslot, int subslotNumber, IHwcnBasicsFacade hwcnFacade)
        {
            bool success = true;

            int positionNumber = -1;
            int subslotNr = -1;

            // The caller's number is a subslot number or a position number depending on
            // useSubslot; the unused one is passed as -1.
            if (useSubslot)
            {
                subslotNr = subslotNumber;
            }
            else
            {
                positionNumber = subslotNumber;
            }

            IConfigBase localSubmodule = iAcfIDevice.GetVirtualSubmodule(true, positionNumber, subslotNr);
            IConfigBase remoteSubmodule = iAcfIDevice.GetVirtualSubmodule(false, positionNumber, subslotNr);

            // The IO type is taken from the local submodule when one exists, otherwise from the
            // remote one; if both are null this cast throws a NullReferenceException.
            IoType ioTypeForVirtualSubmodule = (IoType)((IConfigObject)(localSubmodule ?? remoteSubmodule)).AttributeAccess.GetAnyAttribute<int>("IoType", new AttributeAccessCode(), 0);

            NameObjectCollection namedArguments = new NameObjectCollection();
            namedArguments["IDeviceAcf"] = iAcfIDevice;
            namedArguments["AMUseSubslot"] = useSubslot;
            // The raw caller number is passed on here, whichever meaning useSubslot gives it.
            namedArguments["AMPositionNumber"] = subslotNumber;
            namedArguments["AMCommunicationClientData"] = newClientData;
            namedArguments["AMCommunicationClientDataOld"] = oldClientData;
            namedArguments["AMIOTypeForLocalVirtualSubmodule"] = ioTypeForVirtualSubmodule;
                        
            // The pre command may write "AMSuccess" into the shared argument collection to veto
            // the change; when it leaves the entry empty, success stays true and the change goes
            // ahead.
            FireCommand((localSubmodule ?? remoteSubmodule), namedArguments, "Hwcn.AddressMapping.AMPreChangeTypeCommand");
            object preSuccess = namedArguments["AMSuccess"];
            if (preSuccess != null)
            {
                success = Convert.ToBoolean(preSuccess);
            }

            if (success)
            {
                // The backup is taken before the exchange and restored only after the post command
                // has run, so the post command still sees the exchanged submodules while the
                // backed-up data is missing from them.
                object dataBackup = SharedIDeviceService.ModelManager.CreateExchangeDataBackup(localSubmodule, remoteSubmodule);

                // The config objects are exchanged only when the object type really differs; a
                // change between two communication types with the same object type only rewrites
                // "AMCommunicationType" below.
                if (oldClientData.ConfigObjectType != newClientData.ConfigObjectType)
                {
                    IActionManager actionManager = hwcnFacade.CreateExchangeActionManager();
                    IExchangeActionData actionData = hwcnFacade.CreateExchangeActionData();
                    ((IActionData)actionData).Init(hwcnFacade.FeedbackService.DefaultContext);

                    if (localSubmodule != null)
                    {
                        // Local and remote submodules are exchanged in one action, so both sides
                        // get the new object type together.
                        actionData.AddItemToExchange(localSubmodule, newClientData.ConfigObjectType);
                    }

                    if (remoteSubmodule != null)
                    {
                        actionData.AddItemToExchange(remoteSubmodule, newClientData.ConfigObjectType);
                    }

                    success = actionManager.Execute(actionData);
                }

                if (success)
                {
                    int type = newClientData.Type;

                    if (localSubmodule != null)
                    {
                        ((IConfigObject)localSubmodule).AttributeAccess.SetAnyAttribute<int>("AMCommunicationType", type);
                    }

                    if (remoteSubmodule != null)
                    {
                        ((IConfigObject)remoteSubmodule).AttributeAccess.SetAnyAttribute<int>("AMCommunicationType", type);
                    }
                }

                // The post command is fired for failed changes as well, so it always pairs with
                // the pre command; it receives the outcome through "AMSuccess" and may overwrite
                // it.
                namedArguments["AMSuccess"] = success;

                FireCommand((localSubmodule ?? remoteSubmodule), namedArguments, "Hwcn.AddressMapping.AMPostChangeTypeCommand");
                SharedIDeviceService.ModelManager.RestoreExchangeDataBackup(dataBackup);

                //// Check success value for repeated firing of AMPostChangeTypeCommand
                object postSuccess = namedArguments["AMSuccess"];
                if (postSuccess != null)
                {
                    success = Convert.ToBoolean(postSuccess);
                }
            }
            return success;
        }

        /// <summary>
        /// Determines whether a new address mapping can be created.
        /// </summary>
        /// <param name="iDeviceInterfaceSubmodule">The i device interface submodule.</param>
        internal static bool CanNewAddressMappingBeCreated(IConfigBase iDeviceInterfaceSubmodule)
        {
            if (iDeviceInterfaceSubmodule.IsReadOnly())
            {
                return false;
            }

            IConfigBase virtualIDeviceLayer = GetAvailableVirtualDevice(iDeviceInterfaceSubmodule);

            if (virtualIDeviceLayer == null)
            {
                return false;
            }

            // The limit comes from "PnIDeviceMaxAddressMappings"; the current count is the number
            // of virtual submodules on the chosen layer.
            return AddressMappingUtility.CanCreateOneMoreTransferArea((IConfigObject)iDeviceInterfaceSubmodule, "PnIDeviceMaxAddressMappings", 0, virtualIDeviceLayer.CoreObject, x =>
            {
                return x.GetVirtualSubmodules().Count;// No addressmapper count since a single IDevice can always have at least one transfer area
            });
        }

        /// <summary>
        /// Gets available virtual device.
        /// </summary>
        /// <param name="iDeviceInterfaceSubmodule">The device interface submodule.</param>
        internal static IConfigBase GetAvailableVirtualDevice(IConfigBase iDeviceInterfaceSubmodule)
        {
            // The local layer is preferred; the remote layer is used only when no local one
            // exists.
            IConfigBase localVirtualDevice = NavigationUtilities.GetVirtualIDevice(iDeviceInterfaceSubmodule, true);

            if (localVirtualDevice != null)
            {
                return localVirtualDevice;
            }

            return NavigationUtilities.GetVirtualIDevice(iDeviceInterfaceSubmodule, false);
        }

        /// <summary>
        /// Ensures that the TA config objects are created in the config model
        /// </summary>
        /// <param name="iDeviceInterfaceSubmodule">The device interface submodule.</param>
        private static void EnsureTransferAreaConfigObjectsAreCreated(IConfigObject iDeviceInterfaceSubmodule)
        {
            if (iDeviceInterfaceSubmodule == null)
            {
                return;
            }
            //// needed by hwcn lightweight objects 
            NavigationUtilities.GetVirtualSubmodules(NavigationUtilities.GetVirtualIDevice(iDeviceInterfaceSubmodule, false));
        }

        /// <summary>
        /// Checks whether it is proxy device or not.
        /// </summary>
        /// <param name="localVirtualSubModule">The object to check for.</param>
        internal static bool BelongsToProxyDevice(IConfigBase localVirtualSubModule)
        {
            // A null submodule, a missing device or a subtype that is not an upload proxy all give
            // false.
            ICoreObject device =
                NavigationUtilities.GetDevice((IConfigObject)localVirtualSubModule?.ConfigObject)?.CoreObject;
            if (device == null ||
                !Subtype.Get(device)
                    .UploadProxy)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true if IO Device should be considered outside project
        /// </summary>
        /// <param name="localVirtualSubModule">The object to check for.</param>
        internal static bool IsAssignedOutsideProject(IConfigBase localVirtualSubModule)
        {
            IConfigObject PnInterface = NavigationUtilities.GetInterfaceFromSubDeviceItem(localVirtualSubModule);
            // Only interfaces that can be a shared IDevice are checked; all others return false.
            if (PnInterface != null && PnInterface.AttributeAccess.GetAnyAttribute<bool>("PnIoIDeviceSharedCapable", new AttributeAccessCode(), false))
            {
                ICoreObject device = NavigationUtilities.GetParentModule(localVirtualSubModule.ConfigObject.CoreObject);
                IList<IConfigObject> remoteVirtualModules;

                if (device == null || !TryGetRemoteVirtualModules(PnInterface, out remoteVirtualModules))
                {
                    return false;
                }
                int subSlotNumber = localVirtualSubModule.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", new AttributeAccessCode(), -1);
                int deviceNumber = ((IConfigObject)((IConfigObject)device.GetConfigObject()).AttributeAccess).AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), -1);

                foreach (IConfigObject remoteVirtualModule in remoteVirtualModules)
                {
                    int positionNumber_RVM = ((IConfigObject)((IConfigObject)remoteVirtualModule.ConfigObject).AttributeAccess).AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), -1);
                    // A module matches when its position equals the device's position and neither
                    // value is -1.
                    if (deviceNumber != -1 && positionNumber_RVM != -1 && deviceNumber == positionNumber_RVM)
                    {
                        IConfigObjectCollection remoteLayerSubmodules = remoteVirtualModule.LinkAccess.GetObjectCollection((int)DeviceItemData.DeviceItems);
                        if (remoteLayerSubmodules == null)
                        {
                            // A matching module with no submodule collection ends the search with
                            // false; later modules are not checked.
                            return false;
                        }
                        foreach (IConfigObject submodule in remoteLayerSubmodules)
                        {
                            int subslot_RVSM = submodule.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", new AttributeAccessCode(), -1);
                            // Subslot numbers that both read as -1 would also count as a match.
                            if (subSlotNumber == subslot_RVSM)
                            {
                                return IntegratedSharedIAndIoDeviceService.GetSharedAccessInfo(submodule).IsAssignedOutsideProject();
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the remote virtual module including all of its child (non recursive) submodule
        /// </summary>
		/// <param name="pnInterface">The pn interface</param>
        /// <param name="remoteVirtualModules">remoteVirtualModules</param>
        private static bool TryGetRemoteVirtualModules(IConfigObject pnInterface, out IList<IConfigObject> remoteVirtualModules)
        {
            IConfigBase remoteLayer = NavigationUtilities.GetVirtualIDevice(pnInterface, false);

            remoteVirtualModules = new List<IConfigObject>();

            if (remoteLayer == null)
            {
                return false;
            }
            remoteVirtualModules = NavigationUtilities.GetVirtualModules((IConfigObject)remoteLayer);
            if (remoteVirtualModules == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// To check whether offline configured pnInterface is iDevice interface module or not
        /// </summary>
        /// <param name="interfaceSubModule">The interface sub module.</param>
        internal static bool IsIDeviceInterface(IConfigObject interfaceSubModule)
        {
            return interfaceSubModule.AttributeAccess.GetAnyAttribute<bool>("PnOperatingModeDevice", new AttributeAccessCode(), false);
        }

        #endregion
    }
}
