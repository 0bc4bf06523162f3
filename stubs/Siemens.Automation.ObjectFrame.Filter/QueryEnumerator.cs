// Stands in for the host framework's object frame queries: the enumerator over a query's result.
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame.Filter
{
    internal sealed class QueryEnumerator : IQueryEnumerator
    {
        readonly IEnumerator<ICoreObject> m_Objects;
        readonly IList<ICoreObject> m_Found;

        internal QueryEnumerator(IEnumerator<ICoreObject> objects)
        {
            m_Objects = objects;
        }

        /// <summary>Over the objects a query found, which can be counted and walked again.</summary>
        internal QueryEnumerator(IList<ICoreObject> found) : this(found.GetEnumerator())
        {
            m_Found = found;
        }

        public int Count => m_Found.Count;
        /// <summary>The objects found; over an enumerator only, those from where it stands.</summary>
        public IEnumerator<ICoreObject> GetEnumerator() => m_Found != null ? m_Found.GetEnumerator() : Remaining();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public ICoreObject Current => m_Objects.Current;
        public bool MoveNext() => m_Objects.MoveNext();
        public void Dispose() => m_Objects.Dispose();

        IEnumerator<ICoreObject> Remaining()
        {
            while (MoveNext())
            {
                yield return Current;
            }
        }
    }
}
