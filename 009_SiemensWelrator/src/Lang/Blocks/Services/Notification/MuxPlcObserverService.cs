/*
 * Turns model-change notifications from the persistence layer into PlcStructureTypeChanged events
 * that carry the structure roots of affected block interfaces. Attaching reads the core context,
 * the notification service and the observed attribute sets for the block name and number.
 * Detaching drops the subscriptions. Adding the first event handler opens three global
 * subscriptions: attribute changes on data blocks, creation of blocks and types, and link changes
 * on code blocks and types. Removing the last handler closes them again. Each callback walks the
 * changed objects, maps them to structure roots, sorts those roots into lists by reason, and
 * raises one event per non-empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.Lang.Common.Toolbox;
using Siemens.Welrator.Lang.IPI.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using NotificationSubscription=Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation.NotificationSubscriptionData;

namespace Siemens.Welrator.Lang.Blocks.Services.Notification
{
    internal class MuxPlcObserverService : AbstractDlc, IMuxPlcObserver
    {
        /// <summary>
        /// Both fields are set in OnPostAttach. If the service lookup yields null, no subscription
        /// is ever opened and no event is raised.
        /// </summary>
        private INotificationService m_NotificationService;
        private ICoreContext m_CoreContext;
        /// <summary>
        /// Each subscription keeps its NotificationID, which the matching callback uses to fetch
        /// only the objects that this subscription reported.
        /// </summary>
        private NotificationSubscription m_AttributeChangedSubscription;
        private NotificationSubscription m_ObjectCreatedSubscription;
        private NotificationSubscription m_LinkChangedSubscription;

        /// <summary>
        /// The block name is watched in the core attribute set and the block number in the general
        /// block source set. OnAttributeChanged compares attribute set ids and attribute indices
        /// against these two.
        /// </summary>
        private ObservedAttributeSetInfo m_AttributeSetInfoBlockName;
        private ObservedAttributeSetInfo m_AttributeSetInfoBlockNumber;

        /// <summary>
        /// Private store behind the public event. The event accessors treat a null value as meaning
        /// no handler is registered, and they open or close the subscriptions on that basis.
        /// </summary>
        private event PlcStructureTypeChangedEventHandler NotificationHandler;

        /// <summary>
        /// Object types whose creation is reported to OnObjectCreated: code blocks, user types,
        /// function block templates, data blocks and technological data blocks.
        /// </summary>
        private static IEnumerable<TypeId> RelevantObjectTypesForCreation
        {
            get
            {
                return new TypeId[] {
                    CodeBlockData.TypeId,
                    UserTypeData.TypeId,
                    FunctionBlockTemplateData.TypeId,
                    DataBlockData.TypeId,
                    TechnologicalDataBlockData.TypeId};
            }
        }

        /// <summary>
        /// Only data blocks are watched for attribute changes, because a DB name or number change
        /// is passed on to the block the DB derives from.
        /// </summary>
        private static IEnumerable<TypeId> RelevantObjectTypesForAttributeChanges
        {
            get
            {
                return new[] { DataBlockData.TypeId, TechnologicalDataBlockData.TypeId };
            }
        }

        /// <summary>
        /// Only code blocks, user types and templates are watched for link changes, since these can
        /// hold the generated-by links that GetRelevantLinkChanges keeps.
        /// </summary>
        private static IEnumerable<TypeId> RelevantObjectTypesForLinkChanges
        {
            get
            {
                return new TypeId[] {
                    CodeBlockData.TypeId,
                    UserTypeData.TypeId,
                    FunctionBlockTemplateData.TypeId};
            }
        }

        /// <summary>
        /// Must run before any handler is added, because subscribing and the callbacks use the
        /// context and service captured here.
        /// </summary>
        protected override void OnPostAttach()
        {
            var persistence = WorkingContext.GetCorePersistence();

            m_CoreContext = persistence.ProjectContext;
            m_NotificationService = persistence.GetService<INotificationService>();

            var coreAS = m_CoreContext.Meta.GetAttributeSet(typeof(ICoreAttributes).FullName);
            m_AttributeSetInfoBlockName = new ObservedAttributeSetInfo(coreAS, new[] { "Name" });

            var bAS = m_CoreContext.Meta.GetAttributeSet(typeof(IGeneralBlockSourceData).FullName);
            m_AttributeSetInfoBlockNumber = new ObservedAttributeSetInfo(bAS, new[] { "Number" });

            base.OnPostAttach();
        }

        /// <summary>
        /// Closes any open subscriptions before the base detach, so no callback reaches this
        /// instance after it is detached.
        /// </summary>
        protected override void OnPreDetach()
        {
            UnsubscribeFromNotificationService();

            base.OnPreDetach();
        }

        /// <summary>
        /// Subscriptions open lazily: the notification service is only listened to while at least
        /// one handler is registered.
        /// </summary>
        public event PlcStructureTypeChangedEventHandler PlcStructureTypeChanged
        {
            add
            {
                // The check comes before the handler is added, so only the first subscriber
                // triggers SubscribeToNotificationService.
                if (NotificationHandler == null)
                {
                    SubscribeToNotificationService();
                }

                NotificationHandler += value;
            }
            remove
            {
                NotificationHandler -= value;
                // When the last handler is removed the delegate becomes null, and all three
                // subscriptions are closed.
                if (NotificationHandler == null)
                {
                    UnsubscribeFromNotificationService();
                }
            }
        }

        /// <summary>
        /// Registers the three callbacks with global scope, each filtered to its own object type
        /// list and change type.
        /// </summary>
        private void SubscribeToNotificationService()
        {
            if (m_NotificationService != null)
            {
                m_AttributeChangedSubscription = new NotificationSubscription(m_NotificationService,
                    m_NotificationService.SubscribeNotification(
                        NotificationType.Global,
                        ModelChangeTypes.AttributesChange,
                        RelevantObjectTypesForAttributeChanges,
                        OnAttributeChanged));

                m_ObjectCreatedSubscription = new NotificationSubscription(m_NotificationService,
                    m_NotificationService.SubscribeNotification(
                        NotificationType.Global,
                        ModelChangeTypes.Create,
                        RelevantObjectTypesForCreation,
                        OnObjectCreated));

                m_LinkChangedSubscription = new NotificationSubscription(m_NotificationService,
                    m_NotificationService.SubscribeNotification(
                        NotificationType.Global,
                        ModelChangeTypes.LinksChange,
                        RelevantObjectTypesForLinkChanges,
                        OnLinkChanged));
            }
        }

        /// <summary>
        /// Each subscription is closed only while it is active, and the value that Unsubscribe
        /// returns replaces the stored one. The method is called both from the event remove
        /// accessor and from OnPreDetach.
        /// </summary>
        private void UnsubscribeFromNotificationService()
        {
            if (m_AttributeChangedSubscription.IsSubscriptionActive)
            {
                m_AttributeChangedSubscription = m_AttributeChangedSubscription.Unsubscribe();
            }

            if (m_ObjectCreatedSubscription.IsSubscriptionActive)
            {
                m_ObjectCreatedSubscription = m_ObjectCreatedSubscription.Unsubscribe();
            }

            if (m_LinkChangedSubscription.IsSubscriptionActive)
            {
                m_LinkChangedSubscription = m_LinkChangedSubscription.Unsubscribe();
            }
        }

        /// <summary>
        /// Returns null when the id cannot be resolved in the project context, and every caller
        /// skips such objects.
        /// </summary>
        private ICoreObject GetCoreObjectFromObjectId(ObjectId objectId)
        {
            return m_CoreContext.LookupInstance(objectId);
        }

        /// <summary>
        /// Keeps link changes on the two generated-by relations whose destination is not a TRef.
        /// The result is a lazy query, so each Any() call on it filters again.
        /// </summary>
        private IEnumerable<ILinkChange> GetRelevantLinkChanges(IEnumerable<ILinkChange> linkChanges)
        {
            var relevantLinkIds = new RelationId[] { CodeBlockData.GeneratedByThis, DataTypeData.GeneratedByThis };
            return linkChanges.Where(x => relevantLinkIds.Contains(x.Relation.Id) && !x.LinkDestination.IsTRef);
        }

        /// <summary>
        /// Matches by the attribute name "Name" as a string. OnAttributeChanged instead matches by
        /// attribute set id and attribute index.
        /// </summary>
        private bool IsNameChanged(IObjectChanges objectChanges)
        {
            if (!objectChanges.IsAttributesChanged)
            {
                return false;
            }
            return objectChanges.GetChangedAttributes().Any(x => x.AttributeName == "Name");
        }

        /// <summary>
        /// For function, function block and organization blocks with relevant link changes, the
        /// block's structure root is filed by what happened. An added link goes to the name list if
        /// the block's name also changed in this batch, and to the derived-changed list otherwise.
        /// A removed link goes to the deleted list. A block whose batch both adds and removes links
        /// lands in two lists.
        /// </summary>
        private void OnLinkChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            var changedObjects = modelChanges.GetChangedObjects(m_LinkChangedSubscription.NotificationID);

            var nameStructureRootList = new List<IStructureRoot>();
            var structureRootList = new List<IStructureRoot>();

            var deletedStructureRoots = new List<IStructureRoot>();

            foreach (var changedObject in changedObjects)
            {
                var objectChanges = modelChanges.GetObjectChanges(changedObject);

                if (objectChanges.IsLinksChanged)
                {
                    var relevantLinkChanges = GetRelevantLinkChanges(objectChanges.GetChangedLinks());

                    if (relevantLinkChanges.Any())
                    {
                        var coreObject = GetCoreObjectFromObjectId(changedObject);

                        if (coreObject != null)
                        {
                            var iecplObject = coreObject.GetIECPLObject();

                            // Other block classes, and objects without an IECPL object, are
                            // ignored even when their links changed.
                            if (iecplObject != null && (iecplObject.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Function
                                || iecplObject.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FunctionBlock
                                || iecplObject.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.OrganizationBlock))
                            {
                                // Added and removed are checked separately, not as if/else, so one
                                // block can be reported under two reasons.
                                if (relevantLinkChanges.Any(x => x.IsAdded))
                                {
                                    if (IsNameChanged(objectChanges))
                                    {
                                        var structureRoot = iecplObject.BlockInterface.GetService<IStructureRoot>();
                                        nameStructureRootList.Add(structureRoot);
                                    }
                                    else
                                    {
                                        var structureRoot = iecplObject.BlockInterface.GetService<IStructureRoot>();
                                        structureRootList.Add(structureRoot);
                                    }
                                }
                                if (relevantLinkChanges.Any(x => x.IsRemoved))
                                {
                                    var structureRoot = iecplObject.BlockInterface.GetService<IStructureRoot>();
                                    deletedStructureRoots.Add(structureRoot);
                                }
                            }
                        }
                    }
                }
            }

            // Up to three events are raised, in this order: derived name changed, derived changed,
            // derived deleted. Unlike OnAttributeChanged, these lists are not made distinct.
            if (nameStructureRootList.Any())
            {
                NotificationHandler.Invoke(this, new PlcStructureTypeChangedEventArgs(nameStructureRootList, PlcStructureTypeChangeReason.DbTypeDerivedNameChanged));
            }
            if (structureRootList.Any())
            {
                NotificationHandler.Invoke(this, new PlcStructureTypeChangedEventArgs(structureRootList, PlcStructureTypeChangeReason.DbTypeDerivedChanged));
            }
            if (deletedStructureRoots.Any())
            {
                NotificationHandler.Invoke(this, new PlcStructureTypeChangedEventArgs(deletedStructureRoots, PlcStructureTypeChangeReason.DbTypeDerivedDeleted));
            }
        }

        /// <summary>
        /// Reacts to a DB's name or number changing by reporting the structure root of the DB's
        /// source block, not of the DB itself. Data blocks whose source is null or a UDT are
        /// skipped. A single attribute change can set both flags, and then the same root is added
        /// to both lists.
        /// </summary>
        private void OnAttributeChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            var changedObjects = modelChanges.GetChangedObjects(m_AttributeChangedSubscription.NotificationID);

            var nameStructureRootList = new List<IStructureRoot>();
            var numberStructureRootList = new List<IStructureRoot>();

            foreach (var changedObject in changedObjects)
            {
                var objectChanges = modelChanges.GetObjectChanges(changedObject);

                if (objectChanges.IsAttributesChanged)
                {
                    var changedAttributes = objectChanges.GetChangedAttributes();
                    // An attribute counts only if both its set id and its index match the observed
                    // set. This keeps apart attributes with the same index in different sets.
                    bool isNameChanging = changedAttributes.Any(x => x.AttributeSetInfo.Id == m_AttributeSetInfoBlockName.AttributeSetID &&
                    m_AttributeSetInfoBlockName.AttributeIDs.Contains(x.AttributeInfo.Index));
                    bool isNumberChanging = changedAttributes.Any(x => x.AttributeSetInfo.Id == m_AttributeSetInfoBlockNumber.AttributeSetID &&
                    m_AttributeSetInfoBlockNumber.AttributeIDs.Contains(x.AttributeInfo.Index));

                    if (isNameChanging || isNumberChanging)
                    {
                        var coreObject = GetCoreObjectFromObjectId(changedObject);
                        if (coreObject != null)
                        {
                            var iecplObject = coreObject.GetIECPLObject();
                            var iecplDbObject = iecplObject as IDataBlock;
                            if (iecplDbObject != null)
                            {
                                // From here on iecplObject is the block the DB was derived from,
                                // so the event names the source's interface.
                                iecplObject = iecplDbObject.SourceObject;
                                if (iecplObject != null && iecplObject.Kind != Blocks.DOLExternal.BlockKind.UDT)
                                {
                                    if (isNameChanging)
                                    {
                                        var structureRoot = iecplObject.BlockInterface.GetService<IStructureRoot>();
                                        nameStructureRootList.Add(structureRoot);
                                    }
                                    if (isNumberChanging)
                                    {
                                        var structureRoot = iecplObject.BlockInterface.GetService<IStructureRoot>();
                                        numberStructureRootList.Add(structureRoot);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Distinct collapses repeated roots. For example, renaming two instance DBs of the
            // same FB in one batch yields a single root in the NameChanged event.
            if (nameStructureRootList.Any())
            {
                NotificationHandler.Invoke(this, new PlcStructureTypeChangedEventArgs(nameStructureRootList.Distinct(), PlcStructureTypeChangeReason.NameChanged));
            }
            if (numberStructureRootList.Any())
            {
                NotificationHandler.Invoke(this, new PlcStructureTypeChangedEventArgs(numberStructureRootList.Distinct(), PlcStructureTypeChangeReason.NumberChanged));
            }
        }

        /// <summary>
        /// Works in two passes over the same changed objects. The first pass collects the guids of
        /// all data blocks created in this batch. The second pass handles each created function,
        /// function block or organization block that has instance DBs. If every instance DB was
        /// created in the same batch, its root goes to the derived-changed list; otherwise it goes
        /// to the derived-name-changed list. Using two passes makes the result independent of the
        /// order in which the objects are listed.
        /// </summary>
        private void OnObjectCreated(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            var changedObjects = modelChanges.GetChangedObjects(m_ObjectCreatedSubscription.NotificationID);

            var createdDbs = new HashSet<Guid>();
            var createdStructureRoots = new List<IStructureRoot>();
            var structureRootList = new List<IStructureRoot>();

            foreach (var changedObject in changedObjects)
            {
                var objectChanges = modelChanges.GetObjectChanges(changedObject);

                if (objectChanges.IsCreated)
                {
                    var coreObject = GetCoreObjectFromObjectId(changedObject);
                    if (coreObject != null)
                    {
                        var iecplObject = coreObject.GetIECPLObject();
                        if (iecplObject != null)
                        {
                            var iecpldbObject = iecplObject as IDataBlock;
                            if (iecpldbObject != null)
                            {
                                // DBs are keyed by core object Guid, which is also how the second
                                // pass matches instance DBs.
                                createdDbs.Add(iecpldbObject.CoreObject.Guid);
                            }
                        }
                    }
                }
            }

            foreach (var changedObject in changedObjects)
            {
                var objectChanges = modelChanges.GetObjectChanges(changedObject);

                if (objectChanges.IsCreated)
                {
                    var coreObject = GetCoreObjectFromObjectId(changedObject);
                    if (coreObject != null)
                    {
                        var iecplObject = coreObject.GetIECPLObject();
                        if (iecplObject != null)
                        {
                            if (iecplObject.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Function
                                || iecplObject.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FunctionBlock
                                || iecplObject.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.OrganizationBlock)
                            {
                                // Created blocks without any instance DB raise nothing.
                                if (iecplObject.InstanceDBs.Any())
                                {
                                    var structureRoot = iecplObject.BlockInterface.GetService<IStructureRoot>();
                                    // Example: an FB created with instance DBs A and B, both
                                    // created in this batch, goes to structureRootList. If B
                                    // existed before, the FB goes to createdStructureRoots.
                                    if (iecplObject.InstanceDBs.All(x => createdDbs.Contains(x.CoreObject.Guid)))
                                    {
                                        structureRootList.Add(structureRoot);
                                    }
                                    else
                                    {
                                        createdStructureRoots.Add(structureRoot);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The name-changed event is raised before the changed event, and neither list is made
            // distinct.
            if (createdStructureRoots.Any())
            {
                NotificationHandler.Invoke(this, new PlcStructureTypeChangedEventArgs(createdStructureRoots, PlcStructureTypeChangeReason.DbTypeDerivedNameChanged));
            }
            if (structureRootList.Any())
            {
                NotificationHandler.Invoke(this, new PlcStructureTypeChangedEventArgs(structureRootList, PlcStructureTypeChangeReason.DbTypeDerivedChanged));
            }
        }
    }
}
