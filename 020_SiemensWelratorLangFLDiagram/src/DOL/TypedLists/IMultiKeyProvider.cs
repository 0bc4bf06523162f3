namespace Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists
{
    /// <summary>
    /// Provides several keys and allows removing them.
    /// </summary>
    /// <typeparam name="U">
    /// The type of the keys.
    /// </typeparam>
    internal interface IMultiKeyProvider<U>
    {
        /// <summary>
        /// Gets all keys.
        /// </summary>
        /// <returns>
        /// The keys.
        /// </returns>
        U[] GetKeys();

        /// <summary>
        /// Removes the given key.
        /// </summary>
        /// <param name="key">
        /// The key to remove.
        /// </param>
        void DeleteKey(U key);
    }
}
