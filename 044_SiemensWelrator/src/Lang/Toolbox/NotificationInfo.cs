using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.Toolbox
{
  /// <summary>
  /// Represents a simple model changed notification handler.
  /// </summary>
  public delegate void SimpleModelChangedNotificationHandler(ObjectId objectId, IObjectChanges changeInfo);

  /// <summary>
  /// Utility for handling <see cref="IModelChanges"/> notifications easier. The class evaluates
  /// if notifications are produced because of internal changes. The handler is only called for external changes.
  /// </summary>
  public sealed class NotificationInfo : IDisposable
  {
    /// <summary>
    /// Just subscribes the notification. NotificationHandler will not be called occassionaly since we don't have a handler.
    /// </summary>
    public NotificationInfo(INotificationService service, NotificationId id)
    {
      // No handler and no subscription are created; Dispose will unsubscribe the given id if a
      // service was passed, and nothing else is called.
      m_Service = service;
      m_ID = id;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public NotificationInfo(INotificationService service,
                            NotificationType type,
                            ModelChangeTypes changesOfInterest,
                            ICoreObject coreObject,
                            SimpleModelChangedNotificationHandler handler)
    {
      // The core object is checked before the service, so a null object is reported first when
      // both are null.
      if (coreObject == null)
      {
        throw new ArgumentNullException(nameof(coreObject));
      }

      m_Service = service ?? throw new ArgumentNullException(nameof(service));
      m_Handler = handler ?? throw new ArgumentNullException(nameof(handler));

      // The private method is subscribed, not the handler itself, so notifications stop once the
      // instance is disposed.
      m_ID = service.SubscribeNotification(type,
                                           changesOfInterest,
                                           coreObject,
                                           NotificationHandler);
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public NotificationInfo(INotificationService service,
                            NotificationType type,
                            ModelChangeTypes changesOfInterest,
                            TypeId typeId,
                            SimpleModelChangedNotificationHandler handler)
    {
      m_Service = service ?? throw new ArgumentNullException(nameof(service));
      m_Handler = handler ?? throw new ArgumentNullException(nameof(handler));

      m_ID = service.SubscribeNotification(type,
                                           changesOfInterest,
                                           typeId,
                                           NotificationHandler);
    }

    #region IDisposable Implementation

    /// <summary>
    /// Disposes the instance and unsubscribes from notification.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
    }
    #endregion IDisposable Implementation

    private void Dispose(bool disposing)
    {
      // Unsubscribes once only: clearing m_Service makes later Dispose calls do nothing.
      if (!disposing || m_Service == null)
      {
        return;
      }

      m_Service.UnsubscribeNotification(m_ID);
      m_Service = null;
    }

    private void NotificationHandler(NotificationType notificationType,
                                     ModelChangeTypes modelChangeTypes,
                                     IModelChanges modelChanges)
    {
      // A notification that arrives after Dispose is ignored.
      if (m_Service == null)
      {
        return;
      }

      // Only objects changed under this subscription id are reported, and the handler is called
      // once for each.
      foreach (ObjectId objectId in modelChanges.GetChangedObjects(m_ID))
      {
        m_Handler.Invoke(objectId, modelChanges.GetObjectChanges(objectId));
      }
    }

    private INotificationService m_Service;
    private readonly NotificationId m_ID;
    private readonly SimpleModelChangedNotificationHandler m_Handler;
  }
}
