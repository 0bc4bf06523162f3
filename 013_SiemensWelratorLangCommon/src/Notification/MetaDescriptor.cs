/*
 * Collects, through chained Add calls, what a meta notification subscriber wants to hear about:
 * creation and deletion of objects and of TRefs, attribute descriptors, link relations and
 * core-text relations per category type. The same instance then exposes the collected settings
 * read-only through IMetaDescription, together with the notification type, valid types, instance
 * filter and a factory for the notification object. Settings only accumulate; nothing removes
 * them.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.Common.Notification
{
    internal class MetaDescriptor : IMetaDescriptor, IMetaDescription
    {
        #region Fields
        private Func<IMetaNotification> m_MetaNotificationFactoryFunc;

        /// <summary>
        /// The four flags start false and are only ever switched on by the matching Add methods.
        /// </summary>
        private bool m_NotifyCreation;
        private bool m_NotifyDeletion;
        private bool m_NotifyTrefCreation;
        private bool m_NotifyTrefDeletion;

        private readonly IList<AttributeDescriptor> m_AttributeDescriptions;
        private readonly IList<RelationId> m_NotifyLinks;
        /// <summary>
        /// Maps a category type to the backward relation ids registered for it; every value is a
        /// List created in AddCoreText.
        /// </summary>
        private readonly IDictionary<TypeId, IEnumerable<RelationId>> m_CategorisedCoreTextBackRelations;
        #endregion
        #region Construction
        /// <summary>
        /// Only the factory and validTypes are null-checked; filter is stored as given, and the
        /// shorter constructor passes ObjectIdFilter.AnyInstance so every instance matches.
        /// </summary>
        internal MetaDescriptor(Func<IMetaNotification> metaNotificationFactoryFunc, NotificationType notificationType, IEnumerable<TypeId> validTypes, IInstanceFilter filter)
        {
            if (metaNotificationFactoryFunc == null)
            {
                throw new ArgumentNullException(nameof(metaNotificationFactoryFunc));
            }
            if (validTypes == null)
            {
                throw new ArgumentNullException(nameof(validTypes));
            }

            m_MetaNotificationFactoryFunc = metaNotificationFactoryFunc;
            TypeOfNotification = notificationType;
            ValidTypes = validTypes;
            Filter = filter;

            m_AttributeDescriptions = new List<AttributeDescriptor>();
            m_NotifyLinks = new List<RelationId>();
            m_CategorisedCoreTextBackRelations = new Dictionary<TypeId, IEnumerable<RelationId>>();
        }

        internal MetaDescriptor(Func<IMetaNotification> metaNotificationFactoryFunc, NotificationType notificationType, IEnumerable<TypeId> validTypes) : this(metaNotificationFactoryFunc, notificationType, validTypes, ObjectIdFilter.AnyInstance)
        {
        }
        #endregion

        #region IMetaDescriptor Interface
        /// <summary>
        /// Each Add method returns this so calls can be chained, e.g.
        /// descriptor.AddCreated().AddDeleted().
        /// </summary>
        public IMetaDescriptor AddCreated()
        {
            m_NotifyCreation = true;
            return this;
        }

        public IMetaDescriptor AddDeleted()
        {
            m_NotifyDeletion = true;
            return this;
        }

        public IMetaDescriptor AddTrefCreated()
        {
            m_NotifyTrefCreation = true;
            return this;
        }

        public IMetaDescriptor AddTrefDeleted()
        {
            m_NotifyTrefDeletion = true;
            return this;
        }

        /// <summary>
        /// No duplicate check here: adding the same descriptor twice stores it twice, unlike
        /// AddCoreText.
        /// </summary>
        public IMetaDescriptor AddAttributeDescription(AttributeDescriptor attributeDescription)
        {
            m_AttributeDescriptions.Add(attributeDescription);
            return this;
        }

        public IMetaDescriptor AddLink(RelationId link)
        {
            m_NotifyLinks.Add(link);
            return this;
        }

        public IMetaDescriptor AddCoreText(TypeId categoryTypeId, RelationId forwardRelationId, RelationId backwardRelationId)
        {
            if (!m_CategorisedCoreTextBackRelations.ContainsKey(categoryTypeId))
            {
                m_CategorisedCoreTextBackRelations.Add(categoryTypeId, new List<RelationId>());
            }

            // The cast holds because the branch above always inserts a List for a new category.
            var backwardRelationIds = (IList<RelationId>)m_CategorisedCoreTextBackRelations[categoryTypeId];
            if (!backwardRelationIds.Contains(backwardRelationId))
            {
                backwardRelationIds.Add(backwardRelationId);
            }

            // The forward relation goes into the same link list as AddLink, but without
            // duplicates. Example: AddCoreText(T, F, B) called twice leaves one B under T and one
            // F in NotifyLinks.
            if (!m_NotifyLinks.Contains(forwardRelationId))
            {
                m_NotifyLinks.Add(forwardRelationId);
            }

            return this;
        }
        #endregion IMetaDescriptor Interface
        #region IMetaDescription Interface
        public bool NotifyCreation => m_NotifyCreation;
        public bool NotifyDeletion => m_NotifyDeletion;
        public bool NotifyTrefCreation => m_NotifyTrefCreation;
        public bool NotifyTrefDeletion => m_NotifyTrefDeletion;

        public NotificationType TypeOfNotification { get; }
        public IEnumerable<TypeId> ValidTypes { get; }
        public IInstanceFilter Filter { get; }

        public IEnumerable<AttributeDescriptor> AttributeDescriptions => m_AttributeDescriptions;
        public IEnumerable<RelationId> NotifyLinks => m_NotifyLinks;
        public IDictionary<TypeId, IEnumerable<RelationId>> CategorisedCoreTextBackRelations => m_CategorisedCoreTextBackRelations;

        /// <summary>
        /// A new notification object is produced by the supplied factory on each call.
        /// </summary>
        public IMetaNotification CreateMetaNotification()
        {
            return m_MetaNotificationFactoryFunc();
        }
        #endregion IMetaDescription Interface
    }
}
