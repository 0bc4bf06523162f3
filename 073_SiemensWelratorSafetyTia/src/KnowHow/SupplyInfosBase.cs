using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    /// <summary>
    /// Base type that represents a collection of <see cref="ISupplyInfo{TSource,TAlgorithm}"/> objects.
    /// </summary>
    /// <typeparam name="TInfo">The exact type of the <see cref="ISupplyInfo{TSource,TAlgorithm}"/> objects used in this collection.</typeparam>
    /// <typeparam name="TSource">The source type used in <typeparamref name="TInfo"/>.</typeparam>
    /// <typeparam name="TAlgorithm">The algorithm type used in <typeparamref name="TSource"/>.</typeparam>
    internal abstract class SupplyInfosBase<TInfo, TSource, TAlgorithm> : ISupplyInfosBase<TInfo, TSource, TAlgorithm>
        where TInfo : ISupplyInfoBase<TSource, TAlgorithm>
        where TSource : ISourceBase<TAlgorithm>
    {
        #region Fields
        #region Private
        /// <summary>
        /// All collection members delegate to this collection, which is never read-only, so
        /// IsReadOnly always returns false.
        /// </summary>
        private readonly Collection<TInfo> m_Infos;
        #endregion
        #endregion

        #region CTOR
        protected SupplyInfosBase()
        {
            m_Infos = new Collection<TInfo>();
        }
        #endregion

        #region Properties
        #region Public

        /// <summary>
        /// Returns all <see cref="ISourceBase{TAlgorithm}"/> items from all contained <see cref="ISupplyInfoBase{TSource,TAlgorithm}"/> objects.
        /// </summary>
        public List<TSource> AllSources { get { return this.SelectMany(t => t.SourceList).ToList(); } }

        #endregion
        #endregion

        #region ICollection<T> Members
        /// <summary>
        /// Adds an item to the <see cref="T:System.Collections.Generic.ICollection`1"/>.
        /// </summary>
        /// <param name="item">The object to add to the <see cref="T:System.Collections.Generic.ICollection`1"/>.</param>
        /// <exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.Generic.ICollection`1"/> is read-only. </exception>
        public void Add(TInfo item)
        {
            m_Infos.Add(item);
        }

        /// <summary>
        /// Removes all items from the <see cref="T:System.Collections.Generic.ICollection`1"/>.
        /// </summary>
        /// <exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.Generic.ICollection`1"/> is read-only. </exception>
        public void Clear()
        {
            m_Infos.Clear();
        }

        /// <summary>
        /// Determines whether the <see cref="T:System.Collections.Generic.ICollection`1"/> contains a specific value.
        /// </summary>
        /// <returns>
        /// true if <paramref name="item"/> is found in the <see cref="T:System.Collections.Generic.ICollection`1"/>; otherwise, false.
        /// </returns>
        /// <param name="item">The object to locate in the <see cref="T:System.Collections.Generic.ICollection`1"/>.</param>
        public bool Contains(TInfo item)
        {
            return m_Infos.Contains(item);
        }

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="arrayIndex">Index of the array.</param>
        public void CopyTo(TInfo[] array, int arrayIndex)
        {
            m_Infos.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Gets the number of elements contained in the <see cref="T:System.Collections.Generic.ICollection`1"/>.
        /// </summary>
        /// <returns>
        /// The number of elements contained in the <see cref="T:System.Collections.Generic.ICollection`1"/>.
        /// </returns>
        public int Count
        {
            get { return m_Infos.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="T:System.Collections.Generic.ICollection`1"/> is read-only.
        /// </summary>
        /// <returns>
        /// true if the <see cref="T:System.Collections.Generic.ICollection`1"/> is read-only; otherwise, false.
        /// </returns>
        public bool IsReadOnly
        {
            get { return ((ICollection<TInfo>)m_Infos).IsReadOnly; }
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the <see cref="T:System.Collections.Generic.ICollection`1"/>.
        /// </summary>
        /// <returns>
        /// true if <paramref name="item"/> was successfully removed from the <see cref="T:System.Collections.Generic.ICollection`1"/>; otherwise, false. This method also returns false if <paramref name="item"/> is not found in the original <see cref="T:System.Collections.Generic.ICollection`1"/>.
        /// </returns>
        /// <param name="item">The object to remove from the <see cref="T:System.Collections.Generic.ICollection`1"/>.</param>
        /// <exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.Generic.ICollection`1"/> is read-only. </exception>
        public bool Remove(TInfo item)
        {
            return m_Infos.Remove(item);
        }

        #endregion

        #region IEnumerable<T> Members

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
        /// </returns>
        /// <filterpriority>1</filterpriority>
        public IEnumerator<TInfo> GetEnumerator()
        {
            return m_Infos.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
    }
}
