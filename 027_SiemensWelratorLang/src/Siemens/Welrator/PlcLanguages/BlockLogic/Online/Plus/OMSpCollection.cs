/*
 * Keeps OmspBlock items in a list in insertion order. Outside code sees them through the
 * non-generic ICollection, for counting and enumeration, while adding, clearing and lookup are
 * internal.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus
{
    internal class OMSpCollection : ICollection
    {
        private readonly List<OmspBlock> m_OmspBlockList;

        public OMSpCollection()
        {
            m_OmspBlockList = new List<OmspBlock>();
        }

        #region Public Properties

        internal bool IsReadOnly => false;

        #endregion

        /// <summary>
        /// Returns the index of the new item, which equals the count before adding, so the first
        /// Add on an empty collection returns 0. The list accepts duplicates.
        /// </summary>
        internal int Add(OmspBlock omspBlock)
        {
            m_OmspBlockList.Add(omspBlock);
            return (m_OmspBlockList.Count - 1);
        }

        internal void Clear()
        {
            m_OmspBlockList.Clear();
        }

        /// <summary>
        /// Delegates to List.Contains, so matching uses OmspBlock's Equals.
        /// </summary>
        internal bool Contains(OmspBlock omspBlock)
        {
            return m_OmspBlockList.Contains(omspBlock);
        }

        #region ICollection Member

        public IEnumerator GetEnumerator()
        {
            return m_OmspBlockList.GetEnumerator();
        }

        public void CopyTo(System.Array array, int index)
        {
            throw new System.NotImplementedException("This method is not supported !");
        }

        public int Count => m_OmspBlockList.Count;

        public bool IsSynchronized => false;

        /// <summary>
        /// The collection reports itself as unsynchronized, and SyncRoot is this instance, so
        /// threads sharing it must lock on the collection.
        /// </summary>
        public object SyncRoot => this;

        #endregion
    }
}
