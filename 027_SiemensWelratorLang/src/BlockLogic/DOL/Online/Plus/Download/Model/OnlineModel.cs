/*
 * Builds an in-memory picture of a device's program from OMS Plus objects: blocks, constants,
 * events, the program-change object, work-memory sizes and configured-type ids. OnlineBlock and
 * OnlineEvent each copy name, rid and, for blocks, type and number from one device object when
 * they are built. OnlineModel holds guarded handles to the program and configured-types objects.
 * PopulateRids walks their children into dictionaries and lists, and the lookup methods then read
 * only those caches. Subclasses supply tag tables, program units and documents through the virtual
 * GetCached methods, which InitModel calls at its end. Connection loss releases the guards, and
 * Dispose releases, disposes and drops them.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Online;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model
{
    /// <summary>
    /// Holds values copied once in the constructor or Clone and never refreshed from the device.
    /// Both Equals overloads compare ids only, so two blocks with the same rid are equal whatever
    /// their name, type or number.
    /// </summary>
    internal class OnlineBlock : IBlockDescription, ICloneable
    {
        #region Private Fields

        private string                m_Name;
        private BlockClass            m_Type;
        private uint                  m_Number;
        private OnlineRid             m_Rid;

        #endregion


        public OnlineBlock()
        {
        }
        public OnlineBlock(Siemens.Automation.OMSPlus.Managed.Object block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }
            // For a deleted object every field keeps its default, so Name is null, Number is 0 and
            // Id is null.
            if (block.ObjectState == ObjectStateType.kObjectStateNone)
            {
                return;
            }

            m_Name = block.Name;
            // A block of class 2538 takes its number from the 16-bit variable 2521. If either read
            // fails, the constructor returns with m_Type and m_Rid still unset.
            if (block.ClassObject.IsClass(2538u))
            {
                Siemens.Automation.OMSPlus.Managed.Value val = new Siemens.Automation.OMSPlus.Managed.Value();
                Siemens.Automation.OMSPlus.Managed.Error error = block.GetVariable(new Siemens.Automation.OMSPlus.Managed.Aid(2521u), val);
                if (error.Failed)
                {
                    return;
                }

                ushort value = 0;
                error = val.GetValue(ref value);
                val.Dispose();
                if (error.Failed)
                {
                    return;
                }

                m_Number = value;
            }

            if (block.ClassObject.IsClass(3932u))
            {
                // Keeps the low 16 bits of the rid, e.g. rid 0x00012345 gives number 0x2345 =
                // 9029. For an object that also matched class 2538, this replaces the number read
                // above.
                m_Number = block.RID.RID & 0xFFFF;
            }

            // The first class that matches in this order decides the type, so an object belonging
            // to several of these classes gets the earliest one. An object matching none is
            // BT_UNKNOWN.
            if (block.ClassObject.IsClass(2610u))
            {
                m_Type = BlockClass.BT_DB;
            }
            else if (block.ClassObject.IsClass(2574u))
            {
                m_Type = BlockClass.BT_FB;
            }
            else if (block.ClassObject.IsClass(2579u))
            {
                m_Type = BlockClass.BT_OB;
            }
            else if (block.ClassObject.IsClass(2578u))
            {
                m_Type = BlockClass.BT_FC;
            }
            else if (block.ClassObject.IsClass(2574u))
            {
                m_Type = BlockClass.BT_FB;
            }
            else if (block.ClassObject.IsClass(3932u))
            {
                m_Type = BlockClass.BT_BRIVOBEX;
            }
            else if (block.ClassObject.IsClass(3933u))
            {
                m_Type = BlockClass.BT_SCLJ;
            }
            else
            {
                m_Type = BlockClass.BT_UNKNOWN;
            }
            // The rid is stored last, so every early return above leaves Id null.
            m_Rid = (OnlineRid)block.RID;
        }

        #region IObjectDescription

        string IObjectDescription.Name
        {
            get { return m_Name; }
        }

        OnlineID IObjectDescription.Id
        {
            get { return m_Rid; }
            set { /*intentionally ignored*/}
        }

        #endregion

        #region IBlockDescription

        BlockClass IBlockDescription.Type
        {
            get { return m_Type; }
        }

        uint IBlockDescription.Number
        {
            get { return m_Number; }
        }

        #endregion

        #region Equatable

        bool IEquatable<IObjectDescription>.Equals(IObjectDescription other)
        {
            // Only the ids take part; the other description's name and type are ignored.
            return ((OnlineID)m_Rid == other.Id);
        }

        bool IEquatable<IBlockDescription>.Equals(IBlockDescription other)
        {
            return ((OnlineID)m_Rid == other.Id);
        }

        #endregion

        #region ICloneable

        object ICloneable.Clone()
        {
            // Copies all four fields. The rid reference is shared with the original, not copied.
            OnlineBlock newObj = new OnlineBlock();
            newObj.m_Name = m_Name;
            newObj.m_Number = m_Number;
            newObj.m_Rid = m_Rid;
            newObj.m_Type = m_Type;
            return newObj;
        }

        #endregion
    }

    /// <summary>
    /// Copies an event object's name and rid. Unlike OnlineBlock, its Id can be reassigned, and
    /// equality goes by name.
    /// </summary>
    internal class OnlineEvent : IObjectDescription
    {
        #region Private fields

        private string            m_Name;
        private OnlineID          m_Rid;

        #endregion

        public OnlineEvent(Automation.OMSPlus.Managed.Object eventObject)
        {
            if (eventObject == null)
            {
                throw new ArgumentNullException("eventObject");
            }

            if (eventObject.ObjectState == Automation.OMSPlus.Managed.ObjectStateType.kObjectStateNone)
            {
                //eventObject may be deleted
                return;
            }

            m_Name = eventObject.Name;
            m_Rid = (OnlineRid)eventObject.RID;
        }

        #region IObjectDescription

        string IObjectDescription.Name
        {
            get { return m_Name; }
        }

        OnlineID IObjectDescription.Id
        {
            get { return m_Rid; }
            set { m_Rid = value; }
        }

        #endregion

        #region Equatable

        /// <summary>
        /// A null argument throws instead of returning false. Two events with different rids but
        /// the same name are equal.
        /// </summary>
        bool IEquatable<IObjectDescription>.Equals(IObjectDescription other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            return m_Name == other.Name;
        }
        #endregion
    }

    /// <summary>
    /// Call PopulateRids once after PLCProgram and ConfiguredTypes hold live objects. The block,
    /// constant, event and work-memory getters return only what that call collected, and the
    /// dictionaries are never cleared.
    /// </summary>
    internal abstract class OnlineModel : IOnlineModel, IPlusCheckBeforeDownloadConnectionLossHandler
    {
        #region internal Fields
        internal Siemens.Automation.OMSPlus.Managed.ClientSession m_ClientSession;
        internal Siemens.Automation.OMSPlus.Managed.GuardedObject m_ConfiguredTypes;
        internal Siemens.Automation.OMSPlus.Managed.GuardedObject m_PLCProgram;

        /// <summary>
        /// Keyed by the device rid and filled by InitModel from the program's children of class
        /// 2547 that are not native-fixed.
        /// </summary>
        internal Dictionary<OnlineRid, IBlockDescription> m_AllBlocks;
        /// <summary>
        /// Keyed by event name. InitModel stops with an error on the first duplicate name, so each
        /// key is unique.
        /// </summary>
        internal Dictionary<string, IObjectDescription> m_AllEvents;

        internal Dictionary<OnlineRid, IBlockDescription> m_Constants;
        internal IObjectDescription m_plcProgramChange;

        internal List<OnlineRid> m_BlockRids = new List<OnlineRid>();
        internal List<string> m_EventNames = new List<string>();
        internal List<OnlineRid> m_ConfiguredTypeRids = new List<OnlineRid>();

        /// <summary>
        /// Each is filled only for blocks whose size read succeeded, split by class (2592 for code,
        /// 2574 for data). One rid can appear in both, or in neither.
        /// </summary>
        internal Dictionary<OnlineRid, WorkMemorySize> m_WMSizesCode;
        internal Dictionary<OnlineRid, WorkMemorySize> m_WMSizesData;
        #endregion

        #region Public Properties
        /// <summary>
        /// Each read calls the virtual getter again. In this base class that means a new empty
        /// dictionary every time.
        /// </summary>
        public IDictionary<OnlineID, VelvoTroTagTable> OnlineTagTables => GetCachedTagTables();
        public IDictionary<OnlineID, IProgramUnitDescription> OnlineProgramUnits => GetCachedProgramUnits();      
        public VelvoTroContentInfo PlcContent { get; internal set; }
        /// <summary>
        /// Only ids that are DocumentIDs can match; any other id, or one missing from
        /// OnlineDocuments, gives null. OnlineDocuments is assigned at the end of InitModel.
        /// </summary>
        public VelvoTroDocument GetDocument(OnlineID id)
        {
            DocumentID documentId = id as DocumentID;
            return documentId != null && OnlineDocuments.TryGetValue(documentId, out VelvoTroDocument icompileunit) ? icompileunit : null;
        }
        public IDictionary<OnlineID, VelvoTroDocument> OnlineDocuments { get; internal set; }
        public int AomVersion { get; set; }
        public Siemens.Automation.OMSPlus.Managed.GuardedObject PLCProgram
        {
            get { return m_PLCProgram; }
            // The previous handle's guard is released and the handle disposed before the new one
            // is stored. The constructor's empty handles are therefore disposed on the first
            // assignment.
            set
            {
                if (m_PLCProgram != null)
                {
                    m_PLCProgram.ReleaseGuard();
                    m_PLCProgram.Dispose();
                }
                m_PLCProgram = value;
            }
        }

        public Siemens.Automation.OMSPlus.Managed.GuardedObject ConfiguredTypes
        {
            get { return m_ConfiguredTypes; }
            set
            {
                if (m_ConfiguredTypes != null)
                {
                    m_ConfiguredTypes.ReleaseGuard();
                    m_ConfiguredTypes.Dispose();
                }
                m_ConfiguredTypes = value;
            }
        }

        public Siemens.Automation.OMSPlus.Managed.ClientSession ClientSession
        {
            get { return m_ClientSession; }
        }

        public Dictionary<OnlineRid, WorkMemorySize> WMSizesCode
        {
            get
            {
                return m_WMSizesCode;
            }
        }

        public Dictionary<OnlineRid, WorkMemorySize> WMSizesData
        {
            get
            {
                return m_WMSizesData;
            }
        }

        #endregion Public Properties

        #region Protected CTor/DTor

        /// <summary>
        /// Starts with empty guarded handles and empty caches. Until a live object is assigned to
        /// PLCProgram, PopulateRids skips the program walk.
        /// </summary>
        internal OnlineModel()
        {
            m_ConfiguredTypes = new Siemens.Automation.OMSPlus.Managed.GuardedObject();
            m_PLCProgram = new Siemens.Automation.OMSPlus.Managed.GuardedObject();

            m_AllBlocks = new Dictionary<OnlineRid, IBlockDescription>();
            m_AllEvents = new Dictionary<string, IObjectDescription>();

            m_Constants = new Dictionary<OnlineRid, IBlockDescription>();
            m_plcProgramChange = null;
            m_WMSizesCode = new Dictionary<OnlineRid, WorkMemorySize>();
            m_WMSizesData = new Dictionary<OnlineRid, WorkMemorySize>();
        }

        /// <summary>
        /// Sets only the session. The guarded handles and caches stay null, so PopulateRids skips
        /// both walks, and the block, event and constant getters need those dictionaries.
        /// </summary>
        internal OnlineModel(Siemens.Automation.OMSPlus.Managed.ClientSession clientSession)
        {
            m_ClientSession = clientSession;
        }
        #endregion Protected CTor/DTor

        #region IOnlineModel
        /// <summary>
        /// Returns null for an id that is not an OnlineRid, for a missing or deleted session, for a
        /// missing proxy root, or when the proxy lookup of the rid as a uint fails.
        /// </summary>
        public Automation.OMSPlus.Managed.Object GetOnlineObject(OnlineID id)
        {
            OnlineRid rid = id as OnlineRid;
            if (rid == null)
            {
                return null;
            }

            Automation.OMSPlus.Managed.Object obj = null;
            if (rid == null || ClientSession == null || ClientSession.ObjectState == Automation.OMSPlus.Managed.ObjectStateType.kObjectStateNone || ClientSession.ProxyObjectRoot == null)
            {
                return obj;
            }

            obj = new Automation.OMSPlus.Managed.Object();
            if (ClientSession.ProxyObjectRoot.GetObjectFromID((uint)rid, ref obj).Failed)
            {
                return null;
            }
            return obj;
        }

        /// <summary>
        /// Only OnlineRid ids that InitModel stored are found; any other id gives null instead of
        /// throwing.
        /// </summary>
        public IBlockDescription GetBlockDescription(OnlineID id)
        {
            OnlineRid rid = id as OnlineRid;
            if (rid == null)
            {
                return null;
            }

            if (!m_AllBlocks.ContainsKey(rid))
            {
                return null;
            }
            return m_AllBlocks[rid];
        }

        public IEnumerable<IBlockDescription> GetAllBlocks()
        {
            return m_AllBlocks.Values;
        }

        public IEnumerable<IObjectDescription> GetAllEvents()
        {
            return m_AllEvents.Values;
        }

        public IEnumerable<IBlockDescription> GetAllConstants()
        {
            return m_Constants.Values;
        } 

        public IObjectDescription GetPlcProgramChange()
        {
            return m_plcProgramChange;
        }

        /// <summary>
        /// Builds a new list on every call from the live children of the configured-types object.
        /// It returns an empty list when the session or object is missing or deleted, or when the
        /// iterator cannot start.
        /// </summary>
        public IEnumerable<OnlineRid> GetAllConfiguredTypes()
        {
            List<OnlineRid> configTypeRidList = new List<OnlineRid>();

            if (m_ClientSession == null
                || m_ConfiguredTypes == null
                || m_ConfiguredTypes.ObjectGuarded == null
                || m_ConfiguredTypes.ObjectGuarded.ObjectState == Automation.OMSPlus.Managed.ObjectStateType.kObjectStateNone)
            {
                return configTypeRidList;
            }

            Automation.OMSPlus.Managed.Iterator configTypeIt = new Automation.OMSPlus.Managed.Iterator();
            if (configTypeIt.InitForEachChildIteratorGuarded(m_ConfiguredTypes).Failed)
            {
                return configTypeRidList;
            }

            for (Automation.OMSPlus.Managed.Object obj = configTypeIt.CurrentObject; obj != null; configTypeIt.Next(), obj = configTypeIt.CurrentObject)
            {
                // Keeps children of class 511 that are not native-fixed.
                if (obj.ClassObject.IsClass(511) == true && obj.FlagObjectNativeFixed == false)
                {
                    configTypeRidList.Add((OnlineRid)obj.RID);
                }
            }
            configTypeIt.CleanupIterator();
            configTypeIt.Dispose();
            return configTypeRidList;
        }

        /// <summary>
        /// The returned error comes only from InitModel. If the program object is missing or
        /// deleted, a default Error is returned, even when the configured types were read.
        /// </summary>
        public Automation.OMSPlus.Managed.Error PopulateRids()
        {
            Automation.OMSPlus.Managed.Error error = new Automation.OMSPlus.Managed.Error();
            if (m_PLCProgram != null && m_PLCProgram.ObjectGuarded != null
                && m_PLCProgram.ObjectGuarded.ObjectState != Automation.OMSPlus.Managed.ObjectStateType.kObjectStateNone)
            {
                // Fills blocks, constants, events and documents. An error there does not stop the
                // configured-type ids from being read below.
                error = InitModel();
            }

            if (m_ConfiguredTypes != null && m_ConfiguredTypes.ObjectGuarded != null
                && m_ConfiguredTypes.ObjectGuarded.ObjectState != Automation.OMSPlus.Managed.ObjectStateType.kObjectStateNone)
            {
                m_ConfiguredTypeRids = GetAllConfiguredTypes().ToList();
            }
            return error;
        }

        /// <summary>
        /// Nulls each handle after releasing and disposing it, so a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (m_PLCProgram != null)
            {
                m_PLCProgram.ReleaseGuard();
                m_PLCProgram.Dispose();
                m_PLCProgram = null;
            }
            if (m_ConfiguredTypes != null)
            {
                m_ConfiguredTypes.ReleaseGuard();
                m_ConfiguredTypes.Dispose();
                m_ConfiguredTypes = null;
            }
            GC.SuppressFinalize(this);
        }
        #endregion IOnlineModel

        /// <summary>
        /// Base defaults: no tag tables, no program units and no documents. GetTagTableDescription
        /// and GetProgramUnitDescription return null until a subclass overrides them.
        /// </summary>
        protected virtual IDictionary<OnlineID, VelvoTroTagTable> GetCachedTagTables()
        {
            return new Dictionary<OnlineID, VelvoTroTagTable>();
        }
        public virtual ITagTableDescription GetTagTableDescription(OnlineID id)
        {
            return null;
        }
        protected virtual IDictionary<OnlineID, IProgramUnitDescription> GetCachedProgramUnits()
        {
            return new Dictionary<OnlineID, IProgramUnitDescription>();
        }

        protected virtual IDictionary<OnlineID, VelvoTroDocument> GetCachedDocuments()
        {
            return new Dictionary<OnlineID, VelvoTroDocument>();
        }

        public virtual IProgramUnitDescription GetProgramUnitDescription(OnlineID id)
        {
            return null;
        }

        /// <summary>
        /// The configured type of the given id as this model holds it; null when it holds none.
        /// Models that can ask the device override this.
        /// </summary>
        public virtual TypeInfo GetTypeInfoWithMembers(uint rid)
        {
            Siemens.Automation.OMSPlus.Managed.Object currentObject = null;
            // Looks the rid up beneath the guarded configured-types object. The TypeInfo below
            // wraps the object found there.
            if (ConfiguredTypes == null || !ConfiguredTypes.ObjectGuarded.GetObjectFromID(rid, ref currentObject).Succeeded)
            {
                return null;
            }
            var typeInfo = new TypeInfo();
            typeInfo.SetObject(currentObject);
            return typeInfo;
        }

        /// <summary>
        /// Returns the same result as GetTypeInfoWithMembers unless a subclass overrides this
        /// method too.
        /// </summary>
        public virtual TypeInfo GetTypeInfoWithMembersNames(uint rid)
        {
            return GetTypeInfoWithMembers(rid);
        }


        /// <summary>
        /// Walks the program's children once, then the children of the object with rid 10 as
        /// events. It finishes by calling the subclass cache hooks.
        /// </summary>
        private Automation.OMSPlus.Managed.Error InitModel()
        {
            if (m_ClientSession == null
                || m_PLCProgram == null || m_PLCProgram.ObjectGuarded == null
                || m_PLCProgram.ObjectGuarded.ObjectState == Automation.OMSPlus.Managed.ObjectStateType.kObjectStateNone)
            {
                return new Automation.OMSPlus.Managed.Error(Automation.OMSPlus.Managed.ErrorCode.OMSERROR_DANGLING_POINTER);
            }

            Automation.OMSPlus.Managed.Iterator plcIt = new Automation.OMSPlus.Managed.Iterator();
            Automation.OMSPlus.Managed.Error error = plcIt.InitForEachChildIteratorGuarded(m_PLCProgram);
            if (error.Failed)
            {
                return error;
            }

            for (Siemens.Automation.OMSPlus.Managed.Object obj = plcIt.CurrentObject; obj != null; plcIt.Next(), obj = plcIt.CurrentObject)
            {
                //populate blocks
                if (obj.ClassObject.IsClass(2547u) && obj.FlagObjectNativeFixed == false)
                {
                    // Dictionary.Add throws ArgumentException if the rid is already present, for
                    // example when the same model is populated twice.
                    m_AllBlocks.Add((OnlineRid)obj.RID, new OnlineBlock(obj));
                    if (obj.ClassObject.IsClass(2538) == true)
                    {
                        uint iBlockWorkMemorySize = 0;
                        bool isLowLatencyMemory = false;
                        using (Automation.OMSPlus.Managed.Value workMemorySizeValue = new Automation.OMSPlus.Managed.Value())
                        {
                            Automation.OMSPlus.Managed.Error er = obj.GetVariable(new Automation.OMSPlus.Managed.Aid(2451u), workMemorySizeValue);
                            if (er.Failed)
                            {
                                // After a failed size read, the block stays in m_AllBlocks but
                                // gets no work-memory entry. The constant and program-change
                                // checks for this object are also skipped.
                                continue;
                            }

                            er = workMemorySizeValue.GetValue(ref iBlockWorkMemorySize);
                            if (er.Failed)
                            {
                                continue;
                            }
                            // The low-latency flag is optional. If variable 2528 cannot be read,
                            // IsLowLatencyMemory stays false and the size is still recorded.
                            er = obj.GetVariable(new Automation.OMSPlus.Managed.Aid(2528u), workMemorySizeValue);
                            if (er.Succeeded)
                            {
                                er = workMemorySizeValue.GetValue(ref isLowLatencyMemory);
                            }
                        }

                        WorkMemorySize wmSize = new WorkMemorySize();
                        wmSize.IsLowLatencyMemory = isLowLatencyMemory;
                        wmSize.BlockWorkMemorySize = iBlockWorkMemorySize;

                        //workMemorySize is valid only for Code and DB blocks
                        if (obj.ClassObject.IsClass(2592u))
                        {
                            m_WMSizesCode.Add((OnlineRid)obj.RID, wmSize);
                        }
                        if (obj.ClassObject.IsClass(2574u))
                        {
                            m_WMSizesData.Add((OnlineRid)obj.RID, wmSize);
                        }
                    }
                    else
                    {
                        // Any object of class 2547 leaves here or through the continues above, so
                        // only objects outside that class reach the constant and program-change
                        // checks.
                        continue;
                    }
                }
                if (obj.ClassObject.IsClass(4273u) == true)
                {
                    m_Constants.Add((OnlineRid)obj.RID, new OnlineBlock(obj));
                }
                if (obj.ClassObject.IsClass(8040u))
                {
                    // If several children match, the last one in iteration order is kept.
                    m_plcProgramChange = OnlinePlcProgramChange.Create(obj);
                }
            }
            plcIt.CleanupIterator();

            //populate events
            Automation.OMSPlus.Managed.Object eventRoot = GetOnlineObject((OnlineRid)10);
            if (eventRoot == null)
            {
                return new Automation.OMSPlus.Managed.Error(Automation.OMSPlus.Managed.ErrorCode.OMSERROR_DANGLING_POINTER);
            }

            error = plcIt.InitForEachChildIterator(eventRoot);
            if (error.Failed)
            {
                return error;
            }
            for (Siemens.Automation.OMSPlus.Managed.Object obj = plcIt.CurrentObject; obj != null; plcIt.Next(), obj = plcIt.CurrentObject)
            {
                // The first duplicate name ends the walk with OMSERROR_NAME_ALREADY_EXISTS. Events
                // added before it stay in m_AllEvents, and the document hooks below do not run.
                if (m_AllEvents.ContainsKey(obj.Name))
                {
                    return new Automation.OMSPlus.Managed.Error(Automation.OMSPlus.Managed.ErrorCode.OMSERROR_NAME_ALREADY_EXISTS);
                }
                m_AllEvents.Add(obj.Name, new OnlineEvent(obj));
            }
            plcIt.Dispose();

            // The return values of these two calls are discarded. Only GetCachedDocuments' result
            // is kept, in OnlineDocuments.
            GetCachedTagTables();
            GetCachedProgramUnits();
            OnlineDocuments = GetCachedDocuments();
            return error;
        }
        /// <summary>
        /// Acts only when the lost connection's session is this model's session. A null connection
        /// counts as a null session, so it matches a model that has none.
        /// </summary>
        public void OnConnectionLoss(IOMSConnection connection)
        {
            IOMSConnection iomsConnection = connection;
            Siemens.Automation.OMSPlus.Managed.ClientSession proxyObjectRoot;
            proxyObjectRoot = iomsConnection != null ? iomsConnection.ClientSession : (Siemens.Automation.OMSPlus.Managed.ClientSession)null;
            Siemens.Automation.OMSPlus.Managed.ClientSession clientSession = m_ClientSession;
            if (proxyObjectRoot != clientSession)
            {
                return;
            }

            // Releases the guards but keeps both handles. Dispose later releases again and
            // disposes them.
            ConfiguredTypes?.ReleaseGuard();
            PLCProgram?.ReleaseGuard();
        }
    }
}
