using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame.Notification.Builtin;
using IModelChanges = Siemens.Automation.ObjectFrame.Notification.IModelChanges;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.UI
{
  /// <summary>
  /// A companion class get notified if core object is added with a particular
  /// relation. This is handlful to optimize the update of MVC-Controls. The
  /// interested MVC-Control/class can subscribe to the event <see cref="CoreLinkChanged" />.
  /// </summary>
  internal sealed class AddLinkOperator : IDisposable
  {
    /// <summary>
    /// The core object watched for link changes. If it is null, no subscription is made and the
    /// event never fires.
    /// </summary>
    private readonly ICoreObject m_Core;
    private readonly RelationId m_Rid;
    private NotificationId m_NotificationId;
    private readonly INotificationService m_NotificationService;

    /// <summary>
    /// Represent the state if trefs are included to the notification or not.
    /// </summary>
    private bool IncludeTrefs { get; }

    /// <summary>
    /// This event is fired when linkchange for
    /// <see cref="T:Siemens.Automation.ObjectFrame.Meta.RelationId" />
    /// is detected.
    /// </summary>
    public event EventHandler CoreLinkChanged;
  
    /// <summary>
    /// Initializes a new instance of the AddLinkOperator-class. This class
    /// get constructed with a core object, for which the subscription is performed,
    /// the relation of interest and the noticationservice to connect/disconnect from.
    /// </summary>
    /// <param name="coreObject"></param>
    /// <param name="notificationService"></param>
    /// <param name="relationId"></param>
    /// <param name="includeTrefs"></param>
    public AddLinkOperator(ICoreObject coreObject, RelationId relationId,
      INotificationService notificationService, bool includeTrefs = true)
    {
      m_Core = coreObject;
      m_Rid =  relationId;
      m_NotificationService = notificationService;
      IncludeTrefs = includeTrefs;
      // Subscribes immediately. The owner must call Dispose to unsubscribe.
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
      // The subscription covers every link change on m_Core. Filtering to added links of m_Rid
      // happens in OnLinkChanged.
      m_NotificationId = m_NotificationService.SubscribeNotification(
        NotificationType.CoreObjects,
        ModelChangeTypes.LinkChange,
        m_Core,
        OnLinkChanged);
    }

    private void EventingDispose()
    {
      // If no subscription was made, this unsubscribes the default id.
      m_NotificationService?.UnsubscribeNotification(m_NotificationId);
    }

    private void OnLinkChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
    {
      if (modelChanges == null)
      {
        return;
      }

      //As we subscribe with one core the loop runs only once!
      foreach (ObjectId changedObjectId in modelChanges.GetChangedObjects(m_NotificationId))
      {
        // A missing change record ends handling of the whole notification, not just this object.
        IObjectChanges objectChanges = modelChanges.GetObjectChanges(changedObjectId);
        if (objectChanges == null)
        {
          return;
        }
        var linkChanges2 =
          from linkChanges in objectChanges.GetChangedLinks()
          where linkChanges.IsAdded
          select linkChanges;
        bool linkAddedCorrectly = false;
        ILinkChange linkChange = null;

        // Only the first added link with the wanted relation is examined. Later matches in the
        // same notification do not cause extra events.
        foreach (ILinkChange linkchangetest in linkChanges2)
        {
          if (linkchangetest.Relation.Id == m_Rid)
          {
            linkAddedCorrectly = true;
            linkChange = linkchangetest;
            break;
          }
        }
        if (linkAddedCorrectly == false)
        {
          return;
        }
        // When includeTrefs is false, a link whose destination is only a temporary reference is
        // ignored. Example: FobOperator passes false, so linking a TREF raises nothing.
        if (IncludeTrefs || linkChange.LinkDestination.IsTRef ==false)
        {
          // The event carries no details; subscribers must re-read the model themselves.
          CoreLinkChanged?.Invoke(this, new EventArgs());
        }
      }
    }
    #endregion Eventing
  }
}
