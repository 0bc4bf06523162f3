/*
 * Wraps one changed object from a model notification together with its resolved core object, and
 * forwards every change query (created, deleted, attributes, links, sequences) to the underlying
 * per-object change record. The creators resolve the object through an ICoreObjectLookup, first
 * normally and then including deleted objects, so deletion notifications can still carry the
 * object. ToCoreObjectChanges turns all objects changed under one notification id into such
 * wrappers.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.Common.Notification
{
    internal sealed class CoreObjectChange : ICoreObjectChange, IObjectChanges
    {
        #region Fields
        private readonly IObjectChanges m_ObjectChanges;
        #endregion
        #region Properties

        public NotificationType Notification { get; }
        public ObjectId ObjectId { get; }

        /// <summary>
        /// False when neither lookup found the object, since CoreObject is then null.
        /// </summary>
        public bool IsTrefChange { get => CoreObject != null && CoreObject.IsTRef; }

        /// <summary>
        /// Needed for objects already removed: the plain lookup used by CreateFromObjectId does not
        /// return them, so this retry explicitly asks for deleted objects as well.
        /// </summary>
        private static ICoreObject GetDeletedCoreObject(ICoreObjectLookup lookup, ObjectId objectId)
        {
            ILoadParams loadParams = new LoadParams()
            {
                ReturnDeletedObjects = true,
            };
            return lookup.LookupInstance(objectId, loadParams);
        }
        #endregion Properties

        #region ICoreObjectChange Interface

        public ICoreObject CoreObject { get; }
        #endregion ICoreObjectChange Interface

        #region Construction
        private CoreObjectChange(NotificationType notification, ObjectId objectId, ICoreObject coreObject, IObjectChanges objectChanges)
        {
            Notification = notification;
            ObjectId = objectId;
            CoreObject = coreObject;
            m_ObjectChanges = objectChanges;
        }
        #endregion Construction

        #region Creators
        internal static ICoreObjectChange CreateFromObjectId(ICoreObjectLookup instanceLookup, ObjectId objectId, NotificationType notification, IObjectChanges objectChanges)
        {
            // The deleted-object lookup runs only when the plain lookup yields null; if both yield
            // null the change is still created, with a null CoreObject.
            ICoreObject coreObject = instanceLookup.LookupInstance(objectId) ?? GetDeletedCoreObject(instanceLookup, objectId);
            return new CoreObjectChange(notification, objectId, coreObject, objectChanges);
        }

        /// <summary>
        /// coreObject must not be null, since its Id is read to fill ObjectId.
        /// </summary>
        internal static ICoreObjectChange CreateFromCoreObject(ICoreObject coreObject, NotificationType notification, IObjectChanges objectChanges)
        {
            return new CoreObjectChange(notification, coreObject.Id, coreObject, objectChanges);
        }

        internal static IEnumerable<ICoreObjectChange> ToCoreObjectChanges(ICoreObjectLookup instanceLookup, NotificationType notificationType, IModelChanges modelChanges, NotificationId notificationId)
        {
            // Lazy: the lookups and the per-object change retrieval happen only when the sequence
            // is enumerated, and they are repeated on every enumeration.
            return modelChanges
                .GetChangedObjects(notificationId)
                .Select(changedObject => CreateFromObjectId(instanceLookup, changedObject, notificationType, modelChanges.GetObjectChanges(changedObject)));
        }
        internal static IList<ICoreObjectChange> ToCoreObjectChangesList(ICoreObjectLookup instanceLookup, NotificationType notificationType, IModelChanges modelChanges, NotificationId notificationId)
        {
            // Materialises the sequence once, so each lookup runs a single time and callers can
            // enumerate the result repeatedly.
            return ToCoreObjectChanges(instanceLookup, notificationType, modelChanges, notificationId).ToList();
        }
        #endregion Creators

        #region IObjectChanges Interface
        /// <summary>
        /// Each IObjectChanges member below delegates to the record passed at construction, so this
        /// wrapper can be handed on wherever per-object changes are expected.
        /// </summary>
        public bool IsCreated => m_ObjectChanges.IsCreated;

        public bool IsDeleted => m_ObjectChanges.IsDeleted;

        public bool IsAttributesChanged => m_ObjectChanges.IsAttributesChanged;

        public bool IsLinksChanged => m_ObjectChanges.IsLinksChanged;

        public bool IsLinkSequenceChanged => m_ObjectChanges.IsLinkSequenceChanged;

        public bool IsChanged => m_ObjectChanges.IsChanged;

        public bool IsFixedIndexLinksPositionChanged => m_ObjectChanges.IsFixedIndexLinksPositionChanged;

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
        #endregion IObjectChanges Interface
    }
}
