/*
 * Wraps an in-memory IList as an IDataCollection, so it can stand where a browsed result set is
 * expected; count, indexing and enumeration all read the list directly.
 */
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    /// <summary>
    /// Result sets that are already in memory.
    /// </summary>
    internal static class DataCollection
    {
        public static IDataCollection<TData> List<TData>(IList<TData> items)
        {
            // The list is kept by reference, not copied, so later changes to it show through; a
            // null list fails on first use, not here.
            return new ListDataCollection<TData>(items);
        }

        private sealed class ListDataCollection<TData> : IDataCollection<TData>
        {
            private readonly IList<TData> m_Items;

            public ListDataCollection(IList<TData> items)
            {
                m_Items = items;
            }

            public int Count => m_Items.Count;

            /// <summary>
            /// An out-of-range index throws whatever the list throws.
            /// </summary>
            public TData this[int index] => m_Items[index];

            /// <summary>
            /// The list holds nothing to release.
            /// </summary>
            public void FreeResources()
            {
            }

            public IEnumerator<TData> GetEnumerator()
            {
                return m_Items.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
