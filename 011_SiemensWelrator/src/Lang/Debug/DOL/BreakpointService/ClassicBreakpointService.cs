using System;
using System.Collections.Generic;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    internal class ClassicBreakpointService : BreakpointService
    {
        #region Members

        private bool m_Disposed;

        private IDebugJobListener m_DebugJobListener;

        private IBreakPoint m_SwitchedOffBreakpoint;

        /// <summary>The address to go after breakpoint event in halted device specific case</summary>
        private IBreakPointAddress m_TargetAddress;

        /// <summary>true if in case of 400er that the run/run to are processed specially</summary>
        private bool m_RunToTargetIn400SpecialCase;

        /// <summary>The number of jobs on the device, that are not PiPro jobs</summary>
        private int m_NumberOfExternalBreakJobs;

        /// <summary>
        /// <c>true</c> if breakpoint is switching on after transfer(target has different values).
        /// </summary>
        private bool m_BreakpointIsSwitchingOn;

        private IMDDService m_MddService;

        private int m_MddServiceCookie;

        private const int s_InsufficientResourcesMessageId = 255;

        #endregion

        #region Properties

        private bool IsWaitingForAsyncResult
        {
            get
            {
                return CallerBlockFinder.IsJobCreated();
            }
        }

        /// <summary>
        /// Created lazily and bound to DebugDevice. It is unsubscribed and disposed in Dispose.
        /// </summary>
        private IDebugJobListener DebugJobListener
        {
            get
            {
                if (m_DebugJobListener == null)
                {
                    m_DebugJobListener = new DebugJobListener(DebugDevice);
                    m_DebugJobListener.JobsDetected += new MarkJobEventHandler(JobsListener_JobDetected);
                }
                return m_DebugJobListener;
            }
        }

        private IMDDService MddService
        {
            get
            {
                // Created once and cached. The cookie is kept for unregistering in Dispose. If the
                // factory returns null, every access tries again.
                return m_MddService ?? (m_MddService = MddServiceFactory.CreateSpecificMDDServiceInstance(ControllerTarget, out m_MddServiceCookie));
            }
        }

        #endregion

        #region constructor/destructor

        /// <summary>
        /// Constructor for the breakpoint service for 200, 300 and 400.
        /// </summary>
        /// <param name="viewWorkingContext">The working context of the view.</param>
        /// <param name="device">The device to be attached.</param>
        /// <param name="controllerTarget">The controller target for checking the max values on 300.</param>
        /// <param name="mddServiceFactory">The MDDService factory for getting a new MDDService.</param>
        public ClassicBreakpointService(IWorkingContext viewWorkingContext, IDebugDevice device, ICoreObject controllerTarget, IMDDServiceFactoryInternal mddServiceFactory) :
            base(viewWorkingContext, device, controllerTarget, mddServiceFactory)
        {
        }

        /// <summary>
        /// Dispose is idempotent. The listener handler is removed before the listener is disposed,
        /// so no event reaches a disposed service.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_Disposed)
                return;

            if (disposing)
            {
                if (m_DebugJobListener != null)
                {
                    m_DebugJobListener.JobsDetected -= new MarkJobEventHandler(JobsListener_JobDetected);
                    m_DebugJobListener.Dispose();
                    m_DebugJobListener = null;
                }

                if (m_MddService != null)
                {
                    MddServiceFactory.UnRegisterSpecificMDDServiceInstance(m_MddServiceCookie);
                    m_MddService = null;
                }
            }

            base.Dispose(disposing);
            m_Disposed = true;
        }

        #endregion

        #region Implementation of abstract methodes or precondition checks

        /// <summary>
        /// Returns a list of blocks from the breakpoints without extended debug option.
        /// </summary>
        /// <param name="breakPoints">The list of breakpoints in which the blocks are included.</param>
        /// <returns>A list of blocks without extended debug option.</returns>
        protected override List<ICodeBlock> GetBlocksWithoutExtendedDebugOption(IBreakPoint[] breakPoints)
        {
            List<ICodeBlock> blocks = new List<ICodeBlock>();
            foreach (IBreakPoint breakpoint in breakPoints)
            {
                // Only enabled breakpoints without a code address are considered.
                if (BreakPointState.Enabled != breakpoint.State || breakpoint.CodeAddress != null)
                {
                    continue;
                }

                ICodeBlock block = GetCodeBlock(breakpoint.BreakPointAddress.Block);
                if (block == null)
                {
                    continue;
                }

                // Only BRIVOBEX blocks whose extended debug setting is explicitly "false", in any
                // letter case, are listed. A missing or empty setting does not count. Each block
                // is added once even if it holds several breakpoints.
                if (ProgrammingLanguage.BRIVOBEX == block.Language &&
                    !String.IsNullOrEmpty(block.GetCompilerSettings().Get("BRIVOBEX.CreateExtendedDebug")) &&
                    "false" == block.GetCompilerSettings().Get("BRIVOBEX.CreateExtendedDebug").ToLowerInvariant() &&
                    !blocks.Contains(block))
                {
                    blocks.Add(block);
                }
            }
            return blocks;
        }

        protected override bool SuppressDeviceHaltStateChange
        {
            get
            {
                return true;
            }
        }

        protected override bool IsWaiting
        {
            get
            {
                return base.IsWaiting || m_BreakpointIsSwitchingOn;
            }
        }

        /// <summary>
        /// Continue is refused with the occupied message when the halt did not come from one of
        /// this service's breakpoints, or when other users hold break jobs on the device.
        /// </summary>
        protected override bool CheckContinueAvailable(out IBreakpointResult message)
        {
            // base class cancels if not in halt, but here it is clearer
            if (!base.CheckContinueAvailable(out message))
                return false;

            if (!OneOfMyBreakpointsIsReached)
            {
                message = OccupationMessage;
                return false;
            }

            if (m_NumberOfExternalBreakJobs > 0)
            {
                message = OccupationMessage;
                return false;
            }

            return true;
        }

        protected override bool IsBreakpointSupportedVersionDependent(IDebugDevice debugDevice, ICoreObject controllerTarget)
        {
            if (!debugDevice.CanJob(JobType.CreateBreakpoint))
                return false;

            // Without an MDD service, or with a limit of zero break jobs, breakpoints are not
            // supported.
            if (MddService == null || MddService.TisAttributes.MaxBreakJobs == 0)
                return false;

            return true;
        }

        protected override bool IsBlockStatusAvailable
        {
            get
            {
                // Block status needs no installed breakpoints. Otherwise they would first have to
                // be transferred, waited for and uninstalled.
                return
                   BreakpointServiceState != BreakpointServiceState.Busy && //nobody is transfering in at the moment
                   GetNumberOfInstalledBreakpoints(false) == 0 && //otherwise we need to transfer, wait, uninstall, wait AND stop is not available
                   !IsDeviceInHalt();
            }
        }

        protected override bool IsSingleStepPossible
        {
            get
            {
                return IsSingleStepOrRunToPossible; //in one-PLC-World one breakpoint control is sufficient
            }
        }

        protected override bool IsRunToPossible
        {
            get
            {
                return IsSingleStepOrRunToPossible;
            }
        }

        private bool IsSingleStepOrRunToPossible
        {
            get
            {
                // Single step and run-to need a known halt address and no pending temporary
                // breakpoint. Jobs still being created asynchronously also block them.
                return ActualHaltAddress != null &&
                   TemporaryBreakpoint == null &&
                   !IsWaitingForAsyncResult; //either the temporary breakpoint or the jobs are installed asynchronous(!)
            }
        }

        protected override bool IsTriggerConditionSupported
        {
            get
            {
                return DebugDevice.Is400Plc();
            }
        }

        protected override bool CheckBeforeBlockStatus(IWorkingContext viewWorkingContext)
        {
            if (IsBlockStatusAvailable)
            {
                // With an active temporary breakpoint the user decides. Yes removes it and allows
                // block status. If the feedback service cannot be loaded, block status is refused.
                if (TemporaryIsActive)
                {
                    IFeedbackService feedbackService = viewWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService") as IFeedbackService;
                    if (feedbackService != null)
                    {
                        IBreakpointResult result = new Decision(feedbackService, "BL_BREAKPOINT_CHECKBEFOREBLOCKSTATUS", "BL_BREAKPOINT_CHECKBEFOREBLOCKSTATUS_TITLE", null, new MessageCellParameters(null, GetStringResource(GetTemporaryActionName())));
                        feedbackService.DefaultContext.FlushDelayed(result.MessageCell, DisplayStrategy.SynchronousContextAndUserMessageService);
                        if (((IBreakpointResultInternal)result).ProcessResult(viewWorkingContext) == Result.True) // they are both in the same window, no thread boundaries
                        {
                            TemporaryBreakpoint = null;
                            return true;
                        }
                        return false;
                    }
                }
                else
                    return true;
            }
            return false;
        }

        protected override IRegisterHandler CreateRegisterHandler()
        {
            return new ClassicRegisterHandler(DebugDevice);
        }

        protected override bool CanBreakpointBeEnabled
        {
            get
            {
                // there is no user program status within the opns, as you see, that is done within the device
                if (EditorSupportManager.IsAnyProgramStatusStartingOrRunning())
                {
                    return false;
                }

                return base.CanBreakpointBeEnabled;
            }
        }
        #endregion

        #region Implementation of special BreakpointService features

        /// <summary>
        /// Checks if the source-breakpoint is valid and set the new breakpoint state and message.
        /// </summary>
        /// <param name="block">The block whose SAC is to be checked.</param>
        /// <param name="breakpoint">breakpoint of which validity need to be checked.</param>
        protected override void CheckBreakpoint(ICoreObject block, IBreakPoint breakpoint)
        {
            return;
        }

        /// <summary>
        /// Reset the complete Breakpoint and Status-Trigger UI etc.
        /// </summary>
        /// <param name="id">The block</param>
        protected override void StatusTriggerChanged(ObjectId id)
        {
            //Nothing to do. Status trigger are not supported in the classic case.
            return;
        }

        /// <summary>
        /// Is true if the breakpoint manager is on 400 and the address is a 400 one. 
        /// </summary>
        /// <param name="block">The block of the new breakpoint.</param>
        /// <param name="netId">The network id of the new breakpoint.</param>
        /// <param name="uId">The unique id of the new breakpoint.</param>
        /// <returns>always true in classic case.</returns>
        protected override bool CanRunToThisLocation(ICoreObject block, int netId, int uId)
        {
            return true;
        }

        /// <summary>
        /// Internal debugger run on the device.
        /// </summary>
        /// <param name="enableOutput">True if outputs are to be enabled.</param>
        protected override void InternalRun(EnableOutput enableOutput)
        {
            // On a 400 halted on one of its own active breakpoints, that break job is switched off
            // first. The run is then started from Handle400SpecialCase once the switch-off is
            // reported. Breakpoints that are continuously active in halt, or already switched off,
            // take the plain run path.
            if (DebugDevice.Is400Plc() && DebugDevice.IsInHalt() && ActualHaltAddress != null) //in 400 there is special case
            {
                ICoreObject block = GetBlockFromBlockTypeAndNumber(ActualHaltAddress.BlockType, ActualHaltAddress.BlockNumber);
                IBreakPoint breakpoint = GetBreakpointOnAddress(block, -1, -1, ActualHaltAddress.Instruction, ActualHaltAddress.TriggerAfterAddress);
                if (breakpoint != null && breakpoint.State == BreakPointState.Active && !((BreakpointInfo)breakpoint).ContinuousActiveStateInHalt && !((BreakpointInfo)breakpoint).SwitchedOff)
                {
                    m_SwitchedOffBreakpoint = breakpoint;
                    var disposable = new DelayedBreakpointAction(breakpointExternal => Handle400SpecialCase(enableOutput), null);
                    // Subscribe before switching off so the completion event cannot be raised
                    // before anyone listens.
                    disposable.SubscribeToSwitchEvent((BreakpointInfo)breakpoint);
                    ((BreakpointInfo)m_SwitchedOffBreakpoint).SwitchOffBreakJob();
                    return;
                }
            }

            // Set before the run request and cleared on the next device state change.
            IsRunStarting = true;
            DebugDevice.Run(enableOutput, null);
        }

        /// <summary>
        /// If a break job was switched off for the run, it is switched back on before the halt is
        /// handled. The halt handling resumes in BreakpointHaltedHandlerAfterSwitchOn once the
        /// switch-on is reported.
        /// </summary>
        protected override void OnBreakpointHaltedAndTemporaryBreakpointRemoved()
        {
            IBreakPoint hitBP = ActualBreakpoint;
            if (m_SwitchedOffBreakpoint != null)
            {
                var disposable = new DelayedBreakpointAction(BreakpointHaltedHandlerAfterSwitchOn, (BreakpointInfo)hitBP);
                disposable.SubscribeToSwitchEvent((BreakpointInfo)m_SwitchedOffBreakpoint);
                IBreakPoint breakPoint = m_SwitchedOffBreakpoint;
                // Cleared before switching on, so a later halt does not switch the same breakpoint
                // on twice.
                m_SwitchedOffBreakpoint = null;

                // Keeps IsWaiting true until the switch-on completes and
                // BreakpointHaltedHandlerAfterSwitchOn clears it.
                m_BreakpointIsSwitchingOn = true;
                ((BreakpointInfo)breakPoint).SwitchOnBreakJob();
                return;
            }

            BreakpointHaltedHandlerAfterSwitchOn(hitBP);
        }

        /// <summary>
        /// Called when switch on of the 400 breakpoint was finished.
        /// </summary>
        /// <param name="breakpoint">The breakpoint which was halted.</param>
        private void BreakpointHaltedHandlerAfterSwitchOn(IBreakPoint breakpoint)
        {
            m_BreakpointIsSwitchingOn = false;

            // A halt on a Run-type temporary breakpoint simply continues the run, with the
            // chosen output mode.
            if (((BreakpointInfo)breakpoint).BreakpointType == BreakpointType.Run)
            {
                DebugDevice.Run(this.EnableOutput, null);
            }
            else
            {
                // Set by IsInvisibleBreakpointAfterTheAddressNeeded and consumed once here.
                if (m_RunToTargetIn400SpecialCase)
                {
                    m_RunToTargetIn400SpecialCase = false;
                    InstallTemporaryBreakpointAndRunTo(breakpoint.BreakPointAddress.Block, breakpoint.BreakPointAddress.NetId, breakpoint.BreakPointAddress.UId, -1, -1, BreakpointType.RunToCursor, this.EnableOutput, false, true, true);
                }
                else if (m_TargetAddress != null)
                {
                    // Copied to locals and cleared before installing, so a halt triggered by this
                    // install does not reuse the same target.
                    ICoreObject block = m_TargetAddress.Block;
                    int netId = m_TargetAddress.NetId;
                    int uId = m_TargetAddress.UId;
                    m_TargetAddress = null;
                    ShowAndProcessMessageCell(InstallTemporaryBreakpointAndRunTo(block, netId, uId, -1, -1, ((BreakpointInfo)breakpoint).BreakpointType, this.EnableOutput, false, true, ((BreakpointInfo)breakpoint).BreakpointType == BreakpointType.RunToCursor));
                }
                else
                {
                    base.OnBreakpointHaltedAndTemporaryBreakpointRemoved();
                }
            }
        }

        /// <summary>
        /// <c>true</c> on 400 if a run to address is processed.
        /// </summary>
        /// <param name="block">The block of the temporary breakpoint.</param>
        /// <param name="netId">The network-id of the breakpoint.</param>
        /// <param name="uId">The UId of the block.</param>
        /// <param name="sac">The sac of the bp.</param>
        /// <param name="triggerAfterAddress"></param>
        /// <returns><c>true</c> on 400 if a run to address is processed.</returns>
        protected override bool IsInvisibleBreakpointAfterTheAddressNeeded(ICoreObject block, int netId, int uId, long sac, bool triggerAfterAddress)
        {
            // This only applies on a 400 halted before an instruction, with a run-to target that
            // also triggers before its address. Only then can the target coincide with the halt
            // address.
            if (ActualHaltAddress != null && DebugDevice.Is400Plc() && DebugDevice.IsInHalt() && !ActualHaltAddress.TriggerAfterAddress && !triggerAfterAddress)
            {
                ICoreObject haltBlock = GetBlockFromBlockTypeAndNumber(ActualHaltAddress.BlockType, ActualHaltAddress.BlockNumber);
                if (haltBlock == block)
                {
                    long calculatedSac = sac;
                    // A SAC of -1 means unknown, so it is looked up from the network and UId. If
                    // there is no supplier or the lookup fails, it stays -1 and the method returns
                    // false.
                    if (-1 == calculatedSac)
                    {
                        IDebugBreakPointSupplier supplier = BreakpointService.GetBreakpointSupplier(haltBlock);
                        int skipped = 0;
                        if (supplier != null && !supplier.GetSacFromId(netId, uId, out calculatedSac, out skipped))
                        {
                            calculatedSac = -1;
                        }
                    }

                    // The target is the instruction the CPU is halted on, so an extra invisible
                    // breakpoint after it is needed. This is remembered for the halt handler.
                    if (calculatedSac > -1 && calculatedSac == ActualHaltAddress.Instruction)
                    {
                        m_RunToTargetIn400SpecialCase = true;
                        return true;
                    }
                }
            }
            return false;
        }
        
        /// <summary>
        /// Counters are reset so stale values from the previous connection cannot block continue.
        /// The job listener only runs on 300, so elsewhere the external job count stays 0.
        /// </summary>
        protected override void DisconnectDevice()
        {
            m_NumberOfExternalBreakJobs = 0;
            m_BreakpointIsSwitchingOn = false;

            if (DebugDevice.Is300Plc())
            {
                DebugJobListener.Stop();
            }

            base.DisconnectDevice();
        }

        protected override void ConnectDevice()
        {
            // Accessing DebugJobListener creates it on first use.
            if (DebugDevice.Is300Plc())
            {
                DebugJobListener.Start();
            }

            base.ConnectDevice();
        }

        protected override IBreakpointResult CreateBreakpointResultFromMessageCell(IMessageCell messageCell, int installedBreakpoints)
        {
            // Message number 255 means the device ran out of breakpoint resources and is turned
            // into a limit-reached result.
            if (messageCell.MessageNumber == s_InsufficientResourcesMessageId)
            {
                return CreateLimitReachedResult(installedBreakpoints);
            }
            return base.CreateBreakpointResultFromMessageCell(messageCell, installedBreakpoints);
        }

        protected override void DebugDeviceStateChanged(Condition deviceState)
        {
            IsRunStarting = false;
            base.DebugDeviceStateChanged(deviceState);
        }

        #endregion

        #region private helper methods

        /// <summary>
        /// With breakpoints already installed, a warning offers to enable all, worded by the number
        /// enabled, with singular text for exactly one. With none installed only an error is
        /// possible, since disabling all would remove the breakpoint just added.
        /// </summary>
        private IBreakpointResult CreateLimitReachedResult(int installedBreakpoints)
        {
            // if there are some breakpoints installed, show the disable all strategy
            if (installedBreakpoints > 0)
            {
                int numberOfEnabled = GetNumberOfInstalledBreakpoints(true);

                string strategy1Result = "BL_BREAKPOINT_LIMITREACHED_ENABLEALL_MULTI";

                if (numberOfEnabled == 1)
                    strategy1Result = "BL_BREAKPOINT_LIMITREACHED_ENABLEALL";

                return new Warning(FeedbackService, strategy1Result, "BL_BREAKPOINT_LIMITREACHED_TITLE", null, new MessageCellParameters(null, numberOfEnabled));
            }
            else
            {
                // if no breakpoint was added, show the error strategy. The strategy disable all cannot be executed, because this breakpoint would be the removed one again.    
                return new Error(FeedbackService, "BL_BREAKPOINT_LIMITREACHED", "BL_BREAKPOINT_LIMITREACHED_TITLE");
            }
        }

        /// <summary>
        /// Determines if the device state is not running.
        /// </summary>
        /// <returns><c>true</c> if the program is not started.</returns>
        private bool IsDeviceInHalt()
        {
            // A halt counts only once the device state job has started.
            return DeviceStateListener.IsJobStarted() && DebugDevice.IsInHalt();
        }

        private void JobsListener_JobDetected(int numberOfBreakJobs)
        {
            // Break jobs reported by the device minus the enabled breakpoints this service
            // installed gives the jobs held by other users. For example, 3 jobs reported and 2
            // installed here gives 1. Only a value above zero blocks continue, so a negative
            // result from an out-of-step count counts as none.
            m_NumberOfExternalBreakJobs = numberOfBreakJobs - GetNumberOfInstalledBreakpoints(true);
        }

        /// <summary>
        /// There are three cases. With no temporary breakpoint, a Run-type one is created at the
        /// current breakpoint. A visible temporary breakpoint is removed, and after the hidden
        /// breakpoint is switched on it is recreated at the remembered address. An invisible one
        /// just lets the device run.
        /// </summary>
        private void Handle400SpecialCase(EnableOutput enableOutput)
        {
            if (TemporaryBreakpoint == null) //CLEAR
            {
                Handle400SpecialRun(enableOutput);
            }
            else
            {
                if (((BreakpointInfo)TemporaryBreakpoint).IsVisible) //Switch off, remove and switch on
                {
                    m_TargetAddress = TemporaryBreakpoint.BreakPointAddress;
                    var breakpointType = ((BreakpointInfo)TemporaryBreakpoint).BreakpointType;
                    var helper = new EventParameterHelper<ParameterForEvent, EventArgs>(new ParameterForEvent(enableOutput, breakpointType), OnTemporaryBreakpointRemovedHiddenBreakpointSwitchedOn);
                    // One-shot subscription: the handler removes itself on the first event.
                    TemporaryBreakpointRemovedHiddenBreakpointSwitchedOn += helper.OnEvent;
                    TemporaryBreakpoint = null;
                }
                else //Run/RunToCursor
                {
                    DebugDevice.Run(enableOutput, null);
                }
            }
        }

        private void OnTemporaryBreakpointRemovedHiddenBreakpointSwitchedOn(object sender, EventArgs args, EventParameterHelper<ParameterForEvent, EventArgs> helper)
        {
            // Removing a new delegate for the same method and target removes the one added
            // earlier.
            TemporaryBreakpointRemovedHiddenBreakpointSwitchedOn -= helper.OnEvent;
            CreateAndInstallTemporaryBreakpointAndRun(helper.Parameter.EnableOutput, helper.Parameter.Type);
        }

        /// <summary>
        /// Handles the run of a 400 if no temporary breakpoint is available. A new will be created and installed.
        /// </summary>
        /// <param name="enableOutput">Indicates if the outputs will be enabled. Must be <c>yes</c> or <c>enableIndividually</c>.</param>
        private void Handle400SpecialRun(EnableOutput enableOutput)
        {
            CreateAndInstallTemporaryBreakpointAndRun(enableOutput, BreakpointType.Run);
        }

        private void CreateAndInstallTemporaryBreakpointAndRun(EnableOutput enableOutput, BreakpointType type)
        {
            // ActualBreakpoint is dereferenced here, so it must be set when this runs.
            CreateBreakpoint(
                     ActualBreakpoint.BreakPointAddress.Block,
                     ActualBreakpoint.BreakPointAddress.NetId,
                     ActualBreakpoint.BreakPointAddress.UId,
                     type,
                     true,
                     false,
                     string.Empty,
                     (breakpoint) => InstallTemporaryBreakpointAndRunTo((IBreakPoint)breakpoint, enableOutput, type == BreakpointType.RunToCursor)
                     );
        }

        private IBreakpointResult OccupationMessage
        {
            get
            {
                return new Error(FeedbackService, "BL_BREAKPOINT_CPUOCCUPIED", "BL_BREAKPOINT_CPUOCCUPIED_TITLE");
            }
        }

        private class ParameterForEvent
        {
            public readonly EnableOutput EnableOutput;
            public readonly BreakpointType Type;
            public ParameterForEvent(EnableOutput enableOutput, BreakpointType type)
            {
                EnableOutput = enableOutput;
                Type = type;
            }
        }

        /// <summary>
        /// Passes a fixed parameter into an event handler and hands itself to the callback, so the
        /// callback can unsubscribe the exact handler.
        /// </summary>
        private class EventParameterHelper<TParam, TEventArgs> where TEventArgs : EventArgs
        {
            public readonly TParam Parameter;
            private readonly Action<object, TEventArgs, EventParameterHelper<TParam, TEventArgs>> m_Callback;
            public EventParameterHelper(TParam parameter, Action<object, TEventArgs, EventParameterHelper<TParam, TEventArgs>> callback)
            {
                Parameter = parameter;
                m_Callback = callback;
            }

            public void OnEvent(object sender, TEventArgs eventArgs)
            {
                m_Callback(sender, eventArgs, this);
            }
        }

        #endregion
    }
}
