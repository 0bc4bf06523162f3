/*
 * Serves the plain trees of runtimegroups from a list fixed at construction instead of building
 * them, while decorating is delegated to the wrapped builder. Lookups pick the single stored tree
 * whose runtimegroup matches, and disposal empties the list.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.TreeBuilder;

    /// <summary>
    /// Provides an already evaluated <see cref="ITreeEnumeration"/>.
    /// </summary>
    /// <remarks>
    /// Is not thread safe!
    /// </remarks>
    internal class ProvidedTreeBuilder : ITreeBuilder
    {
        private readonly ITreeBuilder m_TreeBuilder;
        private readonly IList<IPlainTree> m_Trees;
        private bool m_Disposed;

        public ProvidedTreeBuilder(ITreeBuilder treeBuilder, IEnumerable<IPlainTree> trees)
        {
            if (trees == null)
            {
                throw new ArgumentNullException(nameof(trees));
            }

            m_TreeBuilder = treeBuilder;
            // ToList copies the sequence once, so later changes to the caller's sequence do not
            // change which trees are served.
            m_Trees = trees.ToList();
        }

        /// <inheritdoc />
        public IPlainTree GetPlainTree(IFRuntimegroup runtimegroup)
        {
            // Single throws when no tree or more than one tree matches; after Dispose the list is
            // empty, so every lookup throws.
            return m_Trees.Single(t => t.Runtimegroup.Equals(runtimegroup));
        }

        /// <inheritdoc />
        public ITreeEnumeration GetPlainTrees(IEnumerable<IFRuntimegroup> runtimegroups)
        {
            // Select is lazy, so each lookup runs only when the resulting sequence is enumerated.
            return Decorate(runtimegroups.Select(t => GetPlainTree(t)));
        }

        /// <inheritdoc />
        public ITreeEnumeration Decorate(IEnumerable<IPlainTree> trees)
        {
            return m_TreeBuilder.Decorate(trees);
        }

        #region Implementation of IDisposable

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            if (!m_Disposed)
            {
                // Only the list is cleared; the wrapped builder is left untouched.
                m_Trees.Clear();
                m_Disposed = true;
            }
        }

        #endregion
    }
}
