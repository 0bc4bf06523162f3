/*
 * Collects the changes for one notification: flags for creation, deletion and TRef, a list of
 * property descriptions, and one merged link description per relation id. The Add methods only set
 * flags or add items, and nothing is ever cleared, so a description only gathers more as changes
 * are reported. AddLink folds link changes that share a relation id into the description stored
 * first, using the addition and removal steps of SimpleLinkChangeDescription.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Notifications
{
    public class SimpleNotificationDescription : INotificationDescription
    {
        private readonly IList<IPropertyDescription> m_Properties;
        private readonly NotificationType m_NotificationType;
        /// <summary>
        /// Keyed by relation id, so Links has at most one entry for each relation.
        /// </summary>
        private readonly IDictionary<int, SimpleLinkChangeDescription> m_RelationIdToLinks;
        private bool m_Created;
        private bool m_Deleted;
        private bool m_IsTRef;

        public NotificationType NotificationType
        {
            get { return m_NotificationType; }
        }

        public bool ObjectCreated
        {
            get { return m_Created; }
        }

        public bool ObjectDeleted
        {
            get { return m_Deleted; }
        }

        public bool IsTRef
        {
            get { return m_IsTRef; }
        }

        public IEnumerable<IPropertyDescription> Properties
        {
            get { return m_Properties; }
        }

        public IEnumerable<ILinkChangeDescription> Links
        {
            get { return m_RelationIdToLinks.Values; }
        }

        public SimpleNotificationDescription(NotificationType notificationType)
        {
            m_NotificationType = notificationType;
            m_Properties = new List<IPropertyDescription>();
            m_RelationIdToLinks = new PEDictionary<int, SimpleLinkChangeDescription>();
        }

        public void AddCreated()
        {
            m_Created = true;
        }

        public void AddDeleted()
        {
            m_Deleted = true;
        }

        public void AddIsTRef()
        {
            m_IsTRef = true;
        }

        public void AddProperty(IPropertyDescription property)
        {
            // Nothing is checked, so duplicate or null descriptions are kept as given.
            m_Properties.Add(property);
        }

        public void AddLink(SimpleLinkChangeDescription linkChange)
        {
            if (ReferenceEquals(linkChange, null))
            {
                throw new ArgumentNullException("linkChange");
            }

            int relationId = linkChange.RelationId;
            // The first description for a relation id is stored as it is and later calls change
            // that same instance, so the caller's object can be modified afterwards. The later
            // description's type filter is not kept.
            if (m_RelationIdToLinks.ContainsKey(relationId))
            {
                SimpleLinkChangeDescription description = m_RelationIdToLinks[relationId];
                // An out-of-range change type throws here only when the id is already present; a
                // new id is stored without this check.
                switch (linkChange.LinkChangeType)
                {
                    case LinkChangeTypes.None:
                        break;
                    case LinkChangeTypes.Added:
                        description.AddLinkAddition();
                        break;
                    case LinkChangeTypes.Removed:
                        description.AddLinkRemoval();
                        break;
                    // Changed applies both steps, so the stored entry always ends as Changed. For
                    // example, stored Added becomes Added after the addition and then Changed
                    // after the removal.
                    case LinkChangeTypes.Changed:
                        description.AddLinkAddition();
                        description.AddLinkRemoval();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("linkChange");
                }
            }
            else
            {
                m_RelationIdToLinks.Add(relationId, linkChange);
            }
        }
    }
}
