/*
 * Watches the object model through three piggy-back notification subscriptions and marks the
 * "LibraryType" fingerprint invalid on every object a library change affects. One subscription
 * covers attribute changes and one covers object status changes on library type and version
 * objects. The third covers link changes on the blocks, user types and document handles that
 * instantiate them. Startup subscribes through the infrastructure's notification service and
 * Shutdown unsubscribes, and each handler first checks that its own subscription is still active.
 * For attribute changes and created types, the handlers collect the instances linked to the
 * changed type or version, refresh their load memory length, and invalidate both the instances and
 * the main visible parts of the versions. For IsInstanceOf link changes, the changed object itself
 * is invalidated, plus the main part of its connected version when a link was added.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Model;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Debug;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Documents;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Welrator.Lang.Online.Plus;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Invalidation
{
    /// <summary>
    /// Represents the fingerprint invalidator for the type of library logic objects.
    /// </summary>
    internal class LibraryTypeFingerprintInvalidator : IFingerprintInvalidator
    {
        /// <summary>
        /// Supplies the notification service, meta info, object lookup by id and the IsWorking
        /// state; the constructor requires it to be non-null.
        /// </summary>
        private readonly IFingerprintInvalidatorInfrastructure m_InvalidatorInfrastructure;
        /// <summary>
        /// One subscription handle per change kind. Each handler reads its own handle to get the
        /// notification id it queries with, and to ignore calls that arrive once that subscription
        /// is no longer active.
        /// </summary>
        private NotificationSubscriptionData m_NotificationSubscriptionForAttributeChanges;
        private NotificationSubscriptionData m_NotificationSubscriptionForObjectCreated;
        private NotificationSubscriptionData m_NotificationSubscriptionForLinkChanges;

        /// <summary>
        /// Associated fingerprint ids of invalidator.
        /// </summary>
        internal static readonly FingerprintId s_LibraryTypeFingerprintId = new FingerprintId("LibraryType");

        /// <summary>
        /// Only these members of the ICoreAttributes set count as relevant. "Author" is further
        /// limited to version objects in IsCoreAttributesRelevantAttributeChange.
        /// </summary>
        private static readonly IEnumerable<string> s_ICoreAttributesOfInterest = new List<string>() { "Name", "Author", "Comment" };
        /// <summary>
        /// Only "Version" from the IVersionInfo set counts; other version info attributes never
        /// trigger invalidation.
        /// </summary>
        private static readonly IEnumerable<string> s_IVersionInfoAttributesOfInterest = new List<string>() { "Version" };

        /// <summary>
        /// Attribute changes are watched on both type objects and version objects, because a rename
        /// or version change on either reaches every instance.
        /// </summary>
        private static readonly IEnumerable<TypeId> s_TypeIDsOfInterestForAttributeChanges = new List<TypeId>() { CodeBlockDataByCopyTypeObject.TypeId, UserTypeDataByCopyTypeObject.TypeId,
                                                                                   DocumentHandleDataByCopyTypeObject.TypeId,
                                                                                   CodeBlockDataByCopyVersionObject.TypeId, UserTypeDataByCopyVersionObject.TypeId,
                                                                                   DocumentDataByCopyVersionObject.TypeId };
        /// <summary>
        /// Creation is watched only on type objects; version objects are absent from this list.
        /// </summary>
        private static readonly IEnumerable<TypeId> s_TypeIDsOfInterestForObjectCreated = new List<TypeId>() { CodeBlockDataByCopyTypeObject.TypeId, UserTypeDataByCopyTypeObject.TypeId,
                                                                                   DocumentHandleDataByCopyTypeObject.TypeId };
        /// <summary>
        /// IsInstanceOf is the only link relation that matters. It is used both by
        /// IsRelevantLinkChange and by the added-link check in the link handler.
        /// </summary>
        private static readonly IEnumerable<RelationId> s_LinksOfInterest = new List<RelationId>() { CoreObject.IsInstanceOf };
        /// <summary>
        /// The link subscription watches the instance side: the plain block, user type and document
        /// handle objects whose IsInstanceOf link points at library content.
        /// </summary>
        private static readonly IEnumerable<TypeId> s_TypeIDsOfInterestForLinkChanges = new List<TypeId>() { CodeBlockData.TypeId, UserTypeData.TypeId, DocumentHandleData.TypeId };

        /// <summary>
        /// Used for the load relevant time stamp on instances and for the enabled-type check before
        /// a connected version is looked up.
        /// </summary>
        private ILibraryTypeHelperFacade LibraryTypeHelperFacade { get; }
        /// <summary>
        /// Attribute set ids are resolved once in the constructor, so the change filters compare
        /// ids and not set names for every notification.
        /// </summary>
        private readonly AttributeSetId m_CoreAttributesAttributeSetId;
        private readonly AttributeSetId m_VersionInfoAttributeSetId;

        /// <summary>
        /// Initializes a new instance of the <see cref="LibraryTypeFingerprintInvalidator"/> class.
        /// </summary>
        internal LibraryTypeFingerprintInvalidator(IFingerprintInvalidatorInfrastructure invalidatorInfrastructure, ILibraryTypeHelperFacade libraryTypeHelperFacade)
        {
            if (invalidatorInfrastructure == null)
            {
                throw new ArgumentNullException(nameof(invalidatorInfrastructure), "The parameter must not be NULL!");
            }

            m_InvalidatorInfrastructure = invalidatorInfrastructure;
            LibraryTypeHelperFacade = libraryTypeHelperFacade;

            // Both sets are looked up by the interfaces' full type names through the
            // infrastructure's meta info, so construction already depends on that meta info being
            // present.
            this.m_CoreAttributesAttributeSetId = this.m_InvalidatorInfrastructure.MetaInfo.GetAttributeSet(typeof(ICoreAttributes).FullName).Id;
            this.m_VersionInfoAttributeSetId = this.m_InvalidatorInfrastructure.MetaInfo.GetAttributeSet(typeof(IVersionInfo).FullName).Id;
        }

        #region startup/shutdown

        /// <summary>
        /// Without a notification service nothing is subscribed, and the invalidator stays passive
        /// until a later Startup.
        /// </summary>
        void IFingerprintInvalidator.Startup()
        {
            INotificationService notificationService = m_InvalidatorInfrastructure.NotificationService;
            if (notificationService != null)
            {
                SubscribeToNotificationService(notificationService);
            }
        }

        /// <summary>
        /// Releases the subscriptions Startup created; subscriptions that are not active are
        /// skipped.
        /// </summary>
        void IFingerprintInvalidator.Shutdown()
        {
            UnsubscribeFromNotificationService();
        }
        #endregion startup/shutdown

        #region NotificationService

        /// <summary>
        /// Subscribes to the notification service in order to get information about relevant changes to the model.
        /// </summary>
        /// <param name="notificationService">The notification service.</param>
        private void SubscribeToNotificationService(INotificationService notificationService)
        {
            // Unsubscribing first makes a repeated Startup replace the existing subscriptions
            // instead of registering a second set of handlers.
            UnsubscribeFromNotificationService();
            if (notificationService != null)
            {
                // Each call returns the id that the matching handler later passes to
                // GetChangedObjects, so a handler reads only the changes of its own subscription.
                NotificationId notificationID = notificationService.SubscribeNotification(NotificationType.PiggyBack, ModelChangeTypes.Attribute, s_TypeIDsOfInterestForAttributeChanges, NotificationHandlerForAttributeChanges);
                m_NotificationSubscriptionForAttributeChanges = new NotificationSubscriptionData(notificationService, notificationID);

                // ObjectStatus notifications report any status change; the handler keeps only
                // objects flagged IsCreated.
                notificationID = notificationService.SubscribeNotification(NotificationType.PiggyBack, ModelChangeTypes.ObjectStatus, s_TypeIDsOfInterestForObjectCreated, NotificationHandlerForObjectCreated);
                m_NotificationSubscriptionForObjectCreated = new NotificationSubscriptionData(notificationService, notificationID);

                // Link changes are reported for instance-side objects; relevance is decided later
                // from the relation and destination of each changed link.
                notificationID = notificationService.SubscribeNotification(NotificationType.PiggyBack, ModelChangeTypes.Link, s_TypeIDsOfInterestForLinkChanges, NotificationHandlerForLinkChanges);
                m_NotificationSubscriptionForLinkChanges = new NotificationSubscriptionData(notificationService, notificationID);
            }
        }

        /// <summary>
        /// Unsubscribes from the notification service in order to not get any model changes.
        /// </summary>
        private void UnsubscribeFromNotificationService()
        {
            // Each field is overwritten with the value Unsubscribe returns, which is the state the
            // handlers test before doing any work.
            if (m_NotificationSubscriptionForAttributeChanges.IsSubscriptionActive)
            {
                m_NotificationSubscriptionForAttributeChanges = m_NotificationSubscriptionForAttributeChanges.Unsubscribe();
            }

            if (m_NotificationSubscriptionForObjectCreated.IsSubscriptionActive)
            {
                m_NotificationSubscriptionForObjectCreated = m_NotificationSubscriptionForObjectCreated.Unsubscribe();
            }

            if (m_NotificationSubscriptionForLinkChanges.IsSubscriptionActive)
            {
                m_NotificationSubscriptionForLinkChanges = m_NotificationSubscriptionForLinkChanges.Unsubscribe();
            }
        }

        /// <summary>
        /// The notification handler for all attribute changes.
        /// </summary>
        private void NotificationHandlerForAttributeChanges(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            // Drops notifications delivered after the attribute subscription was released.
            if (m_NotificationSubscriptionForAttributeChanges.IsSubscriptionActive)
            {
                IEnumerable<ObjectId> objectIDs = modelChanges.GetChangedObjects(m_NotificationSubscriptionForAttributeChanges.NotificationID);
                foreach (ObjectId objectId in objectIDs)
                {
                    IObjectChanges objectChanges = modelChanges.GetObjectChanges(objectId);
                    if (objectChanges.IsAttributesChanged)
                    {
                        // The lookup may yield null. The core attribute test then treats the
                        // object as not being a version, and the invalidation block below is
                        // skipped.
                        ICoreObject coreObject = m_InvalidatorInfrastructure.CoreObjectFromObjectID(objectId);

                        FingerprintId? fingerprintOfInstances = null;
                        IEnumerable<IAttributeChange> attributeChanges = objectChanges.GetChangedAttributes();
                        // Core attributes are checked first; an "Author" change counts only when
                        // coreObject is a non-null version object.
                        if (IsCoreAttributesRelevantAttributeChange(attributeChanges, coreObject) || IsVersionDataRelevantAttributeChange(attributeChanges))
                        {
                            // Example: a Name change on a type object passes the core attribute
                            // test. Instances of all its versions are then collected and
                            // invalidated, and every version's main part is invalidated. The
                            // object-in-version step does nothing, because it acts only on version
                            // objects.
                            fingerprintOfInstances = s_LibraryTypeFingerprintId;

                            if (fingerprintOfInstances.HasValue && coreObject != null)
                            {
                                // Get all instances of the changed type or version.
                                IEnumerable<ICoreObject> instanceCoreObjects = GetAllInstancesOfObjectInLibrary(coreObject);

                                // update the transfer memory usage 
                                foreach (var instanceCoreObject in instanceCoreObjects)
                                {
                                    // Instances in task center or program editor project
                                    // environments skip only the memory update; they are still
                                    // invalidated below.
                                    if (instanceCoreObject.Context.EnvironmentType != EnvironmentType.toolTaskCenterProject && instanceCoreObject.Context.EnvironmentType != EnvironmentType.toolProgramEditorProject)
                                    {
                                        // Only ByCopy instances that are not in work get their
                                        // load memory length updated here.
                                        var byCopyInstanceCore = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(instanceCoreObject);
                                        if (byCopyInstanceCore != null && !byCopyInstanceCore.IsInWork())
                                        {
                                            UpdateLoadMemoryLength(instanceCoreObject);
                                        }
                                    }
                                }

                                // Invalidate fingerprint of all instances.
                                InvalidateFingerprintOfInstances(instanceCoreObjects, fingerprintOfInstances.Value);

                                // Invalidate fingerprint of all objects in versions of type object.
                                InvalidateFingerprintOfObjectsInVersionsOfType(coreObject, fingerprintOfInstances.Value);

                                // Invalidate fingerprint of object in version.
                                InvalidateFingerprintOfObjectInVersion(coreObject, fingerprintOfInstances.Value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The notification handler for all created objects.
        /// </summary>
        private void NotificationHandlerForObjectCreated(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            // Drops notifications delivered after the creation subscription was released.
            if (m_NotificationSubscriptionForObjectCreated.IsSubscriptionActive)
            {
                IEnumerable<ObjectId> objectIDs = modelChanges.GetChangedObjects(m_NotificationSubscriptionForObjectCreated.NotificationID);
                foreach (ObjectId objectId in objectIDs)
                {
                    IObjectChanges objectChanges = modelChanges.GetObjectChanges(objectId);
                    // Status changes other than creation are ignored.
                    if (objectChanges.IsCreated == true)
                    {
                        ICoreObject coreObject = this.m_InvalidatorInfrastructure.CoreObjectFromObjectID(objectId);
                        if (coreObject != null)
                        {
                            if (coreObject != null)
                            {
                                // Get all instances of the affected type.
                                IEnumerable<ICoreObject> instanceCoreObjects = this.GetAllInstancesOfObjectInLibrary(coreObject);

                                // update the transfer memory usage 
                                foreach (var instanceCoreObject in instanceCoreObjects)
                                {
                                    // Unlike the attribute handler, there is no in-work check
                                    // before the memory update.
                                    if (instanceCoreObject.Context.EnvironmentType != EnvironmentType.toolTaskCenterProject && instanceCoreObject.Context.EnvironmentType != EnvironmentType.toolProgramEditorProject)
                                    {
                                        UpdateLoadMemoryLength(instanceCoreObject);
                                    }
                                }

                                // Invalidate fingerprint of all instances.
                                this.InvalidateFingerprintOfInstances(instanceCoreObjects, s_LibraryTypeFingerprintId);

                                // Invalidate fingerprint of all objects in versions of type object.
                                InvalidateFingerprintOfObjectsInVersionsOfType(coreObject, s_LibraryTypeFingerprintId);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The notification handler for all link changes.
        /// </summary>
        private void NotificationHandlerForLinkChanges(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            // This handler also requires the infrastructure to be working, a condition the other
            // two handlers do not check.
            if (m_NotificationSubscriptionForLinkChanges.IsSubscriptionActive && this.m_InvalidatorInfrastructure.IsWorking)
            {
                IEnumerable<ObjectId> objectIDs = modelChanges.GetChangedObjects(m_NotificationSubscriptionForLinkChanges.NotificationID);
                foreach (ObjectId objectId in objectIDs)
                {
                    IObjectChanges objectChanges = modelChanges.GetObjectChanges(objectId);
                    if (objectChanges.IsLinksChanged)
                    {
                        FingerprintId? fingerprintOfInstances = null;
                        IEnumerable<ILinkChange> linkChanges = objectChanges.GetChangedLinks();
                        // A change qualifies when any changed link is an IsInstanceOf link to a
                        // destination that is not a TRef, whether the link was added or removed.
                        if (IsRelevantLinkChange(linkChanges))
                        {
                            fingerprintOfInstances = s_LibraryTypeFingerprintId;

                            if (fingerprintOfInstances.HasValue)
                            {
                                // The object is looked up only after the links were found
                                // relevant; a null result skips all further work.
                                ICoreObject coreObject = m_InvalidatorInfrastructure.CoreObjectFromObjectID(objectId);
                                if (coreObject != null)
                                {
                                    // Invalidate fingerprint of the changed object itself.
                                    InvalidateFingerprintOfObject(coreObject, fingerprintOfInstances.Value);
                                    // The changed object's memory length is updated whatever its
                                    // environment type, unlike in the other two handlers.
                                    UpdateLoadMemoryLength(coreObject);

                                    // Any added IsInstanceOf link to a non-TRef destination causes
                                    // the connected version's main part to be invalidated.
                                    if (linkChanges.Any(x => x.IsAdded && s_LinksOfInterest.Contains(x.Relation.Id) && x.LinkDestination.IsTRef == false))
                                    {
                                        // When relevant links were only removed, the object itself
                                        // is invalidated above but no connected version is
                                        // touched.
                                        InvalidateFingerprintOfObjectInConnectedVersion(coreObject, fingerprintOfInstances.Value);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion NotificationService

        #region helpers

        /// <summary>
        /// Returns true at the first relevant core attribute change. Example: an Author change on a
        /// CodeBlockDataByCopyVersionObject returns true. The same change on a type object returns
        /// false unless Name or Comment also changed.
        /// </summary>
        private bool IsCoreAttributesRelevantAttributeChange(IEnumerable<IAttributeChange> attributeChanges, ICoreObject coreObject)
        {
            // Filtering by attribute set id keeps attributes with the same name in other sets from
            // counting.
            IEnumerable<IAttributeChange> changedCoreAttributes = attributeChanges.Where(x => x.AttributeSetInfo.Id== this.m_CoreAttributesAttributeSetId);
            foreach (IAttributeChange attributeChange in changedCoreAttributes)
            {
                // Author is a special attribute! Changes to the author of a library object are relevant only for version objects of the library. Blocks, for example,
                // can be in different authors. However, it's not relevant for its fingerprint.
                if (s_ICoreAttributesOfInterest.Contains(attributeChange.AttributeName))
                {
                    if (attributeChange.AttributeName != "Author" ||
                        (coreObject != null && (coreObject.IsTypeOf(CodeBlockDataByCopyVersionObject.FullName) || coreObject.IsTypeOf(UserTypeDataByCopyVersionObject.FullName) || coreObject.IsTypeOf(DocumentDataByCopyVersionObject.FullName))))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true as soon as any "Version" attribute of the IVersionInfo set changed; an
        /// empty change list yields false.
        /// </summary>
        private bool IsVersionDataRelevantAttributeChange(IEnumerable<IAttributeChange> attributeChanges)
        {
            IEnumerable<IAttributeChange> changedVersionInfoAttributes = attributeChanges.Where(x => x.AttributeSetInfo.Id == this.m_VersionInfoAttributeSetId);
            foreach (IAttributeChange attributeChange in changedVersionInfoAttributes)
            {
                if (s_IVersionInfoAttributesOfInterest.Contains(attributeChange.AttributeName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns at the first matching link; the direction of the change is not considered here.
        /// </summary>
        private bool IsRelevantLinkChange(IEnumerable<ILinkChange> linkChanges)
        {
            foreach (ILinkChange linkChange in linkChanges)
            {
                if (s_LinksOfInterest.Contains(linkChange.Relation.Id) && linkChange.LinkDestination.IsTRef == false)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Type objects (any IECPLByCopyTypeObject, plus the document handle type) gather instances
        /// over all their versions, while version objects gather their own. Anything else yields an
        /// empty list, so callers invalidate nothing.
        /// </summary>
        private IEnumerable<ICoreObject> GetAllInstancesOfObjectInLibrary(ICoreObject coreObject)
        {
            if (coreObject.IsTypeOf(typeof(IECPLByCopyTypeObject)) || coreObject.IsTypeOf(typeof(DocumentHandleDataByCopyTypeObject)))
            {
                return this.GetAllInstancesOfType(coreObject);
            }
            else if (coreObject.IsTypeOf(typeof(CodeBlockDataByCopyVersionObject)) || coreObject.IsTypeOf(typeof(UserTypeDataByCopyVersionObject)) || coreObject.IsTypeOf(typeof(DocumentDataByCopyVersionObject)))
            {
                return this.GetAllInstancesOfVersion(coreObject);
            }
            return new List<ICoreObject>();
        }

        private IEnumerable<ICoreObject> GetAllInstancesOfType(ICoreObject typeCoreObject)
        {
            List<ICoreObject> instances = new List<ICoreObject>();
            // The instances of each version are appended in version order into one flat list.
            IecplLibraryTypeHelper.GetTypeObjectFromTypeCoreObject(typeCoreObject).GetVersions().ForEach(vo => instances.AddRange(this.GetAllInstancesOfVersion(vo.CoreObject)));
            return instances;
        }

        private IEnumerable<ICoreObject> GetAllInstancesOfVersion(ICoreObject versionCoreObject)
        {
            // Instances are the objects reached over the IECPLLibraryTargetData.IsTypeOf relation,
            // excluding master copies.
            using (ICoreObjectCollection coreObjectCollection = versionCoreObject.GetLinkedObjects(IECPLLibraryTargetData.IsTypeOf, GetLinkedObjectsFlags.IgnoreMasterCopies))
            {
                // The result is copied into an array before the using block disposes the
                // collection, so callers can iterate it afterwards.
                return coreObjectCollection.ToArray();
            }
        }

        private void InvalidateFingerprintOfInstances(IEnumerable<ICoreObject> instanceCoreObjects, FingerprintId fingerprint)
        {
            foreach (var coreObject in instanceCoreObjects)
            {
                InvalidateFingerprintOfObject(coreObject, fingerprint);
                // Besides invalidating the fingerprint, each instance gets its load relevant time
                // stamp triggered through the facade.
                this.LibraryTypeHelperFacade.TriggerLoadRelevantTimeStampOnCoreObject(coreObject);
            }
        }

        private void InvalidateFingerprintOfObjectsInVersionsOfType(ICoreObject typeCoreObject, FingerprintId fingerprint)
        {
            // Objects that are not type objects pass through unchanged, so calling this with a
            // version object has no effect.
            if (typeCoreObject.IsTypeOf(IECPLByCopyTypeObject.FullName) || typeCoreObject.IsTypeOf(DocumentHandleDataByCopyTypeObject.FullName))
            {
                ITypeObject typeObject = IecplLibraryTypeHelper.GetTypeObjectFromTypeCoreObject(typeCoreObject);
                foreach (var objectOfType in typeObject.GetVersions())
                {
                    // Versions without a main visible part are skipped.
                    ICoreObject mainVisiblePartOfVersionCoreObject = IecplLibraryTypeHelper.GetMainVisiblePartOfVersionCoreObject(objectOfType.CoreObject);
                    if (mainVisiblePartOfVersionCoreObject != null)
                    {
                        InvalidateFingerprintOfObject(mainVisiblePartOfVersionCoreObject, fingerprint);
                    }
                }
            }
        }

        private void InvalidateFingerprintOfObjectInVersion(ICoreObject versionCoreObject, FingerprintId fingerprint)
        {
            // Acts only on the three version object kinds; type objects pass through unchanged.
            if (versionCoreObject.IsTypeOf(CodeBlockDataByCopyVersionObject.FullName) || versionCoreObject.IsTypeOf(UserTypeDataByCopyVersionObject.FullName) || versionCoreObject.IsTypeOf(DocumentDataByCopyVersionObject.FullName))
            {
                ICoreObject objectInVersionCoreObject = IecplLibraryTypeHelper.GetMainVisiblePartOfVersionCoreObject(versionCoreObject);
                if (objectInVersionCoreObject != null)
                {
                    InvalidateFingerprintOfObject(objectInVersionCoreObject, fingerprint);
                }
            }
        }

        private void InvalidateFingerprintOfObjectInConnectedVersion(ICoreObject instanceCoreObject, FingerprintId fingerprint)
        {
            // Proceeds only for object types the facade enables, for instances that resolve to a
            // ByCopy instance, and when that instance reports a connected version.
            if (LibraryTypeHelperFacade.EnabledCoreObjectType(instanceCoreObject))
            {
                IByCopyInstanceObject byCopyInstanceObject = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(instanceCoreObject);
                if (byCopyInstanceObject != null)
                {
                    IVersionObject connectedVersion = null;
                    if (byCopyInstanceObject.TryGetVersion(out connectedVersion))
                    {
                        ICoreObject mainVisiblePartOfVersionCoreObject = IecplLibraryTypeHelper.GetMainVisiblePartOfVersionCoreObject(connectedVersion.CoreObject);
                        if (mainVisiblePartOfVersionCoreObject != null)
                        {
                            InvalidateFingerprintOfObject(mainVisiblePartOfVersionCoreObject, fingerprint);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Objects without a fingerprint container service are skipped by the null-conditional
        /// call.
        /// </summary>
        private static void InvalidateFingerprintOfObject(ICoreObject coreObject, FingerprintId fingerprintId)
        {
            IFingerprintContainer fingerprintContainer = coreObject.GetService<IFingerprintContainer>();
            coreObject.GetService<IFingerprintContainer>()?.InvalidateFingerprint(fingerprintId);
        }

        /// <summary>
        /// Keeps the load memory figure of a plus code block in step with its compressed IdentES
        /// size. Objects that are not plus code blocks, are unsupported, or have no plus loadable
        /// binary are left untouched.
        /// </summary>
        private static void UpdateLoadMemoryLength(ICoreObject iecplCoreObject)
        {
            var iecplObject = IecplUtilities.GetIECPLObject(iecplCoreObject) as IPlusCodeBlock;
            if (iecplObject != null)
            {
                if (!iecplObject.ObjectState.IsSupported)
                {
                    return;
                }
                var loadableBinary = iecplObject.LoadableBinary as IPlusLoadableBinary;
                if (loadableBinary == null)
                {
                    return;
                }
                // This is the current total, which may already include an earlier compressed
                // IdentES length.
                long newLoadMemoryRequired = loadableBinary.LoadMemoryRequired;

                // gets plusData and check if there is information about old compressed ident es data length
                var expandoInformationData = iecplCoreObject.GetAttributeSet(typeof(IExpandoInformationData)) as IGenericAttributeSet;
                // The stored value is the compressed IdentES length recorded by the previous
                // incremental update. A stored value together with a positive total selects the
                // incremental path.
                object compressedIdentESLength = expandoInformationData?.GetAttribute("IdentESLength");
                if (compressedIdentESLength != null && newLoadMemoryRequired > 0)
                {
                    // Lademerker ist größer 0, d.h. die UpdateLoadMemory Anforderung wurde schon entgegen genommen.
                    // Die alte Information wird aus der Länge abgezogen und die neue hinzugerechnet.
                    // Damit bleiben die nicht bekannten Bestandteile, wie z.B. Instanzdatenbausteine unverändert.                

                    long oldCompressedIdentESLength = (long)compressedIdentESLength;

                    // read new ident es Length
                    long newCompressedIdendESLength = GetIdentESLength(iecplObject);
                    // Zero means no IdentES could be produced, so both the total and the stored
                    // length are left as they were.
                    if (newCompressedIdendESLength == 0)
                    {
                        return;
                    }

                    // update loadObject and transfer memory usage
                    loadableBinary.LoadMemoryRequired = newLoadMemoryRequired - oldCompressedIdentESLength + newCompressedIdendESLength;
                    expandoInformationData.SetAttribute("IdentESLength", newCompressedIdendESLength);
                }
                else
                {
                    // Memory length was not updated before. A refreshing is required 
                    // to calculate correct memory usage
                    iecplObject.RefreshLoadMemoryLength();
                }
            }
        }
        /// <summary>
        /// Calculate identES Length for ByCopy objects
        /// - compress ident data
        /// </summary>
        /// <param name="iecplObject"></param>
        /// <returns></returns>
        private static long GetIdentESLength(IIECPLObject iecplObject)
        {
            // Stays 0 when no IdentES is returned, which UpdateLoadMemoryLength treats as "leave
            // unchanged".
            long compressedIdentESLength = 0;

            // calculate identES
            byte[] identES = OmsPlusBlockUtilities2.GetIdentES(iecplObject, iecplObject.CoreObject);
            if (identES != null)
            {
                // read new compressed ident es Length
                IWorkingContext workingContext = iecplObject.CoreObject.GetWorkingContext();
                IFRManager compressionManager = IFRManager.Create(workingContext);
                // The measured value is the compressed size, using the eDebugData dictionary type,
                // not the raw IdentES length.
                compressedIdentESLength = compressionManager.CompressByteArray(DictTypes.eDebugData, identES).Length;
            }
            return compressedIdentESLength;
        }
        #endregion helpers
    }
}
