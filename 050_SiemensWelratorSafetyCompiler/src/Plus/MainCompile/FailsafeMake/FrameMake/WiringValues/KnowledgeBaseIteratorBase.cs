/*
 * Walks a tree of block evtalinbles and lets a derived class write values into interface members
 * named by library sources. RunOverInterface handles each node before its children. For each node
 * it finds library element info, taking the code block before the data block, and asks the derived
 * TryGetSources for a list of sources. Each source is paired with the supplier whose
 * HandledAlgorithm equals the source's Algorithm. The source's dotted member path is resolved
 * against the node's members, and every pair that resolves goes to the abstract Supply. For
 * callables, all of this happens inside one edit scope that is disposed at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValues
{
    /// <summary>
    /// TMemberSupply and TSource share TAlgorithm, which is the key used to pair a source with its
    /// supplier; derived classes fill in only the TryGetSources and Supply hooks.
    /// </summary>
    internal abstract class KnowledgeBaseIteratorBase<TMemberSupply, TSource, TAlgorithm>
        where TMemberSupply : class, IMemberSupplierBase<TAlgorithm>
        where TSource : class, ISourceBase<TAlgorithm>
    {
        /// <summary>
        /// Read only by GetElementInfo, to map a node's block to its library element info.
        /// </summary>
        private ILibraryKnowHowPlus LibraryKnowHow { get; }

        protected KnowledgeBaseIteratorBase(ILibraryKnowHowPlus libraryKnowHow)
        {
            if (libraryKnowHow == null)
                throw new ArgumentNullException(nameof(libraryKnowHow));

            LibraryKnowHow = libraryKnowHow;
        }

        /// <summary>
        /// Recursion is pre-order, so a node's members are supplied before any child's, and
        /// children are visited even when the node itself yields no sources.
        /// </summary>
        protected void RunOverInterface(IBlockEvtalinble evtalinble, ICollection<TMemberSupply> memberSuppliers)
        {
            List<TSource> sources;
            if (TryGetSources(out sources, evtalinble))
            {
                RunOverInterfaceWithSuppliers(evtalinble, memberSuppliers, sources);
            }

            foreach (var blockEvtalinble in evtalinble.BlockEvtalinbles)
            {
                RunOverInterface(blockEvtalinble, memberSuppliers);
            }
        }

        /// <summary>
        /// Reports false, leaving sources null, when no element info is found or the derived hook
        /// declines; the caller then skips the node but still recurses.
        /// </summary>
        private bool TryGetSources(out List<TSource> sources, IBlockEvtalinble evtalinble)
        {
            sources = null;
            var elementInfo = GetElementInfo(evtalinble);

            return elementInfo != null && TryGetSources(elementInfo, out sources);
        }

        private void RunOverInterfaceWithSuppliers(IBlockEvtalinble blockEvtalinble, ICollection<TMemberSupply> memberSuppliers, List<TSource> sources)
        {
            IDisposable disposable = null;
            try
            {
                // SingleOrDefault throws if two suppliers handle the same algorithm, and sources
                // with no matching supplier are dropped; for example, sources A, B, C with
                // suppliers for A and C give two pairs. The query is lazy and runs in the foreach
                // below, inside the edit scope.
                var all = sources.Select(s => new { source = s, supplier = memberSuppliers.SingleOrDefault(t => t.HandledAlgorithm.Equals(s.Algorithm)) })
                                 .Where(a => a.supplier != null)
                                 .Select(a => new KeyValuePair<TSource, TMemberSupply>(a.source, a.supplier));
                // The edit scope is opened before any Supply call, and the finally block disposes
                // it even when Supply throws.
                var dataMembers = GetAllDataMembersForEdit(blockEvtalinble, out disposable);
                foreach (var kvp in all)
                {
                    var source = kvp.Key;
                    var supplier = kvp.Value;
                    // A source whose path does not resolve to a member is skipped without error.
                    var dataMember = FindMember(dataMembers, source.MemberName);
                    if (dataMember != null)
                    {
                        Supply(supplier, dataMember, source);
                    }
                }
            }
            finally
            {
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        private ICompileInterfaceMember FindMember(IContainedMembersBase<ICompileInterfaceMember> sourceDataMembers, string memberName)
        {
            // A path such as "A.B.C" splits into three names, and each step descends into the
            // child just found.
            var names = memberName.Split(new[] { '.' });
            ICompileInterfaceMember currentDm;
            var i = 0;
            do
            {
                currentDm = sourceDataMembers.GetChildByNameOrDefault(names[i++]);
                sourceDataMembers = currentDm;
            } while (i < names.Length && sourceDataMembers != null);
            // For "A.X.C" with X missing, the loop ends with i = 2, which is not 3, so null is
            // returned; a missing last name ends with i = 3 but currentDm null, which also yields
            // null.
            if (i != names.Length) return null;

            return currentDm;
        }

        /// <summary>
        /// Called once for each source whose supplier matched and whose member path resolved, while
        /// the edit scope is still open.
        /// </summary>
        protected abstract void Supply(TMemberSupply codeWiringAlgorithm, ICompileInterfaceMember dataMember, TSource source);

        /// <summary>
        /// Only callables open an edit scope through DataMembersEdit. For other evtalinbles the out
        /// value is null and the caller has nothing to dispose.
        /// </summary>
        private IContainedMembersBase<ICompileInterfaceMember> GetAllDataMembersForEdit(IBlockEvtalinble blockEvtalinble, out IDisposable disposable)
        {
            var callable = blockEvtalinble as ICallable;
            if (callable != null)
            {
                disposable = callable.DataMembersEdit;
                return callable.CompileInterfaceMembers;
            }

            disposable = null;
            return blockEvtalinble.CompileInterfaceMembers;
        }

        /// <summary>
        /// The code block takes precedence over the data block. An evtalinble with neither is an
        /// error, not a skip.
        /// </summary>
        private ILibElementInfo GetElementInfo(IBlockEvtalinble evtalinble)
        {
            IOfflineBlockBase block;
            if (evtalinble.HasCodeBlock)
            {
                block = evtalinble.CodeBlock.Block;
            }
            else if (evtalinble.HasDataBlock)
            {
                block = evtalinble.DataBlock;
            }
            else
            {
                throw new FailsafeException("Cannot find block for evtalinble");
            }

            ILibElementInfo elementInfo;
            // The boolean result is not used, and a null elementInfo makes TryGetSources report no
            // sources for the node.
            LibraryKnowHow.TryGetLibElementInfo(block, out elementInfo, false);
            return elementInfo;
        }

        /// <summary>
        /// Hook that turns a node's element info into sources; returning false skips the node but
        /// not its children.
        /// </summary>
        protected abstract bool TryGetSources(ILibElementInfo libElementInfo, out List<TSource> sources);
    }
}
