/*
 * Keeps the cache of program units under one online controller target in step with the unit list
 * read from the connected PLC entity, and can rebuild offline units from such an entity.
 * BuildupOnlineUnitsCache drives the sync: AnalyseOnlineTarget sorts units into delete, update and
 * add sets by name, then the cache deletes, updates and creates units, repairs offline-to-online
 * links, syncs unit references, recomputes compare states and collects deferred tag-table actions.
 * Services are resolved lazily from CoreObject's working context and kept in fields. In the
 * DirectOnline environment an OfflineUnitObserver exists only while the target is online, and it
 * relinks and recompares units when offline units change. On disconnect the observer is dropped
 * and every unit link is broken through the online command invoker.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Authoring;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Util;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainModel.Versioning;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.DomainServices.OnlineService;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.AttributeInterfaces.Strategies;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Contexts;
using Siemens.Automation.ObjectFrame.Exceptions;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.LinkExtensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.ProgUnit.Base.Common;
using Siemens.Welrator.Lang.ProgUnit.DLCs_Services.Fingerprint.PublishedInterfaceFingerprint;
using Siemens.Welrator.Lang.ProgUnit.DLCs_Services.OnlineService;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using SwUnitReferenceTargetType = Siemens.Welrator.Lang.ProgUnit.DOLExternal.SwUnitReferenceTargetType;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.Serialization;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities.CheckedAccess;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoTroUnit = Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent.VelvoTroUnit;
using VelvoTroUnitReference = Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent.VelvoTroUnitReference;
using VelvoTroUnitReferenceContainer = Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent.VelvoTroUnitReferenceContainer;
using PlcUnitReference = Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent.PlcUnitReference;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.OnlineServices
{
    /// <summary>
    /// Serves one online controller target, fixed at construction in CoreObject; every lazily
    /// resolved service below is looked up through that object's working context.
    /// </summary>
    internal class OnlineUnitCache :
        ISplSwUnitOnlineCache
    {

        #region members
        /// <summary>
        /// Resolved once from the controller target; its unit container entity supplies the Units
        /// list that every sync and recreate method reads, and the Recreate methods overwrite its
        /// OnlinePlcEntityInfo.
        /// </summary>
        private readonly ISplSwUnitPlcEntityAccess m_UnitEntityAccess;
        /// <summary>
        /// Resolves per-object unit services such as ISplSwUnitManager, ISplSwUnit and
        /// ISplSwUnitCodeElement for both online and offline targets.
        /// </summary>
        protected readonly ICoreExtensionFacade m_CoreExtensionAccessor;
        /// <summary>
        /// Resolves common services and loads DLCs for a given working context.
        /// </summary>
        private readonly IWorkingContextExtensionFacade m_WorkingContextAccessor;

        /// <summary>
        /// Backing field for OnlineService; it stays null until that property is first read.
        /// Dispose reads the field rather than the property, so it detaches the state handler only
        /// if the service was resolved, which the DirectOnline constructor path does.
        /// </summary>
        private ISplOnlineService m_OnlineServices;
        /// <summary>
        /// Backing field for OnlineUnitManager; it only ever holds the manager of the online
        /// CoreObject, never an offline one.
        /// </summary>
        private ISplSwUnitManager m_UnitManager;
        /// <summary>
        /// Backing field for OnlineFolderService, filled on first use.
        /// </summary>
        private IFolderService m_FolderService;
        /// <summary>
        /// Non-null only between SubscribeToOfflineUnitObserver and
        /// UnSubscribefromOfflineUnitObserver; while set, its UnitChanged event is routed to
        /// OfflineUnitObserverUnitChanged.
        /// </summary>
        private OfflineUnitObserver m_OfflineUnitObserver;
        /// <summary>
        /// Backing field for TagTableService, filled on first use by loading a DLC.
        /// </summary>
        private IOnlineTagTableService m_OnlineTagTableService;

        /// <summary>
        /// A default-valued configuration, passed unchanged to the fingerprint updater on every
        /// RestoreFingerprints call.
        /// </summary>
        private static readonly FingerprintTransferConfiguration s_FingerprintsXmlSerializationConfiguration = default;
        #endregion members

        #region constructor
        /// <summary>
        /// Checks its arguments, stores the accessors and the target, resolves the entity access
        /// and, for direct online use only, hooks online state changes.
        /// </summary>
        internal OnlineUnitCache(
            ICoreObject controllerTarget,
            TargetEnvironment environment,
            ICoreExtensionFacade coreExtensionAccessor,
            IWorkingContextExtensionFacade workingContextAccessor
            )
        {
            // The accessors are checked first because the lazy service properties depend on both
            // of them.
            if (workingContextAccessor == null)
            {
                throw new ArgumentNullException(nameof(workingContextAccessor));
            }
            m_WorkingContextAccessor = workingContextAccessor;
            if (coreExtensionAccessor == null)
            {
                throw new ArgumentNullException(nameof(coreExtensionAccessor));
            }
            m_CoreExtensionAccessor = coreExtensionAccessor;

            // CoreObject must be set before any lazy property is read, because
            // OnlineWorkingContext and OnlineUnitManager resolve through it.
            CoreObject = controllerTarget ?? throw new ArgumentNullException(nameof(controllerTarget));

            m_UnitEntityAccess = coreExtensionAccessor.GetUnitService<ISplSwUnitPlcEntityAccess>(controllerTarget);

            // Starts unsubscribed; the observer is created only when the target is seen online.
            m_OfflineUnitObserver = null;
            // Only the DirectOnline environment hooks state changes, so in any other environment
            // no offline unit observer is ever created, because the constructor and the handler
            // are its only callers.
            if (environment == TargetEnvironment.DirectOnline)
            {
                if (OnlineService != null)
                {
                    OnlineService.OnlineStateChanged += OnlineServiceOnlineStateChanged;

                    // The handler reacts only to later transitions, so a target that is already
                    // online at construction is subscribed here.
                    if (OnlineService.GetOnlineState(CoreObject, true) == TargetOnlineState.Online)
                    {
                        SubscribeToOfflineUnitObserver();
                    }
                }
            }
        }
        /// <summary>
        /// Drops the observer subscription and detaches the state handler that the constructor
        /// attached.
        /// </summary>
        public void Dispose()
        {
            UnSubscribefromOfflineUnitObserver();
            if (m_OnlineServices != null)
            {
                m_OnlineServices.OnlineStateChanged -= OnlineServiceOnlineStateChanged;
            }
        }
        #endregion constructor

        #region properties
        /// <summary>
        /// The Online Target (usually a PlcTarget)
        /// </summary>
        public ICoreObject CoreObject { get; set; }

        /// <summary>
        /// Exposes the current observer to internal callers; it is null whenever the cache is not
        /// subscribed.
        /// </summary>
        internal OfflineUnitObserver OfflineUnitObserver => m_OfflineUnitObserver;


        // working context and services for the online context
        // added and can be used as soon as the CoreObject is set
        private IWorkingContext OnlineWorkingContext => m_CoreExtensionAccessor.GetWorkingContext(CoreObject);

        /// <summary>
        /// Resolved on first access and kept through ??=; if the service lookup yields null, the
        /// lookup runs again on the next access.
        /// </summary>
        private ISplOnlineService OnlineService => m_OnlineServices ??= m_WorkingContextAccessor.GetCommonService<ISplOnlineService>(OnlineWorkingContext);

        /// <summary>
        /// The online unit manager for CoreObject; the Recreate methods instead resolve a separate
        /// manager for each offline target they receive.
        /// </summary>
        private ISplSwUnitManager OnlineUnitManager => m_UnitManager ??= m_CoreExtensionAccessor.GetUnitService<ISplSwUnitManager>(CoreObject);

        private IFolderService OnlineFolderService => m_FolderService ??= m_WorkingContextAccessor.GetCommonService<IFolderService>(OnlineWorkingContext);

        /// <summary>
        /// Loaded as a DLC by the given name within the online working context and then kept;
        /// callers use ?. because the load may yield null.
        /// </summary>
        private IOnlineTagTableService TagTableService => m_OnlineTagTableService ??= m_WorkingContextAccessor
                                                                                      .LoadDlc<IOnlineTagTableService>(OnlineWorkingContext, "PlcLanguages.BlockLogic.OnlineTagTableService");

        /// <summary>
        /// Not cached: the compare manager is looked up again on every access.
        /// </summary>
        private Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare.IIECPLCompareManager IecplCompareManager => m_WorkingContextAccessor.GetCommonService<Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare.IIECPLCompareManager>(OnlineWorkingContext);

        #endregion properties

        #region ISplSwUnitOnlineCache implementation

        /// <summary>
        /// Build up the Online Units cache by synchronizing with the Online Target
        /// </summary>
        /// <returns></returns>
        public IList<IDeferredAction> BuildupOnlineUnitsCache()
        {
            // Each ?. step yields null when the access object, the container service, the
            // container entity or its Units is missing.
            IEnumerable<VelvoTroUnit> plcUnitList = m_UnitEntityAccess?.GetService<VelvoTroEntityUnitContainerAccess>()?.OnlineUnitContainerEntity
                                                                 ?.Units;

            // Syncs only when the online container holds at least one unit and an online unit
            // manager exists; otherwise callers get an empty list, never null.
            if (plcUnitList != null && plcUnitList.Any() && (OnlineUnitManager != null))
            {
                return UpdateOnlineUnitCache();
            }
            return new List<IDeferredAction>();
        }

        /// <summary>
        /// Replaces every unit of the offline target with units built from the given PLC entity,
        /// then syncs their references. It returns without changes when an argument, the manager or
        /// the container is missing.
        /// </summary>
        public void RecreateAllOfflineUnitsFromOnlinePlcEntity(ICoreObject offlineTarget, VelvoTroEntityInfo onlinePlcEntity)
        {
            if (offlineTarget == null || onlinePlcEntity == null)
            {
                return;
            }

            ISplSwUnitManager unitManager = m_CoreExtensionAccessor.GetUnitService<ISplSwUnitManager>(offlineTarget);
            if (unitManager == null)
            {
                return;
            }

            // The entity is stored on the shared access object before the container is read, and
            // it stays set for later calls on this cache.
            m_UnitEntityAccess.OnlinePlcEntityInfo = onlinePlcEntity;

            VelvoTroUnitContainer unitContainer = m_UnitEntityAccess.GetService<VelvoTroEntityUnitContainerAccess>().OnlineUnitContainerEntity;

            // A missing container returns here, before any offline unit has been deleted, so the
            // offline target stays as it was.
            if (unitContainer == null)
            {
                return;
            }

            foreach (ISplSwUnit unit in unitManager.GetUnits(true))
            {
                unitManager.DeleteUnit(unit.Name);
            }

            // Creation and reference syncing both go through CreateAllOfflineUnits, so references
            // are set only after every unit exists.
            CreateAllOfflineUnits(unitContainer.Units, unitManager);

        }

        /// <summary>
        /// Recreates only the listed offline units from the same-named units of the PLC entity.
        /// List entries that are not units, or that have no online counterpart, are skipped.
        /// </summary>
        public void RecreateOfflineUnitsFromOnlinePlcEntity(ICoreObject offlineTarget, IList<ICoreObject> unitList, VelvoTroEntityInfo onlinePlcEntity)
        {
            if (offlineTarget == null || unitList == null || onlinePlcEntity == null)
            {
                return;
            }

            ISplSwUnitManager unitManager = m_CoreExtensionAccessor.GetUnitService<ISplSwUnitManager>(offlineTarget);
            if (unitManager == null)
            {
                return;
            }

            m_UnitEntityAccess.OnlinePlcEntityInfo = onlinePlcEntity;

            if (m_UnitEntityAccess.GetService<VelvoTroEntityUnitContainerAccess>().OnlineUnitContainerEntity == null)
            {
                return;
            }

            foreach (ICoreObject unitBase in unitList)
            {
                string unitName;
                if (m_CoreExtensionAccessor.GetUnitService<ISplSwUnit>(unitBase) is ISplSwUnit unit)
                {
                    unitName = unit.Name;
                    // Matched by exact, case-sensitive name; when names repeat in the container,
                    // the first match wins.
                    VelvoTroUnit toBeMigratedUnit = m_UnitEntityAccess.GetService<VelvoTroEntityUnitContainerAccess>().OnlineUnitContainerEntity.Units.FirstOrDefault(x => x.Name == unitName);
                    if (toBeMigratedUnit != null)
                    {
                        if (!unit.IsDefaultUnit)
                        {
                            // when we work with the S7-Lib, the unit can exist multiple times and would doiublicate the data.
                            unitManager.DeleteUnit(unitName);
                        }
                        // Unlike the full recreate, references are synced here for this one new
                        // unit only, right after it is created.
                        ISplSwUnit newUnit = CreateOfflineUnit(toBeMigratedUnit, unitManager);

                        if (newUnit != null)
                        {
                            UpdateUnitReferences(newUnit, toBeMigratedUnit);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Finds the folder under the block's unit where an object of typeInfo belongs, using the
        /// unit name stored in the entity's block provider. It returns null when the block carries
        /// no unit name.
        /// </summary>
        public ICoreObject GetAppropiateParent(ICoreObject controllerTarget, VelvoTroEntityInfo plcEntity, IObjectTypeInfo typeInfo)
        {
            PlcEntityUnitBlockProvider plcEntityUnitBlockProvider = PlcContentFactory.GetEntityProvider<PlcEntityUnitBlockProvider>(plcEntity);

            string unitName = plcEntityUnitBlockProvider?.Data?.UnitName;

            if (unitName == null || unitName.IsEmpty())
            {
                return null;
            }

            // FindUnit may return null for a missing or deleted target or an unknown name; the
            // private overload turns that into a null parent.
            ISplSwUnit progUnit = FindUnit(controllerTarget, unitName);

            return GetAppropiateParent(progUnit, typeInfo);
        }
        /// <summary>
        /// Resolves the parent folder for an online block from the unit the block belongs to;
        /// blocks in the default unit, and objects that are not unit code elements, get null.
        /// </summary>
        public ICoreObject GetAppropiateParent(ICoreObject controllerTarget, ICoreObject onlineBlock)
        {
            IObjectTypeInfo blockTypeInfo = onlineBlock?.GetObjectType();
            if ((onlineBlock == null) || (blockTypeInfo == null))
            {
                return null;
            }

            ISplSwUnitCodeElement onlineCodeElement = m_CoreExtensionAccessor.GetUnitService<ISplSwUnitCodeElement>(onlineBlock);
            if ((onlineCodeElement == null) || onlineCodeElement.Unit.IsDefaultUnit)
            {
                return null;
            }

            ISplSwUnit progUnit = FindUnit(controllerTarget, onlineCodeElement.Unit.Name);

            return GetAppropiateParent(progUnit, blockTypeInfo);
        }

        /// <summary>
        /// Collects the online unit objects that have no offline partner and pass the filter; a
        /// null filter accepts every such unit.
        /// </summary>
        public List<IBrowsable> GetRequestedOnlineOnlys(IBrowsingFilter filter)
        {
            List<IBrowsable> onlineOnlyList = new List<IBrowsable>();

            foreach (ISplSwUnit onlineUnit in OnlineUnitManager.GetUnits(true))
            {
                AddOnlineOnlyObject(onlineUnit.CoreObject, filter, onlineOnlyList);
            }

            return onlineOnlyList;
        }

        /// <summary>
        /// Returns the unit's code elements of the requested types that exist only online and pass
        /// the filter. The filter is optional, but a null unit throws.
        /// </summary>
        public IReadOnlyCollection<IBrowsable> GetOnlineOnlyUnitCodeElements(ISplSwUnit parentOnlineUnit,
                                                                             SplUnitCodeElementType desiredElementTypes,
                                                                             IBrowsingFilter filter)
        {
            if (parentOnlineUnit == null)
            {
                throw new ArgumentNullException(nameof(parentOnlineUnit));
            }

            IReadOnlyCollection<ISplSwUnitCodeElement> unitElements = parentOnlineUnit.GetUnitElementsByTypes(desiredElementTypes);

            // get all unit elements which are not existing offline (this should be matched with the online partners, but however)
            // and where the filter matches
            IEnumerable<IBrowsable> result = unitElements
                                             .Select(unitElement => unitElement.CoreObject)
                                             .Where(unitElementCoreObj => OnlineService.FindOfflineObject(unitElementCoreObj) == null)
                                             .Select(unitElementCoreObj => unitElementCoreObj as IBrowsable)
                                             .Where(browsable => filter == null || filter.MatchesFilter(browsable));

            // ToList runs the query now, so partner lookups reflect the link state at the time of
            // this call.
            return result.ToList();
        }

        /// <summary>
        /// Deletes the core objects of all online units in one DeleteObjects call on the manager's
        /// context; nothing is deleted when there are no units.
        /// </summary>
        public void CleanupOnlineObjects()
        {
            List<ICoreObject> onlineObjects = new List<ICoreObject>();

            foreach (ISplSwUnit onlineUnit in OnlineUnitManager.GetUnits(true))
            {
                onlineObjects.Add(onlineUnit.CoreObject);
            }

            if (onlineObjects.Count > 0)
            {
                OnlineUnitManager.CoreObject.Context.DeleteObjects(onlineObjects.ToArray());
            }
        }
        #endregion ISplSwUnitOnlineCache implementation

        /// <summary>
        /// Compares two unit comments in the context of the offline target. Without a target it
        /// reports them as different, so UpdateExistingUnits then always copies the online comment
        /// over.
        /// </summary>
        protected virtual bool IsCommentFingerprintEqual(CoreTextAttribute leftComments, CoreTextAttribute rightComments, ICoreObject offlineTarget)
        {
            if (offlineTarget == null)
            {
                return false;
            }

            return Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare.UnitComparer.IsCommentEqual(leftComments, rightComments, offlineTarget, true);
        }

        #region internal helpers
        /// <summary>
        /// adds the object to the list if it has no offline partner
        /// </summary>
        /// <param name="onlineObject"></param>
        /// <param name="filter"></param>
        /// <param name="onlineOnlyList"></param>
        private void AddOnlineOnlyObject(ICoreObject onlineObject, IBrowsingFilter filter, List<IBrowsable> onlineOnlyList)
        {
            // Only objects with no offline partner count as online-only. The object must implement
            // IBrowsable, because the direct casts below require it.
            if (OnlineService.FindOfflineObject(onlineObject) == null)
            {
                if ((filter == null) || filter.MatchesFilter((IBrowsable)onlineObject))
                {
                    onlineOnlyList.Add((IBrowsable)onlineObject);
                }
            }
        }


        /// <summary>
        /// Iterate over all online units and compare with the units in module cache.
        /// The idea is to see what was added and remove what is not there.
        /// </summary>
        private IList<IDeferredAction> UpdateOnlineUnitCache()
        {
            // The order matters: stale units go first, then existing units are updated, new ones
            // created, references synced once every unit exists, compare states set after links
            // are in place, and tag-table actions collected last.
            List<IDeferredAction> actionsAfterLoad = new List<IDeferredAction>();

            AnalyseOnlineTarget(out List<ISplSwUnit> toBeDeletedUnits,
                                out List<ISplSwUnit> toBeUpdatedUnits,
                                out List<VelvoTroUnit> toBeAddedUnits);


            // Deleting first frees the names of stale units before new units are created.
            foreach (ISplSwUnit unitToBeDeleted in toBeDeletedUnits)
            {
                // unit must not be deleted via m_UnitManager.DeleteUnit(unitToBeDeleted) because this will delete
                // the offline unit and cause the unmigratable state of the plc
                OnlineUnitManager.DeleteUnit(unitToBeDeleted.Name);
            }

            // Null when CoreObject is not an online object or has no offline partner; the update
            // and create steps then skip all link handling.
            ICoreObject offlineControllerTarget = GetOfflineTarget();

            // for the existing ones
            UpdateExistingUnits(toBeUpdatedUnits, offlineControllerTarget);

            // for the new ones
            CreateNewOnlineUnits(toBeAddedUnits, offlineControllerTarget);

            // update unit references
            UpdateUnitsReferences(OnlineUnitManager);

            // and update the comparestats of the online units
            UpdateOwnCompareStates();

            // update OnlineTagTables
            actionsAfterLoad.AddRange(UpdateOnlineTagTables());

            return actionsAfterLoad;
        }

        /// <summary>
        /// Returns the offline partner of CoreObject, or null when CoreObject is not an online
        /// object.
        /// </summary>
        private ICoreObject GetOfflineTarget()
        {
            ICoreObject offlineTarget = CoreObject.IsOnlineObject() ?
                                                        OnlineService.FindOfflineObject(CoreObject) :
                                                        null;

            return offlineTarget;
        }

        /// <summary>
        /// Example: the online container has A, B and an unnamed unit, and the cache has B and C.
        /// The add list starts as [A, B], because the unnamed unit is dropped. B matches at index
        /// 1, so it goes to update and is removed, leaving [A]. C has no match and goes to delete.
        /// </summary>
        private void AnalyseOnlineTarget(out List<ISplSwUnit> toBeDeletedUnits,
                                         out List<ISplSwUnit> toBeUpdatedUnits,
                                         out List<VelvoTroUnit> toBeAddedUnits)
        {
            toBeUpdatedUnits = new List<ISplSwUnit>();
            toBeDeletedUnits = new List<ISplSwUnit>();
            toBeAddedUnits = new List<VelvoTroUnit>();

            // first get all units which the Online container offers
            foreach (VelvoTroUnit onlineUnit in m_UnitEntityAccess.GetService<VelvoTroEntityUnitContainerAccess>().OnlineUnitContainerEntity.Units)
            {
                if (onlineUnit.Name.IsNotEmpty())
                {
                    toBeAddedUnits.Add(onlineUnit);
                }
            }

            // now get all units which exist in the cache
            IReadOnlyList<ISplSwUnit> unitsInCache = OnlineUnitManager.GetUnits(true);

            foreach (ISplSwUnit unit in unitsInCache)
            {
                bool foundItem = false;
                // Declared outside the loop so that, after break, it still holds the index of the
                // match used by RemoveAt below.
                int counter;

                for (counter = 0; counter < toBeAddedUnits.Count; counter++)
                {
                    VelvoTroUnit onlineUnit = toBeAddedUnits[counter];
                    if (unit.Name == onlineUnit.Name)
                    {
                        foundItem = true;
                        break;
                    }
                }

                if (foundItem)
                {
                    toBeUpdatedUnits.Add(unit);
                    // Removing the matched entry lets each online unit pair with only one cached
                    // unit; a second cached unit of the same name falls into the delete list.
                    toBeAddedUnits.RemoveAt(counter);
                }
                else
                {
                    toBeDeletedUnits.Add(unit);
                }
            }
        }

        /// <summary>
        /// Copies each property from the online entity onto the cached unit only where they differ,
        /// and then re-points the offline-to-online link of the unit.
        /// </summary>
        private void UpdateExistingUnits(List<ISplSwUnit> toBeUpdatedUnits, ICoreObject offlineControllerTarget)
        {
            foreach (ISplSwUnit unit in toBeUpdatedUnits)
            {
                // Looks up the entity unit again by exact name; the first match wins.
                VelvoTroUnit onlineUnit = m_UnitEntityAccess.GetService<VelvoTroEntityUnitContainerAccess>().OnlineUnitContainerEntity.Units.FirstOrDefault(x => x.Name == unit.Name);
                if (onlineUnit != null)
                {
                    // check the Id
                    if (unit.Id != onlineUnit.OnlineId)
                    {
                        unit.Id = onlineUnit.OnlineId;
                    }

                    // check the author
                    if (string.Compare(unit.Author, onlineUnit.Author, StringComparison.InvariantCulture) != 0)
                    {
                        unit.Author = onlineUnit.Author;
                    }

                    // check the DefaultNamespace
                    if (string.Compare(unit.DefaultNamespace, onlineUnit.DefaultNamespace, StringComparison.InvariantCultureIgnoreCase) != 0)
                    {
                        unit.DefaultNamespace = onlineUnit.DefaultNamespace;
                    }

                    // The online comment is converted into the unit's attribute type before
                    // comparing, so both sides have the same form.
                    CoreTextAttribute onlineUnitCommentData = ConvertToCoreTextAttribute(onlineUnit.CommentData);
                    if (!IsCommentFingerprintEqual(unit.CommentObject, onlineUnitCommentData, offlineControllerTarget))
                    {
                        unit.CommentObject = onlineUnitCommentData;
                    }

                    // The client key is derived from the online subtype and compared item by item
                    // in order; it is replaced only on a difference.
                    IEnumerable<string> onlineTypeInfo = AdvPrInternalUtilities.GetSwUnitClientKey(onlineUnit.Subtype);
                    if (!onlineTypeInfo.SequenceEqual(unit.ClientKey))
                    {
                        unit.ClientKey = onlineTypeInfo;
                    }

                    // update compiled unit interface fingerprint read from online PLC
                    UpdateFingerprint(unit);

                    // Restores the fingerprints stored on the PLC onto the cached unit; a null
                    // list leaves them untouched.
                    RestoreFingerprints(unit.CoreObject, onlineUnit.UnitFingerprints?.FingerprintInfos);

                    // Relinking makes the link one-to-one. It removes whatever offline object is
                    // linked to this online unit, removes any other online partner of the
                    // same-named offline unit, and then links the two.
                    if (offlineControllerTarget != null)
                    {
                        // Remove old link
                        ICoreObject offlinePartner = OnlineService.FindOfflineObject(unit.CoreObject);

                        if (offlinePartner != null)
                        {
                            OnlineService.RemoveOffline2OnlineLink(offlinePartner, unit.CoreObject);
                        }

                        // add new Link - find linkpartner
                        ISplSwUnit offlineUnit = FindUnit(offlineControllerTarget, unit.Name);
                        if (offlineUnit != null)
                        {
                            ICoreObject partner = offlineUnit.CoreObject;

                            if (OnlineService.HasOnlinePartnerType(offlineUnit.CoreObject))
                            {
                                //remove link to old online partner (e.g. could be S7Lib)
                                var linkPartner = OnlineService.FindOnlineObject(partner);

                                if (linkPartner != null)
                                {
                                    OnlineService.RemoveOffline2OnlineLink(partner, linkPartner);
                                }
                            }

                            // link current (maybe other) online target with offline unit
                            OnlineService.AddOffline2OnlineLink(partner, unit.CoreObject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a multilingual text from culture-name keys, for example {"en-US": "Pump"} gives
        /// an en-US entry "Pump". Null data gives an empty attribute. A key that is not a valid
        /// culture name makes the CultureInfo constructor throw.
        /// </summary>
        private CoreTextAttribute ConvertToCoreTextAttribute(IReadOnlyDictionary<string, string> commentData)
        {
            CoreTextAttribute comment = new CoreTextAttribute();
            if (commentData != null)
            {
                foreach (string culture in commentData.Keys)
                {
                    System.Globalization.CultureInfo language = new System.Globalization.CultureInfo(culture);
                    comment[language] = commentData[culture];
                }
            }
            return comment;
        }

        /// <summary>
        /// Has no effect when the list is null, or when the unit offers no fingerprint provider or
        /// updater.
        /// </summary>
        private void RestoreFingerprints(ICoreObject unit, IEnumerable<IFingerprintInfo> fingerprintInfo)
        {
            if (fingerprintInfo != null)
            {
                IEnumerable<Infrastructure.Fingerprints.DOLInternal.Serialization.PlcContentFingerprintInfo> fingerprintInfos = ConvertToPlcContentFingerprintInfo(fingerprintInfo);

                ((unit.GetService<IFingerprintContainerServicesProvider>())?.GetService<VelvoTroContentFingerprintUpdater>())?.Update(
                    fingerprintInfos,
                    s_FingerprintsXmlSerializationConfiguration);
            }
        }

        /// <summary>
        /// Maps each fingerprint and its fragments into the serialization types. ToArray gives new
        /// byte arrays, null Data or Fragments stay null, and ToList materializes the result at
        /// once.
        /// </summary>
        private static IEnumerable<Infrastructure.Fingerprints.DOLInternal.Serialization.PlcContentFingerprintInfo> ConvertToPlcContentFingerprintInfo(IEnumerable<IFingerprintInfo> fingerprintInfo)
        {
            return fingerprintInfo
                   .Select(fp => new Infrastructure.Fingerprints.DOLInternal.Serialization.PlcContentFingerprintInfo
                   {
                       Id = fp.Id,
                       IsValid = fp.IsValid,
                       IsEnabled = fp.IsEnabled,
                       Data = fp.Data?.ToArray(),
                       Fragments = fp.Fragments?.Select(fragment => new Infrastructure.Fingerprints.DOLInternal.Serialization.PlcContentFingerprintFragment
                       {
                           Id = fragment.Id,
                           RawData = fragment.RawData?.ToArray()
                       }).ToList()
                   })
                   .ToList();
        }

        /// <summary>
        /// Creates each new online unit in the online manager with its name, id and derived client
        /// key, fills its properties and fingerprints, and links it to the same-named offline unit
        /// if one exists.
        /// </summary>
        private void CreateNewOnlineUnits(List<VelvoTroUnit> toBeAddedUnits, ICoreObject offlineControllerTarget)
        {
            foreach (VelvoTroUnit newOnlineUnit in toBeAddedUnits)
            {
                ISplSwUnit unit = OnlineUnitManager.CreateUnit(newOnlineUnit.Name, newOnlineUnit.OnlineId, AdvPrInternalUtilities.GetSwUnitClientKey(newOnlineUnit.Subtype));

                // A null author keeps whatever the new unit got from CreateUnit.
                if (newOnlineUnit.Author != null)
                {
                    unit.Author = newOnlineUnit.Author;
                }

                // The namespace is set only on non-default units.
                if (!unit.IsDefaultUnit)
                {
                    unit.DefaultNamespace = newOnlineUnit.DefaultNamespace;
                }

                unit.CommentObject = ConvertToCoreTextAttribute(newOnlineUnit.CommentData);
                RestoreFingerprints(unit.CoreObject, newOnlineUnit.UnitFingerprints?.FingerprintInfos);

                // create the link for the CoreObjectLink Functions.
                ICoreObject newUnit = unit.CoreObject;
                if (newUnit != null && offlineControllerTarget != null)
                {
                    // find the offline link partner
                    ISplSwUnit offlineUnit = FindUnit(offlineControllerTarget, newOnlineUnit.Name);

                    if (offlineUnit != null)
                    {
                        // remove old link
                        ICoreObject partner = OnlineService.FindOnlineObject(offlineUnit.CoreObject);

                        if (partner != null)
                        {
                            OnlineService.RemoveOffline2OnlineLink(offlineUnit.CoreObject, partner);
                        }

                        // link current (maybe other) online target with offline unit
                        OnlineService.AddOffline2OnlineLink(offlineUnit.CoreObject, newUnit);
                    }
                }
            }
        }

        /// <summary>
        /// All units are created before references are synced, because UpdateUnitsReferences goes
        /// over every unit in the manager.
        /// </summary>
        private void CreateAllOfflineUnits(IEnumerable<VelvoTroUnit> toBeAddedUnits, ISplSwUnitManager unitManager)
        {
            foreach (VelvoTroUnit unit in toBeAddedUnits)
            {
                CreateOfflineUnit(unit, unitManager);
            }
            UpdateUnitsReferences(unitManager);
        }

        /// <summary>
        /// Unnamed entity units give null and are skipped. Unlike the online creation, no
        /// fingerprints are restored and no links are made here.
        /// </summary>
        private ISplSwUnit CreateOfflineUnit(VelvoTroUnit toBeAddedUnit, ISplSwUnitManager unitManager)
        {
            if (toBeAddedUnit.Name.IsEmpty())
            {
                return null;
            }
            ISplSwUnit unit = unitManager.CreateUnit(toBeAddedUnit.Name, toBeAddedUnit.OnlineId, AdvPrInternalUtilities.GetSwUnitClientKey(toBeAddedUnit.Subtype));

            if (toBeAddedUnit.Author != null)
            {
                unit.Author = toBeAddedUnit.Author;
            }

            if (!unit.IsDefaultUnit)
            {
                unit.DefaultNamespace = toBeAddedUnit.DefaultNamespace;
            }

            unit.CommentObject = ConvertToCoreTextAttribute(toBeAddedUnit.CommentData);

            return unit;
        }

        /// <summary>
        /// Only the call's effect inside the fingerprint container matters here, because its result
        /// is discarded. A missing container makes the call a no-op.
        /// </summary>
        private void UpdateFingerprint(ISplSwUnit unit)
        {
            IFingerprintContainer fingerprintContainer =
                Siemens.Welrator.PlcLanguages.Utilities.Toolbox.CoreExtensions.GetService<IFingerprintContainer>(unit.CoreObject);

            // fingerprintContainer can be null when the corresponding dlcs are missing
            _ = fingerprintContainer?.TryGetFingerprint(PublishedInterfaceFingerprintDataSource.Id);
        }

        /// <summary>
        /// Syncs references for every unit in the manager that has a same-named entity unit; units
        /// without one keep their references.
        /// </summary>
        private void UpdateUnitsReferences(ISplSwUnitManager unitManager)
        {
            if (unitManager == null)
            {
                return;
            }

            IReadOnlyList<ISplSwUnit> onlineUnits = unitManager.GetUnits(true);
            foreach (ISplSwUnit unit in onlineUnits)
            {
                VelvoTroUnit onlineUnit = m_UnitEntityAccess.GetService<VelvoTroEntityUnitContainerAccess>().OnlineUnitContainerEntity.Units
                                                        .FirstOrDefault(x => x.Name == unit.Name);
                if (onlineUnit != null)
                {
                    UpdateUnitReferences(unit, onlineUnit);
                }
            }
        }

        /// <summary>
        /// A two-pass diff: first it collects which references to drop and which to add, then it
        /// applies them, so the reference manager is not changed while its targets are being
        /// enumerated. Example: the unit references X and Y, the entity references Y and Z, so X is
        /// deleted and Z is created.
        /// </summary>
        private void UpdateUnitReferences(ISplSwUnit unit, VelvoTroUnit unitEntity)
        {
            List<VelvoTroUnitReference> foreignReferencesToBeDeleted = new List<VelvoTroUnitReference>();
            List<VelvoTroUnitReference> foreignReferencesToBeAdded = new List<VelvoTroUnitReference>();

            ISplSwUnitReferenceManager unitReferenceManager = unit.ReferenceManager;
            VelvoTroUnitReferenceContainer entityUnitReferences = unitEntity.UnitReferences;

            foreach (ISplSwUnitReferenceTarget swUnitReferenceTarget in unitReferenceManager.ReferencedTargets)
            {
                // The enum is converted by its name through Enum.Parse, which throws if the name
                // does not exist in the target enum type.
                Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal.SwUnitReferenceTargetType targetType = (Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal.SwUnitReferenceTargetType)Enum.Parse(typeof(Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal.SwUnitReferenceTargetType), swUnitReferenceTarget.Type.ToString());
                VelvoTroUnitReference referenceToBeDeleted = entityUnitReferences.FindReference(swUnitReferenceTarget.Name, targetType);
                if (referenceToBeDeleted == null)
                {
                    // This reference only carries the name and type to the delete loop, so it has
                    // no referenced elements.
                    foreignReferencesToBeDeleted.Add(new PlcUnitReference { Name = swUnitReferenceTarget.Name, Type = targetType, ReferencedElements = null });
                }
            }

            // Entity references that have no counterpart in the unit are queued for creation.
            foreach (VelvoTroUnitReference targetReference in entityUnitReferences.References)
            {
                Siemens.Welrator.Lang.ProgUnit.DOLExternal.SwUnitReferenceTargetType targetReferenceType = (Siemens.Welrator.Lang.ProgUnit.DOLExternal.SwUnitReferenceTargetType)Enum.Parse(typeof(Siemens.Welrator.Lang.ProgUnit.DOLExternal.SwUnitReferenceTargetType), targetReference.Type.ToString());

                ISplSwUnitReferenceTarget swUnitReferenceTarget = unitReferenceManager.FindReference(targetReference.Name, targetReferenceType);

                if (swUnitReferenceTarget == null)
                {
                    foreignReferencesToBeAdded.Add(targetReference);
                }
            }

            foreach (VelvoTroUnitReference plcUnitReference in foreignReferencesToBeDeleted)
            {
                Siemens.Welrator.Lang.ProgUnit.DOLExternal.SwUnitReferenceTargetType targetType = (Siemens.Welrator.Lang.ProgUnit.DOLExternal.SwUnitReferenceTargetType)Enum.Parse(typeof(Siemens.Welrator.Lang.ProgUnit.DOLExternal.SwUnitReferenceTargetType), plcUnitReference.Type.ToString());

                unitReferenceManager.DeleteReference(plcUnitReference.Name, targetType);
            }

            foreach (VelvoTroUnitReference plcUnitReference in foreignReferencesToBeAdded)
            {
                Siemens.Welrator.Lang.ProgUnit.DOLExternal.SwUnitReferenceTargetType targetType = (Siemens.Welrator.Lang.ProgUnit.DOLExternal.SwUnitReferenceTargetType)Enum.Parse(typeof(Siemens.Welrator.Lang.ProgUnit.DOLExternal.SwUnitReferenceTargetType), plcUnitReference.Type.ToString());

                unitReferenceManager.CreateReference(plcUnitReference.Name, targetType, false);
            }
        }


        /// <summary>
        /// Gathers the deferred tag-table actions for every non-default online unit; without a
        /// manager or a tag-table cache it yields an empty list.
        /// </summary>
        private IList<IDeferredAction> UpdateOnlineTagTables()
        {
            List<IDeferredAction> actionsAfterLoad = new List<IDeferredAction>();

            if (OnlineUnitManager == null)
            {
                return actionsAfterLoad;
            }

            OnlinePlusTargetTagTableCache tagTableCache = TagTableService?.GetTagTableCache(CoreObject);

            foreach (ISplSwUnit unitInterface in OnlineUnitManager.GetUnits(true))
            {
                if (!unitInterface.IsDefaultUnit)
                {
                    IList<IDeferredAction> deferredTagTableActions = UpdateOnlineTagTableCache(unitInterface.CoreObject, tagTableCache);
                    if (deferredTagTableActions != null)
                    {
                        actionsAfterLoad.AddRange(deferredTagTableActions);
                    }
                }
            }

            return actionsAfterLoad;
        }

        private IList<IDeferredAction> UpdateOnlineTagTableCache(ICoreObject baseUnitData, OnlinePlusTargetTagTableCache tagTableCache)
        {
            // A null cache, or a null result from it, becomes an empty list, so callers can
            // AddRange without checking.
            IList<IDeferredAction> deferredActions = tagTableCache?.ApplyForOnlineTagTablesUpdate(baseUnitData) ??
                                                    new List<IDeferredAction>();

            return deferredActions;
        }

        /// <summary>
        /// Returns null when the target is null, being deleted or deleted, or has no unit manager;
        /// otherwise the manager looks the name up.
        /// </summary>
        private ISplSwUnit FindUnit(ICoreObject controllerTarget, string unitName)
        {
            if ((controllerTarget == null) || controllerTarget.IsDeleting || controllerTarget.IsDeleted)
            {
                return null;
            }

            ISplSwUnitManager unitManager = m_CoreExtensionAccessor.GetUnitService<ISplSwUnitManager>(controllerTarget);

            if (unitManager == null)
            {
                return null;
            }

            return unitManager.FindUnit(unitName);
        }

        /// <summary>
        /// Code blocks and data blocks both go to the CodeBlockData folder, while user types and
        /// technological features get their own folders. Other types, a null unit or a missing
        /// folder service give null. Folders are created when they are missing.
        /// </summary>
        private ICoreObject GetAppropiateParent(ISplSwUnit programUnit, IObjectTypeInfo typeInfo)
        {
            if ((OnlineFolderService == null) || (programUnit == null))
            {
                return null;
            }

            ICoreObject unitContainer = programUnit.CoreObject;
            IMetaInfo meta = unitContainer.Context.Meta;

            if (typeInfo.IsTypeOf(CodeBlockData.FullName) || typeInfo.IsTypeOf(DataBlockData.FullName))
            {
                return OnlineFolderService.GetAppropriateFolder(unitContainer,
                                                                meta.GetObjectType(typeof(CodeBlockData).FullName),
                                                                createIfNotExits: true);
            }

            if (typeInfo.IsTypeOf(UserTypeData.FullName))
            {
                return OnlineFolderService.GetAppropriateFolder(unitContainer,
                                                                meta.GetObjectType(typeof(UserTypeData).FullName),
                                                                createIfNotExits: true);
            }

            if (typeInfo.IsTypeOf(TechnologicalFeatureData.FullName))
            {
                return OnlineFolderService.GetAppropriateFolder(unitContainer,
                                                                meta.GetObjectType(typeof(TechnologicalFeatureData).FullName),
                                                                createIfNotExits: true);
            }

            return null;
        }

        /// <summary>
        /// A unit without an offline partner is compared against null.
        /// </summary>
        private void UpdateOwnCompareStates()
        {
            foreach (ISplSwUnit onlineUnitInfo in OnlineUnitManager.GetUnits(true))
            {
                ICoreObject onlineUnitData = onlineUnitInfo.CoreObject;
                ICoreObject offlineUnitData = OnlineService.FindOfflineObject(onlineUnitData);
                AssignOnlineCompareState(onlineUnitData, IecplCompareManager.Compare(onlineUnitData, offlineUnitData, plcContentRelevantPlcComparer: null).OnlineCompareState);
            }
        }

        /// <summary>
        /// Writes the state only when it changed, and does so through the online command invoker
        /// loaded by name. The unit must carry the IOnlineObjectData attribute set, because the
        /// cast is direct.
        /// </summary>
        private static void AssignOnlineCompareState(ICoreObject onlineUnit, OnlineCompareState compareState)
        {
            IOnlineObjectData onlineData = (IOnlineObjectData)onlineUnit.GetAttributeSet(typeof(IOnlineObjectData));

            if (onlineData.OwnCompareState != compareState)
            {
                IOnlineCommandInvoke invoker = (IOnlineCommandInvoke)onlineUnit.GetWorkingContext().DlcManager.Load(
                    "Siemens.Automation.DomainServices.OnlineService.OnlineCommandInvoke");

                invoker.Invoke(() => onlineData.OwnCompareState = compareState);
            }
        }

        /// <summary>
        /// Ignores events for other targets. On Connect, the current state decides: Online
        /// subscribes, Disconnecting unsubscribes, and any other state does nothing. Disconnect
        /// always unsubscribes and then breaks all unit links.
        /// </summary>
        private void OnlineServiceOnlineStateChanged(object sender, OnlineStateChangedEventArgs e)
        {
            if (e.OnlineTarget != null && e.OnlineTarget == CoreObject)
            {
                bool subscribeToOfflineUnitObserver = false;
                bool unsubscribeToOfflineUnitObserver = false;

                if (e.StateTransition == OnlineStateTransition.Connect)
                {
                    TargetOnlineState targetState = OnlineService.GetOnlineState(e.OnlineTarget, true);
                    if (targetState == TargetOnlineState.Disconnecting)
                    {
                        unsubscribeToOfflineUnitObserver = true;
                    }
                    else if (targetState == TargetOnlineState.Online)
                    {
                        subscribeToOfflineUnitObserver = true;
                    }
                }
                else if (e.StateTransition == OnlineStateTransition.Disconnect)
                {
                    unsubscribeToOfflineUnitObserver = true;
                }

                if (subscribeToOfflineUnitObserver)
                {
                    SubscribeToOfflineUnitObserver();
                }
                else if (unsubscribeToOfflineUnitObserver)
                {
                    UnSubscribefromOfflineUnitObserver();

                    IOnlineCommandInvoke invoker = (IOnlineCommandInvoke)OnlineWorkingContext.DlcManager.Load(
                        "Siemens.Automation.DomainServices.OnlineService.OnlineCommandInvoke");

                    // since we can not access the CachedObserver from Dispose, we do the following work in the MainWorkingContext
                    invoker.Invoke(BreakOfflineOnlinePairs);
                }
            }
        }

        /// <summary>
        /// Creates the observer only once per subscription, bound to the offline target found at
        /// that moment, which can be null.
        /// </summary>
        private void SubscribeToOfflineUnitObserver()
        {
            if (m_OfflineUnitObserver == null)
            {
                m_OfflineUnitObserver = new OfflineUnitObserver(GetOfflineTarget());
                m_OfflineUnitObserver.UnitChanged += OfflineUnitObserverUnitChanged;
            }
        }

        /// <summary>
        /// Detaches the handler before dropping the reference, so the old observer no longer
        /// reaches this cache.
        /// </summary>
        private void UnSubscribefromOfflineUnitObserver()
        {
            if (m_OfflineUnitObserver != null)
            {
                m_OfflineUnitObserver.UnitChanged -= OfflineUnitObserverUnitChanged;
                m_OfflineUnitObserver = null;
            }
        }

        /// <summary>
        /// Removes the offline-to-online link of every online unit that has one; the online units
        /// themselves stay in place.
        /// </summary>
        public void BreakOfflineOnlinePairs()
        {
            ISplSwUnitManager unitManager = OnlineUnitManager;
            if (unitManager != null)
            {
                foreach (ISplSwUnit unit in unitManager.GetUnits(true))
                {
                    ICoreObject offlineTarget = OnlineService.FindOfflineObject(unit.CoreObject);
                    if (offlineTarget != null)
                    {
                        OnlineService.RemoveOffline2OnlineLink(offlineTarget, unit.CoreObject);
                    }
                }
            }
        }

        /// <summary>
        /// On an added offline unit, it links and compares only when that unit's target maps to
        /// this online CoreObject and a same-named online unit exists. Unlike the added branch, the
        /// change branch matches by name alone, and compares against null when the offline unit is
        /// deleted.
        /// </summary>
        private void OfflineUnitObserverUnitChanged(object sender, UnitChangedEventArgs e)
        {
            if (e.IsAdded)
            {
                string newUnitsName = e.CoreObject?.GetName();
                if (newUnitsName != null)
                {
                    ICoreObject programUnitContainer = e.CoreObject.GetTarget();
                    // The offline unit belongs to this cache only if its target's online partner
                    // is this CoreObject.
                    if (programUnitContainer != null && OnlineService.FindOnlineObject(programUnitContainer) == CoreObject)
                    {
                        ISplSwUnit existingOnlineUnit = OnlineUnitManager?.FindUnit(newUnitsName);

                        if (existingOnlineUnit != null)
                        {
                            // link with the online unit if the offline unit has no online partner yet
                            if (OnlineService != null &&
                                OnlineService.FindOnlineObject(e.CoreObject) == null)
                            {
                                OnlineService.AddOffline2OnlineLink(e.CoreObject, existingOnlineUnit.CoreObject);
                            }

                            // the unit exists online we need o set the compare state
                            AssignOnlineCompareState(existingOnlineUnit.CoreObject,
                                                     IecplCompareManager.Compare(existingOnlineUnit.CoreObject,
                                                                                 e.CoreObject,
                                                                                 plcContentRelevantPlcComparer: null).OnlineCompareState);
                        }
                    }
                }
            }
            else
            {
                string existingUnitsName = e.CoreObject?.GetName();
                if (existingUnitsName != null)
                {
                    ISplSwUnit existingOnlineUnit = OnlineUnitManager?.FindUnit(existingUnitsName);

                    if (existingOnlineUnit != null)
                    {
                        // the unit exists online we need o set the compare state
                        if (e.CoreObject.IsDeleted)
                        {
                            AssignOnlineCompareState(existingOnlineUnit.CoreObject,
                                                     IecplCompareManager.Compare(existingOnlineUnit.CoreObject,
                                                                                 null,
                                                                                 plcContentRelevantPlcComparer: null).OnlineCompareState);
                        }
                        else
                        {
                            AssignOnlineCompareState(existingOnlineUnit.CoreObject,
                                                     IecplCompareManager.Compare(existingOnlineUnit.CoreObject,
                                                                                 e.CoreObject,
                                                                                 plcContentRelevantPlcComparer: null).OnlineCompareState);
                        }
                    }
                }
            }

            // The tag-table service is notified after every unit event, whichever branch ran.
            TagTableService?.NotifyOnlineContentUpdated(CoreObject);
        }
        #endregion internal helpers
    }
}
