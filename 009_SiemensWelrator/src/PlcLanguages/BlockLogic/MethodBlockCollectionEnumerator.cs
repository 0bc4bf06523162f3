namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// <para>Scopes the functionality for the interface <see cref="IEnumerator&lt;IMethodBlock&gt;"/>.</para>
    /// </summary>
    internal sealed class MethodBlockCollectionEnumerator : IEnumerator<IMethodBlock>
    {
        #region members

        /// <summary>
        /// <para>The <see cref="IMethodBlockCollection"/> the enumerator is associated with.</para>
        /// </summary>
        private readonly IMethodBlockCollection m_Collection;

        /// <summary>
        /// <para>The current position of the enumerator inside the collection.</para>
        /// </summary>
        private int m_CurrentPosition = -1;

        #endregion

        #region constructors

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="MethodBlockCollectionEnumerator"/> class.</para>
        /// </summary>
        /// <param name="collection"><para>The <see cref="IMethodBlockCollection"/> to associate with the enumerator.</para></param>
        internal MethodBlockCollectionEnumerator(IMethodBlockCollection collection)
        {
            // Checked here so a missing collection fails at creation rather than on the first
            // MoveNext.
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            m_Collection = collection;
        }

        #endregion

        #region methods

        #region public

        #region IDisposable

        /// <summary>
        /// <para>Releases all owned resources.</para>
        /// </summary>
        void IDisposable.Dispose()
        {
        }

        #endregion

        #region IEnumerator&lt;IMethodBlock&gt;

        /// <summary>
        /// <para>The current element.</para>
        /// </summary>
        /// <exception cref="InvalidOperationException"><para>The enumerator is positioned before the first element of the collection or after the last element.</para></exception>
        IMethodBlock IEnumerator<IMethodBlock>.Current
        {
            get
            {
                // Bounds are checked against the collection's live Count on every read, so an
                // element removed after MoveNext makes this throw rather than return a stale item.
                if (m_CurrentPosition < 0 || m_CurrentPosition >= m_Collection.Count)
                {
                    throw new InvalidOperationException("The enumerator is positioned before the first element of the collection or after the last element");
                }

                return m_Collection[m_CurrentPosition];
            }
        }

        /// <summary>
        /// <para>Gets the current item.</para>
        /// </summary>
        object IEnumerator.Current
        {
            get
            {
                // Delegates to the typed getter so both views share the same bounds check and
                // exception.
                return ((IEnumerator<IMethodBlock>)this).Current;
            }
        }

        /// <summary>
        /// <para>Advances the enumerator to the next element of the collection.</para>
        /// </summary>
        /// <returns>
        /// <para>Indicates whether the enumerator could be moved to the next element.</para>
        /// <para><b>True</b>: The enumerator was successfully advanced to the next element.</para>
        /// <para><b>False</b>: The enumerator has passed the end of the collection.</para>
        /// </returns>
        bool IEnumerator.MoveNext()
        {
            if (m_CurrentPosition < m_Collection.Count)
            {
                ++m_CurrentPosition;
            }

            return m_CurrentPosition < m_Collection.Count;
        }

        /// <summary>
        /// <para>Sets the enumerator to its initial position, which is before the first element in the collection.</para>
        /// </summary>
        void IEnumerator.Reset()
        {
            // Reset goes back to -1, so MoveNext must be called before the first read of Current.
            m_CurrentPosition = -1;
        }

        #endregion

        #endregion

        #endregion
    }
}
