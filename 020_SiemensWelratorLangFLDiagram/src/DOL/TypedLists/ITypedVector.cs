namespace Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists
{
    /// <summary>
    /// A vector is a dynamic array, able to grow as needed. Elements can be accessed through
    /// an enumerator, via forward and backward iterators or directly referenced by their
    /// numerical index.
    /// </summary>
    /// <typeparam name="T">
    /// Vector type.
    /// </typeparam>
    public interface ITypedVector<T>
    {
        /// <summary>
        /// Gets the current element.
        /// </summary>
        /// <returns>
        /// The current element.
        /// </returns>
        T Current { get; }

        /// <summary>
        /// Toggles enumerator to the next item in the vector.
        /// </summary>
        /// <returns>
        /// True if the enumerator was successfully updated, false if not.
        /// </returns>
        bool MoveNext();

        /// <summary>
        /// Resets the vector enumerator to its initial position (beginning of the vector).
        /// </summary>
        void Reset();
    }
}
