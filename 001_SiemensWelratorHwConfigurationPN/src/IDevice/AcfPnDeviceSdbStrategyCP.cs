using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{ 
	
     [Acf("AcfPnDeviceSdbStrategyCP", 10, 5, 0, 0)]
    internal class AcfPnDeviceSdbStrategyCP : AcfPnDeviceSdbStrategy
    {
        private const bool iDeviceLocation = false;

        public AcfPnDeviceSdbStrategyCP(IAcfInfo acfInfo) : base(acfInfo)
        {
        }

        public override ushort GetDeviceInstance()
        {
            AttributeAccessCode attribAccessCode = new AttributeAccessCode();
            // The -1 default is a sentinel, so a stored -1 is treated like a missing attribute and
            // falls through to the computed instance.
            int instance = this.interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIoInstanceId", attribAccessCode, -1);

            // Convert.ToUInt16 throws OverflowException for values outside 0 to 65535, so an
            // out-of-range stored instance is not silently wrapped.
            if (attribAccessCode.IsOkay && instance != -1)

                return Convert.ToUInt16(instance);

            if (Subtype.IsSystemHMI(this.interfaceSubmodule) || Subtype.IsSystemSinamics(this.interfaceSubmodule))
                return this.interfaceSubmodule.GetInstanceIdForRemoteIoDevice();

            if (this.interfaceSubmodule.HwcnBasicsFacade.ReleaseManagementService.ProjectCompatibilityVersion <= new Version(13, 0, 0, 0)) //just for compatibility purpose
                return this.interfaceSubmodule.GetInstanceIdForRemoteIoDevice();

            return this.interfaceSubmodule.GetInstanceIdForIntegratedIDevice();
        }
        /// <summary>
        /// For the virtual I-device itself, the slot is the parent's
        /// PnIDeviceVirtualHeadModuleNumber, which defaults to 0 if absent. A virtual I-device
        /// without a parent, and every other module, uses the base slot number.
        /// </summary>
        public override ushort GetSlotNumber(object module)
        {
            IConfigBase virtualIDevice = this.AcfManager.ConfigObject.GetVirtualIDevice(false);
            if (module == virtualIDevice)
            {
                IConfigBase parentModule = virtualIDevice.GetParent();
                if (parentModule != null)
                {

                    ushort virtualSlotNumber =
                        (ushort)
                            parentModule.AttributeAccess.GetAnyAttribute<int>("PnIDeviceVirtualHeadModuleNumber", new AttributeAccessCode(), 0);
                    return virtualSlotNumber;
                }
            }
            return base.GetSlotNumber(module);
        }

        /// <summary>
        /// With no virtual I-device the result is an empty list. Shareable devices take the
        /// filtered path. Otherwise every virtual module is included unconditionally.
        /// </summary>
        protected override IList<ICoreObject> GetModulesInternalCore()
        {
            var modules = new List<ICoreObject>();
            IConfigBase virtualIDevice = this.interfaceSubmodule.GetVirtualIDevice(false);

            if (virtualIDevice != null)
            {
                if (IntegratedSharedIAndIoDeviceService.IsIntegratedShareableDevice(this.interfaceSubmodule.CoreObject))
                    return GetModulesInternalShared(virtualIDevice);

                modules.Add(virtualIDevice.CoreObject);
                var virtualModules = virtualIDevice.GetVirtualModules();
                foreach (var virtualModule in virtualModules)
                    modules.Add(virtualModule.ConfigObject.CoreObject);
                
                // Sorting by position number puts the virtual I-device and its modules in slot
                // order, regardless of the order GetVirtualModules returned them in.
                return
                    modules.SortElementsByCriteria(AttributeUtilities.GetPositionNumber)
                        .ToList();
            }
            return modules;
        }

        /// <summary>
        /// Only the default changes: for PnIoMaxRecordSupported the caller's default is replaced by
        /// 4068, so the base falls back to the same value GetMaxRecordSupported uses. Other names
        /// pass through unchanged, and the string match is case-sensitive.
        /// </summary>
        public override ushort GetAttributeValue(string attributeName, int defalutValue)
        {
            if (attributeName.Equals("PnIoMaxRecordSupported"))
            {
                defalutValue = 4068;
            }
            return base.GetAttributeValue(attributeName, defalutValue);
        }

        public override ushort GetMaxRecordSupported()
        {
            //Value must be same same as AttribPnIoMaxRecordSupportedDefaultValue(4068)
            return
                (ushort)
                    interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIoMaxRecordSupported", new AttributeAccessCode(), 4068u);
        }

        public override UInt32 GetDeviceAddressMode()
        {
            if (this.AcfManager.ConfigObject.HwcnBasicsFacade.ReleaseManagementService.ProjectCompatibilityVersion <= new Version(13, 0, 0, 0))  //just for compativility purpose
            {
                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                UInt32 value = this.AcfManager.ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>("PnIoAddressModeFlags", attributeAccessCode, 5u);
                // When the read fails, HMI subtypes defer to the base. Other subtypes return
                // whatever the failed read produced, for which 5 was supplied as the default.
                if (attributeAccessCode.IsOkay)
                {
                    return value;
                }
                else
                {
                    if (Subtype.IsSystemHMI(this.AcfManager.ConfigObject))
                    {
                        return base.GetDeviceAddressMode();
                    }
                    else
                    {
                        return value;
                    }
                }
            }
            else
            {
                return base.GetDeviceAddressMode();
            }
        }

        /// <summary>
        /// For the virtual I-device, the operating mode decides the list. Outside IoDevice and
        /// IoControllerIoDevice, only the module itself is returned. In those modes the result may
        /// include the module first, then its PDEV submodules.
        /// </summary>
        protected override IList<IConfigBase> GetSubmodulesInternal(IConfigBase module)
        {
            IConfigBase virtualIDevice = this.interfaceSubmodule.GetVirtualIDevice(false);
            if (module == virtualIDevice)
            {
                AttributeValues.PnIoOperatingMode opMode = AttributeUtilities.GetOperatingMode(this.interfaceSubmodule);
                if (opMode != AttributeValues.PnIoOperatingMode.IoDevice && opMode != AttributeValues.PnIoOperatingMode.IoControllerIoDevice)
                {
                    return new List<IConfigBase> { module };
                }
                else
                {
                    List<IConfigBase> modules = new List<IConfigBase>();
                    // A shared-capable device gets no entry here; it is added below only when its
                    // PDEV is assigned to the compile target. A shared-capable device whose PDEV
                    // is not assigned therefore yields an empty list.
                    if (!SharedIDeviceService.IsSharedIDeviceCapable(interfaceSubmodule.CoreObject))
          modules.Add(module);
                    // PDEV submodules are appended only when the submodule model is supported, a
                    // container exists and the PDEV is assigned to the compile target.
                    if (this.interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoSubmoduleModelSupp", new AttributeAccessCode(), false) && this.interfaceSubmodule.GetContainer() != null &&
                      SharedIDeviceService.IsPDevAssignedToPlc(interfaceSubmodule.CoreObject, CompileTarget))
                    {
                      if (SharedIDeviceService.IsSharedIDeviceCapable(interfaceSubmodule.CoreObject))
                          modules.Add(module);
                        modules.AddRange(this.interfaceSubmodule.GetPnPDEVSubmodulesSortedOfIDeviceModule());
                    }
                    return modules;
                }
            }
            else if (VirtualObjectsUtility.IsVirtualModule(module))
            {
                // Virtual modules contribute only those virtual submodules assigned to the compile
                // target. Any other module yields an empty list.
                return
                    PnNavigationUtility.GetVirtPnSubmoduleOfVirtPnModule(module)
                        .Where(virtPnSubmodule => SharedIDeviceService.IsAssignedToPlc(virtPnSubmodule.CoreObject, CompileTarget))
                        .ToList();
            }
            return new List<IConfigBase>(0);
        }

        /// <summary>
        /// The virtual I-device, ports and interface submodules use the base ident number. Virtual
        /// submodules prefer the fixed-address mapping and then their own attribute, defaulting to
        /// 1. Other virtual or non-virtual objects return 1.
        /// </summary>
        public override uint GetPnSubmoduleIdentNumber(IConfigBase submodule)
        {
            if (submodule.IsVirtual())
            {
                if (this.interfaceSubmodule.GetVirtualIDevice(false) == submodule)
                    return base.GetPnSubmoduleIdentNumber(submodule);
                else if (submodule.IsSubModule())
                {
                    IConfigBase virtualPnModule = this.interfaceSubmodule.GetContainer();
                    if (virtualPnModule != null)
                    {
                        // The mapping is produced by a method call on the container; its results
                        // come back as entries in the method data's Arguments.
                        IMethodData methodDataFixedMapping = virtualPnModule.HwcnBasicsFacade.CreateMethodData();
                        methodDataFixedMapping.Name = "CreateFixedAddressMapping";
                        if (virtualPnModule.BaseActions.CallMethod(methodDataFixedMapping))
                        {
                            // The as casts leave an array null when its entry is not an int array,
                            // and the guard below then skips straight to the attribute fallback.
                            int[] fixedInSlots = methodDataFixedMapping.Arguments["FixedInSlots"] as int[];
                            int[] virtualSubmoduleIdentNumbers = methodDataFixedMapping.Arguments["VirtualSubmoduleIdentNumbers"] as int[];

                            if (virtualSubmoduleIdentNumbers != null && fixedInSlots != null)
                            {
                                int positionNumber = submodule.LinkAccess.ParentObject.GetPositionNumber();
                                int mappingIndex = -1;
                                // If no entry in fixedInSlots matches the parent's position,
                                // mappingIndex stays -1, so the attribute fallback is returned
                                // rather than a mapped ident number. For example, with
                                // fixedInSlots {2, 3} and position 5, no index is used.
                                for (int i = 0; i < fixedInSlots.Length; i++)
                                {
                                    if (fixedInSlots[i] == positionNumber)
                                    {
                                        mappingIndex = i;
                                        break;

                                    }
                                }
                                // The length check covers an ident array shorter than
                                // FixedInSlots. For example, with fixedInSlots {2, 3, 4}, two
                                // ident numbers and position 4, index 2 is out of range and the
                                // attribute is used.
                                if (mappingIndex >= 0 && mappingIndex < virtualSubmoduleIdentNumbers.Length)
                                    return (uint)virtualSubmoduleIdentNumbers[mappingIndex];
                            }
                        }
                    }
                    return
                        (uint)
                            (submodule.AttributeAccess.GetAnyAttribute<uint>("PnSubmoduleIdentNumber", new AttributeAccessCode(), 1u));
                }
                else
                    return 1;
            }
            else if (submodule.IsPort() || submodule.IsInterfaceSubmodule())
                return base.GetPnSubmoduleIdentNumber(submodule);
            else
                return 1;
        }


        /// <summary>
        /// The interface submodule reports its S7TypeCode and a virtual slave reports its
        /// PnModuleIdentNumber. Any other module tries the fixed-address mapping first. All reads
        /// default to 0. A module that is not an IConfigObject makes the cast in the second test
        /// throw.
        /// </summary>
        public override uint GetIdentNumber(object module)
        {            
            int ident;
            AttributeAccessCode attribAccessCode = new AttributeAccessCode();
            if (module == this.interfaceSubmodule)
                //virtual IDevice
                ident = ((IConfigBase)module).AttributeAccess.GetAnyAttribute<int>("S7TypeCode", attribAccessCode, 0);
            else if (((IConfigObject)module).IsVirtualSlave())
                //PnPDEV slot
                ident = ((IConfigBase)module).AttributeAccess.GetAnyAttribute<int>("PnModuleIdentNumber", attribAccessCode, 0);
            else
            {
                //Card on Rack
                IConfigBase virtualPnModule = this.interfaceSubmodule.GetContainer();
                if (virtualPnModule != null)
                {
                    IMethodData methodDataFixedMapping = virtualPnModule.HwcnBasicsFacade.CreateMethodData();
                    methodDataFixedMapping.Name = "CreateFixedAddressMapping";
                    if (virtualPnModule.BaseActions.CallMethod(methodDataFixedMapping))
                    {
                        int[] fixedInSlots = methodDataFixedMapping.Arguments["FixedInSlots"] as int[];
                        int[] virtualModuleIdentNumbers = methodDataFixedMapping.Arguments["VirtualModuleIdentNumbers"] as int[];

                        if (virtualModuleIdentNumbers != null && fixedInSlots != null)
                        {
                            int positionNumber = ((IConfigBase)module).GetPositionNumber();
                            int mappingIndex = -1;
                            // As with submodules, an unmatched position leaves mappingIndex at -1
                            // and yields the PnModuleIdentNumber attribute, not an entry of
                            // VirtualModuleIdentNumbers.
                            for (int i = 0; i < fixedInSlots.Length; i++)
                            {
                                if (fixedInSlots[i] == positionNumber)
                                {
                                    mappingIndex = i;
                                    break;

                                }
                            }
                            if (mappingIndex >= 0 && mappingIndex < virtualModuleIdentNumbers.Length)
                                return (uint)(virtualModuleIdentNumbers[mappingIndex]);
                        }

                    }
                }
                // This read is reached when there is no container, the method call fails, an array
                // is missing or no slot matches.
                ident = ((IConfigBase)module).AttributeAccess.GetAnyAttribute<int>("PnModuleIdentNumber",
                                                                                      attribAccessCode, 0);
            }
            return (uint)ident;
        }

        /// <summary>
        /// Routing through GetSlotNumber gives the virtual I-device its head module number in
        /// address entries too, not the base slot.
        /// </summary>
        protected override int GetSlotNumberForAddressEntries(IConfigObject module)
        {
            return GetSlotNumber(module);
        }

        /// <summary>
        /// Uses the same override as address entries, so related IO entries and address entries
        /// agree on the slot of the virtual I-device.
        /// </summary>
        protected override int GetSlotNumberForRelatedIOEntries(IConfigObject module)
        {
            return GetSlotNumber(module);
        }

        /// <summary>
        /// Includes the virtual I-device only when its PDEV is assigned to the compile target. Each
        /// virtual module is included when at least one of its virtual submodules is assigned.
        /// </summary>
        private IList<ICoreObject> GetModulesInternalShared(IConfigBase localVirtualPnDevice)
        {
            var modules = new List<ICoreObject>();
            // When no compile target is set, the controller interface submodule's object is used
            // as the target for all assignment checks.
            var compileTarget = CompileTarget ?? controllerInterfaceSubmodule.CoreObject;
            if (SharedIDeviceService.IsPDevAssignedToPlc(interfaceSubmodule.CoreObject, compileTarget))
                modules.Add(localVirtualPnDevice.CoreObject);

            var virtualModules = localVirtualPnDevice.GetVirtualModules();

            foreach (var virtualModule in virtualModules)
            {
                foreach (var virtPnSubmodule in PnNavigationUtility.GetVirtPnSubmoduleOfVirtPnModule(virtualModule))
                {
                    if (SharedIDeviceService.IsAssignedToPlc(virtPnSubmodule.CoreObject, compileTarget))
                    {
                        modules.Add(virtualModule.ConfigObject.CoreObject);
                        // Breaking after the first assigned submodule adds each virtual module
                        // once, however many of its submodules are assigned.
                        break;
                    }
                }
            }
            return
                modules.SortElementsByCriteria(AttributeUtilities.GetPositionNumber)
                    .ToList();
        }
    }
}
