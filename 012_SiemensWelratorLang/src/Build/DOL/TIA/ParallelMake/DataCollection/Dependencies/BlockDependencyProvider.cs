/*
 * Finds the blocks that a given block depends on, either through its interface or through its
 * body, and turns each one into an `IBlockInfo` via the block info factory. An optional selector
 * filters the results, and a null selector accepts every block. The first-level interface query
 * reads the interface's own dependency list. The multi-level query walks that list recursively.
 * The body query reads type operands from the ident manager while it is registered in body mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.Services;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection.Dependencies
{
    internal class BlockDependencyProvider : IBlockDependencyProvider
    {
        private readonly IBlockInfoFactory m_BlockInfoFactory;

        public BlockDependencyProvider(IBlockInfoFactory blockInfoFactory)
        {
            m_BlockInfoFactory = blockInfoFactory ?? throw new ArgumentNullException(nameof(blockInfoFactory));
        }

        /// <summary>
        /// This is a lazy iterator, so no dependency is read until the result is enumerated. The
        /// factory is called for every dependency, including the ones the selector then rejects.
        /// </summary>
        public IEnumerable<IBlockInfo> GetFirstLevelInterfaceDependencies(IBlockInfo blockInfo, Func<IBlockInfo, bool> blockSelector)
        {
            // The direct cast raises `InvalidCastException` if the interface does not implement
            // `IBlockInterfaceParallelCompileSupport`.
            var blockInterface = (IBlockInterfaceParallelCompileSupport)blockInfo.IECPLObject.BlockInterface;

            foreach (var dependency in blockInterface.GetBlockDependencies())
            {
                var dependencyBlock = m_BlockInfoFactory.CreateBlockInfo(dependency);
                if (blockSelector == null || blockSelector(dependencyBlock))
                {
                    yield return dependencyBlock;
                }
            }
        }

        /// <summary>
        /// Unlike the first-level query, the full set is built before returning. If a dependency
        /// cycle leads back to the starting block and the selector accepts it, the starting block
        /// itself is included.
        /// </summary>
        public IEnumerable<IBlockInfo> GetMultiLevelInterfaceDependencies(IBlockInfo blockInfo, Func<IBlockInfo, bool> blockSelector)
        {
            var result = new HashSet<IBlockInfo>();
            // Holds blocks the selector rejected but that were still walked. This set and `result`
            // together stop cycles from recursing forever.
            var visitedRejected = new HashSet<IBlockInfo>();

            void CollectDependencies(IBlockInfo currentBlock)
            {
                // Passing a null selector returns every direct dependency, so rejected blocks can
                // still be descended into below. For example, with A -> B (rejected) -> C
                // (accepted), the result is {C}.
                var dependencies = GetFirstLevelInterfaceDependencies(currentBlock, null);
                foreach (var dependency in dependencies)
                {
                    if (blockSelector == null || blockSelector(dependency))
                    {
                        if (result.Add(dependency))
                        {
                            // We have not yet know about this dependency, go on to collect deeper dependencies.
                            CollectDependencies(dependency);
                        }
                    }
                    else
                    {
                        // Go on to collect deeper dependencies
                        if (visitedRejected.Add(dependency))
                        {
                            CollectDependencies(dependency);
                        }
                    }
                }
            }

            CollectDependencies(blockInfo);

            return result;
        }

        public IEnumerable<IBlockInfo> GetFirstLevelBodyDependencies(IBlockInfo blockInfo, Func<IBlockInfo, bool> blockSelector)
        {
            // A set, so a block referenced by several operands appears only once.
            var dependencies = new HashSet<IBlockInfo>();
            // The registration is disposed when the block ends, so the idents must be read and
            // turned into block infos inside it.
            using (blockInfo.IECPLObject.IdentManager.Register(IdentManagerRegisterMode.Body))
            {
                foreach (var ident in blockInfo.IECPLObject.IdentManager.GetIdentsByType(typeof(ITypeOperand), true).Select(b => (ITypeOperand)b))
                {
                    var dependencyBlock = ident.GetBlockBL();
                    // Operands that resolve to no block are skipped.
                    if (dependencyBlock != null)
                    {
                        var dependencyInfo = m_BlockInfoFactory.CreateBlockInfo(dependencyBlock);
                        if (blockSelector == null || blockSelector(dependencyInfo))
                        {
                            dependencies.Add(dependencyInfo);
                        }
                    }
                }
            }

            return dependencies;
        }
    }
}
