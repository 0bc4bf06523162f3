/*
 * Generic-method handlers for a PROFINET device interface that maps transfer areas onto pairs of
 * virtual submodules and answers property and runtime queries. Each handler takes an IMethodData,
 * reads its inputs from Arguments or parameters, and answers through ReturnValue or by writing
 * back into Arguments. Creation first calls "CreateFixedAddressMapping" on the container and reads
 * back the lengths, mode and area list it leaves there. Each mapping is then built through
 * CallCreateAddressMapping, which issues "CreateAddressMapping" on this object. Edits keep a
 * mirror rule between a virtual submodule and its reverse partner: one side's output range is the
 * other side's input range, and Input and Output swap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataTypes;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.Inf.Diagnostics.LogService;
using Siemens.Automation.ObjectFrame.Block.Feature;
using Siemens.Automation.OnlineHelp;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Constants;
using Siemens.Welrator.HwConfiguration.Basics.Diagnostic;
using Siemens.Welrator.HwConfiguration.Basics.Docking.DockingDevice;
using Siemens.Welrator.HwConfiguration.Basics.Graph;
using Siemens.Welrator.HwConfiguration.Basics.InformationInteraction.Errors;
using Siemens.Welrator.HwConfiguration.Basics.InformationInteraction.StatusInfo;
using Siemens.Welrator.HwConfiguration.Basics.Localization.Resources;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Signals;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Automation.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.IntItf.Interpreter;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO;
using Siemens.Welrator.HwConfiguration.PNFunctions.Station.IE;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.MachineTailor;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Relations;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Topology;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Properties;
using Siemens.Welrator.HwConfiguration.BusinessLogic.StationConfigurator;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities.Files;
using Siemens.Welrator.HwConfiguration.Basics.LibraryConfiguration;
using Siemens.Welrator.HwConfiguration.Basics.Services.InformationInteraction;
using Siemens.Welrator.HwConfiguration.Basics.Docking;
using Siemens.Welrator.HwConfiguration.Basics.InformationInteraction;
using Siemens.Welrator.HwConfiguration.IntItf;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    #region ACF PN Mode DeviceInterface base implementation
    /// <summary>
    /// ACF-Object of a Pn[Io] DeviceInterface
    /// </summary>
    public abstract partial class AcfPnModeDeviceIFBase : AcfBase, IAcfIDevice
    {
        /// <summary>
        /// Builds address mappings from the fixed layout the container reports. A single total
        /// length pair becomes one mapping, unless virtual modules already exist, in which case
        /// only their ranges may be restored. With no totals, it makes one mapping for each
        /// transfer area in "TransferAreaList".
        /// </summary>
        private void GenericMethodCreateIDeviceFixedAddressMapping(IMethodData data)
        {
            IConfigBase container = NavigationUtilities.GetContainer(data.ConfigObject);
            if (container == null)
            {
                // Without a container there is nothing to query, so no mapping is created.
                return;
            }

            // A fresh argument set is used for the container call, and the lengths, mode and area
            // list are read back from it afterwards.
            IMethodData argumentsData = container.HwcnBasicsFacade.CreateMethodData();
            argumentsData.Name = "CreateFixedAddressMapping";
            if (!container.BaseActions.CallMethod(argumentsData))
            {
                // A failed container call leaves the argument values undefined, so nothing is
                // created.
                return;
            }

            // Only the virtual device fetched with the flag true is checked for existing modules.
            // The submodule list is then taken from the device fetched with false and stays null
            // when no modules exist.
            bool deviceWithVirtualModules = NavigationUtilities.GetVirtualModules(NavigationUtilities.GetVirtualIDevice(data.ConfigObject, true)).Count > 0;
            IList<IConfigObject> virtualSubmodules = deviceWithVirtualModules ? NavigationUtilities.GetVirtualSubmodules(NavigationUtilities.GetVirtualIDevice(data.ConfigObject, false)) : null;

            // Missing or null results default to 0 and false. This makes a container that reports
            // nothing fall through to the transfer-area branch.
            int outputAddressesLength = (int?)argumentsData.Arguments["OutputAddressesLength"] ?? 0;
            int inputAddressesLength = (int?)argumentsData.Arguments["InputAddressesLength"] ?? 0;
            bool reverseMode = (bool?)(argumentsData.Arguments["ReverseMode"]) ?? false;

            if (outputAddressesLength > 0 || inputAddressesLength > 0)
            {
                // Existing virtual modules are never recreated here. At most the first submodule
                // pair gets its IoType and range attributes written back, and then the method
                // ends.
                if (deviceWithVirtualModules)
                {
                    // Index 0 assumes the device fetched with true holds at least one submodule
                    // once virtual modules were found on it.
                    IConfigObject remoteVirtualSubmoduleBase = NavigationUtilities.GetVirtualSubmodules(NavigationUtilities.GetVirtualIDevice(data.ConfigObject, true))[0];
                    IConfigObject localVirtualSubmoduleBase =  virtualSubmodules.FirstOrDefault();

                    var firstModuleAddressList = AddressUtility.GetAllAddressesChecked(localVirtualSubmoduleBase.ConfigObject.CoreObject);
                    if (firstModuleAddressList.Count() < 2) //when address is not visible on grid
                    {
                        RestoreAddressInformation(outputAddressesLength, inputAddressesLength, localVirtualSubmoduleBase, remoteVirtualSubmoduleBase);
                    }
                    return;
                }

                //there are no virtual submodules and all ranges (io and per slot) are empty
                CallCreateAddressMapping(outputAddressesLength,
                                        inputAddressesLength,
                                        data.ConfigObject.HwcnBasicsFacade.GetCompatibleConfigObjectType("IDevice\\MDD_Virtual_PnSubmodule_1.0"),
                                        1,
                                        String.Empty,
                                        reverseMode);
            }
            else
            {
                IList<CreateFixedAddressMapping.TransferAreaStruct> transferAreaStruct = argumentsData.Arguments["TransferAreaList"] as IList<CreateFixedAddressMapping.TransferAreaStruct>;

                for (int idx = 0; idx < transferAreaStruct.Count; idx++)
                {
                    // Each area supplies its own lengths, submodule type info, communication type
                    // and name to CallCreateAddressMapping.
                    CreateFixedAddressMapping.TransferAreaStruct sTempTransferArea = transferAreaStruct[idx];

                    // When virtual modules exist, only areas that have a matching local virtual
                    // submodule by index are mapped. For example, three areas and two submodules
                    // map areas 0 and 1 and skip area 2. Without virtual modules every area is
                    // mapped.
                    if (deviceWithVirtualModules && (virtualSubmodules == null || idx >= virtualSubmodules.Count))
                    {
                        continue;
                    }

                    CallCreateAddressMapping(sTempTransferArea.InputAddressesLength,
                                             sTempTransferArea.OutputAddressesLength,
                                             sTempTransferArea.ConfigObjectTypeInfo,
                                             (int)sTempTransferArea.CommunicationType,
                                             sTempTransferArea.TransferAreaName,
                                             reverseMode);
                }
            }
        }

        /// <summary>
        /// Writes the IoType and the range attributes back onto an existing submodule pair. The
        /// first submodule parameter takes the lengths as given, and the second takes them
        /// mirrored. For example, out 4 and in 8 give the first IoType Input|Output,
        /// OutAddressRange 4 and InAddressRange 8. The second gets InAddressRange 4 and
        /// OutAddressRange 8. The IoType of the second submodule is not touched.
        /// </summary>
        private static void RestoreAddressInformation(int outAddressLength, int inAddressLength, IConfigObject remoteVirtualSubmodule, IConfigObject localVirtualSubmodule)
        {
            // The flags start empty and gain Output and/or Input only for lengths above zero. When
            // both lengths are 0, the IoType is written as 0 and no range is set.
            IoType ioType = 0;
            if (outAddressLength > 0)
            {
                ioType |= IoType.Output;
            }
            if (inAddressLength > 0)
            {
                ioType |= IoType.Input;
            }
            remoteVirtualSubmodule.AttributeAccess.SetAnyAttribute<int>("IoType", (int)ioType);

            // Ranges are written only for non-zero lengths, so a zero length leaves the previous
            // range attribute as it was.
            if (outAddressLength > 0)
            {
                remoteVirtualSubmodule.AttributeAccess.SetAnyAttribute<int>("OutAddressRange", outAddressLength);
                localVirtualSubmodule.AttributeAccess.SetAnyAttribute<int>("InAddressRange", outAddressLength);
            }

            if (inAddressLength > 0)
            {
                remoteVirtualSubmodule.AttributeAccess.SetAnyAttribute<int>("InAddressRange", inAddressLength);
                localVirtualSubmodule.AttributeAccess.SetAnyAttribute<int>("OutAddressRange", inAddressLength);
            }
        }

        private void GenericMethodGetDockingPort(IMethodData methodData)
        {
            // Forwards the same method data, so the result is whatever ToolChangerUtility places
            // in it.
            ToolChangerUtility.GenericMethodGetDockingPort(methodData);
        }

        private void GenericMethodGetDockingUnit(IMethodData methodData)
        {
            // Forwards the same method data, so the result is whatever ToolChangerUtility places
            // in it.
            ToolChangerUtility.GenericMethodGetDockingUnit(methodData);
        }

        /// <summary>
        /// Issues "CreateAddressMapping" on the config object of this ACF's manager, not on the
        /// object of the incoming method data. The result of CallMethod is ignored.
        /// </summary>
        private void CallCreateAddressMapping(int remoteOutputAddressLength, 
                                              int remoteInputAddressLength, 
                                              IConfigObjectTypeInfo configObjectType,
                                              int communicationType,
                                              string transferAreaName,
                                              bool reverseMode)
        {
            IMethodData createMethodData = AcfManager.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            createMethodData.Name = "CreateAddressMapping";
            createMethodData.Arguments.Add("ConfigObjectTypeInfo", configObjectType);
            createMethodData.Arguments.Add("CommunicationType", communicationType);
            createMethodData.Arguments.Add("TransferAreaName", transferAreaName);
            // reverseMode swaps which remote length becomes the local byte length. With remote out
            // 16 and in 8, the call gets InByteLength 8 and OutByteLength 16 normally, and
            // InByteLength 16 and OutByteLength 8 in reverse mode.
            createMethodData.Arguments.Add("InByteLength", reverseMode ? remoteOutputAddressLength : remoteInputAddressLength);
            createMethodData.Arguments.Add("OutByteLength", reverseMode ? remoteInputAddressLength : remoteOutputAddressLength);
            // The local IoType mirrors the remote lengths regardless of reverseMode. Remote output
            // gives local Input, and remote input adds Output. Both lengths above 0 give
            // Input|Output, and both zero gives 0.
            IoType ioTypeForLocalVirtualSubmodule = 0;
            if (remoteOutputAddressLength > 0)
            {
                ioTypeForLocalVirtualSubmodule = IoType.Input;
            }
            if (remoteInputAddressLength > 0)
            {
                ioTypeForLocalVirtualSubmodule |= IoType.Output;
            }
            createMethodData.Arguments.Add("IOTypeForLocalVirtualSubmodule", ioTypeForLocalVirtualSubmodule);

            AcfManager.ConfigObject.BaseActions.CallMethod(createMethodData);
        }

        /// <summary>
        /// Deletes the chosen virtual submodules from both virtual devices, whichever exist. It
        /// then returns true if any chosen entry is null or has the OperationalMode bit 128 set.
        /// </summary>
        private void GenericMethodDeleteAddressMapping(IMethodData data)
        {
            IConfigBase configObject = data.ConfigObject;

            // The list is fetched before any deletion, and the check at the end reads these same
            // objects after they were deleted.
            List<IConfigObject> virtualSubmodules = GetVirtualSubmodulesToDelete(data);

            // The UseSubslot setting decides whether submodules are removed individually or whole
            // virtual modules are removed.
            bool useSubslot = PnAttributeUtility.GetIDeviceUseSubslot(configObject);

            IConfigBase virtualInputDevice = NavigationUtilities.GetVirtualIDevice(configObject, true);
            if (virtualInputDevice != null)
            {
                if (useSubslot)
                {
                    DeleteVirtualSubmodules(virtualInputDevice, virtualSubmodules);
                }
                else
                {
                    DeleteVirtualModules(virtualInputDevice, virtualSubmodules);
                }
            }

            IConfigBase virtualOutputDevice = NavigationUtilities.GetVirtualIDevice(configObject, false);
            if (virtualOutputDevice != null)
            {
                if (useSubslot)
                {
                    DeleteVirtualSubmodules(virtualOutputDevice, virtualSubmodules);
                }
                else
                {
                    DeleteVirtualModules(virtualOutputDevice, virtualSubmodules);
                }
            }

            bool bStandardComm = false;

            // The first null entry or set bit ends the scan. For example, OperationalMode 130
            // gives 130 & 128 = 128, which sets the flag. An empty list returns false.
            foreach (IConfigObject vSubmodule in virtualSubmodules)
            {
                if (vSubmodule == null || ((int)vSubmodule.ConfigObject.OperationalMode & 128) == 128)
                {
                    bStandardComm = true;
                    break;
                }
            }

            data.ReturnValue = bStandardComm;
        }

        /// <summary>
        /// Deletes the single mapping whose virtual submodule name equals the
        /// "TransferAreaNameToDelete" argument. It sets ReturnValue to whether such a submodule was
        /// found.
        /// </summary>
        private void GenericMethodDeleteAddressMappingNonGrid(IMethodData data)
        {
            object transferAreaNameToDelete;

            IConfigBase configObject = data.ConfigObject;

            transferAreaNameToDelete = data.Arguments["TransferAreaNameToDelete"];

            if (transferAreaNameToDelete == null)
            {
                // The name argument is required, and a missing one is reported by throwing rather
                // than through ReturnValue.
                throw new PNFunctionsException("Generic method:" + "DeleteAddressMappingNonGrid");
            }

            IConfigBase virtualInputDevice = NavigationUtilities.GetVirtualIDevice(configObject, true);
            IConfigBase virtualOutputDevice = NavigationUtilities.GetVirtualIDevice(configObject, false);
            List<IConfigBase> inputOutputSubmodules = null;
            // Submodules come from the device fetched with true, or from the other device only
            // when the first one is absent. Both lists are sorted by PositionNumber, so the first
            // name match is the lowest-positioned one.
            if (virtualInputDevice != null)
            {
                inputOutputSubmodules = VirtualObjectsUtility.GetVirtualSubmodulesSorted(virtualInputDevice, "PositionNumber");
            }
            else if (virtualOutputDevice != null)
            {
                inputOutputSubmodules = VirtualObjectsUtility.GetVirtualSubmodulesSorted(virtualOutputDevice, "PositionNumber");
            }

            // When neither virtual device exists, ReturnValue is left unchanged and nothing is
            // deleted.
            if (inputOutputSubmodules != null)
            {
                int slotNumber = -1;
                int subslotNumber = -1;
                data.ReturnValue = false;

                foreach (IConfigObject submodule in inputOutputSubmodules)
                {
                    // Names are compared ignoring case, so "Area1" matches "AREA1".
                    if (AttributeUtilities.GetName(submodule).Equals(transferAreaNameToDelete.ToString(), System.StringComparison.OrdinalIgnoreCase))
                    {
                        // The slot number is the parent module's position, and the subslot is the
                        // submodule's own position. Together they identify the mapping for
                        // DeleteAddressMapping.
                        slotNumber = AttributeUtilities.GetPositionNumber(submodule.LinkAccess.ParentObject);
                        subslotNumber = AttributeUtilities.GetPositionNumber(submodule);
                        data.ReturnValue = true;
                        break;
                    }
                }

                if ((bool)data.ReturnValue)
                {
                    DeleteAddressMapping(slotNumber, subslotNumber);
                }
            }
        }

        /// <summary>
        /// Applies exactly one change per call, checked in order: start address, IoType, address
        /// length, then name. The first requested change returns before the later ones are looked
        /// at. Defaults of -1, 0 and null mean "not requested".
        /// </summary>
        private void GenericMethodChangeAddressMapping(IMethodData data)
        {
            if (data == null)
            {
                return;
            }

            IConfigBase virtualModule = data.GetParameter<IConfigBase>("VirtualSubmodule");
            int newStartAddress = data.GetParameter("NewStartAddress", -1);
            IoType newIoType = (IoType)data.GetParameter("NewIOType", 0);
            int newAddressLength = data.GetParameter("NewAddressLength", -1);
            string newName = data.GetParameter<string>("NewName", null);

            // Only the first checked address entry is moved. After the update, the address that
            // was actually stored is written back, since it may differ from the one requested.
            if (newStartAddress >= 0)
            {
                IPropertyContainer newModuleTag = AddressUtility.GetAllAddressesChecked(virtualModule.CoreObject).FirstOrDefault();

                if (newModuleTag == null)
                {
                    return;
                }

                newModuleTag.SetStartAddress(newStartAddress);

                AddressUtility.UpdateAddresses(virtualModule.CoreObject);

                data.Arguments["NewStartAddress"] = newModuleTag.GetStartAddress(); //report actual address back.

                return;
            }

            // The module's IoType is written and its addresses updated only when the IoType
            // differs. The reverse partner is still set every time.
            if (newIoType != 0)
            {
                if (((IConfigObject)virtualModule).AttributeAccess.GetAnyAttribute<int>("IoType") != (int)newIoType)
                {
                    ((IConfigObject)virtualModule).AttributeAccess.SetAnyAttribute<int>("IoType", (int)newIoType);
                    AddressUtility.UpdateAddresses(virtualModule.CoreObject);
                }

                bool useSubslot = PnAttributeUtility.GetIDeviceUseSubslot(data.ConfigObject);
                IConfigBase reverseModule = VirtualObjectsUtility.GetReverseVirtualSubmodule(virtualModule, useSubslot);
                if (reverseModule != null)
                {
                    // The partner gets the opposite direction: Input becomes Output and Output
                    // becomes Input. Input|Output stays Input|Output, because neither equality
                    // test matches the combined value.
                    int ioType = (int)newIoType;                    
                    if (newIoType == IoType.Input) { ioType = (int)IoType.Output; };
                    if (newIoType == IoType.Output) { ioType = (int)IoType.Input; };
                    ((IConfigObject)reverseModule).AttributeAccess.SetAnyAttribute<int>("IoType", ioType);
                    AddressUtility.UpdateAddresses(reverseModule.CoreObject);
                }

                return;
            }

            // Changes the range on the side given by the module's IoType and the opposite range on
            // the partner. For example, an Input module of length 8 gets InAddressRange 8 and its
            // partner gets OutAddressRange 8.
            if (newAddressLength > 0)
            {
                bool useSubslot = PnAttributeUtility.GetIDeviceUseSubslot(data.ConfigObject);
                IConfigBase reverseModule = VirtualObjectsUtility.GetReverseVirtualSubmodule(virtualModule, useSubslot);
                IoType ioType = (IoType)((IConfigObject)virtualModule).AttributeAccess.GetAnyAttribute<int>("IoType");
                // A module that is both Input and Output cannot tell which range is meant, so the
                // "IoType" parameter chooses. If that is missing, the 0 default leads to the
                // failure branch below.
                if (ioType == (IoType.Input | IoType.Output)) { ioType = (IoType)data.GetParameter("IoType", 0); };

                if (ioType == IoType.Input)
                {
                    ((IConfigObject)virtualModule).AttributeAccess.SetAnyAttribute<int>("InAddressRange", newAddressLength);
                    if (reverseModule != null)
                    {
                        ((IConfigObject)reverseModule).AttributeAccess.SetAnyAttribute<int>("OutAddressRange", newAddressLength);
                    }
                }
                else if (ioType == IoType.Output)
                {
                    ((IConfigObject)virtualModule).AttributeAccess.SetAnyAttribute<int>("OutAddressRange", newAddressLength);
                    if (reverseModule != null)
                    {
                        ((IConfigObject)reverseModule).AttributeAccess.SetAnyAttribute<int>("InAddressRange", newAddressLength);
                    }
                }
                else
                {
                    // The only path that reports failure: no single direction could be determined,
                    // and no attribute has been written.
                    data.ReturnValue = false;
                    return;
                }

                AddressUtility.UpdateAddresses(virtualModule.CoreObject);

                if (reverseModule != null)
                {
                    AddressUtility.UpdateAddresses(reverseModule.CoreObject);
                }

                // The start address is read after both updates, because they can move it. This
                // uses GetAllAddresses and not the checked variant used for start-address changes.
                var baseAddresses = AddressUtility.GetAllAddresses(virtualModule.CoreObject).FirstOrDefault();

                if (baseAddresses == null)
                {
                    return;
                }

                data.Arguments["NewStartAddress"] = baseAddresses.GetStartAddress();

                data.ReturnValue = true;

                return;
            }

            // Renames the module and its reverse partner to the same name. ReturnValue is not set
            // on this path.
            if (newName != null)
            {
                bool useSubslot = PnAttributeUtility.GetIDeviceUseSubslot(data.ConfigObject);
                IConfigBase reverseModule = VirtualObjectsUtility.GetReverseVirtualSubmodule(virtualModule, useSubslot);
                ((IConfigObject)virtualModule).AttributeAccess.SetAnyAttribute<string>("Name", newName);
                if (reverseModule != null)
                {
                    ((IConfigObject)reverseModule).AttributeAccess.SetAnyAttribute<string>("Name", newName);
                }
            }
        }

        /// <summary>
        /// Chooses the property-view navigation target for communication and synchronization
        /// attributes. Any other attribute name leaves the method data unchanged.
        /// </summary>
        private void MulticastMethodGetPropertyViewControlId(IMethodData methodData)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }

            // A ReturnValue that is already true on entry means the request has been answered, so
            // this handler does nothing.
            if (methodData.ReturnValue != null && (bool)methodData.ReturnValue)
            {
                return;
            }

            if (methodData.Arguments["AttributeName"] != null)
            {
                string attributeName = methodData.Arguments["AttributeName"].ToString();
                // Communication and operating-mode-menu attributes go to the virtual device
                // dialog. Synchronization and update-time attributes go to the decentral interface
                // view.
                if (attributeName == AcfPnModeDeviceIFBase.m_PnIDeviceCommunication ||
                    attributeName == "PNOperatingModeMenu")
                {
                    PnVirtualDeviceDialogController.SetGoToInformation(methodData, attributeName);
                    return;
                }

                if (attributeName == AcfPnModeDeviceIFBase.m_PnIDeviceSynchronization ||
                    attributeName == "PnUpdateTime")
                {
                    PnIOIFDecentralPvc.SetGoToInformation(methodData, attributeName);
                    return;
                }
            }
        }

        private void GenericMethodGetDeviceItem(IMethodData methodData)
        {
            // The device item is this interface's own config object.
            methodData.ReturnValue = methodData.ConfigObject;
        }

        private void GenericMethodGetIOCREntry(IMethodData methodData)
        {
            Utility.GetIOCREntry(methodData);
        }

        /// <summary>
        /// Builds the local send-clock-factor adaption entry for a frame when the controller's send
        /// clock factor differs from the frame's. ReturnValue is false only when "PnFrameData" is
        /// missing.
        /// </summary>
        private void GenericMethodGetLocalSCFAdaptionEntry(IMethodData methodData)
        {
            IPnFrameData ioFrameData = (IPnFrameData)methodData.Arguments["PnFrameData"];

            if (ioFrameData == null)
            {
                methodData.ReturnValue = false;
                return;
            }

            IConfigBase device = methodData.ConfigObject;
            // ReturnValue is true even when no controller is found. In that case no
            // "LocalSCFAdaptionEntry" argument is written.
            methodData.ReturnValue = true;
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

            //fetch necessary information
            IConfigBase subnetOfDevice = NavigationUtilities.GetControllerOfDevice(device);
            if (subnetOfDevice != null)
            {
                attributeAccessCode.Reset();
                long controllerSCF = AttributeUtilities.GetTransientPnSendClockFactor(subnetOfDevice, 0);
                // Matching clock factors need no adaption, which is signalled by an empty byte
                // array rather than by leaving the argument out.
                if (controllerSCF == ioFrameData.SendClockFactor)
                {
                    //no adaption must be applied
                    methodData.Arguments["LocalSCFAdaptionEntry"] = new byte[0];
                    return;
                }

                LocalSCFAdaptionEntryStruct localSCFAdaptionEntry = new LocalSCFAdaptionEntryStruct();
                localSCFAdaptionEntry.LocalPhase = (int)ioFrameData.ControllerLocalPhase;
                localSCFAdaptionEntry.LocalReductionRatio = (int)ioFrameData.ControllerLocalReductionRatio;
                localSCFAdaptionEntry.LocalSequence = (int)ioFrameData.Sequence;
                localSCFAdaptionEntry.LocalSendClockFactor = (int)controllerSCF;
                // FrameDirection 0 maps to IOCR reference 1, and any other direction maps to 2.
                localSCFAdaptionEntry.IOCRReference = ioFrameData.FrameDirection == 0 ? 1 : 2;
                localSCFAdaptionEntry.LocalFrameSendOffset = uint.MaxValue;

                // The watchdog factor is set only when the controller supports non-power-of-two
                // adaption. Otherwise the entry keeps the struct's default for it.
                if (((IConfigObject)subnetOfDevice).AttributeAccess.GetAnyAttribute<bool>("PnIoScfAdaptionNonPow2Supported", attributeAccessCode.GetNew()))
                {
                    // Rounds up the ratio of the device-side and controller-side watchdog times.
                    // For example, device SCF 32, reduction 1 and watchdog factor 3 against
                    // controller SCF 64 and reduction 1 gives 96/64 = 1.5, which rounds up to 2.
                    // The result is capped at 255 to fit one byte.
                    int localWatchdogFactor = (int)Math.Ceiling((double)(ioFrameData.SendClockFactor * ioFrameData.DeviceLocalReductionRatio * ioFrameData.WatchdogFactor) / (double)(controllerSCF * ioFrameData.ControllerLocalReductionRatio));
                    localSCFAdaptionEntry.LocalWatchdogFactor = Math.Min(localWatchdogFactor, (int)byte.MaxValue);
                }

                methodData.Arguments["LocalSCFAdaptionEntry"] = localSCFAdaptionEntry.ToByteArray;
            }
        }

        private void GenericMethodCheckFastStartUpEnabled(IMethodData methodData)
        {
            // Fast start-up is reported only for the two listed operating modes, when a controller
            // is found and its PnIoSuppStartupModes attribute is non-zero. Every other case yields
            // false.
            bool fastStartUpEnabled = false;
            IConfigBase device = methodData.ConfigObject;

            if (AttributeUtilities.GetOperatingMode(device) == PnIoOperatingMode.ProfinetInterfaceMaster ||
                AttributeUtilities.GetOperatingMode(device) == PnIoOperatingMode.CentralDevice)
            {
                IConfigBase subnet = NavigationUtilities.GetControllerOfDevice(device);
                if (subnet != null)
                {
                    AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                    if (((IConfigObject)subnet).AttributeAccess.GetAnyAttribute<uint>("PnIoSuppStartupModes", attributeAccessCode) != 0u)
                    {
                        fastStartUpEnabled = true;
                    }
                }
            }

            methodData.ReturnValue = fastStartUpEnabled;
        }

        private static void GenericMethodCheckDeviceConnectedToIOController(IMethodData methodData)
        {
            // True only for the two listed operating modes, when the interface is in an IO system
            // and a controller interface is found for it.
            bool checkDeviceConnectedToController = false;
            IConfigBase device = methodData.ConfigObject;

            if (AttributeUtilities.GetOperatingMode(device) == PnIoOperatingMode.ProfinetInterfaceMaster ||
                AttributeUtilities.GetOperatingMode(device) == PnIoOperatingMode.CentralDevice)
            {
                if (NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(device.CoreObject) != null)
                {
                    if (NavigationUtilities.GetControllerInterfaceOfDeviceInterface(device) != null)
                    {
                        checkDeviceConnectedToController = true;
                    }
                }
            }

            methodData.ReturnValue = checkDeviceConnectedToController;
        }

        private static void GenericMethodCheckOptionalDeviceCheckboxShouldBeVisible(IMethodData methodData)
        {
            // For the two listed operating modes, the checkbox shows when the optional-device
            // setting is already on, even without a connection. Otherwise it shows only when the
            // device is connected to a controller interface that supports machine tailoring as a
            // start object.
            bool checkOptionalDeviceCheckboxShowVisible = false;
            IConfigBase device = methodData.ConfigObject;

            if (AttributeUtilities.GetOperatingMode(device) == PnIoOperatingMode.ProfinetInterfaceMaster ||
                AttributeUtilities.GetOperatingMode(device) == PnIoOperatingMode.CentralDevice)
            {
                if (MachineTailorUtility.IsOptionalDeviceEnabled(device))
                {
                    checkOptionalDeviceCheckboxShowVisible = true;
                }
                else
                {
                    if (NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(device.CoreObject) != null)
                    {
                        var controllerInterface = NavigationUtilities.GetControllerInterfaceOfDeviceInterface(device);
                        if (controllerInterface != null && MachineTailorUtility.IsMachineTailoringSupportedIoControllerInterfaceStartObject(controllerInterface))
                        {
                            checkOptionalDeviceCheckboxShowVisible = true;
                        }
                    }
                }
            }

            methodData.ReturnValue = checkOptionalDeviceCheckboxShowVisible;
        }
    }
    #endregion // ACF class for Io devices
}
