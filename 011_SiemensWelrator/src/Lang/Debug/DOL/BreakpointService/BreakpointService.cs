using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.Security.AccessControl;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Automation.Umac.BL.ProjectProtection;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using NotificationType = Siemens.Automation.ObjectFrame.Notification.NotificationType;
using Condition = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.Condition;

using ConfirmationResult = Siemens.Automation.CommonServices.FeedbackService.ConfirmationResult;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// This service controls the debugging with breakpoints on a CPU.
    /// </summary>
    internal abstract class BreakpointService : IBreakpointListEvents, IBreakpointServiceState, IDisposable,
        IBreakpointServiceInternal, IBreakpointService, IBreakpointServiceInitializer,
        IOnlineNotification, IEditingNotification, ISpecialRegisterProvider
    {
        #region Fields

        /// <summary>
        /// Set as the last step of Dispose(bool), so a second disposal returns at once and releases
        /// nothing twice.
        /// </summary>
        private bool m_Disposed;
        private IDebugDevice m_DebugDevice;
        /// <summary>
        /// The one temporary breakpoint used by step, step into, step out and run-to. It is never
        /// added to m_BreakpointList, and replacing it through the TemporaryBreakpoint setter
        /// starts the removal of the previous one.
        /// </summary>
        private IBreakPoint m_TemporaryBreakpoint;
        /// <summary>
        /// The breakpoint at which the CPU is halted now, or null while it runs.
        /// OneOfMyBreakpointsIsReached and CpuIsInHaltedByMyBreakpoint are read from it.
        /// </summary>
        private IBreakPoint m_ActualBreakpoint;
        /// <summary>
        /// Derived from m_ActualBreakpoint by its setter. Every change also refreshes the registers
        /// through the register handler.
        /// </summary>
        private HaltAddress m_ActualHaltAddress;
        /// <summary>
        /// The halt address saved when the next step target triggers after its address. When a
        /// later step into finds no next address, GetAddressNextPossibleBreakpoint starts its
        /// search again from this saved location.
        /// </summary>
        private HaltAddress m_OriginalBreakpointAddress;
        private IDeviceStateListener m_DeviceStateListener;
        private ICallerBlockFinder m_CallerBlockFinder;
        /// <summary>
        /// Set by Step (false) or StepInto (true) just before GetAddressNextPossibleBreakpoint
        /// runs. It is passed to the supplier and can be cleared there when the target is a system
        /// call.
        /// </summary>
        private bool m_StepInto;
        private IFeedbackService m_FeedbackService;
        private BreakpointServiceState m_BreakpointServiceState;
        private ISplOnlineService m_SplOnlineService;
        private IMDDServiceFactoryInternal m_MddServiceFactory;
        /// <summary>
        /// True from the start of an asynchronous temporary breakpoint removal until
        /// TemporaryBreakpointRemoved runs. It makes IsWaiting true, which blocks continuing.
        /// </summary>
        private bool m_TemporaryBreakpointRemoving;
        /// <summary>
        /// True while a user breakpoint that a temporary breakpoint had switched off waits for its
        /// switch-on answer. It also feeds IsWaiting.
        /// </summary>
        private bool m_HiddenBreakpointSwitchingOn;
        /// <summary>
        /// Work to be done once the current install round has fully answered. While it is set,
        /// EnableBreakpoints, DisableBreakpoints and the temporary run-to path ignore new requests.
        /// </summary>
        private IActionFunctor m_PendingAction;
        /// <summary>
        /// The run-to flag of the current install round. CheckPendingBreakpoint hands it to
        /// CheckResultOfInstall, which uses it to pick the run-to error text for a failed single
        /// temporary breakpoint.
        /// </summary>
        private bool m_RunTo;
        private IAccessCheck m_AccessCheck;
        private IRegisterHandler m_RegisterHandler;
        /// <summary>
        /// Every Changed notification from OnChanged passes through this helper, which forwards to
        /// the Changed event. While a UseBulkMode cookie is held, the helper decides when the
        /// notifications are delivered.
        /// </summary>
        private readonly BreakpointsChangedEventBulkMode m_ChangedBreakpointsChangedEventBulkMode;
        private BreakpointEditorSupportManager m_EditorSupportManager;
        private IProjectProtectionService m_ProjectProtectionService;

        /// <summary>
        /// The user breakpoints in creation order. Temporary breakpoints are kept out of this list.
        /// </summary>
        private readonly List<IBreakPoint> m_BreakpointList = new List<IBreakPoint>();
        /// <summary>
        /// The breakpoints of the current install round. The value turns true once a breakpoint has
        /// reported back through a changed event, an error event or a failed Install call.
        /// </summary>
        private readonly Dictionary<IBreakPoint, bool> m_PendingBreakpoints = new Dictionary<IBreakPoint, bool>();

        /// <summary>
        /// Install error messages collected during a round, kept in ascending MessageNumber order.
        /// Two cells with the same number compare as equal, so only the first of them is kept.
        /// </summary>
        private readonly SortedSet<IMessageCell> m_PendingInstallMessages =
            new SortedSet<IMessageCell>(Comparer<IMessageCell>.Create(
                (a, b) => a.MessageNumber.CompareTo(b.MessageNumber)));

        /// <summary>
        /// The compile-unit subscription id of each attached code block. It is used to unsubscribe
        /// and also serves as the guard that stops a block from being attached twice.
        /// </summary>
        private readonly Dictionary<ICodeBlock, int> m_NotificationIds = new Dictionary<ICodeBlock, int>();

        #endregion Fields

        #region Abstract Members

        /// <summary>
        /// Gates SetTriggerCondition. When false, trigger conditions are ignored and null is
        /// returned.
        /// </summary>
        protected abstract bool IsTriggerConditionSupported { get; }

        /// <summary>
        /// Called by CheckResultOfInstall when some breakpoints failed to install. The number of
        /// blocks returned picks the message variant, and their names fill it.
        /// </summary>
        protected abstract List<ICodeBlock> GetBlocksWithoutExtendedDebugOption(IBreakPoint[] breakPoints);

        /// <summary>
        /// When true, OnDeviceStateChanged drops Halt notifications unless they are forced.
        /// SendResultEvent always forces its Halt notification.
        /// </summary>
        protected abstract bool SuppressDeviceHaltStateChange { get; }

        protected abstract bool IsBlockStatusAvailable { get; }

        protected abstract bool IsSingleStepPossible { get; }

        protected abstract bool IsRunToPossible { get; }

        /// <summary>
        /// The last, device-dependent check of IsBreakpointSupported. It runs only after the target
        /// and access checks have passed.
        /// </summary>
        protected abstract bool IsBreakpointSupportedVersionDependent(IDebugDevice debugDevice, ICoreObject controllerTarget);

        protected abstract bool CheckBeforeBlockStatus(IWorkingContext viewWorkingContext);

        protected abstract IRegisterHandler CreateRegisterHandler();

        /// <summary>
        /// Resumes the CPU. Run and ContinueRun call it after their own checks and notifications.
        /// </summary>
        protected abstract void InternalRun(EnableOutput enableOutput);

        /// <summary>
        /// When true, InstallTemporaryBreakpointAndRunTo turns the requested temporary breakpoint
        /// into a hidden one that triggers after its address, with no automatic enable output.
        /// </summary>
        protected abstract bool IsInvisibleBreakpointAfterTheAddressNeeded(ICoreObject block, int netId, int uId, long sac, bool triggerAfterAddress);

        /// <summary>
        /// Called for every newly created BreakpointInfo before the service subscribes to its
        /// events.
        /// </summary>
        protected abstract void CheckBreakpoint(ICoreObject block, IBreakPoint breakpoint);

        /// <summary>
        /// Passed to BreakpointEditorSupportManager in the constructor as its callback.
        /// </summary>
        protected abstract void StatusTriggerChanged(ObjectId id);

        protected abstract bool CanRunToThisLocation(ICoreObject block, int netId, int uId);

        #endregion Abstract Members

        #region Properties

        protected ICoreObject ControllerTarget { get; set; }

        protected IWorkingContext ViewWorkingContext { get; private set; }

        protected IDebugDevice DebugDevice
        {
            get
            {
                return m_DebugDevice;
            }
        }

        /// <summary>
        /// Loaded once from the view context's DLC manager and then cached. Dispose clears the
        /// cache.
        /// </summary>
        private IAccessCheck AccessCheck
        {
            get
            {
                return m_AccessCheck ?? (m_AccessCheck =
                    (IAccessCheck)ViewWorkingContext.DlcManager.Load("Siemens.Automation.Security.AccessControl.AccessCheck"));
            }
        }

        protected Dictionary<IBreakPoint, bool> PendingBreakpoints
        {
            get
            {
                return m_PendingBreakpoints;
            }
        }

        protected bool IsDisposed
        {
            get
            {
                return m_Disposed;
            }
        }

        /// <summary>
        /// The setter computes the new halt address first, which also refreshes the registers. It
        /// disposes the outgoing breakpoint only when that breakpoint is neither in the user list
        /// nor the current temporary breakpoint, which is the case for a temporary breakpoint that
        /// has already been replaced. Setting null clears the halt address.
        /// </summary>
        protected IBreakPoint ActualBreakpoint
        {
            get
            {
                return m_ActualBreakpoint;
            }
            set
            {
                if (m_ActualBreakpoint != value)
                {
                    ActualHaltAddress = CreateHaltAddress(value);
                    if (m_ActualBreakpoint != null && !m_BreakpointList.Contains(m_ActualBreakpoint)
                        && m_TemporaryBreakpoint != m_ActualBreakpoint)
                    {
                        ((IDisposable)m_ActualBreakpoint).Dispose();
                    }
                    m_ActualBreakpoint = value;
                }
            }
        }

        /// <summary>
        /// The setter stores the new value first. It then deinstalls the old temporary breakpoint
        /// asynchronously, switches the user breakpoint at the same place back on, and finally
        /// detaches the old block if nothing else uses it. Assigning null is how the service
        /// cancels a pending step or run-to.
        /// </summary>
        protected IBreakPoint TemporaryBreakpoint
        {
            get
            {
                return m_TemporaryBreakpoint;
            }
            set
            {
                if (m_TemporaryBreakpoint != value)
                {
                    var oldBlock = GetBlockFromBreakpoint(m_TemporaryBreakpoint);
                    var oldBreakpoint = m_TemporaryBreakpoint;
                    // The field has to change before the old block is detached.
                    // DetachBlockIfNotUsed checks TemporaryBreakpointInBlock, and with the old
                    // value still stored the block would stay subscribed.
                    m_TemporaryBreakpoint = value;
                    RemoveTemporaryBreakpointAndSwitchOnUserBreakpoint(oldBreakpoint);
                    DetachBlockIfNotUsed(oldBlock);
                }
            }
        }

        protected EnableOutput EnableOutput { get; set; }

        protected IFeedbackService FeedbackService
        {
            get
            {
                if (m_FeedbackService == null)
                {
                    m_FeedbackService = (IFeedbackService)ViewWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService");
                }
                return m_FeedbackService;
            }
        }

        /// <summary>
        /// Resolves the protection service once. If it cannot be resolved, the result is false and
        /// the lookup is tried again on the next call, because the field stays null.
        /// </summary>
        private bool IsProjectProtected()
        {
            if (m_ProjectProtectionService == null)
            {
                return ViewWorkingContext.SiblingInBusinessLogicContext.DlcResolver.TryGet<IProjectProtectionService>(out m_ProjectProtectionService)
                       && m_ProjectProtectionService.IsProjectProtected;
            }
            return m_ProjectProtectionService.IsProjectProtected;
        }

        private bool ProjectOpenedInReadOnlyMode
        {
            get
            {
                return !AccessCheck.CheckFunctionRight(FunctionRight.EditProject);
            }
        }

        /// <summary>
        /// False when the target is missing or deleted. In read-only mode, both project protection
        /// and the right to monitor online values are needed; for example, a read-only, unprotected
        /// project returns false before the subclass check is asked.
        /// </summary>
        private bool IsBreakpointSupported
        {
            get
            {
                if (ControllerTarget == null || ControllerTarget.IsDeleted)
                {
                    return false;
                }
                if (ProjectOpenedInReadOnlyMode)
                {
                    if (!IsProjectProtected() || !IsUMACRightAvailableForStartMonitoring())
                    {
                        return false;
                    }
                }
                return IsBreakpointSupportedVersionDependent(m_DebugDevice, ControllerTarget);
            }
        }

        /// <summary>
        /// While breakpoints are not supported, the getter ignores the stored state and reports
        /// NoOnlineModification when the edit-project right is missing, otherwise Unavailable. The
        /// setter ignores changes in that case too, and raises the changed event only when the
        /// value really changes.
        /// </summary>
        protected BreakpointServiceState BreakpointServiceState
        {
            get
            {
                if (!IsBreakpointSupported)
                {
                    if (!AccessCheck.CheckFunctionRight(FunctionRight.EditProject))
                    {
                        return BreakpointServiceState.NoOnlineModification;
                    }
                    return BreakpointServiceState.Unavailable;
                }
                return m_BreakpointServiceState;
            }
            set
            {
                if (IsBreakpointSupported && m_BreakpointServiceState != value)
                {
                    m_BreakpointServiceState = value;
                    OnBreakpointServiceStateChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Breakpoints can be worked with in both install states. NoOnlineModification and
        /// Unavailable, which the getter reports when breakpoints are not supported, count as
        /// unavailable.
        /// </summary>
        private bool IsBreakpointFunctionalityAvailable
        {
            get
            {
                return BreakpointServiceState == BreakpointServiceState.InstallBreakpointNotInstalled
                       || BreakpointServiceState == BreakpointServiceState.InstallBreakpointInstalled;
            }
        }

        protected virtual bool CanBreakpointBeEnabled
        {
            get
            {
                return IsBreakpointFunctionalityAvailable;
            }
        }

        protected virtual bool CanBreakpointsBeEnabledInBlock(ObjectId id)
        {
            return true;
        }

        private bool IsBreakpointOnlineModificationAllowed
        {
            get
            {
                return BreakpointServiceState != BreakpointServiceState.NoOnlineModification;
            }
        }

        /// <summary>
        /// True only while a temporary breakpoint exists and its break job is really on the device.
        /// A temporary breakpoint that is still being created or installed does not count.
        /// </summary>
        protected bool TemporaryIsActive
        {
            get
            {
                return m_TemporaryBreakpoint != null && m_TemporaryBreakpoint.IsReallyInstalledOnDevice;
            }
        }

        /// <summary>
        /// Loaded on first use through a service provider. It stays null and is looked up again on
        /// each access when the provider or service cannot be found, so callers check for null.
        /// </summary>
        private ISplOnlineService OnlineService
        {
            get
            {
                if (m_SplOnlineService == null)
                {
                    var serviceProvider = ViewWorkingContext.DlcManager.Load("Siemens.Simatic.Lang.Online.Adapters.OfferedServices.SplOnlineServiceProvider") as IServiceProvider;
                    m_SplOnlineService = (ISplOnlineService)(serviceProvider != null ? serviceProvider.GetService(typeof(ISplOnlineService)) : null);
                }
                return m_SplOnlineService;
            }
        }

        private IDebugDeviceOnlinePermission DebugDeviceOnlinePermission
        {
            get
            {
                return m_DebugDevice as IDebugDeviceOnlinePermission;
            }
        }

        /// <summary>
        /// Created on first use for the current device and target, with its found and not-found
        /// events wired to this service. Dispose unwires them before disposing the finder.
        /// </summary>
        protected ICallerBlockFinder CallerBlockFinder
        {
            get
            {
                if (m_CallerBlockFinder == null)
                {
                    m_CallerBlockFinder = new CallerBlockFinder(m_DebugDevice, ControllerTarget, this);
                    m_CallerBlockFinder.CallerBlockFound += CallerBlockFound;
                    m_CallerBlockFinder.CallerBlockNotFound += CallerBlockNotFound;
                }
                return m_CallerBlockFinder;
            }
        }

        /// <summary>
        /// Created on first use with its state-changed event wired to DebugDeviceStateChanged. It
        /// is started by ConnectDevice and stopped by DisconnectDevice.
        /// </summary>
        protected IDeviceStateListener DeviceStateListener
        {
            get
            {
                if (m_DeviceStateListener == null)
                {
                    m_DeviceStateListener = new DeviceStateListener(m_DebugDevice);
                    m_DeviceStateListener.DeviceStateChanged += DebugDeviceStateChanged;
                }
                return m_DeviceStateListener;
            }
        }

        /// <summary>
        /// Resolved anew through the online target on every access; nothing is cached.
        /// </summary>
        internal IOnlineBlockService OnlineBlockService
        {
            get
            {
                var onlineTarget = OnlineService.FindOnlineTarget(ControllerTarget);
                var onlineBlockService = (IOnlineBlockService)onlineTarget.GetWorkingContext().DlcManager.Load("PlcLanguages.BlockLogic.OnlineBlockService");
                return onlineBlockService;
            }
        }

        private IRegisterHandler RegisterHandler
        {
            get
            {
                if (m_RegisterHandler == null)
                {
                    m_RegisterHandler = CreateRegisterHandler();
                }
                return m_RegisterHandler;
            }
        }

        protected BreakpointEditorSupportManager EditorSupportManager
        {
            get
            {
                return m_EditorSupportManager;
            }
        }

        /// <summary>
        /// True while a new breakpoint waits for an existing breakpoint at the same address to
        /// switch off or change. It blocks continue and run-to, and the delayed action or
        /// AddBreakpointToList clears it.
        /// </summary>
        private bool IsDelayedBreakpointCreation { get; set; }

        protected bool IsRunStarting { get; set; }

        protected bool OneOfMyBreakpointsIsReached
        {
            get
            {
                return ActualBreakpoint != null;
            }
        }

        /// <summary>
        /// True only when the CPU is in halt and the halt came from one of this service's
        /// breakpoints. A halt caused elsewhere gives false.
        /// </summary>
        private bool CpuIsInHaltedByMyBreakpoint
        {
            get
            {
                return OneOfMyBreakpointsIsReached && DebugDeviceExtender.IsInHalt(m_DebugDevice);
            }
        }

        /// <summary>
        /// True while a temporary breakpoint is being removed or a hidden user breakpoint is being
        /// switched on again. CheckContinueAvailable refuses to continue during that time.
        /// </summary>
        protected virtual bool IsWaiting
        {
            get
            {
                return m_TemporaryBreakpointRemoving || m_HiddenBreakpointSwitchingOn;
            }
        }

        protected IMDDServiceFactoryInternal MddServiceFactory
        {
            get
            {
                return m_MddServiceFactory;
            }
        }

        protected bool IsThereAPendingAction
        {
            get
            {
                return m_PendingAction != null;
            }
        }

        #endregion Properties

        #region Events

        /// <summary>
        /// Raised once the temporary breakpoint has been removed and the user breakpoint at its
        /// place, if any, is switched on again. BreakpointInfo_BreakpointHaltedEvent subscribes a
        /// one-shot handler to it.
        /// </summary>
        protected event EventHandler TemporaryBreakpointRemovedHiddenBreakpointSwitchedOn;

        private event DeviceStateChangedEventHandler DeviceStateChanged;

        private event BreakpointListEventHandler Created;

        private event BreakpointListChangeEventHandler Changed;

        private event BreakpointListEventHandler Removing;

        private event BreakpointsDeletedEventHandler Removed;

        private event BreakpointServiceHandler BreakpointServiceResultAsync;

        private event EventHandler BreakpointServiceStartRunning;

        private event EventHandler BreakpointServiceStateChanged;

        private void OnBreakpointServiceStartRunning(EventArgs e)
        {
            BreakpointServiceStartRunning?.Invoke(this, e);
        }

        protected void OnBreakpointServiceStateChanged(EventArgs e)
        {
            BreakpointServiceStateChanged?.Invoke(this, e);
        }

        #endregion Events

        #region Construction and Disposal

        /// <summary>
        /// The editor support manager and the bulk-mode helper are created first, so Changed
        /// notifications have their route before any event can arrive. The environment is set
        /// before Init, because Init subscribes to the device and reads the working context.
        /// </summary>
        protected BreakpointService(IWorkingContext viewWorkingContext, IDebugDevice device, ICoreObject controllerTarget, IMDDServiceFactoryInternal mddServiceFactory)
        {
            m_EditorSupportManager = new BreakpointEditorSupportManager(StatusTriggerChanged);
            m_ChangedBreakpointsChangedEventBulkMode = new BreakpointsChangedEventBulkMode(
                (IBreakPoint[] breakpoints, ChangeType changeType) =>
                {
                    Changed?.Invoke(breakpoints, changeType);
                });
            SetTheEnvironment(viewWorkingContext, device, controllerTarget, mddServiceFactory);
            Init();
        }

        /// <summary>
        /// All four arguments are checked before any field is assigned or any event subscribed, so
        /// a failed construction leaves no subscription behind.
        /// </summary>
        private void SetTheEnvironment(IWorkingContext viewWorkingContext, IDebugDevice device, ICoreObject controllerTarget, IMDDServiceFactoryInternal mddServiceFactory)
        {
            if (viewWorkingContext == null)
                throw new ArgumentNullException("viewWorkingContext");
            if (device == null)
                throw new ArgumentNullException("device");
            if (controllerTarget == null)
                throw new ArgumentNullException("controllerTarget");
            if (mddServiceFactory == null)
                throw new ArgumentNullException("mddServiceFactory");

            ViewWorkingContext = viewWorkingContext;
            m_DebugDevice = device;
            ControllerTarget = controllerTarget;
            m_MddServiceFactory = mddServiceFactory;
            m_MddServiceFactory.PLCExchangedEvent += MddServiceFactory_PLCExchangedEvent;
        }

        /// <summary>
        /// When the PLC of this target is exchanged for one that no longer supports breakpoints,
        /// the temporary breakpoint and every user breakpoint are dropped.
        /// </summary>
        private void MddServiceFactory_PLCExchangedEvent(object sender, PLCExchangedEventArgs e)
        {
            if (e.ControllerTarget == ControllerTarget && !IsBreakpointSupported)
            {
                TemporaryBreakpoint = null;
                RemoveBreakpoints(BreakPointList);
            }
        }

        /// <summary>
        /// The state field is written directly rather than through the property, so no
        /// state-changed event fires during construction.
        /// </summary>
        private void Init()
        {
            m_DebugDevice.ConnectionStateChanged += DebugDevice_ConnectionStateChanged;
            if (OnlineService != null)
            {
                OnlineService.RegisterForOnline(this);
            }
            m_BreakpointServiceState = BreakpointServiceState.InstallBreakpointNotInstalled;
            EnableOutput = EnableOutput.AutomaticEnable;
        }

        /// <summary>
        /// ControllerTarget is cleared first, which makes IsBreakpointSupported false, so state
        /// changes triggered during teardown are ignored. Blocks are collected while the
        /// breakpoints still hold their addresses; each breakpoint is then unwired and disposed,
        /// and each distinct block is detached once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (m_Disposed)
                return;

            if (disposing)
            {
                // From here on BreakpointServiceState reports Unavailable or NoOnlineModification
                // and its setter does nothing.
                ControllerTarget = null;
                RegisterHandler.ClearCollectedRegisterValues();
                ActualBreakpoint = null;

                if (m_CallerBlockFinder != null)
                {
                    m_CallerBlockFinder.CallerBlockFound -= CallerBlockFound;
                    m_CallerBlockFinder.CallerBlockNotFound -= CallerBlockNotFound;
                    m_CallerBlockFinder.Dispose();
                    m_CallerBlockFinder = null;
                }

                if (m_DeviceStateListener != null)
                {
                    m_DeviceStateListener.DeviceStateChanged -= DebugDeviceStateChanged;
                    m_DeviceStateListener.Dispose();
                    m_DeviceStateListener = null;
                }

                // Distinct blocks are gathered first, so each block is unsubscribed once after all
                // of its breakpoints are gone.
                var blocks = new List<ICoreObject>();
                foreach (IBreakPoint breakpoint in m_BreakpointList)
                {
                    if (!blocks.Contains(breakpoint.BreakPointAddress.Block))
                    {
                        blocks.Add(breakpoint.BreakPointAddress.Block);
                    }
                    DetachBreakpoint((BreakpointInfo)breakpoint);
                    ((BreakpointInfo)breakpoint).Dispose();
                }
                m_BreakpointList.Clear();

                foreach (var block in blocks)
                {
                    DetachBlock(block);
                }

                RemoveTemporaryBreakpoint();
                m_RegisterHandler = null;

                if (m_DebugDevice != null)
                {
                    m_DebugDevice.ConnectionStateChanged -= DebugDevice_ConnectionStateChanged;
                    ((IDisposable)m_DebugDevice).Dispose();
                    m_DebugDevice = null;
                }

                if (m_SplOnlineService != null)
                {
                    m_SplOnlineService.UnregisterForOnline(this);
                    m_SplOnlineService = null;
                }

                m_MddServiceFactory.PLCExchangedEvent -= MddServiceFactory_PLCExchangedEvent;
                m_MddServiceFactory = null;
                m_AccessCheck = null;
            }
            m_Disposed = true;
        }

        /// <summary>
        /// Explicit implementation that runs the managed teardown and suppresses finalization.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion Construction and Disposal

        #region Static Helpers

        /// <summary>
        /// Returns null when the business-logic object of the block is not an ICodeBlock.
        /// </summary>
        public static ICodeBlock GetCodeBlock(ICoreObject block)
        {
            return ((IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(block) as ICodeBlock;
        }

        public static IDebugBlockInformation GetDebugBlockInformation(ICoreObject block)
        {
            var codeBlock = GetCodeBlock(block);
            if (codeBlock != null)
            {
                return codeBlock.DebugBlockInformation;
            }
            return null;
        }

        /// <summary>
        /// Follows block, debug block information, debug block supplier and breakpoint supplier. It
        /// returns null when the block is null or deleted, or when any link in that chain is
        /// missing.
        /// </summary>
        public static IDebugBreakPointSupplier GetBreakpointSupplier(ICoreObject block)
        {
            if (block != null && !block.IsDeleted)
            {
                var debugBlockInformation = GetDebugBlockInformation(block);
                if (debugBlockInformation == null)
                {
                    return null;
                }
                var debugBlockSupplier = debugBlockInformation.GetDebugBlockSupplier();
                if (debugBlockSupplier == null)
                {
                    return null;
                }
                return DlcExtensions.GetService<IDebugBreakPointSupplier>(debugBlockSupplier);
            }
            return null;
        }

        /// <summary>
        /// Always returns null. The start-running event fires only when startRunning is true, and
        /// InternalRun is called in either case.
        /// </summary>
        internal IBreakpointResult ContinueRun(EnableOutput enableOutput, bool startRunning)
        {
            if (startRunning)
            {
                OnBreakpointServiceStartRunning(EventArgs.Empty);
            }
            InternalRun(enableOutput);
            return null;
        }

        /// <summary>
        /// Reports BreakpointReached to the async result subscribers. For a non-null breakpoint it
        /// then forces a Halt notification, so listeners get it even when the subclass suppresses
        /// Halt changes.
        /// </summary>
        internal void SendResultEvent(IBreakPoint breakpoint)
        {
            var args = new BreakpointServiceArgs
            {
                BreakPoint = breakpoint,
                Result = BreakpointServiceResult.BreakpointReached
            };
            OnStop(args);
            if (breakpoint != null)
            {
                OnDeviceStateChanged(Condition.Halt, true);
            }
        }

        /// <summary>
        /// True only when the supplier finds no next break address from this instruction (without
        /// step into and without trigger-after-address) and the instruction also lies in the
        /// last-instruction range tested by IsLastBlockInstruction.
        /// </summary>
        internal static bool EndOfABlock(ICoreObject block, IDebugBreakPointSupplier supplier, long instruction)
        {
            bool breakpoint;
            bool triggerAfterAddress;
            long nextBreakPointSac;
            int statementLength;
            int blockRunTimeStart;
            int blockRunTimeEnd;

            bool endOfBlock = !supplier.CalcNextBreakPointAddress(instruction, false, false,
                out breakpoint, out triggerAfterAddress, out nextBreakPointSac, out statementLength, out blockRunTimeStart, out blockRunTimeEnd);
            if (endOfBlock)
            {
                endOfBlock = IsLastBlockInstruction(block, instruction);
            }
            return endOfBlock;
        }

        /// <summary>
        /// True when at least one user breakpoint in the block is in an installed state. Temporary
        /// breakpoints are not considered.
        /// </summary>
        public bool IsBreakpointEnabledInBlock(ObjectId blockId)
        {
            var breakpoints = GetBreakpointsInBlock(blockId);
            return breakpoints.Any(bp => bp.IsInAnInstalledStated);
        }

        /// <summary>
        /// A breakpoint without an address or block is looked up under default(ObjectId).
        /// </summary>
        public bool IsCallEnvironmentSetInBlock(IBreakPoint breakpoint)
        {
            ObjectId blockId = breakpoint.BreakPointAddress?.Block?.Id ?? default(ObjectId);
            return EditorSupportManager.IsCallEnvironmentSet(blockId);
        }

        #endregion Static Helpers

        #region IBreakpointService Interface

        #region IBreakpointService Members

        event BreakpointServiceHandler IBreakpointService.BreakpointServiceResultAsync
        {
            add
            {
                BreakpointServiceResultAsync += value;
            }
            remove
            {
                BreakpointServiceResultAsync -= value;
            }
        }

        bool IBreakpointService.IsBreakpointSupported
        {
            get
            {
                return IsBreakpointSupported;
            }
        }

        bool IBreakpointService.IsBreakpointOnlineModificationAllowed
        {
            get
            {
                return IsBreakpointOnlineModificationAllowed;
            }
        }

        bool IBreakpointService.IsTriggerConditionSupported
        {
            get
            {
                return IsTriggerConditionSupported;
            }
        }

        EnableOutput IBreakpointService.EnableOutput
        {
            get
            {
                return EnableOutput;
            }
            set
            {
                EnableOutput = value;
            }
        }

        IBreakPoint[] IBreakpointService.BreakPointList
        {
            get
            {
                return BreakPointList;
            }
        }

        IBreakPoint[] IBreakpointService.SortedBreakPointList
        {
            get
            {
                return SortedBreakPointList;
            }
        }

        /// <summary>
        /// Hides halt addresses of breakpoints that trigger after their address. Callers outside
        /// the service see null for such hidden intermediate halts.
        /// </summary>
        IHaltAddress IBreakpointService.ActualHaltAddress
        {
            get
            {
                return ActualHaltAddress != null
                      && !ActualHaltAddress.TriggerAfterAddress
                     ? ActualHaltAddress : null;
            }
        }

        /// <summary>
        /// Same filter as ActualHaltAddress: a halted breakpoint that triggers after its address is
        /// reported as null.
        /// </summary>
        IBreakPoint IBreakpointService.ActualBreakpoint
        {
            get
            {
                return ActualBreakpoint != null
                      && !((BreakpointInfo)ActualBreakpoint).TriggerAfterAddress
                     ? ActualBreakpoint : null;
            }
        }

        IBreakpointResult IBreakpointService.CreateBreakpoint(ICoreObject block, int netId, int uId, MultiLanguageString location, out IBreakPoint breakPoint)
        {
            return CreateBreakpoint(block, netId, uId, location, out breakPoint);
        }

        /// <summary>
        /// Breakpoints on operands are not supported by this service.
        /// </summary>
        IBreakpointResult IBreakpointService.CreateBreakpoint(IOperand operand, MultiLanguageString location, out IBreakPoint breakPoint)
        {
            throw new NotSupportedException();
        }

        IBreakpointResult IBreakpointService.RemoveBreakpoints(IBreakPoint[] breakPoints)
        {
            return RemoveBreakpoints(breakPoints);
        }

        IBreakpointResult IBreakpointService.EnableBreakpoints(IBreakPoint[] breakPoints)
        {
            return EnableBreakpoints(breakPoints);
        }

        IBreakpointResult IBreakpointService.DisableBreakpoints(IBreakPoint[] breakPoints)
        {
            return DisableBreakpoints(breakPoints);
        }

        IBreakpointResult IBreakpointService.Run()
        {
            return Run();
        }

        IBreakpointResult IBreakpointService.RunTo(ICoreObject block, int netId, int uId)
        {
            return RunTo(block, netId, uId);
        }

        IBreakpointResult IBreakpointService.SetTriggerCondition(IBreakPoint breakPoint, IDebugTrigger trigger)
        {
            return SetTriggerCondition(breakPoint, trigger);
        }

        IBreakpointResult IBreakpointService.Step()
        {
            return Step();
        }

        IBreakpointResult IBreakpointService.StepInto()
        {
            return StepInto();
        }

        IBreakpointResult IBreakpointService.StepOut()
        {
            return StepOut();
        }

        /// <summary>
        /// Registers are offered only while halted at one of this service's breakpoints; otherwise
        /// the result is null.
        /// </summary>
        IDebugValue[] IBreakpointService.GetRegisters()
        {
            if (!OneOfMyBreakpointsIsReached)
            {
                return null;
            }

            return RegisterHandler.GetActualRegisters();
        }

        void IBreakpointService.ProcessResult(IBreakpointResult breakpointResult, IWorkingContext viewWorkingContext)
        {
            ProcessResult(breakpointResult, viewWorkingContext);
        }

        #endregion

        #endregion

        #region IBreakPointServiceFunctionality

        /// <summary>
        ///  Finds the Breakpoint that is situate after (next=true) or before (next=false) the declared Breakpoint
        /// </summary>
        /// <param name="next"></param>
        /// <param name="codeblock"></param>
        /// <param name="networkid"></param>
        /// <param name="uid"></param>
        /// <param name="locationstring"></param>
        /// <returns></returns>
        public IBreakPoint GetNeighbourBreakpoint(bool next, ICoreObject codeblock, int networkid, int uid, MultiLanguageString locationstring)
        {
            var resultbp = (IBreakPoint)null;

            // Sorted by location in the editing culture, so GetCurrentCulture can throw here when
            // no culture manager is found.
            var bplist = SortedBreakPointList.ToList();

            var currentpos = 0;

            for (var i = 0; i < bplist.Count; i++)
            {
                var bp = bplist[i];
                if (bp.BreakPointAddress.Block.Id == codeblock.Id
                    && bp.BreakPointAddress.NetId == networkid
                    && bp.BreakPointAddress.UId == uid)
                {
                    if (next)
                    {
                        currentpos = IncrementIndex(i, bplist.Count);
                    }
                    else
                    {
                        currentpos = DecrementIndex(i, bplist.Count);
                    }

                    IComparer<IBreakPoint> comparer =
                        new BreakpointLocationComparer(GetCurrentCulture());

                    // Breakpoints that compare equal by location are skipped. For example, with
                    // [A, B, B2, C] where B and B2 share a location, searching next from B gives
                    // index 2 (B2), which compares equal, so one more step reaches C. If every
                    // entry compares equal, the loop ends and the last position reached is
                    // returned.
                    if (comparer.Compare(bp, bplist[currentpos]) == 0)
                    {
                        for (int j = 0; j < bplist.Count; j++)
                        {
                            if (next)
                            {
                                currentpos = IncrementIndex(currentpos, bplist.Count);
                            }
                            else
                            {
                                currentpos = DecrementIndex(currentpos, bplist.Count);
                            }

                            if (comparer.Compare(bp, bplist[currentpos]) != 0)
                            {
                                return bplist[currentpos];
                            }
                        }
                    }

                    return bplist[currentpos];
                }
            }

            // Breakpoint doesn't exist - consider no breakpoints in block
            // however, there may be breakpoints in other blocks, which matter here
            var bpsInBlock = GetBreakpointsInBlock(codeblock);
            // With no breakpoints in this block, the neighbour is simply the first or last entry
            // of the whole sorted list.
            if (bpsInBlock.Length < 1)
            {
                // as there are no breakpoints in this block, decision is made by first/last breakpoint in complete list
                if (next)
                {
                    return bplist.First();
                }
                return bplist.Last();
            }

            IBreakPoint fakeBreakpoint = new FakeBreakPointInfo(codeblock, networkid, uid, locationstring);
            bplist.Add(fakeBreakpoint);
            bplist.Sort(new BreakpointLocationComparer(GetCurrentCulture()));

            currentpos = bplist.IndexOf(fakeBreakpoint);
            if (currentpos != -1)
            {
                if (next)
                {
                    currentpos = IncrementIndex(currentpos, bplist.Count);
                }
                else
                {
                    currentpos = DecrementIndex(currentpos, bplist.Count);
                }

                resultbp = bplist[currentpos];
            }

            return resultbp;
        }

        /// <summary>
        /// Throws InvalidOperationException when the target has no context or no culture manager.
        /// Every sorted view of the breakpoints depends on this call.
        /// </summary>
        private CultureInfo GetCurrentCulture()
        {
            var context = ControllerTarget.Context;
            var cultureManager = context != null ? CommentUtilities.GetCultureManager(context) : null;
            if (cultureManager == null)
            {
                throw new InvalidOperationException(
                    string.Format("Unable to retrive a culture manager from {0}", ControllerTarget));
            }
            return cultureManager.EditingCulture;
        }

        #endregion

        #region SetCallEnvironmentInEditor

        /// <summary>
        /// Returns the bulk-mode cookie. Changed notifications raised through OnChanged are routed
        /// through the same helper.
        /// </summary>
        public IDisposable UseBulkMode()
        {
            return m_ChangedBreakpointsChangedEventBulkMode.GetCookie();
        }

        public void RegisterEditor(IBreakpointEditorSupport editor)
        {
            m_EditorSupportManager.AddEditor(editor);
        }

        public void UnregisterEditor(IBreakpointEditorSupport editor)
        {
            m_EditorSupportManager.RemoveEditor(editor);
        }

        #endregion

        #region IIECPLBreakpointListEvents

        event DeviceStateChangedEventHandler IBreakpointListEvents.DeviceStateChangedEvent
        {
            add
            {
                DeviceStateChanged += value;
            }
            remove
            {
                DeviceStateChanged -= value;
            }
        }

        event BreakpointListChangeEventHandler IBreakpointListEvents.BreakpointsChangedEvent
        {
            add
            {
                Changed += value;
            }
            remove
            {
                Changed -= value;
            }
        }

        event BreakpointListEventHandler IBreakpointListEvents.BreakpointsCreatedEvent
        {
            add
            {
                Created += value;
            }
            remove
            {
                Created -= value;
            }
        }

        event BreakpointListEventHandler IBreakpointListEvents.BreakpointsRemovingEvent
        {
            add
            {
                Removing += value;
            }
            remove
            {
                Removing -= value;
            }
        }

        event BreakpointsDeletedEventHandler IBreakpointListEvents.BreakpointsRemovedEvent
        {
            add
            {
                Removed += value;
            }
            remove
            {
                Removed -= value;
            }
        }

        #endregion IIECPLBreakpointListEvents

        #region IBreakpointServiceInternal

        /// <summary>
        /// Connects only when the device is already online. Later connection changes arrive through
        /// DebugDevice_ConnectionStateChanged.
        /// </summary>
        void IBreakpointServiceInitializer.CheckDeviceAfterCreate()
        {
            if (DebugDeviceExtender.IsOnline(m_DebugDevice))
            {
                CheckAndConnectDevice();
            }
        }

        IBreakpointResult IBreakpointServiceInternal.ActivateBreakpoints(IBreakPoint[] breakPoints)
        {
            return ActivateBreakpoints(breakPoints);
        }

        IBreakpointResult IBreakpointServiceInternal.DeactivateBreakpoints(IBreakPoint[] breakPoints)
        {
            return DeactivateBreakpoints(breakPoints);
        }

        IBreakpointResult IBreakpointServiceInternal.InstallBreakPoints(IBreakPoint[] breakPoints)
        {
            return InstallBreakPoints(breakPoints, false);
        }

        IBreakpointResult IBreakpointServiceInternal.DeinstallBreakPoints(IBreakPoint[] breakPoints)
        {
            return DeinstallBreakPoints(breakPoints);
        }

        HaltAddress IBreakpointServiceInternal.InternalHaltAddress
        {
            get
            {
                return ActualHaltAddress;
            }
        }

        #endregion IBreakpointServiceInternal

        #region IIECPLBreakpointServiceState

        /// <summary>
        /// Defines the availability of an IEC-Run or an IEC-Step button in a designated footing language.
        /// </summary>
        bool IBreakpointServiceState.AreRunsAndStepsAvailable
        {
            get
            {
                return CanBreakpointBeEnabled;
            }
        }

        BreakpointServiceState IBreakpointServiceState.BreakpointServiceState
        {
            get
            {
                return BreakpointServiceState;
            }
        }

        event EventHandler IBreakpointServiceState.BreakpointServiceStartRunning
        {
            add
            {
                BreakpointServiceStartRunning += value;
            }
            remove
            {
                BreakpointServiceStartRunning -= value;
            }
        }

        event EventHandler IBreakpointServiceState.BreakpointServiceStateChanged
        {
            add
            {
                BreakpointServiceStateChanged += value;
            }
            remove
            {
                BreakpointServiceStateChanged -= value;
            }
        }

        bool IBreakpointServiceState.IsBlockStatusAvailable
        {
            get
            {
                return IsBlockStatusAvailable;
            }
        }

        bool IBreakpointServiceState.CanBreakpointBeEnabled
        {
            get
            {
                return CanBreakpointBeEnabled;
            }
        }

        bool IBreakpointServiceState.IsSingleStepPossible
        {
            get
            {
                return IsSingleStepPossible;
            }
        }

        /// <summary>
        /// Defines the availability of an IEC-Run-To button and context menu item in a designated footing language.
        /// </summary>
        bool IBreakpointServiceState.IsRunToPossible
        {
            // Run-to is refused while a breakpoint creation is still delayed behind a switch-off.
            get
            {
                return !IsDelayedBreakpointCreation && IsRunToPossible;
            }
        }

        bool IBreakpointServiceState.CanRunToThisLocation(ICoreObject block, int netId, int uId)
        {
            return CanRunToThisLocation(block, netId, uId);
        }

        bool IBreakpointServiceState.CheckBeforeBlockStatus(IWorkingContext viewWorkingContext)
        {
            return CheckBeforeBlockStatus(viewWorkingContext);
        }

        bool IBreakpointServiceState.IsBreakpointFunctionalityAvailable
        {
            get
            {
                return IsBreakpointFunctionalityAvailable;
            }
        }

        #endregion IIECPLBreakpointServiceState

        #region DomainServices.IOnlineNotification Implementation

        bool Siemens.Automation.DomainServices.IOnlineNotification.CanGoOffline(ICoreObject target)
        {
            return CanGoOffline(target);
        }

        /// <summary>
        /// Always asks for high priority, whatever target is passed.
        /// </summary>
        OnlineUpdatePriority IOnlineNotification.GetUpdatePriority(ICoreObject target)
        {
            return OnlineUpdatePriority.High;
        }

        void IOnlineNotification.GoingOffline(ICoreObjectCollection targetList)
        {
        }

        void IOnlineNotification.GoingOnline(ICoreObjectCollection targetList)
        {
        }

        void IOnlineNotification.GoneOnline(ICoreObject target)
        {
        }

        /// <summary>
        /// A question is asked only when this service's target is about to go offline while halted
        /// by one of its own breakpoints. Abort, or a device that is already offline, vetoes. Ok
        /// disables all user breakpoints and restarts the target warm. Cancel only stops the
        /// target. An OnlineException during stop or start still lets the device go offline.
        /// </summary>
        private bool CanGoOffline(ICoreObject target)
        {
            if (target == ControllerTarget && FeedbackService != null && CpuIsInHaltedByMyBreakpoint)
            {
                var messageCell = FeedbackService.CreateMessageCell("FeedbackBlocklogic", "BL_BREAKPOINT_GOOFFLINE",
                    new MultiLanguageString("BL_BREAKPOINT_GOOFFLINE_TITLE", "Siemens.Simatic.Lang.BlockLogic",
                        "Siemens.Simatic.PlcLanguages.BlockLogic.FeedbackBlocklogic"),
                    null);
                FeedbackService.DefaultContext.FlushDelayed(messageCell, DisplayStrategy.ShowInFeedbackWindow);

                // The answer is read after FlushDelayed returns. A device that went offline while
                // the question was open also keeps the session.
                if (messageCell.ConfirmationResult == ConfirmationResult.Abort || !DebugDeviceExtender.IsOnline(m_DebugDevice))
                    return false;

                // The breakpoints are disabled before the restart, so the target does not halt
                // again at once.
                if (messageCell.ConfirmationResult == ConfirmationResult.Ok)
                {
                    DisableBreakpoints(BreakPointList);
                    var onlineItem = OnlineService.FindOnlineItemProxy(ControllerTarget);
                    if (onlineItem != null)
                    {
                        try
                        {
                            onlineItem.StopTarget();
                            onlineItem.StartTarget(OnlineStartMode.Warm);
                        }
                        catch (OnlineException)
                        {
                            return true;
                        }
                    }
                }
                else if (messageCell.ConfirmationResult == ConfirmationResult.Cancel)
                {
                    // Cancel leaves the breakpoints installed and only stops the target.
                    var onlineItem = OnlineService.FindOnlineItemProxy(ControllerTarget);
                    if (onlineItem != null)
                    {
                        try
                        {
                            onlineItem.StopTarget();
                        }
                        catch (OnlineException)
                        {
                            return true;
                        }
                    }
                }
            }
            return true;
        }

        #endregion DomainServices.IOnlineNotification Implementation

        #region PLInterface.IEditingNotification implementation

        /// <summary>
        /// A null code block never blocks editing; otherwise the check goes through the core object
        /// overload.
        /// </summary>
        bool Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.IEditingNotification.CanChanging(IWorkingContext viewWorkingContext, ICodeBlock codeBlock)
        {
            return codeBlock == null ||
                   ((IEditingNotification)this).CanChanging(viewWorkingContext, codeBlock.CoreObject);
        }

        /// <summary>
        /// Editing is allowed without a question when the device is offline or the block's online
        /// and offline versions differ, when no feedback service exists, or when no break job of
        /// this service is active. Otherwise the user is asked before the block can change.
        /// </summary>
        bool Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.IEditingNotification.CanChanging(IWorkingContext viewWorkingContext, ICoreObject coreObject)
        {
            if (viewWorkingContext == null)
                throw new ArgumentNullException("viewWorkingContext");

            if (!IsOnlineOfflineBlocksAreEqual(coreObject))
                return true;

            // The feedback service of the calling view context is used here, not the cached one of
            // this service.
            var feedbackService = viewWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService")
                                  as IFeedbackService;
            if (feedbackService == null)
                return true;

            // Nothing on the device would be affected, so editing proceeds silently.
            bool installed = TemporaryIsActive || NumberOfInstalled(BreakPointList) > 0 || CpuIsInHaltedByMyBreakpoint;
            if (!installed)
                return true;

            // create an FB dialog with the question if the breakpoints should be removed and the debugging terminated
            string messageDetailsId = "BL_BREAKPOINT_CHECKBEFOREEDIT_NORMAL_DETAILS";
            // The details text depends on the state. With no user breakpoint installed, it is the
            // temporary variant when a step is active, otherwise the run-without-breakpoint
            // variant. With user breakpoints installed, it is the run variant when halted by one
            // of them and the normal variant otherwise.
            if (NumberOfInstalled(BreakPointList) == 0)
                messageDetailsId = TemporaryIsActive
                    ? "BL_BREAKPOINT_CHECKBEFOREEDIT_TEMPORARY_DETAILS"
                    : "BL_BREAKPOINT_CHECKBEFOREEDIT_RUNWITHOUTBREAKPOINT_DETAILS";
            else if (CpuIsInHaltedByMyBreakpoint)
                messageDetailsId = "BL_BREAKPOINT_CHECKBEFOREEDIT_RUN_DETAILS";

            string details = GetStringResource(messageDetailsId);
            // Only the temporary variant has a placeholder, which is filled with the text of the
            // current step action from GetTemporaryActionName.
            if (NumberOfInstalled(BreakPointList) == 0 && TemporaryIsActive)
                details = string.Format(details,
                    GetStringResource(GetTemporaryActionName()));

            var messageCell = feedbackService.CreateMessageCell("FeedbackBlocklogic", "BL_BREAKPOINT_CHECKBEFOREEDIT",
                new MultiLanguageString("BL_BREAKPOINT_CHECKBEFOREEDIT_TITLE", "Siemens.Simatic.Lang.BlockLogic",
                    "Siemens.Simatic.PlcLanguages.BlockLogic.FeedbackBlocklogic"),
                new MessageCellParameters(null, details));
            feedbackService.DefaultContext.FlushDelayed(messageCell, DisplayStrategy.ShowInFeedbackWindow);

            // Cancel vetoes the edit. Ok cancels any step, disables all user breakpoints and
            // resumes a CPU halted by this service. Any other answer lets the edit go ahead and
            // changes nothing.
            if (messageCell.ConfirmationResult == ConfirmationResult.Cancel)
                return false;

            if (messageCell.ConfirmationResult == ConfirmationResult.Ok)
            {
                TemporaryBreakpoint = null;
                DisableBreakpoints(BreakPointList);
                if (CpuIsInHaltedByMyBreakpoint)
                {
                    OnBreakpointServiceStartRunning(EventArgs.Empty);
                    m_DebugDevice.Run(EnableOutput, null);
                }
            }
            return true;
        }

        #endregion PLInterface.IEditingNotification implementation

        #region PLInterface.ISpecialRegisterProvider

        IDebugValue ISpecialRegisterProvider.GetCollectedRegisterValue(int uid)
        {
            return RegisterHandler.GetCollectedRegisterValue(uid);
        }

        #endregion PLInterface.ISpecialRegisterProvider


        #region Implementations of protected methods

        /// <summary>
        /// The base versions never set the message, so a failed check makes callers return null.
        /// </summary>
        protected virtual bool CheckRunsAndStepsAvailable(out IBreakpointResult message)
        {
            message = null;

            if (!CanBreakpointBeEnabled)
                return false;

            if (!CheckContinueAvailable(out message))
                return false;

            return true;
        }

        /// <summary>
        /// Continuing needs an online device in halt, no temporary breakpoint, no delayed creation,
        /// no pending removal or switch-on, and no run already starting.
        /// </summary>
        protected virtual bool CheckContinueAvailable(out IBreakpointResult message)
        {
            message = null;

            if (!DebugDeviceExtender.IsOnline(DebugDevice)
                || !DebugDeviceExtender.IsInHalt(DebugDevice))
                return false;

            if (TemporaryBreakpoint != null || IsDelayedBreakpointCreation)
                return false;

            if (IsWaiting)
                return false;

            if (IsRunStarting)
                return false;

            return true;
        }

        /// <summary>
        /// Called for one Breakpoint-Block only !
        /// </summary>
        /// <param name="block"></param>
        protected virtual void AttachBlock(ICoreObject block)
        {
            // Pairs with DetachBlock and must not run twice for one code block:
            // SubscribeForCompileUnits adds a dictionary entry, and adding the same key again
            // throws. AttachBlockIfItIsNew guards this.
            var evBlock = block as ICoreObjectEvents;
            if (evBlock != null)
            {
                // handle that the user deletes the whole block
                evBlock.ObjectDeletedEvent += CoreObjectEvents_ObjectDeletedEvent;
                // handle that the user changes the block signature or language
                evBlock.ObjectChangedEvent += CoreObjectEvents_ObjectChangedEvent;
            }

            var codeBlock = GetCodeBlock(block);
            if (codeBlock != null)
            {
                // handle that the user modifies the block
                codeBlock.ModifiedChanged += CodeBlock_ModifiedChanged;

                // Records the subscription id in m_NotificationIds when the block offers a
                // compile-unit notification service.
                SubscribeForCompileUnits(codeBlock);
            }
        }

        protected virtual void DetachBlock(ICoreObject block)
        {
            var evBlock = block as ICoreObjectEvents;
            if (evBlock != null)
            {
                evBlock.ObjectDeletedEvent -= CoreObjectEvents_ObjectDeletedEvent;
                evBlock.ObjectChangedEvent -= CoreObjectEvents_ObjectChangedEvent;
            }

            var codeBlock = GetCodeBlock(block);
            if (codeBlock != null)
            {
                codeBlock.ModifiedChanged -= CodeBlock_ModifiedChanged;
                UnsubscribeFromCompileUnits(codeBlock);
            }
        }

        /// <summary>
        /// The base version takes the object from the event arguments. Both the deleted and the
        /// changed handler use it.
        /// </summary>
        protected virtual ICoreObject GetCoreObjectFromEventParameters(object sender, CoreObjectEventArgs e)
        {
            return e.Object;
        }

        /// <summary>
        /// The base version returns the changed attribute name from the event arguments.
        /// </summary>
        protected virtual string GetAttributeFromEventParameters(object sender, ObjectChangedEventArgs e)
        {
            return e.Attribute;
        }

        /// <summary>
        /// Resets all transient debugging state when the device goes offline. Pending installs,
        /// messages and the pending action are cleared first, so removing the temporary breakpoint
        /// cannot complete an install round or start a queued run. Editors are then told that every
        /// breakpoint was disconnected, and the state returns to not installed.
        /// </summary>
        protected virtual void DisconnectDevice()
        {
            IsRunStarting = false;
            m_TemporaryBreakpointRemoving = false;
            m_HiddenBreakpointSwitchingOn = false;
            IsDelayedBreakpointCreation = false;
            // Cleared before the temporary breakpoint is dropped, so its removal finds no round to
            // complete.
            m_PendingBreakpoints.Clear();
            m_PendingInstallMessages.Clear();
            m_PendingAction = null;
            ActualBreakpoint = null;
            // Starts the asynchronous removal of the temporary breakpoint and the switch-on of any
            // hidden user breakpoint. That removal finishes early because the device is offline.
            TemporaryBreakpoint = null;
            RegisterHandler.ClearCollectedRegisterValues();
            // tell all editors to remove all Breakpoints
            OnChanged(BreakPointList, ChangeType.DeviceDisconnected);
            CallerBlockFinder.Stop();
            DeviceStateListener.Stop();
            // This assignment is ignored when breakpoints are no longer supported, because the
            // setter checks IsBreakpointSupported.
            BreakpointServiceState = BreakpointServiceState.InstallBreakpointNotInstalled;
        }

        /// <summary>
        /// Starting the listener is all that connecting does; CheckAndConnectDevice calls this only
        /// when breakpoints are supported.
        /// </summary>
        protected virtual void ConnectDevice()
        {
            DeviceStateListener.Start();
        }

        protected IBreakPoint[] GetBreakpointsInBlock(ICoreObject block)
        {
            return GetBreakpointsInBlock(block.Id);
        }

        /// <summary>
        /// Returns a new array of the user breakpoints whose block Id matches; temporary
        /// breakpoints are never included.
        /// </summary>
        protected IBreakPoint[] GetBreakpointsInBlock(ObjectId blockId)
        {
            var breakpoints = new List<IBreakPoint>();
            foreach (IBreakPoint bp in m_BreakpointList)
            {
                if (bp.BreakPointAddress.Block.Id == blockId)
                {
                    breakpoints.Add(bp);
                }
            }
            return breakpoints.ToArray();
        }

        protected string GetStringResource(string resId)
        {
            return BlockLogicResource.GetFeedbackString(resId);
        }

        /// <summary>
        /// Returns the unknown-action resource id when no temporary breakpoint is active on the
        /// device, or when its type is not one of the four step kinds.
        /// </summary>
        protected string GetTemporaryActionName()
        {
            string result = "BL_BREAKPOINT_ACTION_UNKNOWN";
            if (TemporaryIsActive)
            {
                switch ((TemporaryBreakpoint as BreakpointInfo).BreakpointType)
                {
                    case BreakpointType.RunToCursor:
                        result = "BL_BREAKPOINT_ACTION_RUNTOCURSOR";
                        break;
                    case BreakpointType.StepInto:
                        result = "BL_BREAKPOINT_ACTION_STEPINTO";
                        break;
                    case BreakpointType.StepOut:
                        result = "BL_BREAKPOINT_ACTION_STEPOUT";
                        break;
                    case BreakpointType.StepOver:
                        result = "BL_BREAKPOINT_ACTION_STEPOVER";
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Deinstalls every user breakpoint. While a pending action exists, DisableBreakpoints does
        /// nothing.
        /// </summary>
        protected void DisableAllBreakpoints()
        {
            DisableBreakpoints(BreakPointList);
        }

        #endregion Implementations of protected methods

        #region Override Helper Methods

        /// <summary>
        /// A copy of the list, so callers can loop over it while RemoveBreakpoints changes
        /// m_BreakpointList.
        /// </summary>
        private IBreakPoint[] BreakPointList
        {
            get
            {
                return m_BreakpointList.ToArray();
            }
        }

        /// <summary>
        /// The registers are refreshed only when the value differs from the stored one.
        /// </summary>
        protected HaltAddress ActualHaltAddress
        {
            get
            {
                return m_ActualHaltAddress;
            }
            set
            {
                if (m_ActualHaltAddress != value)
                {
                    m_ActualHaltAddress = value;
                    RegisterHandler.ActualizeTheRegisters(m_ActualHaltAddress);
                }
            }
        }

        /// <summary>
        /// Return the enumeration of the BreakPoints ordered by their LocationStrings
        /// </summary>
        private IBreakPoint[] SortedBreakPointList
        {
            // Sorts a copy, so the stored creation order stays unchanged. It throws when no
            // culture manager is available.
            get
            {
                var bpList = new List<IBreakPoint>(m_BreakpointList);
                bpList.Sort(new BreakpointLocationComparer(GetCurrentCulture()));
                return bpList.ToArray();
            }
        }

        #endregion Override Helper Methods

        #region Creation of breakpointList


        #region Set/Activate/Deactivate/Remove Breakpoints

        /// <summary>
        /// When breakpoints are not supported, an Error result is returned, with the
        /// no-online-modification texts if the edit right is missing and the not-supported texts
        /// otherwise. When they are supported but the state is not installable, null is returned
        /// with no breakpoint. If a user breakpoint already exists at the same place with the same
        /// trigger flag, breakPoint stays null and nothing is added.
        /// </summary>
        private IBreakpointResult CreateBreakpoint(ICoreObject block, int netId, int uId, MultiLanguageString location, out IBreakPoint breakPoint)
        {
            breakPoint = null;

            if (!IsBreakpointSupported)
            {
                string messageId;
                string titleId;
                if (!IsBreakpointOnlineModificationAllowed)
                {
                    messageId = "BL_BREAKPOINT_NOONLINEMODIFICATION";
                    titleId = "BL_BREAKPOINT_NOONLINEMODIFICATION_TITLE";
                }
                else
                {
                    messageId = "BL_BREAKPOINT_NOTSUPPORTED";
                    titleId = "BL_BREAKPOINT_NOTSUPPORTED_TITLE";
                }

                return new Error(FeedbackService, messageId, titleId);
            }

            // The new breakpoint is normal, visible and triggers at its address. If a temporary
            // breakpoint occupies the spot, adding it to the list is delayed until that temporary
            // breakpoint changes.
            if (IsBreakpointFunctionalityAvailable)
            {
                breakPoint = CreateBreakpoint(block, netId, uId, BreakpointType.Normal,
                                              false, // Trigger after the runtime address 
                                              true, // Breakpoint visible 
                                              location,
                                              AddBreakpointToList);
            }
            return null;
        }

        /// <summary>
        /// Called either directly by CreateBreakpoint or later through a delayed action. The
        /// delayed flag is cleared even when no breakpoint was created.
        /// </summary>
        private void AddBreakpointToList(IBreakPoint breakPoint)
        {
            IsDelayedBreakpointCreation = false;

            if (breakPoint != null)
            {
                m_BreakpointList.Add(breakPoint);
                OnCreated(new[] { breakPoint });
            }
        }

        #endregion Set/Activate/Deactivate/Remove Breakpoints

        #region Private Destroy Helper Methods

        /// <summary>
        /// Removing is raised before anything changes and Removed after, with one id per distinct
        /// block. For example, three breakpoints in two blocks give two ids. Blocks left without
        /// breakpoints are detached, and the state drops to not installed when no user break job
        /// remains on the device.
        /// </summary>
        private IBreakpointResult RemoveBreakpoints(IBreakPoint[] breakPoints)
        {
            if (breakPoints == null) return null;

            var objectIds = new List<ICoreObject>();

            foreach (var breakPoint in breakPoints)
            {
                if (!objectIds.Contains(breakPoint.BreakPointAddress.Block))
                {
                    objectIds.Add(breakPoint.BreakPointAddress.Block);
                }
            }

            if (breakPoints.Length != 0)
            {
                OnRemoving(breakPoints);
            }

            // Every element must be a BreakpointInfo; the foreach cast throws otherwise.
            foreach (BreakpointInfo bp in breakPoints)
            {
                DetachBreakpoint(bp);
                // The breakpoint at which the CPU is halted is only deinstalled. Since it has just
                // left the list, the ActualBreakpoint setter disposes it later when the halt ends.
                if (bp != ActualBreakpoint)
                {
                    bp.Dispose();
                }
                else
                {
                    bp.Deinstall();
                }
                m_BreakpointList.Remove(bp);
                // A user breakpoint that a temporary breakpoint had switched off is being removed.
                // The temporary breakpoint is taken out of the field directly, not through the
                // setter, so the block-detach step of the setter is skipped here; the blocks are
                // detached after the loop.
                if (bp.SwitchedOff)
                {
                    var breakpoint = m_TemporaryBreakpoint;
                    // don't deinstall the breakpoint, because it doesn't exist any more in the editor
                    m_TemporaryBreakpoint = null;
                    // switch the user's breakpoint on again !
                    RemoveTemporaryBreakpointAndSwitchOnUserBreakpoint(breakpoint);
                }
            }

            // Not raised for an empty array, so an empty call sends neither Removing nor Removed.
            if (breakPoints.Length != 0)
            {
                OnRemoved(objectIds.Select(a => a.Id).ToArray());
            }

            foreach (var block in objectIds)
            {
                DetachBlockIfNotUsed(block);
            }

            // This counts break jobs on the device, not installed states. The temporary breakpoint
            // is left out, so an active step does not keep the installed state.
            if (GetNumberOfInstalledBreakpoints(false) == 0 && BreakpointServiceState ==
                BreakpointServiceState.InstallBreakpointInstalled)
            {
                BreakpointServiceState = BreakpointServiceState.InstallBreakpointNotInstalled;
            }
            return null;
        }

        #endregion Private Destroy Helper Methods

        #region Base Functionality (Activate, Deactivate, Install, Deinstall) Activation

        /// <summary>
        /// Does something only when at least one of the given breakpoints is installed. A single
        /// breakpoint is activated directly; two or more are all handed to one BreakjobInstaller,
        /// including any that are not installed.
        /// </summary>
        private IBreakpointResult ActivateBreakpoints(IBreakPoint[] breakPoints)
        {
            if (CanBreakpointBeEnabled && breakPoints != null && NumberOfInstalled(breakPoints) > 0)
            {
                if (breakPoints.Length == 1)
                {
                    ((BreakpointInfo)breakPoints[0]).Activate();
                }
                else
                {
                    var breakjobInstaller = new BreakjobInstaller(m_DebugDevice, breakPoints);
                    breakjobInstaller.Start();
                }
            }

            return null;
        }

        #endregion Activation

        #region Deactivation

        /// <summary>
        /// Deactivates every given breakpoint without checking its state. Every element must be a
        /// BreakpointInfo.
        /// </summary>
        private IBreakpointResult DeactivateBreakpoints(IBreakPoint[] breakPoints)
        {
            if (breakPoints != null)
            {
                foreach (BreakpointInfo bp in breakPoints)
                {
                    bp.Deactivate();
                }
            }

            return null;
        }

        #endregion Deactivation

        #region Install

        /// <summary>
        /// The PendingBreakpoints is only to check the installation, if no error occurs.
        /// The check of the correct installation after an Error is done in the method CheckPendingBreakpoint.
        /// </summary>
        private IBreakpointResult InstallBreakPoints(IBreakPoint[] breakPoints, bool runTo)
        {
            // The steps run in this order: permission check, filtering out one block whose online
            // and offline versions differ, filtering by block, registering all breakpoints as
            // pending, then installing each. All breakpoints are registered before the first
            // Install call, so an early answer cannot find the round complete while others are
            // still missing. The method returns null on the asynchronous path; the outcome arrives
            // through CheckPendingBreakpoint.
            if (breakPoints != null && CanBreakpointBeEnabled && breakPoints.Length != 0)
            {
                // A non-null permission object from the device means nothing is installed now, and
                // the queued follow-up action is dropped.
                if (DebugDeviceOnlinePermission.GetPermissionForOnlineSession(
                        JobType.DOL_UPDATE_BREAKPOINTS) != null)
                {
                    m_PendingAction = null;
                    return null;
                }

                IBreakpointResultInternal errorMessage = null;
                for (int i = 0; i < breakPoints.Length; i++)
                {
                    var codeBlock = GetCodeBlock(breakPoints[i].BreakPointAddress.Block);
                    // Only the first block found with differing online and offline versions is
                    // handled. All of that block's breakpoints are removed from the array, the
                    // loop stops, and the rest are returned in an InstallBreakpointsResult with a
                    // warning instead of being installed now.
                    if (codeBlock != null
                        && !IsOnlineOfflineBlocksAreEqual(breakPoints[i].BreakPointAddress.Block))
                    {
                        var newBreakPoints = new List<IBreakPoint>(breakPoints.Length - 1);
                        foreach (var breakPoint in breakPoints)
                        {
                            if (breakPoint.BreakPointAddress.Block.Id != breakPoints[i].BreakPointAddress.Block.Id)
                            {
                                newBreakPoints.Add(breakPoint);
                            }
                        }
                        breakPoints = newBreakPoints.ToArray();
                        errorMessage = new Warning(FeedbackService,
                            "BL_BREAKPOINT_ONLINEOFFLINEDIFFERENCE",
                            "BL_BREAKPOINT_ONLINEOFFLINEDIFFERENCE_TITLE",
                            null,
                            new MessageCellParameters(null, codeBlock.Name, codeBlock.GetAbsoluteName()));
                        break;
                    }
                }

                if (errorMessage != null)
                {
                    return new InstallBreakpointsResult(breakPoints, this, errorMessage);
                }

                // Blocks for which a subclass refuses breakpoints are skipped silently and never
                // become pending.
                var bpsToRemember = new List<IBreakPoint>();
                foreach (var breakPoint in breakPoints)
                {
                    if (CanBreakpointsBeEnabledInBlock(breakPoint.BreakPointAddress.Block.Id))
                    {
                        bpsToRemember.Add(breakPoint);
                    }
                }
                // A breakpoint already pending from an earlier request keeps its current answered
                // flag.
                foreach (var bp in bpsToRemember)
                {
                    if (!m_PendingBreakpoints.ContainsKey(bp))
                        m_PendingBreakpoints.Add(bp, false);
                }
                // Stored for the whole round and read again in CheckPendingBreakpoint once the
                // last answer arrives.
                m_RunTo = runTo;
                foreach (IBreakpointInternal bp in bpsToRemember)
                {
                    // An Install call that fails at once will never send an answer, so it is
                    // marked answered right away. For example, with two breakpoints where the
                    // first Install fails, the map becomes {first: true, second: false} and the
                    // round waits for the second.
                    if (!bp.Install())
                        CheckPendingBreakpoint(bp);
                }
            }
            else
            {
                m_PendingAction = null;
            }

            return null;
        }

        protected virtual IBreakpointResult CreateBreakpointResultFromMessageCell(IMessageCell messageCell, Int32 installedBreakpoints)
        {
            // Fatal and Error message classes always become an Error, and so does any message when
            // nothing was installed. Otherwise the message is only a Warning.
            if (messageCell.FeedbackMessageClass == MessageClass.Fatal ||
                messageCell.FeedbackMessageClass == MessageClass.Error ||
                installedBreakpoints == 0)
            {
                return new Error(messageCell);
            }
            else
            {
                return new Warning(messageCell);
            }
        }

        /// <summary>
        /// Messages come out in ascending message number. All but the last are shown in the
        /// feedback window; the last is returned so the caller can show it blocking. For example,
        /// numbers 5, 9 and 12 show 5 and 9 and return 12. The set is cleared afterwards, and null
        /// is returned when it was empty.
        /// </summary>
        private IBreakpointResult ProcessPendingInstallMessages(Int32 installedBreakpoints)
        {
            // Combine messages into one blocking FB Error or FB Warning
            Int32 messageNumber = 0;
            IBreakpointResult result = null;
            foreach (IMessageCell messageCell in m_PendingInstallMessages)
            {
                result = CreateBreakpointResultFromMessageCell(messageCell, installedBreakpoints);

                // Do not blocking flush the last message cell
                if (messageNumber < m_PendingInstallMessages.Count - 1)
                {
                    // Each Error or Warning is built from the installed count of this round, so
                    // one message can become an Error when nothing was installed.
                    FeedbackService.DefaultContext.FlushDelayed(result.MessageCell, DisplayStrategy.ShowInFeedbackWindow);
                }
                messageNumber++;
            }

            m_PendingInstallMessages.Clear();

            return result;
        }

        /// <summary>
        /// Called after all BreakpointInfos made their installation and got an answer from the device_result
        /// </summary>
        private IBreakpointResult CheckResultOfInstall(IBreakPoint[] breakPoints, bool runTo)
        {
            // Check for pending install messages
            IBreakpointResult result = ProcessPendingInstallMessages(NumberOfInstalled(breakPoints));
            // Collected device messages take priority over the generic texts built below.
            if (result != null)
            {
                return result;
            }

            // A generic result is produced only when not every breakpoint ended up installed. For
            // example, 3 given and 2 installed gives a warning; 3 given and 0 installed gives an
            // error.
            if (NumberOfInstalled(breakPoints) != breakPoints.Length)
            {
                // determine possible reason of problem and set MessageCell accordingly
                if (NumberOfInstalled(breakPoints) == 0)
                {
                    // A single temporary breakpoint that failed gets the run-to or temporary error
                    // text, depending on the round's run-to flag.
                    if ((breakPoints.Length) == 1 && (breakPoints[0] as BreakpointInfo).Temporary)
                    {
                        if (runTo)
                        {
                            return new Error(FeedbackService, "BL_BREAKPOINT_RUNTOINSTALLERROR",
                                "BL_BREAKPOINT_RUNTOINSTALLERROR_TITLE");
                        }

                        return new Error(FeedbackService, "BL_BREAKPOINT_TEMPORARYINSTALLERROR",
                            "BL_BREAKPOINT_TEMPORARYINSTALLERROR_TITLE");
                    }
                    // Blocks without the extended debug option choose the text variant and name
                    // the blocks. With none found, the plain install error is used.
                    List<ICodeBlock> noDebuggableBlocks;
                    if (breakPoints.Length == 1)
                    {
                        noDebuggableBlocks = GetBlocksWithoutExtendedDebugOption(breakPoints);
                        return new Error(FeedbackService,
                            SelectMessageIdAccordingToProblematicBlocks(noDebuggableBlocks,
                                "BL_BREAKPOINT_INSTALLERROR",
                                "BL_BREAKPOINT_INSTALLERROR_DEBUGOPTION",
                                "BL_BREAKPOINT_INSTALLERROR_DEBUGOPTION"),
                            "BL_BREAKPOINT_INSTALLERROR_TITLE",
                            null,
                            createMessageCellParametersForProblematicBlock(noDebuggableBlocks));
                    }
                    noDebuggableBlocks = GetBlocksWithoutExtendedDebugOption(breakPoints);
                    return new Error(FeedbackService,
                        SelectMessageIdAccordingToProblematicBlocks(noDebuggableBlocks,
                            "BL_BREAKPOINT_MOREINSTALLERROR",
                            "BL_BREAKPOINT_MOREINSTALLERROR_DEBUGOPTION",
                            "BL_BREAKPOINT_MOREINSTALLERROR_DEBUGOPTION_MOREBLOCKS"),
                        "BL_BREAKPOINT_INSTALLERROR_TITLE",
                        null,
                        createMessageCellParametersForProblematicBlock(noDebuggableBlocks));
                }
                // A partial success always gives a Warning; the number of blocks without extended
                // debug picks the variant.
                var noDebuggableBlocksForWarning = GetBlocksWithoutExtendedDebugOption(breakPoints);
                return new Warning(FeedbackService,
                    SelectMessageIdAccordingToProblematicBlocks(noDebuggableBlocksForWarning,
                        "BL_BREAKPOINT_INSTALLWARNING",
                        "BL_BREAKPOINT_INSTALLWARNING_DEBUGOPTION",
                        "BL_BREAKPOINT_INSTALLWARNING_DEBUGOPTION_MOREBLOCKS"),
                    "BL_BREAKPOINT_INSTALLERROR_TITLE",
                    null,
                    createMessageCellParametersForProblematicBlock(noDebuggableBlocksForWarning));
            }
            return null;
        }

        /// <summary>
        /// Maps the block count to a text id: 0 gives noBlocks, 1 gives oneBlock, and 2 or more
        /// give moreBlocks.
        /// </summary>
        private string SelectMessageIdAccordingToProblematicBlocks(List<ICodeBlock> problematicBlocks, string noBlocks, string oneBlock, string moreBlocks)
        {
            switch (problematicBlocks.Count)
            {
                case 0:
                    return noBlocks;
                case 1:
                    return oneBlock;
                default:
                    return moreBlocks;
            }
        }

        /// <summary>
        /// Returns null when no block is to be named, so the message has no parameters.
        /// </summary>
        private MessageCellParameters createMessageCellParametersForProblematicBlock(List<ICodeBlock> problematicBlocks)
        {
            if (problematicBlocks.Count == 0)
                return null;

            return new MessageCellParameters(null, NamesOfBlocksWithoutExtendedDebug(problematicBlocks));
        }

        /// <summary>
        /// Each block is formatted with its name and absolute name, with the separator only between
        /// entries. For example, blocks A and B give format(A) + separator + format(B), with no
        /// trailing separator.
        /// </summary>
        private string NamesOfBlocksWithoutExtendedDebug(List<ICodeBlock> problematicBlocks)
        {
            string blockFormat = GetStringResource("BL_BREAKPOINT_BLOCKNAME_FORMAT");
            string separator = GetStringResource("BL_BREAKPOINT_BLOCKNAME_SEPARATOR");
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < problematicBlocks.Count; i++)
            {
                sb.Append(string.Format(blockFormat, problematicBlocks[i].Name, problematicBlocks[i].GetAbsoluteName()));
                if (i < problematicBlocks.Count - 1)
                    sb.Append(separator);
            }

            return sb.ToString();
        }

        /// Done by user by deleting a breakpoint or 
        /// by a History on a block, that contains the breakpoint position
        /// or by Editing a code block, which is a target of a breakpoint.
        /// Attention ! Lock the PendingBreakpoints and don't unlock until
        /// the map is completely installed or deinstalled, because all BreakpointInfos change
        /// their state to a transitionary state and if a aport from all this breakjobs
        /// comes back the map calls always CheckResultOfInstall !
        /// Attention ! The calls of install and deinstall may come from a Device-Change-Event
        /// If you don't check if the breakpoints objects are valide, the ObjectID points 
        /// at a wrong CPU or block
        private IBreakpointResult DeinstallBreakPoints(IBreakPoint[] breakPoints)
        {
            // Calls Deinstall on each breakpoint and nothing more. The state and the editors are
            // updated later through each breakpoint's changed event.
            if (breakPoints != null)
            {
                foreach (BreakpointInfo bp in breakPoints)
                {
                    bp.Deinstall();
                }
            }
            return null;
        }

        #endregion Install

        #region Remove

        /// <summary>
        /// Ignored while another action is pending. The enable action is stored before installing,
        /// so CheckPendingBreakpoint can run it once every breakpoint has answered.
        /// </summary>
        private IBreakpointResult EnableBreakpoints(IBreakPoint[] breakPoints)
        {
            if (m_PendingAction != null)
            {
                return null;
            }

            m_PendingAction = new EnableBreakpointsAction(breakPoints, this);
            // Returns null on the normal asynchronous path. A non-null value only arises from the
            // online/offline difference warning, and then the action is dropped and the result
            // wrapped.
            var internalResult = InstallBreakPoints(breakPoints, false);
            if (internalResult != null)
            {
                m_PendingAction = null;
            }

            if (internalResult == null)
            {
                return null;
            }

            return new EnableBreakpointsResult(breakPoints, this, internalResult as IBreakpointResultInternal);
        }

        /// <summary>
        /// Ignored while an action is pending, so a running step or enable is not disturbed.
        /// Otherwise every breakpoint is deinstalled.
        /// </summary>
        private IBreakpointResult DisableBreakpoints(IBreakPoint[] breakPoints)
        {
            if (breakPoints == null) return null;

            if (m_PendingAction != null) return null;

            foreach (BreakpointInfo bp in breakPoints)
            {
                bp.Deinstall();
            }

            return null;
        }
        #endregion Remove

        #region Functionality

        /// <summary>
        /// Stale collected register values are cleared and listeners are told before the CPU is
        /// resumed.
        /// </summary>
        private IBreakpointResult Run()
        {
            IBreakpointResult message;
            if (!CheckContinueAvailable(out message))
                return message;

            RegisterHandler.ClearCollectedRegisterValues();

            OnBreakpointServiceStartRunning(EventArgs.Empty);

            InternalRun(EnableOutput);

            return null;
        }

        /// <summary>
        /// Returns null without doing anything when run-to is not possible or this location is not
        /// allowed. A temporary breakpoint is used only when no plain active user breakpoint
        /// already sits at the location; otherwise a normal Run is enough.
        /// </summary>
        private IBreakpointResult RunTo(ICoreObject block, int netId, int uId)
        {
            IBreakpointResult message;
            if (!CheckRunsAndStepsAvailable(out message))
                return message;

            // The explicit interface property is used so a delayed breakpoint creation also blocks
            // run-to.
            if (((IBreakpointServiceState)this).IsRunToPossible && CanRunToThisLocation(block, netId, uId))
            {
                RegisterHandler.ClearCollectedRegisterValues();

                OnBreakpointServiceStartRunning(EventArgs.Empty);

                if (IsTemporaryBreakpointNeeded(block, netId, uId))
                    return InstallTemporaryBreakpointAndRunTo(block, netId, uId, -1L, -1, BreakpointType.RunToCursor, EnableOutput, false, true, true);

                // Run checks CheckContinueAvailable again, so it can still refuse at this point.
                Run();
            }

            return null;
        }

        /// <summary>
        /// An existing user breakpoint is reused only when it has no call path, no block or
        /// instance DB condition, and is Active. For example, an active breakpoint with InstanceDB
        /// 7 still needs a temporary breakpoint, so the stop is not limited to that instance.
        /// </summary>
        private bool IsTemporaryBreakpointNeeded(ICoreObject block, int netId, int uId)
        {
            var breakpointInfo = GetBreakpointOnAddress(block, netId, uId, -1L, false);
            return breakpointInfo == null
                || breakpointInfo.TriggerCondition.CallPath != null
                || breakpointInfo.TriggerCondition.BlockDB != 0
                || breakpointInfo.TriggerCondition.InstanceDB != 0
                || breakpointInfo.State != BreakPointState.Active;
        }

        /// <summary>
        /// Applies the trigger only when the device supports it and a breakpoint is given;
        /// otherwise returns null.
        /// </summary>
        private IBreakpointResult SetTriggerCondition(IBreakPoint breakPoint, IDebugTrigger trigger)
        {
            if (IsTriggerConditionSupported && breakPoint != null)
                return breakPoint.SetTriggerCondition(trigger);

            return null;
        }

        /// <summary>
        /// A step over computes the next address from the current halt address and installs a
        /// temporary breakpoint there.
        /// </summary>
        private IBreakpointResult Step()
        {
            IBreakpointResult message;
            if (!CheckRunsAndStepsAvailable(out message))
                return message;

            if (IsSingleStepPossible)
            {
                RegisterHandler.ClearCollectedRegisterValues();
                m_StepInto = false;

                return GetAddressNextPossibleBreakpoint(ActualHaltAddress);
            }

            return null;
        }

        private IBreakpointResult StepInto()
        {
            IBreakpointResult message;
            if (!CheckRunsAndStepsAvailable(out message))
                return message;

            if (IsSingleStepPossible)
            {
                RegisterHandler.ClearCollectedRegisterValues();
                m_StepInto = true;

                return GetAddressNextPossibleBreakpoint(ActualHaltAddress);
            }

            return null;
        }

        /// <summary>
        /// Always returns null. When the device is in halt, the caller-block search starts, and its
        /// outcome arrives later through CallerBlockFound or CallerBlockNotFound.
        /// </summary>
        private IBreakpointResult StepOut()
        {
            IBreakpointResult message;
            if (!CheckRunsAndStepsAvailable(out message))
                return message;

            if (IsSingleStepPossible)
            {
                RegisterHandler.ClearCollectedRegisterValues();
                OnBreakpointServiceStartRunning(EventArgs.Empty);

                // device is perhaps online and waiting for system blocks to respond; in this case, we should immediately find the desired result
                if (DebugDeviceExtender.IsInHalt(m_DebugDevice))
                    FindCallerBlock();
            }

            return null;
        }

        /// <summary>
        /// Only internal results know how to process themselves; anything else is ignored.
        /// </summary>
        private void ProcessResult(IBreakpointResult breakpointResult, IWorkingContext viewWorkingContext)
        {
            if (breakpointResult is IBreakpointResultInternal)
            {
                (breakpointResult as IBreakpointResultInternal).ProcessResult(viewWorkingContext);
            }
        }

        #endregion Functionality

        #region EventsReactions

        /// <summary>
        /// Outgoing event
        /// </summary>
        /// <param name="deviceState"></param>
        /// <param name="forced"></param>
        private void OnDeviceStateChanged(Condition deviceState, bool forced)
        {
            // Forced notifications and every state other than Halt always pass. A non-forced Halt
            // passes only when the subclass does not suppress Halt changes.
            if (DeviceStateChanged != null)
            {
                if (forced || deviceState != Condition.Halt || !SuppressDeviceHaltStateChange)
                {
                    DeviceStateChanged(deviceState);
                }
            }
        }

        /// <summary>
        /// Outgoing event
        /// </summary>
        /// <param name="breakpoints"></param>
        /// <param name="changeType"></param>
        private void OnChanged(IBreakPoint[] breakpoints, ChangeType changeType)
        {
            // Null or empty arrays never reach the bulk-mode helper.
            if (breakpoints == null || breakpoints.Length == 0) return;
            m_ChangedBreakpointsChangedEventBulkMode.HandleChangedEvent(breakpoints, changeType);
        }

        /// <summary>
        /// Outgoing event
        /// </summary>
        /// <param name="breakpoints"></param>
        private void OnCreated(IBreakPoint[] breakpoints)
        {
            if (Created != null)
            {
                Created(breakpoints);
            }
        }

        /// <summary>
        /// Outgoing event
        /// </summary>
        /// <param name="breakpoints"></param>
        private void OnRemoving(IBreakPoint[] breakpoints)
        {
            if (Removing != null)
            {
                Removing(breakpoints);
            }
        }

        /// <summary>
        /// Outgoing event
        /// </summary>
        /// <param name="objectIds"></param>
        private void OnRemoved(ObjectId[] objectIds)
        {
            if (Removed != null)
            {
                Removed(objectIds);
            }
        }

        /// <summary>
        /// Outgoing event
        /// </summary>
        /// <param name="args"></param>
        private void OnStop(BreakpointServiceArgs args)
        {
            if (BreakpointServiceResultAsync != null)
            {
                BreakpointServiceResultAsync(this, args);
            }
        }

        #endregion EventsReactions

        //Attention ! 
        //Don't forget that after the end of called methods (Run, StepOver ...)
        //a new sending of the device_state_changed event may start.

        //Attention !
        //In certain case the device may go default to halt.
        //The halt may occur before the event device_result 
        //returns the result. Because of that it is important to receive 
        //the halt event before the device_result event.
        //To do that you need the autobreakjob on the same connection on wich you set the user breakjob.

        #region Helper Methods

        /// <summary>
        /// Return a result after a breakpoint was reached
        /// </summary>
        private IBreakpointResult GetAddressNextPossibleBreakpoint(HaltAddress haltAddress)
        {
            // Works out where the next step should stop and returns either a result to show or
            // null when a temporary breakpoint run has been started. It uses the supplier of the
            // next address's block, falls back to the saved original address for step into, steps
            // out when nothing follows, and handles the end of a block specially.
            IBreakpointResult result = null;

            bool breakpoint = false;
            bool triggerAfterAddress = false;
            long nextBreakPointSac = -1L;
            int statementLength = -1;
            int blockRunTimeStart;
            int blockRunTimeEnd;

            IDebugCodeAddress address = haltAddress.NextAddress;

            // A next address with an undefined block type and number 0 has no block to step in, so
            // the user gets a decision message and the CPU continues.
            if (address.BlockType == BlockClass.Undefined && address.BlockNumber == 0)
            {
                // last block was OB1
                IBreakpointResultInternal fbError = new Decision(
                    FeedbackService, "BL_BREAKPOINT_OBEND", "BL_BREAKPOINT_OBEND_TITLE");

                return new ContinueRunResult(this, EnableOutput, fbError);
            }

            var block = GetBlockFromCodeAddress(address);
            var supplier = GetBreakpointSupplier(block);
          
            bool nextBreakpointFound = false;
            if (supplier != null)
            {
                nextBreakpointFound = supplier.CalcNextBreakPointAddress(
                                        address.Instruction, haltAddress.TriggerAfterAddress,
                                        m_StepInto, out breakpoint, out triggerAfterAddress, out nextBreakPointSac, out statementLength, out blockRunTimeStart, out blockRunTimeEnd);

                // A step into that would land on an SFC or SFB call is turned into a step over, so
                // stepping does not enter system calls. m_StepInto stays false for the rest of
                // this step.
                if(nextBreakpointFound && m_StepInto && IsSystemCall(block,nextBreakPointSac))
                {
                    m_StepInto = false;
                    nextBreakpointFound = supplier.CalcNextBreakPointAddress(
                                            address.Instruction, haltAddress.TriggerAfterAddress,
                                            m_StepInto, out breakpoint, out triggerAfterAddress, out nextBreakPointSac, out statementLength, out blockRunTimeStart, out blockRunTimeEnd);
                }
            }

            // sometimes CalcNextBreakPointAddress returned block with b_dummy instruction before exit.
            // during block, where Step into is executed (step4_loop.awl - LOOP instruction), TriggerAfterAddress is false.
            // definition of TriggerAfterAddress [in sequence call (step3_loop.awl hit) TriggerAfterAddress is true]:
            // true if there was a step into (into an FC/FB), in this case we skip the first non-visible breakpoint
            // (which is a result of entering the FC/FB). We want to halt on a call statement itself and
            // avoid skipping e.g. PUSH or LOOP instruction.
            if (!nextBreakpointFound && m_StepInto && haltAddress.TriggerAfterAddress)
            {
                // let's recreate call environment and get real sac
                block = GetBlockFromBlockTypeAndNumber(m_OriginalBreakpointAddress.BlockType, m_OriginalBreakpointAddress.BlockNumber);
                // Only reached when a step into from a trigger-after-address halt found nothing.
                // The search is repeated from the saved original breakpoint address, without step
                // into.
                supplier = GetBreakpointSupplier(block);
                if (supplier != null)
                {
                    nextBreakpointFound = supplier.CalcNextBreakPointAddress(m_OriginalBreakpointAddress.Instruction,false,false
                                                , out breakpoint,out triggerAfterAddress, out nextBreakPointSac, out statementLength, out blockRunTimeStart, out blockRunTimeEnd);

                    // If that search yields the trigger-after-address instruction already halted
                    // on in the same block, it counts as not found, so the code steps out instead
                    // of halting at the same place again.
                    var lastBlock = GetBlockFromBlockTypeAndNumber(haltAddress.BlockType, haltAddress.BlockNumber);
                    // return to previously cached sac - last breakpoint found (this block is executed, we were searching for next breakpoint in sequence call after and BATU was hit)
                    if (triggerAfterAddress && nextBreakPointSac == haltAddress.Instruction && block == lastBlock)
                        nextBreakpointFound = false;
                }
            }

            // Nothing found in the current block: the search continues from the caller.
            if (!nextBreakpointFound)
            {
                // to workaround old plc behaviour, where non-frozen local variables are executed even when breakpoint is hit after whole executed block
                // if we are not able to find any following breakpoint, jump out of current block and search next breakpoint from outer block
                result = StepOut();
            }
            else
            {
                // Step over:   End of the actual block -> recursion of the actual callerblock iterating over the runenvironment
                // Step out:    End of actual block     -> Step into of next caller     iterating over the runenvironment
                // Step into:   Step into !The end of the actual block cannot be processed in this case! (false == CalcNext, 

                if (EndOfABlock(block, supplier, nextBreakPointSac))
                {
                    // At the end of an OB there is no caller to step into, so a decision message
                    // is shown and the CPU continues; any other block is left through StepOut.
                    if (address.BlockType == BlockClass.OB)
                    {
                        // stop at the end of OB1
                        IBreakpointResultInternal fbError = new Decision(
                            FeedbackService, "BL_BREAKPOINT_OBEND", "BL_BREAKPOINT_OBEND_TITLE");
                        result = new ContinueRunResult(this, EnableOutput, fbError);
                    }
                    else
                    {
                        result = StepOut();
                    }
                }
                else
                {
                    // Remembered only when the next target triggers after its address, so a later
                    // fallback starts from this halt.
                    this.m_OriginalBreakpointAddress = triggerAfterAddress ? haltAddress : null;

                    // A user breakpoint already at the target instruction decides below whether
                    // the address was really reached.
                    var bp = GetBreakpointOnAddress(block, -1, -1, nextBreakPointSac, false);

                    // for older cpus, it's not possible to determine, if instruction hit is first in trigger sequence (due to CalcNextBreakPointAddress missing TriggerAfterAddress parameter).
                    // so check if we are neither halted at the block start, nor at breakpoint after call (TriggerAfterAddress instead creates and hits real breakpoint), so block isn't frozen and halt address was calculated
                    if (DebugDeviceExtender.Is300Plc(m_DebugDevice)
                        && haltAddress.TriggerAfterAddress
                        && address.Instruction == nextBreakPointSac
                        && (address.BlockType == haltAddress.BlockType && address.BlockNumber == haltAddress.BlockNumber || IsIndirectCall(haltAddress))
                        && breakpoint && !triggerAfterAddress
                        && (bp == null || bp.State == BreakPointState.Undefined))
                    {
                        // For Is300Plc devices halted after an address at the computed target,
                        // with no user breakpoint there or one in Undefined state, the CPU is
                        // already at the next statement. A temporary breakpoint is created but not
                        // installed, and its arrival is simulated instead of running again.
                        TemporaryBreakpoint = CreateBreakpoint(block, BlockClass.Undefined, 0, nextBreakPointSac, statementLength,
                                                            m_StepInto ? BreakpointType.StepInto : BreakpointType.StepOut,
                                                            triggerAfterAddress, breakpoint, string.Empty, null);
                        // imitate that the next breakpoint was already reached - in this case real breakpoint won't be created, but real address hit.
                        ((BreakpointInfo)TemporaryBreakpoint).BreakpointReached();
                    }
                    else
                    {
                        // The usual path installs a temporary breakpoint at the target and runs
                        // there, with no automatic enable output.
                        result = InstallTemporaryBreakpointAndRunTo(block, -1, -1, nextBreakPointSac, statementLength,
                                                            m_StepInto ? BreakpointType.StepInto : BreakpointType.StepOut,
                                                            EnableOutput.NoAutomaticEnable,
                                                            triggerAfterAddress, breakpoint, false);
                    }
                }
            }

            return result;
        }

        private ICoreObject GetBlockFromCodeAddress(IDebugCodeAddress address)
        {
            return GetBlockFromBlockTypeAndNumber(address.BlockType, address.BlockNumber);
        }

        protected ICoreObject GetBlockFromBlockTypeAndNumber(BlockClass blockType, int blockNumber)
        {
            return GetBlockFromBlockTypeAndNumber(ControllerTarget, blockType, blockNumber);
        }

        /// <summary>
        /// Returns null unless the block service finds exactly one block for the type and number.
        /// Zero or several matches both give null.
        /// </summary>
        internal static ICoreObject GetBlockFromBlockTypeAndNumber(ICoreObject controllerTarget, BlockClass blockType, int blockNumber)
        {
#pragma warning disable 618
            var result = controllerTarget.GetCommonService<IBlockService>().FindBlockByAddress(controllerTarget, blockType, blockNumber);
#pragma warning restore 618

            if ((result != null) && (result.Length == 1))
                return result[0];

            return null;
        }

        /// <summary>
        /// Auto install a breakpoint in the block at the address which is coded by
        /// the parameters
        /// </summary>
        /// <param name="block"></param>
        /// <param name="netId">-1 for nearst network</param>
        /// <param name="uId">-1 for nearst opencode</param>
        /// <param name="sac"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        protected IBreakpointResult InstallTemporaryBreakpointAndRunTo(ICoreObject block, int netId, int uId,
            long sac, int statementLength, BreakpointType type, EnableOutput enableOutput,
            bool triggerAfterAddress, bool isVisible, bool runTo)
        {
            // Always returns null; install errors are shown later by the callback. A subclass can
            // force a hidden trigger-after-address breakpoint. A sac of -1 addresses the
            // breakpoint by network and UId, any other value by code address. Creation may be
            // delayed when a user or temporary breakpoint already occupies the spot.
            if (IsInvisibleBreakpointAfterTheAddressNeeded(block, netId, uId, sac, triggerAfterAddress))
            {
                enableOutput = EnableOutput.NoAutomaticEnable;
                triggerAfterAddress = true;
                isVisible = false;
            }

            // For example, run-to passes -1 and so addresses the breakpoint by network and UId,
            // while a step passes the computed instruction address.
            if (-1 == sac)
            {
                CreateBreakpoint(block, netId, uId, type, triggerAfterAddress, isVisible, string.Empty,
                    (BreakpointInfo breakpoint) =>
                        {
                            InstallTemporaryBreakpointAndRunTo(breakpoint, enableOutput, runTo);
                        });
            }
            else
            {
                CreateBreakpoint(block, BlockClass.Undefined, 0, sac, statementLength, type, triggerAfterAddress, isVisible, string.Empty,
                        (BreakpointInfo breakpoint) =>
                        {
                            InstallTemporaryBreakpointAndRunTo(breakpoint, enableOutput, runTo);
                        });
            }
            return null;
        }

        /// <summary>
        /// Auto install a breakpoint in the block at the address which is coded by
        /// the parameters
        /// </summary>
        /// <param name="breakpoint"></param>
        protected void InstallTemporaryBreakpointAndRunTo(IBreakPoint breakpoint, EnableOutput enableOutput, bool runTo)
        {
            // Ignored while another action is pending. Otherwise a continue-run action is queued,
            // so the CPU resumes only after the temporary breakpoint's install round has fully
            // answered.
            if (m_PendingAction != null) return;

            IsDelayedBreakpointCreation = false;

            // Queued before the install, because an install that answers at once can finish the
            // round inside InstallBreakPoints.
            m_PendingAction = new ContinueRunAction(this, enableOutput, false);

            // A non-null result means nothing was installed: the action is dropped and the message
            // is shown together with a run result.
            var internalResult = InstallTemporaryBreakpoint(breakpoint, runTo);
            if (internalResult != null)
            {
                m_PendingAction = null;
                ShowAndProcessMessageCell(new InternalRunResult(this, enableOutput, internalResult as IBreakpointResultInternal));
            }
        }

        private IBreakpointResult InstallTemporaryBreakpoint(IBreakPoint breakpoint, bool runTo)
        {
            // The setter first removes any previous temporary breakpoint and switches the user
            // breakpoint under it back on.
            TemporaryBreakpoint = breakpoint;
            IBreakPoint[] breakpoints = { breakpoint };
            return InstallBreakPoints(breakpoints, runTo);
        }

        /// <summary>
        /// I have to install on new connection, because the break who
        /// the cpu-exchange triggert must have been finished !!!
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void DebugDevice_ConnectionStateChanged(object sender, DeviceResultArgs args)
        {
            // Going offline resets all state. Coming online connects again only when breakpoints
            // are supported; other connection states are ignored.
            if (args.ConnectionState == ConnectionState.Offline)
            {
                // device was changed to offline
                DisconnectDevice();
            }
            else if (args.ConnectionState == ConnectionState.Online)
            {
                // device is online
                CheckAndConnectDevice();
            }
        }

        /// <summary>
        /// Records the halted breakpoint. A user breakpoint clears old registers and raises
        /// start-running; a temporary breakpoint that does not trigger after its address collects
        /// registers. If a temporary breakpoint exists, reporting waits until its removal and the
        /// switch-on of the hidden user breakpoint have finished; otherwise reporting happens at
        /// once.
        /// </summary>
        protected void BreakpointInfo_BreakpointHaltedEvent(IBreakPoint breakpoint)
        {
            ActualBreakpoint = breakpoint;

            // Only the first temporary halt without trigger-after-address collects start-up
            // register values; later hidden halts keep them.
            if (!((IBreakpointInternal)breakpoint).Temporary)
            {
                // a normal breakpoint is halted
                RegisterHandler.ClearCollectedRegisterValues();
                OnBreakpointServiceStartRunning(EventArgs.Empty);
            }
            else
            {
                // for start up info (R1 -> caller, R2 -> eam) we only need the first temp bp which doesn't have TriggerAfterAddress
                if (!(((IBreakpointInternal)breakpoint).TriggerAfterAddress))
                    RegisterHandler.CollectRegisterValues(breakpoint);
            }

            // The pending action is dropped because the run it stood for has just ended in this
            // halt.
            if (TemporaryBreakpoint != null)
            {
                m_PendingAction = null;
                TemporaryBreakpointRemovedHiddenBreakpointSwitchedOn += OnTemporaryBreakpointRemovedHiddenBreakpointSwitchedOn;
                // This starts asynchronous removal. The halted temporary breakpoint is not
                // disposed on removal because it is still ActualBreakpoint; the ActualBreakpoint
                // setter disposes it once the halt ends.
                TemporaryBreakpoint = null;
            }
            else
            {
                OnBreakpointHaltedAndTemporaryBreakpointRemoved();
            }
        }

        private void OnTemporaryBreakpointRemovedHiddenBreakpointSwitchedOn(object sender, EventArgs eventArgs)
        {
            TemporaryBreakpointRemovedHiddenBreakpointSwitchedOn -= OnTemporaryBreakpointRemovedHiddenBreakpointSwitchedOn;
            OnBreakpointHaltedAndTemporaryBreakpointRemoved();
        }

        /// <summary>
        /// A visible halt opens the block in the editor at the breakpoint's network and UId with
        /// the debug task card. If opening fails or the block is know-how protected, the halt is
        /// left at once: a temporary breakpoint steps out, a user breakpoint is deinstalled and the
        /// CPU resumes. An invisible halt is an intermediate stop, so the next step is computed
        /// right away.
        /// </summary>
        protected virtual void OnBreakpointHaltedAndTemporaryBreakpointRemoved()
        {
            var breakpoint = ActualBreakpoint as BreakpointInfo;
            if (breakpoint.IsVisible)
            {
                if (OneOfMyBreakpointsIsReached)
                {
                    // start editor if the breakpoint is visible
                    var commandProcessor = ViewWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
                    if (commandProcessor != null)
                    {
                        var command = commandProcessor.CreateCommand("Application.EditObject");
                        if (command != null)
                        {
                            command.CommandObjects = new ArrayList(1) { breakpoint.BreakPointAddress.Block };
                            command.Arguments = new NameObjectCollection();
                            command.Arguments["NetID"] = breakpoint.BreakPointAddress.NetId;
                            command.Arguments["UID"] = breakpoint.BreakPointAddress.UId;
                            command.Arguments["OpenDebugTaskCard"] = true;
                            var commandResult = commandProcessor.Execute(command);
                            // The user cannot be shown this location, so the halt is not reported
                            // and execution moves on.
                            if (commandResult.CommandResult.ReturnCode != CommandReturnCodes.Success || IsBlockKnowHowProtected(breakpoint.BreakPointAddress.Block))
                            {
                                IBreakpointResult breakpointResult;
                                if (breakpoint.Temporary)
                                    breakpointResult = StepOut();
                                else
                                {
                                    breakpoint.Deinstall();
                                    breakpointResult = Run();
                                }
                                ShowAndProcessMessageCell(breakpointResult);
                                return;
                            }
                            SendResultEvent(breakpoint);
                        }
                    }
                }
                else
                {
                    SendResultEvent(breakpoint);
                }
            }
            else
            {
                // Hidden breakpoints that trigger after their address land here, continuing the
                // current step towards a visible location.
                ShowAndProcessMessageCell(GetAddressNextPossibleBreakpoint(ActualHaltAddress));
            }
        }

        /// <summary>
        /// Automatic reaction to a change
        /// </summary>
        /// <param name="breakpoint"></param>
        /// <param name="changeType"></param>
        private void BreakpointInfo_BreakpointChangedEvent(IBreakPoint breakpoint, ChangeType changeType)
        {
            // Changes of the temporary breakpoint are not forwarded to editors. For a user
            // breakpoint, the service state follows it: installed when it is installed, and back
            // to not installed when no user break job remains on the device. Every change also
            // counts as an install answer.
            if (TemporaryBreakpoint != breakpoint)
            {
                if (breakpoint.IsInAnInstalledStated)
                {
                    BreakpointServiceState = BreakpointServiceState.InstallBreakpointInstalled;
                }
                else
                {
                    // Perhaps breakpoint switched off itself and now shuts down the breakpoint service state
                    if (GetNumberOfInstalledBreakpoints(false) == 0 && BreakpointServiceState ==
                        BreakpointServiceState.InstallBreakpointInstalled)
                    {
                        BreakpointServiceState = BreakpointServiceState.InstallBreakpointNotInstalled;
                    }
                }

                // A user breakpoint reporting that it was switched off drops the current temporary
                // breakpoint.
                if (((BreakpointInfo)breakpoint).SwitchedOff)
                {
                    TemporaryBreakpoint = null;
                }

                IBreakPoint[] breakpoints = { breakpoint };
                OnChanged(breakpoints, changeType);
            }
            // else: ignore this temporary breakpoint changed by Step button beeing pressed !!

            CheckPendingBreakpoint(breakpoint);
        }

        /// <summary>
        /// Automatic reaction on an error
        /// </summary>
        /// <param name="breakpoint"></param>
        /// <param name="messageCell"></param>
        private void BreakpointInfo_BreakpointErrorEvent(IBreakPoint breakpoint, IMessageCell messageCell)
        {
            // An installed breakpoint that reports an error is deinstalled. A message with exactly
            // one child is replaced by that child. During an install round the message is queued
            // for the combined result, otherwise it is shown at once. A failing temporary
            // breakpoint is dropped.
            if (breakpoint.IsInAnInstalledStated)
            {
                (breakpoint as BreakpointInfo).Deinstall();
            }

            // If the message cell has one_child_message, take it instead, like in MC7Plus with correct message number
            if (messageCell != null && messageCell.ChildrenMessage != null && messageCell.ChildrenMessage.Count == 1)
            {
                messageCell = messageCell.ChildrenMessage[0];
            }

            // The message is queued before the pending check, so if this was the last answer of
            // the round it is already part of the combined result.
            if (messageCell != null)
            {
                if (m_PendingBreakpoints.ContainsKey(breakpoint))
                {
                    m_PendingInstallMessages.Add(messageCell);
                }
                else
                {
                    FeedbackService.DefaultContext.FlushDelayed(messageCell, DisplayStrategy.ShowInFeedbackWindow);
                }
            }

            // An error counts as an answer, so a failing breakpoint does not keep the round
            // waiting.
            CheckPendingBreakpoint(breakpoint);

            if (breakpoint == TemporaryBreakpoint)
            {
                TemporaryBreakpoint = null;
            }
        }

        /// <summary>
        /// The normal events of the temporary breakpoint are replaced with one-shot removal
        /// handlers. It is taken out of the pending round so that round no longer waits on it. If
        /// Deinstall returns false, no answer will come, so removal is completed at once.
        /// </summary>
        private void RemoveTemporaryBreakpointAndSwitchOnUserBreakpoint(IBreakPoint temporaryBreakpoint)
        {
            if (temporaryBreakpoint != null)
            {
                m_TemporaryBreakpointRemoving = true;

                DetachBreakpoint(temporaryBreakpoint as IBreakpointInternal);
                (temporaryBreakpoint as IBreakpointInternal).BreakpointChangedEvent += TemporaryBreakpointRemoveSucceededEvent;
                (temporaryBreakpoint as IBreakpointInternal).BreakpointErrorEvent += TemporaryBreakpointRemoveFailedEvent;

                m_PendingBreakpoints.Remove(temporaryBreakpoint);
                if (!((IBreakpointInternal)temporaryBreakpoint).Deinstall())
                {
                    TemporaryBreakpointRemoved(temporaryBreakpoint, false);
                }
            }
        }

        private void TemporaryBreakpointRemoveSucceededEvent(IBreakPoint breakpoint, ChangeType changeType)
        {
            TemporaryBreakpointRemoved(breakpoint, false);
        }

        private void TemporaryBreakpointRemoveFailedEvent(IBreakPoint breakpoint, IMessageCell messageCell)
        {
            TemporaryBreakpointRemoved(breakpoint, true);
        }

        /// <summary>
        /// Unwires the one-shot handlers and clears the removing flag. It then looks for a user
        /// breakpoint at the same network, UId and trigger flag. If found, that breakpoint's break
        /// job is switched on again and completion is signalled when it answers; otherwise
        /// completion is signalled at once. A temporary breakpoint with no address signals nothing.
        /// </summary>
        private void TemporaryBreakpointRemoved(IBreakPoint temporaryBreakpoint, bool failed)
        {
            (temporaryBreakpoint as BreakpointInfo).BreakpointChangedEvent -= TemporaryBreakpointRemoveSucceededEvent;
            (temporaryBreakpoint as BreakpointInfo).BreakpointErrorEvent -= TemporaryBreakpointRemoveFailedEvent;

            m_TemporaryBreakpointRemoving = false;

            if (temporaryBreakpoint.BreakPointAddress != null)
            {
                var bp = GetBreakpointOnAddress(temporaryBreakpoint.BreakPointAddress.Block,
                    temporaryBreakpoint.BreakPointAddress.NetId,
                    temporaryBreakpoint.BreakPointAddress.UId, -1,
                    (temporaryBreakpoint as BreakpointInfo).TriggerAfterAddress);

                if (bp != null)
                {
                    // After a failed removal or while offline, the user breakpoint is reset. Its
                    // events are detached during the deinstall so editors get no change
                    // notification, then attached again.
                    if (failed || !DebugDeviceExtender.IsOnline(m_DebugDevice))
                    {
                        DetachBreakpoint(bp as IBreakpointInternal);
                        (bp as BreakpointInfo).Deinstall();
                        AttachBreakpoint(bp as IBreakpointInternal);
                    }


                    // Completion now waits for this breakpoint's switch answer.
                    m_HiddenBreakpointSwitchingOn = true;
                    (bp as BreakpointInfo).BreakpointSwitchEvent += BreakpointService_BreakpointSwitchEvent;
                    (bp as BreakpointInfo).SwitchOnBreakJob();
                }
                else
                {
                    TemporaryBreakpointRemovedHiddenBreakpointSwitchedOn?.Invoke(this, null);
                }
            }

            // The halted temporary breakpoint stays alive as ActualBreakpoint; its setter disposes
            // it later.
            if (temporaryBreakpoint != ActualBreakpoint)
            {
                (temporaryBreakpoint as BreakpointInfo).Dispose();
            }
        }

        /// <summary>
        /// The one-shot switch handler is removed first, and the waiting flag is cleared before
        /// completion is signalled, so IsWaiting is false for the listeners.
        /// </summary>
        private void BreakpointService_BreakpointSwitchEvent(IBreakPoint breakpoint, bool on)
        {
            // clean up
            (breakpoint as BreakpointInfo).BreakpointSwitchEvent -= BreakpointService_BreakpointSwitchEvent;
            m_HiddenBreakpointSwitchingOn = false;
            TemporaryBreakpointRemovedHiddenBreakpointSwitchedOn?.Invoke(this, null);
        }

        #endregion Helper Methods


        #endregion Creation of breakpointList

        #region get caller

        private void FindCallerBlock()
        {
            CallerBlockFinder.Start();
        }

        /// <summary>
        /// Installs a step-out temporary breakpoint in the caller at the reported address and shows
        /// any immediate message. InstallTemporaryBreakpointAndRunTo returns null, so later errors
        /// come through the install round.
        /// </summary>
        private void CallerBlockFound(ICoreObject block, long nextBreakPointSac, int statementLength, bool triggerAfterAddress, bool isVisible)
        {
            var errorMessage = InstallTemporaryBreakpointAndRunTo(block, -1, -1, nextBreakPointSac, statementLength,
                BreakpointType.StepOut, EnableOutput.NoAutomaticEnable, triggerAfterAddress, isVisible, false);

            ShowAndProcessMessageCell(errorMessage);
        }

        /// <summary>
        /// A positive effective size with no caller breakpoint support, a positive size with
        /// support (the end-of-block decision), and a size of zero or less each lead to a different
        /// decision message. In all three cases the CPU continues.
        /// </summary>
        private void CallerBlockNotFound(int effectiveSize, bool support)
        {
            IBreakpointResultInternal fbError;
            if (effectiveSize > 0)
            {
                if (!support)
                {
                    fbError = new Decision(FeedbackService, "BL_BREAKPOINT_NOCALLERBREAKPOINTSUPPORT",
                        "BL_BREAKPOINT_NOCALLERBREAKPOINTSUPPORT_TITLE");
                }
                else
                {
                    fbError = new Decision(
                        FeedbackService, "BL_BREAKPOINT_OBEND", "BL_BREAKPOINT_OBEND_TITLE");
                }
            }
            else
            {
                fbError = new Decision(FeedbackService, "BL_BREAKPOINT_NOCALLERBLOCK",
                    "BL_BREAKPOINT_NOCALLERBLOCK_TITLE");
            }

            ShowAndProcessMessageCell(new ContinueRunResult(this, EnableOutput, fbError));
        }

        #endregion

        #region Create and Destroy

        /// <summary>
        /// Run, Stop and Startup end any halt: registers and the actual breakpoint are cleared
        /// before listeners hear of it. Halt is only forwarded, not forced; other states are
        /// ignored.
        /// </summary>
        protected virtual void DebugDeviceStateChanged(Condition deviceState)
        {
            if (deviceState == Condition.Run || deviceState == Condition.Stop || deviceState == Condition.Startup)
            {
                RegisterHandler.SetRegisters(null);
                ActualBreakpoint = null;
                OnDeviceStateChanged(deviceState, false);
            }
            else if (deviceState == Condition.Halt)
            {
                OnDeviceStateChanged(deviceState, false);
            }
        }

        /// <summary>
        /// Four cases. With no matching user breakpoint, or for a non-normal type, a new
        /// BreakpointInfo is made, checked, wired and its block attached. A non-normal type on an
        /// existing user breakpoint switches that breakpoint off and delays nextAction until the
        /// switch answer. A new normal breakpoint on the temporary breakpoint's spot delays
        /// nextAction until the temporary breakpoint changes. Otherwise nextAction runs at once. A
        /// normal request on an existing breakpoint returns null.
        /// </summary>
        private BreakpointInfo CreateBreakpoint(ICoreObject block, BlockClass blockType, int blockNumber, int netId, int uId, long sac,
             int statementLength, BreakpointType type, bool triggerAfterAddress, bool isVisible, MultiLanguageString location, Action<BreakpointInfo> nextAction)
        {
            BreakpointInfo breakpoint = null;
            DelayedBreakpointAction delayedBreakpointAction = null;

            var existingBreakpoint = GetBreakpointOnAddress(block, netId, uId, sac, triggerAfterAddress);
            // For example, a step into whose target has a user breakpoint creates a new temporary
            // breakpoint, while a second normal breakpoint on the same spot creates nothing.
            if (existingBreakpoint == null || type != BreakpointType.Normal)
            {
                BreakpointInfoInitData breakpointInfoInitData;
                if (sac >= 0)
                {
                    breakpointInfoInitData = new BreakpointInfoInitData(
                        block, blockType, blockNumber, sac, statementLength, type, triggerAfterAddress, isVisible, location);
                }
                else
                {
                    breakpointInfoInitData = new BreakpointInfoInitData(
                        block, netId, uId, type, triggerAfterAddress, isVisible, location);
                }

                var breakpointInfoCreator = new BreakpointInformationCreator(ViewWorkingContext);
                breakpoint = new BreakpointInfo(m_DebugDevice, breakpointInfoCreator, breakpointInfoInitData);
                CheckBreakpoint(block, breakpoint);

                AttachBreakpoint(breakpoint);
                AttachBlockIfItIsNew(GetBlockFromBreakpoint(breakpoint));
            }

            // The user breakpoint must be off before the temporary breakpoint at the same address
            // is installed.
            if (existingBreakpoint != null && type != BreakpointType.Normal)
            {
                if (nextAction != null)
                {
                    IsDelayedBreakpointCreation = true;

                    delayedBreakpointAction = new DelayedBreakpointAction(nextAction, breakpoint);
                    delayedBreakpointAction.SubscribeToSwitchEvent(existingBreakpoint);
                }
                (existingBreakpoint as BreakpointInfo).SwitchOffBreakJob();
            }

            // A user breakpoint requested where the temporary breakpoint sits waits until the
            // temporary breakpoint has changed after being cleared below.
            if (existingBreakpoint == null && type == BreakpointType.Normal && TemporaryBreakpoint != null && TemporaryBreakpoint.BreakPointAddress != null &&
                TemporaryBreakpoint.BreakPointAddress.Block.Id == block.Id && TemporaryBreakpoint.BreakPointAddress.NetId == netId &&
                TemporaryBreakpoint.BreakPointAddress.UId == uId && ((BreakpointInfo)TemporaryBreakpoint).TriggerAfterAddress == triggerAfterAddress)
            {
                if (nextAction != null)
                {
                    IsDelayedBreakpointCreation = true;

                    delayedBreakpointAction = new DelayedBreakpointAction(nextAction, breakpoint);
                    delayedBreakpointAction.SubscribeToChangeEvent(TemporaryBreakpoint);
                }
                TemporaryBreakpoint = null;
            }

            // Without a delay, nextAction runs synchronously, possibly with a null breakpoint.
            if (delayedBreakpointAction == null && nextAction != null)
            {
                nextAction(breakpoint);
            }

            return breakpoint;
        }

        // automatic = setting a breakpoint automatically (VariableEditor, PLCHistory, CodeEditor, StepInto, ...)
        protected BreakpointInfo CreateBreakpoint(ICoreObject block, int netId, int uId, BreakpointType type, bool triggerAfterAddress, bool isVisible, MultiLanguageString location, Action<BreakpointInfo> nextAction)
        {
            // Addresses the breakpoint by network and UId; block type, block number, sac and
            // statement length are left undefined (-1 or 0).
            return CreateBreakpoint(block, BlockClass.Undefined, 0, netId, uId, -1, -1, type, triggerAfterAddress, isVisible, location, nextAction);
        }

        /// <summary>
        /// Addresses the breakpoint by code address; network and UId are passed as -1.
        /// </summary>
        private BreakpointInfo CreateBreakpoint(ICoreObject block, BlockClass blockType, int blockNumber, long sac,
            int statementLength, BreakpointType type, bool triggerAfterAddress, bool isVisible, MultiLanguageString location, Action<BreakpointInfo> nextAction)
        {
            return CreateBreakpoint(block, blockType, blockNumber, -1, -1, sac, statementLength, type, triggerAfterAddress, isVisible, location, nextAction);
        }

        /// <summary>
        /// Wires the halted, changed and error events. DetachBreakpoint removes exactly the same
        /// three handlers.
        /// </summary>
        private void AttachBreakpoint(IBreakpointInternal breakpointInfo)
        {
            //The breakpoint tells the service that is stoping now
            breakpointInfo.BreakpointHaltedEvent += BreakpointInfo_BreakpointHaltedEvent;

            // breakpoint changes from one state to another
            breakpointInfo.BreakpointChangedEvent += BreakpointInfo_BreakpointChangedEvent;

            // breakpoint has an error
            breakpointInfo.BreakpointErrorEvent += BreakpointInfo_BreakpointErrorEvent;
        }

        private void DetachBreakpoint(IBreakpointInternal breakpoint)
        {
            breakpoint.BreakpointHaltedEvent -= BreakpointInfo_BreakpointHaltedEvent;
            breakpoint.BreakpointChangedEvent -= BreakpointInfo_BreakpointChangedEvent;
            breakpoint.BreakpointErrorEvent -= BreakpointInfo_BreakpointErrorEvent;
        }

        /// <summary>
        /// Synchronous teardown used by Dispose. Unlike the setter, it does not switch any user
        /// breakpoint back on and does not wait for answers.
        /// </summary>
        private void RemoveTemporaryBreakpoint()
        {
            if (m_TemporaryBreakpoint != null)
            {
                (m_TemporaryBreakpoint as BreakpointInfo).Deinstall();
                DetachBreakpoint(m_TemporaryBreakpoint as IBreakpointInternal);
                (m_TemporaryBreakpoint as BreakpointInfo).Dispose();
                m_TemporaryBreakpoint = null;
            }
        }

        #endregion Create and Destroy

        #region Helper Methods

        /// <summary>
        /// return the breakpoint which tries to find the defined address
        /// </summary>
        /// <returns></returns>
        protected IBreakPoint GetBreakpointOnAddress(ICoreObject block, int netId, int uId, long sac, bool triggerAfterAddress)
        {
            // With sac 0 or more, breakpoints are matched by code instruction; otherwise by
            // network and UId, within the given block. The search stops at the first address
            // match: if its trigger flag differs, null is returned without looking further. For
            // example, a breakpoint at sac 40 triggering after the address does not match a query
            // for sac 40 without that flag.
            IBreakPoint result = null;
            foreach (var actualbreakPoint in m_BreakpointList)
            {
                if (actualbreakPoint.BreakPointAddress.Block.Id == block.Id)
                {
                    if (sac >= 0)
                    {
                        if (actualbreakPoint.CodeAddress != null && actualbreakPoint.CodeAddress.Instruction == sac)
                        {
                            if ((actualbreakPoint as BreakpointInfo).TriggerAfterAddress != triggerAfterAddress)
                                break;

                            result = actualbreakPoint;
                            break;
                        }
                    }
                    else if (actualbreakPoint.BreakPointAddress.NetId == netId && actualbreakPoint.BreakPointAddress.UId == uId)
                    {
                        if ((actualbreakPoint as BreakpointInfo).TriggerAfterAddress != triggerAfterAddress)
                            break;

                        result = actualbreakPoint;
                        break;
                    }
                }
            }
            return result;
        }

        private IBreakPoint[] GetBreakpointsInNetwork(ICoreObject block, int netId)
        {
            var breakpoints = new List<IBreakPoint>();
            foreach (IBreakPoint bp in m_BreakpointList)
            {
                if (bp.BreakPointAddress.Block.Id == block.Id && bp.BreakPointAddress.NetId == netId)
                {
                    breakpoints.Add(bp);
                }
            }
            return breakpoints.ToArray();
        }

        /// <summary>
        /// Attaches only when the block has no user breakpoint, is not the temporary breakpoint's
        /// block, and, for code blocks, has no compile-unit subscription yet. Callers run this
        /// before the new breakpoint is listed or set as temporary.
        /// </summary>
        private void AttachBlockIfItIsNew(ICoreObject block)
        {
            // attach just Block, if there is no breakpoint of this Block in the list
            // This is for just one block !
            if (block != null && GetBreakpointsInBlock(block).Length == 0 && !TemporaryBreakpointInBlock(block))
            {
                var codeblock = GetCodeBlock(block);
                if (codeblock != null && !(m_NotificationIds.ContainsKey(codeblock)))
                {
                    AttachBlock(block);
                }
            }
        }

        /// <summary>
        /// Once the block no longer equals its online version, its breakpoints are deinstalled but
        /// kept, so they can be installed again later.
        /// </summary>
        private void CodeBlock_ModifiedChanged(ICoreObject coreBlock)
        {
            var codeBlock = GetCodeBlock(coreBlock);
            // check if the changed block is a codeblock, otherwise return
            if (codeBlock != null && !IsOnlineOfflineBlocksAreEqual(coreBlock))
                DeinstallBreakPoints(coreBlock);
        }

        /// <summary>
        /// Unsubscribes only when neither a user breakpoint nor the temporary breakpoint still uses
        /// the block.
        /// </summary>
        private void DetachBlockIfNotUsed(ICoreObject block)
        {
            if (block != null && GetBreakpointsInBlock(block).Length == 0 && !TemporaryBreakpointInBlock(block))
            {
                DetachBlock(block);
            }
        }

        /// <summary>
        /// remove all Breakpoints in that container,
        /// where something happens, which make the breakpoints invalid !!!
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CoreObjectEvents_ObjectChangedEvent(object sender, ObjectChangedEventArgs e)
        {
            // Changes to name, DOS type, block type or number are reported to editors as Moved,
            // and the breakpoints stay. A change of block language removes them.
            var attribute = GetAttributeFromEventParameters(sender, e);
            var coreObject = GetCoreObjectFromEventParameters(sender, e);
            if (attribute == "Name" || attribute == "DosType" || attribute == "BlockType" || attribute == "Number")
            {
                // attention ! handle this case as if it was deleted !
                var breakpoints = GetBreakpointsInBlock(coreObject);
                OnChanged(breakpoints, ChangeType.Moved);
            }
            else if (attribute == "BlockLanguage")
            {
                RemoveBreakpoints(coreObject);
            }
        }

        /// <summary>
        /// Deleting the block removes its breakpoints, including the temporary breakpoint if it
        /// lies there.
        /// </summary>
        private void CoreObjectEvents_ObjectDeletedEvent(object sender, CoreObjectEventArgs e)
        {
            var coreObject = GetCoreObjectFromEventParameters(sender, e);
            RemoveBreakpoints(coreObject);
        }

        /// <summary>
        /// Connecting is skipped when breakpoints are not supported for this device and target.
        /// </summary>
        private void CheckAndConnectDevice()
        {
            if (IsBreakpointSupported)
            {
                ConnectDevice();
            }
        }

        /// <summary>
        /// Counts break jobs that are actually on the device, not installed states. The temporary
        /// breakpoint is added only when asked for.
        /// </summary>
        protected int GetNumberOfInstalledBreakpoints(bool withTemporary)
        {
            int result = 0;
            foreach (IBreakPoint breakpoint in m_BreakpointList)
            {
                if (IsBreakJobIsOnDevice(breakpoint))
                {
                    result++;
                }
            }
            if (withTemporary && m_TemporaryBreakpoint != null && IsBreakJobIsOnDevice(m_TemporaryBreakpoint))
            {
                result++;
            }
            return result;
        }

        /// <summary>
        /// Assumes a BreakpointInfo; other implementations would fail at the property access.
        /// </summary>
        private bool IsBreakJobIsOnDevice(IBreakPoint breakpoint)
        {
            return (breakpoint as BreakpointInfo).IsBreakJobIsOnDevice;
        }

        /// <summary>
        /// Null results are ignored. Otherwise the message is shown first and the result's own
        /// processing runs after.
        /// </summary>
        protected void ShowAndProcessMessageCell(IBreakpointResult breakpointResult)
        {
            if (breakpointResult != null)
            {
                FeedbackService.DefaultContext.FlushDelayed(breakpointResult.MessageCell, DisplayStrategy.ShowInFeedbackWindow);
                ProcessResult(breakpointResult, ViewWorkingContext);
            }
        }

        private bool IsBlockKnowHowProtected(ICoreObject block)
        {
            var codeBlock = GetCodeBlock(block);
            return codeBlock != null && codeBlock.IsKnowHowProtectionActive();
        }

        /// <summary>
        /// Null gives 0; counts installed states, not break jobs on the device.
        /// </summary>
        private static int NumberOfInstalled(IBreakPoint[] breakPoints)
        {
            int result = 0;
            if (breakPoints != null)
            {
                foreach (IBreakPoint bp in breakPoints)
                {
                    if (bp.IsInAnInstalledStated)
                    {
                        result++;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The last-instruction range is derived from the block's work memory length. For example,
        /// a length of 100 gives 100 - 36 = 64, so instructions from 62 on count as last. A missing
        /// code block gives false.
        /// </summary>
        private static bool IsLastBlockInstruction(ICoreObject block, long instruction)
        {
            var codeBlock = GetCodeBlock(block);
            if (codeBlock != null)
            {
#pragma warning disable 612,618
                long instructionLength = codeBlock.GetWorkMemoryLength() - 36;
#pragma warning restore 612,618
                return (instruction >= instructionLength - 2);
            }

            return false;
        }

        /// <summary>
        /// A temporary breakpoint in the block is cancelled before the block's user breakpoints are
        /// deinstalled.
        /// </summary>
        private IBreakpointResult DeinstallBreakPoints(ICoreObject coreBlock)
        {
            // if the changed block contains a temporary Breakpoint
            if (TemporaryBreakpointInBlock(coreBlock))
            {
                TemporaryBreakpoint = null;
            }
            return DeinstallBreakPoints(GetBreakpointsInBlock(coreBlock));
        }

        /// <summary>
        /// A temporary breakpoint in the block is cancelled before the block's user breakpoints are
        /// removed.
        /// </summary>
        private IBreakpointResult RemoveBreakpoints(ICoreObject coreBlock)
        {
            if (TemporaryBreakpointInBlock(coreBlock))
            {
                TemporaryBreakpoint = null;
            }
            return RemoveBreakpoints(GetBreakpointsInBlock(coreBlock));
        }

        private bool TemporaryBreakpointInBlock(ICoreObject coreBlock)
        {
            if (coreBlock != null && TemporaryBreakpoint != null
                    && (GetBlockFromBreakpoint(TemporaryBreakpoint) == coreBlock))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same as the block overload, limited to one network: the temporary breakpoint is
        /// cancelled only when it lies in that network of that block.
        /// </summary>
        private IBreakpointResult RemoveBreakpoints(ICoreObject coreBlock, int netId)
        {
            if (TemporaryBreakpointInNetwork(coreBlock, netId))
            {
                TemporaryBreakpoint = null;
            }
            return RemoveBreakpoints(GetBreakpointsInNetwork(coreBlock, netId));
        }

        private bool TemporaryBreakpointInNetwork(ICoreObject coreBlock, int netId)
        {
            if (coreBlock != null && TemporaryBreakpoint != null
                && TemporaryBreakpoint.BreakPointAddress != null
                && TemporaryBreakpoint.BreakPointAddress.NetId == netId
                && (GetBlockFromBreakpoint(TemporaryBreakpoint) == coreBlock))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Prefers the editor address; for a breakpoint known only by code address, the block is
        /// looked up by type and number and may be null.
        /// </summary>
        private ICoreObject GetBlockFromBreakpoint(IBreakPoint breakpoint)
        {
            ICoreObject block = null;
            if (breakpoint != null)
            {
                if (breakpoint.BreakPointAddress != null)
                {
                    block = breakpoint.BreakPointAddress.Block;
                }
                else if (breakpoint.CodeAddress != null)
                {
                    block = GetBlockFromBlockTypeAndNumber(breakpoint.CodeAddress.BlockType, breakpoint.CodeAddress.BlockNumber);
                }
            }
            return block;
        }

        private AwlOperator GetAwlOperator(HaltAddress address)
        {
            return GetAwlOperator(GetBlockFromBlockTypeAndNumber(address.BlockType, address.BlockNumber), address.Instruction);
        }

        /// <summary>
        /// Returns AwlNoOperation when the block has no internal debug information or no statement
        /// at that instruction.
        /// </summary>
        private static AwlOperator GetAwlOperator(ICoreObject block, long instruction)
        {
            var obi = GetDebugBlockInformation(block) as IDebugBlockInfoInternal;

            if (obi != null)
            {
                int statementOffset;
                var expandedStatement = obi.GetStatementPlusLength(instruction, out statementOffset);
                if (expandedStatement != null)
                    return expandedStatement.Operation;
            }

            return AwlOperator.AwlNoOperation;
        }

        /// <summary>
        /// True only for a call operator whose instruction maps to a block id and back to the same
        /// instruction through the supplier. For example, a call at 120 that maps back to 120 gives
        /// true; mapping to 118 gives false.
        /// </summary>
        private bool IsIndirectCall(HaltAddress address)
        {
            // Determines, if this is newer CPU (10.1 onwards)
            var opn = GetAwlOperator(address);
            if (opn == AwlOperator.AwlCall)
            {
                var supplier = GetBreakpointSupplier(GetBlockFromBlockTypeAndNumber(address.BlockType, address.BlockNumber));

                if (supplier != null)
                {
                    int blockType, blockNumber;
                    long sac;
                    int statementLength;

                    if (supplier.GetIdFromSac(address.Instruction, out blockType, out blockNumber)
                        && supplier.GetSacFromId(blockType, blockNumber, out sac, out statementLength))
                    {
                        return sac == address.Instruction;
                    }
                }
            }
            return false;
        }

        // hotfix for new S7 cpu's (100529)
        /// <summary>
        /// expanded = AWL
        /// </summary>
        /// <param name="block"></param>
        /// <param name="instruction"></param>
        /// <returns></returns>
        private static OperandRange GetStatementRange(ICoreObject block, long instruction)
        {
            // Returns OperandRange.Undefined when no debug information or statement exists at the
            // instruction.
            var obi = GetDebugBlockInformation(block) as IDebugBlockInfoInternal;

            if (obi != null)
            {
                int statementOffset;
                var expandedStatement = obi.GetStatementPlusLength(instruction, out statementOffset);
                if (expandedStatement != null)
                    return expandedStatement.StatementRange;
            }

            return OperandRange.Undefined;
        }

        /// <summary>
        /// Negative addresses are never system calls. A call counts only when its operand range is
        /// SFC or SFB.
        /// </summary>
        private static bool IsSystemCall(ICoreObject block, long instruction)
        {
            if (instruction >= 0)
            {
                var opn = GetAwlOperator(block, instruction);
                if (opn == AwlOperator.AwlCall)
                {
                    var range = GetStatementRange(block, instruction);
                    if (range == OperandRange.CallSfc || range == OperandRange.CallSfb)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns null for no breakpoint or one without a code address, which also clears the halt
        /// address.
        /// </summary>
        private HaltAddress CreateHaltAddress(IBreakPoint breakpoint)
        {
            if (breakpoint == null || breakpoint.CodeAddress == null)
            {
                return null;
            }

            return new HaltAddress(breakpoint);
        }

        #region Check if there is a pending breakpoint

        /// <summary>
        /// have the pending breakpoints come back or do we have to wait for an other break point
        /// </summary>
        /// <param name="breakpoint"></param>
        private void CheckPendingBreakpoint(IBreakPoint breakpoint)
        {
            // Ignores breakpoints outside the current round. Once every pending entry is answered,
            // the map is copied and cleared before evaluation, so work started from here begins a
            // fresh round. With a pending action, a problem is shown together with the action;
            // with no problem, the action runs and its result is shown.
            if (m_PendingBreakpoints.ContainsKey(breakpoint))
            {
                m_PendingBreakpoints[breakpoint] = true;
                bool isReady = true;
                foreach (var keyValuePair in m_PendingBreakpoints)
                {
                    if (!keyValuePair.Value)
                    {
                        isReady = false;
                        break;
                    }
                }

                if (isReady)
                {
                    // For example, after enabling two breakpoints the map is {a: true, b: true}.
                    // CheckResultOfInstall then returns null, the enable action's DoAction runs,
                    // and its result, if any, is shown.
                    var breakpoints = m_PendingBreakpoints.Keys.ToArray();
                    m_PendingBreakpoints.Clear();
                    var result = CheckResultOfInstall(breakpoints, m_RunTo);

                    // The action is taken out of the field before it runs, because DoAction may
                    // queue a new action.
                    if (m_PendingAction != null)
                    {
                        var action = m_PendingAction;
                        m_PendingAction = null;

                        if (result != null)
                        {
                            ShowAndProcessMessageCell(new ResultWithAction(result as IBreakpointResultInternal, action));
                            result = null;
                        }
                        else
                        {
                            var resultAfterDoingAction = action.DoAction(ViewWorkingContext);
                            if (resultAfterDoingAction != null)
                            {
                                result = resultAfterDoingAction;
                            }
                        }
                    }

                    if (result != null)
                    {
                        ShowAndProcessMessageCell(result);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Offline always gives false. Online, the block must offer an offline/online status
        /// service that says status is possible.
        /// </summary>
        private bool IsOnlineOfflineBlocksAreEqual(ICoreObject blockCoreObject)
        {
            if (!DebugDeviceExtender.IsOnline(m_DebugDevice))
            {
                return false;
            }

            var status = GetOfflineOnlineStatus(blockCoreObject);
            return (status != null && status.StatusDetails.IsStatusPossible);
        }

        private IOfflineOnlineStatus GetOfflineOnlineStatus(ICoreObject blockCoreObject)
        {
            IServiceProvider blockWithService = blockCoreObject as IServiceProvider;
            if (blockWithService != null)
            {
                IOfflineOnlineStatus status = blockWithService.GetService(typeof(IOfflineOnlineStatus)) as IOfflineOnlineStatus;
                return status;
            }
            return null;
        }

        /// <summary>
        /// Subscribes to content changes of the block's compile units. The Add throws if the block
        /// is already recorded, which AttachBlockIfItIsNew prevents.
        /// </summary>
        private void SubscribeForCompileUnits(ICodeBlock codeBlock)
        {
            INotificationServiceCompileUnits notificationService = GetNotificationService(codeBlock);
            if (notificationService != null)
            {
                int notificationId = notificationService.SubscribeForCompileUnitsOfBlock(NotificationType.Changed,
                    CompileUnitChangeTypes.Content, CompileUnitNotificationHandler);

                m_NotificationIds.Add(codeBlock, notificationId);
            }
        }

        /// <summary>
        /// The id is removed even when the notification service cannot be found any more.
        /// </summary>
        private void UnsubscribeFromCompileUnits(ICodeBlock codeBlock)
        {
            int notificationId;
            if (m_NotificationIds.TryGetValue(codeBlock, out notificationId))
            {
                m_NotificationIds.Remove(codeBlock);

                INotificationServiceCompileUnits notificationService = GetNotificationService(codeBlock);
                if (notificationService != null)
                {
                    notificationService.UnsubscribeNotification(notificationId);
                }
            }
        }

        /// <summary>
        /// The code block is used as a language service provider to get the compile-unit
        /// notification service.
        /// </summary>
        private INotificationServiceCompileUnits GetNotificationService(ICodeBlock codeBlock)
        {
            INotificationServiceCompileUnits notificationService =
                         (codeBlock as ILanguageServiceProvider).GetLanguageService(typeof(INotificationServiceCompileUnits)) as INotificationServiceCompileUnits;

            return notificationService;
        }

        /// <summary>
        /// The compile unit's RefID is used as the network id, so only breakpoints of the affected
        /// network are removed.
        /// </summary>
        private void CompileUnitNotificationHandler(NotificationType notificationType, CompileUnitChangeTypes compileUnitChangeTypes, ICompileUnitChanges compileUnitChanges)
        {
            // Pay attention here, there is a bug, that each complete editor save receives a handler call with each compile unit in an deleted change state,
            // there is no info, wether the unit was changed or not.
            foreach (ICompileUnitChange change in compileUnitChanges.GetChangedCompileUnits())
            {
                // Only changed units are recognized
                if ((change.CompileUnitChangeTypes & CompileUnitChangeTypes.Content) > 0)
                {
                    // Remove all breakpoints from the affected unit
                    RemoveBreakpoints(change.ChangedCompileUnit.Parent.CoreObject, change.ChangedCompileUnit.RefID);
                }
            }
        }

        /// <summary>
        /// Steps back with wrap-around: i = 0 with maxValue 4 gives 3, and i = 2 gives 1.
        /// </summary>
        private static int DecrementIndex(int i, int maxValue)
        {
            var result = i - 1;
            if (result < 0)
            {
                result = maxValue - 1;
            }

            return result;
        }

        /// <summary>
        /// Steps forward with wrap-around: i = 3 with maxValue 4 gives 0. maxValue must be
        /// positive, or the modulo throws.
        /// </summary>
        private static int IncrementIndex(int i, int maxValue)
        {
            return (i + 1) % maxValue;
        }

        /// <summary>
        /// Without an access-control root object, access is allowed; otherwise the
        /// monitor-online-values operation must be granted.
        /// </summary>
        private bool IsUMACRightAvailableForStartMonitoring()
        {
            AcpRootObject rootObject;
            if (!TryGetRootObject(out rootObject))
            {
                return true;
            }

            var acpCheck = ViewWorkingContext.DlcResolver.Get<IAcpCheck>();
            return acpCheck.CheckOperation(new AcpOperationInfo(rootObject, new AcpOperation("MonitorOnlineValues", null))).AccessRight
                   == AccessRight.Granted;
        }

        /// <summary>
        /// Starts from AcpRootObject.Empty and lets the provider fill in the root object for code
        /// blocks.
        /// </summary>
        private bool TryGetRootObject(out AcpRootObject rootObject)
        {
            rootObject = AcpRootObject.Empty;
            var rootObjectProvider = AcpRootObjectProviderFactory.Create("Siemens.Simatic.Lang.CodeBlock.*");
            return rootObjectProvider.TryGetAcpRootObject(out rootObject);
        }

        #endregion Helper Methods
    }
}
