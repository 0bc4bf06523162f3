/*
 * Collects one batch of tag changes into three buckets and later replays them to a notification
 * handler inside a single transaction. CollectRelevantNotifications walks each tag and its flags.
 * It adds created and deleted tags as core objects without duplicates, and it turns the remaining
 * flags into a list of notification change types kept in a nested map keyed by the internal tag.
 * HasChanges tells the caller whether anything was collected. HandleNotification then reports
 * deletions first, then modifications, then creations.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.SplTags;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.Tags.DOLExternal.Notification;
using Siemens.Welrator.Lang.Tags.LegacySupport;
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Tag
{

    /// <summary>
    /// A queue entry registered under SubscriptionKeys.OnTagCreatedDeletedChanged; one instance
    /// holds what was collected from a changes batch and can be passed to several handlers in turn.
    /// </summary>
    internal class TagCreatedDeletedChangedNotificationManager : NotificationQueueEntry
    {
        /// <summary>
        /// Stays null until some tag yields at least one modification type; HasChanges and
        /// HandleNotification both treat null as "no modifications".
        /// </summary>
        private TagChanges m_ChangedTags;
        /// <summary>
        /// Compared with List.Contains, so a tag that appears twice in a batch is recorded once;
        /// the same holds for m_DeletedTags.
        /// </summary>
        private List<ICoreObject> m_CreatedTags;
        private List<ICoreObject> m_DeletedTags;

        public TagCreatedDeletedChangedNotificationManager() : base(SubscriptionKeys.OnTagCreatedDeletedChanged)
        {
            m_ChangedTags = null;
            m_CreatedTags = new List<ICoreObject>();
            m_DeletedTags = new List<ICoreObject>();
        }

        /// <summary>
        /// One tag can land in several buckets: a pair flagged Created and Name is added to
        /// m_CreatedTags and also gets a Name entry in the modified map.
        /// </summary>
        public void CollectRelevantNotifications(ITagChanges changes)
        {
            foreach (KeyValuePair<Siemens.Welrator.Lang.Tags.DOLExternal.Tag.ITag, TagChangeTypes> pair in changes.Changes)
            {
                TagChangeTypes changedFlags = pair.Value;
                var tag = pair.Key;
                // A fresh list per tag, because it becomes the stored value in TagChanges and must
                // not be shared between tags.
                IList<NotificationChangeTypes> notificationChangeTypes = new List<NotificationChangeTypes>();
                bool containsNameChanges = false;

                if (changedFlags.HasFlag(TagChangeTypes.Created))
                {
                    var createdTag = tag.ToCoreObject();
                    if (!m_CreatedTags.Contains(createdTag))
                    {
                        m_CreatedTags.Add(createdTag);
                    }
                }
                if (changedFlags.HasFlag(TagChangeTypes.Deleted))
                {
                    var deletedTag = tag.ToCoreObject();
                    if (!m_DeletedTags.Contains(deletedTag))
                    {
                        m_DeletedTags.Add(deletedTag);
                    }
                }
                if (changedFlags.HasFlag(TagChangeTypes.Name))
                {
                    notificationChangeTypes.Add(NotificationChangeTypes.Name);
                    containsNameChanges = true;
                }
                if (changedFlags.HasFlag(TagChangeTypes.Address))
                {
                    notificationChangeTypes.Add(NotificationChangeTypes.Address);
                }
                if (changedFlags.HasFlag(TagChangeTypes.Type))
                {
                    notificationChangeTypes.Add(NotificationChangeTypes.Type);
                }
                if (changedFlags.HasFlag(TagChangeTypes.ModifiedTime))
                {
                    notificationChangeTypes.Add(NotificationChangeTypes.ModifiedTime);
                }
                // Unspecific says nothing about what changed, so it is expanded into six change
                // types so that handlers refresh every state it may touch.
                if (changedFlags.HasFlag(TagChangeTypes.Unspecific))
                {
                    notificationChangeTypes.Add(NotificationChangeTypes.DuplicateState);
                    notificationChangeTypes.Add(NotificationChangeTypes.AddressMode);
                    notificationChangeTypes.Add(NotificationChangeTypes.HmiStructureTypeRelevant);
                    notificationChangeTypes.Add(NotificationChangeTypes.HmiVisible);
                    notificationChangeTypes.Add(NotificationChangeTypes.IsFailSafe);
                    // Whenever the tags have been compiled, the compile info will change. We have to update this info.
                    notificationChangeTypes.Add(NotificationChangeTypes.CompileStatus);
                }

                // A tag flagged only Created or Deleted yields an empty list and stays out of the
                // modified map, so m_ChangedTags remains null when no tag carries other flags.
                if (notificationChangeTypes.Count != 0)
                {
                    if (m_ChangedTags == null)
                    {
                        m_ChangedTags = new TagChanges();
                    }
                    // The modified map is keyed by the IImTag from ImTagFactory, while the created
                    // and deleted lists hold core objects.
                    IImTag internalTag = ImTagFactory.GetImTag(tag);
                    m_ChangedTags.AddChangedTag(internalTag, notificationChangeTypes, containsNameChanges);
                }
            }
        }

        /// <summary>
        /// Maps each internal tag to its change types and records whether any added entry carried a
        /// name change.
        /// </summary>
        private class TagChanges
        {
            private readonly Dictionary<IImTag, IList<NotificationChangeTypes>> m_ChangedTags;

            public TagChanges()
            {
                m_ChangedTags = new Dictionary<IImTag, IList<NotificationChangeTypes>>();
            }

            /// <summary>
            /// The first registration wins: if the tag is already present, the new list and name
            /// flag are dropped. Example: adding [Address] with false, then [Name] with true, keeps
            /// [Address] and leaves ContainsNameChanges false.
            /// </summary>
            public void AddChangedTag(IImTag tag, IList<NotificationChangeTypes> changeTypes, bool containsNameChanges)
            {
                if (!m_ChangedTags.ContainsKey(tag))
                {
                    m_ChangedTags.Add(tag, changeTypes);
                    this.ContainsNameChanges |= containsNameChanges;
                }
            }

            public Dictionary<IImTag, IList<NotificationChangeTypes>> ChangedTags => m_ChangedTags;

            /// <summary>
            /// Determines, whether m_ChangedTags contain any notification changes to names.
            /// </summary>
            public bool ContainsNameChanges { get; private set; }
        }

        /// <summary>
        /// A non-null m_ChangedTags always holds an entry, since it is only created right before
        /// AddChangedTag is called.
        /// </summary>
        public bool HasChanges()
        {
            return (m_ChangedTags != null) || m_CreatedTags.Count > 0 || m_DeletedTags.Count > 0;
        }

        /// <summary>
        /// Empty buckets are skipped, and all calls share one handler transaction.
        /// </summary>
        public override void HandleNotification(IIdentNotificationHandler notificationHandler)
        {
            using (notificationHandler.Transaction())
            {
                if (m_DeletedTags.Count > 0)
                {
                    notificationHandler.OnTagDeleted(m_DeletedTags);
                }
                if (m_ChangedTags != null)
                {
                    notificationHandler.OnTagModified(m_ChangedTags.ChangedTags);
                }
                if (m_CreatedTags.Count > 0)
                {
                    notificationHandler.OnTagCreated(m_CreatedTags);
                }
            }
        }
    }
}
