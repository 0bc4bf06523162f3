/*
 * Creates a virtual PN submodule, and when needed its virtual module, under a virtual device
 * through the create-action machinery of the configuration facade. CreateVirtualPnSubmodule
 * chooses or creates the parent module depending on the subslot setting. It resolves the submodule
 * type version through GetVirtualObjectVersion and names the new submodule differently for local
 * and non-local virtual devices. It then attaches IO type, address range and mapping values as
 * initial data before running one create action. A non-zero return code from either create action
 * raises PNFunctionsException.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect
{
    internal class IDeviceVirutalPnSubmoduleUtilsBLAspect : IIDeviceVirutalPnSubmoduleUtilsBLAspect
    {
        #region Private consts

        /// <summary>
        /// Name written to every virtual module built by the four-argument CreateVirtualPnModule.
        /// </summary>
        private const string m_VirtualPnModuleName = "VirtualPnModule";

        #endregion

        #region Public methods

        /// <summary>
        /// Returns the created submodule, or null when virtualPnSubmoduleType is null or no
        /// matching type version is found; throws when a create action reports a non-zero return
        /// code.
        /// </summary>
        public IConfigBase CreateVirtualPnSubmodule(IConfigBase interfaceSubmodule, IConfigBase virtualPnDevice, int virtualModulePositionNumber, int positionNumber, int addressMappingNumber, IoType ioType, int inByteLength, int outByteLength, PnAddressMappingUnit unit, bool isReverseDirectionVirtualSubmodule, IConfigObjectTypeInfo virtualPnSubmoduleType, int communicationType, string transferAreaName, int pnIoRouterTransferModuleRoutingTime, bool isIDeviceModus3)
        {
            if (interfaceSubmodule == null)
                throw new ArgumentNullException("interfaceSubmodule");

            if (virtualPnDevice == null)
                throw new ArgumentNullException("virtualPnDevice");

            IConfigBase virtualPnModule = null;
            int targetPositionNumber = positionNumber;
            int targetAddressMappingNumber = addressMappingNumber;
            int genericId = -1;

            // Without subslots, each call creates a fresh module for the submodule; with subslots,
            // the submodule goes into an existing virtual module looked up by position.
            bool useSlot = PnAttributeUtility.GetIDeviceUseSubslot(interfaceSubmodule); 
            
            if (!useSlot)
            {
                // Example: positionNumber 5 and addressMappingNumber 7 give a new module at
                // position 5 with mapping number 7, while the submodule inside it gets position 1
                // and mapping number 1; genericId keeps 5 for the non-local lookup below.
                virtualPnModule = CreateVirtualPnModule(virtualPnDevice, positionNumber, addressMappingNumber);
                targetPositionNumber = 1;
                targetAddressMappingNumber = 1;
                genericId = positionNumber;
            }
            else
            {
                // A virtualModulePositionNumber of -1 makes
                // GetRequiredPositionNumberOfSingleVirtualModule supply the position; the
                // submodule keeps the caller's position and mapping numbers.
                virtualPnModule = PnNavigationUtility.GetVirtualModule(virtualPnDevice, virtualModulePositionNumber == -1 ? VirtualObjectsUtility.GetRequiredPositionNumberOfSingleVirtualModule(interfaceSubmodule) : virtualModulePositionNumber);
            }

            IHwcnBasicsFacade hwcnBasicsFacade = virtualPnDevice.ConfigObject.HwcnBasicsFacade;

            if (virtualPnSubmoduleType == null)
                return null;

            // The type name is read from the interface submodule's VirtualSubmoduleType attribute,
            // with the passed type's name given as the default.
            var name = interfaceSubmodule.AttributeAccess.GetAnyAttribute<string>("VirtualSubmoduleType", new AttributeAccessCode(), virtualPnSubmoduleType.Name);

            // The type is resolved against the parent module; if CreateVirtualPnModule returned
            // null, GetVirtualObjectVersion throws ArgumentNullException here.
            IConfigObjectTypeInfo cfgTypeInfo = GetVirtualObjectVersion(virtualPnModule, name);
            if (cfgTypeInfo == null)
                return null;

            var createActionData = hwcnBasicsFacade.CreateCreateActionData();
            createActionData.Init(hwcnBasicsFacade.FeedbackService.DefaultContext);

            // The item has the module as its parent; the custom arguments and initial data below
            // are attached to this item before the single Execute call.
            var actionItem = createActionData.AddItem(cfgTypeInfo, virtualPnModule);

            // Notifies the shared-IDevice model before the item is filled or executed.
            SharedIDeviceService.ModelManager.OnBeforeVirtualSubmoduleCreated(DomainObjectFactorySID.FromVirtualSlave(virtualPnDevice), actionItem);

            // A missing PnIsLocalVirtualIDevice attribute counts as local here.
            bool isLocalDevice = virtualPnDevice.AttributeAccess.GetAnyAttribute<bool>("PnIsLocalVirtualIDevice", new AttributeAccessCode(), true);

            IoType effectiveIoType = ioType;
            if (isLocalDevice)
            {
                var concatenatedName = new Automation.Basics.MultiLanguageString("TransferAreaName", typeof(PnVirtualDeviceDialogController));
                if (string.IsNullOrEmpty(transferAreaName))
                {
                    // Builds a default name from the localized TransferAreaName text and the next
                    // free index among the device's virtual submodules for that prefix; for index
                    // 3, the name is that text followed by _3.
                    int nextFreeIndex =
                        AttributeUtilities.GetNextFreeIndex(
                            NavigationUtilities.GetVirtualSubmodules(virtualPnDevice),
                            string.Format("{0}_", concatenatedName.ToString()));

                    transferAreaName = string.Format("{0}_{1}", concatenatedName, nextFreeIndex);
                }
                actionItem.CustomArguments.Add("Name", transferAreaName);

                var attributeAccess = interfaceSubmodule.AttributeAccess;
                var attribVal = attributeAccess.GetAnyAttribute<uint>(
                        "PnVirtualIDeviceMandatory",
                        new AttributeAccessCode(),
                        0);

                // Only the value 1 counts as mandatory; then IoTypeStorage is written as None,
                // while the address ranges and the GUI forward value still use the caller's
                // ioType.
                var isMandatory = attribVal == 1;

                if (isMandatory)
                {
                    effectiveIoType = IoType.None;
                }
            }
            else if (!isLocalDevice)
            {

                // Unless a name was passed, a non-local device takes the name of the matching
                // submodule on the virtual IDevice reached from the interface submodule.
                IConfigBase virtualIDevice = NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, true);
                // In both modes this equals the positionNumber argument: targetPositionNumber
                // keeps it with subslots and genericId holds it without.
                int generic = useSlot ? targetPositionNumber : genericId;
                
                // For modus 3, which is slot based device the virtual submodule position number is same as virtual module position number
                var virtualSubmodule = VirtualObjectsUtility.GetVirtualSubmodule(
                        virtualIDevice,
                        generic,
                        false, 
                        useSlot,
                        isIDeviceModus3 && virtualModulePositionNumber >=0 ? (int?)virtualModulePositionNumber : null);

                if (string.IsNullOrEmpty(transferAreaName))
                {
                    transferAreaName = AttributeUtilities.GetName(virtualSubmodule);
                }
                 actionItem.CustomArguments.Add("Name", transferAreaName);
            }

            // Derived from the original ioType, not from effectiveIoType.
            var guiForwardIoTypeStorage = GetPossiblePnVirtualSubmoduleGuiForwardIoTypeStorageValue(virtualPnDevice, ioType);

            actionItem.SetInitialData(Utility.AttributeSetIPersistentExpandoData, "IoTypeStorage", (int)effectiveIoType);
            actionItem.SetInitialData(Utility.AttributeSetIPersistentExpandoData, "PnVirtualSubmoduleGuiForwardIoTypeStorage", (int)guiForwardIoTypeStorage);
            actionItem.CustomArguments.Add("PositionNumber", targetPositionNumber);

            // IoType is tested as flags, so a type with both Input and Output bits gets both
            // address ranges.
            if ((ioType & IoType.Input) != 0)
            {
                actionItem.SetInitialData(Utility.AttributeSetIPersistentExpandoData, "InAddressRange", inByteLength);
            }
            if ((ioType & IoType.Output) != 0)
            {
                actionItem.SetInitialData(Utility.AttributeSetIPersistentExpandoData, "OutAddressRange", outByteLength);
            }

            actionItem.SetInitialData(Utility.AttributeSetIPersistentExpandoData, "PnAddressMappingNumber", targetAddressMappingNumber);
            actionItem.SetInitialData(Utility.AttributeSetIPersistentExpandoData, "PnAddressMappingUnit", (uint)unit);
            actionItem.SetInitialData(Utility.AttributeSetIPersistentExpandoData, "PnIsReverseDirectionVirtualSubmodule", isReverseDirectionVirtualSubmodule);
            actionItem.SetInitialData(Utility.AttributeSetIPersistentExpandoData, "AMCommunicationType", communicationType);
            actionItem.SetInitialData(Utility.AttributeSetIPersistentExpandoData, "PnIoRouterTransferModuleRoutingTime", pnIoRouterTransferModuleRoutingTime);

            hwcnBasicsFacade.CreateCreateActionManager().Execute(createActionData);
            if (createActionData.ReturnCode != 0)
                throw new PNFunctionsException("CreateVirtualPnSubmodule():  VirtualPnSubmodule could not be created.");

            // Removes the name and position arguments from both the action data and the item once
            // the create action has run.
            createActionData.CustomArguments.Clear();
            actionItem.CustomArguments.Clear();

            // The created submodule is the target of the only item added to this action.
            return createActionData.FirstItem.Target;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Maps a bidirectional ioType to one direction: Input when the device's
        /// PnIsLocalVirtualIDevice attribute is true, and Output otherwise, with a missing
        /// attribute treated as false. Other IO types pass through unchanged. Example: a
        /// bidirectional type on a non-local device yields Output.
        /// </summary>
        private IoType GetPossiblePnVirtualSubmoduleGuiForwardIoTypeStorageValue(IConfigBase virtualPnIDevice, IoType ioType)
        {
            if (virtualPnIDevice == null)
                throw new ArgumentNullException("virtualPnIDevice");

            IoType result = ioType;

            if (IDeviceUtility.IsBidirectionalIoType(ioType))
            {
                if (virtualPnIDevice.AttributeAccess.GetAnyAttribute<bool>("PnIsLocalVirtualIDevice", new AttributeAccessCode(), false))
                {
                    result = IoType.Input;
                }
                else
                {
                    result = IoType.Output;
                }
            }

            return result;
        }

        /// <summary>
        /// Creates and adds a new virtual module to the given virtual device
        /// </summary>
        /// <param name="virtualDevice"></param>
        /// <returns>Returns the new virtual module</returns>
        private IConfigBase CreateVirtualPnModule(IConfigBase virtualDevice, int positionNumber, int addressMappingNumber)
        {
            // The module type name is read from the parent of the virtual device's config object,
            // with the given type path as the default.
            var name = virtualDevice.ConfigObject.LinkAccess.ParentObject.AttributeAccess.GetAnyAttribute<string>(
                "VirtualModuleType", new AttributeAccessCode(), "IDevice\\MDD_Virtual_PnModule_1.0");

            IConfigObjectTypeInfo cfgTypeInfo = GetVirtualObjectVersion(virtualDevice, name);
            // Returns null without creating anything when no type version matches.
            if (cfgTypeInfo == null)
                return null;

            return CreateVirtualPnModule(virtualDevice, positionNumber, addressMappingNumber, cfgTypeInfo);
        }

        /// <summary>
        /// Runs its own create action with the virtual device as parent, then writes the fixed
        /// name, the position and the mapping number onto the new module.
        /// </summary>
        private IConfigBase CreateVirtualPnModule(IConfigBase virtualDevice, int positionNumber, int addressMappingNumber, IConfigObjectTypeInfo cfgTypeInfo)
        {
            IHwcnBasicsFacade hwcnBasicsFacade = virtualDevice.ConfigObject.HwcnBasicsFacade;
            
            var createActionData = hwcnBasicsFacade.CreateCreateActionData();
            createActionData.Init(hwcnBasicsFacade.FeedbackService.DefaultContext);
            createActionData.AddItem(cfgTypeInfo, virtualDevice);

            hwcnBasicsFacade.CreateCreateActionManager().Execute(createActionData);
            // A non-zero return code aborts with PNFunctionsException before any attribute is
            // written.
            if (createActionData.ReturnCode != 0)
                throw new PNFunctionsException("AcfPnModeDeviceIFBase.CreateVirtualPnModule():  Virtual module could not be created.");

            IConfigBase virtualModule = createActionData.FirstItem.Target;
            if (virtualModule != null)
            {
                virtualModule.AttributeAccess.SetAnyAttribute<string>("Name", m_VirtualPnModuleName);
                virtualModule.AttributeAccess.SetAnyAttribute<int>("PositionNumber", positionNumber);
                virtualModule.AttributeAccess.SetAnyAttribute<int>("PnAddressMappingNumber", addressMappingNumber);
            }

            return virtualModule;
        }

        /// <summary>
        /// Looks up type metadata for typeName in a version chosen from the project and the parent.
        /// Projects below compatibility major 13 ask for version 12. Newer projects ask for 12 only
        /// when the parent's own type has major 12, and otherwise for a default DlcVersion. If that
        /// lookup finds nothing, it retries with a default DlcVersion, and the result may still be
        /// null.
        /// </summary>
        private IConfigObjectTypeInfo GetVirtualObjectVersion(IConfigBase parentObject, string typeName)
        {
            if (parentObject == null)
                throw new ArgumentNullException("parentObject");

            IHwcnBasicsFacade hwcnBasicsFacade = parentObject.HwcnBasicsFacade;
            var metaService = hwcnBasicsFacade.HwcnMetaService;

            Automation.Basics.DlcVersion dlcVersion = null;

            if (hwcnBasicsFacade.ReleaseManagementService.ProjectCompatibilityVersion.Major < 13)
            {
                dlcVersion = new Automation.Basics.DlcVersion(12, -1, -1,-1);
            }
            else
            {
                dlcVersion = parentObject.ConfigObjectType.Version.Major == 12 ? new Automation.Basics.DlcVersion(12, -1, -1, -1) : new Automation.Basics.DlcVersion();
            }
            IConfigObjectTypeInfo cfgTypeInfo = metaService.GetConfigObjectTypeInfo(typeName, dlcVersion);
            if (cfgTypeInfo == null)
                 cfgTypeInfo = metaService.GetConfigObjectTypeInfo(typeName, new Automation.Basics.DlcVersion());

            return cfgTypeInfo;
        }
        #endregion
    }
}
