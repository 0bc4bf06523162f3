/*
 * Builds or patches the cyclic frame descriptions that an IO-controller's SLC input collects for
 * one IO-device, in a dictionary of frame lists shared through the method arguments.
 * RefreshSLCInputDataDevice reads the device, the optional IO controller and that dictionary from
 * the arguments. When guilty parts are given, ModifyFrames first tries to patch the frames already
 * stored. Otherwise input and output gross frame lengths are gathered and passed to one of two
 * generators: GenerateFrameDataListForNIOCR emits per-submodule frame groups,
 * GenerateFrameDataList emits one input frame, one output frame and an optional sync frame. Both
 * generators also store frame lengths in a "FrameLengthColl" dictionary kept in the arguments.
 * GetUpdateTimeAttributes and GetControllerSendClockFactor derive the send clock factor, update
 * time mode and reduction ratio used by both patching and generation.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.ConsistencyCheckers;
using Siemens.Welrator.HwConfiguration.PNFunctions.nIOCR.Logic;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNFrameData;
using System;
using System.Collections.Generic;
using System.Linq;
using NetFrameLengthConsistencyChecker = Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.ConsistencyCheckers.NetFrameLengthConsistencyChecker;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.SLCClient.PnFrameGeneration
{
    /// <summary>
    /// Has no fields; every method works only on its parameters and on the method data it is given,
    /// so one instance can refresh any number of devices.
    /// </summary>
    internal class DeviceFrame
    {
        //IO-Controller is communicating with many IO-Devices
        //IO-Controller has one IO-Device which is communicating with the IO-Controller
        public virtual void RefreshSLCInputDataDevice(IMethodData methodData)
        {
            // Entry point for one device. The frames end up under a key of the frame dictionary:
            // the controller key, or the device's own key when there is no controller. The method
            // returns early, with nothing added, when the dictionary, the interface parent or a
            // compile root is missing, or when ModifyFrames succeeds.
            IConfigBase ioDevice = methodData.ConfigObject;
            IConfigBase controller = null;
            // Dictionary keys and frame CoreIds are hash codes of the core object ids, not the ids
            // themselves, so every lookup in this class must hash the same way.
            int deviceCoreId = ioDevice.CoreObject.Id.GetHashCode();

            int controllerCoreId = 0;
            // With an IO controller argument, its hash becomes the dictionary key, and its link
            // parent (not the argument itself) is passed on as the controller interface submodule;
            // without one, controller stays null.
            IConfigBase ioControllerConfigBase = methodData.Arguments[AttributeNames.IOController] as IConfigBase;
            if (ioControllerConfigBase != null)
            {
                controllerCoreId = ioControllerConfigBase.CoreObject.Id.GetHashCode();
                controller = ((IConfigObject)ioControllerConfigBase).LinkAccess.ParentObject;
            }
            else //for HwConfigDevice, IO Controller(Device interface submodule) is itself.
            {
                controllerCoreId = deviceCoreId;
            }

            // The as cast yields null for anything other than a Dictionary<int,
            // List<IPnFrameData>>, and the refresh then ends without touching any frames.
            IDictionary<int, List<IPnFrameData>> pnFrameDataList = methodData.Arguments["PnFrameDataList"] as Dictionary<int, List<IPnFrameData>>;

            if (pnFrameDataList == null)
            {
                return;
            }

            // A true result means the stored frames were patched in place and nothing is
            // regenerated. A false result falls through to full generation; any frames
            // ModifyFrames found have then already been removed, so the fresh ones are not added
            // next to stale ones.
            object guiltyParts = methodData.Arguments[AttributeNames.GuiltyParts];
            if (guiltyParts != null)
            {
                List<GuiltyPart> guiltyPartsOfDevice = guiltyParts as List<GuiltyPart>;
                if (this.ModifyFrames(deviceCoreId, controllerCoreId, ioDevice, controller, guiltyPartsOfDevice, pnFrameDataList))
                {
                    return;
                }
            }

            // The device's link parent is the interface whose attributes and submodules supply the
            // frame lengths and timing values below.
            IConfigBase interfaceRoot = ((IConfigObject)ioDevice).LinkAccess.ParentObject;
            if (interfaceRoot == null)
            {
                return;
            }

            // If IO-Device has an interface submodule then use its frame lengths for SLC data of the IO-Controller.
            ICoreObjectCollection iDeviceLinkedObjs = interfaceRoot.CoreObject.GetLinkedObjects(DeviceItemData.VirtualSlave);

            bool isDeviceSupportsSharedDeviceAssignment = false;

            // The null test comes first so a missing argument is never unboxed to bool; the flag
            // then comes from the head device's attribute, defaulting to false when it cannot be
            // read.
            if (methodData.Arguments[AttributeNames.CtrlSharedDeviceAssignmentSupp] != null && (bool)methodData.Arguments[AttributeNames.CtrlSharedDeviceAssignmentSupp])
            {
                ICoreObject sharedmaterDevice = PnNavigationUtility.GetHeadDeviceOfInterface(interfaceRoot.CoreObject);

                if (sharedmaterDevice != null)
                {
                    CoreAttributeAccess.GetAttributeFast<bool>(sharedmaterDevice, AttributeNames.PnIoSharedDeviceSupported, typeof(IPersistentExpandoData), out isDeviceSupportsSharedDeviceAssignment, false, true);
                }

            }

            // Two parameter objects from the same method data. The first receives the device's own
            // frame lengths; the second only accumulates lengths of shared submodules and later
            // serves as the shared data length source. Both get the same IOxS setting, read from
            // the interface (default false).
            var paramToAssignFrameLengthsOfIDevice = ParamObjectRefreshSlcInput.CreateParamObjectRefreshSlcInput(methodData, interfaceRoot.HwcnBasicsFacade);
            ParamObjectRefreshSlcInput paramMyDeviceFrameLengths = ParamObjectRefreshSlcInput.CreateParamObjectRefreshSlcInput(methodData, interfaceRoot.HwcnBasicsFacade);
            paramToAssignFrameLengthsOfIDevice.PnIoNettoDataLengthIncludesIOxS = paramMyDeviceFrameLengths.PnIoNettoDataLengthIncludesIOxS
            = ((IConfigObject)interfaceRoot).AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnIoNettoDataLengthIncludesIOxS,
                new AttributeAccessCode(), false);

            // Each shared submodule, as seen from the head controller's device, adds its address
            // lengths into paramMyDeviceFrameLengths. This object only reaches
            // GenerateFrameDataList; the nIOCR path does not receive it.
            if (isDeviceSupportsSharedDeviceAssignment)
            {
                var headController = NavigationUtilities.GetDevice(ioControllerConfigBase?.CoreObject);
                var slots = SharedDeviceUtility.GetSharedSubmodules(interfaceRoot, headController);
                foreach (var slot in slots)
                {
                    Utility.GetAddressLengthOfDeviceItem(slot, paramMyDeviceFrameLengths, 1, 1, headController, null, null);
                }
            }

            paramToAssignFrameLengthsOfIDevice.SharedDeviceSupported = isDeviceSupportsSharedDeviceAssignment;

            // Without virtual slave links, the lengths come from a compile root. With a
            // controller, the root is the device found via GetContainer and GetDevice from the
            // controller's parent. Without one, the root is the "CompileScope" argument.
            if (iDeviceLinkedObjs.Count == 0)
            {
                ICoreObject compileFreeRoot = null;
                if (ioControllerConfigBase != null)
                {
                    var controllerSubnet = NavigationUtilities.GetContainer(ioControllerConfigBase.CoreObject?.GetParent());
                    compileFreeRoot = NavigationUtilities.GetDevice(controllerSubnet);
                }
                else
                {
                    compileFreeRoot = methodData.Arguments["CompileScope"] as ICoreObject;
                }

                if (compileFreeRoot == null)
                {
                    return;
                }

                // The provider returns a new parameter object, which replaces the one created
                // above for this branch.
                var slcInputHelper = new NetFrameLengthConsistencyChecker.SlcInputHelper(interfaceRoot);
                ISlcInputProvider slcInputProvider = new NetFrameLengthConsistencyChecker.SlcInputProvider(compileFreeRoot, slcInputHelper);

                paramToAssignFrameLengthsOfIDevice = slcInputProvider.GetAssignedFrameLengthsOfInterfaceSubmodule();
            }
            else
            {
                // With virtual slave links, the lengths are read from the interface's virtual
                // IDevice, within the "CompileScope" taken from the arguments.
                IConfigBase virtualIDevice = NavigationUtilities.GetVirtualIDevice(interfaceRoot, false);
                paramToAssignFrameLengthsOfIDevice.CompileScope = methodData.Arguments["CompileScope"] as ICoreObject;
                Utility.GetFrameLengthsOfVirtualIDevice(virtualIDevice, paramToAssignFrameLengthsOfIDevice, false);
            }

            // The interface, the controller and both gross lengths decide whether multiple IOCRs
            // apply; only one of the two generators ever runs per call.
            if (SubmoduleGranularUtility.IsMultipleIOCRsSupportedOrActivated(interfaceRoot, controller,
                paramToAssignFrameLengthsOfIDevice.InputGrossFrameLength, paramToAssignFrameLengthsOfIDevice.OutputGrossFrameLength))
            {
                this.GenerateFrameDataListForNIOCR(methodData, paramToAssignFrameLengthsOfIDevice, controller, interfaceRoot, controllerCoreId, pnFrameDataList);
                return;
            }

            this.GenerateFrameDataList(methodData, paramToAssignFrameLengthsOfIDevice, controller, interfaceRoot, controllerCoreId, pnFrameDataList, paramMyDeviceFrameLengths);
        }

        /// <summary>
        /// Patches a device's stored frames for the listed guilty parts and reports whether
        /// patching sufficed. It relies on the device's frames being at index 0 (input) and index 1
        /// (output), the order GenerateFrameDataList adds them. Example: guilty parts {UpdateTime,
        /// Netto} apply the update time change, but Netto still forces false, so the frames are
        /// removed and the caller rebuilds them.
        /// </summary>
        private bool ModifyFrames(int coreId, int controllerCoreId, IConfigBase ioDevice, IConfigBase controllerInterfaceSubmodule, List<GuiltyPart> guiltyPartsOfDevice, IDictionary<int, List<IPnFrameData>> pnFrameDataList)
        {
            bool modifySuccessful = false;
            List<IPnFrameData> iOCRFramesOfIoDevice;

            bool hasSharedIOCR = false;
            // Frames are looked up under the device key first. Failing that, the controller key's
            // list is searched for frames whose CoreId equals the device key, which is how a
            // device's frames are found when they are filed under its controller. If neither
            // lookup finds any, the method returns false and nothing is changed.
            if (!pnFrameDataList.TryGetValue(coreId, out iOCRFramesOfIoDevice))
            {
                List<IPnFrameData> iOCRFramesOfShared;

                if (pnFrameDataList.TryGetValue(controllerCoreId, out iOCRFramesOfShared))
                {
                    var matchedFrame = iOCRFramesOfShared
                                    .Cast<IPnFrameData>()
                                    .Where(frame => frame.CoreId == coreId);
                    if (matchedFrame.Count() > 0)
                    {
                        iOCRFramesOfIoDevice = matchedFrame.ToList<IPnFrameData>();
                        // Remembers which dictionary entry the frames came from, so the removal
                        // below targets the same list.
                        hasSharedIOCR = true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            // Each matched case overwrites the result. An empty list leaves it false, so the
            // frames are removed and rebuilt.
            foreach (GuiltyPart guiltyPart in guiltyPartsOfDevice)
            {
                switch (guiltyPart)
                {
                    case GuiltyPart.FrameId:
                        // The watchdog factor defaults to 0 when the device attribute cannot be
                        // read, and it sets both watchdog and data hold on both frames.
                        long watchdogFactor = ((IConfigObject)ioDevice).AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoWatchdogFactor,
                            new AttributeAccessCode(), 0);
                        iOCRFramesOfIoDevice[0].WatchdogFactor = watchdogFactor;
                        iOCRFramesOfIoDevice[0].DataHoldFactor = watchdogFactor;
                        iOCRFramesOfIoDevice[1].WatchdogFactor = watchdogFactor;
                        iOCRFramesOfIoDevice[1].DataHoldFactor = watchdogFactor;
                        modifySuccessful = true;
                        break;
                    case GuiltyPart.UpdateTime:
                    case GuiltyPart.SendClock:
                        long updateTimeInput;
                        byte updateTimeMode;
                        // Starts at 1 and is passed as the local reduction ratio, which
                        // GetUpdateTimeAttributes may overwrite.
                        long sendClock = 1;
                        bool sendClockIsExternal;
                        GetUpdateTimeAttributes(ioDevice, controllerInterfaceSubmodule, (PnIoFrameClass)iOCRFramesOfIoDevice[0].FrameClass, ref sendClock,
                            out updateTimeMode, out updateTimeInput, out sendClockIsExternal);

                        // Only a supported list with exactly one entry, whose current factor
                        // differs from the derived one, is rewritten. Example: list {32}, factor
                        // 32, derived 16 gives list {16} and factor 16. The ReferenceEquals guards
                        // keep a list shared by both frames (as GenerateFrameDataList sets it up)
                        // from receiving the value twice.
                        if (iOCRFramesOfIoDevice[0].SuppSendClockFactors.Count == 1 && updateTimeInput != iOCRFramesOfIoDevice[0].SendClockFactor)
                        {
                            iOCRFramesOfIoDevice[0].SuppSendClockFactors.Remove(iOCRFramesOfIoDevice[0].SendClockFactor);
                            iOCRFramesOfIoDevice[1].SuppSendClockFactors.Remove(iOCRFramesOfIoDevice[1].SendClockFactor);
                            // With an external send clock the device's external factor is added to
                            // the supported list in place of the new factor.
                            if (!sendClockIsExternal)
                            {
                                iOCRFramesOfIoDevice[0].SuppSendClockFactors.Add(updateTimeInput);
                                if (!ReferenceEquals(iOCRFramesOfIoDevice[1].SuppSendClockFactors, iOCRFramesOfIoDevice[0].SuppSendClockFactors))
                                {
                                    iOCRFramesOfIoDevice[1].SuppSendClockFactors.Add(updateTimeInput);
                                }
                            }
                            else
                            {
                                var sharedDevice = ((IConfigObject)ioDevice).LinkAccess.ParentObject;
                                // Read from the device's link parent and defaulting to 32. Even
                                // then, SendClockFactor below is set to the derived
                                // updateTimeInput, not to this external value.
                                long externalSendClockFactor = ((IConfigObject)sharedDevice).AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoExternalSendClockFactor,
                                    new AttributeAccessCode(), 32L);
                                iOCRFramesOfIoDevice[0].SuppSendClockFactors.Add(externalSendClockFactor);
                                if (!ReferenceEquals(iOCRFramesOfIoDevice[1].SuppSendClockFactors, iOCRFramesOfIoDevice[0].SuppSendClockFactors))
                                {
                                    iOCRFramesOfIoDevice[1].SuppSendClockFactors.Add(externalSendClockFactor);
                                }
                            }
                            iOCRFramesOfIoDevice[0].SendClockFactor = updateTimeInput;
                            iOCRFramesOfIoDevice[1].SendClockFactor = updateTimeInput;
                        }

                        // The update time mode is written even when the send clock factor stays
                        // unchanged.
                        iOCRFramesOfIoDevice[0].UpdateTimeMode = updateTimeMode;
                        iOCRFramesOfIoDevice[1].UpdateTimeMode = updateTimeMode;
                        modifySuccessful = true;
                        break;
                    case GuiltyPart.Netto:
                        modifySuccessful = false;
                        break;
                    default:
                        break;
                }
            }

            // Checked after the loop so Netto forces false whatever its position; for {Netto,
            // FrameId} the FrameId case runs last but the result is still false.
            if (guiltyPartsOfDevice.Contains(GuiltyPart.Netto))
            {
                modifySuccessful = false;
            }

            if (!modifySuccessful)
            {
                // Iterating a ToList snapshot lets Remove work even when iOCRFramesOfIoDevice is
                // the very list stored under the device key.
                List<IPnFrameData> iOCRFramesOfDevice = pnFrameDataList[hasSharedIOCR ? controllerCoreId : coreId];
                foreach (var iOCR in iOCRFramesOfIoDevice.ToList())
                {
                    iOCRFramesOfDevice.Remove(iOCR);
                }
            }
            return modifySuccessful;
        }

        /// <summary>
        /// Returns the send clock factor that governs the device. If the device's parent is shared
        /// towards the controller's device and its parametrization is not disallowed, the parent's
        /// external factor is used and the out flag is set. Otherwise the controller interface
        /// submodule's transient factor is used, defaulting to 32.
        /// </summary>
        private static long GetControllerSendClockFactor(IConfigBase ioDevice, IConfigBase controllerInterfaceSubmodule, out bool isExternalSendClock)
        {
            isExternalSendClock = false;

            ICoreObject sharedController = ioDevice.CoreObject.GetParent();

            // The null-conditional chain gives a null controller device when no controller
            // interface submodule is passed; the shared-access query still receives it.
            ICoreObject controllerDevice = NavigationUtilities.GetDevice(controllerInterfaceSubmodule?.ConfigObject?.CoreObject);

            long sendClockFactor;

            if ((SharedIoAssignment)SharedDeviceUtility.GetSharedAccess(sharedController, controllerDevice) == SharedIoAssignment.Shared &&
                !SharedDeviceUtility.IsParametrizationDisallowed(sharedController, ioDevice.HwcnBasicsFacade))
            {
                isExternalSendClock = true;
                sendClockFactor = SharedDeviceUtility.GetExternalSendClockFactor(sharedController);
            }
            else
            {
                // Precondition: outside the shared case a controller interface submodule is
                // required, and a null one throws ArgumentNullException out of the refresh.
                if (controllerInterfaceSubmodule == null)
                {
                    throw new ArgumentNullException(nameof(controllerInterfaceSubmodule));
                }
                sendClockFactor = controllerInterfaceSubmodule.GetTransientPnSendClockFactor(32L);
            }

            return sendClockFactor;
        }

        /// <summary>
        /// Derives the update time mode, the governing send clock factor and the local reduction
        /// ratio. Modes other than Local and Customized leave the caller's reduction ratio as
        /// passed in.
        /// </summary>
        private void GetUpdateTimeAttributes(IConfigBase ioDevice, IConfigBase controllerInterfaceSubmodule, PnIoFrameClass frameClass,
            ref long localReductionRatio, out byte updateTimeMode, out long devicesendClockFactor, out bool isExternalSendClock)
        {
            AttributeAccessCode attribAccessCode = new AttributeAccessCode();
            long sendClockController = GetControllerSendClockFactor(ioDevice, controllerInterfaceSubmodule, out isExternalSendClock);

            // The device factor starts as the controller or external factor; only the Customized
            // branch may change it.
            devicesendClockFactor = sendClockController;

            byte devicePnUpdateTimeMode = ((IConfigObject)ioDevice).AttributeAccess.GetAnyAttribute<byte>(AttributeNames.PnUpdateTimeMode,
                attribAccessCode.GetNew(), (byte)PnUpdateTimeMode.Automatic);

            // For the Niocr modes, the first submodule's mode is used instead, and all checks
            // below use that substituted value.
            if (devicePnUpdateTimeMode == (byte)PnUpdateTimeMode.NiocrAutomatic || devicePnUpdateTimeMode == (byte)PnUpdateTimeMode.NiocrCustomized)
            {
                // Get the Update time mode of the first submodule
                devicePnUpdateTimeMode = SubmoduleGranularDataWrapper.GetFirstSubmoduleUpdateTimeMode(ioDevice, controllerInterfaceSubmodule);
            }

            // RtClass1Pow frames always report Manual. The Local and Customized tests below still
            // use the device's own mode, so such a frame can still pick up a reduction ratio.
            updateTimeMode = (frameClass == PnIoFrameClass.RtClass1Pow)
                                            ? (byte)PnUpdateTimeMode.Manual : devicePnUpdateTimeMode;


            if (devicePnUpdateTimeMode == (byte)PnUpdateTimeMode.Local)
            {
                localReductionRatio = ((IConfigObject)ioDevice).AttributeAccess.GetAnyAttribute<long>
                    (AttributeNames.PnIoDeviceLocalReductionRatio,
                    attribAccessCode.GetNew(), (long)1);
            }

            if (devicePnUpdateTimeMode == (byte)PnUpdateTimeMode.Customized)
            {
                // A separate access code is used so that IsOkay reflects only the user-adjusted
                // update time read.
                AttributeAccessCode getAttributeAccessCode = new AttributeAccessCode();

                long usrAdjustedUpdateTime = ((IConfigObject)ioDevice).AttributeAccess.GetAnyAttribute<long>
                    (AttributeNames.PnIoUserAdjustedUpdTime, getAttributeAccessCode, 32L);

                // If that attribute could not be read, the update time is computed as the local
                // reduction ratio (default 1) times the controller factor, e.g. 4 × 32 = 128.
                if (!getAttributeAccessCode.IsOkay)
                {
                    usrAdjustedUpdateTime = ((IConfigObject)ioDevice).AttributeAccess.GetAnyAttribute<long>
                        (AttributeNames.PnIoDeviceLocalReductionRatio, attribAccessCode.GetNew(), (long)1) * sendClockController;
                }

                // With an external send clock the factor is kept and the ratio is derived from it
                // by integer division, e.g. 128 / 32 = 4 (100 / 32 would give 3).
                if (isExternalSendClock && (usrAdjustedUpdateTime > devicesendClockFactor) && devicesendClockFactor > 0)
                {
                    localReductionRatio = usrAdjustedUpdateTime / devicesendClockFactor;
                    return;
                }

                localReductionRatio = ((IConfigObject)ioDevice).AttributeAccess.GetAnyAttribute<long>
                       (AttributeNames.PnIoDeviceLocalReductionRatio,
                       attribAccessCode.GetNew(), (long)1);

                // Otherwise the ratio is kept and the factor is derived from it, e.g. update time
                // 128 with ratio 4 gives factor 32. An update time not above the ratio, or a ratio
                // of 0, leaves the controller factor in place.
                if (usrAdjustedUpdateTime > localReductionRatio && localReductionRatio > 0)
                {
                    devicesendClockFactor = usrAdjustedUpdateTime / localReductionRatio;
                }
            }
        }

        /// <summary>
        /// Emits per-submodule frame groups for the multiple-IOCR case. Each group's frames are
        /// appended to the controller key's list, which is created if missing. Of the incoming
        /// parameter object only SharedDeviceSupported is used; the frame lengths are recomputed
        /// from the interface submodule.
        /// </summary>
        private void GenerateFrameDataListForNIOCR(IMethodData methodData,
            ParamObjectRefreshSlcInput paramObjectRefreshSlcInput,
            IConfigBase controllerInterfaceSubmodule,
            IConfigBase deviceInterfaceSubmodule,
            int controllerCoreId,
            IDictionary<int, List<IPnFrameData>> pnFrameDataList)
        {
            Dictionary<string, ParamObjectRefreshSlcInput> frameLengthCollection = null;
            IConfigObject myDevice = methodData.ConfigObject;

            // The collection is created once and stored back into the arguments, so later
            // refreshes with the same method data add to the same dictionary.
            object frameLength = methodData.Arguments["FrameLengthColl"];

            if (frameLength != null)
            {
                frameLengthCollection = frameLength as Dictionary<string, ParamObjectRefreshSlcInput>;
            }
            else
            {
                frameLengthCollection = new Dictionary<string, ParamObjectRefreshSlcInput>();
                methodData.Arguments["FrameLengthColl"] = frameLengthCollection;
            }

            var subModuleGranularDataWrapper = new SubmoduleGranularDataWrapper(methodData);
            subModuleGranularDataWrapper.GetFrameGroupsOfSubmodules(deviceInterfaceSubmodule.CoreObject, controllerInterfaceSubmodule, paramObjectRefreshSlcInput.SharedDeviceSupported);
            var paramMyDeviceFrameLengths = ParamObjectRefreshSlcInput.CreateParamObjectRefreshSlcInput(true, methodData.ConfigObject.HwcnBasicsFacade);

            // The controller interface submodule is cast and dereferenced here, so this path needs
            // a non-null controller.
            ICoreObject controllerDevice = NavigationUtilities.GetDevice(((IConfigObject)controllerInterfaceSubmodule).ConfigObject.CoreObject);

            SubmoduleGranularUtility.GetFrameLengthsOfInterfaceSubmodule(deviceInterfaceSubmodule, paramMyDeviceFrameLengths, controllerDevice);
            // Lengths are filed under the core id's string form, not under the hash code that keys
            // the frame dictionary.
            frameLengthCollection[methodData.ConfigObject.CoreObject.Id.ToString()] = paramMyDeviceFrameLengths;
            PnSlcFrameType frameType = PnSlcFrameType.Cyclic;

            foreach (var submoduleFramePackGroup in subModuleGranularDataWrapper.SubmoduleFramePackGroups)
            {
                var pnFrameDataList2 = subModuleGranularDataWrapper.AssignPnFrameDatas(submoduleFramePackGroup,
                                                                myDevice,
                                                                deviceInterfaceSubmodule,
                                                                controllerInterfaceSubmodule,
                                                                frameType);
                List<IPnFrameData> iOCRFramesOfController;

                if (!(pnFrameDataList.TryGetValue(controllerCoreId, out iOCRFramesOfController)))
                {
                    iOCRFramesOfController = new List<IPnFrameData>();
                    pnFrameDataList.Add(controllerCoreId, iOCRFramesOfController);
                }

                // Each element is cast to the concrete PnFrameData type; any other IPnFrameData
                // implementation would throw InvalidCastException.
                foreach (PNFrameData.PnFrameData pnFrameData in pnFrameDataList2)
                {
                    iOCRFramesOfController.Add(pnFrameData);
                }
            }
        }

        /// <summary>
        /// Linear scan that compares each frame's CoreId with the given value; like the loop above,
        /// it casts every element to PnFrameData.
        /// </summary>
        private bool FrameListContainsId(int frameId, List<IPnFrameData> list)
        {
            foreach (PNFrameData.PnFrameData item in list)
            {
                if (item.CoreId == frameId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds an input frame, an output frame and an optional sync frame for the device and
        /// files them under the controller key. Both frames get identical timing and slot values
        /// and share the same list instances for supported reduction ratios and send clock factors,
        /// which ModifyFrames depends on through its ReferenceEquals checks.
        /// </summary>
        private void GenerateFrameDataList(IMethodData methodData, ParamObjectRefreshSlcInput paramObjectRefreshSlcInput,
            IConfigBase controllerInterfaceSubmodule, IConfigBase deviceInterfaceSubmodule, int controllerCoreId,
            IDictionary<int, List<IPnFrameData>> pnFrameDataList, ParamObjectRefreshSlcInput paramObjectRefreshSharedSlcInput)
        {
            Dictionary<string, ParamObjectRefreshSlcInput> frameLengthCollection = null;

            object frameLength = methodData.Arguments["FrameLengthColl"];

            if (frameLength != null)
            {
                frameLengthCollection = frameLength as Dictionary<string, ParamObjectRefreshSlcInput>;
            }
            else
            {
                frameLengthCollection = new Dictionary<string, ParamObjectRefreshSlcInput>();
                methodData.Arguments["FrameLengthColl"] = frameLengthCollection;
            }

            // The device's lengths replace any earlier entry for the same core id string.
            frameLengthCollection[methodData.ConfigObject.CoreObject.Id.ToString()] = paramObjectRefreshSlcInput;

            AttributeAccessCode attribAccessCode = new AttributeAccessCode();

            IConfigBase myDevice = methodData.ConfigObject;
            //Generate iOCR for IO-Device
            int coreId = myDevice.CoreObject.Id.GetHashCode();

            // The frame class defaults to RtClass1NonPow when the device attribute cannot be read,
            // and it selects the supported reduction ratio and send clock lists below.
            PnIoFrameClass frameClass = (PnIoFrameClass)((IConfigObject)myDevice).AttributeAccess.GetAnyAttribute<long>(
                            AttributeNames.PnIoFrameClass, attribAccessCode, (long)PnIoFrameClass.RtClass1NonPow);
            attribAccessCode.Reset();

            byte sycnRole = (byte)PnAttributeUtility.GetAdjustedSyncRole(myDevice);

            long sendClockFactor;
            byte updateTimeMode;
            bool isExternalSendClock;
            long devLocalReductionRatio = 1;

            // Runs the same derivation ModifyFrames uses, so generated and patched frames agree;
            // the reduction ratio starts at 1.
            GetUpdateTimeAttributes(myDevice, controllerInterfaceSubmodule, frameClass, ref devLocalReductionRatio,
               out updateTimeMode, out sendClockFactor, out isExternalSendClock);

            PnSlcFrameType frameType = PnSlcFrameType.Cyclic;

            //Other attributes
            attribAccessCode.Reset();
            long watchdogFactor = ((IConfigObject)myDevice).AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoWatchdogFactor,
                attribAccessCode, 0x00);

            int stationNumber = AttributeUtilities.GetFirstPnStationNumber(myDevice);

            attribAccessCode.Reset();

            // Read as int with a default of 32 and widened to long for MinFrameIntervall.
            long reductioRatioInput = ((IConfigObject)deviceInterfaceSubmodule).AttributeAccess.GetAnyAttribute<int>(
                                            AttributeNames.PnIoMinFrameIntFactor,
                                            attribAccessCode,
                                            32);
            uint NumARs = SharedDeviceUtility.GetNumberOfARs(controllerInterfaceSubmodule, deviceInterfaceSubmodule);

            ICoreObject headController = NavigationUtilities.GetDevice((methodData.Arguments[AttributeNames.IOController] as IConfigBase)?.CoreObject);
            // Decides whether SharedDataLength is filled, by checking the interface's head device
            // for submodules not assigned to the head controller.
            bool hasNotAssignedSubmodules = SharedDeviceUtility.HasNotAssignedSubmodule(PnNavigationUtility.GetHeadDeviceOfInterface(deviceInterfaceSubmodule.CoreObject), headController);

            List<long> supportedReductionRatiosPow = PnAttributeUtility.GetSuppRRPowList(deviceInterfaceSubmodule, frameClass);

            List<long> supportedReductionRatiosNonPow = PnAttributeUtility.GetSuppRRNonPowList(deviceInterfaceSubmodule, frameClass);

            attribAccessCode.Reset();
            int frameMultiplier = ((IConfigObject)deviceInterfaceSubmodule).AttributeAccess.GetAnyAttribute<int>(AttributeNames.PnFrameMultiplier,
                                                            attribAccessCode, 1);
            // Proxy interfaces carry their station number as proxy number; others carry 0.
            int proxyNumber = 0;
            attribAccessCode.Reset();
            if (((IConfigObject)deviceInterfaceSubmodule).AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnIsProxy, attribAccessCode, false))
            {
                proxyNumber = stationNumber;
            }
            attribAccessCode.Reset();
            // Supported factors are chosen in order: an external send clock gives only the
            // interface's external factor; a device supporting multiple factors gives the list for
            // the frame class; the IO bit of the operating mode gives the interface's own factor
            // (default 32); otherwise the derived factor. The IO test is a bit test, so a mode
            // with further bits set still matches.
            List<long> supportedSendClockFactors = new List<long>();
            PnIoOperatingMode operatingMode = (PnIoOperatingMode)(((IConfigObject)deviceInterfaceSubmodule).AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnIoOperatingMode, attribAccessCode, (uint)0));
            if (isExternalSendClock)
            {
                supportedSendClockFactors.Add(SharedDeviceUtility.GetExternalSendClockFactor(deviceInterfaceSubmodule.CoreObject));
            }
            else if (IDeviceUtility.CanDeviceSupportMultipleSCF(deviceInterfaceSubmodule))
            {
                supportedSendClockFactors = PnAttributeUtility.GetSupportedSendClockFactorList(deviceInterfaceSubmodule, frameClass);
            }
            else if ((operatingMode & PnIoOperatingMode.IO) == PnIoOperatingMode.IO)
            {
                supportedSendClockFactors.Add(((IConfigObject)deviceInterfaceSubmodule).AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoSendClockFactor, attribAccessCode.GetNew(), 32L));
            }
            else
            {
                supportedSendClockFactors.Add(sendClockFactor);
            }

            attribAccessCode.Reset();
            int positionNumber = ((IConfigObject)deviceInterfaceSubmodule).AttributeAccess.GetAnyAttribute<int>(AttributeNames.PositionNumber,
                                            attribAccessCode, (int)0);
            attribAccessCode.Reset();
            int subslotNumber = ((IConfigObject)deviceInterfaceSubmodule).AttributeAccess.GetAnyAttribute<int>(AttributeNames.PnSubslotNumber,
                                            attribAccessCode, (int)0);
            // The controller's default reduction ratio for unsync frames is copied into both
            // frames.
            int minAutomaticUnsyncUpdateTime = Utility.GetDefaultRRForUnsyncFrames(controllerInterfaceSubmodule);

            // Input frame, carrying the input gross length. SharedDataLength is set only when
            // there are unassigned submodules and a shared length source exists; otherwise it is
            // 0.
            PNFrameData.PnFrameData pnFrameData1 = new PNFrameData.PnFrameData(coreId);
            pnFrameData1.DataLength = paramObjectRefreshSlcInput.InputGrossFrameLength;
            if (hasNotAssignedSubmodules && paramObjectRefreshSharedSlcInput != null)
            {
                pnFrameData1.SharedDataLength = paramObjectRefreshSharedSlcInput.InputGrossFrameLength;
            }
            else
            {
                pnFrameData1.SharedDataLength = 0;
            }

            pnFrameData1.FrameDirection = (int)PnFrameDirection.CyclicFromIODevice;
            pnFrameData1.FrameClass = (int)frameClass;
            pnFrameData1.FrameType = (int)frameType;
            pnFrameData1.WatchdogFactor = watchdogFactor;
            pnFrameData1.DataHoldFactor = watchdogFactor;
            pnFrameData1.StationNumber = stationNumber;
            pnFrameData1.MinFrameIntervall = reductioRatioInput;
            pnFrameData1.NumberOfARs = NumARs;
            pnFrameData1.HasNotAssignedSubmodule = hasNotAssignedSubmodules;
            pnFrameData1.SuppRRPow = supportedReductionRatiosPow;
            pnFrameData1.SuppRRNonPow = supportedReductionRatiosNonPow;
            pnFrameData1.HasUsingData = paramObjectRefreshSlcInput.HasUsingData;
            pnFrameData1.FrameMultiplier = frameMultiplier;
            pnFrameData1.ProxyNumber = proxyNumber;
            pnFrameData1.DeviceLocalReductionRatio = devLocalReductionRatio;
            pnFrameData1.IoSyncRole = sycnRole;
            pnFrameData1.UpdateTimeMode = updateTimeMode;
            pnFrameData1.SendClockFactor = sendClockFactor;
            pnFrameData1.SuppSendClockFactors = supportedSendClockFactors;
            pnFrameData1.SlotNumber = positionNumber;
            pnFrameData1.SubSlotNumber = subslotNumber;
            pnFrameData1.MinAutomaticUnsyncUpdateTime = minAutomaticUnsyncUpdateTime;

            // Output frame, built like the input frame but carrying the output gross lengths.
            PNFrameData.PnFrameData pnFrameData2 = new PNFrameData.PnFrameData(coreId);
            pnFrameData2.DataLength = paramObjectRefreshSlcInput.OutputGrossFrameLength;
            if (hasNotAssignedSubmodules && paramObjectRefreshSharedSlcInput != null)
            {
                pnFrameData2.SharedDataLength = paramObjectRefreshSharedSlcInput.OutputGrossFrameLength;
            }
            else
            {
                pnFrameData2.SharedDataLength = 0;
            }
            pnFrameData2.FrameDirection = (int)PnFrameDirection.CyclicToIODevice;
            pnFrameData2.FrameClass = (int)frameClass;
            pnFrameData2.FrameType = (int)frameType;
            pnFrameData2.WatchdogFactor = watchdogFactor;
            pnFrameData2.DataHoldFactor = watchdogFactor;
            pnFrameData2.StationNumber = stationNumber;
            pnFrameData2.MinFrameIntervall = reductioRatioInput;
            pnFrameData2.NumberOfARs = NumARs;
            pnFrameData2.HasNotAssignedSubmodule = hasNotAssignedSubmodules;
            pnFrameData2.SuppRRPow = supportedReductionRatiosPow;
            pnFrameData2.SuppRRNonPow = supportedReductionRatiosNonPow;
            pnFrameData2.HasUsingData = paramObjectRefreshSlcInput.HasUsingData;
            pnFrameData2.FrameMultiplier = frameMultiplier;
            pnFrameData2.ProxyNumber = proxyNumber;
            pnFrameData2.DeviceLocalReductionRatio = devLocalReductionRatio;
            pnFrameData2.IoSyncRole = sycnRole;
            pnFrameData2.UpdateTimeMode = updateTimeMode;
            pnFrameData2.SendClockFactor = sendClockFactor;
            pnFrameData2.SuppSendClockFactors = supportedSendClockFactors;
            pnFrameData2.SlotNumber = positionNumber;
            pnFrameData2.SubSlotNumber = subslotNumber;
            pnFrameData2.MinAutomaticUnsyncUpdateTime = minAutomaticUnsyncUpdateTime;

            // Yields null when the device needs no sync frame; then only two frames are added.
            PNFrameData.PnFrameData pnFrameDataSyncFrame = SyncFrame.GenerateSyncFrame(myDevice);

            List<IPnFrameData> iOCRFramesOfController;

            // Without an IO controller argument, this key is the device's own, so the list is
            // created under it.
            if (!pnFrameDataList.TryGetValue(controllerCoreId, out iOCRFramesOfController))
            {
                iOCRFramesOfController = new List<IPnFrameData>();
                pnFrameDataList.Add(controllerCoreId, iOCRFramesOfController);
            }

            // The check stops a device's input, output and sync frames from being added twice when
            // it is refreshed again.
            if (!this.FrameListContainsId(pnFrameData1.CoreId, iOCRFramesOfController))
            {
                // Input is added before output, the index order ModifyFrames assumes when it
                // patches entries 0 and 1.
                iOCRFramesOfController.Add(pnFrameData1); //In frame
                iOCRFramesOfController.Add(pnFrameData2); //Out frame

                if (pnFrameDataSyncFrame != null)
                {
                    iOCRFramesOfController.Add(pnFrameDataSyncFrame); //Sync frame
                }
            }
        }
    }
}
