namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryModel
{
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal.LibraryModel;

    /// <summary>
    /// What the system library itself knows of one of its elements beside its name: the library
    /// name it is found under, its versions (first the one that counts) and whether it comes from
    /// outside the installation.
    /// </summary>
    public interface ISystemLibraryElementInternal : ISystemLibraryElement
    {
        LibraryIdentifier LibraryNameIdentifier { get; }

        IEnumerable<ISystemLibraryVersion> Versions { get; }

        bool IsExternal { get; }
    }
}
