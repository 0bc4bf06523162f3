/*
 * Tracks whether a declaration's block is online and whether a snapshot is possible, and raises
 * change events for editors. Adding the first IsOnlineChanged handler seeds the state and
 * subscribes to the online service. Removing the last handler unsubscribes, drops the comparer and
 * disposes the debug device. On a Connected transition the class resolves the online controller
 * target and an offline/online comparer, and the comparer's status changes then drive IsOnline,
 * IsSnapshotPossible and RestartMonitorJob requests. Subscribing to IsSnapshotPossibleChanged
 * keeps this online tracking active, because it also subscribes to IsOnlineChanged.
 */
using System;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.SimpleAccess;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.BlockInterface.Online
{
  internal sealed class OnlineStateProvider : IOnlineStateProvider, IDataBlockOnline
  {
    private readonly IDeclaration m_Declaration;
    private ISplOnlineService m_OnlineService;
    private ICoreObject m_OnlineControllerTarget;
    private IDebugDevice m_DebugDevice;
    private IOfflineOnlineStatus m_OfflineOnlineStatus;

    /// <summary>
    /// Null means no comparer status has been evaluated yet, and OnOfflineOnlineStatusChanged
    /// treats a null previous value as a reason to restart the monitor job.
    /// </summary>
    private bool? m_OnlineOfflineDifferent;
    private bool m_IsOnline;
    private EventHandler m_IsOnlineChanged;
    private bool m_IsSnapshotPossible;
    private EventHandler m_IsSnapshotPossibleChanged;

    public OnlineStateProvider(IDeclaration decl)
    {
      if (decl == null) throw new ArgumentNullException(nameof(decl));

      m_Declaration = decl;
    }

    internal void SetIsOnline(bool state) => IsOnline = state;

    /// <summary>
    /// Resolved from the declaration's working context on first use and cached for the lifetime of
    /// the instance.
    /// </summary>
    private ISplOnlineService OnlineService
      => m_OnlineService ?? (m_OnlineService = WorkingContextExtensionFacade.Instance.GetCommonService<ISplOnlineService>(m_Declaration.WorkingContext));

    /// <summary>
    /// Cached after first use; removing the last IsOnlineChanged handler disposes and clears it, so
    /// a later access fetches a new device.
    /// </summary>
    private IDebugDevice DebugDevice
      => m_DebugDevice ?? (m_DebugDevice = WorkingContextExtensionFacade.Instance.GetCommonService<IDebugService>(m_Declaration.WorkingContext).GetDevice(m_Declaration.Target));

    /// <summary>
    /// Yields null once the declaration is no longer alive, so online-service queries then receive
    /// null.
    /// </summary>
    private ICoreObject CoreObject => m_Declaration.IsAlive ? m_Declaration.CoreObject : null;

    internal bool IsOnlineCoreObject => OnlineService.IsOnlineObject(CoreObject);

    #region IOnlineStateProvider

    public bool IsOnline
    {
      get
      {
        //TIA-203089: If a DB is created in S7-PLCSIM and does not contain declaration values, m_Declaration.HasOffsets is false -> exclude it from online view
        return m_IsOnline && m_Declaration.HasOffsets;
      }
      private set
      {
        if (m_IsOnline == value)
          return;

        m_IsOnline = value;

        m_IsOnlineChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Requires both the public IsOnline result and an Online connection state; reading DebugDevice
    /// here creates the device if none is cached.
    /// </summary>
    bool IDataBlockOnline.IsDebugDeviceOnline => IsOnline && DebugDevice.ConnectionState == ConnectionState.Online;

    public event EventHandler IsOnlineChanged
    {
      add
      {
        // For the first subscriber the fields are seeded directly, so no change event fires, and a
        // Connected transition is simulated if the service is already online, so the state is
        // computed without waiting for the next service event.
        if (m_IsOnlineChanged == null)
        {
          m_IsOnline = IsOnlineCoreObject;
          m_IsSnapshotPossible = false;

          OnlineService.OnlineStateChanged += OnOnlineStateChanged;

          if (OnlineService.IsOnline)
            OnOnlineStateChanged(this, new OnlineStateChangedEventArgs(OnlineStateTransition.Connected, null));
        }

        m_IsOnlineChanged += value;
      }
      remove
      {
        m_IsOnlineChanged -= value;

        // After the last handler is removed, the fields are cleared directly without raising
        // events, because no IsOnlineChanged observers remain.
        if (m_IsOnlineChanged == null)
        {
          m_IsOnline = false;
          m_IsSnapshotPossible = false;

          ResetOnlineState();

          OnlineService.OnlineStateChanged -= OnOnlineStateChanged;

          if (m_DebugDevice != null)
          {
            m_DebugDevice.Dispose();
            m_DebugDevice = null;
          }
        }
      }
    }

    public event EventHandler RestartMonitorJob;

    public bool IsSnapshotPossible
    {
      get
      {
        return m_IsSnapshotPossible && m_Declaration.HasOffsets;
      }
      private set
      {
        if (m_IsSnapshotPossible == value)
          return;

        m_IsSnapshotPossible = value;

        m_IsSnapshotPossibleChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    public event EventHandler IsSnapshotPossibleChanged
    {
      add
      {
        // The empty handler only keeps IsOnlineChanged subscribed, which in turn keeps the
        // online-service subscription alive while snapshot observers exist.
        if (m_IsSnapshotPossibleChanged == null)
          IsOnlineChanged += OnIsOnlineChanged;

        m_IsSnapshotPossibleChanged += value;
      }
      remove
      {
        m_IsSnapshotPossibleChanged -= value;

        if (m_IsSnapshotPossibleChanged == null)
          IsOnlineChanged -= OnIsOnlineChanged;
      }
    }

    private static void OnIsOnlineChanged(object sender, EventArgs e) { }

    #endregion

    #region IDataBlkOnlineState callback methods
    private void OnOnlineStateChanged(object sender, OnlineStateChangedEventArgs e)
    {
      if (e == null) return;

      // The branch is skipped while a controller target is already resolved, so repeated Connected
      // events do not attach a second comparer.
      if (e.StateTransition == OnlineStateTransition.Connected && m_OnlineControllerTarget == null)
      {
        if (IsOnlineCoreObject)
        {
          IsOnline = true;
          IsSnapshotPossible = false; // In-Proc scenario
          return;
        }

        // Any of the early returns below leaves the state unchanged and m_OnlineControllerTarget
        // null, so a later Connected event retries.
        if (!OnlineService.HasOnlinePartnerType(CoreObject))
          return;

        ICoreObject target = m_Declaration.Target;
        TargetOnlineState state = OnlineService.GetOnlineState(target);

        if (state != TargetOnlineState.Online)
          return;

        m_OnlineControllerTarget = OnlineService.GetOnlineObject(target);

        if (m_OnlineControllerTarget == null)
          return;

        //Get offline/online status
        var targetData = m_OnlineControllerTarget.GetAttributeSet<IOnlineTargetData>();
        // Reading the m_OnlineService field directly works here because the OnlineService property
        // above has already cached it.
        if (targetData.OnlineState == TargetOnlineState.Online || m_OnlineService.IsInCompareMode(CoreObject))
        {
          // ResetOnlineState must have cleared the previous comparer before a new one is attached.
          if (m_OfflineOnlineStatus != null)
            throw new InvalidOperationException("The field hosting the observed offline-online status must not contain an instance!");

          m_OfflineOnlineStatus = OfflineOnlineCompare.GetComparer(CoreObject);

          if (m_OfflineOnlineStatus != null)
          {
            m_OfflineOnlineStatus.StatusChanged += OnOfflineOnlineStatusChanged;
            //when DB is opened with editor already
            OnOfflineOnlineStatusChanged(null, null);
          }
        }
      }
      else if (e.StateTransition == OnlineStateTransition.Disconnecting || (OnlineService.IsOnlineDisconnected == true && e.StateTransition == OnlineStateTransition.Connected))
      {
        if (e.OnlineTarget == m_OnlineControllerTarget)
        {
          m_OnlineOfflineDifferent = false;
          IsOnline = false;
          IsSnapshotPossible = false;
          ResetOnlineState();
        }
      }
    }

    private void ResetOnlineState()
    {
      m_OnlineControllerTarget = null;

      if (m_OfflineOnlineStatus != null)
      {
        m_OfflineOnlineStatus.StatusChanged -= OnOfflineOnlineStatusChanged;
        m_OfflineOnlineStatus = null;
      }
    }

    private void OnOfflineOnlineStatusChanged(object sender, OfflineOnlineStatusEventArgs e)
    {
      // If no comparer is attached, for example after a reset, the handler falls back to offline
      // with no snapshot.
      if (m_OfflineOnlineStatus == null)
      {
        m_OnlineOfflineDifferent = false;
        IsOnline = false;
        IsSnapshotPossible = false;
        return;
      }

      if(!m_Declaration.IsAlive)
        return;

      var wasDifferentBefore = m_OnlineOfflineDifferent;

      // Direct calls pass null arguments, so the details are then read from the comparer itself.
      var statusDetails = e?.StatusDetails ?? m_OfflineOnlineStatus.StatusDetails;

      // A status with no comparison and no status possible is ignored, and the previous values are
      // kept.
      if (statusDetails.CompareState == OnlineCompareState.None && !statusDetails.IsStatusPossible)
        return;

      var isDifferent = !statusDetails.IsStatusPossible;
      m_OnlineOfflineDifferent = isDifferent;
      IsOnline = !isDifferent;
      IsSnapshotPossible = statusDetails.IsSnapshotPossible;

      // The monitor job is restarted on the first evaluation or when the status goes from
      // different to equal. For example, a previous true and IsStatusPossible true give
      // isDifferent false, so a restart is raised, while false followed by false raises nothing.
      if (wasDifferentBefore == null || (!isDifferent && wasDifferentBefore.Value))
      {
        // When the online offine status changes the online monitor must be
        // restarted! The block may change between monitor_on and monitor_off

        // Restarting job may change the m_OfflineOnlineStatus value!

        RestartMonitorJob?.Invoke(this, EventArgs.Empty);
      }
    }
    #endregion

    /// <summary>
    /// Raises IsOnlineChanged without changing any state, so subscribers re-read the current
    /// values.
    /// </summary>
    public void RefreshEditorToolbar() => m_IsOnlineChanged?.Invoke(this, EventArgs.Empty);

    /// <summary>
    /// Queries the core object's service directly, so it does not depend on the cached comparer;
    /// the result is null when the declaration is not alive.
    /// </summary>
    public IOfflineOnlineStatus GetOfflineOnlineStatus()
    {
      ICoreObject coreObject = m_Declaration.IsAlive ? m_Declaration.CoreObject : null;
      return coreObject?.GetService<IOfflineOnlineStatus>();
    }
  }
}
