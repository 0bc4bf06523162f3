using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame.Notification.Builtin;
using IModelChanges = Siemens.Automation.ObjectFrame.Notification.IModelChanges;

namespace Siemens.Welrator.Safety.UI
{
  /// <summary>
  /// A companion class to react on a deletion of a core object
  /// has taken place.
  /// </summary>
  internal sealed class DeletionOperator : IDisposable
  {
    private readonly ICoreObject m_Core;
    private NotificationId m_NotificationId;
    private readonly INotificationService m_NotificationService;

    /// <summary>
    /// This event is raised, when a core object == <see cref="DeletionOperator.m_Core" /> is deleted.
    /// </summary>
    public event EventHandler<EventArgs> ObjectDeleted;
   
    /// <summary>
    /// Initializes a new instance of the DeletionOperator-class.
    /// This constructor gets a core object as the input for checking the deletion of this core object via the event
    /// <see cref="DeletionOperator.ObjectDeleted" />.
    /// </summary>
    /// <param name="coreObject">The core object</param>
    /// <param name="notificationService">The notifiaction service</param>
    public DeletionOperator(ICoreObject coreObject, INotificationService notificationService)
    {
      m_Core = coreObject;
      m_NotificationService = notificationService;
      EventingInit();
    }

    /// <summary>
    /// Dispose
    /// </summary>
    /// <param name="disposing"></param>
    private void Dispose(bool disposing)
    {
      if (disposing)
      {
        EventingDispose();
      }
    }

    /// <summary>
    /// Public dispose.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
    }

    private void EventingInit()
    {
      if (m_NotificationService == null)
      {
        return;
      }
      if (m_Core == null)
      {
        return;
      }
      // Subscribes only to deletions of m_Core. With a null core or service nothing is subscribed
      // and ObjectDeleted never fires.
      m_NotificationId = m_NotificationService.SubscribeNotification(
        NotificationType.CoreObjects,
        ModelChangeTypes.Deleted,
        m_Core,
        OnObjectDelete);
    }

    private void EventingDispose()
    {
      if (m_NotificationService == null)
      {
        return;
      }
      m_NotificationService.UnsubscribeNotification(m_NotificationId);
    }

    private void OnObjectDelete(NotificationType notificationType, ModelChangeTypes modelChangeTypes,
      IModelChanges modelChanges)
    {
      if (modelChanges == null)
      {
        return;
      }

      // The flag collects matches so the event fires at most once per notification.
      bool deleted = false;
      //As we subscribe with one core the loop runs only once!
      foreach (ObjectId changedObjectId in modelChanges.GetChangedObjects(m_NotificationId))
      {
        // Compares ids so only the watched object counts, even if the notification lists others.
        if (m_Core != null && m_Core.Id == changedObjectId)
        {
          deleted = true;
        }
      }
      if (deleted)
      {
        FireObjectDeleted();
      }
    }

    private void FireObjectDeleted()
    {
      if (ObjectDeleted != null)
      {
        EventArgs args = new EventArgs();
        ObjectDeleted(this, args);
      }
    }
  }
}
