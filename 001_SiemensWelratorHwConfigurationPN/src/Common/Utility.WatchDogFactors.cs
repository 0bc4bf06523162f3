/*
 * Derives PROFINET configuration limits and choices from device attributes: cyclic IO bandwidth
 * caps, watchdog factor ranges, local watchdog factors, IRT frame classes and reduction ratios. It
 * also holds comparers for modules and address-mapped objects, dictionary summing, and upload
 * helpers that clear read-only flags, copy AR UUIDs across a station and apply MRP data records.
 * The two MRP record methods share a session cache entry keyed per interface submodule. A check
 * record that arrives before the adjust record is parked in that entry and then uploaded right
 * after the adjust record. Most lookups fall back to a default value when an attribute can't be
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities.Model;
using Siemens.Welrator.HwConfiguration.DPFunctions;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    public static partial class Utility
    {
        #region Internals

        /// <summary>
        /// Computes the cyclic IO bandwidth limit for a sync domain, starting from 31250 per send
        /// clock unit (send clock factor 32 gives 1,000,000). The value can then be reduced by the
        /// domain's bandwidth level and by controller redundancy.
        /// </summary>
        internal static long GetMaxIoCyclicBandwidth(long sendClockFactor, IConfigBase syncDomain)
        {
            const int defaultMaxBandwidthLevel = 0;
            int maxIoCyclicBandwidth = 500000;
            long maxBandwidth = (long)(31250f * sendClockFactor);
            // A send clock factor of zero or less makes the product non-positive, so the fixed
            // 500000 default is returned without reading the sync domain.
            if (maxBandwidth <= 0)
            {
                return maxIoCyclicBandwidth;
            }

            // A null sync domain also leaves the ACF null and leads to the else branch.
            AcfSyncDomain syncDomainAcf = syncDomain?.AcfManager.GetAcfByName("AcfSyncDomain") as AcfSyncDomain;
            if (syncDomainAcf != null)
            {
                AttributeAccessCode success = new AttributeAccessCode();
                byte bandwidthLevel = syncDomain.AttributeAccess.GetAnyAttribute("PnIrtBandwidthLevel", success, (byte)0);

                // The three constants and the stored bandwidth level go to the level helper
                // together with maxBandwidth. Its result replaces the 500000 default.
                maxIoCyclicBandwidth = GetMaxBandwidthLevelUninitialized(250000, 500000, 100000, maxBandwidth, syncDomainAcf, bandwidthLevel);

                // Only the first controller whose CPU has a redundant partner changes the result,
                // because every reduction branch breaks out of the loop.
                foreach (IConfigBase ioController in NavigationUtilities.GetControllerInterfacesOfSyncDomain(syncDomain))
                {
                    IConfigBase cpu = NavigationUtilities.GetCpuOfModule(ioController);
                    if (cpu != null && HSystemBasics.FindRedundantController(cpu) != null)
                    {
                        // A redundant controller that isn't ASOM-based halves the limit, for
                        // example 500000 becomes 250000.
                        if (!GeneralUtilities.IsAsomBased(ioController))
                        {
                            maxIoCyclicBandwidth = maxIoCyclicBandwidth / 2;
                            break;
                        }

                        IEnumerable<ICoreObject> controllerSubmodules = PnNavigationUtility.GetSubmodules(cpu.ConfigObject.CoreObject, false);
                        // An ASOM-based redundant CPU with any submodule flagged HSync or CpuHSync
                        // also halves the limit. Without such a submodule the limit is quartered.
                        if (controllerSubmodules.Any(x => Basics.Utilities.Subtype.Get(x).HSync || Basics.Utilities.Subtype.Get(x).CpuHSync))
                        {
                            maxIoCyclicBandwidth = maxIoCyclicBandwidth / 2;
                            break;
                        }

                        maxIoCyclicBandwidth = maxIoCyclicBandwidth / 4;
                        break;
                    }
                }
            }
            else
            {
                // When the sync domain has no ACF, the result is 0.
                return maxBandwidth < 250000 ? 0 : defaultMaxBandwidthLevel;
            }

            return maxIoCyclicBandwidth;
        }

        /// <summary>
        /// Returns the list of possible watchdog factors.
        /// </summary>
        /// <param name="updateTime">To prevent recalculations</param>
        internal static List<NamedValue> GetWatchDogFactors(IConfigBase interfaceSubmodule, IConfigBase ioDevice = null, float updateTime = -1)
        {
            // Starts from the range 3..3. Controller XDD limits, device interface limits and the
            // update-time cap each narrow or replace it in that order.
            List<NamedValue> watchdogFactors = new List<NamedValue>();
            long min = 3;
            long max = 3;

            // The controller is found from the IO device if one is given, otherwise from the
            // interface submodule.
            IConfigBase ioController = NavigationUtilities.GetControllerOfDevice(ioDevice ?? interfaceSubmodule);
            AttributeAccessCode writeableXddMin = new AttributeAccessCode();
            if (ioController != null)
            {
                ICompositeAttribute maxWatchdogFactorCompAttribute = ioController.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(Xdd + "PnIoMinMaxWatchdogFactor" + "/MinValues", writeableXddMin, null);
                // The composite is indexed only when the read succeeded, because a failed read
                // returns the null default.
                if (writeableXddMin.IsOkay && maxWatchdogFactorCompAttribute[0] != null)
                {
                    ((ITypeAttributeInfo)maxWatchdogFactorCompAttribute[0]).GetValueAsInt64(out min);
                }

                // The access code is reset so that the status of the first read can't make the
                // second read look successful.
                writeableXddMin.Reset();
                ICompositeAttribute minWatchdogFactorCompAttribute = ioController.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(Xdd + "PnIoMinMaxWatchdogFactor" + "/MaxValues", writeableXddMin, null);
                if (writeableXddMin.IsOkay && minWatchdogFactorCompAttribute[0] != null)
                {
                    ((ITypeAttributeInfo)minWatchdogFactorCompAttribute[0]).GetValueAsInt64(out max);
                }
            }

            // A device-level value replaces the controller value only when it is present, since
            // the default -1 fails the >= 0 test.
            int ioDeviceMinWatchdogFactor = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIoMinWatchdogFactorDevice", new AttributeAccessCode(), -1);
            if (ioDeviceMinWatchdogFactor >= 0)
            {
                min = ioDeviceMinWatchdogFactor;
            }

            int ioDeviceMaxWatchdogFactor = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIoMaxWatchdogFactorDevice", new AttributeAccessCode(), -1);
            if (ioDeviceMaxWatchdogFactor >= 0)
            {
                max = ioDeviceMaxWatchdogFactor;
            }

            // Callers that already know the update time pass it in. This skips the device lookup
            // and the recalculation.
            if (updateTime <= 0)
            {
                IConfigObject ioDeviceCfg = ioDevice?.ConfigObject;
                if (ioDevice == null)
                {
                    ioDeviceCfg = NavigationUtilities.GetIODevice(interfaceSubmodule, null);
                }

                updateTime = GetUpdateTimeOfIODevice(ioDeviceCfg, false);
            }

            // The cap uses integer truncation: an update time of 16 gives at most 120, and 128
            // gives at most 15.
            if (updateTime > 0)
            {
                // IO Controller shall not configure an IO Device in such a way that the update time of the IO Device is greater than ~ 61,44 s (1.920 / 31.25 μs)
                max = Math.Min(max, (int)(1_920 / updateTime));
            }

            // Emits every integer from min to max as both name and value. If the cap pushes max
            // below min, the list is empty.
            for (long i = min; i <= max; i++)
            {
                watchdogFactors.Add(new NamedValue(i.ToString(), Convert.ToInt64(i)));
            }

            return watchdogFactors;
        }

        internal static IPnSubframeData GetSubframeOfInterface(IConfigBase deviceInterfaceSubmodule, IPnDfpFrameData dfpFrame)
        {
            // Returns null when the interface has no IO connector or no subframe matches.
            int coreId = 0;
            List<ICoreObject> ioConnectors = NavigationUtilities.GetIOConnectors(deviceInterfaceSubmodule.CoreObject);

            // sanity check
            if (ioConnectors == null || ioConnectors.Count == 0)
            {
                return null;
            }

            // subframe is identified via its id
            coreId = ioConnectors[0].Id.GetHashCode();
            // The match compares the hash code of the first connector's Id with each subframe's
            // CoreId.
            foreach (var subframe in dfpFrame.Subframes.Values)
            {
                if (coreId == subframe.CoreId)
                {
                    return subframe;
                }
            }

            return null;
        }

        /// <summary>
        /// Lists the IRT AR startup modes an interface submodule declares in its enumerated XDD
        /// attribute.
        /// </summary>
        internal static List<PnIrtArStartupMode> GetSupportedIrtArStartupModes(this IConfigBase interfaceSubmodule)
        {
            List<PnIrtArStartupMode> supportedArStartupModes = new List<PnIrtArStartupMode>(2);
            AttributeAccessCode writeableXdd = new AttributeAccessCode();
            ICompositeAttribute irtArStartupModeCompAttribute = interfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(Xdd + "PnIrtArStartupMode" + Enumerated, writeableXdd, null);

            // If the attribute is not available
            // The controller will explicitly request a non-blocking AR for the same AR startup reason

            if (!writeableXdd.IsOkay)
            {
                // A missing attribute yields only NonBlockingAr.
                supportedArStartupModes.Add(PnIrtArStartupMode.NonBlockingAr);
                return supportedArStartupModes;
            }

            // Each child value is parsed by enum name. A value that isn't a PnIrtArStartupMode
            // name makes Enum.Parse throw, and an attribute with no children gives an empty list.
            foreach (ICompositeAttribute child in irtArStartupModeCompAttribute.Children)
            {
                PnIrtArStartupMode arStartupMode = (PnIrtArStartupMode)Enum.Parse(typeof(PnIrtArStartupMode), child.Value);
                supportedArStartupModes.Add(arStartupMode);
            }

            return supportedArStartupModes;
        }

        internal static bool IsIRTflexEnabled(IConfigBase configObject)
        {
            return NetworkDebugSettings.IsIRTflexEnabled(configObject.CoreObject);
        }

        /// <summary>
        /// Convenience overload that discards the chosen frame class.
        /// </summary>
        internal static bool IsIRTSupported(IConfigBase ioDevice, ICollection<PnIoFrameClass> commonFrameClasses)
        {
            PnIoFrameClass frameClass;
            return IsIRTSupported(ioDevice, commonFrameClasses, out frameClass);
        }

        /// <summary>
        /// Decides whether IRT is possible from the frame classes that controller and device have
        /// in common. The frame class to use comes back as an out value, and it stays RtFrame when
        /// the result is false.
        /// </summary>
        internal static bool IsIRTSupported(IConfigBase ioDevice, ICollection<PnIoFrameClass> commonFrameClasses, out PnIoFrameClass frameClass)
        {
            bool isIRTflexEnabled = IsIRTflexEnabled(ioDevice);

            bool isIRTSupported = false;
            PnIoFrameClass deviceFrameClass = 0;
            frameClass = PnIoFrameClass.RtFrame;
            // The supported communication classes are read from the controller's parent object
            // only when IRTflex is enabled. Otherwise deviceFrameClass stays 0 and can't select
            // RtClass3 below.
            if (isIRTflexEnabled)
            {
                IConfigBase controller = NavigationUtilities.GetIOControllerFromIODevice(ioDevice);
                if (controller != null)
                {
                    IConfigObject modularDevice = NavigationUtilities.GetParent(controller);
                    AttributeAccessCode writeableXdd = new AttributeAccessCode();
                    if (modularDevice != null)
                    {
                        // The uint attribute is truncated to a byte before the cast, so only its
                        // low eight bits count.
                        deviceFrameClass = (PnIoFrameClass)((byte)modularDevice.AttributeAccess.GetAnyAttribute<uint>("PnIoSuppCommClasses", writeableXdd, 0));
                    }
                }
            }

            // When both classes are common, RtClass3 is chosen only if the parent's value equals
            // RtClass3 exactly and IRTflex is on. Otherwise RedIrtFrame is chosen.
            if (commonFrameClasses.Contains(PnIoFrameClass.RedIrtFrame) && commonFrameClasses.Contains(PnIoFrameClass.RtClass3))
            {
                isIRTSupported = true;
                if (deviceFrameClass == PnIoFrameClass.RtClass3 && isIRTflexEnabled)
                {
                    frameClass = PnIoFrameClass.RtClass3;
                }
                else
                {
                    frameClass = PnIoFrameClass.RedIrtFrame;
                }
            }
            else if (commonFrameClasses.Contains(PnIoFrameClass.RedIrtFrame))
            {
                // RedIrtFrame alone is enough for IRT. RtClass3 alone needs IRTflex, checked in
                // the next branch.
                isIRTSupported = true;
                frameClass = PnIoFrameClass.RedIrtFrame;
            }
            else if (commonFrameClasses.Contains(PnIoFrameClass.RtClass3) && isIRTflexEnabled)
            {
                isIRTSupported = true;
                frameClass = PnIoFrameClass.RtClass3;
            }

            return isIRTSupported;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Templated method to check attribute values
        /// </summary>
        /// <param name="cfgBase">configuration object</param>
        /// <param name="attributeName">name of the attribute</param>
        /// <returns>value of the attribute</returns>
        private static bool ControlCheckTemplate(IConfigBase cfgBase, string attributeName)
        {
            // Yields false for a null object, for an object without a device item type, and for
            // any type that isn't an IO controller device. Only IO controller devices have the
            // boolean attribute read.
            if (cfgBase == null)
            {
                return false;
            }

            DeviceItemType deviceItemType = DeviceItemType.Get(cfgBase);
            if (deviceItemType == null || !deviceItemType.IOControllerDevice)
            {
                return false;
            }

            // An attribute that can't be read also gives false through the default.
            return cfgBase.AttributeAccess.GetAnyAttribute(attributeName, new AttributeAccessCode(), false);
        }

        /// <summary>
        /// Orders modules by position number, with null sorting before any module. Two references
        /// to the same object, including two nulls, compare equal.
        /// </summary>
        internal static int ModuleComparerCore(ICoreObject aModule, ICoreObject bModule)
        {
            if (ReferenceEquals(aModule, bModule))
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

            int aPositionNumber = AttributeUtilities.GetPositionNumber(aModule);
            int bPositionNumber = AttributeUtilities.GetPositionNumber(bModule);
            return aPositionNumber.CompareTo(bPositionNumber);
        }

        /// <summary>
        /// Reads the core Subtype attribute of the IO device's parent interface submodule. The
        /// parent is fetched with SkipLoading, and null is returned at the first missing link,
        /// type, attribute set or value.
        /// </summary>
        internal static string GetSubtypeOfIODeviceObject(ICoreObject ioDeviceObject)
        {
            ICoreObject interfaceSubmodule = ioDeviceObject.GetLinkedObject(DeviceItemData.Parent, GetLinkedObjectsFlags.SkipLoading);
            if (interfaceSubmodule == null)
            {
                return null;
            }

            IObjectTypeInfo objectType = interfaceSubmodule.GetObjectType();
            if (objectType == null)
            {
                return null;
            }

            IAttributeSetInfo attributeSetMetainfo = objectType.AttributeSets["Siemens.Automation.ObjectFrame.ICoreAttributes"];
            if (attributeSetMetainfo == null)
            {
                return null;
            }

            IGenericAttributeSet coreAttributeSet = interfaceSubmodule.GetAttributeSet(attributeSetMetainfo, GenericInterfaceMode.Writeable, GenericAccessMode.Default) as IGenericAttributeSet;
            if (coreAttributeSet == null)
            {
                return null;
            }

            string subtype = (string)coreAttributeSet.GetAttribute("Subtype");
            if (subtype == null)
            {
                return null;
            }

            return subtype;
        }

        private static int AddressMappingNumberCompareTemplate(IConfigBase aObject, IConfigBase bObject, Func<IConfigBase, IConfigBase> getSubModule)
        {
            // Objects sort first by address mapping number. Only on a tie do their submodules
            // decide.
            int aAddressMappingNumber = PnAttributeUtility.GetAddressMappingNumber(aObject);
            int bAddressMappingNumber = PnAttributeUtility.GetAddressMappingNumber(bObject);
            if (aAddressMappingNumber != bAddressMappingNumber)
            {
                return aAddressMappingNumber.CompareTo(bAddressMappingNumber);
            }

            IConfigBase aSubModule = getSubModule.Invoke(aObject);
            IConfigBase bSubModule = getSubModule.Invoke(bObject);

            // A missing submodule sorts before a present one, and two missing submodules are
            // equal.
            if (aSubModule == null)
            {
                return bSubModule != null ? -1 : 0;
            }

            if (bSubModule == null)
            {
                return 1;
            }

            // The access code is reset between reads so that each read reports its own status.
            AttributeAccessCode writeableXdd = new AttributeAccessCode();
            bool aIsVirtual = aSubModule.AttributeAccess.GetAnyAttribute("PnIsReverseDirectionVirtualSubmodule", writeableXdd, false);

            writeableXdd.Reset();
            bool bIsVirtual = bSubModule.AttributeAccess.GetAnyAttribute("PnIsReverseDirectionVirtualSubmodule", writeableXdd, false);

            // bool.CompareTo puts false before true, so a real submodule sorts before a
            // reverse-direction virtual one.
            return aIsVirtual.CompareTo(bIsVirtual);
        }

        /// <summary>
        /// Returns the smallest of three limits: the device watchdog time expressed in controller
        /// cycles (rounded up), the largest factor that keeps controller cycles within 1920 units
        /// of 0.03125, and m_MasterPriority2.
        /// </summary>
        internal static int CalcLocalWatchDogFactor(IPnFrameData frameData, long controllerSendClockFactor)
        {
            int[] limit = new int[3];
            // Worked example: frame send clock factor 32, device reduction 1 and watchdog factor 3
            // give 96. Controller send clock factor 16 with reduction 2 gives 32. 96 / 32 = 3.
            int watchdog = (int)Math.Ceiling((double)(frameData.SendClockFactor * frameData.DeviceLocalReductionRatio * frameData.WatchdogFactor) / (double)(controllerSendClockFactor * frameData.ControllerLocalReductionRatio));
            limit[0] = watchdog;

            // With controller send clock factor 32 and reduction 1, the cycle is 32 × 0.03125 = 1,
            // so this cap is 1920.
            watchdog = (int)Math.Floor(1920d / (controllerSendClockFactor * frameData.ControllerLocalReductionRatio * 0.031250f));
            limit[1] = watchdog;
            limit[2] = m_MasterPriority2;
            return limit.Min();
        }

        /// <summary>
        /// Adds each source value into the result under the same key. A key the result lacks starts
        /// at 0, so keys present in both dictionaries are summed.
        /// </summary>
        internal static void AddDictionaryContent(IDictionary<int, long> sourceDict, IDictionary<int, long> resultDict)
        {
            foreach (int key in sourceDict.Keys)
            {
                if (!resultDict.ContainsKey(key))
                {
                    resultDict[key] = 0;
                }

                resultDict[key] += sourceDict[key];
            }
        }

        /// <summary>
        /// Same per-key summing as the long overload, for int values.
        /// </summary>
        internal static void AddDictionaryContent(IDictionary<int, int> sourceDict, IDictionary<int, int> resultDict)
        {
            foreach (int key in sourceDict.Keys)
            {
                if (!resultDict.ContainsKey(key))
                {
                    resultDict[key] = 0;
                }

                resultDict[key] += sourceDict[key];
            }
        }

        /// <summary>
        /// Clears IsPersistentReadOnly on every nested device item below the virtual module. The
        /// module itself isn't changed, and a null module is ignored.
        /// </summary>
        public static void RemoveReadOnlyFlagFromUploadProxy(IConfigBase virtualModule)
        {
            if (virtualModule == null)
            {
                return;
            }

            IHwcnBasicsFacade hwcnBasicsFacade = virtualModule.ConfigObject.HwcnBasicsFacade;
            IterateSetToMakeDeviceItemsWriteable(virtualModule, hwcnBasicsFacade);
        }

        /// <summary>
        /// Walks the DeviceItems links depth first. Each child has its own children cleared, then
        /// the walk recurses into it, and the child itself is cleared last.
        /// </summary>
        private static void IterateSetToMakeDeviceItemsWriteable(IConfigBase item, IHwcnBasicsFacade hwcnBasicsFacade)
        {
            using (ICoreObjectCollection coreObjectCollection = item.ConfigObject.CoreObject.GetLinkedObjects(DeviceItemData.DeviceItems))
            {
                foreach (ICoreObject coreObj in coreObjectCollection)
                {
                    IConfigObject configObject = hwcnBasicsFacade.GetConfigObject(coreObj);
                    // This inner collection is disposed by hand, while the outer one is released
                    // by the using block.
                    ICoreObjectCollection linkedObjects = coreObj.GetLinkedObjects(DeviceItemData.DeviceItems);
                    if (linkedObjects != null && linkedObjects.Count > 0)
                    {
                        foreach (ICoreObject o in linkedObjects)
                        {
                            IConfigObject deviceItem = hwcnBasicsFacade.GetConfigObject(o);
                            deviceItem.AttributeAccess.SetAnyAttribute("IsPersistentReadOnly", false);
                        }
                    }

                    linkedObjects?.Dispose();
                    // The recursion descends one level per call until an item has no linked device
                    // items.
                    IterateSetToMakeDeviceItemsWriteable(configObject, hwcnBasicsFacade);
                    configObject.AttributeAccess.SetAnyAttribute("IsPersistentReadOnly", false);
                }
            }
        }

        #region PNSFP

        /// <summary>
        /// Each of the three SFP checks reads a boolean support attribute. A null interface or an
        /// unreadable attribute gives false.
        /// </summary>
        internal static bool IsPnInterfaceSFPThresholdMonSupported(IConfigBase deviceInterface)
        {
            if (deviceInterface == null)
            {
                return false;
            }

            AttributeAccessCode writeableXdd = new AttributeAccessCode();
            bool isPnInterfaceSFPThresholdMonSupported = deviceInterface.AttributeAccess.GetAnyAttribute("PnInterfaceSFPThresholdMonSupp", writeableXdd, false);
            return isPnInterfaceSFPThresholdMonSupported;
        }

        internal static bool IsPnInterfaceSFPTxFaultMonSupported(IConfigBase deviceInterface)
        {
            if (deviceInterface == null)
            {
                return false;
            }

            AttributeAccessCode writeableXdd = new AttributeAccessCode();
            bool isPnInterfaceSFPTxFaultMonSupported = deviceInterface.AttributeAccess.GetAnyAttribute("PnInterfaceSFPTxFaultMonSupp", writeableXdd, false);
            return isPnInterfaceSFPTxFaultMonSupported;
        }

        internal static bool IsPnInterfaceSFPRxLossMonSupported(IConfigBase deviceInterface)
        {
            if (deviceInterface == null)
            {
                return false;
            }

            AttributeAccessCode writeableXdd = new AttributeAccessCode();
            bool isPnInterfaceSFPRxLossMonSupported = deviceInterface.AttributeAccess.GetAnyAttribute("PnInterfaceSFPRxLossMonSupp", writeableXdd, false);
            return isPnInterfaceSFPRxLossMonSupported;
        }

        /// <summary>
        /// Copies the interface submodule's AR UUID to the parent of every subnet node whose IO
        /// device has the same station number as the given IO device.
        /// </summary>
        private static void SetArUuidForInterfaceOnSameStation(IConfigBase interfaceSubmodule, IConfigBase ioDevice, IConfigBase subNet)
        {
            // Devices without a station number read -1 on both sides of the comparison, so they
            // count as the same station.
            int ioDeviceStationNumber = ioDevice.AttributeAccess.GetAnyAttribute("PnStationNumber", new AttributeAccessCode(), -1);
            IConfigObjectCollection allIoDevicesOfSubnet = NavigationUtilities.GetSubnetNodes(subNet);
            CoreBlob arUuid = interfaceSubmodule.AttributeAccess.GetAnyAttribute<CoreBlob>("PnIoArUuid", new AttributeAccessCode(), null);

            foreach (IConfigObject item in allIoDevicesOfSubnet)
            {
                IConfigBase io = NavigationUtilities.GetIODevice(item.LinkAccess.ParentObject, null);

                if (io != null)
                {
                    int itemStationNumber = io.AttributeAccess.GetAnyAttribute("PnStationNumber", new AttributeAccessCode(), -1);
                    if (ioDeviceStationNumber == itemStationNumber)
                    {
                        item.LinkAccess.ParentObject.AttributeAccess.SetAnyAttribute("PnIoArUuid", arUuid);
                    }
                }
            }
        }

        /// <summary>
        /// If the adjust record hasn't been applied yet, the check record's bytes are stored in the
        /// session cache under a name built from the interface's core Id. Otherwise the record is
        /// uploaded at once.
        /// </summary>
        private static void SetDataRecordConfForPDInterfaceMrpDataCheck(IConfigBase interfaceSubmodule, IConfigObject module, bool isDataAdjustAlreadySet, KeyValuePair<uint, byte[]> dataRecord)
        {
            if (!isDataAdjustAlreadySet)
            {
                ISessionCache sessionCache = interfaceSubmodule.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.DPFunctions.Common.SessionCache") as ISessionCache;
                if (sessionCache != null)
                {
                    const string key = "HwcnUploadSessionData";
                    string cacheName = string.Format("MrpParameterBlocks_{0}", interfaceSubmodule.CoreObject.Id);
                    // The cache is activated on first use so that SetItem has a live cache to
                    // write to.
                    if (!sessionCache.IsCacheActive(key))
                    {
                        sessionCache.ActivateCache(key);
                    }

                    sessionCache.SetItem(key, cacheName, dataRecord.Value);
                }
            }
            else
            {
                UploadOneDataset(dataRecord.Key, dataRecord.Value, interfaceSubmodule, module);
            }
        }

        /// <summary>
        /// Uploads the adjust record first. Then any check record stored earlier for the same
        /// interface is uploaded under record index 0x8051.
        /// </summary>
        private static bool SetDataRecordConfForPDInterfaceMrpDataAdjust(IConfigBase interfaceSubmodule, IConfigObject module, KeyValuePair<uint, byte[]> dataRecord)
        {
            UploadOneDataset(dataRecord.Key, dataRecord.Value, interfaceSubmodule, module);

            // The cache key and name must match those used when the check record was stored.
            // Otherwise the stored bytes aren't found.
            ISessionCache sessionCache = interfaceSubmodule.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.DPFunctions.Common.SessionCache") as ISessionCache;
            if (sessionCache != null)
            {
                const string key = "HwcnUploadSessionData";
                string cacheName = string.Format("MrpParameterBlocks_{0}", interfaceSubmodule.CoreObject.Id);
                byte[] rawData = sessionCache.GetItem<byte[]>(key, cacheName);
                if (rawData != null)
                {
                    UploadOneDataset(0x8051, rawData, interfaceSubmodule, module);
                }
            }

            // The result is true on every path, including when no cache or no stored record
            // exists.
            return true;
        }

        /// <summary>
        /// Assigns diagnosis addresses to the input and output slots. The first address goes to the
        /// input slot, and the call always sets hasDiagnosticAddresses.
        /// </summary>
        private static void SetAddressObjectsForDiagnosisIo(ref IPropertyContainer inAddressObj, ref IPropertyContainer outAddressObj, ref bool hasDiagnosticAddresses, IPropertyContainer address)
        {
            if (inAddressObj != null || outAddressObj != null)
            {
                // Before any diagnostic address has been flagged, an address fills the empty input
                // slot or else the output slot.
                if (!hasDiagnosticAddresses)
                {
                    if (inAddressObj == null)
                    {
                        inAddressObj = address;
                    }
                    else
                    {
                        outAddressObj = address;
                    }
                }
                else
                {
                    if (inAddressObj == null)
                    {
                        inAddressObj = address;
                    }
                    else
                    {
                        // we should not give up here but chose the higher address
                        int aTag = inAddressObj.GetTag(-1);
                        // With both flagged and the input slot taken, the higher tag ends up as
                        // output. For example, input tag 5 and new tag 3 leave input 3 and output
                        // 5.
                        int bTag = address.GetTag(-1);
                        if (bTag > aTag)
                        {
                            outAddressObj = address;
                        }
                        else
                        {
                            // The swap keeps the lower tag in the input slot. It also applies when
                            // the tags are equal.
                            outAddressObj = inAddressObj;
                            inAddressObj = address;
                        }
                    }
                }
            }
            else
            {
                // With both slots empty, the address simply becomes the input.
                inAddressObj = address;
            }

            hasDiagnosticAddresses = true;
        }

        /// <summary>
        /// Raises the stored local reduction ratio of each granular frame module so that it covers
        /// the controller send clock factor.
        /// </summary>
        private static void SetLocalReductionRatioForGranularSubmodule(long sendClockFactor, IPnFrameData frameData, IConfigBase ioConnector)
        {
            // Three parent steps from the IO connector reach the object whose modules are searched
            // for the frame's core Ids.
            IEnumerable<ICoreObject> controllerModules = NavigationUtilities.GetModulesOfDevice(ioConnector.LinkAccess.ParentObject.LinkAccess.ParentObject.LinkAccess.ParentObject.CoreObject, false);
            foreach (ICoreObject frameModule in SubmoduleGranularUtility.GetFrameModulesFromCoreIds(frameData.CoreIds, controllerModules))
            {
                long diagIORatio;
                // A module without the attribute is treated as having ratio 1.
                CoreAttributeAccess.GetAttribute(frameModule, "PnIoSubmoduleLocalReductionRatio", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out diagIORatio, 1L, false);

                // The ratio changes only when the controller send clock factor exceeds ratio ×
                // frame send clock factor. For example, 32 > 1 × 8 leads to ratio 32 / 8 = 4.
                if (sendClockFactor > diagIORatio * frameData.SendClockFactor)
                {
                    // If the factors don't divide evenly, as with 32 and 12, the ratio falls back
                    // to 1.
                    if ((sendClockFactor % frameData.SendClockFactor) != 0)
                    {
                        diagIORatio = 1;
                    }
                    else
                    {
                        diagIORatio = sendClockFactor / frameData.SendClockFactor;
                    }

                    CoreAttributeAccess.SetAttribute(frameModule, "PnIoSubmoduleLocalReductionRatio", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", diagIORatio);
                }
            }
        }

        /// <summary>
        /// Checks whether some permitted reduction ratio makes the controller cycle equal the
        /// device cycle, using cycle time = factor × 0.03125.
        /// </summary>
        private static bool UpdateTimeSupported(long sendClockFactor, IPnFrameData frameData, long deviceLocalReductionRatio)
        {
            // Example: device reduction 2 and frame send clock factor 16 give 1.0. A controller
            // send clock factor of 8 gives 0.25, so ratio 4 matches.
            float fDevice = deviceLocalReductionRatio * frameData.SendClockFactor * 0.03125f;
            float fController = 0.03125f * sendClockFactor;
            foreach (long possibleDiagIORatio in frameData.PossibleReductionRatios)
            {
                // The comparison is exact float equality, so only ratios that hit the device value
                // exactly count. With no possible ratios the result is false.
                if (Convert.ToSingle(possibleDiagIORatio * fController) == fDevice)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #endregion
    }
}
