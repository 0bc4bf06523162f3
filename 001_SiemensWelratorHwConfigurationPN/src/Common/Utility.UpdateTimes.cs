/*
 * Helper routines for PROFINET hardware configuration: checking startup modes, counting
 * submodules, reading and storing attributes, and deriving and adjusting IO update times.
 * SetSendClockIosystem stores a new send clock factor and then calls SetUpdateTimesOfDevices. That
 * method walks every frame of the controller and corrects the reduction ratios of devices in
 * preset mode. It also records the update time of devices in automatic mode, and
 * LogInfoUpdateTimeChanged then compares those records with values recomputed through
 * GetUpdateTimeOfIODevice. Update times are always derived as send clock factor times reduction
 * ratio times 0.03125. GetSubmoduleCountOfDeviceItem recurses through linked device items and
 * accumulates its counts in ref parameters, using CheckSubmoduleDataLength to collect oversize
 * errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;

using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;

using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Navigation;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Device;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions;
using Siemens.Welrator.HwConfiguration.Services;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Collections;
using System.Xml;
using AttributeNames = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeNames;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// This extension-Class should be used for methods, which are necessary for the Software.
    /// Please don´t use this Class for "comfort-methods"
    /// </summary>
    public static partial class Utility
    {
        /// <summary>
        /// Returns the first IO-Controller-Submodule that has no common start up mode together with the current
        /// SIMATIC or restricted IO-Controller-Submodule.
        /// </summary>
        /// <remarks>This method seems to work only with SIMATIC or restricted IO-Controllers</remarks>
        /// <param name="controllerInterfaceSubmodule">
        /// The current SIMATIC or restricted IO-Controller-Submodule.
        /// </param>
        /// <returns>A IO-Controller-Submodule if existing, otherwise <c>null</c>.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Ticket#")]
        internal static ITypedModelObjectPNInterface ControllerHasCommonIoStartupMode(
            ITypedModelObjectPNInterface controllerInterfaceSubmodule)
        {
            // Devices are checked in DevicesOfController order and the first device without a
            // shared startup mode is returned.
            IEnumerable<ITypedModelObjectPNInterface> devicesOfController = controllerInterfaceSubmodule.DevicesOfController;
            IEnumerable<PnIoArStartupMode> startupModes = controllerInterfaceSubmodule.StartupModes;

            foreach (var typedModelObjectDevice in devicesOfController)
            {
                // Devices accepted by IsIrtTopDevice are skipped whatever their startup modes are.
                if (!IsIrtTopDevice(typedModelObjectDevice))
                {
                    IEnumerable<PnIoArStartupMode> deviceStartupMode =
                        typedModelObjectDevice.StartupModes;
                    // Example: controller modes {A, B} and device modes {B} intersect, so the
                    // device is skipped; device modes {C}, or an empty set, give no intersection,
                    // so that device is returned.
                    if (!startupModes.Intersect(deviceStartupMode).Any())
                    {
                        return typedModelObjectDevice;
                    }
                }
            }
            // Reached when no devices exist or every checked device shares at least one mode with
            // the controller.
            return null;
        }

        /// <summary>
        /// Method to find the action data item which fits the filter criteria in the action data.
        /// </summary>
        /// <param name="actionData">Basics action data object.</param>
        /// <param name="requiredActionObjectRoles">The roles you are interested in. You can enumerate the combination of several roles.</param>
        /// <returns>First action data item found which matches the filter criteria.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Ticket#")]
        internal static IActionDataItem FindRelevantActionDataItem(IItemizedActionData actionData, ActionObjectRoles requiredActionObjectRoles)
        {
            // A null actionData, or no matching object, yields null.
            IActionDataItem relevantActionDataItem = null;

            if (actionData == null)
                return relevantActionDataItem;

            ActionObjectRoles roles = actionData.GetRoles(actionData.CurrentObject);
            // The current object wins if any of its roles overlap the required ones; root objects
            // are then not examined.
            if ((roles & requiredActionObjectRoles) != ActionObjectRoles.Invalid)
            {
                // GetFirstItem receives the object's full role set, not only the overlapping
                // roles.
                return actionData.GetFirstItem(actionData.CurrentObject, roles);
            }
            else
            {
                // Root objects without a config object are skipped.
                foreach (var coreRootDevice in actionData.GetRootObjects(actionData.CurrentObject.CoreObject))
                {
                    var rootDevice = actionData.CurrentObject.HwcnBasicsFacade.GetConfigObject(coreRootDevice);
                    if (rootDevice != null)
                    {
                        roles = actionData.GetRoles(rootDevice);
                        if ((roles & requiredActionObjectRoles) != ActionObjectRoles.Invalid)
                        {
                            // Each matching root object overwrites the previous result, so the
                            // item of the last matching root object is returned.
                            relevantActionDataItem = actionData.GetFirstItem(rootDevice, roles);
                        }
                    }
                }
            }
            return relevantActionDataItem;
        }


        internal static bool IsPdevInterface(IConfigBase interfaceSubmodule)
        {
            bool isPdevInterface = false;
            if (interfaceSubmodule == null)
                return isPdevInterface;

            AttributeAccessCode accessCode = new AttributeAccessCode();
            // A failed read returns the default 0, which never counts as PDEV support.
            uint result = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnPdevSupportedModel, accessCode, 0);

            // Any positive model value read without error is enough; the second attribute is then
            // not read.
            if (accessCode.IsOkay && result > 0)
            {
                return true;
            }
            else
            {
                // The access code is reset so that the second read's IsOkay reflects only that
                // read.
                accessCode.Reset();
                isPdevInterface = interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnIoSubmoduleModelSupp, accessCode, false);

                // If the fallback attribute can't be read, the result is false.
                if (!accessCode.IsOkay)
                {
                    return false;
                }
            }

            return isPdevInterface;
        }

        internal static bool IsPdevInterface(ITypedModelObjectPNInterface interfaceSubmodule)
        {
            bool isPdevInterface = false;
            if (interfaceSubmodule == null)
                return isPdevInterface;

            // Mirrors the IConfigBase overload: a positive model value wins, and otherwise the
            // boolean is used only when IsPnIoSubmoduleModelSupp is set.
            if (interfaceSubmodule.PnPdevSupportedModel > 0)
            {
                return true;
            }
            else
            {
                isPdevInterface = interfaceSubmodule.PnIoSubmoduleModelSupp;
                if (!interfaceSubmodule.IsPnIoSubmoduleModelSupp)
                {
                    return false;
                }
            }

            return isPdevInterface;

        }

        internal static void GetSubmoduleCountOfDeviceItem(ICoreObject deviceItem, ref int submoduleCount, ref int proxyCount, bool sharedDeviceSupported,
            bool useScope, ICoreObject scope = null, IList<SubmoduleSizeError> sseList = null, int pnIoMaxDeviceSubmoduleDataLength = 0, bool parametrizationDisallowedForPdev = false)
        {
            // Counts accumulate in the ref parameters across the recursion, so the caller seeds
            // them. Null items and ES-only items contribute nothing, and neither does their
            // subtree.
            if (deviceItem == null || ModuleIsEsObjectOnly(deviceItem))
            { return; }

            bool mainCheck = true;
            // With shared device support, mainCheck limits submodule counting to items assigned to
            // the PLC given by scope. Proxy counting and recursion still run for unassigned items.
            if (sharedDeviceSupported)
            {
                mainCheck = IntegratedSharedIAndIoDeviceService.IsAssignedToPlc(deviceItem, scope);
            }

            DeviceItemType deviceItemType = DeviceItemType.Get(deviceItem);
            if (parametrizationDisallowedForPdev)
            {
                // Ports and interface submodules are skipped together with their subtrees when
                // parametrization is disallowed for PDEV.
                if (deviceItemType.Port || deviceItemType.InterfaceSubmodule)
                {
                    return;
                }
            }

            // First, count "normal" modules and submodules
            if ((deviceItemType != null) && (deviceItemType.Submodule || deviceItemType.SubSubmodule) && mainCheck)
            {
                // Each submodule or sub-submodule counts once, and its data length is checked
                // against the limit.
                submoduleCount++;
                CheckSubmoduleDataLength(deviceItem, pnIoMaxDeviceSubmoduleDataLength, sseList);
            }

            // Then, count "proxy" modules and submodules
            using (ICoreObjectCollection linkedDeviceItems = deviceItem.GetLinkedObjects(DeviceItemData.Elements, GetLinkedObjectsFlags.DoNotResolveLogicalInterfaceReferences))
            {
                // New modules and submodules
                if (linkedDeviceItems != null)
                {
                    // A non-head module with no linked elements counts as one submodule itself.
                    if (linkedDeviceItems.Count == 0 && deviceItemType.Module && !deviceItemType.Headmodule && mainCheck)
                    {
                        submoduleCount++;
                        CheckSubmoduleDataLength(deviceItem, pnIoMaxDeviceSubmoduleDataLength, sseList);
                    }

                    // Global and local proxymodule (only var slots); Local proxymodules are no head modules!
                    if (linkedDeviceItems.Count > 1 && deviceItemType.Module)
                    {
                        // Example: a module with three linked submodules adds one proxy here, and
                        // the recursion adds the three submodules. A module with exactly one
                        // element adds nothing at this level.
                        proxyCount++;
                    }

                    // Check for new nested submodules
                    foreach (var deviceItemItem in linkedDeviceItems)
                    {
                        // Children get the same settings; the linked collection is disposed once
                        // the loop ends.
                        GetSubmoduleCountOfDeviceItem((ICoreObject)deviceItemItem, ref submoduleCount, ref proxyCount,
                            sharedDeviceSupported, useScope, scope, sseList, pnIoMaxDeviceSubmoduleDataLength, parametrizationDisallowedForPdev);
                    }
                }
            }
        }

        public static bool ModuleIsEsObjectOnly(ICoreObject coreObject)
        {
            if (coreObject == null)
            { return false; }

            IDeviceItemData attributeSetIDeviceItemData = coreObject.GetAttributeSet(typeof(IDeviceItemData), false) as IDeviceItemData;
            if (attributeSetIDeviceItemData == null)
            {
                return false;
            }

            // Only a single bit of DeviceItemFeatures is tested, and the other bits are ignored.
            // An object without IDeviceItemData is never ES-only.
            return (attributeSetIDeviceItemData.DeviceItemFeatures & 65536L) == 65536L;
        }

        private static void CheckSubmoduleDataLength(ICoreObject coreObject, int limit, ICollection<SubmoduleSizeError> sseList)
        {
            // A limit of 0 or a null list turns the check off.
            if (limit != 0 && sseList != null)
            {
                int inValue = 0;
                int outValue = 0;
                CoreAttributeAccess.GetAttributeFast(coreObject, AttributeNames.InAddressRange, typeof(IPersistentExpandoData), out inValue, 0);
                CoreAttributeAccess.GetAttributeFast(coreObject, AttributeNames.OutAddressRange, typeof(IPersistentExpandoData), out outValue, 0);
                // Example: in range 200, out range 300 and limit 256 give a data length of 300 and
                // one error. A length equal to the limit passes.
                int dataLength = Math.Max(inValue, outValue);
                if (dataLength > limit)
                {
                    sseList.Add(new SubmoduleSizeError(coreObject, dataLength));
                }
            }
        }

        public static T[] ToArray<T>(this IArrayAccess<T> arrayAccess)
        {
            if (arrayAccess == null)
            {
                // A null source yields an empty array rather than null.
                return new T[0];
            }

            // The length is MaxIndex + 1, so every index from 0 to MaxIndex gets a slot. The
            // return value of TryGetValue is ignored, and whatever it writes to value is stored.
            T[] result = new T[arrayAccess.MaxIndex + 1];
            for (int index = 0; index <= arrayAccess.MaxIndex; index++)
            {
                T value;
                arrayAccess.TryGetValue(index, out value);
                result[index] = value;
            }

            return result;
        }

        public static void AddPrefixAndSuffixToXmlAttribute(XmlNode node, string prefix, string attributeName, string suffix)
        {
            // A null node or suffix leaves the attribute unchanged. A null prefix concatenates as
            // an empty string.
            if (node == null || suffix == null)
            {
                return;
            }

            XmlAttribute forCpuInputAttribute = node.Attributes[attributeName];
            if (forCpuInputAttribute != null)
            {
                // Example: prefix "a", text "b" and suffix "c" give "abc". A missing attribute is
                // left alone.
                forCpuInputAttribute.InnerText = prefix + forCpuInputAttribute.InnerText + suffix;
            }
        }

        internal static void SaveCheckBoxValue(IConfigBase configObject, string attributeName, bool value)
        {
            // When the attribute check fails, nothing is written.
            if (CheckAttributeExistence(configObject, attributeName))
            {
                // The boolean is stored as the uint 1 or 0.
                uint save = 0;
                if (value)
                {
                    save = 1;
                }
                configObject.AttributeAccess.SetAnyAttribute<uint>(attributeName, save);
            }
        }

        internal static bool LoadCheckBoxValue(IConfigBase configObject, string attributeName)
        {
            // Any value above 0 reads as true; a failed read returns the default 0 and so reads as
            // false.
            if (configObject.AttributeAccess.GetAnyAttribute<uint>(attributeName, new AttributeAccessCode(), 0) > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Calculation of the update time of an IO-Device. The function can be also used for I-Devices. The execution of the global Slc-Layer Calculation can be deactivated
        /// with the parameter updateSlc. If a drive is inserted, acyclic writings must be suppressed to the drive, hence the sendclock must not be changed and no slc is reexecuted.
        /// </summary>
        [Obsolete("IN V15 IT WILL BE REMOVED BECAUSE OF MULTI AR. USE GetUpdateTimeOfIODevice INSTEAD")]
        internal static float GetUpdateTime(IConfigBase interfaceSubmodule, bool updateSlc)
        {
            IPnFrameData slcFrame;

            // With updateSlc set, the SLC sequence is run on the interface's sync domain before
            // the frame is read, so the result reflects that recalculation.
            if (updateSlc)
            {
                var syncDomain = interfaceSubmodule.GetSyncDomainOfInterface();
                if (syncDomain != null)
                {
                    // The slc layer is only reexecuted during elementary drag&drop operations. In all other cases the used current value is used.
                    var iAcfSyncDomain = ((IConfigObject)syncDomain).AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;
                    if (iAcfSyncDomain != null)
                    {
                        iAcfSyncDomain.ExecuteCytatoAndSlcSequence(string.Empty, (byte)(SlcUpdateMode.ClearSlcErrors | SlcUpdateMode.UpdateRadioButtons | SlcUpdateMode.UpdateErrorsWithReassignments | SlcUpdateMode.UpdateWarnings | SlcUpdateMode.UpdateState));
                    }
                }
            }

            // Frame data is read after the optional recalculation.
            slcFrame = CheckConsistencyUtility.GetSlcFrameData(interfaceSubmodule);
            if (slcFrame != null)
            {
                // Example: send clock factor 32 and reduction ratio 2 give 32 × 2 × 0.03125 = 2.0.
                return Convert.ToSingle((slcFrame.SendClockFactor * slcFrame.DeviceLocalReductionRatio) * 0.03125f);
            }

            // No SLC frame yields 0.
            return 0;
        }

        internal static float GetUpdateTimeOfIODevice(IConfigBase ioDeviceObject, bool updateSlc)
        {
            // Unlike GetUpdateTime, this method takes the IO device object: the sync domain comes
            // from its parent, and the frame comes from GetSlcFrameDataOfIODEvice.
            if (ioDeviceObject == null)
            { return 0; }

            IPnFrameData slcFrame;

            if (updateSlc)
            {
                var syncDomain = ioDeviceObject.LinkAccess.ParentObject.GetSyncDomainOfInterface();
                if (syncDomain != null)
                {
                    // The slc layer is only reexecuted during elementary drag&drop operations. In all other cases the used current value is used.
                    var iAcfSyncDomain = ((IConfigObject)syncDomain).AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;
                    if (iAcfSyncDomain != null)
                    {
                        iAcfSyncDomain.ExecuteCytatoAndSlcSequence(string.Empty, (byte)(SlcUpdateMode.ClearSlcErrors | SlcUpdateMode.UpdateRadioButtons | SlcUpdateMode.UpdateErrorsWithReassignments | SlcUpdateMode.UpdateWarnings | SlcUpdateMode.UpdateState));
                    }
                }
            }

            slcFrame = CheckConsistencyUtility.GetSlcFrameDataOfIODEvice(ioDeviceObject);

            if (slcFrame != null)
            {
                // Example: send clock factor 8 and reduction ratio 16 give 8 × 16 × 0.03125 = 4.0;
                // with no frame the result is 0.
                return Convert.ToSingle((slcFrame.SendClockFactor * slcFrame.DeviceLocalReductionRatio) * 0.03125f);
            }

            return 0;
        }

        internal static int GetDefaultRRForUnsyncFrames(IConfigBase controllerInterfaceSubmodule)
        {
            // The result is 1 for a null controller or when neither condition below holds.
            int defaultRedRatio = 1;
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            if (controllerInterfaceSubmodule != null)
            {
                // A failed read returns the default false.
                bool allowSlot0WithoutSubmodule1 = controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>
                    (AttributeNames.PnIoAllowSlot0WithoutSubmodule1, attributeAccessCode, false);
                PnIrtSupportedSyncProtocols[] pnIrtSupportedSyncProtocols = GetCompositeValue<PnIrtSupportedSyncProtocols>
                    (controllerInterfaceSubmodule.ConfigObject, AttributeNames.PnIrtSupportedSyncProtocols).ToArray();

                // Either master-and-slave sync protocol support or allowing slot 0 without
                // submodule 1 raises the default to 2.
                if (pnIrtSupportedSyncProtocols.Contains(PnIrtSupportedSyncProtocols.MasterAndSlaveSupported) || allowSlot0WithoutSubmodule1)
                {
                    defaultRedRatio = 2;
                }
            }

            return defaultRedRatio;
        }

        internal static void ReadRTAndIRTBandwidths(IMethodData methodData, ref long rtBandwidth, ref long irtBandwidth)
        {
            // Only arguments that are present overwrite the caller's values; absent ones leave
            // them as they were. Convert.ToInt64 throws on non-numeric values.
            if (methodData.Arguments[AttributeNames.RTBandwidth] != null)
            {
                rtBandwidth = Convert.ToInt64(methodData.Arguments[AttributeNames.RTBandwidth]);
            }
            if (methodData.Arguments[AttributeNames.IRTBandwidth] != null)
            {
                irtBandwidth = Convert.ToInt64(methodData.Arguments[AttributeNames.IRTBandwidth]);
            }
        }

        /// <summary>
        /// Gets the partner ports of the given port. The result is never null. Ignores exceptions as well.
        /// </summary>
        internal static IList<ICoreObject> GetPartnerPorts(ICoreObject port)
        {
            List<ICoreObject> partnerPorts = new List<ICoreObject>();
            if (port == null)
            {
                return partnerPorts;
            }
            // Ports are copied into a new list before the using block disposes the collection, so
            // the result remains usable afterwards.
            using (ICoreObjectCollection ports = port.GetLinkedObjects(DeviceItemData.PortToPorts))
            {
                if (ports == null)
                {
                    return partnerPorts;
                }
                foreach (ICoreObject partnerPort in ports)
                {
                    partnerPorts.Add(partnerPort);
                }
            }

            return partnerPorts;
        }

        /// <summary>
        /// Gets the partner ports of the given port. The result is never null. Ignores exceptions as well.
        /// </summary>
        internal static List<IConfigBase> GetPartnerPorts(this IConfigBase port)
        {
            List<IConfigBase> partnerPorts = new List<IConfigBase>();
            if (port == null)
            {
                return partnerPorts;
            }

            // Same lookup through LinkAccess, with the link id passed as int; a null collection
            // gives an empty list.
            IConfigObjectCollection ports = port.LinkAccess.GetLinkedObjects((int)DeviceItemData.PortToPorts);

            if (ports == null)
            {
                return partnerPorts;
            }

            foreach (IConfigBase partnerPort in ports)
            {
                partnerPorts.Add(partnerPort);
            }

            return partnerPorts;
        }

        public static long GetTDC(this IConfigObject controllerInterfaceSubmodule)
        {
            long result = 0;
            if (controllerInterfaceSubmodule != null)
            {
                // A failed read returns 0, so the result is 0 as well.
                result = controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoSendClockFactor, new AttributeAccessCode(), 0);
                // Example: factor 32 gives 32 × 0.03125 × 1000000 = 1000000. The float product is
                // truncated to long.
                result = (long)(result * 0.03125f * 1000000);
            }

            return result;
        }

        /// <summary>
        /// Executes VGA Calculation if PnIoMaxVGAAddress atribute is supported (only for S7-1500(T)).
        /// For checks only!
        /// </summary>
        private static void VgaCalculationCorrection(IConfigBase controllerInterfaceSubmodule, ICheckConsistencyMethodData checkData,
            ref int offsetVGAInput, ref int offsetVGAOutput, int inputDSNr, int outputDSNr, bool hasPnIoMaxVgaAddress, IConfigBase deviceInterface)
        {
            // Nothing happens unless the max VGA address attribute is supported.
            if (hasPnIoMaxVgaAddress)
            {
                //VGA calculation should be only done when consistency check passes for supported VGA iosystems
                if (checkData.GetReturnCode(controllerInterfaceSubmodule) == ActionReturnCode.Okay ||
                    checkData.GetReturnCode(controllerInterfaceSubmodule) == ActionReturnCode.Warning)
                {
                    // The method is invoked by name on the device interface; its arguments carry
                    // the current offsets and data record numbers.
                    IMethodData methodData = deviceInterface.HwcnBasicsFacade.CreateMethodData();
                    methodData.Name = "GenerateSdb2003";

                    var device = ((IConfigObject)deviceInterface).GetIODevice(null);
                    // Without an IO device the offsets stay unchanged.
                    if (device != null)
                    {
                        int stationNr = ((IConfigObject)device).AttributeAccess.GetAnyAttribute<int>(AttributeNames.PnStationNumber, new AttributeAccessCode(), 0);

                        methodData.Arguments["StationNr"] = stationNr;
                        methodData.Arguments["OffsetVGAInput"] = offsetVGAInput;
                        methodData.Arguments["OffsetVGAOutput"] = offsetVGAOutput;
                        methodData.Arguments["InputDSNr"] = inputDSNr;
                        methodData.Arguments["OutputDSNr"] = outputDSNr;
                        methodData.Arguments["ControllerInterfaceSubmodule"] = controllerInterfaceSubmodule;

                        // Offsets are written back only when CallMethod returns true. The called
                        // method must leave ints under both offset keys, or the unboxing casts
                        // throw.
                        if (((IConfigObject)deviceInterface).BaseActions.CallMethod(methodData))
                        {
                            offsetVGAInput = (int)methodData.Arguments["OffsetVGAInput"];
                            offsetVGAOutput = (int)methodData.Arguments["OffsetVGAOutput"];
                        }
                    }
                }
            }
        }

        /// <summary>The frames of the controller the send clock (SCF) calculation of the SLC takes: all frames stored for it.</summary>
        internal static List<IPnFrameData> GetPnFrameDataObjectsOfControllerForSLCSCF(this IConfigBase controllerInterfaceSubmodule)
        {
            return NavigationUtilities.GetAllPnFrameDataOfController(controllerInterfaceSubmodule);
        }

        /// <summary>
        /// The VGA correction outside a consistency check: none, the offsets stay as they are (the VGA calculation runs
        /// for checks only, see <see cref="VgaCalculationCorrection"/>).
        /// </summary>
        private static void SimpleVgaCorrection(IConfigBase controllerInterfaceSubmodule, ICheckConsistencyMethodData checkData,
            ref int offsetVGAInput, ref int offsetVGAOutput, int inputDSNr, int outputDSNr, bool hasPnIoMaxVgaAddress, IConfigBase deviceInterface)
        {
        }

        private static void StationDataLogger(IMethodData checkData, IConfigObject device, IConfigBase deviceInterface)
        {
            // Totals accumulate in checkData.Arguments across calls. The caller must seed int
            // values under "CountProfinetStations" and "CompleteCountDistributedModules", plus a
            // Dictionary<ObjectId, int> under "CompleteCountDistributedIoSystems", or the casts
            // fail.
            var accessCode = new AttributeAccessCode();

            //calculate station data
            var pnStationNumbers = device.GetPnStationNumbers();
            if (pnStationNumbers.CountEntries() > 0)
            {
                // Adds the number of station numbers this device holds.
                checkData.Arguments["CountProfinetStations"] = (int)checkData.Arguments["CountProfinetStations"] + pnStationNumbers.CountEntries();
            }

            // Without an interface, only the station count is updated.
            if (deviceInterface != null)
            {
                //district IO systems
                var countDistributedIoSystems = deviceInterface.AttributeAccess.GetAnyAttribute<int>(AttributeNames.PnSubordinatedIoSystemsCount,
                    accessCode.GetNew(), 0);
                if (countDistributedIoSystems > 0)
                {
                    // If IO-Controller is inserted, than this code is never executed. In case of (SIMATIC) S7-Script it could be that there
                    // exists a IO-System without IO-Controller link. That´s the reason for this code.
                    var controller = ((IConfigObject)checkData.ConfigObject).LinkAccess.GetLinkedObject((int)DeviceItemBaseData.Controller);
                    if (controller == null)
                    {
                        controller = ((IConfigObject)checkData.ConfigObject).LinkAccess.GetLinkedObject((int)DeviceItemData.LogicalContainer);
                    }

                    // Counts are keyed by the controller's core object id. Example: two devices
                    // with 2 subordinate IO systems each under the same controller give 4.
                    var completeCountDistributedIoSystems = (Dictionary<ObjectId, int>)checkData.Arguments["CompleteCountDistributedIoSystems"];
                    int completeCountDistributedIoSystem;
                    if (completeCountDistributedIoSystems.TryGetValue(controller.CoreObject.Id, out completeCountDistributedIoSystem))
                    {
                        completeCountDistributedIoSystems[controller.CoreObject.Id] += countDistributedIoSystems;
                    }
                    else
                    {
                        completeCountDistributedIoSystems.Add(controller.CoreObject.Id, countDistributedIoSystems);
                    }
                }

                //countDistributed submodules
                var countDistributedSubmodules =
                    deviceInterface.AttributeAccess.GetAnyAttribute<int>(AttributeNames.PnSubordinatedSubmodulesCount, accessCode.GetNew(), 0);
                if (countDistributedSubmodules > 0)
                {
                    // Subordinate submodule counts are summed into one total across all devices.
                    checkData.Arguments["CompleteCountDistributedModules"] = (int)checkData.Arguments["CompleteCountDistributedModules"] + countDistributedSubmodules;
                }
            }
        }

        internal static void SetSendClockIosystem(IConfigBase controllerInterface, int sendClockFactor)
        {
            // Order: the persistent attribute first, then the transient value, then every device's
            // update time is reworked against the new factor.
            controllerInterface.AttributeAccess.SetAnyAttribute<long>(AttributeNames.PnIoSendClockFactor, sendClockFactor);

            controllerInterface.SetTransientPnSendClockFactor(sendClockFactor);
            SetUpdateTimesOfDevices(Convert.ToInt64(sendClockFactor), controllerInterface);
        }


        internal static void SetUpdateTimesOfDevices(long sendClockFactor, IConfigBase controllerInterface)
        {
            // Needed to check if the current configuration element is an I-Device.
            var controller = controllerInterface.GetIOController();
            if (controller == null)
            {
                return;
            }

            List<IPnFrameData> frames = controllerInterface.GetAllPnFrameDataOfController()?.ToList();
            IFeedbackContext feedbackContext = controllerInterface.ConfigObject.HwcnBasicsFacade.FeedbackService.DefaultContext;

            var devices = ((IConfigObject)controller).GetIoDevicesOfIoController();

            bool iDevice = ((IConfigObject)controllerInterface).IsIDevice();

            // By default, frame core ids are resolved against the controller's IO devices.
            Func<IConfigObjectCollection, int, IConfigBase> findByCoreId = ExtensionMethods.FindByCoreId;

            if (devices == null)
            {
                // With no devices, only an I-Device continues; its lookup always returns null, so
                // just its own entry below can be processed.
                if (iDevice == false)
                {
                    return;
                }

                findByCoreId = delegate (IConfigObjectCollection collection, int coreId)
                {
                    return null;
                };
            }

            // Without frames nothing is adjusted, not even the change log.
            if (frames == null)
            {
                return;
            }

            // Holds, for each automatic-mode device, the update time before any SLC re-run. The
            // first frame seen for a device wins.
            Dictionary<IConfigBase, float> ioConnectorsInAutomaticMode = new Dictionary<IConfigBase, float>();
            foreach (IPnFrameData pnFrameData in frames)
            {
                foreach (int coreId in pnFrameData.CoreIds)
                {
                    IConfigBase current = findByCoreId(devices, coreId);
                    if (current == null)
                    {
                        // An unmatched id is used only for an I-Device, and only when it equals
                        // the hash code of the controller's core object id; the interface's own IO
                        // device then stands in.
                        if (coreId != controller.CoreObject.Id.GetHashCode() || !iDevice)
                        {
                            continue;
                        }

                        current = controllerInterface.GetIODevice(null);
                        if (current == null)
                        {
                            continue;
                        }
                    }
                    AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                    // Mode 3 sets the local reduction ratio for granular submodules before the
                    // ratio is read below.
                    if (((IConfigObject)current).AttributeAccess.GetAnyAttribute<byte>(AttributeNames.PnUpdateTimeMode, attributeAccessCode, 0) == 3)
                    {
                        SetLocalReductionRatioForGranularSubmodule(sendClockFactor, pnFrameData, current);
                    }
                    long frameRR = pnFrameData.DeviceLocalReductionRatio;
                    // A frame ratio below 2 is replaced by the device's stored reduction ratio,
                    // which is 0 if the read fails.
                    if (frameRR < 2)
                    {
                        frameRR = ((IConfigObject)current).AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoDeviceLocalReductionRatio, attributeAccessCode.GetNew(), 0);
                    }
                    //UpdateTimeMode can´t be nagative. If value is not to 1, modus must be automatic.
                    //Automatic Mode
                    if (((IConfigObject)current).AttributeAccess.GetAnyAttribute<byte>(AttributeNames.PnUpdateTimeMode, attributeAccessCode, 0) != 1)
                    {
                        // Example: frame ratio 4 and frame send clock factor 16 give 4 × 16 ×
                        // 0.03125 = 2.0.
                        float convRR = frameRR * pnFrameData.SendClockFactor * 0.03125f;
                        if (!ioConnectorsInAutomaticMode.ContainsKey(current))
                        {
                            ioConnectorsInAutomaticMode.Add(current, convRR);
                        }
                    }
                    //Preset Mode
                    else
                    {
                        string errorText = string.Empty;
                        // Preset mode: the device's period, frameRR × frame factor, is shorter
                        // than the new send clock. Example: new factor 64, frame factor 16 and
                        // ratio 2 give 64 > 32 and 64 % 16 = 0, so the ratio becomes 4. A frame
                        // factor of 24 leaves a remainder, so the ratio becomes 1.
                        if (sendClockFactor > frameRR * pnFrameData.SendClockFactor)
                        {
                            if (sendClockFactor % pnFrameData.SendClockFactor != 0)
                            {
                                frameRR = 1;
                            }
                            else
                            {
                                frameRR = sendClockFactor / pnFrameData.SendClockFactor;
                            }
                            ((IConfigObject)current).AttributeAccess.SetAnyAttribute<long>(AttributeNames.PnIoDeviceLocalReductionRatio, frameRR);
                            errorText = AutoErrorCodes.CC_DEVICE_ERROR_UPDATE_TIME;
                        }
                        else if (sendClockFactor < pnFrameData.SendClockFactor &&
                                    !UpdateTimeSupported(sendClockFactor, pnFrameData, frameRR))
                        {
                            // A send clock smaller than the frame's, which UpdateTimeSupported
                            // rejects, keeps the ratio but sets this error.
                            errorText = AutoErrorCodes.CC_UPDATE_TIME_UNAVAILABLE_WITH_CURRENT_SENDCLOCK;
                        }

                        //..and all others IODevices with same connector.
                        ReductionRatioCorrection(pnFrameData, current, sendClockFactor, frameRR);
                        LogErrors(controllerInterface, current, errorText, feedbackContext);
                    }
                }
            }

            // Changes are compared only after all frames have been processed.
            LogInfoUpdateTimeChanged(ioConnectorsInAutomaticMode, feedbackContext);
        }
        private static void LogInfoUpdateTimeChanged(Dictionary<IConfigBase, float> ioConnectorsInAutomaticMode, IFeedbackContext feedbackContext)
        {
            // Without a feedback context nothing is logged.
            if (feedbackContext == null)
            {
                return;
            }

            string ioCycleHeaderPath = string.Format("{0}.{1}.{2}", "AdvancedOptions", "sec_RealtimeSettingsHeader", "sec_IoCycleHeader");
            foreach (KeyValuePair<IConfigBase, float> keyValuePair in ioConnectorsInAutomaticMode)
            {
                IConfigObject parent = ((IConfigObject)keyValuePair.Key).LinkAccess.ParentObject;
                // The navigator points at the parent's PnUpdateTime field under the IO cycle
                // section of the LogicalNet view.
                ILocationNavigator locationNavigator = parent.GetLocationNavigator("LogicalNet", ioCycleHeaderPath, "PnUpdateTime");
                // Passing true re-runs the SLC sequence once for each automatic-mode device before
                // the value is read.
                float updateTimeOfIODevice = GetUpdateTimeOfIODevice((IConfigObject)keyValuePair.Key, true);

                // Values are compared exactly as floats. The message carries the name of the
                // parent's parent, the recorded old value and the new value.
                if (updateTimeOfIODevice != keyValuePair.Value)
                {
                    feedbackContext.Log(Siemens.Automation.CommonServices.FeedbackSubCategories.LogicalSub.PnFunctionsSLCCytato,
                        AutoErrorCodes.CC_SLC_UPDATETIME_CHANGED_AUTOMATICALLY, Siemens.Automation.CommonServices.DisplayStrategy.S7StatusBar,
                        new Siemens.Automation.CommonServices.MessageCellParameters(locationNavigator, string.Empty, false,
                            AttributeUtilities.GetName((IConfigObject)NavigationUtilities.GetParent(parent)), keyValuePair.Value, updateTimeOfIODevice));
                }
            }
        }
    }
}
