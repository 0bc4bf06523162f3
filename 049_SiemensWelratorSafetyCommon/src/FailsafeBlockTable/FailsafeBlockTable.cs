/*
 * Builds and serves a lookup table of fail-safe program blocks for one controller. Init stores the
 * controller, filter and connection state, optionally loads the online block directory, and reads
 * runtime groups from an F-CPU. When the controller has a program block folder, Init then rebuilds
 * the block list and collects the names of blocks reachable from the filtered runtime group's main
 * safety block. Blocks handed to AddBlock go into a name map and a type-and-number map only if
 * they pass the filter or are in that reachable set. GetBlock and GetOnlineBlock read these caches
 * and return null for anything not stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Common.FailsafeBlockTable
{
    public class FailsafeBlockTable : IFailsafeBlockTable
    {
        /// <summary>
        /// Obtained by casting the constructor's factory with as, so it is null when that factory
        /// does not implement the internal interface.
        /// </summary>
        private readonly IFailsafeBlockTableFactoryInternal m_FailsafeBlockTableFactoryInternal;

        private IFailsafeKnowHow m_KnowHow;
        /// <summary>
        /// Blocks gathered by GetRuntimegroupBlocks, kept in step with RuntimegroupBlockNames
        /// through AddBlockToList.
        /// </summary>
        private List<IBlock> m_RuntimegroupBlocks;
        /// <summary>
        /// Replaced with an empty map by every ResetCache, so blocks added before a reset are
        /// dropped.
        /// </summary>
        private FailsafeBlockTableDictionary m_AllBlocksMap;
        /// <summary>
        /// Keyed by UniqueOnlineName. Null while offline or before online loading, and an empty map
        /// after a failed directory read.
        /// </summary>
        private IDictionary<string, IFOnlineBlock> m_OnlineBlocks;
        private IFolder m_ProgramFolder;

        private IFailsafeData FailsafeData { get; }

        private IFailsafeKnowHowFactory KnowHowFactory { get; }

        private IFOnlineDlc OnlineDlc { get; }

        private IBlockService BlockService { get; }

        public FailsafeBlockTable(
            IFailsafeData failsafeData,
            IFailsafeBlockTableFactory failsafeBlockTableFactory,
            IFailsafeKnowHowFactory knowHowFactory,
            IFOnlineDlc onlineDlc,
            IBlockService blockService,
            IFailsafeObjectFactory objectFactory)
        {
            FailsafeData = failsafeData;
            KnowHowFactory = knowHowFactory;
            OnlineDlc = onlineDlc;
            BlockService = blockService;
            ObjectFactory = objectFactory;

            m_FailsafeBlockTableFactoryInternal = failsafeBlockTableFactory as IFailsafeBlockTableFactoryInternal;
        }

        public IFailsafeObjectFactory ObjectFactory { get; }

        public void Init(ICoreObject controllerTarget)
        {
            Init(ObjectFactory.Create<IUnspecificCpu>(controllerTarget), null, ConnectionState.Offline);
        }

        public void Init(IProgrammableDevice controllerTarget)
        {
            Init(controllerTarget, null, ConnectionState.Offline);
        }

        public void Init(IProgrammableDevice controllerTarget, IFailsafeBlockTableFilter blockTableFilter, ConnectionState connectionState)
        {
            // Cleared first so that a table re-initialised offline does not keep the online
            // directory of an earlier online Init.
            m_OnlineBlocks = null;

            ControllerTarget = controllerTarget ?? throw new ArgumentNullException(nameof(controllerTarget));

            ConnectionState = connectionState;
            FailsafeFilter = blockTableFilter;

            // Only online-capable CPU wrappers in the Online state read the device directory;
            // every other case leaves m_OnlineBlocks null.
            if (controllerTarget is IUnspecificOnlineCpu || controllerTarget is IFCpu)
            {
                if (ConnectionState == ConnectionState.Online)
                {
                    InitOnlineBlocks(controllerTarget);
                }
            }

            if (controllerTarget is IFCpu fcpu)
            {
                // For controllers that are not F-CPUs, Runtimegroups keeps its previous value,
                // which is null on the first Init.
                Runtimegroups = FailsafeData.GetRuntimegroupInfos(fcpu);
            }

            m_ProgramFolder = ControllerTarget.ProgamBlockFolder;

            // Without a program folder, AllBlocks and the runtime group set keep whatever an
            // earlier Init left. ResetCache runs before GetRuntimegroupBlocks creates the new
            // RuntimegroupBlockNames set.
            if (m_ProgramFolder != null)
            {
                ResetCache(ControllerTarget);
                GetRuntimegroupBlocks();
            }
        }

        private void InitOnlineBlocks(IProgrammableDevice controllerTarget)
        {
            IFOnlineDlc fOnlineDlc = OnlineDlc;

            if (fOnlineDlc != null)
            {
                IFailsafeOnlineService failsafeOnlineService = fOnlineDlc.GetOrCreateFailsafeOnlineService(controllerTarget);

                if (failsafeOnlineService != null)
                {
                    // The map exists before the directory call, so a failure below still leaves an
                    // empty map rather than null.
                    m_OnlineBlocks = new Dictionary<string, IFOnlineBlock>();

                    try
                    {
                        IEnumerable<IFOnlineBlock> completeDirectoryInformation =
                            failsafeOnlineService.GetCompleteDirectoryInformation(
                                AttributesFilter.INFO | AttributesFilter.PATH, false, true);

                        foreach (IFOnlineBlock onlineBlocks in completeDirectoryInformation)
                        {
                            // Indexer assignment, so a later entry with the same unique name
                            // replaces the earlier one instead of throwing.
                            m_OnlineBlocks[onlineBlocks.UniqueOnlineName] = onlineBlocks;
                        }
                    }
                    catch (FOnlineException)
                    {
                        // A failed directory read drops any partly collected entries, so no block
                        // is matched against an incomplete listing.
                        m_OnlineBlocks.Clear();
                    }
                    finally
                    {
                        // Runs on success and on failure, closing the connections opened for the
                        // directory read.
                        failsafeOnlineService.CloseTemporaryConnections();
                    }
                }
            }
        }

        private void ResetCache(IProgrammableDevice controllerTarget)
        {
            m_AllBlocksMap = new FailsafeBlockTableDictionary();

            AllBlocks = m_FailsafeBlockTableFactoryInternal.GetFailsafeBlockList(controllerTarget);

            if (m_ProgramFolder != null)
            {
                // The list is initialised with this table passed in, and its signature comparison
                // state is then updated on the newly built list.
                AllBlocks.Init(m_ProgramFolder, this, null);

                ((IFailsafeBlockListElementEvents)AllBlocks).UpdateSignatureCompareState();
            }
        }

        public void ResetCache(ICoreObject controllerTarget)
        {
            // Null or deleted core objects are ignored, and the current cache stays in place.
            if (controllerTarget != null && !controllerTarget.IsDeleted)
            {
                ResetCache(ObjectFactory.Create<IProgrammableDevice>(controllerTarget));
            }
        }

        public IFailsafeBlockList AllBlocks { get; private set; }

        public HashSet<string> RuntimegroupBlockNames { get; private set; }

        public IFailsafeKnowHow KnowHow
        {
            get
            {
                // Fetched on first access and kept. While the factory is null this returns null,
                // and if the factory yields null the next access asks again.
                if (m_KnowHow == null && KnowHowFactory != null)
                {
                    m_KnowHow = KnowHowFactory.FailsafeKnowHow;
                }

                return m_KnowHow;
            }
        }

        public ICoreObject ControllerTargetCore => ControllerTarget.ExtractEncapsulatedCoreObject();

        public IProgrammableDevice ControllerTarget { get; private set; }

        public ConnectionState ConnectionState { get; private set; }

        public void AddBlock(IFailsafeBlockListElement blockListElement)
        {
            if (blockListElement == null)
            {
                throw new ArgumentNullException("blockListElement");
            }

            // Rejected elements are dropped without notice. Among accepted ones, the dictionary
            // keeps the first element for each name and for each type and number.
            if (CompliesToFilter(blockListElement))
            {
                m_AllBlocksMap.Add(blockListElement);
            }
        }

        public IFailsafeBlockListElement GetBlock(string name)
        {
            // TryGetValue leaves value null for an unknown name, so callers get null rather than
            // an exception.
            m_AllBlocksMap.TryGetValue(name, out IFailsafeBlockListElement value);
            return value;
        }

        public IFOnlineBlock GetOnlineBlock(IFailsafeBlockListElement block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            // Returns null when offline, when the directory read failed, or when the block's
            // unique online name is absent.
            if (m_OnlineBlocks != null)
            {
                string key = block.UniqueOnlineName;

                if (m_OnlineBlocks.ContainsKey(key))
                {
                    return m_OnlineBlocks[key];
                }
            }

            return null;
        }

        public IFailsafeBlockListElement GetBlock(BlockClass type, int nr)
        {
            m_AllBlocksMap.TryGetValue(type, nr, out IFailsafeBlockListElement value);
            return value;
        }

        public void RefreshRuntimgroupBlockNames()
        {
            // Adds each collected block's name back into the set. The HashSet ignores names
            // already present, so calling this again adds nothing new.
            if (m_RuntimegroupBlocks != null && m_RuntimegroupBlocks.Count > 0)
            {
                m_RuntimegroupBlocks.ForEach(block =>
                {
                    RuntimegroupBlockNames.Add(block.Name);
                });
            }
        }

        public IFailsafeBlockTableFilter FailsafeFilter { get; private set; }

        public IEnumerable<IFRuntimegroup> Runtimegroups { get; private set; }

        /// <summary>
        /// With no filter every block is accepted. With a filter, a rejected block is still
        /// accepted when its name is in RuntimegroupBlockNames; for example, an FB named Valve that
        /// the filter rejects is kept if the main safety block's walk reached it.
        /// </summary>
        private bool CompliesToFilter(IFailsafeBlockListElement block)
        {
            bool result = true;

            if (FailsafeFilter != null)
            {
                result = FailsafeFilter.CompliesToFilter(block);

                if (!result)
                {
                    string blockName = block.Block.Name;
                    result = RuntimegroupBlockNames.Contains(blockName);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the block only when its name is new to RuntimegroupBlockNames. It returns null
        /// for a null block or for a name already seen, and AddSubblocks uses that null to stop
        /// recursing.
        /// </summary>
        private IBlock AddBlockToList(IBlock block)
        {
            if (block != null)
            {
                string blockname = block.Name;

                if (RuntimegroupBlockNames.Add(blockname))
                {
                    m_RuntimegroupBlocks.Add(block);

                    return block;
                }
            }

            return null;
        }

        /// <summary>
        /// Depth-first walk that records a block and then every DB, FB or FC it references,
        /// recursing through AddCalledBlock. Lookups are by name in the given folder, so a
        /// reference that does not resolve there is skipped.
        /// </summary>
        private void AddSubblocks(IBlock block, IBlockService blockService, ICoreObject folder)
        {
            // Stops on a null block or an already recorded name, which also ends the walk when
            // blocks call each other in a cycle.
            if (AddBlockToList(block) == null)
            {
                return;
            }

            // The identifier manager stays registered in INIT_ONLY mode until the using block
            // ends, and the nested walks of referenced blocks happen inside that span.
            using (block.IdentManager.Register(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.INIT_ONLY))
            {
                IEnumerable<ICompileUnit> compileUnits = block.CompileUnits;

                foreach (ICompileUnit potentialLookupDescr in compileUnits)
                {
                    // The identifiers of each compile unit are copied into an array before the
                    // loop, so the enumeration is complete before any recursive call starts.
                    Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent[] identList = block.IdentManager.GetIdentsOfNetwork(potentialLookupDescr.RefID).ToArray();

                    foreach (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident in identList)
                    {
                        // IDBBlock
                        if (ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock idb)
                        {
                            // Each lookup uses the block class that matches the identifier kind,
                            // so a DB and an FC that share a name resolve separately.
                            ICoreObject DBblock = blockService.FindBlockByName(folder, BlockClass.DB, F_ParamHelper.GetIdentName(idb));
                            AddCalledBlock(blockService, folder, DBblock);

                            continue;
                        }

                        // IFBBlock
                        if (ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IFBBlock fb)
                        {
                            ICoreObject FBblock = blockService.FindBlockByName(folder, BlockClass.FB, F_ParamHelper.GetIdentName(fb));
                            AddCalledBlock(blockService, folder, FBblock);

                            continue;
                        }

                        // IFCBlock
                        if (ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IFCBlock fc)
                        {
                            ICoreObject FCblock = blockService.FindBlockByName(folder, BlockClass.FC, F_ParamHelper.GetIdentName(fc));
                            AddCalledBlock(blockService, folder, FCblock);

                            continue;
                        }

                        // IGlobalAccess: look up the DB of the referenced data type
                        if (ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess accessIdent)
                        {
                            // For a global access, the DB is looked up by the name of its data
                            // type reference, and accesses without one are skipped.
                            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ITypeOperand typeOperand = accessIdent.DataTypeReference;

                            if (typeOperand != null)
                            {
                                ICoreObject type = blockService.FindBlockByName(folder, BlockClass.DB, F_ParamHelper.GetIdentName(typeOperand));
                                AddCalledBlock(blockService, folder, type);
                            }
                        }
                    }
                }
            }
        }

        private void AddCalledBlock(IBlockService blockService, ICoreObject folder, ICoreObject calledBlockCore)
        {
            // A failed lookup arrives here as null and is ignored, and core objects whose business
            // logic block is not an IBlock are skipped too.
            if (calledBlockCore != null)
            {
                object calledBlockObject = IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(calledBlockCore);
                if (calledBlockObject is IBlock called)
                {
                    AddSubblocks(called, blockService, folder);
                }
            }
        }

        /// <summary>
        /// Resets the list and the name set on every call, so runtime group blocks are collected
        /// only when the filter carries a runtime group.
        /// </summary>
        private void GetRuntimegroupBlocks()
        {
            m_RuntimegroupBlocks = new List<IBlock>();
            RuntimegroupBlockNames = new HashSet<string>();

            IFRuntimegroup runtimegroup = FailsafeFilter?.RuntimegroupFilter;

            if (runtimegroup != null)
            {
                // Pre-sizes the list to the number of F-blocks used by the group's fail-safe
                // program; this reserves space and does not limit the walk.
                m_RuntimegroupBlocks.Capacity = runtimegroup.FCpu.FailsafeProgram.UsedFBlocks.Count();

                // Only the main safety block is walked for its references, while its IDB and its
                // caller are added alone. Without a block service nothing is collected.
                if (BlockService != null)
                {
                    AddMainSafetyToList(runtimegroup);
                    AddMainSafetyIdbToList(runtimegroup);
                    AddSafetyMainCallerToList(runtimegroup);
                }
            }
        }

        private IBlock GetMainSafetyBlock(IFRuntimegroup runtimeGroup)
        {
            // Null when the group reports no valid main safety block, and AddSubblocks then
            // returns at once.
            return runtimeGroup.HasValidMainSafety
                ? runtimeGroup.MainBlocks.MainSafetyBlock.ExtractEncapsulatedBlock<IBlock>()
                : null;
        }

        private IBlock GetMainSafetyIdbBlock(IFRuntimegroup runtimeGroup)
        {
            return runtimeGroup.HasValidMainSafetyIdb
                ? runtimeGroup.MainBlocks.MainSafetyIDB.ExtractEncapsulatedBlock<IBlock>()
                : null;
        }

        private IBlock GetMainSafetyCallerBlock(IFRuntimegroup runtimeGroup)
        {
            return runtimeGroup.MainBlocks.HasSafetyMainCaller
                ? runtimeGroup.MainBlocks.SafetyMainCaller.ExtractEncapsulatedBlock<IBlock>()
                : null;
        }

        private ICoreObject GetProgramBlocksFolder(IFRuntimegroup runtimeGroup)
        {
            // The folder of the group's own F-CPU is the search scope for every name lookup in the
            // walk.
            return runtimeGroup.FCpu.ProgamBlockFolder.ExtractEncapsulatedCoreObject();
        }

        private void AddMainSafetyToList(IFRuntimegroup runtimeGroup)
        {
            AddSubblocks(GetMainSafetyBlock(runtimeGroup), BlockService, GetProgramBlocksFolder(runtimeGroup));
        }

        private void AddMainSafetyIdbToList(IFRuntimegroup runtimeGroup)
        {
            IBlock mainSafetyIdb = GetMainSafetyIdbBlock(runtimeGroup);
            if (mainSafetyIdb != null)
            {
                AddBlockToList(mainSafetyIdb);
            }
        }

        private void AddSafetyMainCallerToList(IFRuntimegroup runtimeGroup)
        {
            IBlock safetyMainCaller = GetMainSafetyCallerBlock(runtimeGroup);
            if (safetyMainCaller != null)
            {
                AddBlockToList(safetyMainCaller);
            }
        }
    }
}
