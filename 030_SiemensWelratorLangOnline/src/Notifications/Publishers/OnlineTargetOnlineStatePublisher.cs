/*
 * Forwards the online-state changes of one target from the shared state service to that target's
 * notification broker. The constructor hooks OnOnlineStateChanged to the service event. Each
 * change is checked against the owned target and, if it matches, is wrapped with its transition in
 * an OnlineTargetOnlineStateNotification. Dispose unhooks the handler once, and the disposed flag
 * stops forwarding even if the event still fires.
 */
using System;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.Notifications.NotificationTypes;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Lang.Online.Notifications.Publishers
{
  internal class OnlineTargetOnlineStatePublisher : IDisposable
  {
    private readonly ISwControllerTarget m_onlineTarget;
    private readonly IOnlineTargetOnlineStateService m_stateService;
    /// <summary>
    /// This broker receives only notifications for m_onlineTarget, because changes for other
    /// targets are dropped in the handler.
    /// </summary>
    private readonly INotificationBroker<OnlineTargetOnlineStateNotification> m_notificationBroker;

    private bool m_disposed;

    public OnlineTargetOnlineStatePublisher(ISwControllerTarget onlineTarget,
                                          IOnlineTargetOnlineStateService stateService,
                                          INotificationBroker<OnlineTargetOnlineStateNotification> notificationBroker)
    {

      if (onlineTarget == null)
        throw new ArgumentNullException("onlineTarget");

      if (stateService == null)
        throw new ArgumentNullException("stateService");

      if (notificationBroker == null)
        throw new ArgumentNullException("notificationBroker");

      m_onlineTarget = onlineTarget;
      m_stateService = stateService;
      m_notificationBroker = notificationBroker;

      // Subscribe for notifications of the state serivce
      m_stateService.OnlineStateChanged += OnOnlineStateChanged;
    }

    // event for OnlineStateService.OnlineStateChanged
    private void OnOnlineStateChanged(ISwControllerTarget onlineTarget, OnlineStateTransition transition)
    {
      // This check also covers Dispose(false), which sets the flag without unhooking from the
      // event.
      if (m_disposed)
        return;

      // We must only send a notification when the current publisher belongs to the target
      if (m_onlineTarget.Equals(onlineTarget))
        m_notificationBroker.Notify(new OnlineTargetOnlineStateNotification(m_onlineTarget, transition));
    }

    #region IDisposable Support

    protected virtual void Dispose(bool disposing)
    {
      if (!m_disposed)
      {
        // The handler is unhooked only when disposing. Either way the flag is set, so later calls
        // to Dispose do nothing.
        if (disposing)
          m_stateService.OnlineStateChanged -= OnOnlineStateChanged;
        m_disposed = true;
      }
    }

    /// <summary>
    /// This code added to correctly implement the disposable pattern.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
    }

    #endregion
  }
}
