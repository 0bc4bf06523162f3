/*
 * Builds the multicast DX output frames for an IO controller whose interface is marked as sender,
 * and lets the partner controllers pick those frames up as receive-only frames.
 * RefreshSLCInputDataDxDevice keys the shared frame dictionary by the hash of the controller core
 * object's Id and gathers clock, update-time and sync attributes. It asks
 * CalculateOutputFrameDataLength to split the output data into frames no longer than the
 * interface's multicast limit, then writes one frame per length. Each frame's hash is stored on
 * its receiver devices. GetSenderFramesForReceivers later matches that stored value against the
 * partner's frames, so the sender side must be refreshed first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Diagnosis;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNFrameData;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Other;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SLCClient.PnFrameGeneration
{
    static class DxDeviceFrame
    {
        /// <summary>
        /// Refresh Slc Input data dx device.
        /// </summary>
        /// <param name="methodData">The method data.</param>
        public static void RefreshSLCInputDataDxDevice(IMethodData methodData)
        {
            // The method's config object is treated as the IO controller; its parent is the
            // interface submodule checked by GetDxSenderInterface.
            IConfigBase controller = methodData.ConfigObject;
            IConfigBase controllerInterface = null;
            // Set by GetDxSenderInterface to the hash of the controller core object's Id, and used
            // as the key into the shared frame dictionary.
            int randomUniqueId = 0;

            // contain all generated pn frame, which can be used to generate *.dxconfgen from.
            Dictionary<int, List<IPnFrameData>> pnFrameDataList = methodData.Arguments["PnFrameDataList"] as Dictionary<int, List<IPnFrameData>>;

            // Without a frame dictionary in the arguments the method leaves ReturnValue and all
            // frames untouched.
            if (pnFrameDataList == null)
                return;

            // GetDxSenderInterface fills the key even when it returns false, so the cleanup below
            // can still find this controller's entry.
            if (!GetDxSenderInterface(controller, out controllerInterface, out randomUniqueId))
            {
                // Only this path sets ReturnValue; the success path and the other early returns
                // leave it unchanged.
                methodData.ReturnValue = false;

                List<IPnFrameData> cleanUpFrame;
                // Frames stored earlier under this controller's key are emptied, so a controller
                // that is no longer a sender keeps no stale DX frames. A null controller gives key
                // 0.
                if (pnFrameDataList.TryGetValue(randomUniqueId, out cleanUpFrame))
                    cleanUpFrame.Clear();

                return; //If no Dx-Device or no sender interface available, exit the Method
            }

            ICoreObject virtualDevice = PnDxUtility.GetVirtualDevice(controllerInterface.CoreObject);
            IConfigBase virtualDeviceConfig = controllerInterface.HwcnBasicsFacade.GetConfigObject(virtualDevice);

            // Returns without clearing the existing frame list, so earlier frames stay in place.
            if (virtualDeviceConfig == null)
                return;

            // Get frame lengths of the virtual device
            ParamObjectRefreshSlcInput dummy = ParamObjectRefreshSlcInput.CreateParamObjectRefreshSlcInput(true, virtualDeviceConfig.HwcnBasicsFacade);

            // Fills the frame lengths on the dummy parameter object; of its values, only
            // HasUsingData and the decremented OutputGrossFrameLength are touched later.
            Utility.GetFrameLengthsOfVirtualDxDevice(virtualDeviceConfig, dummy, false);

            // get attributes from Dx-Controller
            byte ioSyncRole = (byte)PnAttributeUtility.GetAdjustedSyncRole(controller);

            PnIoFrameClass clientFrameClass = (PnIoFrameClass)controller.AttributeAccess.GetAnyAttribute<long>(CommonPNAttributes.PnIoFrameClass, new AttributeAccessCode());

            // A controller in the Controller sync role whose interface is set to use RT class 1
            // frames as IO device sends its DX frames as RTClass1, whatever frame class the
            // controller attribute holds.
            if ((ioSyncRole == (byte)IoSyncRole.Controller) && (controllerInterface.AttributeAccess.GetAnyAttribute<bool>(InterfaceAttributes.PnIoUseRtClass1FramesAsIoDevice)))
            {
                clientFrameClass = PnIoFrameClass.RTClass1;
            }
            // 32 is passed as the fallback send clock factor for when no transient value is
            // stored.
            long sendClockFactor = AttributeUtilities.GetTransientPnSendClockFactor(controllerInterface, 32L);
            byte updateTimeMode = controller.AttributeAccess.GetAnyAttribute<byte>("PnUpdateTimeMode");
            // RTClass3 frames always get automatic update time mode; any other frame class takes
            // the controller's own mode.
            byte dxUpdateTimeMode = (clientFrameClass == PnIoFrameClass.RTClass3) ? (byte)UpdateTimeMode.Automatic : updateTimeMode;
            long localReductionRatioDx = 1L;

            // The reduction ratio stays 1 for any update time mode other than automatic or manual.
            if ((updateTimeMode == (byte)UpdateTimeMode.Automatic) || (updateTimeMode == (byte)UpdateTimeMode.Manual))
                localReductionRatioDx = controller.AttributeAccess.GetAnyAttribute<long>(CommonPNAttributes.PnIoDeviceLocalReductionRatio);

            if (updateTimeMode == (byte)UpdateTimeMode.Manual)
            {
                AttributeAccessCode accessCode = new AttributeAccessCode();
                // Reads the user-adjusted update time, with 32 as the default, and records in
                // accessCode whether the read succeeded.
                long localUpdateTime = controller.AttributeAccess.GetAnyAttribute<long>(CommonPNAttributes.PnIoUserAdjustedUpdTime, accessCode, 32L);

                // If the read fails, the update time is rebuilt as ratio × send clock factor. With
                // ratio 4 and factor 32 this gives 128, and the division below returns 32 again,
                // leaving the factor unchanged.
                if (!accessCode.IsOkay)
                    localUpdateTime = controller.AttributeAccess.GetAnyAttribute<long>(CommonPNAttributes.PnIoDeviceLocalReductionRatio) * sendClockFactor;

                // The send clock factor becomes update time / ratio with integer division. For
                // example, 128 / 2 = 64 and 100 / 3 = 33. If the update time is not larger than
                // the ratio, the factor is kept.
                if (localUpdateTime > localReductionRatioDx)
                    sendClockFactor = localUpdateTime / localReductionRatioDx;
            }

            // The same value is later used for both the watchdog factor and the data hold factor
            // of every frame.
            long watchdogFactor = controller.AttributeAccess.GetAnyAttribute<long>(CommonPNAttributes.PnIoWatchdogFactor);

            int PnStationNumber = PnDxUtility.GetVirtualDevicePnStationNumber(virtualDeviceConfig);

            long minFrameIntervall = controllerInterface.AttributeAccess.GetAnyAttribute<int>(InterfaceAttributes.PnIoMinFrameIntFactor);

            List<long> suppRrPow = PnAttributeUtility.GetSuppRRPowList(controllerInterface, clientFrameClass);

            List<long> suppRrNonPow = PnAttributeUtility.GetSuppRRNonPowList(controllerInterface, clientFrameClass);

            int frameMultiplier = controllerInterface.AttributeAccess.GetAnyAttribute<int>(InterfaceAttributes.PnFrameMultiplier);

            // calculate proxy parameter
            int proxyNumber = 0;

            // The proxy number is the station number only on a proxy interface; otherwise it stays
            // 0.
            if (controllerInterface.AttributeAccess.GetAnyAttribute<bool>(InterfaceAttributes.PnIsProxy))
                proxyNumber = PnStationNumber;

            // calculate supported send clock factors
            List<long> suppSendClkFactors = new List<long>();

            // For any station number other than 1500 the list holds only the computed send clock
            // factor. For 1500 it takes the interface's full supported list for the chosen frame
            // class.
            if (PnStationNumber != 1500)
                suppSendClkFactors.Add(sendClockFactor);
             else
                suppSendClkFactors = PnAttributeUtility.GetSupportedSendClockFactorList(controllerInterface, clientFrameClass);

            int positionNumber = controllerInterface.AttributeAccess.GetAnyAttribute<int>(InterfaceAttributes.PositionNumber);

            int subSlotNumber = controllerInterface.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber");

            int minAutomaticUnsyncUpdateTime = 1;
            // Interfaces that support the SynchronousUnsynchronized protocol get a minimum
            // automatic unsynchronized update time of 2 instead of 1.
            if (Utility.GetCompositeValue<PnIrtSupportedSyncProtocols>(controllerInterface, CommonPNAttributes.PnIrtSupportedSyncProtocols).Contains(PnIrtSupportedSyncProtocols.SynchronousUnsynchronized))
            {
                minAutomaticUnsyncUpdateTime = 2;
            }
            // the framedata list need to be initialized with a new list
            if (!pnFrameDataList.TryGetValue(randomUniqueId, out List<IPnFrameData> pnFrameData))
            {
                // The new list is registered in the dictionary, so the later lookups by key reach
                // the same list object.
                pnFrameData = new List<IPnFrameData>();
                pnFrameDataList.Add(randomUniqueId, pnFrameData);
            }
            // The list is emptied so a repeated refresh replaces this controller's frames instead
            // of appending to them.
            pnFrameData.Clear();
           
            // This is the byte limit that CalculateOutputFrameDataLength uses to decide where one
            // frame ends and the next begins.
            int maxOutputLength = controllerInterface.AttributeAccess.GetAnyAttribute<int>(InterfaceAttributes.PnMulticastMaxOutputLength);

            // If dx output frame length > maxOutputLength, the output data is split into several
            // frames to save the network bandwidth.
            dummy.OutputGrossFrameLength--;

            Dictionary<int, List<ICoreObject>> framesAndReceivers = null;
            Dictionary<int, int> framesAndPositionNumbers = null;
                       
            // The modules are sorted before the length calculation, and the frame order follows
            // that sorted order.
            var relevantModules = PnDxUtility.GetModules(controllerInterface.CoreObject, PnStationNumber).GetModulesFromCoreObjectsSorted(controllerInterface);
            // Returns one length per frame. The two out dictionaries are keyed by the same frame
            // index, from 0 to count − 1, that the loop below uses.
            var calculationResult = CalculateOutputFrameDataLength(relevantModules, maxOutputLength, out framesAndReceivers, out framesAndPositionNumbers);

            // No frames are generated when the calculation returns an empty list, for example when
            // every module is diagnostic.
            var totalFramesToBeGenerated = calculationResult.Count;
            for (int i = 0; i < totalFramesToBeGenerated; i++)
            {
                // Each frame is tagged with the controller key, so all frames of one controller
                // share the same id.
                PnFrameData dxFrame = new PnFrameData(randomUniqueId);
                dxFrame.DataLength = calculationResult[i];
                // The new frame object's hash is written onto its receivers.
                // GetSenderFramesForReceivers compares this stored value with the partner frame's
                // GetHashCode.
                AddFrameIdentifierAttributeToReceiverDevice(framesAndReceivers[i], dxFrame.GetHashCode(), controllerInterface.HwcnBasicsFacade);
                // On the sender the frame is a multicast server; GetSenderFramesForReceivers turns
                // its copy into a receive-only frame.
                dxFrame.FrameDirection = (byte)FrameDirection.MulticastServer;
                dxFrame.FrameClass = (int)clientFrameClass;
                dxFrame.FrameType = (long)CommonPNFrameTypes.IoDataDxOptionalI;
                dxFrame.WatchdogFactor = watchdogFactor;
                dxFrame.DataHoldFactor = watchdogFactor;
                dxFrame.StationNumber = PnStationNumber;
                dxFrame.MinFrameIntervall = minFrameIntervall;
                dxFrame.SuppRRPow = suppRrPow;
                dxFrame.SuppRRNonPow = suppRrNonPow;
                dxFrame.HasUsingData = dummy.HasUsingData;
                dxFrame.FrameMultiplier = frameMultiplier;
                dxFrame.ProxyNumber = proxyNumber;
                dxFrame.DeviceLocalReductionRatio = localReductionRatioDx;
                dxFrame.IoSyncRole = ioSyncRole;
                dxFrame.UpdateTimeMode = dxUpdateTimeMode;
                dxFrame.SendClockFactor = sendClockFactor;
                dxFrame.SuppSendClockFactors = suppSendClkFactors;
                dxFrame.SlotNumber = positionNumber;
                dxFrame.SubSlotNumber = subSlotNumber;
                dxFrame.MinAutomaticUnsyncUpdateTime = minAutomaticUnsyncUpdateTime;
                // Every DX frame gets a fixed device local phase of 1.
                dxFrame.DeviceLocalPhase = 1L;

                // A group number is set only when the output is split. It is the position number
                // of the first non-diagnostic module in that frame.
                if (totalFramesToBeGenerated > 1)
                {
                    // Assign a pseudo group number to the SLC Input data.
                    dxFrame.GroupNo = framesAndPositionNumbers[i];
                }

                // This lookup returns the same list as pnFrameData, which was cleared above.
                pnFrameDataList[randomUniqueId].Add(dxFrame);

                // A sync frame is generated inside the loop, so n DX frames can be followed by up
                // to n sync frames, each placed right after its DX frame.
                IPnFrameData syncFrame = SyncFrame.GenerateSyncFrame(controller);
                if (syncFrame != null)
                {
                    pnFrameDataList[randomUniqueId].Add(syncFrame);
                }
            }
        }

        /// <summary>
        /// Gets the sender frames for receivers.
        /// </summary>
        /// <param name="controllerInterfaceSubmodule">The controller interface submodule.</param>
        /// <param name="frameDataList">The frame data list.</param>
        public static void GetSenderFramesForReceivers(IConfigBase controllerInterfaceSubmodule, ref List<IPnFrameData> frameDataList)
        {
            // find the virtual devices (from the current device)
            List<ICoreObject> dxSenders = PnDxUtility.GetVirtualDxDevices(controllerInterfaceSubmodule.CoreObject, false);

            // A null list is replaced, and because the parameter is passed by ref, the caller
            // receives the new list.
            if (frameDataList == null)
                frameDataList = new List<IPnFrameData>();

            // Determine the next frame ID available
            long nextFrameID = GetMaxFrameIdFromFrameDataList(frameDataList) + 1;

            // for each virtualDevice find the rt frames in the partner module
            foreach (ICoreObject dxSender in dxSenders)
            {
                // Virtual DX devices without a partner virtual device are skipped.
                ICoreObject virtualPartnerDevice = PnDxUtility.GetPartnerVirtualDevice(dxSender);

                if (virtualPartnerDevice != null)
                {
                    ICoreObject partnerDevice = virtualPartnerDevice.GetParent();

                    // The parent of the partner virtual device is passed on and cast to
                    // IConfigObject to read all frames of that partner controller.
                    IConfigBase partnerIFsubmodule = controllerInterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(partnerDevice);

                    IConfigBase dxSenderConfig = controllerInterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(dxSender);

                    List<IPnFrameData> partnerFrameDataList = NavigationUtilities.GetAllPnFrameDataOfController((IConfigObject)partnerIFsubmodule);

                    if (partnerFrameDataList != null)
                    {
                        // Copy sender frame data for each dx sender
                        int frameUniqueId = dxSenderConfig.AttributeAccess.GetAnyAttribute<int>(CommonPNAttributes.PnFrameDataIdentifier);

                        // Unique frameUniqueId have been assigned to the corresponding receiver devices
                        // in RefreshSLCInputDataDxDevice while generating their rt frames
                        foreach (IPnFrameData partnerFrameData in partnerFrameDataList)
                        {
                            // A partner frame qualifies only if its hash equals the stored
                            // identifier and it is a PnFrameData, which the copy constructor
                            // requires.
                            if ((frameUniqueId == partnerFrameData.GetHashCode()) && (partnerFrameData is PnFrameData))
                            {
                                // The frame is copied so that changing the direction and ID does
                                // not alter the partner controller's own frame.
                                IPnFrameData senderFrame = new PnFrameData(partnerFrameData as PnFrameData);
                                senderFrame.FrameDirection = (byte)FrameDirection.ReceiveOnly;
                                // IDs are handed out one after another across all senders, in the
                                // order the frames are found.
                                senderFrame.FrameID = nextFrameID++;
                                frameDataList.Add(senderFrame);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the maximal frameID of the frame data list
        /// </summary>
        /// <returns>maximal frame ID</returns>
        private static long GetMaxFrameIdFromFrameDataList(IList<IPnFrameData> frameDataList)
        {
            // Starting at 0 means an empty list, or one with only zero or negative IDs, returns 0.
            long maxFrameId = 0;

            foreach (IPnFrameData framedata in frameDataList)
            {
                if (framedata.FrameID > maxFrameId)
                    maxFrameId = framedata.FrameID;
            }

            return maxFrameId;
        }

        /// <summary>
        /// Gets the Dx sender interface.
        /// </summary>
        /// <param name="ioController">The io controller.</param>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <param name="coreId">The core id.</param>
        /// <returns>true if Dx sender interface exists</returns>
        private static bool GetDxSenderInterface(IConfigBase ioController, out IConfigBase interfaceSubmodule, out int coreId)
        {
            // Get interface submodule
            if (ioController == null)
            {
                interfaceSubmodule = null;
                coreId = 0;
                return false;
            }

            // The controller's parent is taken as the interface submodule and is returned in both
            // branches.
            IConfigBase parent = ioController.LinkAccess.ParentObject;

            // Both branches set the same out values; only the return value tells whether the
            // interface is a sender.
            if (parent.AttributeAccess.GetAnyAttribute<bool>(InterfaceAttributes.IsSender))
            {
                interfaceSubmodule = parent;
                coreId = ioController.CoreObject.Id.GetHashCode();
                return true;
            }
            else
            {
                interfaceSubmodule = parent;
                coreId = ioController.CoreObject.Id.GetHashCode();
                return false;
            }
        }

        /// <summary>
        /// Calculate the frame data lengths of the one or more dx frames
        /// </summary>
        /// <param name="modules">modules (configObjects)</param>
        /// <param name="pnMulticastMaxOutputLength">pn multicast max output length</param>
        /// <returns>list of frame data lengths</returns>
        private static List<long> CalculateOutputFrameDataLength(IList<IConfigBase> modules, int pnMulticastMaxOutputLength, out Dictionary<int, List<ICoreObject>> framesAndReceivers, out Dictionary<int, int> framesAndPositionNumbers)
        {
            // Each entry is the data length of one frame, in module order.
            List<long> outputFrameDataLength = new List<long>();
            long frameLength = 0; // current frame length

            PnDxHelper dxHelper = new PnDxHelper();

            framesAndReceivers = new Dictionary<int, List<ICoreObject>>();
            framesAndPositionNumbers = new Dictionary<int, int>();

            // Receivers of the module that pushes the length over the limit are collected
            // separately, so they can move into the next frame together with that module.
            List<ICoreObject> currentModuleReceivers = new List<ICoreObject>();
            List<ICoreObject> nextModuleReceivers = new List<ICoreObject>();
            ICoreObject receiver = null;
            // Records the position number of the first counted module in the current frame; it
            // becomes that frame's group number.
            bool positionNumberInitialized = false;
            int positionNumber = 0;
            foreach (IConfigBase module in modules)
            {
                ICoreObject deviceSubmodule = PnDxUtility.GetVirtualSubmodule(module.CoreObject);

                // Exclude diagnostic submodule
                if (PnDxUtility.IsDiagnostic(deviceSubmodule) == false)
                {
                    if (!positionNumberInitialized)
                    {
                        positionNumber = AttributeUtilities.GetPositionNumber(module);
                        positionNumberInitialized = true;
                    }
                    // Each module adds the length of its output addresses plus one IOPS length to
                    // the running frame length.
                    frameLength += dxHelper.GetAddressLength(deviceSubmodule, true) + dxHelper.LengthIOPS;

                    // only calculate the output length
                    using (ICoreObjectCollection virtualSubmodules = PnDxUtility.GetPartnersVirtualSubmoduleDDX(deviceSubmodule))
                    {

                        // With no partner submodules, no receivers are collected, but the
                        // module's length still gets the split check below.
                        if (virtualSubmodules != null)
                        foreach (object item in virtualSubmodules) // find partner (sender or receiver)
                        {
                            receiver = PnDxUtility.GetVirtualDeviceFromVirtualSubmodule((ICoreObject)item);

                            // Once the running length exceeds the limit, this module's receivers
                            // go to the next frame. Receivers already in the current frame are not
                            // added to it a second time.
                            if (frameLength <= pnMulticastMaxOutputLength && !currentModuleReceivers.Contains(receiver))
                            {
                                currentModuleReceivers.Add(receiver);
                            }
                            else
                            {
                                nextModuleReceivers.Add(receiver);
                            }
                        }
                    }

                    // split frame
                    if (frameLength > pnMulticastMaxOutputLength)
                    {
                        // The overflowing module's own length is taken back out. If that module
                        // alone exceeds the limit at the start of a frame, the closed frame has a
                        // length of 0.
                        frameLength -= (dxHelper.GetAddressLength(deviceSubmodule, true) + dxHelper.LengthIOPS);
                        outputFrameDataLength.Add(frameLength);
                        // The new frame starts with the length of the module that caused the
                        // split.
                        frameLength = dxHelper.GetAddressLength(deviceSubmodule, true) + dxHelper.LengthIOPS;
                        framesAndReceivers.Add((outputFrameDataLength.Count - 1), new List<ICoreObject>(currentModuleReceivers));
                        framesAndPositionNumbers.Add((outputFrameDataLength.Count - 1), positionNumber);
                        currentModuleReceivers.Clear();
                        // Receivers moved from this module become the first receivers of the new
                        // frame.
                        currentModuleReceivers.AddRange(nextModuleReceivers);
                        positionNumber = AttributeUtilities.GetPositionNumber(module);
                        
                    }

                    // Cleared after every counted module; after a split, its content has already
                    // been copied into the current list.
                    nextModuleReceivers.Clear();
                }
            }
            // The last open frame is added only if it has a length, so no modules give an empty
            // result.
            if (frameLength != 0)
            {
                outputFrameDataLength.Add(frameLength);
                framesAndReceivers.Add((outputFrameDataLength.Count - 1), new List<ICoreObject>(currentModuleReceivers));
                framesAndPositionNumbers.Add((outputFrameDataLength.Count - 1), positionNumber);
            }

            return outputFrameDataLength;
        }

        /// <summary>
        /// Adds the frame identifier attribute to receiver device.
        /// </summary>
        /// <param name="receiverDevices">The receiver devices.</param>
        /// <param name="uniqueId">The unique id.</param>
        /// <param name="hwcnBasicsFacade">The hwcn basics facade.</param>
        private static void AddFrameIdentifierAttributeToReceiverDevice(ICollection<ICoreObject> receiverDevices, int uniqueId
                                                    , IHwcnBasicsFacade hwcnBasicsFacade)
        {
            // Frames without receivers leave all attributes unchanged.
            if (receiverDevices == null || receiverDevices.Count == 0)
                return;

            foreach(ICoreObject receiverDeviceCo in receiverDevices)
            {
                 // The 'uniqueId' attribute is added/set for the receiver virtual device.
                 // This will be required while calling GetSenderFramesForReceivers method 
                 // to know which SlcInput frame in the local IO controller connects with
                 // which of the SlcInput frame in the partner IO controller
                IConfigBase receiverDeviceConfig = hwcnBasicsFacade.GetConfigObject(receiverDeviceCo);
                // Receiver devices without a config object are skipped.
                if (receiverDeviceConfig != null)
                {
                    // The value is overwritten on each call, so a receiver that is listed for
                    // several frames keeps the hash of the last frame written.
                    receiverDeviceConfig.AttributeAccess.SetAnyAttribute<int>(CommonPNAttributes.PnFrameDataIdentifier, uniqueId);  
                                   
                }
            }
        }

    }
}
