/*
 * Wraps an enumerator so callers can read Current and poll HasElements without stepping it
 * themselves, and the constructor already moves to the first element.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal class ForwardLookingEnumerator<T> : IForwardLookingEnumerator<T>, IDisposable
    {
        private readonly IEnumerator<T> m_Enumerator;

        public ForwardLookingEnumerator(IEnumerable<T> enumerable)
        {
            if (enumerable == null)
            {
                throw new ArgumentNullException("enumerable");
            }

            m_Enumerator = enumerable.GetEnumerator();
            // Priming here makes Current valid right after construction, and for an empty sequence
            // it leaves HasElements false.
            MoveNext();
        }

        #region IForwardLookingEnumerator Members
        public bool HasElements { get; private set; }

        public T Current
        {
            get { return m_Enumerator.Current; }
        }

        public bool MoveNext()
        {
            var ret = m_Enumerator.MoveNext();
            HasElements = ret;

            return ret;
        }
        #endregion

        public void Dispose()
        {
            m_Enumerator.Dispose();
            // Reset so that loops polling HasElements stop after disposal.
            HasElements = false;
        }
    }
}
