/*
 * Static helpers for PN controller configuration. They read supported send clock factors from
 * interface submodule attributes, derive device reduction ratios, and check controller limits (IRT
 * devices, VGA addresses, I/O data lengths, device counts) during consistency checks.
 * InitOperations builds the MessageLogger, station logger and VGA corrector those checks use: it
 * picks feedback-context logging when no check data is given and check-data logging otherwise.
 * With check data it also seeds shared counters in checkData.Arguments, which
 * CountLocalVirtualDevices later increments. The send clock getters feed
 * GetSupportedSendClockFactors and IsUnevenSendclock. CreateMessage and LogErrors write to the
 * controller's default feedback context, and the remaining helpers register or unregister the IO
 * system address and map engineering states to action modes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Station;
using Siemens.Welrator.HwConfiguration.Model;
using DeviceItemData = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Provides a series of utility methods for PNFunctions
    /// </summary>
    public static partial class Utility
    {
        /// <summary>
        /// Avoids repeating feedback. A non-empty id is logged through CreateMessage, against the
        /// parent object of the IO connector's link, unless it equals the last message's id. An
        /// empty or null id logs the acceptance message, and only when the last message was the
        /// update-time-unavailable warning.
        /// </summary>
        private static void LogErrors(IConfigBase controllerInterface, IConfigBase ioConnector, string errorMessageId, IFeedbackContext feedbackContext)
        {
            // Without a context there is no last message to compare against, so nothing is logged
            // at all.
            if (feedbackContext == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(errorMessageId))
            {
                // A given message id is logged only when the last message differs from it. That id
                // is also logged while the feedback context holds no message at all.
                if (feedbackContext.LastMessage == null ||
                    feedbackContext.LastMessage.Id.MessageId != errorMessageId)
                {
                    // CreateMessage logs to the controller interface's default feedback context,
                    // which is not necessarily the feedbackContext passed in here.
                    CreateMessage(ioConnector.LinkAccess.ParentObject, errorMessageId, null, controllerInterface);
                    return;
                }
            }
            else if (feedbackContext.LastMessage != null &&
                     feedbackContext.LastMessage.Id.MessageId == "CC_UPDATE_TIME_UNAVAILABLE_WITH_CURRENT_SENDCLOCK")
            {
                // Example: after an update-time-unavailable warning, a call with an empty id logs
                // the acceptance message. With no last message, or any other last id, an empty id
                // logs nothing.
                CreateMessage(ioConnector.LinkAccess.ParentObject, "CC_SENDCLOCK_AND_UPDATE_TIME_SETTINGS_ACCEPTED", null, controllerInterface);
            }
        }

        /// <summary>
        /// Recomputes the device's local reduction ratio from its user-adjusted update time and the
        /// new send clock factor. The value is written only when it differs from
        /// currentReductionRatio and appears in the frame's SuppRRPow or SuppRRNonPow list.
        /// Example: update time 128 and factor 32 give 4; with a current ratio of 2, the 4 is
        /// written if a supported list holds it.
        /// </summary>
        private static void ReductionRatioCorrection(IPnFrameData frameData, IConfigBase ioDevice, long newSendClockFactor, long currentReductionRatio)
        {
            var attributeAccessCode = new AttributeAccessCode();
            // leads in rounded down integer division. ie, calculated = 5 / 3
            long ratio = ioDevice.AttributeAccess.GetAnyAttribute("PnIoUserAdjustedUpdTime", attributeAccessCode, 0L);
            // A zero factor would cause a division by zero, and a failed read would leave the
            // fallback 0 as the ratio, so both cases leave the device unchanged.
            if (newSendClockFactor == 0 || !attributeAccessCode.IsOkay)
            {
                return;
            }

            long calculatedReductionRatio = ratio / (newSendClockFactor);

            // An update time below the factor yields 0, which is written only if a supported list
            // happens to contain 0.
            if (calculatedReductionRatio != currentReductionRatio)
            {
                if (frameData.SuppRRPow.Contains(calculatedReductionRatio) ||
                    frameData.SuppRRNonPow.Contains(calculatedReductionRatio))
                {
                    ioDevice.AttributeAccess.SetAnyAttribute("PnIoDeviceLocalReductionRatio", calculatedReductionRatio);
                }
            }
        }

        /// <summary>
        /// Reads the composite attribute named by wrapping PnIoSuppSCF12 in Xdd and Enumerated,
        /// then parses every child value as a long. When the read fails it returns false and leaves
        /// the list empty rather than null. A non-numeric child makes long.Parse throw.
        /// </summary>
        internal static bool GetSupportedSendClockFactors12(this IConfigBase interfaceSubmodule, out List<long> suppSCF12)
        {
            suppSCF12 = new List<long>();

            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            ICompositeAttribute pnIoSuppSCF12 = interfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(Xdd + "PnIoSuppSCF12" + Enumerated, attributeAccessCode, null);

            if (!attributeAccessCode.IsOkay)
            {
                return false;
            }

            // Child values are kept in enumeration order; sorting and removing duplicates happen
            // only in GetSupportedSendClockFactors.
            var enumerator = pnIoSuppSCF12.Children.GetEnumerator();
            while (enumerator.MoveNext())
            {
                suppSCF12.Add(long.Parse(enumerator.Current.Value));
            }

            return true;
        }

        /// <summary>
        /// List form of the SCF3 lookup. The attribute selection is delegated to the overload
        /// below, and each child is parsed the same way as in the SCF12 reader. On failure the list
        /// is empty, so callers can still union it.
        /// </summary>
        internal static bool GetSupportedSendClockFactors3(this IConfigBase interfaceSubmodule, out List<long> suppSCF3)
        {
            suppSCF3 = new List<long>();

            ICompositeAttribute pnIoSuppSCF3 = null;
            if (!GetSupportedSendClockFactors3(interfaceSubmodule, out pnIoSuppSCF3))
            {
                return false;
            }

            var enumerator = pnIoSuppSCF3.Children.GetEnumerator();
            while (enumerator.MoveNext())
            {
                suppSCF3.Add(long.Parse(enumerator.Current.Value));
            }

            return true;
        }

        /// <summary>
        /// For an IDevice submodule, reads the IDevice-specific SCF3 attribute first and falls back
        /// to the general one when that read fails; other submodules read only the general
        /// attribute. The return value reflects the last read made.
        /// </summary>
        internal static bool GetSupportedSendClockFactors3(this IConfigBase interfaceSubmodule, out ICompositeAttribute pnIoSuppSCF3)
        {
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            pnIoSuppSCF3 = null;

            if (AttributeUtilities.IsIDevice(interfaceSubmodule))
            {
                pnIoSuppSCF3 = interfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(Xdd + "PnIoSuppSCF3IDevice" + Enumerated, attributeAccessCode, null);
                if (!attributeAccessCode.IsOkay)
                {
                    // The code must be cleared after the failed IDevice read, or the fallback's
                    // success could not be seen by the IsOkay check below.
                    attributeAccessCode.Reset();
                    pnIoSuppSCF3 = interfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(Xdd + "PnIoSuppSCF3" + Enumerated, attributeAccessCode, null);
                }
            }
            else
            {
                pnIoSuppSCF3 = interfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(Xdd + "PnIoSuppSCF3" + Enumerated, attributeAccessCode, null);
            }

            // On failure pnIoSuppSCF3 holds whatever the failed read returned, so callers must not
            // use it when false comes back.
            if (!attributeAccessCode.IsOkay)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the sorted, duplicate-free union of both supported lists. Example: {32, 64} and
        /// {64, 96} give {32, 64, 96}. If only one read succeeds, the other list is empty and the
        /// result equals the readable list.
        /// </summary>
        internal static List<long> GetSupportedSendClockFactors(IConfigBase interfaceSubmodule)
        {
            List<long> supp12;
            List<long> supp3;

            List<long> sendClockFactors = new List<long>();

            bool pnIoSuppSCF12 = GetSupportedSendClockFactors12(interfaceSubmodule, out supp12);
            bool pnIoSuppSCF3 = GetSupportedSendClockFactors3(interfaceSubmodule, out supp3);

            // When neither attribute is readable, a single factor of 32 is returned so callers
            // always get a non-empty list.
            if (!(pnIoSuppSCF12 || pnIoSuppSCF3))
            {
                sendClockFactors.Add(32);
            }
            else
            {
                sendClockFactors = supp12.Union(supp3).OrderBy(x => x).ToList();
            }

            return sendClockFactors;
        }

        /// <summary>
        /// True only when both lists are readable, the value is absent from the SCF12 list, present
        /// in the SCF3 list, and not a power of two. Any failed read returns false.
        /// </summary>
        internal static bool IsUnevenSendclock(IConfigBase interfaceSubmodule, long sendClock)
        {
            List<long> supp12;
            List<long> supp3;

            if (!GetSupportedSendClockFactors12(interfaceSubmodule, out supp12) || !GetSupportedSendClockFactors3(interfaceSubmodule, out supp3))
            {
                return false;
            }

            if (!supp12.Contains(sendClock) && supp3.Contains(sendClock))
            {
                // Check if uneven, returns false when even value
                if ((sendClock & (sendClock - 1)) > 0)
                {
                    return true;
                }

                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Tests two bits of the station's UICapabilities. It is true only when the bit valued 16
        /// is clear and the bit valued 1048576 (bit 20) is set.
        /// </summary>
        internal static bool IsUnManagedSwitch(ITypedModelObjectStation station)
        {
            return (station.UICapabilities & 16L) == 0 &&
                   (station.UICapabilities & 1048576L) != 0;
        }

        /// <summary>
        /// Creates a new message for the Live Verification with the DeviceName of the given Source first. Furthermore
        /// the given text is used as the version.
        /// </summary>
        /// <param name="source">Source an error is to be reported for.</param>
        /// <param name="messageId">The id of the message to be created.</param>
        /// <param name="parameters">The additional parameters of the message (can be NULL).</param>
        /// <param name="controllerInterface">The interface submodule of the PN controller.</param>
        internal static void CreateMessage(IConfigBase source, string messageId, string[] parameters, IConfigBase controllerInterface)
        {
            // The message always goes to the controller interface's default feedback context,
            // whichever context the caller may hold.
            IFeedbackContext ctx = controllerInterface.ConfigObject.HwcnBasicsFacade.FeedbackService.DefaultContext;
            // The name of the source's parent always comes first, and caller parameters are
            // appended after it. Example: parent "A" plus {"x", "y"} gives {"A", "x", "y"}.
            object[] finalParameters = new object[] { source.GetParent().GetName() };

            if (parameters != null)
            {
                int sizeFinal = finalParameters.Length;
                Array.Resize(ref finalParameters, sizeFinal + parameters.Length);
                parameters.CopyTo(finalParameters, sizeFinal);
            }

            // No location navigator is attached, unlike the messages produced through the
            // MessageLogger built in InitOperations.
            ctx.Log("PnFunctionsInterfaceSubmodulesFeedback", messageId, DisplayStrategy.OutputWindow, new MessageCellParameters(null, string.Empty, false, finalParameters));
        }

        /// <summary>
        /// Checks for the number of synchronized devices in context of the line related limits.
        /// </summary>
        /// <param name="controllerInterfaceSubmodule">The interface submodule of the controller.</param>
        /// <param name="logger">The logger method to be used to prompt errors.</param>
        /// <param name="syncSlaveCounterIsSync">The number of Sync IRT devices.</param>
        /// <param name="syncSlaveCounterRedLevel">The number of Sync IRT Red level devices.</param>
        internal static void CheckSyncSlaveNumber(IConfigBase controllerInterfaceSubmodule, MessageLogger logger, int syncSlaveCounterIsSync, int syncSlaveCounterRedLevel)
        {
            // The fallback -1 stands for no limit, so the check below is skipped when the
            // attribute is missing or unreadable.
            int pnIoMaxIrtDevices = controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIoMaxIrtDevices", new AttributeAccessCode(), -1);

            if (pnIoMaxIrtDevices >= 0 && pnIoMaxIrtDevices < (syncSlaveCounterIsSync + syncSlaveCounterRedLevel))
            {
                // The reported maximum for Sync devices is the limit minus the Red-level devices,
                // but never below half the limit (integer division). Example: limit 64, 40 Red and
                // 30 Sync gives 70 > 64; 64 - 40 = 24 is below 32, so 32 is reported.
                int maxPNIOIrtDeviceTotal = pnIoMaxIrtDevices - syncSlaveCounterRedLevel;

                if (maxPNIOIrtDeviceTotal < (pnIoMaxIrtDevices / 2))
                {
                    maxPNIOIrtDeviceTotal = (pnIoMaxIrtDevices / 2);
                }

                string controllerDeviceName = controllerInterfaceSubmodule.GetContainer().AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), string.Empty);

                logger(controllerInterfaceSubmodule, "CC_MAX_SYNCSLAVENUMBER_OVERSTEPPED", "sec_General", new object[] { syncSlaveCounterIsSync, controllerDeviceName, maxPNIOIrtDeviceTotal }, ActionReturnCode.Error, "LogicalNet");
            }
        }

        /// <summary>
        /// Logs compare error notifications if the given lengths are too long.
        /// </summary>
        /// <param name="offsets">The given I/O offsets.</param>
        /// <param name="frameLengths">The given frame lengths.</param>
        /// <param name="logger">The logger method to be used to prompt errors.</param>
        /// <param name="controllerInterfaceSubmodule">The interface submodule of the controller.</param>
        internal static void LogAddressesErrors(IList<int> offsets, IList<long> frameLengths, MessageLogger logger, IConfigBase controllerInterfaceSubmodule)
        {
            // Each limit has its own access code, so a failed read skips only that check; the
            // fallback values are never compared.
            AttributeAccessCode attributeAccessCodeVga = new AttributeAccessCode();
            AttributeAccessCode attributeAccessCodeOutput = new AttributeAccessCode();
            AttributeAccessCode attributeAccessCodeInput = new AttributeAccessCode();

            // we have to log errors manually here, if length was overstepped
            int maxVgaAddress = controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIoMaxVgaAddress", attributeAccessCodeVga, 4095);
            long maxControllerOutputDataLength = controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIoMaxControllerOutputDataLength", attributeAccessCodeOutput, 8192L);
            long maxControllerInputDataLength = controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIoMaxControllerInputDataLength", attributeAccessCodeInput, 8192L);

            if (attributeAccessCodeVga.IsOkay)
            {
                bool intVgaExceeded;
                // offsets and frameLengths must each hold at least two entries. The assignment in
                // the condition records whether offsets[0] overran, so the message reports that
                // excess first. Example: limit 4095 with offsets {4100, 5000} reports 5 even
                // though offsets[1] overruns more.
                if ((intVgaExceeded = maxVgaAddress < offsets[0]) || (maxVgaAddress < offsets[1]))
                {
                    object[] messageParameters = new object[2];
                    messageParameters[0] = maxVgaAddress;
                    messageParameters[1] = intVgaExceeded ? offsets[0] - maxVgaAddress : offsets[1] - maxVgaAddress;
                    logger(controllerInterfaceSubmodule, "CC_PNCONTROLLER_ERROR_MAX_VGA_ADDRESS", "sec_General", messageParameters, ActionReturnCode.Error, "LogicalNet");
                }
            }

            // frameLengths[0] is compared with the input limit and frameLengths[1] with the output
            // limit; both the limit and the actual length are passed to the message.
            if (attributeAccessCodeInput.IsOkay &&
                maxControllerInputDataLength < frameLengths[0])
            {
                object[] messageParameters = new object[2];
                messageParameters[0] = maxControllerInputDataLength;
                messageParameters[1] = frameLengths[0];
                logger(controllerInterfaceSubmodule, "CC_PNCONTROLLER_ERROR_MAX_I_ADDRESS_WITHIN_A_STRING", "sec_General", messageParameters, ActionReturnCode.Error, "LogicalNet");
            }

            if (attributeAccessCodeOutput.IsOkay &&
                maxControllerOutputDataLength < frameLengths[1])
            {
                object[] messageParameters = new object[2];
                messageParameters[0] = maxControllerOutputDataLength;
                messageParameters[1] = frameLengths[1];
                logger(controllerInterfaceSubmodule, "CC_PNCONTROLLER_ERROR_MAX_O_ADDRESS_WITHIN_A_STRING", "sec_General", messageParameters, ActionReturnCode.Error, "LogicalNet");
            }
        }

        /// <summary>
        /// Counts the available PNIO devices in the project.
        /// </summary>
        /// <param name="controllerInterfaceSubmodule">The controller device.</param>
        /// <param name="checkData">The check data.</param>
        /// <param name="logger">The logger method to be used to create errors.</param>
        /// <param name="acMaxDevices">The current attribute access.</param>
        /// <param name="pnIoMaxDevices">The PNIO Max devices.</param>
        /// <param name="devicePNStationNumberCount">The current device PN station number count.</param>
        internal static void CountLocalVirtualDevices(IConfigBase controllerInterfaceSubmodule, IMethodData checkData, MessageLogger logger, AttributeAccessCode acMaxDevices, int pnIoMaxDevices, int devicePNStationNumberCount)
        {
            int countARs = 0;

            // A virtual IDevice on the controller adds its AR count (fallback 1) to the device
            // total. It also bumps CountProfinetStations, a counter InitOperations seeds in the
            // check arguments.
            if (controllerInterfaceSubmodule.GetVirtualIDevice(true) != null)
            {
                // The attribute is read as an unsigned value with fallback 1u and then narrowed to
                // int.
                countARs = (int)controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIoNumberOfAR", new AttributeAccessCode(), 1u);
                if (checkData != null)
                {
                    checkData.Arguments["CountProfinetStations"] = (int)checkData.Arguments["CountProfinetStations"] + 1;
                }
            }

            // Without devices there is nothing to compare, but the station counter above has
            // already been updated.
            if (devicePNStationNumberCount == 0)
            {
                return;
            }

            string subtype = GetSubtypeFromInterfaceSubmodule(controllerInterfaceSubmodule);

            // Example: limit 128 with 126 devices and 4 ARs gives a difference of 2. Because 4 >=
            // 2, the ARs alone explain the overrun, so the AR-specific message with the IO cycle
            // section is used. With 130 devices and 1 AR the difference is 3 and the plain message
            // is used. Subtypes matched by IsSimotion are never reported.
            if (acMaxDevices.IsOkay && (devicePNStationNumberCount + countARs) > pnIoMaxDevices && !IsSimotion(subtype))
            {
                string messageText = "CC_PNCONTROLLER_ERROR_MAX_DEVICES";
                string messageSection = "sec_General";
                int deviceDifference = devicePNStationNumberCount + countARs - pnIoMaxDevices;

                if (countARs > 0 && countARs >= deviceDifference)
                {
                    messageText = "CC_PNCONTROLLER_ERROR_MAX_DEVICES_AND_ARS";
                    messageSection = string.Format("{0}.{1}", "PNOperatingModeMenu", "sec_IoCycleHeader");
                }

                logger(controllerInterfaceSubmodule, messageText, messageSection, new object[] { pnIoMaxDevices, deviceDifference }, ActionReturnCode.Error, "LogicalNet");
            }
        }

        /// <summary>
        /// Follows the submodule's Parent link and reads that object's Subtype. A null submodule or
        /// a missing parent yields an empty string, which IsSimotion treats as false.
        /// </summary>
        internal static string GetSubtypeFromInterfaceSubmodule(IConfigBase controllerInterfaceSubmodule)
        {
            if (controllerInterfaceSubmodule == null)
            {
                return string.Empty;
            }

            IConfigBase parent = controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute("Parent", new AttributeAccessCode(), (ICoreObject)null)?.GetConfigObject();

            if (parent == null)
            {
                return string.Empty;
            }

            return parent.AttributeAccess.GetAnyAttribute("Subtype", new AttributeAccessCode(), string.Empty);
        }

        internal static bool IsSimotion(string subtype)
        {
            if (string.IsNullOrEmpty(subtype))
            {
                return false;
            }

            // Substring matching, so longer subtype identifiers that contain one of the three
            // patterns also count.
            return subtype.Contains("S7300.CPU.Simotion_C") || subtype.Contains("S7300.CPU.Simotion_D") || subtype.Contains("PC.PCRack.Simotion");
        }

        /// <summary>
        /// Returns false with all outputs null only when both checkData and feedbackContext are
        /// null. Without checkData, the logger writes straight to feedbackContext, the station
        /// logger does nothing, SimpleVgaCorrection is chosen, and no counters are touched. With
        /// checkData, the logger first sets the return code and then logs into checkData.
        /// VgaCalculationCorrection and StationDataLogger are chosen, and the shared counters are
        /// seeded and updated.
        /// </summary>
        internal static bool InitOperations(IConfigBase controllerInterfaceSubmodule, ICheckConsistencyMethodData checkData, IFeedbackContext feedbackContext, string defaultFeedbackServiceId, out MessageLogger logger, out Action<ICheckConsistencyMethodData, IConfigObject, IConfigBase> stationLogger, out VgaCorrector vgaCorrector)
        {
            if (checkData == null)
            {
                if (feedbackContext == null)
                {
                    logger = null;
                    stationLogger = null;
                    vgaCorrector = null;
                    return false;
                }

                vgaCorrector = SimpleVgaCorrection;
                stationLogger = (checkInformation, device, deviceInterface) => { };
                logger = (configObject, messageID, defaultSection, parameters, messageType, preferredEditor) =>
                {
                    ILocationNavigator locationNavigator = configObject.HwcnBasicsFacade.CreateLocationNavigator(configObject, defaultSection, "LogicalNet");
                    feedbackContext.Log(defaultFeedbackServiceId, messageID, DisplayStrategy.OutputWindow, new MessageCellParameters(locationNavigator, string.Empty, false, parameters));
                };
                return true;
            }

            vgaCorrector = VgaCalculationCorrection;
            stationLogger = StationDataLogger;
            logger = (configObject, messageID, defaultSection, parameters, messageType, preferredEditor) =>
            {
                ILocationNavigator locationNavigator = GeneralUtilities.GetLocationNavigator(configObject, "LogicalNet", defaultSection, string.Empty, null);
                checkData.SetReturnCode(configObject, messageType);
                checkData.Log(configObject, defaultFeedbackServiceId, messageID, new MessageCellParameters(locationNavigator, parameters), defaultSection, preferredEditor);
            };

            // The keys are tested before adding because the same checkData can pass through
            // several interface submodules; seeding only once keeps the counts already gathered.
            bool alreadyContainsCompleteCountDistributedIoSystems = checkData.Arguments.AllKeys.Contains("CompleteCountDistributedIoSystems");
            bool alreadyContainsCountProfinetStations = checkData.Arguments.AllKeys.Contains("CountProfinetStations");
            bool alreadyContainsCompleteCountDistributedModules = checkData.Arguments.AllKeys.Contains("CompleteCountDistributedModules");
            bool alreadyContainsCompleteCountDistributedPnIoSystemsPerStation = checkData.Arguments.AllKeys.Contains("CompleteCountDistributedPnIoSystemsPerStation");

            // When the submodule has no linked controller, the logical container of the checked
            // object is used. One of the two must resolve, since its Id keys the counter below.
            IConfigBase controller = controllerInterfaceSubmodule.LinkAccess.GetLinkedObject((int)DeviceItemBaseData.Controller);
            if (controller == null)
            {
                controller = checkData.ConfigObject.LinkAccess.GetLinkedObject((int)DeviceItemData.LogicalContainer);
            }

            Dictionary<ObjectId, int> numbers;

            if (!alreadyContainsCompleteCountDistributedIoSystems)
            {
                numbers = new Dictionary<ObjectId, int>()
                {
                    { controller.CoreObject.Id, 0 }
                };
                checkData.Arguments.Add("CompleteCountDistributedIoSystems", numbers);
            }
            else
            {
                // Counts IO systems per controller object id; the entry is created with 0 so that
                // the increment below finds it.
                numbers = checkData.Arguments["CompleteCountDistributedIoSystems"] as Dictionary<ObjectId, int>;
                if (!numbers.ContainsKey(controller.CoreObject.Id))
                {
                    numbers.Add(controller.CoreObject.Id, 0);
                }
            }

            if (!alreadyContainsCountProfinetStations)
            {
                checkData.Arguments.Add("CountProfinetStations", 0);
            }

            if (!alreadyContainsCompleteCountDistributedModules)
            {
                checkData.Arguments.Add("CompleteCountDistributedModules", 0);
            }

            if (!alreadyContainsCompleteCountDistributedPnIoSystemsPerStation)
            {
                checkData.Arguments.Add("CompleteCountDistributedPnIoSystemsPerStation", 0);
            }

            var ioController = controllerInterfaceSubmodule.CoreObject.GetIOSystemFromIOContollerInterfaceSubmodule();
            if (ioController != null)
            {
                // The lookup always succeeds here, because an entry for this controller id was
                // ensured above.
                if (numbers.TryGetValue(controller.CoreObject.Id, out int val))
                {
                    numbers[controller.CoreObject.Id]++;
                }

                object completeCountDistributedPnIoSystemsPerStation = checkData.Arguments["CompleteCountDistributedPnIoSystemsPerStation"];

                // Per-station counting uses the submodule's logical container link and is skipped
                // when there is no such station.
                IConfigBase station = controllerInterfaceSubmodule.LinkAccess.GetLinkedObject((int)BaseDeviceItemData.LogicalContainer);
                if (station != null)
                {
                    // The argument starts as the int 0 seeded above, so the first pass replaces it
                    // with a new dictionary keyed by station id text. Example: a station's first
                    // IO system gives {S: 1}, and a second gives {S: 2}.
                    if (!(completeCountDistributedPnIoSystemsPerStation is Dictionary<string, int> countDictionary))
                    {
                        countDictionary = new Dictionary<string, int>();
                    }

                    string stationId = station.CoreObject.Id.ToString();
                    if (countDictionary.TryGetValue(stationId, out int val1))
                    {
                        countDictionary[stationId]++;
                    }
                    else
                    {
                        countDictionary[stationId] = 1;
                    }

                    checkData.Arguments["CompleteCountDistributedPnIoSystemsPerStation"] = countDictionary;
                }
            }

            return true;
        }

        /// <summary>
        /// Registers the IO system's address only when the submodule's IO system is found and
        /// PnIoDoNotCreateAddressObjectForIoController is false (also false when unreadable).
        /// IoType is set to 64 before the register method is called.
        /// </summary>
        internal static void RegisterIoSystemDiag(IConfigBase IoCinterfaceSubmodule)
        {
            // find io system
            IConfigBase ioSystem = IoCinterfaceSubmodule.GetIOController();

            if (ioSystem != null)
            {
                if (!IoCinterfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIoDoNotCreateAddressObjectForIoController", new AttributeAccessCode(), false))
                {
                    ioSystem.AttributeAccess.SetAnyAttribute("IoType", 64);
                    IMethodData methodData = ioSystem.HwcnBasicsFacade.CreateMethodData();
                    methodData.Name = "PnIOControllerRegisterAddress";
                    ioSystem.BaseActions.CallMethod(methodData);
                }
            }
        }

        /// <summary>
        /// Counterpart of RegisterIoSystemDiag. It skips the do-not-create flag check and always
        /// resets IoType to 0 before calling the unregister method, provided the IO system is
        /// found.
        /// </summary>
        internal static void UnregisterIoSystemDiag(IConfigBase IoCinterfaceSubmodule)
        {
            // find io system
            IConfigBase ioSystem = IoCinterfaceSubmodule.GetIOController();

            if (ioSystem != null)
            {
                ioSystem.AttributeAccess.SetAnyAttribute("IoType", 0);
                IMethodData methodData = ioSystem.HwcnBasicsFacade.CreateMethodData();
                methodData.Name = "PnIOControllerUnregisterAddress";
                ioSystem.BaseActions.CallMethod(methodData);
            }
        }

        /// <summary>
        /// Tests the flags in a fixed priority order, and the first match wins. For example, a
        /// state with both ExecuteMethod and Import maps to ModuleInit, and a state with none of
        /// the three flags maps to None.
        /// </summary>
        internal static ActionModes GetActionMode(EngineeringSystemStates creationMode)
        {
            ActionModes actionMode;
            if ((creationMode & EngineeringSystemStates.ExecuteMethod) != 0)
            {
                actionMode = ActionModes.ModuleInit;
            }
            else if ((creationMode & EngineeringSystemStates.ProjectClose) != 0)
            {
                actionMode = ActionModes.Load;
            }
            else if ((creationMode & EngineeringSystemStates.Import) != 0)
            {
                actionMode = ActionModes.Import;
            }
            else
            {
                actionMode = ActionModes.None;
            }

            return actionMode;
        }
    }
}
