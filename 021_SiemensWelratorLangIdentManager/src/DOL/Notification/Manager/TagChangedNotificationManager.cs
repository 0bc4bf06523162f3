/*
 * Collects tag changes from a model-change set, grouped by the target each tag belongs to, and
 * later gives each handler the changes recorded for its own target. CollectRelevantNotifications
 * resolves each changed object to a tag, turns its changed attribute names into
 * NotificationChangeTypes and stores a non-empty result in a per-target ChangedTagsForTarget.
 * HandleNotification calls OnTagModified inside a transaction for handlers whose target has an
 * entry. ResetCachesOfDataProviderForTags clears the tag data provider's caches for targets where
 * a tag name changed.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.SplTags;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    internal class TagChangedNotificationManager : NotificationQueueEntry
    {
        /// <summary>
        /// A target appears only once it has at least one tag with a recognised change, so
        /// HasChangesForTarget means real changes exist.
        /// </summary>
        private readonly PEDictionary<ICoreObject, ChangedTagsForTarget> m_ChangedTagsByTarget;
        /// <summary>
        /// Used to turn changed object ids back into core objects.
        /// </summary>
        private readonly ICoreContext m_Context;

        private TagChangedNotificationManager(ICoreContext context)
            : base(SubscriptionKeys.OnTagChanged)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            m_ChangedTagsByTarget = new PEDictionary<ICoreObject, ChangedTagsForTarget>();
            m_Context = context;
        }

        internal static TagChangedNotificationManager CreateInstance(ICoreContext context)
        {
            return new TagChangedNotificationManager(context);
        }

        public override void HandleNotification(IIdentNotificationHandler notificationHandler)
        {
            // A target without an entry gets no callback and no transaction.
            ChangedTagsForTarget changedTagsForTarget = null;
            if (m_ChangedTagsByTarget.ContainsKey(notificationHandler.Target))
            {
                changedTagsForTarget = m_ChangedTagsByTarget[notificationHandler.Target];
            }
            if (changedTagsForTarget != null)
            {
                using (notificationHandler.Transaction())
                {
                    notificationHandler.OnTagModified(changedTagsForTarget.ChangedTags);
                }
            }
        }

        /// <summary>
        /// modelChanges must not be null; the id selects which changed objects to take from it.
        /// </summary>
        public void CollectRelevantNotifications(IModelChanges modelChanges, NotificationId id)
        {
            if (modelChanges == null)
            {
                throw new ArgumentNullException("modelChanges");
            }
            // A null id list means there is nothing to collect; the method returns without
            // touching the stored changes.
            IEnumerable<ObjectId> affectedIds = modelChanges.GetChangedObjects(id);
            if (affectedIds == null)
            {
                return;
            }
            foreach (var objectId in affectedIds)
            {
                ICoreObject tagCoreObject = m_Context.LookupInstance(objectId);
                // Ids that no longer resolve to an object in the context are skipped.
                if (tagCoreObject != null)
                {
                    // Grouping uses the tag's own target, so one change set can fill entries for
                    // several targets.
                    ICoreObject target = tagCoreObject.GetTarget();
                    var tagService = target.GetTagService();
                    var imTag = ImTagFactory.GetImTag(tagCoreObject, tagService);

                    IObjectChanges objectChanges = modelChanges.GetObjectChanges(objectId);

                    // Built anew for each tag and handed to ChangedTagsForTarget as is; its order
                    // follows the order of the changed attributes.
                    IList<NotificationChangeTypes> changeTypes = new List<NotificationChangeTypes>();
                    bool containsTagNameChanges = false;
                    foreach (IAttributeChange attributeChange in objectChanges.GetChangedAttributes())
                    {
                        switch (attributeChange.AttributeName)
                        {
                            // The new name is read back from the tag's attribute set; a null,
                            // empty or non-string value adds no change and leaves the name flag
                            // unset.
                            case "Name":
                                var tagName =
                                    ((IGenericAttributeSet)tagCoreObject.GetAttributeSet(attributeChange.AttributeSetInfo,
                                        GenericInterfaceMode.Read))
                                        .GetAttribute(attributeChange.AttributeName) as string;
                                if (string.IsNullOrEmpty(tagName))
                                {
                                    break;
                                }
                                changeTypes.Add(NotificationChangeTypes.Name);
                                containsTagNameChanges = true;
                                break;
                            case "LogicalAddress":
                                changeTypes.Add(NotificationChangeTypes.Address);
                                break;
                            case "DuplicateState":
                                changeTypes.Add(NotificationChangeTypes.DuplicateState);
                                break;
                            case "AddressMode":
                                changeTypes.Add(NotificationChangeTypes.AddressMode);
                                break;
                            // Both attributes map to a single Type entry: a change of DataType and
                            // DisplayTypeName together adds Type once.
                            case "DataType":
                            case "DisplayTypeName":
                                if (changeTypes.Contains(NotificationChangeTypes.Type))
                                {
                                    break;
                                }
                                changeTypes.Add(NotificationChangeTypes.Type);
                                break;
                            case "HmiStructureTypeRelevant":
                                changeTypes.Add(NotificationChangeTypes.HmiStructureTypeRelevant);
                                break;
                            case "HmiVisible":
                                changeTypes.Add(NotificationChangeTypes.HmiVisible);
                                break;
                            case "IsFailSafe":
                                changeTypes.Add(NotificationChangeTypes.IsFailSafe);
                                break;
                            case "IsValid":
                                changeTypes.Add(NotificationChangeTypes.CompileStatus);
                                break;
                            case "ModifiedTime":
                                // A ModifiedTime change counts only when TagNotificationHelper
                                // judges it relevant for this tag; attribute names not listed here
                                // are ignored.
                                if (TagNotificationHelper.CheckForRelevantTagChange(
                                    TagServiceEncapsulatingModule.GetImTagService(imTag.StorageObject), imTag))
                                {
                                    changeTypes.Add(NotificationChangeTypes.ModifiedTime);
                                }
                                break;
                        }
                    }

                    // Example: a Name change to a non-empty value plus a DataType change yields
                    // Name and Type with the name flag set; a tag whose only changes are unlisted
                    // attributes is not recorded and adds no entry for its target.
                    if (changeTypes.Count != 0)
                    {
                        ChangedTagsForTarget changedTagsForTarget;
                        if (m_ChangedTagsByTarget.ContainsKey(target))
                        {
                            changedTagsForTarget = m_ChangedTagsByTarget[target];
                        }
                        else
                        {
                            changedTagsForTarget = new ChangedTagsForTarget();
                            m_ChangedTagsByTarget.Add(target, changedTagsForTarget);
                        }
                        changedTagsForTarget.AddChangedTag(imTag, changeTypes, containsTagNameChanges);
                    }
                }
            }
        }

        public bool HasChangesForTarget(ICoreObject target)
        {
            return m_ChangedTagsByTarget.ContainsKey(target);
        }

        /// <summary>
        /// Only targets with at least one recorded name change are reset; each key is mapped
        /// through GetSplSwTarget and the result cast to ISwTarget. A null provider does nothing.
        /// </summary>
        public void ResetCachesOfDataProviderForTags(IEntityDeclarationDataProvider dataProvider)
        {
            if (dataProvider == null)
            {
                return;
            }
            foreach (var splTagPlcst in
                m_ChangedTagsByTarget.Where(kvp => kvp.Value.ContainsNameChanges)
                    .Select(kvp => GetSplSwTarget(kvp.Key)))
            {
                dataProvider.ResetCachesForTarget((ISwTarget)splTagPlcst);
            }
        }



        /// <summary>
        /// Per-target record of changed tags, each with its list of change types, plus whether any
        /// recorded tag had a name change.
        /// </summary>
        private class ChangedTagsForTarget
        {
            private readonly PEDictionary<IImTag, IList<NotificationChangeTypes>> m_ChangedTags;



            public ChangedTagsForTarget()
            {
                m_ChangedTags = new PEDictionary<IImTag, IList<NotificationChangeTypes>>();
            }



            /// <summary>
            /// The first record for a tag wins: a later call for the same tag is ignored, along
            /// with its change types and its name flag.
            /// </summary>
            public void AddChangedTag(IImTag tag, IList<NotificationChangeTypes> changeTypes, bool containsNameChanges)
            {
                if (!m_ChangedTags.ContainsKey(tag))
                {
                    m_ChangedTags.Add(tag, changeTypes);
                    // The or-assignment keeps the flag true once any recorded tag had a name
                    // change.
                    ContainsNameChanges |= containsNameChanges;
                }
            }

            public PEDictionary<IImTag, IList<NotificationChangeTypes>> ChangedTags
            {
                get { return m_ChangedTags; }
            }

            public bool ContainsNameChanges { get; private set; }
        }
    }
}
