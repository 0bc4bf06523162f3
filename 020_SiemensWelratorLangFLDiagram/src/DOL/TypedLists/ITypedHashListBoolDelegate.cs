namespace Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists
{
    /// <summary>
    /// A delegate which determines if an item is valid against a predicate test.
    /// </summary>
    /// <typeparam name="T">
    /// The generic type to test - this should be the same type as the hash list.
    /// </typeparam>
    /// <param name="t">
    /// The item to test.
    /// </param>
    /// <returns>
    /// True if the item passes the test, false if not.
    /// </returns>
    public delegate bool TypedHashListBoolDelegate<T>(T t);
}
