/*
 * Collects one callable per called function, instance data block or multi-instance data member,
 * keeping each kind in its own dictionary keyed by that object. Every AddCall and AddAccess gets
 * or creates the entry through the factory and then records the node on it. Calls and accesses to
 * instance data blocks and multi-instances share one dictionary, so both land on the same
 * callable. Enumerating first runs Resolve, which runs the detector once over all of the tree's
 * code blocks. It then yields functions, then instance data blocks, then multi-instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    internal class PlainCallablesRoot : IPlainCallablesEdit
    {
        private readonly IPlainTree m_KopFupPlainTree;
        private readonly IDictionary<IFFunction, IPlainCallableEdit> m_FunctionCallables =
            new Dictionary<IFFunction, IPlainCallableEdit>();

        private readonly IDictionary<IFDataMember, IPlainCallableEdit> m_MultiInstanceCallables =
            new Dictionary<IFDataMember, IPlainCallableEdit>();

        private readonly IDictionary<IFInstanceDataBlock, IPlainCallableEdit> m_InstanceDataBlocksCallables =
            new Dictionary<IFInstanceDataBlock, IPlainCallableEdit>();

        /// <summary>
        /// Set before Detect runs, so any Resolve reached during detection returns at once. Clear
        /// does not reset it, so detection is not repeated after a Clear.
        /// </summary>
        private bool m_Resolved;
        private readonly IPlainCallableDetector m_PlainCallableDetector;
        private readonly IKopFupBlFactory m_KopFupBlFactory;

        public PlainCallablesRoot(IPlainTree kopFupPlainTree, IPlainCallableDetector plainCallableDetector, IKopFupBlFactory kopFupBlFactory)
        {
            if (kopFupPlainTree == null)
            {
                throw new ArgumentNullException(nameof(kopFupPlainTree));
            }
            if (plainCallableDetector == null)
            {
                throw new ArgumentNullException(nameof(plainCallableDetector));
            }
            if (kopFupBlFactory == null)
            {
                throw new ArgumentNullException(nameof(kopFupBlFactory));
            }

            m_KopFupPlainTree = kopFupPlainTree;
            m_PlainCallableDetector = plainCallableDetector;
            m_KopFupBlFactory = kopFupBlFactory;
        }

        public IPlainCallable AddCall(IFFunction fc, IFNode fNode)
        {
            // The factory lambda runs only when the function has no entry yet. Repeated calls
            // reuse the existing callable and add further nodes to it.
            return AddCall(m_FunctionCallables, fc, fNode, () => m_KopFupBlFactory.CreatePlainCallable(fc));
        }

        public IPlainCallable AddCall(IFInstanceDataBlock idb, IFNode fNode)
        {
            return AddCall(m_InstanceDataBlocksCallables, idb, fNode, () => m_KopFupBlFactory.CreatePlainCallable(idb));
        }

        public IPlainCallable AddCall(IFDataMember multiInstance, IFNode fNode)
        {
            return AddCall(m_MultiInstanceCallables, multiInstance, fNode, () => m_KopFupBlFactory.CreatePlainCallable(multiInstance));
        }

        /// <summary>
        /// Uses the same dictionary as AddCall for multi-instances, so an access and a call to one
        /// member share a callable.
        /// </summary>
        public IPlainCallable AddAccess(IFDataMember multiiInstanceDataMember, IFNode fNode)
        {
            return AddAccess(m_MultiInstanceCallables, multiiInstanceDataMember, fNode, () => m_KopFupBlFactory.CreatePlainCallable(multiiInstanceDataMember));
        }

        public IPlainCallable AddAccess(IFInstanceDataBlock fInstanceDataBlock, IFNode fNode)
        {
            return AddAccess(m_InstanceDataBlocksCallables, fInstanceDataBlock, fNode, () => m_KopFupBlFactory.CreatePlainCallable(fInstanceDataBlock));
        }

        /// <summary>
        /// Empties the three dictionaries but leaves m_Resolved set.
        /// </summary>
        public void Clear()
        {
            m_FunctionCallables.Clear();
            m_InstanceDataBlocksCallables.Clear();
            m_MultiInstanceCallables.Clear();
        }

        public void Resolve()
        {
            if (m_Resolved == false)
            {
                m_Resolved = true;
                m_PlainCallableDetector.Detect(m_KopFupPlainTree.GetAllCodeBlocks());
            }
        }

        public IEnumerator<IPlainCallable> GetEnumerator()
        {
            Resolve();
            // The order is fixed by the concatenation: functions first, then instance data blocks,
            // then multi-instances.
            return m_FunctionCallables.Values.Concat(m_InstanceDataBlocksCallables.Values).Concat(m_MultiInstanceCallables.Values).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Both helpers differ only in whether the node is recorded as a call or as an access on
        /// the shared entry.
        /// </summary>
        private IPlainCallable AddCall<T>(IDictionary<T, IPlainCallableEdit> dictionary, T member, IFNode node, Func<IPlainCallableEdit> createionFunc)
        {
            var plainCallable = GetOrCreatePlainCallableEdit(dictionary, member, createionFunc);
            plainCallable.AddCall(node);
            return plainCallable;
        }

        private IPlainCallable AddAccess<T>(IDictionary<T, IPlainCallableEdit> dictionary, T member, IFNode node, Func<IPlainCallableEdit> createionFunc)
        {
            var plainCallable = GetOrCreatePlainCallableEdit(dictionary, member, createionFunc);
            plainCallable.AddAccess(node);
            return plainCallable;
        }

        private IPlainCallableEdit GetOrCreatePlainCallableEdit<T>(IDictionary<T, IPlainCallableEdit> dictionary, T member, Func<IPlainCallableEdit> createionFunc)
        {
            IPlainCallableEdit plainCallable;
            // Lookup uses the dictionary's default equality for T, so a duplicate key returns the
            // callable created earlier instead of adding a second one.
            if (dictionary.TryGetValue(member, out plainCallable) == false)
            {
                plainCallable = createionFunc();
                dictionary.Add(member, plainCallable);
            }
            return plainCallable;
        }
    }
}
