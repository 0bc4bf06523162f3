/*
 * Connects one block editor to its device and runs program status, a watch job on the device whose
 * results drive live values in the editor. The constructor wires services. Initialize must run
 * next, because it creates the online device and the status trigger. Connection changes pass
 * through ApplyDeviceState into OnOnlineChanged, which sets up or tears down mark handling and the
 * condition job, and can start status that was requested while offline. StartProgramStatus checks
 * preconditions, applies the saved trigger condition, fills the job and installs it. Job results
 * arrive in ProgramStatusJob_JobResultAsync, and restarts are funnelled through
 * TriggerStatusRestart.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.Interlock;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Registry;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.TriggerConditionDialog;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.BlockDebugger.DebugVideo;
using Condition = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.Condition;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
	/// <summary>
	/// Subclasses adapt behaviour through the virtual On… hooks, the fill and refill methods and
	/// the two trigger-condition install properties. Several boolean fields together record whether
	/// status is running, suppressed, or waiting to start.
	/// </summary>
	public abstract class OnlineManagerBase : IProgramStatusControl, IDisposable, IOnlineManager, IBreakpointEditorSupport
	{
		#region TriggerConditionClass
		/// <summary>
		/// Remembers the last trigger condition chosen (type, call path snapshot, instance DB
		/// number) so it can be written back onto the device trigger before each start, and detects
		/// when a stored call path no longer matches the code.
		/// </summary>
		private class TriggerCondition
		{
			/// <summary>
			/// Pairs a call path element with the code modification time it had when stored, so
			/// later edits to that block can be detected.
			/// </summary>
			private struct StoredCallPathElement
			{
				private readonly CallPathElement m_Element;

				private readonly DateTime m_CodeModificationTime;

				public StoredCallPathElement(CallPathElement element)
				{
					m_Element = element;
					// Captured once here. IsOutdated compares the element's current time against
					// this copy.
					m_CodeModificationTime = element.CodeModificationTime;
				}

				public CallPathEntry ToCallPathEntry()
				{
					return m_Element.ToCallPathEntry();
				}

				public bool IsOutdated()
				{
					return m_Element.CodeModificationTime != m_CodeModificationTime;
				}

				public string GetBlockName()
				{
					return m_Element.Block.GetName();
				}
			}

			private StatusTriggerConditionType m_TriggerType;

			private StoredCallPathElement[] m_CallPath;

			private bool m_CallPathIsFullyQualified;

			private int m_InstanceDb;

			/// <summary>
			/// A null call path is stored as an empty array and as not fully qualified, so Apply
			/// later sets no call path for it.
			/// </summary>
			public void Store(StatusTriggerConditionType triggerType, CallPath callPath, int instanceDB)
			{
				m_TriggerType = triggerType;
				m_CallPath = ReadCallPath(callPath);
				m_CallPathIsFullyQualified = callPath?.IsFullyQualified ?? false;
				m_InstanceDb = instanceDB;
			}

			/// <summary>
			/// The trigger is reset first so that switching type leaves no stale fields. For
			/// example, stored InstanceDb with number 0 yields a trigger with InstanceDB 0, no call
			/// path and CompletelyUndefined quality. Any type other than InstanceDb or CallPath
			/// leaves the trigger in its reset state.
			/// </summary>
			public void Apply(IDebugTrigger statusTrigger)
			{
				ResetTrigger(statusTrigger);
				switch (m_TriggerType)
				{
				case StatusTriggerConditionType.InstanceDb:
					if (HasStoredInstanceDBTrigger())
					{
						HandleInstanceDBTrigger(statusTrigger);
					}
					break;
				case StatusTriggerConditionType.CallPath:
					if (HasStoredCallPathTrigger())
					{
						HandleCallPathTrigger(statusTrigger);
					}
					break;
				}
			}

			/// <summary>
			/// Only a stored call path can be outdated. The elements are checked in order, and the
			/// first one whose block code changed since Store supplies its block name through a
			/// Success result. LoadSavedTrigger treats that result as outdated and refuses to
			/// start.
			/// </summary>
			public bool IsOutdated(out string name)
			{
				if (m_TriggerType != StatusTriggerConditionType.CallPath || m_CallPath == null)
				{
					return TryGetResult.Failure(out name);
				}
				StoredCallPathElement[] callPath = m_CallPath;
				for (int i = 0; i < callPath.Length; i++)
				{
					StoredCallPathElement storedCallPathElement = callPath[i];
					if (storedCallPathElement.IsOutdated())
					{
						return TryGetResult.Success(storedCallPathElement.GetBlockName(), out name);
					}
				}
				return TryGetResult.Failure(out name);
			}

			private static void ResetTrigger(IDebugTrigger statusTrigger)
			{
				statusTrigger.BlockDB = 0;
				statusTrigger.InstanceDB = 0;
				statusTrigger.CallPath = null;
				statusTrigger.PathQuality = CallPathQuality.CompletelyUndefined;
			}

			/// <summary>
			/// Returning an empty array rather than null lets HasStoredCallPathTrigger treat a
			/// missing path and an empty path the same way.
			/// </summary>
			private static StoredCallPathElement[] ReadCallPath(CallPath callPath)
			{
				if (callPath == null)
				{
					return new StoredCallPathElement[0];
				}
				return callPath.Select((CallPathElement element) => new StoredCallPathElement(element)).ToArray();
			}

			private bool HasStoredCallPathTrigger()
			{
				if (m_CallPath != null && m_CallPath.Length != 0)
				{
					return true;
				}
				return false;
			}

			private void HandleCallPathTrigger(IDebugTrigger statusTrigger)
			{
				CallPathEntry[] callPath = (from element in m_CallPath
				select element.ToCallPathEntry()).ToArray();
				// Only paths marked fully qualified (for example, those built from the individual
				// ProgramStatus_PathN arguments) are sent as CompletelyDefined.
				CallPathQuality pathQuality = (m_CallPathIsFullyQualified ? CallPathQuality.CompletelyDefined : CallPathQuality.CompletelyUndefined);
				statusTrigger.CallPath = callPath;
				statusTrigger.PathQuality = pathQuality;
			}

			private bool HasStoredInstanceDBTrigger()
			{
				// Instance DB number 0 means no instance DB was chosen, which matches the 0 that
				// OnEditTriggerCondition uses when the dialog returns none.
				return m_InstanceDb != 0;
			}

			private void HandleInstanceDBTrigger(IDebugTrigger statusTrigger)
			{
				statusTrigger.InstanceDB = m_InstanceDb;
			}
		}
		#endregion

		/// <summary>
		/// Passed as the second argument of SetMode when CreateStatusTrigger puts a new trigger
		/// into permanent mode.
		/// </summary>
		private const int c_JobWaitTime = 300;

		/// <summary>
		/// Created lazily by DelayRestartProgramStatus and reused. StopProgramStatus and Dispose
		/// dispose it so a pending delayed restart cannot revive stopped status.
		/// </summary>
		private DelayedAction m_DelayedRestartAction;

		/// <summary>
		/// Work to run once the current job is out of the way: either at once in
		/// TriggerStatusRestart, or when the job reports Cancelled. It is taken with
		/// Interlocked.Exchange so each stored action runs at most once.
		/// </summary>
		private Action m_RestartAfterRemoveAction;

		/// <summary>
		/// Reentrancy guard for StartProgramStatus. It is set for the duration of the start.
		/// TriggerConditionChanged and IsProgramStatusStartingOrRunning also read it.
		/// </summary>
		private readonly Flag m_StartProgramStatusIsExecuted;

		private readonly OnlineDependencyManager m_OnlineDependencies;

		private readonly IWorkingContext m_WorkingContext;

		private readonly BlockEditorLogicBase m_EditorLogic;

		private bool m_IsProgramStatusRunning;

		/// <summary>
		/// Set by StealProgramJob when another editor takes over the device's watch resources.
		/// OnViewFrameActivated uses it to resume status, and a connection change clears it.
		/// </summary>
		private bool m_IsProgramStatusSuppressed;

		private IDebugValue[] m_CPURegisterDebugValues;

		private RegistersView m_CPURegistersView;

		private IDebugTrigger m_StatusTrigger;

		private MarkJobHandling m_MarkJobHandling;

		private readonly IBlockService m_BlockService;

		/// <summary>
		/// A pending request to start status as soon as the online comparer reports status
		/// possible. It is consumed in OnlineOfflineComparer_CompareStateChanged and cleared on
		/// start and when going offline.
		/// </summary>
		private bool m_AutomaticProgramStatus;

		private IObservableDebugWatchJob m_ProgramStatusJob;

		/// <summary>
		/// Starts as true. It is overwritten by each fill or refill and set to false by
		/// StopProgramStatus.
		/// </summary>
		private bool m_IsWatchJobWorkingAtFullCapacity = true;

		private readonly ICycleTimeViolationIgnorer m_CycleTimeViolationIgnorer;

		/// <summary>
		/// Internal counterpart of m_AutomaticProgramStatus. It is set when a start is refused or
		/// deferred until after connecting, so a later compare-state change can start status
		/// automatically.
		/// </summary>
		private bool m_PrivateAutomaticProgramStatus;

		private readonly ISynchronizeInvoke m_ThreadSynchronizer;

		private ICallStackProvider m_CallStackProvider;

		private IDebugJob m_ConditionJob;

		private readonly IMonitorTracker m_MonitorTracker;

		private readonly IEditorRegistry m_EditorRegistry;

		private readonly IDebugJobObserver m_DebugJobObserver;

		private readonly IObservableDebugJobFactory m_ObservableDebugJobFactory;

		private IOfflineOnlineStatus m_ObservedOnlineComparer;

		private IOfflineOnlineStatus m_ObservedOnlineComparerInstanceDB;

		/// <summary>
		/// Set when a start needs a connection first. OnGoneOnline reads and resets it after the
		/// device is online.
		/// </summary>
		private readonly Flag m_SwitchStatusOnAfterOnlineOn = new Flag();

		/// <summary>
		/// True while a delayed start scheduled after the current command is outstanding. It
		/// prevents a second delayed start from being scheduled.
		/// </summary>
		private bool m_StatusDelayPending;

		private readonly TriggerCondition m_SavedTriggerCondition = new TriggerCondition();

		private IOnlineDevice m_OnlineDevice;

		private readonly IViewWorkingContextProvider m_ViewWorkingContextProvider;

		private AskUserToAllowTogglingFeedback m_AskUserToAllowToggling;

		/// <summary>
		/// A null value is passed through unchanged to the dialog helper as an unspecified choice.
		/// </summary>
		private bool? m_EnableTriggerConditionNone;

		private bool? m_EnableTriggerConditionInstanceDb;

		private bool? m_EnableTriggerConditionCallPath;

		private bool? m_EnableTriggerConditionManual;

		private ITriggerConditionDialogSupport m_TriggerConditionDialogSupport;

		public ISynchronizeInvoke ThreadSynchronizer => m_ThreadSynchronizer;

		public IDebugWatchJob ProgramStatusJob => m_ProgramStatusJob;

		/// <summary>
		/// Whether the last (program status) job is using the CPU: created, being installed or started, installed, or
		/// running.
		/// </summary>
		public bool IsLastJobOnCPU => m_ProgramStatusJob != null
			&& (m_ProgramStatusJob.JobState & (JobState.Created | JobState.Installing | JobState.Installed | JobState.Starting | JobState.Started)) != 0;

		public bool IsProgramStatusRunning => m_IsProgramStatusRunning;

		public bool IsProgramStatusSuppressed => m_IsProgramStatusSuppressed;

		/// <summary>
		/// Offline always reports true. Online: an Equal compare state gives true; a missing
		/// comparer or status not possible gives false; running status gives true; otherwise the
		/// breakpoint service can veto. For example, online, compare not Equal, status possible,
		/// not running, and the breakpoint service reports block status unavailable gives false.
		/// </summary>
		public virtual bool IsProgramStatusAvailable
		{
			get
			{
				if (IsOnline)
				{
					IOfflineOnlineStatus observedOnlineComparer = ObservedOnlineComparer;
					if (observedOnlineComparer != null && observedOnlineComparer.CompareState == OnlineCompareState.Equal)
					{
						return true;
					}
					if (observedOnlineComparer == null || !observedOnlineComparer.StatusDetails.IsStatusPossible)
					{
						return false;
					}
					if (IsProgramStatusRunning)
					{
						return true;
					}
					if (BreakpointServiceState != null && !BreakpointServiceState.IsBlockStatusAvailable)
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Unlike IsProgramStatusAvailable, this ignores the Equal shortcut, running state and
		/// breakpoints. It only asks the comparer whether status is possible, and returns true
		/// while offline.
		/// </summary>
		public virtual bool IsProgramStatusPossible
		{
			get
			{
				if (IsOnline)
				{
					IOfflineOnlineStatus observedOnlineComparer = ObservedOnlineComparer;
					if (observedOnlineComparer == null || !observedOnlineComparer.StatusDetails.IsStatusPossible)
					{
						return false;
					}
				}
				return true;
			}
		}

		public bool IsOnline => m_OnlineDevice?.IsOnline ?? false;

		/// <summary>
		/// Reads the device directly, so it can be used only after Initialize and before Dispose.
		/// </summary>
		public ConnectionState ConnectionState => m_OnlineDevice.ConnectionState;

		public bool IsWatchJobWorkingAtFullCapacity => m_IsWatchJobWorkingAtFullCapacity;

		public bool IsGlobalMonitoringOn
		{
			get
			{
				return m_MonitorTracker.IsGlobalMonitoringOn;
			}
			set
			{
				m_MonitorTracker.IsGlobalMonitoringOn = value;
			}
		}

		public IDebugValue[] CPURegisterDebugValues
		{
			get
			{
				return m_CPURegisterDebugValues;
			}
			// Also pushes the values into the register palette when one exists. Setting null, as
			// restart and stop do, clears the palette display.
			set
			{
				m_CPURegisterDebugValues = value;
				if (CPURegisterPalette != null)
				{
					CPURegisterPalette.DebugValues = m_CPURegisterDebugValues;
				}
			}
		}

		/// <summary>
		/// Interpreted as milliseconds by DelayRestartProgramStatus.
		/// </summary>
		protected virtual int DelayRestartTimerInterval => 500;

		public RegistersView CPURegisterPalette => LazyLanguageService.Get(ref m_CPURegistersView, m_EditorLogic.LanguageServiceContainer);

		public Flag SwitchStatusOnAfterOnlineOn => m_SwitchStatusOnAfterOnlineOn;

		public IDebugTrigger StatusTrigger => m_StatusTrigger;

		public IOnlineDevice Device => m_OnlineDevice;

		public BlockEditorLogicBase BlockEditorLogic => m_EditorLogic;

		public IOfflineOnlineStatus OnlineComparer => ObservedOnlineComparer;

		protected IBlockEditorControlBase BlockEditorControl => BlockEditorLogic.BlockEditorControlBase;

		private IBreakpointService BreakpointService { get; set; }

		private IBreakpointServiceState BreakpointServiceState { get; set; }

		public ICallStackProvider CallStackProvider => LazyValue.Get(ref m_CallStackProvider, () => new CallStackProvider(this));

		/// <summary>
		/// Counted over every registered editor on the same controller target, this editor
		/// included.
		/// </summary>
		public int NumberOfBlocksWithSleepingProgramStatus => GetNumberOfBlocksWithSleepingProgramStatus(((ITargetInfoProvider)m_EditorLogic.CodeBlock).ControllerTarget);

		/// <summary>
		/// Both members are hooks for the install-failure retry. In the base class the getter is
		/// false and the setter discards writes, so the retry without a trigger condition happens
		/// only when a subclass overrides them.
		/// </summary>
		protected virtual bool AllowJobInstallWithoutTriggerCondition => false;

		protected virtual bool InstallJobWithoutTriggerCondition
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		/// <summary>
		/// Moving the StatusChanged subscription together with the field ensures only the current
		/// comparer can drive automatic start and stop. Assigning null, as Dispose does, just
		/// unsubscribes.
		/// </summary>
		private IOfflineOnlineStatus ObservedOnlineComparer
		{
			get
			{
				return m_ObservedOnlineComparer;
			}
			set
			{
				if (m_ObservedOnlineComparer != null)
				{
					m_ObservedOnlineComparer.StatusChanged -= OnlineOfflineComparer_CompareStateChanged;
				}
				m_ObservedOnlineComparer = value;
				if (m_ObservedOnlineComparer != null)
				{
					m_ObservedOnlineComparer.StatusChanged += OnlineOfflineComparer_CompareStateChanged;
				}
			}
		}

		private IOfflineOnlineStatus ObservedOnlineComparerInstanceDB
		{
			get
			{
				return m_ObservedOnlineComparerInstanceDB;
			}
			set
			{
				void HandleCompareStateChanged(object sender, OfflineOnlineStatusEventArgs e)
				{
				}
				if (m_ObservedOnlineComparerInstanceDB != null)
				{
					m_ObservedOnlineComparerInstanceDB.StatusChanged -= HandleCompareStateChanged;
				}
				m_ObservedOnlineComparerInstanceDB = value;
				if (m_ObservedOnlineComparerInstanceDB != null)
				{
					m_ObservedOnlineComparerInstanceDB.StatusChanged += HandleCompareStateChanged;
				}
			}
		}

		protected IDebugBlock MonitorValueDebugBlock => m_EditorLogic.MonitorValue;

		public bool WatchPointAtJumpReqired => Device?.DebugDevice?.TisCapabilities.WatchPointAtJumpReqired ?? false;

		private bool IsBreakpointTriggerConditionSupported => BreakpointService.IsTriggerConditionSupported;

		public event EventHandler StatusTriggerChanged;

		public event EventHandler<OnlineChangedEventArgs> OnlineChanged;

		public event EventHandler ConditionChanged;

		public event EventHandler StatusStateChanged;

		public event EventHandler<ProgramStatusChangedEventArgs> ProgramStatusChanged;

		/// <summary>
		/// Service setup order matters: the breakpoint service is registered before its state
		/// events are hooked, and the online comparer is assigned through its property so the
		/// compare-state handler is attached. A null breakpoint service casts to null, so the state
		/// event wiring is then skipped.
		/// </summary>
		protected OnlineManagerBase(BlockEditorLogicBase blockEditorLogic)
		{
			if (blockEditorLogic == null)
			{
				throw new ArgumentNullException("blockEditorLogic");
			}
			m_EditorLogic = blockEditorLogic;
			m_WorkingContext = blockEditorLogic.WorkingContext;
			m_BlockService = m_EditorLogic.LanguageServiceContainer.GetLanguageService<IBlockService>();
			// The factory is loaded only temporarily and released when the using block ends. The
			// tracker it created stays in use.
			using (m_WorkingContext.DlcManager.LoadTemporaryByDlcId<IMonitorTrackerFactory>(FrameDlcIds.Online.MonitorTrackerFactory, out var service))
			{
				m_MonitorTracker = service.Create(blockEditorLogic.CodeBlock);
			}
			m_EditorRegistry = m_WorkingContext.DlcManager.LoadByDlcId<IEditorRegistry>(BlockEditorFrameDlcIds.EditorRegistry);
			m_ThreadSynchronizer = m_WorkingContext.DlcManager.LoadByDlcId<ISynchronizeInvoke>(DlcIds.Platform.Basics.SynchronizerService);
			m_StartProgramStatusIsExecuted = new Flag();
			BreakpointService = m_EditorLogic.LanguageServiceContainer.GetLanguageService<IBreakpointService>();
			if (BreakpointService != null)
			{
				BreakpointService.RegisterEditor(this);
			}
			BreakpointServiceState = (IBreakpointServiceState)BreakpointService;
			if (BreakpointServiceState != null)
			{
				BreakpointServiceState.BreakpointServiceStateChanged += BreakpointService_BreakpointServiceStateChanged;
				((IBreakpointListEvents)BreakpointServiceState).DeviceStateChangedEvent += BreakpointService_DeviceStateChangedEvent;
				((IBreakpointListEvents)BreakpointServiceState).BreakpointsCreatedEvent += BreakpointService_BreakpointsCreatedEvent;
				((IBreakpointListEvents)BreakpointServiceState).BreakpointsChangedEvent += BreakpointService_BreakpointsChangedEvent;
				((IBreakpointListEvents)BreakpointServiceState).BreakpointsRemovedEvent += BreakpointService_BreakpointsRemovedEvent;
			}
			m_DebugJobObserver = new IndicatorBasedDebugWatchJobObserver(this);
			m_ObservableDebugJobFactory = new ObservableDebugJobFactory(m_DebugJobObserver);
			ICommandProcessor commandProcessor = m_WorkingContext.DlcManager.LoadByDlcId<ICommandProcessor>(DlcIds.Platform.CommonServices.CommandProcessor);
			m_ViewWorkingContextProvider = new ViewWorkingContextProvider(commandProcessor);
			m_OnlineDependencies = new OnlineDependencyManager();
			ObservedOnlineComparer = m_EditorLogic.LanguageServiceContainer.GetLanguageService<IOfflineOnlineStatus>();
			m_AskUserToAllowToggling = CreateAskUserToAllowToggling();
			// Published as a language service so other parts of the editor can find it. Dispose
			// removes it again.
			m_EditorLogic.LanguageServiceContainer.AddService(typeof(IAskUserToAllowToggling), m_AskUserToAllowToggling);
			IProjectSessionData projectSessionData = m_WorkingContext.DlcResolver.Get<IProjectSessionData>();
			IFeedbackService feedbackService = m_WorkingContext.DlcResolver.Get<IFeedbackService>();
			ISwTarget swTarget = (ISwTarget)DomainEntityAccess.Instance.GetSplSwTarget(((ITargetInfoProvider)BlockEditorLogic.CodeBlock).ControllerTarget);
			// Cycle-time violation decisions are kept per software target id and per project
			// session data.
			m_CycleTimeViolationIgnorer = new CycleTimeViolationIgnorer(swTarget.Id, projectSessionData, feedbackService, BlockEditorLogic.DefaultFeedbackContext);
		}

		/// <summary>
		/// Must run before going online or starting status. The current connection state is applied
		/// at once so the editor starts consistent, and the trigger is created afterwards because
		/// CreateStatusTrigger needs Device.
		/// </summary>
		public void Initialize(ICoreObject target)
		{
			IOnlineConnectionFactory connectionFactory = m_WorkingContext.DlcManager.LoadByDlcId<IOnlineConnectionFactory>(FrameDlcIds.Online.OnlineConnectionFactory);
			m_OnlineDevice = connectionFactory.Create(m_EditorLogic.CodeBlock);
			m_OnlineDevice.ConnectionStateChanged += Device_ConnectionStateChanged;
			ApplyDeviceState(m_OnlineDevice.ConnectionState);
			m_StatusTrigger = CreateStatusTrigger();
		}

		/// <summary>
		/// When the online interlock forbids setting a call path, a fixed resource text replaces
		/// the trigger description. Otherwise, blocks named in the trigger are resolved by absolute
		/// name below the parent of this editor's code block.
		/// </summary>
		public MultiLanguageString GetTriggerConditionString()
		{
			if (!BlockEditorLogic.OnlineInterlock.CallpathCanBeSet())
			{
				return new MultiLanguageString("TriggerCondition_DisabledForBreakpoint", typeof(Taskcards.Debugging.TriggerConditionDialog));
			}
			Func<string, ICoreObject[]> blockResolver = delegate(string absoluteName)
			{
				ICoreObject dataVisibility = ((IBusinessLogicObject)m_EditorLogic.CodeBlock).CoreObject;
				return m_BlockService.FindBlockByAddress(dataVisibility.GetParent(), absoluteName);
			};
			return TriggerConditionStringBuilder.GetStringRepresentation(m_StatusTrigger, blockResolver, IecplUtilitiesFacade.Instance);
		}

		/// <summary>
		/// Dependencies are collected before connecting so they are recorded by the time the
		/// connection state changes.
		/// </summary>
		public void GoOnline()
		{
			OnGoingOnline();
			m_OnlineDevice.GoOnline();
		}

		public void GoOffline()
		{
			m_OnlineDevice.GoOffline();
		}

		public void ActivateAutomaticProgramStatus()
		{
			m_AutomaticProgramStatus = true;
		}

		public void ResetAutomaticProgramStatus()
		{
			m_AutomaticProgramStatus = false;
		}

		public void ResetIgnorePossibleCycleTimeViolation()
		{
			m_CycleTimeViolationIgnorer.ResetAllIgnoreCycleTimeViolations(forWholeProjectSession: false);
		}

		/// <summary>
		/// True if any of these holds: a start is in progress, a start is queued until after
		/// connecting, an internal automatic start is pending, or status is running.
		/// </summary>
		public bool IsProgramStatusStartingOrRunning()
		{
			if (m_StartProgramStatusIsExecuted)
			{
				return true;
			}
			if (m_SwitchStatusOnAfterOnlineOn.IsSet)
			{
				return true;
			}
			if (m_PrivateAutomaticProgramStatus)
			{
				return true;
			}
			return m_IsProgramStatusRunning;
		}

		public ObjectId GetCodeBlockId()
		{
			return ((IBusinessLogicObject)BlockEditorLogic.CodeBlock).CoreObject.Id;
		}

		/// <summary>
		/// An instance DB number above 0 counts as set. Otherwise a non-empty call path is
		/// required, and a null trigger or null path counts as not set.
		/// </summary>
		public bool IsCallEnvironmentSet()
		{
			if (StatusTrigger != null && StatusTrigger.InstanceDB > 0)
			{
				return true;
			}
			if (StatusTrigger?.CallPath == null)
			{
				return false;
			}
			return StatusTrigger.CallPath.Length != 0;
		}

		ObjectId IBreakpointEditorSupport.BlockId => GetCodeBlockId();

		public event EventHandler<CallEnvironmentChangedEventArgs> CallEnvironmentChanged;

		bool IBreakpointEditorSupport.IsProgramStatusStartingOrRunning()
		{
			return IsProgramStatusStartingOrRunning();
		}

		bool IBreakpointEditorSupport.IsCallEnvironmentSet()
		{
			return IsCallEnvironmentSet();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Returns null without a device, or when the device supplies no trigger. A new trigger
		/// runs permanently and fires at the end of a cycle.
		/// </summary>
		protected virtual IDebugTrigger CreateStatusTrigger()
		{
			if (Device == null)
			{
				return null;
			}
			IDebugTrigger trigger = Device.CreateTrigger();
			if (trigger != null)
			{
				trigger.SetMode(TriggerMode.Permanent, c_JobWaitTime);
				trigger.Event = TriggerEvent.CycleEnd;
			}
			return trigger;
		}

		/// <summary>
		/// Besides notifying listeners, this routes through TriggerConditionChanged so running
		/// status restarts with the new trigger. During StartProgramStatus that restart is skipped
		/// by the start guard.
		/// </summary>
		protected virtual void OnStatusTriggerChanged()
		{
			this.StatusTriggerChanged?.Invoke(this, EventArgs.Empty);
			this.CallEnvironmentChanged?.Invoke(this, new CallEnvironmentChangedEventArgs(GetCodeBlockId()));
			BlockEditorControl?.UpdateToolbar();
			TriggerConditionChanged(UpdateStatusRequest.AllElements());
		}

		/// <summary>
		/// A plus device must support the TriggerEvent level before the condition can be edited,
		/// and the online interlock can forbid setting a call path.
		/// </summary>
		public bool CanEditStatusTriggerCondition()
		{
			if (StatusTrigger == null)
			{
				return false;
			}
			if (Device.IsPlusDevice && !Device.TrickyTriggerLevel.HasFlag(TrickyTriggerLevel.TriggerEvent))
			{
				return false;
			}
			IOnlineInterlock onlineInterlock = BlockEditorLogic.OnlineInterlock;
			if (onlineInterlock != null && !onlineInterlock.CallpathCanBeSet())
			{
				return false;
			}
			return true;
		}

		public bool EditTriggerCondition()
		{
			return OnEditTriggerCondition();
		}

		/// <summary>
		/// Fresh dialog support is created on each call. Code and data addresses are cleared before
		/// the new condition is applied. The instance DB number falls back to 0 when the dialog
		/// returns none, and the call path is kept only for the CallPath type.
		/// </summary>
		protected virtual bool OnEditTriggerCondition()
		{
			bool result = CanEditStatusTriggerCondition();
			if (result)
			{
				ITriggerConditionDialogSupport triggerConditionDialogSupport = CreateTriggerConditionDialogSupport();
				if (triggerConditionDialogSupport.ShowBlockDialog(StatusTrigger, out var dialogResult))
				{
					StatusTrigger.CodeAddress = null;
					StatusTrigger.DataAddress = null;
					int instanceDB = ((IIECPLObject)dialogResult.InstanceDB)?.Number ?? 0;
					StatusTriggerConditionType triggerType = dialogResult.TriggerType;
					TriggerConditionDialog.CallPath callPath = ((triggerType == StatusTriggerConditionType.CallPath) ? dialogResult.CallPath : null);
					ApplyTriggerCondition(triggerType, callPath, instanceDB);
					OnStatusTriggerChanged();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// For the InstanceDb type, the instance DB with that number among the code block's
		/// instance DBs is looked up, and its online comparer becomes the observed one. Any other
		/// type, or no match, clears it. The condition is then stored and written onto the trigger.
		/// </summary>
		protected void ApplyTriggerCondition(StatusTriggerConditionType triggerType, TriggerConditionDialog.CallPath callPath, int instanceDB)
		{
			IOfflineOnlineStatus observedOnlineStatus = null;
			if (triggerType == StatusTriggerConditionType.InstanceDb)
			{
				IDataBlock instanceDataBlock = BlockEditorLogic.CodeBlock.InstanceDBs.FirstOrDefault((IDataBlock a) => a.Number == instanceDB);
				observedOnlineStatus = instanceDataBlock?.GetService<IOfflineOnlineStatus>();
			}
			ObservedOnlineComparerInstanceDB = observedOnlineStatus;
			m_SavedTriggerCondition.Store(triggerType, callPath, instanceDB);
			m_SavedTriggerCondition.Apply(StatusTrigger);
		}

		/// <summary>
		/// Only stored here. The values reach a dialog only when a new dialog support is created,
		/// so the lazily cached TriggerConditionDialogSupport keeps whatever values were current
		/// when it was first built.
		/// </summary>
		public void SetAvailableTriggerConditions(bool? none = null, bool? instanceDb = null, bool? callPath = null, bool? manual = null)
		{
			m_EnableTriggerConditionNone = none;
			m_EnableTriggerConditionInstanceDb = instanceDb;
			m_EnableTriggerConditionCallPath = callPath;
			m_EnableTriggerConditionManual = manual;
		}

		public ITriggerConditionDialogSupport TriggerConditionDialogSupport => LazyValue.Get(ref m_TriggerConditionDialogSupport, CreateTriggerConditionDialogSupport);

		/// <summary>
		/// Listeners hear the change first, then the online or offline hook runs, and finally the
		/// toolbar is refreshed.
		/// </summary>
		protected virtual void OnOnlineChanged()
		{
			bool isOnline = IsOnline;
			if (this.OnlineChanged != null)
			{
				this.OnlineChanged(this, new OnlineChangedEventArgs(isOnline));
			}
			if (isOnline)
			{
				OnGoneOnline();
			}
			else
			{
				OnGoneOffline();
			}
			if (m_EditorLogic.BlockEditorControlBase != null)
			{
				m_EditorLogic.BlockEditorControlBase.UpdateToolbar();
			}
		}

		protected virtual void OnConditionChanged()
		{
			this.ConditionChanged?.Invoke(this, EventArgs.Empty);
		}

		protected virtual void OnGoingOnline()
		{
			IEnumerable<IBlock> onlineDependencies = GetOnlineDependencies();
			foreach (IBlock item in onlineDependencies)
			{
				m_OnlineDependencies.Add(item);
			}
		}

		/// <summary>
		/// Mark handling is recreated if it is missing or was disposed. A start queued while
		/// offline is attempted now. If status is not yet possible, the private automatic flag
		/// stays set so a later compare-state change starts it, and the queued flag is reset either
		/// way.
		/// </summary>
		protected virtual void OnGoneOnline()
		{
			if (m_MarkJobHandling == null || m_MarkJobHandling.IsDisposed)
			{
				m_MarkJobHandling = new MarkJobHandling(this, m_EditorLogic.CodeBlock.IdentManager);
				m_MarkJobHandling.MarkStatesChanged += MarkJobHandling_MarkStatesChanged;
			}
			if (m_SwitchStatusOnAfterOnlineOn)
			{
				m_PrivateAutomaticProgramStatus = true;
				if (ObservedOnlineComparer.StatusDetails.IsStatusPossible)
				{
					StartProgramStatus();
					m_PrivateAutomaticProgramStatus = false;
				}
				m_SwitchStatusOnAfterOnlineOn.Reset();
			}
			CreateConditionJob();
		}

		/// <summary>
		/// Clears automatic start requests, dependencies, mark data and the condition job, then
		/// ends block debugging, so reconnecting starts from a fresh state.
		/// </summary>
		protected virtual void OnGoneOffline()
		{
			m_AutomaticProgramStatus = false;
			m_OnlineDependencies.Clear();
			if (m_MarkJobHandling != null)
			{
				m_MarkJobHandling.ResetMarkData();
				m_MarkJobHandling.MarkStatesChanged -= MarkJobHandling_MarkStatesChanged;
				m_MarkJobHandling.Dispose();
				m_MarkJobHandling = null;
			}
			RemoveConditionJob();
			BlockEditorLogic.CodeBlock.DebugBlockInformation.EndDebug();
		}

		/// <summary>
		/// Every state refreshes read-only mode. Offline and Busy stop running status. Offline and
		/// Idle raise the online-changed path, while Online does not.
		/// </summary>
		protected void ApplyDeviceState(ConnectionState state)
		{
			switch (state)
			{
			case ConnectionState.Online:
				m_EditorLogic.UpdateReadOnly();
				break;
			case ConnectionState.Offline:
				m_EditorLogic.UpdateReadOnly();
				if (IsProgramStatusRunning)
				{
					StopProgramStatus();
				}
				OnOnlineChanged();
				break;
			case ConnectionState.Busy:
				m_EditorLogic.UpdateReadOnly();
				if (IsProgramStatusRunning)
				{
					StopProgramStatus();
				}
				break;
			case ConnectionState.Idle:
				m_EditorLogic.UpdateReadOnly();
				OnOnlineChanged();
				break;
			}
		}

		/// <summary>
		/// Only non-temporary idents are forwarded, and nothing happens when none remain.
		/// </summary>
		private void OnMarkStatesChanged(object sender, MarkStatesEventArgs e)
		{
			BlockClass blockClass = BlockEditorLogic.CodeBlock.Blocktype;
			int blockNumber = BlockEditorLogic.CodeBlock.Number;
			List<IIdent> idents = new List<IIdent>();
			foreach (IIdent ident in e.Idents)
			{
				if (!ident.IsTemporaryIdent() && BlockEditorLogic.CodeBlock.Blocktype == blockClass && BlockEditorLogic.CodeBlock.Number == blockNumber)
				{
					idents.Add(ident);
				}
			}
			if (idents.Count > 0)
			{
				HandleMarkStateChanges(new MarkStatesEventArgs(idents));
			}
		}

		/// <summary>
		/// Groups cross-reference locations by network id and drops duplicate UIds and network ids
		/// of 0 or less. For example, locations (3,10), (3,10), (3,11) and (0,5) become one call
		/// with network 3 and UIds [10, 11].
		/// </summary>
		protected void HandleMarkStateChanges(MarkStatesEventArgs e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}
			Dictionary<int, List<int>> dictionary = new Dictionary<int, List<int>>();
			foreach (IIdent ident in e.Idents)
			{
				foreach (CrossRefLocation location in ((IIdentXRefInfo)ident).Locations)
				{
					if (location.NetId <= 0)
					{
						continue;
					}
					if (dictionary.TryGetValue(location.NetId, out var value))
					{
						if (!value.Contains(location.UId))
						{
							value.Add(location.UId);
						}
						continue;
					}
					value = new List<int> { location.UId };
					dictionary.Add(location.NetId, value);
				}
			}
			foreach (KeyValuePair<int, List<int>> item in dictionary)
			{
				HandleMarkStateChanges(item.Key, item.Value);
			}
		}

		/// <summary>
		/// Default does nothing. Subclasses react per network with the UIds collected above.
		/// </summary>
		protected virtual void HandleMarkStateChanges(int netId, List<int> uIds)
		{
		}

		protected virtual void OnProgramStatusChanged(IDebugWatchJob job, ProgramStatusChange change, ProgramStatusChangedReason reason)
		{
			FireProgramStatusChangedEvent(change, reason);
			Update(change);
		}

		protected void FireProgramStatusChangedEvent(ProgramStatusChange change, ProgramStatusChangedReason reason)
		{
			this.ProgramStatusChanged?.Invoke(this, new ProgramStatusChangedEventArgs(change, reason));
		}

		/// <summary>
		/// Only acts while status is running. UpdateChanged refreshes both the registers and the
		/// monitor block, UpdateTransaction refreshes only the monitor block, and any other change
		/// is ignored here.
		/// </summary>
		protected virtual void Update(ProgramStatusChange change)
		{
			switch (change)
			{
			case ProgramStatusChange.UpdateChanged:
				if (IsProgramStatusRunning)
				{
					Update();
					MonitorValueDebugBlock?.Update();
				}
				break;
			case ProgramStatusChange.UpdateTransaction:
				if (IsProgramStatusRunning)
				{
					MonitorValueDebugBlock?.Update();
				}
				break;
			}
		}

		protected virtual void Update()
		{
			if (CPURegisterPalette != null)
			{
				CPURegisterPalette.UpdateGUI();
			}
		}

		/// <summary>
		/// Status is stopped first, while the job, device and editor control still exist. After
		/// that, subscriptions and owned objects are released so no late device or breakpoint event
		/// reaches a disposed manager.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposing)
			{
				return;
			}
			m_StatusDelayPending = false;
			if (IsProgramStatusRunning)
			{
				StopProgramStatus();
			}
			m_DebugJobObserver.Dispose();
			if (m_DelayedRestartAction != null)
			{
				m_DelayedRestartAction.Dispose();
				m_DelayedRestartAction = null;
			}
			m_RestartAfterRemoveAction = null;
			if (m_CallStackProvider != null)
			{
				((IDisposable)m_CallStackProvider).Dispose();
				m_CallStackProvider = null;
			}
			RemoveConditionJob();
			if (m_MarkJobHandling != null)
			{
				m_MarkJobHandling.MarkStatesChanged -= MarkJobHandling_MarkStatesChanged;
				m_MarkJobHandling.Dispose();
				m_MarkJobHandling = null;
			}
			ObservedOnlineComparer = null;
			ObservedOnlineComparerInstanceDB = null;
			if (m_OnlineDevice != null)
			{
				m_OnlineDevice.ConnectionStateChanged -= Device_ConnectionStateChanged;
				((IDisposable)m_OnlineDevice).Dispose();
				m_OnlineDevice = null;
			}
			if (BreakpointService != null)
			{
				BreakpointService.UnregisterEditor(this);
				BreakpointService = null;
			}
			if (BreakpointServiceState != null)
			{
				BreakpointServiceState.BreakpointServiceStateChanged -= BreakpointService_BreakpointServiceStateChanged;
				((IBreakpointListEvents)BreakpointServiceState).DeviceStateChangedEvent -= BreakpointService_DeviceStateChangedEvent;
				((IBreakpointListEvents)BreakpointServiceState).BreakpointsCreatedEvent -= BreakpointService_BreakpointsCreatedEvent;
				((IBreakpointListEvents)BreakpointServiceState).BreakpointsChangedEvent -= BreakpointService_BreakpointsChangedEvent;
				((IBreakpointListEvents)BreakpointServiceState).BreakpointsRemovedEvent -= BreakpointService_BreakpointsRemovedEvent;
				BreakpointServiceState = null;
			}
			if (m_AskUserToAllowToggling != null)
			{
				m_EditorLogic.LanguageServiceContainer.RemoveService(typeof(IAskUserToAllowToggling));
				m_AskUserToAllowToggling.Dispose();
				m_AskUserToAllowToggling = null;
			}
			m_OnlineDependencies.Clear();
		}

		/// <summary>
		/// A single delayed action is reused and triggered again on each call. When it fires,
		/// RestartTimer_Elapsed performs an immediate restart.
		/// </summary>
		private void DelayRestartProgramStatus()
		{
			if (m_DelayedRestartAction == null)
			{
				m_DelayedRestartAction = new DelayedAction(RestartTimer_Elapsed, TimeSpan.FromMilliseconds(DelayRestartTimerInterval), ThreadSynchronizer);
			}
			m_DelayedRestartAction.Trigger();
		}

		/// <summary>
		/// Treats a missing editor control as closing, so callbacks that arrive late do nothing.
		/// </summary>
		protected bool BlockIsClosingOrDisposed()
		{
			if (BlockEditorLogic?.BlockEditorControlBase == null)
			{
				return true;
			}
			if (BlockEditorLogic.BlockEditorControlBase.IsClosing)
			{
				return true;
			}
			if (BlockEditorLogic.BlockEditorControlBase.IsDisposed)
			{
				return true;
			}
			return false;
		}

		private void MonitorValueDebugBlock_RequestJobUpdate(object sender, JobUpdateEventArgs args)
		{
			StatusSetChanged(UpdateStatusRequest.AllElements());
		}

		/// <summary>
		/// A delayed restart only schedules and returns. Other modes store the work as the pending
		/// action, then decide by job state. With no job, or one neither installed nor installing,
		/// the action runs now. A job that is installing is removed, and the action waits for its
		/// Cancelled result. An installed job also leaves the action pending until a Cancelled
		/// result arrives.
		/// </summary>
		protected void TriggerStatusRestart(StatusRestartMode mode, UpdateStatusRequest updateStatusRequest)
		{
			switch (mode)
			{
			case StatusRestartMode.RestartDelay:
				DelayRestartProgramStatus();
				return;
			case StatusRestartMode.RestartImmediate:
				m_RestartAfterRemoveAction = delegate
				{
					RestartProgramStatus(updateStatusRequest);
				};
				break;
			case StatusRestartMode.StartStopImmediate:
				m_RestartAfterRemoveAction = delegate
				{
					StopProgramStatus();
					StartProgramStatus();
				};
				break;
			}
			JobState? jobState = ProgramStatusJob?.JobState;
			if (!jobState.HasValue || !jobState.Value.HasFlag(JobState.Installed))
			{
				if (jobState.HasValue && jobState.Value.HasFlag(JobState.Installing))
				{
					ProgramStatusJob.Remove();
					return;
				}
				Action action = Interlocked.Exchange(ref m_RestartAfterRemoveAction, null);
				action?.Invoke();
			}
		}

		/// <summary>
		/// Built on each call from the device's debug device, the code block and services loaded
		/// here. The stored enable flags are then applied.
		/// </summary>
		private ITriggerConditionDialogSupport CreateTriggerConditionDialogSupport()
		{
			IDlcManager dlcManager = BlockEditorLogic.WorkingContext.DlcManager;
			TriggerConditionDialogHelper triggerConditionDialogHelper = new TriggerConditionDialogHelper(Device.DebugDevice, BlockEditorLogic.CodeBlock, dlcManager.LoadByDlcId<IXRefInformation>(DlcIds.Iecpl.CrossRef.XRefInformation), dlcManager.LoadByDlcId<ISettingsService>(DlcIds.Platform.CommonServices.SettingsService), BreakpointService);
			triggerConditionDialogHelper.SetAvailableTriggerConditions(m_EnableTriggerConditionNone, m_EnableTriggerConditionInstanceDb, m_EnableTriggerConditionCallPath, m_EnableTriggerConditionManual);
			return triggerConditionDialogHelper;
		}

		/// <summary>
		/// Applies an instance DB number given under the ProgramStatus_InstanceDB argument.
		/// </summary>
		private bool TrySetInstanceDBFromArguments(NameObjectCollection arguments)
		{
			if (arguments.TryGetValue<int>("ProgramStatus_InstanceDB", out var value))
			{
				ApplyTriggerCondition(StatusTriggerConditionType.InstanceDb, null, value);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Accepts two argument forms. An array of core objects gives elements with network and UID
		/// 0, and the path is not marked fully qualified. Otherwise up to three numbered block
		/// entries with their network ids and UIDs are read, and the path is marked fully
		/// qualified. An empty path applies nothing and returns false.
		/// </summary>
		private bool TrySetCallPathFromArguments(NameObjectCollection arguments)
		{
			CallPath callPath = new CallPath();
			if (arguments.TryGetValue<ICoreObject[]>("ProgramStatus_Path", out var coreObjects))
			{
				foreach (ICoreObject block in coreObjects)
				{
					callPath.Push(new CallPathElement(block, 0, 0));
				}
			}
			else
			{
				if (arguments.TryGetValue<IBlock>("ProgramStatus_Path0_Block", out var block0))
				{
					callPath.Push(new CallPathElement(((IBusinessLogicObject)block0).CoreObject, arguments.GetValue<int>("ProgramStatus_Path0_NetID"), arguments.GetValue<int>("ProgramStatus_Path0_UID")));
				}
				if (arguments.TryGetValue<IBlock>("ProgramStatus_Path1_Block", out var block1))
				{
					callPath.Push(new CallPathElement(((IBusinessLogicObject)block1).CoreObject, arguments.GetValue<int>("ProgramStatus_Path1_NetID"), arguments.GetValue<int>("ProgramStatus_Path1_UID")));
				}
				if (arguments.TryGetValue<IBlock>("ProgramStatus_Path2_Block", out var block2))
				{
					callPath.Push(new CallPathElement(((IBusinessLogicObject)block2).CoreObject, arguments.GetValue<int>("ProgramStatus_Path2_NetID"), arguments.GetValue<int>("ProgramStatus_Path2_UID")));
				}
				callPath.IsFullyQualified = true;
			}
			if (callPath.Count == 0)
			{
				return false;
			}
			ApplyTriggerCondition(StatusTriggerConditionType.CallPath, callPath, 0);
			return true;
		}

		/// <summary>
		/// Created once per connection. Install is skipped if the job already reports Installing,
		/// and listeners are told the condition changed.
		/// </summary>
		private void CreateConditionJob()
		{
			if (m_ConditionJob == null)
			{
				m_ConditionJob = Device.CreateJob(JobType.ConditionCompare);
				m_ConditionJob.JobResultAsync += ConditionJob_JobResultAsync;
				if ((m_ConditionJob.JobState & JobState.Installing) != JobState.Installing)
				{
					m_ConditionJob.Install();
				}
				OnConditionChanged();
			}
		}

		/// <summary>
		/// Detaches the result handler and forgets the job, then notifies listeners, so they see no
		/// condition job.
		/// </summary>
		private void RemoveConditionJob()
		{
			if (m_ConditionJob != null)
			{
				m_ConditionJob.JobResultAsync -= ConditionJob_JobResultAsync;
				m_ConditionJob = null;
				OnConditionChanged();
			}
		}

		private void LogNoStatusBecauseOnlineOfflineDifferent()
		{
			IFeedbackBuilder feedbackBuilder = new FeedbackBuilder().SetServiceId(BlockEditorFrameFeedback.ServiceId).SetMessageId(BlockEditorFrameFeedback.MessageIdNoStatusBecauseUnequal)
				.SetTitle(string.Empty)
				.SetDisplayStrategy(DisplayStrategy.SecondaryDisplay);
			IFeedback feedback = feedbackBuilder.Build();
			feedback.Log(m_WorkingContext);
		}

		/// <summary>
		/// Editors that do not expose BlockEditorLogicBase as a language service are skipped.
		/// </summary>
		private int GetNumberOfBlocksWithSleepingProgramStatus(ICoreObject target)
		{
			int count = 0;
			foreach (IEditor registeredEditor in m_EditorRegistry.GetRegisteredEditors())
			{
				if (registeredEditor.GetLanguageService(typeof(BlockEditorLogicBase)) is BlockEditorLogicBase blockEditorLogicBase)
				{
					ICoreAttributes coreAttributes = (ICoreAttributes)((IBusinessLogicObject)blockEditorLogicBase.CodeBlock).CoreObject.GetAttributeSet(typeof(ICoreAttributes));
					if (coreAttributes.Target == target && blockEditorLogicBase.OnlineManager.IsProgramStatusSuppressed)
					{
						count++;
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Checks run in order. A block marked for flush and a differing block both log the same
		/// message. Being offline sets the switch-on flag and connects, so OnGoneOnline starts the
		/// status later. An Equal compare state does not refuse the start.
		/// </summary>
		protected virtual bool CanStartProgramStatus()
		{
			ICodeBlock codeBlock = BlockEditorLogic.CodeBlock;
			if (codeBlock.FlushFlag)
			{
				LogNoStatusBecauseOnlineOfflineDifferent();
				return false;
			}
			if (!IsOnline)
			{
				SwitchStatusOnAfterOnlineOn.EnsureIsSet();
				GoOnline();
				return false;
			}
			bool isKnowHowProtected = ((IIECPLObject)codeBlock).IsKnowHowProtectionActive();
			if (isKnowHowProtected)
			{
				return false;
			}
			IDebugBlockInformation debugBlockInformation = codeBlock.DebugBlockInformation;
			if (debugBlockInformation != null && debugBlockInformation.IsEmpty)
			{
				return false;
			}
			IOnlineInterlock onlineInterlock = BlockEditorLogic.OnlineInterlock;
			if (onlineInterlock != null && !onlineInterlock.ProgramStatusCanBeStarted())
			{
				return false;
			}
			bool isStatusPossible = OnlineComparer?.StatusDetails.IsStatusPossible ?? false;
			if (!((IBlock)codeBlock).IsOnlineBlock() && !isStatusPossible)
			{
				LogNoStatusBecauseOnlineOfflineDifferent();
				return false;
			}
			return true;
		}

		/// <summary>
		/// The capacity flag is the negation of FillJob's result. Debug mode is switched on and the
		/// update request subscribed only if it was off. When called from StartProgramStatus, debug
		/// mode is already on, so this adds no second subscription.
		/// </summary>
		protected virtual void FillProgramStatusJob(IDebugWatchJob programStatusJob, out bool isAtFullCapacity)
		{
			isAtFullCapacity = false;
			if (MonitorValueDebugBlock != null)
			{
				if (!MonitorValueDebugBlock.DebugMode)
				{
					MonitorValueDebugBlock.DebugMode = true;
					MonitorValueDebugBlock.RequestJobUpdate += MonitorValueDebugBlock_RequestJobUpdate;
				}
				isAtFullCapacity = !MonitorValueDebugBlock.FillJob(programStatusJob, Rectangle.Empty, 0);
			}
		}

		/// <summary>
		/// Same as FillProgramStatusJob except the monitor block is cleaned up first, so the new
		/// job is filled from scratch.
		/// </summary>
		protected virtual void RefillProgramStatusJob(IDebugWatchJob programStatusJob, UpdateStatusRequest updateStatusRequest, out bool isAtFullCapacity)
		{
			isAtFullCapacity = false;
			if (MonitorValueDebugBlock != null)
			{
				MonitorValueDebugBlock.Cleanup();
				if (!MonitorValueDebugBlock.DebugMode)
				{
					MonitorValueDebugBlock.DebugMode = true;
					MonitorValueDebugBlock.RequestJobUpdate += MonitorValueDebugBlock_RequestJobUpdate;
				}
				isAtFullCapacity = !MonitorValueDebugBlock.FillJob(programStatusJob, Rectangle.Empty, 0);
			}
		}

		/// <summary>
		/// Returns null without a device or when the device's watch point job does not support
		/// watching. The job is bound to the code block and picks up the current cycle-time ignore
		/// setting before being wrapped for observation.
		/// </summary>
		private IObservableDebugWatchJob CreateStatusJob()
		{
			if (Device == null)
			{
				return null;
			}
			IDebugWatchJob debugWatchJob = Device.CreateJob(JobType.WatchPoint) as IDebugWatchJob;
			if (debugWatchJob == null)
			{
				return null;
			}
			debugWatchJob.SetCodeBlock(BlockEditorLogic.CodeBlock);
			debugWatchJob.IgnoreCycleTimeViolation = m_CycleTimeViolationIgnorer.UpdateAndGetIgnoreCycleTimeViolations();
			return m_ObservableDebugJobFactory.CreateObservableDebugWatchJob(debugWatchJob, BlockEditorLogic.CodeBlock);
		}

		/// <summary>
		/// Results from a job that has since been replaced are ignored through the sender check.
		/// </summary>
		private void ProgramStatusJob_JobResultAsync(object sender, JobResultArgs args)
		{
			if (sender != ProgramStatusJob)
			{
				return;
			}
			switch (args.Result)
			{
			case JobResult.InstallSuccessful:
				BlockEditorLogic.BlockEditorControlBase.UpdateToolbar();
				OnProgramStatusJobInstalled();
				break;
			case JobResult.InstallFailed:
				// An empty watched area only invokes the hook. Status is not stopped on this path.
				if (args.ErrorMessage != null && args.ErrorMessage.Id.ServiceId == "FeedbackBlocklogic" && args.ErrorMessage.Id.MessageId == "NT_BL_DEBUG_WATCHED_AREA_EMPTY")
				{
					OnProgramStatusJobEmptyError();
					break;
				}
				// Both watchdog aborts are reported as CycleTimeExceeded to the stopped event; any
				// other failure is reported as Executed.
				ProgramStatusChangedReason reason = ProgramStatusChangedReason.Executed;
				if (args.ErrorMessage != null && args.ErrorMessage.Id.ServiceId == "FeedbackBlocklogic" && (args.ErrorMessage.Id.MessageId == "BL_DEBUG_WATCHJOB_ABORTED_WATCHDOG" || args.ErrorMessage.Id.MessageId == "BL_DEBUG_WATCHJOB_ABORTED_WATCHDOG_DYN"))
				{
					reason = ProgramStatusChangedReason.CycleTimeExceeded;
				}
				if (ProgramStatusJob != null)
				{
					StopProgramStatus(reason);
				}
				// Insufficient resources: with no recently used editor, the error is shown. If
				// another editor was used more recently, its job is taken and status restarts
				// here. If this editor was the most recent, status simply stays stopped. Resetting
				// the guard keeps the retry from being skipped by StartProgramStatus's reentrancy
				// check.
				if (args.ErrorMessage != null && args.ErrorMessage.Id.ServiceId == "FeedbackBlocklogic" && args.ErrorMessage.Id.MessageId == "BL_DEBUG_INSUFFICIENT_RESOURCES")
				{
					IProgramStatusControl lastRecentlyUsedBlock = m_MonitorTracker.LastRecentlyUsedBlock;
					if (lastRecentlyUsedBlock == null)
					{
						BlockEditorLogic.DefaultFeedbackContext.FlushDelayed(args.ErrorMessage, DisplayStrategy.SecondaryDisplay);
					}
					else if (lastRecentlyUsedBlock != this)
					{
						lastRecentlyUsedBlock.StealProgramJob();
						m_StartProgramStatusIsExecuted.Reset();
						StartProgramStatus();
					}
				}
				else if (args.ErrorMessage != null && args.ErrorMessage.Id.ServiceId == "FeedbackBlocklogic" && (args.ErrorMessage.Id.MessageId == "BL_DEBUG_PERMISSION_REJECTED" || args.ErrorMessage.Id.MessageId == "BL_TR_COND"))
				{
					// The one retry without a trigger condition flips the flag first, so a second
					// rejection does not loop.
					if (AllowJobInstallWithoutTriggerCondition && !InstallJobWithoutTriggerCondition)
					{
						InstallJobWithoutTriggerCondition = true;
						m_StartProgramStatusIsExecuted.Reset();
						StartProgramStatus();
					}
				}
				else if (args.ErrorMessage != null && args.ErrorMessage.Id.ServiceId == "FeedbackBlocklogic" && args.ErrorMessage.Id.MessageId == "BL_DEBUG_WATCHJOB_ABORTED_WATCHDOG")
				{
					// Status restarts only if the ignorer decides the violation should be ignored.
					// Otherwise it stays stopped without a further message here.
					if (m_CycleTimeViolationIgnorer.ShouldMaxCycleTimeViolationBeIgnored())
					{
						StartProgramStatus();
					}
				}
				else if (args.ErrorMessage != null && args.ErrorMessage.Id.ServiceId == "FeedbackBlocklogic" && args.ErrorMessage.Id.MessageId == "BL_DEBUG_WATCHJOB_ABORTED_WATCHDOG_DYN")
				{
					if (m_CycleTimeViolationIgnorer.ShouldDynamicCycleTimeViolationBeIgnored())
					{
						StartProgramStatus();
					}
				}
				else
				{
					BlockEditorLogic.DefaultFeedbackContext.FlushDelayed(args.ErrorMessage, DisplayStrategy.SecondaryDisplay);
				}
				break;
			case JobResult.JobUpdate:
			{
				// A job update that reports changes redraws values; one without changes counts as
				// a transaction.
				ProgramStatusChange change = ((args.Changes > 0) ? ProgramStatusChange.UpdateChanged : ProgramStatusChange.UpdateTransaction);
				OnProgramStatusChanged(ProgramStatusJob, change, ProgramStatusChangedReason.Executed);
				break;
			}
			case JobResult.Cancelled:
			{
				// A cancelled job either clears the way for the pending restart action or, with
				// none pending, is dropped.
				Action action = Interlocked.Exchange(ref m_RestartAfterRemoveAction, null);
				if (action != null)
				{
					action();
				}
				else
				{
					SetProgramStatusJob(null);
				}
				break;
			}
			}
		}

		protected virtual void OnProgramStatusJobInstalled()
		{
		}

		protected virtual void OnProgramStatusJobEmptyError()
		{
		}

		public void ApplyArguments(NameObjectCollection arguments)
		{
			OnApplyArguments(arguments);
		}

		/// <summary>
		/// The call path is tried first, and the instance DB is tried only when no call path
		/// argument produced a path. Listeners are notified only if one of them applied.
		/// </summary>
		protected virtual void OnApplyArguments(NameObjectCollection arguments)
		{
			if (arguments != null && CanEditStatusTriggerCondition() && (TrySetCallPathFromArguments(arguments) || TrySetInstanceDBFromArguments(arguments)))
			{
				OnStatusTriggerChanged();
			}
		}

		/// <summary>
		/// Resumes status that another editor took away, once this editor's view is activated
		/// again.
		/// </summary>
		public virtual void OnViewFrameActivated()
		{
			if (!IsProgramStatusRunning && IsProgramStatusAvailable && IsProgramStatusSuppressed)
			{
				StartProgramStatus();
			}
		}

		/// <summary>
		/// Without a breakpoint service state there is nothing to check, so the method reports
		/// true.
		/// </summary>
		public virtual bool CheckBeforeProgramStatus()
		{
			if (BreakpointServiceState != null)
			{
				return BreakpointServiceState.CheckBeforeBlockStatus(m_WorkingContext);
			}
			return true;
		}

		/// <summary>
		/// Guarded against reentry. If the checks refuse, the private automatic flag lets a later
		/// compare-state change start status. An outdated saved call path drops the job and reports
		/// the block. Running flags, the monitor tracker and the toolbar are updated before
		/// Install, because job results handled afterwards require IsProgramStatusRunning.
		/// </summary>
		public virtual void StartProgramStatus()
		{
			if (m_StartProgramStatusIsExecuted)
			{
				return;
			}
			Device.DebugDevice.LegitimateConnection(JobType.WatchPoint, true);
			using (m_StartProgramStatusIsExecuted.EnsureIsSet())
			{
				if (!CanStartProgramStatus())
				{
					m_PrivateAutomaticProgramStatus = true;
					return;
				}
				IObservableDebugWatchJob observableDebugWatchJob = CreateStatusJob();
				if (observableDebugWatchJob != null)
				{
					SetProgramStatusJob(observableDebugWatchJob);
					if (!LoadSavedTrigger(out string triggername))
					{
						SetProgramStatusJob(null);
						ReportOutdatedTrigger(triggername);
						m_IsProgramStatusSuppressed = false;
						return;
					}
					bool cancel = false;
					OnProgramStatusStarting(ref cancel);
					if (cancel)
					{
						return;
					}
					BlockEditorLogic.CodeBlock.DebugBlockInformation.StartDebug();
					if (MonitorValueDebugBlock != null)
					{
						MonitorValueDebugBlock.DebugMode = true;
						MonitorValueDebugBlock.RequestJobUpdate += MonitorValueDebugBlock_RequestJobUpdate;
					}
					FillProgramStatusJob(ProgramStatusJob, out m_IsWatchJobWorkingAtFullCapacity);
					m_IsProgramStatusRunning = true;
					m_AutomaticProgramStatus = false;
					m_IsProgramStatusSuppressed = false;
					m_MonitorTracker.SignalMonitorActivated(this);
					m_EditorLogic.BlockEditorControlBase.UpdateToolbar();
					m_EditorLogic.BlockEditorControlBase.ActivateDebugTaskcard();
					IsGlobalMonitoringOn = true;
					OnProgramStatusStarted();
					ProgramStatusJob.Install();
				}
			}
		}

		/// <summary>
		/// Refuses with the outdated block's name when a stored call path element changed.
		/// Otherwise the saved condition is written to the trigger and listeners are notified.
		/// </summary>
		public virtual bool LoadSavedTrigger(out string triggername)
		{
			triggername = string.Empty;
			if (m_SavedTriggerCondition.IsOutdated(out triggername))
			{
				return false;
			}
			m_SavedTriggerCondition.Apply(StatusTrigger);
			OnStatusTriggerChanged();
			return true;
		}

		/// <summary>
		/// Nothing is reported for a null or empty name.
		/// </summary>
		public virtual void ReportOutdatedTrigger(string triggername)
		{
			if (triggername.IsNullOrEmpty())
			{
				return;
			}
			IFeedbackBuilder builder = new FeedbackBuilder().SetServiceId(BlockEditorFrameFeedback.ServiceId).SetTitle(new MultiLanguageString("Msg_CallPath_CallEnvironmentInvalid_Title", typeof(FeedbackResources))).SetMessageId(BlockEditorFrameFeedback.MessageIdCallPathEnvironmentInvalid);
			string[] arguments = new string[1] { triggername };
			IFeedbackBuilder feedbackBuilder = builder.SetArguments(arguments).SetDisplayStrategy(DisplayStrategy.SecondaryDisplay);
			IFeedback feedback = feedbackBuilder.Build();
			feedback.Log(m_WorkingContext);
		}

		/// <summary>
		/// Pending delayed and deferred restarts are dropped first so nothing revives status. Debug
		/// unit suppliers are cleaned up while the job is still set, because they receive it. The
		/// running, suppressed and capacity flags are then cleared.
		/// </summary>
		public virtual void StopProgramStatus(ProgramStatusChangedReason reason = ProgramStatusChangedReason.Executed)
		{
			if (m_DelayedRestartAction != null)
			{
				m_DelayedRestartAction.Dispose();
				m_DelayedRestartAction = null;
			}
			m_RestartAfterRemoveAction = null;
			OnProgramStatusStopping();
			if (ProgramStatusJob != null)
			{
				CleanUpDebugUnitSuppliers();
				SetProgramStatusJob(null);
				if (BlockEditorLogic.CodeBlock.DebugBlockInformation.IsPlusDebugBlockInformation)
				{
					BlockEditorLogic.CodeBlock.DebugBlockInformation.EndDebug();
				}
			}
			m_MonitorTracker.SignalMonitorEnded(this);
			m_IsProgramStatusRunning = false;
			m_IsProgramStatusSuppressed = false;
			m_IsWatchJobWorkingAtFullCapacity = false;
			m_EditorLogic.BlockEditorControlBase.UpdateToolbar();
			m_EditorLogic.BlockEditorControlBase.ActivateInstructionTaskcard();
			OnProgramStatusStopped(reason);
		}

		public virtual void RestartProgramStatus()
		{
			TriggerStatusRestart(StatusRestartMode.RestartImmediate, UpdateStatusRequest.AllElements());
		}

		/// <summary>
		/// Acts only while status is running with a job. Layout is suspended during the swap. If no
		/// new job can be created, status is stopped instead. The new job is refilled and installed
		/// in place of the old one.
		/// </summary>
		private void RestartProgramStatus(UpdateStatusRequest updateStatusRequest)
		{
			if (IsProgramStatusRunning && ProgramStatusJob != null)
			{
				BlockEditorLogic.BlockEditorControlBase.SuspendLayout();
				OnProgramStatusRestarting();
				CPURegisterDebugValues = null;
				IObservableDebugWatchJob observableDebugWatchJob = CreateStatusJob();
				if (observableDebugWatchJob == null)
				{
					StopProgramStatus();
					BlockEditorLogic.BlockEditorControlBase.ResumeLayout();
					return;
				}
				ProgramStatusJob.JobResultAsync -= ProgramStatusJob_JobResultAsync;
				SetProgramStatusJob(observableDebugWatchJob);
				RefillProgramStatusJob(observableDebugWatchJob, updateStatusRequest, out m_IsWatchJobWorkingAtFullCapacity);
				OnProgramStatusRestarted();
				ProgramStatusJob.Install();
				BlockEditorLogic.BlockEditorControlBase.ResumeLayout();
			}
		}

		protected virtual void OnProgramStatusStarting(ref bool cancel)
		{
		}

		protected virtual void OnProgramStatusStarted()
		{
			OnProgramStatusChanged(ProgramStatusJob, ProgramStatusChange.UpdateAll, ProgramStatusChangedReason.Executed);
			BlockEditorLogic.SetBlockPropertiesReadOnly(readOnly: true);
		}

		protected virtual void OnProgramStatusStopping()
		{
			if (MonitorValueDebugBlock != null)
			{
				MonitorValueDebugBlock.DebugMode = false;
				MonitorValueDebugBlock.RequestJobUpdate -= MonitorValueDebugBlock_RequestJobUpdate;
			}
			if (!BlockEditorControl.IsClosing)
			{
				CPURegisterDebugValues = null;
			}
		}

		protected virtual void OnProgramStatusStopped(ProgramStatusChangedReason reason)
		{
			OnProgramStatusChanged(ProgramStatusJob, ProgramStatusChange.Stopped, reason);
			BlockEditorLogic.SetBlockPropertiesReadOnly(readOnly: false);
		}

		/// <summary>
		/// The swap is atomic. The old job loses the result handler and is disposed, and the new
		/// job gets the handler and the current status trigger.
		/// </summary>
		private void SetProgramStatusJob(IObservableDebugWatchJob newJob)
		{
			IObservableDebugWatchJob observableDebugWatchJob = Interlocked.Exchange(ref m_ProgramStatusJob, newJob);
			if (observableDebugWatchJob != null)
			{
				observableDebugWatchJob.JobResultAsync -= ProgramStatusJob_JobResultAsync;
				observableDebugWatchJob.Dispose();
			}
			if (newJob != null)
			{
				newJob.JobResultAsync += ProgramStatusJob_JobResultAsync;
				newJob.Trigger = StatusTrigger;
			}
		}

		internal IWorkingContext GetViewWorkingContext(IBlock block)
		{
			return m_ViewWorkingContextProvider.GetViewWorkingContext(((IBusinessLogicObject)block).CoreObject);
		}

		/// <summary>
		/// Only job updates that report changes notify condition listeners.
		/// </summary>
		private void ConditionJob_JobResultAsync(object sender, JobResultArgs args)
		{
			bool hasChanges = args.Changes > 0 && args.Result == JobResult.JobUpdate;
			if (hasChanges)
			{
				OnConditionChanged();
			}
		}

		/// <summary>
		/// Re-invokes itself on the synchronizer's thread, so OnMarkStatesChanged always runs
		/// there.
		/// </summary>
		private void MarkJobHandling_MarkStatesChanged(object sender, MarkStatesEventArgs e)
		{
			if (ThreadSynchronizer.InvokeRequired)
			{
				Action<object, MarkStatesEventArgs> handler = MarkJobHandling_MarkStatesChanged;
				ThreadSynchronizer.Invoke(handler, new object[] { sender, e });
				return;
			}
			OnMarkStatesChanged(sender, e);
		}

		protected virtual void OnProgramStatusRestarting()
		{
			CleanUpDebugUnitSuppliers();
		}

		protected void CleanUpDebugUnitSuppliers()
		{
			IEnumerable<IDebugUnitSupplier> debugUnitSuppliers = GetDebugUnitSuppliers();
			foreach (IDebugUnitSupplier item in debugUnitSuppliers)
			{
				item.CleanUp(ProgramStatusJob);
			}
		}

		/// <summary>
		/// Compile units without debug information, and debug information without a supplier, are
		/// skipped.
		/// </summary>
		protected virtual IEnumerable<IDebugUnitSupplier> GetDebugUnitSuppliers()
		{
			return (from info in BlockEditorLogic.CodeBlock.CompileUnits.Select((ICompileUnit unit) => unit.DebugUnitInformation).ExcludeNull()
				select info.GetDebugUnitSupplier()).ExcludeNull();
		}

		protected virtual void OnProgramStatusRestarted()
		{
			OnProgramStatusChanged(ProgramStatusJob, ProgramStatusChange.Restarted, ProgramStatusChangedReason.Executed);
		}

		/// <summary>
		/// Suppressed is set after stopping because StopProgramStatus clears it.
		/// </summary>
		public virtual void StealProgramJob()
		{
			if (m_IsProgramStatusRunning)
			{
				StopProgramStatus();
				m_IsProgramStatusSuppressed = true;
			}
		}

		public void StatusSetChanged(UpdateStatusRequest updateStatusRequest)
		{
			OnStatusSetChanged(updateStatusRequest);
		}

		/// <summary>
		/// Ignored while status is not running. Adding or removing elements restarts at once, a
		/// full state change restarts after the delay, and other modes do nothing.
		/// </summary>
		protected virtual void OnStatusSetChanged(UpdateStatusRequest updateStatusRequest)
		{
			if (updateStatusRequest == null)
			{
				throw new ArgumentNullException("updateStatusRequest");
			}
			if (!IsProgramStatusRunning)
			{
				return;
			}
			switch (updateStatusRequest.Mode)
			{
			case UpdateStatusRequestMode.AddElement:
			case UpdateStatusRequestMode.RemoveElement:
				TriggerStatusRestart(StatusRestartMode.RestartImmediate, updateStatusRequest);
				break;
			case UpdateStatusRequestMode.FullStateChanged:
				TriggerStatusRestart(StatusRestartMode.RestartDelay, updateStatusRequest);
				break;
			}
		}

		/// <summary>
		/// Restarts only while the block is open, status is running and no start is in progress.
		/// The stop-then-start sequence reapplies the trigger through LoadSavedTrigger.
		/// </summary>
		public virtual void TriggerConditionChanged(UpdateStatusRequest updateStatusRequest)
		{
			if (!(BlockIsClosingOrDisposed() || !IsProgramStatusRunning) && !m_StartProgramStatusIsExecuted)
			{
				TriggerStatusRestart(StatusRestartMode.StartStopImmediate, updateStatusRequest);
			}
		}

		protected virtual IEnumerable<IBlock> GetOnlineDependencies()
		{
			yield return BlockEditorLogic.CodeBlock;
		}

		/// <summary>
		/// A connection change ends any suppression before the new state is applied.
		/// </summary>
		private void Device_ConnectionStateChanged(object sender, DeviceResultArgs args)
		{
			m_IsProgramStatusSuppressed = false;
			ApplyDeviceState(args.ConnectionState);
		}

		private void BreakpointService_BreakpointServiceStateChanged(object sender, EventArgs e)
		{
			UpdateToolbarAndSendChangedEvent();
		}

		/// <summary>
		/// Ignored without a comparer or while offline. When status becomes possible and a start is
		/// requested, both request flags are cleared and a start is scheduled after the current
		/// command. When status becomes impossible while running, a message is logged unless the
		/// states are Equal or an offline block caused it, and status is stopped.
		/// </summary>
		private void OnlineOfflineComparer_CompareStateChanged(object sender, OfflineOnlineStatusEventArgs e)
		{
			if (m_ObservedOnlineComparer == null)
			{
				return;
			}
			if (!IsOnline)
			{
				return;
			}
			bool isStatusPossible = e.StatusDetails.IsStatusPossible;
			if (isStatusPossible)
			{
				if (!IsProgramStatusRunning && !m_StatusDelayPending && (m_PrivateAutomaticProgramStatus || m_AutomaticProgramStatus))
				{
					m_AutomaticProgramStatus = false;
					m_PrivateAutomaticProgramStatus = false;
					ICommandProcessorTopMultiCommandEvents commandProcessor = m_EditorLogic.BlockEditorControlBase.CommandProcessor;
					if (commandProcessor != null && !m_StatusDelayPending)
					{
						DelayedCommandAction delayedAction = DelayedCommandAction.ExecuteAfterCommand((ICommandProcessor)commandProcessor, DelayedStartProgramStatus);
						m_StatusDelayPending = delayedAction.HasBeenDelayed;
					}
				}
			}
			else if (!isStatusPossible && IsProgramStatusRunning)
			{
				if (e.StatusDetails.CompareState != OnlineCompareState.Equal && !m_ProgramStatusJob.HasOfflineBlockRenderedStatusImpossible())
				{
					string name = BlockEditorLogic.CodeBlock.Name;
					IFeedback feedback = new FeedbackBuilder().SetServiceId("FeedbackBlocklogic").SetMessageId("BL_DEBUG_WATCHJOB_ABORTED_BLOCK").SetArguments(name)
						.SetDisplayStrategy(DisplayStrategy.MainDisplay)
						.Build();
					feedback.Log(BlockEditorLogic.DefaultFeedbackContext);
				}
				StopProgramStatus();
			}
			UpdateToolbarAndSendChangedEvent();
		}

		/// <summary>
		/// Runs only if the delay is still pending, and checks the comparer again before starting,
		/// since it may have changed while waiting.
		/// </summary>
		private void DelayedStartProgramStatus()
		{
			if (m_StatusDelayPending)
			{
				m_StatusDelayPending = false;
				IOfflineOnlineStatus observedOnlineComparer = ObservedOnlineComparer;
				if (observedOnlineComparer != null && observedOnlineComparer.StatusDetails.IsStatusPossible)
				{
					StartProgramStatus();
				}
			}
		}

		private void BreakpointService_BreakpointsCreatedEvent(IBreakPoint[] breakpoints)
		{
			if (breakpoints != null && breakpoints.Any(IsDefinedInBlock))
			{
				UpdateToolbarAndSendChangedEvent();
			}
		}

		/// <summary>
		/// Plain breakpoint changes and program-status changes are ignored. Other change types
		/// refresh only when a breakpoint lies in this block.
		/// </summary>
		private void BreakpointService_BreakpointsChangedEvent(IBreakPoint[] breakpoints, ChangeType changeType)
		{
			if (changeType != ChangeType.BreakpointsChanged && changeType != ChangeType.ProgramStatusChanged && breakpoints != null && breakpoints.Any(IsDefinedInBlock))
			{
				UpdateToolbarAndSendChangedEvent();
			}
		}

		private void BreakpointService_BreakpointsRemovedEvent(ObjectId[] objectIds)
		{
			if (objectIds != null && objectIds.Contains(GetCodeBlockId()))
			{
				UpdateToolbarAndSendChangedEvent();
			}
		}

		/// <summary>
		/// A breakpoint without an address or block never counts as in this block.
		/// </summary>
		private bool IsDefinedInBlock(IBreakPoint breakpoint)
		{
			ObjectId codeBlockId = GetCodeBlockId();
			ObjectId? breakpointBlockId = breakpoint.BreakPointAddress?.Block?.Id;
			if (!(breakpointBlockId.HasValue && breakpointBlockId.GetValueOrDefault() == codeBlockId))
			{
				return false;
			}
			return true;
		}

		private void BreakpointService_DeviceStateChangedEvent(Condition condition)
		{
			UpdateToolbarAndSendChangedEvent();
		}

		private void UpdateToolbarAndSendChangedEvent()
		{
			if (m_EditorLogic.BlockEditorControlBase != null)
			{
				m_EditorLogic.BlockEditorControlBase.UpdateToolbar();
				m_EditorLogic.BlockEditorControlBase.UpdateBreakpointControl();
			}
			if (StatusStateChanged != null)
			{
				StatusStateChanged(this, null);
			}
		}

		/// <summary>
		/// A timer firing after the editor began closing is ignored.
		/// </summary>
		private void RestartTimer_Elapsed()
		{
			if (!BlockIsClosingOrDisposed())
			{
				TriggerStatusRestart(StatusRestartMode.RestartImmediate, UpdateStatusRequest.AllElements());
			}
		}

		private AskUserToAllowTogglingFeedback CreateAskUserToAllowToggling()
		{
			return new AskUserToAllowTogglingFeedback(BlockEditorLogic.DefaultFeedbackContext, new OnlineManagerStopMonitoringAdapter(this));
		}
	}
}
