using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.KnowHow.Structs;
using Siemens.Welrator.Safety.Interfaces;


namespace Siemens.Welrator.Safety.Tia.DebugService
{
    /// <summary>
    /// Realizes the <see cref="IFailsafeDebugService"/> for the online state of the Failsafe.
    /// </summary>
    internal class FailsafeOnlineDebugService : FailsafeDebugServiceBase
    {
        #region private variables

        /// <summary>
        /// The <see cref="IFOnlineDlc"/>
        /// </summary>
        private readonly IFOnlineDlc m_FOnlineDlc;

        /// <summary>
        /// The <see cref="ILegitimationService"/>
        /// </summary>
        private readonly ILegitimationService m_LegitimationService;

        /// <summary>
        /// The <see cref="IBlToViewIntermediary"/>
        /// </summary>
        private readonly IBlToViewIntermediary m_BlToViewIntermediary;

        /// <summary>
        /// The <see cref="FailsafeOnlineService"/>
        /// </summary>
        private IFailsafeOnlineService m_FailsafeOnlineService;

        /// <summary>
        /// The <see cref="IFailsafeDebugCache"/>
        /// </summary>
        private readonly IFailsafeDebugCache m_FailsafeDebugCache;

        /// <summary>
        /// Stores the Safety Mode State before any jobs are triggered, either because of a breakpoint, step or hitting a forced sf operand
        /// </summary>
        private SafetyModeState m_TempSafetyModeStateCache;

        /// <summary>
        /// If CPU permanently allows Safety Mode to be active, we have to observe for changes in SafetyModeState and Connection to SafetyModeService
        /// </summary>
        private bool m_SafetyModeChangedRegistered;

        /// <summary>
        /// If CPU permanently allows Safety Mode to be active, we will set this to true if SaftyModeService is disconnected or destroyed
        /// </summary>
        private bool m_SafetyModeStateHasToBeRefreshed;

        /// <summary>
        /// Stores the legitimation state
        /// </summary> 
        private bool m_LegitimatedToModify;

        #endregion

        #region private properties

        /// <summary>
        /// Representation of delegate type for ViewContext's GetSafetyModeStateSync
        /// </summary>
        /// <returns>
        /// The current <see cref="SafetyModeState"/>
        /// </returns>
        private delegate SafetyModeState ViewCtxDelegate();

        /// <summary>
        /// Gets the AddressModuleKnowHow
        /// </summary>
        private IAddressModuleKnowHow AddressModuleKnowHow
        {
            get
            {
                // Resolved on every access rather than cached, so a replaced online service or
                // controller state is picked up on the next call.
                return FailsafeKnowHowFactory.GetAddressModuleKnowHow(ControllerTarget, FailsafeOnlineService);
            }
        }

        /// <summary>
        /// Gets the <see cref="ISafetyModeService"/>
        /// </summary>
        private ISafetyModeService SafetyModeService
        {
            get
            {
                // Looked up on every access and may return null; callers that use the result
                // without a null check rely on a service being present for this controller.
                return FailsafeDebugWriteAccessProxy.GetSafetyModeService(ControllerTarget);
            }
        }

        /// <summary>
        /// Gets the <see cref="IFailsafeOnlineService"/>
        /// </summary>
        private IFailsafeOnlineService FailsafeOnlineService =>
            m_FailsafeOnlineService ?? (m_FailsafeOnlineService = this.m_FOnlineDlc.GetOrCreateFailsafeOnlineService(this.ControllerTarget));

        /// <summary>
        /// To allow dispose to be called multiple times safely,
        /// we keep track of the disposed status.
        /// </summary>
        private bool Disposed { get; set; }

        /// <summary>
        /// Gets if the FailsafeOnlineService has an existing Connection to the project
        /// </summary>
        private bool Connected
        {
            get
            {
                // Check if connection exits
                var isConnected = this.FailsafeOnlineService.Connection != null;

                // Reset the flag if a error message for missing connection was shown before
                if (isConnected)
                {
                    // Any successful connection check re-arms the one-time "no online connection"
                    // warning in ModifyDebugEntry, so it is shown again after the next loss of
                    // connection.
                    NotificationWasShown = false;
                }

                return isConnected;
            }
        }

        /// <summary>
        /// Gets/Sets if a connection notification last time had been shown and no additional connection was established
        /// </summary>
        private bool NotificationWasShown { get; set; }

        #endregion

