/*
 * Adapts the general breakpoint service to the Plus device, which has no register feature, no
 * single step and no trigger conditions. It also skips the extended debug option check. For each
 * attached block it subscribes to change-state notifications and re-checks that block's
 * breakpoints on every notification. A breakpoint is flagged Blocked while its block has a call
 * environment set, and such blocks refuse enabling. Starting a run sets IsRunStarting, which the
 * device callback clears. After an error, the removal of the temporary breakpoint clears it
 * instead.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using System.Collections.Generic;
using PLDebug = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    internal class PlusBreakpointService : BreakpointService
    {
        /// <summary>
        /// Maps each attached block to the subscription id returned for it, so detaching can cancel
        /// exactly that subscription. Add throws if the same block is subscribed twice, and the
        /// indexer used on unsubscribe throws if the block has no entry.
        /// </summary>
        private readonly Dictionary<ICoreObject, int> m_BlockSubscriptionIds = new Dictionary<ICoreObject, int>();

        public PlusBreakpointService(IWorkingContext viewWorkingContext, IDebugDevice device, ICoreObject controllerTarget, IMDDServiceFactoryInternal mddServiceFactory)
            : base(viewWorkingContext, device, controllerTarget, mddServiceFactory)
        {
        }

        protected override List<ICodeBlock> GetBlocksWithoutExtendedDebugOption(IBreakPoint[] breakPoints)
        {
            // Returns a new empty list on each call, so no block is ever reported as lacking the
            // extended debug option.
            return new List<ICodeBlock>(); // Nothing to check for a Plus
        }

        protected override bool SuppressDeviceHaltStateChange
        {
            get
            {
                // True as long as the base count of installed breakpoints, queried with true, is
                // above zero; with no such breakpoint it is false.
                return GetNumberOfInstalledBreakpoints(true) > 0;
            }
        }

        protected override bool IsBlockStatusAvailable
        {
            get
            {
                return true;
            }
        }

        protected override bool IsSingleStepPossible
        {
            get
            {
                return false;
            }
        }

        protected override bool IsRunToPossible
        {
            get
            {
                // Run-to is offered only while a halt address is known and TemporaryBreakpoint is
                // null. Once a temporary breakpoint is set, further run-to requests are refused
                // until it is cleared.
                return ActualHaltAddress != null &&
                       TemporaryBreakpoint == null;
            }
        }

        protected override bool IsTriggerConditionSupported
        {
            get
            {
                return false; //The Plus supports no trigger conditions
            }
        }

        protected override bool IsBreakpointSupportedVersionDependent(IDebugDevice debugDevice, ICoreObject controllerTarget)
        {
            // The answer depends only on the controller target's info, which must be a
            // VELVOTROInfo for the cast to succeed; the device argument is not used.
            return Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug.PlusBreakpointSupportOption.AreBreakpointsEnabled((VELVOTROInfo)IecplUtilities.GetTargetInfo(controllerTarget));
        }

        protected override bool CheckBeforeBlockStatus(IWorkingContext viewWorkingContext)
        {
            return true;
        }

        protected override void CheckBreakpoint(ICoreObject block, IBreakPoint breakpoint)
        {
            // Applies Check or Reset from the block's change state first, so a single new
            // breakpoint is treated the same way as those handled on notifications.
            CheckBreakpoints(block, new IBreakPoint[] { breakpoint });

            // Check if it's blocked:
            if (block != null)
            {
                ObjectId id = block.Id;
                // The breakpoint is flagged Blocked while the block has a call environment set;
                // otherwise the flag is cleared. With a null block this step is skipped and the
                // flag stays as it was.
                BlockBreakpoint(breakpoint, EditorSupportManager.IsCallEnvironmentSet(id));
            }
        }

        protected override void StatusTriggerChanged(ObjectId id)
        {
            // Reads the call-environment flag once and applies it to every breakpoint in the
            // block, so all of them become blocked or unblocked together.
            bool isBlocked = EditorSupportManager.IsCallEnvironmentSet(id);
            IBreakPoint[] breakpoints = GetBreakpointsInBlock(id);
            foreach (IBreakPoint breakpoint in breakpoints)
            {
                BlockBreakpoint(breakpoint, isBlocked);
            }
        }

        protected override void AttachBlock(ICoreObject block)
        {
            base.AttachBlock(block);
            // The subscription is made after the base attach and removed before the base detach,
            // so notifications arrive only while the block is attached here.
            SubscribeCompileStateChanged(block);
        }

        protected override void DetachBlock(ICoreObject block)
        {
            UnsubscribeCompileStateChanged(block);
            base.DetachBlock(block);
        }

        protected override IRegisterHandler CreateRegisterHandler()
        {
            return new PlusRegisterHandler(); //The Plus supports no register feature
        }

        protected override bool CanBreakpointsBeEnabledInBlock(ObjectId id)
        {
            // A block with a call environment set refuses enabling whatever the base would allow;
            // otherwise the base decides.
            if (EditorSupportManager.IsCallEnvironmentSet(id))
            {
                return false;
            }
            return base.CanBreakpointsBeEnabledInBlock(id);
        }

        protected override bool CanRunToThisLocation(ICoreObject block, int netId, int uId)
        {
            bool canRunToThisLocation;
            // The conditions short-circuit from left to right, so block.Id is read only after the
            // first three pass; block must not be null by then.
            if (ActualHaltAddress != null &&
                 CanBreakpointBeEnabled &&
                 IsRunToPossible &&
                 CanBreakpointsBeEnabledInBlock(block.Id))
            {
                IDebugBreakPointSupplier debugBreakpointSupplier = BreakpointService.GetBreakpointSupplier(block);
                if (debugBreakpointSupplier != null)
                {
                    long dummySac;
                    int handshakeCorrection;
                    // The SAC and the handshake correction are discarded; only whether the
                    // supplier can resolve netId and uId decides. A block without a supplier falls
                    // through to false.
                    canRunToThisLocation = debugBreakpointSupplier.GetSacFromId(netId, uId,
                                                                                out dummySac, out handshakeCorrection);
                    return canRunToThisLocation;
                }
            }
            return false;
        }

        protected override void InternalRun(PLDebug.EnableOutput enableOutput)
        {
            // Set before the device call, so a callback that arrives during Run already finds the
            // flag true and can clear it.
            IsRunStarting = true;
            DebugDevice.Run(enableOutput, DebugDevice_RunToCallback);
        }

        protected override bool IsInvisibleBreakpointAfterTheAddressNeeded(ICoreObject block, int netId, int uId, long sac, bool triggerAfterAddress)
        {
            return false;
        }

        private void DebugDevice_RunToCallback(object sender, DeviceResultArgs args)
        {
            // On an error with a temporary breakpoint set, the handler is attached before
            // TemporaryBreakpoint is cleared, so an event raised during the clearing is not
            // missed. IsRunStarting then stays true until that event arrives. Without an error, or
            // without a temporary breakpoint, the run start ends at once.
            if (args.ErrorMessage != null && TemporaryBreakpoint != null)
            {
                TemporaryBreakpointRemovedHiddenBreakpointSwitchedOn += PlusBreakpointService_TemporaryBreakpointRemovedHiddenBreakpointSwitchedOn;
                TemporaryBreakpoint = null;
            }
            else
            {
                RunStartingIsReady();
            }
        }

        private void PlusBreakpointService_TemporaryBreakpointRemovedHiddenBreakpointSwitchedOn(object sender, System.EventArgs e)
        {
            // Detaches itself first, so it runs once per failed run and later removals of
            // temporary breakpoints leave IsRunStarting alone.
            TemporaryBreakpointRemovedHiddenBreakpointSwitchedOn -= PlusBreakpointService_TemporaryBreakpointRemovedHiddenBreakpointSwitchedOn;
            RunStartingIsReady();
        }

        private void RunStartingIsReady()
        {
            IsRunStarting = false;
        }

        private void SubscribeCompileStateChanged(ICoreObject block)
        {
            // A block without a code block is skipped before the cast below.
            ICodeBlock codeBlock = BreakpointService.GetCodeBlock(block);
            if (codeBlock == null)
            {
                return;
            }
            INotificationServiceIecplObjects notificationServiceIecplObjects =
                (INotificationServiceIecplObjects)((ILanguageServiceProvider)codeBlock).GetLanguageService(typeof(INotificationServiceIecplObjects));
            // Listens for modifications of the current change state of the code block's IECPL
            // object and routes them to CompileStateChanged.
            int subscriptionId = notificationServiceIecplObjects.SubscribeForObject(Siemens.Automation.ObjectFrame.Notification.NotificationType.OnModify,
                                                                                    IecplObjectChangeTypes.CurrentChangeState,
                                                                                    IecplUtilities.GetIECPLObject(((IBusinessLogicObject)codeBlock).CoreObject),
                                                                                    CompileStateChanged);
            m_BlockSubscriptionIds.Add(block, subscriptionId);
        }

        private void UnsubscribeCompileStateChanged(ICoreObject block)
        {
            ICodeBlock codeBlock = BreakpointService.GetCodeBlock(block);
            if (codeBlock == null)
            {
                return;
            }
            INotificationServiceIecplObjects notificationServiceIecplObjects =
                (INotificationServiceIecplObjects)((ILanguageServiceProvider)codeBlock).GetLanguageService(typeof(INotificationServiceIecplObjects));
            notificationServiceIecplObjects.UnsubscribeNotification(m_BlockSubscriptionIds[block]);
            m_BlockSubscriptionIds.Remove(block);
        }

        private void CompileStateChanged(
            Siemens.Automation.ObjectFrame.Notification.NotificationType notificationType,
            IecplObjectChangeTypes iecplObjectChangeTypes,
            IIecplObjectChanges iecplObjectChanges)
        {
            // Changed objects that are not code blocks are ignored. Each code block's breakpoints
            // are looked up through its core object and checked again.
            foreach (IIecplObjectChange iecplObjectChange in iecplObjectChanges.GetChangedIecplObjects())
            {
                ICodeBlock block = (iecplObjectChange.ChangedObject as ICodeBlock);
                if (block != null)
                {
                    ICoreObject blockCore = ((IBusinessLogicObject)block).CoreObject;
                    CheckBreakpoints(blockCore, GetBreakpointsInBlock(blockCore));
                }
            }
        }

        private static void CheckBreakpoints(ICoreObject block, IBreakPoint[] breakpoints)
        {
            if (block == null)
            {
                return;
            }
            ICodeBlock codeBlock = BreakpointService.GetCodeBlock(block);
            // A block without a code block also takes the Reset path. Every breakpoint passed in
            // must be a BreakpointInfo, because both loops cast to it. Example: after an edit the
            // block's change state is Changed, so all its breakpoints get Check; once the block is
            // compiled they get Reset.
            if (codeBlock != null &&
                ((IIECPLObject)codeBlock).CurrentChangeState == ChangeState.Changed) // Block is changed
            {
                foreach (IBreakPoint breakpoint in breakpoints)
                {
                    ((BreakpointInfo)breakpoint).Check();
                }
            }
            else // Block is compiled
            {
                foreach (IBreakPoint breakpoint in breakpoints)
                {
                    ((BreakpointInfo)breakpoint).Reset();
                }
            }
        }

        private void BlockBreakpoint(IBreakPoint breakpoint, bool isBlocked)
        {
            ((BreakpointInfo)breakpoint).Blocked = isBlocked;
        }
    }
}
