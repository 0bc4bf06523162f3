// Stand-in for the host framework: a read-only view of a list, for a grid.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class ReadOnlyCollection<T> : IReadOnlyCollection<T>
    {
        private readonly List<T> m_Items;

        /// <summary>A copy of the items as they are now.</summary>
        public ReadOnlyCollection(IEnumerable<T> items)
        {
            m_Items = items?.ToList() ?? new List<T>();
        }

        public int Count => m_Items.Count;

        public T this[int index] => m_Items[index];

        public IEnumerator<T> GetEnumerator() => m_Items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
