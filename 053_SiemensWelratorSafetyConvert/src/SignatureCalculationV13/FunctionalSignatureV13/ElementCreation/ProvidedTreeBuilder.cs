/*
 * Serves plain trees from a set supplied at construction instead of building them, and passes
 * decoration on to another tree builder. Each lookup picks the single supplied tree whose
 * runtimegroup equals the requested one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
	internal class ProvidedTreeBuilder : ITreeBuilder
	{
		private readonly ITreeBuilder m_TreeBuilder;
		private readonly IList<IPlainTree> m_Trees;


		public ProvidedTreeBuilder(ITreeBuilder treeBuilder, IEnumerable<IPlainTree> trees)
		{
			if (trees == null)
				throw new ArgumentNullException("trees");
			m_TreeBuilder = treeBuilder;
			// The trees are copied into a list, so later changes to the source sequence are not
			// seen.
			m_Trees = trees.ToList();
		}


		public IPlainTree GetPlainTree(IFRuntimegroup runtimegroup)
		{
			// Throws if no supplied tree, or more than one, belongs to the runtimegroup.
			return m_Trees.Single(t => t.Runtimegroup.Equals(runtimegroup));
		}

		public ITreeEnumeration GetPlainTrees(IEnumerable<IFRuntimegroup> runtimegroups)
		{
			return Decorate(runtimegroups.Select(t => GetPlainTree(t)));
		}

		public ITreeEnumeration Decorate(IEnumerable<IPlainTree> trees)
		{
			return m_TreeBuilder.Decorate(trees);
		}
	}
}
