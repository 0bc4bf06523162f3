/*
 * Bridges core-context change notifications to per-object notifier business logic and to four
 * public events, for derived classes that supply the watched type lists and a type-to-service map.
 * OnPostAttach creates the subscription map and helper; derived classes then set CoreContext and
 * call the Subscribe methods, each of which registers one or more NotificationData handles and
 * records them in the map under a (notification type, type array) key. When the framework calls a
 * handler, HandleNotification finds the matching handle by that key, resolves each changed object
 * and forwards it. OnPreDetach unsubscribes every kind and then empties the map.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.TechTrace.Editor.Common._Helper;

namespace Siemens.TechTrace.Editor.Common.ObjectFrame.NotificationService;

internal abstract class CoreNotificationsBase : AdapterDlcBase, ICoreNotifications
{
    /// <summary>
    /// Keyed by the notification phase and the type array itself; arrays compare by reference
    /// inside the tuple, so a lookup only succeeds when a type property returns the same array
    /// instance it returned at subscribe time. Two change kinds that return the same array instance
    /// for the same phase would make Add throw on the duplicate key.
    /// </summary>
    private Dictionary<(NotificationType, TypeId[]), NotificationData> m_NotificationDataMap;
    private ICoreObjectHelper m_CoreObjectHelper;
    /// <summary>
    /// A null handle means that change kind is not subscribed; the Subscribe and Unsubscribe
    /// methods test only the first handle of each group as the marker for the whole group.
    /// </summary>
    private NotificationData m_ObjectCreatedNotificationUpdate;
    private NotificationData m_ObjectDeletedNotificationRead;
    private NotificationData m_ObjectDeletedNotificationUpdate;
    private NotificationData m_ObjectDeletedNotificationWrite;
    private NotificationData m_AttributeChangedNotificationWrite;
    private NotificationData m_AttributeChangedNotificationUpdate;
    private NotificationData m_LinkChangedNotificationWrite;
    private NotificationData m_LinkChangedNotificationUpdate;

    /// <summary>
    /// Event for object creation
    /// </summary>
    public event EventHandler<CoreNotificationsObjectChangedEventArgs> ObjectCreated;

    /// <summary>
    /// Event for object deletion
    /// </summary>
    public event EventHandler<CoreNotificationsObjectChangedEventArgs> ObjectDeleted;
    /// <summary>
    /// Event for LinkChanged
    /// </summary>
    public event EventHandler<CoreNotificationsObjectChangedEventArgs> ObjectLinkChanged;

    /// <summary>
    /// Event for AttributeChanged
    /// </summary>            
    public event EventHandler<CoreNotificationsObjectChangedEventArgs> ObjectAttributeChanged;

    /// <summary>
    /// Maps the type ids to the service ids of the business logic
    /// </summary>
    protected abstract Dictionary<TypeId, string> TypeIdServiceIdMap { get; }

    /// <summary>
    /// Types on which ObjectCreated notification should be handled
    /// </summary>
    protected abstract TypeId[] ObjectCreatedTypes { get; }

    /// <summary>
    /// Types on which ObjectDeleted notification should be handled
    /// </summary>
    protected abstract TypeId[] ObjectDeletedTypes { get; }

    /// <summary>
    /// Types on which AttributeChanged notification should be handled
    /// </summary>
    protected abstract TypeId[] AttributeChangedTypes { get; }

    /// <summary>
    /// Types on which LinkChanged notification should be handled
    /// </summary>
    protected abstract TypeId[] LinkChangedTypes { get; }

    /// <summary>
    /// Core context used for the notifications
    /// </summary>
    protected ICoreContext CoreContext
    {
        // Set by derived classes before subscribing; it is also used by HandleNotification to
        // resolve changed objects, so it must be non-null while subscriptions are active.
        get; set;
    }

    #region DlcBase

    /// <summary>
    /// Must run before any Subscribe call or notification, since both the map and the helper used
    /// by HandleNotification are created here.
    /// </summary>
    protected override void OnPostAttach()
    {
        m_NotificationDataMap = new Dictionary<(NotificationType, TypeId[]), NotificationData>(7);
        m_CoreObjectHelper = CoreObjectHelper.Instance;
    }

    /// <summary>
    /// Unsubscribing before the clear lets each Unsubscribe method remove its own keys; the final
    /// clear then drops any entries left behind.
    /// </summary>
    protected override void OnPreDetach()
    {
        UnsubscribeObjectCreated();
        UnsubscribeObjectDeleted();
        UnsubscribeAttributeChanged();
        UnsubscribeLinkChanged();
        
        ClearNotificationDataMap();
    }

    #endregion
    
    #region Notifications for objects
    
    protected virtual void UnsubscribeObjectCreated()
    {
        if (null != m_ObjectCreatedNotificationUpdate)
        {
            m_ObjectCreatedNotificationUpdate.Unsubscribe();
            m_ObjectCreatedNotificationUpdate = null;
            // The key is rebuilt from the current ObjectCreatedTypes value, so the property must
            // still return the array it returned when subscribing, or the entry stays in the map
            // until ClearNotificationDataMap.
            m_NotificationDataMap.Remove((NotificationType.Update, ObjectCreatedTypes));
        }
    }

    protected virtual void SubscribeObjectCreated()
    {
        // The handle check makes repeated calls a no-op; a null type list lets a derived class opt
        // out of this change kind, and a null CoreContext defers the subscription until a context
        // exists.
        if (null == m_ObjectCreatedNotificationUpdate &&
            null != ObjectCreatedTypes &&
            null != CoreContext)
        {
            NotificationType notificationType = NotificationType.Update;

            // Prepare my notifications
            m_ObjectCreatedNotificationUpdate = new NotificationData(CoreContext);
            m_ObjectCreatedNotificationUpdate.Subscribe(
                notificationType,
                ModelChangeTypes.ObjectAdded,
                ObjectCreatedTypes,
                OnObjectCreated);

            // Prepare notification map
            m_NotificationDataMap.Add((notificationType, ObjectCreatedTypes), m_ObjectCreatedNotificationUpdate);
        }
    }

    protected virtual void UnsubscribeObjectDeleted()
    {
        // Only the Read handle is tested; the Update and Write handles are assumed to be set
        // alongside it, as SubscribeObjectDeleted does.
        if (null != m_ObjectDeletedNotificationRead)
        {
            m_ObjectDeletedNotificationRead.Unsubscribe();
            m_ObjectDeletedNotificationUpdate.Unsubscribe();
            m_ObjectDeletedNotificationWrite.Unsubscribe();

            m_ObjectDeletedNotificationRead = null;
            m_ObjectDeletedNotificationUpdate = null;
            m_ObjectDeletedNotificationWrite = null;

            m_NotificationDataMap.Remove((NotificationType.Read, ObjectDeletedTypes));
            m_NotificationDataMap.Remove((NotificationType.Update, ObjectDeletedTypes));
            m_NotificationDataMap.Remove((NotificationType.Write, ObjectDeletedTypes));
        }
    }

    protected virtual void SubscribeObjectDeleted()
    {
        if (null == m_ObjectDeletedNotificationRead &&
            null != ObjectDeletedTypes &&
            null != CoreContext)
        {
            NotificationType notificationTypeRead = NotificationType.Read;
            NotificationType notificationTypeUpdate = NotificationType.Update;
            NotificationType notificationTypeWrite = NotificationType.Write;

            // Prepare my notifications
            m_ObjectDeletedNotificationRead = new NotificationData(CoreContext);
            // Deletion is subscribed in three phases, so one removal can reach OnObjectDeleted up
            // to three times, once per phase, each time with that phase passed on to the notifier.
            m_ObjectDeletedNotificationRead.Subscribe(
                notificationTypeRead,
                ModelChangeTypes.ObjectRemoved,
                ObjectDeletedTypes,
                OnObjectDeleted);

            m_ObjectDeletedNotificationUpdate = new NotificationData(CoreContext);
            m_ObjectDeletedNotificationUpdate.Subscribe(
                notificationTypeUpdate,
                ModelChangeTypes.ObjectRemoved,
                ObjectDeletedTypes,
                OnObjectDeleted);

            m_ObjectDeletedNotificationWrite = new NotificationData(CoreContext);
            m_ObjectDeletedNotificationWrite.Subscribe(
                notificationTypeWrite,
                ModelChangeTypes.ObjectRemoved,
                ObjectDeletedTypes,
                OnObjectDeleted);

            // Prepare notification map
            m_NotificationDataMap.Add((notificationTypeRead, ObjectDeletedTypes), m_ObjectDeletedNotificationRead);
            m_NotificationDataMap.Add((notificationTypeUpdate, ObjectDeletedTypes), m_ObjectDeletedNotificationUpdate);
            m_NotificationDataMap.Add((notificationTypeWrite, ObjectDeletedTypes), m_ObjectDeletedNotificationWrite);
        }
    }
    
    #endregion

    #region Notifications for Attributes

    protected virtual void UnsubscribeAttributeChanged()
    {
        if (null != m_AttributeChangedNotificationWrite)
        {
            m_AttributeChangedNotificationWrite.Unsubscribe();
            m_AttributeChangedNotificationUpdate.Unsubscribe();

            m_AttributeChangedNotificationWrite = null;
            m_AttributeChangedNotificationUpdate = null;

            m_NotificationDataMap.Remove((NotificationType.Write, AttributeChangedTypes));
            m_NotificationDataMap.Remove((NotificationType.Update, AttributeChangedTypes));
        }
    }

    protected virtual void SubscribeAttributeChanged()
    {
        // Attribute and link changes are subscribed in the Write and Update phases only; the Write
        // handle serves as the subscription marker.
        if (null == m_AttributeChangedNotificationWrite &&
            null != AttributeChangedTypes &&
            null != CoreContext)
        {
            NotificationType notificationTypeWrite = NotificationType.Write;
            NotificationType notificationTypeUpdate = NotificationType.Update;

            // Prepare my notifications
            m_AttributeChangedNotificationWrite = new NotificationData(CoreContext);
            m_AttributeChangedNotificationWrite.Subscribe(
                notificationTypeWrite,
                ModelChangeTypes.AttributeChanged,
                AttributeChangedTypes,
                OnAttributeChanged);

            m_AttributeChangedNotificationUpdate = new NotificationData(CoreContext);
            m_AttributeChangedNotificationUpdate.Subscribe(
                notificationTypeUpdate,
                ModelChangeTypes.AttributeChanged,
                AttributeChangedTypes,
                OnAttributeChanged);

            // Prepare notification map
            m_NotificationDataMap.Add((notificationTypeWrite, AttributeChangedTypes), m_AttributeChangedNotificationWrite);
            m_NotificationDataMap.Add((notificationTypeUpdate, AttributeChangedTypes), m_AttributeChangedNotificationUpdate);
        }
    }

    #endregion

    #region Notifications for LinkChanged

    protected virtual void UnsubscribeLinkChanged()
    {
        if (null != m_LinkChangedNotificationWrite)
        {
            m_LinkChangedNotificationWrite.Unsubscribe();
            m_LinkChangedNotificationUpdate.Unsubscribe();

            m_LinkChangedNotificationWrite = null;
            m_LinkChangedNotificationUpdate = null;

            m_NotificationDataMap.Remove((NotificationType.Write, LinkChangedTypes));
            m_NotificationDataMap.Remove((NotificationType.Update, LinkChangedTypes));
        }
    }

    protected virtual void SubscribeLinkChanged()
    {
        if (null == m_LinkChangedNotificationWrite &&
            null != LinkChangedTypes &&
            null != CoreContext)
        {
            NotificationType notificationTypeWrite = NotificationType.Write;
            NotificationType notificationTypeUpdate = NotificationType.Update;

            m_LinkChangedNotificationWrite = new NotificationData(CoreContext);
            // The flags are combined bitwise, so one subscription per phase covers both added and
            // removed links.
            m_LinkChangedNotificationWrite.Subscribe(
                notificationTypeWrite,
                ModelChangeTypes.LinkAdded | ModelChangeTypes.LinkRemoved,
                LinkChangedTypes,
                OnLinkChanged);

            m_LinkChangedNotificationUpdate = new NotificationData(CoreContext);
            m_LinkChangedNotificationUpdate.Subscribe(
                notificationTypeUpdate,
                ModelChangeTypes.LinkAdded | ModelChangeTypes.LinkRemoved,
                LinkChangedTypes,
                OnLinkChanged);

            // Prepare notification map
            m_NotificationDataMap.Add((notificationTypeWrite, LinkChangedTypes), m_LinkChangedNotificationWrite);
            m_NotificationDataMap.Add((notificationTypeUpdate, LinkChangedTypes), m_LinkChangedNotificationUpdate);
        }
    }

    #endregion

    #region Helpers for Notification Methods

    /// <summary>
    /// Exposed to derived classes so they can drop all map entries after unsubscribing, as
    /// OnPreDetach does here.
    /// </summary>
    protected void ClearNotificationDataMap()
    {
        m_NotificationDataMap.Clear();
    }

    #endregion
    
    #region NotificationContext Event Handler

    private void OnObjectCreated(
        NotificationType notificationType,
        ModelChangeTypes modelChangeTypes,
        IModelChanges modelChanges)
    {
        // Each handler passes its own type array so HandleNotification can find the handle that
        // produced this call; the lambda runs once per changed object whose type is in
        // TypeIdServiceIdMap.
        HandleNotification(notificationType, ObjectCreatedTypes, modelChanges, (coreObjectNotifier, objectChanges, changedObject) =>
        {
            if (null != coreObjectNotifier)
            {
                coreObjectNotifier.ObjectCreated(notificationType);
            }

            // Raised even when no notifier business logic was found, but only for objects whose
            // type passed the map filter in HandleNotification.
            ObjectCreated?.Invoke(this, new CoreNotificationsObjectChangedEventArgs(changedObject));
        });
    }

    private void OnObjectDeleted(
        NotificationType notificationType,
        ModelChangeTypes modelChangeTypes,
        IModelChanges modelChanges)
    {
        HandleNotification(notificationType, ObjectDeletedTypes, modelChanges, (coreObjectNotifier, objectChanges, changedObject) =>
        {
            if (null != coreObjectNotifier)
            {
                coreObjectNotifier.ObjectDeleted(notificationType);
            }

            ObjectDeleted?.Invoke(this, new CoreNotificationsObjectChangedEventArgs(changedObject));
        });
    }
    
    private void OnAttributeChanged(
        NotificationType notificationType,
        ModelChangeTypes modelChangeTypes,
        IModelChanges modelChanges)
    {
        HandleNotification(notificationType, AttributeChangedTypes, modelChanges, (coreObjectNotifier, objectChanges, changedObject) =>
        {
            if (null != coreObjectNotifier)
            {
                // The changed attribute set comes from the per-object change record, so the
                // notifier learns which attributes changed and not just that the object did.
                coreObjectNotifier.AttributeChanged(objectChanges.GetChangedAttributes(), notificationType);
            }

            ObjectAttributeChanged?.Invoke(this, new CoreNotificationsObjectChangedEventArgs(changedObject));
        });
    }

    private void OnLinkChanged(
        NotificationType notificationType,
        ModelChangeTypes modelChangeTypes,
        IModelChanges modelChanges)
    {
        HandleNotification(notificationType, LinkChangedTypes, modelChanges, (coreObjectNotifier, objectChanges, changedObject) =>
        {
            if (null != coreObjectNotifier)
            {
                coreObjectNotifier.LinkChanged(objectChanges.GetChangedLinks(), notificationType);
            }

            ObjectLinkChanged?.Invoke(this, new CoreNotificationsObjectChangedEventArgs(changedObject));
        });
    }

    /// <summary>
    /// Example: an attribute change in the Write phase looks up (Write, AttributeChangedTypes),
    /// enumerates the objects reported for that handle's NotificationId, resolves each one, and
    /// invokes the callback for those whose type id has a service id; an object whose type is
    /// missing from the map is skipped silently.
    /// </summary>
    private void HandleNotification(
        NotificationType notificationType,
        TypeId[] typeIds,
        IModelChanges modelChanges,
        Action<ICoreObjectNotifier, IObjectChanges, ICoreObject> callback)
    {
        // No matching entry, for example after unsubscribing or when the type property returned a
        // different array instance, means the notification is ignored.
        if (true == m_NotificationDataMap.TryGetValue((notificationType, typeIds), out NotificationData notificationData))
        {
            // Only objects reported under this handle's own notification id are processed, so the
            // other handles' changes in the same batch are not handled twice here.
            foreach (ObjectId objectId in modelChanges.GetChangedObjects(notificationData.NotificationId))
            {
                IObjectChanges objectChanges = modelChanges.GetObjectChanges(objectId);
                // ReturnDeletedObjects lets deleted objects still resolve, which the deletion
                // handler needs to build its event arguments and find a notifier.
                ICoreObject changedObject = CoreContext.LookupInstance(
                    objectId, new LoadParams
                    {
                        ReturnDeletedObjects = true
                    });

                // The object's runtime type id, not the subscribed type list, selects the service
                // id, so a subscribed type needs an entry here as well to be forwarded.
                if (true == TypeIdServiceIdMap.TryGetValue(changedObject.GetObjectType().Id, out string serviceid))
                {
                    // The returned notifier may be null; every callback checks for this before
                    // calling it and still raises its event.
                    ICoreObjectNotifier coreObjectNotifier = m_CoreObjectHelper.GetBusinessLogic<ICoreObjectNotifier>(changedObject, serviceid);

                    callback.Invoke(coreObjectNotifier, objectChanges, changedObject);
                }
            }
        }
    }

    #endregion
}
