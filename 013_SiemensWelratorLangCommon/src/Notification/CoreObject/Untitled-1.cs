using System;
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.Common.Notification.CoreObject
{
    // <summary>
    // <c>CoreObjectNotification</c> is a class implementing change of a CoreObject presenting information about the changed attributes and changed links.
    // This class is not public because it is a helper to build up the transfer to a SAL representation of the change.
    // </summary>
    internal class CoreObjectNotification : ICoreObjectNotification
    {

        /// <summary>
        /// Shared with the caller; Merge on the notification mutates this same description object,
        /// so the exposed Changes view grows as merges arrive.
        /// </summary>
        private readonly NotificationDescription m_Changes;

        //IObjectChange<ICoreObject, ICoreObjectDescription>
        public NotificationType NotificationType { get; }
        public ICoreObjectDescription Changes
        {
            get
            {
                return m_Changes;
            }
        }



        /// <summary>
        /// Create a notification for a ICoreObject.
        /// </summary>
        /// <param name="notificationType"> Specifies the notification type.</param>
        /// <param name="changedObject"> Changed core object. Could not be <c>null</c>.</param>
        /// <param name="changes"> Notification description.</param>
        public CoreObjectNotification(NotificationType notificationType, ICoreObject changedObject, NotificationDescription changes)
        {
            NotificationType = notificationType;
            ChangedObject = changedObject;
            m_Changes = changes;
        }

        //IObjectChange<ICoreObject, ICoreObjectDescription>
        public ICoreObject ChangedObject { get; }

        // <see cref="ICoreObject.Id" />
        public ObjectId Id
        {
            get
            {
                // A null changed object yields ObjectId.Null instead of throwing, so Id stays
                // readable even when the lookup found nothing.
                return ChangedObject?.Id ?? ObjectId.Null;
            }
        }

        /// <summary>
        /// Merge informations from a new notification with an existing notification.
        /// </summary>
        /// <param name="objectCreated">Specify whether the instance was created.</param>
        /// <param name="objectDeleted">Specify whether the instance was deleted.</param>
        /// <param name="attributes">Collection of changed properties. Properties can be included multiple times.</param>
        /// <param name="relations">Collection of changed links. Links can be included multiple times.</param>
        internal void Merge(bool objectCreated, bool objectDeleted, IEnumerable<IAttributeNotification> attributes, IEnumerable<ILinkChange> relations)
        {
            // Both collections must be non-null here, unlike the NotificationDescription
            // constructor, which accepts null and treats it as empty.
            if (attributes == null) { throw new ArgumentNullException(nameof(attributes)); }
            if (relations == null) { throw new ArgumentNullException(nameof(relations)); }
            // IsTRef is read from the object stored at creation; a null ChangedObject counts as
            // not IsTRef.
            m_Changes.Merge(objectCreated, objectDeleted, ChangedObject?.IsTRef ?? false, attributes, relations);
        }
    }

    // <summary>
    // CoreObjectNotifications is a class implementing collected change notifications of core objects presenting information about the changed attributes and changed links.
    // Notifications for each changed core objects are collected.
    // Notifications for the same core object are merged to form ONE notification for one core object by calling <c>Merge</c> method of <c>CoreObjectNotification</c>.
    // This class is not public because it is a helper to build up the transfer to a SAL representation of the change.
    // </summary>
    internal class CoreObjectNotifications : ICoreObjectNotifications
    {
        private readonly ICoreObjectLookup m_CoreObjectLookup;
        /// <summary>
        /// Keyed by the notified id, not by the looked-up object's Id, so every later notification
        /// for the same id merges into one entry.
        /// </summary>
        private readonly IDictionary<ObjectId, CoreObjectNotification> m_ObjectChanges;

        /// <summary>
        /// Create collected change notifications of a set of core objects. 
        /// </summary>
        /// <param name="coreObjectLookup">Used to lookup the core objects which are changed.</param>
        /// <param name="notificationType">Type of notification regarding the notification packet.</param>
        private CoreObjectNotifications(ICoreObjectLookup coreObjectLookup, NotificationType notificationType)
        {
            m_CoreObjectLookup = coreObjectLookup;
            NotificationType = notificationType;
            m_ObjectChanges = new Dictionary<ObjectId, CoreObjectNotification>();
        }

        /// <summary>
        /// Create a collected notification for core objects.
        /// </summary>
        /// <param name="coreObjectLookup">Used to lookup the core objects which are changed.</param>
        /// <param name="notificationType">Type of notification regarding the notification packet.</param>
        /// <returns>Collected notifications for core objects.</returns>
        public static CoreObjectNotifications Create(ICoreObjectLookup coreObjectLookup, NotificationType notificationType)
        {
            return new CoreObjectNotifications(coreObjectLookup, notificationType);
        }

        /// <summary>
        /// Add a further notification.
        /// </summary>
        /// <param name="changedObject">Changed object</param>
        /// <param name="objectCreated"> Specify whether the instance was created.</param>
        /// <param name="objectDeleted"> Specify whether the instance was deleted.</param>
        /// <param name="attributes">Collection of changed properties. Properties can be included multiple times.</param>
        /// <param name="relations">Collection of changed links. Links can be included multiple times.</param>
        internal void AddCoreObjectNotification(ObjectId changedObject, bool objectCreated, bool objectDeleted, IEnumerable<IAttributeNotification> attributes, IEnumerable<ILinkChange> relations)
        {
            if (attributes == null) { throw new ArgumentNullException(nameof(attributes)); }
            if (relations == null) { throw new ArgumentNullException(nameof(relations)); }

            // Only the first notification for an id creates an entry and triggers a lookup; later
            // ones merge, keeping one entry per object.
            if (!m_ObjectChanges.ContainsKey(changedObject))
            {
                // lookup the object is expensive, so we do that only for the first notification of a object...
                var coreElement = objectDeleted ? m_CoreObjectLookup.LookupInstance(changedObject, new LoadParams() {ReturnDeletedObjects = true })
                																	: m_CoreObjectLookup.LookupInstance(changedObject);
                var Changes = new NotificationDescription(NotificationType, objectCreated, objectDeleted, coreElement?.IsTRef ?? false, attributes, relations);

                var newObjectNotification = new CoreObjectNotification(NotificationType, coreElement, Changes);
                // Add is safe here because the ContainsKey check above guarantees the key is
                // absent.
                m_ObjectChanges.Add(changedObject, newObjectNotification);
            }
            else
                m_ObjectChanges[changedObject].Merge(objectCreated, objectDeleted, attributes, relations);
        }

        
        /// <see cref="ICoreObjectNotifications.NotificationType" />
        public NotificationType NotificationType { get; }

        /// <see cref="ICoreObjectNotifications.ObjectChanges" />
        public IEnumerable<ICoreObjectNotification> ObjectChanges { get { return m_ObjectChanges.Values; } }
    }

    // <summary>
    // NotificationDescription is notification description for core object presenting information about the changed attributes and changed links.
    // This class is not public because it is a helper to build up the transfer to a SAL representation of the change.
    // </summary>
    internal class NotificationDescription : ICoreObjectDescription
    { 
        private readonly IList<IAttributeNotification> m_Attributes;
        private readonly IList<ILinkChange> m_Relations;

                
        // <see cref="ICoreObjectDescription.NotificationType" />
        public NotificationType NotificationType { get; }

        // <see cref="ICoreObjectDescription.ObjectCreated" />        
        public bool ObjectCreated { get; private set; }

        // <see cref="ICoreObjectDescription.ObjectDeleted" />       
        public bool ObjectDeleted { get; private set; }

        // <see cref="ICoreObjectDescription.IsTRef" />    
        public bool IsTRef { get; private set; }

        // <see cref="ICoreObjectDescription.Attributes" />    
        public IEnumerable<IAttributeNotification> Attributes { get { return m_Attributes; } }

        // <see cref="ICoreObjectDescription.Relations" />    
        public IEnumerable<ILinkChange> Relations { get { return m_Relations; } }


        public NotificationDescription(NotificationType notificationType, bool objectCreated, bool objectDeleted, bool isTRef, IEnumerable<IAttributeNotification> changedAttributes, IEnumerable<ILinkChange> changedRelations)
        {
            NotificationType = notificationType;
            ObjectCreated = objectCreated;
            ObjectDeleted = objectDeleted;
            IsTRef = isTRef;
            // copy the enumeration or create a new collection -> do not use the provided Collection!
            m_Attributes = new List<IAttributeNotification>(changedAttributes ?? new IAttributeNotification[0]);
            m_Relations = new List<ILinkChange>(changedRelations ?? new ILinkChange[0]);
        }

        /// <summary>
        /// Merge informations from a new notification with an existing notification.
        /// </summary>
        /// <param name="objectCreated">Specify whether the instance was created.</param>
        /// <param name="objectDeleted">Specify whether the instance was deleted.</param>
        /// <param name="isTRef">Specify whether the core object is for Vxx.</param>
        /// <param name="attributes">Collection of changed properties. Properties can be included multiple times.</param>
        /// <param name="relations">Collection of changed links. Links can be included multiple times.</param>
        internal void Merge(bool objectCreated, bool objectDeleted, bool isTRef, IEnumerable<IAttributeNotification> attributes, IEnumerable<ILinkChange> relations)
        {
            if (attributes == null) { throw new ArgumentNullException(nameof(attributes)); }
            if (relations == null) { throw new ArgumentNullException(nameof(relations)); }

            // The flags are only ever raised, never cleared, so merge order does not matter for
            // them.
            if (objectCreated)
                ObjectCreated = true;
            if (objectDeleted)
                ObjectDeleted = true;
            if (isTRef)
                IsTRef = true;
            // Duplicates are dropped by Contains, which uses the element's equality; the check is
            // linear, so merging n items into m costs about n*m comparisons.
            foreach (var att in attributes)
                if (!m_Attributes.Contains(att))
                    m_Attributes.Add(att);

            foreach (var rel in relations)
                if (!m_Relations.Contains(rel))
                    m_Relations.Add(rel);
        }
    }
}
