/*
 * Saves and reads back per-device CIR frame attributes for an IO controller's CPU. SaveFrameDatas
 * walks the CPU's device items, their IO devices and each device's frame data, and writes each
 * frame through CirCommonUtilities together with the device interface submodule's PnIoArUuid.
 * GetFixedValuesFromSavedFrames later finds the device or IEPB link DP slave for one frame and
 * returns its saved phase, frame ID and RR only if a recomputed hash still matches.
 * GetMaxFrameIdValueFromSavedDevices scans saved frame IDs of this controller and of a redundant
 * partner's submodule on the same subnet. Both read paths return early when CIR is unsupported,
 * CIR mode is explicitly off, network calculation reads 0, or an initial download is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir
{
    /// <summary>
    /// Provides functionalities to retrieve FrameDatas-values from the controller
    /// </summary>
    internal static class CirUtilities
    {
        ///<summary>
        /// Get saved hashed-values in the iodevice-port or subslot
        /// and find corresponding frame-id from controller'scontrollerInterfaceSubmodule's parent device (e.g IM153)
        /// in case of redundant, module parameter Network in controller isn't used
        ///</summary>
        /// <param name="frameData">
        /// The frame data.
        /// </param>
        /// <param name="controllerInterfaceSubmodule">
        /// The controller interface submodule.
        /// </param>
        /// <returns>
        /// If in any case couldn't retrieve the corresponding values from the controller,
        /// [-1, -1, -1] would be returned by default
        /// </returns>
        public static long[] GetFixedValuesFromSavedFrames(this IPnFrameData frameData, IConfigBase controllerInterfaceSubmodule)
        {
            // Only these two argument checks throw; every later failure is reported through the
            // default array instead.
            if (frameData == null)
            {
                throw new ArgumentNullException("frameData");
            }
            if (controllerInterfaceSubmodule == null)
            {
                throw new ArgumentNullException("controllerInterfaceSubmodule");
            }

            // Index 0 is the phase, index 1 the frame ID and index 2 the RR; every early exit
            // returns all three as -1, so callers can read -1 as no usable saved value.
            var controllerValues = new long[3] { -1L, -1L, -1L };

            // The CPU is taken as the direct parent of the controller interface submodule; a
            // parent that is not a CPU ends the lookup.
            var cpu = controllerInterfaceSubmodule.ConfigObject.LinkAccess.ParentObject;
            if (!Siemens.Welrator.HwConfiguration.Basics.Utilities.DeviceItemType.IsCpu(cpu))
            {
                return controllerValues;
            }

            if (!IsCirSupported(cpu))
            {
                return controllerValues;
            }

            // If the parent device (e.g CPU) of controllerInterfaceSubmodule cir mode inactive, do nothing
            var cirModeIsEnabled = GetCirModeIsEnabled(cpu);
            // A null result, meaning the attribute was unreadable or no CpuCommon element exists,
            // does not stop the lookup; only an explicit false does.
            if (cirModeIsEnabled.HasValue && cirModeIsEnabled == false)
            {
                return controllerValues;
            }

            // If the profinet network calculation received from controllerinterfacesubmodule's parent device (e.g CPU) is allocation, do nothing
            var cirNetworkCalculation = GetCirProfinetNetworkCalculation(cpu);
            // As above, only a read value of 0 stops and null goes on; the value 1 is checked
            // again near the end to take phase and RR from the device.
            if (cirNetworkCalculation.HasValue && cirNetworkCalculation == 0)
            {
                return controllerValues;
            }

            var controller = NavigationUtilities.GetIOController(controllerInterfaceSubmodule.ConfigObject);

            // The current download is initial download, here the values cannot be retrieved from the persisted frames
            if (CirCommonUtilities.IsInitialDownloadSelected(cpu) || controller == null)
            {
                return controllerValues;
            }

            IConfigObjectCollection iodevicesOfController = NavigationUtilities.GetIoDevicesOfIoController(controller);
            if (iodevicesOfController == null)
            {
                return controllerValues;
            }

            // These locals hold the values read from the matched device; they reach the result
            // only after the recomputed hash equals the stored one.
            IConfigBase deviceInterfaceSubmodule = null;
            long deviceFrameId = -1;
            long devicePhase = -1;
            long deviceRR = -1;

            // Holds the device interface submodule's PnIoArUuid blob, which is one input of the
            // hash next to station, slot and subslot numbers taken from the frame data.
            CoreBlob manager = null;
            // One access code is reused: Reset clears it before each read whose status is checked,
            // while GetNew supplies a fresh code for reads whose status is ignored.
            AttributeAccessCode accessCode = new AttributeAccessCode();

            // Devices are matched against frameData.CoreId by the hash code of their core object
            // ID; the first device that matches directly or hosts a matching DP slave decides the
            // result, and later devices are not examined.
            foreach (IConfigObject iodevice in iodevicesOfController)
            {
                // A device whose own ID does not match may still be an IEPB link carrying the
                // frame in one of its DP slaves; then the slave's saved values come from
                // IepbLinkSlaveAttributeHandler and are returned without the hash check below.
                if (iodevice.ConfigObject.CoreObject.Id.GetHashCode() != frameData.CoreId)
                {
                    IConfigBase dpSlaveOfIepbLink;
                    if (!TryGetDPSlaveOfIepbLink(iodevice, frameData.CoreId, out dpSlaveOfIepbLink))
                    {
                        continue;
                    }

                    // The IEPB link device's parent is handed to the handler together with the
                    // matched slave and the frame data.
                    deviceInterfaceSubmodule = iodevice.LinkAccess.ParentObject;
                    if (deviceInterfaceSubmodule == null)
                    {
                        continue;
                    }

                    var iepbLinkAttributeHandler = new IepbLinkSlaveAttributeHandler();
                    return iepbLinkAttributeHandler.GetFixedValuesFromSavedFrames(deviceInterfaceSubmodule, dpSlaveOfIepbLink, frameData);
                }

                accessCode.Reset();
                // The stored input hash serves as the marker that frame data were saved for this
                // device; without it the loop moves on to the next device.
                string deviceHashValue = iodevice.AttributeAccess.GetAnyAttribute<string>("PNIO_CirFrame_Input_Hash", accessCode, string.Empty);
                if (accessCode.IsOkay && !string.IsNullOrEmpty(deviceHashValue))
                {
                    deviceInterfaceSubmodule = iodevice.LinkAccess.ParentObject;
                    // Only a parent that is an interface submodule carries the PnIoArUuid needed
                    // for hashing; otherwise the loop continues.
                    if (deviceInterfaceSubmodule != null && Siemens.Welrator.HwConfiguration.Basics.Utilities.DeviceItemType.IsInterfaceSubmodule(deviceInterfaceSubmodule))
                    {
                        accessCode.Reset();
                        manager = deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<CoreBlob>("PnIoArUuid", accessCode, (CoreBlob)null);
                        if (accessCode.IsOkay && manager != null)
                        {
                            // If there is change in station number, slot and subslot number, then we have to recalculate the hash value and mapped with the saved one.
                            string currentHashValue = CirCommonUtilities.GetHashedValues(frameData.StationNumber, manager, frameData.SlotNumber, frameData.SubSlotNumber);
                            // Direction 0 reads the input attribute set and 1 the output set, and
                            // the output branch also replaces deviceHashValue with the stored
                            // output hash; for any other direction all three values stay -1 and
                            // the input hash is compared.
                            if (frameData.FrameDirection == 0)
                            {
                                devicePhase = iodevice.AttributeAccess.GetAnyAttribute<long>("PNIO_CirPhase_Input", accessCode.GetNew(), -1L);
                                deviceFrameId = iodevice.AttributeAccess.GetAnyAttribute<long>("PNIO_CirFrameId_Input", accessCode.GetNew(), -1L);
                                deviceRR = iodevice.AttributeAccess.GetAnyAttribute<long>("PNIO_CirRR_Input", accessCode.GetNew(), -1L);
                            }
                            else if (frameData.FrameDirection == 1)
                            {
                                deviceHashValue = iodevice.AttributeAccess.GetAnyAttribute<string>("PNIO_CirFrame_Output_Hash", accessCode, string.Empty);
                                devicePhase = iodevice.AttributeAccess.GetAnyAttribute<long>("PNIO_CirPhase_Output", accessCode.GetNew(), -1L);
                                deviceFrameId = iodevice.AttributeAccess.GetAnyAttribute<long>("PNIO_CirFrameId_Output", accessCode.GetNew(), -1L);
                                deviceRR = iodevice.AttributeAccess.GetAnyAttribute<long>("PNIO_CirRR_Output", accessCode.GetNew(), -1L);
                            }

                            // A stored hash that differs from the one just computed from current
                            // station, slot, subslot and AR UUID ends the lookup with the all -1
                            // result, without trying further devices.
                            if (deviceHashValue != currentHashValue)
                            {
                                return controllerValues;
                            }

                            // The parent of the device interface submodule is needed for its own
                            // PnIoCIR_Supported flag.
                            var deviceController = deviceInterfaceSubmodule.LinkAccess.ParentObject;
                            if (deviceController == null)
                            {
                                return controllerValues;
                            }

                            // The frame ID is taken whenever the hash matches. Example with saved
                            // phase 2, frame ID 100, RR 4: a device parent without CIR support and
                            // calculation 1 gives [2, 100, 4]; a CIR-capable parent with
                            // calculation unreadable gives [-1, 100, -1].
                            controllerValues[1] = deviceFrameId;
                            // The phase is kept when the parent does not report CIR support as
                            // true; a failed read defaults to false, so the phase is kept then as
                            // well.
                            if (!deviceController.AttributeAccess.GetAnyAttribute<bool>("PnIoCIR_Supported", accessCode.GetNew(), false))
                            {
                                controllerValues[0] = devicePhase;
                            }

                            // Calculation 1 overrides the check above: phase and RR both come from
                            // the device whatever its CIR support.
                            if (cirNetworkCalculation.HasValue && cirNetworkCalculation == 1)
                            {
                                // In this case the phase and the RR will be taken from the device
                                controllerValues[0] = devicePhase;
                                controllerValues[2] = deviceRR;
                            }

                            // Returning inside the loop means only the first device with a stored
                            // hash, an interface submodule parent and an AR UUID is ever used.
                            return controllerValues;
                        }
                    }
                }
            }

            // If no device found having attributes saved with same station name, don't consider the saved phase and RR values
            return controllerValues;
        }

        /// <summary>
        /// Validates the CPU and hands all its linked device items to SaveFrameDataOfDevices, which
        /// treats each one as a controller interface submodule. Unlike the read paths, no CIR mode,
        /// network calculation or initial download check is made here; a null argument throws.
        /// </summary>
        public static void SaveFrameDatas(IConfigBase controller)
        {
            if (controller == null)
            {
                throw new ArgumentNullException("controller");
            }

            if (!Siemens.Welrator.HwConfiguration.Basics.Utilities.DeviceItemType.IsCpu(controller))
            {
                return;
            }

            // IsCirSupported casts its argument to IConfigObject, so the underlying config object
            // is passed here.
            if (!IsCirSupported(controller.ConfigObject))
            {
                return;
            }

            // A null type filter requests every linked device item regardless of type.
            var ioDevices = controller.LinkAccess.GetLinkedObjects((int)HWObjectData.DeviceItems, (IConfigObjectTypeInfo)null);
            if (ioDevices == null)
            {
                return;
            }

            SaveFrameDataOfDevices(ioDevices);
        }

        /// <summary>
        /// Determines whether [is cir supported] [the specified controller].
        /// </summary>
        /// <param name="controller">The controller.</param>
        /// <returns>
        ///   <c>true</c> if [is cir supported] [the specified controller]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsCirSupported(IConfigBase controller)
        {
            // Supported means the attribute read succeeds and equals exactly 1; an unreadable
            // attribute or any other value gives false.
            if (controller == null)
            {
                throw new ArgumentNullException("controller");
            }

            var accessCode = new AttributeAccessCode();
            // The argument is cast to IConfigObject, so an IConfigBase that is not one raises
            // InvalidCastException here.
            var cirSupported = ((IConfigObject)controller).AttributeAccess.GetAnyAttribute<uint>("PnIoCIR_Supported", accessCode, 0U);
            if (!accessCode.IsOkay || cirSupported != 1U)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets a flag indicating whether cir mode is activated or not.
        /// </summary>
        /// <param name="controller">The controller.</param>
        /// <returns>
        /// true if cir mode active; otherwise false.
        /// If couldn't retrieve the value, null would be returned.
        /// </returns>
        public static bool? GetCirModeIsEnabled(IConfigBase controller)
        {
            if (controller == null)
            {
                throw new ArgumentNullException("controller");
            }

            // The flag lives on the CpuCommon element rather than on the controller itself;
            // without that element the result is null.
            var cpu = GetCpuCommon(controller);
            if (cpu == null)
            {
                return null;
            }

            AttributeAccessCode accessCode = new AttributeAccessCode();
            var cirModeIsEnabled = cpu.AttributeAccess.GetAnyAttribute<bool>("CirModeIsEnabled", accessCode, true);
            // Null means the value could not be read, and both callers in this class then carry on
            // as if CIR mode were not disabled.
            if (accessCode.IsOkay)
            {
                return cirModeIsEnabled;
            }

            return null;
        }

        /// <summary>
        /// Gets a value indicating the selected CIR Network Calculation of PN. (Multiuse/Allocation)
        /// </summary>
        /// <param name="controller">The controller.</param>
        /// <returns>CirNetworkCalculation value(0/1) present in the CPU common element of the controller.
        /// if couldn't retrieve the value, null would be returned.</returns>
        public static uint? GetCirProfinetNetworkCalculation(IConfigBase controller)
        {
            if (controller == null)
            {
                throw new ArgumentNullException("controller");
            }

            // Uses the same CpuCommon lookup as GetCirModeIsEnabled, so a missing element also
            // yields null.
            var cpu = GetCpuCommon(controller);
            if (cpu == null)
            {
                return null;
            }

            AttributeAccessCode accessCode = new AttributeAccessCode();
            var cirNetworkCalculation = cpu.AttributeAccess.GetAnyAttribute<uint>("CirProfinetNetworkCalculation", accessCode, (uint)0);
            // Callers stop on 0 and take phase and RR from the device on 1; null is treated as
            // neither.
            if (accessCode.IsOkay)
            {
                return cirNetworkCalculation;
            }

            return null;
        }

        /// <summary>
        /// Returns the frame ID to continue numbering from and fills both dictionaries with
        /// persisted frames of this controller and, if found, its redundant partner. Early exits
        /// return currentNextFrameId unchanged, while a completed scan goes through a helper that
        /// adds 1.
        /// </summary>
        public static int GetMaxFrameIdValueFromSavedDevices(IConfigBase controllerInterfaceSubmodule, int currentNextFrameId, out Dictionary<int, int> persistedInputFrames, out Dictionary<int, int> persistedOutputFrames)
        {
            // Created before any check so both out parameters are assigned, and non-null, on every
            // return path.
            persistedInputFrames = new Dictionary<int, int>();
            persistedOutputFrames = new Dictionary<int, int>();

            if (controllerInterfaceSubmodule == null)
            {
                return currentNextFrameId;
            }

            var cpu = controllerInterfaceSubmodule.ConfigObject.LinkAccess.ParentObject;
            if (cpu == null)
            {
                return currentNextFrameId;
            }

            // No IsCpu check is made here, unlike the frame lookup; any parent whose CIR attribute
            // reads 1 qualifies.
            if (!IsCirSupported(cpu.ConfigObject))
            {
                return currentNextFrameId;
            }

            // if the parent device (e.g CPU) of controllerInterfaceSubmodule cir mode inactive, do nothing
            var cirModeIsEnabled = GetCirModeIsEnabled(cpu);
            // A null value passes; only an explicit false stops.
            if (cirModeIsEnabled.HasValue)
            {
                if (cirModeIsEnabled == false)
                {
                    return currentNextFrameId;
                }
            }

            var cirNetworkCalculation = GetCirProfinetNetworkCalculation(cpu);
            // if the parent device (e.g CPU) of controllerInterfaceSubmodule  CirNetworkCalculation allocation, do nothing
            if (cirNetworkCalculation.HasValue)
            {
                if (cirNetworkCalculation == 0)
                {
                    return currentNextFrameId;
                }
            }

            // In case of an initial download the already saved devices are not considered to determine the frame id.
            if (CirCommonUtilities.IsInitialDownloadSelected(cpu))
            {
                return currentNextFrameId;
            }

            var partnerController = GetAnyRedundantPartner(cpu.ConfigObject.CoreObject);
            // The partner scan starts from 0 rather than from currentNextFrameId, so its result
            // reflects only the partner's saved frames plus one.
            int partnerControllerFrameId = 0;
            if (partnerController != null)
            {
                var partnerInterfaceSubmodule = GetLinkedInterfaceSubmodule(partnerController, controllerInterfaceSubmodule);
                if (partnerInterfaceSubmodule != null)
                {
                    // The same dictionaries go to both scans, so afterwards they hold entries from
                    // the partner and from this controller.
                    partnerControllerFrameId = GetMaxFrameIdValueFromSavedDevicesOfController(partnerInterfaceSubmodule, partnerControllerFrameId, persistedInputFrames, persistedOutputFrames);
                }
            }

            // Example: start 5 and a partner with no devices gives partner result 1; if this
            // controller's device scan leaves the value at 5, the helper returns 6 and Math.Max
            // below gives 6.
            currentNextFrameId = GetMaxFrameIdValueFromSavedDevicesOfController(controllerInterfaceSubmodule, currentNextFrameId, persistedInputFrames, persistedOutputFrames);

            // This part of code is required for redundant device.
            return Math.Max(currentNextFrameId, partnerControllerFrameId);
        }

        /// <summary>
        /// Succeeds only when the device is an IEPB link with a parent interface submodule and
        /// exactly one of its DP slaves matches coreId.
        /// </summary>
        private static bool TryGetDPSlaveOfIepbLink(IConfigObject ioDevice, int coreId, out IConfigBase dpSlave)
        {
            dpSlave = null;
            if (IsIEPBLink(ioDevice))
            {
                var iepbLinkInterfaceSubmodule = ioDevice.LinkAccess.ParentObject;
                if (iepbLinkInterfaceSubmodule != null)
                {
                    dpSlave = GetSpecifiedDPSlaveOfIepbLink(iepbLinkInterfaceSubmodule, coreId);
                    return dpSlave != null;
                }
            }

            return false;
        }

        /// <summary>
        /// Picks the partner interface submodule whose node 0 lies on the same subnet as the given
        /// submodule's node 0, comparing subnet objects by reference; the first match wins, and
        /// null results when the given submodule has no subnet or nothing matches. The using block
        /// disposes the collection on every exit.
        /// </summary>
        private static IConfigBase GetLinkedInterfaceSubmodule(ICoreObject redundantPartner, IConfigBase controllerInterfaceSubmodule)
        {
            using (var partnerControllerInterfaceSubmodules = NavigationUtilities.GetInterfaceSubmodules(redundantPartner))
            {
                var subnetOfController = NavigationUtilities.GetSubnet(controllerInterfaceSubmodule.GetNode(0)?.CoreObject);
                if (subnetOfController != null)
                {
                    foreach (ICoreObject partnerControllerInterfaceSubmodule in partnerControllerInterfaceSubmodules)
                    {
                        if (NavigationUtilities.GetSubnet(partnerControllerInterfaceSubmodule.GetConfigObject().GetNode(0)?.CoreObject) == subnetOfController)
                        {
                            return partnerControllerInterfaceSubmodule.GetConfigObject();
                        }
                    }
                }
            }

            return null;
        }

        private static IConfigBase GetSpecifiedDPSlaveOfIepbLink(IConfigObject iepbLinkPnIfSubmodule, int coreID)
        {
            var configObjects = GetDPSlavesOfIepbLink(iepbLinkPnIfSubmodule);
            if (configObjects != null && configObjects.Count > 0)
            {
                // SingleOrDefault throws InvalidOperationException when more than one slave's ID
                // hash equals coreID, and returns null when none does.
                return configObjects.Cast<IConfigBase>().SingleOrDefault((assignedDevice) => assignedDevice.CoreObject.Id.GetHashCode() == coreID);
            }

            return null;
        }

        private static IConfigObjectCollection GetDPSlavesOfIepbLink(IConfigObject iepbLinkPnIfSubmodule)
        {
            // The DP master submodule is searched from the parent of the IEPB link's interface
            // submodule, and its head modules are taken as the DP slaves; the result is null when
            // no DP master submodule is found.
            var dpMasterSubmodule = NavigationUtilities.GetDpMasterSubmodule(iepbLinkPnIfSubmodule.LinkAccess.ParentObject);
            return dpMasterSubmodule?.LinkAccess.GetObjects("LinkNavigator", "GetHeadModulesOfMaster");
        }

        private static ICoreObject GetRedundantPartner(ICoreObject controller)
        {
            if (controller == null)
            {
                return null;
            }

            return controller.GetLinkedObject(DeviceItemBaseData.RedundantPartner);
        }

        private static ICoreObject GetAnyRedundantPartner(ICoreObject controller)
        {
            // A direct redundant partner is preferred; only without one is the leading redundant
            // partner link followed, and a null controller yields null.
            return GetRedundantPartner(controller) ?? controller?.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner);
        }

        /// <summary>
        /// Adds 1 to the running value on every exit, including when no controller or device list
        /// is found. For each IEPB link its DP slaves are scanned first, each step taking the
        /// running value and returning the updated one.
        /// </summary>
        private static int GetMaxFrameIdValueFromSavedDevicesOfController(IConfigBase controllerInterfaceSubmodule, int currentNextFrameId, IDictionary<int, int> persistedInputFrames, IDictionary<int, int> persistedOutputFrames)
        {
            var controller = NavigationUtilities.GetIOController(controllerInterfaceSubmodule);
            if (controller == null)
            {
                return currentNextFrameId + 1;
            }

            var iodevices = NavigationUtilities.GetIoDevicesOfIoController(controller);
            if (iodevices == null)
            {
                return currentNextFrameId + 1;
            }

            foreach (IConfigObject iodevice in iodevices)
            {
                if (IsIEPBLink(iodevice))
                {
                    var interfaceSubmodule = iodevice.LinkAccess.ParentObject;
                    if (interfaceSubmodule == null)
                    {
                        continue;
                    }

                    var dpSlavesOfIepbLink = GetDPSlavesOfIepbLink(interfaceSubmodule);
                    if (dpSlavesOfIepbLink == null)
                    {
                        continue;
                    }

                    var handler = new IepbLinkSlaveAttributeHandler();
                    currentNextFrameId = handler.GetMaxFrameId(dpSlavesOfIepbLink, currentNextFrameId, persistedInputFrames, persistedOutputFrames);
                }

                // The device's own saved frames are scanned for every device, IEPB links included,
                // after any slave scan.
                currentNextFrameId = CirCommonUtilities.GetHighestSavedFrameIdOfDevice(iodevice, currentNextFrameId, persistedInputFrames, persistedOutputFrames);
            }

            return currentNextFrameId + 1;
        }

        private static IEnumerable<ICoreObject> GetIODevices(IConfigObject controllerInterfaceSubmodule)
        {
            var ioDevices = new List<ICoreObject>();
            // Yields an empty list when the submodule has no IO controller, so the caller's loop
            // simply does nothing.
            var controller = NavigationUtilities.GetIOController(controllerInterfaceSubmodule.ConfigObject.CoreObject);
            if (controller == null)
            {
                return ioDevices;
            }

            return NavigationUtilities.GetIoDevicesOfIoController(controller);
        }

        /// <summary>
        /// Each item is treated as a controller interface submodule, and every IO device found for
        /// it is saved one by one.
        /// </summary>
        private static void SaveFrameDataOfDevices(IConfigObjectCollection controllerInterfaceSubmodules)
        {
            foreach (IConfigObject controllerInterfaceSubmodule in controllerInterfaceSubmodules)
            {
                var ioDevices = GetIODevices(controllerInterfaceSubmodule);
                foreach (ICoreObject ioDevice in ioDevices)
                {
                    SaveFrameDataOfDevice(controllerInterfaceSubmodule, ioDevice.GetConfigObject());
                }
            }
        }

        private static void SaveFrameDataOfDevice(IConfigObject controllerInterfaceSubmodule, IConfigObject ioDevice)
        {
            // Saving needs the device's interface submodule parent and its PnIoArUuid; if either
            // is missing nothing is saved for this device, its DP slaves included.
            var deviceInterfaceSubmodule = ioDevice.LinkAccess.ParentObject;
            if (deviceInterfaceSubmodule == null || !Siemens.Welrator.HwConfiguration.Basics.Utilities.DeviceItemType.IsInterfaceSubmodule(deviceInterfaceSubmodule))
            {
                return;
            }

            var accessCode = new AttributeAccessCode();

            var manager = deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<CoreBlob>("PnIoArUuid", accessCode, (CoreBlob)null);
            if (!accessCode.IsOkay || manager == null)
            {
                return;
            }

            // DP slave attributes of an IEPB link are saved before the link device's own frame
            // data, with the same AR UUID.
            if (IsIEPBLink(ioDevice))
            {
                SaveAttributesOfPBSlaves(controllerInterfaceSubmodule, deviceInterfaceSubmodule, manager);
            }

            var frameDatas = NavigationUtilities.GetPnFrameDataListOfIODevice(ioDevice, false, (IConfigObject)null);
            if (frameDatas == null)
            {
                return;
            }

            // Each frame is written with the AR UUID blob that GetFixedValuesFromSavedFrames later
            // reads again to rebuild the hash.
            foreach (IPnFrameData frameData in frameDatas)
            {
                CirCommonUtilities.SetSavedAttributeValues(frameData, ioDevice, manager);
            }
        }

        private static bool IsIEPBLink(IConfigObject ioDevice)
        {
            // A fresh access code is used and its status ignored; an unreadable type name falls
            // back to an empty string and so yields false.
            return ioDevice.AttributeAccess.GetAnyAttribute<string>(
                   "ConfigObjectTypeName",
                   new AttributeAccessCode(),
                   String.Empty) == "IODevice_PROFINET_IePbLink";
        }

        private static void SaveAttributesOfPBSlaves(IConfigObject controllerInterfaceSubmodule, IConfigObject deviceInterfaceSubmodule, CoreBlob arUuid)
        {
            var handler = new IepbLinkSlaveAttributeHandler();
            // With no DP master or head module collection there is nothing to save for the link's
            // slaves.
            IConfigObjectCollection devices = GetDPSlavesOfIepbLink(deviceInterfaceSubmodule);
            if (devices == null)
            {
                return;
            }

            handler.SaveAttributes(devices, arUuid, controllerInterfaceSubmodule);
        }

        /// <summary>
        /// Returns the first element whose subtype part at index 2 equals CpuCommon by
        /// case-sensitive ordinal comparison, or null for a null argument or no match; the element
        /// collection is disposed through the using block.
        /// </summary>
        private static IConfigObject GetCpuCommon(IConfigBase cpu)
        {
            if (cpu != null)
            {
                using (var elements = cpu.LinkAccess.GetLinkCollection((int)HWObjectData.Elements))
                {
                    foreach (IConfigBase element in elements)
                    {
                        if (string.Equals(Subtype.Get(element).GetPart(2), "CpuCommon", StringComparison.Ordinal))
                        {
                            return element.ConfigObject;
                        }
                    }
                }
            }

            return null;
        }
    }
}
