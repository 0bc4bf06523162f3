using System.Collections.Generic;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryModel;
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

        /// <summary>The libraries the system library is made of, each with its elements.</summary>
        IEnumerable<ILibrary> Libraries { get; }
    }
}
