using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal.LibraryModel;

namespace Siemens.Welrator.Lang.Library
{
    /// <summary>
    /// The system library, as its users call it.
    /// </summary>
    public interface ISystemLibrary
    {
        /// <summary>The element of the library with the fully qualified name; null where the library holds none.</summary>
        ISystemLibraryElement TryGetElement(LibraryIdentifier identifier);
    }
}
