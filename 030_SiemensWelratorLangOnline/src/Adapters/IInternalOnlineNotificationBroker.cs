using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Lang.Online.Adapters
{
  using Siemens.Automation.DomainServices;

  /// <summary>
  /// This interface is intended for internal registration of notification sources because the external public interfaces does not allow
  /// the changing of registered notifications inside the lifetime scope of the provided service implementation.
  /// </summary>
  internal interface IInternalOnlineNotificationBroker
  {
    /// <summary>
    /// Register an online notification with normal priority.
    /// </summary>
    /// <param name="onlineNotification">The online notification which should be registered.</param>
    void RegisterForOnline(IOnlineNotification onlineNotification);

    /// <summary>
    /// Register an online notification.
    /// </summary>
    /// <param name="onlineNotification">The online notification which should be registered.</param>
    /// <param name="priority">The priority of the service (values are defined in
    /// <see cref="ServicePriority" />
    /// ).</param>
    void RegisterForOnline(IOnlineNotification onlineNotification, int priority);

    /// <summary>
    /// Unregister a previously registered online notification.
    /// </summary>
    /// <param name="onlineNotification">Online notification which should be unregistered.</param>
    void UnRegisterForOnline(IOnlineNotification onlineNotification);
  }
}
