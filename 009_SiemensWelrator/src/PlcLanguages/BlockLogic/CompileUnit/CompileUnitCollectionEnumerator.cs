/*
 * Walks an ICompileUnitCollection by index and reads its Count and indexer live on every step
 * instead of taking a snapshot, so units added or removed during enumeration change what gets
 * visited. The position starts at -1, before the first element. MoveNext advances it, and Reset
 * puts it back to -1.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.CompileUnit
{
    /// <summary>
    ///  Attention: Enumerates all CompileUnit.
    //                Means no failsafe realization, because element count can change during enumeration.
    /// </summary>
    internal sealed class CompileUnitCollectionEnumerator : IEnumerator<ICompileUnit>
    {

        private readonly ICompileUnitCollection m_Collection;
        private int m_CurrentPosition = -1;  // -1 - is valid and means not initialized


        internal CompileUnitCollectionEnumerator(ICompileUnitCollection collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");  // NOSONAR
            }
            m_Collection = collection;
        }


        ICompileUnit IEnumerator<ICompileUnit>.Current
        {
            get
            {
                // The bounds are checked against the live Count, so a collection that shrank under
                // the enumerator makes Current throw rather than read past the end.
                if (m_CurrentPosition < 0 || m_CurrentPosition >= m_Collection.Count)
                {
                    throw new InvalidOperationException("The enumerator is positioned before the first element of the collection or after the last element");
                }
                return m_Collection[m_CurrentPosition];
            }
        }


        void IDisposable.Dispose()
        {
        }


        object IEnumerator.Current
        {
            get
            {
                return ((IEnumerator<ICompileUnit>)this).Current;
            }
        }


        bool IEnumerator.MoveNext()
        {
            // The position stops growing once it reaches Count, so repeated calls past the end
            // keep returning false. For example, with Count 2 the calls return true at 0, true at
            // 1, then false at 2, and the position stays at 2.
            if (m_CurrentPosition < m_Collection.Count)
            {
                m_CurrentPosition++;
            }
            return m_CurrentPosition < m_Collection.Count;
        }


        void IEnumerator.Reset()
        {
            m_CurrentPosition = -1;
        }

    }
}
