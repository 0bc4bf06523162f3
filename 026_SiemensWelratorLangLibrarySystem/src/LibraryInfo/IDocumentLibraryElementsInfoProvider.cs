using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal.LibraryModel;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryInfo
{
    /// <summary>
    /// The document library elements info provider, as its users call it: the system library
    /// elements a software target uses, and the changes to them.
    /// </summary>
    public interface IDocumentLibraryElementsInfoProvider
    {
        /// <summary>Raised for a target whose elements were added or removed.</summary>
        event EventHandler<LibraryElementChangeEventArgs> Changed;

        /// <summary>The elements of the kind that the target uses.</summary>
        IEnumerable<ISystemLibraryElement> GetSystemLibraryElements(ISwTarget swTarget, LibraryElementKind kind);

        /// <summary>The element of the kind and name that the target uses; null where it uses none.</summary>
        ISystemLibraryElement TryGetSystemLibraryElement(ISwTarget swTarget, LibraryElementKind kind, LibraryIdentifier identifier);

        /// <summary>The business logic object of the element (the named value type ...).</summary>
        T GetBusinessLogic<T>(ISystemLibraryElement element);
    }
}
