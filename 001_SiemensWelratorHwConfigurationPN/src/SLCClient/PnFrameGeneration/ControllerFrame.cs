/*
 * Builds frame descriptors for an IO controller and appends them to a shared dictionary taken from
 * the method arguments, keyed by a hash of the controller's core object id.
 * RefreshSLCInputDataController may first clear that key's existing list. When the controller's
 * parent is an I-device, it derives frame class, watchdog, lengths, reduction-ratio lists and send
 * clock factors from controller and device attributes, and appends one output-direction and one
 * input-direction PnFrameData. It then appends the frame from SyncFrame.GenerateSyncFrame when one
 * is returned. IsRtSendclocksRequired chooses the send clock list when the device cannot support
 * multiple factors. The dictionary is changed in place, so the caller sees every added frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Common.CoreModel;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNFrameData;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.SLCClient.AreaObjectUsingData;
using Siemens.Welrator.HwConfiguration.PNFunctions.SLCClient.UsingData;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.Properties;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SLCClient.PnFrameGeneration
{
    /// <summary>
    /// Holds no per-call state apart from its constant, so one instance can serve repeated refresh
    /// calls.
    /// </summary>
    internal class ControllerFrame
    {
        /// <summary>
        /// Used as StationNumber on both I-device frames, and as ProxyNumber when the device
        /// reports PnIsProxy.
        /// </summary>
        private const int m_IDeviceStationNumber = 1500;

        public void RefreshSLCInputDataController(IMethodData methodData)
        {
            IConfigBase ioController = methodData.ConfigObject;
            // The same key is used for the clear, the I-device frames and the sync frame, so all
            // frames for this controller end up in one list.
            int apiObjectID = ioController.CoreObject.Id.GetHashCode();
            IConfigBase ioDevice = ((Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject)ioController).LinkAccess.ParentObject;
            // If the argument is not a dictionary of this exact type, the cast yields null and
            // nothing is generated, not even the sync frame.
            Dictionary<int, List<IPnFrameData>> pnFrameDataList = methodData.Arguments["PnFrameDataList"] as Dictionary<int, List<IPnFrameData>>;
            if (pnFrameDataList == null)
            {
                return;
            }
            // Stale frames are dropped only when no GuiltyParts argument is given and the device
            // is neither sender nor receiver. Otherwise the new frames are appended to the frames
            // already there.
            if (methodData.Arguments["GuiltyParts"] == null)
            {
                List<IPnFrameData> tempframeDataList;
                if (pnFrameDataList.TryGetValue(apiObjectID, out tempframeDataList))
                {
                    if (!AttributeUtilities.IsSender(ioDevice) && !AttributeUtilities.IsReceiver(ioDevice))
                    {
                        // Clear keeps the same list instance in the dictionary, so the later
                        // TryGetValue calls find and reuse it.
                        tempframeDataList.Clear();
                    }
                }
            }
            // 1500:I-Device generation
            if (AttributeUtilities.IsIDevice(ioDevice))
            {
                IConfigObject ioConnector =
                   NavigationUtilities.GetIODeviceIOSystemConnector(ioDevice);
                // Returning here also skips the sync frame step at the end of the method.
                if (ioConnector == null)
                {
                    return;
                }
                ParamObjectRefreshSlcInput slcParam =
                            ParamObjectRefreshSlcInput.CreateParamObjectRefreshSlcInput(
                                methodData, ioDevice.HwcnBasicsFacade);
                slcParam.CompileScope = methodData.Arguments["CompileScope"]
                                                       as ICoreObject;
                // Both calls act on the virtual I-device and run before slcParam's gross frame
                // lengths are read below.
                PnIoUsingDataUtility.SetUsingDataPlugProperties(
                    NavigationUtilities.GetVirtualIDevice(ioDevice, true), slcParam);
                Utility.GetFrameLengthsOfVirtualIDevice(NavigationUtilities.GetVirtualIDevice(ioDevice, true),
                    slcParam, false);
                // One access code is shared by several reads, so it is reset before each read
                // whose status should start fresh.
                AttributeAccessCode aac = new AttributeAccessCode();
                // Defaults to frame class 0 when the controller lacks the attribute. The value
                // also selects the reduction-ratio lists below.
                PnIoFrameClass pnIoFrameClass = ((PnIoFrameClass)(long)ioController.AttributeAccess.GetAnyAttribute<long>(
        BusinessLogic.Constants.Xml.Model.Attributes.PnIoFrameClass,
        aac, 0L));
                // Update time mode and local reduction ratio are fixed, and both frames get the
                // same values.
                byte updateTimeMode = (byte)PnIoFrameUpdateTimeMode.PnIoFrameUpdateTimeNode;
                long deviceLocalReductionRatio = 1;
                aac.Reset();
                long pnIoWatchdogFactor = ioController.AttributeAccess.GetAnyAttribute<long>(
                    BusinessLogic.Constants.Xml.Model.Attributes.PnIoWatchdogFactor, aac, (long)0);
                aac.Reset();
                // Falls back to 32 when the device has no minimum frame interval factor.
                long pnIoMinFrameIntFactor = (long)(ioDevice.AttributeAccess.GetAnyAttribute<int>(BusinessLogic.Constants.Xml.Model.Attributes.PnIoMinFrameIntFactor, aac, 32));

                uint numberOfARs = Common.SharedDeviceUtility.GetNumberOfARs(ioDevice);
                // Both maximum lengths default to 1440 when the device does not define them.
                int maximumInputDataLengthOnDevice = ioDevice.AttributeAccess.GetAnyAttribute<int>(
                       BusinessLogic.Constants.Xml.Model.Attributes.PnIoMaxDeviceInputDataLength,
                       aac.GetNew(), // read without storing the attributeAccessCode
                       1440);

                long maximumOutputDataLengthOnDevice = ioDevice.AttributeAccess.GetAnyAttribute<long>(
                       BusinessLogic.Constants.Xml.Model.Attributes.PnIoMaxDeviceOutputDataLength,
                       aac.GetNew(), // read without storing the attributeAccessCode
                       1440L);

                // Each length is the gross length capped by the device maximum, but never below
                // 40. For example, gross 2000 with max 1440 gives 1440, and gross 10 gives 40.
                long inputFrameLength = Math.Max(40L,
                                      Math.Min((long)maximumInputDataLengthOnDevice, slcParam.InputGrossFrameLength));
                long outputFrameLength = Math.Max(40L,
                    Math.Min(maximumOutputDataLengthOnDevice, slcParam.OutputGrossFrameLength));

                List<long> suppRRPowList = Common.PnAttributeUtility.GetSuppRRPowList(ioDevice, pnIoFrameClass);
                List<long> suppRRNonPowList = Common.PnAttributeUtility.GetSuppRRNonPowList(ioDevice, pnIoFrameClass);
                aac.Reset();
                int pnFrameMultiplier = ioDevice.AttributeAccess.GetAnyAttribute<int>(BusinessLogic.Constants.Xml.Model.Attributes.PnFrameMultiplier,
                   aac, 1);
                int pnProxyNumber = 0;
                aac.Reset();
                // A proxy device gets the station number constant as its proxy number; otherwise
                // it stays 0.
                if (ioDevice.AttributeAccess.GetAnyAttribute<bool>("PnIsProxy", aac, default(bool)))
                    pnProxyNumber = m_IDeviceStationNumber;
                List<long> scfList = new List<long>();
                // Multiple-factor devices get the RtClass2 list followed by any RtClass3 factors
                // not already present. For example, [8,16,32] and [16,64] give [8,16,32,64].
                if (Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.IDeviceUtility.CanDeviceSupportMultipleSCF(ioDevice))
                {
                    scfList = Common.PnAttributeUtility.GetSupportedSendClockFactorList(ioDevice, PnIoFrameClass.PnIoFrameClassRtClass2);
                    foreach (long scf in Common.PnAttributeUtility.GetSupportedSendClockFactorList(ioDevice, PnIoFrameClass.PnIoFrameClassRtClass3))
                    {
                        if (scfList.Contains(scf) == false)
                        {
                            scfList.Add(scf);
                        }
                    }
                }
                else
                {
                    // The connector is passed as the device argument, so the sync-role check reads
                    // the connector's attribute.
                    if (IsRtSendclocksRequired(ioController, ioConnector))
                    {
                        scfList = Common.PnAttributeUtility.GetSupportedSendClockFactorList(ioDevice, PnIoFrameClass.PnIoFrameClassRtClass2);
                    }
                    else
                    {
                        // Without an RT send clock requirement, only the current transient factor
                        // is offered, defaulting to 32.
                        scfList.Add(AttributeUtilities.GetTransientPnSendClockFactor(ioDevice, 32L));
                    }
                }
                PnIrtSyncRole syncRole = Common.PnAttributeUtility.GetAdjustedSyncRole(ioController);

                // Built from the input length but marked as output direction. The list fields hold
                // the same list objects as outputPnFrameData, so changing one list affects both
                // frames.
                PnFrameData inputPnFrameData = new PnFrameData(apiObjectID)
                {
                    FrameDirection = PnIoFrameDirection.DirectionOutput,
                    FrameClass = (int)pnIoFrameClass,
                    DataLength = inputFrameLength,
                    FrameType = PnIoFrameType.PnIoFrameOutOnReceive,
                    WatchdogFactor = pnIoWatchdogFactor,
                    DataHoldFactor = pnIoWatchdogFactor,
                    StationNumber = m_IDeviceStationNumber,
                    MinFrameIntervall = pnIoMinFrameIntFactor,
                    NumberOfARs = numberOfARs,
                    SuppRRPow = suppRRPowList,
                    SuppRRNonPow = suppRRNonPowList,
                    HasUsingData = slcParam.HasUsingData,
                    FrameMultiplier = pnFrameMultiplier,
                    ProxyNumber = pnProxyNumber,
                    SuppSendClockFactors = scfList,
                    IoSyncRole = (byte)syncRole,
                    UpdateTimeMode = updateTimeMode,
                    DeviceLocalReductionRatio = deviceLocalReductionRatio,
                    SendClockFactor = AttributeUtilities.GetTransientPnSendClockFactor(ioDevice, 32L)
                };
                // Mirrors the frame above, using the output length and input direction; all other
                // values are identical.
                PnFrameData outputPnFrameData = new PnFrameData(apiObjectID)
                {
                    FrameDirection = PnIoFrameDirection.DirectionInput,
                    FrameClass = (int)pnIoFrameClass,
                    DataLength = outputFrameLength,
                    FrameType = PnIoFrameType.PnIoFrameOutOnReceive,
                    WatchdogFactor = pnIoWatchdogFactor,
                    DataHoldFactor = pnIoWatchdogFactor,
                    StationNumber = m_IDeviceStationNumber,
                    MinFrameIntervall = pnIoMinFrameIntFactor,
                    NumberOfARs = numberOfARs,
                    SuppRRPow = suppRRPowList,
                    SuppRRNonPow = suppRRNonPowList,
                    HasUsingData = slcParam.HasUsingData,
                    FrameMultiplier = pnFrameMultiplier,
                    ProxyNumber = pnProxyNumber,
                    SuppSendClockFactors = scfList,
                    IoSyncRole = (byte)syncRole,
                    UpdateTimeMode = updateTimeMode,
                    DeviceLocalReductionRatio = deviceLocalReductionRatio,
                    SendClockFactor = AttributeUtilities.GetTransientPnSendClockFactor(ioDevice, 32L)
                };

                List<IPnFrameData> frameDataList;
                // Creates and registers the list if this key was not present or the earlier clear
                // step did not apply.
                if (!pnFrameDataList.TryGetValue(apiObjectID, out frameDataList))
                {
                    frameDataList = new List<IPnFrameData>();
                    pnFrameDataList.Add(apiObjectID, frameDataList);
                }
                frameDataList.Add(inputPnFrameData);
                frameDataList.Add(outputPnFrameData);
            }

            // Runs for every controller, whether or not its parent is an I-device.
            PNFrameData.PnFrameData syncPnFrameData = SyncFrame.GenerateSyncFrame(ioController);
            // if no PnFrameData created, then only synchronisation is used.
            if (syncPnFrameData == null)
            {
                return;
            }
            List<IPnFrameData> pnFrameDataList2;
            // The list may not exist yet when the I-device branch was skipped.
            if (!pnFrameDataList.TryGetValue(apiObjectID, out pnFrameDataList2))
            {
                pnFrameDataList2 = new List<IPnFrameData>();
                pnFrameDataList.Add(apiObjectID, pnFrameDataList2);
            }
            pnFrameDataList2.Add(syncPnFrameData);
        }

        /// <summary>
        /// Returns true only when both attributes read successfully, the controller has a sync role
        /// and the other object has none. Null inputs or failed reads give false.
        /// </summary>
        private bool IsRtSendclocksRequired(IConfigBase ioController, IConfigObject ioDevice)
        {
            // If controller or device is null 
            if (ioController == null || ioDevice == null)
            {
                return false;
            }
            // Both reads share this code without a reset, so IsOkay reflects the two reads
            // together.
            AttributeAccessCode aac = new AttributeAccessCode();
            // Both the controller and device attribute access should be retrieved successfully.
            PnIrtSyncRole controllerIRTAttribute =
                            (PnIrtSyncRole)ioController.AttributeAccess.GetAnyAttribute<byte>(
                            BusinessLogic.Constants.Xml.Model.Attributes.PnIrtSyncRole, aac, (byte)0);
            PnIrtSyncRole deviceIRTAttribute =
                            (PnIrtSyncRole)ioDevice.AttributeAccess.GetAnyAttribute<byte>(
                            BusinessLogic.Constants.Xml.Model.Attributes.PnIrtSyncRole, aac, (byte)0);
            if (!aac.IsOkay)
            {
                return false;
            }
            // For example, a controller with any non-None role and a device with None gives true;
            // both None or both non-None gives false.
            if (((controllerIRTAttribute != PnIrtSyncRole.PnIrtSyncRoleNone))
                && deviceIRTAttribute == PnIrtSyncRole.PnIrtSyncRoleNone)
            {
                return true;
            }
            return false;
        }
    }
}
