using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame.Notification.Builtin;
using IModelChanges = Siemens.Automation.ObjectFrame.Notification.IModelChanges;


namespace Siemens.Welrator.Safety.UI
{
  /// <summary>
  /// A companion class to react on any changes in any attributes.
  /// This class shall react on changes in a single core object.
  /// </summary>
  internal sealed class AttributeChangeOperator : IDisposable
  {
    private readonly ICoreObject m_Core;
    private NotificationId m_NotificationId;
    private readonly INotificationService m_NotificationService;
    private readonly string m_AttributeSetName;
    private readonly string m_AttributeName;

    /// <summary>
    /// This event is fired when any attribute changed for the subscribed core.
    /// </summary>
    public event EventHandler AttributeChanged;
  
    /// <summary>
    /// Initializes a new instance of the AttributeChangeOperator-class.
    /// This constructor get a core object as the input to register for fires of the event.
    /// </summary>
    /// <param name="notificationService"></param>
    /// <param name="coreObject"></param>
    public AttributeChangeOperator(INotificationService notificationService, ICoreObject coreObject, string attributeSetName, string attributeName)
    {
      // The set name and attribute name together select the single attribute that raises the
      // event.
      m_Core = coreObject;
      m_AttributeSetName = attributeSetName;
      m_AttributeName = attributeName;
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

    #region Eventing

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
      // Subscribes to every attribute change on m_Core. Notifications for other attributes are
      // discarded in OnAttributeChanged.
      m_NotificationId = m_NotificationService.SubscribeNotification(
        NotificationType.CoreObjects,
        ModelChangeTypes.AttributeChanges,
        m_Core,
        OnAttributeChanged);
    }

    private void EventingDispose()
    {
      if (m_NotificationService == null)
      {
        return;
      }
      m_NotificationService.UnsubscribeNotification(m_NotificationId);
    }

    private void OnAttributeChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
    {
      if (modelChanges == null)
      {
        return;
      }

      //As we subscribe with one core the loop runs only once!
      foreach (ObjectId changedObjectId in modelChanges.GetChangedObjects(m_NotificationId))
      {
        IObjectChanges objectChanges = modelChanges.GetObjectChanges(changedObjectId);
        if (objectChanges == null)
        {
          // A missing change record stops handling of the remaining objects in this notification.
          return;
        }
        System.Collections.Generic.IEnumerable<IAttributeChange> changedAttributes = objectChanges.GetChangedAttributes();
        foreach (IAttributeChange changedAttribute in changedAttributes)
        {
          // Both names must match exactly; == on strings compares ordinally and is case sensitive.
          if (changedAttribute.AttributeSetInfo.Name == m_AttributeSetName &&
              changedAttribute.AttributeName == m_AttributeName)
          {
            FireCoreAttributeChanged();
            // Fires at most once per changed object, even if the same attribute appears several
            // times.
            break;
          }
        }
      }
    }

    private void FireCoreAttributeChanged()
    {
      AttributeChanged?.Invoke(this, new EventArgs());
    }

    #endregion Eventing
  }
}
