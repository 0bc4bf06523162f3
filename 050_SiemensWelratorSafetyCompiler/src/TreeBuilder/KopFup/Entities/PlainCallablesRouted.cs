/*
 * Wraps another IPlainCallablesEdit and forwards every add to it, so the wrapped object keeps the
 * full set of entries. Callables returned by AddCall are also recorded in a local set. Enumerating
 * resolves the wrapped object and then yields only that local set. AddAccess is forwarded but not
 * recorded, and Clear empties only the local set, leaving the wrapped object's entries intact.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    internal class PlainCallablesRouted : IPlainCallablesEdit
    {
        private readonly IPlainCallablesEdit m_CallablesEditRoot;
        /// <summary>
        /// The IgnoreCalls comparer decides which callables count as duplicates, so the same
        /// callable returned by several AddCall invocations is held once.
        /// </summary>
        private readonly HashSet<IPlainCallable> m_PlainCallables = new HashSet<IPlainCallable>(PlainCallableComparer.IgnoreCalls);

        public PlainCallablesRouted(IPlainCallablesEdit callablesEditRoot)
        {
            m_CallablesEditRoot = callablesEditRoot;
        }

        public IEnumerator<IPlainCallable> GetEnumerator()
        {
            Resolve();
            return m_PlainCallables.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IPlainCallable AddCall(IFFunction fc, IFNode fNode)
        {
            return Add( () => m_CallablesEditRoot.AddCall(fc, fNode));
        }

        public IPlainCallable AddCall(IFInstanceDataBlock idb, IFNode fNode)
        {
            return Add(() => m_CallablesEditRoot.AddCall(idb, fNode));
        }

        public IPlainCallable AddCall(IFDataMember fDataMember, IFNode fNode)
        {
            return Add(() => m_CallablesEditRoot.AddCall(fDataMember, fNode));
        }

        /// <summary>
        /// Not added to the local set, so a callable reached only through accesses does not appear
        /// when enumerating this wrapper.
        /// </summary>
        public IPlainCallable AddAccess(IFDataMember multiiInstanceDataMember, IFNode fNode)
        {
            return m_CallablesEditRoot.AddAccess(multiiInstanceDataMember, fNode);
        }

        public IPlainCallable AddAccess(IFInstanceDataBlock fInstanceDataBlock, IFNode fNode)
        {
            return m_CallablesEditRoot.AddAccess(fInstanceDataBlock, fNode);
        }

        public void Clear()
        {
            m_PlainCallables.Clear();
        }

        /// <summary>
        /// Resolves the wrapped object; the local set itself needs no resolution.
        /// </summary>
        public void Resolve()
        {
            m_CallablesEditRoot.Resolve();
        }

        private IPlainCallable Add(Func<IPlainCallable> creationFunc)
        {
            // The wrapped object creates or reuses the entry first, and the object it returns is
            // the one recorded locally.
            var plainCallable = creationFunc.Invoke();
            m_PlainCallables.Add(plainCallable);
            return plainCallable;
        }
    }
}
