/*
 * Updates the library type instances that live in one device and then cleans up after them.
 * BeginUpdate records the instance already present for each source and target version and for
 * their recursive dependencies. EndUpdate records each target version, marks whether it was
 * reached only as a dependency, and pairs each resulting target instance with a live source
 * instance of the same type. PerformFinalize uses that state to pick which unused instances and
 * document instances to delete, restores access qualifiers, deletes through a command, renames the
 * new instances, and clears the maps. State builds up over any number of BeginUpdate/EndUpdate
 * calls until PerformFinalize runs, and PerformInitialize must run first so that the deletion
 * setting is known.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.BusinessLogic;
using Siemens.Automation.CommonServices.Library.Language.Commands;
using Siemens.Automation.CommonServices.Library.Model;
using Siemens.Automation.CommonServices.Library.Support.Device;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Services;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Documents;
using Siemens.Welrator.Lang.Model.ProDiag;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.LibraryTypes;
using static Siemens.Welrator.PlcLanguages.Utilities.Collections;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using ICoreObject = Siemens.Automation.ObjectFrame.ICoreObject;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// Device is cast to ICoreObject throughout, so the browsable device given to the constructor
    /// must also be a core object or the casts throw InvalidCastException.
    /// </summary>
    internal class DeviceUpdater : DeviceUpdaterBase
    {
        /// <summary>
        /// Captures a source instance together with its entity and namespace names while its core
        /// object is still alive. RenameNewInstancesAndAdditionalObjects reads these names after
        /// PerformFinalize has deleted that source instance, to give its names to the replacing
        /// target instance.
        /// </summary>
        private class InstanceObjectInfo
        {
            public IInstanceObject InstanceObject { get; private set; }
            public String EntityName { get; private set; }
            public String NamespaceName { get; private set; }

            public InstanceObjectInfo(IInstanceObject instanceObject)
            {
                if (instanceObject == null)
                    throw new ArgumentNullException(nameof(instanceObject));

                // Only a live core object is accepted, because the names captured below are all
                // that remains usable once the object is deleted.
                if (instanceObject.CoreObject == null || instanceObject.CoreObject.IsDeleted || instanceObject.CoreObject.IsDeleting)
                    throw new ArgumentException("Core Object is deleted", nameof(instanceObject));

                InstanceObject = instanceObject;

                // The names are read once here and kept as plain strings, so later renaming does
                // not depend on the source object still existing.
                var entityName = LibraryTypeHelper.GetNameFromInstanceObject(instanceObject);
                EntityName = entityName.EntityName;
                NamespaceName = entityName.NamespaceName;
            }
        }

        private IWorkingContext m_WorkingContext;

        protected IWorkingContext WorkingContext
        {
            // Resolved from the device on first access and then cached for the lifetime of this
            // updater; CleanupDeviceUpdater does not reset it.
            get { return m_WorkingContext ?? (m_WorkingContext = ((ICoreObject)Device).GetWorkingContext()); }
        }

        private ICommandProcessor CommandProcessor
        {
            // Looked up from the working context on every access rather than cached.
            get { return WorkingContextExtensionFacade.Instance.GetCommonService<ICommandProcessor>(WorkingContext); }
        }

        private IList<IHandleClientSpecificObjects> m_ClientDlcsAddingDependencies;
        private IList<IHandleClientSpecificObjects> ClientDlcsAddingDependencies
        {
            // Retrieved lazily on first use. CleanupDeviceUpdater sets the field back to null, so
            // every run fetches the client list again.
            get { return m_ClientDlcsAddingDependencies ?? (m_ClientDlcsAddingDependencies = LibraryTypeHelperFacade.RetrieveClientDlcsAddingDependencies((ICoreObject)Device)); }
        }

        private ICoreExtensionServiceFacade CoreExtensionServiceFacade { get; }

        private ILibraryTypeHelperFacade LibraryTypeHelperFacade { get; }

        /// <summary>
        /// Holds the information, if unused type instances should be deleted.
        /// </summary>
        private Boolean m_DeleteUnusedTypeInstances;

        /// <summary>
        /// Holds information about deletable <see cref="ICoreObject"/>.
        /// </summary>
        private IList<ICoreObject> m_DeletableInstanceCoreObjects;

        /// <summary>
        /// Maps each source version passed to BeginUpdate, and each of its recursive dependencies,
        /// to its single instance in the device, or to null when the device has none.
        /// </summary>
        private readonly PEDictionary<IVersionObject, IInstanceObject> m_SourceVersionsWithInstanceRetrievedInBeginUpdate = new PEDictionary<IVersionObject, IInstanceObject>();
        /// <summary>
        /// Same as the source map, but for target versions, taken before the update has created
        /// anything; GetNewlyCreatedInstances subtracts these instances to find the new ones.
        /// </summary>
        private readonly PEDictionary<IVersionObject, IInstanceObject> m_TargetVersionsWithInstanceRetrievedInBeginUpdate = new PEDictionary<IVersionObject, IInstanceObject>();
        /// <summary>
        /// Target versions seen in EndUpdate. The value is true when the version was reached only
        /// as a dependency and false when it was itself the target of an update.
        /// </summary>
        private readonly PEDictionary<IVersionObject, Boolean> m_TargetVersionsRetrievedInEndUpdate = new PEDictionary<IVersionObject, Boolean>();
        /// <summary>
        /// Key is a target instance after the update, value is a snapshot of the live source
        /// instance of the same type; only the first pairing found for a target instance is kept.
        /// </summary>
        private readonly PEDictionary<IInstanceObject, InstanceObjectInfo> m_NewOldInstancePairs = new PEDictionary<IInstanceObject, InstanceObjectInfo>();
        /// <summary>
        /// Per type Guid, the one instance that SetDefaultOrMaxInstanceObject selected to be kept
        /// for that type.
        /// </summary>
        private readonly PEDictionary<Guid, ICoreObject> m_DefaultMaxInstances = new PEDictionary<Guid, ICoreObject>();
        /// <summary>
        /// Unused instances that are the kept instance of their type. CleanUpUnusedDefaultInstances
        /// may still add them to the deletable list afterwards.
        /// </summary>
        private readonly IList<IInstanceObject> m_UnusedDefaultInstanceObjects = new List<IInstanceObject>();
        /// <summary>
        /// Callers per document instance, filled by CanNavigateToCallersOfDocumentInstanceObject
        /// and read later by DetermineIfUnusedDocumentInstanceIsDeletable.
        /// </summary>
        private PEDictionary<ICoreObject, List<ICoreObject>> m_CallersOfDocumentInstances = new PEDictionary<ICoreObject, List<ICoreObject>>();
        /// <summary>
        /// The subset of callers that reached a document instance through an ambiguous declaration.
        /// </summary>
        private PEDictionary<ICoreObject, List<ICoreObject>> m_CallersOfAmbiguousDocumentInstances = new PEDictionary<ICoreObject, List<ICoreObject>>();
        /// <summary>
        /// Decision table keyed by (isDefaultVersion, isTypedCallerAvailable,
        /// isNonTypedCallerAvailable, rightCaller). Only the six listed combinations mean
        /// deletable; any other combination is missing, and TryGetValue then yields false. For
        /// example, (true, false, false, false) gives true, while (true, false, true, false) is
        /// absent and gives false. Only one entry, (true, true, false, true), has rightCaller set,
        /// so a caller checked as the right one leads to deletion only for a default version whose
        /// caller is deletable and not reachable.
        /// </summary>
        private readonly Dictionary<(Boolean, Boolean, Boolean, Boolean), Boolean> m_StoredDeleteDecisionMap = new Dictionary<(Boolean, Boolean, Boolean, Boolean), Boolean>
            {
                { (true, true, false, false), true },
                { (false, true, false, false), true },
                { (false, false, false, false), true },
                { (false, false, true, false), true },
                { (true, false, false, false), true },
                { (true, true, false, true), true },
            };

        /// <summary>
        /// The facades are stored without null checks; a null facade fails only when it is first
        /// used.
        /// </summary>
        internal DeviceUpdater(IBrowsable device, ICoreExtensionServiceFacade coreExtensionServiceFacade, ILibraryTypeHelperFacade libraryTypeHelperFacade)
            : base(device)
        {
            CoreExtensionServiceFacade = coreExtensionServiceFacade;
            LibraryTypeHelperFacade = libraryTypeHelperFacade;
        }

        /// <inheritdoc />
        protected override void PerformInitialize()
        {
            base.PerformInitialize();
            // Read once per run. When true, PerformFinalize deletes every unused instance it
            // collects; when false, it judges each instance through the caller analysis.
            m_DeleteUnusedTypeInstances = LibraryTypeHelperFacade.DetermineIfUnusedTypeInstancesShouldBeDeleted((ICoreObject)Device);
        }

        /// <summary>
        /// Validates the arguments, lets the base class run, and then snapshots the instances that
        /// exist before the update for both versions and their dependency trees.
        /// </summary>
        protected override void BeginUpdate(IVersionObject sourceVersion, IVersionObject targetVersion, IBatchLogger logger)
        {
            if (sourceVersion == null)
                throw new ArgumentNullException(nameof(sourceVersion));

            if (targetVersion == null)
                throw new ArgumentNullException(nameof(targetVersion));

            if (logger == null)
                throw new ArgumentNullException(nameof(logger));

            base.BeginUpdate(sourceVersion, targetVersion, logger);
            // The target side is recorded before the update adds instances, so anything of a
            // target version that appears later counts as newly created.
            RecordVersionWithInstanceRecursivelyInBeginUpdate(targetVersion, m_TargetVersionsWithInstanceRetrievedInBeginUpdate);
            RecordVersionWithInstanceRecursivelyInBeginUpdate(sourceVersion, m_SourceVersionsWithInstanceRetrievedInBeginUpdate);
        }

        /// <summary>
        /// Validates the arguments, lets the base class finish the update, and then records the
        /// target version tree and the new-to-old instance pairs.
        /// </summary>
        protected override void EndUpdate(IVersionObject sourceVersion, IVersionObject targetVersion, IBatchLogger logger)
        {
            if (sourceVersion == null)
                throw new ArgumentNullException(nameof(sourceVersion));

            if (targetVersion == null)
                throw new ArgumentNullException(nameof(targetVersion));

            if (logger == null)
                throw new ArgumentNullException(nameof(logger));

            base.EndUpdate(sourceVersion, targetVersion, logger);
            RecordTargetVersionWithInstanceRecursivelyInEndUpdate(targetVersion);
        }

        /// <summary>
        /// The order of steps matters. The additional objects and the new instances are gathered,
        /// and access is restored from the old source instances, while those sources still exist;
        /// only then are deletable objects removed, and the renaming that needs the source names
        /// comes after the deletion.
        /// </summary>
        protected override void PerformFinalize(IBatchLogger logger)
        {
            if (logger == null)
                throw new ArgumentNullException(nameof(logger));

            base.PerformFinalize(logger);

            // Gets all unused updated library type instance objects (BD/UDT) with their additional core objects (autogenerated AI-UDT),
            // which are from same welrator project and was updated without any global pending changes.
            DetermineDeletableInstanceCoreObjects(logger);

            PEDictionary<ICoreObject, PEDictionary<Guid, ICoreObject>> deletableUpdatedInstancesWithAdditionalObjects = RetrieveDeletableUpdatedInstancesWithAdditionalObjects(m_DeletableInstanceCoreObjects);

            var newlyCreatedTargetInstances = GetNewlyCreatedInstances();
            // This step reads unit elements of the paired source instances, so it has to run
            // before DeleteDeletableInstanceCoreObjects can remove them.
            RestoreUnitAccessForNewlyCreatedTargetInstances(newlyCreatedTargetInstances);

            DeleteDeletableInstanceCoreObjects(m_DeletableInstanceCoreObjects, logger);

            // Target instance objects are newly created assets, and we are renaming them with library type blocks' name.
            RenameNewInstancesAndAdditionalObjects(newlyCreatedTargetInstances, deletableUpdatedInstancesWithAdditionalObjects, logger);

            // Clears the per-run maps so that the next BeginUpdate/EndUpdate sequence starts from
            // an empty record.
            CleanupDeviceUpdater();
        }

        /// <summary>
        /// The ContainsKey guard makes the recursion record each version once, even when dependency
        /// trees share versions. SingleOrDefault stores null when the version has no instance in
        /// the device and throws InvalidOperationException when it has more than one.
        /// </summary>
        private void RecordVersionWithInstanceRecursivelyInBeginUpdate(IVersionObject version, PEDictionary<IVersionObject, IInstanceObject> versionsWithInstanceRetrievedInBeginUpdate)
        {
            if (!versionsWithInstanceRetrievedInBeginUpdate.ContainsKey(version))
            {
                versionsWithInstanceRetrievedInBeginUpdate.Add(version, IecplLibraryTypeHelperInternal.GetInstancesIn(version, Device).SingleOrDefault());

                IList<IVersionObject> dependencies = version.GetDependenciesRecursiveDistinct();

                foreach (IVersionObject dependencyVersion in dependencies)
                    RecordVersionWithInstanceRecursivelyInBeginUpdate(dependencyVersion, versionsWithInstanceRetrievedInBeginUpdate);
            }
        }

        /// <summary>
        /// Records the target version with its dependency flag, pairs its new instance with a
        /// source instance of the same type, and then walks its dependencies with the flag set.
        /// Example: EndUpdate(T) with dependency D stores T as false and D as true. A later
        /// EndUpdate(D) removes D, stores it again as false and walks D's dependencies once more.
        /// If T is later met only as a dependency, it is already present and is skipped.
        /// </summary>
        private void RecordTargetVersionWithInstanceRecursivelyInEndUpdate(IVersionObject targetVersion, Boolean isDependency = false)
        {
            // A version first recorded as a dependency is removed and recorded again when a top-level
            // update reaches it. This lets that update overwrite the flag with false, while a top-level
            // entry is never downgraded to a dependency, nor a dependency walked again.
            if (!isDependency && m_TargetVersionsRetrievedInEndUpdate.TryGetValue(targetVersion, out var previousDependency) && previousDependency)
                m_TargetVersionsRetrievedInEndUpdate.Remove(targetVersion);

            if (!m_TargetVersionsRetrievedInEndUpdate.ContainsKey(targetVersion))
            {
                m_TargetVersionsRetrievedInEndUpdate.Add(targetVersion, isDependency);

                // The instance is looked up after the update, so this is the target-side instance
                // that may be new.
                IInstanceObject instanceObject = IecplLibraryTypeHelperInternal.GetInstancesIn(targetVersion, Device).SingleOrDefault();

                // An instance already paired by an earlier call keeps its first pairing.
                if (instanceObject != null && !m_NewOldInstancePairs.ContainsKey(instanceObject))
                {
                    ITypeObject targetTypeObject = targetVersion.GetTypeObject();

                    foreach (var sourceVersionInstancePair in m_SourceVersionsWithInstanceRetrievedInBeginUpdate)
                    {
                        ITypeObject sourceTypeObject = sourceVersionInstancePair.Key.GetTypeObject();
                        // Source and target are matched by type object only, so the first source
                        // entry in dictionary order whose instance is still alive wins.
                        if (targetTypeObject == sourceTypeObject
                              && sourceVersionInstancePair.Value != null && !sourceVersionInstancePair.Value.CoreObject.IsDeleted)
                        {
                            m_NewOldInstancePairs.Add(instanceObject, new InstanceObjectInfo(sourceVersionInstancePair.Value));
                            break;
                        }
                    }
                }

                IList<IVersionObject> dependencies = targetVersion.GetDependenciesRecursiveDistinct();

                foreach (IVersionObject dependencyVersion in dependencies)
                    RecordTargetVersionWithInstanceRecursivelyInEndUpdate(dependencyVersion, true);
            }
        }

        /// <summary>
        /// Fills m_DeletableInstanceCoreObjects. Document instances that the collector marks
        /// deletable are always included. Beyond those, all unused instances are taken when
        /// deletion of unused instances is enabled; otherwise each candidate is judged
        /// individually. CollectUnusedDocumentInstanceCoreObjects also fills the caller caches that
        /// the individual judgement reads, so it must run before these loops.
        /// </summary>
        private void DetermineDeletableInstanceCoreObjects(IBatchLogger logger)
        {
            IList<ICoreObject> unusedInstanceObjects = CollectUnusedInstanceCoreObjects();

            var unusedDocumentInstanceObjectsAdditional = new List<ICoreObject>();
            IList<ICoreObject> unusedDocumentInstanceObjects = CollectUnusedDocumentInstanceCoreObjects(unusedDocumentInstanceObjectsAdditional);
            m_DeletableInstanceCoreObjects = new List<ICoreObject>();
            m_DeletableInstanceCoreObjects.AddRange(unusedDocumentInstanceObjectsAdditional);
            if (m_DeleteUnusedTypeInstances)
            {
                unusedInstanceObjects.AddRange(unusedDocumentInstanceObjects);
                m_DeletableInstanceCoreObjects.AddRange(unusedInstanceObjects);
            }
            else
            {
                // A single verdict cache is shared by both loops, because judging a document
                // instance's caller reuses DetermineIfUnusedInstanceIsDeletable and its results
                // for regular instances.
                var hashTable = new PEDictionary<ICoreObject, Boolean>();
                foreach (var unusedInstanceCoreObject in unusedInstanceObjects)
                {
                    if (DetermineIfUnusedInstanceIsDeletable(unusedInstanceCoreObject, hashTable))
                        m_DeletableInstanceCoreObjects.Add(unusedInstanceCoreObject);
                }
                foreach (var unusedInstanceCoreObject in unusedDocumentInstanceObjects)
                {
                    if (DetermineIfUnusedDocumentInstanceIsDeletable(unusedInstanceCoreObject, hashTable))
                         m_DeletableInstanceCoreObjects.Add(unusedInstanceCoreObject);
                }

                // Runs last because it reads the verdicts collected in the cache above.
                CleanUpUnusedDefaultInstances(hashTable);
            }
        }

        /// <summary>
        /// A kept default instance becomes deletable when some other instance of the same type is
        /// in the verdict cache with false, meaning that other instance survives. Example: default
        /// D and instance X share a type and X's verdict is false, so D is added; if X's verdict
        /// were true, D would stay.
        /// </summary>
        private void CleanUpUnusedDefaultInstances(PEDictionary<ICoreObject, bool> canDeleteUnusedInstance)
        {
            // Nothing is done when no default instance was held back or no verdict was recorded.
            if (m_UnusedDefaultInstanceObjects.Any() && canDeleteUnusedInstance.Any())
            {
                foreach (IInstanceObject instanceObject in m_UnusedDefaultInstanceObjects)
                {
                    Guid defaultInstanceTypeGuid = instanceObject.GetVersion().GetTypeObject().Guid;
                    foreach (ICoreObject unusedInstanceCoreObject in canDeleteUnusedInstance.Keys)
                    {
                        IInstanceObject unusedInstanceObject = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(unusedInstanceCoreObject);
                        IVersionObject unusedInstanceVersion = unusedInstanceObject.GetVersion();
                        Guid unusedInstanceTypeGuid = unusedInstanceVersion.GetTypeObject().Guid;
                        if (!instanceObject.CoreObject.Equals(unusedInstanceCoreObject) && unusedInstanceTypeGuid.Equals(defaultInstanceTypeGuid))
                        {
                            if (canDeleteUnusedInstance[unusedInstanceCoreObject].Equals(false))
                            {
                                m_DeletableInstanceCoreObjects.Add(instanceObject.CoreObject);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects released library type instances whose target is this device and that no user
        /// object reaches through an interface, body, data block or tag.
        /// </summary>
        private IList<ICoreObject> CollectUnusedInstanceCoreObjects()
        {
            var unusedInstanceCoreObjects = new List<ICoreObject>();
            // The reachability cache lives for this whole scan, so shared callee trees are
            // evaluated only once.
            var recordNonDeletableInstances = new PEDictionary<ICoreObject, Boolean>();
            ICoreObject businessLlogicCoreObject = (ICoreObject)Device;

            using (ICoreObjectCollection allInstanceCoreObjectsWithReleasedState = IecplLibraryTypeHelper.GetAllReleasedInstanceCoreObjectsInsideContext(businessLlogicCoreObject))
            {
                foreach (ICoreObject instanceCoreObject in allInstanceCoreObjectsWithReleasedState)
                {
                    if (instanceCoreObject.GetTarget() == businessLlogicCoreObject)
                    {
                        // The Contains check keeps the list free of duplicates, at the cost of a
                        // linear search per candidate.
                        if (!CanNavigateToCallerUserObject(instanceCoreObject, recordNonDeletableInstances) && !unusedInstanceCoreObjects.Contains(instanceCoreObject))
                            unusedInstanceCoreObjects.Add(instanceCoreObject);
                    }
                }
            }
            return unusedInstanceCoreObjects;
        }

        /// <summary>
        /// Sorts document instances into two outcomes: those returned as unused candidates, and
        /// those appended to the list argument as directly deletable. The &amp;&amp;
        /// short-circuits, so CanNavigateToCallersOfDocumentInstanceObject, which fills the caller
        /// caches, runs only when DecideIfTargetCacheInstanceIsDeletable returned false. An
        /// instance that DecideIfTargetCacheInstanceIsDeletable has already appended can be
        /// appended a second time by the branch below.
        /// </summary>
        private IList<ICoreObject> CollectUnusedDocumentInstanceCoreObjects(IList<ICoreObject> deletableDocumentInstanceObjects)
        {
            var unusedInstanceCoreObjects = new List<ICoreObject>();
            var recordNondeletableInstances = new PEDictionary<ICoreObject, Boolean>();
            ICoreObject businessLlogicCoreObject = (ICoreObject)Device;

            using (var allDocumentInstanceCoreObjectsWithReleasedState = LibraryTypeHelperFacade.GetAllReleasedDocumentInstanceCoreObjectsInsideContext(businessLlogicCoreObject))
            {
                foreach (ICoreObject instanceCoreObject in allDocumentInstanceCoreObjectsWithReleasedState)
                {
                    if (instanceCoreObject.GetTarget() == businessLlogicCoreObject)
                    {
                        if (!DecideIfTargetCacheInstanceIsDeletable(instanceCoreObject, deletableDocumentInstanceObjects) && !CanNavigateToCallersOfDocumentInstanceObject(instanceCoreObject, recordNondeletableInstances))
                        {
                            if (!unusedInstanceCoreObjects.Contains(instanceCoreObject))
                                unusedInstanceCoreObjects.Add(instanceCoreObject);
                        }
                        else if (!m_TargetVersionsWithInstanceRetrievedInBeginUpdate.Values.Any(a => a != null && a.CoreObject == instanceCoreObject)
                            && m_SourceVersionsWithInstanceRetrievedInBeginUpdate.Values.Any(a => a != null && a.CoreObject == instanceCoreObject))
                        {
                            IInstanceObject instanceObject = GetInstanceObjectFromInstanceCoreObject(instanceCoreObject);
                            IVersionObject version = instanceObject.GetVersion();
                            Boolean updatePerformedOnDocumentType = CheckIfUpdatePerformedOnDocumentType(version.GetTypeObject());
                            if (updatePerformedOnDocumentType)
                                deletableDocumentInstanceObjects.Add(instanceCoreObject);
                        }
                    }
                }
            }
            return unusedInstanceCoreObjects;
        }

        /// <summary>
        /// Memoized per callee. It checks interface usage, body usage, related data blocks and
        /// related tags in that order and stops at the first that succeeds. The result is cached
        /// only after all checks have finished.
        /// </summary>
        private Boolean CanNavigateToCallerUserObject(ICoreObject calleeCoreObject, PEDictionary<ICoreObject, Boolean> canNavigateToCallerUserObjectHt)
        {
            if (canNavigateToCallerUserObjectHt.TryGetValue(calleeCoreObject, out Boolean returnValue))
                return returnValue;

            // Checks if the library type instance is used as a type in the type interface.
            returnValue = CanNavigateToCallInInterfaceOfUserObject(calleeCoreObject, canNavigateToCallerUserObjectHt);

            // Checks if the library type instance is used in the body (statement section).
            if (!returnValue)
                returnValue = CanNavigateToCallInBodyOfUserObject(calleeCoreObject, canNavigateToCallerUserObjectHt);

            // Checks if the library type instance (either a BD or UDT) is used as a type in data block
            if (!returnValue)
            {
                using (var relatedDBs = LibraryTypeHelperFacade.GetRelatedDBs(calleeCoreObject))
                    returnValue = relatedDBs.Count > 0;
            }

            // Check if there is a tag for the calleeCoreObject.
            if (!returnValue)
            {
                using (var relatedTags = LibraryTypeHelperFacade.GetRelatedTags(calleeCoreObject))
                    returnValue = relatedTags.Count > 0;
            }

            canNavigateToCallerUserObjectHt.Add(calleeCoreObject, returnValue);
            return returnValue;
        }

        /// <summary>
        /// A usage counts when it is not the callee itself and not a supervision container. A plain
        /// user block counts at once, while a released library type instance counts only if it can
        /// itself be reached by a user object. Example: callee C is used by library instance L, and
        /// L is used by a normal block B, so C is reachable through L.
        /// </summary>
        private Boolean CanNavigateToCallInInterfaceOfUserObject(ICoreObject calleeCoreObject, PEDictionary<ICoreObject, Boolean> canNavigateToCallerUserObjectHt)
        {
            Boolean returnValue = false;
            var usagesInInterface = ((Siemens.Welrator.Lang.BlockInterface.DOLInternal.Services.IBlockInterfaceXRefSupport)IecplUtilities.GetIECPLObject(calleeCoreObject).BlockInterface).EnumerateBlocksWhereInterfaceIsUsedInProject();
            var calleeInstance = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(calleeCoreObject);
            var usagesCloneDependents = calleeInstance.GetDependents().Select(x => IecplUtilities.GetIECPLObject(x.CoreObject));
            // The interface users are merged with the dependents of the by-copy instance; Union
            // removes duplicates under the objects' default equality.
            var usages = usagesInInterface.Union(usagesCloneDependents);

            foreach (var usage in usages)
            {
                if (!usage.CoreObject.Equals(calleeCoreObject) && !usage.CoreObject.IsTypeOf(typeof(BlockInstSupervisionContainerData))) //Block instance supervison functionality: Ignore dependencies which are not DBs
                {
                    returnValue = !IecplLibraryTypeHelperInternal.IsReleasedLibraryTypeInstance(usage.CoreObject) || CanNavigateToCallerUserObject(usage.CoreObject, canNavigateToCallerUserObjectHt);
                    if (returnValue) break;
                }
            }

            return returnValue;
        }

        private Boolean CanNavigateToCallInBodyOfUserObject(ICoreObject calleeCoreObject, PEDictionary<ICoreObject, Boolean> canNavigateToCallerUserObjectHt)
        {
            Boolean returnValue = false;
            // Body usages are taken into account only when their link to the callee carries
            // identifiers relevant to library type handling.
            IEnumerable<ICoreObject> usagesInBodyOfCallers = LibraryTypeHelperFacade.GetUsagesInBodyOfCallers(calleeCoreObject);

            foreach (ICoreObject usage in usagesInBodyOfCallers)
            {
                if (!usage.IsTypeOf(typeof(BlockInstSupervisionContainerData))           //Block instance supervison functionality: Ignore dependencies which are not DBs
                    && usage != calleeCoreObject
                    && LibraryTypeHelperFacade.IsSourceLinkedToTargetWithIdentsRelevantForLibraryTypeHandling(usage, calleeCoreObject))
                {
                    // Cheack if this usage is from a library type (e.g. uses a systemfunction block which is a library type)
                    if (IecplLibraryTypeHelperInternal.IsReleasedLibraryTypeInstance(usage))
                    {
                        returnValue = CanNavigateToCallerUserObject(usage, canNavigateToCallerUserObjectHt);
                        if (returnValue)
                            break;
                    }
                    else
                    {
                        // Find a usage in body of a normal user IBD/IFC;
                        returnValue = true;
                        break;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Returns true, meaning in use, when the document cannot be found or no semantic tree
        /// factory is available, so such instances are kept. If no declaration is referenced, the
        /// result stays false. For each referencing symbol, the block containing it is the caller.
        /// Every caller is cached in m_CallersOfDocumentInstances, and callers coming through
        /// ambiguous declarations are cached as well in m_CallersOfAmbiguousDocumentInstances.
        /// </summary>
        private Boolean CanNavigateToCallersOfDocumentInstanceObject(ICoreObject documentInstanceCoreObject, PEDictionary<ICoreObject, Boolean> canNavigateToCallerUserObjectHt)
        {
            if (canNavigateToCallerUserObjectHt.TryGetValue(documentInstanceCoreObject, out Boolean returnValue))
                return returnValue;

            IVersionObject documentInstanceVersion = GetInstanceObjectWithTypeGuid(documentInstanceCoreObject, out Guid defaultInstanceTypeGuid).GetVersion();
            // Makes sure the kept instance of this type is chosen before the ambiguous check below
            // reads m_DefaultMaxInstances.
            if (!m_DefaultMaxInstances.ContainsKey(defaultInstanceTypeGuid))
                SetDefaultOrMaxInstanceObject(documentInstanceCoreObject);

            IWorkingContext context = documentInstanceCoreObject.GetWorkingContext();
            if (!LibraryTypeHelperFacade.TryFindDocument(context, documentInstanceCoreObject, out SplDocument document))
                return true;

            var declarationsOfDocument = LibraryTypeHelper.GetDeclarationsForDocumentFromSemanticTree(documentInstanceCoreObject.GetTarget(), document, out ISemanticTreeFactory semanticTreeFactory);

            if (semanticTreeFactory == null)
                return true;

            foreach (IDeclaration declaration in declarationsOfDocument)
            {
                if (declaration.ReferencedBy.Any())
                {
                    foreach (ISymbol symbol in declaration.ReferencedBy)
                    {
                        ICoreObject usage = LibraryTypeHelper.GetBlockContainingDeclaration(semanticTreeFactory, symbol.ParentDeclaration);

                        //If usage (instance reference on the document) is null, this reference is treated as navigable
                        if (usage == null)
                        {
                            // Setting true here does not end the scan, so a later symbol's verdict
                            // can replace it.
                            returnValue = true;
                            continue;
                        }

                        Boolean usageIsUserLibraryTypeInstance = IecplLibraryTypeHelperInternal.IsReleasedLibraryTypeInstance(usage);
                        Boolean rightCaller = !usageIsUserLibraryTypeInstance || CanNavigateToCallerUserObject(usage, canNavigateToCallerUserObjectHt);
                        returnValue = rightCaller;
                        //If declaration is from the ambiguous instance, then we have to check if instance is used in default document instance
                        //If usage is from library type instance and document Instance is not default, then we have to check if
                        //the document Instance is set in usage depedencies list
                        if (declaration is IAmbiguousDeclaration)
                        {
                            // For an ambiguous declaration, a plain caller keeps only the kept
                            // instance of the type. A library type caller keeps this instance only
                            // if its version lists this document version among its dependencies.
                            if (!usageIsUserLibraryTypeInstance)
                            {
                                returnValue = m_DefaultMaxInstances[defaultInstanceTypeGuid] == documentInstanceCoreObject;
                            }
                            else
                            {
                                returnValue = returnValue && CheckIfRightDocumentDependencyOfBlock(usage, documentInstanceCoreObject);
                            }

                            CacheCallersOfAmbiguousDocumentInstances(documentInstanceCoreObject, usage);
                        }

                        CacheCallersOfAllDocumentInstances(documentInstanceCoreObject, usage);
                        IInstanceObject sourceInstanceObject = GetInstanceObjectFromInstanceCoreObject(documentInstanceCoreObject);
                        IVersionObject sourceVersionObject = sourceInstanceObject.GetVersion();

                        // When unused instances are to be deleted anyway, a right caller still
                        // keeps this instance if its version is a default version that an update
                        // reached in EndUpdate.
                        if (!returnValue && m_DeleteUnusedTypeInstances && rightCaller && m_TargetVersionsRetrievedInEndUpdate.ContainsKey(sourceVersionObject) && sourceVersionObject.IsDefaultVersion())
                            returnValue = true;

                        if (returnValue)
                            break;
                    }
                }
            }
            return returnValue;
        }
        /// <summary>
        /// Stores the caller of a document instance in the given map.
        /// </summary>
        /// <remarks>
        /// The callers are cached to avoid retrieval for each caller.
        /// </remarks>
        private void CacheCallersOfDocumentInstancesToDictionary(ICoreObject calleeDocumentInstanceCoreObject, ICoreObject callerCoreObject, PEDictionary<ICoreObject, List<ICoreObject>> dictionaryToUpdate)
        {
            if (dictionaryToUpdate.ContainsKey(calleeDocumentInstanceCoreObject))
            {
                dictionaryToUpdate[calleeDocumentInstanceCoreObject].Add(callerCoreObject);
            }
            else
            {
                dictionaryToUpdate.Add(calleeDocumentInstanceCoreObject, new List<ICoreObject> { callerCoreObject });
            }
        }

        private void CacheCallersOfAmbiguousDocumentInstances(ICoreObject documentInstanceCoreObject, ICoreObject callerCoreObject)
        {
            CacheCallersOfDocumentInstancesToDictionary(documentInstanceCoreObject, callerCoreObject, m_CallersOfAmbiguousDocumentInstances);
        }

        private void CacheCallersOfAllDocumentInstances(ICoreObject documentInstanceCoreObject, ICoreObject callerCoreObject)
        {
            CacheCallersOfDocumentInstancesToDictionary(documentInstanceCoreObject, callerCoreObject, m_CallersOfDocumentInstances);
        }

        /// <summary>
        /// Memoized per instance. It gathers the released library type instances that use this one
        /// through the interface or the body; plain user blocks are not gathered. With no such
        /// user, the instance is deletable unless it is its type's kept instance, which is recorded
        /// in m_UnusedDefaultInstanceObjects and left false. With users, it is deletable only if
        /// every user is deletable, recursively. Example: A is used by L, and L has no users and is
        /// not kept, so L is true and A becomes true. If A is its type's kept instance, it is
        /// recorded and kept.
        /// </summary>
        private Boolean DetermineIfUnusedInstanceIsDeletable(ICoreObject unusedInstanceCoreObject, PEDictionary<ICoreObject, Boolean> canDeleteUnusedInstanceHt)
        {
            if (canDeleteUnusedInstanceHt.TryGetValue(unusedInstanceCoreObject, out Boolean returnValue))
                return returnValue;

            IInstanceObject instanceObject = GetInstanceObjectWithTypeGuid(unusedInstanceCoreObject, out Guid defaultInstanceTypeGuid);
            // Chooses the kept instance of this type once per type Guid before the comparisons
            // below.
            if (!m_DefaultMaxInstances.ContainsKey(defaultInstanceTypeGuid))
                SetDefaultOrMaxInstanceObject(unusedInstanceCoreObject);

            var bodyUsers = ((Siemens.Welrator.Lang.BlockInterface.DOLInternal.Services.IBlockInterfaceXRefSupport)IecplUtilities.GetIECPLObject(unusedInstanceCoreObject).BlockInterface).EnumerateBlocksWhereInterfaceIsUsedInProject();
            IList<ICoreObject> coreObjectUsers = new List<ICoreObject>();
            foreach (IIECPLObject bodyUser in bodyUsers)
            {
                if (!bodyUser.CoreObject.IsTypeOf(typeof(BlockInstSupervisionContainerData)) //Block instance supervison functionality: Ignore dependencies which are not DBs
                    && IecplLibraryTypeHelperInternal.IsReleasedLibraryTypeInstance(bodyUser.CoreObject))
                    coreObjectUsers.Add(bodyUser.CoreObject);
            }

            foreach (ICoreObject bodyUser in LibraryTypeHelperFacade.GetUsagesInBodyOfCallers(unusedInstanceCoreObject))
            {
                if (!bodyUser.IsTypeOf(typeof(BlockInstSupervisionContainerData))          //Block instance supervison functionality: Ignore dependencies which are not DBs
                    && bodyUser != unusedInstanceCoreObject
                    && LibraryTypeHelperFacade.IsSourceLinkedToTargetWithIdentsRelevantForLibraryTypeHandling(bodyUser, unusedInstanceCoreObject)
                     && IecplLibraryTypeHelperInternal.IsReleasedLibraryTypeInstance(bodyUser))
                    coreObjectUsers.Add(bodyUser);
            }

            // Current type guid object has no usage.
            if (coreObjectUsers.Count == 0)
            {
                if (m_DefaultMaxInstances[defaultInstanceTypeGuid] != unusedInstanceCoreObject)
                    returnValue = true;
                else
                    m_UnusedDefaultInstanceObjects.Add(instanceObject);
            }
            else
            {
                foreach (ICoreObject user in coreObjectUsers)
                {
                    returnValue = DetermineIfUnusedInstanceIsDeletable(user, canDeleteUnusedInstanceHt);

                    if (!returnValue)
                        break;
                }

                if (returnValue && m_DefaultMaxInstances[defaultInstanceTypeGuid] == unusedInstanceCoreObject)
                {
                    m_UnusedDefaultInstanceObjects.Add(instanceObject);
                    returnValue = false;
                }
            }

            canDeleteUnusedInstanceHt.Add(unusedInstanceCoreObject, returnValue);
            return returnValue;
        }

        /// <summary>
        /// Returning true takes the document instance out of the unused candidates. It is added to
        /// the list when it is a non-default version reached only as a dependency of an update on
        /// its type. When unused deletion is disabled, it is also skipped, without being added, if
        /// it is a default version that was a top-level target.
        /// </summary>
        private Boolean DecideIfTargetCacheInstanceIsDeletable(ICoreObject instanceCoreObject, IList<ICoreObject> deletableObjects)
        {
            IInstanceObject instanceObject = GetInstanceObjectFromInstanceCoreObject(instanceCoreObject);
            IVersionObject sourceVersionObject = instanceObject.GetVersion();
            if (DetermineIfNonDefaultDocumentInstanceIsDeletable(sourceVersionObject))
            {
                deletableObjects.Add(instanceCoreObject);
                return true;
            }

            if (!m_DeleteUnusedTypeInstances && sourceVersionObject.IsDefaultVersion() && m_TargetVersionsRetrievedInEndUpdate.TryGetValue(sourceVersionObject, out Boolean isDependency) && !isDependency)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// All four conditions must hold: the version was seen in EndUpdate, only as a dependency,
        /// is not the default version, and a default version of its type was a top-level target.
        /// </summary>
        private Boolean DetermineIfNonDefaultDocumentInstanceIsDeletable(IVersionObject documentInstanceVersion)
        {
            return m_TargetVersionsRetrievedInEndUpdate.TryGetValue(documentInstanceVersion, out Boolean isDependency) && isDependency && !documentInstanceVersion.IsDefaultVersion() && CheckIfUpdatePerformedOnDocumentType(documentInstanceVersion.GetTypeObject());
        }

        /// <summary>
        /// True only when some document version of this type among the EndUpdate targets is a
        /// default version and was a top-level target, that is, its flag is false; with no matching
        /// versions the answer is false.
        /// </summary>
        private Boolean CheckIfUpdatePerformedOnDocumentType(ITypeObject typeObject)
        {
            List<IVersionObject> targetVersions = m_TargetVersionsRetrievedInEndUpdate.Keys.Where(v => v is IDocumentUserLibraryElement && v.GetTypeObject() == typeObject).ToList();
            if (targetVersions.Count == 0)
            {
                return false;
            }
            foreach (IVersionObject targetVersion in targetVersions)
            {
                if (targetVersion.IsDefaultVersion() && !m_TargetVersionsRetrievedInEndUpdate[targetVersion])
                {
                    return true;
                }
            }
            return false;
        }

        private Boolean SetUnusedDocumentInstanceDeletable(Boolean isDefaultVersion, Boolean isTypedCallerAvailable, Boolean isNonTypedCallerAvailable, Boolean rightCaller)
        {
            var combinationOfBoolean = (isDefaultVersion, isTypedCallerAvailable, isNonTypedCallerAvailable, rightCaller);
            // A missing combination leaves deletable at its default of false.
            m_StoredDeleteDecisionMap.TryGetValue(combinationOfBoolean, out Boolean deletable);

            return deletable;
        }

        /// <summary>
        /// Memoized per document instance. A version seen in EndUpdate is judged only by the
        /// non-default dependency rule. Otherwise the result depends on the callers cached by
        /// CanNavigateToCallersOfDocumentInstanceObject, which must therefore have run for this
        /// instance earlier in the same finalize.
        /// </summary>
        private Boolean DetermineIfUnusedDocumentInstanceIsDeletable(ICoreObject unusedDocumentInstanceCoreObject, PEDictionary<ICoreObject, Boolean> canDeleteUnusedInstanceHt)
        {
            if (canDeleteUnusedInstanceHt.TryGetValue(unusedDocumentInstanceCoreObject, out Boolean returnValue))
                return returnValue;

            IInstanceObject unusedDocumentInstanceObject = GetInstanceObjectWithTypeGuid(unusedDocumentInstanceCoreObject, out Guid defaultInstanceTypeGuid);
            if (!m_DefaultMaxInstances.ContainsKey(defaultInstanceTypeGuid))
                SetDefaultOrMaxInstanceObject(unusedDocumentInstanceCoreObject);

            var unusedDocumentInstanceVersion = unusedDocumentInstanceObject.GetVersion();
            Boolean isDefaultVersion = unusedDocumentInstanceVersion.IsDefaultVersion();

            if (m_TargetVersionsRetrievedInEndUpdate.ContainsKey(unusedDocumentInstanceVersion))
            {
                returnValue = DetermineIfNonDefaultDocumentInstanceIsDeletable(unusedDocumentInstanceVersion);
            }
            else
            {
                // TryGetValue returns true when callers were cached, so the branch right below
                // handles an instance with no cached callers.
                Boolean noBodyUsers = m_CallersOfDocumentInstances.TryGetValue(unusedDocumentInstanceCoreObject, out var usages);
                if (!noBodyUsers)
                {
                    if (m_DefaultMaxInstances[defaultInstanceTypeGuid] != unusedDocumentInstanceCoreObject)
                    {
                        returnValue = true;
                    }
                    else
                    {
                        // The kept instance of the type is recorded, and it is still deletable
                        // when any document version of the same type was an EndUpdate target.
                        m_UnusedDefaultInstanceObjects.Add(unusedDocumentInstanceObject);
                        List<IVersionObject> targetVersions = m_TargetVersionsRetrievedInEndUpdate.Keys.Where(v => v is IDocumentUserLibraryElement && v.GetTypeObject() == unusedDocumentInstanceVersion.GetTypeObject()).ToList();
                        returnValue = targetVersions.Count > 0;
                    }
                }
                else
                {
                    // Every cached caller must judge the instance deletable; the first false stops
                    // the loop. Callers cached as ambiguous go through the stricter
                    // right-dependency check.
                    foreach (ICoreObject user in usages)
                    {
                        if (m_CallersOfAmbiguousDocumentInstances.ContainsKey(unusedDocumentInstanceCoreObject))
                        {
                            returnValue = DetermineDeletableBasedOnCaller(user, unusedDocumentInstanceCoreObject, isDefaultVersion, canDeleteUnusedInstanceHt, true);
                        }
                        else
                        {
                            returnValue = DetermineDeletableBasedOnCaller(user, unusedDocumentInstanceCoreObject, isDefaultVersion, canDeleteUnusedInstanceHt);
                        }

                        if (!returnValue)
                            break;
                    }

                    // Even when all callers allow deletion, the kept instance of its type is held
                    // back and recorded instead.
                    if (returnValue && m_DefaultMaxInstances[defaultInstanceTypeGuid] == unusedDocumentInstanceCoreObject)
                    {
                        m_UnusedDefaultInstanceObjects.Add(unusedDocumentInstanceObject);
                        returnValue = false;
                    }
                }
            }
            canDeleteUnusedInstanceHt.Add(unusedDocumentInstanceCoreObject, returnValue);
            return returnValue;
        }

        /// <summary>
        /// A caller that is not a released library type instance allows deletion only for an
        /// ambiguous, non-default document instance. For a library type caller, the decision table
        /// combines the version kind, whether the caller is deletable, whether the caller is
        /// reachable, and the dependency check. Example: default version, caller deletable, caller
        /// not reachable, non-ambiguous (so rightCaller is true) gives (true, true, false, true),
        /// which is true. When the table says false, the source cache fallback is tried.
        /// </summary>
        private Boolean DetermineDeletableBasedOnCaller(ICoreObject caller, ICoreObject unusedDocumentInstanceCoreObject, Boolean isDefaultVersion, PEDictionary<ICoreObject, Boolean> canDeleteUnusedInstanceHt, Boolean isAmbiguous = false)
        {
            Boolean typedCallerAvailable = IecplLibraryTypeHelperInternal.IsReleasedLibraryTypeInstance(caller);
            if (!typedCallerAvailable)
                return (isAmbiguous && !isDefaultVersion);

            // If caller object is a library type (a user defined block or a system block) then it has to be validated if
            // it is calling the right document version. Caller types that are built-in blocks don't have to validated.
            Boolean rightCaller = true;
            if (isAmbiguous)
            {
                rightCaller = CheckIfRightDocumentDependencyOfBlock(caller, unusedDocumentInstanceCoreObject);
            }
            // If caller and type object are not default version, but used in instance cache, it is not referenced anymore, so it could be deleted.
            var recordCallerWithInterfaceInvolvedVariables = new PEDictionary<ICoreObject, bool>(); //Only used to avoid recursion in call.
            Boolean deletable = SetUnusedDocumentInstanceDeletable(isDefaultVersion, DetermineIfUnusedInstanceIsDeletable(caller, canDeleteUnusedInstanceHt),
                                                                     CanNavigateToCallerUserObject(caller, recordCallerWithInterfaceInvolvedVariables), rightCaller);

            if (!deletable)
                deletable = DeleteSourceCacheDocumentInstance(unusedDocumentInstanceCoreObject, isDefaultVersion);

            return deletable;
        }

        /// <summary>
        /// True only for a non-default version whose instance was recorded in BeginUpdate against a
        /// document source version. When nothing matches, FirstOrDefault yields a pair whose value
        /// is null, which does not equal the instance.
        /// </summary>
        private Boolean DeleteSourceCacheDocumentInstance(ICoreObject unusedDocumentInstanceCoreObject, Boolean isDefaultVersion)
        {
            Guid defaultInstanceTypeGuid;
            var unusedDocumentInstance = GetInstanceObjectWithTypeGuid(unusedDocumentInstanceCoreObject, out defaultInstanceTypeGuid);
            var value = m_SourceVersionsWithInstanceRetrievedInBeginUpdate?.Where(v => v.Key is IDocumentUserLibraryElement && v.Value == unusedDocumentInstance);
            if (!isDefaultVersion)
            {
                if ((value?.FirstOrDefault().Value) == unusedDocumentInstance)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Looks only at the caller version's direct dependencies that are document by-copy
        /// versions, and checks whether one of them is exactly this document instance's version.
        /// </summary>
        private Boolean CheckIfRightDocumentDependencyOfBlock(ICoreObject caller, ICoreObject documentCoreObject)
        {
            IVersionObject documentInstanceVersion = GetInstanceObjectFromInstanceCoreObject(documentCoreObject).GetVersion();
            IInstanceObject usageInstance = GetInstanceObjectFromInstanceCoreObject(caller);

            var documentDependentVersions = usageInstance.GetVersion().GetDependencies().Where(version => version.CoreObject.IsTypeOf(DocumentDataByCopyVersionObject.FullName));
            var correctVersions = documentDependentVersions.Any(documentVersion => documentVersion.Equals(documentInstanceVersion));

            return correctVersions;
        }

        /// <summary>
        /// Resolves the by-copy instance and returns the Guid of its type through the out
        /// parameter; the callers use that Guid as the key into m_DefaultMaxInstances.
        /// </summary>
        private IInstanceObject GetInstanceObjectWithTypeGuid(ICoreObject unusedInstanceCoreObject, out Guid typeGuid)
        {
            IInstanceObject unusedInstanceObject = GetInstanceObjectFromInstanceCoreObject(unusedInstanceCoreObject);
            IVersionObject unusedInstanceVersion = unusedInstanceObject.GetVersion();
            typeGuid = unusedInstanceVersion.GetTypeObject().Guid;
            return unusedInstanceObject;
        }

        private IInstanceObject GetInstanceObjectFromInstanceCoreObject(ICoreObject unusedInstanceCoreObject)
        {
            IInstanceObject unusedInstanceObject = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(unusedInstanceCoreObject);
            return unusedInstanceObject;
        }

        /// <summary>
        /// Chooses the kept instance for the type of the given instance. If its own version is the
        /// default version, it is chosen itself. Otherwise the first instance in the device of a
        /// default version of the type is chosen. If no default version has an instance, the
        /// instance of the most recently finalized version that has one is chosen. Example: own
        /// version finalized at t1, another at t2 &gt; t1 with an instance, and a third at t3 &gt;
        /// t2 without one, so the t2 instance is kept. Callers check the Guid first, so each type
        /// is chosen once per run.
        /// </summary>
        private void SetDefaultOrMaxInstanceObject(ICoreObject instanceCoreObject)
        {
            var instanceObject = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(instanceCoreObject);
            var version = instanceObject.GetVersion();
            var guid = version.GetTypeObject().Guid;
            var hasBeenSet = false;
            var businessLogic = (ICoreObject)Device;
            if (version.IsDefaultVersion())
            {
                hasBeenSet = true;
                m_DefaultMaxInstances.Add(guid, instanceCoreObject);
            }
            else
            {
                foreach (var typoVersion in version.GetTypeObject().GetVersions())
                {
                    if (typoVersion.IsDefaultVersion())
                    {
                        var instance = IecplLibraryTypeHelperInternal.GetInstancesIn(typoVersion, (IBrowsable)businessLogic).FirstOrDefault();
                        if (instance != null)
                        {
                            hasBeenSet = true;
                            m_DefaultMaxInstances.Add(guid, instance.CoreObject);
                        }
                    }
                }
            }

            if (!hasBeenSet)
            {
                var maxInstance = instanceObject;
                // Starts from the given instance's own finalization time, so only versions
                // finalized later and present in the device can replace it.
                var time = version.CoreObject.GetAttr<IVersionInfo>().FinalizationTime;
                foreach (var versionObject in version.GetTypeObject().GetVersions())
                {
                    var finalizationTime = versionObject.CoreObject.GetAttr<IVersionInfo>().FinalizationTime;
                    if (finalizationTime > time)
                    {
                        var instanceobj = IecplLibraryTypeHelperInternal.GetInstancesIn(versionObject, (IBrowsable)businessLogic).FirstOrDefault();
                        if (instanceobj != null)
                        {
                            maxInstance = (IByCopyInstanceObject)instanceobj;
                            time = finalizationTime;
                        }
                    }
                }

                m_DefaultMaxInstances.Add(guid, maxInstance.CoreObject);
            }
        }

        /// <summary>
        /// For deletable instances that are the source side of a new-to-old pair, this asks the
        /// client handlers for their additional objects, keyed by client Guid. It runs before
        /// deletion so that renaming can later give those objects' names to the target's
        /// counterparts.
        /// </summary>
        private PEDictionary<ICoreObject, PEDictionary<Guid, ICoreObject>> RetrieveDeletableUpdatedInstancesWithAdditionalObjects(IList<ICoreObject> deletableInstanceCoreObjects)
        {
            var deletableUpdatedInstancesWithAdditionalObjects = new PEDictionary<ICoreObject, PEDictionary<Guid, ICoreObject>>();

            foreach (var deletableCoreObject in deletableInstanceCoreObjects)
            {
                var deletableInstance = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(deletableCoreObject);

                if (m_NewOldInstancePairs.Values.Any(a => a.InstanceObject == deletableInstance))
                {
                    var additionalObjectsWithGuid = new PEDictionary<Guid, ICoreObject>(LibraryTypeHelperFacade.RetrieveAdditionalObjectsWithGuidFromClients(ClientDlcsAddingDependencies, deletableCoreObject, AdditionalObjectsRetrivalMode.Update));
                    deletableUpdatedInstancesWithAdditionalObjects.Add(deletableCoreObject, additionalObjectsWithGuid);
                }
            }

            return deletableUpdatedInstancesWithAdditionalObjects;
        }

        /// <summary>
        /// New instances are the instances of target versions now present in the device, minus
        /// those recorded in BeginUpdate. Except also drops duplicates. The result is deferred and
        /// evaluated again by each consumer; the BeginUpdate map it reads is cleared only after
        /// both consumers in PerformFinalize have run.
        /// </summary>
        private IEnumerable<IInstanceObject> GetNewlyCreatedInstances()
        {
            var alreadyExistingTargetInstances = m_TargetVersionsWithInstanceRetrievedInBeginUpdate.Values.Where(x => x != null);

            var allTargetInstances = new List<IInstanceObject>();
            foreach (var versionObject in m_TargetVersionsWithInstanceRetrievedInBeginUpdate.Keys)
            {
                allTargetInstances.AddRange(IecplLibraryTypeHelperInternal.GetInstancesIn(versionObject, Device));
            }

            var newInstances = allTargetInstances.Except(alreadyExistingTargetInstances);
            return newInstances;
        }

        /// <summary>
        /// Asset types with local access (#) are not completely updated when the target library asset type have access set to public (default). 
        /// Hence define here the access of the newly updated asset types from its source.
        /// </summary>
        private void RestoreUnitAccessForNewlyCreatedTargetInstances(IEnumerable<IInstanceObject> newlyCreatedTargetInstances)
        {
            // A paired instance copies the access of its source when the two differ, in two cases:
            // the new instance sits in the default unit and the source was public, or it sits in
            // another unit and the source was not public. Example: the source is local, the target
            // is public and in a non-default unit, so the target becomes local.
            foreach (IInstanceObject newTargetInstance in newlyCreatedTargetInstances)
            {
                if (m_NewOldInstancePairs.TryGetValue(newTargetInstance, out InstanceObjectInfo oldInstanceInfo))
                {
                    var newTargetUnitElement = CoreExtensionServiceFacade.GetUnitService<ISplSwUnitCodeElement>(newTargetInstance.CoreObject);
                    var oldSourceUnitElement = CoreExtensionServiceFacade.GetUnitService<ISplSwUnitCodeElement>(oldInstanceInfo.InstanceObject.CoreObject);
                    if (newTargetUnitElement != null && oldSourceUnitElement != null
                        && newTargetUnitElement.AccessQualifier != oldSourceUnitElement.AccessQualifier && (
                            (newTargetUnitElement.Unit.IsDefaultUnit && oldSourceUnitElement.AccessQualifier == UnitElementAccess.Public)
                            || (!newTargetUnitElement.Unit.IsDefaultUnit && oldSourceUnitElement.AccessQualifier != UnitElementAccess.Public)))
                    {
                        newTargetUnitElement.AccessQualifier = oldSourceUnitElement.AccessQualifier;
                    }
                }
                else
                {
                    // An unpaired new instance becomes local if any source instance recorded in
                    // BeginUpdate, for any version of the same type, has local access.
                    ICoreObject coreObject = newTargetInstance.CoreObject;
                    IVersionObject newlyCreateVersionObject = newTargetInstance.GetVersion();
                    ITypeObject typeObject = newlyCreateVersionObject.GetTypeObject();
                    IEnumerable<IVersionObject> versions = typeObject.GetVersions();
                    var instanceObjectCollection = new List<IInstanceObject>();

                    foreach (var versionObject in versions)
                    {
                        IInstanceObject instanceObject;
                        m_SourceVersionsWithInstanceRetrievedInBeginUpdate.TryGetValue(versionObject, out instanceObject);
                        if (instanceObject != null)
                        {
                            instanceObjectCollection.Add(instanceObject);
                        }
                    }
                    var containsInstance = instanceObjectCollection.Exists(x =>
                    {
                        ISplSwUnitCodeElement splSwUnitCodeElement = CoreExtensionServiceFacade.GetUnitService<ISplSwUnitCodeElement>(x.CoreObject);
                        if (splSwUnitCodeElement == null)
                            return false;
                        return splSwUnitCodeElement.AccessQualifier == UnitElementAccess.Local;
                    }
                );
                    // Change the Access of the newly targeted instance only if there exists a source instance for its respective version with new target instance RA as Local (#)
                    if (containsInstance)
                    {
                        CoreExtensionServiceFacade.GetUnitService<ISplSwUnitCodeElement>(coreObject).AccessQualifier = UnitElementAccess.Local;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes every deletable object with a single "Common.Delete" command targeted at the
        /// device's persistence. The argument is cast to List&lt;ICoreObject&gt;, so it must be a
        /// List instance. Display names are collected before the command runs, while the instances
        /// can still be resolved. After success, each object that is really deleted is logged as a
        /// warning. On failure, nothing is logged.
        /// </summary>
        private void DeleteDeletableInstanceCoreObjects(IList<ICoreObject> deletableInstanceCoreObjects, IBatchLogger logger)
        {
            if (deletableInstanceCoreObjects.Count == 0)
                return;

            var deletableInstanceDisplayNames = CollectDisplayNamesOfUnusedInstances(deletableInstanceCoreObjects);

            ICommand command = CommandProcessor.CreateCommand("Common.Delete", (List<ICoreObject>)deletableInstanceCoreObjects);
            command.CommandTarget = ((ICoreObject)Device).Persistence as ICommandTarget;
            ICommandExecutionResult result = CommandProcessor.Execute(command);
            if (result.CommandResult.ReturnCode == CommandReturnCodes.Succeeded)
            {
                foreach (ICoreObject deletableInstanceCoreObject in deletableInstanceCoreObjects)
                {
                    if (deletableInstanceCoreObject.IsDeleted)
                    {
                        string message = FeedbackBlocklogic.BL_UPDATE_BLOCK_DELETE.ToString();
                        logger.AddMessage(new BatchLogMessage(MessageClass.Warning, string.Format(message, deletableInstanceDisplayNames[deletableInstanceCoreObject.Id.ToString()]), null));
                        // Document library elements are logged but skip the removal of
                        // cross-reference usages.
                        if (GetInstanceObjectFromInstanceCoreObject(deletableInstanceCoreObject) is IDocumentUserLibraryElement)
                        {
                            continue;
                        }
                        XRefDataSourceServiceCoordinator.RemoveAllUsages(deletableInstanceCoreObject);
                    }
                }
            }
        }

        /// <summary>
        /// Keys are core object Ids as strings. Distinct keeps an object that appears twice in the
        /// list from causing a duplicate key in Add.
        /// </summary>
        private PEDictionary<string, string> CollectDisplayNamesOfUnusedInstances(IList<ICoreObject> unusedInstanceCoreObjects)
        {
            var displayNames = new PEDictionary<string, string>();

            foreach (ICoreObject unusedInstance in unusedInstanceCoreObjects.Distinct())
            {
                var unusedByCopyObject = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(unusedInstance);
                var unusedAmbigousInstanceDisplayName = LibraryTypeHelperFacade.GetDisplayNameFromInstance(unusedByCopyObject);
                displayNames.Add(unusedInstance.Id.ToString(), unusedAmbigousInstanceDisplayName);
            }

            return displayNames;
        }

        /// <summary>
        /// Handles each new, still existing target instance. A paired one whose source was deleted
        /// takes the source's entity and namespace names, and each of its client additional objects
        /// takes the name of the matching source additional object. A paired one whose source still
        /// exists is left unchanged. An unpaired one is named after its library type.
        /// </summary>
        private void RenameNewInstancesAndAdditionalObjects(IEnumerable<IInstanceObject> newlyCreatedTargetInstances, PEDictionary<ICoreObject, PEDictionary<Guid, ICoreObject>> deletableUpdatedInstancesWithAdditionalObjects, IBatchLogger logger)
        {
            foreach (var targetInstance in newlyCreatedTargetInstances)
            {
                // The library type instance object could have become deleted by the AI-UDT client (e.g. DB) if not used with non-optimized access.
                if (targetInstance.CoreObject.IsDeleted)
                    continue;

                InstanceObjectInfo sourceOldInstanceInfo;
                if (m_NewOldInstancePairs.TryGetValue(targetInstance, out sourceOldInstanceInfo))
                {
                    if (sourceOldInstanceInfo.InstanceObject.CoreObject.IsDeleted)
                    {
                        var entityName = sourceOldInstanceInfo.EntityName;
                        var nameSpaceName = sourceOldInstanceInfo.NamespaceName;
                        LibraryTypeHelperFacade.SetInstanceUniqueName(targetInstance, entityName, nameSpaceName, TRefBehaviour.TrefIndependent, logger);

                        if (deletableUpdatedInstancesWithAdditionalObjects.TryGetValue(sourceOldInstanceInfo.InstanceObject.CoreObject, out var sourceAdditionalObjectsWithGuid))
                        {
                            foreach (KeyValuePair<Guid, ICoreObject> sourceAdditionalObjectWithGuid in sourceAdditionalObjectsWithGuid)
                            {
                                // The client list is matched by ClientID; SingleOrDefault throws
                                // if two clients share the Guid, and a Guid without a client is
                                // skipped.
                                IHandleClientSpecificObjects dependentLibraryTypeClient = ClientDlcsAddingDependencies.SingleOrDefault(x => x.ClientID == sourceAdditionalObjectWithGuid.Key);
                                if (dependentLibraryTypeClient != null)
                                {
                                    var sourceAdditionalObjectName = sourceAdditionalObjectWithGuid.Value.GetName();
                                    var targetAdditionalObject = LibraryTypeHelperFacade.RetrieveAdditionalObjectFromClient(dependentLibraryTypeClient, targetInstance.CoreObject, AdditionalObjectsRetrivalMode.Update);
                                    if (targetAdditionalObject != null)
                                    {
                                        LibraryTypeHelperFacade.SetCoreObjectUniqueName(targetAdditionalObject, sourceAdditionalObjectName, String.Empty, false, TRefBehaviour.TrefIndependent, null);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Newly created asset version in the project: No instance object is retrieved from BeginUpdate.
                    // Newly created target instance objects are renamed with user library type's name.
                    IVersionObject version = targetInstance.GetVersion();
                    ITypeObject typeObject = version.GetTypeObject();

                    (String versionName, String namespaceName) = LibraryTypeHelper.GetNameFromTypeObject(typeObject);
                    LibraryTypeHelperFacade.SetInstanceUniqueName(targetInstance, versionName, namespaceName, TRefBehaviour.TrefIndependent, logger);
                }
            }
        }

        /// <summary>
        /// Resets the per-run maps and the cached client list so that state from this run does not
        /// pair or judge objects in the next one.
        /// </summary>
        private void CleanupDeviceUpdater()
        {
            m_TargetVersionsWithInstanceRetrievedInBeginUpdate.Clear();
            m_SourceVersionsWithInstanceRetrievedInBeginUpdate.Clear();
            m_TargetVersionsRetrievedInEndUpdate.Clear();
            m_NewOldInstancePairs.Clear();
            m_ClientDlcsAddingDependencies = null;
            m_DefaultMaxInstances.Clear();
            m_CallersOfAmbiguousDocumentInstances.Clear();
            m_CallersOfDocumentInstances.Clear();
        }
    }
}
