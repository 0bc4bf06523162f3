using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Cytato
{
    /// <summary>
    /// Helper class for calling pnplanner.dll
    /// </summary>
    internal class PnPlannerHelper
    {
        internal string StartupMode ;
        internal bool FastForwarding;
        internal uint FramePreamble;
        internal uint StartTime;
        internal bool RedundancyExists;

        /// <summary>
        /// Explicit information about the state of the controller in the sync domain
        /// </summary>
        private enum ControllerRtClassState
        {
            /// <summary>
            /// Value 2 is not used. The Unchecked states mean "still to process" and the Checked
            /// states mean "final".
            /// </summary>
            Unchecked = 0,          // Controller is not covered by any of the below search procedures
            Rt = 1,                 // Rt-Controller
            IrtTopUnchecked = 3,    // IrtTop-Controller not processed
            IrtTopChecked = 4,      // IrtTop-Controller processed
            RtTopUnchecked = 5,     // RtTop/Rt-Controller not processed
            RtTopChecked = 6        // RtTop/Rt-Controller processed
        }

        /// <summary>
        /// The native entry points return their results through unmanaged pointer and length pairs
        /// for the output and error XML.
        /// </summary>
        [DllImport("s7hlautx.dll", EntryPoint = "Preplanning")]
        public static extern int Preplanning(IntPtr inputXml, int inputLen, ref IntPtr outputXml, ref int outputLen, ref IntPtr errorXml, ref int errorLen);

        [DllImport("s7hlautx.dll", EntryPoint = "Scheduling")]
        public static extern int Scheduling(IntPtr inputXml, int inputLen, ref IntPtr outputXml, ref int outputLen, ref IntPtr errorXml, ref int errorLen);

        [DllImport("s7hlautx.dll", EntryPoint = "irtp_cleanup")]
        public static extern int irtp_cleanup();

        /// <summary>
        /// Gets or sets the sync domain (AcfSyncDomain object). 
        /// </summary>
        private AcfSyncDomain SyncDomain { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PnPlannerHelper"/> class.
        /// </summary>
        /// <param name="acfSyncDomain">The acf sync domain.</param>
        public PnPlannerHelper(AcfSyncDomain acfSyncDomain)
        {
            this.SyncDomain = acfSyncDomain;
        }

        /// <summary>
        /// Verify submodule types of the controllers in the sync domain and build islands with
        /// constraint that only one IRT top is allowed.
        /// </summary>
        /// <param name="topIsland">Container to include the list of frame that start at the rt/rt-top and irt-top submodules</param>
        /// <param name="allFoundPnFrames">container of controller and the list of frames that it send or receives</param>
        /// <returns></returns>
        public PnPlannerResult CreatetopIsland(out Dictionary<IConfigBase, List<IPnFrameData>> topIsland,
            IDictionary<IConfigBase, ICollection<IPnFrameData>> allFoundPnFrames)
        {
            topIsland = null;
            PnPlannerResult validationResult;
           Dictionary<IConfigBase, ControllerRtClassState> controllerTable = new Dictionary<IConfigBase, ControllerRtClassState>();

            IDictionary<int, List<int>> itfIdIocIdMapping = null;

            // Search for ControllerClassTypes
            foreach (IConfigBase controller in this.SyncDomain.AllControllerSubmodulesInDomain)
            {
                // Search for port frames that are IRT
                ICollection<IPnFrameData> frames = allFoundPnFrames[controller];
                bool acfTopCandidateFound = false;
                bool rtTopCandidateFound = false;

                foreach (IPnFrameData f in frames)
                {
                    // A frame of type 4 decides the controller's state by itself. With at least
                    // one receiver it becomes IrtTopUnchecked and the frame scan ends; without a
                    // receiver it is entered as Unchecked.
                    if (f.FrameType == 4)
                    {
                        // The interface-to-device mapping is built lazily, at most once per call,
                        // and only when a type-4 frame occurs.
                        if (itfIdIocIdMapping == null)
                        {
                            itfIdIocIdMapping = BuildInterfaceAndIODeviceMapping(this.SyncDomain.Participants);
                        }

                        IConfigObjectCollection receivers = GetReceiversOfFrame(f, this.SyncDomain, controller, itfIdIocIdMapping);
                        if (receivers != null && receivers.Count > 0)
                        {
                            acfTopCandidateFound = true;
                            break;
                        }

                        controllerTable[controller] = ControllerRtClassState.Unchecked;
                    }
                    else if (f.FrameClass == 3)
                    {
                        acfTopCandidateFound = true;
                        break;
                    }
                    else if (f.FrameClass == 1 || f.FrameClass == 2)
                    {
                        rtTopCandidateFound = true;
                    }
                }
                
                // An IRT-top candidate outranks an RT-top candidate, which outranks the default
                // Unchecked state.
                if (acfTopCandidateFound)
                {
                    controllerTable[controller] = ControllerRtClassState.IrtTopUnchecked;
                }
                else if (rtTopCandidateFound)
                {
                    controllerTable[controller] = ControllerRtClassState.RtTopUnchecked;
                }
                else if (!controllerTable.ContainsKey(controller))
                {
                    controllerTable.Add(controller, ControllerRtClassState.Unchecked);
                }
               
            }

            ISet<IConfigBase> irtTopIsland = new HashSet<IConfigBase>();
            foreach (KeyValuePair<IConfigBase, PnPlannerHelper.ControllerRtClassState> cIter in controllerTable)
            {
                if (cIter.Value == ControllerRtClassState.IrtTopUnchecked
                        || cIter.Value == ControllerRtClassState.RtTopUnchecked)
                {
                    // Only the first controller in IrtTopUnchecked or RtTopUnchecked state seeds
                    // the island. The recursion in CreateIslandThroughController walks every
                    // participant from there and moves reachable controllers to a Checked state.
                    // Any controller it cannot reach keeps its Unchecked state and is caught by
                    // the switch below.
                    validationResult = CreateIslandThroughController(cIter.Key, true, controllerTable, ref topIsland, allFoundPnFrames);
                    if (validationResult.ResultType != PnPlannerConstants.PnPlannerResultType.Successful)
                    {
                        // if error, return right away
                        return validationResult;
                    }

                    // Stop after the first seed, even on success. Seeding again from another
                    // controller would hide the multiple-island case that the switch below
                    // reports.
                    break;
                }
            }

            // The IRT-top island is built from every controller, not only the seed, and each run
            // adds its result to irtTopIsland. A controller whose breadth-first search reaches
            // nothing still adds itself.
            foreach (KeyValuePair<IConfigBase, ControllerRtClassState> cIter in controllerTable)
            {
                validationResult = CreateIrtTopIsland(cIter.Key, controllerTable, ref irtTopIsland);
                if (validationResult.ResultType != PnPlannerConstants.PnPlannerResultType.Successful)
                {
                    // if error, return right away
                    return validationResult;
                }
            }

            
            // This runs only after both island passes, because it checks the sync master and the
            // IRT devices against the finished irtTopIsland.
            validationResult = ValidateSyncDomain(irtTopIsland);
            if (validationResult.ResultType != PnPlannerConstants.PnPlannerResultType.Successful)
            {
                return validationResult;
            }

            // Identify all controllers and change their IRT class accordingly
            // Assigning attribute PnIrtHighestSyncClass
            foreach (KeyValuePair<IConfigBase, PnPlannerHelper.ControllerRtClassState> cIter in controllerTable)
            {
                switch (cIter.Value)
                {
                    // Rt, Unchecked, RtTopChecked and RtTopUnchecked all map to highest sync class
                    // Rt. Only IrtTopChecked maps to IrtTopPort.
                    case ControllerRtClassState.Rt:
                        cIter.Key.AttributeAccess.SetAnyAttribute(
                            "PnIrtHighestSyncClass",
                            Convert.ToUInt32((int)AttributeValues.PnRtClass.Rt));
                        break;
                    case ControllerRtClassState.Unchecked:
                    case ControllerRtClassState.RtTopChecked:
                        cIter.Key.AttributeAccess.SetAnyAttribute(
                            "PnIrtHighestSyncClass",
                            Convert.ToUInt32((int)AttributeValues.PnRtClass.Rt));
                        break;
                    case ControllerRtClassState.RtTopUnchecked:
                        cIter.Key.AttributeAccess.SetAnyAttribute(
                            "PnIrtHighestSyncClass",
                            Convert.ToUInt32((int)AttributeValues.PnRtClass.Rt));
                        break;
                    case ControllerRtClassState.IrtTopChecked:
                        cIter.Key.AttributeAccess.SetAnyAttribute(
                            "PnIrtHighestSyncClass",
                            Convert.ToUInt32((int)AttributeValues.PnRtClass.IrtTopPort));
                        break;
                    // Reaching this case means a controller was still IrtTopUnchecked after the
                    // single seeding pass at line 140 and was not pulled in by its recursion, so
                    // it belongs to a second top island.
                    case ControllerRtClassState.IrtTopUnchecked:
                        // at this point, there is a controller that was not handled even if they could be handled 
                        // earlier, implying more than 1 ACF top controller ports exist,  so we just return error
                        validationResult.ResultType = PnPlannerConstants.PnPlannerResultType.MoreThanOneIsland;
                        validationResult.MessageId = "CC_ERROR_CYTATO_MULTIPLE_ISLANDS";
                        return validationResult;
                }
            }

           
            // Here validationResult still holds the successful result of ValidateSyncDomain,
            // because no switch case other than IrtTopUnchecked changes it.
            return validationResult;
        }

        /// <summary>
        /// Validates the sync domain.
        /// </summary>
        /// <param name="irtTopIsland">The irt top island.</param>
        /// <returns></returns>
        private PnPlannerResult ValidateSyncDomain(ICollection<IConfigBase> irtTopIsland)
        {
            PnPlannerResult result = new PnPlannerResult(PnPlannerConstants.PnPlannerResultType.Successful, string.Empty);

            // verify that the SyncMaster is part of irt-top island
            IConfigBase syncMaster = SyncDomain.SyncMaster;
            // Without a sync master this check is skipped, and only device completeness is
            // validated.
            if (syncMaster != null)
            {
                if (!irtTopIsland.Contains(syncMaster))
                {
                    result.ResultType = PnPlannerConstants.PnPlannerResultType.AlgorithmError;
                    result.MessageId = "CC_ERROR_SYNC_MASTER_IS_NOT_COMPRISED";
                    result.MessageParameters = new string[] { Siemens.Welrator.HwConfiguration.Basics.Utilities.AttributeUtilities.GetSubmoduleNameWithContainer(syncMaster.CoreObject) };
                    return result;
                }
            }

            // Checks, if all syncronized profinet device submodules are in the IRT-Top Island
            bool iRTTopIslandComplete = true;
            // Every participant whose device uses the Dfp frame class must be in the IRT-top
            // island; the first one missing ends the scan.
            foreach (IConfigBase deviceSubModul in this.SyncDomain.AllParticipants)
            {
                if (DoesDeviceSubmoduleUseIrt(deviceSubModul.CoreObject))
                {
                    // Device-Interface-Modul belongs to a device, that requires IRT
                    if (!irtTopIsland.Contains(deviceSubModul))
                    {
                        iRTTopIslandComplete = false;
                        break;
                    }
                }
            }

            // For IRT-Devices the IRT-Top has to be complete
            if (!iRTTopIslandComplete)
            {
                // An incomplete island is reported as AlgorithmError with an empty MessageId and
                // no parameters, unlike the sync-master case.
                result.ResultType = PnPlannerConstants.PnPlannerResultType.AlgorithmError;
            }

            return result;
        }

        /// <summary>
        /// Identify Submodulees in an IRT-Top island
        /// </summary>
        /// <param name="interfaceSubmodule">Submodule</param>
        /// <param name="controllerTable">List of already checked controllers</param>
        /// <param name="irtTopIsland">List of Submodules in the actual IRT-Top island</param>
        /// <returns>result of operation</returns>
        private PnPlannerResult CreateIrtTopIsland(
            IConfigBase interfaceSubmodule,
            IDictionary<IConfigBase, PnPlannerHelper.ControllerRtClassState> controllerTable,
            ref ISet<IConfigBase> irtTopIsland)
        {
            PnPlannerResult result = new PnPlannerResult(PnPlannerConstants.PnPlannerResultType.Successful, "");

            // This is a breadth-first search over direct port neighbours. The start submodule is
            // always part of the result, but a neighbour is added only when its device uses the
            // Dfp frame class, and only such neighbours are searched further.
            Queue<IConfigBase> queue = new Queue<IConfigBase>();
            HashSet<IConfigBase> alreadyAddedSubmodules = new HashSet<IConfigBase>();

            queue.Enqueue(interfaceSubmodule);
            alreadyAddedSubmodules.Add(interfaceSubmodule);

            while (queue.Count != 0)
            {
                var currentSubmodule = queue.Dequeue();
                IList<IConfigBase> directlyConnectedSubmodules =
                    GetDirectlyConnectedSubmodules(currentSubmodule.HwcnBasicsFacade, currentSubmodule.CoreObject, controllerTable, ref result);

                // On a tool-changer error the result is returned before anything is added to
                // irtTopIsland, so a failed search leaves the set unchanged.
                if (result.ResultType != PnPlannerConstants.PnPlannerResultType.Successful)
                {
                    return result;
                }

                foreach (IConfigBase connectedSubmodule in directlyConnectedSubmodules)
                {
                    // Break continues on net groups until no more connected Interface
                    if (!alreadyAddedSubmodules.Contains(connectedSubmodule) && DoesDeviceSubmoduleUseIrt(connectedSubmodule.CoreObject))
                    {
                        alreadyAddedSubmodules.Add(connectedSubmodule);
                        queue.Enqueue(connectedSubmodule);
                    }
                }
            }

            // The collected submodules are added only after the whole search, so irtTopIsland is
            // the union of all searches done by the caller.
            foreach (IConfigBase submodule in alreadyAddedSubmodules)
            {
                irtTopIsland.Add(submodule);
            }

            return result;
        }

        /// <summary>
        /// Add Submodules to an island list.
        /// </summary>
        /// <param name="interfaceSubmodule">Submodule</param>
        /// <param name="isControllerSubmodule">true if this submodule belongs to a controller</param>
        /// <param name="controllerTable">List of already checked controllers</param>
        /// <param name="topIsland">List of Submodules in the actual island</param>
        /// <param name="allFoundPnFrames"> </param>
        /// <returns>Result of the operation</returns>
        private PnPlannerResult CreateIslandThroughController(
            IConfigBase interfaceSubmodule,
            bool isControllerSubmodule,
            Dictionary<IConfigBase, PnPlannerHelper.ControllerRtClassState> controllerTable,
            ref Dictionary<IConfigBase, List<IPnFrameData>> topIsland,
            IDictionary<IConfigBase, ICollection<IPnFrameData>> allFoundPnFrames)
        {
            PnPlannerResult result = new PnPlannerResult(PnPlannerConstants.PnPlannerResultType.Successful, string.Empty);

            // Stop and take a rest if element is already checked or is a Substitute Submodule
            bool isSubstituteSubmodule = (bool)interfaceSubmodule.AttributeAccess.GetAnyAttribute("IsSubstituteConfigObjectType", new AttributeAccessCode(), false);
            // Substitute submodules are never added to the island and are never used to reach
            // further submodules.
            if ((topIsland != null && topIsland.ContainsKey(interfaceSubmodule)) || isSubstituteSubmodule)
            {
                return result;
            }

            if (isControllerSubmodule)
            {
                ControllerRtClassState controllerRtClassState;
                // A controller submodule that is missing from controllerTable is silently skipped
                // rather than treated as an error.
                if (!controllerTable.TryGetValue(interfaceSubmodule, out controllerRtClassState))
                {
                    return result;
                }

                // Rt and the Checked states are already final, so only the two Unchecked states
                // and Unchecked itself go on.
                if (controllerRtClassState == ControllerRtClassState.Rt
                    || controllerRtClassState == ControllerRtClassState.RtTopChecked
                    || controllerRtClassState == ControllerRtClassState.IrtTopChecked)
                {
                    return result;
                }

                IConfigObjectCollection allContollers = SyncDomain.Participants;
                if (result.ResultType != PnPlannerConstants.PnPlannerResultType.Successful)
                {
                    return result;
                }

                // mark as checked
                if (controllerRtClassState == ControllerRtClassState.IrtTopUnchecked)
                {
                    controllerTable[interfaceSubmodule] = ControllerRtClassState.IrtTopChecked;
                }
                if (controllerRtClassState == ControllerRtClassState.RtTopUnchecked)
                {
                    controllerTable[interfaceSubmodule] = ControllerRtClassState.RtTopChecked;
                }
                else
                {
                    // check if there is at least one PnDevice port in the controller that has IRT or IrtTop value
                    bool irtTopFound = false;
                    // The domain counts as having IRT-top use if any controller is in a top state,
                    // or any non-controller participant's device uses an IRT-top class. With the
                    // RtA default of DoesDeviceSubmoduleUseIrtTop, a device without a frame-class
                    // attribute already counts.
                    foreach (IConfigBase controllerSubmodule in allContollers)
                    {
                        if (Utility.IsProfinetControllerInterfaceSubmodule(controllerSubmodule))
                        {
                            // The indexer throws if a controller interface in Participants is
                            // missing from controllerTable.
                            var crState = controllerTable[controllerSubmodule];
                            if (crState == ControllerRtClassState.IrtTopChecked
                                || crState == ControllerRtClassState.IrtTopUnchecked
                                || crState == ControllerRtClassState.RtTopUnchecked
                                || crState == ControllerRtClassState.RtTopChecked)
                            {
                                irtTopFound = true;
                                break;
                            }
                        }
                        else if (DoesDeviceSubmoduleUseIrtTop(controllerSubmodule.CoreObject))
                        {
                            irtTopFound = true;
                            break;
                        }
                    }

                    if (!irtTopFound)
                    {
                        // no port with an IRT or IRT TOP value found - set controller default class
                        // and finish algorithm
                        controllerTable[interfaceSubmodule] = ControllerRtClassState.Unchecked;
                        return result;
                    }

                    controllerTable[interfaceSubmodule] = ControllerRtClassState.IrtTopChecked;
                }

                // A controller that has no entry in allFoundPnFrames still joins the island, with
                // an empty frame list.
                List<IPnFrameData>     frameList = new List<IPnFrameData>();
                // Get frame list of current controller
                if (allFoundPnFrames.ContainsKey(interfaceSubmodule))
                {
                    frameList = GetIrtTopFrames(interfaceSubmodule, allFoundPnFrames);
                }

                // topIsland is created on first use, so it stays null when no controller reaches
                // this point.
                if (topIsland == null)
                {
                    topIsland = new Dictionary<IConfigBase, List<IPnFrameData>>();
                }

                // The controller is added before recursing. This is what stops the guard at line
                // 324 from recursing forever through the Participants loop below.
                topIsland.Add(interfaceSubmodule, frameList);

                // Every participant of the domain is visited, not only neighbours. A participant
                // counts as a controller only when it is a PROFINET controller interface and is
                // not decentrally parameterized; otherwise it takes the device path.
                foreach (IConfigBase controllerSubmodule in allContollers)
                {
                    bool dxParameterizationDecentral = (uint)controllerSubmodule.AttributeAccess.GetAnyAttribute("PnPdevParametrizationDecentral", new AttributeAccessCode(), 0u) != 0;

                    result = CreateIslandThroughController(controllerSubmodule, Utility.IsProfinetControllerInterfaceSubmodule(controllerSubmodule) && !dxParameterizationDecentral, controllerTable, ref topIsland, allFoundPnFrames);

                    if (result.ResultType != PnPlannerConstants.PnPlannerResultType.Successful)
                    {
                        return result;
                    }
                }
            }
            else
            {
                // interfaceSubmodule is a not a controller (IO-Device interface)
                if (topIsland == null)
                {
                    result.ResultType = PnPlannerConstants.PnPlannerResultType.AlgorithmError;
                    return result;
                }

                // Devices whose frame class is not Dfp, IrtTop or RtA are left out of the island
                // and are not used to reach their neighbours.
                if (!DoesDeviceSubmoduleUseIrtTop(interfaceSubmodule.CoreObject))
                {
                    // Stop and take a rest if the device does not need to be used for the island
                    return result;
                }

                if (AttributeUtilities.IsIDevice(interfaceSubmodule))
                {
                    // if i-Device-Controller is an IRT-Controller
                    //     add to IRT-Top-List
                    // else 
                    //     Stop and take a rest becasue the controller itself does not need to be used  
                    //     within the actual IRT-Top-Island

                    bool addIDeviceController = true;
                    var accessCode = new AttributeAccessCode();

                    IConfigBase dev = NavigationUtilities.GetIODevice(interfaceSubmodule.ConfigObject, null);
                    var adjustedSyncRole = PnAttributeUtility.GetAdjustedSyncRole(dev);
                    // With a sync role, an I-device keeps its frames only if it controls devices
                    // itself or is a sender or receiver. Without a sync role it always keeps them.
                    if (adjustedSyncRole != AttributeValues.PnIrtSyncRole.None)
                    {
                        // without a controller there is no need to look for pnio or proxy frames
                        addIDeviceController =
                            (NavigationUtilities.GetDevicesOfController(interfaceSubmodule.CoreObject).Count > 0)
                            || (bool)interfaceSubmodule.AttributeAccess.GetAnyAttribute("IsSender", accessCode, false)
                            || (bool)interfaceSubmodule.AttributeAccess.GetAnyAttribute("IsReceiver", accessCode.GetNew(), false);
                    }

                    if (addIDeviceController)
                    {
                        List<IPnFrameData> frameList = GetIrtTopFrames(interfaceSubmodule,allFoundPnFrames);
                        topIsland.Add(interfaceSubmodule, frameList);
                    }
                    else
                    {
                        // A null frame list marks an island member that brings no frames of its
                        // own. Plain IO devices are always entered this way.
                        topIsland.Add(interfaceSubmodule, null);
                    }
                }
                else
                {
                    // This interface is no Controller Submodule
                    topIsland.Add(interfaceSubmodule, null);
                }

                // Devices go on only through direct port neighbours, unlike controllers, which
                // visit all participants.
                IList<IConfigBase> directlyConnected =
                    GetDirectlyConnectedSubmodules(interfaceSubmodule.HwcnBasicsFacade, interfaceSubmodule.CoreObject, controllerTable, ref result);

                // A tool-changer port error from GetDirectlyConnectedSubmodules is passed up
                // unchanged. In that case directlyConnected is null and must not be enumerated.
                if (result.ResultType != PnPlannerConstants.PnPlannerResultType.Successful)
                {
                    return result;
                }

                foreach (IConfigBase submodule in directlyConnected)
                {
                    bool dxParameterizationDecentral = (uint)submodule.AttributeAccess.GetAnyAttribute("PnPdevParametrizationDecentral", new AttributeAccessCode(), 0u) != 0;

                    result = CreateIslandThroughController(submodule, Utility.IsProfinetControllerInterfaceSubmodule(submodule) && !dxParameterizationDecentral, controllerTable, ref topIsland, allFoundPnFrames);

                    if (result.ResultType != PnPlannerConstants.PnPlannerResultType.Successful)
                    {
                        return result;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the max RTC1/2 length
        /// </summary>
        /// <param name="allPnFrames">all PN frames</param>
        /// <returns>Length</returns>
        public uint GetMaxRTC12FrameLength(List<List<IPnFrameData>> allPnFrames)
        {
            // A long accumulator is used, and the result is converted to uint at the end.
            // Convert.ToUInt32 throws OverflowException for a value over uint.MaxValue, and it
            // cannot be negative here because the start value is 0.
            long maxLengthPnIoFramePart = 0;

            foreach (List<IPnFrameData> pnFrameDataList in allPnFrames)
            {
                foreach (IPnFrameData pnFrameData in pnFrameDataList)
                {
                    // Only class 1 and class 2 frames count. With none of them the result is 0.
                    if (pnFrameData.FrameClass == 1 || pnFrameData.FrameClass == 2)
                    {
                        maxLengthPnIoFramePart = Math.Max(pnFrameData.GetTotalFrameLength(false), maxLengthPnIoFramePart);
                    }
                }
            }

            // 20 is taken off only when the maximum is greater than 20. For example 84 gives 64,
            // while 20 stays 20 and 7 stays 7, so the result never goes below zero.
            if (maxLengthPnIoFramePart > 20)
            {
                maxLengthPnIoFramePart -= 20;
            }

            var result = Convert.ToUInt32(maxLengthPnIoFramePart);

            return result;
        }

        #region Private Methods

        /// <summary>
        /// Gets states (bitmask list) that are flows / instances of a frame
        /// </summary>
        /// <param name="controllerSubmodule">Filter to specific controller</param>
        /// <param name="allPnFrames">All found pn frames</param>
        /// <returns></returns>
        private List<IPnFrameData> GetIrtTopFrames(IConfigBase controllerSubmodule,IDictionary<IConfigBase, ICollection<IPnFrameData>> allPnFrames)
        {
            var irtFrameContainer = new List<IPnFrameData>();
            // The indexer throws if controllerSubmodule has no entry. A null entry gives an empty
            // list.
            var frameList = allPnFrames[controllerSubmodule];

            if (frameList == null)
            {
                return irtFrameContainer;
            }

            // The result is a new list, so changes to it do not affect the collection stored in
            // allPnFrames.
            foreach (IPnFrameData pnFrameData in frameList.AsEnumerable())
            {
                irtFrameContainer.Add(pnFrameData);
            }

            return irtFrameContainer;
        }

        /// <summary>
        /// Replaces the OriginalFrameId of all subframes of the given PnDfpFrameData object with the
        /// MessageId of the corresponding IPnFrameData object.
        /// </summary>
        /// <param name="dfpFrameData">The frame data.</param>
        /// <param name="pnFrameDataMessageIds">A dictionary with PnFrameData objects indexed by MessageId..</param>
        internal List<IPnFrameData> FillDfpFrame(PnDfpFrameData dfpFrameData, IDictionary<long, IPnFrameData> pnFrameDataMessageIds)
        {
            // Subframes are resolved in the order of dfpFrameData.Subframes.Values, and
            // relatedFrameList keeps that order. Later "first subframe" values depend on it.
            var relatedFrameList = new List<IPnFrameData>();

            // replace each reference to the original frame id with a reference to the corresponding message id
            foreach (IPnSubframeData sfd in dfpFrameData.Subframes.Values)
            {
                PnSubframeData psfd = sfd as PnSubframeData;
                // Every subframe must be a PnSubframeData whose OriginalFrameId is a key of
                // pnFrameDataMessageIds. A missing key throws KeyNotFoundException.
                relatedFrameList.Add(pnFrameDataMessageIds[psfd.OriginalFrameId]);
            }

            // determine the minimum StationNumber, not (!) the 0x8x0y StationNumberTag
            int minStationNumber = Int32.MaxValue;
            // For example, grouped frames with station numbers 7, 3 and 5 give the DFP frame
            // station number 3.
            foreach (IPnFrameData pnFrameData in relatedFrameList)
            {
                if (pnFrameData.StationNumber < minStationNumber)
                {
                    minStationNumber = pnFrameData.StationNumber;
                }
            }

            dfpFrameData.StationNumber = minStationNumber;
            dfpFrameData.FrameType = 0;    // "DCP", normally specialized to 4
            dfpFrameData.FrameClass = 3;   // Class should be 3 when Preplanning module is executed

            // set MinFrameIntervall to biggest period in the group


            long minFrameIntervall = Int64.MinValue;
            // The largest interval wins. For example, intervals 32 and 128 give 128, so the
            // grouped frame is not sent faster than its slowest member allows.
            foreach (IPnFrameData pnFrameData in relatedFrameList)
            {
                if (pnFrameData.MinFrameIntervall > minFrameIntervall)
                {
                    minFrameIntervall = pnFrameData.MinFrameIntervall;
                }
            }

            dfpFrameData.MinFrameIntervall = minFrameIntervall;

            //  Supported ReductionRatios etc.
            var suppRRNonPowList = new List<long>[relatedFrameList.Count];
            var suppRRPowList = new List<long>[relatedFrameList.Count];
            var suppSendClockFactorsList = new List<long>[relatedFrameList.Count];
            for (int i = 0; i < relatedFrameList.Count; i++)
            {
                IPnFrameData currDfFrameData = relatedFrameList[i];
                suppRRNonPowList[i] = currDfFrameData.SuppRRNonPow;
                suppRRPowList[i] = currDfFrameData.SuppRRPow;
                suppSendClockFactorsList[i] = currDfFrameData.SuppSendClockFactors;
            }

            // Each support list of the DFP frame holds only the values every member supports. For
            // example {1,2,4} and {2,4,8} give {2,4}, and an empty intersection leaves an empty
            // list.
            dfpFrameData.SuppRRNonPow = GetIntersection(suppRRNonPowList);
            dfpFrameData.SuppRRPow = GetIntersection(suppRRPowList);
            dfpFrameData.SuppSendClockFactors = GetIntersection(suppSendClockFactorsList);

            byte updateTimeMode = 0;
            // The highest UpdateTimeMode of the group is used, with 0 when all members are 0.
            foreach (IPnFrameData pnFrameData in relatedFrameList)
            {
                if (pnFrameData.UpdateTimeMode > updateTimeMode)
                {
                    updateTimeMode = pnFrameData.UpdateTimeMode;
                }
            }

            dfpFrameData.UpdateTimeMode = updateTimeMode;

            // has at least one subframe user data
            bool hasUsingData = false;
            foreach (IPnFrameData pnFrameData in relatedFrameList)
            {
                if(pnFrameData.HasUsingData)
                {
                    hasUsingData = true;
                    break;
                }
            }

            dfpFrameData.HasUsingData = hasUsingData;

            // initialize with max values, so that all values of it's first SubframeData could override 
            // the init value
            int slotNumber = int.MaxValue, subSlotNumber = int.MaxValue;
            // The slot and subslot come together from the member with the smallest slot number. On
            // a tie the earlier member wins, because only a strictly smaller slot replaces the
            // pair.
            foreach (IPnFrameData ipfd in relatedFrameList)
            {
                if (ipfd.SlotNumber < slotNumber)
                {
                    slotNumber = ipfd.SlotNumber;
                    subSlotNumber = ipfd.SubSlotNumber;
                }
            }

            dfpFrameData.SlotNumber = slotNumber;
            dfpFrameData.SubSlotNumber = subSlotNumber;

            // At least one subframe is required. With no subframes, relatedFrameList[0] throws
            // ArgumentOutOfRangeException.
            var firstSubframe = relatedFrameList[0];

            dfpFrameData.FrameDirection = firstSubframe.FrameDirection;
            dfpFrameData.DeviceLocalReductionRatio = firstSubframe.DeviceLocalReductionRatio;
            dfpFrameData.SendClockFactor = firstSubframe.SendClockFactor;
            dfpFrameData.FrameMultiplier = firstSubframe.FrameMultiplier;
            dfpFrameData.FixedPhaseNumber = firstSubframe.FixedPhaseNumber;
            dfpFrameData.ProxyNumber = firstSubframe.ProxyNumber;
            dfpFrameData.IoSyncRole = firstSubframe.IoSyncRole;
            dfpFrameData.WatchdogFactor = firstSubframe.WatchdogFactor;
            dfpFrameData.DataHoldFactor = firstSubframe.DataHoldFactor;

            // Any non-zero redundant frame ID of the first member is stored as 1 rather than
            // copied; a zero leaves the DFP value as it was.
            if (firstSubframe.RedundantFrameID != 0)
            {
                dfpFrameData.RedundantFrameID = 1;
            }

            return relatedFrameList;
        }

        /// <summary>
        /// calculates the intersection of n lists
        /// </summary>
        /// <param name="lists">list of n lists</param>
        /// <returns>list that contains all elements that are contained in the n lists</returns>
        private static List<long> GetIntersection(params List<long>[] lists)
        {
            List<long> returnValue = new List<long>();

            if (lists == null || lists.Length == 0)
            {
                return returnValue;
            }

            // The input lists are copied before sorting, so the caller's lists keep their order.
            List<long>[] orderedLists = new List<long>[lists.Length];

            // copy all elements
            for (int i = 0; i < lists.Length; i++)
            {
                orderedLists[i] = new List<long>(lists[i]);
                // BinarySearch relies on ascending order. It would give wrong misses on unsorted
                // data.
                orderedLists[i].Sort(); // required for binary search!
            }

            // step through elements of first list (any other would do)
            // for each element look if it is in all other lists, which is quick due to sorting
            // all elements that are in all lists are added to return value
            for (int i = 0; i < orderedLists[0].Count; i++)
            {
                bool intersectAllLists = true;
                for (int j = 1; j < orderedLists.Length; j++)
                {
                    if (orderedLists[j].BinarySearch(orderedLists[0][i]) < 0)
                    {
                        intersectAllLists = false;
                        break;
                    }
                }

                if (intersectAllLists)
                {
                    returnValue.Add(orderedLists[0][i]);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// This method gets the related receiver of a ACF frame - works for Dataframes only
        /// It returns a IConfigObjectCollection too make sure, if there is more than one device interface 
        /// submodule this list is also returned
        /// </summary>
        /// <param name="frameData">The frame data which is processed.</param>
        /// <param name="acfSyncDomain">The acf synchronization domain.</param>
        /// <param name="controllerInterface">The controller interface, where the frame originate from. </param>
        /// <param name="interfaceIdIoConnectorIdMapping">The interface ID IO connector ID mapping.</param>
        /// <returns>
        /// IConfigBase object that is the receiver
        /// </returns>
        internal static IConfigObjectCollection GetReceiversOfFrame(IPnFrameData frameData, AcfSyncDomain acfSyncDomain,
                                                            IConfigBase controllerInterface,
                                                            IDictionary<int, List<int>> interfaceIdIoConnectorIdMapping)
        {
            // Only the controller equal to controllerInterface is looked at; the loop just finds
            // it in the domain list.
            IList<IConfigBase> syncDomainParticipants = acfSyncDomain.AllControllerSubmodulesInDomain;
            IConfigObjectCollection dfpParticipants = acfSyncDomain.ConfigObject.HwcnBasicsFacade.CreateConfigObjectCollection();

            if (syncDomainParticipants == null)
            {
                return dfpParticipants;
            }

            // Only one subframe -> no DFP
            if (frameData.CoreIds.Count == 1)
            {
                // For all controller-interfaces in the sync-domain ...
                foreach (IConfigBase controler in syncDomainParticipants)
                {
                    if (controler.Equals(controllerInterface))
                    {
                        // Get device-interface of the controller to the coreId from the frame
                        IConfigObjectCollection deviceInterfaceSubmodules = GetDeviceInterfacesOfIoDevices(
                            controler,
                            new List<int>() { frameData.CoreId },
                            acfSyncDomain,
                            interfaceIdIoConnectorIdMapping);

                        // If no device interface is mapped to the core ID, the receivers are taken
                        // from the controller's connected interfaces. DX frames of type 3 skip
                        // this and end with no receiver.
                        if (deviceInterfaceSubmodules == null || deviceInterfaceSubmodules.Count == 0)
                        {
                            bool isDataExchangeDevice = PnDxUtility.ExistsDirectDataExchange(controler);

                            // Communication type is not DxRbK, use connected interface modules of current interface modules
                            if (frameData.FrameType != 3)
                            {
                                //There are the following controller - device scenarios where this property does not work
                                //1. Frame from Controller to (A virtual subslot of a station)
                                //   A virtual subslot of a station does not have connections - it is just reference.
                                //   you must use the configured receiver and not the related controller interface  
                                //2. Frame from Controller to (Variable of a virtual submodule)
                                //   A variable of virtual submodule has no connection. So we reference the producer submodule to get the config object
                                //   where the connections have been defined.
                                //3. Dx case we must get the variables using PnDxUtilitites

                                if (!isDataExchangeDevice)
                                {
                                    deviceInterfaceSubmodules =  NavigationUtilities.GetConnectedInterfaces(controler);
                                }
                                else
                                {
                                    var senderCoreObject = PnDxUtility.GetVirtualDeviceSender(controler.CoreObject);
                                    deviceInterfaceSubmodules =  PnDxUtility.GetReceiverInterfaceSubmodulesByFrame(controllerInterface.HwcnBasicsFacade.GetConfigObject(senderCoreObject), frameData);

                                }

                            }

                            if (deviceInterfaceSubmodules == null || deviceInterfaceSubmodules.Count == 0)
                            {
                                continue;
                            }

                            if (!isDataExchangeDevice)
                            {
                                // Input frames are received by the controller itself. Output
                                // frames go to the first device interface only, except in the
                                // data-exchange case below, which adds every receiver.
                                dfpParticipants.Add((frameData.FrameDirection == PnFrameDirection.Input) ? controler : deviceInterfaceSubmodules[0]);
                                break;
                            }

                            foreach (IConfigBase receiver in deviceInterfaceSubmodules)
                            {
                                dfpParticipants.Add((frameData.FrameDirection == PnFrameDirection.Input) ? controler : receiver);
                            }
                            break;
                        }
                        else
                        {
                            dfpParticipants.Add((frameData.FrameDirection == PnFrameDirection.Input) ? controler : deviceInterfaceSubmodules[0]);
                            break;
                        }
                    }
                }
            }
            else
            {
                // For DFP's add all related subframes as receiver
                // The first MessageId related to a subframe indicates that this DFP is a PnDataFrameType.ProducerDfpFrameFragmentation !!!
                IPnDfpFrameData dfpFrameData = frameData as IPnDfpFrameData;

                if (dfpFrameData != null)
                {
                    // if FrameDirection = Input then GetContainer all Devices easy and fast via subframes
                    // else GetContainer all the sender device interfaces and add only the frames that are from him
                    // in independent framing each pair of sent and received dx1 frames we must break after each of its pair of frames
                    List<int> messageIds = new List<int>();
                    // For input DFP frames the last subframe is left out of the lookup. For
                    // example, 4 subframes give the core IDs of the first three, while output
                    // frames use all 4.
                    for (int i = 0; i < (dfpFrameData.FrameDirection == PnFrameDirection.Input? dfpFrameData.Subframes.Count - 1 : dfpFrameData.Subframes.Count); i++)
                    {
                        messageIds.Add(dfpFrameData.Subframes.Values[i].CoreId);
                    }

                    // For all controller-interfaces in the sync-domain ...
                    foreach (IConfigBase controler in syncDomainParticipants)
                    {
                        if (controler.Equals(controllerInterface))
                        {
                            // Get device-interfaces of the controller with coreIds from the frame
                            IConfigObjectCollection deviceInterfaceSubmodules = GetDeviceInterfacesOfIoDevices(
                                controler,
                                messageIds,
                                acfSyncDomain,
                                interfaceIdIoConnectorIdMapping);

                            // GetDeviceInterfacesOfIoDevices gives an empty collection unless
                            // every core ID is resolved, so a partly resolved DFP adds no
                            // receiver.
                            if (deviceInterfaceSubmodules != null && deviceInterfaceSubmodules.Count != 0)
                            {
                                if(frameData.FrameDirection == PnFrameDirection.Input)
                                {
                                    dfpParticipants.Add(controler);
                                }
                                dfpParticipants.AddRange(deviceInterfaceSubmodules);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // This is no DFP-Frame
                    foreach (IConfigBase controler in syncDomainParticipants)
                    {
                        // This branch matches the controller by the hash code of its core object
                        // rather than by Equals as the other branches do.
                        if (controler.CoreObject.GetHashCode() == controllerInterface.CoreObject.GetHashCode())
                        {
                            // Get device-interface of the controller with coreIds from the frame
                            IConfigBase deviceInterfaceSubmodule = GetDeviceInterfaceOfCoreIds(
                                controler,
                                frameData.CoreIds,
                                acfSyncDomain,
                                interfaceIdIoConnectorIdMapping);

                            if (deviceInterfaceSubmodule != null)
                            {
                                dfpParticipants.Add((frameData.FrameDirection == PnFrameDirection.Input) ? controler : deviceInterfaceSubmodule);
                                break;
                            }
                        }
                    }
                }
            }

            return dfpParticipants;
        }

        /// <summary>
        /// This method gets the related sender of a ACF frame - works for Dataframes only
        /// </summary>
        /// <param name="frameData">The frame data.</param>
        /// <param name="acfSyncDomain">The acf sync domain.</param>
        /// <param name="controllerInterface">The controller interface.</param>
        /// <param name="interfaceIdIoConnectorIdMapping">The interface ID IO connector ID mapping.</param>
        /// <returns>IConfigBase object that is the sender</returns>
        internal static IConfigBase GetSenderOfFrame(IPnFrameData frameData, AcfSyncDomain acfSyncDomain,
                                                IConfigBase controllerInterface,
                                                IDictionary<int, List<int>> interfaceIdIoConnectorIdMapping)
        {
            IConfigBase sender = null;
            IList<IConfigBase> syncDomainParticipants = acfSyncDomain.AllControllerSubmodulesInDomain;

            if (syncDomainParticipants == null)
            {
                return null;
            }

            // For all controller-interfaces in the sync-domain ...
            foreach (IConfigBase controler in syncDomainParticipants)
            {
                if (controler.Equals(controllerInterface))
                {
                    // A plain frame uses its first core ID. A DFP frame uses the core ID of its
                    // last subframe, which ends the DFP sequence.
                    int coreId = frameData.CoreIds[0];

                    // If the frame corresponds to a DFP frame, use the last coreId instead of the first - it is the frame ending the DFP sequence
                    // Another possibility is to use the (!!) first coreId for consumer DFP (only one except for proxies) and
                    // the last coreId for producer DFP

                    if (frameData.CoreIds.Count > 1)
                    {
                        IPnDfpFrameData dfpFrameData = frameData as IPnDfpFrameData;

                        if (dfpFrameData != null)
                        {
                            coreId = dfpFrameData.Subframes.Values[dfpFrameData.Subframes.Count - 1].CoreId;
                        }
                        else
                        {
                            // This is no DFP-Frame, but contains more than one id??
                            var devive = GetDeviceInterfaceOfCoreIds(
                                controler,
                                frameData.CoreIds,
                                acfSyncDomain,
                                interfaceIdIoConnectorIdMapping);

                            if (devive == null)
                                continue;

							// Without a matching device the loop goes on to the next controller,
							// which cannot match again, so the sender stays null.
							sender = (frameData.FrameDirection == PnFrameDirection.Input) ? devive : controler;
                            break;
                        }
                    }
                    // see if the coreid belongs to an IO device
                    // Get device-interface of the controller to the coreId from the frame
                    IConfigObjectCollection deviceInterfaceSubmodules = GetDeviceInterfacesOfIoDevices(
                        controler,
                        new List<int>() { coreId },
                        acfSyncDomain,
                        interfaceIdIoConnectorIdMapping);

                    if (deviceInterfaceSubmodules == null || deviceInterfaceSubmodules.Count == 0)
                    {
                        bool controllerInserted = false;
                        // For dx1 (type 3) or drqrt (type 5) with an empty, non-null lookup
                        // result, the controller itself is put first. The sender is then the
                        // controller for both directions.
                        if (frameData.FrameType == 3 || frameData.FrameType == 5) //dx1 or drqrt
                        {
                            // It is possible that the frame belongs to a virtual interface (dx1 or drqrt)
                            // so check whether there is an Device-Interface that belongs to a DXDevice
                            if (deviceInterfaceSubmodules != null)
                            {
                                deviceInterfaceSubmodules.Insert(0, controler);
                                controllerInserted = true;
                            }
                        }

                        if (!controllerInserted)
                        {
                            bool isDataExchangeDevice = PnDxUtility.ExistsDirectDataExchange(controler);

                            if (!isDataExchangeDevice)
                            {
                                deviceInterfaceSubmodules = NavigationUtilities.GetConnectedInterfaces(controler);
                            }
                            else
                            {
                                // get the coreObject of the sender interface of the device to which the virtual subslot is plugged
                                var sourceInterface = PnDxUtility.GetVirtualDeviceSender(controler.CoreObject);
                                deviceInterfaceSubmodules = PnDxUtility.GetReceiverInterfaceSubmodulesByFrame(controllerInterface.HwcnBasicsFacade.GetConfigObject(sourceInterface), frameData);
                            }
                        }

                        if (deviceInterfaceSubmodules == null || deviceInterfaceSubmodules.Count == 0)
                        {
                            continue;
                        }

                        // Input frames are sent by the first device interface found; output frames
                        // are sent by the controller.
                        sender = (frameData.FrameDirection == PnFrameDirection.Input) ? deviceInterfaceSubmodules[0] : controler;
                        break;
                    }
                    else
                    {
                        sender = (frameData.FrameDirection == PnFrameDirection.Input) ? deviceInterfaceSubmodules[0] : controler;
                        break;
                    }
                }
            }
            return sender;
        }

        /// <summary>
        /// Return all the device submodule interfaces that are connected directly to the specified controller, taking into
        /// account port redundancy. The method follows the connections of the specified controller and adds all the 
        /// device interfaces it finds until it detects a controller interface on the other side of the port. In that case
        /// it doesn't follow the line any further.
        /// </summary>
        /// <param name="facade">The HwcnBasics facade of the controller submodule.</param>
        /// <param name="interfaceSubmodule">The controller interface as ICoreObject.</param>
        /// <param name="controllerTable">The controller table, which contains the RT / IRT classes of the individual controllers.</param>
        /// <param name="result">The result.</param>
        /// <returns>A list of device interfaces.</returns>
        private IList<IConfigBase> GetDirectlyConnectedSubmodules(
          IHwcnBasicsFacade facade,
          ICoreObject interfaceSubmodule,
          IDictionary<IConfigBase, PnPlannerHelper.ControllerRtClassState> controllerTable,
          ref PnPlannerResult result)
        {
            var resultConnectedSubmodules = new List<IConfigBase>();

            // Every early exit returns an empty list and leaves result as it was. Only the normal
            // path at the end sets it to Successful.
            if (interfaceSubmodule == null)
            {
                return resultConnectedSubmodules;
            }

            ICoreObject interfaceNode = NavigationUtilities.GetNode(facade, interfaceSubmodule, (int)NodeType.Interface);
            if (interfaceNode == null)
            {
                return resultConnectedSubmodules;
            }

            ICoreObject subnet = NavigationUtilities.GetSubnet(interfaceNode);
            if (subnet == null)
            {
                return resultConnectedSubmodules;
            }

            var portSubmodules = NavigationUtilities.GetPortModulesCore(interfaceSubmodule);
            foreach (ICoreObject portModule in portSubmodules)
            {
                var connectedPorts = portModule.GetLinkedObjects(DeviceItemData.PortToPorts);
                if (connectedPorts == null)
                {
                    continue;
                }

                var connectedPortCount = connectedPorts.Count;

                // If there is no connection then continue with next port
                if (connectedPortCount == 0)
                {
                    continue;
                }

                // If there ist just one connection, then get followingInterfaceSubModule 
                if (connectedPortCount == 1)
                {
                    // Get all connected InterfaceSubmodules
                    ICoreObject followingInterfaceSubmodule = NavigationUtilities.GetInterfaceOfPort(connectedPorts[0]);
                    if (followingInterfaceSubmodule == null)
                    {
                        continue;
                    }

                    ICoreObject foundInterfaceNode = NavigationUtilities.GetNode(facade, followingInterfaceSubmodule, (int)NodeType.Interface);
                    if (foundInterfaceNode == null)
                    {
                        continue;
                    }

                    ICoreObject foundSubnet = NavigationUtilities.GetSubnet(foundInterfaceNode);
                    if (foundSubnet == null)
                    {
                        continue;
                    }

                    // If we find a controller, we have to check if the controller will be included in the calculation via RT or IRT top
                    ICoreObject foundController = NavigationUtilities.GetSyncDomainOfInterface(facade, followingInterfaceSubmodule);
                    if (foundController == null)
                    {
                        continue;
                    }

                    if (foundSubnet.Id != subnet.Id)
                    {
                        continue;
                    }

                    if (foundController.Id != this.SyncDomain.ConfigObject.CoreObject.Id)
                    {
                        continue;
                    }

                    if (followingInterfaceSubmodule.Equals(interfaceSubmodule))
                    {
                        // for example for self-loop to one self
                        continue;
                    }

                    IConfigBase connectedSubmodule = facade.GetConfigObject(followingInterfaceSubmodule);
                    // Several ports may lead to the same neighbour; it is listed once.
                    if (!resultConnectedSubmodules.Contains(connectedSubmodule))
                    {
                        resultConnectedSubmodules.Add(connectedSubmodule);
                    }
                }
                else
                {
                    foreach (ICoreObject connectedPort in connectedPorts)
                    {
                        ICoreObject foundInterfaceSubmodule = NavigationUtilities.GetInterfaceOfPort(connectedPort);

                        ICoreObject foundInterfaceNode = NavigationUtilities.GetNode(facade, foundInterfaceSubmodule, (int)NodeType.Interface);

                        ICoreObject foundSubnet = NavigationUtilities.GetSubnet(foundInterfaceNode);

                        ICoreObject foundController = NavigationUtilities.GetSyncDomainOfInterface(facade, foundInterfaceSubmodule);

                        if (foundController == null || foundSubnet == null)
                        {
                            continue;
                        }

                        if (foundSubnet.Id != subnet.Id)
                        {
                            continue;
                        }

                        if (foundController.Id != this.SyncDomain.ConfigObject.CoreObject.Id)
                        {
                            continue;
                        }

                        bool irtTopUsed;
                        if (Utility.IsProfinetControllerInterfaceSubmodule(foundInterfaceSubmodule))
                        {
                            // The indexer throws if the neighbouring controller is not in
                            // controllerTable.
                            var controllerRtClassState = controllerTable[facade.GetConfigObject(foundInterfaceSubmodule)];
                            irtTopUsed = (controllerRtClassState == ControllerRtClassState.IrtTopChecked || controllerRtClassState == ControllerRtClassState.IrtTopUnchecked || controllerRtClassState == ControllerRtClassState.RtTopUnchecked || controllerRtClassState == ControllerRtClassState.RtTopChecked);
                        }
                        else
                        {
                            irtTopUsed = DoesDeviceSubmoduleUseIrt(foundInterfaceSubmodule);
                        }

                        if (irtTopUsed)
                        {
                            result.ResultType = PnPlannerConstants.PnPlannerResultType.ToolChangerError;
                            result.MessageId = "CC_ERROR_CYTATO_TOOL_CHANGER_ERROR";
                            result.MessageParameters = new String[] { AttributeUtilities.GetName(interfaceSubmodule) + "/" + AttributeUtilities.GetName(portModule) };
                            // On a tool-changer error the method returns null, not an empty list.
                            // Callers must check result before using the list.
                            return null;
                        }
                    }
                }
            }

            // This overwrites any result state passed in with Successful.
            result.ResultType = PnPlannerConstants.PnPlannerResultType.Successful;
            return resultConnectedSubmodules;
        }

        /// <summary>
        /// Check if the IO-Device, at which this interface-submodule is plugged uses IRT-Top frames
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <returns>true if device uses IrtTop-Frames</returns>
        private bool DoesDeviceSubmoduleUseIrtTop(ICoreObject interfaceSubmodule)
        {
            ICoreObject device = NavigationUtilities.GetIODevice(interfaceSubmodule, null);

            if (device == null)
            {
                return false;
            }

            // A device without the PnIoFrameClass attribute is treated as RtA.
            AttributeValues.PnIoFrameClass pnIoFrameClass = AttributeValues.PnIoFrameClass.RtA; // default

            // device does not have to provide support for PnIoFrameClass
            // -> default class is "RtA"
            object attributeValue = AttributeUtilities.GetAttribute(device, "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData", "PnIoFrameClass");
            if (attributeValue != null)
            {
                pnIoFrameClass = (AttributeValues.PnIoFrameClass)Convert.ToInt64(attributeValue);
            }

            // RtA counts as an IRT-top user here, together with Dfp and IrtTop. So unless a device
            // states another class, it counts.
            if (pnIoFrameClass == AttributeValues.PnIoFrameClass.Dfp ||
                pnIoFrameClass == AttributeValues.PnIoFrameClass.IrtTop ||
                pnIoFrameClass == AttributeValues.PnIoFrameClass.RtA)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check if the IO-Device, at which this interface-submodule is plugged uses IRT frames
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <returns>true if device uses IRT-Frames</returns>
        private bool DoesDeviceSubmoduleUseIrt(ICoreObject interfaceSubmodule)
        {
            ICoreObject device = NavigationUtilities.GetIODevice(interfaceSubmodule, null);

            if (device == null)
            {
                return false;
            }

            AttributeValues.PnIoFrameClass pnIoFrameClass = AttributeValues.PnIoFrameClass.RtA; // default

            // device does not have to provide support for PnIoFrameClass
            // -> default class is "RtA"
            object attributeValue = AttributeUtilities.GetAttribute(device, "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData", "PnIoFrameClass");
            if (attributeValue != null)
            {
                pnIoFrameClass = (AttributeValues.PnIoFrameClass)Convert.ToInt64(attributeValue);
            }

            // Only the Dfp class counts as IRT here, a narrower test than
            // DoesDeviceSubmoduleUseIrtTop.
            if (pnIoFrameClass == AttributeValues.PnIoFrameClass.Dfp)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Interface and IO Mapping (copied from DataFrameCreator)

        /// <summary>
        /// This method tries to get a list of interfaces which correspond to the given controller interface submodule (DfpParticipants)
        /// and a list of coreIds. Every coreId is a alive IO device. 
        /// </summary>
        /// <param name="controllerInterfaceSubmodule">A controller interface submodule</param>
        /// <param name="coreIds">A list of coreIds</param>
        /// <param name="acfSyncDomain">The synchronized domain of the given controller interface submodule</param>
        /// <param name="itfIdIocIdMapping">a dictionary for fast mapping of interface id to io coreids</param>
        /// <returns>Offline representations of the alive interface modules</returns>
        private static IConfigObjectCollection GetDeviceInterfacesOfIoDevices(IConfigBase controllerInterfaceSubmodule,
            List<int> coreIds, IAcfDomain acfSyncDomain,
                                            IDictionary<int, List<int>> itfIdIocIdMapping)
        {
            if (controllerInterfaceSubmodule == null || coreIds == null || coreIds.Count == 0)
            {
                return null;
            }

            // Results are stored by the position of the matched core ID, so the returned
            // collection has the same order as coreIds.
            IConfigBase[] ifDeviceInterfaceSubmodules = new IConfigBase[coreIds.Count];
            int countInterfaceSubmodules = 0;

            foreach (IConfigBase tmpCop in acfSyncDomain.Participants)
            {
                List<int> tmpInterfaceIdIoDevices;
                // Mapping keys are hash codes of core object IDs, the same keys that
                // BuildInterfaceAndIODeviceMapping writes.
                if (itfIdIocIdMapping.TryGetValue(tmpCop.CoreObject.Id.GetHashCode(), out tmpInterfaceIdIoDevices))
                {
                    int index = -1;
                    // first loop to find a direct IO devices match (not a proxy)
                    foreach (int iocid in tmpInterfaceIdIoDevices)
                    {
                        index = coreIds.IndexOf(iocid);
                        if (index != -1)
                            break;
                    }

                    // Participants without a direct match try a DP proxy. CheckForProxy scans all
                    // participants each time, so it can return the same proxy interface for
                    // several participants.
                    if (index == -1)
                    {
                        int coreIdproxy;
                        // no partner found yet - loop again to look for a proxy
                        IConfigBase deviceInterfaceModuleWithProxy = CheckForProxy(acfSyncDomain.Participants, coreIds, out coreIdproxy);
                        if (deviceInterfaceModuleWithProxy == null)
                            continue;
                        index = coreIds.IndexOf(coreIdproxy);
                        ifDeviceInterfaceSubmodules[index] = deviceInterfaceModuleWithProxy;
                        countInterfaceSubmodules++;
                        if (countInterfaceSubmodules == coreIds.Count) // can't be more as that
                            break;
                        continue;
                    }

                    ifDeviceInterfaceSubmodules[index] = tmpCop;
                    countInterfaceSubmodules++;

                    if (countInterfaceSubmodules == coreIds.Count)
                        break;
                }
            }

            // Not all communication devices could be related to a interface submodule
            // return empty result collection

            IConfigObjectCollection returnCollection = controllerInterfaceSubmodule.ConfigObject.HwcnBasicsFacade.CreateConfigObjectCollection();

            // Unless every core ID is resolved, an empty collection is returned. Null is returned
            // only for null or empty arguments.
            if (countInterfaceSubmodules != coreIds.Count)
            {
                return returnCollection;
            }

            foreach (var iface in ifDeviceInterfaceSubmodules)
            {
                returnCollection.Add(iface);
            }

            return returnCollection;
        }

        /// <summary>
        /// This method tries to get the corresponding interface submodule (DfpParticipants)
        /// of a given controller interface and a list of coreIds.
        /// Every coreId is a alive IO device. 
        /// </summary>
        /// <param name="controllerInterfaceSubmodule">A controller interface submodule</param>
        /// <param name="coreIds">A list of coreIds</param>
        /// <param name="acfSyncDomain">The synchronized domain of the given controller interface submodule</param>
        /// <param name="itfIdIocIdMapping">a dictionary for fast mapping of interface id to io coreids</param>
        /// <returns>Offline representations of the alive interface module</returns>
        private static IConfigBase GetDeviceInterfaceOfCoreIds(IConfigBase controllerInterfaceSubmodule,
            ICollection<int> coreIds, IAcfDomain acfSyncDomain,
            IDictionary<int, List<int>> itfIdIocIdMapping)
        {
            if (controllerInterfaceSubmodule == null || coreIds == null || coreIds.Count == 0)
            {
                return null;
            }

            int coreId = -1;

            // The first mapped device ID found in coreIds wins. If no mapping entry matches, a
            // proxy is tried and returned at once if one exists.
            foreach (List<int> tmpCoreIds in itfIdIocIdMapping.Values)
            {
                foreach (int id in tmpCoreIds)
                {
                    if (coreIds.Contains(id))
                    {
                        coreId = id;
                        break;
                    }
                }
                if (coreId != -1)
                    break;
            }

            if (coreId == -1 && itfIdIocIdMapping.Count > 0)
            {
                int coreIdproxy;
                IConfigBase deviceInterfaceModuleWithProxy = CheckForProxy(acfSyncDomain.Participants, coreIds, out coreIdproxy);
                if (deviceInterfaceModuleWithProxy != null)
                    return deviceInterfaceModuleWithProxy;
            }

            // This gives the participant whose mapped devices contain the chosen core ID, or null
            // if none does.
            foreach (IConfigBase iface in acfSyncDomain.Participants)
            {
                List<int> tmpIds;
                itfIdIocIdMapping.TryGetValue(iface.CoreObject.Id.GetHashCode(), out tmpIds);
                if (tmpIds != null)
                    if (tmpIds.Contains(coreId))
                        return iface as IConfigBase;
            }

            return null;
        }

        /// <summary>
        /// Check for proxy.
        /// </summary>
        /// <param name="participantInterfaces">The participant interfaces.</param>
        /// <param name="coreIds">The available IO device coreIds.</param>
        /// <param name="coreId">The CoreId of the proxy.</param>
        /// <returns></returns>
        private static IConfigBase CheckForProxy(IConfigObjectCollection participantInterfaces, ICollection<int> coreIds, out int coreId)
        {
            // In the first step we go through the device interfaces and check if someone has a pbLinkOperatingMode attribute != 0 , so he is a DP master
            AttributeAccessCode accessCode = new AttributeAccessCode();

            foreach (IConfigObject tmpInterface in participantInterfaces)
            {
                IConfigObject tmpConfigObj = tmpInterface.LinkAccess.ParentObject.ConfigObject;
                // The value read is ignored. Only the access code matters, since IsOkay tells
                // whether the parent has the IePbLinkOperatingMode attribute at all and so is
                // treated as a DP master.
                tmpConfigObj.AttributeAccess.GetAnyAttribute("IePbLinkOperatingMode", accessCode.GetNew(), 0);
                if (accessCode.IsOkay)
                {
                    // This is a DP master, get his slaves
                    IConfigObjectCollection dpSlaves = NavigationUtilities.GetSlavesOfDpMaster(NavigationUtilities.GetDpMasterSubmodule(tmpConfigObj));
                    foreach (IConfigObject slave in dpSlaves)
                    {
                        if (coreIds.Contains(slave.ConfigObject.CoreObject.Id.GetHashCode()))
                        {
                            // we found a proxy
                            coreId = slave.ConfigObject.CoreObject.Id.GetHashCode();
                            return tmpInterface as IConfigBase;
                        }
                    }
                }
            }

            // Without a proxy, coreId is -1, which IndexOf-based callers read as "not found".
            coreId = -1; // back compatibility

            return null;
        }

        #endregion

        #region Misc

        /// <summary>
        /// Builds an enumeration of mappings between interface ids and the pn-io ids of the corresponding alive pn-io devices.
        /// </summary>
        /// <param name="syncdomainParticipants">The IACFSyncDomain object whose interface ids are to be mapped to IO device ids.</param>
        /// <returns></returns>
        internal static Dictionary<int, List<int>> BuildInterfaceAndIODeviceMapping(IConfigObjectCollection syncdomainParticipants)
        {
            var resultDictionary = new Dictionary<int, List<int>>();

            // Participants without alive IO devices get no entry. Dictionary.Add throws if two
            // participants give the same ID hash code.
            foreach (IConfigObject syncDomainParticipant in syncdomainParticipants)
            {
                // For controler: Get device-module ID of submodule
                var ioDevices = NavigationUtilities.GetIODevices(syncDomainParticipant.ConfigObject.CoreObject);
                if (ioDevices != null)
                {
                    var devicesList = new List<int>();
                    foreach (var ioDevice in ioDevices)
                    {
                       if(ioDevice != null)
                            devicesList.Add(ioDevice.Id.GetHashCode());
                    }

                    if (devicesList.Count != 0)
                    {
                        resultDictionary.Add(syncDomainParticipant.ConfigObject.CoreObject.Id.GetHashCode(), devicesList);
                    }
                }
            }

            return resultDictionary;
        }

        #endregion

        /// <summary>
        /// This class is a return container for the Validate functions
        /// </summary>
        internal class PnPlannerResult
        {
            /// <summary>
            /// Gets or sets the type of the result.
            /// </summary>
            /// <value>
            /// The type of the result.
            /// </value>
            public PnPlannerConstants.PnPlannerResultType ResultType { get; set; }

            /// <summary>
            /// Gets or sets the message id.
            /// </summary>
            /// <value>
            /// The message id.
            /// </value>
            public string MessageId { get; set; }

            /// <summary>
            /// Gets or sets the message parameters.
            /// </summary>
            /// <value>
            /// The message parameters.
            /// </value>
            public string[] MessageParameters { get; set; }

            /// <summary>
            /// Gets or sets the description.
            /// </summary>
            /// <value>
            /// The description.
            /// </value>
            public string Description { get; set; }

            /// <summary>
            /// Gets the input parameters.
            /// </summary>
            /// <value>
            /// The parameters.
            /// </value>
            public Dictionary<string, object> Parameters { get; private set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="PnPlannerResult"/> class.
            /// </summary>
            /// <param name="resultType">Type of the result.</param>
            /// <param name="description">The description.</param>
            public PnPlannerResult(PnPlannerConstants.PnPlannerResultType resultType, string description)
            {
                this.ResultType = resultType;
                this.Description = description;
                this.MessageId = string.Empty;
                this.MessageParameters = null;
                this.Parameters = new Dictionary<string, object>();
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="PnPlannerResult"/> class.
            /// </summary>
            /// <param name="resultType">Type of the result.</param>
            /// <param name="messageId">The message id.</param>
            /// <param name="messageParameters">The message parameters.</param>
            public PnPlannerResult(PnPlannerConstants.PnPlannerResultType resultType, string messageId, string[] messageParameters)
            {
                this.ResultType = resultType;
                this.Description = string.Empty;
                this.MessageId = messageId;
                this.MessageParameters = messageParameters;
                this.Parameters = new Dictionary<string, object>();
            }
        }

        /// <summary>
        /// This class is a return container for RT-AddDataFrameModification
        /// </summary>
        internal class DfpFrameModification
        {
            /// <summary>
            /// Gets the original frames, required for configuring the DFP CoreObject outputs.
            /// </summary>
            /// <value>
            /// The original frames.
            /// </value>
            public List<IPnFrameData> OriginalFrames { get; private set; }
            
            /// <summary>
            /// Gets the Pn Dfp frame.
            /// </summary>
            /// <value>
            /// The Pn Dfp frame.
            /// </value>
            public IPnDfpFrameData DfpFrame { get; private set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="DfpFrameModification"/> class.
            /// </summary>
            /// <param name="originalFrames">The original frames, required for configuring the DFP CoreObject outputs.</param>
            /// <param name="dfpFrame">The Pn Dfp frame.</param>
            public DfpFrameModification(List<IPnFrameData> originalFrames, IPnDfpFrameData dfpFrame)
            {
                this.DfpFrame = dfpFrame;
                this.OriginalFrames = originalFrames;
            }
        }
    }
}
