// The members of an OMS+ type info are read as block interface members, as part 010 reads them.
using IMember = Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember;
namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model
{
    using System.Collections.Generic;
    using System.Linq;
    using Automation.OMSPlus.Managed;
    using PlcContentInfo;

    /// <summary>
    /// Keeps only the client session, so it offers none of the tag table, document or program unit
    /// caches that OnlineModelV3 adds.
    /// </summary>
    internal class OnlineModelV1 : OnlineModel
    {
        public OnlineModelV1(ClientSession clientSession)
        {
            this.m_ClientSession = clientSession;
        }
    }

    /// <summary>
    /// Reads types through the client session and hands all tag table, document and program unit
    /// lookups to an OnlineModelPlcContentAccess that receives this model as its IOnlineModel.
    /// </summary>
    internal class OnlineModelV3 : OnlineModel
    {
        private readonly OnlineModelPlcContentAccess m_PlcContentAccess;

        /// <summary>
        /// Must be set before the first cached lookup. Without a factory the content info stays
        /// null, and the tag table and document dictionaries are then built empty and kept empty.
        /// </summary>
        internal VelvoTroContentFactory ContentFactory
        {
            get => this.m_PlcContentAccess.ContentFactory;

            set => this.m_PlcContentAccess.ContentFactory = value;
        }

        internal Lang.ProgUnit.DOLInternal.ISplSwUnitPlcEntityAccess UnitPlcEntityAccess
        {
            get => this.m_PlcContentAccess.UnitPlcEntityAccess;

            set => this.m_PlcContentAccess.UnitPlcEntityAccess = value;
        }

        /// <summary>
        /// The configured type with this rid is reused only when it already has at least one
        /// member. Otherwise the type is explored on the PLC with the ConfiguredTypesTrimmerList,
        /// and null comes back if that fails.
        /// </summary>
        public override TypeInfo GetTypeInfoWithMembers(uint rid)
        {
            Object currentObject = null;
            if (this.ConfiguredTypes.ObjectGuarded.GetObjectFromID(rid, ref currentObject).Succeeded)
            {
                var typeInfo = new TypeInfo();
                typeInfo.SetObject(currentObject);
                if (typeInfo.GetMembers<IMember>().GetEnumerator().MoveNext())
                {
                    return typeInfo;
                }
            }

            var trimmerList = new ConfiguredTypesTrimmerList();
            return this.GetTypeInfo(rid, trimmerList);
        }

        /// <summary>
        /// Same two-step lookup as GetTypeInfoWithMembers, but the PLC is explored with the
        /// ConfiguredTypesTrimmerListWithName.
        /// </summary>
        public override TypeInfo GetTypeInfoWithMembersNames(uint rid)
        {
            Object currentObject = null;
            if (this.ConfiguredTypes.ObjectGuarded.GetObjectFromID(rid, ref currentObject).Succeeded)
            {
                var typeInfo = new TypeInfo();
                typeInfo.SetObject(currentObject);
                if (typeInfo.GetMembers<IMember>().Any())
                {
                    return typeInfo;
                }
            }

            var trimmerList = new ConfiguredTypesTrimmerListWithName();
            return this.GetTypeInfo(rid, trimmerList);
        }

        /// <summary>
        /// Explores from the rid with an empty Aid and the given trimmer ids, and
        /// maximumResultCount starts at -1. Only a successful call that yields exactly one object
        /// produces a TypeInfo; zero objects, several objects or an error give null.
        /// </summary>
        private TypeInfo GetTypeInfo(uint rid, System.Collections.Generic.List<uint> trimmerList)
        {
            var maximumResultCount = -1;
            Object[] objects = null;
            var error = this.ClientSession.Explore(new Rid(rid), new Aid(), true, null, trimmerList.ToArray(),
                ref objects, ref maximumResultCount);
            if (error.Succeeded && objects != null && objects.Length == 1)
            {
                var typeInfo = new TypeInfo();
                typeInfo.SetObject(objects[0]);
                return typeInfo;
            }

            return null;
        }

        public OnlineModelV3(ClientSession clientSession)
        {
            this.m_ClientSession = clientSession;
            // The content access is created after the session is stored and is handed this model,
            // which its ContentFactory later uses to create the PLC content.
            this.m_PlcContentAccess = new OnlineModelPlcContentAccess(this);
        }

        protected override System.Collections.Generic.IDictionary<PlcLanguages.Online.OnlineID, Loader.PlcContent.DOLInternal.VelvoTroTagTable>
            GetCachedTagTables()
        {
            return this.m_PlcContentAccess.GetCachedTagTables();
        }

        protected override System.Collections.Generic.IDictionary<PlcLanguages.Online.OnlineID, Loader.PlcContent.DOLInternal.VelvoTroDocument>
            GetCachedDocuments()
        {
            return this.m_PlcContentAccess.GetCachedDocuments();
        }

        /// <summary>
        /// Returns a new OnlineTagTable wrapper on each call, or null when the id is not in the
        /// cached tag tables.
        /// </summary>
        public override ITagTableDescription GetTagTableDescription(PlcLanguages.Online.OnlineID id)
        {
            return this.m_PlcContentAccess.GetTagTableDescription(id);
        }

        protected override System.Collections.Generic.IDictionary<PlcLanguages.Online.OnlineID, IProgramUnitDescription>
            GetCachedProgramUnits()
        {
            return this.m_PlcContentAccess.GetCachedProgramUnits();
        }

        public override IProgramUnitDescription GetProgramUnitDescription(PlcLanguages.Online.OnlineID id)
        {
            return this.m_PlcContentAccess.GetProgramUnitDescription(id);
        }
    }

    internal class OnlineTagTable : BaseTagTable
    {
        public OnlineTagTable(Loader.PlcContent.DOLInternal.VelvoTroTagTable tagTable)
            : base(tagTable)
        {
        }
    }

    /// <summary>
    /// The identity of a program unit is a UnitID built from its name. Both Equals implementations
    /// compare that id with the other description's Id, and a null other gives false.
    /// </summary>
    internal class ProgramUnitDescription : IProgramUnitDescription
    {
        private readonly string m_UnitName;
        private readonly PlcLanguages.Online.OnlineID m_OnlineId;

        public ProgramUnitDescription(string unitName)
        {
            // A null name throws before the id is built, so m_OnlineId is never created from null.
            this.m_UnitName = unitName ?? throw new System.ArgumentNullException("unitName");
            this.m_OnlineId = new PlcLanguages.Online.UnitID(unitName);
        }

        string IObjectDescription.Name
        {
            get => this.m_UnitName;
        }

        PlcLanguages.Online.OnlineID IObjectDescription.Id
        {
            get => this.m_OnlineId;
            set { }
        }

        bool System.IEquatable<IObjectDescription>.Equals(IObjectDescription other)
        {
            if (other == null)
            {
                return false;
            }

            return this.m_OnlineId == other.Id;
        }

        bool System.IEquatable<IProgramUnitDescription>.Equals(IProgramUnitDescription other)
        {
            if (other == null)
            {
                return false;
            }

            return this.m_OnlineId == other.Id;
        }
    }

    internal class OnlineProgramUnit : ProgramUnitDescription
    {
        public OnlineProgramUnit(string unitName)
            : base(unitName)
        {
        }
    }

    /// <summary>
    /// Describes a PLC program change by the RID of its object, stored as Id, and by the object's
    /// name.
    /// </summary>
    internal class OnlinePlcProgramChange : IObjectDescription
    {
        public PlcLanguages.Online.OnlineID Id { get; set; }

        public string Name { get; private set; }

        public OnlinePlcProgramChange(PlcLanguages.Online.OnlineRid rid, string name)
        {
            this.Id = rid;
            this.Name = name;
        }

        public bool Equals(IObjectDescription other)
        {
            if (other == null)
            {
                return false;
            }

            return this.Id == other.Id;
        }

        /// <summary>
        /// Accepts only a non-null object of class 8040 that is not in the Invalid state. Each
        /// failed check throws an ArgumentException, the null case as ArgumentNullException, and
        /// the object's RID is then cast to an OnlineRid.
        /// </summary>
        public static IObjectDescription Create(Object omsPlcProgramChange)
        {
            if (omsPlcProgramChange == null)
            {
                throw new System.ArgumentNullException("omsPlcProgramChange");
            }

            if (!omsPlcProgramChange.ClassObject.IsClass(8040u))
            {
                throw new System.ArgumentException("Invalid object type!", "omsPlcProgramChange");
            }

            if (omsPlcProgramChange.ObjectState == ObjectStateType.Invalid)
            {
                throw new System.ArgumentException("PlcProgramChange object is in invalid state",
                    "omsPlcProgramChange");
            }

            return new OnlinePlcProgramChange((PlcLanguages.Online.OnlineRid)omsPlcProgramChange.RID, omsPlcProgramChange.Name);
        }
    }

    /// <summary>
    /// Builds lazy caches of tag tables, documents and program units from the PLC content that
    /// ContentFactory creates for the owning model. Every entity is read from the instance at
    /// EntityInstanceRid.TargetId.
    /// </summary>
    internal class OnlineModelPlcContentAccess
    {
        /// <summary>
        /// Each of the three dictionaries stays null until its first Get call and is never rebuilt
        /// after that, even if the content info becomes available later.
        /// </summary>
        private IDictionary<PlcLanguages.Online.OnlineID, Loader.PlcContent.DOLInternal.VelvoTroTagTable> m_OnlineTagTables;

        private IDictionary<PlcLanguages.Online.OnlineID, Loader.PlcContent.DOLInternal.VelvoTroDocument> m_OnlineDocuments;

        private IDictionary<PlcLanguages.Online.OnlineID, IProgramUnitDescription> m_OnlineProgramUnits;

        private IOnlineModel m_OnlineModel;

        private Loader.PlcContent.DOLInternal.VelvoTroContentInfo m_OnlineContentInfo;

        public OnlineModelPlcContentAccess(IOnlineModel onlineModel)
        {
            this.m_OnlineModel = onlineModel;
        }

        public PlcContentInfo.VelvoTroContentFactory ContentFactory { get; set; }

        public Lang.ProgUnit.DOLInternal.ISplSwUnitPlcEntityAccess UnitPlcEntityAccess { get; set; }

        /// <summary>
        /// Each table is keyed by a TagTableID built from its name and its container's unit name.
        /// Dictionary.Add throws if two tables yield equal ids.
        /// </summary>
        public IDictionary<PlcLanguages.Online.OnlineID, Loader.PlcContent.DOLInternal.VelvoTroTagTable> GetCachedTagTables()
        {
            if (this.m_OnlineTagTables == null)
            {
                this.m_OnlineTagTables = new Dictionary<PlcLanguages.Online.OnlineID,
                    Loader.PlcContent.DOLInternal.VelvoTroTagTable>();

                var tagTables = this.PlcEntityAllTagTables?.AllTagTables;
                if (tagTables != null)
                {
                    foreach (var tagTable in tagTables)
                    {
                        var id = new PlcLanguages.Online.TagTableID(tagTable.Name,
                            tagTable.TagTablesContainer.UnitName);
                        this.m_OnlineTagTables.Add(id, tagTable);
                    }
                }
            }

            return this.m_OnlineTagTables;
        }

        public IDictionary<PlcLanguages.Online.OnlineID, Loader.PlcContent.DOLInternal.VelvoTroDocument>
            GetCachedDocuments()
        {
            if (m_OnlineDocuments != null)
            {
                return this.m_OnlineDocuments;
            }

            this.m_OnlineDocuments = new Dictionary<PlcLanguages.Online.OnlineID,
                Loader.PlcContent.DOLInternal.VelvoTroDocument>();

            // A missing content info or entity leaves the cached dictionary empty for good.
            // Otherwise each document is keyed by a DocumentID built from it, and Add throws on
            // equal ids.
            var documents = this.PlcEntityDocument?.Documents;
            if (documents == null)
            {
                return this.m_OnlineDocuments;
            }

            foreach (var document in documents)
            {
                var id = new Load.DOL.Online.Plus.DocumentID(document);
                this.m_OnlineDocuments.Add(id, document);
            }

            return this.m_OnlineDocuments;
        }

        public ITagTableDescription GetTagTableDescription(PlcLanguages.Online.OnlineID id)
        {
            // Goes through GetCachedTagTables so the cache is filled on first use; a missing key
            // leaves tagTable null.
            this.GetCachedTagTables().TryGetValue(id, out var tagTable);
            if (tagTable != null)
            {
                return new OnlineTagTable(tagTable);
            }

            return null;
        }

        public IDictionary<PlcLanguages.Online.OnlineID, IProgramUnitDescription> GetCachedProgramUnits()
        {
            if (this.m_OnlineProgramUnits == null)
            {
                this.m_OnlineProgramUnits = new Dictionary<PlcLanguages.Online.OnlineID, IProgramUnitDescription>();
                // Each unit is keyed by its UnitID. The names come from a HashSet, so duplicate
                // names do not reach Add.
                foreach (var programUnit in this.OnlineProgramUnitDescriptions)
                {
                    this.m_OnlineProgramUnits.Add(programUnit.Id, programUnit);
                }
            }

            return this.m_OnlineProgramUnits;
        }

        public IProgramUnitDescription GetProgramUnitDescription(PlcLanguages.Online.OnlineID id)
        {
            this.GetCachedProgramUnits().TryGetValue(id, out var programUnit);
            return programUnit;
        }

        /// <summary>
        /// The content info stays null, and is tried again on each access, until ContentFactory is
        /// set. After that it is created once and reused.
        /// </summary>
        private Loader.PlcContent.DOLInternal.VelvoTroContentInfo OnlineContentInfo
        {
            get
            {
                if (this.m_OnlineContentInfo == null && this.ContentFactory != null)
                {
                    this.m_OnlineContentInfo = this.ContentFactory.CreatePlcContent(this.m_OnlineModel);
                }

                return this.m_OnlineContentInfo;
            }
        }

        private PlcContentInfo.VelvoTroEntityAllTagTables PlcEntityAllTagTables
        {
            get
            {
                // Returns null when either the content info or the target entity is missing, which
                // the tag table cache then treats as no tables.
                var entity =
                    this.OnlineContentInfo?.GetEntity((Loader.PlcContent.DOLExternal.EntityInstanceId) Loader
                        .PlcContent.DOLExternal.EntityInstanceRid.TargetId);
                if (entity == null)
                {
                    return null;
                }

                return PlcContentFactory.GetEntityProvider<PlcContentInfo.VelvoTroEntityAllTagTables>(entity);
            }
        }

        private PlcContentInfo.PlcEntityDocuments PlcEntityDocument
        {
            get
            {
                var entity =
                    this.OnlineContentInfo?.GetEntity((Loader.PlcContent.DOLExternal.EntityInstanceId) Loader
                        .PlcContent.DOLExternal.EntityInstanceRid.TargetId);
                if (entity == null)
                {
                    return null;
                }

                return PlcContentFactory.GetEntityProvider<PlcContentInfo.PlcEntityDocuments>(entity);
            }
        }

        private IList<IProgramUnitDescription> OnlineProgramUnitDescriptions
        {
            get
            {
                var programUnits = new List<IProgramUnitDescription>();

                // The set starts empty, so without a target entity or a UnitPlcEntityAccess the
                // result is an empty list. When both exist, the out parameter replaces the set.
                var programUnitNames = new HashSet<string>();
                var entity = this.OnlineContentInfo?.GetEntity((Loader.PlcContent.DOLExternal.EntityInstanceId) Loader
                    .PlcContent.DOLExternal.EntityInstanceRid.TargetId);
                if (entity != null && this.UnitPlcEntityAccess != null)
                {
                    this.UnitPlcEntityAccess.GetUnitNamesFromEntity(entity, out programUnitNames);
                }

                foreach (var programUnitName in programUnitNames)
                {
                    // Null or empty names are skipped, so "" yields no unit and the
                    // ProgramUnitDescription constructor never sees null.
                    if (!string.IsNullOrEmpty(programUnitName))
                    {
                        programUnits.Add(new OnlineProgramUnit(programUnitName));
                    }
                }

                return programUnits;
            }
        }
    }
}
