/*
 * Decides whether an IO device interface may use multiple IOCRs with submodule-granular update
 * times, collects the submodules assigned to a device interface, and reads frame update times and
 * local reduction ratios for a submodule. IsMultipleIOCRsSupported(IConfigBase) fills a
 * ParamObjectRefreshSlcInput with gross frame lengths, then passes them to
 * IsMultipleIOCRsSupportedOrActivated, which combines feature flags, controller and device
 * attributes, the device's update-time mode and the data length caps. AssignedSubmodules walks the
 * shared-access hierarchy of the head module and filters it by shared IO assignment. The frame
 * time readers can first run the sync domain's Cytato and SLC sequence, so that the frame data
 * they read afterwards matches the current configuration. The class keeps no state besides its
 * constants.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
   #region Using Directives

   using System;
   using System.Collections.Generic;
   using System.Linq;
   using Siemens.Automation.ObjectFrame;
   using Siemens.Welrator.HwConfiguration.Basics.Basics;
   using Siemens.Welrator.HwConfiguration.Basics.Utilities;
   using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
   using nIOCR_If=Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
   using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
   using Siemens.Welrator.HwConfiguration.Model;
   using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;
   using Siemens.Welrator.HwConfiguration.PNFunctions.nIOCR.Logic;
   using Siemens.Welrator.HwConfiguration.Basics.Utilities.LogicalExpression;
   using Siemens.Automation.Features;
   using Siemens.Welrator.HwConfiguration.PNFunctions.nIOCR.UI;

    #endregion Using Directives

    /// <summary>
    /// Stateless helpers; every result is computed from the model objects passed in and from the
    /// current feature set on each call.
    /// </summary>
    public static class SubmoduleGranularUtility
    {
        /// <summary>
        /// Fallback when PnIoMaxDeviceInputDataLength cannot be read, and also the upper cap
        /// applied by MinimumAllowedDeviceInputDataLength.
        /// </summary>
        private const int s_DefaultPnMaxDeviceInputDataLength = 1440;
        /// <summary>
        /// Fallback when PnIoMaxDeviceOutputDataLength cannot be read in
        /// MinimumAllowedDeviceOutputDataLength.
        /// </summary>
        private const int s_DefaultPnMaxDeviceOutputDataLength = 1440;
        /// <summary>
        /// IOCS length used for a module whose type has no PnIOCSLength attribute.
        /// </summary>
        private const int s_DefaultIOCSLength = 1;
        /// <summary>
        /// IOPS length used for a module whose type has no PnIOPSLength attribute.
        /// </summary>
        private const int s_DefaultIOPSLength = 1;

        #region Internal methods
        /// <summary>
        /// Keeps the modules whose Id hash code appears in coreIds, in the order of the modules
        /// sequence, and returns an empty list when none match. Neither argument is null-checked
        /// here, so callers must guard as GetFrameModulesSortedFromCoreIds does.
        /// </summary>
        internal static IList<ICoreObject> GetFrameModulesFromCoreIds(ICollection<int> coreIds, IEnumerable<ICoreObject> modules)
        {
            IList<ICoreObject> frameModules = new List<ICoreObject>();

            foreach (ICoreObject module in modules)
            {
                // The hash code of the Id is the same integer key that frame data stores in
                // CoreIds (see GetSpecificSubmoduleFrameData), which is why the match is made on
                // it rather than on the Id itself.
                if (coreIds.Contains(module.Id.GetHashCode()))
                {
                    frameModules.Add(module);
                }
            }
            return frameModules;
        }

        // Sorting is based on CoreIds; CoreIds are also sorted by position number.
        internal static IList<IConfigBase> GetFrameModulesSortedFromCoreIds(ICollection<int> coreIds, IEnumerable<ICoreObject> modules, IConfigObject interfaceSubmodule)
        {
            // A missing argument yields an empty list instead of an exception, so callers can
            // iterate the result without checks.
            if (modules == null || coreIds == null || interfaceSubmodule == null)
            {
                return new List<IConfigBase>();
            }

            IEnumerable<ICoreObject> frameModules = GetFrameModulesFromCoreIds(coreIds, modules);

            // Each matched core object is turned into its config object through the facade of the
            // interface submodule, so the comparer below can read attributes from it.
            List<IConfigBase> modulesList = new List<ICoreObject>(frameModules ?? modules).Select
                (coreobj => (IConfigBase)interfaceSubmodule.ConfigObject.HwcnBasicsFacade.GetConfigObject(coreobj)).ToList();
            // ModuleComparer orders by slot number and then by position number; List.Sort is not
            // stable, so items equal on both keys may come out in any order.
            modulesList.Sort(ModuleComparer);

            return modulesList;
        }

        /// <summary>
        /// Extension method: true only when the IO device above the interface has PnUpdateTimeMode
        /// set to SubmoduleHighPerformance or SubmoduleHighSpeed and the attribute read succeeded.
        /// A null submodule, a missing device or a missing config object each give false.
        /// </summary>
        internal static bool IsSubmoduleGranularActivatedForDevice(this ICoreObject deviceInterfaceSubmodule, IHwcnBasicsFacade hwcnBasicsFacade)
        {
            bool isSubmoduleGranularActivated = false;

            // If deviceInterfaceSubmodule object is not null then proceed
            if (deviceInterfaceSubmodule != null)
            {
                ICoreObject device = NavigationUtilities.GetIODevice(deviceInterfaceSubmodule, null);

                if (device != null)
                {
                    IConfigBase deviceItem = hwcnBasicsFacade.GetConfigObject(device);
                    if (deviceItem != null)
                    {
                        AttributeAccessCode code = new AttributeAccessCode();

                        // When the attribute is absent the default SubmoduleUnconstrained is
                        // returned, which already leads to false below.
                        nIOCR_If.PnUpdateTimeMode mode = (nIOCR_If.PnUpdateTimeMode)deviceItem.AttributeAccess.GetAnyAttribute<byte>(
                            DeviceItemData.PnUpdateTimeMode, code, (byte)nIOCR_If.PnUpdateTimeMode.SubmoduleUnconstrained);

                        // code.IsOkay is checked as well, so a value read with an access failure
                        // never counts as activated.
                        isSubmoduleGranularActivated = ((mode == nIOCR_If.PnUpdateTimeMode.SubmoduleHighPerformance
                            || mode == nIOCR_If.PnUpdateTimeMode.SubmoduleHighSpeed) && code.IsOkay);
                    }
                }
            }

            return isSubmoduleGranularActivated;
        }

        /// <summary>
        /// A module returns its own PositionNumber; any other item returns the PositionNumber of
        /// its module. The attribute reads fall back to 0, so 0 is returned when the position
        /// cannot be read.
        /// </summary>
        internal static int GetSlotNumberForNIOCRRelatedIOEntries(IConfigBase submoduleConfig)
        {
            if (DeviceItemType.IsModule(submoduleConfig))
            {
                return submoduleConfig.AttributeAccess.GetAnyAttribute<int>(DeviceItemData.PositionNumber, new AttributeAccessCode(), 0);
            }

            // Resolved before the feature check so that both branches have a module to read from.
            IConfigObject module = NavigationUtilities.GetModule(submoduleConfig);
            // Higher performance for iDevice
            if (FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-nIOCR-Allow-iDevice"))
            {
                // With the iDevice feature on, a virtual submodule takes its direct core parent as
                // its module instead of the module found by navigation; otherwise both branches
                // read the same attribute.
                if (DeviceItemType.IsVirtual(submoduleConfig) && DeviceItemType.IsSubModule(submoduleConfig))
                {
                    module = submoduleConfig.ConfigObject.CoreObject.GetParent().GetConfigObject();
                }

                return module.AttributeAccess.GetAnyAttribute<int>(DeviceItemData.PositionNumber, new AttributeAccessCode(), 0);
            }
            else
            {
                return module.AttributeAccess.GetAnyAttribute<int>(DeviceItemData.PositionNumber, new AttributeAccessCode(), 0);
            }
        }

        // Consider both device and user independent network for shared device
        private static List<ICoreObject> DoAssignedSubmodules(ICoreObject deviceInterfaceSubmodule, IHwcnBasicsFacade hwcnBasicsFacade,
            bool useScope, ICoreObject scope = null)
        {
            // Builds the submodule list for both AssignedSubmodules overloads. It returns null
            // rather than an empty list when the device does not support multiple IOCRs or no
            // module is found, so callers must treat null and empty differently.
            if (deviceInterfaceSubmodule == null)
            {
                throw new ArgumentNullException("deviceInterfaceSubmodule");
            }

            if (!IsMultipleIOCRsSupportedbyIODevice(hwcnBasicsFacade.GetConfigObject(deviceInterfaceSubmodule)))
            {
                return null;
            }

            // Start from the head module; the iDevice branch below may replace it.
            IConfigObject module = NavigationUtilities.GetHeadmodule(hwcnBasicsFacade.GetConfigObject(deviceInterfaceSubmodule));

            bool isIDeviceAsSubModule = false;
            // Higher performance for iDevice
            if (FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-nIOCR-Allow-iDevice"))
            {
                // An interface whose PnIoOperatingMode equals Shared is handled as an iDevice
                // placed as a submodule; its own module is then searched instead of the head
                // module. A failed read falls back to 0, which selects the head module.
                isIDeviceAsSubModule = hwcnBasicsFacade.GetConfigObject(deviceInterfaceSubmodule).AttributeAccess.
                    GetAnyAttribute<uint>(DeviceItemData.PnIoOperatingMode, new AttributeAccessCode(), 0) == (uint)nIOCR_If.PnIoOperatingMode.Shared;

                module = isIDeviceAsSubModule ? NavigationUtilities.GetModule(hwcnBasicsFacade.GetConfigObject(deviceInterfaceSubmodule))
                                              : NavigationUtilities.GetHeadmodule(hwcnBasicsFacade.GetConfigObject(deviceInterfaceSubmodule));
            }

            if (module == null)
            {
                return null;
            }
            List<ICoreObject> assignedSubmodules = new List<ICoreObject>();

            // The hierarchy is already flattened and freed of duplicates, with ports mapped onto
            // their interfaces by GetGranularSubmoduleObject.
            foreach (ICoreObject coreobject in GetSubmodulesHierarchy(module.ConfigObject))
            {
                if (coreobject != null)
                {
                    uint sharedIoAssignment;

                    if (useScope)
                    {
                        // With a scope the assignment is computed instead of read: assigned to a
                        // PLC in the scope gives 0, anything else gives 1. For example, a
                        // submodule that belongs to another PLC gets 1 and is skipped below.
                        sharedIoAssignment = (uint)(IntegratedSharedIAndIoDeviceService.IsAssignedToPlc(coreobject, scope) ? 0 : 1);
                    }
                    else
                    {
                        // Without a scope the persisted SharedIoAssignment is used, defaulting to
                        // 0 when absent, so items that never had the attribute are kept.
                        CoreAttributeAccess.GetAttribute(coreobject, DeviceItemData.SharedIoAssignment,
                        "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out sharedIoAssignment, 0U);
                    }

                    // Only the value 1 excludes an item; 0 and every other value go on to the
                    // child check.
                    if (sharedIoAssignment != 1)
                    {
                        bool allownOIS = false;

                        //If GSD slave or IO controller has commonly shared IO - Skip that item
                        IConfigObjectCollection assignedSubModules = NavigationUtilities.GetElements(coreobject.GetConfigObject());
                        // The loop does not stop at the first match; allownOIS ends up true if any
                        // child has assignment 0. Example: children with 1 and 0 keep the item,
                        // while children that all have 1 drop it.
                        foreach (IConfigObject subModule in assignedSubModules)
                        {
                            // The children are always checked through the persisted attribute,
                            // also when a scope was given for the item itself.
                            CoreAttributeAccess.GetAttribute(subModule.ConfigObject.CoreObject,
                                 DeviceItemData.SharedIoAssignment, "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out sharedIoAssignment, 0U);

                            if (sharedIoAssignment == 0)
                            {
                                allownOIS = true;
                            }
                        }

                        // An item without elements is kept outright; one with elements needs at
                        // least one child with assignment 0.
                        if ((assignedSubModules.Count <= 0) || allownOIS)
                        {
                            // Guards against adding the same core object twice when it reaches
                            // this point again.
                            if (!assignedSubmodules.Contains(coreobject))
                            {
                                if (coreobject != null)
                                {
                                    assignedSubmodules.Add(coreobject);
                                }
                            }

                            // Higher performance for iDevice
                            if (FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-nIOCR-Allow-iDevice") && isIDeviceAsSubModule)
                            {
                                // For an iDevice placed as a submodule, the virtual submodules of
                                // the virtual slave are added after the item that owns them,
                                // keeping them next to it in the list.
                                ICoreObject virtualslave = NavigationUtilities.GetVirtualSlave(coreobject, false);
                                if (virtualslave != null)
                                {
                                    IList<ICoreObject> virtualSubmoduleList = NavigationUtilities.GetVirtualSubmodules(virtualslave);
                                    if (virtualSubmoduleList != null)
                                    {
                                        foreach (ICoreObject virtualSM in virtualSubmoduleList)
                                        {
                                            // These are appended as they come; the Contains check
                                            // above applies only to coreobject.
                                            assignedSubmodules.Add(virtualSM);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return assignedSubmodules;
        }

        /// <summary>
        /// Overload without scope: shared IO assignment comes only from the persisted
        /// SharedIoAssignment attributes.
        /// </summary>
        internal static List<ICoreObject> AssignedSubmodules(this ICoreObject deviceInterfaceSubmodule, IHwcnBasicsFacade hwcnBasicsFacade)
        {
            if (deviceInterfaceSubmodule == null)
            {
                throw new ArgumentNullException("deviceInterfaceSubmodule");
            }

            return DoAssignedSubmodules(deviceInterfaceSubmodule, hwcnBasicsFacade, false);
        }

        // When we deal with user independent network - we have to specify scope otherwise it may give different results.
        internal static List<ICoreObject> AssignedSubmodules(this ICoreObject deviceInterfaceSubmodule, IHwcnBasicsFacade hwcnBasicsFacade, ICoreObject scope)
        {
            // Overload with scope: each hierarchy item is judged by whether it is assigned to a
            // PLC within scope. The scope is passed on as given and is not null-checked here.
            if (deviceInterfaceSubmodule == null)
            {
                throw new ArgumentNullException("deviceInterfaceSubmodule");
            }

            return DoAssignedSubmodules(deviceInterfaceSubmodule, hwcnBasicsFacade, true, scope);
        }

        /// <summary>
        /// Comparison for sorting submodule frame data. The order is update mode descending, then
        /// update time, API, slot number and subslot number, each ascending. Null items throw
        /// ArgumentNullException.
        /// </summary>
        internal static int CompareSubmoduleData(PnFrameDataSubmoduleItem module1, PnFrameDataSubmoduleItem module2)
        {
            if (module1 == null)
            {
                throw new ArgumentNullException("module1");
            }

            if (module2 == null)
            {
                throw new ArgumentNullException("module2");
            }

            //Case 1: Sorting on the basis of submodule update mode

            if (module1.SubmoduleUpdateMode != module2.SubmoduleUpdateMode)
            {
                // The operands are swapped, so the higher update mode sorts first; for example,
                // modes 2 and 1 put the item with 2 ahead.
                return module2.SubmoduleUpdateMode.CompareTo(module1.SubmoduleUpdateMode);

            }

            //Case 2: Sorting on the basis of submodule update time

            if (module1.SubmoduleUpdateTime != module2.SubmoduleUpdateTime)
            {
                // Among equal modes, the shorter update time comes first.
                return module1.SubmoduleUpdateTime.CompareTo(module2.SubmoduleUpdateTime);
            }

            //Case 3: Sorting on the basis of submodule API

            if (module1.SubmoduleAPI != module2.SubmoduleAPI)
            {
                return module1.SubmoduleAPI.CompareTo(module2.SubmoduleAPI);
            }

            //Case 4: Sorting on the basis of submodule slot number

            if (module1.SubmoduleSlotNo == module2.SubmoduleSlotNo)
            {
                //Case 5: Sorting on the basis of submodule subslot number             
                return module1.SubmoduleSubslotNo.CompareTo(module2.SubmoduleSubslotNo);
            }

            // Subslot decides only when the slot numbers are equal, as handled just above.
            return module1.SubmoduleSlotNo.CompareTo(module2.SubmoduleSlotNo);
        }

        /// <summary>
        /// Looser check than IsMultipleIOCRsSupportedOrActivated: it needs only the feature flag
        /// and the controller and device attributes, not the update-time mode or any frame length.
        /// </summary>
        internal static bool IsMultipleIOCRsSupported(IConfigBase deviceInterfaceSubmodule, IConfigObject controllerInterfaceSubmodule)
        {
            // Depending on the EP and attributes of the IO Controller and IO Device, bool is returned.
            return FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-nIOCR") && IsMultipleIOCRsSupportedbyIOController(controllerInterfaceSubmodule) && IsMultipleIOCRsSupportedbyIODevice(deviceInterfaceSubmodule);
        }

        /// <summary>
        /// Depends only on the feature flag; IsMultipleIOCRsSupportedbyIODevice uses it to decide
        /// whether GSD devices qualify.
        /// </summary>
        internal static bool IsMultipleIOCRAdjustableUpdateTimeSupported()
        {
            return FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-nIOCR-UserAdjustable-Submodule-UpdateTimes");
        }

        internal static bool IsMultipleIOCRsSupportedOrActivated(IConfigBase deviceInterfaceSubmodule, IConfigBase controllerInterfaceSubmodule,
                                    long deviceIFSubmoduleInputGrossFrameLength, long deviceIFSubmoduleOutputGrossFrameLength)
        {
            // Besides support on both sides, either granular update time must be switched on or a
            // gross frame length must exceed its cap. Example: an input gross length of 1500
            // against the default cap of 1440 returns true even in SubmoduleUnconstrained mode.
            return FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-nIOCR") && IsMultipleIOCRsSupportedbyIOController(controllerInterfaceSubmodule) 
                && IsMultipleIOCRsSupportedbyIODevice(deviceInterfaceSubmodule) &&
                (IsSubmoduleGranularActivatedForDevice(deviceInterfaceSubmodule.CoreObject, deviceInterfaceSubmodule.HwcnBasicsFacade) ||
                IsDataLengthExceeded(deviceInterfaceSubmodule, deviceIFSubmoduleInputGrossFrameLength, deviceIFSubmoduleOutputGrossFrameLength));
        }

        // In case of granular update time configuration, if submodule update time cache is required then use below method.
        internal static long GetSubmoduleGranularUpdateTimeValue(object newValue)
        {
            // The value is parsed with the invariant culture, divided by 0.03125 and rounded by
            // Convert.ToInt64 to the nearest whole number (ties go to even). Example: "1.0" gives
            // 1.0 / 0.03125 = 32, and 0.5 gives 16.
            return Convert.ToInt64(Convert.ToSingle(newValue, System.Globalization.CultureInfo.InvariantCulture) / 0.03125f);
        }

        /// <summary>
        /// The result is SendClockFactor × DeviceLocalReductionRatio × 0.03125 from the frame that
        /// applies. With one or two device frames the first frame is used for every submodule;
        /// otherwise the frame whose CoreIds contain the submodule is used. If no frame is found
        /// the result is 0.
        /// </summary>
        internal static float GetSpecificSubmoduleFrameUpdateTime(IConfigBase interfaceSubmodule, ICoreObject submoduleCoreObject, bool updateSlc)
        {
            // The Cytato and SLC sequence runs first so that the frame data read below reflects
            // the current configuration. Without it the times can come from stale frames.
            if (updateSlc)
            {
                // Only reached when updateSlc is true; a missing sync domain or ACF skips the
                // refresh quietly, and the possibly older frame data is read as is.
                IConfigBase syncDomain = NavigationUtilities.GetSyncDomainOfInterface(interfaceSubmodule);

                if (syncDomain != null)
                {
                    IAcfSyncDomain syncAcf = syncDomain.AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;

                    if (syncAcf != null)
                    {
                        // Runs with an empty string and the flags Scan and ForeceForAllSlaves
                        // combined.
                        syncAcf.ExecuteCytatoAndSlcSequence(string.Empty, (byte)(SlaveFlags.Scan | SlaveFlags.ForeceForAllSlaves));
                    }
                }
            }

            ICoreObject ioDevice = NavigationUtilities.GetIODevice(interfaceSubmodule.ConfigObject.CoreObject, null);
            List<IPnFrameData> framesOfDevice = null;

            if (ioDevice != null)
            {
                framesOfDevice = NavigationUtilities.GetPnFrameDataListOfIODevice(ioDevice.GetConfigObject(), false, null);
            }

            // At most two frames means no additional IOCRs exist (IsMultipleIOCRsGenerated
            // requires more than two), so the first frame holds the time for all submodules.
            // Example: SendClockFactor 32 and reduction ratio 4 give 32 × 4 × 0.03125 = 4.
            if (framesOfDevice != null && framesOfDevice.Count > 0 && framesOfDevice.Count <= 2)
            {
                // Single source of truth for the update time and local reduction ratio of the device
                return Convert.ToSingle(framesOfDevice[0].SendClockFactor * framesOfDevice[0].DeviceLocalReductionRatio * 0.03125f);
            }

            // Frame CoreIds hold the hash code of the submodule Id, so the same key is built here
            // for the lookup.
            int coreId = submoduleCoreObject.Id.GetHashCode();

            IPnFrameData frameData = GetSpecificSubmoduleFrameData(interfaceSubmodule, coreId);

            if (frameData != null)
            {
                return Convert.ToSingle(frameData.SendClockFactor * frameData.DeviceLocalReductionRatio * 0.03125f);
            }

            // 0 signals that no frame covers the submodule.
            return 0;
        }

        // Single source of truth for the update time and local reduction ratio of the device
        internal static void GetSpecificSubmoduleFrameAttributeValues(IConfigBase interfaceSubmodule, ICoreObject submoduleCoreObject, bool updateSlc, out float frameUpdateTime, out int frameLocalRR)
        {
            // Defaults returned when no frame is found: ratio 1 and time 32, unlike the 0 returned
            // by GetSpecificSubmoduleFrameUpdateTime.
            frameLocalRR = 1;
            frameUpdateTime = 32;

            // Same optional refresh as in GetSpecificSubmoduleFrameUpdateTime; it must run before
            // the frames are read below.
            if (updateSlc)
            {
                IConfigBase syncDomain = NavigationUtilities.GetSyncDomainOfInterface(interfaceSubmodule);

                if (syncDomain != null)
                {
                    IAcfSyncDomain syncAcf = syncDomain.AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;

                    if (syncAcf != null)
                    {
                        syncAcf.ExecuteCytatoAndSlcSequence(string.Empty, (byte)(SlaveFlags.Scan | SlaveFlags.ForeceForAllSlaves));
                    }
                }
            }

            List<IPnFrameData> framesOfDevice = GetPnFrameDataListOfIoDevice(interfaceSubmodule.ConfigObject.CoreObject);

            // Same rule as GetSpecificSubmoduleFrameUpdateTime: with one or two frames the first
            // frame applies to all submodules.
            if (framesOfDevice != null && framesOfDevice.Count > 0 && framesOfDevice.Count <= 2)
            {
                frameUpdateTime = Convert.ToSingle(framesOfDevice[0].SendClockFactor * framesOfDevice[0].DeviceLocalReductionRatio * 0.03125f);
                // The ratio is returned separately as an int; for example, SendClockFactor 32 and
                // ratio 2 give a time of 2 and frameLocalRR 2.
                frameLocalRR = Convert.ToInt32(framesOfDevice[0].DeviceLocalReductionRatio);
            }
            else
            {
                // With more than two frames, or none, the frame is looked up by the hash code of
                // the submodule Id.
                int coreId = submoduleCoreObject.Id.GetHashCode();

                IPnFrameData frameData = GetSpecificSubmoduleFrameData(interfaceSubmodule, coreId);

                if (frameData != null)
                {
                    frameUpdateTime = Convert.ToSingle(frameData.SendClockFactor * frameData.DeviceLocalReductionRatio * 0.03125f);
                    frameLocalRR = Convert.ToInt32(frameData.DeviceLocalReductionRatio);
                }
            }
        }

        /// <summary>
        /// Comparison for sorting frame data by station number, slot, subslot, group number and
        /// finally frame direction, each ascending; null items throw ArgumentNullException.
        /// </summary>
        internal static int ComparePnFrameData(IPnFrameData frameData1, IPnFrameData frameData2)
        {
            if (frameData1 == null)
            {
                throw new ArgumentNullException("frameData1");
            }
            if (frameData2 == null)
            {
                throw new ArgumentNullException("frameData2");
            }

            if (frameData1.StationNumber != frameData2.StationNumber)
            {
                return frameData1.StationNumber.CompareTo(frameData2.StationNumber);
            }

            if (frameData1.SlotNumber != frameData2.SlotNumber)
            {
                return frameData1.SlotNumber.CompareTo(frameData2.SlotNumber);
            }

            if (frameData1.SubSlotNumber != frameData2.SubSlotNumber)
            {
                return frameData1.SubSlotNumber.CompareTo(frameData2.SubSlotNumber);
            }

            if (frameData1.GroupNo != frameData2.GroupNo)
            {
                return frameData1.GroupNo.CompareTo(frameData2.GroupNo);
            }

            return frameData1.FrameDirection.CompareTo(frameData2.FrameDirection);
        }

        // Method to decide whether Multiple IOCRs are supported or not on the basis of EP and internal attributes
        internal static bool IsMultipleIOCRsSupported(IConfigBase deviceInterfaceSubmodule)
        {
            // IODevice, IOController and EP attributes are considered for deciding whether Multiple IOCRs are supported or not.
            if (deviceInterfaceSubmodule == null)
            {
                return false;
            }

            // Collects the gross frame lengths of the device interface and then defers to
            // IsMultipleIOCRsSupportedOrActivated. It returns false for a null submodule, a
            // disabled feature or a missing controller; the controller is looked up only after the
            // lengths have been gathered.
            if (!FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-nIOCR"))
                return false;

            ICoreObjectCollection virtualSlaveCol = deviceInterfaceSubmodule.CoreObject.GetLinkedObjects(DeviceItemData.VirtualSlave);
            bool isSharedIODevice = false;
            ICoreObject headDevice = PnNavigationUtility.GetHeadDeviceOfInterface(deviceInterfaceSubmodule.CoreObject);
            if (headDevice != null)
            {
                // Shared device support is read from the head device and stays false when there is
                // no head device or the attribute is absent.
                CoreAttributeAccess.GetAttribute(headDevice, DeviceItemData.PnIoSharedDeviceSupported,
                   "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out isSharedIODevice, false, true);
            }

            ParamObjectRefreshSlcInput paramObject = ParamObjectRefreshSlcInput.CreateParamObjectRefreshSlcInput(true, deviceInterfaceSubmodule.HwcnBasicsFacade);
            // Set before the lengths are gathered, because both length paths below fill this same
            // parameter object.
            paramObject.SharedDeviceSupported = isSharedIODevice;
            
            // Without a linked virtual slave the lengths come from the modules of the interface;
            // with one they come from the virtual iDevice.
            if (virtualSlaveCol.Count == 0)
            {
                GetFrameLengthsOfInterfaceSubmodule(deviceInterfaceSubmodule, paramObject);
            }
            else
            {
                IConfigBase iDevice = NavigationUtilities.GetVirtualIDevice(deviceInterfaceSubmodule, false);
                Utility.GetFrameLengthsOfVirtualIDevice(iDevice, paramObject, false);
            }

            IConfigObject controller = NavigationUtilities.GetControllerInterfaceOfDeviceInterface(deviceInterfaceSubmodule);
            if (controller == null)
            {
                return false;
            }

            return IsMultipleIOCRsSupportedOrActivated(deviceInterfaceSubmodule, controller.ConfigObject, paramObject.InputGrossFrameLength, paramObject.OutputGrossFrameLength);
        }

        // Check whether multiple IOCRs are generated or not.
        internal static bool IsMultipleIOCRsGenerated(IConfigBase deviceInterfaceSubmodule)
        {
            // Generated means supported and more than two device frames present. For example, four
            // frames give true, while two frames (at most one per direction) give false.
            if (IsMultipleIOCRsSupported(deviceInterfaceSubmodule))
            {
                List<IPnFrameData> pnFrameDataItems = GetPnFrameDataListOfIoDevice(deviceInterfaceSubmodule.CoreObject);
                if (pnFrameDataItems != null && pnFrameDataItems.Count > 2)
                {
                    return true;
                }
            }
            return false;
        }

        // Minimum data length attributes from device interface submodule
        internal static int MinimumAllowedDeviceInputDataLength(IConfigBase deviceInterfaceSubmodule)
        {
            // A failed read is not checked; the default 1440 is used in that case.
            AttributeAccessCode code = new AttributeAccessCode();
            // Get Max allowed input data length that can be configured for that device
            int maxAllowedInput = deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>(DeviceItemData.PnIoMaxDeviceInputDataLength, code, s_DefaultPnMaxDeviceInputDataLength);

            // The device limit is capped at 1440. For example, an attribute of 256 gives 256, and
            // 4096 gives 1440.
            return Math.Min(maxAllowedInput, s_DefaultPnMaxDeviceInputDataLength);
        }

        // Minimum data length attributes from device interface submodule
        internal static int MinimumAllowedDeviceOutputDataLength(IConfigBase deviceInterfaceSubmodule)
        {
            AttributeAccessCode code = new AttributeAccessCode();
            // Get Max allowed output data length that can be configured for that device
            int maxAllowedOutput = deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>(DeviceItemData.PnIoMaxDeviceOutputDataLength, code, s_DefaultPnMaxDeviceOutputDataLength);

            // Capped with the input-length constant, which holds the same value as the output one,
            // so the cap is 1440 either way.
            return Math.Min(maxAllowedOutput, s_DefaultPnMaxDeviceInputDataLength);
        }

        /// <summary>
        /// A port is replaced by its interface; any other item is returned as its own config
        /// object. This lets GetSubmodulesHierarchy merge ports into their interface entry.
        /// </summary>
        internal static IConfigBase GetGranularSubmoduleObject(ICoreObject owner, IHwcnBasicsFacade hwcnBasicsFacade)
        {
            IConfigBase submoduleObject = hwcnBasicsFacade.GetConfigObject(owner);

            if (DeviceItemType.Get(owner).Port)
            {
                submoduleObject = NavigationUtilities.GetInterfaceFromPort(submoduleObject);
            }
            return submoduleObject;
        }

        /// <summary>
        /// True only if the typed model object exists and its StartupModes contain Advanced. The
        /// using block disposes the object on every path, including the early return.
        /// </summary>
        internal static bool IsArAdvancedStartupModeSupported(IConfigBase interfaceSubmodule)
        {
            bool isAdvancedStartupModeSupported = false;
            using (ITypedModelObjectPNInterface tmo = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNInterface>(interfaceSubmodule.ConfigObject.CoreObject, interfaceSubmodule.ConfigObject.HwcnBasicsFacade))
            {
                if (tmo == null)
                {
                    return isAdvancedStartupModeSupported;
                }
                IEnumerable<BusinessLogic.Constants.AttributeValues.PnIoArStartupMode> startupModes = tmo.StartupModes;
                if (startupModes.Contains(BusinessLogic.Constants.AttributeValues.PnIoArStartupMode.Advanced))
                {
                    isAdvancedStartupModeSupported = true;
                }
            }
            return isAdvancedStartupModeSupported;
        }

        /// <summary>
        /// For a module, returns the smallest subslot number among its submodules, but the search
        /// starts from defaultValue, so the result never exceeds it. Example: with default 1,
        /// subslots 2 and 3 give 1. A module without submodules gives defaultValue; a non-module
        /// returns its own subslot and ignores defaultValue.
        /// </summary>
        internal static int GetSubmoduleSubslotNo(this ICoreObject assignedModule, IHwcnBasicsFacade hwcnBasicsFacade, int defaultValue = 1)
        {
            int submoduleSubslotNo = defaultValue;
            if (DeviceItemType.IsModule(assignedModule))
            {
                using (ICoreObjectCollection subModuleCol = NavigationUtilities.GetSubModules(assignedModule))
                {
                    if (subModuleCol == null || subModuleCol.Count == 0)
                    {
                        return submoduleSubslotNo;
                    }

                    foreach (ICoreObject subModuleOwner in subModuleCol)
                    {
                        int subslotNo = AttributeUtilities.GetPnSubslotNumber(
                                hwcnBasicsFacade.GetConfigObject(subModuleOwner));

                        if (subslotNo < submoduleSubslotNo)
                        {
                            submoduleSubslotNo = subslotNo; //Find least subslotnumber
                        }
                    }
                    return submoduleSubslotNo;
                }
            }
            else
            {
                return AttributeUtilities.GetPnSubslotNumber(hwcnBasicsFacade.GetConfigObject(assignedModule));
            }
        }

        /// <summary>
        /// Returns the PositionNumber of the module itself, or of the module above a submodule.
        /// defaultValue is used only when no such module is found.
        /// </summary>
        internal static int GetPositionNumber(ICoreObject assignedModule, int defaultValue)
        {
            ICoreObject batchedModule = assignedModule;
            if (!DeviceItemType.IsModule(assignedModule))
            {
                ICoreObject module = NavigationUtilities.GetModule(assignedModule);	
                if (module == null)
                {
                    return defaultValue;
                }
                batchedModule = module;
            }
            return AttributeUtilities.GetPositionNumber(batchedModule);
        }
        #endregion Internal methods

        #region Private methods

        // In case of nIOCR in firmware, the IO Device and IO Controller
        // have attribute "PnIoSupportsMultipleIOCRs" with different EP enablers. To access the attribute correctly
        // attribute check is based on EP of that particular IO Device and IO Controller. If multiple IOCRs are not supported,
        // this method will not be called.
        private static bool IsMultipleIOCRsSupportedbyIODevice(IConfigBase deviceInterfaceSubmodule)
        {
            // The device qualifies only if it declares at least one additional input CR and at
            // least one additional output CR and both reads succeed. A GSD device also needs the
            // adjustable update-time feature.
            if (deviceInterfaceSubmodule != null)
            {
                // GSD devices require user adjustable submodule update times
                if (IsGSDDevice(deviceInterfaceSubmodule) && !IsMultipleIOCRAdjustableUpdateTimeSupported())
                {
                    return false;
                }

                AttributeAccessCode code = new AttributeAccessCode();
                uint additionalInputFrameCount = deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(DeviceItemData.PnIoNumberOfAdditionalInputCR, code, 0);

                if (additionalInputFrameCount == 0 || !code.IsOkay)
                {
                    return false;
                }

                // code.GetNew() gives a fresh status, so the outcome of the input read does not
                // affect the check on the output read.
                uint additionalOutputFrameCount = deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute(DeviceItemData.PnIoNumberOfAdditionalOutputCR, code.GetNew(), (uint)0);

                return additionalOutputFrameCount != 0 && code.IsOkay;
            }

            return false;
        }

        /// <summary>
        /// Counts as a GSD device when GsdName reads with status Okay and the name is not null.
        /// </summary>
        private static bool IsGSDDevice(IConfigBase deviceInterfaceSubmodule)
        {
            CoreAttributeAccess.AccessCode code = CoreAttributeAccess.GetAttribute(deviceInterfaceSubmodule.ConfigObject.CoreObject, DeviceItemData.GsdName, (string)null, out string gsdName, null, true);
            if (code.Equals(CoreAttributeAccess.AccessCode.Okay) && gsdName != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// False for a null controller, a missing attribute or a failed read.
        /// </summary>
        private static bool IsMultipleIOCRsSupportedbyIOController(IConfigBase ioControllerInterface)
        {
            bool isMultipleIOCRsSupported = false;
            // Controller submodule (Module) has attribute "PnIoSupportsMultipleIOCRs"
            if (ioControllerInterface != null)
            {
                AttributeAccessCode code = new AttributeAccessCode();
                isMultipleIOCRsSupported = ioControllerInterface.AttributeAccess.GetAnyAttribute<bool>(DeviceItemData.PnIoSupportsMultipleIOCRs, code, false) && code.IsOkay;
            }
            return isMultipleIOCRsSupported;
        }

        #region Private methods for Submodule configured update time calculation
        // Frame data of the selected submodule; a coreId of 0 takes the first frame of the controller
        private static IPnFrameData GetSpecificSubmoduleFrameData(IConfigBase deviceInterfaceSubmodule, int coreId)
        {
            // Looks the frames up in the controller's frame dictionary under the hash code of the
            // IO controller Id. A coreId of 0 takes that controller's whole list; any other coreId
            // keeps only the frames whose CoreIds contain it. The first match is returned, or null
            // if there is no controller, no entry or no match.
            if (deviceInterfaceSubmodule == null)
            {
                throw new ArgumentNullException("deviceInterfaceSubmodule");
            }

            List<IPnFrameData> pnFrameList = null;

            IConfigBase controller = NavigationUtilities.GetControllerOfDevice(deviceInterfaceSubmodule.ConfigObject);
            if (controller == null)
            {
                return null;
            }

            // The key must be built the same way as the keys of the dictionary returned by
            // GetPnFrameList, that is, from the hash code of the IO controller Id.
            int ioControllerCoreObject = NavigationUtilities.GetIOController(controller.CoreObject).Id.GetHashCode();

            Dictionary<int, List<IPnFrameData>> pnFrameCollection = AttributeUtilities.GetPnFrameList(controller);

            if (pnFrameCollection != null && pnFrameCollection.ContainsKey(ioControllerCoreObject))
            {
                if (coreId == 0)
                {
                    pnFrameList = pnFrameCollection[ioControllerCoreObject];
                }
                else
                {
                    pnFrameList = new List<IPnFrameData>();
                    IEnumerable<IPnFrameData> pnFrameDataList = from fd in pnFrameCollection[ioControllerCoreObject]
                                                                where fd.CoreIds.Contains(coreId)
                                                                select fd;
                    pnFrameList.AddRange(pnFrameDataList);
                }
            }

            if (pnFrameList != null && pnFrameList.Count > 0)
            {
                return pnFrameList[0];
            }

            return null;
        }

        // To check if the lengths of frame are exceeded than the values from device attributes.     
        private static bool IsDataLengthExceeded(IConfigBase deviceInterfaceSubmodule, long deviceIFSubmoduleInputGrossFrameLength, long deviceIFSubmoduleOutputGrossFrameLength)
        {
            // Strictly greater: a length equal to the cap, such as 1440, does not count as
            // exceeded. Either direction exceeding is enough.
            return deviceIFSubmoduleInputGrossFrameLength > MinimumAllowedDeviceInputDataLength(deviceInterfaceSubmodule) || deviceIFSubmoduleOutputGrossFrameLength > MinimumAllowedDeviceOutputDataLength(deviceInterfaceSubmodule);
        }

        // Consider both device and user independent network for shared device
        private static void DoGetFrameLengthsOfInterfaceSubmodule(IConfigBase deviceInterfaceSubmodule, ParamObjectRefreshSlcInput paramObjectRefreshSlcInput, bool useScope, ICoreObject scope)
        {
            // IOXS bytes are left out of the lengths when the interface does not require them.
            paramObjectRefreshSlcInput.DiscardIOXS = !Utility.GetIOXSRequired(deviceInterfaceSubmodule);

            // Every module under the interface adds its address lengths, with its IOCS and IOPS
            // sizes, into the same parameter object.
            foreach (ICoreObject subModule in PnNavigationUtility.GetModulesFromInterfaceSubmodule(deviceInterfaceSubmodule.CoreObject, null))
            {
                if (subModule != null)
                {
                    // if IOCS and IOPS does not exist, default value is 1 bit per each module.
                    int iocsLength = AttributeUtilities.GetTypeAttribute(deviceInterfaceSubmodule.HwcnBasicsFacade.HwcnMetaService, subModule, "PnIOCSLength", s_DefaultIOCSLength);

                    int iopsLength = AttributeUtilities.GetTypeAttribute(deviceInterfaceSubmodule.HwcnBasicsFacade.HwcnMetaService, subModule, "PnIOPSLength", s_DefaultIOPSLength);

                    // The scope is passed through only for the scoped overload, which lets the
                    // address length step take the scope into account.
                    if (useScope)
                    {
                        Utility.GetAddressLengthOfDeviceItem(subModule, paramObjectRefreshSlcInput, iocsLength, iopsLength, scope);
                    }
                    else
                    {
                        Utility.GetAddressLengthOfDeviceItem(subModule, paramObjectRefreshSlcInput, iocsLength, iopsLength);
                    }
                }
            }
        }

        internal static void GetFrameLengthsOfInterfaceSubmodule(IConfigBase deviceInterfaceSubmodule, ParamObjectRefreshSlcInput paramObjectRefreshSlcInput)
        {
            DoGetFrameLengthsOfInterfaceSubmodule(deviceInterfaceSubmodule, paramObjectRefreshSlcInput, false, null);
        }

        internal static void GetFrameLengthsOfInterfaceSubmodule(IConfigBase deviceInterfaceSubmodule, ParamObjectRefreshSlcInput paramObjectRefreshSlcInput, ICoreObject scope)
        {
            // Unlike the scoped AssignedSubmodules, this overload rejects a null scope before any
            // work is done.
            if (scope == null)
            {
                throw new ArgumentNullException("scope");
            }

            DoGetFrameLengthsOfInterfaceSubmodule(deviceInterfaceSubmodule, paramObjectRefreshSlcInput, true, scope);
        }
        #endregion Private methods for Submodule configured update time calculation


        #region Private methods for NIOCR Tree view
        private static IEnumerable<ICoreObject> GetSubmodulesHierarchy(IConfigBase headModule)
        {
            // The root of the access list is not itself added; only its descendants are collected
            // below.
            SharedAccessObjectWrapper hierarchy = SubmoduleGranularGUI.GetAccessList(headModule.CoreObject);
            List<ICoreObject> hierarchyCoreObjectsList = new List<ICoreObject>();
            AssignedCoreObjectListAccordingToHierarchy(hierarchy, hierarchyCoreObjectsList);

            List<ICoreObject> subModsOrVirtualSubMods = new List<ICoreObject>();

            // Each entry is mapped to its granular object, so ports collapse onto their interface;
            // duplicates are dropped, and the first-seen order from the depth-first walk is kept.
            foreach (ICoreObject t_module in hierarchyCoreObjectsList)
            {
                IConfigBase owner = GetGranularSubmoduleObject(t_module, headModule.HwcnBasicsFacade);

                if (!subModsOrVirtualSubMods.Contains(owner.CoreObject))
                {
                    subModsOrVirtualSubMods.Add(owner.CoreObject);
                }
            }

            return subModsOrVirtualSubMods;
        }

        /// <summary>
        /// Depth-first, parent before children. A child with a null SharedAccessObject is not
        /// added, but its own children are still visited; objects already in the list are not added
        /// again.
        /// </summary>
        private static void AssignedCoreObjectListAccordingToHierarchy(SharedAccessObjectWrapper hierarchy, ICollection<ICoreObject> coreObjectList)
        {
            foreach (SharedAccessObjectWrapper t_hierarchyChildElement in hierarchy.Children)
            {
                if (!coreObjectList.Contains(t_hierarchyChildElement.SharedAccessObject) && t_hierarchyChildElement.SharedAccessObject != null)
                {
                    coreObjectList.Add(t_hierarchyChildElement.SharedAccessObject);
                }

                if (t_hierarchyChildElement.Children.Count > 0)
                {
                    //Recursive call
                    AssignedCoreObjectListAccordingToHierarchy(t_hierarchyChildElement, coreObjectList);
                }
            }
        }

        /// <summary>
        /// Reference-equal items compare as 0 and a null item sorts before any other. Otherwise
        /// items are ordered by GetSlotNumberForNIOCRRelatedIOEntries and then by position number.
        /// </summary>
        private static int ModuleComparer(IConfigBase aModule, IConfigBase bModule)
        {
            if (aModule == bModule)
            {
                return 0;
            }


            if (aModule == null)
            {
                return -1;
            }


            if (bModule == null)
            {
                return 1;
            }
            int aSlotNo = GetSlotNumberForNIOCRRelatedIOEntries(aModule);
            int bSlotNo = GetSlotNumberForNIOCRRelatedIOEntries(bModule);

            if (aSlotNo != bSlotNo)
            {
                return aSlotNo.CompareTo(bSlotNo);

            }

            // Position number breaks ties between items on the same slot, such as two submodules
            // of one module.
            int aPositionNo = AttributeUtilities.GetPositionNumber(aModule);
            int bPositionNo = AttributeUtilities.GetPositionNumber(bModule);

            return aPositionNo.CompareTo(bPositionNo);
        }

        #endregion Private methods for NIOCR Tree view
        #endregion Private methods

 
        #region Local method for Updatetime
        // Single source of truth for the frames of the device
        private static List<IPnFrameData> GetPnFrameDataListOfIoDevice(ICoreObject deviceInterfaceSubmodule)
        {
            // Returns null when no IO device is found above the given interface, so callers check
            // for null before counting frames.
            ICoreObject ioDevice = NavigationUtilities.GetIODevice(deviceInterfaceSubmodule, null);
            List<IPnFrameData> framesOfDevice = null;

            if (ioDevice != null)
            {
                framesOfDevice = NavigationUtilities.GetPnFrameDataListOfIODevice(ioDevice.GetConfigObject(), false, null);
            }
            return framesOfDevice;
        }
        #endregion Local method for Updatetime

        
        #region Enum
        internal enum RTUpdateTimeRefreshProperty
        {
            RefreshUpdateTime,
            RefreshUpdateMode,
        }
        #endregion Enum
    }
}
