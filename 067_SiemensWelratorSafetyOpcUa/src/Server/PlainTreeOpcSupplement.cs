/*
 * Lazily gathers, for one plain tree, the OPC UA providers reached by its non-library code blocks,
 * and separately those providers' dynamic providers reached through writes. Either property runs
 * CachePlainTree, which walks every net once. Nets in know-how-protected, locked blocks fall back
 * to the block's recorded global accesses, and other nets are read node by node. All lookups go
 * through the F-CPU supplement fetched in the constructor. Both results are hash sets, so a
 * provider reached many times appears once.
 */
#region Using-Directives

using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.OpcUa.Base;

#endregion

namespace Siemens.Welrator.Safety.OpcUa.Server
{
    internal class PlainTreeOpcSupplement : WeakSupplementBase<IPlainTreeBase>
    {
        #region Fields (4) 

        private readonly FCpuOpcSupplement m_FCpuSupplement;
        private bool m_Cached;
        private HashSet<IFOpcUaProvider> m_UsedProviders;
        private HashSet<IFOpcUaProvider> m_DynamicProviders;

        #endregion Fields 

        #region Constructors (1) 

        internal PlainTreeOpcSupplement(IPlainTreeBase plainTree) : base(plainTree)
        {
            // Resolved once here and reused for every provider lookup during caching.
            m_FCpuSupplement = Object?.Runtimegroup?.FCpu?.GetServerSupplement();
        }

        #endregion Constructors 

        #region Properties (2) 

        public IEnumerable<IFOpcUaProvider> UsedFOpcUaProviders
        {
            get
            {
                // Builds both sets on first use; later reads return the same set instances.
                CachePlainTree();
                return m_UsedProviders;
            }
        }
        

        public IEnumerable<IFOpcUaProvider> DynamicProviders
        {
            get
            {
                CachePlainTree();
                return m_DynamicProviders;
            }
        }

        #endregion Properties 

        #region Methods (4) 

        private void CachePlainTree()
        {
            // m_Cached is set only after the full walk, so an exception mid-walk leaves it false
            // and the next access rebuilds both sets from scratch.
            if (!m_Cached)
            {
                m_UsedProviders = new HashSet<IFOpcUaProvider>();
                m_DynamicProviders = new HashSet<IFOpcUaProvider>();

                // If Object is not an IPlainTree, the fallback to an empty sequence leaves both
                // sets empty while still marking the cache as built.
                foreach (var fNet in (Object as IPlainTree)
                    ?.GetAllCodeBlocks()
                    .NoneLibraryBlocks()
                    .SelectMany(x => x.Nets) ?? Enumerable.Empty<IFNet>())
                {
                    CacheNet(fNet);
                }

                m_Cached = true;
            }
        }

        private void CacheNet(IFNet fNet)
        {
            // The nodes of locked blocks are not inspected; the content block's summary of global
            // accesses stands in for them.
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
            // Every accessed data-block member counts here, whatever its usage.
            foreach (var dataMember in globalAccesses.BlockAccesses
                .Select(t => t.AccessedMember)
                .Where(t => t.HasBlock && t.Block is IFDataBlock))
            {
                if (m_FCpuSupplement.TryGetProviderCache(dataMember, out ProviderCache providerCache))
                {
                    m_UsedProviders.AddRange(providerCache.GetProviders());
                }
            }

            // Only accesses with at least one Write usage feed the dynamic set.
            foreach (var dataMember in globalAccesses.BlockAccesses
                .Where(x => x.Usages.Any(y => y.Usage == UsageType.Write))
                .Select(t => t.AccessedMember)
                .Where(t => t.HasBlock && t.Block is IFDataBlock))
            {
                if (m_FCpuSupplement.TryGetProviderCache(dataMember, out ProviderCache providerCache))
                {
                    m_DynamicProviders.AddRange(providerCache.GetDynamicProviders());
                }
            }
        }

        private void CacheFNodes(IEnumerable<IFNode> fNodes)
        {
            foreach (var fNode in fNodes)
            {
                if (!fNode.HasIdent)
                {
                    continue;
                }

                var ident = fNode.Ident;
                // A node counts only if its ident is fail-safe, has a member, includes InOut in
                // any kind, and has a provider cache.
                if (ident is null ||
                    !ident.IsFailSafe ||
                    !ident.HasMember ||
                    !ident.IsAnyKindContaining(IdentKind.InOut) ||
                    !m_FCpuSupplement.TryGetProviderCache(ident.Member, out ProviderCache providerCache))
                {
                    continue;
                }

                m_UsedProviders.AddRange(providerCache.GetProviders());

                // As with global accesses, dynamic providers are added only for write accesses.
                if (fNode.XRefLocation.AccessKind == Lang.CrossReference.DOLExternal.CrossRefAccessKind.Write)
                {
                    m_DynamicProviders.AddRange(providerCache.GetDynamicProviders());
                }
            }
        }

        #endregion Methods 
    }
}
