using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Model;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Extensions;
using Siemens.Welrator.Lang.Model.OOP;
using Siemens.Welrator.Lang.Model.ProgUnit;
using Siemens.Welrator.Lang.Toolbox.Tia.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.GlobalChecksum;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.Fingerprint;
using Siemens.Welrator.Lang.Model.Constraint;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Invalidation
{
    /// <summary>
    /// Marks the global software checksum of a controller as outdated when blocks, user types or
    /// program folders change. Each handler resolves the controller of the changed object and
    /// invalidates that checksum on its program information object.
    /// </summary>
    internal sealed class GlobalSWChecksumInvalidator : IFingerprintInvalidator
    {
        internal GlobalSWChecksumInvalidator(IFingerprintInvalidatorInfrastructure invalidatorInfrastructure)
        {
            // The infrastructure is required because every handler resolves core objects and the
            // meta info through it.
            m_InvalidatorInfrastructure = invalidatorInfrastructure ?? throw new ArgumentNullException(nameof(invalidatorInfrastructure), "The parameter must not be NULL!");

            // Only the ValidState attribute of the common fingerprint data set is observed. Other
            // attribute changes on the same objects are filtered out in FingerprintsChanged.
            IAttributeSetInfo attributeSetInfoHost   = m_InvalidatorInfrastructure.MetaInfo.GetAttributeSet(typeof(ICommonFingerprintData).FullName);

            // Build up ObservedAttributeInfos
            m_AttributeSetObserveInfo = new ObservedAttributeSetInfo(attributeSetInfoHost, new string[] { "ValidState" });
        }

        /// <summary>
        /// Startup the FingerprintInvalidator
        /// </summary>
        public void Startup()
        {
            // When the notification service is null, nothing is subscribed and the invalidator
            // stays inactive.
            InitializeFromNotificationService(m_InvalidatorInfrastructure.NotificationService);
        }

        /// <summary>
        /// Shutdown the FingerprintInvalidator
        /// </summary>
        public void Shutdown()
        {
            Unsubscribe();
        }

        /// <summary>
        /// Initialize FingerprintInvalidator from NotificationService
        /// </summary>
        /// <param name="notificationService">NotificationService</param>
        private void InitializeFromNotificationService(INotificationService notificationService)
        {
            // Clears any earlier subscriptions first, so that calling Startup twice does not
            // register each handler twice.
            Unsubscribe();

            if (notificationService != null)
            {
                // Subscribe to attribute changes of code block (and user types) that may result in a modified fingerprint
                // Note: An attribute change of code block contains at least 2 attribute changes. If code block is created
                // the fingerprint is null (first attribute update) and the corresponding XML is null (second attribute update).
                // Since the fingerprint in XML can't be null we know after the second attribute update that code block was created and we can invalidate the construction time fingerprint.
                m_NotificationSubscriptionAttributeChanged = new NotificationSubscriptionData(notificationService,
                                                                                              notificationService.SubscribeNotification(NotificationType.Transaction, ModelChangeTypes.AttributesChanged, TypeIDsToSubscribeTo, FingerprintsChanged));
                // Creation is handled separately from attribute changes, so a new object
                // invalidates its controller even before its ValidState is written.
                m_NotificationSubscriptionObjectCreated = new NotificationSubscriptionData(notificationService,
                                                                                           notificationService.SubscribeNotification(NotificationType.Transaction, ModelChangeTypes.Created, TypeIDsToSubscribeTo, CreatedObjectHandler));
                // Only CodeBlock and UserType objects are watched for changed links, and only the
                // IsInstanceOf link is acted on.
                m_NotificationSubscriptionLinkChanged = new NotificationSubscriptionData(notificationService,
                                                                                         notificationService.SubscribeNotification(NotificationType.Transaction, ModelChangeTypes.LinksChanged, TypeIdsToSubsrcibeToForLinkChanged, LinkChangedHandler));
                // Removed links are watched only on folders. LinkRemovedObjectHandler reacts only
                // when the folder is a ProgramUnitsFolder.
                m_NotificationSubscriptionLinkRemoved = new NotificationSubscriptionData(notificationService,
                                                                                         notificationService.SubscribeNotification(NotificationType.Transaction, ModelChangeTypes.LinksRemoved, TypeIdsToSubscribeToForLinkRemoved, LinkRemovedObjectHandler));
            }
        }

        private void Unsubscribe()
        {
            // Each subscription is released only while it is active, so Shutdown can be called
            // before Startup or more than once.
            if (m_NotificationSubscriptionAttributeChanged.IsSubscriptionActive)
            {
                m_NotificationSubscriptionAttributeChanged = m_NotificationSubscriptionAttributeChanged.Unsubscribe();
            }

            if (m_NotificationSubscriptionObjectCreated.IsSubscriptionActive)
            {
                m_NotificationSubscriptionObjectCreated = m_NotificationSubscriptionObjectCreated.Unsubscribe();
            }

            if (m_NotificationSubscriptionLinkChanged.IsSubscriptionActive)
            {
                m_NotificationSubscriptionLinkChanged = m_NotificationSubscriptionLinkChanged.Unsubscribe();
            }

            if (m_NotificationSubscriptionLinkRemoved.IsSubscriptionActive)
            {
                m_NotificationSubscriptionLinkRemoved = m_NotificationSubscriptionLinkRemoved.Unsubscribe();
            }
        }

        /// <summary>
        /// Invalidates a controller only when an observed ValidState change leaves an object in the
        /// CREATED state.
        /// </summary>
        private void FingerprintsChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            IEnumerable<ObjectId> changedObjectIDs = modelChanges.GetChangedObjects(m_NotificationSubscriptionAttributeChanged.NotificationID);
            // Collects controllers in a set so that each controller is invalidated once per
            // transaction, even when several of its objects changed.
            var targetsToInvalidate = new HashSet<ICoreObject>(new CoreObjectComparer());
            foreach (ObjectId changedObjectID in changedObjectIDs)
            {
                IObjectChanges objectChanges = modelChanges.GetObjectChanges(changedObjectID);

                if (objectChanges.IsAttributesChanged)
                {
                    // Get the changes we observe.
                    IEnumerable<IAttributeChange> changes = objectChanges.GetChangedAttributes().Where(a => m_AttributeSetObserveInfo.AttributeSetID == a.AttributeSetInfo.Id && m_AttributeSetObserveInfo.AttributeIDs.Contains(a.AttributeInfo.Index));

                    // we only need to invalidate the checksum per controller once
                    // but we process each object separately and might encounter the same controller multiple times, that's why we put them in a HashSet>
                    // first filter FALs and libraries
                    if (changes.Any())
                    {
                        var changedCoreObject = m_InvalidatorInfrastructure.CoreObjectFromObjectID(changedObjectID);
                        // Library objects have no controller target, and failsafe blocks and
                        // failsafe UDTs do not contribute to this checksum, so both are skipped.
                        if(changedCoreObject != null &&
                           !changedCoreObject.IsInsideLibaryEnvironment() && // no GLOBAL SW Checksum inside libraries (i.e. no controller target)
                           !changedCoreObject.IsFailsafeObject() && !changedCoreObject.IsFailSafeUDT())    // no changes relevat for checksum at FAL block
                        {
                            // Reads the current ValidState after the change. States other than
                            // CREATED leave the checksum untouched.
                            var validState = (ECompileState)changedCoreObject.GetAttributeSet<ICommonFingerprintData>().ValidState;
                            if (validState == ECompileState.CREATED)
                            {
                                var controller = ((IIecplTargetFacade)IecplUtilitiesFacade.Instance).GetControllerTarget(changedCoreObject);
                                // GetControllerTarget can return null, for example for objects
                                // without a controller. Those objects are skipped.
                                if (controller != null && !targetsToInvalidate.Contains(controller))
                                {
                                    targetsToInvalidate.Add(controller);
                                }
                            }
                        }
                    }
                }
            }
            // Runs once after all changes are gathered. With an empty set it does nothing.
            InvalidateGlobalSWChecksumOnTargets(targetsToInvalidate);
        }

        /// <summary>
        /// Unlike FingerprintsChanged, this invalidates once per created object without
        /// deduplicating, so the same controller may be invalidated several times.
        /// </summary>
        private void CreatedObjectHandler(NotificationType notificationType,
                                          ModelChangeTypes modelChangeTypes,
                                          IModelChanges modelChanges)
        {
            IEnumerable<ObjectId> createdObjects = modelChanges.GetChangedObjects(m_NotificationSubscriptionObjectCreated.NotificationID);
            foreach (ObjectId createdObject in createdObjects)
            {
                var createdCoreObject = m_InvalidatorInfrastructure.CoreObjectFromObjectID(createdObject);
                if (createdCoreObject != null && 
                    !createdCoreObject.IsInsideLibaryEnvironment() && // no GLOBAL SW Checksum inside libraries (i.e. no controller target)
                    !createdCoreObject.IsFailsafeObject() && !createdCoreObject.IsFailSafeUDT()) // no changes relevat for checksum at FAL block
                {
                    var controller = ((IIecplTargetFacade)IecplUtilitiesFacade.Instance).GetControllerTarget(createdCoreObject);
                    InvalidateGlobalSWChecksumOnTarget(controller);
                }
            }
        }

        private void LinkChangedHandler(NotificationType notificationType,
                                             ModelChangeTypes modelChangeTypes,
                                             IModelChanges modelChanges)
        {
            IEnumerable<ObjectId> changedObjects = modelChanges.GetChangedObjects(m_NotificationSubscriptionLinkChanged.NotificationID);
            foreach (ObjectId changedObject in changedObjects)
            {
                IObjectChanges objectChanges = modelChanges.GetObjectChanges(changedObject);

                if (objectChanges.IsLinksChanged)
                {
                    var changedLinks = objectChanges.GetChangedLinks();
                    // Only IsInstanceOf links that point to a resolved destination count; see
                    // IsRelevantLinkChange.
                    if (IsRelevantLinkChange(changedLinks))
                    {
                        // The object is null-checked here, but the controller is passed on
                        // unchecked. The null case is absorbed in
                        // InvalidateGlobalSWChecksumOnTarget.
                        var createdCoreObject = m_InvalidatorInfrastructure.CoreObjectFromObjectID(changedObject);
                        if (createdCoreObject != null)
                        {
                            var controller = ((IIecplTargetFacade)IecplUtilitiesFacade.Instance).GetControllerTarget(createdCoreObject);
                            InvalidateGlobalSWChecksumOnTarget(controller);
                        }
                    }
                }
            }
        }

        private void LinkRemovedObjectHandler(NotificationType notificationType,
                                              ModelChangeTypes modelChangeTypes,
                                              IModelChanges modelChanges)
        {
            IEnumerable<ObjectId> removedObjects = modelChanges.GetChangedObjects(m_NotificationSubscriptionLinkRemoved.NotificationID);
            foreach (ObjectId removedObject in removedObjects)
            {
                var removedCoreObject = m_InvalidatorInfrastructure.CoreObjectFromObjectID(removedObject);
                // A null or non-folder object returns false here, so no separate null check is
                // needed.
                if (IsFolderOfType(removedCoreObject, "ProgramUnitsFolder"))
                {
                    var controller = ((IIecplTargetFacade)IecplUtilitiesFacade.Instance).GetControllerTarget(removedCoreObject);
                    InvalidateGlobalSWChecksumOnTarget(controller);
                }
            }
        }

        /// <summary>
        /// Returns true only for a FolderData object whose core Subtype exactly matches the given
        /// string. The comparison is ordinal and case-sensitive.
        /// </summary>
        private static bool IsFolderOfType(ICoreObject coreObject, string type)
        {
            if(coreObject == null || !coreObject.IsTypeOf(typeof(FolderData)))
            {
                return false;
            }
            var coreAttributes = (ICoreAttributes)coreObject.GetAttributeSet(typeof(ICoreAttributes));
            return coreAttributes.Subtype == type;
        }

        private static void InvalidateGlobalSWChecksumOnTargets(IEnumerable<ICoreObject> targets)
        {
            foreach(var controller in targets)
            {
                InvalidateGlobalSWChecksumOnTarget(controller);
            }
        }

        /// <summary>
        /// Does nothing when the target has no program information object or no fingerprint
        /// container. This also covers a null target, through the null-conditional calls.
        /// </summary>
        private static void InvalidateGlobalSWChecksumOnTarget(ICoreObject target)
        {
            ICoreObject prginf = ProgramInformation.TryGetProgramInformationObject(target);

            IFingerprintContainer container = prginf?.GetService<IFingerprintContainer>();
            container?.InvalidateFingerprint(GlobalSWChecksumHelper.s_GlobalSWChecksumId);
        }

        /// <summary>
        /// List of type ids that are observed when the GlobalSWChecksum should be invalidated. NOTE: TypeID.GetObjectType() cannot be used here due to dependency inversion priciple, because concrete type id's dependo on the user project
        /// </summary>
        static IEnumerable<TypeId> TypeIDsToSubscribeTo
        {
            get
            {
                var typeIDs = new List<Automation.ObjectFrame.Meta.TypeId>();
                typeIDs.Add(UnitData.TypeId);
                typeIDs.Add(CodeBlockData.TypeId);
                typeIDs.Add(DataBlockData.TypeId);
                typeIDs.Add(ClassData.TypeId);
                typeIDs.Add(MethodData.TypeId);
                typeIDs.Add(TechnologicalDataBlockData.TypeId);
                typeIDs.Add(UserTypeData.TypeId);
                return typeIDs;
            }
        }

        static IEnumerable<TypeId> TypeIdsToSubscribeToForLinkRemoved
        {
            get
            {
                var typeIDs = new List<Automation.ObjectFrame.Meta.TypeId>();
                typeIDs.Add(FolderData.TypeId);
                return typeIDs;
            }
        }

        static IEnumerable<TypeId> TypeIdsToSubsrcibeToForLinkChanged
        {
            get
            {
                var typeIDs = new List<Automation.ObjectFrame.Meta.TypeId>();
                // only instances of CodeBlock and UserType can affect GlobalSWChecksum and DirectoryFingerprint
                // the link will be added at creation -> handled by Created events.
                // the link will be changed by promotion, which is a recreation, so CreatedObjectHandler will handle it. See UserFolder.RestoreContents methods
                // when a UserType is deleted or created, the CodeBlock has to be invalidated  -> we just observe CodeBlock and IsInstanceOf link
                typeIDs.Add(CodeBlockData.TypeId);
                typeIDs.Add(UserTypeData.TypeId);

                return typeIDs;
            }
        }

        private static readonly IEnumerable<RelationId> s_LinksOfInterest = new List<Automation.ObjectFrame.Meta.RelationId>() { CoreObject.IsInstanceOf };

        private bool IsRelevantLinkChange(IEnumerable<ILinkChange> linkChanges)
        {
            foreach (var change in linkChanges)
            {
                // Only IsInstanceOf links matter; other relation changes on blocks and types are
                // ignored.
                if (s_LinksOfInterest.Contains(change.Relation.Id))
                {
                    // link can be dangling at creation time, which is not relevant 
                    // but it can also be dangling when a type (instance of link source) is deleted in the TypeFolder
                    // we also pass the index, so that the GlobalSWChecksum knows about the file system change
                    if (!change.LinkDestination.IsTRef)
                    {
                        // Returns on the first relevant change, so a mix of dangling and resolved
                        // links still counts as relevant.
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Information about the observed attributes of the fingerprint attribute set
        /// </summary>
        private readonly ObservedAttributeSetInfo m_AttributeSetObserveInfo;
        /// <summary>
        /// The instance of the class NotificationSubscriptionData that is used for subscribing to all changed attributes
        /// </summary>
        private NotificationSubscriptionData m_NotificationSubscriptionAttributeChanged;
        /// <summary>
        /// The instance of the class NotificationSubscriptionData that is used for subscribing to newly created objects
        /// </summary>
        private NotificationSubscriptionData m_NotificationSubscriptionObjectCreated;
        /// <summary>
        /// The instance of the class NotificationSubscriptionData that is used for subscribing to links changed
        /// </summary>
        private NotificationSubscriptionData m_NotificationSubscriptionLinkChanged;
        /// <summary>
        /// The instance of the class NotificationSubscriptionData that is used for subscribing to links removed
        /// </summary>
        private NotificationSubscriptionData m_NotificationSubscriptionLinkRemoved;
        /// <summary>
        /// The instance of IFingerprintInvalidatorInfrastructure that is used to access core objects
        /// </summary>
        private readonly IFingerprintInvalidatorInfrastructure m_InvalidatorInfrastructure;
    }
}
