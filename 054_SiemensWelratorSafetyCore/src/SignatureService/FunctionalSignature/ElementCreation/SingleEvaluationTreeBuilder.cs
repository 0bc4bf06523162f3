/*
 * Wraps another tree builder so that the plain trees for the runtimegroups given at construction
 * are built by it at most once, on the first lookup, and are then served from that cached
 * enumeration. Lookups for any other runtimegroup fail, while decorating is passed straight
 * through to the wrapped builder.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.TreeBuilder;

    /// <summary>
    /// A <see cref="ITreeBuilder"/> implementation around another implementation of a <see cref="ITreeBuilder"/>.
    /// Ensures the evaluation of the passed <see cref="IFRuntimegroup"/>s' through it.
    /// Doesn't handle any further passed Runtimegroups.
    /// </summary>
    internal class SingleEvaluationTreeBuilder : ITreeBuilder
    {
        private readonly ITreeBuilder m_EvaluatingTreeBuilder;
        /// <summary>
        /// Kept as the caller's sequence, so a lazy sequence is first enumerated by the wrapped
        /// builder on first tree access, not here.
        /// </summary>
        private readonly IEnumerable<IFRuntimegroup> m_Runtimegroups;
        private ITreeEnumeration m_Trees;
        private bool m_Disposed;

        private IEnumerable<IPlainTree> Trees
        {
            // On first access all stored runtimegroups go to the wrapped builder in one call;
            // later accesses reuse the result. Once Dispose resets the field to null, the next
            // access builds the trees again.
            get { return m_Trees ?? (m_Trees = m_EvaluatingTreeBuilder.GetPlainTrees(m_Runtimegroups)); }
        }

        public SingleEvaluationTreeBuilder(
            ITreeBuilder evaluatingTreeBuilder,
            IEnumerable<IFRuntimegroup> runtimegroups)
        {
            m_EvaluatingTreeBuilder = evaluatingTreeBuilder ?? throw new ArgumentNullException(nameof(evaluatingTreeBuilder));
            m_Runtimegroups = runtimegroups ?? throw new ArgumentNullException(nameof(runtimegroups));
        }

        /// <inheritdoc />
        public IPlainTree GetPlainTree(IFRuntimegroup runtimegroup)
        {
            // Single throws if the runtimegroup was not among those given at construction or
            // matches several trees.
            return Trees.Single(t => t.Runtimegroup.Equals(runtimegroup));
        }

        /// <inheritdoc />
        public ITreeEnumeration GetPlainTrees(IEnumerable<IFRuntimegroup> runtimegroups)
        {
            return Decorate(runtimegroups.Select(GetPlainTree));
        }

        /// <inheritdoc />
        public ITreeEnumeration Decorate(IEnumerable<IPlainTree> trees)
        {
            return m_EvaluatingTreeBuilder.Decorate(trees);
        }

        #region Implementation of IDisposable

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // When the trees were never built there is nothing to release, and the disposed flag
            // stays false.
            if (m_Trees != null && !m_Disposed)
            {
                m_Trees.Dispose();
                m_Trees = null;
                m_Disposed = true;
            }
        }

        #endregion
    }
}
