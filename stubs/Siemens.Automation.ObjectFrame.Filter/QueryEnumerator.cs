// Stands in for the host framework's object frame queries: the enumerator over a query's result.
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame.Filter
{
    internal sealed class QueryEnumerator : IQueryEnumerator
    {
        readonly IEnumerator<ICoreObject> m_Objects;

        internal QueryEnumerator(IEnumerator<ICoreObject> objects)
        {
            m_Objects = objects;
        }

        public ICoreObject Current => m_Objects.Current;
        public bool MoveNext() => m_Objects.MoveNext();
        public void Dispose() => m_Objects.Dispose();

        public System.Collections.IEnumerator GetEnumerator()
        {
            while (MoveNext())
            {
                yield return Current;
            }
        }
    }
}
