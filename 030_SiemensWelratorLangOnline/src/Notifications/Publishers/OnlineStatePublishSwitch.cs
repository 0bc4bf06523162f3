/*
 * Tracks whether one online target is online and runs On or Off handlers when that changes. It
 * subscribes itself to the target's state notifications in the constructor, and OnNotify sets IsOn
 * before raising the matching handlers. A handler added while the switch is already in its state
 * is called at once, so late subscribers still learn the current state. Dispose unsubscribes and
 * leaves IsOn false without raising Off.
 */
using System;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.Notifications.NotificationTypes;
using OnlineStateTransition = Siemens.Automation.DomainServices.OnlineStateTransition;

namespace Siemens.Welrator.Lang.Online.Notifications.Publishers
{
  internal class OnlineStatePublishSwitch : IPublishSwitch, INotificationConsumer<OnlineTargetOnlineStateNotification>, IDisposable
  {
    private readonly ISwControllerTarget m_onlineTarget;
    private readonly IOnlineNotificationRegistryService m_notificationRegistryService;

    private Action m_on;
    public event Action On
    {
      add
      {
        // Null handlers are ignored rather than stored.
        if (value == null) return;
        m_on += value;
        // Only the new handler is called with the current state: adding to On while IsOn is true
        // calls that one handler, not the others.
        if (IsOn)
          value();
      }
      remove { m_on -= value; }
    }

    private Action m_off;
    public event Action Off
    {
      add
      {
        if (value == null) return;
        m_off += value;
        if (!IsOn)
          value();
      }
      remove { m_off -= value; }
    }

    public bool IsOn { get; private set; }

    public OnlineStatePublishSwitch(ISwControllerTarget onlineTarget,
                                    IOnlineNotificationRegistryService notificationRegistryService,
                                    bool isOnlineTargetInOnlineState)
    {
      if (onlineTarget == null)
        throw new ArgumentNullException("onlineTarget");

      if (notificationRegistryService == null)
        throw new ArgumentNullException("notificationRegistryService");

      m_onlineTarget = onlineTarget;
      m_notificationRegistryService = notificationRegistryService;
    
      // The starting state comes from the caller, because no notification has arrived yet.
      IsOn = isOnlineTargetInOnlineState;

      // Subscribe our self to OnlineTargetOnlineStateNotifications of the target.
      m_notificationRegistryService.Subscribe(onlineTarget, this);
    }

    public void OnNotify(OnlineTargetOnlineStateNotification notification)
    {
      if (notification.Transition == OnlineStateTransition.OfflineToOnline)
      {
        IsOn = true;
        m_on?.Invoke();
      }
      else if (notification.Transition == OnlineStateTransition.OnlineToOffline)
      {
        IsOn = false;
        m_off?.Invoke();
      }
      else
      {
        // Any transition other than the two known ones throws and leaves IsOn and the handlers
        // unchanged.
        throw new ArgumentException("notification contains an unknown transition!", "notification");
      }
    }

    #region IDisposable Support
    private bool disposedValue = false;

    protected virtual void Dispose(bool disposing)
    {
      if (!disposedValue)
      {
        if (disposing)
        {
          m_notificationRegistryService.Unsubscribe(m_onlineTarget, this);
          // IsOn is reset without raising Off, so Off handlers are not told about disposal.
          IsOn = false;
        }
        disposedValue = true;
      }
    }

    // This code added to correctly implement the disposable pattern.
    public void Dispose()
    {
      // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
      Dispose(true);
    }
    #endregion
  }
}
