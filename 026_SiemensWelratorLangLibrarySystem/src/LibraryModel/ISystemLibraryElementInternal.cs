namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryModel
{
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryInfo;
    using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal.LibraryModel;

    /// <summary>
    /// What the system library itself knows of one of its elements beside its name: the library
    /// name it is found under, its versions (first the one that counts), whether it comes from
    /// outside the installation, its kind and its business logic.
    /// </summary>
    public interface ISystemLibraryElementInternal : ISystemLibraryElement
    {
        LibraryIdentifier LibraryNameIdentifier { get; }

        IEnumerable<ISystemLibraryVersion> Versions { get; }

        bool IsExternal { get; }

        /// <summary>What kind of element it is (a named value type ...).</summary>
        LibraryElementKind Kind { get; }

        /// <summary>The business logic object of the element (the named value type ...).</summary>
        object BusinessLogic { get; }
    }
}
