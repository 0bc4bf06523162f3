/*
 * Fills one level of a call-structure grid with CallTreeItem rows and answers the grid's lookup
 * and find requests over those rows. ExecuteQuery chooses the work by Policy. "CallStructure"
 * lists the OB blocks first and then the other code and data blocks that no OB reaches.
 * "CallChildren" lists what one block calls, found through ident queries on its business-logic
 * object. Each child row later gets its own CallCollection through GetChildren, so the tree grows
 * one level per collection. m_BlocksReferencedByOb links the two root passes, and three static
 * fields carry find state across every CallCollection instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.DomainGrid.PropertyDescriptors;
using Siemens.Automation.FrameApplication.FindReplace;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
using ProgrammingLanguage = Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage;
using BlockHandlingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using OperandScope = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// CallCollection
    /// </summary>
    internal partial class CallCollection : PSCollectionBase
    {
        /// <summary>
        /// Filter settings read throughout the class, chiefly ShowOnlyConflicts and
        /// CombineMultipleCalls. Both the constructor and the Filter setter assign this field.
        /// </summary>
        private ICallStructureFilter m_CallFilter;
        /// <summary>
        /// Cache of the block's compile units keyed by RefID. It stays null until CompileUnits is
        /// first read and is reused after that.
        /// </summary>
        private IDictionary<int, CompileUnitInfo> m_CompileUnits;
        private IObjectTypeInfo m_CompileUnitTypeInfo;

        /// <summary>
        /// Resolves the compile unit object type once, from the core context that the DlcManager
        /// loads, and caches it in m_CompileUnitTypeInfo. It throws when WorkingContext is missing
        /// or the core context cannot be loaded. That can only happen on the first read, because
        /// later reads return the cached value.
        /// </summary>
        private IObjectTypeInfo CompileUnitTypeInfo
        {
            get
            {
                if (m_CompileUnitTypeInfo == null)
                {
                    if (WorkingContext == null)
                    {
                        throw new Exception("WorkingContext is null (CompileUnitTypeInfo)!");
                    }

                    var compileUnitTypeInfoContext = WorkingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.CoreContext") as ICoreContext;

                    if (compileUnitTypeInfoContext == null)
                    {
                        throw new Exception("Couldn't load core context (CompileUnitTypeInfo)!");
                    }

                    m_CompileUnitTypeInfo = compileUnitTypeInfoContext.Meta.GetObjectType(CompileUnitData.TypeId);
                }

                return m_CompileUnitTypeInfo;
            }
        }

        /// <summary>
        /// Builds the RefID-to-compile-unit map on first access from the Sources links of Block
        /// that have the compile unit type. If Block is null at that moment, an empty map is cached
        /// and is not rebuilt later.
        /// </summary>
        private IDictionary<int, CompileUnitInfo> CompileUnits
        {
            get
            {
                if (m_CompileUnits == null)
                {
                    m_CompileUnits = new Dictionary<int, CompileUnitInfo>();

                    if (Block != null)
                    {
                        // The loop position i in this linked collection becomes the unit's
                        // zero-based index. GetCompileUnit later turns that index into the network
                        // number shown to the user.
                        using (ICoreObjectCollection compileUnits = Block.GetLinkedObjects(FunctionalObjectData.Sources, CompileUnitTypeInfo, GetLinkedObjectsFlags.RTX))
                        {
                            if (compileUnits != null)
                            {
                                for (int i = 0; i < compileUnits.Count; i++)
                                {
                                    var compileUnitData = compileUnits[i].GetAttributeSet<ICompileUnitData>();
                                    if (compileUnitData != null)
                                    {
                                        // Dictionary.Add throws if two linked compile units carry
                                        // the same RefID. Example: units with RefIDs 5, 9 and 12
                                        // at positions 0, 1 and 2 map key 9 to index 1.
                                        m_CompileUnits.Add(compileUnitData.RefID, new CompileUnitInfo(compileUnitData, i));
                                    }
                                }
                            }
                        }
                    }
                }

                return m_CompileUnits;
            }
        }

        /// <summary>
        /// Pairs a compile unit's data with its zero-based position among the block's linked
        /// sources. This lets one lookup by RefID yield both the unit and its number.
        /// </summary>
        private sealed class CompileUnitInfo
        {
            private readonly ICompileUnitData m_CompileUnitData;
            private readonly int m_CompileUnitIndex;

            public CompileUnitInfo(ICompileUnitData compileUnitData, int compileUnitIndex)
            {
                m_CompileUnitData = compileUnitData;
                m_CompileUnitIndex = compileUnitIndex;
            }

            public ICompileUnitData CompileUnitData
            {
                get { return m_CompileUnitData; }
            }

            public int CompileUnitIndex
            {
                get { return m_CompileUnitIndex; }
            }
        }

        /// <summary>
        /// Reading Filter always yields null. The setter keeps the value only when it is a
        /// CallStructureFilter; any other object leaves m_CallFilter null.
        /// </summary>
        public override object Filter
        {
            get { return null; }
            set { m_CallFilter = value as CallStructureFilter; }
        }

        private CallFactory CallFactory { get; set; }
        private CallTreeItem ParentTreeItem { get; set; }


        /// <summary>
        /// Static, so it is shared by every CallCollection, including the child collections created
        /// while the tree is expanded. It holds the rows already returned by find, with the latest
        /// hit on top. Search uses it to skip repeated hits, and FindDeep uses it to steer the grid
        /// toward the latest hit.
        /// </summary>
        private static Stack<CallTreeItem> m_FoundDomainGridObjects = new Stack<CallTreeItem>();
        /// <summary>
        /// Static find flag. Lookup sets it to true when a find starts. FindCallTreeItem clears it
        /// once the latest hit itself is located, after which FindDeep answers -1 in further
        /// collections.
        /// </summary>
        private static bool m_SearchInNextCollection = true;
        /// <summary>
        /// Static depth counter for FindDeep. Lookup resets it to -1, and each FindDeep call adds
        /// one, so the first FindDeep after a lookup sees 0, the next one sees 1, and so on.
        /// </summary>
        private static Int32 m_DomainGridSearchCounter = -1;
        /// <summary>
        /// Ids of the blocks that are reachable from an OB. GetAllOrganizationBlocks and
        /// GetObTreeReferences fill it, and CreateCallTreeItem also adds instance DBs. GetBlocks
        /// skips every block listed here, so a block reached from an OB is not shown again as a
        /// top-level row.
        /// </summary>
        private readonly IDictionary<ObjectId, ICoreObject> m_BlocksReferencedByOb = new Dictionary<ObjectId, ICoreObject>();
        private readonly CallStructureComparer m_Comparer = new CallStructureComparer();
        private readonly IIdentQueryService m_IdentQueryService;

        /// <summary>
        /// Constructor CallCollection
        /// </summary>
        internal CallCollection(CallFactory callFactory,
                                CallTreeItem parent,
                                ICoreObject block,
                                string policy,
                                IWorkingContext workingContext,
                                Automation.DomainServices.IDomainGridObjectCollectionContext gridCollection,
                                ICallStructureFilter filter)
            : base(callFactory, parent, block, policy, workingContext, gridCollection, filter)
        {

            // Block, ParentTreeItem and the level are set only when both block and parent are
            // given. A root collection therefore keeps the values handed to the base constructor.
            // Example: a parent at HierarchyLevel 2 gives this collection's rows level 3.
            if (block != null && parent != null)
            {
                Block = block;
                ParentTreeItem = parent;
                CurrentHierarchyLevel = parent.HierarchyLevel + 1;
            }

            m_CallFilter = filter;
            GridCollection = gridCollection;

            CallFactory = callFactory;
            WorkingContext = workingContext;
            Policy = policy;
            // Every ident search in this class goes through this service, taken once from the
            // factory's frame information.
            m_IdentQueryService = CallFactory.FrameInformation.IdentQueryService;
        }

        /// <summary>
        /// ExecuteQuery
        /// </summary>
        public override void ExecuteQuery()
        {
            // Nothing is listed while the target program is being deleted or has been deleted, so
            // the collection stays empty.
            if (CallFactory.FrameInformation.TargetProgram.IsDeleting || CallFactory.FrameInformation.TargetProgram.IsDeleted)
            {
                return;
            }

            switch (Policy)
            {
                case "CallChildren":
                    // Lists the blocks called by the single block this collection belongs to.
                    GetCallReferencedBlocks(Block);
                    ChildrenCollection.Sort(m_Comparer); //the children need to be sorted - the binding above does not preserve order
                    break;

                case "CallStructure":
                    // Duplicates collects pairs of rows that share an Address. It is emptied at
                    // the start of a full rebuild so that pairs from an earlier build do not
                    // linger. GetAllOrganizationBlocks must run before GetBlocks, because it fills
                    // m_BlocksReferencedByOb, which GetBlocks reads to leave out blocks already
                    // reached from an OB.
                    CallFactory.Duplicates.Clear();
                    GetAllOrganizationBlocks();
                    GetBlocks();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Indexer
        /// </summary>
        public override IDomainGridObject this[int index]
        {
            get
            {
                // An index outside 0..Count-1 yields null rather than an exception.
                if (ChildrenCollection.Count > index && index >= 0)
                {
                    return ChildrenCollection[index];
                }
                return null;
            }
        }


        /// <summary>
        /// FindDeep
        /// </summary>
        public override int FindDeep(object value)
        {
            // Each call counts one level deeper into the tree since the last Lookup. The counter
            // is compared with the HierarchyLevel of the latest hit below.
            m_DomainGridSearchCounter++;
            CallTreeItem searchItem = value as CallTreeItem;

            // A CallTreeItem argument is matched directly against this level's rows by
            // CoreIecplObject equality, and the position of the first equal row is returned.
            if (searchItem != null)
            {
                int index = 0;

                foreach (CallTreeItem item in ChildrenCollection)
                {
                    if (item.CoreIecplObject.Equals(searchItem.CoreIecplObject))
                    {
                        return index;
                    }

                    index++;
                }
            }


            // Once the latest hit has been located, FindDeep in any further collection answers -1,
            // so the grid stops descending.
            if (!m_SearchInNextCollection)
            {
                return -1;
            }


            ICoreObject coreObj = value as ICoreObject;

            if (coreObj != null)
            {
                PSGridObjectBase rootObj = null;

                // Climbs from the latest hit to its ancestor at the current search depth. Example:
                // the hit has HierarchyLevel 3 and the counter is 1, so the difference is 2 and
                // the walk goes up two parents to the level-1 ancestor. That ancestor's position
                // in this collection is what FindCallTreeItem returns. The walk stops early at a
                // row without a parent.
                if (m_FoundDomainGridObjects.Count > 0 && m_FoundDomainGridObjects.Peek().Parent != null)
                {
                    rootObj = m_FoundDomainGridObjects.Peek();

                    int difference = rootObj.HierarchyLevel - m_DomainGridSearchCounter;

                    for (int j = difference; j > 0; j--)
                    {
                        if (rootObj.Parent != null)
                        {
                            rootObj = rootObj.Parent;
                        }
                    }
                }

                // rootObj stays null when the stack is empty or the top hit has no parent. In that
                // case FindCallTreeItem finds no match and returns -1.
                int result = FindCallTreeItem(ChildrenCollection, rootObj);

                return result;
            }

            // A value that is neither a CallTreeItem found here nor an ICoreObject yields 0.
            return 0;

        }


        /// <summary>
        /// FindCallTreeItem
        /// </summary>
        private static int FindCallTreeItem(ICollection<IDomainGridObject> childrenCollection, PSGridObjectBase rootObj)
        {
            // Walks the rows while counting their positions and returns the position of the row
            // whose object Id equals rootObj's. If that row is the latest hit itself, with the
            // same ident RefId and object Id, it clears m_SearchInNextCollection so that the next
            // FindDeep stops. A leaf row seen after searching has been switched off ends the walk
            // with -1.
            int allChildrenIndex = -1;

            foreach (CallTreeItem item in childrenCollection)
            {
                allChildrenIndex++;

                if (rootObj != null && childrenCollection.Count > 0 && m_FoundDomainGridObjects.Count > 0
                    && m_FoundDomainGridObjects.Peek().CoreIecplObject != null
                    && item.CoreIecplObject != null)
                {
                    if (item.CoreIecplObject.Id == rootObj.CoreIecplObject.Id)
                    {
                        CallTreeItem stackItem = m_FoundDomainGridObjects.Peek();

                        if (item.Ident != null && stackItem != null && stackItem.Ident != null
                            && item.Ident.RefId == stackItem.Ident.RefId
                            && item.CoreIecplObject.Id == stackItem.CoreIecplObject.Id)
                        {
                            m_SearchInNextCollection = false;
                        }

                        return allChildrenIndex;
                    }

                    if (!item.HasChildren && !m_SearchInNextCollection)
                    {
                        return -1;
                    }
                }
            }

            // If nothing matched, the method returns -1.
            return -1;

        }


        /// <summary>
        /// Decides membership by CoreIecplObject equality. A value whose object is of global-access
        /// type also counts as contained when any row has a location whose UID equals the UID of
        /// the value's first location. This keeps several global-access rows for the same object
        /// from being listed twice.
        /// </summary>
        public override bool Contains(IDomainGridObject value)
        {
            if (value != null)
            {
                bool checkGlobalAccessItems = false;
                CallTreeItem callTreeItem = value as CallTreeItem;

                if (callTreeItem != null && callTreeItem.CoreIecplObject != null)
                {
                    if (callTreeItem.CoreIecplObject.IsTypeOf(GlobalAccData.FullName))
                    {
                        checkGlobalAccessItems = true;
                    }

                    foreach (CallTreeItem item in ChildrenCollection)
                    {
                        if (item.CoreIecplObject != null)
                        {
                            if (item.CoreIecplObject.Equals(((CallTreeItem)value).CoreIecplObject))
                            {
                                return true;
                            }

                            if (checkGlobalAccessItems && callTreeItem.XRefLocations.Count > 0) // only for global access
                            {
                                foreach (XRefLocationInfoContainer location in item.XRefLocations)
                                {
                                    if (location.UID == callTreeItem.XRefLocations[0].UID)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }



        /// <summary>
        /// Serves two kinds of request. An ICoreObject returns the row holding an object with the
        /// same Id. A one-entry find/replace dictionary starts a depth-first text search through
        /// this level and its children and returns the next new hit. Anything else returns null.
        /// </summary>
        public override IDomainGridObject Lookup(object id)
        {
            // Resetting the depth counter here means the FindDeep calls that follow a lookup count
            // levels from 0.
            m_DomainGridSearchCounter = -1;
            ICoreObject coreObj = id as ICoreObject;

            if (coreObj != null)
            {
                foreach (CallTreeItem item in ChildrenCollection)
                {
                    if (item.CoreIecplObject.Id == coreObj.Id)
                    {
                        return item;
                    }
                }
            }

            var resultItem = (IDomainGridObject)null;

            var findReplaceDataDictionary = id as IDictionary<FindReplaceDataContainerDefault, IDomainGridObject>;

            // The key of the single entry carries the search options, and its value is the
            // previous hit. A null value marks a fresh search, so the stack of earlier hits is
            // cleared and old hits do not block new ones.
            if (findReplaceDataDictionary != null && findReplaceDataDictionary.Count == 1)
            {
                m_SearchInNextCollection = true;
                FindReplaceDataContainerDefault findReplaceData = null;
                IDomainGridObject lastFindObject = null;

                foreach (var keyValuePair in findReplaceDataDictionary)
                {
                    findReplaceData = keyValuePair.Key;

                    if (keyValuePair.Value != null)
                    {
                        lastFindObject = keyValuePair.Value;
                    }
                    else
                    {
                        m_FoundDomainGridObjects.Clear();
                    }
                }

                CallTreeItem resultItemXs = null;

                if (findReplaceData != null)
                {
                    // Forward search checks, for each row in order, the row's block, then its
                    // instance DB, and then the row's children. The children are filled through
                    // GetChildren plus GetCallReferencedBlocks and searched with a recursive
                    // Lookup. The first non-null result ends the whole search.
                    if (findReplaceData.SearchDirection == SearchDirection.Forward)
                    {
                        foreach (CallTreeItem callTreeItem in this)
                        {
                            if (callTreeItem.CoreIecplObject != null)
                            {
                                resultItemXs = Search(callTreeItem.CoreIecplObject, findReplaceData, callTreeItem, ref lastFindObject);

                                if (resultItemXs != null)
                                {
                                    return resultItemXs;
                                }

                                if (callTreeItem.InstanceDB != null)
                                {
                                    resultItemXs = Search(callTreeItem.InstanceDB, findReplaceData, callTreeItem, ref lastFindObject);

                                    if (resultItemXs != null)
                                    {
                                        return resultItemXs;
                                    }
                                }

                                if (callTreeItem.HasChildren)
                                {
                                    // The child collection has to be filled before the recursive
                                    // Lookup, because GetChildren alone does not list the callees.
                                    CallCollection callCollection = callTreeItem.GetChildren("", GridCollection) as CallCollection;

                                    if (callCollection != null)
                                    {
                                        callCollection.GetCallReferencedBlocks(callTreeItem.CoreIecplObject);
                                        resultItem = callCollection.Lookup(findReplaceDataDictionary);

                                        if (resultItem != null)
                                        {
                                            return resultItem;
                                        }
                                    }
                                }
                            }

                            // A row without a core object but with children is still searched
                            // below, so grouping rows do not hide matches beneath them.
                            if (callTreeItem.CoreIecplObject == null && callTreeItem.HasChildren)
                            {
                                CallCollection callCollection = callTreeItem.GetChildren("", GridCollection) as CallCollection;

                                if (callCollection != null)
                                {
                                    callCollection.GetCallReferencedBlocks(callTreeItem.CoreIecplObject);
                                    resultItem = callCollection.Lookup(findReplaceDataDictionary);

                                    if (resultItem != null)
                                    {
                                        return resultItem;
                                    }
                                }
                            }
                        }
                    }

                    // Backward search walks this level from the last row to the first. The
                    // recursive Lookup reads the same dictionary, so the children are walked last
                    // to first as well.
                    if (findReplaceData.SearchDirection == SearchDirection.Backard)
                    {
                        for (int i = Count - 1; i >= 0; i--)
                        {
                            CallTreeItem callTreeItem = this[i] as CallTreeItem;

                            if (callTreeItem != null && callTreeItem.CoreIecplObject != null)
                            {
                                resultItemXs = Search(callTreeItem.CoreIecplObject, findReplaceData, callTreeItem, ref lastFindObject);

                                if (resultItemXs != null)
                                {
                                    return resultItemXs;
                                }

                                if (callTreeItem.InstanceDB != null)
                                {
                                    resultItemXs = Search(callTreeItem.InstanceDB, findReplaceData, callTreeItem, ref lastFindObject);

                                    if (resultItemXs != null)
                                    {
                                        return resultItemXs;
                                    }
                                }

                                if (callTreeItem.HasChildren)
                                {
                                    CallCollection callCollection = callTreeItem.GetChildren("", GridCollection) as CallCollection;

                                    if (callCollection != null)
                                    {
                                        callCollection.GetCallReferencedBlocks(callTreeItem.CoreIecplObject);
                                        resultItem = callCollection.Lookup(findReplaceDataDictionary);

                                        if (resultItem != null)
                                        {
                                            return resultItem;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return resultItem;
        }

        /// <summary>
        /// Climbs both rows to their topmost ancestors and reports whether these are equal, that
        /// is, whether both rows belong to the same top-level tree.
        /// </summary>
        private static bool CheckSearchRootBlock(CallTreeItem stackItem, CallTreeItem callTreeItem)
        {
            bool rootBlockFound = false;
            PSGridObjectBase stackItemRootBlock = stackItem;

            while (stackItemRootBlock.Parent != null)
            {
                stackItemRootBlock = stackItemRootBlock.Parent;
            }

            PSGridObjectBase callTreeItemRootBlock = callTreeItem;

            while (callTreeItemRootBlock.Parent != null)
            {
                callTreeItemRootBlock = callTreeItemRootBlock.Parent;
            }

            if (callTreeItemRootBlock.Equals(stackItemRootBlock))
            {
                rootBlockFound = true;
            }

            return rootBlockFound;
        }

        /// <summary>
        /// Returns callTreeItem when the name of iCoreObject matches the find text and the row is
        /// not an earlier hit, and returns null otherwise. On a hit it updates lastFindObject
        /// through ref, so later Search calls in the same lookup see the new hit. It also pushes
        /// the hit onto the shared stack.
        /// </summary>
        private static CallTreeItem Search(ICoreObject iCoreObject, FindReplaceDataContainerDefault findReplaceData,
                                            CallTreeItem callTreeItem, ref IDomainGridObject lastFindObject)
        {
            CallTreeItem resultItemXs = null;

            ICoreAttributes coreAttr = iCoreObject.GetAttributeSet<ICoreAttributes>(false);
            ICoreAttributes lastFoundCoreAttr = null;
            // lastFindObject is cast to CallTreeItem, so callers must pass either such a row or
            // null.
            if (lastFindObject != null && ((CallTreeItem)lastFindObject).CoreIecplObject != null)
            {
                lastFoundCoreAttr = ((CallTreeItem)lastFindObject).CoreIecplObject.GetAttributeSet<ICoreAttributes>(false);
            }

            if (coreAttr != null)
            {
                // A change of search term resets the hit history. Example: the last hit was named
                // "Motor" and the find text is now "pump", so the lower-cased names differ and the
                // stack is cleared.
                if (lastFindObject != null && lastFoundCoreAttr != null &&
                    lastFoundCoreAttr.Name.ToLowerInvariant() != findReplaceData.FindText.ToLowerInvariant())
                {
                    m_FoundDomainGridObjects.Clear();
                }

                string lowerName = coreAttr.Name.ToLowerInvariant();

                if (!findReplaceData.MatchCase)
                {
                    // Without MatchCase, both names are compared after ToLowerInvariant. Example:
                    // "PUMP" matches "pump".
                    if (lowerName.Equals(findReplaceData.FindText.ToLowerInvariant()))
                    {
                        bool itemAdded = true;

                        foreach (CallTreeItem item in m_FoundDomainGridObjects)
                        {
                            // An earlier hit blocks this row when both idents are null, or when
                            // both have the same ident RefId, object Id and HierarchyLevel, and in
                            // either case the rows share the same top-level tree. The same block
                            // called from another OB tree therefore still counts as a new hit.
                            if ((item.Ident == null && callTreeItem.Ident == null) ||
                                (item.Ident != null && callTreeItem.Ident != null &&
                                 item.Ident.RefId == callTreeItem.Ident.RefId &&
                                 item.CoreIecplObject.Id == callTreeItem.CoreIecplObject.Id &&
                                 item.HierarchyLevel == callTreeItem.HierarchyLevel))
                            {
                                if (CheckSearchRootBlock(item, callTreeItem))
                                {
                                    itemAdded = false;
                                    break;
                                }
                            }
                        }

                        if (itemAdded)
                        {
                            lastFindObject = callTreeItem;
                            m_FoundDomainGridObjects.Push(callTreeItem);
                            resultItemXs = callTreeItem;
                        }
                    }
                }
                else
                {
                    // With MatchCase, string.Equals compares ordinally. Earlier hits are
                    // recognised only through the stack's Contains check on the row itself.
                    if (coreAttr.Name.Equals(findReplaceData.FindText) &&
                        !m_FoundDomainGridObjects.Contains(callTreeItem))
                    {
                        lastFindObject = callTreeItem;
                        m_FoundDomainGridObjects.Push(callTreeItem);
                        resultItemXs = callTreeItem;
                    }
                }
            }

            return resultItemXs;
        }


        /// <summary>
        /// Collects the instance DBs of the FB or instruction that typeIdent refers to, as seen
        /// from the block that owns typeIdent's ident manager. Entries come from two cases. A DB
        /// that refers to another project and has no generating link gives one entry per
        /// "InstanceDB" location. A DB generated from programBlock, or from the block a proxy
        /// derives to, gives one entry per "InstanceDB" or "InstanceAndSymbol" location. A null
        /// typeIdent yields an empty list.
        /// </summary>
        private List<FbDbInstanceInfoContainer> GetInstanceDbs(IIdent typeIdent, ICoreObject programBlock)
        {
            if (typeIdent == null)
            {
                return new List<FbDbInstanceInfoContainer>();
            }

            List<FbDbInstanceInfoContainer> instanceDBs = new List<FbDbInstanceInfoContainer>();

            // The ident manager's context object is the calling block, whose instance-DB idents
            // are searched below.
            ICoreObject callerBlock = typeIdent.IdentManager.ExternalContext.ContextObject;

            if (callerBlock != null)
            {
                //We neither want nor need to make multi context ident count go up. The only reason is that typical CallStructure calls will otherwise be aborted with OutOfMemox.
                IIECPLObject callerBlockBL = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(callerBlock) as IIECPLObject;

                if (callerBlockBL == null)
                {
                    throw new CrossRefException("could not load block BL - TRef?", "callerBlock");
                }

                // The registration ends when the using block is disposed. Any exception thrown
                // inside it still releases the registration.
                using (callerBlockBL.IdentManager.Register(IdentManagerRegisterMode.IdentManagerRegisteredForReadingWithDeepContext))
                {
                    IList<Type> typesToSearch = new List<Type>
                    {
                        typeof (IAufDBBlock)
                    };

                    var relevantCallerBlockIdents = m_IdentQueryService.TryGetAllRelatedIdentsFromBlock(typesToSearch, callerBlockBL.IdentManager);
                    ICoreObject programBlockResult = null; //potentially default block instance from TR

                    foreach (IDBBlock calleeIdent in relevantCallerBlockIdents)
                    {
                        var dbBlock = ((ITypeOperand)calleeIdent).GetBlock();
                        var xrefLocationsList = GetAllBlockLocations(calleeIdent, dbBlock);

                        // search for FB before MFB
                        if (programBlock.IsTypeOf(IECPLInstructionProxyData.FullName))
                        {
                            // For an instruction proxy, the first block linked through DerivesTo
                            // stands in for programBlock. A proxy with an empty link skips this
                            // ident entirely.
                            using (var ccInstructionSourceLink = programBlock.GetLinkedObjects(IECPLInstructionProxyData.DerivesTo, GetLinkedObjectsFlags.RTX))
                            {
                                if (ccInstructionSourceLink != null && ccInstructionSourceLink.Count == 0)
                                {
                                    continue;
                                }

                                if (ccInstructionSourceLink != null)
                                {
                                    foreach (ICoreObject item in ccInstructionSourceLink)
                                    {
                                        programBlockResult = item;

                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            programBlockResult = programBlock;
                        }

                        ICoreObject instanceDBFromFB = null;

                        if (dbBlock != null)
                        {
                            // IsGeneratedFrom points from a DB to the block it was generated from.
                            // This is what ties the DB to programBlock in the check further down.
                            instanceDBFromFB = dbBlock.GetLinkedObject(DataBlockData.IsGeneratedFrom, GetLinkedObjectsFlags.RTX);
                        }

                        // A DB that refers to another project and has no generating link cannot be
                        // matched to programBlock, so its "InstanceDB" locations are taken as they
                        // are, without an FbBlock.
                        if (instanceDBFromFB == null && dbBlock != null && dbBlock.IsTRef)
                        {
                            foreach (XRefLocationInfoContainer refLocation in xrefLocationsList)
                            {
                                if (refLocation.AccessKind == "InstanceDB")
                                {
                                    var fbDbInstanceInfo = new FbDbInstanceInfoContainer
                                    {
                                        FbIdent = typeIdent,
                                        DbBlock = dbBlock,
                                        DbIdent = calleeIdent,
                                        XRefLocationInfo = refLocation

                                    };

                                    instanceDBs.Add(fbDbInstanceInfo);
                                }
                            }
                        }

                        // MFB
                        if (instanceDBFromFB != null && programBlockResult != null && instanceDBFromFB.Id == programBlockResult.Id)
                        {
                            // Only DBs generated from exactly the resolved block get entries here.
                            // Their FbBlock is set so that TryAddInstanceDBs can show that block
                            // on the row.
                            foreach (XRefLocationInfoContainer refLocation in xrefLocationsList)
                            {
                                if (refLocation.AccessKind == "InstanceDB" || refLocation.AccessKind == "InstanceAndSymbol")
                                {
                                    var fbDbInstanceInfo = new FbDbInstanceInfoContainer
                                    {
                                        FbIdent = typeIdent,
                                        DbBlock = dbBlock,
                                        DbIdent = calleeIdent,
                                        FbBlock = programBlockResult,
                                        XRefLocationInfo = refLocation
                                    };

                                    instanceDBs.Add(fbDbInstanceInfo);
                                }
                            }
                        }
                    }
                }
            }

            return instanceDBs;
        }


        /// <summary>
        /// Gets the organization blocks.
        /// </summary>
        private void GetAllOrganizationBlocks()
        {
            // Without a target program there is nothing to scan.
            ICoreObject[] rgBlocks = new ICoreObject[] { CallFactory.FrameInformation.TargetProgram };

            if (rgBlocks[0] == null)
            {
                return;
            }

            CallTreeItem previousTreeItem = null;
            // Emptied on each build so that blocks reached in an earlier build cannot hide blocks
            // from GetBlocks now.
            m_BlocksReferencedByOb.Clear();

            IEnumerable coreObjectsOfTypeOb;

            bool found = m_IdentQueryService.TryGetAllBlocksOfTypeOB(out coreObjectsOfTypeOb);

            if (!found)
            {
                return;
            }

            foreach (ICoreObject coreObject in coreObjectsOfTypeOb)
            {
                // OB blocks that refer to another project get no row.
                if (!coreObject.IsTRef)
                {
                    // Rows from this pass sit at this collection's level and are marked as used.
                    // GetBlocks marks its rows as not used.
                    CallTreeItem callTreeItem = new CallTreeItem(CallFactory, WorkingContext, m_CallFilter)
                    {
                        HierarchyLevel = CurrentHierarchyLevel,
                        CoreIecplObject = coreObject,
                        BlockUsed = true,
                        Key = coreObject.Id
                    };

                    IIECPLObject currBlock = IecplUtilitiesFacade.Instance.GetIECPLObject(coreObject);
                    var crossRefCallees = CrossRefCallees(currBlock);

                    // A know-how protected OB with precomputed callees is walked through
                    // CrossRefCallees instead of its ident manager. The row gets HasChildren only
                    // when a callee that was not yet recorded is found. GetObTreeReferences still
                    // runs for every callee, so indirect callees are marked as reached too.
                    if (InternalUtilities.IsKnowHowProtected(coreObject) && crossRefCallees.Any())
                    {
                        foreach (var item in crossRefCallees)
                        {
                            ICoreObject referencedBlock = item.CoreObject;

                            if (!referencedBlock.IsTRef && !m_BlocksReferencedByOb.ContainsKey(referencedBlock.Id))
                            {
                                callTreeItem.HasChildren = true;
                                m_BlocksReferencedByOb.Add(referencedBlock.Id, referencedBlock);
                            }

                            GetObTreeReferences(referencedBlock);
                        }
                    }
                    else
                    {
                        if (currBlock == null)
                        {
                            throw new CrossRefException("could not load block BL - TRef?", "callerBlock");
                        }

                        // The other OBs register their ident manager with textual references and
                        // search type-operand and instruction idents for the blocks they reach.
                        using (currBlock.IdentManager.Register(IdentManagerRegisterMode.IdentManagerRegisteredForReadingWithTextualReferences))
                        {
                            IList<Type> typesToSearch = new List<Type>
                            {
                                typeof (ITypeOperand),
                                typeof (IInstruction)
                            };

                            var relevantCallerBlockIdents = m_IdentQueryService.TryGetAllRelatedIdentsFromBlock(typesToSearch, currBlock.IdentManager);

                            foreach (var calleeIdent in relevantCallerBlockIdents) 
                            {
                                ICoreObject referencedBlock = GetProgramBlock(calleeIdent);

                                // Only the first sighting of each block is handled. This keeps the
                                // Add calls below from meeting an id that is already present.
                                if (referencedBlock != null && !referencedBlock.IsTRef && !m_BlocksReferencedByOb.ContainsKey(referencedBlock.Id))
                                {
                                    // An instance DB counts as reached in three cases: it was
                                    // generated from a block that does not refer to another
                                    // project; it has no generating link but has a master link; or
                                    // it has neither link and its ident's scope is Remote.
                                    // GetObTreeReferences runs either way.
                                    if (calleeIdent is IAufDBBlock)
                                    {
                                        ICoreObject dBBlockFromUdtOrFb = referencedBlock.GetLinkedObject(DataBlockData.IsGeneratedFrom, GetLinkedObjectsFlags.RTX);
                                        ICoreObject instanceDBFromFBs = referencedBlock.GetLinkedObject(DataBlockData.GeneratedFromMaster, GetLinkedObjectsFlags.RTX);

                                        if ((dBBlockFromUdtOrFb != null && !dBBlockFromUdtOrFb.IsTRef)
                                          ||
                                            (dBBlockFromUdtOrFb == null && instanceDBFromFBs != null)
                                          ||
                                            (dBBlockFromUdtOrFb == null && instanceDBFromFBs == null && calleeIdent.Scope == OperandScope.Remote))
                                        {
                                            m_BlocksReferencedByOb.Add(referencedBlock.Id, referencedBlock);
                                        }
                                    }
                                    else
                                    {
                                        // For an instruction proxy, the block recorded is the
                                        // first DerivesTo target whose IsDerivedFrom link points
                                        // back to the proxy. That target's id is stored, not the
                                        // proxy's.
                                        if (referencedBlock.IsTypeOf(IECPLInstructionProxyData.FullName))
                                        {
                                            using (ICoreObjectCollection lnk = referencedBlock.GetLinkedObjects(IECPLInstructionProxyData.DerivesTo, GetLinkedObjectsFlags.RTX))
                                            {
                                                foreach (ICoreObject item in lnk)
                                                {
                                                    ICoreObject impl = item.GetLinkedObject(CodeBlockData.IsDerivedFrom);

                                                    if (impl.Equals(referencedBlock))
                                                    {
                                                        m_BlocksReferencedByOb.Add(item.Id, item);
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            m_BlocksReferencedByOb.Add(referencedBlock.Id, referencedBlock);
                                        }
                                    }
                                    // Follows the reached block's own callees so that indirect
                                    // callees are also kept out of GetBlocks.
                                    GetObTreeReferences(referencedBlock);
                                }
                            }
                        }
                    }

                    // isConsistent becomes true only when the conflicts-only view is on and
                    // CheckConsistency returns false. Without that view every OB row is added.
                    // With it, rows whose check returns true are added directly, rows with
                    // children are analysed, and childless rows are dropped.
                    bool isConsistent = false;

                    if (m_CallFilter.ShowOnlyConflicts)
                    {
                        isConsistent = !callTreeItem.CheckConsistency(callTreeItem.CoreIecplObject);
                    }

                    if (m_CallFilter.ShowOnlyConflicts && callTreeItem.HasChildren && isConsistent)
                    {
                        AnalyseObOnlyConflictsTree(callTreeItem);
                    }
                    else
                    {
                        if (!isConsistent)
                        {
                            // Duplicate addresses are detected only between neighbours in
                            // enumeration order. Example: two OBs with the same Address that come
                            // one after the other are both entered into Duplicates.
                            if (previousTreeItem != null && callTreeItem.Address == previousTreeItem.Address
                                && !CallFactory.Duplicates.Contains(callTreeItem.CoreIecplObject))
                            {
                                CallFactory.Duplicates.Add(callTreeItem.CoreIecplObject);
                                CallFactory.Duplicates.Add(previousTreeItem.CoreIecplObject);
                            }

                            Add(callTreeItem);
                            previousTreeItem = callTreeItem;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True for a block in a valid state whose business-logic block type is
        /// FunctionBlockTemplate or FBMicro. Callers use this to leave such blocks out of the
        /// lists.
        /// </summary>
        private static bool CheckSFBSFCB(ICoreObject block)
        {
            if (IsBlockInValidState(block))
            {
                var result = IecplUtilities.GetIECPLObject(block) as IBlock;

                if (result != null)
                {
                    if (result.Blocktype == BlockClass.FunctionBlockTemplate || result.Blocktype == BlockClass.FBMicro)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True for a valid data block whose source language is ProgrammingLanguage.DB. GetBlocks
        /// and the callee paths leave such DBs out.
        /// </summary>
        private static bool CheckCPUDB(ICoreObject block)
        {
            if (IsBlockInValidState(block) && block.GetObjectType().IsTypeOf(DataBlockData.FullName))
            {
                var generalBlockInfo = block.GetAttributeSet<IGeneralBlockSourceData>();

                if (generalBlockInfo != null && generalBlockInfo.BlockLanguage == ProgrammingLanguage.DB)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Valid here means non-null, not being deleted, not deleted, and not a reference to
        /// another project.
        /// </summary>
        private static bool IsBlockInValidState(ICoreObject block)
        {
            return block != null && !block.IsDeleting && !block.IsDeleted && !block.IsTRef;
        }

        /// <summary>
        /// In the conflicts-only view, an OB row is added right away when it has no child
        /// collection, or when it is not yet present and CheckConsistency returns true. Otherwise
        /// its children are listed, and the OB is added only when at least one child was added.
        /// </summary>
        private void AnalyseObOnlyConflictsTree(CallTreeItem treeItem)
        {
            IDomainGridObjectCollection childs = treeItem.GetChildren("", GridCollection);

            if (childs == null || (!ChildrenCollection.Contains(treeItem) && treeItem.CheckConsistency(treeItem.CoreIecplObject)))
            {
                Add(treeItem);
                return;
            }

            CallCollection callCollection = childs as CallCollection;

            if (callCollection != null && callCollection.GetCallReferencedBlocks(treeItem.CoreIecplObject))
            {
                Add(treeItem);
            }
        }

        /// <summary>
        /// Gets all blocks
        /// </summary>
        public void GetBlocks()
        {
            // Second pass of "CallStructure". It adds every code or data block that no OB reaches,
            // with a few exceptions described below.
            ICoreObject iCoreObject = CallFactory.FrameInformation.TargetProgram;

            if (iCoreObject == null || iCoreObject.IsTRef)
            {
                return;
            }

            CallTreeItem previousTreeItem = null;

            IList<string> typesToSearch = new List<string>() { "CodeBlockData", "DataBlockData" };

            IEnumerable foundCoreObjects;

            // The query returns the blocks of both listed types, excluding OBs. A failed query
            // adds nothing.
            bool found = m_IdentQueryService.TryGetAllBlocksByTypeExceptOBs(typesToSearch, out foundCoreObjects);

            if (!found)
            {
                return;
            }

            foreach (ICoreObject coreObj in foundCoreObjects)
            {
                if (!coreObj.IsTRef)
                {
                    // Blocks reached from an OB already appear under their OB, so they get no
                    // top-level row here.
                    if (m_BlocksReferencedByOb.Count <= 0 || !m_BlocksReferencedByOb.ContainsKey(coreObj.Id))
                    {

                        CallTreeItem currBlockCallTreeItem = new CallTreeItem(CallFactory, WorkingContext, m_CallFilter)
                        {
                            CoreIecplObject = coreObj,
                            Key = coreObj.Id,
                            HierarchyLevel = CurrentHierarchyLevel,
                            BlockUsed = false
                        };

                        //Look for UDT/MFB Ident in DBs
                        if (coreObj.IsTypeOf(DataBlockData.FullName))
                        {
                            // DBs are classified by their links. A DB generated from a block
                            // becomes an InstanceDB row keyed by that block's id. A DB with a
                            // master link becomes DBFromUDT keyed by the master. Any other DB is
                            // an ArrayDB or a GlobalDB, depending on its data block type.
                            var generatedFrom = coreObj.GetLinkedObject(CanBeGeneratedFromFunctionalObjectData.IsGeneratedFrom, GetLinkedObjectsFlags.RTX);

                            if (generatedFrom != null)
                            {
                                currBlockCallTreeItem.Key = generatedFrom.Id;
                                currBlockCallTreeItem.XRefBlockType = PSConstants.XRefCallBlockType.InstanceDB;
                            }
                            else
                            {
                                var generatedFromMaster = coreObj.GetLinkedObject(DataBlockData.GeneratedFromMaster, GetLinkedObjectsFlags.RTX);

                                if (generatedFromMaster == null)
                                {
                                    var generalDataBlockData = currBlockCallTreeItem.CoreIecplObject.GetAttributeSet<IGeneralDataBlockSourceData>(false);

                                    if (generalDataBlockData != null && (DatablockType)generalDataBlockData.Type == DatablockType.ArrayDB)
                                    {
                                        currBlockCallTreeItem.XRefBlockType = PSConstants.XRefCallBlockType.ArrayDB;
                                    }
                                    else
                                    {
                                        currBlockCallTreeItem.XRefBlockType = PSConstants.XRefCallBlockType.GlobalDB;
                                    }
                                }
                                else //Standard DB from UDT
                                {
                                    currBlockCallTreeItem.XRefBlockType = PSConstants.XRefCallBlockType.DBFromUDT;
                                    currBlockCallTreeItem.Key = generatedFromMaster.Id;
                                }
                            }
                        }

                        // As in the OB pass, only neighbouring rows with the same Address are
                        // entered into Duplicates.
                        if (previousTreeItem != null && currBlockCallTreeItem.Address == previousTreeItem.Address &&
                            !CallFactory.Duplicates.Contains(currBlockCallTreeItem.CoreIecplObject))
                        {
                            CallFactory.Duplicates.Add(currBlockCallTreeItem.CoreIecplObject);
                            CallFactory.Duplicates.Add(previousTreeItem.CoreIecplObject);
                        }

                        //SFB,SFC
                        if (coreObj.IsTypeOf(CodeBlockData.FullName))
                        {
                            if (!CheckSFBSFCB(coreObj)) // remove from list for the programm structure
                            {
                                if (m_CallFilter.ShowOnlyConflicts)
                                {
                                    if (!m_BlocksReferencedByOb.ContainsKey(currBlockCallTreeItem.CoreIecplObject.Id) || currBlockCallTreeItem.CheckConsistency(currBlockCallTreeItem.CoreIecplObject))
                                    {
                                        Add(currBlockCallTreeItem);
                                    }
                                }
                                else
                                {
                                    Add(currBlockCallTreeItem);
                                }

                                previousTreeItem = currBlockCallTreeItem;
                            }
                        }
                        else
                        {
                            //CPU DBs
                            bool isAdded = false;
                            // Data blocks in the DB language are left out. Every other non-code
                            // block is added, including DBs that fail that check.
                            if (coreObj.IsTypeOf(DataBlockData.FullName))
                            {
                                isAdded = CheckCPUDB(coreObj);
                            }

                            if (!isAdded)
                            {
                                Add(currBlockCallTreeItem);
                                previousTreeItem = currBlockCallTreeItem;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Finds all calledBlocks of a given object (usually a block) and add it to its childrenCollection
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        internal bool GetCallReferencedBlocks(ICoreObject block)
        {
            // Lists the callees of block as rows of this collection and reports whether any row
            // was added. Precomputed CrossRefCallees take precedence. Only when there are none are
            // the callees found through the block's ident manager, followed by the multi-instances
            // from its interface.
            bool isObjectAdded = false;
            var iBusinessLogicObject = IecplUtilitiesFacade.Instance.GetIECPLObject(block);

            var callees = CrossRefCallees(iBusinessLogicObject);

            if (callees.Any())
            {
                foreach (var item in callees)
                {
                    CallTreeItem newItem = new CallTreeItem(CallFactory, WorkingContext, m_CallFilter)
                    {
                        HierarchyLevel = CurrentHierarchyLevel,
                        Key = item.CoreObject.Id,
                        Parent = ParentTreeItem,
                        CoreIecplObject = item.CoreObject
                    };

                    if (m_CallFilter.ShowOnlyConflicts)
                    {
                        if (AnalyseChildOnlyConflictsTree(newItem))
                        {
                            // Add returns the row's position, so a non-negative value counts as
                            // added.
                            isObjectAdded |= Add(newItem) >= 0;
                        }
                    }
                    else
                    {
                        isObjectAdded |= Add(newItem) >= 0;
                    }
                }
            }
            else
            {
                // Expansion needs a live block and a parent row that is not marked recursive. The
                // parent's level must also be below 127, which bounds the tree's depth. Example: a
                // parent at level 127 gets no callees listed here.
                if (block != null && !block.IsDeleting && !block.IsDeleted && !ParentTreeItem.RecFlag && ParentTreeItem.HierarchyLevel < 127)
                {
                    //We neither want nor need to make multi context ident count go up. The only reason is that typical CallStructure calls will otherwise be aborted with OutOfMemox.
                    if (iBusinessLogicObject == null)
                    {
                        throw new CrossRefException("could not load block BL - TRef?", "callerBlock");
                    }

                    using (iBusinessLogicObject.IdentManager.Register(IdentManagerRegisterMode.IdentManagerRegisteredForReadingWithDeepContext))
                    {
                        // Type operands, global accesses, instructions and interface accesses are
                        // searched. Each kind takes its own path below.
                        IList<Type> typesToSearch = new List<Type>
                        {
                            typeof(ITypeOperand),
                            typeof(IGlobalAccess),
                            typeof(IInstruction),
                            typeof(IInterfaceAccess)
                        };

                        var relevantCallerBlockIdents = m_IdentQueryService.TryGetAllRelatedIdentsFromBlock(typesToSearch, iBusinessLogicObject.IdentManager);

                        foreach (var calleeIdent in relevantCallerBlockIdents)
                        {
                            ICoreObject programBlock = GetProgramBlock(calleeIdent);

                            // dont't consider programBlock which is reference to refType as calleeIdent
                            if (programBlock != null && programBlock.IsTypeOf(SystemDatatypeData.FullName))
                            {
                                continue;
                            }

                            // A callee whose block is missing, refers to another project or is
                            // deleted is still shown. An interface access becomes a multi-instance
                            // row, and anything else becomes a textual reference row.
                            if (programBlock == null || programBlock.IsTRef || programBlock.IsDeleted)
                            {
                                if (calleeIdent is IInterfaceAccess)
                                {
                                    isObjectAdded |= AddMultiInstanceAccessItem((calleeIdent as IInterfaceAccess));
                                }
                                else
                                {
                                    isObjectAdded |= AddTextualReference(calleeIdent, programBlock);
                                }

                                continue;
                            }

                            // For blocks whose subtype starts with "FB", in any letter case, the
                            // instance-DB route runs first. If it reports success, this ident
                            // needs no further handling.
                            if (CoreExtensionFacade.Instance.GetCoreAttributes(programBlock).Subtype.StartsWith("FB", StringComparison.InvariantCultureIgnoreCase) // performance gain for calls with instance dbs derived from FB
                              && TryAddInstanceDBs(calleeIdent, ParentTreeItem, programBlock, ref isObjectAdded))
                            {
                                continue;
                            }

                            // Callees without visible locations get no row.
                            List<XRefLocationInfoContainer> calls = GetAllBlockLocations(calleeIdent, programBlock);

                            if (calls.Count == 0)
                            {
                                continue;
                            }

                            // Global accesses become GlobalAccess rows. CheckDbAccessKind then
                            // decides whether they are added, which also filters out rows already
                            // present.
                            if (calleeIdent is IGlobalAccess)
                            {
                                var newItem = CreateCallTreeItem(PSConstants.XRefCallBlockType.GlobalAccess, calls, ParentTreeItem, programBlock, calleeIdent);

                                if (newItem != null)
                                {
                                    CheckDbAccessKind(calleeIdent, ref isObjectAdded, newItem, ParentTreeItem);
                                }

                                continue;
                            }

                            // FC calls are handled one location at a time. Without
                            // CombineMultipleCalls, each location becomes its own row. With it,
                            // all "UC" locations share one row, all "CC" locations share another,
                            // and all "Call" locations share fcItem; every location is appended to
                            // its group's row.
                            if (calleeIdent is IFCBlock)
                            {
                                CallTreeItem fcItem = null;
                                CallTreeItem uCCycleItem = null;
                                CallTreeItem callOrPosInvCycleItem = null;

                                foreach (XRefLocationInfoContainer location in calls)
                                {
                                    if (m_CallFilter.CombineMultipleCalls)
                                    {
                                        if (location.AccessKind == "UC"
                                                        || location.AccessKind == "CC")
                                        {
                                            CallTreeItem newItem = new CallTreeItem(CallFactory, WorkingContext, m_CallFilter)
                                            {
                                                XRefBlockType = PSConstants.XRefCallBlockType.FC,
                                                HierarchyLevel = CurrentHierarchyLevel,
                                                Key = programBlock.Id,
                                                Parent = ParentTreeItem,
                                                CoreIecplObject = programBlock,
                                                Ident = calleeIdent
                                            };
                                            if (m_CallFilter.CombineMultipleCalls)
                                            {
                                                if (location.AccessKind == "UC")
                                                {
                                                    if (uCCycleItem == null)
                                                    {
                                                        uCCycleItem = newItem;
                                                    }
                                                    else
                                                    {
                                                        newItem = uCCycleItem;
                                                    }
                                                }
                                                else //CC
                                                {
                                                    if (callOrPosInvCycleItem == null)
                                                    {
                                                        callOrPosInvCycleItem = newItem;
                                                    }
                                                    else
                                                    {
                                                        newItem = callOrPosInvCycleItem;
                                                    }
                                                }

                                                newItem.XRefLocations.Add(location);
                                                newItem.SetDetailString(location);
                                            }
                                            else
                                            {
                                                newItem.XRefLocations.Add(location);
                                                newItem.SetDetailString(location);
                                            }

                                            // RecFlag marks a row whose block already appears
                                            // among its ancestors, so that row is not expanded any
                                            // further.
                                            newItem.RecFlag = CheckRecursion(newItem, newItem.Key);
                                            newItem.SetDetailString(location);

                                            isObjectAdded |= TryAddCallTreeItem(newItem);
                                        }
                                        else
                                            if (location.AccessKind == "Call")
                                        {
                                            if (fcItem == null)
                                            {
                                                fcItem = new CallTreeItem(CallFactory, WorkingContext, m_CallFilter)
                                                {
                                                    XRefBlockType = PSConstants.XRefCallBlockType.FC,
                                                    HierarchyLevel = CurrentHierarchyLevel,
                                                    Key = programBlock.Id,
                                                    Parent = ParentTreeItem,
                                                    CoreIecplObject = programBlock,
                                                    Ident = calleeIdent
                                                };
                                            }
                                            fcItem.XRefLocations.Add(location);
                                            fcItem.XRefLocationInfo = location;
                                            fcItem.RecFlag = CheckRecursion(fcItem, fcItem.Key);
                                            fcItem.SetDetailString(location);

                                            isObjectAdded |= TryAddCallTreeItem(fcItem);
                                        }
                                    }
                                    else
                                    {
                                        CallTreeItem newItem = new CallTreeItem(CallFactory, WorkingContext, m_CallFilter)
                                        {
                                            XRefBlockType = PSConstants.XRefCallBlockType.FC,
                                            HierarchyLevel = CurrentHierarchyLevel,
                                            Key = programBlock.Id,
                                            Parent = ParentTreeItem,
                                            CoreIecplObject = programBlock,
                                            Ident = calleeIdent
                                        };
                                        newItem.XRefLocations.Add(location);
                                        newItem.XRefLocationInfo = location;
                                        newItem.SetDetailString(location);
                                        newItem.RecFlag = CheckRecursion(newItem, newItem.Key);

                                        isObjectAdded |= TryAddCallTreeItem(newItem);
                                    }
                                }
                            }
                            else
                            {
                                // Every other callee kind, such as FBs and DBs, is built through
                                // CreateCallTreeItem with FB as its starting type.
                                // CheckDbAccessKind then decides whether the row is added.
                                CallTreeItem newItem = CreateCallTreeItem(PSConstants.XRefCallBlockType.FB, calls, ParentTreeItem, programBlock, calleeIdent);

                                if (newItem != null)
                                {
                                    CheckDbAccessKind(calleeIdent, ref isObjectAdded, newItem, ParentTreeItem);
                                }
                            }
                        }
                    }

                    // Blocks used as member types in the parent's interface are added after the
                    // ident loop, and they can add rows even when no ident did.
                    isObjectAdded |= AddMultiinstances(ParentTreeItem);
                }
            }

            return isObjectAdded;
        }

        /// <summary>
        /// A callee with no block to follow (missing, a reference to another project, or deleted) is shown by its
        /// ident: one item without children, with the ident's locations in the calling block; it is marked as a
        /// reference to another project where its block is one.
        /// </summary>
        private bool AddTextualReference(IIdent calleeIdent, ICoreObject programBlock)
        {
            // Locations are read for the parent row's block, because programBlock can be null
            // here. A callee without visible locations adds nothing.
            List<XRefLocationInfoContainer> calls = GetAllBlockLocations(calleeIdent, ParentTreeItem.CoreIecplObject);
            if (calls.Count == 0)
            {
                return false;
            }

            bool isTRef = programBlock != null && programBlock.IsTRef;
            // A textual reference has a null key, has no children, and carries all of its
            // locations. The first location is used as the detail text.
            CallTreeItem newItem = new CallTreeItem(CallFactory, WorkingContext, m_CallFilter)
            {
                XRefBlockType = isTRef ? PSConstants.XRefCallBlockType.TRef : PSConstants.XRefCallBlockType.Undef,
                HierarchyLevel = CurrentHierarchyLevel,
                Key = ObjectId.Null,
                HasChildren = false,
                Parent = ParentTreeItem,
                CoreIecplObject = isTRef ? programBlock : null,
                Ident = calleeIdent,
                XRefLocations = calls,
                XRefLocationInfo = calls[0]
            };
            newItem.Details = calls[0].Location;

            return TryAddCallTreeItem(newItem);
        }

        /// <summary>
        /// Adds rows for an interface access whose type class is MFBT, using the block that
        /// implements that type. Other type classes and idents in the ValueFault state add nothing,
        /// and so does a type whose block cannot be found.
        /// </summary>
        private bool AddMultiInstanceAccessItem(IInterfaceAccess calleeIdent)
        {
            bool isObjectAdded = false;

            List<CrossRefLocation> calls = calleeIdent.Locations.ToList();
            var type = calleeIdent.Type;

            if (type.TypeClass != TypeClass.MFBT || calleeIdent.IdentState == IdentStates.ValueFault)
            {
                return false;
            }

            char[] whitespaceAndSlashAndDoubleQuote = new char[] { '\\', '"' };
            // Backslash and double-quote characters are trimmed from both ends of the type name.
            // Example: "Valve_FB" written with quotes becomes Valve_FB.
            string name = type.Name.Trim(whitespaceAndSlashAndDoubleQuote);

            // The label shown for each location is the block name, then ", #", then the first
            // access object's name. Example: Valve_FB, #inst.
            string callee = name + ", #";

            if (calleeIdent.AccessObjects != null && calleeIdent.AccessObjects.Length > 0)
            {
                callee += calleeIdent.AccessObjects[0].Name;
            }

            // First looks for an instruction with this name used in Block. If none is found, it
            // asks the block service for a block with that name on Block's target. A match through
            // an instruction also replaces the name in the label.
            ICoreObject programBlock = FindPossibleInstructionImplementation(Block, name);

            if (programBlock == null)
            {
                IBlockService blockService = WorkingContextExtensionFacade.Instance.GetCommonService<IBlockService>(WorkingContext);
                programBlock = blockService.FindBlockByName(Block.GetTarget(), BlockClass.Unknown, name);
            }
            else
            {
                name = programBlock.GetName();
                callee = name + ", #";
                if (calleeIdent.AccessObjects != null && calleeIdent.AccessObjects.Length > 0)
                {
                    callee += calleeIdent.AccessObjects[0].Name;
                }
            }

            if (programBlock == null)
            {
                return false;
            }

            // With CombineMultipleCalls, one row collects all locations, but only when the first
            // location's access kind is a multi-instance or parameter-instance kind.
            if (m_CallFilter.CombineMultipleCalls)
            {
                if (!IsAccessKindMultiOrParameterInstance(calls[0].AccessKind))
                {
                    return false;
                }

                CallTreeItem newItem = new CallTreeItem(CallFactory, WorkingContext, m_CallFilter)
                {
                    Key = ObjectId.Null,
                    HasChildren = false,
                    CoreIecplObject = programBlock,
                    HierarchyLevel = CurrentHierarchyLevel,
                    Parent = ParentTreeItem,
                    Ident = calleeIdent,
                    XRefBlockType = PSConstants.XRefCallBlockType.MultiInstanceDB
                };

                for (int i = 0; i < calls.Count; i++)
                {
                    XRefLocationInfoContainer xrefLocation = GetInternalXRefLocation(calls[i]);
                    xrefLocation.Name = callee;
                    newItem.XRefLocations.Add(xrefLocation);
                   
                    // Locations inside a network get their text from the network location service
                    // for the parent's block. Others keep the text set by GetInternalXRefLocation.
                    if (xrefLocation.NetID > 0)
                    {
                        xrefLocation.Location = LocationTextService.GetXRefLocationUIText(ParentTreeItem.CoreIecplObject, xrefLocation.NetID,
                                                                                          xrefLocation.UID).ToString();
                    }


                    newItem.SetDetailString(xrefLocation);
                }

                isObjectAdded = TryAddCallTreeItem(newItem);
            }
            else
            {
                // Without combining, each location of one of the four listed access kinds becomes
                // its own row. Locations of other kinds are ignored.
                for (int i = 0; i < calls.Count; ++i)
                {
                    CrossRefLocation location = calls[i];

                    if (location.AccessKind == CrossRefAccessKind.Value ||
                            location.AccessKind == CrossRefAccessKind.Symbol ||
                            location.AccessKind == CrossRefAccessKind.InterfaceAccessToMultipleInstance ||
                            location.AccessKind == CrossRefAccessKind.TempOldValueCreationAccessToMultipleInstance)
                    {
                        CallTreeItem newItem = new CallTreeItem(CallFactory, WorkingContext, m_CallFilter)
                        {
                            Key = ObjectId.Null,
                            HasChildren = false,
                            CoreIecplObject = programBlock,
                            HierarchyLevel = CurrentHierarchyLevel,
                            Parent = ParentTreeItem,
                            Ident = calleeIdent,
                            XRefBlockType = PSConstants.XRefCallBlockType.MultiInstanceDB
                        };

                        XRefLocationInfoContainer xrefLocation = GetInternalXRefLocation(location);
                        xrefLocation.Name = callee;
                        newItem.XRefLocations.Add(xrefLocation);
                        if (xrefLocation.NetID > 0)
                        {
                            xrefLocation.Location = LocationTextService.GetXRefLocationUIText(ParentTreeItem.CoreIecplObject, xrefLocation.NetID,
                                                                                              xrefLocation.UID).ToString();
                        }

                        newItem.SetDetailString(xrefLocation);

                        if (m_CallFilter.ShowOnlyConflicts)
                        {
                            if (AnalyseChildOnlyConflictsTree(newItem))
                            {
                                isObjectAdded |= Add(newItem) >= 0;
                            }
                        }
                        else
                        {
                            isObjectAdded |= Add(newItem) >= 0;
                        }
                    }
                }
            }

            return isObjectAdded;
        }

        /// <summary>
        /// Adds the row directly, or in the conflicts-only view only when
        /// AnalyseChildOnlyConflictsTree keeps it. It returns whether Add placed the row.
        /// </summary>
        private bool TryAddCallTreeItem(CallTreeItem cti)
        {
            bool isObjectAdded = false;
            if (m_CallFilter.ShowOnlyConflicts)
            {
                if (AnalyseChildOnlyConflictsTree(cti))
                {
                    isObjectAdded = Add(cti) >= 0;
                }
            }
            else
            {
                isObjectAdded = Add(cti) >= 0;
            }
            return isObjectAdded;
        }

        /// <summary>
        /// Returns the library part behind the first instruction ident in callerBlock whose name
        /// equals instructionName exactly, or null if there is none. It throws ArgumentException
        /// when the block's business logic cannot be loaded.
        /// </summary>
        private ICoreObject FindPossibleInstructionImplementation(ICoreObject callerBlock, string instructionName)
        {
            IIECPLObject callerBlockBL = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(callerBlock) as IIECPLObject;

            if (callerBlockBL == null)
            {
                throw new ArgumentException("could not load block BL - TRef?", "callerBlock");
            }

            using (callerBlockBL.IdentManager.Register(IdentManagerRegisterMode.IdentManagerRegisteredForReadingWithTextualReferences))
            {
                IList<Type> typesToSearch = new List<Type>
                {
                    typeof (IInstruction)
                };

                var relevantCallerBlockIdents = m_IdentQueryService.TryGetAllRelatedIdentsFromBlock(typesToSearch, callerBlockBL.IdentManager);

                foreach (IInstruction calleeIdent in relevantCallerBlockIdents)
                {
                    if (calleeIdent.Name == instructionName)
                    {
                        return GetLibraryPartFromInstructionIdent(calleeIdent);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Converts a cross-reference location into display data. For FBD, LAD and this BRIVOBEX
        /// language, the location text comes from the network text service. For other languages, it
        /// reads "Block NW&lt;n&gt; (comment)", using the compile unit's comment in the default
        /// language when that comment is non-empty.
        /// </summary>
        private XRefLocationInfoContainer GetInternalXRefLocation(CrossRefLocation location)
        {
            XRefLocationInfoContainer newInfo = new XRefLocationInfoContainer();
            newInfo.AccessKind = location.AccessKind.ToString();
            newInfo.Name = location.Name;
            newInfo.NetID = location.NetId;
            newInfo.OperationId = location.OperationId;
            newInfo.UID = location.UId;
            newInfo.XRefHidden = location.Hidden;

            // The language of Block, not of the callee, chooses how the location text is built. A
            // block that is not a code block takes the compile-unit path.
            var codeBlock = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(Block) as ICodeBlock;

            if ((codeBlock != null && codeBlock.Language == BlockHandlingLanguage.FBD) ||
                (codeBlock != null && codeBlock.Language == BlockHandlingLanguage.BRIVOBEX_910715) ||
                (codeBlock != null && codeBlock.Language == BlockHandlingLanguage.LAD))
            {
                if (location.NetId > 0)
                {
                    newInfo.Location = LocationTextService.GetXRefLocationUIText(codeBlock.CoreObject, location.NetId, location.UId).ToString();
                }
            }
            else
            {
                ICompileUnitData compileUnitData;
                // GetCompileUnit returns a one-based number, and 0 when the network is unknown. In
                // that case Location stays unset. Example: a NetId found at position 2 of a block
                // named Main with the comment Init reads "Main NW3 (Init)".
                var compileUnitIndex = GetCompileUnit(location.NetId, out compileUnitData);

                if (compileUnitIndex > 0)
                {
                    StringBuilder cuName = new StringBuilder();

                    cuName.Append(Block.GetName());
                    cuName.Append(" NW");
                    cuName.Append(compileUnitIndex);

                    CoreTextAttribute comment = CoreExtensionFacade.Instance.GetCoreAttributes(compileUnitData.CoreObject).Comment;

                    if (comment != null)
                    {
                        var tmpComment = comment[compileUnitData.CoreObject.Context.DefaultLanguage];

                        if (!string.IsNullOrEmpty(tmpComment))
                        {
                            cuName.Append(" (");
                            cuName.Append(tmpComment);
                            cuName.Append(")");
                        }
                    }
                    newInfo.Location = cuName.ToString();
                }
            }

            return newInfo;
        }

        /// <summary>
        /// Adds a row for a callee that is not an instance DB. Rows already present are skipped
        /// when calls are combined, and always for global accesses. IAufDBBlock idents are never
        /// added here, since CreateCallTreeItem has already handled them. isObjectAdded is only
        /// ever raised, never cleared.
        /// </summary>
        private void CheckDbAccessKind(IIdent calleeIdent, ref bool isObjectAdded, CallTreeItem newItem, PSGridObjectBase parent)
        {
            if (m_CallFilter.CombineMultipleCalls)
            {
                if (Contains(newItem))
                {
                    return;
                }
            }

            if (calleeIdent is IGlobalAccess && Contains(newItem))
            {
                return;
            }

            if (calleeIdent is IAufDBBlock == false)
            {
                if (m_CallFilter.ShowOnlyConflicts)
                {
                    if (AnalyseChildOnlyConflictsTree(newItem))
                    {
                        // The comparison binds tighter than the bitwise or, so this is
                        // isObjectAdded OR (Add returned a position).
                        isObjectAdded = isObjectAdded | Add(newItem) >= 0;
                    }
                }
                else
                {
                    // Walks up the ancestors and records the first one with the same Address as
                    // the new row in Duplicates, together with the row itself. Recursive rows and
                    // objects already listed are left alone.
                    for (PSGridObjectBase pGridObjectBase = parent; pGridObjectBase != null; pGridObjectBase = pGridObjectBase.Parent)
                    {
                        if (newItem.Address == pGridObjectBase.Address && !newItem.RecFlag && !CallFactory.Duplicates.Contains(newItem.CoreIecplObject)
                            && !CallFactory.Duplicates.Contains(parent.CoreIecplObject))
                        {
                            CallFactory.Duplicates.Add(newItem.CoreIecplObject);
                            CallFactory.Duplicates.Add(pGridObjectBase.CoreIecplObject);
                            break;
                        }
                    }

                    // DB-dependent idents, instructions, FB templates and DBs in the DB language
                    // get no row here.
                    if (!(calleeIdent is IDepDBBlock) && !(calleeIdent is IInstruction) &&
                        !CheckSFBSFCB(newItem.CoreIecplObject) && !CheckCPUDB(newItem.CoreIecplObject))
                    {
                        Add(newItem);
                        isObjectAdded = true;
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether a row belongs in the conflicts-only view. It does when its own check
        /// reports a conflict or it is a duplicate, or when at least one child was added after
        /// expanding it. Expansion builds the child collection right away. Recursive rows are not
        /// expanded, and a row whose children cannot be created is kept.
        /// </summary>
        private bool AnalyseChildOnlyConflictsTree(CallTreeItem newItem)
        {
            bool isObjectAdded = false;
            if (newItem.CheckConsistency(newItem.CoreIecplObject) || newItem.Duplicate)
            {
                isObjectAdded = true;
            }

            if (newItem.HasChildren && !newItem.RecFlag)
            {
                IDomainGridObjectCollection childs = newItem.GetChildren("", GridCollection);

                if (childs != null)
                {
                    CallCollection callCollection = childs as CallCollection;

                    if (callCollection != null && callCollection.GetCallReferencedBlocks(newItem.CoreIecplObject))
                    {
                        isObjectAdded = true;
                    }
                }
                else
                {
                    isObjectAdded = true;
                }
            }

            return isObjectAdded;
        }

        /// <summary>
        /// Creates one row per location. Each row carries the full location list and uses its own
        /// location as detail, and the last row created is returned. With CombineMultipleCalls, an
        /// existing row with the same key and name stops the loop, so the result is null when this
        /// happens at the first location. Which rows are actually added depends on the ident kind.
        /// </summary>
        private CallTreeItem CreateCallTreeItem(PSConstants.XRefCallBlockType xRefCallBlockType, List<XRefLocationInfoContainer> xrefLocations,
            CallTreeItem parent, ICoreObject programBlock, IIdent calleeIdent)
        {
            CallTreeItem newItem = null;

            foreach (XRefLocationInfoContainer location in xrefLocations)
            {
                CallTreeItem foundItem;

                if (TryGetGridItem(programBlock.Id, programBlock.GetName(), out foundItem) && m_CallFilter.CombineMultipleCalls)
                {
                    break;
                }

                newItem = new CallTreeItem(CallFactory, WorkingContext, m_CallFilter)
                {
                    XRefBlockType = xRefCallBlockType,
                    HierarchyLevel = CurrentHierarchyLevel,
                    Key = programBlock.Id,
                    Parent = parent,
                    CoreIecplObject = programBlock,
                    Ident = calleeIdent,
                    XRefLocations = xrefLocations,
                    XRefLocationInfo = location
                };

                if (programBlock.IsTypeOf(CodeBlockData.FullName))
                {
                    newItem.SetDetailString(location);
                }
                else
                {
                    newItem.Details = location.Location;
                }

                // Every row built here is checked for recursion against the callee block's id.
                newItem.RecFlag = CheckRecursion(newItem, programBlock.Id);

                IGeneralDataBlockSourceData generalDataBlockData = newItem.CoreIecplObject.GetAttributeSet<IGeneralDataBlockSourceData>(false);

                // Instance DBs are recorded as reached, so GetBlocks will not list them as
                // top-level rows.
                if (calleeIdent is IAufDBBlock)
                {
                    var instanceDBFromFB = newItem.CoreIecplObject.GetLinkedObject(DataBlockData.IsGeneratedFrom, GetLinkedObjectsFlags.RTX);

                    if (!m_BlocksReferencedByOb.ContainsKey(newItem.CoreIecplObject.Id))
                    {
                        m_BlocksReferencedByOb.Add(newItem.CoreIecplObject.Id, newItem.CoreIecplObject);
                    }

                    // A DB generated from an FB template is shown as a LibraryInstanceDB when the
                    // access is an "InstanceDB" access. It is added in either case.
                    if (instanceDBFromFB != null && CheckSFBSFCB(instanceDBFromFB))
                    {
                        if (location.AccessKind == "InstanceDB")
                        {
                            newItem.InstanceDB = newItem.CoreIecplObject;
                            newItem.InstanceDbIdent = calleeIdent as IDBBlock;
                            newItem.XRefBlockType = PSConstants.XRefCallBlockType.LibraryInstanceDB;
                        }

                        Add(newItem);
                    }
                    else
                    {
                        // Otherwise the type follows the DB's data block type. A row is added when
                        // the DB has no generating link and the access is "InstanceDB", or when
                        // the access is anything other than "InstanceDB". An "InstanceDB" access
                        // to a DB generated from another block adds nothing here.
                        AnalyzeXRefBlockTypeAccordingToDbType(generalDataBlockData, newItem);

                        if (instanceDBFromFB == null && location.AccessKind == "InstanceDB")
                        {
                            Add(newItem);
                        }

                        if (location.AccessKind != "InstanceDB")
                        {
                            Add(newItem);
                        }
                    }
                }

                if (calleeIdent is IDepDBBlock)
                {
                    AnalyzeXRefBlockTypeAccordingToDbType(generalDataBlockData, newItem);

                    Add(newItem);
                }

                // Instruction rows are added once per location, or only for the first location
                // when calls are combined.
                if (calleeIdent is IInstruction)
                {
                    Add(newItem);

                    if (m_CallFilter.CombineMultipleCalls)
                    {
                        break;
                    }
                }

                // Other rows are added at the end only in the conflicts-only view, and only when
                // the row is not a global access, not combined, not an interface row, has no
                // children, is in the Ok state, has a grid collection, and passes
                // AnalyseChildOnlyConflictsTree.
                if (calleeIdent is IGlobalAccess || m_CallFilter.CombineMultipleCalls || newItem.IsMfbUdtIdent ||
                    !m_CallFilter.ShowOnlyConflicts || newItem.HasChildren || newItem.DirtyFlag != IdentStates.Ok || GridCollection == null ||
                    !AnalyseChildOnlyConflictsTree(newItem))
                {
                    continue;
                }

                Add(newItem);

            }

            return newItem;
        }

        /// <summary>
        /// AnalyzeXRefBlockTypeAccordingToDbType 
        /// </summary>
        /// <param name="generalDataBlockData"></param>
        /// <param name="callItem"></param>
        private static void AnalyzeXRefBlockTypeAccordingToDbType(IGeneralDataBlockSourceData generalDataBlockData, CallTreeItem callItem)
        {
            // The data block type chooses the shown type. Example: an ArrayDB gives an ArrayDB
            // row, and a DBFromUDT gives a DBFromUDT row. Multi-instance and FB-dependent DBs
            // become InstanceDB rows only when the row already has an instance DB ident; otherwise
            // the type is left unchanged. generalDataBlockData must not be null.
            DatablockType dbType = (DatablockType)generalDataBlockData.Type;

            switch (dbType)
            {
                case DatablockType.ArrayDB:
                    callItem.XRefBlockType = PSConstants.XRefCallBlockType.ArrayDB;
                    break;
                case DatablockType.TechnologyObjectDBStoredInUDT:
                case DatablockType.HighLevelIdentDatablock:
                case DatablockType.DBFromUDT:
                    callItem.XRefBlockType = PSConstants.XRefCallBlockType.DBFromUDT;
                    break;
                case DatablockType.MultiInstanceDB:
                case DatablockType.FBDepDatablock:
                    if (callItem.InstanceDbIdent != null)
                    {
                        callItem.XRefBlockType = PSConstants.XRefCallBlockType.InstanceDB;
                    }
                    break;
                default:
                    callItem.XRefBlockType = PSConstants.XRefCallBlockType.GlobalDB;
                    break;
            }
        }
        /// <summary>
        /// Gets the GridCollection Item if the Key and Name are the same
        /// </summary>
        /// <param name="key">The key</param>
        /// <param name="xrefLocName">The XrefLocation name</param>
        /// <param name="foundItem">The found CallTreeItem</param>
        /// <returns>True if the CallTreeItem has been found</returns>
        private bool TryGetGridItem(ObjectId key, string xrefLocName, out CallTreeItem foundItem)
        {
            // Returns the first row with the same key whose object's name equals xrefLocName.
            foreach (IDomainGridObject item in ChildrenCollection)
            {
                CallTreeItem treeItem = item as CallTreeItem;

                if (treeItem != null && treeItem.Key == key && xrefLocName == treeItem.CoreIecplObject.GetName())
                {
                    foundItem = treeItem;
                    return true;
                }
            }

            foundItem = null;
            return false;
        }

        /// <summary>
        /// Adds one Interface row for each block used as a type in the parent's interface, with a
        /// location labelled by the "Interface" resource text. With CombineMultipleCalls, a row
        /// with the same key and type absorbs the new location instead of getting a twin.
        /// AnalyseChildOnlyConflictsTree also runs in that check, so the new row's children are
        /// expanded even outside the conflicts-only view.
        /// </summary>
        private bool AddMultiinstances(CallTreeItem parent)
        {
            bool isObjectAdded = false;

            foreach (var mfbUsage in InterfaceModelHelper.EnumerateBlocksUsedInBlockInterfaceForXRef(parent.CoreIecplObject))
            {
                // Skip UDTs here, because they are already handled in normal XRef search.
                if (mfbUsage.ReferencedBlock.IsTypeOf(UserTypeData.FullName) ||
                    // Additionally skip SYSTEM_DB here, because they are already handled in normal XRef search.
                    mfbUsage.ReferencedBlock.IsTypeOf(SystemDatatypeData.FullName) ||
                    // Skip all SFB templates as they can't be used in BIs as datatypes or as ..MultiInstance.. calls.
                    mfbUsage.ReferencedBlock.IsTypeOf(FunctionBlockTemplateData.FullName) ||
                    CheckSFBSFCB(mfbUsage.ReferencedBlock))
                {
                    continue;
                }

                XRefLocationInfoContainer interfaceTypeLoc = new XRefLocationInfoContainer()
                {
                    AccessKind = mfbUsage.AccessKind.ToString(),
                    Name = mfbUsage.MemberName,
                    UID = mfbUsage.UID,
                    Location = CallFactory.ResourceManager.GetString("Interface"),
                    XRefHidden = mfbUsage.IsHiddenMember
                };

                CallTreeItem newItem = new CallTreeItem(CallFactory, WorkingContext, m_CallFilter)
                {
                    XRefBlockType = PSConstants.XRefCallBlockType.Interface,
                    HierarchyLevel = CurrentHierarchyLevel,
                    CoreIecplObject = mfbUsage.ReferencedBlock,
                    IsMfbUdtIdent = true,
                    Key = mfbUsage.ReferencedBlock.Id,
                    Parent = parent,
                    XRefLocationInfo = interfaceTypeLoc
                };

                newItem.SetDetailString(interfaceTypeLoc);

                CallTreeItem foundItem;

                if (m_CallFilter.CombineMultipleCalls && TryGetGridObjectByCoreObjectId(newItem.Key, out foundItem) && AnalyseChildOnlyConflictsTree(newItem))
                {
                    if (foundItem.XRefBlockType == newItem.XRefBlockType) //existing conflicts with UC calls are impossible
                    {
                        foundItem.XRefLocations.Add(newItem.XRefLocationInfo);
                        isObjectAdded = true;
                        continue;
                    }
                }

                isObjectAdded |= TryAddCallTreeItem(newItem);
            }

            return isObjectAdded;
        }

        /// <summary>
        /// Matches on Key alone and returns the first such row.
        /// </summary>
        private bool TryGetGridObjectByCoreObjectId(ObjectId key, out CallTreeItem foundItem)
        {
            foreach (CallTreeItem item in ChildrenCollection)
            {
                if (item.Key == key)
                {
                    foundItem = item;
                    return true;
                }
            }

            foundItem = null;
            return false;
        }

        /// <summary>
        /// TryAddInstanceDBs
        /// </summary>
        /// <returns>true if added to grid</returns>
        private bool TryAddInstanceDBs(IIdent calleeIdent, CallTreeItem parent, ICoreObject programBlock, ref bool isObjectAdded)
        {
            bool addCall = false;
            List<FbDbInstanceInfoContainer> instanceDBsFromFb = GetInstanceDbs(calleeIdent, programBlock);

            List<XRefLocationInfoContainer> xRefLocations;

            if (TryGetXRefLocations(calleeIdent, programBlock, instanceDBsFromFb, out xRefLocations))
            {
                //vars necessary for combining calls
                bool firstCall = false;
                ICoreObject lastInstanceDB = null;
                CallTreeItem lastAddedItem = null;
                CallTreeItem posInvCycleNewItem = null;
                CallTreeItem callOrSymFCOCCNewItem = null;

                foreach (XRefLocationInfoContainer location in xRefLocations)
                {
                    if (location.AccessKind == "UC"
                        || location.AccessKind == "CC")
                    {
                        CallTreeItem newItem = new CallTreeItem(CallFactory, WorkingContext, m_CallFilter)
                        {
                            XRefBlockType = PSConstants.XRefCallBlockType.FB,
                            HierarchyLevel = CurrentHierarchyLevel,
                            Key = programBlock.Id,
                            Parent = parent,
                            CoreIecplObject = programBlock,
                            Ident = calleeIdent
                        };
                        if (m_CallFilter.CombineMultipleCalls)
                        {
                            if (location.AccessKind == "UC")
                            {
                                if (posInvCycleNewItem == null)
                                {
                                    posInvCycleNewItem = newItem;
                                }
                                else
                                {
                                    newItem = posInvCycleNewItem;
                                }
                            }
                            else //CC
                            {
                                if (callOrSymFCOCCNewItem == null)
                                {
                                    callOrSymFCOCCNewItem = newItem;
                                }
                                else
                                {
                                    newItem = callOrSymFCOCCNewItem;
                                }
                            }

                            newItem.XRefLocations.Add(location);
                            newItem.SetDetailString(location);
                        }
                        else
                        {
                            newItem.XRefLocations.Add(location);
                            newItem.XRefLocationInfo = location;
                            newItem.SetDetailString(location);
                        }

                        newItem.RecFlag = CheckRecursion(newItem, newItem.Key);

                        if (m_CallFilter.ShowOnlyConflicts)
                        {
                            if (AnalyseChildOnlyConflictsTree(newItem))
                            {
                                Add(newItem);
                            }
                        }
                        else
                        {
                            // Outside the conflicts-only view, "UC" and "CC" rows take the current
                            // block as their instance DB.
                            newItem.InstanceDB = Block;

                            if (!CheckSFBSFCB(newItem.CoreIecplObject) && !newItem.CoreIecplObject.IsTypeOf(IECPLInstructionProxyData.FullName))
                            {
                                IGeneralBlockSourceData generalBlockData = Block.GetAttributeSet<IGeneralBlockSourceData>(false);

                                bool isBRIVOBEXGraphCall = false;

                                if (generalBlockData != null)
                                {
                                    ProgrammingLanguage sourceLanguage = generalBlockData.BlockLanguage;

                                    // isBRIVOBEXGraphCall is set for blocks written in RGRAPH_608.
                                    // That alone lets the row through the access-kind check below.
                                    if (sourceLanguage == ProgrammingLanguage.RGRAPH_608)
                                    {
                                        isBRIVOBEXGraphCall = true;
                                    }
                                }

                                if (location.AccessKind != "InstanceDB"
                                    && location.AccessKind != "Call" || isBRIVOBEXGraphCall)
                                { 
                                  Add(newItem);
                                }
                            }

                            // Instruction-proxy rows are added regardless of the access kind.
                            if (newItem.CoreIecplObject.IsTypeOf(IECPLInstructionProxyData.FullName))
                            {
                                Add(newItem);
                            }
                        }

                        addCall = true;
                    }
                    else if (location.AccessKind == "Call" && !firstCall)
                    {
                        // Each instance-DB entry becomes an InstanceDB row. With combining, an
                        // entry with the same DbBlock as the previous one adds its location to the
                        // last added row instead. Example: the entries DB1, DB1, DB2 give two
                        // rows, DB1 with two locations and DB2 with one.
                        foreach (FbDbInstanceInfoContainer instanceIdentInfo in instanceDBsFromFb)
                        {
                            if (instanceIdentInfo != null)
                            {
                                if (!m_CallFilter.CombineMultipleCalls || lastInstanceDB == null || !lastInstanceDB.Equals(instanceIdentInfo.DbBlock))
                                {
                                    CallTreeItem newItem = new CallTreeItem(CallFactory, WorkingContext, m_CallFilter)
                                    {
                                        HierarchyLevel = CurrentHierarchyLevel,
                                        Key = programBlock.Id,
                                        Parent = parent,
                                        CoreIecplObject = instanceIdentInfo.FbBlock,
                                        Ident = calleeIdent,
                                        InstanceDB = instanceIdentInfo.DbBlock,
                                        InstanceDbIdent = instanceIdentInfo.DbIdent,
                                        XRefBlockType = PSConstants.XRefCallBlockType.InstanceDB,
                                        OperationId = 64
                                    };

                                    if (m_CallFilter.CombineMultipleCalls && lastInstanceDB != null && lastInstanceDB == newItem.InstanceDB)
                                    {
                                        newItem.XRefLocations = xRefLocations;
                                    }
                                    else
                                    {
                                        newItem.XRefLocations.Add(instanceIdentInfo.XRefLocationInfo);
                                        newItem.XRefLocationInfo = instanceIdentInfo.XRefLocationInfo;
                                        newItem.SetDetailString(instanceIdentInfo.XRefLocationInfo);
                                    }

                                    lastInstanceDB = newItem.InstanceDB;

                                    newItem.RecFlag = CheckRecursion(newItem, programBlock.Id);

                                    if (newItem.InstanceDB != null)
                                    {
                                        // A DB that refers to another project turns the row back
                                        // into an FB row, and the row is not added.
                                        if (newItem.InstanceDB.IsTRef)
                                        {
                                            newItem.XRefBlockType = PSConstants.XRefCallBlockType.FB;
                                        }
                                        else
                                        {
                                            if (m_CallFilter.ShowOnlyConflicts)
                                            {
                                                if (AnalyseChildOnlyConflictsTree(newItem))
                                                {
                                                    isObjectAdded = isObjectAdded | Add(newItem) >= 0;
                                                    addCall = true;
                                                }
                                            }
                                            else
                                            {
                                                // For instructions with a non-technological DB, a
                                                // row is added only when its FbBlock exists, is not
                                                // an FB template, and the DB is not in the DB
                                                // language. The call counts as handled either way.
                                                if (calleeIdent != null && calleeIdent is IInstruction
                                                    && instanceIdentInfo.DbBlock != null
                                                    && !instanceIdentInfo.DbBlock.IsTypeOf(TechnologicalDataBlockData.FullName))
                                                {
                                                    if (instanceIdentInfo.FbBlock != null && !CheckSFBSFCB(instanceIdentInfo.FbBlock)
                                                        && !CheckCPUDB(instanceIdentInfo.DbBlock))
                                                    {
                                                        Add(newItem);
                                                        lastAddedItem = newItem;
                                                    }
                                                    addCall = true;
                                                }
                                                else
                                                {
                                                    Add(newItem);
                                                    lastAddedItem = newItem;
                                                    addCall = true;
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (m_CallFilter.CombineMultipleCalls && lastAddedItem != null && lastAddedItem.InstanceDB != null
                                    && lastAddedItem.InstanceDB == instanceIdentInfo.DbBlock)
                                {
                                    lastAddedItem.XRefLocations.Add(instanceIdentInfo.XRefLocationInfo);
                                }
                            }
                        }

                        // Ensures that only the first "Call" location expands the instance DBs.
                        firstCall = true;
                        addCall = true;
                    }
                }
            }

            return addCall;
        }

        /// <summary>
        /// Chooses where the call locations come from. For an instruction proxy with instance DBs,
        /// they come from the first instance DB. For an instruction, they come from the parent of
        /// programBlock. Otherwise they come from programBlock. The result is true only when at
        /// least one location is found.
        /// </summary>
        private bool TryGetXRefLocations(IIdent calleeIdent, ICoreObject programBlock, IList<FbDbInstanceInfoContainer> instanceDBsFromFb, out List<XRefLocationInfoContainer> xRefLocations)
        {
            if (programBlock.IsTypeOf(IECPLInstructionProxyData.FullName) &&
                instanceDBsFromFb != null &&
                instanceDBsFromFb.Count > 0 &&
                instanceDBsFromFb[0] != null)
            {
                xRefLocations = GetAllBlockLocations(instanceDBsFromFb[0].DbIdent, instanceDBsFromFb[0].DbBlock);
            }
            else if (calleeIdent is IInstruction)
            {
                xRefLocations = GetAllBlockLocations(calleeIdent, programBlock.GetParent());
            }
            else
            {
                xRefLocations = GetAllBlockLocations(calleeIdent, programBlock);
            }


            return xRefLocations != null && xRefLocations.Count > 0;
        }

        /// <summary>
        /// Turns a network id into a one-based compile-unit number, with 0 for an unknown id.
        /// Example: the unit with RefID 9 stored at position 1 returns 2.
        /// </summary>
        private int GetCompileUnit(int netID, out ICompileUnitData compileUnitData)
        {
            CompileUnitInfo compileUnitInfo;

            if (CompileUnits.TryGetValue(netID, out compileUnitInfo))
            {
                compileUnitData = compileUnitInfo.CompileUnitData;
                return compileUnitInfo.CompileUnitIndex + 1;
            }

            compileUnitData = null;
            return 0;
        }

        /// <summary>
        /// Resolves the block that an ident refers to. For an internal instruction, it takes the
        /// first DerivesTo target of the linked library proxy that is not an FB template and whose
        /// original part name matches the implementation used at one of the ident's locations. A
        /// type operand gives its block. Every other kind gives null.
        /// </summary>
        private static ICoreObject GetProgramBlock(IIdent calleeIdent)
        {
            ICoreObject programBlock = null;
            if (calleeIdent is IInstructionInternal)
            {
                IInstructionInternal instructionInternal = calleeIdent as IInstructionInternal;
                ICoreObject proxy = instructionInternal.GetLinkedLibraryProxy();

                if (proxy != null)
                {
                    using (ICoreObjectCollection linkedCodeBlocks = proxy.GetLinkedObjects(IECPLInstructionProxyData.DerivesTo, GetLinkedObjectsFlags.RTX))
                    {
                        if (linkedCodeBlocks != null)
                        {
                            foreach (CrossRefLocation location in instructionInternal.Locations)
                            {

                                IInstructionUsage instructionUsage = instructionInternal.GetInstructionUsageForLocation(location.NetId, location.UId);
                                IInstructionImplementationDetails iid = instructionUsage.InstructionImplementation.GetImplementationDetails();
                                foreach (ICoreObject linkedCodeBlock in linkedCodeBlocks)
                                {
                                    if (!CheckSFBSFCB(linkedCodeBlock))
                                    {
                                        if (iid.OriginalPartName == linkedCodeBlock.GetAttributeSet<IGeneralBlockSourceData>().OriginalPartName)
                                        {
                                            return linkedCodeBlock;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (calleeIdent is ITypeOperand)
            {
                programBlock = (calleeIdent as ITypeOperand).GetBlock();
            }

            return programBlock;
        }

        /// <summary>
        /// True when lastAddedKey equals the key of any ancestor. The climb stops after a parent at
        /// level 0. Example: for the chain A at level 0, then B at level 1, then the row, with the
        /// key of A: B's key differs, B is not at level 0, so A's key is compared next and matches.
        /// </summary>
        private static bool CheckRecursion(PSGridObjectBase treeItem, ObjectId lastAddedKey)
        {
            if (treeItem.Parent != null)
            {
                if (lastAddedKey == treeItem.Parent.Key)
                {
                    return true;
                }

                if (treeItem.Parent.HierarchyLevel != 0 && CheckRecursion(treeItem.Parent, lastAddedKey))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Marks every block reachable from parentBlock in m_BlocksReferencedByOb, depth first. The
        /// ContainsKey guards make sure each block is visited only once, which also ends the
        /// recursion on call cycles. Global accesses are ignored. For instructions, every block
        /// linked from the library proxy counts as reached.
        /// </summary>
        private void GetObTreeReferences(ICoreObject parentBlock)
        {
            if (parentBlock == null || parentBlock.IsTRef || parentBlock.IsDeleted)
            {
                return;
            }

            if (parentBlock.IsTypeOf(InstructionData.FullName))
            {
                return;
            }

            IIECPLObject currBlock = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(parentBlock) as IIECPLObject;

            if (currBlock == null)
            {
                // A block whose business logic cannot be loaded aborts the whole OB pass with this
                // exception.
                throw new CrossRefException("could not load block BL - TRef?", "callerBlock");
            }

            using (currBlock.IdentManager.Register(IdentManagerRegisterMode.IdentManagerRegisteredForReadingWithTextualReferences))
            {
                IList<Type> typesToSearch = new List<Type>
                {
                    typeof (ITypeOperand),
                    typeof (IGlobalAccess),
                    typeof (IInstruction)
                };

                var relevantCallerBlockIdents = m_IdentQueryService.TryGetAllRelatedIdentsFromBlock(typesToSearch, currBlock.IdentManager);

                foreach (var calleeIdent in relevantCallerBlockIdents)
                {
                    if (!(calleeIdent is IGlobalAccess))
                    {
                        if (calleeIdent is IInstruction)
                        {
                            ICoreObject linkedLibraryProxy = ((IInstructionInternal)calleeIdent).GetLinkedLibraryProxy();

                            if (linkedLibraryProxy != null)
                            {
                                using (ICoreObjectCollection coreObjectCollection = linkedLibraryProxy.GetLinkedObjects(CodeBlockData.DerivesTo,
                                                                                                                        GetLinkedObjectsFlags.RTX))
                                {

                                    foreach (ICoreObject linkedProgramBlock in coreObjectCollection)
                                    {
                                        if (!m_BlocksReferencedByOb.ContainsKey(linkedProgramBlock.Id))
                                        {
                                            m_BlocksReferencedByOb.Add(linkedProgramBlock.Id, linkedProgramBlock);
                                            GetObTreeReferences(linkedProgramBlock);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            ICoreObject calleeBlock = ((ITypeOperand)calleeIdent).GetBlock();

                            if (calleeBlock != null && !m_BlocksReferencedByOb.ContainsKey(calleeBlock.Id))
                            {
                                m_BlocksReferencedByOb.Add(calleeBlock.Id, calleeBlock);
                                GetObTreeReferences(calleeBlock);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Converts the visible locations of ident into display records, and returns an empty list
        /// when ident or programBlock is null. Location text comes from the network location
        /// service when NetId is positive and is "Interface" otherwise. An OperationId of 0 is
        /// stored as 64, and the line number is formatted with the invariant culture.
        /// </summary>
        private List<XRefLocationInfoContainer> GetAllBlockLocations(IIdent ident, ICoreObject programBlock)
        {
            if (ident == null || programBlock == null)
            {
                return new List<XRefLocationInfoContainer>();
            }

            List<XRefLocationInfoContainer> blockResults = new List<XRefLocationInfoContainer>();

            foreach (var location in ident.Locations)
            {
                if (!location.Hidden)
                {
                    ICoreObject externalContext = ident.IdentManager.ExternalContext.ContextObject;
                    MultilingualText id = "Interface";

                    if (location.NetId > 0)
                    {
                        id = LocationTextService.GetXRefLocationUIText(externalContext, location.NetId, location.UId);
                    }
                    int opId = location.OperationId == 0 ? 64 : location.OperationId;

                    XRefLocationInfoContainer newInfo = new XRefLocationInfoContainer
                    {
                        Location = id.ToString(),
                        Name = location.Name,
                        UID = location.UId,
                        NetID = location.NetId,
                        OperationId = opId,
                        XRefHidden = false,
                        AccessKind = location.AccessKind.ToString(),
                        LineID = location.LineNo.ToString(CultureInfo.InvariantCulture)
                    };

                    blockResults.Add(newInfo);
                }
            }

            return blockResults;
        }
    }
}
