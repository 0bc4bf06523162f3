using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventSources
{
  /// <summary>
  /// This event source informs about changes in the TIA project based on system-defined notifications.
  /// The events are raised both when the changes are made and when they are undone (e.g. by user interaction).
  /// </summary>
  internal partial class FailsafeNotificationEventSource : IFailsafeEventSourcePlugin
  {
    #region NotificationService

    private INotificationService m_NotificationService;
    private readonly List<NotificationId> m_NotificationIdList;
    private IModelChanges m_LastModelChanges;

    private IChangedObjectInstantiationService m_ChangedObjectInstantiationService;

    private ICoreContext CoreContext { get; }

    private INotificationService NotificationService
    {
      get
      {
        if (m_NotificationService == null && CoreContext != null)
        {
          m_NotificationService = CoreContext.GetService(typeof(INotificationService)) as INotificationService;
        }

        return m_NotificationService;
      }
    }

    #endregion

    #region IFailsafeEventSourcePlugin implementation

    public event EventHandler<FailsafeChangeEventArgs> ObjectChanged;

    private bool m_Active;

    public string UniqueIdentifier => "FailsafeNotificationEventSource";

    public void Deactivate()
    {
      if (m_Active)
      {
        UnsubscribeTypeBasedCoreEvents();
        m_Active = false;
      }
    }

    public void Activate()
    {
      if (!m_Active)
      {
        SubscribeTypeBasedCoreEvents();
        m_Active = true;
      }
    }

    #endregion


    #region Construction

    /// <summary>
    /// Initializes a new instance of the <see cref="FailsafeNotificationEventSource"/> class.
    /// </summary>
    /// <param name="coreContext">The core context directly provided by SOURCE.</param>
    /// <param name="changedObjectInstantiationService">The FOM object factory - used to create FOM objects.</param>
    /// <exception cref="ArgumentNullException">
    /// Parameter is null! - <paramref name="coreContext"/>
    /// or
    /// Parameter is null! - <paramref name="changedObjectInstantiationService"/>
    /// </exception>
    internal FailsafeNotificationEventSource(ICoreContext coreContext, IChangedObjectInstantiationService changedObjectInstantiationService)
    {
      if (coreContext == null)
      {
        throw new ArgumentNullException("coreContext");
      }

      if (changedObjectInstantiationService == null)
      {
        throw new ArgumentNullException("changedObjectInstantiationService");
      }

      CoreContext = coreContext;
      m_ChangedObjectInstantiationService = changedObjectInstantiationService;
      m_NotificationIdList = new List<NotificationId>();
    }

    #endregion

    #region Core events

    /// <summary>
    /// Raises one event for all objects the notification reports changed in this model change (the access
    /// control handler filters the batch as a whole).
    /// </summary>
    private void OnModelChanged(NotificationId notificationId, IModelChanges modelChanges)
    {
      m_LastModelChanges = modelChanges;
      var objectChangeEventArgsList = new List<IFailsafeCoreObjectChangedEventArgs>();
      foreach (ObjectId objectId in modelChanges.GetChangedObjects(notificationId))
      {
        objectChangeEventArgsList.Add(new FailsafeCoreObjectChangedEventArgs(
          new ChangedCoreObject(objectId, m_ChangedObjectInstantiationService),
          modelChanges.GetObjectChanges(objectId), modelChanges, notificationId));
      }

      if (objectChangeEventArgsList.Count > 0)
      {
        ObjectChanged?.Invoke(this, new FailsafeCoreObjectsChangedEventArgs(objectChangeEventArgsList));
      }
    }

    private void SubscribeTypeBasedCoreEvents()
    {
      foreach (var filterDescriptor in FailsafeRelevantObjectChanges.MonitorableTypeIds)
      {
        foreach (var modelChangeInformation in filterDescriptor.Item2)
        {
          NotificationId notificationId = default(NotificationId);
          notificationId = NotificationService.SubscribeNotification(
            filterDescriptor.Item1,
            modelChangeInformation.Value,
            modelChangeInformation.Key,
            (type, types, modelChanges) => OnModelChanged(notificationId, modelChanges));

          m_NotificationIdList.Add(notificationId);
        }
      }
    }

    private void UnsubscribeTypeBasedCoreEvents()
    {
      if (NotificationService != null)
      {
        foreach (var id in m_NotificationIdList)
        {
          NotificationService.UnsubscribeNotification(id);
        }

        m_NotificationIdList.Clear();
      }
    }

    #endregion
  }
}
