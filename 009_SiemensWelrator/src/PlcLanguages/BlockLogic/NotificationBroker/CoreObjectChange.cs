/*
 * Turns the change record of one changed object into an observer-facing ICoreObjectChange. The
 * static ToCoreObjectChanges methods read the changed object ids for a NotificationId from
 * IModelChanges. One overload first drops ids outside an observed set. Each remaining id becomes
 * one instance carrying that id's IObjectChanges. The Is* flags and Get* methods pass straight
 * through to that record. CoreObject resolves the object through the ICoreContext once it
 * succeeds, while GetDeletedCoreObject asks the context again and includes deleted objects.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.NotificationBroker
{
    using IObjectChanges = Siemens.Automation.ObjectFrame.Notification.IObjectChanges;
    /// <summary>
    /// Based on the OF ObjectChange designed to provide change information in an observer friendly manner
    /// </summary>
    internal sealed class CoreObjectChange : ICoreObjectChange
    {
        private readonly ICoreContext m_CoreContext;
        /// <summary>
        /// Change record for this one object; every Is* flag and Get* method reads it directly,
        /// with no null check.
        /// </summary>
        private readonly IObjectChanges m_ObjectChanges;

        /// <summary>
        /// Enables public access to the remembered CoreObject associated with the ObjectId
        /// </summary>
        public ICoreObject CoreObject
        {
            // The ?? assignment caches only a non-null lookup result, so if the object cannot be
            // found, every later access repeats the lookup.
            get { return m_CoreObject ?? (m_CoreObject = m_CoreContext.LookupInstance(ObjectId)); }
        }
        private ICoreObject m_CoreObject;

        public InvalidationHandle InvalidationHandle
        {
            get;
            private set;
        }

        public NotificationType Notification
        {
            get;
            private set;
        }

        public ObjectId ObjectId
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Unlike CoreObject, this asks the context to return deleted objects too, and it is not
        /// cached, so each call performs a new lookup.
        /// </summary>
        public ICoreObject GetDeletedCoreObject()
        {
            return m_CoreContext.LookupInstance(ObjectId, new LoadParams { ReturnDeletedObjects = true });
        }

        /// <summary>
        /// The parameter order here (notification before objectId) differs from CreateFromObjectId,
        /// which swaps the two when forwarding.
        /// </summary>
        private CoreObjectChange(ICoreContext coreContext,
                                 InvalidationHandle invalidationHandle,
                                 NotificationType notification,
                                 ObjectId objectId,
                                 IObjectChanges objectChanges)
        {
            InvalidationHandle = invalidationHandle;
            Notification = notification;
            ObjectId = objectId;
            m_CoreContext = coreContext;
            m_ObjectChanges = objectChanges;
        }

        internal static ICoreObjectChange CreateFromObjectId(ICoreContext coreContext,
                                                             InvalidationHandle invalidationHandle,
                                                             ObjectId objectId,
                                                             NotificationType notification,
                                                             Automation.ObjectFrame.Notification.IObjectChanges objectChanges)
        {
            return new CoreObjectChange(coreContext, invalidationHandle, notification, objectId, objectChanges);
        }
        
        /// <summary>
        /// Yields one change per changed object for the notification id, with no filtering; the
        /// query is deferred, so GetObjectChanges runs per element during enumeration and every
        /// enumeration builds fresh instances with empty CoreObject caches.
        /// </summary>
        internal static IEnumerable<ICoreObjectChange> ToCoreObjectChanges(ICoreContext coreContext,
                                                                           InvalidationHandle invalidationHandle,
                                                                           NotificationType notificationType,
                                                                           IModelChanges modelChanges,
                                                                           NotificationId notificationId)
        {
            return modelChanges.GetChangedObjects(notificationId)
                            .Select(changedObject => CreateFromObjectId(coreContext, invalidationHandle,
                                                                        changedObject, notificationType,
                                                                        modelChanges.GetObjectChanges(changedObject)));
        }

        /// <summary>
        /// Returns a IEnumerable of CoreObjectChanges which where requested by the notification system
        /// </summary>
        public static IEnumerable<ICoreObjectChange> ToCoreObjectChanges(ICoreContext coreContext,
                                                                         InvalidationHandle invalidationHandle,
                                                                         NotificationType notificationType,
                                                                         IModelChanges modelChanges,
                                                                         NotificationId notificationId,
                                                                         System.Collections.Generic.HashSet<ObjectId> observedObjectIds)
        {
            // Ids not in observedObjectIds are dropped before GetObjectChanges or any instance
            // creation, so an empty set yields nothing; the set is read during enumeration, not
            // when this method is called.
            return modelChanges.GetChangedObjects(notificationId)
                .Where(observedObjectIds.Contains)
                .Select(changedObject => CreateFromObjectId(coreContext, invalidationHandle,
                                                            changedObject, notificationType,
                                                            modelChanges.GetObjectChanges(changedObject)));
        }

        /// <summary>
        /// These flags and the Get* methods below return whatever the wrapped IObjectChanges
        /// reports, without combining or caching it.
        /// </summary>
        public bool IsCreated
        {
            get { return m_ObjectChanges.IsCreated; }
        }

        public bool IsDeleted
        {
            get { return m_ObjectChanges.IsDeleted; }
        }

        public bool IsAttributesChanged
        {
            get { return m_ObjectChanges.IsAttributesChanged; }
        }

        public bool IsLinksChanged
        {
            get { return m_ObjectChanges.IsLinksChanged; }
        }

        public bool IsLinkSequenceChanged
        {
            get { return m_ObjectChanges.IsLinkSequenceChanged; }
        }

        public bool IsChanged
        {
            get { return m_ObjectChanges.IsChanged; }
        }

        public bool IsFixedIndexLinksPositionChanged
        {
            get { return m_ObjectChanges.IsFixedIndexLinksPositionChanged; }
        }

        public IEnumerable<IAttributeChange> GetChangedAttributes()
        {
            return m_ObjectChanges.GetChangedAttributes();
        }

        public IEnumerable<ILinkChange> GetChangedLinks()
        {
            return m_ObjectChanges.GetChangedLinks();
        }

        public IEnumerable<IFixedIndexLinkChange> GetChangedFixedIndexLinks()
        {
            return m_ObjectChanges.GetChangedFixedIndexLinks();
        }

        public IEnumerable<ILinkSequenceChange> GetLinkSequenceChanges()
        {
            return m_ObjectChanges.GetLinkSequenceChanges();
        }
    }
}    