        #region public functions

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="controllerTarget">
        /// The controller.
        /// </param>
        /// <param name="failsafeObjectFactory">
        /// The <see cref="IFailsafeObjectFactory"/>.
        /// </param>
        /// <param name="classifier">
        /// the <see cref="IClassifier"/>
        /// </param>
        /// <param name="failsafeDebugBlFactory"> 
        /// The <see cref="IFailsafeDebugBlFactory"/>.
        /// </param>
        /// <param name="fOnlineDlc">
        /// The <see cref="IFOnlineDlc"/>
        /// </param>
        /// <param name="failsafeKnowHowFactory">
        /// The <see cref="IFailsafeKnowHowFactory"/>
        /// </param>
        /// <param name="fDebugUtilities">
        /// The <see cref="IFDebugUtilities"/>
        /// </param>
        /// <param name="legitimationService">
        /// The <see cref="ILegitimationService"/> 
        /// </param>
        /// <param name="blToViewIntermediary">
        /// The <see cref="IBlToViewIntermediary"/>
        /// </param>
        /// <param name="failsafeDebugWriteAccessProxy">
        /// The <see cref="IFailsafeDebugWriteAccessProxy"/>
        /// </param>
        public FailsafeOnlineDebugService(
            ICoreObject controllerTarget,
            IFailsafeObjectFactory failsafeObjectFactory,
            IClassifier classifier,
            IFailsafeDebugBlFactory failsafeDebugBlFactory,
            IFOnlineDlc fOnlineDlc,
            IFailsafeKnowHowFactory failsafeKnowHowFactory,
            IFDebugUtilities fDebugUtilities,
            ILegitimationService legitimationService,
            IBlToViewIntermediary blToViewIntermediary,
            IFailsafeDebugWriteAccessProxy failsafeDebugWriteAccessProxy)
            : base(
                controllerTarget,
                failsafeObjectFactory,
                classifier,
                failsafeDebugBlFactory,
                fDebugUtilities,
                failsafeKnowHowFactory,
                failsafeDebugWriteAccessProxy)
        {
            if (fOnlineDlc == null)
            {
                throw new ArgumentNullException("fOnlineDlc");
            }

            if (legitimationService == null)
            {
                throw new ArgumentNullException("legitimationService");
            }

            if (blToViewIntermediary == null)
            {
                throw new ArgumentNullException("blToViewIntermediary");
            }

            Disposed = false;

            m_FOnlineDlc = fOnlineDlc;
            m_LegitimationService = legitimationService;
            m_BlToViewIntermediary = blToViewIntermediary;
            m_LegitimatedToModify = false;
            // Starts true so the first TryRefreshSafetyModeState call registers for change events
            // and reads the state synchronously instead of returning the default enum value.
            m_SafetyModeStateHasToBeRefreshed = true;

            // The cache is created once per service instance; all module lookups by address in
            // this class go through it.
            m_FailsafeDebugCache = FailsafeDebugBlFactory.CreateFailsafeDebugCache(this.ControllerTarget);
        }

        /// <summary>
        /// Determines whether an entry in the <see cref="IFailsafeDebugService"/> is a <see cref="IOperand"/>.
        /// </summary>
        /// <param name="address">
        /// The address of the entry to check.
        /// </param>
        /// <returns>
        /// True if the address is a <see cref="IOperand"/>.
        /// </returns>
        public override bool IsF(IOperand address)
        {
            if (address is IGlobalAccess globalOperand)
            {
                return IsGlobalOperandFailsafe(globalOperand);
            }

            // Simple operands are only considered when they address inputs or outputs; any other
            // simple operand is never treated as failsafe here.
            if (address is ISimpleAccess && IsInputOrOutput((ISimpleAccess)address))
            {
                var simpleOperand = (ISimpleAccess)address;

                return IsSimpleOperandFailsafe(simpleOperand);
            }

            return false;
        }

