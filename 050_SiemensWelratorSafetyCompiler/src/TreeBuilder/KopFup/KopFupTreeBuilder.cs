/*
 * Produces plain trees for runtime groups by delegating each one to the factory's
 * CreateKopFupPlainTree. A single group gets its own new cover cache, built from its CPU, and its
 * own block reference resolver. A list of groups shares one cover cache, built from the first
 * group's CPU, and one resolver across all its trees. Results are wrapped in a TreeEnumeration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup
{
    internal class KopFupTreeBuilder : ITreeBuilder
    {
        private readonly IKopFupBlFactory m_KopFupBlFactory;

        public KopFupTreeBuilder(IKopFupBlFactory kopFupBlFactory)
        {
            // The factory is the only dependency, and every tree, cache and resolver path goes
            // through it.
            if (kopFupBlFactory == null)
            {
                throw new ArgumentNullException(nameof(kopFupBlFactory));
            }
            m_KopFupBlFactory = kopFupBlFactory;
        }
        public IPlainTree GetPlainTree(IFRuntimegroup runtimegroup)
        {
            if (runtimegroup == null)
            {
                throw new ArgumentNullException(nameof(runtimegroup));
            }
            // Each call makes a new cache and resolver, so two separate calls share no state.
            return GetPlainTree(runtimegroup,
                                m_KopFupBlFactory.CreatePeripheryCache(runtimegroup.FCpu),
                                new BlockReferenceResolver());
        }
        public ITreeEnumeration GetPlainTrees(IEnumerable<IFRuntimegroup> runtimegroups)
        {
            if (runtimegroups == null)
            {
                throw new ArgumentNullException(nameof(runtimegroups));
            }

            // Materialising the sequence enumerates the input only once and allows the empty check
            // before First is used.
            IList<IFRuntimegroup> fRuntimegroups = runtimegroups.ToList();
            // An empty input returns an empty enumeration without creating a cover cache, since
            // First would throw on an empty list.
            if (!fRuntimegroups.Any())
            {
                return Decorate(Enumerable.Empty<IPlainTree>());
            }
            return GetPlainTrees(fRuntimegroups);
        }

        private ITreeEnumeration GetPlainTrees(IList<IFRuntimegroup> fRuntimegroups)
        {
            IList<IPlainTree> plainTrees = new List<IPlainTree>();
            // All groups share one cache built from the first group's CPU. For example, with
            // groups A and B, both trees use the cache of A's CPU.
            ICoverCache coverCache = m_KopFupBlFactory.CreatePeripheryCache(fRuntimegroups.First().FCpu);
            IBlockReferenceResolver blockReferenceResolver = new BlockReferenceResolver();
            foreach (IFRuntimegroup collection in fRuntimegroups)
            {
                plainTrees.Add(GetPlainTree(collection, coverCache, blockReferenceResolver));
            }
            return Decorate(plainTrees);
        }

        public ITreeEnumeration Decorate(IEnumerable<IPlainTree> trees)
        {
            return new TreeEnumeration(trees);
        }

        private IPlainTree GetPlainTree(IFRuntimegroup runtimegroup, ICoverCache coverCache, IBlockReferenceResolver blockReferenceResolver)
        {
            return m_KopFupBlFactory.CreateKopFupPlainTree(runtimegroup, coverCache, blockReferenceResolver);
        }
    }
}
