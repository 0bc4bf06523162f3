using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Diagnostic;
using Siemens.Automation.Basics.Logging;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.BusinessLogic;
using Siemens.Automation.CommonServices.Logging;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.PathBase;
using Siemens.Automation.ObjectFrame.XRef;
using Siemens.Automation.ReleaseManagement;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Services;
using Siemens.Welrator.Lang.Destinations.DOLExternal.UserInterface;
using Siemens.Welrator.Lang.Documents.DOLExternal.User;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.DolUtilities.DOLExternal.Domain;
using Siemens.Welrator.Lang.DolUtilities.DOLExternal.Model;
using Siemens.Welrator.Lang.DolUtilities.DOLExternal.Model.Cache;
using Siemens.Welrator.Lang.DolUtilities.DOLExternal.Model.Commands;
using Siemens.Welrator.Lang.DolUtilities.DOLExternal.Model.ObjectMaintenance;
using Siemens.Welrator.Lang.DolUtilities.DOLExternal.Utilities;
using Siemens.Welrator.Lang.DolUtilities.DOLInternal.ReleaseManagement;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Make.DOLExternal.Model;
using Siemens.Welrator.Lang.Make.DOLInternal;
using Siemens.Welrator.Lang.Make.MakeAPI;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Cpu;
using Siemens.Welrator.Lang.Model.ProDiag;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.PLInterface.Attributes.IECPLAttributes;
using Siemens.Welrator.Lang.PLInterface.Container;
using Siemens.Welrator.Lang.PLInterface.CoreBO;
using Siemens.Welrator.Lang.PLInterface.XRef;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.UIBO;
using Siemens.Welrator.Lang.PLPublic;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Project;
using Siemens.Welrator.Lang.ProjectCommon.IdentManager;
using Siemens.Welrator.Lang.ProjectCommon.IdentManager.NamedValueTypeUpdate.Parts.UpdateStruct;
using Siemens.Welrator.Lang.ProjectCommon.IdentManager.VariousItems.Const.Helper;
using Siemens.Welrator.Lang.ProjectCommon.IdentManager.VariousItems.IEC.Helper;
using Siemens.Welrator.Lang.ProjectCommon.IdentManager.VariousItems.Pragma.Helper;
using Siemens.Welrator.Lang.ProjectCommon.IdentManager.VariousItems.StringConstant.Helper;
using Siemens.Welrator.Lang.ProjectCommon.PEApiExt;
using Siemens.Welrator.Lang.ProjectCommon.PEApiExt.DT;
using Siemens.Welrator.Lang.ProjectCommon.PEApiExt.SpezialIdent;
using Siemens.Welrator.Lang.ProjectCommon.Tools.ProjectAttributes;
using Siemens.Welrator.Lang.ProjectCommon.UnifiedBlockUpdate;
using Siemens.Welrator.Lang.ProjectCommon.UnifiedBlockUpdate.Arrays.Revert;
using Siemens.Welrator.Lang.ProjectCommon.UnifiedBlockUpdate.Arrays.Update;
using Siemens.Welrator.Lang.ProjectCommon.UnifiedBlockUpdate.IdentManagement;
using Siemens.Welrator.Lang.ProjectCommon.UnifiedBlockUpdate.KhpRevert;
using Siemens.Welrator.Lang.ProjectCommon.UnifiedBlockUpdate.Kpr.Revert;
using Siemens.Welrator.Lang.ProjectCommon.UnifiedBlockUpdate.Kpr.Update;
using Siemens.Welrator.Lang.ProjectCommon.UnifiedBlockUpdate.UpdateObject;
using Siemens.Welrator.Lang.SLEExt.TypeLibrary.SpezialIdent;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Types;
using Siemens.Welrator.PlcLanguages.BlockLogic.ToolBox;
using Siemens.Welrator.PlcLanguages.PLAL.Internal;
using Siemens.Welrator.PlcLanguages.PLAL.Internal.Interface;
using Siemens.Welrator.PlcLanguages.PLAL.Internal.Services;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using CoreObject = Siemens.Automation.ObjectFrame.CoreObject;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// This class actually updates usages.
    /// This class recieves usages from background thread and they are then updated with latest version on Target
    /// </summary>
    public class ByCopyUpdateInstanceUsagesBatch : ByCopyUpdateUsagesBatch
    {
        // source and target version always have to be member of the same working context
        private readonly IWorkingContext m_WorkingContext;

        private readonly ICommandProcessor m_CommandProcessor;

        /// <summary>
        /// An instance to retrieve Version Object or other CoreObject
        /// </summary>
        private readonly IGenericBrowser m_GenericBrowser;

        /// <summary>
        /// DLCs in the client plugins that add dependencies to the libtype (such as a Data Block)
        /// </summary>
        private IList<IHandleClientSpecificObjects> m_ClientDlcsAddingDependencies = null;

        /// <summary>
        /// For LEE single updates, we either delete 'target' instances in case it is a typical update scenario
        /// or if a project is upgraded, we don't need to delete them.
        /// In case of source upgrades to latest usages, this instructs us to delete instances or not.
        /// </summary>
        private bool m_DeleteUnusedTypeInstances = false;

        /// <summary>
        /// This object contains all information that pertains to one specific version exchange operation on the instance objects.
        /// </summary>
        private sealed class VersionInstanceData
        {
            /// <summary>
            /// SourceVersion for the update
            /// </summary>
            public IByCopyVersionObject SourceVersion { get; private set; }

            /// <summary>
            /// The instance of the source version
            /// </summary>
            public IInstanceObject SourceInstance { get; private set; }

            /// <summary>
            /// Name of the source instance
            /// </summary>
            public string SourceInstanceEntityName { get; private set; }

            /// <summary>
            /// Name of the namespace of the SourceInstance
            /// </summary>
            public string SourceInstanceNamespace { get; private set; }

            /// <summary>
            /// Some DLCs add additional dependencies
            /// The objects added by these DLCs are of interest, an Add operation required addition information
            /// In the original version: identical to instance object - unique per version
            /// </summary>
            public PEDictionary<Guid, ICoreObject> SourceAdditionalObjects { get; private set; }

            /// <summary>
            /// TargetVersion for the update
            /// </summary>
            public IByCopyVersionObject TargetVersion { get; private set; }

            /// <summary>
            /// The instance of the target version
            /// </summary>
            public IInstanceObject TargetInstance { get; set; }

            /// <summary>
            /// Some DLCs add additional dependencies
            /// The objects added by these DLCs are of interest, an Add operation required addition information
            /// In the target version
            /// </summary>
            public PEDictionary<Guid, ICoreObject> TargetAdditionalObjects { get; private set; }

            /// <summary>
            /// Whether the additional objects were retrieved using the ClientDlcsAddingDependencies or not.
            /// </summary>
            public bool AdditionalObjectsLoaded { get; set; }

            /// <summary>
            /// The mode describes the relevant dependencies of the source instance of a by Copy version which need to be handled.
            /// see documentation for enum DependencyInstantiationMode for further information
            /// </summary>
            public DependencyInstantiationMode DependencyInstantiationMode { get; private set; }

            /// <summary>
            /// ProjectObject of the source instance
            /// </summary>
            public ICoreObject ControllerTarget { get; private set; }

            /// <summary>
            /// Parent browsable of the source instance
            /// </summary>
            public IBrowsable Parent { get; private set; }

            /// <summary>
            /// Name of the source instance
            /// </summary>
            public string SourceInstanceDisplayName { get; private set; }

            /// <summary>
            /// True if source instance should be deleted at the end of instantiation process
            /// </summary>
            public bool SourceInstanceShouldBeDeleted { get; set; }

            /// <summary>
            /// To see if an Create/instantiation via Make (rather than just reuse target instance) was done at any point
            /// </summary>
            public bool InstantiationOfTargetVersionWasNeeded { get; set; }

            /// <summary>
            /// A logger to be used for any logging purpose. E.g. Details of deletion operations
            /// But the information from this logger will not be let free to the Variants/common, they are meant to be
            /// internal.
            /// </summary>
            public IBatchLogger Logger { get; private set; }

            private IIecplFacade IecplFacade { get; }

            private ILibraryTypeHelperFacade LibraryTypeHelperFacade { get; }

            public VersionInstanceData(IGenericBrowser genericBrowser, IByCopyVersionObject sourceVersion, IByCopyVersionObject targetVersion, IInstanceObject sourceInstance, IBatchLogger logger, IIecplFacade iecplFacade, ILibraryTypeHelperFacade libraryTypeHelperFacade)
            {
                SourceVersion = sourceVersion;
                TargetVersion = targetVersion;
                SourceInstance = sourceInstance;

                (var sourceInstanceEntityName, var sourceInstanceNamespace) = LibraryTypeHelper.GetNameFromInstanceObject(SourceInstance);
                SourceInstanceEntityName = sourceInstanceEntityName;
                SourceInstanceNamespace = sourceInstanceNamespace;

                // Both dictionaries start empty and are filled only by LoadAdditionalObjects,
                // keyed by client ID.
                SourceAdditionalObjects = new PEDictionary<Guid, ICoreObject>();
                TargetAdditionalObjects = new PEDictionary<Guid, ICoreObject>();

                IecplFacade = iecplFacade;
                LibraryTypeHelperFacade = libraryTypeHelperFacade;

                // This must run after SourceInstance and SourceVersion are set, because the mode
                // is computed from them.
                DependencyInstantiationMode = DetermineDependencyInstantiationMode();

                ControllerTarget = IecplFacade.GetControllerTarget(SourceInstance.CoreObject);
                Parent = genericBrowser.GetParent(SourceInstance.CoreObject);

                SourceInstanceDisplayName = LibraryTypeHelperFacade.GetDisplayNameFromInstance(SourceInstance);

                Logger = logger;
            }

            private DependencyInstantiationMode DetermineDependencyInstantiationMode()
            {
                DependencyInstantiationMode dependencyInstantiationModeSource = DependencyInstantiationMode.EditedModified;

                // An instance that is not in work always gets EditedModified. An instance in work
                // takes SourceToProtected or SourceToLatest from the version, and WithoutApproval
                // for any other mode.
                if (SourceInstance.IsInWork())
                {
                    // This cast throws if the source version is not an IECPL by-copy version.
                    ByCopyIECPLVersionLogicObject sourceVersionObject = (ByCopyIECPLVersionLogicObject)SourceVersion;

                    if (sourceVersionObject.DependencyInstantiationMode == DependencyInstantiationMode.SourceToProtected
                        || sourceVersionObject.DependencyInstantiationMode == DependencyInstantiationMode.SourceToLatest)
                    {
                        dependencyInstantiationModeSource = sourceVersionObject.DependencyInstantiationMode;
                    }
                    else
                    {
                        dependencyInstantiationModeSource = DependencyInstantiationMode.WithoutApproval;
                    }
                }

                return dependencyInstantiationModeSource;
            }
        }

        public ByCopyUpdateInstanceUsagesBatch(IVersionObject sourceVersion, IVersionObject targetVersion, IEnumerable<IInstanceObject> usagesToUpdate, MultilingualText description, IIecplFacade iecplFacade,
            ICoreExtensionServiceFacade coreExtensionServiceFacade, ILibraryTypeHelperFacade libraryTypeHelperFacade)
            : base(sourceVersion, targetVersion, usagesToUpdate, description)
        {
            // source and target version always have to be member of the same working context
            m_WorkingContext = WorkingContext.FindWorkingContextForGivenObjects(new List<ICoreObject>(ProcessingQueue.Select(i => ((ILogicObject)i).CoreObject)));
            m_CommandProcessor = WorkingContextExtensionFacade.Instance.GetCommonService<ICommandProcessor>(m_WorkingContext);
            m_GenericBrowser = WorkingContextExtensionFacade.Instance.GetCommonService<IGenericBrowser>(m_WorkingContext);
            m_GenericBrowser.InitBrowser("ProjectNavigator");

            IecplFacade = iecplFacade;
            LibraryTypeHelperFacade = libraryTypeHelperFacade;
            CoreExtensionServiceFacade = coreExtensionServiceFacade;
        }

        private IList<IHandleClientSpecificObjects> ClientDlcsAddingDependencies
        {
            get
            {
                // Loaded lazily on first use and then cached for the whole batch. A null result
                // would be requested again on the next access.
                return m_ClientDlcsAddingDependencies ??
                    (m_ClientDlcsAddingDependencies = LibraryTypeHelperFacade.RetrieveClientDlcsAddingDependencies(Source.CoreObject));
            }
        }

        private IIecplFacade IecplFacade { get; }
        private ICoreExtensionServiceFacade CoreExtensionServiceFacade { get; }
        private ILibraryTypeHelperFacade LibraryTypeHelperFacade { get; }

        /// <summary>
        /// OK, let's grab the usage and update it.
        /// What steps are to be performed:
        /// - Determine all callers of the usage, replace them by the new version (for the start everything that the green usage manager did covers)
        ///   there might be cases where we're interested into dependencies we would not be interested for the usage manager e.g. that an odt4 file can destroy our
        ///   new instantiation...
        /// - Callers need to be updated to correct instances
        /// The easiest version is to create the instance we need during the check phase and just update the callers
        /// </summary>
        /// <param name="sourceInstance"></param>
        protected override IInstanceObject UpdateUsage(IInstanceObject sourceInstance, IBatchLogger logger)
        {
            if (sourceInstance == null)
            {
                throw new ArgumentNullException(nameof(sourceInstance));
            }

            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            // A usage already deleted by an earlier step returns null and leaves the batch without
            // any relinking.
            bool isSourceInstanceDeleted = sourceInstance.CoreObject.IsDeleted;
            if (isSourceInstanceDeleted)
            {
                return null;
            }

            VersionInstanceData versionInstanceData = new VersionInstanceData(m_GenericBrowser, (IByCopyVersionObject)Source, (IByCopyVersionObject)Target, sourceInstance, logger, IecplFacade, LibraryTypeHelperFacade);

            // This is read again for every usage and stored in a member, so the per-usage helpers
            // below see the value that belongs to the current source instance, not to the one
            // processed before it.
            m_DeleteUnusedTypeInstances = LibraryTypeHelperFacade.DetermineIfUnusedTypeInstancesShouldBeDeleted(sourceInstance.CoreObject);

            // The order matters: callers are relinked first, then the source is marked deletable,
            // then the access qualifier is restored, and only after the block number is copied is
            // the source deleted. If the source were deleted earlier, the later steps would read
            // attributes of a deleted object.
            UpdateCallersOfSourceInstanceIfNeeded(versionInstanceData);
            MarkSourceInstanceDeletableIfNeeded(versionInstanceData);
            RestoreUnitAccessOfDiscardedInstance(versionInstanceData);

            ICoreObject sourceCoreObject = versionInstanceData.SourceInstance.CoreObject;

            // The block number is copied only after the callers were relinked and before the
            // source is deleted, so the number is read from a source that still exists. Only FB
            // and FB.Safety subtypes take part; any other subtype keeps the number the target
            // already has.
            if (versionInstanceData.TargetInstance != null && sourceCoreObject.IsTypeOf(typeof(CodeBlockData)))
            {
                // #79162 - Workaround: Since we don't have primitives to copy a block directly it can be that we changed the block number here.
                // If the block gets deleted later and the block was instantiated, we are left with a gap in the block numbers.
                // Therefore we force always the same block number here.
                ICoreAttributes sourceAttributes = sourceCoreObject.GetAttributeSet<ICoreAttributes>();
                if (sourceAttributes.Subtype == "FB" || sourceAttributes.Subtype == "FB.Safety")
                {
                    int blockNumber = sourceCoreObject.GetIECPLObject().Number;
                    ICoreObject targetCoreObject = versionInstanceData.TargetInstance.CoreObject;
                    targetCoreObject.GetIECPLObject().SetNumber(blockNumber);
                }
            }

            DeleteSourceInstanceIfNeeded(versionInstanceData);
            ResetOriginalNameForTargetInstance(versionInstanceData);

            // If no target was found or created (for example in SourceToLatest or
            // SourceToProtected mode), the source instance is returned, and NotifyIdentManager
            // then fires no event because both core objects are equal.
            if (versionInstanceData.TargetInstance == null)
            {
                // We cannot do anything, the old one is outdated, cached code during makeAll might still be OK
                versionInstanceData.TargetInstance = sourceInstance;
            }

            // Runs only after the deletion and the rename, so it acts on the final target
            // instance, which may be the source instance itself when no target was ever created.
            TriggerLoadRelevantTimeStampOnInstance(versionInstanceData.TargetInstance, versionInstanceData.DependencyInstantiationMode);
            NotifyIdentManager(versionInstanceData.SourceInstance, versionInstanceData.TargetInstance, versionInstanceData.ControllerTarget);

            return versionInstanceData.TargetInstance;
        }

        /// <summary>
        /// Provide mechanism to allow post update actions based on updated values for an instance
        /// Do nothing version
        /// </summary>
        /// <param name="updatedInstance"></param>
        protected override void CheckThatInstanceWasUpdated(IInstanceObject updatedInstance)
        { /* just a empty double function ... */ }

        /// <summary>
        /// Update all callers of the <see cref="VersionInstanceData.SourceInstance"/> to new <see cref="VersionInstanceData.TargetInstance"/>
        /// </summary>
        /// <remarks>
        /// No update of dependencies as such a change would also require an update of the callers. The callers themselves aren't updated as
        /// they are updated with other steps.
        /// When an instantiation is used, it's a client specific thing what to update...
        ///
        /// From the google doc:
        /// If no instance of new version:
        /// • create and link new type instance for the new version
        /// • Relink usages of the old instance to the new instance
        /// • Delete the old instance, if it is unused
        /// OR
        /// If an instance of new version:
        /// • Reuse found instance
        /// • Relink usages of the old instance to the new instance
        /// • Delete the old instance, if it is unused
        /// Relink usages when the new instantiation is created.
        /// </remarks>
        private void UpdateCallersOfSourceInstanceIfNeeded(VersionInstanceData versionInstanceData)
        {
            // In SourceToProtected and SourceToLatest mode no caller is relinked at all; the
            // source instance is only unlinked and deleted later.
            if (versionInstanceData.DependencyInstantiationMode != DependencyInstantiationMode.SourceToProtected &&
                versionInstanceData.DependencyInstantiationMode != DependencyInstantiationMode.SourceToLatest)
            {
                // If the instance version is being deleted, then don't bother instantiating an instance for the target properties.
                if (!m_DeleteUnusedTypeInstances && versionInstanceData.DependencyInstantiationMode != DependencyInstantiationMode.WithoutApproval)
                {
                    GetOrCreateInstanceOfVersionOnTarget(versionInstanceData);

                    //load additional objects in order to update depending client DLCs
                    LoadAdditionalObjects(versionInstanceData);
                }

                // Document library instances do not know their callers and are only checked for
                // any usage; block instances are relinked in interfaces, bodies, DBs, tags and
                // client objects.
                if (versionInstanceData.SourceInstance is IDocumentUserLibraryElement)
                {
                    UpdateUsagesOfDocumentInstanceObjects(versionInstanceData);
                }
                else
                {
                    UpdateUsagesInDirectCallerUserObjects(versionInstanceData);
                    UpdateUsagesInDBs(versionInstanceData);
                    UpdateUsagesInTags(versionInstanceData);
                    UpdateClientSpecificCallers(versionInstanceData);
                }
            }
        }

        /// <summary>
        /// Updates usages in the Source instance of the type Doclib
        /// </summary>
        /// <param name="versionInstanceData"></param>
        private void UpdateUsagesOfDocumentInstanceObjects(VersionInstanceData versionInstanceData)
        {
            // Update usages in DOs contained in the source instance of the type Doclib
            if (m_DeleteUnusedTypeInstances || versionInstanceData.DependencyInstantiationMode == DependencyInstantiationMode.WithoutApproval)
            {
                // Only creates the target instance; no document caller is relinked here.
                if (AnyCallersOfDocuments(versionInstanceData.SourceInstance.CoreObject))
                {
                    GetOrCreateInstanceOfVersionOnTarget(versionInstanceData);
                }
            }
        }

        private bool AnyCallersOfDocuments(ICoreObject documentInstanceCoreObject)
        {
            bool returnValue = false;

            // check all usages of "this"
            // Documents don't know their callers, so go through all instances in the project and check them
            if (!LibraryTypeHelperFacade.TryFindDocument(m_WorkingContext, documentInstanceCoreObject, out SplDocument document))
            {
                return returnValue;
            }

            IEnumerable<IDeclaration> declarations = LibraryTypeHelper.GetDeclarationsForDocumentFromSemanticTree(documentInstanceCoreObject.GetTarget(), document, out ISemanticTreeFactory semanticTreeFactory);

            // A null factory means the document has no semantic tree for library types, so it
            // counts as having no callers.
            if (semanticTreeFactory == null)
            {
                // Not a library type document
                return returnValue;
            }

            foreach (IDeclaration declaration in declarations)
            {
                // The inner break leaves only the reference loop. The outer loop keeps going even
                // after a caller was found, but the result stays true.
                if (declaration.ReferencedBy.Any())
                {
                    foreach (ISymbol referencedBy in declaration.ReferencedBy)
                    {
                        ICoreObject callerBlock = LibraryTypeHelper.GetBlockContainingDeclaration(semanticTreeFactory, referencedBy.ParentDeclaration);
                        if (callerBlock != null)
                        {
                            returnValue = true;
                            break;
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Changes/updates the source instance used by the IInstanceObjects referenced by the direct callers (client internal housekeeping)
        /// For a global DO, the user will not change anything, as they refer to the OMS and not to the instance directly
        /// For a Callable object, the directly called blocks need to change the reference
        /// </summary>
        /// <param name="versionInstanceData"></param>
        private bool UpdateUsagesInDirectCallerUserObjects(VersionInstanceData versionInstanceData)
        {
            bool instanceUpdated = false;

            PEHashSet<ICoreObject> updatedUsages = new PEHashSet<ICoreObject>();

            if (UpdateUsagesInInterfaceOfDirectCallerUserObjects(versionInstanceData, updatedUsages))
            {
                instanceUpdated = true;
            }

            if (UpdateUsagesInBodyOfDirectCallerUserObjects(versionInstanceData, updatedUsages))
            {
                instanceUpdated = true;
            }

            if (instanceUpdated)
            {
                //some of the user objects will be handled by the clients, based on additional information that it can retrieve with the IHandleAdditionalObjects interface
                UpdateUsagesInAdditionalObjects(versionInstanceData, updatedUsages);
            }

            return instanceUpdated;
        }

        private bool UpdateUsagesInInterfaceOfDirectCallerUserObjects(VersionInstanceData versionInstanceData, PEHashSet<ICoreObject> updatedUsages)
        {
            bool instanceUpdated = false;

            ICoreObject sourceBlockCoreObject = versionInstanceData.SourceInstance.CoreObject;
            IBLBlockInterface sourceBlockInterface = sourceBlockCoreObject.GetIECPLObject().BlockInterface;

            //grab used IECPL blocks, which are still in the project
            IEnumerable<IIECPLObject> usedUserBlocksWhereInterfaceIsUsed = ((IBlockInterfaceXRefSupport)sourceBlockInterface).EnumerateBlocksWhereInterfaceIsUsedInProject();

            //now exclude all used IECPL objects that are a DB of an instance block (those references shouldn't be updated)
            //Beware: the relation between the block and the corresponding DB isn't necessarily represented by the CoreObject.IsInstanceOf() relation, e.g. in the case of a 1200 DB instance for 300/400
            //        So DBs know their instance block, but not the other way round!
            ICoreObjectCollection referencingDBs = LibraryTypeHelperFacade.GetRelatedDBs(sourceBlockCoreObject);

            //Blocks that have a (Partial-)Access on the versionInstanceData.Source must also be updated (Regression fix 1200 for V14)
            ICoreObjectCollection tagsCollection = LibraryTypeHelperFacade.GetRelatedTags(sourceBlockCoreObject);

            //  grab all callers of versionInstanceData.Source that come from the descendants of the versionInstanceData.SourceInstance i.e. in case of typed Doclibs
            IEnumerable<IIECPLObject> dependentsIECPLObjects = versionInstanceData.SourceInstance.GetDependents().Select(x => x.CoreObject.GetIECPLObject());

            // Union removes duplicates, so a block that both uses the interface and is a dependent
            // is visited once.
            IEnumerable<IIECPLObject> sourceBlocks = usedUserBlocksWhereInterfaceIsUsed.Union(dependentsIECPLObjects);
            foreach (IIECPLObject usedBlock in sourceBlocks)
            {
                if (usedBlock != null)
                {
                    ICoreObject usedBlockCoreObject = usedBlock.CoreObject;

                    // Tags and DBs related to the source are excluded here because
                    // UpdateUsagesInTags and UpdateUsagesInDBs relink them separately.
                    if (tagsCollection.Contains(usedBlockCoreObject) ||
                        referencingDBs.Contains(usedBlockCoreObject) ||
                        !IsUserObject(usedBlockCoreObject, versionInstanceData.DependencyInstantiationMode, versionInstanceData))
                    {
                        continue;
                    }

                    if (m_DeleteUnusedTypeInstances || versionInstanceData.DependencyInstantiationMode == DependencyInstantiationMode.WithoutApproval)
                    {
                        GetOrCreateInstanceOfVersionOnTarget(versionInstanceData);
                        LoadAdditionalObjects(versionInstanceData);
                    }

                    // If a block is currently being deleted, skip update.
                    if (!usedBlockCoreObject.IsTRef && !usedBlockCoreObject.IsDeleted)
                    {
                        // TargetInstance is not null here: either it was created up front in
                        // UpdateCallersOfSourceInstanceIfNeeded, or just above.
                        InterfaceModelHelper.TryUpdateUserBlockToNewLibElement(usedBlockCoreObject, sourceBlockCoreObject, versionInstanceData.TargetInstance.CoreObject);

                        if (!updatedUsages.Contains(usedBlockCoreObject))
                        {
                            updatedUsages.Add(usedBlockCoreObject);
                        }

                        instanceUpdated = true;
                    }
                }
            }
            return instanceUpdated;
        }

        private bool UpdateUsagesInBodyOfDirectCallerUserObjects(VersionInstanceData versionInstanceData, PEHashSet<ICoreObject> updatedUsages)
        {
            bool instanceUpdated = false;

            // also for Block instantiations (DLCs known IEC operands)
            PEHashSet<ICoreObject> relinkedBlocks = new PEHashSet<ICoreObject>();
            foreach (ICoreObject blockReferenceInIEC in LibraryTypeHelperFacade.GetUsagesInBodyOfCallers(versionInstanceData.SourceInstance.CoreObject))
            {
                // relinkedBlocks keeps a caller block from being processed twice when the usage
                // query returns it more than once.
                if (relinkedBlocks.Contains(blockReferenceInIEC) || !IsUserObject(blockReferenceInIEC, versionInstanceData.DependencyInstantiationMode, versionInstanceData))
                {
                    continue;
                }

                // linking calls to blocks changes the ident
                IIdentManager identManagerCallerBlock = (IIdentManager)IdentManagerUtilities.GetIdentManager(blockReferenceInIEC);
                // DoNotStartWorkflow keeps the relink from starting an ident workflow for the
                // caller; the change is reported once at the end through NotifyIdentManager.
                using (identManagerCallerBlock.Register(IdentManagerRegisterMode.DoNotStartWorkflow))
                {
                    // Iterate over known idents associated to SourceInstance - the object by core object and not by ident (because of different core objects per version!)
                    foreach (ITypeOperand typeOperand in LibraryTypeHelperFacade.GetTypeOperandIdentsLinkedToSpecificObject(identManagerCallerBlock, versionInstanceData.SourceInstance.CoreObject))
                    {
                        bool isLibraryTypeIdentRelevant = LibraryTypeHelperFacade.IsIdentRelevantForLibraryTypes(typeOperand);

                        if (isLibraryTypeIdentRelevant)
                        {
                            if (m_DeleteUnusedTypeInstances || versionInstanceData.DependencyInstantiationMode == DependencyInstantiationMode.WithoutApproval)
                            {
                                GetOrCreateInstanceOfVersionOnTarget(versionInstanceData);
                                LoadAdditionalObjects(versionInstanceData);
                            }

                            ((IIdentManagerTypeLibrary)identManagerCallerBlock).TryRelinkIdentFromSourceToTarget(
                                typeOperand,
                                versionInstanceData.SourceInstance.CoreObject,
                                versionInstanceData.TargetInstance.CoreObject);

                            relinkedBlocks.Add(blockReferenceInIEC);

                            if (!updatedUsages.Contains(blockReferenceInIEC))
                            {
                                updatedUsages.Add(blockReferenceInIEC);
                            }

                            instanceUpdated = true;
                        }
                    }
                }
            }

            return instanceUpdated;
        }

        private void UpdateUsagesInAdditionalObjects(VersionInstanceData versionInstanceData, PEHashSet<ICoreObject> updatedUsages)
        {
            foreach (ICoreObject usedObject in updatedUsages)
            {
                foreach (IHandleClientSpecificObjects dlcAddingDependencies in ClientDlcsAddingDependencies)
                {
                    if (dlcAddingDependencies.IsResponsible(usedObject))
                    {
                        ICoreObject sourceAdditionalObject = LibraryTypeHelperFacade.RetrieveAdditionalObjectFromClient(dlcAddingDependencies, usedObject, AdditionalObjectsRetrivalMode.IdentAdditionalDependency);
                        ICoreObject copyOfSourceAdditionalObject = versionInstanceData.SourceAdditionalObjects.TryGetValue(dlcAddingDependencies.ClientID);
                        ICoreObject copyOfTargetAdditionalObject = versionInstanceData.TargetAdditionalObjects.TryGetValue(dlcAddingDependencies.ClientID);

                        // All three objects are needed: the caller's own additional object, plus
                        // the source and target additional objects loaded for that client.
                        if (sourceAdditionalObject != null && copyOfSourceAdditionalObject != null && copyOfTargetAdditionalObject != null)
                        {
                            InterfaceModelHelper.TryUpdateUserBlockToNewLibElement(sourceAdditionalObject, copyOfSourceAdditionalObject, copyOfTargetAdditionalObject);

                            IIdentManager identManagerCallerBlock = (IIdentManager)IdentManagerUtilities.GetIdentManager(sourceAdditionalObject);
                            using (identManagerCallerBlock.Register(IdentManagerRegisterMode.DoNotStartWorkflow))
                            {
                                foreach (ITypeOperand typeOperand in LibraryTypeHelperFacade.GetTypeOperandIdentsLinkedToSpecificObject(identManagerCallerBlock, copyOfSourceAdditionalObject))
                                {
                                    bool isLibraryTypeIdentRelevant = LibraryTypeHelperFacade.IsIdentRelevantForLibraryTypes(typeOperand);

                                    if (isLibraryTypeIdentRelevant)
                                    {
                                        ((IIdentManagerTypeLibrary)identManagerCallerBlock).TryRelinkIdentFromSourceToTarget(typeOperand, copyOfSourceAdditionalObject, copyOfTargetAdditionalObject);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only block instance supervision containers are excluded. The mode and the instance data
        /// are not used.
        /// </summary>
        private static bool IsUserObject(ICoreObject coreObject, DependencyInstantiationMode dependencyInstantiationMode, VersionInstanceData versionInstanceData)
        {
            if (coreObject.IsTypeOf(typeof(BlockInstSupervisionContainerData)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Updates usages of the DO in DBs
        /// </summary>
        /// <param name="versionInstanceData">Batch Information of the update process</param>
        /// <remarks>For more details please refer to info of usages [#91124]</remarks>
        private void UpdateUsagesInDBs(VersionInstanceData versionInstanceData)
        {
            using (ICoreObjectCollection relatedDbs = LibraryTypeHelperFacade.GetRelatedDBs(versionInstanceData.SourceInstance.CoreObject))
            {
                // The target is created only when at least one related DB exists, so a source
                // without DB usages costs no instantiation.
                if (relatedDbs.Count > 0)
                {
                    if (m_DeleteUnusedTypeInstances || versionInstanceData.DependencyInstantiationMode == DependencyInstantiationMode.WithoutApproval)
                    {
                        GetOrCreateInstanceOfVersionOnTarget(versionInstanceData);
                        LoadAdditionalObjects(versionInstanceData);
                    }

                    // Update type usages in DB objects (V14 Ordermanagement use case / TemplateTODiagnostik / TestPLC)
                    LibraryTypeHelperFacade.RelinkDataBlocksFromSourceToTarget(relatedDbs, versionInstanceData.SourceInstance.CoreObject, versionInstanceData.TargetInstance.CoreObject);
                }
            }

            //handle the symbols of the client DLCs (e.g. Safety) that have dependencies to the library type and added additional objects to the IdentAdditionalDependenciesManager
            if (versionInstanceData.TargetInstance != null)
            {
                foreach (IHandleClientSpecificObjects dlcAddingDependency in this.ClientDlcsAddingDependencies)
                {
                    ICoreObject sourceAdditionalObject = versionInstanceData.SourceAdditionalObjects.TryGetValue(dlcAddingDependency.ClientID);
                    ICoreObject targetAdditionalObject = versionInstanceData.TargetAdditionalObjects.TryGetValue(dlcAddingDependency.ClientID);

                    if (sourceAdditionalObject != null && targetAdditionalObject != null)
                    {
                        using (ICoreObjectCollection relatedDbs = LibraryTypeHelperFacade.GetRelatedDBs(sourceAdditionalObject))
                        {
                            LibraryTypeHelperFacade.RelinkDataBlocksFromSourceToTarget(relatedDbs, sourceAdditionalObject, targetAdditionalObject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates usages of the DO in tags
        /// </summary>
        /// <param name="versionInstanceData">Batch Information of the update process</param>
        /// <remarks>For more details please refer to info of usages [#91124]</remarks>
        private void UpdateUsagesInTags(VersionInstanceData versionInstanceData)
        {
            using (ICoreObjectCollection relatedTags = LibraryTypeHelperFacade.GetRelatedTags(versionInstanceData.SourceInstance.CoreObject))
            {
                if (relatedTags.Count > 0)
                {
                    if (m_DeleteUnusedTypeInstances || versionInstanceData.DependencyInstantiationMode == DependencyInstantiationMode.WithoutApproval)
                    {
                        GetOrCreateInstanceOfVersionOnTarget(versionInstanceData);
                        LoadAdditionalObjects(versionInstanceData);
                    }

                    // Update usages in tags
                    LibraryTypeHelperFacade.RelinkTagsFromSourceToTarget(relatedTags, versionInstanceData.SourceInstance.CoreObject, versionInstanceData.TargetInstance.CoreObject);
                }
            }
        }

        /// <summary>
        /// Updates usages of the library type in client (e.g. Safety) specific objects
        /// </summary>
        /// <param name="versionInstanceData">Batch Information of the update process</param>
        private void UpdateClientSpecificCallers(VersionInstanceData versionInstanceData)
        {
            foreach (IHandleClientSpecificObjects dlcAddingDependency in this.ClientDlcsAddingDependencies)
            {
                // Both instances must be handled by the same client; if there is no target (for
                // example in SourceToLatest mode), nothing is passed to the client.
                if (versionInstanceData.SourceInstance != null && versionInstanceData.TargetInstance != null
                    && dlcAddingDependency.IsResponsible(versionInstanceData.SourceInstance.CoreObject)
                    && dlcAddingDependency.IsResponsible(versionInstanceData.TargetInstance.CoreObject))
                {
                    bool usedInClientMonitorData = dlcAddingDependency.HasTypeLibraryClientSpecificUsage(versionInstanceData.SourceInstance.CoreObject);

                    if (usedInClientMonitorData)
                    {
                        dlcAddingDependency.UpdateTypeLibraryClientSpecificUsages(versionInstanceData.SourceInstance.CoreObject, versionInstanceData.TargetInstance.CoreObject);
                    }
                }
            }
        }

        /// <summary>
        /// Restores old object access for any discarded instance of the instantiation
        /// </summary>
        private void RestoreUnitAccessOfDiscardedInstance(VersionInstanceData versionInstanceData)
        {
            // Fix 1200 regression: 1200 DB Instances had wrong attribute after update. Actual attribute should be 0 if access unit is "Default"
            if (versionInstanceData.DependencyInstantiationMode == DependencyInstantiationMode.WithoutApproval && versionInstanceData.InstantiationOfTargetVersionWasNeeded)
            {
                ISplSwUnitCodeElement targetUnitCodeElement = CoreExtensionServiceFacade.GetUnitService<ISplSwUnitCodeElement>(versionInstanceData.TargetInstance.CoreObject);
                ISplSwUnitCodeElement sourceUnitCodeElement = CoreExtensionServiceFacade.GetUnitService<ISplSwUnitCodeElement>(versionInstanceData.SourceInstance.CoreObject);

                if (targetUnitCodeElement != null && sourceUnitCodeElement != null)
                {
                    if (targetUnitCodeElement.AccessQualifier != sourceUnitCodeElement.AccessQualifier)
                    {
                        // The source qualifier is copied only when it fits the target unit:
                        // Default for the default unit, non-Default for any other unit. Every
                        // other mismatch is left as it is.
                        if (targetUnitCodeElement.Unit.IsDefaultUnit && sourceUnitCodeElement.AccessQualifier == UnitElementAccess.Default
                            || !targetUnitCodeElement.Unit.IsDefaultUnit && sourceUnitCodeElement.AccessQualifier != UnitElementAccess.Default)
                        {
                            targetUnitCodeElement.AccessQualifier = sourceUnitCodeElement.AccessQualifier;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the deletability and the syncstatus of the source instance.
        /// </summary>
        private void MarkSourceInstanceDeletableIfNeeded(VersionInstanceData versionInstanceData)
        {
            bool calledWithForceAll = versionInstanceData.DependencyInstantiationMode == DependencyInstantiationMode.WithoutApproval;
            bool calledWithDeleteOld = versionInstanceData.DependencyInstantiationMode == DependencyInstantiationMode.SourceToLatest;
            bool calledWithForceProtected = versionInstanceData.DependencyInstantiationMode == DependencyInstantiationMode.SourceToProtected;

            // tag old instances as deletable
            if (calledWithForceAll || calledWithForceProtected || calledWithDeleteOld)
            {
                // Setting deletability for projects upgraded to latest might have performance problems because the number of
                // missing instances is quite high an we need to instantiate all missing target instances in that cases.
                if (versionInstanceData.DependencyInstantiationMode != DependencyInstantiationMode.SourceToProtected &&
                    versionInstanceData.DependencyInstantiationMode != DependencyInstantiationMode.SourceToLatest &&
                    versionInstanceData.TargetInstance == null)
                {
                    GetOrCreateInstanceOfVersionOnTarget(versionInstanceData);
                    LoadAdditionalObjects(versionInstanceData);
                }

                // The instance-of link to the source version is removed before deletion, so the
                // instance no longer counts as an instance of that version.
                versionInstanceData.SourceInstance.CoreObject.RemoveLink(CoreObject.IsInstanceOf, Source.CoreObject);
                versionInstanceData.SourceInstanceShouldBeDeleted = true;
            }
        }

        /// <summary>
        /// Get target instance for the version with which the usageInstance needs to be updated
        /// Here we use the version of the instance to determine what we need to do
        /// Instances with state "uninitialized" will be just reused, the other ones
        /// need to be handled using the instance creation using the DependencyInstantiationMode
        /// </summary>
        /// <param name="versionInstanceData">Link to all the relevant instance data structures</param>
        private void GetOrCreateInstanceOfVersionOnTarget(VersionInstanceData versionInstanceData)
        {
            // Idempotent: many caller loops call this method, but it looks up or instantiates a
            // target only while TargetInstance is still null, so one target is made at most once
            // per usage.
            if (versionInstanceData.TargetInstance == null)
            {
                // After restore or import it can be possible that the instance to source usage is lost (e.g. block container in case of multiple CPUs)
                IDictionary<IVersionObject, IInstanceObject> noRemappingTable = new PEDictionary<IVersionObject, IInstanceObject>();
                IInstanceObject instance = LibraryTypeHelperFacade.GetInstanceOfVersionOnTarget(versionInstanceData.TargetVersion, versionInstanceData.ControllerTarget, noRemappingTable);
                // Make is used only when no instance of the target version exists on this
                // controller. InstantiationOfTargetVersionWasNeeded is set only on this path, and
                // both the rename and the access restore depend on it.
                if (instance == null)
                {
                    IList<IMessageCell> messages = new List<IMessageCell>();
                    instance = ((ByCopyIECPLVersionLogicObject)versionInstanceData.TargetVersion).InstantiateWithDependencies(
                        versionInstanceData.DependencyInstantiationMode, versionInstanceData.Parent, versionInstanceData.Logger, null, messages, noRemappingTable, out bool dereferenceInstance, false);
                    versionInstanceData.InstantiationOfTargetVersionWasNeeded = true;
                }
                else
                {
                    // Apparently no instantiation needed, hwConfig might use a already instantiated LibraryType
                    // Following a bug in hwConfig avoiding Reinit on linkBlocsToModules. Therefore, this function will return a LibraryType that must not be compiled.
                    IIECPLObject iecplObj = instance.CoreObject.GetIECPLObject();
                    if (iecplObj != null)
                    {
                        // An instance that already existed is taken over with its make flag
                        // cleared, so it is not queued for compiling.
                        iecplObj.BuildInfo.SetMakeBlock(false);
                    }
                }

                // Both a reused and a new instance get their make sequence rebuilt before they are
                // stored as the target.
                MakeUtilities.ForceRecreateMakeSequenceOnTarget(instance.CoreObject);

                versionInstanceData.TargetInstance = instance;
            }
        }

        private void LoadAdditionalObjects(VersionInstanceData versionInstanceData)
        {
            // Loaded once per usage. Every later call does nothing, even when TargetInstance
            // changed after the first load. Each ClientID is added at most once because the flag
            // guards the whole loop, so Add cannot see a duplicate key.
            if (!versionInstanceData.AdditionalObjectsLoaded)
            {
                foreach (IHandleClientSpecificObjects dlcAddingDependency in this.ClientDlcsAddingDependencies)
                {
                    // TargetInstance is dereferenced here without a check, so callers must call
                    // GetOrCreateInstanceOfVersionOnTarget first.
                    if (dlcAddingDependency.IsResponsible(versionInstanceData.SourceInstance.CoreObject) && dlcAddingDependency.IsResponsible(versionInstanceData.TargetInstance.CoreObject))
                    {
                        ICoreObject addedObject = LibraryTypeHelperFacade.RetrieveAdditionalObjectFromClient(dlcAddingDependency, versionInstanceData.SourceInstance.CoreObject, AdditionalObjectsRetrivalMode.IdentAdditionalDependency);
                        ICoreObject copyObject = LibraryTypeHelperFacade.RetrieveAdditionalObjectFromClient(dlcAddingDependency, versionInstanceData.TargetInstance.CoreObject, AdditionalObjectsRetrivalMode.IdentAdditionalDependency);

                        // A client is recorded only when both the source object and the target
                        // object exist. Later steps that use these objects skip any client that is
                        // missing from either dictionary.
                        if (addedObject != null && copyObject != null)
                        {
                            versionInstanceData.SourceAdditionalObjects.Add(dlcAddingDependency.ClientID, addedObject);
                            versionInstanceData.TargetAdditionalObjects.Add(dlcAddingDependency.ClientID, copyObject);
                        }
                    }
                }

                versionInstanceData.AdditionalObjectsLoaded = true;
            }
        }

        /// <summary>
        /// If required then it deletes the boject explicitly.
        /// </summary>
        private void DeleteSourceInstanceIfNeeded(VersionInstanceData versionInstanceData)
        {
            if (versionInstanceData.SourceInstanceShouldBeDeleted)
            {
                // Let's eliminate the object to be deleted manually
                ICommand commandDelete = m_CommandProcessor.CreateCommand("Common.Delete", new ICoreObject[] { versionInstanceData.SourceInstance.CoreObject });
                // The delete command targets the persistence of the instance.
                commandDelete.CommandTarget = versionInstanceData.SourceInstance.CoreObject.Persistence as ICommandTarget;
                var result = m_CommandProcessor.Execute(commandDelete);

                // The log entry is written only when the command returned OK and the object really
                // is deleted. A failed delete is neither logged nor raised.
                if (result.CommandResult.ReturnCode == CommandReturnCodes.OK && versionInstanceData.SourceInstance.CoreObject.IsDeleted)
                {
                    string message = MultilingualTextFactory.CreateResourceBased("BL_UPDATE_BLOCK_DELETE", "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.FeedbackBlocklogic", Array.Empty<MultilingualText>()).ToString();
                    versionInstanceData.Logger.AddMessage(new BatchLogMessage(MessageClass.LEOrderInfo, string.Format(message, versionInstanceData.SourceInstanceDisplayName)));
                }
            }
        }

        /// <summary>
        /// *) If the SourceInstance is deleted and TargetInstance is a new instance, then rename the TargetInstance with the name of SourceInstance.
        /// Explanation:
        /// - Type PO (library type in project's type library) is created and a new instance is instantiated with an auto- generated name.
        /// - IxsaLor PE renames the new instance with the PO part name (as design guideline of TIA Performance Editor).
        /// - Now instances are upgradeable. PEs library instance update operation triggers import of updated(V2) library type from global type library to project type library.
        /// - Updated library type does not have an instance inside project type library, so a new one is created and its usages are updated.
        /// - Old instance is deleted automatically because of old library type is no longer being used.
        /// - The new instance will have the name of the V2 library type as the instance is created with "Make".
        /// - So the name of the new instance and the original name are mismatching and it create confusion for the user.
        /// - We must rename the instance to correct the mismatch between the instance name and related part name. We can not have the same instance name again,
        ///   because it is not an unique name, the old instance still exists in the project type library.
        /// </summary>
        private void ResetOriginalNameForTargetInstance(VersionInstanceData versionInstanceData)
        {
            // The rename runs only when Make created a new target and the old instance really was
            // deleted; only then is its name free to take over.
            if (versionInstanceData.InstantiationOfTargetVersionWasNeeded && versionInstanceData.SourceInstance.CoreObject.IsDeleted)
            {
                string message = MultilingualTextFactory.CreateResourceBased("BL_UPDATE_BLOCK_RENAME", "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.FeedbackBlocklogic", Array.Empty<MultilingualText>()).ToString();
                versionInstanceData.Logger.AddMessage(new BatchLogMessage(MessageClass.LEOrderInfo, string.Format(message, versionInstanceData.TargetInstance.CoreObject.GetName(), versionInstanceData.SourceInstance.CoreObject.GetName())));

                INamespaceEntity targetNamespaceEntity = LibraryTypeHelper.GetNamespaceEntity(versionInstanceData.TargetInstance.CoreObject);
                if (targetNamespaceEntity != null)
                {
                    // Namespace entities get both the entity name and the namespace of the source;
                    // other objects get only the plain core name.
                    targetNamespaceEntity.SetFullyQualifiedName(versionInstanceData.SourceInstanceEntityName, versionInstanceData.SourceInstanceNamespace);
                }
                else
                {
                    versionInstanceData.TargetInstance.GetAdapter("Siemens.Automation.ObjectFrame.ICoreAttributes.Name").PropertyValue = versionInstanceData.SourceInstance.CoreObject.GetName();
                }

                //SetNamesOfAdditionalObjectsForInstance
                foreach (KeyValuePair<Guid, ICoreObject> targetObject in versionInstanceData.TargetAdditionalObjects)
                {
                    ICoreObject sourceObject = null;

                    if (versionInstanceData.SourceAdditionalObjects.TryGetValue(targetObject.Key, out sourceObject))
                    {
                        string originalUniqueName = sourceObject.GetName();
                        // If the name is taken, the name service makes a TRef instead of failing.
                        LibraryTypeHelperFacade.SetCoreObjectUniqueName(targetObject.Value, originalUniqueName, string.Empty, false, Automation.ObjectFrame.NameService.TRefBehaviour.NewTRefIfNameIsTaken, null);
                    }
                }
            }
        }

        private void TriggerLoadRelevantTimeStampOnInstance(IInstanceObject instanceObject, DependencyInstantiationMode dependencyInstantiationMode)
        {
            // The LoadRelevantTimeStamp trigger is skipped for both SourceToLatest and
            // SourceToProtected.
            bool dependencyInstantiationModeIsNotSourceToLatest = dependencyInstantiationMode != DependencyInstantiationMode.SourceToProtected && dependencyInstantiationMode != DependencyInstantiationMode.SourceToLatest;
            // In order to fix JIRA C-76370, LoadRelevantTimeStamp was triggered when dependencyInstantiationMode
            // is not DependencyInstantiationMode.SourceToLatest,
            // but this fix break JIRA CR-30694. To fix this, updates the condition where LoadRelevantTimeStamp is triggered
            if (dependencyInstantiationModeIsNotSourceToLatest)
            {
                // V14: As we now have a reference to project type, we short-cut a fix in IBlockInterfaceHandling.LoadRelevantTimeStamp (#90053)
                LibraryTypeHelperFacade.TriggerLoadRelevantTimeStampOnCoreObject(instanceObject.CoreObject);
            }
        }

        // Last step: Inform the identmanager to relink usages to the new instance, don't do an actual relinking as this causes deep referencing issues
        private static void NotifyIdentManager(IInstanceObject originalInstance, IInstanceObject instanceOfTargetVersion, ICoreObject controllerTarget)
        {
            // When the source was returned as its own target, no event is fired.
            if (originalInstance.CoreObject != instanceOfTargetVersion.CoreObject)
            {
                IDictionary<ICoreObject, IList<ICoreObject>> update2Target = new PEDictionary<ICoreObject, IList<ICoreObject>>();
                // Only the new target instance is reported, keyed by the controller of the source.
                update2Target.Add(controllerTarget, new ICoreObject[] { instanceOfTargetVersion.CoreObject });
                UserDefinedLibraryTypesUpdatedEventArgs args = new UserDefinedLibraryTypesUpdatedEventArgs(false, update2Target);

                // For updates, we just fire the update event and let the ident manager do his task.
                IMDDServiceFactoryInternal serviceFactory = controllerTarget.GetCommonService<IMDDServiceFactoryInternal>();
                serviceFactory.FireUserDefinedLibraryTypesUpdatedEvent(args);
            }
        }
    }
}
