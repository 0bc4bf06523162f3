/*
 * Collects the OPC UA consumers that a plain tree's non-library code blocks reach through members
 * of F data blocks, looking them up in consumer caches held by the F-CPU client supplement. Either
 * public property triggers CachePlainTree, which walks every net and fills two sets. Used
 * consumers come from any qualifying access, and dynamic consumers come only from write accesses.
 * Nets of know-how-protected, locked blocks are read through their recorded global accesses
 * instead of their nodes. Results are computed on the first property read and kept for the life of
 * this supplement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;

namespace Siemens.Welrator.Safety.OpcUa.Client
{
    /// <summary>
    /// The wrapper class for a plain tree object.
    /// </summary>
    internal class PlainTreeOpcSupplement : WeakSupplementBase<IPlainTree>
    {
        /// <summary>
        /// Resolved once in the constructor; the null-conditional chain yields null if the tree,
        /// its runtime group or its F-CPU is null.
        /// </summary>
        private readonly FCpuOpcSupplement m_FCpuSupplement;
        /// <summary>
        /// Set only after every net has been processed, so an exception during caching leaves it
        /// false and the next read rebuilds both sets from scratch.
        /// </summary>
        private bool m_Cached;
        /// <summary>
        /// HashSets keep a consumer reached from several nets or members only once.
        /// </summary>
        private HashSet<IFOpcUaConsumer> m_UsedConsumers;
        private HashSet<IFOpcUaConsumer> m_DynamicConsumers;
        internal PlainTreeOpcSupplement(IPlainTree plainTree)
            : base(plainTree)
        {
            m_FCpuSupplement = Object?.Runtimegroup?.FCpu?.GetClientSupplement();
        }

        /// <summary>
        /// Gets the used opc ua consumers.
        /// </summary>
        public IEnumerable<IFOpcUaConsumer> UsedFOpcUaConsumers
        {
            get
            {
                CachePlainTree();
                return m_UsedConsumers;
            }
        }

        public IEnumerable<IFOpcUaConsumer> DynamicConsumers
        {
            get
            {
                CachePlainTree();
                return m_DynamicConsumers;
            }
        }

        private void CachePlainTree()
        {
            if (!m_Cached)
            {
                m_UsedConsumers = new HashSet<IFOpcUaConsumer>();
                m_DynamicConsumers = new HashSet<IFOpcUaConsumer>();

                // Library blocks are filtered out before their nets are flattened, so their
                // accesses never contribute consumers.
                foreach (var node in Object.GetAllCodeBlocks().NoneLibraryBlocks().SelectMany(x => x.Nets))
                {
                    CacheNet(node);
                }

                m_Cached = true;
            }
        }

        private void CacheNet(IFNet fNet)
        {
            // For know-how-protected, locked blocks, the content block's global access list takes
            // the place of the net's nodes.
            if (fNet.ParentBlock.IsPlainCodeBlockUserKnowHowProtectedAndLocked)
            {
                CacheGlobalAccesses(fNet.ParentContentBlock.PlainGlobalAccesses);
            }
            else
            {
                CacheFNodes(fNet.FNodes);
            }
        }

        private void CacheGlobalAccesses(IPlainGlobalAccesses globalAccesses)
        {
            // In the first pass, every access to a member of an F data block adds that member's
            // consumers, whatever the usage.
            foreach (var member in
                     globalAccesses.BlockAccesses.Select(t => t.AccessedMember).Where(t => t.HasBlock && t.Block is IFDataBlock))
            {
                if (m_FCpuSupplement.TryGetConsumerCache(member, out var consumerCache))
                {
                    m_UsedConsumers.AddRange(consumerCache.GetConsumers());
                }
            }

            // The second pass keeps only accesses with at least one Write usage and adds dynamic
            // consumers, so a member that is only read adds nothing here.
            foreach (var member in
                     globalAccesses.BlockAccesses.Where(x => x.Usages.Any(y => y.Usage == UsageType.Write)).Select(t => t.AccessedMember).Where(t => t.HasBlock && t.Block is IFDataBlock))
            {
                if (m_FCpuSupplement.TryGetConsumerCache(member, out var consumerCache))
                {
                    m_DynamicConsumers.AddRange(consumerCache.GetDynamicConsumers());
                }
            }
        }

        private void CacheFNodes(IEnumerable<IFNode> fNodes)
        {
            foreach (var fNode in fNodes)
            {
                if (fNode.HasIdent)
                {
                    var ident = fNode.Ident;
                    // A node counts only if its ident is fail-safe, names a member and includes
                    // the input kind, and that member has a consumer cache.
                    if (ident != null && ident.IsFailSafe && ident.HasMember && ident.IsAnyKindContaining(IdentKind.InputKind)
                        && m_FCpuSupplement.TryGetConsumerCache(ident.Member, out var consumerCache))
                    {
                        m_UsedConsumers.AddRange(consumerCache.GetConsumers());

                        // A write node adds to both sets, while a read node adds only to the used
                        // consumers.
                        if (fNode.XRefLocation.AccessKind == CrossRefAccessKind.Write)
                        {
                            m_DynamicConsumers.AddRange(consumerCache.GetDynamicConsumers());
                        }
                    }
                }
            }
        }
    }
}
