namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal
{
    /// <summary>
    /// Resolves the elements of the system library for one software target.
    /// </summary>
    public interface ISystemLibraryElementsResolver
    {
        /// <summary>
        /// The system library element the given element (a named value type ...) is, for the target; false where it is
        /// none (a user element).
        /// </summary>
        bool TryResolveSystemLibraryElement<T>(T element, out LibraryModel.ISystemLibraryElement systemLibraryElement);
    }
}