        /// <summary>
        /// Modifies a <see cref="IFailsafeEntry"/> in the <see cref="IFailsafeDebugService"/>.
        /// </summary>
        /// <param name="triggerEvent">
        /// The <see cref="TriggerEvent"/> in which the job is used
        /// </param>
        /// <param name="triggerMode">
        /// The <see cref="TriggerMode"/> in which the job is used
        /// </param>
        /// <param name="entry">
        /// The name of the entry to modify.
        /// </param>
        /// <returns>
        /// The returned string contains an error-text with the variables.
        /// </returns>
        public override IMessageCell ModifyDebugEntry(TriggerEvent triggerEvent, TriggerMode triggerMode, IFailsafeEntry entry)
        {
            if (entry == null)
            {
                return LogMessageCellFromMessageId("S7FDO_ERR_INTERNAL_DEBUG_ERROR", null, true, "FeedbackFDebugService");
            }

            var globalOperand = entry.Address as IGlobalAccess;
            var simpleOperand = entry.Address as ISimpleAccess;

            if ((null == simpleOperand) && (null == globalOperand))
            {
                return LogMessageCellFromMessageId("S7FDO_ERR_INTERNAL_DEBUG_ERROR", null, true, "FeedbackFDebugService");
            }

            // GlobalOperand in Job ignorieren
            if (globalOperand != null)
            {
                // Global operands are accepted without appending debug entries; only simple I/O
                // operands are written through the proxy below.
                return null;
            }

            if (!IsF(simpleOperand))
            {
                return null;
            }

            // get operand drivercategory
            switch (simpleOperand.Range)
            {
                // Data block ranges are passed through with no message, so no debug entry is
                // appended for them while online.
                case OperandRange.InDBDB:
                case OperandRange.InDBDW:
                case OperandRange.InDBX:
                    // These will not be handled in an online connection.
                    return null;
                case OperandRange.InPQA:
                case OperandRange.InPQB:
                case OperandRange.In55:
                case OperandRange.InSetInMC:
                    break;
                default:
                    // Any range not listed above is reported as an internal error rather than
                    // silently ignored.
                    return LogMessageCellFromMessageId("S7FDO_ERR_INTERNAL_DEBUG_ERROR", null, true, "FeedbackFDebugService");
            }

            var moduleInfo = m_FailsafeDebugCache.GetOnlineModuleInfoByAddress(simpleOperand);

            // only handle write access if operand is not a real channel
            if (moduleInfo != null)
            {
                // The absolute offset is in bits: AbsOffset 83 gives byte 10, bit 3.
                if (moduleInfo.GetChannelAtAddr(
                    this.FailsafeDebugBlFactory.CreateFailsafeAddress(
                        simpleOperand.Range,
                        (int)((ISimaticStorageExtended)simpleOperand).AbsOffset / 8,
                        (int)((ISimaticStorageExtended)simpleOperand).AbsOffset % 8),
                    simpleOperand.Range == OperandRange.InPQA,
                    out FailsafeDriverChannelType chType,
                    out IFailsafeAddress _))
                {
                    // Writes to channels that are undefined or unused in the hardware
                    // configuration are refused with a warning that names the address, for example
                    // "InPQA 10.3".
                    if (chType == FailsafeDriverChannelType.Undefined || chType == FailsafeDriverChannelType.Unused)
                    {
                        string msgId = "S7FDO_WARN_MODIFYING_NOT_ALLOWED";
                        string[] msgParams = new String[1];
                        msgParams[0] = simpleOperand.Range + " " + (((ISimaticStorageExtended)(ISimpleAccess)entry.Address).AbsOffset / 8).ToString(CultureInfo.InvariantCulture) + "." + ((ISimaticStorageExtended)(ISimpleAccess)entry.Address).AbsOffset % 8;

                        return LogMessageCellFromMessageId(msgId, msgParams, false, "FeedbackFDebugService");
                    }
                }
            }

            // test, do F-operand match FT-Channels in hardware
            if (!IsChannelStructMatching(globalOperand ?? (IOperand)simpleOperand))
            {
                // A channel mismatch cannot be told apart from a missing connection, so the
                // connection is checked first and the connection warning is shown only once until
                // Connected sees a connection again.
                if (!Connected)
                {
                    if (!NotificationWasShown)
                    {
                        var actionResult = LogMessageCellFromMessageId("S7FDO_WARN_NO_ONLINE_CONNECTION", null, true, "FeedbackFDebugService");
                        NotificationWasShown = true;
                        return actionResult;
                    }
                    // Further calls while still disconnected return no message, which lets the job
                    // continue without repeating the warning.
                    return null;
                }

                return LogMessageCellFromMessageId("S7FDO_ERR_DONT_MATCH_CHANNEL_STRUCT", null, true, "FeedbackFDebugService");
            }

            // The online controller is passed to make the calls and the offline counterpart for
            // hash calculation; with an offline controller both arguments are the same object.
            var result = FailsafeDebugWriteAccessProxy.AppendSimpleOperandDebugEntries(
                ControllerTarget, // this is necessary to call the functions correc
                ControllerTarget.IsOnlineObject() ? m_FOnlineDlc.GetOfflineObject(ControllerTarget) : ControllerTarget, // hash calculation requires the offline controller
                entry,
                globalOperand ?? (IOperand)simpleOperand,
                triggerMode,
                moduleInfo);

            if (result != null)
            {
                // A non-null result from the proxy is a message id, and it is turned into a logged
                // message cell.
                return LogMessageCellFromMessageId(result, null, true, "FeedbackFDebugService");
            }

            return null;
        }

        /// <summary>
        /// Checks whether a Failsafe <see cref="JobType"/> is allowed
        /// </summary>
        /// <param name="type">
        /// The <see cref="JobType"/> which is triggered by the debug environment
        /// </param>
        /// <returns>
        /// The result if a <see cref="JobType"/> is allowed to be performed
        /// </returns>
        public override CanJobResult CanJob(JobType type)
        {
            return FailsafeKnowHowFactory.DebugKnowHow.CheckIfJobTypeIsPossible(type);
        }

