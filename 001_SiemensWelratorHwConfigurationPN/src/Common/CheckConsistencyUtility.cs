/*
 * Runs consistency checks on PN interface, IO device and IO controller configurations, and derives
 * the update-time lists those checks compare against. Each check reads attributes through
 * AttributeAccess or typed model objects and compares them with limits held in controller or
 * device attributes. A violation is reported either through ICheckConsistencyMethodData.Log plus
 * SetReturnCode, or through the Utility.MessageLogger delegate that Utility.InitOperations
 * supplies. The largest check, ConsistencyCheck_CentralDataLengthSubmoduleLength, walks every
 * device of a controller and fills one ParamObjectRefreshSlcInput plus several counters. Only
 * after that walk does it compare the totals and pass the accumulated PIP sizes on to
 * CheckCopyTime, so the order of its steps matters. Values shared between calls travel through
 * checkData.Arguments, such as "FrameLengthColl", "CompleteCountDistributedModules" and
 * "CountProfinetStations".
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOConnectors;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Modules;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Port;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Xml;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.Compatibility;
using Siemens.Welrator.HwConfiguration.PNFunctions.RSI;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Spl;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Spl.Syncdomain;
using Siemens.Welrator.HwConfiguration.Model;
using DeviceData = Siemens.Welrator.HwConfiguration.Model.DeviceData;
using DeviceItemData = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.Logging;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;

#endregion

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// The class holds no mutable fields, so every check works only on its arguments and the model
    /// objects reached from them. A failing check sets the return code on the object it logs
    /// against, and a later check in the same method still runs unless the code returns explicitly.
    /// </summary>
    internal static class CheckConsistencyUtility
    {
        #region Static data
        /// <summary>
        /// Prefix and suffix that are joined around an attribute name to build a composite
        /// attribute path. With "PnIoSuppFrameClass" in the middle they give
        /// "Xdd:PnIoSuppFrameClass/Enumerated", which ConsistencyCheck_FrameClassRestrictions reads
        /// to get the controller's list of supported frame classes.
        /// </summary>
        private const string Xdd = "Xdd:";
        private const string Enumerated = "/Enumerated";
        #endregion

        #region Methods
        /// <summary>
        /// Checks the IO device's current update time against the list from GetPossibleUpdateTimes,
        /// but only when the device has a head module assigned to a master system. Devices with a
        /// frame class above 3 are skipped. An empty list gives CC_ERROR_NO_UPDATE_TIME. A time
        /// that is not in the list, or first frame data whose DeviceLocalReductionRatio is 0, gives
        /// CC_ERROR_UPDATE_TIME_NOT_APPL. Both messages and the Failed code are attached to the
        /// parent of the device's config object, not to the device object itself.
        /// </summary>
        internal static void CheckConsistencyUpdateTime(ICheckConsistencyMethodData checkData, ITypedModelObjectIODevice ioDevice, string defaultFeedbackServiceId)
        {
            if (null != ioDevice.HeadModuleToMasterSystem)
            {
                // The list is built from the device's first frame data: each possible reduction
                // ratio times SendClockFactor, scaled by 0.03125. When the device has no frame
                // data, the list is empty and the early error below fires.
                var possibleUpdateTimes = GetPossibleUpdateTimes(ioDevice.ConfigObject);

                var locationPath = string.Format("{0}.{1}.{2}", "AdvancedOptions",
                                                       "sec_RealtimeSettingsHeader",
                                                       "sec_IoCycleHeader");

                var propertyKey = "PnUpdateTime";

                // Messages go to the parent object. The navigator points at the PnUpdateTime
                // property under AdvancedOptions, sec_RealtimeSettingsHeader and
                // sec_IoCycleHeader, so the logged message can lead the user to the update-time
                // field.
                var currentConfigObject = ioDevice.ConfigObject.LinkAccess.ParentObject;

                var navigator = GeneralUtilities.GetLocationNavigator(currentConfigObject, "LogicalNet", locationPath, propertyKey);

                // A missing PnIoFrameClass attribute falls back to 1, so such a device is still
                // checked. Only an explicit frame class of 4 or more ends the check here, and it
                // ends silently.
                if ((int)ioDevice.ConfigObject.AttributeAccess.GetAnyAttribute<long>("PnIoFrameClass", new AttributeAccessCode(), 1L) > 3)
                    return;

                // This happens when GetSlcFrameDataOfIODEvice returns null or when the frame has
                // no PossibleReductionRatios. The method returns after logging, because there is
                // nothing to compare the current time against.
                if (possibleUpdateTimes.Count == 0)
                {
                    checkData.Log(currentConfigObject, defaultFeedbackServiceId, "CC_ERROR_NO_UPDATE_TIME", new MessageCellParameters(navigator, new object[] { Utility.GetNameWithContainer(currentConfigObject) }), "PnUpdateTime");

                    checkData.SetReturnCode(currentConfigObject, ActionReturnCode.Failed);

                    return;
                }

                float currentUpdateTime;

                // In user-defined mode the time comes straight from PnIoUserAdjustedUpdTime. In
                // any other mode it is taken from the utility, which computes the update time from
                // the device object.
                if (ioDevice.PnUpdateTimeMode == PnUpdateTimeMode.UserDefined)
                {
                    // Example: PnIoUserAdjustedUpdTime 64 gives 64 × 0.03125 = 2.0. The list holds
                    // reduction ratio × SendClockFactor × 0.03125, so a ratio of 2 with a factor
                    // of 32 also gives 2.0. Both sides are integers scaled by a power of two, so
                    // the exact float comparison in Contains matches whenever the integers agree.
                    currentUpdateTime = (float)ioDevice.PnIoUserAdjustedUpdTime * 0.03125f;
                }
                else
                    currentUpdateTime = Utility.GetUpdateTimeOfIODevice(ioDevice.ConfigObject, false);

                var slcFrameData = GetSlcFrameDataOfIODEvice(ioDevice.ConfigObject);
                // The second condition flags the device even when its time is in the list: first
                // frame data with a DeviceLocalReductionRatio of 0 is treated as not applicable.
                if (!possibleUpdateTimes.Contains(currentUpdateTime) || (slcFrameData != null && slcFrameData.DeviceLocalReductionRatio == 0))
                {
                    checkData.Log(currentConfigObject, defaultFeedbackServiceId, "CC_ERROR_UPDATE_TIME_NOT_APPL", new MessageCellParameters(navigator, new object[] { Utility.GetNameWithContainer(currentConfigObject) }), "PnUpdateTime");
                    
                    checkData.SetReturnCode(currentConfigObject, ActionReturnCode.Failed);
                }
            }
        }



        /// <summary>
        /// Checks consistency for error CC_ERROR_ALL_PORTS_DEACTIVATED
        /// </summary>
        /// <param name="data">check data</param>
        /// <param name="defaultFeedbackServiceId">the current feedback service ID</param>
        internal static void CheckConsistency_ALL_PORTS_DEACTIVATED(ICheckConsistencyMethodData data, String defaultFeedbackServiceId)
        {
            IConfigBase configObject = data.ConfigObject;
            using (var typedPnInterface = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNInterface>(configObject.CoreObject, configObject.HwcnBasicsFacade))
            {
                var interfaceContainer = typedPnInterface.InterfaceContainer;
                var specialSupportShared = false;

                if (null != interfaceContainer)
                {
                    specialSupportShared = interfaceContainer.PnIoSharedDeviceSupported;
                }

                // The check continues when the interface container does not support shared
                // devices, or when the shared access is Slot. It returns when shared device
                // support is on and the access is anything other than Slot. A missing interface
                // container counts as no shared support.
                if (!(!specialSupportShared || SharedDeviceUtility.GetSharedAccess(configObject.CoreObject) == SharedIoAssignment.Slot))
                    return;

                var currentPorts = typedPnInterface.PNPorts;

                // An interface without ports produces no message here; that case is reported by
                // CheckConsistency_NO_PORT_FOR_INTERFACE. The loop stops at the first port that
                // cannot be deactivated or is not deactivated.
                if (null != currentPorts && currentPorts.Count() > 0)
                {
                    var portsActivated = false;

                    foreach (var currentPort in currentPorts)
                    {
                        if(!currentPort.PnPortDeactivationCapability || !currentPort.PnPortDeactivated) //if at least one port is not deactivated (or not deactivatable) than fine
                        {
                            portsActivated = true;
                            break;
                        }
                    }

                    if (portsActivated == false) //ALL_PORTS_DEACT
                    {
                        // The message carries no navigator, only the name with container of the
                        // checked object, and it points at AdvancedOptions. Example: two ports,
                        // both deactivation-capable and both deactivated, reach this line. If one
                        // of them is not capable, the check passes.
                        data.Log(configObject, defaultFeedbackServiceId, "CC_ERROR_ALL_PORTS_DEACTIVATED", new MessageCellParameters((ILocationNavigator)null, new object[] { Utility.GetNameWithContainer(configObject) }), "AdvancedOptions");
                        data.SetReturnCode(configObject, ActionReturnCode.Failed);
                    }
                }
            }
        }



        /// <summary>
        /// Checks consistency for error CC_NO_PORT_FOR_INTERFACE
        /// </summary>
        /// <param name="data">check data</param>
        internal static void CheckConsistency_NO_PORT_FOR_INTERFACE(ICheckConsistencyMethodData data)
        {
            // A null data argument returns silently, while the other arguments are used without
            // checks. The feedback service id is fixed to "PnFunctionsInterfaceSubmodulesFeedback"
            // rather than passed in by the caller.
            if(null == data) return;
            IConfigBase configObject = data.ConfigObject;
            using (var typedPnInterface = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNInterface>(configObject.CoreObject, configObject.HwcnBasicsFacade))
            {
                // Count() enumerates PNPorts to test for zero ports. In that case the Failed code
                // is set before the message is logged, and neither call depends on the other.
                if (typedPnInterface.PNPorts.Count() == 0)
                {
                    data.SetReturnCode(configObject, ActionReturnCode.Failed);
                    data.Log(configObject, "PnFunctionsInterfaceSubmodulesFeedback", "CC_NO_PORT_FOR_INTERFACE", new MessageCellParameters((ILocationNavigator)null, (object[])null), "AdvancedOptions");
                }
            }
        }

        /// <summary>
        /// Checks consistency for error CC_ERROR_MAX_WATCHDOGTIME
        /// </summary>
        /// <param name="data">check data</param>
        internal static void ConsistencyCheck_UpdateTimeWatchDog(ICheckConsistencyMethodData data, ITypedModelObjectIODevice ioDevice, string defaultFeedbackServiceId)
        {
            // Runs five checks in sequence on the device's first frame data: watchdog upper bound,
            // automatic update-time change, isochronous update time against the controller send
            // clock, validity of the watchdog factor, and the role-based watchdog check. A failing
            // check does not stop the later ones. Nothing happens when data is null or when the
            // device has no frame data.
            if (data == null) return;

            var configObject = data.ConfigObject;
            var slcFrameData = GetSlcFrameDataOfIODEvice(ioDevice.ConfigObject);

            if (null != slcFrameData)
            {
                var watchdogIsTooBig = false;
                // Example: DeviceLocalReductionRatio 4 and SendClockFactor 32 give 4 × 32 ×
                // 0.03125 = 4.0. With a WatchdogFactor of 3 the product is 12.0, well under the
                // 1920 bound.
                var actualUpdateTime = slcFrameData.DeviceLocalReductionRatio * slcFrameData.SendClockFactor * 0.03125f;

                if (actualUpdateTime * slcFrameData.WatchdogFactor > 1920) //having a watchdog > 1920 is not possible (FW RS)
                {
                    watchdogIsTooBig = true;
                }

                // The controller interface is reached through HeadModuleToMasterSystem without a
                // null check, so the device must be assigned to a master system before this method
                // is called.
                ITypedModelObjectPNInterface controllerIotypedModelObject = ioDevice.HeadModuleToMasterSystem.PNIOController.PNInterface;

                // When the controller supports non-power-of-two send-clock adaption, the bound is
                // checked a second time using the controller's transient send clock factor. If the
                // controller has no transient value, scf stays 0.
                if (controllerIotypedModelObject.PNCentralInterfaceSubmodule.PnIoScfAdaptionNonPow2Supported)
                {
                    long scf = 0;

                    if (controllerIotypedModelObject.PNCentralInterfaceSubmodule.HasPnSendClockFactorTransient)
                    {
                        scf = controllerIotypedModelObject.PNCentralInterfaceSubmodule.PnSendClockFactorTransient;
                    }

                    // With scf 0 and a non-zero frame SendClockFactor, the branch is entered, but
                    // the product below is 0 and cannot exceed 1920. Only a real transient factor
                    // that differs from the frame's factor can raise the flag here.
                    if (scf != slcFrameData.SendClockFactor)
                    {
                        // The local watchdog factor is recomputed for the adapted send clock by
                        // Utility.CalcLocalWatchDogFactor. The recomputed value is multiplied with
                        // ControllerLocalReductionRatio rather than the device ratio used in the
                        // first check.
                        int lwfActual = Utility.CalcLocalWatchDogFactor(slcFrameData, scf);
                        if (scf * slcFrameData.ControllerLocalReductionRatio * 0.03125f * lwfActual > 1920) //having a watchdog > 1920 is not possible (FW RS)
                        {
                            watchdogIsTooBig = true;
                        }
                    }
                }

                if (watchdogIsTooBig)
                {
                    // The message parameters are the device's interface container name and the
                    // fixed bound 1920, so the text can name both the device and the limit.
                    var paramsMaximumWDT = new object[] { ioDevice.PNInterface.InterfaceContainer.Name, 1920 };
                    data.SetReturnCode(configObject, ActionReturnCode.Failed);

                    // An IDevice parent leads the navigator to PNOperatingModeMenu; any other
                    // parent leads to AdvancedOptions. Both use the same realtime and IO-cycle
                    // section path below.
                    string actualNavDest = AttributeUtilities.IsIDevice(NavigationUtilities.GetParent(configObject)) ? "PNOperatingModeMenu" : "AdvancedOptions";
                    var locationNavPathWDMMax = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}",
                                                            actualNavDest,
                                                             "sec_RealtimeSettingsHeader",
                                                             "sec_IoCycleHeader");

                    var navigator = GeneralUtilities.GetLocationNavigator(ioDevice.PNInterface.ConfigObject, "LogicalNet", locationNavPathWDMMax, string.Empty);
                    data.Log(
                        configObject,
                        defaultFeedbackServiceId,
                        "CC_MAX_WATCHDOGTIME",
                        new MessageCellParameters(navigator, paramsMaximumWDT),
                        "MAX_WATCHDOGTIME");
                }

                // PnIoSdbUpdateTime holds an integer in the same units as reduction ratio × send
                // clock factor. The comparison below compares these integers; only the logged
                // values are scaled by 0.03125.
                var sdbUpdatetime = ioDevice == null ? 0 : ioDevice.PnIoSdbUpdateTime;

                // Example: SDB value 128 and 4 × 32 = 128 are equal, so no message. An SDB value
                // of 64 with the same frame logs 2.0 as the old time and 4.0 as the new one. The
                // check is skipped when UpdateTimeMode is non-zero or either value is 0.
                if (actualUpdateTime != 0 && slcFrameData.UpdateTimeMode == 0 &&
                    sdbUpdatetime != 0 && slcFrameData.DeviceLocalReductionRatio * slcFrameData.SendClockFactor != sdbUpdatetime)
                {
                    // This message sets no return code and uses the fixed service id
                    // "PnFunctionsSLCCytato", so it informs the user without failing the check. If
                    // the parent cannot be found, the navigator stays null.
                    var paramsUpdateTimeChanged = new object[] { ioDevice.PNInterface.InterfaceContainer.Name, sdbUpdatetime * 0.03125f, actualUpdateTime };
                    ILocationNavigator navigator = null;
                    var parent = NavigationUtilities.GetParent(configObject);

                    if (parent != null)
                    {
                        string actualNavDest = AttributeUtilities.IsIDevice(parent) ? "PNOperatingModeMenu" : "AdvancedOptions";
                        var locationNavPathWDMMax = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}",
                                                                actualNavDest,
                                                                 "sec_RealtimeSettingsHeader",
                                                                 "sec_IoCycleHeader");

                        navigator = GeneralUtilities.GetLocationNavigator(ioDevice.PNInterface.ConfigObject, "LogicalNet", locationNavPathWDMMax, string.Empty);
                    }
                    data.Log(
                        configObject,
                        "PnFunctionsSLCCytato",
                        "CC_SLC_UPDATETIME_CHANGED_AUTOMATICALLY",
                        new MessageCellParameters(navigator, paramsUpdateTimeChanged),
                        null);
                }

                // The controller's interface container is the PLC against which the device
                // interface's assignment is tested on the next line.
                var controllerContainerObject = controllerIotypedModelObject.InterfaceContainer.CoreObject;


                // The check applies only when the device interface is isochronous, its update time
                // mode is UserDefined, and it is assigned to the controller's PLC.
                // IsPNInterfaceAssignedToPlc returns true when the assignment service is not
                // available.
                if (IsPNInterfaceAssignedToPlc(ioDevice.PNInterface, controllerContainerObject) 
                    && (ioDevice.PNInterface.PnIsochron && (ioDevice.PnUpdateTimeMode == PnUpdateTimeMode.UserDefined)))
                {
                    // In this mode the user-adjusted update time must equal the controller's
                    // PnIoSendClockFactor exactly. Example: adjusted 32 and send clock factor 64
                    // logs CC_Msg_ValidationErrorUpdateTimeNotEqualSendClock.
                    if (controllerIotypedModelObject != null && (ioDevice.PnIoUserAdjustedUpdTime != (int)controllerIotypedModelObject.PNCentralInterfaceSubmodule.PnIoSendClockFactor))
                    {
                        data.SetReturnCode(data.ConfigObject, ActionReturnCode.Failed);
                        data.Log(data.ConfigObject, defaultFeedbackServiceId, "CC_Msg_ValidationErrorUpdateTimeNotEqualSendClock", new MessageCellParameters((ILocationNavigator)null, (object[])null), null);
                    }
                }

                // The frame's WatchdogFactor must match one of the values offered by
                // Utility.GetWatchDogFactors for the device interface. Each value is converted
                // with the invariant culture. An empty offer list always leads to
                // CC_Msg_InvalidWatchdogFactor.
                var isFactorValid = false;
                foreach(var item in Utility.GetWatchDogFactors(ioDevice.PNInterface.ConfigObject, null, -1f))
                {
                    if (Convert.ToInt64(item.Value, CultureInfo.InvariantCulture) == slcFrameData.WatchdogFactor)
                    {
                        isFactorValid = true;
                        break;
                    }
                }

                if (!isFactorValid)
                {
                    data.SetReturnCode(data.ConfigObject, ActionReturnCode.Failed);
                    data.Log(data.ConfigObject, defaultFeedbackServiceId, "CC_Msg_InvalidWatchdogFactor", new MessageCellParameters((ILocationNavigator)null, new object[] { slcFrameData.WatchdogFactor }), null);
                }



                // The controller's MRP role is cast through int into the constants enum that
                // WatchdogFactorConsistencyRole expects. The role object also carries the computed
                // update time and the frame's watchdog factor.
                var controllerRole = (Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnMrpRole)(int)controllerIotypedModelObject.PnMrpRole;
                var watchdogFactorRole = new Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Roles.WatchdogFactorConsistencyRole(configObject.CoreObject, controllerRole, actualUpdateTime, slcFrameData.WatchdogFactor, controllerIotypedModelObject);


                // The remaining watchdog rules are delegated to WatchdogFactorConsistencyChecker.
                // It logs through the same data and service id, naming the device's interface
                // container.
                var checker = new PNInterface.PNIO.WatchdogFactorConsistencyChecker();
                checker.CheckWatchdogFactor(watchdogFactorRole, data, defaultFeedbackServiceId, ioDevice.PNInterface.InterfaceContainer.Name, false);
            }
        }

        /// <summary>
        /// Consistency check for Device exchange without MMC
        /// </summary>
        /// <param name="data">ICheckConsistencyMethodData to set logs at</param>
        /// <param name="defaultFeedbackServiceId">Current feedback service ID</param>
        internal static void ConsistencyCheck_DeviceExchangeWithoutMMC(ICheckConsistencyMethodData data, string defaultFeedbackServiceId)
        {
            // Warns on the controller, not the device, when four conditions hold. The device's
            // name of station must not be transferable, the device must have a controller, and
            // that controller must have PnIoExchangeWithoutMMC above 0. Finally, IsLLDPSupported
            // must find no LLDP path between device and controller.
            using (var typedPnInterface = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNInterface>(data.ConfigObject.CoreObject, data.ConfigObject.HwcnBasicsFacade))
            {
                if (typedPnInterface.PnIoNameOfStationNotTransferable == true)
                {
                    ITypedModelObjectPNInterface controllerTypedModelObject = typedPnInterface.ControllerOfDevice;
                    // The conditions short-circuit: IsLLDPSupported is evaluated only when the
                    // controller exists and has exchange without MMC enabled.
                    if (controllerTypedModelObject != null && controllerTypedModelObject.PNCentralInterfaceSubmodule.PnIoExchangeWithoutMMC > 0 && !IsLLDPSupported(typedPnInterface, controllerTypedModelObject))
                    {
                        var currentInterfaceContainer = typedPnInterface.InterfaceContainer;
                        var controller = NavigationUtilities.GetControllerOfDevice(data.ConfigObject);
                        // The controller object is looked up again through NavigationUtilities,
                        // because Log and SetReturnCode need the config object rather than the
                        // typed interface. The message names the device's interface container, and
                        // the return code is only Warning.
                        data.Log(controller, defaultFeedbackServiceId, "CC_DeviceExchangeWithoutMMC", new MessageCellParameters((ILocationNavigator)null, new object[] { currentInterfaceContainer.Name }), "AdvancedOptions");
                        data.SetReturnCode(controller, ActionReturnCode.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// Checks bandwidth settings of IO controller
        /// </summary>
        /// <param name="checkData">check data</param>
        /// <param name="controllerInterfaceSubmodule">IO controller interface submodule</param>
        /// <param name="syncDomain">sync domain</param>
        /// <param name="rtBandwidth">RT bandwidth</param>
        /// <param name="irtBandwidth">IRT bandwidth</param>
        internal static void ConsistencyCheck_CyclicBandwidth(ICheckConsistencyMethodData checkData, IConfigBase controllerInterfaceSubmodule, IConfigBase syncDomain, long rtBandwidth, long irtBandwidth)
        {
            // Without a sync domain the method returns at once, so neither bandwidth limit nor the
            // logging event is checked.
            if (null == syncDomain) return;

            using (var typedPnInterface = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNInterface>(
                controllerInterfaceSubmodule.CoreObject, controllerInterfaceSubmodule.HwcnBasicsFacade))
            {
                // The send clock factor is resolved in order: transient value, then
                // PnIoSendClockFactor, then 32, with -1 marking an unset value at each step.
                // Example: transient -1 and configured 64 give 64; both -1 give 32.
                var sendCF = typedPnInterface.PNCentralInterfaceSubmodule.PnSendClockFactorTransient;

                if (sendCF == -1L)
                {
                    sendCF = typedPnInterface.PNCentralInterfaceSubmodule.PnIoSendClockFactor;

                    if (sendCF == -1L)
                        sendCF = 32L;
                }

                // The AdvancedOptions composite is read only to learn whether it exists. Its value
                // is discarded; the access code alone picks the navigation root, falling back to
                // ParameterAdvancedOptionsMenu.
                var accessCode = new AttributeAccessCode();
                typedPnInterface.ConfigObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("AdvancedOptions", accessCode, null);
                var locationNavPath = string.Format("{0}.{1}.{2}",
                                                                accessCode.IsOkay ? "AdvancedOptions" : "ParameterAdvancedOptionsMenu",
                                                                "sec_RealtimeSettingsHeader",
                                                                "sec_RealtimeOptionsHeaderIrt");

                var navigator = GeneralUtilities.GetLocationNavigator(
                  controllerInterfaceSubmodule, "LogicalNet",
                  locationNavPath, string.Empty);

                // The maximum depends on the resolved send clock factor and the sync domain. The
                // configured total is simply RT plus IRT bandwidth as passed in by the caller.
                long maxIoCyclicBandwidth = Utility.GetMaxIoCyclicBandwidth(sendCF, syncDomain);
                long ioCyclicBandwidth = rtBandwidth + irtBandwidth;
                // Converted only for logging. Example: a total of 1500000 becomes 1.5 and is
                // logged as "1.500" through the invariant format below.
                var bandWidthVal = (Convert.ToSingle(ioCyclicBandwidth)) / 1000000.0f;

                string loggingData1, loggingData2, loggingData3, loggingData4, loggingData5;
                // The device logging data and the bandwidth value are sent to SendClockEventSource
                // on every call, whether or not a limit is exceeded afterwards.
                SendClockEventSource.Logger.GetDeviceLoggingData(controllerInterfaceSubmodule.CoreObject, out loggingData1, out loggingData2, out loggingData3, out loggingData4, out loggingData5);
                SendClockEventSource.Logger.GetBandWidthValue(bandWidthVal.ToString("0.000", CultureInfo.InvariantCulture), loggingData3, loggingData1, loggingData4, loggingData2, loggingData5);

                // Exceeding the displayed maximum logs once and returns, so the comparison with
                // the sync domain's possible bandwidth runs only when the first check passes. At
                // most one bandwidth message is produced.
                if (ioCyclicBandwidth > maxIoCyclicBandwidth)
                {
                    checkData.Log(controllerInterfaceSubmodule, "DomainManagementFeedback", "CC_ERROR_MAX_DISPLAYED_VS_CALCULATED_CYCLIC_BW",
                     new MessageCellParameters(navigator, new object[] { typedPnInterface.Name }), "PnMaxIoCyclicBandwidth");
                    checkData.SetReturnCode(controllerInterfaceSubmodule, ActionReturnCode.Failed);
                    return;
                }


                // The second limit comes from the sync domain's AcfSyncDomain, looked up by name,
                // and compares the same total against MaxPossibleBandwidthForCyclic.
                var acfSyncDomain = syncDomain.AcfManager.GetAcfByName("AcfSyncDomain") as AcfSyncDomain;
                if (ioCyclicBandwidth > acfSyncDomain.MaxPossibleBandwidthForCyclic)
                {
                    checkData.Log(controllerInterfaceSubmodule, "DomainManagementFeedback", "CC_ERROR_MAX_CALCULATED_VS_POSSIBLE_CYCLIC_BW",
                    new MessageCellParameters(navigator, new object[] { typedPnInterface.Name }), "PnMaxIoCyclicBandwidth");
                    checkData.SetReturnCode(controllerInterfaceSubmodule, ActionReturnCode.Failed);
                }
            }
        }



        /// <summary>
        /// Checks for the setting AllowOverwriteNOI- Applies to IE GP Module V3.3 or higher; 
        /// Error if the following settings have not been made.
        /// AllowOverwriteNOI is activated
        /// IO data exchange without MMC is not activated
        /// </summary>
        /// <param name="controllerInterfaceSubmodule">controller interface submodule</param>
        /// <param name="checkData">check data</param>
        /// <param name="feedbackServiceId">the current feedback service ID</param>
        internal static void ConsistencyCheck_AllowOverwriteActivated_IoExchangedWithoutMMCNotActivated(IConfigBase controllerInterfaceSubmodule, ICheckConsistencyMethodData checkData, String feedbackServiceId)
        {
            // Unlike most checks here, null arguments throw ArgumentNullException instead of
            // returning silently.
            if (null == controllerInterfaceSubmodule) throw new ArgumentNullException("controllerInterfaceSubmodule");
            if (null == checkData) throw new ArgumentNullException("checkData");

            using (var typedPnInterface = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNInterface>(controllerInterfaceSubmodule.CoreObject, controllerInterfaceSubmodule.HwcnBasicsFacade))
            {
               var pnMmcIodata = typedPnInterface.PNCentralInterfaceSubmodule.PnIoExchangeWithoutMMC;

                // The error fires only for the combination AllowOverwriteNoI active and
                // PnIoExchangeWithoutMMC equal to 0. Any non-zero exchange setting, or overwrite
                // inactive, passes.
                if (typedPnInterface.PNCentralInterfaceSubmodule.PnAllowOverwriteNoIActive && pnMmcIodata == 0)
                {
                    var accessCode = new AttributeAccessCode();
                    typedPnInterface.ConfigObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("AdvancedOptions", accessCode, null);
                    var locationNavPath = string.Format("{0}.{1}",
                                                                    accessCode.IsOkay ? "AdvancedOptions" : "ParameterAdvancedOptionsMenu",
                                                                    "sec_InterfaceOptionsHeader");

                    var navigator = GeneralUtilities.GetLocationNavigator(
                      controllerInterfaceSubmodule, "LogicalNet",
                      locationNavPath, string.Empty);

                    // The message parameter is "container\interface", built from the interface
                    // container name and the typed interface name.
                    var param = new object[] { typedPnInterface.InterfaceContainer.Name + "\\" + typedPnInterface.Name };

                    checkData.SetReturnCode(controllerInterfaceSubmodule, ActionReturnCode.Failed);
                    checkData.Log(controllerInterfaceSubmodule, feedbackServiceId, "CC_ALLOW_OVERWRITE_NOI_ACTIVATED_DEVICE_REPLACEMENT_WITHOUT_MMC_NOT_ACTIVATED",
                        new MessageCellParameters(navigator, param), "PnIoExchangeWithoutMMC");
                }
            }
        }


        /// <summary>
        /// Checks whether load limitation is activated, if yes error CC_ERROR_LOAD_LIMITATION_DEACTIVATED_WITH_PNIO is displayed.        
        /// </summary>
        /// <param name="controllerInterfaceSubmodule">controller interface submodule</param>
        /// <param name="checkData">check data</param>
        /// <param name="feedbackServiceId">feedback service Id</param>
        internal static void ConsistencyCheck_FeedInLoadLimitation(IConfigBase controllerInterfaceSubmodule, ICheckConsistencyMethodData checkData, string feedbackServiceId)
        {
            // A null controller returns silently. The error needs three conditions: feed-in load
            // limitation supported, not activated, and central IO communication present on the
            // interface.
            if (null == controllerInterfaceSubmodule) return;

            using (var typedPnInterface = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNInterface>(controllerInterfaceSubmodule.CoreObject, controllerInterfaceSubmodule.HwcnBasicsFacade))
            {
                // Interfaces without load-limitation support are never reported, whatever the
                // activation attribute holds.
                if (typedPnInterface.PnNRTFeedInLoadLimitationSupported == false)
                    return;

                var currentPnNRFeedInLoadLimitationActivated = typedPnInterface.PnNRTFeedInLoadLimitationActivated;

                // Deactivated load limitation is tolerated when
                // Utility.HasCentralInterfaceIoCommunication reports no IO communication.
                // Otherwise CC_ERROR_LOAD_LIMITATION_DEACTIVATED_WITH_PNIO is logged with the same
                // navigation choice as the overwrite check above.
                if (currentPnNRFeedInLoadLimitationActivated == false)
                {
                    if (Utility.HasCentralInterfaceIoCommunication(controllerInterfaceSubmodule))
                    {
                        var accessCode = new AttributeAccessCode();
                        typedPnInterface.ConfigObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("AdvancedOptions", accessCode, null);
                        var locationNavPath = string.Format("{0}.{1}",
                                                                        accessCode.IsOkay ? "AdvancedOptions" : "ParameterAdvancedOptionsMenu",
                                                                        "sec_InterfaceOptionsHeader");

                        var navigator = GeneralUtilities.GetLocationNavigator(
                          controllerInterfaceSubmodule, "LogicalNet",
                          locationNavPath, string.Empty);

                        var param = new object[] { typedPnInterface.InterfaceContainer.Name + "\\" + typedPnInterface.Name };

                        checkData.SetReturnCode(controllerInterfaceSubmodule, ActionReturnCode.Failed);
                        checkData.Log(controllerInterfaceSubmodule, feedbackServiceId, "CC_ERROR_LOAD_LIMITATION_DEACTIVATED_WITH_PNIO",
                            new MessageCellParameters(navigator, param), "PnNRTFeedInLoadLimitationActivated");
                    }
                }
            }
        }

        /// <summary>
        /// general consistency check of controller -> online tests shows more devices connected, but logger or checker consider less devices connected.
        /// </summary>
        /// <param name="controllerInterfaceSubmodule">IO controller interface submodule</param>
        /// <param name="checkData">check data</param>
        internal static void ConsistencyCheck_CentralDataLengthSubmoduleLength(IConfigBase controllerInterfaceSubmodule, ICheckConsistencyMethodData checkData, IFeedbackContext feedbackContext, string defaultFeedbackServiceId)
        {
            if (null == controllerInterfaceSubmodule) return;
            Action<ICheckConsistencyMethodData, IConfigObject, IConfigBase> checkMaxNoIrFrameData;
            Utility.VgaCorrector vgaCorrector;
            Utility.MessageLogger logger;
            // InitOperations provides three things: the logger used for every later message, the
            // per-device frame check and the CR/RR corrector. If it returns false, none of the
            // checks in this method run.
            if (!Utility.InitOperations(controllerInterfaceSubmodule, checkData, feedbackContext, defaultFeedbackServiceId, out logger, out checkMaxNoIrFrameData, out vgaCorrector))
            {
                return;
            }
            using (var typedPnInterface = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNInterface>(
                controllerInterfaceSubmodule.CoreObject, controllerInterfaceSubmodule.HwcnBasicsFacade))
            {
                //Check maximum K4 allocation
                ConsistencyCheck_CentralK4_R1(controllerInterfaceSubmodule, checkData, logger);
                // The device-count and MRPD checks run before any counting, and log independently
                // of the counters built below.
                CheckMRDPDevicesMaxLength(controllerInterfaceSubmodule, logger);

                var ioSubmoduleCount = 0;
                var proxyCount = 0;
                // One ParamObjectRefreshSlcInput accumulates input and output frame lengths and
                // PIP sizes and counts for the whole controller. Every device adds to it, and
                // CheckCopyTime reads its totals at the end.
                ParamObjectRefreshSlcInput paramObjectRefreshSlcInput = ParamObjectRefreshSlcInput.CreateParamObjectRefreshSlcInput(true, controllerInterfaceSubmodule.HwcnBasicsFacade);
                // The controller's own local virtual submodules are counted first. They are called
                // with no data-length limit (0) and no scope, so every one is counted.
                CheckVirtualSubmodules(controllerInterfaceSubmodule, ref ioSubmoduleCount, paramObjectRefreshSlcInput, ref proxyCount, true, logger, 0, null);

                var controller = NavigationUtilities.GetIOController(controllerInterfaceSubmodule.CoreObject);
                var devices = NavigationUtilities.GetIoDevicesOfIoController(controller);
                // Without a device list the method returns here, so the shared RTC, submodule
                // count, data length and copy time checks below are all skipped.
                if (null == devices)
                {
                    return;
                }
                var crCount = 0;
                var rrCount = 0;
                var maxCrCount = 2; //for system redundancy, could be set as module attribute in future
                var maxRrCount = 2; //for system redundancy, could be set as module attribute in future

                // The controller's shared device assignment support is read once and reused for
                // every device, both for the cache entry and for the head module case.
                var sharedDeviceAssignmentSupported = typedPnInterface.PNCentralInterfaceSubmodule.PnIoSharedDeviceAssignmentSupp;

                // Collects distinct DFP group numbers across all devices. After the loop each
                // distinct group adds one RTC3 provider and one consumer resource, instead of one
                // per device.
                var dfpPackIdList = new List<uint>();

                // Check limites for device submodules
                var validationErrors = new List<Utility.SubmoduleSizeError>();

                var numberOfSlaves = 0;
                var redLevelCount = 0;
                var vga = typedPnInterface.PNCentralInterfaceSubmodule.HasPnIoMaxVgaAddress;
                Dictionary<string, ParamObjectRefreshSlcInput> dictionaryOfParamObjectRefreshSlcInput = null;

                // "FrameLengthColl" may hold frame lengths precomputed per device. When it is a
                // Dictionary keyed by device Id string, those values replace address computation
                // for the matching devices.
                var frameLengthsCollection = checkData.Arguments["FrameLengthColl"];
                var preConfiguredAPIs = controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnIoMaxSharedRTC1Provider", new AttributeAccessCode(), -1);
                var preConfiguredAPIc = controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnIoMaxSharedRTC1Consumer", new AttributeAccessCode(), -1);
                var preConfiguredAPISRTx = controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnIoMaxSharedRTCxProvider", new AttributeAccessCode(), -1);
                var preConfiguredAPICRTx = controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnIoMaxSharedRTCxConsumer", new AttributeAccessCode(), -1);
                var preConfiguredAPIS3 = controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnIoMaxSharedRTC3Provider", new AttributeAccessCode(), -1);
                var preConfiguredAPIC3 = controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnIoMaxSharedRTC3Consumer", new AttributeAccessCode(), -1);

                // Each shared RTC limit defaults to -1 when the attribute is missing. Counting
                // shared RTC resources per device is done only when at least one of the six limits
                // is present.
                var checkSharedRtc = (preConfiguredAPIs != -1) || (preConfiguredAPIc != -1) || (preConfiguredAPIS3 != -1) || (preConfiguredAPIC3 != -1) || (preConfiguredAPISRTx != -1) || (preConfiguredAPICRTx != -1);

                int countOfRtc1ProviderCRs = 0;
                int countOfRtc1ConsumerCRs = 0;
                int countOfRtcxProviderCRs = 0;
                int countOfRtcxConsumerCRs = 0;
                int countOfRtc3ProviderCRs = 0;
                int countOfRtc3ConsumerCRs = 0;

                if (frameLengthsCollection != null)
                {
                    dictionaryOfParamObjectRefreshSlcInput = frameLengthsCollection as Dictionary<string, ParamObjectRefreshSlcInput>;
                }

                foreach (var device in devices)
                {
                    var hasFrameLengths = false;
                    var typedDevice = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectIODevice>(device, controllerInterfaceSubmodule.HwcnBasicsFacade);

                    using (typedDevice)
                    {
                        var deviceInterface = controllerInterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(device);
                        var parentDeviceInterface = deviceInterface.LinkAccess.ParentObject;

                        ParamObjectRefreshSlcInput paramObjForSenderList = null;

                        //cached shared device assignment for online scenario
                        var cacheService = parentDeviceInterface.ConfigObject.HwcnBasicsFacade.CacheService;
                        // The controller's support flag is cached under the device interface
                        // parent's id. An existing entry is never overwritten, so the first
                        // controller that checks a given device defines the cached value.
                        if (null != cacheService)
                        {
                            if (!cacheService.Contains(parentDeviceInterface.CoreObject.Id, "CtrlSharedDeviceAssignmentSupp"))
                            {
                                cacheService.SaveData<bool>(parentDeviceInterface.CoreObject.Id, "CtrlSharedDeviceAssignmentSupp", sharedDeviceAssignmentSupported);
                            }
                        }

                        // A device found in the precomputed dictionary sets hasFrameLengths. Its
                        // stored lengths are then added after the module loop and its address
                        // lengths are not recomputed.
                        if (dictionaryOfParamObjectRefreshSlcInput != null)
                        {
                            if (dictionaryOfParamObjectRefreshSlcInput.TryGetValue(device.Id.ToString(), out paramObjForSenderList))
                            {
                                hasFrameLengths = true;
                            }
                        }

                        // Devices with any sync role other than NONE count as sync slaves. Devices
                        // whose first redundancy level is non-zero count as redundant, and both
                        // counts go to Utility.CheckSyncSlaveNumber.
                        if (typedDevice.PnIrtSyncRole != PnMcfRedundancyRole.NONE)
                        {
                            numberOfSlaves++;
                        }

                        // The same redundancy level list is later passed to
                        // CountSharedRtcResources, where a non-zero first level doubles the RTCx
                        // and RTC3 counts for ConnectOnce devices.
                        var redLevelsOfDevice = PnAttributeUtility.GetDeviceRedundancyLevelsOfInterface(parentDeviceInterface);

                        if (redLevelsOfDevice.Count > 0 && redLevelsOfDevice[0] != 0)
                        {
                            redLevelCount++;
                        }

                        // The per-device frame check from InitOperations runs for every device,
                        // before the device is counted.
                        checkMaxNoIrFrameData(checkData, deviceInterface, parentDeviceInterface);

                        var deviceItem = parentDeviceInterface.CoreObject.GetLinkedObject(DeviceItemData.Container);

                        // CPU and CP devices contribute their virtual submodules instead of real
                        // modules, checked against the controller's maximum submodule data length.
                        if (null != deviceItem && (DeviceItemType.IsCpu(deviceItem) || DeviceItemType.IsCp(deviceItem)))
                        {
                            ICoreObject scope = null;
                            
                            // For shared-I-device-capable interfaces the scope is this
                            // controller's interface. Only virtual submodules assigned to it are
                            // counted, so a submodule shared with another controller is not
                            // counted twice.
                            var sid  = DomainObjectFactorySID.FromInterfaceSubmodule(parentDeviceInterface).IsSharedIDeviceCapable;
                            if (sid)
                            {
                                scope = controllerInterfaceSubmodule.CoreObject;
                            }
                            
                            CheckVirtualSubmodules(parentDeviceInterface, ref ioSubmoduleCount, paramObjectRefreshSlcInput, ref proxyCount
                                    , false, logger, typedPnInterface.PNCentralInterfaceSubmodule.PnIoMaxDeviceSubmoduleDataLength, scope);
                        }
                        else
                        {
                            // Shared device support is read from the head module's device item,
                            // not from the interface, and only when the controller supports shared
                            // device assignment. In all other cases it is false.
                            var isSupported = false;
                            if (sharedDeviceAssignmentSupported && DeviceItemType.IsHeadmodule(deviceItem))
                            {
                                //Get PNIoSharedDeviceSupported from IO-Device
                                //since SharedDeviceSupported is false in Central Interface Submodule of IODevice
                                CoreAttributeAccess.GetAttributeFast<bool>(deviceItem, "PnIoSharedDeviceSupported",
                                        typeof(IPersistentExpandoData), out isSupported, false, true);
                                paramObjectRefreshSlcInput.SharedDeviceSupported = isSupported;
                            }

                            // The flag is reset for every device, so a true value from one head
                            // module does not carry over to the next device that shares the
                            // accumulator.
                            paramObjectRefreshSlcInput.SharedDeviceSupported = isSupported;

                            var dfpSenderList = PnNavigationUtility.GetModulesFromInterfaceSubmodule(parentDeviceInterface.CoreObject, null);
                            var noParameterization = parentDeviceInterface.AttributeAccess.GetAnyAttribute<bool>("PnParameterizationDisallowed", new AttributeAccessCode(), false);

                            // IOXS bytes are discarded from the length computation when the device
                            // interface does not require them.
                            paramObjectRefreshSlcInput.DiscardIOXS = !Utility.GetIOXSRequired(parentDeviceInterface);
                            foreach (var dfpSender in dfpSenderList)
                            {
                                // Null entries and modules that exist only as ES objects are
                                // skipped. They add neither address lengths nor submodule counts.
                                if (null == dfpSender)
                                    continue;

                                if (Utility.ModuleIsEsObjectOnly(dfpSender))
                                    continue;

                                var locationSubMod = Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities.GetDevice(controllerInterfaceSubmodule.ConfigObject.CoreObject);

                                // Address lengths are added only when no precomputed frame lengths
                                // exist for this device; otherwise the cached totals are added
                                // once after the loop.
                                if (!hasFrameLengths)
                                {
                                    // Get the highest AddrWidth and AddrLength for I/O Modules
                                    Utility.GetAddressLengthOfDeviceItem(
                                      dfpSender,
                                      paramObjectRefreshSlcInput, 1, 1, locationSubMod, null, null);
                                }

                                // Submodule counting runs in both cases. It adds to
                                // ioSubmoduleCount and proxyCount and appends an entry to
                                // validationErrors for each submodule whose data length exceeds
                                // PnIoMaxDeviceSubmoduleDataLength.
                                Utility.GetSubmoduleCountOfDeviceItem(dfpSender, ref ioSubmoduleCount, ref proxyCount, isSupported, true
                                                          , locationSubMod, validationErrors
                                                          , typedPnInterface.PNCentralInterfaceSubmodule.PnIoMaxDeviceSubmoduleDataLength, noParameterization);
                            }

                            // The cached lengths are added once per device, and the dictionary
                            // helper merges the PIP size and count tables of the cached object
                            // into the shared accumulator.
                            if (hasFrameLengths)
                            {
                                paramObjectRefreshSlcInput.InputGrossFrameLength += paramObjForSenderList.InputGrossFrameLength;
                                paramObjectRefreshSlcInput.InputNetFrameLength += paramObjForSenderList.InputNetFrameLength;
                                paramObjectRefreshSlcInput.OutputGrossFrameLength += paramObjForSenderList.OutputGrossFrameLength;
                                paramObjectRefreshSlcInput.OutputNetFrameLength += paramObjForSenderList.OutputNetFrameLength;

                                Utility.AddDictionaryContent(paramObjForSenderList.SizePIPInput, paramObjectRefreshSlcInput.SizePIPInput);
                                Utility.AddDictionaryContent(paramObjForSenderList.SizePIPOutput, paramObjectRefreshSlcInput.SizePIPOutput);
                                Utility.AddDictionaryContent(paramObjForSenderList.CountPIPInput, paramObjectRefreshSlcInput.CountPIPInput);
                                Utility.AddDictionaryContent(paramObjForSenderList.CountPIPOutput, paramObjectRefreshSlcInput.CountPIPOutput);
                            }

                            //get attribut value of additional subslots.
                            //this we have to do because of special submodules like the s68 with variable subslot count

                            var addSubModuleAttr = parentDeviceInterface.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                            // The device interface may report extra submodules through the
                            // "AddSpecialSubmodules" method. The count is added only when the call
                            // succeeds and the argument is non-null.
                            addSubModuleAttr.Name = "AddSpecialSubmodules";

                            if (parentDeviceInterface.BaseActions.CallMethod(addSubModuleAttr) && addSubModuleAttr.Arguments["AdditionalSubmodules"] != null)
                            {
                                ioSubmoduleCount += (int)addSubModuleAttr.Arguments["AdditionalSubmodules"];
                            }
                        }

                        // The corrector updates crCount and rrCount for this device, bounded by
                        // maxCrCount and maxRrCount of 2, and uses the controller's VGA flag.
                        vgaCorrector(controllerInterfaceSubmodule, checkData, ref crCount, ref rrCount, maxCrCount, maxRrCount, vga, parentDeviceInterface);

                        // Shared RTC counters are advanced only when a limit exists. This is also
                        // the only place dfpPackIdList gets filled, so the list stays empty
                        // otherwise.
                        if (checkSharedRtc)
                        {
                            CountSharedRtcResources(deviceInterface, typedDevice, parentDeviceInterface, controllerInterfaceSubmodule, redLevelsOfDevice, dfpPackIdList,
                                ref countOfRtc1ProviderCRs, ref countOfRtc1ConsumerCRs, ref countOfRtc3ProviderCRs, ref countOfRtc3ConsumerCRs,
                                ref countOfRtcxProviderCRs, ref countOfRtcxConsumerCRs);
                        }
                    }
                }//foreach (var device in devices)

                // Example: three devices in DFP groups 1, 1 and 2 leave the list as {1, 2}, which
                // adds 2 to both RTC3 counters. When checkSharedRtc is false, the list is empty
                // and nothing is added.
                countOfRtc3ProviderCRs += dfpPackIdList.Count;
                countOfRtc3ConsumerCRs += dfpPackIdList.Count;

                //Check Shared RTCx resources
                if (checkSharedRtc)
                {
                    // With direct data exchange, the CCDX resources of the controller are added to
                    // the RTC3 and RTCx counters before the limits are compared.
                    if (PnDxUtility.ExistsDirectDataExchange(checkData.ConfigObject))
                    {
                        PnDxUtility.GetCcdxSharedRtcResourceCount(controllerInterfaceSubmodule, ref countOfRtc3ProviderCRs, ref countOfRtc3ConsumerCRs,
                            ref countOfRtcxProviderCRs, ref countOfRtcxConsumerCRs);
                    }

                    var containerObject = NavigationUtilities.GetContainer(controllerInterfaceSubmodule); //to get the name of the Systemstation
                    var nameOfSystemstation = containerObject.AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), string.Empty);
                    // The message parameter is "station\interface", where the station name comes
                    // from the controller interface's container.
                    var locationPath = nameOfSystemstation + "\\" + controllerInterfaceSubmodule.CoreObject.GetName() ;

                    // A limit of -1, meaning the attribute is missing, disables its comparison.
                    // Example: PnIoMaxSharedRTC1Provider 4 and 5 counted provider CRs logs the
                    // RTC1 provider error with 5, the path and 4. Each of the six limits is
                    // compared on its own.
                    if ((preConfiguredAPIs >= 0) && (countOfRtc1ProviderCRs > preConfiguredAPIs))
                    {
                        logger(controllerInterfaceSubmodule, "CC_PNCONTROLLER_ERROR_MAX_SHARED_RTC1_PROVIDER"
                            , "sec_General", new object[] { countOfRtc1ProviderCRs, locationPath, preConfiguredAPIs }
                            , ActionReturnCode.Failed, "LogicalNet");
                    }

                    if ((preConfiguredAPIc >= 0) && (countOfRtc1ConsumerCRs > preConfiguredAPIc))
                    {
                        logger(controllerInterfaceSubmodule, "CC_PNCONTROLLER_ERROR_MAX_SHARED_RTC1_CONSUMER"
                            , "sec_General", new object[] { countOfRtc1ConsumerCRs, locationPath, preConfiguredAPIc }
                            , ActionReturnCode.Failed, "LogicalNet");
                    }

                    if ((preConfiguredAPIS3 >= 0) && (countOfRtc3ProviderCRs > preConfiguredAPIS3))
                    {
                        logger(controllerInterfaceSubmodule, "CC_PNCONTROLLER_ERROR_MAX_SHARED_RTC3_PROVIDER"
                            , "sec_General", new object[] { countOfRtc3ProviderCRs, locationPath, preConfiguredAPIS3 }
                            , ActionReturnCode.Failed, "LogicalNet");
                    }

                    if ((preConfiguredAPIC3 >= 0) && (countOfRtc3ConsumerCRs > preConfiguredAPIC3))
                    {
                        logger(controllerInterfaceSubmodule, "CC_PNCONTROLLER_ERROR_MAX_SHARED_RTC3_CONSUMER"
                            , "sec_General", new object[] { countOfRtc3ConsumerCRs, locationPath, preConfiguredAPIC3 }
                            , ActionReturnCode.Failed, "LogicalNet");
                    }

                    if ((preConfiguredAPISRTx >= 0) && (countOfRtcxProviderCRs > preConfiguredAPISRTx))
                    {
                        logger(controllerInterfaceSubmodule, "CC_PNCONTROLLER_ERROR_MAX_SHARED_RTCX_PROVIDER"
                            , "sec_General", new object[] { countOfRtcxProviderCRs, locationPath, preConfiguredAPISRTx }
                            , ActionReturnCode.Failed, "LogicalNet");
                    }

                    if ((preConfiguredAPICRTx >= 0) && (countOfRtcxConsumerCRs > preConfiguredAPICRTx))
                    {
                        logger(controllerInterfaceSubmodule, "CC_PNCONTROLLER_ERROR_MAX_SHARED_RTCX_CONSUMER"
                            , "sec_General", new object[] { countOfRtcxConsumerCRs, locationPath, preConfiguredAPICRTx }
                            , ActionReturnCode.Failed, "LogicalNet");
                    }
                }

                // The module count in "CompleteCountDistributedModules" grows only when it is
                // still 0 or the controller has no redundant partner, so the second controller of
                // a redundant pair does not add its devices again.
                if (checkData != null)
                {
                    var parent = NavigationUtilities.GetParent(controllerInterfaceSubmodule.CoreObject);
                    // The argument must already hold an int, because the cast fails otherwise.
                    // Example: 0 stored, 10 submodules and 1 proxy give 11.
                    var localSubmodulesCount = (int)checkData.Arguments["CompleteCountDistributedModules"];
                    if (localSubmodulesCount == 0 || HSystemBasics.GetRedundantPartner(parent) == null)
                    {
                        checkData.Arguments["CompleteCountDistributedModules"] = localSubmodulesCount + ioSubmoduleCount + proxyCount;
                    }
                }

                // counting the prefixed bytes for the direct data exchange scenario.


                var dxExists = PnDxUtility.ExistsDirectDataExchange(controllerInterfaceSubmodule.CoreObject);
                // The DX status-byte lengths are counted only when direct data exchange exists and
                // the controller demands the CCDX consistency check. Otherwise both extra byte
                // counts stay 0.
                var isLengthCheckRequired = controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnCcdxConsistencyCheckRequired", new AttributeAccessCode(), false);

                long countOfBytesForTransmittingStatusbyteAsDxReceiver = 0;
                long countOfBytesForTransmittingStatusbyteAsDxSender = 0;

                bool isSenderOrReceiverSender = PnDxUtility.IsSenderOrReceiverInterfaceSubmodule(controllerInterfaceSubmodule.CoreObject, false);
                bool isSenderOrReceiverReceiver = PnDxUtility.IsSenderOrReceiverInterfaceSubmodule(controllerInterfaceSubmodule.CoreObject, true);

                // As a sender the controller adds the frame lengths of all receiving virtual DX
                // devices to the input side. As a receiver it adds the lengths of frames with
                // direction 1 to the output side.
                if (dxExists && isLengthCheckRequired)
                {
                    if (isSenderOrReceiverSender)
                    {
                        countOfBytesForTransmittingStatusbyteAsDxReceiver = CountReceiverVirtualDevicesFrameDataLength(controllerInterfaceSubmodule);
                    }

                    if (isSenderOrReceiverReceiver)
                    {
                        foreach (var frameData in PnDxUtility.GetPnFrameDataList(controllerInterfaceSubmodule, null, false, false))
                        {
                            if (frameData.FrameDirection == 1)
                                countOfBytesForTransmittingStatusbyteAsDxSender += frameData.DataLength;
                        }
                    }
                }
                
                var listOfRR = new List<int> { crCount, rrCount };
                // The lists pair CR and RR counts with net input and output lengths including DX
                // status bytes. LogAddressesErrors compares them against the controller limits.
                var listOfCr = new List<long> { paramObjectRefreshSlcInput.InputNetFrameLength + countOfBytesForTransmittingStatusbyteAsDxReceiver, paramObjectRefreshSlcInput.OutputNetFrameLength + countOfBytesForTransmittingStatusbyteAsDxSender };

                Utility.CheckSyncSlaveNumber(controllerInterfaceSubmodule, logger, numberOfSlaves, redLevelCount);

                // The sync slave check runs on the line above; this line reports the CR/RR and
                // address length violations of the totals built above.
                Utility.LogAddressesErrors(listOfRR, listOfCr, logger, controllerInterfaceSubmodule);

                // remove profinet submodules overhead for RTUname
                var type = Subtype.Get(controllerInterfaceSubmodule.ConfigObject);
                // Proxy submodules count toward the submodule limit only for subtypes with
                // System1500 set. For a missing subtype, or any other subtype, the proxies are
                // dropped from the total.
                if (type == null || type.System1500 == false)
                    proxyCount = 0;

                // Check PN controller of PROFINET IO submodule count
                var accessCode = new AttributeAccessCode();

                // The 8192 default applies only when the attribute is missing, and then IsOkay is
                // false and no comparison runs. A limit is enforced only when the controller
                // defines it.
                var maxDeviceSubmodules = controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnIoMaxDeviceSubmodules", accessCode, 8192);

                if (accessCode.IsOkay && (maxDeviceSubmodules < ioSubmoduleCount + proxyCount))
                {
                    var paramsForMax = new object[] { maxDeviceSubmodules, ioSubmoduleCount + proxyCount - maxDeviceSubmodules };

                    // The second parameter is the excess. Example: limit 8192 and 8195 counted
                    // submodules give an excess of 3 and the plural message; an excess of 1
                    // selects the singular key.
                    var cn_to_log = ((int)paramsForMax[1] > 1) ? "CC_PNCONTROLLER_ERROR_MAX_SUBMODULECOUNT" : "CC_PNCONTROLLER_ERROR_MAX_SUBMODULECOUNT_SINGULAR";

                    logger(controllerInterfaceSubmodule, cn_to_log
                        , "sec_General", paramsForMax
                        , ActionReturnCode.Failed, "LogicalNet");
                }

                // Check submodule length
                if (validationErrors.Count > 0)
                {
                    var nameAccessCode = new AttributeAccessCode();
                    // Each oversized submodule collected during counting is logged on its own
                    // config object with the limit, its name and its actual size. GetNew gives
                    // each name lookup a fresh access code.
                    foreach (var submoduleSize in validationErrors)
                    {
                        var refConfigObject = controllerInterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(submoduleSize.Submodule);
                        var name = refConfigObject.AttributeAccess.GetAnyAttribute<string>("Name", nameAccessCode.GetNew(), string.Empty);

                        logger(refConfigObject, "CC_PNCONTROLLER_ERROR_MAX_SUBMODULEDATALENGTH", "sec_General", new object[] { typedPnInterface.PNCentralInterfaceSubmodule.PnIoMaxDeviceSubmoduleDataLength, name, submoduleSize.Size },
                          ActionReturnCode.Failed, "LogicalNet");
                    }
                }

                // Check CopyTime
                var ioSystem = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(controllerInterfaceSubmodule);

                var syncDomain = NavigationUtilities.GetSyncDomainOfInterface(controllerInterfaceSubmodule);

                // The copy time check needs both a sync domain and an IO system for the controller
                // interface; without either it is skipped.
                if (null != syncDomain && null != ioSystem)
                {
                    CheckCopyTime(controllerInterfaceSubmodule, logger, paramObjectRefreshSlcInput, ioSystem);
                }
            }
        }

        /// <summary>
        /// general consistency check of controller -> online tests shows wrong frameclass, but logger or checker do not consider this.
        /// </summary>
        /// <param name="controllerInterfaceSubmodule">IO controller interface submodule</param>
        /// <param name="checkData">check data</param>
        internal static void ConsistencyCheck_FrameClassRestrictions(IConfigBase controllerInterfaceSubmodule, ICheckConsistencyMethodData checkData, string feedbackServiceId)
        {
            var accessCode = new AttributeAccessCode();

            var supportedFrameClassArr = new List<PnIoFrameClass>();
            // The enumerated composite lists the controller's supported frame classes, each child
            // value being converted to a byte. When the attribute is missing, the list stays
            // empty, so every device limited to one of the two classes below is reported.
            var supportedFrameClasses = controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(Xdd + "PnIoSuppFrameClass" + Enumerated, accessCode, null);

            if (accessCode.IsOkay)
            {
                var supportedFrameClassList = supportedFrameClasses.Children;

                foreach (var item in supportedFrameClassList)
                {
                    supportedFrameClassArr.Add((PnIoFrameClass)Convert.ToByte(item.Value));
                }
            }

            // Only devices whose current frame class is FrameClass11 or FrameClass12Plug2_0 are
            // examined. An empty device list ends the method before the loop.
            var devicesOfController = NavigationUtilities.GetDevicesOfController(controllerInterfaceSubmodule);

            if (devicesOfController.Count == 0)
                return;

            foreach (IConfigObject currentDevice in devicesOfController)
            {
                var frameClassOfDevice = Utility.GetFrameClassOfDevice(currentDevice.ConfigObject);

                // A device restricted to FrameClass11 needs a controller that lists FrameClass11.
                // A device restricted to FrameClass12Plug2_0 needs FrameClass12Plug2_0. A device
                // that supports neither of the two produces no message.
                if (frameClassOfDevice == PnIoFrameClass.FrameClass11 || frameClassOfDevice == PnIoFrameClass.FrameClass12Plug2_0)
                {
                    var supportedFrameClassOfDevice = Utility.GetSupportedFrameClassesOfDevice(currentDevice.ConfigObject);

                    // A device that supports both classes, or that passes one of the checks below,
                    // is skipped with continue. Devices after it in the list are still checked.
                    if (supportedFrameClassOfDevice.Contains(PnIoFrameClass.FrameClass11) && supportedFrameClassOfDevice.Contains(PnIoFrameClass.FrameClass12Plug2_0))
                        continue;

                    //1. centrally:  only RT frame classes
                    //2. device:     IRT frame class
                    //1. centrally:    only IRT frame class
                    //2. device:        RT frame classes
                    if (supportedFrameClassOfDevice.Contains(PnIoFrameClass.FrameClass11) && !supportedFrameClassOfDevice.Contains(PnIoFrameClass.FrameClass12Plug2_0))
                    {
                        // The failing case logs the controller name, central interface name,
                        // device name and device interface name. The Failed code goes to the
                        // controller interface, not to the device.
                        if (!supportedFrameClassArr.Contains(PnIoFrameClass.FrameClass11))
                        {
                            var controllerName = AttributeUtilities.GetName(controllerInterfaceSubmodule.LinkAccess.ParentObject);
                            var centralInterfaceName = controllerInterfaceSubmodule.CoreObject.GetName();
                            var deviceName = AttributeUtilities.GetName(currentDevice.LinkAccess.ParentObject);
                            var deviceInterfaceName = currentDevice.AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), string.Empty);

                            var paramsFrameClassException = new object[] { controllerName, centralInterfaceName, deviceName, deviceInterfaceName };
                            checkData.Log(controllerInterfaceSubmodule, feedbackServiceId, "CC_Error_Frame_ID_Band_Mismatch_For_RTC1_Devices",
                                                                new MessageCellParameters((ILocationNavigator)null, paramsFrameClassException), null);
                            checkData.SetReturnCode(controllerInterfaceSubmodule, ActionReturnCode.Failed);
                        }
                        else
                            continue;
                    }

                    // Mirror of the case above for FrameClass12Plug2_0-only devices. It logs the
                    // same message key, so the message text does not say which of the two classes
                    // was missing.
                    if (!supportedFrameClassOfDevice.Contains(PnIoFrameClass.FrameClass11) && supportedFrameClassOfDevice.Contains(PnIoFrameClass.FrameClass12Plug2_0))
                    {
                        if (!supportedFrameClassArr.Contains(PnIoFrameClass.FrameClass12Plug2_0))
                        {
                            var controllerName = AttributeUtilities.GetName(controllerInterfaceSubmodule.LinkAccess.ParentObject);
                            var centralInterfaceName = controllerInterfaceSubmodule.CoreObject.GetName();
                            var deviceName = AttributeUtilities.GetName(currentDevice.LinkAccess.ParentObject);
                            var deviceInterfaceName = currentDevice.AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), string.Empty);

                            var paramsFrameClassException = new object[] { controllerName, centralInterfaceName, deviceName, deviceInterfaceName };
                            checkData.Log(controllerInterfaceSubmodule, feedbackServiceId, "CC_Error_Frame_ID_Band_Mismatch_For_RTC1_Devices",
                                                                new MessageCellParameters((ILocationNavigator)null, paramsFrameClassException), null);
                            checkData.SetReturnCode(controllerInterfaceSubmodule, ActionReturnCode.Failed);
                        }
                        else
                            continue;
                    }
                }
            }
        }


        /// <summary>
        /// Connected device and controller must have at least on supported service protocol in common.
        /// </summary>
        /// <param name="data">w/r check data, referencing "this" instance device</param>
        /// <param name="feedbackServiceId">target ServiceId</param>
        internal static void ConsistencyCheck_CommunicationProtocol(ICheckConsistencyMethodData data, string feedbackServiceId)
        {
            // Called for a device interface. A device without a controller is not checked.
            var deviceInterface = data.ConfigObject;
            var controllerInterface = NavigationUtilities.GetControllerOfDevice(deviceInterface);
            if (null == controllerInterface) return;

            // The IRsiIplessCommunication service is resolved through the working context and
            // returns the enabled service protocols of each interface.
            var ipless = controllerInterface.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IRsiIplessCommunication>();
            var controllerSupportedProtocols = ipless.GetEnabledServiceProtocols(controllerInterface.CoreObject);
            var deviceSupportedProtocls = ipless.GetEnabledServiceProtocols(deviceInterface.CoreObject);

            // The message parameters are the name of the device interface's parent and the
            // controller interface name. An empty protocol set on either side always fails the
            // intersection.
            var paramsFrameClassException = new object[] { deviceInterface.CoreObject.GetParent().GetName(), controllerInterface.CoreObject.GetName() };

            //Are there any service protocols in common?
            if (!controllerSupportedProtocols.Intersect(deviceSupportedProtocls).Any())
            {
                data.Log(deviceInterface, feedbackServiceId, "CC_ERROR_NO_COMMON_COMMUNICATION_PROTOCOL", new MessageCellParameters((ILocationNavigator)null, paramsFrameClassException), null);
                data.SetReturnCode(deviceInterface, ActionReturnCode.Failed);
            }
        }

        /// <summary>
        /// Returns false when the device interface is not a proxy (PnIsProxy, default false).
        /// Otherwise it returns true, after adding one to all four counters for each frame that has
        /// a non-zero ProxyNumber and FrameDirection 0. Frames are looked up in the controller's
        /// frame dictionary under the hash code of the IO controller's Id. A missing dictionary
        /// returns true with the counters unchanged.
        /// </summary>
        private static bool GetProxySlaveRtcSharedResources(
            ITypedModelObjectIOConnector typedIODevice, IConfigBase controllerInterfaceSubmodule,
            ref int countOfInputRtc1CRs, ref int countOfOutputRtc1CRs,
            ref int countOfInputRtcxCRs, ref int countOfOutputRtcxCRs)
        {
            var characterOfTheInterface = typedIODevice.PNInterface.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnIsProxy", new AttributeAccessCode(), false);

            if (!characterOfTheInterface)
            {
                return false;
            }

            var dictionatyForPnFrames = AttributeUtilities.GetPnFrameList(controllerInterfaceSubmodule);

            if (null == dictionatyForPnFrames)
                return true;
            // The dictionary key is the hash code of the IO controller's Id, not the Id itself, so
            // the key must be built the same way wherever the dictionary is filled.
            var controllerKey = NavigationUtilities.GetIOController(controllerInterfaceSubmodule.CoreObject).Id.GetHashCode();
            List<IPnFrameData> frameCollection;

            if (dictionatyForPnFrames.TryGetValue(controllerKey, out frameCollection))
            {
                foreach (var frame in frameCollection)
                {
                    // Frames with ProxyNumber 0 or a direction other than 0 are ignored. Each
                    // counted frame adds one to the RTC1 and RTCx counters of both directions.
                    if (frame.ProxyNumber != 0)
                    {
                        // proxy stations
                        if (frame.FrameDirection == 0)
                        {
                            countOfInputRtc1CRs += 1;
                            countOfOutputRtc1CRs += 1;

                            // For the shared I_O-Device RTCx resource is determined by calculation formula for RTC3 resource.
                            countOfInputRtcxCRs += 1;
                            countOfOutputRtcxCRs += 1;
                        }
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// fill in the shared RTC resource counters based on the controller and device readonly attributes.
        /// </summary>
        /// <param name="device">the device.</param>
        /// <param name="typedIODevice">the typed model object of the device.</param>
        /// <param name="deviceInterface">the device interface</param>
        /// <param name="controllerInterfaceSubmodule">the controller interface submodule</param>
        /// <param name="redLevelsOfDevice">redundancy levels of the device</param>
        /// <param name="dfpPackList">collected DFP group numbers</param>
        /// <param name="countOfRtc1ProviderCRs">summation for rtc1 provider crs</param>
        /// <param name="countOfRtc1ConsumerCRs">summation for rtc1 consumer crs</param>
        /// <param name="countOfRtc3ProviderCRs">summation for rtc3 provider crs</param>
        /// <param name="countOfRtc3ConsumerCRs">summation for rtc3 consumer crs</param>
        /// <param name="countOfRtcxProviderCRs">summation for rtcx provider crs</param>
        /// <param name="countOfRtcxConsumerCRs">summation for rtcx consumer crs</param>
        private static void CountSharedRtcResources(IConfigObject device, ITypedModelObjectIOConnector typedIODevice,
                                                    IConfigObject deviceInterface, IConfigBase controllerInterfaceSubmodule,
                                                    List<uint> redLevelsOfDevice, List<uint> dfpPackList,
                                                    ref int countOfRtc1ProviderCRs, ref int countOfRtc1ConsumerCRs,
                                                    ref int countOfRtc3ProviderCRs, ref int countOfRtc3ConsumerCRs,
                                                    ref int countOfRtcxProviderCRs, ref int countOfRtcxConsumerCRs)
        {
            // The frame list includes the controller interface as context. Frames with direction 1
            // are counted as consumers, all others as providers.
            var frameList = NavigationUtilities.GetPnFrameDataListOfIODevice(device, true, controllerInterfaceSubmodule);

            int maxCountOfRtc1Consumer = 0, maxCountOfRtc1Provider = 0;
            // The parameter order maps input frames to maxCountOfRtc1Provider and output frames to
            // maxCountOfRtc1Consumer.
            GetInputOutputCrCounts(frameList, ref maxCountOfRtc1Provider, ref maxCountOfRtc1Consumer);

            // Calculate Shared RTCx and RTC3 resources.
            // Note:  For Proxy station, RTC3/RTCx resource are calculated separately.
            if (typedIODevice.PnIrtSyncRole == PnMcfRedundancyRole.NONE)
            {
                // Devices without a sync role count their frames once toward RTC1 and once toward
                // RTCx, and add no RTC3 resources.
                countOfRtc1ProviderCRs += maxCountOfRtc1Provider;
                countOfRtc1ConsumerCRs += maxCountOfRtc1Consumer;

                countOfRtcxProviderCRs += maxCountOfRtc1Provider;
                countOfRtcxConsumerCRs += maxCountOfRtc1Consumer;
            }

            // The supported startup modes decide between the simple IRT device case and the
            // redundancy-capable case.
            var supportedArStartupModes = Utility.GetSupportedIrtArStartupModes(deviceInterface);

            if (typedIODevice.PnIrtSyncRole != PnMcfRedundancyRole.NONE)
            {
                // An IRT device without ConnectOnce counts as one RTC1 CR per direction, one RTC3
                // CR or a DFP group entry, and two RTCx CRs per direction.
                if (!supportedArStartupModes.Contains(PnIrtArStartupMode.ConnectOnce))
                {
                    // Simple Device
                    countOfRtc1ProviderCRs++;
                    countOfRtc1ConsumerCRs++;
                    CountRtc3ProviderandConsumerCRs(controllerInterfaceSubmodule, deviceInterface, dfpPackList, ref countOfRtc3ProviderCRs, ref countOfRtc3ConsumerCRs);
                    countOfRtcxProviderCRs += 2;
                    countOfRtcxConsumerCRs += 2;
                }
                else if (supportedArStartupModes.Contains(PnIrtArStartupMode.ConnectOnce))
                {
                    // IRT Device supports redundancy
                    countOfRtcxProviderCRs += maxCountOfRtc1Provider;
                    // With ConnectOnce, RTCx and RTC3 grow by the frame counts. Example: 2
                    // provider frames, 1 consumer frame, no DFP group and a non-zero first
                    // redundancy level give RTCx +4/+2 and RTC3 +4/+2.
                    countOfRtcxConsumerCRs += maxCountOfRtc1Consumer;
                    CountRtc3ProviderandConsumerCRs(controllerInterfaceSubmodule, deviceInterface, dfpPackList, ref countOfRtc3ProviderCRs, ref countOfRtc3ConsumerCRs
                                                  , maxCountOfRtc1Provider, maxCountOfRtc1Consumer);

                    // The first redundancy level being non-zero repeats the addition once,
                    // counting resources for the redundant connection as well.
                    if (redLevelsOfDevice.Count > 0 && redLevelsOfDevice[0] != 0)
                    {
                        countOfRtcxProviderCRs += maxCountOfRtc1Provider;
                        countOfRtcxConsumerCRs += maxCountOfRtc1Consumer;

                        CountRtc3ProviderandConsumerCRs(controllerInterfaceSubmodule, deviceInterface, dfpPackList, ref countOfRtc3ProviderCRs, ref countOfRtc3ConsumerCRs
                                                      , maxCountOfRtc1Provider, maxCountOfRtc1Consumer);
                    }
                }
            }
        }

        /// <summary>
        /// Counts the input and output frames of the frame data list.
        /// </summary>
        /// <param name="listOfFrames">IPnFrameData.</param>
        /// <param name="countOfInputRtc1CRs">count of input frames.</param>
        /// <param name="countOfOutputRtc1CRs">count of output frames.</param>
        private static void GetInputOutputCrCounts(List<IPnFrameData> listOfFrames, ref int countOfInputRtc1CRs, ref int countOfOutputRtc1CRs)
        {
            // A null list leaves both counters unchanged. The counters are incremented, not
            // overwritten, so callers start them at 0.
            if (null == listOfFrames)
                return;

            foreach (var frame in listOfFrames)
            {
                // Only direction 1 counts as output; any other direction value, not just 0, counts
                // as input.
                if (frame.FrameDirection == 1)
                {
                    countOfOutputRtc1CRs++;
                }
                else
                {
                    countOfInputRtc1CRs++;
                }
            }
        }


        /// <summary>
        /// Device-count check: the limit PnIoMaxDevices falls back to 4096 and is used even when
        /// the attribute is missing. Configured stations are the sum of PnStationNumbers over all
        /// devices, and the larger of the two counts goes to Utility.CountLocalVirtualDevices.
        /// </summary>
        private static void ConsistencyCheck_CentralK4(IConfigBase controllerInterfaceSubmodule, IMethodData checkData, Utility.MessageLogger logger)
        {
            var accessCode = new AttributeAccessCode();

            var maxDevices = controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnIoMaxDevices", accessCode, 4096);

            // Only a negative limit skips the check. Because of the default, a controller without
            // the attribute is checked against 4096.
            if (maxDevices >= 0)
            {
                var configuredStations = 0;

                var devices = NavigationUtilities.GetIoDevicesOfIoController(NavigationUtilities.GetIOController(controllerInterfaceSubmodule.CoreObject));

                foreach (var device in devices)
                {
                    using (var typedDevice = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectIOConnector>(device, controllerInterfaceSubmodule.HwcnBasicsFacade))
                    {
                        // A device can own several station numbers, so configuredStations can
                        // exceed the device count.
                        configuredStations += typedDevice.PnStationNumbers.Count();
                    }
                }

                var compatibilityMode = controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnCcdxConsistencyCheckRequired", new AttributeAccessCode(), false);

                var isDirectDataExchange = PnDxUtility.ExistsDirectDataExchange(controllerInterfaceSubmodule);

                var statusbyteVirtualStationOffset = 0;

                // try configuration with compatibility mode ( =: Activate consistency check of iDev/CCDX )
                if ((compatibilityMode) && (isDirectDataExchange))
                {
                    // In compatibility mode with direct data exchange, the number of virtual DX
                    // devices raises the "CountProfinetStations" argument, which must already hold
                    // an int.
                    statusbyteVirtualStationOffset = PnDxUtility.GetVirtualDxDevices(controllerInterfaceSubmodule.CoreObject).Count;
                    checkData.Arguments["CountProfinetStations"] = (int)checkData.Arguments["CountProfinetStations"] + statusbyteVirtualStationOffset;
                }

                // Example: 5 devices, 2 virtual DX devices and 6 configured stations give max(7,
                // 6) = 7.
                var cnMaxStationNumberForR0 = Math.Max(devices.Count + statusbyteVirtualStationOffset, configuredStations);

                Utility.CountLocalVirtualDevices(controllerInterfaceSubmodule, checkData, logger, accessCode, maxDevices, cnMaxStationNumberForR0);
             }
        }

        /// <summary>
        /// Newer device-count check: the limit must be present (IsOkay), and counting and logging
        /// are delegated to PnIOMaxDevicesConsistencyChecker with a factory and a message logger
        /// wrapping the caller's logger.
        /// </summary>
        private static void ConsistencyCheck_CentralK4_R1(IConfigBase controllerInterfaceSubmodule, IMethodData checkData, Utility.MessageLogger logger)
        {
            var accessCode = new AttributeAccessCode();

            var maxDevices = controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnIoMaxDevices", accessCode, 4096);

            // A missing PnIoMaxDevices attribute or a negative value skips the check entirely,
            // unlike ConsistencyCheck_CentralK4, which then uses 4096.
            if (maxDevices >= 0 && accessCode.IsOkay)
            {
                var devices = NavigationUtilities.GetIoDevicesOfIoController(NavigationUtilities.GetIOController(controllerInterfaceSubmodule.CoreObject));

                //New K4 check V2
                var factory = new IOController.ConsistencyCheck.PNIOMaxDevices.DeviceCounterFactory();

                var inputDto = new IOController.ConsistencyCheck.PNIOMaxDevices.DeviceCounterDto(controllerInterfaceSubmodule, checkData, devices);

                var messageLogger = new IOController.ConsistencyCheck.PNIOMaxDevices.MessageLogger(logger, controllerInterfaceSubmodule);
                var checker = new IOController.ConsistencyCheck.PNIOMaxDevices.PnIOMaxDevicesConsistencyChecker(factory, messageLogger, maxDevices);

                // The checker runs only when the subtype test on the interface's subtype returns
                // false. Its result is not used here; any messages go through the wrapped logger.
                if (!Utility.IsSimotion(Utility.GetSubtypeFromInterfaceSubmodule(controllerInterfaceSubmodule)))
                    checker.IsConsistent(inputDto);
            }
        }

        #region Update time handling

        /// <summary>
        /// Returns one update time per possible reduction ratio of the device's first frame data,
        /// in the order of PossibleReductionRatios. Example: ratios 1, 2 and 4 with SendClockFactor
        /// 32 give 1.0, 2.0 and 4.0. Without frame data the list is empty.
        /// </summary>
        internal static List<float> GetPossibleUpdateTimes(IConfigBase ioDeviceObject)
        {
          // get IO-device scf data
          List<float> currPossibleUpdateTimes = new List<float>();
          IPnFrameData frameData = GetSlcFrameDataOfIODEvice(ioDeviceObject);
          if (null != frameData)
          {
            foreach (long FactorIterator in frameData.PossibleReductionRatios)
            {
              // The ratio is multiplied by the send clock factor as long before the float
              // conversion, so large integers are formed exactly before scaling.
              float possibleUpdateTime = 0.03125f * Convert.ToSingle(FactorIterator * frameData.SendClockFactor);
              currPossibleUpdateTimes.Add(possibleUpdateTime);
            }
          }

          return currPossibleUpdateTimes;
        }

        /// <summary>
        /// Returns sorted update times from the union of power-of-two and non-power-of-two ratios,
        /// times the device send clock, keeping only those at or above the lowest possible update
        /// time. Duplicate ratios are removed by the union.
        /// </summary>
        internal static List<float> GetSupportedUpdateTimes(IConfigBase ioDeviceObject)
        {
            var currPossibleUpdateTimes = new List<float>();
            var frameData = GetSlcFrameDataOfIODEvice(ioDeviceObject);

            var accessCode = new AttributeAccessCode();
            // PnIoMinFrameIntFactor is read from the parent of the device object, defaulting to 32
            // when missing.
            var minFrameIntFactor = ioDeviceObject.LinkAccess.ParentObject.AttributeAccess.GetAnyAttribute<int>("PnIoMinFrameIntFactor", accessCode, 32);

            if (frameData != null)
            {
                float deviceSendclock = frameData.SendClockFactor * 0.03125f;

                var controllerScf = GetControllerScf(ioDeviceObject.ConfigObject.CoreObject, ioDeviceObject.ConfigObject.HwcnBasicsFacade);

                // Example: SendClockFactor 32 gives a device send clock of 1.0. Ratios {1, 2, 4}
                // union {3} sort to 1, 2, 3, 4; with a min factor of 32 and a controller factor of
                // 64 the lowest time is 2, leaving 2.0, 3.0 and 4.0.
                var lowestUpdateTime = DetermineLowestPossibleUpdateTime(minFrameIntFactor, controllerScf);

                // The ratios are sorted before scaling, so the result is ascending; the where
                // clause only drops leading entries.
                currPossibleUpdateTimes = (from rr in frameData.SuppRRPow.Union(frameData.SuppRRNonPow).OrderBy(x => x).ToList()
                                           select (rr * deviceSendclock) into ut
                                           where ut >= lowestUpdateTime  
                                           select ut).ToList();
            }

            return currPossibleUpdateTimes;
        }

        /// <summary>
        /// The larger of the two factors is scaled by 0.03125 and truncated to long. Example:
        /// max(32, 40) = 40 gives 1.25, truncated to 1, so an update time of 1.0 passes the filter.
        /// </summary>
        private static long DetermineLowestPossibleUpdateTime(long minFrameInterval, long controllerSendclockFactor)
        {
            return (long)(0.03125f * Math.Max(minFrameInterval, controllerSendclockFactor));
        }

        /// <summary>
        /// Returns 0 when the device has no controller, so the minimum frame interval alone
        /// decides; a controller without the attribute yields 32.
        /// </summary>
        private static long GetControllerScf(ICoreObject ioDevice, IHwcnBasicsFacade facade)
        {
            var ctrlInterface = NavigationUtilities.GetControllerOfDevice(ioDevice, facade);

            return ctrlInterface != null ? ctrlInterface.GetConfigObject().AttributeAccess.GetAnyAttribute<long>("PnIoSendClockFactor", new AttributeAccessCode(), 32L) : 0;
        }
        #endregion //Update time handling

        #region Frame data

        /// <summary>
        /// Returns the first entry of the device's frame data list, or null when the list is
        /// missing or empty.
        /// </summary>
        [Obsolete("IN V15 IT WILL BE REMOVED BECAUSE OF MULTI AR. USE GetSlcFrameDataOfIODEvice INSTEAD")]
        internal static IPnFrameData GetSlcFrameData(IConfigBase interfaceSubmodule)
        {
            var pnFrameDatas = NavigationUtilities.GetPnFrameDataListOfDevice(interfaceSubmodule.ConfigObject, false);

            if (null != pnFrameDatas && pnFrameDatas.Count > 0)
            {
                return pnFrameDatas[0];
            }

            return null;
        }

        /// <summary>
        /// Callers in this class use only the first frame data returned here, even when the device
        /// has more than one frame. Null means no frame data.
        /// </summary>
        internal static IPnFrameData GetSlcFrameDataOfIODEvice(IConfigBase ioDeviceObject)
        {
            var pnFrameData = NavigationUtilities.GetPnFrameDataListOfIODevice(ioDeviceObject, false, null);

            if (null != pnFrameData && pnFrameData.Count > 0)
            {
                return pnFrameData[0];
            }

            return null;
        }

        /// <summary>
        /// check the frame data count.
        /// bound by max of scalable controller for each IO device.
        /// </summary>
        /// <param name="interfaceSubmodule">the interface submodule whose frame should be checked.</param>
        /// <param name="acfSyncDomain">the sync domain</param>
        /// <param name="data">the method data to send messages.</param>
        /// <param name="isControllerInterface">indicate whether is controller interface.</param>
        internal static void CheckMaxNoIrFrameData(IConfigBase interfaceSubmodule, IAcfSyncDomain acfSyncDomain, ICheckConsistencyMethodData data, bool isControllerInterface)
        {
            // It has to be a counter only for 'ir frames'
            var accessCode = new AttributeAccessCode();
            // If a device is configured for precise forwarding there is no restriction for MaxNoIrFrameData.
            bool isPrecise = 2u == interfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnIrtForwardingMode", accessCode, 0u);
            // A PnIrtForwardingMode of 2 ends the check without counting. Any other value, or a
            // missing attribute (default 0), runs it against PnIrtMaxNoIrFrameData, which defaults
            // to 128.
            if(isPrecise)
            {
                return;
            }

            // get the allowed max count.
            int cnMaxNoIrFrames = interfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnIrtMaxNoIrFrameData", accessCode.GetNew(), 128);

            // check with regard to the calculation date of the configuration.
            List<ICytatoOutputFrame> frameBlocks = acfSyncDomain.GetSDB2008FrameBlocks(interfaceSubmodule);

            // When there are fewer frame blocks than the limit, the qualifying blocks cannot
            // exceed it either, so the count is skipped.
            if (frameBlocks.Count < cnMaxNoIrFrames)
                return;

            // Only blocks with a non-zero RxPort that are not local (Local other than 1) are
            // counted. Example: limit 128 and 129 such blocks trigger the error on the 129th
            // block.
            int currentIrFramesCount = 0;

            foreach (var slaveBlock in frameBlocks)
            {
                // is slave block and is not local ?
                if ((slaveBlock.RxPort != 0) && (slaveBlock.Local != 1))
                {
                    // The error is logged once, at the first block over the limit, and the method
                    // returns, so the message does not repeat per extra block.
                    if (++currentIrFramesCount > cnMaxNoIrFrames)
                    {
                        // log the wrong tag
                        var paramsCheck = new object[] { AttributeUtilities.GetSubmoduleNameWithContainer(interfaceSubmodule), cnMaxNoIrFrames };
                        
                        string actualNavDest;

                        // For a controller interface the navigation root depends on whether
                        // AdvancedOptions exists; device interfaces always point to
                        // AdvancedOptions.
                        if (isControllerInterface)
                        {
                            interfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("AdvancedOptions", accessCode.GetNew(), null);
                            actualNavDest = accessCode.IsOkay ? "AdvancedOptions" : "ParameterAdvancedOptionsMenu";
                        }
                        else
                        {
                            actualNavDest = "AdvancedOptions";
                        }

                        // The message names the submodule with its container and the limit. It
                        // uses the fixed "PnFunctionsInterfaceSubmodulesFeedback" service id
                        // rather than a caller-provided one.
                        data.Log(interfaceSubmodule, "PnFunctionsInterfaceSubmodulesFeedback", "CC_ERROR_MAXNOIRFRAMEDATA_EXCEEDED", new MessageCellParameters((ILocationNavigator)null, paramsCheck), actualNavDest);

                        data.SetReturnCode(interfaceSubmodule, ActionReturnCode.Failed);

                        return;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Checks if the controller and central interface of the device support/use same PnPdevModelCompatibility and throw a message if it is not the case.
        /// </summary>
        /// <param name="controllerInterfaceSubmodule">IO Controller interface</param>
        /// <param name="deviceInterfaceSubmodule">IO Device interface</param>
        /// <param name="source">Refconfigobject to access Eng-System State / GUI</param>
        /// <param name="coreText">Text</param>
        /// <param name="caption">Caption</param>
        /// <returns>Returns false if central and interface do not support PNPdevModelCompatibility. Returns true otherwise.</returns>
        internal static bool CheckPDEVModelCompatibility(IConfigBase controllerInterfaceSubmodule, IConfigBase deviceInterfaceSubmodule, IConfigBase source, string coreText, string caption)
        {
            // A null argument returns false without any message.
            if (null == deviceInterfaceSubmodule || null == controllerInterfaceSubmodule)
                return false;
            AttributeAccessCode accessCode = new AttributeAccessCode();
            // A non-zero PnPdevSupportedModel on the controller, or a device without
            // PnIoSubmoduleModelSupp, is accepted with true.
            if (controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnPdevSupportedModel", accessCode, 0) != 0)
                return true;

            accessCode.Reset();
            if (!(bool)deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoSubmoduleModelSupp", accessCode, false))
                return true;

            // When the masked engineering system state is non-zero, the method returns false
            // without showing the box, so only the remaining state shows the warning to the user.
            if (((uint)source.HwcnBasicsFacade.EngineeringSystemState & 0x7F) != 0)
                return false;

            // Shows a modal warning with the OK button, resolving text and caption as
            // MultiLanguageString resources of the PNFunctions type, then returns false.
            Siemens.Automation.UI.Controls.MessageBox.Show(
              new MultiLanguageString(coreText, typeof(Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions)).ToString(),
              null,
              new MultiLanguageString(caption, typeof(Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions)).ToString(),
              Siemens.Automation.UI.Controls.MessageBoxButtons.OK,
              Siemens.Automation.UI.Controls.MessageBoxIcon.Warning,
              System.Windows.Forms.MessageBoxDefaultButton.Button1);

            return false;
        }

        /// <summary>
        /// Checks if the device interface submodule is system loop back or not
        /// Returns true if not system loopback
        /// </summary>
        /// <param name="controllerInterfaceSubmodule">Controller interface submodule</param>
        /// <param name="deviceInterfaceSubmodule">Device interface submdule</param>
        /// <returns>True-No system loopback</returns>
        internal static bool ValidateAgainstIOSystemLoopback(IConfigBase controllerInterfaceSubmodule, IConfigBase deviceInterfaceSubmodule)
        {
            // A null argument returns false, so callers treat missing objects like a loopback.
            if (null == deviceInterfaceSubmodule || null == controllerInterfaceSubmodule)
                return false;

            //if both controller and device are present in same ioStation and not idevice -> loop back
            var deviceInterface = NavigationUtilities.GetDevice(deviceInterfaceSubmodule);
            var controllerDevice = NavigationUtilities.GetDevice(controllerInterfaceSubmodule);
            // A loopback means controller and device belong to the same device object and the
            // device interface is not an IDevice. If either device lookup yields null, the method
            // returns true.
            if (null != deviceInterface && null != controllerDevice && !deviceInterfaceSubmodule.IsIDevice() && deviceInterface.CoreObject.Id == controllerDevice.CoreObject.Id)
                return false;

            return true;
        }

        /// <summary>
        /// Checks the counting of profinet slots above the device limitation
        /// </summary>
        /// <param name="interfaceSubmodule">IO Device or IO Controller interface submodule</param>
        /// <param name="subModuleCount">Count of configured submodules</param>
        /// <param name="paramObjectRefreshSlcInput">Param Object to fetch parameter for SLC check</param>
        /// <param name="proxyCount">The Count of Proxy stations</param>
        /// <param name="isLocal">whether the virtual device is local</param>
        /// <param name="logger">An error logger function</param>
        /// <param name="pnIoMaxDeviceSubmoduleDataLength">Central interface submodule maximum submodule data length attribute</param>
        /// <param name="scope">PLC the virtual submodules must be assigned to, or null for all</param>
        private static void CheckVirtualSubmodules(IConfigBase interfaceSubmodule, ref int subModuleCount,
                ParamObjectRefreshSlcInput paramObjectRefreshSlcInput, ref int proxyCount, bool isLocal, Utility.MessageLogger logger, int pnIoMaxDeviceSubmoduleDataLength = 0, ICoreObject scope = null)
        {
            // Counts the virtual submodules of the interface's virtual I-device and adds their
            // byte lengths and PIP sizes to the accumulator. Each oversized one is logged, and one
            // proxy is added when more than one virtual submodule exists.
            var dxDevice = NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, isLocal);
            bool dxDeviceIsNull = null == dxDevice;

            bool addDevSubmodulesIO = false;
            var virtualSubmoduleList = NavigationUtilities.GetVirtualSubmodules(dxDevice);
            // The CCDX helper may add to subModuleCount itself. Its result together with a missing
            // DX device ends the method, so nothing is counted twice in that case.
            addDevSubmodulesIO = PnDxUtility.CheckCCDXVirtualSubmodules(virtualSubmoduleList, interfaceSubmodule, ref subModuleCount);

            // Entries that are not IConfigBase are counted, but they get no length or PIP
            // handling, because the loop below skips them.
            if (dxDeviceIsNull && addDevSubmodulesIO)
                return;

            // Only virtual submodules in scope are counted. Scope also limits the length and PIP
            // totals.
            subModuleCount += virtualSubmoduleList.Count(v => !(v is IConfigBase) || IsInScope(((IConfigBase)v).CoreObject, scope));

            foreach (var virtualContainer in virtualSubmoduleList)
            {
                // Out-of-scope submodules are skipped here, matching the count above, so their
                // lengths and PIP sizes do not reach the accumulator.
                var currentVirtualSubmodule = virtualContainer as IConfigBase;
                if (null != currentVirtualSubmodule)
                {
                    if (!IsInScope(currentVirtualSubmodule.CoreObject, scope)) continue;

                    IPropertyContainer parentObjectTyped;
                    IPropertyContainer parentObjectTyped1;
                    bool deviceUsesLegacyDataLength;
                    // The two address objects supply the PIP numbers: the first for the input
                    // side, the second for the output side.
                    Utility.GetAddressObjectsOfModule(currentVirtualSubmodule.CoreObject, out parentObjectTyped, out parentObjectTyped1, out deviceUsesLegacyDataLength);

                    // The byte length is compared with the controller limit only when a limit
                    // above 0 is passed. The local call for the controller itself passes 0.
                    var currentValueLength = IDeviceUtility.GetByteLength(currentVirtualSubmodule);

                    if (pnIoMaxDeviceSubmoduleDataLength > 0 && currentValueLength > pnIoMaxDeviceSubmoduleDataLength)
                    {
                        var nameAccessCode = new AttributeAccessCode();
                        var name = currentVirtualSubmodule.AttributeAccess.GetAnyAttribute<string>("Name", nameAccessCode, string.Empty);
                        logger(currentVirtualSubmodule, "CC_PNCONTROLLER_ERROR_MAX_SUBMODULEDATALENGTH"
                            , "sec_General", new object[] { pnIoMaxDeviceSubmoduleDataLength, name, currentValueLength }
                            , ActionReturnCode.Failed, "LogicalNet");
                    }

                    var ioType = IDeviceUtility.GetIOType(currentVirtualSubmodule);

                    // fallBackValue holds the input PIP number from the first address object and
                    // fallbackValue the output PIP number from the second. The two names differ
                    // only in the case of one letter.
                    Object fallBackValue = null;
                    Object fallbackValue = null;

                    if (null != parentObjectTyped)
                    {
                        fallBackValue = parentObjectTyped.GetProcessImagePartNumber(0);
                    }

                    if (null != parentObjectTyped1)
                    {
                        fallbackValue = parentObjectTyped1.GetProcessImagePartNumber(0);
                    }

                    // Input and output lengths each add to both the gross and the net total, and
                    // to the PIP size table only when a PIP number was found. Other IO types add
                    // no lengths.
                    if (ioType == IoType.Input)
                    {
                        paramObjectRefreshSlcInput.InputGrossFrameLength += currentValueLength;
                        paramObjectRefreshSlcInput.InputNetFrameLength += currentValueLength;

                        if (null != fallBackValue)
                        {
                            Utility.AddPipValue(fallBackValue, paramObjectRefreshSlcInput.SizePIPInput, currentValueLength);
                        }
                    }
                    else if (ioType == IoType.Output)
                    {
                        paramObjectRefreshSlcInput.OutputGrossFrameLength += currentValueLength;
                        paramObjectRefreshSlcInput.OutputNetFrameLength += currentValueLength;

                        if (null != fallbackValue)
                        {
                            Utility.AddPipValue(fallbackValue, paramObjectRefreshSlcInput.SizePIPOutput, currentValueLength);
                        }
                    }
                }
            }

            // The proxy count grows by one per interface, not per submodule, and uses the full
            // list count, not the in-scope count. Example: three virtual submodules add 1.
            if (virtualSubmoduleList.Count > 1)
                proxyCount += 1;
        }

        private static bool IsInScope(ICoreObject virtualSubmodule, ICoreObject scope)
        {
            // A null scope accepts every submodule; otherwise the integrated shared device service
            // must report the submodule as assigned to the scope.
            return scope == null || IntegratedSharedIAndIoDeviceService.IsAssignedToPlc(virtualSubmodule, scope);
        }
        
        /// <summary>
        /// Checks whether delay time is greater than isochronous inputs of an OB
        /// </summary>
        /// <param name="controllerInterfaceSubmodule">IO Controller interface submodule</param>
        /// <param name="logger">An error logger function</param>
        /// <param name="paramObjectRefreshSlcInput">Param Object to fetch parameter for SLC check</param>
        /// <param name="ioSystem">IO system that contains the PIP</param>
        private static void CheckCopyTime(IConfigBase controllerInterfaceSubmodule, Utility.MessageLogger logger, ParamObjectRefreshSlcInput paramObjectRefreshSlcInput, IConfigObject ioSystem)
        {
            // check for isochronous PIPs of only those IO systems which are present.
            if (PnIsochronUtilities.GetAssignedPIPs(ioSystem).Count == 0)
                return;

            // Before this point the IO system must have assigned isochronous PIPs, otherwise the
            // method returns.
            var accessCode = new AttributeAccessCode();

            var cnDPCPU = NavigationUtilities.GetContainer(controllerInterfaceSubmodule);
            IList<int> pips = new List<int>();
            var delayTime = 0;

            // The IO system's PositionNumber selects which isochronous OB's delay time applies. A
            // missing attribute yields 0.
            var positionNumberOfMasterSystem = ioSystem.AttributeAccess.GetAnyAttribute<int>("PositionNumber", accessCode.GetNew(), 0);

            var accessCodeOb61 = accessCode.GetNew();
            var masterSystemOb61 = cnDPCPU.AttributeAccess.GetAnyAttribute<uint>("DPMasterSystemIdOB61", accessCodeOb61, 0);

            // When the container has DPMasterSystemIdOB61, PIPs come from GetIsochronousOBPIPs,
            // and the delay time is taken from the first OB61 to OB64 whose master system id
            // matches the position. No match leaves the delay at 0.
            if (accessCodeOb61.IsOkay)
            {
                pips = PnIsochronUtilities.GetIsochronousOBPIPs(cnDPCPU);

                var masterSystemOb62 = cnDPCPU.AttributeAccess.GetAnyAttribute<uint>("DPMasterSystemIdOB62", accessCode.GetNew(), 0);
                var masterSystemOb63 = cnDPCPU.AttributeAccess.GetAnyAttribute<uint>("DPMasterSystemIdOB63", accessCode.GetNew(), 0);
                var masterSystemOb64 = cnDPCPU.AttributeAccess.GetAnyAttribute<uint>("DPMasterSystemIdOB64", accessCode.GetNew(), 0);

                // check for which master-system this check is for and then use the corresponding delay time
                if (positionNumberOfMasterSystem == masterSystemOb61)
                    delayTime = cnDPCPU.AttributeAccess.GetAnyAttribute<int>("DelayTimeOB61", accessCode.GetNew(), 0);
                else if (positionNumberOfMasterSystem == masterSystemOb62)
                    delayTime = cnDPCPU.AttributeAccess.GetAnyAttribute<int>("DelayTimeOB62", accessCode.GetNew(), 0);
                else if (positionNumberOfMasterSystem == masterSystemOb63)
                    delayTime = cnDPCPU.AttributeAccess.GetAnyAttribute<int>("DelayTimeOB63", accessCode.GetNew(), 0);
                else if (positionNumberOfMasterSystem == masterSystemOb64)
                    delayTime = cnDPCPU.AttributeAccess.GetAnyAttribute<int>("DelayTimeOB64", accessCode.GetNew(), 0);
            }
            else
            {
                // Otherwise the OB manager is loaded by name and its interval and HSync OBs for
                // this CPU are filtered. If it cannot be loaded, the list is empty and the check
                // ends below.
                var obManager = cnDPCPU.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.BlockHandling.DOL.Services.HwcnSupport.OBManager") as IOBAccess;
                var obInfos = obManager?.GetAllOBsFiltered(cnDPCPU.CoreObject.GetName(), new List<OBType>() { OBType.Intervall, OBType.HSync }) ?? new List<IOBInfo>();
                foreach (var item in obInfos)
                {
                    // OBs with iso info, a Pip other than 65535 and a bus number equal to the
                    // position contribute their PIP. The delay time comes from the last matching
                    // OB.
                    if ((item.HwcnIsoInfo != null) && (item.Pip != 65535) && (item.HwcnIsoInfo.ApplicationSelectedBusNumber == positionNumberOfMasterSystem))
                    {
                        pips.Add((int)item.Pip);
                        delayTime = (int)item.HwcnIsoInfo.ApplicationSelectedDelayTime;
                    }
                }
            }

            // Without isochronous PIPs there is nothing to copy, so neither the PIP size limits
            // nor the TDC are checked.
            if (pips.Count == 0)
                return;

            // The maximum copy lengths default to 16000000 when missing. All copy-time
            // coefficients below default to 0, so a missing coefficient adds nothing.
            var tpaMaxNoOfInBytes = controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnIsoTpaMaxInCopyLen", accessCode.GetNew(), 16000000);
            var tpaMaxNoOfOutBytes = controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnIsoTpaMaxOutCopyLen", accessCode.GetNew(), 16000000);

            var copyInBase = controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnIsoCopyTimeInputBase", accessCode.GetNew(), 0);
            var copyInByte = controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnIsoCopyTimeInputByte", accessCode.GetNew(), 0);

            var copyOutBase = controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnIsoCopyTimeOutputBase", accessCode.GetNew(), 0);
            var copyOutByte = controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnIsoCopyTimeOutputByte", accessCode.GetNew(), 0);

            var provTime = controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnIsoProvisionTime", accessCode.GetNew(), 0);

            var interruptLatency = controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnIsoInterruptLatency", accessCode.GetNew(), 0);

            var copyInSubmodule = controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnIsoCopyTimeInputSubmodule", accessCode.GetNew(), 0);
            var copyOutSubmodule = controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnIsoCopyTimeOutputSubmodule", accessCode.GetNew(), 0);



            // The input and output copy times add up over all PIPs that have data in the
            // accumulator. PIPs without an entry in a size table add nothing for that direction.
            long tciResult = 0, tcoResult = 0;
            // loop through all PIPs of only those IO systems which are present.
            foreach (var pip in pips)
            {
                if (paramObjectRefreshSlcInput.SizePIPInput.ContainsKey(pip))
                {
                    // Example: input size 100, base 5, per byte 2 and 3 submodules at 4 each give
                    // 5 + 200 + 12 = 217 for that PIP.
                    tciResult += (copyInBase) + (paramObjectRefreshSlcInput.SizePIPInput[pip] * copyInByte);

                    int countInputDevSubmodulesInPip;
                    if (paramObjectRefreshSlcInput.CountPIPInput.TryGetValue(pip, out countInputDevSubmodulesInPip))
                    {
                        tciResult += countInputDevSubmodulesInPip * copyInSubmodule;
                    }

                    // Each PIP whose input size exceeds the CPU limit is logged separately with
                    // the PIP number, its size and the limit.
                    if (paramObjectRefreshSlcInput.SizePIPInput[pip] > tpaMaxNoOfInBytes)
                    {
                        logger(controllerInterfaceSubmodule, "CC_PNCONTROLLER_ERROR_CHECK_INPUT_PIP_SIZE_AGAINST_CPU_LIMIT"
                            , "sec_General", new object[] { pip, paramObjectRefreshSlcInput.SizePIPInput[pip], tpaMaxNoOfInBytes }
                            , ActionReturnCode.Failed, "LogicalNet");
                    }
                }

                if (paramObjectRefreshSlcInput.SizePIPOutput.ContainsKey(pip))
                {
                    // The output side also adds PnIsoProvisionTime once per PIP that has output
                    // data.
                    tcoResult += (copyOutBase) + (paramObjectRefreshSlcInput.SizePIPOutput[pip] * copyOutByte) + provTime;

                    int countOutputDevSubmodulesInPip;
                    if (paramObjectRefreshSlcInput.CountPIPOutput.TryGetValue(pip, out countOutputDevSubmodulesInPip))
                    {
                        tcoResult += countOutputDevSubmodulesInPip * copyOutSubmodule;
                    }

                    if (paramObjectRefreshSlcInput.SizePIPOutput[pip] > tpaMaxNoOfOutBytes)
                    {
                        logger(controllerInterfaceSubmodule, "CC_PNCONTROLLER_ERROR_CHECK_OUTPUT_PIP_SIZE_AGAINST_CPU_LIMIT"
                            , "sec_General", new object[] { pip, paramObjectRefreshSlcInput.SizePIPOutput[pip], tpaMaxNoOfOutBytes }
                            , ActionReturnCode.Failed, "LogicalNet");
                    }
                }
            }

            // The configured TDC is read before the sync domain lookup; the minimum comes from the
            // sync domain's SLC and Cytato results.
            var tdcVal = Utility.GetTDC(controllerInterfaceSubmodule.ConfigObject);
            var syncDomain = NavigationUtilities.GetSyncDomainOfInterface(controllerInterfaceSubmodule);

            var acfSyncDomain = (IAcfSyncDomain)syncDomain.AcfManager.GetSingleAcfByInterface(typeof(IAcfSyncDomain));

            // Without an IAcfSyncDomain the TDC comparison is skipped, but PIP size errors found
            // above have already been logged.
            if (null == acfSyncDomain)
                return;

            var tdcMin = acfSyncDomain.SlcAndCytatoResults.CalculatedPartIrt;

            if (cnDPCPU.IsTypeOf(DeviceData.FullName, false))
            {
                NavigationUtilities.GetCpu(controllerInterfaceSubmodule);
            }
            // Required time = max(delay + interrupt latency, calculated IRT part) + input + output
            // copy times. Example: delay 500, latency 100 and IRT part 700 give 700; with 217 and
            // 0 copy time the result is 917, so a TDC of 1000 passes.
            var result = Math.Max(delayTime + interruptLatency, tdcMin) + tciResult + tcoResult;

            if ((long)tdcVal < result)
            {
                // Both values are divided by 1000.0 for display; the comparison itself uses the
                // undivided integers.
                var paramsTDCAgainstTDCMIN = new object[] { result / 1000.0d, tdcVal / 1000.0d };
                var locationNavPath = string.Format("{0}.{1}",
                                                                        "ParameterAdvancedOptionsMenu",
                                                                         "sec_RealtimeSettingsHeader");

                logger(controllerInterfaceSubmodule, "CC_PNCONTROLLER_ERROR_CHECK_TDC_AGAINST_TDCMIN"
                            , locationNavPath, paramsTDCAgainstTDCMIN
                            , ActionReturnCode.Failed, "LogicalNet");
            }
        }

        /// <summary>
        /// Checks if the max transmissible length per device is respected for the MRPD devices and throws an error in case of failure
        /// </summary>
        /// <param name="controllerInterfaceSubmodule">IO Controller interface submodule</param>
        /// <param name="logger">An error logger function</param>
        public static void CheckMRDPDevicesMaxLength(IConfigBase controllerInterfaceSubmodule, Utility.MessageLogger logger)
        {
            // Counts devices of the controller whose first redundancy level is non-zero and
            // compares the count with PnNoOfIRTDevicesRed. The count runs only for controllers
            // whose PnIrtMrpdSupported attribute reads true.
            var accessCode = new AttributeAccessCode();
            if ((!accessCode.IsOkay)||(!controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnIrtMrpdSupported", accessCode, false)))
                return;

            var result = 0;
            // Devices with an empty redundancy level list, or a first level of 0, are not counted.
            foreach (IConfigBase device in NavigationUtilities.GetDevicesOfController(controllerInterfaceSubmodule))
            {
                var deviceRedLvl = PnAttributeUtility.GetDeviceRedundancyLevelsOfInterface(device);
                if (deviceRedLvl.Count != 0)
                {
                    if (deviceRedLvl[0] != 0u)
                    {
                        result++;
                    }
                }
            }
            // The Int32.MaxValue default can never be exceeded, and the comparison additionally
            // requires the attribute to be present.
            var max = controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnNoOfIRTDevicesRed", accessCode.GetNew(), Int32.MaxValue);
            
            // Example: limit 4 and 5 counted devices log CC_ERROR_MRPD_MAX_MRPD_DEVICES_EXCEEDED
            // with 4 and 5.
            if (accessCode.IsOkay && (result > max))
            {
                logger(controllerInterfaceSubmodule, "CC_ERROR_MRPD_MAX_MRPD_DEVICES_EXCEEDED"
                , "sec_General", new object[] { max, result }
                , ActionReturnCode.Failed, "LogicalNet");
            }
        }
        /// <summary>
        /// Checks the device interface's submodule total against PnIoNumberOfSubmodules. The total
        /// is the head submodules, including those of a redundant partner, plus the submodules of
        /// every module that is not a head module.
        /// </summary>
        internal static void ConsistencyCheck_NumberOfSubmodules(ICheckConsistencyMethodData data, string defaultFeedbackServiceId)
        {
            var configObject = data.ConfigObject;

            var accessCode = new AttributeAccessCode();

            var submoduleCountMax = configObject.AttributeAccess.GetAnyAttribute<int>("PnIoNumberOfSubmodules", accessCode, -1);

            // A missing attribute, or the value -1, disables the check.
            if (accessCode.IsOkay && submoduleCountMax != -1)
            {
                var currentSubmoduleCount = 0;

                var headModule = PnNavigationUtility.GetHeadDeviceOfInterface(configObject);

                // Head modules are counted through their sorted head submodules, which is why they
                // are skipped in the module loop below.
                currentSubmoduleCount += GetHeadSubmodulesCount(headModule);

                var devices = PnNavigationUtility.GetModulesFromInterfaceSubmodule(configObject.CoreObject, null);

                foreach (var device in devices)
                {
                    var deviceItem = device;

                    if (!DeviceItemType.IsHeadmodule(deviceItem))
                    {
                        var submodules = PnNavigationUtility.GetSubmodules(deviceItem, false);
                        currentSubmoduleCount += submodules.Count;
                    }
                }

                // Example: 3 head submodules, 3 on the partner, and modules with 4 and 2
                // submodules give 12. A limit of 10 then logs CC_Error_Too_Many_Submodules with 12
                // and 10.
                if (currentSubmoduleCount > submoduleCountMax)
                {
                    var paramsForMax = new object[] { currentSubmoduleCount, submoduleCountMax };
                    data.Log(configObject, defaultFeedbackServiceId, "CC_Error_Too_Many_Submodules", new MessageCellParameters((ILocationNavigator)null, paramsForMax), null);
                    data.SetReturnCode(configObject, ActionReturnCode.Failed);
                }
            }
        }

        private static int GetHeadSubmodulesCount(IConfigBase headModule)
        {
            // When the head module has a redundant partner, both sets of head submodules count
            // toward the same limit.
            var partner = HSystemBasics.GetRedundantPartner(headModule.CoreObject).GetConfigObject();

            if (null != partner)
            {
                return PnNavigationUtility.GetHeadSubmodulesSorted(headModule).Count()
                    + PnNavigationUtility.GetHeadSubmodulesSorted(partner).Count();
            }

            return PnNavigationUtility.GetHeadSubmodulesSorted(headModule).Count();
        }

        private static bool IsLLDPSupported(ITypedModelObjectPNInterface deviceInterface, ITypedModelObjectPNInterface controllerInterfaceSubmodule)
        {
            // A device interface without LLDP support returns false at once.
            if (deviceInterface.PnLLDPSupported)
            {
                var interconnectedInterfaces = PnNavigationUtility.GetAccessiblePortInterconnectedIterfaces(deviceInterface);
                foreach (var interfaceItem in interconnectedInterfaces)
                {
                    // Any other interface reached through accessible port interconnections that
                    // supports LLDP is enough for true. The device interface itself is excluded by
                    // comparing CoreID.
                    if ((interfaceItem.CoreID != deviceInterface.CoreID) && (interfaceItem.PnLLDPSupported))
                    {
                        return true;
                    }
                }

                // Otherwise the controller being among the interconnected interfaces also gives
                // true, even when it does not report LLDP support.
                if (interconnectedInterfaces.Contains(controllerInterfaceSubmodule))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sums the frame data length of all virtual receiver DX devices of the controller.
        /// </summary>
        /// <param name="controllerInterfaceSubmodule">the controller interface submodule</param>
        /// <returns>summation of the frame data length.</returns>
        private static long CountReceiverVirtualDevicesFrameDataLength(IConfigBase controllerInterfaceSubmodule)
        {
            // Only receiving virtual DX devices contribute, and each adds the DataLength of every
            // frame in its frame data list. Without such devices the sum is 0.
            var resultSum = 0L;

            //Step through all virutal I-/IO-Devices, with CCDX-Receiver set as direct data channel reference by the CCDX sender.
            foreach (var dxDevice in PnDxUtility.GetVirtualDxDevices(controllerInterfaceSubmodule.CoreObject))
            {
                // The receiver test uses the config object without a facade, while the frame
                // lookup below uses the controller's facade.
                if (PnDxUtility.IsVirtualDxDeviceReceiver(dxDevice.GetConfigObject()))
                {
                    var virtualDXDevice = dxDevice.GetConfigObject(controllerInterfaceSubmodule.HwcnBasicsFacade);
                    var listFrameLengthPnFrameData = PnDxUtility.GetPnFrameDataList(controllerInterfaceSubmodule, virtualDXDevice, false, false);

                    foreach (var pnFrame in listFrameLengthPnFrameData)
                    {
                        resultSum += pnFrame.DataLength;
                    }
                }
            }

            return resultSum;
        }

        /// <summary>
        /// For a controller that counts DFP groups as RTC3 resources, a device in group 1 or higher
        /// only records its group. Otherwise one RTC3 provider and one consumer CR is counted for
        /// the device.
        /// </summary>
        private static void CountRtc3ProviderandConsumerCRs(IConfigBase controllerInterfaceSubmodule, IConfigObject deviceInterface, List<uint> dfpPackList,
                                                           ref int countOfRtc3ProviderCRs, ref int countOfRtc3ConsumerCRs)
        {
            // A missing PnIrtPackgroupNumber yields 0, which fails the ≥ 1 test, so such a device
            // is counted directly.
            if (IsRTC3ResourceCalculationDependedOnDfp(controllerInterfaceSubmodule) && GetCurrentDfpGroup(deviceInterface) >= 1)
            {
                AddDfpPackIdToDfpPackList(deviceInterface, dfpPackList);
            }
            else
            {
                countOfRtc3ProviderCRs++;
                countOfRtc3ConsumerCRs++;
            }
        }

        /// <summary>
        /// Same rule as the overload above, but without DFP grouping the provider counter grows by
        /// the input frame count and the consumer counter by the output frame count.
        /// </summary>
        private static void CountRtc3ProviderandConsumerCRs(IConfigBase controllerInterfaceSubmodule, IConfigObject deviceInterface, List<uint> dfpPackList,
                                                           ref int countOfRtc3ProviderCRs, ref int countOfRtc3ConsumerCRs, int inputFrameCount, int outputFrameCount)
        {
            if (IsRTC3ResourceCalculationDependedOnDfp(controllerInterfaceSubmodule) && GetCurrentDfpGroup(deviceInterface) >= 1)
            {
                AddDfpPackIdToDfpPackList(deviceInterface, dfpPackList);
            }
            else
            {
                countOfRtc3ProviderCRs += inputFrameCount;
                countOfRtc3ConsumerCRs += outputFrameCount;
            }
        }

        /// <summary>
        /// Each group number is stored once, so several devices in the same group raise the RTC3
        /// counters only once after the device loop.
        /// </summary>
        private static void AddDfpPackIdToDfpPackList(IConfigObject deviceInterface, List<uint> dfpPackList)
        {
            if (!dfpPackList.Contains(GetCurrentDfpGroup(deviceInterface)))
            {
                dfpPackList.Add(GetCurrentDfpGroup(deviceInterface));
            }
        }

        /// <summary>
        /// A missing PnIoCountDfpGroupsAsRTC3SharedResource attribute reads as false, so devices
        /// are then counted individually.
        /// </summary>
        private static bool IsRTC3ResourceCalculationDependedOnDfp(IConfigBase obj)
        {
            return (bool)obj.AttributeAccess.GetAnyAttribute<bool>("PnIoCountDfpGroupsAsRTC3SharedResource",
                                                            new AttributeAccessCode(), false);
        }

        /// <summary>
        /// The group number is read fresh on each call; AddDfpPackIdToDfpPackList calls it twice
        /// for the same device.
        /// </summary>
        private static uint GetCurrentDfpGroup(IConfigObject obj)
        {
            return (uint)obj.AttributeAccess.GetAnyAttribute<uint>("PnIrtPackgroupNumber",
                                                            new AttributeAccessCode(), 0);
        }

        /// <summary>
        /// When the shared device service cannot be resolved, the interface counts as assigned, so
        /// the isochronous update-time check still runs.
        /// </summary>
        private static bool IsPNInterfaceAssignedToPlc(ITypedModelObjectPNInterface pnInterface, ICoreObject plc)
        {
            var service = pnInterface.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IProjectIntegratedSharedDeviceService>();
            if (service == null)
                return true;
            return service.IsAssignedToPlc(pnInterface.CoreObject, plc);
        }
        #endregion
    }
}
