/*
 * Keeps the set of blocks known to a parallel make and records, per block id, whether the block
 * takes part in the interface compile phase, the body compile phase or both. AddBlock puts every
 * non-deleted block into the full set and gives it a redirected feedback context. Blocks that the
 * compile filter marks as relevant (or that are forced) are added to both phases. When asked,
 * their dependencies are added to the interface phase only. The query methods read the phase map
 * and can filter by cluster, where the cluster is the CompileEntity's GeneratorOrder. RemoveBlock
 * and Dispose undo the feedback redirection through the stored disposables.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Compile;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection.Dependencies;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection
{
    /// <summary>
    /// Three dictionaries keyed by BlockInfoId make up the state: every tracked block, the phase
    /// flags of make-relevant blocks, and the restore handles of redirected feedback contexts. Any
    /// id in the phase map is also in m_AllBlocks, because both phase adders end by calling
    /// AddBlockToAllBlocks.
    /// </summary>
    internal class BlockContainer : IBlockContainer, IReadOnlyBlockContainer, IDisposable
    {
        #region MemberVariables

        private Statistics m_Statistics;

        private readonly ICompileFilter m_CompileFilter;

        private readonly IBlockDependencyProvider m_BlockDependencyProvider;

        private readonly IParallelMakeLogger m_Logger;

        #endregion

        #region IBlockContainer

        /// <summary>
        /// A block relevant to both phases comes back from both lists as the same m_AllBlocks
        /// instance, and Union keeps it once.
        /// </summary>
        public IEnumerable<IBlockInfo> GetBlocksRelevantForMake(int? cluster = null)
        {
            return GetBlocksRelevantForInterfaceCompilePhase(cluster).Union(GetBlocksRelevantForBodyCompilePhase(cluster));
        }

        public IEnumerable<IBlockInfo> GetBlocksRelevantForInterfaceCompilePhase(int? cluster = null)
        {
            // ToList takes a snapshot so that callers can add or remove blocks while they walk the
            // result; iterating the lazy dictionary enumerator during such a change would throw
            // InvalidOperationException.
            return cluster != null
                ? GetBlocksRelevantInterfaceCompilePhase(info => info.CompileEntity.GeneratorOrder == cluster.Value).ToList()
                : GetBlocksRelevantInterfaceCompilePhase().ToList();
        }

        public bool IsBlockRelevantForInterfaceCompilePhase(IBlockInfo blockInfo)
        {
            PhaseSetting phaseSetting;
            return m_PhaseSettingsForBlocksRelevantForMake.TryGetValue(blockInfo.Id, out phaseSetting) && phaseSetting.IsRelevantForInterfaceCompile;
        }

        public IEnumerable<IBlockInfo> GetBlocksRelevantForBodyCompilePhase(int? cluster = null)
        {
            return cluster != null
                ? GetBlocksRelevantBodyCompilePhase(info => info.CompileEntity.GeneratorOrder == cluster.Value).ToList()
                : GetBlocksRelevantBodyCompilePhase().ToList();
        }

        /// <summary>
        /// Cluster ids are the distinct GeneratorOrder values in ascending order; blocks with
        /// orders 3, 1, 3 give [1, 3].
        /// </summary>
        public IEnumerable<int> GetCluster()
        {
            return m_AllBlocks.Values.Select(b => b.CompileEntity.GeneratorOrder).Distinct().OrderBy(id => id).ToList();
        }

        public IEnumerable<IBlockInfo> GetBlocksInCluster(int cluster)
        {
            // Unlike the phase queries, this result is lazy over the live dictionary, so it must
            // be consumed before the container is changed.
            return m_AllBlocks.Values.Where(b => b.CompileEntity.GeneratorOrder == cluster);
        }

        #endregion

        #region IReadOnlyBlockContainer

        public IStatistics Statistics
        {
            get { return m_Statistics; }
        }

        public IReadOnlyCollection<IBlockInfo> AllBlocks
        {
            // Returns a copy, so enumerating it stays valid while blocks are added or removed.
            get { return m_AllBlocks.Values.ToList(); }
        }

        #endregion

        #region collections

        private readonly IDictionary<BlockInfoId, PhaseSetting> m_PhaseSettingsForBlocksRelevantForMake = new Dictionary<BlockInfoId, PhaseSetting>();

        private readonly IDictionary<BlockInfoId, IBlockInfo> m_AllBlocks = new Dictionary<BlockInfoId, IBlockInfo>();

        private readonly IDictionary<BlockInfoId, IDisposable> m_BlockDisposables = new Dictionary<BlockInfoId, IDisposable>();

        #endregion

        #region public methods

        public BlockContainer(ICompileFilter compileFilter, IBlockDependencyProvider blockDependencyProvider, IParallelMakeLogger logger)
        {
            m_CompileFilter = compileFilter ?? throw new ArgumentNullException(nameof(compileFilter));
            m_BlockDependencyProvider = blockDependencyProvider ?? throw new ArgumentNullException(nameof(blockDependencyProvider));
            m_Logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// The order matters. The block is registered and its feedback context is redirected even
        /// when the filter rejects it for make, so its messages still reach the compile logger.
        /// forceAdd skips the filter.
        /// </summary>
        public void AddBlock(IBlockInfo blockInfo, bool addDependencies, bool forceAdd = false)
        {
            if (blockInfo == null)
            {
                throw new ArgumentNullException(nameof(blockInfo));
            }

            // ignore deleted blocks
            if (blockInfo.IsDeleted())
            {
                return;
            }

            AddBlockToAllBlocks(blockInfo);

            AttachFeedbackContext(blockInfo);

            // A repeated AddBlock for the same id only sets the phase flags again and does not
            // reset them, because the phase adders merge into existing entries.
            if (forceAdd || m_CompileFilter.IsRelevantForMake(blockInfo))
            {
                AddBlockRelevantForMake(blockInfo, addDependencies);
            }
        }

        /// <summary>
        /// Unknown ids are a no-op. For a known id, the statistics count is reduced once, the
        /// feedback context is restored, and the id is dropped from every dictionary.
        /// </summary>
        public void RemoveBlock(BlockInfoId id)
        {
            if (id == null)
            {
                throw new ArgumentNullException(nameof(id));
            }

            IBlockInfo info;
            if (m_AllBlocks.TryGetValue(id, out info))
            {
                m_Statistics.RemoveBlockFromStatistics(info.BlockClass);

                IDisposable disposable;
                if (m_BlockDisposables.TryGetValue(id, out disposable))
                {
                    disposable.Dispose();
                    m_BlockDisposables.Remove(id);
                }
            }

            m_AllBlocks.Remove(id);

            m_PhaseSettingsForBlocksRelevantForMake.Remove(id);
        }

        /// <summary>
        /// Works on the AllBlocks snapshot, so the scope check and the optional selector both run
        /// lazily, one block at a time, as the caller enumerates.
        /// </summary>
        public IEnumerable<IBlockInfo> GetAllObjectsInScope(Func<IBlockInfo, bool> selector = null)
        {
            foreach (var blockInfo in AllBlocks)
            {
                if (m_CompileFilter.IsObjectInScope(blockInfo))
                {
                    if (selector == null || selector(blockInfo))
                    {
                        yield return blockInfo;
                    }
                }
            }
        }

        #endregion

        #region private methods

        private IEnumerable<IBlockInfo> GetBlocksRelevantInterfaceCompilePhase(Func<IBlockInfo, bool> selector = null)
        {
            foreach (var phaseSetting in m_PhaseSettingsForBlocksRelevantForMake)
            {
                if (phaseSetting.Value.IsRelevantForInterfaceCompile)
                {
                    // Indexing m_AllBlocks by the phase key relies on the invariant that every
                    // phase entry has a matching block.
                    if (selector == null || selector(m_AllBlocks[phaseSetting.Key]))
                    {
                        yield return m_AllBlocks[phaseSetting.Key];
                    }
                }
            }
        }

        private IEnumerable<IBlockInfo> GetBlocksRelevantBodyCompilePhase(Func<IBlockInfo, bool> selector = null)
        {
            foreach (var phaseSetting in m_PhaseSettingsForBlocksRelevantForMake)
            {
                if (phaseSetting.Value.IsRelevantForBodyCompile)
                {
                    if (selector == null || selector((m_AllBlocks)[phaseSetting.Key]))
                    {
                        yield return m_AllBlocks[phaseSetting.Key];
                    }
                }
            }
        }

        /// <summary>
        /// Combines the multi-level interface dependencies with the first-level body dependencies,
        /// each limited by IsInterfaceCompileRelevantBlock. Every result is marked for interface
        /// compile only. These dependencies enter m_AllBlocks through
        /// AddBlockRelevantForInterfaceCompile, but AttachFeedbackContext is not called for them.
        /// </summary>
        private void AddDependencies(IBlockInfo blockInfo)
        {
            var dependencies = m_BlockDependencyProvider.GetMultiLevelInterfaceDependencies(blockInfo,
                IsInterfaceCompileRelevantBlock).Union(m_BlockDependencyProvider.GetFirstLevelBodyDependencies(blockInfo, IsInterfaceCompileRelevantBlock));

            foreach (var dependency in dependencies)
            {
                AddBlockRelevantForInterfaceCompile(dependency);
            }
        }

        private bool IsInterfaceCompileRelevantBlock(IBlockInfo blockInfo)
        {
            return blockInfo.HasMakeLevelRelevantForInterfaceCompile();
        }

        private void AddBlockToAllBlocks(IBlockInfo block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            // A duplicate id is ignored, so statistics count each id once, which matches the
            // single decrement in RemoveBlock.
            if (!m_AllBlocks.ContainsKey(block.Id))
            {
                m_AllBlocks.Add(block.Id, block);
                m_Statistics.AddBlockToStatistics(block.BlockClass);
            }
        }

        private void AddBlockRelevantForMake(IBlockInfo block, bool addDependencies)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            // Make-relevant blocks take part in both phases. Dependencies added afterwards get
            // only the interface flag unless they are make-relevant themselves.
            AddBlockRelevantForInterfaceCompile(block);
            AddBlockRelevantForBodyCompile(block);

            if (addDependencies)
            {
                AddDependencies(block);
            }
        }

        private void AddBlockRelevantForInterfaceCompile(IBlockInfo block)
        {
            if (m_PhaseSettingsForBlocksRelevantForMake.ContainsKey(block.Id))
            {
                // PhaseSetting is a struct, so the indexer returns a copy; it must be written
                // back, or the flag change would be lost. For example, a block already flagged for
                // body compile ends with both flags true.
                var phaseSetting = m_PhaseSettingsForBlocksRelevantForMake[block.Id];
                phaseSetting.IsRelevantForInterfaceCompile = true;
                m_PhaseSettingsForBlocksRelevantForMake[block.Id] = phaseSetting;
            }
            else
            {
                m_PhaseSettingsForBlocksRelevantForMake.Add(block.Id, new PhaseSetting {IsRelevantForInterfaceCompile = true});
            }

            // Registering here covers dependencies that were never passed to AddBlock.
            AddBlockToAllBlocks(block);
        }

        private void AddBlockRelevantForBodyCompile(IBlockInfo block)
        {
            if (m_PhaseSettingsForBlocksRelevantForMake.ContainsKey(block.Id))
            {
                var phaseSetting = m_PhaseSettingsForBlocksRelevantForMake[block.Id];
                phaseSetting.IsRelevantForBodyCompile = true;
                m_PhaseSettingsForBlocksRelevantForMake[block.Id] = phaseSetting;
            }
            else
            {
                m_PhaseSettingsForBlocksRelevantForMake.Add(block.Id, new PhaseSetting {IsRelevantForBodyCompile = true});
            }

            AddBlockToAllBlocks(block);
        }

        /// <summary>
        /// Runs at most once per id. Only block bases, user data types and internal data exchanges
        /// get an entry. For other objects nothing is stored, so a later call tries again.
        /// </summary>
        private void AttachFeedbackContext(IBlockInfo blockInfo)
        {
            IDisposable disposable;
            if (!m_BlockDisposables.TryGetValue(blockInfo.Id, out disposable))
            {
                // replace the feedback context only for blocks, udts and internal data exchanges
                var newFeedbackContext = m_Logger.GetOrCreateCompileLogger(blockInfo.Name);

                var iecplObject = blockInfo.IECPLObject;
                var blockBase = iecplObject as IBlockBase;

                if (blockBase != null)
                {
                    // The replacement returns the handle that is stored and disposed on removal or
                    // container disposal.
                    m_BlockDisposables.Add(blockInfo.Id, ((IBlockBaseInternal)blockBase).ReplaceFeedbackContext((CompileLogger)newFeedbackContext));
                    return;
                }

                var udt = iecplObject as IUserDataType;
                if (udt != null)
                {
                    // If the current context is an IIecplFeedbackContext wrapper, its attached
                    // inner context is saved instead, so disposal restores that inner context and
                    // not the wrapper.
                    var oldFeedbackContext = (udt.FeedbackContext as IIecplFeedbackContext)?.AttachedFeedbackContext ?? udt.FeedbackContext;
                    udt.FeedbackContext = (IFeedbackContext)newFeedbackContext;
                    // OnDispose.Invoke wraps the restore lambda as an IDisposable. The lambda
                    // captures udt and oldFeedbackContext.
                    m_BlockDisposables.Add(blockInfo.Id, OnDispose.Invoke(() => udt.FeedbackContext = oldFeedbackContext));
                    return;
                }

                var idx = iecplObject as IInternalDataExchange;
                if (idx != null)
                {
                    var oldFeedbackContext = (idx.FeedbackContext as IIecplFeedbackContext)?.AttachedFeedbackContext ?? idx.FeedbackContext;
                    idx.FeedbackContext = (IFeedbackContext)newFeedbackContext;
                    m_BlockDisposables.Add(blockInfo.Id, OnDispose.Invoke(() => idx.FeedbackContext = oldFeedbackContext));
                }
            }
        }

        #endregion

        #region private nested class

        /// <summary>
        /// Kept only in the phase map. A default value has both flags false, and at least one flag
        /// is set before any entry is stored.
        /// </summary>
        private struct PhaseSetting
        {
            public bool IsRelevantForInterfaceCompile { get; set; }

            public bool IsRelevantForBodyCompile { get; set; }
        }

        #endregion

        #region Dispose
        
        [DebuggerHidden]
        public void Dispose()
        {
            // Clearing after disposing means a second Dispose, such as from the finalizer, finds
            // nothing left to dispose.
            foreach (var disposable in m_BlockDisposables.Values)
            {
                disposable.Dispose();
            }
            m_BlockDisposables.Clear();
            // After an explicit Dispose, this stops the finalizer from running the restore a
            // second time.
            GC.SuppressFinalize(this);
        }

        ~BlockContainer()
        {
            Dispose();
        }
        #endregion
    }
}
