namespace Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists
{
    /// <summary>
    /// An item that is identified by a key.
    /// </summary>
    /// <typeparam name="U">
    /// The type of the key.
    /// </typeparam>
    public interface IHasKey<U>
    {
        /// <summary>
        /// Gets the key of the item.
        /// </summary>
        U UId { get; }
    }
}
