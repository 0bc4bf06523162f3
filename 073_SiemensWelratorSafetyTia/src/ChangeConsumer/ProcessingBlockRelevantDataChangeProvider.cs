/*
 * Watches a runtime group and its linked pre- and post-processor code blocks for model changes and
 * raises the four public events from them. The constructor subscribes to attribute changes on the
 * group's core object and to deletion and attribute changes on each linked block that is currently
 * valid. When the group's pre- or post-processor name attribute changes, that block's subscription
 * is dropped, the attribute event is raised, and a new subscription is made for whatever block the
 * group links afterwards. When a linked block is deleted, the link is cleared at once and a
 * RecreationWithSameNameChecker stays active until the command processor reports Executed, so a
 * block created or renamed to the old name within that command is linked again.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.ChangeConsumer
{
    internal class ProcessingBlockRelevantDataChangeProvider : IProcessingBlockRelevantDataChangeProvider, IDisposable
    {
        /// <summary>
        /// Attribute-set name matched against changes on the runtime group; typeof(...).Name gives
        /// the simple type name without namespace.
        /// </summary>
        private static readonly string s_RuntimeGroupeInfoName = typeof(IRuntimegroupInfo).Name;
        private static readonly string s_NameAttributeSetName = typeof(ICoreAttributes).Name;
        /// <summary>
        /// Attribute names in that set whose change means the group now points at a different pre-
        /// or post-processor block.
        /// </summary>
        private static readonly string s_RuntimeGroupPreBlockNameAttributeId = "PreProcessorFCName";
        private static readonly string s_RuntimeGroupPostBlockNameAttributeId = "PostProcessorFCName";
        private const string NameAttributeName = "Name";
        private readonly IFRuntimegroup m_FRuntimegroup;
        private readonly ICoreObject m_RtgCore;
        private readonly INotificationService m_NotificationService;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        private readonly ICoreContext m_CoreContext;
        private readonly ICommandProcessor m_CommandProcessor;

        /// <summary>
        /// Re-read from the group on each access rather than stored in this class.
        /// </summary>
        private IFRuntimegroupMainBlocks FRuntimegroupMainBlocks => m_FRuntimegroup.MainBlocks;
        /// <summary>
        /// Keeps its previous value when the group has no valid pre-processor, because
        /// RegisterPreBlockEvent only assigns it for a valid block.
        /// </summary>
        private ICodeBlockBase? m_PreProcessorBlock;
        private ICodeBlockBase? m_PostProcessorBlock;
        /// <summary>
        /// Checkers created for blocks deleted during the current command; they are disposed and
        /// the list emptied when the command processor raises Executed.
        /// </summary>
        private readonly List<RecreationWithSameNameChecker?> m_RecreationWithSameNameCheckers = new List<RecreationWithSameNameChecker?>();
        private NotificationId? m_PostProcessorBlockNameNotificationId;
        private NotificationId? m_PreProcessorBlockNameNotificationId;
        private NotificationId? m_RuntimeGroupNotificationId;

        public ProcessingBlockRelevantDataChangeProvider(IFRuntimegroup fRuntimegroup,
            INotificationService notificationService,
            IFailsafeObjectFactory failsafeObjectFactory,
            ICoreContext coreContext,
            ICommandProcessor commandProcessor)
        {
            m_FRuntimegroup = fRuntimegroup;
            m_NotificationService = notificationService;
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_CoreContext = coreContext;
            m_CommandProcessor = commandProcessor;

            m_RtgCore = fRuntimegroup.ExtractEncapsulatedCoreObject();

            // The group subscription comes first; block subscriptions are made only for blocks
            // that exist and are valid at this point.
            RegisterRtgEvent();
            RegisterPostBlockEvent();
            RegisterPreBlockEvent();
        }

        public event ProcessorBlockChangedHandler? OnPreProcessorBlockAttributeChanged;
        public event ProcessorBlockChangedHandler? OnPostProcessorBlockAttributeChanged;
        public event ProcessorBlockNameChangedHandler? OnPreProcessorBlockNameChanged;
        public event ProcessorBlockNameChangedHandler? OnPostProcessorBlockNameChanged;

        /// <summary>
        /// Drops the three subscriptions; each id is set to null, so calling Dispose a second time
        /// unsubscribes nothing.
        /// </summary>
        void IDisposable.Dispose()
        {
            UnregisterNotificationId(ref m_RuntimeGroupNotificationId);
            UnregisterNotificationId(ref m_PreProcessorBlockNameNotificationId);
            UnregisterNotificationId(ref m_PostProcessorBlockNameNotificationId);
        }

        private void RegisterPreBlockEvent()
        {
            ICodeBlockBase? preProc = FRuntimegroupMainBlocks.PreProcessor;
            // A missing or invalid block leaves the id null, so no pre-block notifications arrive
            // until the group's pre-processor attribute changes again.
            if (preProc != null && preProc.IsValid)
            {
                m_PreProcessorBlock = preProc;
                m_PreProcessorBlockNameNotificationId = RegisterBlockEventFor(m_PreProcessorBlock, OnPreBlockChanged);
            }
        }

        private void RegisterPostBlockEvent()
        {
            ICodeBlockBase? postProc = FRuntimegroupMainBlocks.PostProcessor;
            if (postProc != null && postProc.IsValid)
            {
                m_PostProcessorBlock = postProc;
                m_PostProcessorBlockNameNotificationId = RegisterBlockEventFor(m_PostProcessorBlock, OnPostBlockChanged);
            }
        }

        private NotificationId RegisterBlockEventFor(ICodeBlockBase block,
            ModelChangedNotificationHandler notificationHandler)
        {
            // Subscribes to deletion and attribute changes of this one block's core object only;
            // which handler is passed is what tells pre- from post-processor.
            return m_NotificationService.SubscribeNotification(
                NotificationType.ModelChanged, ModelChangeTypes.ObjectDeleted | ModelChangeTypes.AttributeChanged,
                block.ExtractEncapsulatedCoreObject(), notificationHandler);
        }

        private void RegisterRtgEvent()
        {
            // If the group's core object is not valid, no group subscription is made and changes
            // to its pre- or post-processor attributes go unnoticed.
            if (m_RtgCore.IsValidNoRef())
            {
                m_RuntimeGroupNotificationId = m_NotificationService.SubscribeNotification(NotificationType.AttributeChanged, ModelChangeTypes.AttributeChanged, m_RtgCore, OnRuntimeGroupChanged);
            }
        }

        private void OnRuntimeGroupChanged(NotificationType notificationType,
            ModelChangeTypes modelChangeTypes,
            IModelChanges modelChanges)
        {
            // A change to PreProcessorFCName yields {"PreProcessorFCName"}; both checks below are
            // independent, so one notification can raise both events.
            HashSet<string> attributeNames = GetChangedAttributesFor(modelChanges, s_RuntimeGroupeInfoName, m_RuntimeGroupNotificationId);

            if (attributeNames.Contains(s_RuntimeGroupPreBlockNameAttributeId))
            {
                // The newly created EventArgs is passed as the sender argument.
                OnPreProcessingReleavantAttributeChanged(new EventArgs(), new ProcessingBlockAttributeChangedEventArgs(s_RuntimeGroupPreBlockNameAttributeId));
            }

            if (attributeNames.Contains(s_RuntimeGroupPostBlockNameAttributeId))
            {
                OnPostProcessingReleavantAttributeChanged(new EventArgs(), new ProcessingBlockAttributeChangedEventArgs(s_RuntimeGroupPostBlockNameAttributeId));
            }
        }

        /// <summary>
        /// Unions the names of changed attributes in attributeSetName across every object reported
        /// for notificationId; returns an empty set when there are no changes or no id, so callers
        /// can use Contains directly.
        /// </summary>
        private static HashSet<string> GetChangedAttributesFor(IModelChanges? modelChanges,
            string attributeSetName,
            NotificationId? notificationId)
        {
            HashSet<string> result = new HashSet<string>();
            if (modelChanges == null || !notificationId.HasValue)
            {
                return result;
            }

            foreach (var changedId in modelChanges.GetChangedObjects(notificationId.Value))
            {
                IObjectChanges? objectChanges = modelChanges.GetObjectChanges(changedId);
                if (objectChanges == null)
                {
                    // A null change record ends the whole scan, not only this object, so
                    // attributes of later objects are not collected.
                    break;
                }

                foreach (var attributeChange in objectChanges.GetChangedAttributes())
                {
                    if (attributeChange.AttributeSetInfo.Name.Equals(attributeSetName))
                    {
                        result.Add(attributeChange.AttributeName);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Unsubscribes only when an id is held and always clears the field, so repeated calls have
        /// no further effect.
        /// </summary>
        private void UnregisterNotificationId(ref NotificationId? notificationId)
        {
            if (notificationId.HasValue)
            {
                m_NotificationService?.UnsubscribeNotification(notificationId.Value);
            }

            notificationId = null;
        }

        /// <summary>
        /// The old block subscription is removed before the handlers run and rebuilt after them, so
        /// the new subscription targets the block the group links once the handlers have reacted.
        /// </summary>
        private void OnPreProcessingReleavantAttributeChanged(object sender,
            ProcessingBlockAttributeChangedEventArgs e)
        {
            UnregisterNotificationId(ref m_PreProcessorBlockNameNotificationId);
            OnPreProcessorBlockAttributeChanged?.Invoke(sender, e);
            RegisterPreBlockEvent();
        }

        private void OnPostProcessingReleavantAttributeChanged(object sender,
            ProcessingBlockAttributeChangedEventArgs e)
        {
            UnregisterNotificationId(ref m_PostProcessorBlockNameNotificationId);
            OnPostProcessorBlockAttributeChanged?.Invoke(sender, e);
            RegisterPostBlockEvent();
        }

        /// <summary>
        /// Supplies DetermineUpdateNeccessary with how to read, write and resubscribe the group's
        /// pre-processor link.
        /// </summary>
        private void OnPreBlockChanged(NotificationType notificationType,
            ModelChangeTypes modelChangeTypes,
            IModelChanges modelChanges)
        {
            DetermineUpdateNeccessary(modelChangeTypes, modelChanges, m_PreProcessorBlockNameNotificationId,
                m_PreProcessorBlock, () => FRuntimegroupMainBlocks.PreProcessor,
                (ICodeBlockBase? codeBlock) =>
                {
                    // Writes the link back to the group; a null value clears the group's
                    // pre-processor.
                    FRuntimegroupMainBlocks.PreProcessor = codeBlock;
                    OnPreProcessorBlockNameChanged?.Invoke(this, new ProcessingBlockNameChangedEventArgs());
                }, () =>
                {
                    UnregisterNotificationId(ref m_PreProcessorBlockNameNotificationId);
                    RegisterPreBlockEvent();
                });
        }

        private void OnPostBlockChanged(NotificationType notificationType,
            ModelChangeTypes modelChangeTypes,
            IModelChanges modelChanges)
        {
            DetermineUpdateNeccessary(modelChangeTypes, modelChanges, m_PostProcessorBlockNameNotificationId,
                m_PostProcessorBlock, () => FRuntimegroupMainBlocks.PostProcessor,
                (ICodeBlockBase? codeBlock) =>
                {
                    FRuntimegroupMainBlocks.PostProcessor = codeBlock;
                    OnPostProcessorBlockNameChanged?.Invoke(this, new ProcessingBlockNameChangedEventArgs());
                }, () =>
                {
                    UnregisterNotificationId(ref m_PostProcessorBlockNameNotificationId);
                    RegisterPostBlockEvent();
                });
        }

        /// <summary>
        /// Deletion and name change are checked separately, so both may act on a single
        /// notification.
        /// </summary>
        private void DetermineUpdateNeccessary(ModelChangeTypes modelChangeTypes,
            IModelChanges? modelChanges,
            NotificationId? notificationId,
            ICodeBlockBase? currentLinkedBlock,
            Func<ICodeBlockBase?> getLinkedBlockFunc,
            Action<ICodeBlockBase?> setlinkedBlockFunc,
            Action reregisterListenerAction)
        {
            // On deletion, a checker is set up to watch for a block with the old name, and then
            // the link is cleared immediately by the call with null below.
            if (CheckWasDeleted(modelChangeTypes, currentLinkedBlock))
            {
                Action<ICoreObject?> blockWithSameCreatedWithinSameCommand = coreObject =>
                {
                    BlockWithSameCreatedWithinSameCommand(coreObject, setlinkedBlockFunc, reregisterListenerAction);
                };

                if (currentLinkedBlock != null)
                {
                    // A checker already pending for the other block in this command is kept beside
                    // this one.
                    m_RecreationWithSameNameCheckers.Add(CreateRecreationWithSameNameChecker(currentLinkedBlock, blockWithSameCreatedWithinSameCommand));
                    // The Executed handler disposes all pending checkers once the current command
                    // finishes.
                    m_CommandProcessor.Executed += CommandProcessorOnExecuted;
                }

                // Called with null: the group link becomes null and the block subscription is
                // rebuilt, which finds no valid block and leaves the id null.
                blockWithSameCreatedWithinSameCommand(null);
            }

            // currentLinkedBlock is the block captured before any relinking above.
            if (CheckNameWasChanged(modelChanges, notificationId, currentLinkedBlock, getLinkedBlockFunc))
            {
                // The block's name changed while the group's link is not equal to it, so the link
                // is set to this block and the name-changed event fires.
                setlinkedBlockFunc(currentLinkedBlock);
            }
        }

        private RecreationWithSameNameChecker? CreateRecreationWithSameNameChecker(ICodeBlockBase currentLinkedBlock,
            Action<ICoreObject?> actionToCallWithAddedObject)
        {
            return new RecreationWithSameNameChecker(
                m_NotificationService, s_NameAttributeSetName,
                currentLinkedBlock.ExtractEncapsulatedCoreObject(), NameAttributeName,
                m_CoreContext, actionToCallWithAddedObject);
        }

        /// <summary>
        /// Links the code block wrapping coreObject if it is valid, or clears the link when
        /// coreObject is null; does nothing once the runtime group itself is invalid.
        /// </summary>
        private void BlockWithSameCreatedWithinSameCommand(ICoreObject? coreObject,
            Action<ICodeBlockBase?> setlinkedBlockFunc,
            Action reregisterListenerAction)
        {
            ICodeBlockBase? preProc = null;

            if (!m_FRuntimegroup.IsValid)
            {
                return;
            }

            // For a non-null object that cannot be wrapped, or wraps to an invalid block, the link
            // and subscription stay unchanged.
            if (coreObject == null || (m_FailsafeObjectFactory.TryCreate(coreObject, out preProc)
                                   && preProc.IsValid))
            {
                setlinkedBlockFunc(preProc);
                reregisterListenerAction();
            }
        }

        /// <summary>
        /// Ends the recreation window: every checker unsubscribes, the list is emptied and this
        /// handler detaches until the next deletion.
        /// </summary>
        private void CommandProcessorOnExecuted(object? sender, CommandCancelEventArgs commandCancelEventArgs)
        {
            m_RecreationWithSameNameCheckers.ForEach(checker => checker?.Dispose());
            m_RecreationWithSameNameCheckers.Clear();
            m_CommandProcessor.Executed -= CommandProcessorOnExecuted;
        }

        /// <summary>
        /// Counts as deleted only when the stored block is no longer valid and the change includes
        /// ObjectDeleted; an invalid block reported by an attribute change alone does not qualify.
        /// </summary>
        private static bool CheckWasDeleted(ModelChangeTypes modelChangeTypes, ICodeBlockBase? currentLinkedBlock)
        {
            return !currentLinkedBlock!.IsValid &&
                   (modelChangeTypes & ModelChangeTypes.ObjectDeleted) == ModelChangeTypes.ObjectDeleted;
        }

        /// <summary>
        /// True only when the Name attribute of the core attribute set changed, the block is still
        /// valid, and the group's current link is not equal to it.
        /// </summary>
        private static bool CheckNameWasChanged(IModelChanges? modelChanges,
            NotificationId? notificationId,
            ICodeBlockBase? currentLinkedBlock,
            Func<ICodeBlockBase?> linkedBlockFunc)
        {
            if (!GetChangedAttributesFor(modelChanges, s_NameAttributeSetName, notificationId).Contains(NameAttributeName))
            {
                return false;
            }

            if (currentLinkedBlock == null || !currentLinkedBlock.IsValid)
            {
                return false;
            }

            // If the group already returns this same block, no update is made.
            ICodeBlockBase? oldBlockValue = linkedBlockFunc();
            if (oldBlockValue != null && oldBlockValue.Equals(currentLinkedBlock))
            {
                return false;
            }

            return true;
        }
    }
}
