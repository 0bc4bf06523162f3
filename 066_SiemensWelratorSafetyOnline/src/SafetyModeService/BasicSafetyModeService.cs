/*
 * Works out whether the safety mode of the connected controller is active, partly deactivated or
 * inactive, and reports each change through SafetyModeChangedEvent. Determination runs in two
 * stages that share a SafetyModeDeterminationData. The pre-check comes from a subclass and is
 * marshalled onto the synchronizer's thread. The post-check waits, compares each Ctrl1Idb's stored
 * MaxTimSfc with a fresh reading and derives the state from how many RTGs were not called.
 * m_SafetyModeHasChanged decides whether a new run starts, and m_SafetyModeInDetermination stops
 * runs from overlapping. Online and run-mode events mark the state stale, and going offline aborts
 * a running determination.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.CompatibilityTest;
using Siemens.Welrator.Safety.Interface.SafetyGlobalSettings;
using Siemens.Welrator.Safety.Model.FOM;

namespace Siemens.Welrator.Safety.Online.SafetyModeService
{
	internal abstract class BasicSafetyModeService :
#pragma warning disable 1591
		ISafetyModeService
#pragma warning restore 1591
	{
		/// <summary>
		/// Wraps PostCheckSafetyModeSync so PostDetermineSafetyMode can hand it to
		/// TrySyncInvokeWithValue when the synchronizer requires invoking.
		/// </summary>
		private delegate void PostCheckSafetyModeDelegate(SafetyModeDeterminationData preCheckSafetyModeDeterminationData);

		/// <summary>
		/// Wraps PreCheckSafetyModeSync so PreDetermineSafetyMode can run it through
		/// m_Synchronizer.Invoke and cast the returned object back.
		/// </summary>
		private delegate SafetyModeDeterminationData PreCheckSafetyModeDelegate();

		protected delegate List<IFOnlineCtrl1Idb> ReturnListDelegate(AttributesFilter attributesFilter);

		/// <summary>
		/// Handed to every SafetyModeDeterminationData built in PredetermineCpuState; AbortThread
		/// signals it right after raising m_IsThreadAbort.
		/// </summary>
		private readonly System.Threading.AutoResetEvent m_AutoResetEvent;

		private readonly IOnlineEventProvider m_OnlineEventProvider;

		private readonly IRuntimegroupLogic m_RunTimeGroupLogic;

		protected readonly ISynchronizeInvoke m_Synchronizer;

		protected readonly IFailsafeOnlineService m_FailsafeOnlineService;

		protected const string FeedbackServiceId = "SafetyModeService";

		protected const int TestModeFirstSetting = 4488;

		protected const int DefaultInitialCycleTime = 250;

		/// <summary>
		/// Volatile because the worker thread writes it while caller threads read it to decide
		/// whether a run is already in progress.
		/// </summary>
		protected volatile bool m_SafetyModeInDetermination;

		protected bool m_IsThreadAbort;

		/// <summary>
		/// Set at construction, by AbortThread and by the event types listed in
		/// OnSafetyModeChanged; cleared only when PostCheckSafetyModeSync records a state that
		/// differs from the current one, so an unchanged result leaves it set and the next async
		/// call starts another run.
		/// </summary>
		protected bool m_SafetyModeHasChanged;

		protected SafetyModeState m_CurrentSafetyModeState;

		protected ISafetyModeDeactivationService m_DeactivationService;

		private System.Action m_PostAction;

		/// <summary>
		/// Reset to null while a post-determination waits, then replaced by the RTG numbers found
		/// not called; the public NotCalledRtgNumbers exposes this same list.
		/// </summary>
		private List<int> m_CurrentNotCalledRtgNumbers;

		private bool m_IsDisposed;

		/// <summary>
		/// Zero means not yet known; TryGetMaxTimeOut fills it once and keeps it afterwards.
		/// </summary>
		private int m_MaxTimeOutForDeactivation;

		private Thread m_DetermineSafetyModeThreadAsync;

		protected IFailsafeObjectFactory FailsafeObjectFactory
		{
			get;
		}

		protected IFailsafePasswordDialog FailsafePasswordDialog
		{
			get;
		}

		public List<int> NotCalledRtgNumbers => m_CurrentNotCalledRtgNumbers;

		protected IFeedbackService FeedbackService
		{
			get;
		}

		protected ISafetyGlobalSettings SafetyGlobalSettings
		{
			get;
		}

		/// <summary>
		/// Yields null once the offline target is being deleted or is deleted, so callers must
		/// handle a missing offline CPU.
		/// </summary>
		protected ICoreObject OfflineCpu
		{
			get
			{
				ICoreObject offlineControllerTarget = m_FailsafeOnlineService.FailsafeConnection.OfflineControllerTarget;
				if (offlineControllerTarget != null && !offlineControllerTarget.IsDeleting && !offlineControllerTarget.IsDeleted)
				{
					return offlineControllerTarget;
				}
				return null;
			}
		}

		protected IUnspecificOnlineCpu OnlineCpu => FailsafeObjectFactory.Create<IUnspecificOnlineCpu>(m_FailsafeOnlineService.FailsafeConnection.OnlineControllerTarget);

		protected bool HasOnlineEventProvider => m_OnlineEventProvider != null;

		protected IOnlineEventProvider OnlineEventProvider
		{
			get
			{
				if (m_OnlineEventProvider == null)
				{
					throw new InvalidOperationException("This SafetyMode has no OnlineEventProvider. Please ask HasOnlineEventProvider!");
				}
				return m_OnlineEventProvider;
			}
		}

		public virtual bool IsDeactivatedSafetyModeTimerActive => false;

		public event EventHandler<SafetyModeEventArgs> SafetyModeChangedEvent;

		public bool CanDeactivate() => CanDeactivate(out bool _);

		/// <summary>
		/// message is true exactly when safety modifications are not possible; a false result with
		/// message false comes from the deactivation service refusing.
		/// </summary>
		public bool CanDeactivate(out bool message)
		{
			message = !SafetyGlobalSettings.SafetyModificationsPossible;
			if (SafetyGlobalSettings.SafetyModificationsPossible)
			{
				return m_DeactivationService.CanDeactivate();
			}
			return false;
		}

		/// <summary>
		/// Runs the pre-check and the post-check on the calling thread, ignoring
		/// m_SafetyModeHasChanged, and blocks until the state is stored.
		/// </summary>
		public SafetyModeState GetSafetyModeStateSync()
		{
			DetermineSafetyMode();
			return m_CurrentSafetyModeState;
		}

		/// <summary>
		/// Returns at once; when a run starts, the caller gets InDetermination and the final state
		/// arrives later through SafetyModeChangedEvent. While a run is active, or when nothing is
		/// stale and forceUpdate is false, the stored state is returned unchanged.
		/// </summary>
		public SafetyModeState GetSafetyModeStateAsync(bool forceUpdate = false)
		{
			if (m_DetermineSafetyModeThreadAsync == null || !m_SafetyModeInDetermination)
			{
				if (m_SafetyModeHasChanged | forceUpdate)
				{
					m_SafetyModeInDetermination = true;
					m_CurrentSafetyModeState = SafetyModeState.InDetermination;
					m_DetermineSafetyModeThreadAsync = new Thread(DetermineSafetyMode)
					{
						IsBackground = true
					};
					m_DetermineSafetyModeThreadAsync.Start();
				}
			}
			return m_CurrentSafetyModeState;
		}

		/// <summary>
		/// Runs only the pre-check now and stores the post-check in m_PostAction, so it must be
		/// followed by GetSafetyModeStatePostAction; the post action is a no-op until a pre-action
		/// has stored one.
		/// </summary>
		public SafetyModeState GetSafetyModeStatePreAction()
		{
			if (m_DetermineSafetyModeThreadAsync == null || !m_SafetyModeInDetermination)
			{
				if (m_SafetyModeHasChanged)
				{
					m_SafetyModeInDetermination = true;
					m_CurrentSafetyModeState = SafetyModeState.InDetermination;
					SafetyModeDeterminationData data = PreCheckSafetyModeSync();
					// The closure captures this call's data, so the later post-check works on the
					// pre-check result taken here.
					m_PostAction = delegate
					{
						OptionalPost(data);
					};
				}
			}
			return m_CurrentSafetyModeState;
		}

		public void GetSafetyModeStatePostAction()
		{
			m_PostAction?.Invoke();
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// connection and onlineEventProvider are not checked; a null provider just disables event
		/// subscription. m_FailsafeOnlineService must be assigned before RegisterCommonOnlineEvents
		/// because OfflineCpu reads its connection.
		/// </summary>
		protected BasicSafetyModeService(IFailsafeObjectFactory failsafeObjectFactory, ISynchronizeInvoke synchronizeInvoke, IFOnlineDlc fOnlineDlc, IRuntimegroupLogic runtimegroupLogic, IFailsafePasswordDialog failsafePasswordDialog, IFeedbackService feedbackService, IFailsafeConnection connection, IOnlineEventProvider onlineEventProvider, ISafetyGlobalSettings safetyGlobalSettings, ISafetyModeDeactivationService deactivationService)
		{
			if (fOnlineDlc == null)
			{
				throw new ArgumentNullException("fOnlineDlc");
			}
			FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException("failsafeObjectFactory");
			FailsafePasswordDialog = failsafePasswordDialog ?? throw new ArgumentNullException("failsafePasswordDialog");
			SafetyGlobalSettings = safetyGlobalSettings ?? throw new ArgumentNullException("safetyGlobalSettings");
			m_CurrentSafetyModeState = SafetyModeState.Undetermined;
			m_SafetyModeHasChanged = true;
			m_IsThreadAbort = false;
			m_SafetyModeInDetermination = false;
			m_AutoResetEvent = new System.Threading.AutoResetEvent(initialState: false);
			m_MaxTimeOutForDeactivation = 0;
			m_Synchronizer = synchronizeInvoke ?? throw new ArgumentNullException("synchronizeInvoke");
			m_RunTimeGroupLogic = runtimegroupLogic ?? throw new ArgumentNullException("runtimegroupLogic");
			FeedbackService = feedbackService ?? throw new ArgumentNullException("feedbackService");
			m_DeactivationService = deactivationService ?? throw new ArgumentNullException("deactivationService");
			m_OnlineEventProvider = onlineEventProvider;
			m_FailsafeOnlineService = fOnlineDlc.GetOrCreateFailsafeOnlineService(connection);
			RegisterCommonOnlineEvents();
		}

		/// <summary>
		/// Checks in order that the PLC is online, has an active supported F-PLC and is in run; the
		/// first failing check fixes the state, and passing all three leaves the state as the data
		/// object initialised it.
		/// </summary>
		protected SafetyModeDeterminationData PredetermineCpuState()
		{
			SafetyModeDeterminationData safetyModeDeterminationData = new SafetyModeDeterminationData(m_AutoResetEvent);
			if (!IsPlcOnline())
			{
				safetyModeDeterminationData.SafetyModeState = SafetyModeState.Undefined;
				return safetyModeDeterminationData;
			}
			if (!IsActiveFPlc())
			{
				safetyModeDeterminationData.SafetyModeState = SafetyModeState.OnlineDevicesHaveNoSafetyProgram;
				return safetyModeDeterminationData;
			}
			if (!m_FailsafeOnlineService.IsCpuInRun())
			{
				safetyModeDeterminationData.SafetyModeState = SafetyModeState.CpuNotRunning;
				return safetyModeDeterminationData;
			}
			return safetyModeDeterminationData;
		}

		protected void NotifySafetyModeDeactivated()
		{
			CreateFeedback("S7F_DEACT_SAFETYMODE_SUCCESSFUL");
			OnSafetyModeChanged(SafetyModeEventType.AllRtgsInactive);
		}

		/// <summary>
		/// False for exactly the three early-exit states PredetermineCpuState can set, since those
		/// states are already final without reading the RTGs.
		/// </summary>
		protected bool IsPostDetermineNecessary(SafetyModeDeterminationData safetyModeDeterminationData)
		{
			if (safetyModeDeterminationData.SafetyModeState != SafetyModeState.Undefined && safetyModeDeterminationData.SafetyModeState != SafetyModeState.OnlineDevicesHaveNoSafetyProgram)
			{
				return safetyModeDeterminationData.SafetyModeState != SafetyModeState.CpuNotRunning;
			}
			return false;
		}

		/// <summary>
		/// When both CPUs are available, the online CPU's target family overwrites the offline
		/// value. A result of 0, or no CPU at all, returns false and leaves the cache empty, so the
		/// lookup is retried on the next call.
		/// </summary>
		protected bool TryGetMaxTimeOut(out int maxTimeOut)
		{
			if (m_MaxTimeOutForDeactivation == 0)
			{
				if (OfflineCpu != null)
				{
					string targetFamily = FailsafeObjectFactory.Create<IFCpu>(OfflineCpu).TypeInformation.TargetFamily;
					m_MaxTimeOutForDeactivation = m_RunTimeGroupLogic.GetMaximumRuntimegroupCycletime(targetFamily);
				}
				if (OnlineCpu != null)
				{
					string targetFamily2 = OnlineCpu.TypeInformation.TargetFamily;
					m_MaxTimeOutForDeactivation = m_RunTimeGroupLogic.GetMaximumRuntimegroupCycletime(targetFamily2);
				}
			}
			maxTimeOut = m_MaxTimeOutForDeactivation;
			return m_MaxTimeOutForDeactivation != 0;
		}

		protected void CloseTemporaryOnlineConnections()
		{
			m_FailsafeOnlineService.CloseTemporaryConnections();
		}

		/// <summary>
		/// Raises the abort flag and signals the event so a waiting post-check can return early,
		/// waits up to 2000 ms for the worker, then aborts it. Even when no run was active, it
		/// marks the state stale and raises ClearInactiveStateInformation.
		/// </summary>
		protected void AbortThread()
		{
			if (m_SafetyModeInDetermination)
			{
				m_IsThreadAbort = true;
				m_AutoResetEvent.Set();
				if (m_DetermineSafetyModeThreadAsync != null && !m_DetermineSafetyModeThreadAsync.Join(2000))
				{
					m_DetermineSafetyModeThreadAsync.Abort();
				}
				m_IsThreadAbort = false;
			}
			m_SafetyModeHasChanged = true;
			m_SafetyModeInDetermination = false;
			OnSafetyModeChanged(SafetyModeEventType.ClearInactiveStateInformation);
		}

		/// <summary>
		/// Aborting before reporting keeps a determination started against the lost connection from
		/// publishing a result; OnlineConnectionChanged then marks the state stale.
		/// </summary>
		protected void CallbackOnlineStateChangedHighPriority(OnlineState onlineState, ICoreObject onlineTarget)
		{
			if (onlineState == OnlineState.Offline)
			{
				AbortThread();
			}
			OnSafetyModeChanged(SafetyModeEventType.OnlineConnectionChanged);
		}

		/// <summary>
		/// OnlineStateChanged is not among the types that mark the state stale, so this only
		/// notifies subscribers.
		/// </summary>
		protected void CallbackOnlineStateChangedLowPriority(OnlineState onlineState, ICoreObject onlineTarget)
		{
			OnSafetyModeChanged(SafetyModeEventType.OnlineStateChanged);
		}

		protected void CreateFeedbackForMissingSafetyModeModificationPermission()
		{
			// Shown as a message box, whereas CreateFeedback writes to the status line.
			FeedbackService.DefaultContext.Log("FeedbackSafetyTia", "NoPermissionToModifySaftyProgram", DisplayStrategy.MessageBox, null);
		}

		protected void CreateFeedback(string textInfo)
		{
			FeedbackService.DefaultContext.Log("SafetyModeService", textInfo, DisplayStrategy.Status, new MessageCellParameters(null, string.Empty));
		}

		protected void CreateFeedbackForDeactivationNotPossible(bool useNoPermissionOutputText)
		{
			if (useNoPermissionOutputText)
			{
				CreateFeedbackForMissingSafetyModeModificationPermission();
			}
			else
			{
				CreateFeedback("S7F_ERR_DEACT_SAFETYMODE_NOTALLOWED");
			}
		}

		protected bool DoOnlinePasswordCheck()
		{
			return ShowPasswordDialog();
		}

		protected bool HasRegisteredClients()
		{
			return this.SafetyModeChangedEvent != null;
		}

		/// <summary>
		/// Only the five listed event types force a new determination; every event is forwarded
		/// with safetyModeCanBeDisabled false.
		/// </summary>
		protected void OnSafetyModeChanged(SafetyModeEventType eventType)
		{
			if (eventType == SafetyModeEventType.AllRtgsInactive || eventType == SafetyModeEventType.StateChangedToDeactivated || eventType == SafetyModeEventType.OperationModeChanged || eventType == SafetyModeEventType.OnlineConnectionChanged || eventType == SafetyModeEventType.UndefinedError)
			{
				m_SafetyModeHasChanged = true;
			}
			OnSafetyModeChanged(eventType, safetyModeCanBeDisabled: false);
		}

		public abstract SafetyModeState DeactivateSafetyModeState();

		public abstract bool RestartDeactivatedSafetyModeTimer();

		public abstract void SetSafetyModeCanBeDisabled(ICoreObject controller, bool value);

		protected abstract bool GetSafetyModeCanBeDisabled();

		public abstract bool TryGetDeactivatedSafetyModeTimeout(out int remainingTimeMs);

		protected abstract bool CompareMaxTims(long maxTimSfcOfRtg, long maxTimSfc);

		protected abstract object TrySyncInvokeWithValue(Delegate method, object[] args);

		protected abstract long DetermineMaxDiffAndStoreMaxTimSfc(IEnumerable<IFOnlineCtrl1Idb> ctrl1Idbs, Dictionary<string, long> maxTimSfcOfRtg);

		protected abstract SafetyModeDeterminationData PreCheckSafetyModeSync();

		protected abstract void OnDispose();

		/// <summary>
		/// Subscriptions are keyed by OfflineCpu as it is at construction;
		/// UnregisterCommonOnlineEvents passes OfflineCpu again to remove them.
		/// </summary>
		private void RegisterCommonOnlineEvents()
		{
			if (HasOnlineEventProvider)
			{
				OnlineEventProvider.SubscribeOnlineStateChangedEvent(OfflineCpu, CallbackOnlineStateChangedHighPriority, OnlineEventPriority.OperationResult);
				OnlineEventProvider.SubscribeOnlineStateChangedEvent(OfflineCpu, CallbackOnlineStateChangedLowPriority, OnlineEventPriority.Undefined);
				OnlineEventProvider.SubscribeOperationModeChangedEvent(OfflineCpu, CallbackOperationModeChanged);
				OnlineEventProvider.SubscribeMultiESChangeEvent(OfflineCpu, CallbackMultiEsChanged);
			}
		}

		private void UnregisterCommonOnlineEvents()
		{
			if (HasOnlineEventProvider)
			{
				OnlineEventProvider.UnsubscribeOnlineStateChangedEvent(OfflineCpu, CallbackOnlineStateChangedHighPriority);
				OnlineEventProvider.UnsubscribeOnlineStateChangedEvent(OfflineCpu, CallbackOnlineStateChangedLowPriority);
				OnlineEventProvider.UnsubscribeOperationModeChangedEvent(OfflineCpu, CallbackOperationModeChanged);
				OnlineEventProvider.UnSubscribeMultiESChangeEvent(OfflineCpu, CallbackMultiEsChanged);
			}
		}

		/// <summary>
		/// Unsubscribes before aborting so no callback can start or abort work during teardown; the
		/// event is disposed last because AbortThread still signals it.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (disposing && !m_IsDisposed)
			{
				OnDispose();
				UnregisterCommonOnlineEvents();
				AbortThread();
				m_AutoResetEvent.Dispose();
				m_IsDisposed = true;
			}
		}

		private bool ShowPasswordDialog()
		{
			return m_FailsafeOnlineService.RequestSafetyPlcAuthorization();
		}

		private void CallbackOperationModeChanged()
		{
			OnSafetyModeChanged(SafetyModeEventType.OperationModeChanged);
		}

		/// <summary>
		/// OnlineValueChanged is a flag set, so only the Runmode bit is tested and other bits in
		/// the same change are ignored.
		/// </summary>
		private void CallbackMultiEsChanged(OnlineValueChanged valueChange)
		{
			if ((valueChange & OnlineValueChanged.Runmode) == OnlineValueChanged.Runmode)
			{
				OnSafetyModeChanged(SafetyModeEventType.OperationModeChanged);
			}
		}

		/// <summary>
		/// An FOnlineException is treated as having no active F-PLC, which PredetermineCpuState
		/// reports as OnlineDevicesHaveNoSafetyProgram.
		/// </summary>
		private bool IsActiveFPlc()
		{
			try
			{
				return m_FailsafeOnlineService.HasActiveSupportedFPlc(useCacheIfPossible: true);
			}
			catch (FOnlineException)
			{
			}
			return false;
		}

		private bool IsPlcOnline()
		{
			if (m_FailsafeOnlineService != null)
			{
				return m_FailsafeOnlineService.IsAssociatedPlcOnline;
			}
			return false;
		}

		/// <summary>
		/// When TryWaitIfTimewithinBoundary(500) returns true, the post-check runs on the calling
		/// thread; otherwise it moves to a background thread, and its result arrives through the
		/// event.
		/// </summary>
		private void OptionalPost(SafetyModeDeterminationData data)
		{
			if (data.TryWaitIfTimewithinBoundary(500))
			{
				PostDetermineSafetyMode(data);
			}
			else
			{
				m_DetermineSafetyModeThreadAsync = new Thread(PostDetermineSafetyMode)
				{
					IsBackground = true
				};
				m_DetermineSafetyModeThreadAsync.Start(data);
			}
		}

		private void DetermineSafetyMode()
		{
			PostDetermineSafetyMode(PreDetermineSafetyMode());
		}

		private SafetyModeDeterminationData PreDetermineSafetyMode()
		{
			if (m_Synchronizer.InvokeRequired)
			{
				return (SafetyModeDeterminationData)m_Synchronizer.Invoke(new PreCheckSafetyModeDelegate(PreCheckSafetyModeSync), null);
			}
			return PreCheckSafetyModeSync();
		}

		/// <summary>
		/// Takes object so it can serve as a ParameterizedThreadStart. The abort flag is checked
		/// both before and after the wait, because AbortThread can fire during either phase.
		/// </summary>
		private void PostDetermineSafetyMode(object safetyModeDtoParameter)
		{
			m_SafetyModeInDetermination = true;
			SafetyModeDeterminationData safetyModeDeterminationData = (SafetyModeDeterminationData)safetyModeDtoParameter;
			if (m_IsThreadAbort)
			{
				m_SafetyModeInDetermination = false;
				return;
			}
			if (safetyModeDeterminationData.PostdeterminationNeccessary)
			{
				m_CurrentNotCalledRtgNumbers = null;
				safetyModeDeterminationData.Wait();
				if (m_IsThreadAbort)
				{
					m_SafetyModeInDetermination = false;
					return;
				}
			}
			if (m_Synchronizer.InvokeRequired)
			{
				TrySyncInvokeWithValue(new PostCheckSafetyModeDelegate(PostCheckSafetyModeSync), new object[1]
				{
					safetyModeDeterminationData
				});
			}
			else
			{
				PostCheckSafetyModeSync(safetyModeDeterminationData);
			}
			m_SafetyModeInDetermination = false;
		}

		/// <summary>
		/// Any FOnlineException from reading the blocks yields Undetermined, and temporary
		/// connections are closed either way. Subscribers hear only of real state changes, and
		/// safetyModeCanBeDisabled is queried only when the mode is active with at least one
		/// Ctrl1Idb.
		/// </summary>
		private void PostCheckSafetyModeSync(SafetyModeDeterminationData safetyModeDeterminationData)
		{
			if (safetyModeDeterminationData.PostdeterminationNeccessary)
			{
				try
				{
					safetyModeDeterminationData.NotCalledRtgNumbers = CheckIfRtgsAreRunning(safetyModeDeterminationData.Ctrl1Idbs, safetyModeDeterminationData.MaxTimSfcOfRtg);
					safetyModeDeterminationData.SafetyModeState = DetermineState(safetyModeDeterminationData.NotCalledRtgNumbers, safetyModeDeterminationData.Ctrl1Idbs.Count);
					m_CurrentNotCalledRtgNumbers = safetyModeDeterminationData.NotCalledRtgNumbers;
				}
				catch (FOnlineException)
				{
					safetyModeDeterminationData.SafetyModeState = SafetyModeState.Undetermined;
				}
				finally
				{
					CloseTemporaryOnlineConnections();
				}
			}
			if (m_CurrentSafetyModeState != safetyModeDeterminationData.SafetyModeState)
			{
				m_CurrentSafetyModeState = safetyModeDeterminationData.SafetyModeState;
				if (HasRegisteredClients())
				{
					bool safetyModeCanBeDisabled = false;
					try
					{
						if (safetyModeDeterminationData.SafetyModeState == SafetyModeState.SafetyModeIsActive && safetyModeDeterminationData.Ctrl1Idbs.Count > 0)
						{
							safetyModeCanBeDisabled = GetSafetyModeCanBeDisabled();
						}
					}
					catch (FOnlineException)
					{
						safetyModeDeterminationData.SafetyModeState = SafetyModeState.Undetermined;
					}
					finally
					{
						CloseTemporaryOnlineConnections();
					}
					OnSafetyModeChanged(SafetyModeEventType.StateChangedReported, safetyModeCanBeDisabled);
				}
				m_SafetyModeHasChanged = false;
			}
		}

		/// <summary>
		/// A block counts as not called only when its name has a stored MaxTimSfc and
		/// CompareMaxTims accepts the pair; unnamed or unknown blocks are skipped. After an abort
		/// the remaining items are skipped, so a partial list is returned.
		/// </summary>
		private List<int> CheckIfRtgsAreRunning(IEnumerable<IFOnlineCtrl1Idb> ctrl1Idbs, Dictionary<string, long> maxTimSfcOfRtg)
		{
			List<int> rtgNumbers = new List<int>();
			foreach (IFOnlineCtrl1Idb item in ctrl1Idbs)
			{
				if (!m_IsThreadAbort)
				{
					string name = item.Name;
					if (!string.IsNullOrEmpty(name) && maxTimSfcOfRtg.ContainsKey(name) && CompareMaxTims(maxTimSfcOfRtg[name], item.MaxTimSfc))
					{
						rtgNumbers.Add(GetRtgNumber(item));
					}
				}
			}
			return rtgNumbers;
		}

		/// <summary>
		/// Strips a prefix the length of FALG, or of FRTG for family Safety11, from the Producer
		/// name and parses the rest as hex. Only the prefix length is used, not its text: FRTG1A
		/// gives 1A, which is 26. An empty name or family, or text that does not parse, gives 0.
		/// </summary>
		private int GetRtgNumber(IFOnlineCtrl1Idb onlineCtrl1Idb)
		{
			string rtgName = GetRtgName(onlineCtrl1Idb);
			string prefix = "FALG";
			string family = onlineCtrl1Idb.Family;
			if (!string.IsNullOrEmpty(rtgName) && !string.IsNullOrEmpty(family))
			{
				if (family.Equals("Safety11", StringComparison.InvariantCultureIgnoreCase))
				{
					prefix = "FRTG";
				}
				if (!int.TryParse(rtgName.Substring(prefix.Length), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out int result))
				{
					return 0;
				}
				return result;
			}
			return 0;
		}

		private string GetRtgName(IFOnlineCtrl1Idb onlineCtrl1Idb)
		{
			return onlineCtrl1Idb.Producer;
		}

		/// <summary>
		/// For example, with 3 Ctrl1Idbs and 1 not called, the result is
		/// PartialDeactivationInProcess; with 3 of 3 it is SafetyModeIsInactive. An empty list
		/// means active, even when there are no blocks.
		/// </summary>
		private SafetyModeState DetermineState(List<int> notCalledRtgNumbers, int numberOfRtgs)
		{
			if (notCalledRtgNumbers.Count == 0)
			{
				return SafetyModeState.SafetyModeIsActive;
			}
			if (notCalledRtgNumbers.Count != numberOfRtgs)
			{
				return SafetyModeState.PartialDeactivationInProcess;
			}
			return SafetyModeState.SafetyModeIsInactive;
		}

		private void OnSafetyModeChanged(SafetyModeEventType eventType, bool safetyModeCanBeDisabled)
		{
			if (HasRegisteredClients())
			{
				// Always carries the stored m_CurrentSafetyModeState, so the state must be updated
				// before this is raised.
				SafetyModeEventArgs e = new SafetyModeEventArgs(eventType, m_CurrentSafetyModeState, safetyModeCanBeDisabled);
				this.SafetyModeChangedEvent(this, e);
			}
		}
	}
}
