/*
 * Evaluates the plain trees for a fixed set of runtimegroups at most once, on the first lookup.
 * Later lookups are answered from that cached result, and decoration is passed on to the wrapped
 * builder. Disposing releases the cached enumeration.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
	internal class SingleEvaluationTreeBuilder : ITreeBuilder, IDisposable
	{
		private readonly ITreeBuilder m_EvaluatingTreeBuilder;
		private ITreeEnumeration m_Trees;
		private readonly IEnumerable<IFRuntimegroup> m_Runtimegroups;
		private bool m_Disposed = false;

		private IEnumerable<IPlainTree> Trees
		{
			// The first access asks the wrapped builder for the trees of every runtimegroup given
			// at construction and keeps the result. Later accesses reuse it.
			get { return m_Trees ?? (m_Trees = m_EvaluatingTreeBuilder.GetPlainTrees(m_Runtimegroups)); }
		}

		public SingleEvaluationTreeBuilder(ITreeBuilder evaluatingTreeBuilder, IEnumerable<IFRuntimegroup> runtimegroups)
		{
			m_EvaluatingTreeBuilder = evaluatingTreeBuilder ?? throw new ArgumentNullException("evaluatingTreeBuilder");
			m_Runtimegroups = runtimegroups ?? throw new ArgumentNullException("runtimegroups");
		}

		public IPlainTree GetPlainTree(IFRuntimegroup runtimegroup)
		{
			// The runtimegroup must be one of those given at construction. A missing or repeated
			// match makes Single throw.
			return Trees.Single(t => t.Runtimegroup.Equals(runtimegroup));
		}

		public ITreeEnumeration GetPlainTrees(IEnumerable<IFRuntimegroup> runtimegroups)
		{
			// Select is lazy, so the lookups run only when Decorate, or whatever consumes its
			// result, enumerates the sequence.
			return Decorate(runtimegroups.Select(GetPlainTree));
		}

		public ITreeEnumeration Decorate(IEnumerable<IPlainTree> trees)
		{
			return m_EvaluatingTreeBuilder.Decorate(trees);
		}

		public void Dispose()
		{
			// Nothing is disposed if the trees were never evaluated. Once disposed, the cache is
			// cleared and the flag blocks a second disposal.
			if (m_Trees != null && !m_Disposed)
			{
				m_Trees.Dispose();
				m_Trees = null;
				m_Disposed = true;
			}
		}
	}
}