        /// <summary>
        /// Checks whether the requested operation in this instance can be allowed or not.
        /// this function is invoked in context of the method 'PreInstall' in 'IFailsafDebugService.cs'
        /// </summary>
        /// <param name="jobId">
        /// The job id of the installed job.
        /// </param>
        /// <param name="type">
        /// The type of the installed job.
        /// </param>
        /// <param name="triggerEvent">
        /// The <see cref="TriggerEvent"/> for the installed job.
        /// </param>
        /// <param name="triggerMode">
        /// The <see cref="TriggerMode"/> for the installed job.
        /// </param>
        /// <param name="entryList">
        /// The actual list of <see cref="IFailsafeEntry"/> which are effected.
        /// </param>
        /// <param name="protectionLevel">
        /// The <see cref="NeededProtectionLevel"/> from Multiuser
        /// </param>
        /// <returns>
        /// The <see cref="IMessageCell"/> with the result as text field content. 
        /// </returns>
        public override IMessageCell PreInstall(
            int jobId,
            JobType type,
            TriggerEvent triggerEvent,
            TriggerMode triggerMode,
            IFailsafeEntry[] entryList,
            NeededProtectionLevel protectionLevel)
        {
            IMessageCell retValue = null;

            // no entries have been given
            if (entryList == null || entryList.GetLength(0) <= 0)
            {
                // An empty entry list is valid only for breakpoints; every other job type reaches
                // this point only through an internal error.
                if (type == JobType.Breakpoint)
                {
                    var currentStatus = new CurrentDebugStatus(TryRefreshSafetyModeState(), triggerMode, protectionLevel, ControllerTarget);

                    return this.HandleJobTypeBreakpoint(currentStatus, FailsafeKnowHowFactory.DebugKnowHow);
                }

                return LogMessageCellFromMessageId("S7FDO_ERR_INTERNAL_DEBUG_ERROR", null, true, "FeedbackFDebugService");
            }

            // no F-operands
            if (!IsFOperandInList(entryList))
            {
                // Jobs that touch no failsafe operand are approved without any safety checks.
                return null;
            }

            // If Safety Mode can not be deactivated no modification is allowed
            if (SafetyModeService != null && !SafetyModeService.CanDeactivate(out bool deactivateWarning))
            {
                // deactivateWarning picks which of two refusals is shown; either way the job is
                // refused before any per-entry check runs.
                if (deactivateWarning)
                {
                    return LogMessageCellFromMessageId("NoPermissionToModifySaftyProgram", null, false, "FeedbackSafetyTia");
                }

                return LogMessageCellFromMessageId("S7FDO_WARN_PERM_SAFETY_ACTIVE", null, true, "FeedbackFDebugService");
            }

            // Must run before the loop because HandleJobTypeModify reads m_LegitimatedToModify;
            // the result stays in the field, so a later job keeps this outcome until legitimation
            // is requested again.
            CheckIfLegitimationIsNeeded(type, entryList);

            // Prevent aggregating message cells for each operand that does not successfully work
            bool messageCellShown = false;

            // Checks all entries for the given job type
            foreach (var entry in entryList)
            {
                var address = entry.Address;
                var kh = FailsafeKnowHowFactory.DebugKnowHow;

                // check if address is no empty IOperand and need to perform checks
                if (IsOperandFailsafe(address))
                {
                    switch (type)
                    {
                        case JobType.EnableOutputs:
                            retValue = kh.CheckFOperandForEnableOutputs();
                            break;
                        case JobType.Modify:
                            // The safety mode state comes from the cache once it is registered, so
                            // each entry costs a synchronous service call only after a disconnect
                            // or destroy event.
                            var currentStatus = new CurrentDebugStatus(TryRefreshSafetyModeState(), triggerMode, protectionLevel, ControllerTarget);

                            retValue = this.HandleJobTypeModify(entry, currentStatus);

                            // The permanent-modification warning is logged at most once per
                            // PreInstall call, and only for simple operands whose check passed.
                            if (!messageCellShown && retValue == null && address is ISimpleAccess)
                            {
                                if (triggerMode == TriggerMode.Permanent || triggerMode == TriggerMode.PermanentConditional)
                                {
                                    messageCellShown = true;
                                    LogMessageCellFromMessageId("S7FDO_WARN_PERMANENT_F_MODIFICATION", new[] { System.Environment.NewLine }, true, "FeedbackFDebugService");
                                }
                            }
                            break;
                        case JobType.Force:
                            retValue = kh.CheckFOperandForForce();
                            break;
                        case JobType.Stop:
                            retValue = kh.CheckFOperandForStop();
                            break;
                        default:
                            string[] paramsell = { type.ToString() };
                            retValue = LogMessageCellFromMessageId("S7FDO_ERR_FAILSAFE_JOBTYPE_UNKNOWN", paramsell, true, "FeedbackFDebugService");
                            break;
                    }

                    // Exit the loop if a error message was created
                    if (retValue != null)
                    {
                        // The first refused entry decides the result; later entries are not
                        // checked and the job id is not recorded.
                        break;
                    }

                    if (type == JobType.Modify)
                    {
                        if (triggerMode == TriggerMode.Permanent || triggerMode == TriggerMode.PermanentConditional)
                        {
                            // Only permanent modify jobs that passed are remembered, so that
                            // JobStateChanged can reset them later; the containment check keeps a
                            // job id from being added twice when several entries are failsafe.
                            if (!FailsafeDebugWriteAccessProxy.ModifyJobIdsContain(jobId))
                            {
                                FailsafeDebugWriteAccessProxy.AddModifyJob(jobId);
                            }
                        }
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// This function is invoked in context of method 'JobStateChanged' in 'IFailsafDebugService.cs'
        /// </summary>
        /// <param name="jobId">
        /// The job id which changed its state
        /// </param>
        /// <param name="type">
        /// The <see cref="JobType"/> which was simulated
        /// </param>
        /// <param name="triggerEvent">
        /// The <see cref="TriggerEvent"/> on which the job was triggered
        /// </param>
        /// <param name="triggerMode">
        /// The <see cref="TriggerMode"/> on which the job was triggered
        /// </param>
        /// <param name="state">
        /// The <see cref="JobState"/> of the job
        /// </param>
        /// <param name="entryList">
        /// The <see cref="IFailsafeEntry"/>[] which the job had worked on
        /// </param>
        /// <returns>
        /// The <see cref="IMessageCell"/> with the result as text field content. 
        /// </returns>
        public override IMessageCell JobStateChanged(
            int jobId,
            JobType type,
            TriggerEvent triggerEvent,
            TriggerMode triggerMode,
            JobState state,
            IFailsafeEntry[] entryList)
        {
            // Check if this was a simulation by a force
            if (type != JobType.Modify || ((uint)state & (uint)JobState.Simulated) != (uint)JobState.Simulated || triggerMode == TriggerMode.Step || triggerMode == TriggerMode.Breakpoint)
            {
                // Only modify jobs whose state has the Simulated flag set, and that are not step
                // or breakpoint triggered, can lead to a reset; JobState is a flag set, so the bit
                // is tested with a mask.
                return null;
            }

            // Only continue if the modification is an job added by this instance
            if (!FailsafeDebugWriteAccessProxy.ModifyJobIdsContain(jobId))
            {
                return null;
            }

            // Resets the failsafe jobs only for job ids this service recorded in PreInstall, so
            // modify jobs from other sources are left untouched.
            FailsafeDebugWriteAccessProxy.ResetFailsafeJobs(ControllerTarget, entryList, jobId);
            return null;
        }

        #endregion

        #region private functions

        /// <summary>
        /// Checks whether a given operand is a failsafe Operand or not
        /// </summary>
        /// <param name="operand">
        /// The <see cref="IOperand"/> to check if it is a failsafe operand
        /// </param>
        /// <returns>
        /// True if the given operand is a failsafe one
        /// </returns>
        private bool IsOperandFailsafe(IOperand operand)
        {
            if (operand is IGlobalAccess)
            {
                return IsF(operand);
            }

            // For simple operands, any address covered by an online module counts as failsafe,
            // even when IsF would refuse it because only one end of the range is covered.
            return m_FailsafeDebugCache.GetOnlineModuleInfoByAddress((ISimpleAccess)operand) != null;
        }

        /// <summary>
        /// Sends a service call to Multiuser to request a possible needed for Legitimation
        /// </summary>
        /// <param name="type">
        /// The <see cref="JobType"/>
        /// </param>
        /// <param name="entryList">
        /// The <see cref="IFailsafeEntry"/>s in which at least one f operand should be
        /// </param>
        private void CheckIfLegitimationIsNeeded(JobType type, IEnumerable<IFailsafeEntry> entryList)
        {
            if (type != JobType.Modify)
            {
                return;
            }

            // Check if at least one F-Operand is present because the triggerMode is irrelevant
            if (entryList.Any(t => IsOperandFailsafe(t.Address)))
            {
                // Only modify jobs that contain a failsafe operand ask for legitimation; when none
                // is present the earlier result of m_LegitimatedToModify is kept.
                m_LegitimatedToModify = m_LegitimationService.Legitimate(FailsafeOnlineService.Connection, NeededProtectionLevel.ModifyNotProtected, true);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // So if statement to prevent double dispose
            if (disposing && !Disposed)
            {
                UnregisterSafetyModeChanged();
                Disposed = true;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The function checks the channel structure for matching content between the safety program and the hardware configuration
        /// </summary>
        /// <param name="address">
        /// The address
        /// </param>
        /// <returns>
        /// The channel/safety programm struct is fitting
        /// </returns>
        protected override bool IsChannelStructMatching(IOperand address)
        {
            // If it is a global operand we do not have to check it since the global operand already has been copied via database
            if (address is IGlobalAccess)
            {
                return true;
            }

            // if it is no operand we can end the check here
            if (!(address is ISimpleAccess simpleOperand))
            {
                return false;
            }

            // This input flag also covers the In55 range, while ModifyDebugEntry passes only the
            // InPQA range as input.
            var isInput = simpleOperand.Range == OperandRange.InPQA || simpleOperand.Range == OperandRange.In55;

            // get end adress of operand
            var endAdr = AddressModuleKnowHow.GetEndAdr(address, out var firstAdr);

            // get module data for operand
            var moduleInfo = m_FailsafeDebugCache.GetOnlineModuleInfoByAddress(firstAdr);

            // The module is looked up by the first address and then by the end address, so an
            // operand that starts outside a module but ends inside one is still checked.
            if (moduleInfo == null)
            {
                moduleInfo = m_FailsafeDebugCache.GetOnlineModuleInfoByAddress(endAdr);
                if (moduleInfo == null)
                {
                    // we have no information so we cannot verify it
                    // testcase are global and inout -parameter which are connected to a failsafe structure
                    return true;
                }
            }

            // get channeltype for adress
            if (!moduleInfo.GetChannelAtAddr(firstAdr, isInput, out FailsafeDriverChannelType chType, out IFailsafeAddress channelAdr))
            {
                // A false return means the address does not fall on any channel of the module.
                return false; // address do not match modules adress
            }

            // The operand has to start on the channel's own byte and on one of the four listed
            // driver categories; any other category is treated as a mismatch.
            if ((channelAdr.ByteAdr != firstAdr.ByteAdr) || !(chType == FailsafeDriverChannelType.DriverCategoryFdiInternalDiag || chType == FailsafeDriverChannelType.DriverCategoryFdiInternalStd || chType == FailsafeDriverChannelType.DriverCategoryFdiOutputEnable || chType == FailsafeDriverChannelType.DriverCategoryFdiTransferChannel))
            {
                // part address do not match module-byte
                return false;
            }

            // test for correct driver category and datatype
            if (!IsChannelStructMatching(address, moduleInfo, isInput, chType))
            {
                return false;
            }

            // all Tests passed
            return true;
        }

        /// <summary>
        /// The function checks the channel structure for matching content between the safety program and the hardware configuration
        /// </summary>
        /// <param name="address">
        /// The address
        /// </param>
        /// <param name="moduleInfo">
        /// The failsafe <see cref="IFailsafeModuledataInfo"/> information
        /// </param>
        /// <param name="isInput">
        /// Check if the address is an input (true) or an output (false)
        /// </param>
        /// <param name="channelType">
        /// The <see cref="FailsafeDriverChannelType"/>
        /// </param>
        /// <returns>
        /// The channel/safety programm struct is fitting
        /// </returns>
        private bool IsChannelStructMatching(IOperand address, IFailsafeModuledataInfo moduleInfo, bool isInput, FailsafeDriverChannelType channelType)
        {
            // Each driver category allows only certain data types: InternalStd needs Bool,
            // InternalDiag needs DInt or DWord, and OutputEnable needs Int or Word.
            if (channelType == FailsafeDriverChannelType.DriverCategoryFdiInternalStd && address.Type.TypeClass != TypeClass.Bool)
            {
                return false;
            }

            if (channelType == FailsafeDriverChannelType.DriverCategoryFdiInternalDiag && address.Type.TypeClass != TypeClass.DInt && address.Type.TypeClass != TypeClass.DWord)
            {
                return false;
            }

            if (channelType == FailsafeDriverChannelType.DriverCategoryFdiOutputEnable && address.Type.TypeClass != TypeClass.Int && address.Type.TypeClass != TypeClass.Word)
            {
                return false;
            }

            // Whatever the category, only Bool, Int, Word, DInt and DWord can match a channel.
            if (address.Type.TypeClass != TypeClass.Bool && address.Type.TypeClass != TypeClass.DInt && address.Type.TypeClass != TypeClass.Int && address.Type.TypeClass != TypeClass.DWord && address.Type.TypeClass != TypeClass.Word)
            {
                return false;
            }

            if (address.Type.TypeClass == TypeClass.Bool)
            {
                var firstAdr = FailsafeKnowHowFactory.FailsafeKnowHow.CreateFailsafeAddress(
                    ((ISimpleAccess)address).Range,
                    (int)((ISimaticStorageExtended)(ISimpleAccess)address).AbsOffset / 8,
                    (int)((ISimaticStorageExtended)(ISimpleAccess)address).AbsOffset % 8,
                    (ICoreObject)null);

                // A module with no Bool channels in this direction still accepts a Bool when its
                // first channel at the address is a transfer channel.
                if ((isInput ? moduleInfo.AnzChannelBoolIn : moduleInfo.AnzChannelBoolOut) == 0)
                {
                    // Get DC of FdiTransferChannel's first channel
                    if (!moduleInfo.GetChannelAtAddr(firstAdr, isInput, out FailsafeDriverChannelType dc, out IFailsafeAddress _))
                    {
                        return false;
                    }

                    if (dc != FailsafeDriverChannelType.DriverCategoryFdiTransferChannel)
                    {
                        return false;
                    }
                }

                // A Bool has to lie on a channel that is activated in the configuration.
                if (!AddressModuleKnowHow.IsActivatedChannel(firstAdr, moduleInfo))
                {
                    return false;
                }
            }

            if (address.Type.TypeClass == TypeClass.Int || address.Type.TypeClass == TypeClass.Word)
            {
                // Int and Word, or DInt and DWord, match only when the module has at least one
                // channel of that width in the operand's direction.
                if ((isInput ? moduleInfo.AnzChannelIntIn : moduleInfo.AnzChannelIntOut) == 0)
                {
                    return false;
                }
            }

            if (address.Type.TypeClass == TypeClass.DInt || address.Type.TypeClass == TypeClass.DWord)
            {
                if ((isInput ? moduleInfo.AnzChannelDIntIn : moduleInfo.AnzChannelDIntOut) == 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks the entries and ensures that at least one is failsafe.
        /// </summary>
        /// <param name="entryList">
        /// The list of entries to check.
        /// </param>
        /// <returns>
        /// true if at least one is failsafe.
        /// </returns>
        private bool IsFOperandInList(IFailsafeEntry[] entryList)
        {
            return entryList.Any(entry => IsF(entry.Address));
        }

        /// <summary>
        /// Handles the JobType.Breakpoint
        /// </summary>
        /// <param name="currentStatus">
        /// The <see cref="CurrentDebugStatus"/>
        /// </param>
        /// <param name="debugKnowHow">
        /// The <see cref="IDebugKnowHow"/>
        /// </param>
        /// <returns>
        /// The <see cref="IMessageCell"/>
        /// </returns>
        private IMessageCell HandleJobTypeBreakpoint(
            CurrentDebugStatus currentStatus, 
            IDebugKnowHow debugKnowHow)
        {
            var actionResult = debugKnowHow.CheckFOperandForBreakpoint(currentStatus);

            // Deactivate Safety Mode if CPU permanently allows Safety Mode to be active
            var safetyActiveWarning = LogMessageCellFromMessageId("S7FDO_WARN_SAFETY_MODE_ACTIVE", null, false, "FeedbackFDebugService");
            // A "safety mode active" result is told apart by its message text, so both messages
            // have to come from the same text resource and language.
            if (actionResult != null && actionResult.Text.Equals(safetyActiveWarning.Text))
            {
                // When the CPU permanently allows safety mode, a breakpoint has to deactivate it
                // first, and the result of that step replaces the warning.
                actionResult = DeactivateSafetyMode();
            }

            return actionResult;
        }

        /// <summary>
        /// Handles the JobType.Modify
        /// </summary>
        /// <param name="entry">
        /// The<see cref="IFailsafeEntry"/>
        /// </param>
        /// <param name="currentStatus">
        /// The <see cref="CurrentDebugStatus"/>
        /// </param>
        /// <returns>
        /// The <see cref="IMessageCell"/>
        /// </returns>
        private IMessageCell HandleJobTypeModify(IFailsafeEntry entry, CurrentDebugStatus currentStatus)
        {
            // Check if user wants to have a permanontly edit option before doing the additional checks 
            if (m_LegitimatedToModify)
            {
                // Without earlier legitimation no checks run and the connection-not-legitimated
                // error is returned.
                var actionResult = FailsafeDebugBlFactory.CreateFOperandChecker(ControllerTarget).CheckFOperandForModify(entry, currentStatus);

                // Show different warnings if CPU permanently allows Safety Mode to be active
                var safetyActiveWarning = LogMessageCellFromMessageId("S7FDO_WARN_SAFETY_MODE_ACTIVE", null, false, "FeedbackFDebugService");
                if (actionResult != null && actionResult.Text.Equals(safetyActiveWarning.Text))
                {
                    // A CPU in Stop cannot have safety mode deactivated, so the user gets a Stop
                    // warning instead of a deactivation.
                    actionResult = (currentStatus.SafetyModeState == SafetyModeState.Stop) ?
                        LogMessageCellFromMessageId("S7FDO_WARN_CPU_IS_CURRENTLY_IN_STOP", null, true, "FeedbackFDebugService") :
                        DeactivateSafetyMode();
                }

                return actionResult;
            }

            return LogMessageCellFromMessageId("S7FDO_ERR_CONNECTION_NOT_LEGITIMATED", null, true, "FeedbackFDebugService");
        }

        /// <summary>
        /// Asks the safety mode service to deactivate the safety mode; the service does the
        /// password, serial number and confirmation checks and logs why it refuses.
        /// </summary>
        /// <returns>
        /// null when the safety mode is disabled, else the safety mode active warning, so the job
        /// stays refused
        /// </returns>
        private IMessageCell DeactivateSafetyMode()
        {
            if (SafetyModeService != null && SafetyModeService.DeactivateSafetyModeState() == SafetyModeState.SafetyModeDisabled)
            {
                return null;
            }

            return LogMessageCellFromMessageId("S7FDO_WARN_SAFETY_MODE_ACTIVE", null, false, "FeedbackFDebugService");
        }

        /// <summary>
        /// Determines whether or not a SimpleOperand is failsafe
        /// </summary>
        /// <param name="simpleOperand">
        /// The Address that should be determined
        /// </param>
        /// <returns>
        /// Returns a bool if the given address is a failsafe operand or not
        /// </returns>
        private bool IsSimpleOperandFailsafe(ISimpleAccess simpleOperand)
        {
            var endAdr = AddressModuleKnowHow.GetEndAdr(simpleOperand, out IFailsafeAddress firstAdr);
            // The names are swapped: endAddrModuleInfo is looked up by the first address and
            // firstAddrModuleInfo by the end address; the check is symmetric, so the result does
            // not change.
            var endAddrModuleInfo = m_FailsafeDebugCache.GetOnlineModuleInfoByAddress(firstAdr);
            var firstAddrModuleInfo = m_FailsafeDebugCache.GetOnlineModuleInfoByAddress(endAdr);

            // Operands that reach across a module boundary, covered at only one end, are not
            // failsafe; both ends have to be covered by a module.
            if (endAddrModuleInfo == null && firstAddrModuleInfo != null || firstAddrModuleInfo == null && endAddrModuleInfo != null)
            {
                return false;
            }

            if (endAddrModuleInfo != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether or not a GlobalOperand is failsafe
        /// </summary>
        /// <param name="globalOperand">
        /// The Address that should be determined
        /// </param>
        /// <returns>
        /// Returns a bool if the global operand is a failsafe operand or not
        /// </returns>
        private bool IsGlobalOperandFailsafe(IGlobalAccess globalOperand)
        {
            return m_Classifier.IsInDomain(globalOperand) == ClassifierResult.Failsafe;
        }

        /// <summary>
        /// Event Handling for SafetyModeChanged
        /// </summary>
        /// <param name="sender">
        /// The <see cref="object"/>
        /// </param>
        /// <param name="e">
        /// The <see cref="SafetyModeEventArgs"/>
        /// </param>
        private void SaftyModeChanged(object sender, SafetyModeEventArgs e)
        {
            if (e.ChangeEventType == SafetyModeEventType.SafetyModeStateChanged)
            {
                // The cached state follows change events, so later refreshes read the cache
                // without calling the service.
                m_TempSafetyModeStateCache = e.CurrentSafetyModeState;
            }
            else if (e.ChangeEventType != SafetyModeEventType.Connected)
            {
                // Any event other than a state change or a connect (a disconnect or destroy) drops
                // the subscription, so the next refresh subscribes again and reads the state
                // synchronously.
                m_SafetyModeStateHasToBeRefreshed = true;
                UnregisterSafetyModeChanged();
            }
        }

        /// <summary>
        /// Register event SafetyModeChanged
        /// </summary>
        private void RegisterSafetyModeChanged()
        {
            // The flag prevents adding the handler twice. If the service is null, nothing is
            // registered, and TryRefreshSafetyModeState skips the synchronous read.
            if (m_SafetyModeChangedRegistered == false && SafetyModeService != null)
            {
                SafetyModeService.SafetyModeChangedEvent += SaftyModeChanged;
                m_SafetyModeChangedRegistered = true;
            }
        }

        /// <summary>
        /// Unregister event SafetyModeChanged
        /// </summary>
        private void UnregisterSafetyModeChanged()
        {
            // When the service is gone by the time this is called, the flag stays set and the
            // handler is not removed.
            if (m_SafetyModeChangedRegistered && SafetyModeService != null)
            {
                SafetyModeService.SafetyModeChangedEvent -= SaftyModeChanged;
                m_SafetyModeChangedRegistered = false;
            }
        }

        /// <summary>
        /// Refresh SafetyModeState if event SafetyModeChanged triggered
        /// </summary>
        /// <returns>
        /// Current safety mode state
        /// </returns>
        private SafetyModeState TryRefreshSafetyModeState()
        {
            if (m_SafetyModeStateHasToBeRefreshed && SafetyModeService != null)
            {
                RegisterSafetyModeChanged();
                // The state is read after registering, so a change that arrives during the read is
                // not lost; any later event then overwrites the cached value.
                m_TempSafetyModeStateCache = SafetyModeService.GetSafetyModeStateSync();
                m_SafetyModeStateHasToBeRefreshed = false;
            }
            return m_TempSafetyModeStateCache;
        }

        #endregion
    }
}
