using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNFrameData;
using Siemens.Welrator.HwConfiguration.PNFunctions.PnApiProvider;
using AttributeNames = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeNames;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.nIOCR.Logic
{
    internal class SubmoduleGranularDataWrapper
    {
        private const string PersistentExpandoDataTypeName = "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData";

        private readonly IMethodData m_MethodData;
        private List<PnFrameDataSubmoduleGroup> m_SubmoduleFramePackGroups;
        private int m_GroupNo = 1;
        private int m_MaxDeviceInputDataLength;
        private int m_MaxDeviceOutputDataLength;

        /// <summary>
        /// Initializes a new instance of the <see cref="SubmoduleGranularDataWrapper"/> class
        /// based on the specified method data.
        /// </summary>
        /// <param name="methodData">The method data used to initialize the wrapper.</param>
        internal SubmoduleGranularDataWrapper(IMethodData methodData)
        {
            m_MethodData = methodData;
            m_SubmoduleFramePackGroups = new List<PnFrameDataSubmoduleGroup>();
        }

        /// <summary>
        /// Gets the list of Submodule Frame Pack Groups
        /// </summary>
        internal List<PnFrameDataSubmoduleGroup> SubmoduleFramePackGroups
        {
            get { return m_SubmoduleFramePackGroups; }
        }

        /// <summary>
        /// Gets the first submodule update time mode.
        /// </summary>
        /// <param name="ioDevice">The ioDevice to create the frame data tables for.</param>
        /// <param name="controllerInterfaceSubmodule">The controller interface submodule </param>
        /// <returns>The Submodule Update Time Mode</returns>
        internal static byte GetFirstSubmoduleUpdateTimeMode(IConfigBase ioDevice, IConfigBase controllerInterfaceSubmodule)
        {
            return (byte)GetFirstModuleUpdateTime(((IConfigObject)ioDevice).LinkAccess.ParentObject.CoreObject, ioDevice.HwcnBasicsFacade, controllerInterfaceSubmodule);
        }

        /// <summary>
        /// Sets the Frame Groups Of Submodules
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">The device interface submodule </param>
        /// <param name="controllerInterfaceSubmodule">The controller interface submodule </param>
        /// <param name="sharedDeviceSupported">Indicate if sharing is supported(yes:true, no: false) to be given</param>
        internal void GetFrameGroupsOfSubmodules(ICoreObject deviceInterfaceSubmodule, IConfigBase controllerInterfaceSubmodule, bool sharedDeviceSupported)
        {
            if (deviceInterfaceSubmodule == null)
            {
                throw new ArgumentNullException("deviceInterfaceSubmodule");
            }

            if (controllerInterfaceSubmodule == null)
            {
                throw new ArgumentNullException("controllerInterfaceSubmodule");
            }

            m_SubmoduleFramePackGroups = GetFrameGroupsOfSubmodulesInternal(deviceInterfaceSubmodule, controllerInterfaceSubmodule, sharedDeviceSupported);
        }

        /// <summary>
        /// Gets the PnFrameDatas
        /// </summary>
        /// <param name="submoduleFramePackGroup">SubmoduleFramePackGroup</param>
        /// <param name="ioDevice">The ioDevice to create the frame data tables for.</param>
        /// <param name="deviceInterfaceSubmodule">The device interface submodule </param>
        /// <param name="controllerInterfaceSubmodule">The controller interface submodule </param>
        /// <param name="frameType">The IOCR frame type</param>
        /// <returns>The List of Pn Frame Data</returns>
        internal List<PNFrameData.PnFrameData> AssignPnFrameDatas(PnFrameDataSubmoduleGroup submoduleFramePackGroup, IConfigObject ioDevice, IConfigBase deviceInterfaceSubmodule, IConfigBase controllerInterfaceSubmodule, PnSlcFrameType frameType)
        {
            AttributeAccessCode accessMode = new AttributeAccessCode();
            PnIoFrameClass pnIoFrameClass = (PnIoFrameClass)ioDevice.AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoFrameClass, accessMode, 0);
            accessMode.Reset();
            byte ioSyncRole = (byte)PnAttributeUtility.GetAdjustedSyncRole(ioDevice);

            accessMode.Reset();
            long watchdogFactor = ioDevice.AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoWatchdogFactor, accessMode, 0);
            int stationNo = AttributeUtilities.GetFirstPnStationNumber(ioDevice);
            accessMode.Reset();
            // Defaults to 32 when the attribute is missing.
            long minFrameIntFactor = deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>(AttributeNames.PnIoMinFrameIntFactor, accessMode, 32);
            uint numberOfARs = SharedDeviceUtility.GetNumberOfARs(controllerInterfaceSubmodule, deviceInterfaceSubmodule);
            Siemens.Automation.ObjectFrame.ICoreObject headDevice = PnNavigationUtility.GetHeadDeviceOfInterface(deviceInterfaceSubmodule.CoreObject);
            Siemens.Automation.ObjectFrame.ICoreObject controllerDevice = Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities.GetDevice(controllerInterfaceSubmodule?.ConfigObject?.CoreObject);
            var hasNotAssignedSubmodule = headDevice != null && SharedDeviceUtility.HasNotAssignedSubmodule(headDevice, controllerDevice);

            List<long> suppRrPow = PnAttributeUtility.GetSuppRRPowList(deviceInterfaceSubmodule, pnIoFrameClass);
            List<long> suppRrNonPow = PnAttributeUtility.GetSuppRRNonPowList(deviceInterfaceSubmodule, pnIoFrameClass);

            accessMode.Reset();
            int frameMultiplier = deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute(AttributeNames.PnFrameMultiplier, accessMode, 1);
            int proxyNumber = 0;
            accessMode.Reset();
            bool isProxy = deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute(AttributeNames.PnIsProxy, accessMode, false);
            // Only proxy interfaces carry the station number as the proxy number; all others keep
            // 0.
            if (isProxy)
            {
                proxyNumber = stationNo;
            }

            accessMode.Reset();

            List<long> suppSendClockFactors = new List<long>();
            PnIoOperatingMode operatingMode = (PnIoOperatingMode)deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnIoOperatingMode, accessMode, 0);
            // Send clock factors: a device supporting several factors offers its full list;
            // operating mode 1 uses the transient factor; an external send clock, or any other
            // case, uses the group's single factor.
            if (IDeviceUtility.CanDeviceSupportMultipleSCF(deviceInterfaceSubmodule) && !submoduleFramePackGroup.IsExternalSendClock)
            {
                suppSendClockFactors = PnAttributeUtility.GetSupportedSendClockFactorList(deviceInterfaceSubmodule, pnIoFrameClass);
            }
            else if ((int)operatingMode == 1 && !submoduleFramePackGroup.IsExternalSendClock)
            {
                suppSendClockFactors.Add(AttributeUtilities.GetTransientPnSendClockFactor(deviceInterfaceSubmodule));
            }
            else
            {
                suppSendClockFactors.Add(submoduleFramePackGroup.FrameGroupSendClockFactor);
            }

            accessMode.Reset();
            int slotNumber = deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>(AttributeNames.PositionNumber, accessMode, 0);
            accessMode.Reset();
            int subSlotNumber = deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>(AttributeNames.PnSubslotNumber, accessMode, 0);
            int defaultRRForUnsyncFrames = Utility.GetDefaultRRForUnsyncFrames(controllerInterfaceSubmodule);
            List<PNFrameData.PnFrameData> frameGroupLengthProperties = GetFrameGroupLengthProperties(submoduleFramePackGroup, deviceInterfaceSubmodule);
            foreach (var data in frameGroupLengthProperties)
            {
                data.FrameClass = (int)pnIoFrameClass;
                data.FrameType = (int)frameType;
                data.WatchdogFactor = watchdogFactor;
                data.DataHoldFactor = watchdogFactor;
                data.StationNumber = stationNo;
                data.MinFrameIntervall = minFrameIntFactor;
                data.NumberOfARs = numberOfARs;
                data.HasNotAssignedSubmodule = hasNotAssignedSubmodule;
                data.SuppRRPow = suppRrPow;
                data.SuppRRNonPow = suppRrNonPow;
                data.HasUsingData = true;
                data.FrameMultiplier = frameMultiplier;
                data.ProxyNumber = proxyNumber;
                data.IoSyncRole = ioSyncRole;
                data.SuppSendClockFactors = suppSendClockFactors;
                data.SlotNumber = slotNumber;
                data.SubSlotNumber = subSlotNumber;
                data.MinAutomaticUnsyncUpdateTime = defaultRRForUnsyncFrames;
                // The current object's id is moved to the front of CoreIds, removing any earlier
                // copy, so it always appears once and first.
                if (!data.CoreIds.Contains(m_MethodData.ConfigObject.CoreObject.Id.GetHashCode()))
                {
                    data.CoreIds.Insert(0, m_MethodData.ConfigObject.CoreObject.Id.GetHashCode());
                }
                else
                {
                    data.CoreIds.Remove(m_MethodData.ConfigObject.CoreObject.Id.GetHashCode());
                    data.CoreIds.Insert(0, m_MethodData.ConfigObject.CoreObject.Id.GetHashCode());
                }
            }

            return frameGroupLengthProperties;
        }

        /// <summary>
        /// Gets the Frame Groups Of Submodules
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">The device interface submodule </param>
        /// <param name="controllerInterfaceSubmodule">The controller interface submodule </param>
        /// <param name="sharedDeviceSupported">Indicate if sharing is supported(yes:true, no: false) to be given</param>
        /// <returns>The List of PnFrameDataSubmoduleGroup</returns>
        private List<PnFrameDataSubmoduleGroup> GetFrameGroupsOfSubmodulesInternal(ICoreObject deviceInterfaceSubmodule, IConfigBase controllerInterfaceSubmodule, bool sharedDeviceSupported)
        {
            List<PnFrameDataSubmoduleGroup> frameDataSubmoduleGroups = GetSortedFrameGroupSubmoduleList(deviceInterfaceSubmodule, controllerInterfaceSubmodule, sharedDeviceSupported);
            foreach (PnFrameDataSubmoduleGroup frameDataSubmoduleGroup in frameDataSubmoduleGroups)
            {
                foreach (ICoreObject module in frameDataSubmoduleGroup.FrameGroupModules)
                {
                    frameDataSubmoduleGroup.SubmoduleFrameGroupCoreIds.Add(module.Id.GetHashCode());
                }

                // The current object's own id is added after the submodules' ids in every group.
                frameDataSubmoduleGroup.SubmoduleFrameGroupCoreIds.Add(m_MethodData.ConfigObject.CoreObject.Id.GetHashCode());
            }

            return frameDataSubmoduleGroups;
        }

        /// <summary>
        /// Gets the Sorted Frame Group Submodule List
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">The device interface submodule </param>
        /// <param name="controllerInterfaceSubmodule">The controller interface submodule </param>
        /// <param name="sharedDeviceSupported">Indicate if sharing is supported(yes:true, no: false) to be given</param>
        /// <returns>The List of PnFrameDataSubmoduleGroup</returns>
        private List<PnFrameDataSubmoduleGroup> GetSortedFrameGroupSubmoduleList(ICoreObject deviceInterfaceSubmodule, IConfigBase controllerInterfaceSubmodule, bool sharedDeviceSupported)
        {
            var frameGroups = new List<PnFrameDataSubmoduleGroup>();

            var ioDevice = NavigationUtilities.GetIODevice(deviceInterfaceSubmodule, null);
            bool isSubmoduleGranular = deviceInterfaceSubmodule.IsSubmoduleGranularActivatedForDevice(m_MethodData.ConfigObject.HwcnBasicsFacade);

            var controllerDevice = NavigationUtilities.GetDevice(controllerInterfaceSubmodule?.ConfigObject?.CoreObject);

            List<ICoreObject> assignedSubmodules = deviceInterfaceSubmodule.AssignedSubmodules(m_MethodData.ConfigObject.HwcnBasicsFacade, controllerDevice);

            // Without assigned submodules an empty list is returned, so callers create no frames.
            if (assignedSubmodules == null || assignedSubmodules.Count == 0)
            {
                return frameGroups;
            }

            CoreAttributeAccess.GetAttribute(ioDevice, AttributeNames.PnIoFrameClass, PersistentExpandoDataTypeName, out long data1, 0L, false);
            PnIoFrameClass pnIoFrameClass = (PnIoFrameClass)data1;
            long timeUpdateFrameFactor = 0;
            byte updateTimeMode = 0;
            long localReductionRatio = 1;
            bool isExternalSendClock = false;

            if (!isSubmoduleGranular)
            {
                GetUpdateTimeAttributes(ioDevice, ioDevice, controllerInterfaceSubmodule, pnIoFrameClass, ref localReductionRatio, out updateTimeMode, out timeUpdateFrameFactor, false, out isExternalSendClock);
            }

            var assignedSubmoduleList = new List<PnFrameDataSubmoduleItem>();
            var nIOCRSubModuleList = new List<ICoreObject>();
            var pnApi = GeneralUtilities.GetWorkingContext(deviceInterfaceSubmodule).DlcResolver.Get<IPnApiProvider>();
            foreach (ICoreObject submoduleCoreObject in assignedSubmodules)
            {
                if (isSubmoduleGranular)
                {
                    // Reset per submodule, because GetUpdateTimeAttributes takes the ratio by ref
                    // and only overwrites it for user-specified modes; otherwise one submodule's
                    // ratio would leak into the next.
                    localReductionRatio = 1;
                    GetUpdateTimeAttributes(ioDevice, submoduleCoreObject, controllerInterfaceSubmodule, pnIoFrameClass, ref localReductionRatio, out updateTimeMode, out timeUpdateFrameFactor, true, out isExternalSendClock);
                }

                var submoduleItem = new PnFrameDataSubmoduleItem
                {
                    SubmoduleUpdateTime = Convert.ToInt32(timeUpdateFrameFactor * localReductionRatio),
                    SubmoduleUpdateMode = Convert.ToInt32(updateTimeMode),
                    SubmoduleAPI = pnApi?.GetSubmoduleAPI(submoduleCoreObject, m_MethodData.ConfigObject.HwcnBasicsFacade) ?? 0,
                    SubmoduleSlotNo = submoduleCoreObject.GetPositionNumber(),
                    SubmoduleSubslotNo = submoduleCoreObject.GetSubmoduleSubslotNo(m_MethodData.ConfigObject.HwcnBasicsFacade),
                    SubmoduleCoreId = submoduleCoreObject.Id.GetHashCode(),
                    SubmoduleReductionRatio = localReductionRatio
                };

                GetSubmoduleBoundWeights(submoduleCoreObject, m_MethodData, deviceInterfaceSubmodule, sharedDeviceSupported, submoduleItem, nIOCRSubModuleList, assignedSubmodules, controllerDevice);
                assignedSubmoduleList.Add(submoduleItem);
            }

            // Sort the Frame Group submodules as per their update time mode and update time.
            assignedSubmoduleList.Sort(SubmoduleGranularUtility.CompareSubmoduleData);
            // The external send clock flag comes from the last GetUpdateTimeAttributes call; it
            // depends only on the device and controller, so it is the same for every submodule.
            var frameGroup = new PnFrameDataSubmoduleGroup(isExternalSendClock);

            // If Submodule Granular disabled all submodules will be added to one Frame Group
            if (!isSubmoduleGranular)
            {
                foreach (var submoduleItem in assignedSubmoduleList)
                {
                    frameGroup.FrameGroupModules.Add(GetReferencedCoreObject(submoduleItem, assignedSubmodules));
                    frameGroup.AllFrameDataSubmoduleItemsOfGroup.Add(submoduleItem);
                }
            }
            else
            {
                // Different Frame groups will be created per Submodule set with same Submodule Update mode and time.
                var submoduleObject = GetReferencedCoreObject(assignedSubmoduleList[0], assignedSubmodules);
                // A null result means the first sorted item could not be mapped back to a
                // submodule, and no groups are returned.
                if (submoduleObject == null)
                {
                    return frameGroups;
                }

                frameGroup.FrameGroupModules.Add(submoduleObject);
                frameGroup.AllFrameDataSubmoduleItemsOfGroup.Add(assignedSubmoduleList[0]);
                // The list is sorted by update mode and time, so equal submodules are adjacent and
                // one pass that compares neighbours is enough to split them into groups. Example:
                // times 32, 32, 64 give two groups, one holding two submodules and one holding
                // one.
                for (int i = 1; i < assignedSubmoduleList.Count; i++)
                {
                    PnFrameDataSubmoduleItem previousSubmodule = assignedSubmoduleList[i - 1];
                    PnFrameDataSubmoduleItem currentSubmodule = assignedSubmoduleList[i];
                    if (previousSubmodule.SubmoduleUpdateTime == currentSubmodule.SubmoduleUpdateTime &&
                        previousSubmodule.SubmoduleUpdateMode == currentSubmodule.SubmoduleUpdateMode)
                    {
                        frameGroup.FrameGroupModules.Add(GetReferencedCoreObject(currentSubmodule, assignedSubmodules));
                        frameGroup.AllFrameDataSubmoduleItemsOfGroup.Add(currentSubmodule);
                    }
                    else
                    {
                        frameGroups.Add(frameGroup);
                        frameGroup = new PnFrameDataSubmoduleGroup(isExternalSendClock);
                        frameGroup.FrameGroupModules.Add(GetReferencedCoreObject(currentSubmodule, assignedSubmodules));
                        frameGroup.AllFrameDataSubmoduleItemsOfGroup.Add(currentSubmodule);
                    }
                }
            }

            // The last open group is added here; the loop only adds a group when it meets a
            // change, so the final one would otherwise be lost.
            frameGroups.Add(frameGroup);
            return frameGroups;
        }

        /// <summary>
        /// Gets the Referenced Core Object
        /// </summary>
        /// <param name="frameGroupSubmodule"> The Pn Frame Data Submodule Item</param>
        /// <param name="assignedsubmoduleList">The List of Assigned Submodules</param>
        /// <returns>The Referenced Core Object</returns>
        private ICoreObject GetReferencedCoreObject(PnFrameDataSubmoduleItem frameGroupSubmodule, IEnumerable<ICoreObject> assignedsubmoduleList)
        {
            ICoreObject referencedObject = null;
            foreach (ICoreObject cf in assignedsubmoduleList)
            {
                if (frameGroupSubmodule.SubmoduleCoreId == cf.Id.GetHashCode())
                {
                    referencedObject = cf;
                    break;
                }
            }

            return referencedObject;
        }

        /// <summary>
        /// Gets the Update Time Attributes
        /// </summary>
        /// <param name="ioDevice">The device module Core Object</param>
        /// <param name="module">The Module Core Object</param>
        /// <param name="controllerInterfaceSubmodule">The Controller Submodule </param>
        /// <param name="frameClass"> The frame class</param>
        /// <param name="localReductionRatio"> The Device Local Reduction Ratio </param>
        /// <param name="updateTimeMode"> The update time mode attribute </param>
        /// <param name="deviceSendClockFactor"> The send clock factor of the ioDevice</param>
        /// <param name="userActivatedSubmoduleGranularity">Tells if the submodule granularity is active</param>
        /// <param name="isExternalSendClock">Shows if External send clock is required to be used or not</param>
        private void GetUpdateTimeAttributes(ICoreObject ioDevice, ICoreObject module, IConfigBase controllerInterfaceSubmodule, PnIoFrameClass frameClass, ref long localReductionRatio, out byte updateTimeMode, out long deviceSendClockFactor, bool userActivatedSubmoduleGranularity, out bool isExternalSendClock)
        {
            long controllerSCF = GetControllerSendClockFactor(ioDevice, controllerInterfaceSubmodule, out isExternalSendClock);
            deviceSendClockFactor = controllerSCF;
            byte updateMode;
            byte expectedUpdateTimeMode = 0;

            if (!userActivatedSubmoduleGranularity)
            {
                CoreAttributeAccess.GetAttribute(ioDevice, AttributeNames.PnUpdateTimeMode, PersistentExpandoDataTypeName, out updateMode, (byte)0, false);
                updateTimeMode = updateMode;
            }
            else
            {
                CoreAttributeAccess.GetAttribute(module, AttributeNames.PnIoSubmoduleUpdateMode, PersistentExpandoDataTypeName, out int submoduleUpdateMode, 0, false);
                CoreAttributeAccess.GetAttribute(ioDevice, AttributeNames.PnUpdateTimeMode, PersistentExpandoDataTypeName, out expectedUpdateTimeMode, (byte)0, false);
                updateMode = (byte)submoduleUpdateMode;
                // When the device update time mode is 4 and the submodule has a non-zero mode, the
                // mode is forced to 2; otherwise the submodule's own mode is used.
                updateTimeMode = submoduleUpdateMode != 0 && expectedUpdateTimeMode == 4 ? (byte)2 : updateMode;
            }

            // Unsynchronized frame classes always use the automatic unsynchronized mode, whatever
            // was read above; the reduction ratio logic below still uses the raw updateMode.
            if (frameClass == PnIoFrameClass.Unsynchronized)
            {
                updateTimeMode = (byte)PnUpdateTimeMode.AutomaticUnsynchronizedUpdateTime;
            }

            if (!userActivatedSubmoduleGranularity)
            {
                if (updateMode == (byte)PnUpdateTimeMode.SubmoduleTimeDeciding || updateMode == (byte)PnUpdateTimeMode.UserSpecified)
                {
                    CoreAttributeAccess.GetAttribute(ioDevice, AttributeNames.PnIoDeviceLocalReductionRatio, PersistentExpandoDataTypeName, out localReductionRatio, 1L, false);
                }

                if (updateMode == (byte)PnUpdateTimeMode.UserSpecified)
                {
                    // If the user-adjusted time is not available, it is derived so that the
                    // division below returns the controller send clock factor unchanged.
                    if (CoreAttributeAccess.GetAttribute(ioDevice, AttributeNames.PnIoUserAdjustedUpdTime, PersistentExpandoDataTypeName, out long updateTime, 1, false) != CoreAttributeAccess.AccessCode.Available)
                    {
                        updateTime = localReductionRatio * controllerSCF;
                    }

                    // The send clock factor is derived as time divided by ratio. Example: update
                    // time 128 with ratio 4 gives a factor of 32. Guarding the ratio against zero
                    // avoids division by zero; if the time is not larger than the ratio, the
                    // controller factor is kept.
                    if (updateTime > localReductionRatio && localReductionRatio > 0)
                    {
                        deviceSendClockFactor = updateTime / localReductionRatio;
                    }
                }
            }
            else
            {
                if (updateMode == (byte)PnUpdateTimeMode.UserSpecified)
                {
                    CoreAttributeAccess.GetAttribute(module, AttributeNames.PnIoSubmoduleUpdateTime, PersistentExpandoDataTypeName, out long updateTime, 32L, false);
                    CoreAttributeAccess.GetAttribute(module, AttributeNames.PnIoSubmoduleLocalReductionRatio, PersistentExpandoDataTypeName, out int localRedRatio, 1, false);
                    localReductionRatio = localRedRatio;
                    // In device mode 4 the submodule's ratio is kept and the controller send clock
                    // factor is not recomputed.
                    if (expectedUpdateTimeMode == 4)
                    {
                        return;
                    }

                    // With an external send clock the factor is fixed, so the ratio is derived
                    // instead. Example: time 128 with factor 32 gives a ratio of 4. Otherwise the
                    // ratio is fixed and the factor is derived.
                    if (isExternalSendClock)
                    {
                        localReductionRatio = updateTime / deviceSendClockFactor;
                    }
                    else
                    {
                        deviceSendClockFactor = updateTime / localReductionRatio;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the Frame Group Length Properties
        /// </summary>
        /// <param name="frameGroup"> The Frame Group</param>
        /// <param name="deviceInterfaceSubmodule">The device interface submodule</param>
        /// <returns>The pn frame datas</returns>
        private List<PNFrameData.PnFrameData> GetFrameGroupLengthProperties(PnFrameDataSubmoduleGroup frameGroup, IConfigBase deviceInterfaceSubmodule)
        {
            var pnFrameDatas = new List<PNFrameData.PnFrameData>();
            // The maximum lengths are stored in fields so that CreateNewCr, which has no interface
            // parameter, can size new CRs.
            frameGroup.FrameGroupInterfaceSubmodule = deviceInterfaceSubmodule.CoreObject;
            m_MaxDeviceInputDataLength = AttributeUtilities.GetTypeAttribute(deviceInterfaceSubmodule.HwcnBasicsFacade.HwcnMetaService, deviceInterfaceSubmodule.CoreObject, attributeName: AttributeNames.PnIoMaxDeviceInputDataLength, defaultValue: 1440);

            m_MaxDeviceOutputDataLength = AttributeUtilities.GetTypeAttribute(deviceInterfaceSubmodule.HwcnBasicsFacade.HwcnMetaService, deviceInterfaceSubmodule.CoreObject, attributeName: AttributeNames.PnIoMaxDeviceOutputDataLength, defaultValue: 1440);

            // 1. Sort the complete Frame Group Submodule items ordered by inbound length, Slot and subslot number
            frameGroup.AllFrameDataSubmoduleItemsOfGroup = frameGroup.AllFrameDataSubmoduleItemsOfGroup.OrderByDescending(pnFrameDataSubmoduleItem => pnFrameDataSubmoduleItem.SubmoduleInbWeight).ThenBy(pnFrameDataSubmoduleItem => pnFrameDataSubmoduleItem.SubmoduleSlotNo).ThenBy(pnFrameDataSubmoduleItem => pnFrameDataSubmoduleItem.SubmoduleSubslotNo).ToList();

            // 2. Assign the modules to respective CRs. If it not possible to assign a CR, it will automatically create a new CR and assign the submodule.
            foreach (PnFrameDataSubmoduleItem submodule in frameGroup.AllFrameDataSubmoduleItemsOfGroup)
            {
                var module = GetReferencedCoreObject(submodule, frameGroup.FrameGroupModules);

                // Dataless and input/output submodules also go to inbound frames, so every
                // submodule with any data or none gets an inbound slot; pure outputs are handled
                // only in the outbound pass.
                if (module != null && (submodule.IsInputModule || submodule.IsDatalessModule || submodule.IsInputOutputModule) && !AddSubmoduleToBestFitCR(frameGroup, submodule, isInput: true))
                {
                    CreateNewCr(true, submodule.SubmoduleInbWeight, submodule.SubmoduleCoreId, frameGroup);
                    // A fresh CR already holds the submodule's data, so only its IOCS in the
                    // opposite direction still needs a place.
                    AddIocsOfModuleToBestFitCR(frameGroup, submodule, isInput: true);
                }
            }

            // Sort the complete Frame Group Submodule for Output items ordered by outbound length, Slot and subslot number
            frameGroup.AllFrameDataSubmoduleItemsOfGroup = frameGroup.AllFrameDataSubmoduleItemsOfGroup.OrderByDescending(pnFrameDataSubmoduleItem => pnFrameDataSubmoduleItem.SubmoduleOutbWeight).ThenBy(pnFrameDataSubmoduleItem => pnFrameDataSubmoduleItem.SubmoduleSlotNo).ThenBy(pnFrameDataSubmoduleItem => pnFrameDataSubmoduleItem.SubmoduleSubslotNo).ToList();
            foreach (PnFrameDataSubmoduleItem submodule in frameGroup.AllFrameDataSubmoduleItemsOfGroup)
            {
                var module = GetReferencedCoreObject(submodule, frameGroup.FrameGroupModules);
                if (module != null && submodule.IsOutputModule && !AddSubmoduleToBestFitCR(frameGroup, submodule, isInput: false))
                {
                    CreateNewCr(false, submodule.SubmoduleOutbWeight, submodule.SubmoduleCoreId, frameGroup);
                    AddIocsOfModuleToBestFitCR(frameGroup, submodule, isInput: false);
                }
            }

            // Assign the Group number to the frame data
            foreach (var boundCr in frameGroup.InboundCRs)
            {
                // m_GroupNo is an instance field that is never reset, so group numbers keep
                // increasing across frame groups and across calls on the same wrapper. Inbound CRs
                // are numbered before outbound ones.
                boundCr.FrameData.GroupNo = m_GroupNo++;
                pnFrameDatas.Add((PNFrameData.PnFrameData)boundCr.FrameData);
            }

            foreach (var boundCr in frameGroup.OutboundCRs)
            {
                boundCr.FrameData.GroupNo = m_GroupNo++;
                pnFrameDatas.Add((PNFrameData.PnFrameData)boundCr.FrameData);
            }

            return pnFrameDatas;
        }

        /// <summary>
        /// Adds the Submodule to Best Fit CR
        /// </summary>
        /// <param name="frameGroup"> The Frame Group</param>
        /// <param name="pnFrameDataSubmoduleItem">The Ptn Frame Data Submodule Item</param>
        /// <param name="isInput">True if it is inbound CR else false </param>
        /// <returns>True if it is possible to add else false </returns>
        private bool AddSubmoduleToBestFitCR(PnFrameDataSubmoduleGroup frameGroup, PnFrameDataSubmoduleItem pnFrameDataSubmoduleItem, bool isInput)
        {
            List<PnFrameDataCR> boundCRList = isInput ? frameGroup.InboundCRs : frameGroup.OutboundCRs;
            // Tightest-fit first: CRs with the least remaining space are tried first, which keeps
            // larger gaps for larger submodules. A copy is sorted, so the group's own list order
            // does not change.
            if (boundCRList.Count >= 2)
            {
                boundCRList = boundCRList.OrderBy(boundCr => boundCr.RestDataLength).ToList();
            }

            foreach (PnFrameDataCR pnFrameData in boundCRList)
            {
                if (AddPnFrameSubmoduleItemToSuitableCr(pnFrameData, frameGroup, pnFrameDataSubmoduleItem))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds the Pn Frame Submodule Item To Suitable Cr
        /// </summary>
        /// <param name="pnFrameDataCR">The Ptn Frame Data CR</param>
        /// <param name="frameGroup">The Frame Group</param>
        /// <param name="pnFrameDataSubmoduleItem">The Pn Frame Data Submodule Item</param>
        /// <returns>True if it is possible to add else false </returns>
        private bool AddPnFrameSubmoduleItemToSuitableCr(PnFrameDataCR pnFrameDataCR, PnFrameDataSubmoduleGroup frameGroup, PnFrameDataSubmoduleItem pnFrameDataSubmoduleItem)
        {
            // Add the Submodule to corresponding CR group
            int moduleInOutLength = pnFrameDataCR.FrameData.FrameDirection == (byte)PnFrameDirection.Inbound ? pnFrameDataSubmoduleItem.SubmoduleInbWeight : pnFrameDataSubmoduleItem.SubmoduleOutbWeight;

            // Add the Submodule to corresponding CR group
            if (pnFrameDataCR.RestDataLength >= moduleInOutLength)
            {
                pnFrameDataCR.RestDataLength -= moduleInOutLength;
                pnFrameDataCR.FrameData.DataLength += moduleInOutLength;
                if (!pnFrameDataCR.FrameData.CoreIds.Contains(pnFrameDataSubmoduleItem.SubmoduleCoreId))
                {
                    pnFrameDataCR.FrameData.CoreIds.Add(pnFrameDataSubmoduleItem.SubmoduleCoreId);
                }

                // The CR takes the group's update settings each time a submodule is added, so it
                // always matches the group that owns it.
                pnFrameDataCR.FrameData.UpdateTimeMode = frameGroup.FrameGroupUpdateMode;
                pnFrameDataCR.FrameData.SendClockFactor = frameGroup.FrameGroupSendClockFactor;
                pnFrameDataCR.FrameData.DeviceLocalReductionRatio = frameGroup.FrameGroupReductionRatio;

                // The opposite-direction entry is placed right after the data, so each submodule
                // is consumed in both directions.
                AddIocsOfModuleToBestFitCR(frameGroup, pnFrameDataSubmoduleItem, pnFrameDataCR.FrameData.FrameDirection == (int)PnFrameDirection.Inbound);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds the Iocs Of Module To Best Fit CR
        /// </summary>
        /// <param name="frameGroup">>The Frame Group</param>
        /// <param name="pnFrameDataSubmoduleItem">The Pn Frame Data Submodule Item</param>
        /// <param name="isInput">True if it is inbound else false</param>
        private void AddIocsOfModuleToBestFitCR(PnFrameDataSubmoduleGroup frameGroup, PnFrameDataSubmoduleItem pnFrameDataSubmoduleItem, bool isInput)
        {
            List<PnFrameDataCR> pnFrameDataCrs;
            int rawDataLength;
            if (isInput)
            {
                pnFrameDataCrs = frameGroup.OutboundCRs;
                rawDataLength = pnFrameDataSubmoduleItem.SubmoduleOutbWeight;
            }
            else
            {
                pnFrameDataCrs = frameGroup.InboundCRs;
                rawDataLength = pnFrameDataSubmoduleItem.SubmoduleInbWeight;
            }

            // Input/output submodules and submodules with an undefined mode look for space only in
            // the current group's opposite CRs. All others search the opposite CRs of every group
            // already stored in m_SubmoduleFramePackGroups.
            if (pnFrameDataSubmoduleItem.SubmoduleUpdateMode == (int)PnUpdateTimeMode.Undefined || pnFrameDataSubmoduleItem.IsInputOutputModule)
            {
                foreach (PnFrameDataCR pnFrameDataCr in pnFrameDataCrs)
                {
                    if (pnFrameDataCr.RestDataLength >= rawDataLength)
                    {
                        pnFrameDataCr.RestDataLength -= rawDataLength;
                        pnFrameDataCr.FrameData.DataLength += rawDataLength;
                        if (!pnFrameDataCr.FrameData.CoreIds.Contains(pnFrameDataSubmoduleItem.SubmoduleCoreId))
                        {
                            pnFrameDataCr.FrameData.CoreIds.Add(pnFrameDataSubmoduleItem.SubmoduleCoreId);
                        }

                        return;
                    }
                }
            }
            else
            {
                foreach (PnFrameDataSubmoduleGroup submoduleFramePackGroup in m_SubmoduleFramePackGroups)
                {
                    var pnFrameDataCRsOfSubmoduleGroup = isInput ? submoduleFramePackGroup.OutboundCRs : submoduleFramePackGroup.InboundCRs;
                    if (pnFrameDataCRsOfSubmoduleGroup != null && pnFrameDataCRsOfSubmoduleGroup.Count > 0)
                    {
                        foreach (var pnFrameDataCr in pnFrameDataCRsOfSubmoduleGroup)
                        {
                            if (pnFrameDataCr.RestDataLength >= rawDataLength)
                            {
                                pnFrameDataCr.RestDataLength -= rawDataLength;
                                pnFrameDataCr.FrameData.DataLength += rawDataLength;
                                if (!pnFrameDataCr.FrameData.CoreIds.Contains(pnFrameDataSubmoduleItem.SubmoduleCoreId))
                                {
                                    pnFrameDataCr.FrameData.CoreIds.Add(pnFrameDataSubmoduleItem.SubmoduleCoreId);
                                }

                                return;
                            }
                        }
                    }
                }
            }

            // If no CR has room, a new CR is created in the opposite direction, holding just this
            // entry.
            CreateNewCr(!isInput, rawDataLength, pnFrameDataSubmoduleItem.SubmoduleCoreId, frameGroup);
        }

        /// <summary>
        /// Creates the New CR
        /// </summary>
        /// <param name="isInput">The is inbound flag</param>
        /// <param name="submoduleBoundWeight">The submodule bound weight</param>
        /// <param name="submoduleCoreId">The submodule core ID</param>
        /// <param name="frameGroup">The submodule frame group</param>
        private void CreateNewCr(bool isInput, int submoduleBoundWeight, int submoduleCoreId, PnFrameDataSubmoduleGroup frameGroup)
        {
            List<PnFrameDataCR> pnFrameDataCRs;
            int maxDataLength;
            if (isInput)
            {
                pnFrameDataCRs = frameGroup.InboundCRs;
                maxDataLength = m_MaxDeviceInputDataLength;
            }
            else
            {
                pnFrameDataCRs = frameGroup.OutboundCRs;
                maxDataLength = m_MaxDeviceOutputDataLength;
            }

            pnFrameDataCRs.Add(new PnFrameDataCR
            {
                RestDataLength = maxDataLength - submoduleBoundWeight,
                FrameData = new Siemens.Welrator.HwConfiguration.PNFunctions.PNFrameData.PnFrameData(submoduleCoreId)
                {
                    FrameDirection = (byte)(isInput ? PnFrameDirection.Inbound : PnFrameDirection.Outbound),
                    DataLength = submoduleBoundWeight,
                    UpdateTimeMode = frameGroup.FrameGroupUpdateMode,
                    SendClockFactor = frameGroup.FrameGroupSendClockFactor,
                    DeviceLocalReductionRatio = frameGroup.FrameGroupReductionRatio
                }
            });
        }

        /// <summary>
        /// Gets the Submodule Bound Weights
        /// </summary>
        /// <param name="assignedSubmodulem"> The submodule core object</param>
        /// <param name="methodData"> The Method Data</param>
        /// <param name="deviceInterfaceSubmodule">The device interface submodule</param>
        /// <param name="sharedDeviceSupported">Indicate if sharing is supported(yes:true, no: false) to be given</param>
        /// <param name="pnFrameDataSubmoduleItem">The Pn Frame Data Submodule Item</param>
        /// <param name="nIOCRSubmoduleList">The List of nIOCR Submodules</param>
        /// <param name="assignedSubmoduleList">The List of Assigned Submodules</param>
        /// <param name="scope"> The scope</param>
        private static void GetSubmoduleBoundWeights(ICoreObject assignedSubmodulem, IMethodData methodData, ICoreObject deviceInterfaceSubmodule, bool sharedDeviceSupported, PnFrameDataSubmoduleItem pnFrameDataSubmoduleItem, ICollection<ICoreObject> nIOCRSubmoduleList, ICollection<ICoreObject> assignedSubmoduleList, ICoreObject scope)
        {
            ParamObjectRefreshSlcInput paramObjectRefreshSlcInput = ParamObjectRefreshSlcInput.CreateParamObjectRefreshSlcInput(methodData, methodData.ConfigObject.HwcnBasicsFacade);
            paramObjectRefreshSlcInput.SharedDeviceSupported = sharedDeviceSupported;
            paramObjectRefreshSlcInput.DiscardIOXS = !Utility.GetIOXSRequired(deviceInterfaceSubmodule.GetConfigObject());

            // Address lengths are computed only for submodules not yet handled for an nIOCR; the
            // list is passed on and may be extended by the call.
            if (!nIOCRSubmoduleList.Contains(assignedSubmodulem))
            {
                Utility.GetAddressLengthOfDeviceItem(assignedSubmodulem, paramObjectRefreshSlcInput, 1, 1, scope, nIOCRSubmoduleList, assignedSubmoduleList);
            }

            pnFrameDataSubmoduleItem.SubmoduleInbWeight = (int)paramObjectRefreshSlcInput.InputGrossFrameLength;
            pnFrameDataSubmoduleItem.SubmoduleOutbWeight = (int)paramObjectRefreshSlcInput.OutputGrossFrameLength;
            // These four flags are mutually exclusive and together cover every case, decided by
            // net lengths, while the weights above use gross lengths.
            pnFrameDataSubmoduleItem.IsInputModule = paramObjectRefreshSlcInput.InputNetFrameLength > 0 && paramObjectRefreshSlcInput.OutputNetFrameLength == 0;
            pnFrameDataSubmoduleItem.IsOutputModule = paramObjectRefreshSlcInput.InputNetFrameLength == 0 && paramObjectRefreshSlcInput.OutputNetFrameLength > 0;
            pnFrameDataSubmoduleItem.IsDatalessModule = paramObjectRefreshSlcInput.InputNetFrameLength == 0 && paramObjectRefreshSlcInput.OutputNetFrameLength == 0;
            pnFrameDataSubmoduleItem.IsInputOutputModule = paramObjectRefreshSlcInput.InputNetFrameLength > 0 && paramObjectRefreshSlcInput.OutputNetFrameLength > 0;
        }

        /// <summary>
        /// Get firtst Module update time.
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">The Device interface submodule</param>
        /// <param name="hwcnBasicsFacade">The hwcn service</param>
        /// <param name="controllerInterfaceSubmodule">The controller interface submodule </param>
        /// <returns>The First Submodule Update Time Mode</returns>
        private static PnUpdateTimeMode GetFirstModuleUpdateTime(ICoreObject deviceInterfaceSubmodule, IHwcnBasicsFacade hwcnBasicsFacade, IConfigBase controllerInterfaceSubmodule)
        {
            var controllerDevice = NavigationUtilities.GetDevice(controllerInterfaceSubmodule?.ConfigObject?.CoreObject);
            List<ICoreObject> asssignedSubmodules = deviceInterfaceSubmodule.AssignedSubmodules(hwcnBasicsFacade, controllerDevice);
            // Only the first assigned submodule decides the mode; with no submodules, or no
            // attribute on it, the result is Undefined.
            if (asssignedSubmodules != null && asssignedSubmodules.Count > 0 && CoreAttributeAccess.GetAttribute<object>(asssignedSubmodules[0], AttributeNames.PnIoSubmoduleUpdateMode, PersistentExpandoDataTypeName, out var updateTime) == CoreAttributeAccess.AccessCode.Available)
            {
                return (PnUpdateTimeMode)updateTime;
            }

            return PnUpdateTimeMode.Undefined;
        }

        /// <summary>
        /// Provides the Controller Send Clock Factors
        /// </summary>
        /// <param name="ioDevice">The ioDevice to create the frame data tables for</param>
        /// <param name="controllerInterfaceSubmodule">The controller interface submodule </param>
        /// <param name="isExternalSendClock">Shows if External send clock is required to be used or not</param>
        /// <returns>The Controller send clock factor</returns>
        private static long GetControllerSendClockFactor(ICoreObject ioDevice, IConfigBase controllerInterfaceSubmodule, out bool isExternalSendClock)
        {
            isExternalSendClock = false;

            // Check, if shared device, and if the submodule or submodules in this device are assigned to a shared device. In this cases, always the external SCF should be used
            var controllerObject = ioDevice.GetParent();
            var deviceCloneCoreObject = controllerInterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(ioDevice);

            long controllerSCF;

            // A device with shared access enabled and parametrization allowed takes the external
            // send clock factor, and callers treat the clock as fixed.
            if (SharedDeviceUtility.GetSharedAccess(controllerObject) == SharedIoAssignment.Enabled &&
                !SharedDeviceUtility.IsParametrizationDisallowed(controllerObject,
                    deviceCloneCoreObject.HwcnBasicsFacade))
            {
                isExternalSendClock = true;
                controllerSCF = SharedDeviceUtility.GetExternalSendClockFactor(controllerObject);
            }
            else
            {
                controllerSCF = AttributeUtilities.GetTransientPnSendClockFactor(controllerInterfaceSubmodule);
            }

            return controllerSCF;
        }
    }
}
