/*
 * Builds an in-memory index of one offline PLC target for download. The constructor stores the
 * target and services and at once runs InitModel, which queries the target for blocks, type blocks
 * and OB events, fills the rid, name and description dictionaries, and then loads tag tables,
 * program units and documents from the lazily created plus content. The Get methods only read
 * these dictionaries and return null when an id has the wrong kind or has no entry. The outcome of
 * loading is reported only through ActualModelStatus, and Dispose empties the main lookups and
 * resets that status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.PlcLanguages.Applications.DomainServicesPlus;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.Lang.DOL.CrossReference;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.OOP;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Group.DOL.Interface;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.PlcLanguages.Context.LifetimeUncontrolled;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model
{
    internal sealed class OfflineModel : IOfflineModel, IDisposable
    {
        private ICoreObject m_Target;

        public ICoreObject Target { get { return m_Target; } }

        /// <summary>
        /// Maps a rid to its core object for both blocks and events; OnlineRid values are stored as
        /// uint keys through their conversion.
        /// </summary>
        private readonly PEDictionary<uint, ICoreObject> m_RidCache;
        /// <summary>
        /// Holds block names only; event names go to m_EventNameCache, so GetOfflineObject(string)
        /// never finds an event.
        /// </summary>
        private readonly PEDictionary<string, ICoreObject> m_NameCache;
        private readonly PEDictionary<string, ICoreObject> m_EventNameCache;
        /// <summary>
        /// Keyed by block rid and holding the same blocks as the block part of m_RidCache.
        /// </summary>
        private readonly PEDictionary<uint, IBlockDescription> m_AllBlocks;
        /// <summary>
        /// Keyed by event name, not by rid, so GetEventDescription has to go from rid to core
        /// object to name.
        /// </summary>
        private readonly PEDictionary<string, IObjectDescription> m_AllEvents;
        private readonly PEDictionary<OnlineID, VelvoTroDocument> m_AllDocuments;
        private ModelStatus m_ModelStatus;
        /// <summary>
        /// Set when the block query returns a data block of subtype DB.CPU; such blocks are not
        /// added to any dictionary.
        /// </summary>
        private bool m_HasCPUDB;
        public ModelStatus ActualModelStatus { get { return m_ModelStatus; } }
        public bool HasCPUDB { get { return m_HasCPUDB; } }

        private readonly IRidService m_RidService;
        public IRidService RidService { get { return m_RidService; } }

        // Plus
        private readonly VelvoTroContentFactory m_ContentFactory;
        /// <summary>
        /// Stays null when the plus content has no tag table entity, and GetTagTableDescription
        /// then returns null for every id.
        /// </summary>
        public IDictionary<OnlineID, VelvoTroTagTable> OfflineTagTables { get; private set; }
        public IDictionary<OnlineID, VelvoTroDocument> OfflineDocuments
        {
            get { return m_AllDocuments; }
        }
        public IContextCache ModelInfo { get; }
        /// <summary>
        /// Null when no unit entity access was supplied; the public setter lets callers replace the
        /// loaded units.
        /// </summary>
        public IDictionary<OnlineID, IProgramUnitDescription> OfflineProgramUnits { get; set; }
        private readonly ISplSwUnitPlcEntityAccess m_UnitEntityAccess;
        /// <summary>
        /// Created on first use by OfflineContentInfo and shared by the tag table, document and
        /// program unit loaders.
        /// </summary>
        private VelvoTroContentInfo m_OfflineContentInfo;

        /// <summary>
        /// Takes the offline target from the load connection and asks the core extension facade for
        /// the unit entity access of that same target.
        /// </summary>
        internal OfflineModel(IPlusLoadContext loadContext) : this(
            loadContext.LoadConnection.OfflineTarget,
            loadContext.RidService,
            loadContext.PlcContentFactory,
            loadContext.CoreExtensionFacade.GetUnitService<ISplSwUnitPlcEntityAccess>(loadContext.LoadConnection.OfflineTarget))
        {
        }

        internal OfflineModel(ICoreObject offlineTarget, IRidService ridService, VelvoTroContentFactory plcContentFactory, ISplSwUnitPlcEntityAccess unitEntityAccess)
        {
            m_Target = offlineTarget;

            m_RidCache = new PEDictionary<uint, ICoreObject>();
            m_NameCache = new PEDictionary<string, ICoreObject>();
            m_EventNameCache = new PEDictionary<string, ICoreObject>();
            m_AllBlocks = new PEDictionary<uint, IBlockDescription>();
            m_AllEvents = new PEDictionary<string, IObjectDescription>();
            m_AllDocuments = new PEDictionary<OnlineID, VelvoTroDocument>();
            m_RidService = ridService;

            // Plus init
            m_ContentFactory = plcContentFactory;
            m_UnitEntityAccess = unitEntityAccess;
            ModelInfo = new ContextCacheImpl();

            // Loading runs here, so all lookups are ready once construction returns; its boolean
            // result is dropped and only ActualModelStatus tells whether the index is complete.
            InitModel();
        }

        /// <summary>
        /// Afterwards lookups by rid or block name, GetAllBlocks, GetAllEvents and
        /// GetAllCoreObjects yield nothing, and ActualModelStatus reads NotInitialized.
        /// </summary>
        void IDisposable.Dispose()
        {
            m_Target = null;
            m_AllBlocks.Clear();
            m_AllEvents.Clear();
            m_RidCache.Clear();
            m_NameCache.Clear();

            m_ModelStatus = ModelStatus.NotInitialized;

            GC.SuppressFinalize(this);
        }

        public ICoreObject GetOfflineObject(OnlineID id)
        {
            // Only OnlineRid ids can be resolved here; document or tag table ids return null.
            OnlineRid rid = id as OnlineRid;

            if (rid == null)
            {
                return null;
            }

            ICoreObject swObject;
            m_RidCache.TryGetValue(rid, out swObject);
            return swObject;
        }

        public ICoreObject GetOfflineObject(string name)
        {
            ICoreObject swObject;
            m_NameCache.TryGetValue(name, out swObject);
            return swObject;
        }

        public ICoreObject GetOfflineEvent(string name)
        {
            // Null names are answered with null before the dictionary is asked.
            if (name == null)
            {
                return null;
            }
            ICoreObject swObject;
            m_EventNameCache.TryGetValue(name, out swObject);
            return swObject;
        }

        public IBlockDescription GetBlockDescription(OnlineID id)
        {
            OnlineRid rid = id as OnlineRid;

            if (rid == null)
            {
                return null;
            }
            IBlockDescription block;
            m_AllBlocks.TryGetValue(rid, out block);
            return block;
        }

        public VelvoTroDocument GetDocument(OnlineID id)
        {
            // Only DocumentID ids are looked up; any other id, or an unknown document, returns
            // null.
            DocumentID documentId = id as DocumentID;

            if (documentId != null && m_AllDocuments.TryGetValue(documentId, out var result))
            {
                return result;
            }

            return null;
        }

        public ITagTableDescription GetTagTableDescription(OnlineID id)
        {
            VelvoTroTagTable value = null;
            // The null-conditional call skips the lookup while no tag tables were loaded, leaving
            // value null.
            OfflineTagTables?.TryGetValue(id, out value);
            if (value == null)
            {
                return null;
            }
            // A new wrapper is built on every successful call, so two calls for the same id return
            // different objects.
            return new OfflineTagTable(value);
        }

        public IProgramUnitDescription GetProgramUnitDescription(OnlineID id)
        {
            IProgramUnitDescription value = null;
            // Returns null both when the id is unknown and when program units were never loaded.
            OfflineProgramUnits?.TryGetValue(id, out value);
            return value;
        }

        public IObjectDescription GetEventDescription(OnlineID id)
        {
            OnlineRid rid = id as OnlineRid;

            if (rid == null)
            {
                return null;
            }
            // Events share m_RidCache with blocks, so the rid is first turned back into its core
            // object.
            ICoreObject swObject = GetOfflineObject(rid);
            if (swObject == null)
            {
                return null;
            }
            // The name is recomputed by the same EventNameService that OfflineEvent uses for its
            // Name, which is the key m_AllEvents was filled with.
            string name = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.EventNameService.GetEventName(swObject);
            IObjectDescription evt;
            m_AllEvents.TryGetValue(name, out evt);
            return evt;
        }

        public IEnumerable<IObjectDescription> GetModelEntities()
        {
            // Union yields blocks first, then events, dropping items its default equality comparer
            // treats as equal.
            return GetAllBlocks().Union(GetAllEvents());
        }

        public IEnumerable<IBlockDescription> GetAllBlocks()
        {
            return m_AllBlocks.Values;
        }

        public IEnumerable<IObjectDescription> GetAllEvents()
        {
            return m_AllEvents.Values;
        }

        public IEnumerable<ICoreObject> GetAllCoreObjects()
        {
            return m_RidCache.Values;
        }

        public IEnumerable<VelvoTroDocument> GetAllDocuments()
        {
            return m_AllDocuments.Values;
        }

        private bool InitModel()
        {
            // Without a target nothing is loaded and the status keeps its current value.
            if (m_Target == null)
            {
                return false;
            }

            // Blocks
            string oqlBlocks = "USING Siemens.Automation.ObjectFrame USING Siemens.Automation.DomainModel " +
                               "USING Siemens.Simatic.Lang.Model.Blocks USING Siemens.Simatic.Lang.Model.OOP " +
                               "USING Siemens.Simatic.Lang.Model.Idents " +
                               "SELECT block.OBJECTS " +
                               "FROM OBJECTS(" + m_Target.GetObjectType().FullName + ") ta, " +
                               "ta->SWObjectsBelongingToMe<CodeBlockData, DataBlockData, ClassData> block " +
                               "WHERE block.IGeneralBlockSourceData.BlockType = Enum(BlockType.OB) " +
                               "OR block.IGeneralBlockSourceData.BlockType = Enum(BlockType.FB) " +
                               "OR block.IGeneralBlockSourceData.BlockType = Enum(BlockType.FC) " +
                               "OR block.IGeneralBlockSourceData.BlockType = Enum(BlockType.DB) " +
                               "OR block.IGeneralBlockSourceData.BlockType = Enum(BlockType.CB) " +
                               "OR block.IGeneralBlockSourceData.BlockType = Enum(BlockType.MTH) " +
                               "OR block.IGeneralBlockSourceData.BlockType = Enum(BlockType.SFB) " +
                               "OR block.IGeneralBlockSourceData.BlockType = Enum(BlockType.SFC) " +
                               "OR block.IGeneralBlockSourceData.BlockType = Enum(BlockType.SDB)";
            // The query selects code blocks, data blocks and classes belonging to the target whose
            // block type is one of the nine listed; the target's runtime type name is spliced into
            // the FROM clause.
            foreach (var obj in m_Target.RunQuery(oqlBlocks))
            {
                IBlockDescription block = new OfflineBlock(obj, m_RidService);
                // Blocks whose rid equals rid 0 are left out of every dictionary.
                if (block.Id == (OnlineRid)0)
                {
                    continue;
                }

                ICoreAttributes attrs = obj.GetCoreAttributes();
                // A DB.CPU block only sets HasCPUDB and is not indexed, so it can't be found by
                // rid or name.
                if (attrs.Subtype == "DB.CPU")
                {
                    m_HasCPUDB = true;
                    continue;
                }

                // A repeated rid or name ends loading with DuplicateBlocks; entries added so far
                // stay, and events, tag tables, program units and documents are not loaded. For
                // example, two blocks both named Main stop the loop at the second one.
                if (m_RidCache.ContainsKey((OnlineRid)block.Id) ||
                    m_AllBlocks.ContainsKey((OnlineRid)block.Id) ||
                    m_NameCache.ContainsKey(block.Name))
                {
                    // Duplicates in salve
                    m_ModelStatus = ModelStatus.DuplicateBlocks;
                    return false;
                }
                // The three dictionaries are written together, which keeps m_RidCache, m_NameCache
                // and m_AllBlocks in step for blocks.
                m_RidCache.Add((OnlineRid)block.Id, obj);
                m_NameCache.Add(block.Name, obj);
                m_AllBlocks.Add((OnlineRid)block.Id, block);
            }

            // New generic name models for UDT and FBTemplates as well as UDTs with new names
            // Query to get UDT data
            foreach (ICoreObject core in m_Target.QueryBlocks("UserTypeData", "FunctionBlockTemplateData", "SystemDatatypeData"))
            {
                IBlockDescription block = new OfflineBlock(core, m_RidService);
                if (block.Id == (OnlineRid)0)
                {
                    continue;
                }

                if (m_RidCache.ContainsKey((OnlineRid)block.Id) ||
                    m_AllBlocks.ContainsKey((OnlineRid)block.Id) ||
                    m_NameCache.ContainsKey(block.Name))
                {
                    // Duplicates in salve
                    m_ModelStatus = ModelStatus.DuplicateBlocks;
                    return false;
                }
                m_RidCache.Add((OnlineRid)block.Id, core);
                m_NameCache.Add(block.Name, core);
                m_AllBlocks.Add((OnlineRid)block.Id, block);
            }

            // Events
            string oqlEvents = "USING Siemens.Automation.ObjectFrame USING Siemens.Automation.DomainModel " +
                               "USING Siemens.Simatic.Lang.Model.Blocks " +
                               "USING Siemens.Simatic.Lang.Model.Idents " +
                               "SELECT event.OBJECTS " +
                               "FROM OBJECTS(" + m_Target.GetObjectType().FullName + ") ta, " +
                               "ta->SWObjectsBelongingToMe<CodeBlockData> block, " +
                               "block->ControllerEventHandlerData.HandledEvent event " +
                               "WHERE block.ILoadObject.LoadType = 'PLUSBLOCK' " +
                               "AND block.IGeneralBlockSourceData.BlockType = Enum(BlockType.OB) " +
                               "AND ISTYPEOF(event, OrganizationBlockEventData, true)";
            // Only events handled by OBs whose load type is PLUSBLOCK are selected; unlike blocks
            // they skip the rid-zero and duplicate checks, and each event's rid goes into the same
            // m_RidCache as the blocks.
            foreach (var objEvt in m_Target.RunQuery(oqlEvents))
            {
                IObjectDescription evt = new OfflineEvent(objEvt);
                m_RidCache.Add((OnlineRid)evt.Id, objEvt);
                m_EventNameCache.Add(evt.Name, objEvt);
                m_AllEvents.Add(evt.Name, evt);
            }

            // The status becomes Initialized before the plus content is read, so a target without
            // tag tables, units or documents still counts as initialized.
            m_ModelStatus = ModelStatus.Initialized;

            // Reading this property is what first creates the plus content through
            // OfflineContentInfo.
            VelvoTroEntityAllTagTables entityAllTagTables = OfflineTagTableEntities;
            if (entityAllTagTables != null)
            {
                // TagTables
                OfflineTagTables = new Dictionary<OnlineID, VelvoTroTagTable>();
                foreach (VelvoTroTagTable item in entityAllTagTables.AllTagTables)
                {
                    // Keys combine the table name with its container's unit name, so equal table
                    // names in different units stay apart.
                    OnlineID id = new TagTableID(item.Name, item.TagTablesContainer.UnitName);
                    OfflineTagTables.Add(id, item);
                }
            }

            // Null only when no unit entity access exists; OfflineProgramUnits then keeps its
            // earlier value, which is null right after construction.
            IList<IProgramUnitDescription> unitDescription = OfflineProgramUnitDescriptions;
            if (unitDescription != null)
            {
                // Program Units
                OfflineProgramUnits = new Dictionary<OnlineID, IProgramUnitDescription>();
                foreach (IProgramUnitDescription item in unitDescription)
                {
                    OfflineProgramUnits.Add(item.Id, item);
                }
            }

            PlcEntityDocuments documents = PlcEntityDocument;
            // Fill Document DB
            if (documents != null)
            {
                foreach (VelvoTroDocument doc in documents.Documents)
                {
                    // Each document is keyed by a DocumentID built from the document itself, the
                    // key type GetDocument expects.
                    DocumentID id = new DocumentID(doc);
                    m_AllDocuments.Add(id, doc);
                }
            }

            return true;
        }

        #region Plus

        private VelvoTroContentInfo OfflineContentInfo
        {
            get
            {
                // The ?? keeps the first non-null content; with no factory, or when the factory
                // returns null, creation is tried again on the next access.
                return m_OfflineContentInfo ?? (m_OfflineContentInfo = m_ContentFactory?.CreatePlcContent(this));
            }
        }

        private VelvoTroEntityAllTagTables OfflineTagTableEntities
        {
            get
            {
                // Tag tables come from the provider attached to the target's root entity; no
                // content or no root entity gives null.
                var rootEntity = OfflineContentInfo?.GetEntity(EntityInstanceRid.TargetId);

                if (rootEntity == null)
                {
                    return null;
                }

                return PlcContentFactory.GetEntityProvider<VelvoTroEntityAllTagTables>(rootEntity);
            }
        }

        private PlcEntityDocuments PlcEntityDocument
        {
            get
            {
                // Uses the same root entity lookup as the tag tables, so both read the one cached
                // content.
                var rootEntity = OfflineContentInfo?.GetEntity(EntityInstanceRid.TargetId);

                if (rootEntity == null)
                {
                    return null;
                }

                return PlcContentFactory.GetEntityProvider<PlcEntityDocuments>(rootEntity);
            }
        }

        private IList<IProgramUnitDescription> OfflineProgramUnitDescriptions
        {
            get
            {
                List<IProgramUnitDescription> result = new List<IProgramUnitDescription>();

                // Without unit entity access the property returns null, which InitModel takes as
                // no program units.
                if (m_UnitEntityAccess == null)
                {
                    return null;
                }

                // RootEntity needed
                HashSet<string> unitNames = new HashSet<string>();

                // If the root entity is missing, unitNames stays the empty set, so the result is
                // an empty list rather than null.
                VelvoTroEntityInfo containingEntityInfo = OfflineContentInfo?.GetEntity(EntityInstanceRid.TargetId);

                if (containingEntityInfo != null)
                {
                    // The out parameter replaces the empty set with the names the service finds
                    // for the entity.
                    m_UnitEntityAccess.GetUnitNamesFromEntity(containingEntityInfo, out unitNames);
                }

                foreach (string name in unitNames)
                {
                    // Null or empty names are skipped, so every OfflineProgramUnit gets a
                    // non-empty name.
                    if (string.IsNullOrEmpty(name))
                    {
                        continue;
                    }

                    result.Add(new OfflineProgramUnit(name));
                }

                return result;
            }
        }

        #endregion //Plus
    }
}
