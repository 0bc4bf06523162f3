/*
 * Collects the changes to IIECPLObject instances for one notification type, keyed by the id of
 * each object's core object. IecplObjectChanges owns a dictionary from ObjectId to
 * IecplObjectChange, and its three Add methods build entries through the static factories of
 * IecplObjectChange. Each factory creates an IecplObjectNotificationDescription that holds the
 * created and deleted flags, the TRef flag read from the core object, and the list of changed
 * attributes. Creation and deletion always insert a new entry. An attribute change either extends
 * the entry already stored for that id or creates a new one.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.Notification
{
    /// <summary>
    /// Pairs one description with the object it refers to. The description instance is kept, not
    /// rebuilt, so attributes added later through AddAttributeChange show up through Changes.
    /// </summary>
    internal class IecplObjectChange : IIecplObjectChange
    {
        /// <summary>
        /// IIecplNotification is the public interface of this class internally used as IecplObjectNotificationDescription 
        /// </summary>
        internal IecplObjectNotificationDescription NotificationDescription { get; }

        public IecplObjectChange(IecplObjectNotificationDescription notificationDescription, IIECPLObject changedObject)
        {
            // The notification type is taken from the description rather than passed in
            // separately, so the two always agree.
            NotificationType = notificationDescription.NotificationType;
            NotificationDescription = notificationDescription;
            ChangedObject = changedObject;
        }

        /// <summary>
        /// <see cref="IIecplObjectChanges.NotificationType"/>
        /// </summary>
        public NotificationType NotificationType { get; }

        /// <summary>
        /// <see cref="IIecplObjectChange.Changes"/>
        /// </summary>
        public IIecplNotification Changes => NotificationDescription;

        /// <summary>
        /// <see cref="IIecplObjectChange.ChangedObject"/>
        /// </summary>
        public IIECPLObject ChangedObject { get; }

        /// <summary>
        /// Creation and deletion entries start with no attribute changes, and the TRef flag is read
        /// from the object's core object when the entry is made.
        /// </summary>
        public static IecplObjectChange CreateObjectCreation(NotificationType notificationType, IIECPLObject createdIecplObject)
        {
            var notificationDescription = new IecplObjectNotificationDescription(notificationType, objectCreated: true, objectDeleted: false, isTRef: createdIecplObject.CoreObject.IsTRef);
            return new IecplObjectChange(notificationDescription, createdIecplObject);
        }

        public static IecplObjectChange CreateObjectDeletion(NotificationType notificationType, IIECPLObject deletedIecplObject)
        {
            var notificationDescription = new IecplObjectNotificationDescription(notificationType, objectCreated: false, objectDeleted: true, isTRef: deletedIecplObject.CoreObject.IsTRef);
            return new IecplObjectChange(notificationDescription, deletedIecplObject);
        }

        /// <summary>
        /// Unlike creation and deletion, a change entry is seeded with its first attribute, so an
        /// entry made here holds at least one attribute.
        /// </summary>
        public static IecplObjectChange CreateObjectChange(NotificationType notificationType, IIECPLObject changedIecplObject, IecplObjectAttributes changedAttribute)
        {
            var notificationDescription = new IecplObjectNotificationDescription(notificationType, objectCreated: false, objectDeleted: false, isTRef: changedIecplObject.CoreObject.IsTRef);
            var iecplObjectChange = new IecplObjectChange(notificationDescription, changedIecplObject);
            iecplObjectChange.AddAttributeChange(changedAttribute);
            return iecplObjectChange;
        }

        /// <summary>
        /// The description ignores duplicates, so reporting the same attribute again leaves the
        /// list unchanged.
        /// </summary>
        public void AddAttributeChange(IecplObjectAttributes changedAttribute)
        {
            this.NotificationDescription.AddIecplAttributeChange(changedAttribute);
        }
    }

    internal class IecplObjectChanges : IIecplObjectChanges
    {
        /// <summary>
        /// Keyed by core object id, so there is at most one entry per object in one notification.
        /// </summary>
        private readonly IDictionary<ObjectId,IecplObjectChange> m_ObjectChanges;

        public IecplObjectChanges(NotificationType notificationType)
        {
            m_ObjectChanges = new Dictionary<ObjectId,IecplObjectChange>();
            NotificationType = notificationType;
        }

        /// <summary>
        /// <see cref="IIecplObjectChanges.NotificationType"/>
        /// </summary>
        public NotificationType NotificationType { get; }

        /// <summary>
        /// <see cref="IIecplObjectChanges.ObjectChanges"/>
        /// </summary>
        public IEnumerable<IIecplObjectChange> ObjectChanges => m_ObjectChanges.Values;

        /// <summary>
        /// Checked by IecplObjectNotification.Notify so that no callback is raised for a pass that
        /// recorded nothing.
        /// </summary>
        public bool IsEmpty => m_ObjectChanges.Count == 0;

        public void AddIecplObjectCreated(IIECPLObject createdIecplObject)
        {
            var iecplObjectChange = IecplObjectChange.CreateObjectCreation(this.NotificationType, createdIecplObject);
            // Dictionary.Add throws ArgumentException if an entry with this id already exists.
            // That happens, for example, when the same object is reported as created twice or as
            // created after a change entry was stored for it.
            m_ObjectChanges.Add(createdIecplObject.CoreObject.Id, iecplObjectChange);
        }

        public void AddIecplObjectDeleted(IIECPLObject deletedIecplObject)
        {
            var iecplObjectChange = IecplObjectChange.CreateObjectDeletion(this.NotificationType, deletedIecplObject);
            m_ObjectChanges.Add(deletedIecplObject.CoreObject.Id, iecplObjectChange);
        }

        /// <summary>
        /// Example: Name and then Comment change on the same object, giving one entry with
        /// attributes [Name, Comment]. If the object was already stored as created, the attribute
        /// is added to that creation entry and ObjectCreated stays true.
        /// </summary>
        public void AddIecplObjectChanged(IIECPLObject changedIecplObject, IecplObjectAttributes changedAttribute)
        {
            var objectId = changedIecplObject.CoreObject.Id;
            if (m_ObjectChanges.ContainsKey(objectId))
            {
                m_ObjectChanges[objectId].AddAttributeChange(changedAttribute);
                return;
            }

            var iecplObjectChange = IecplObjectChange.CreateObjectChange(this.NotificationType, changedIecplObject, changedAttribute);
            m_ObjectChanges.Add(objectId, iecplObjectChange);
        }
    }
}
