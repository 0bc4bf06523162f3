using System.Collections.Generic;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal.LibraryModel;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryModel
{
    /// <summary>
    /// A library of the system library, as library predicates test it.
    /// </summary>
    public interface ILibrary
    {
        /// <summary>The PLC family the library serves.</summary>
        SystemLibraryPlcFamily PlcFamily { get; }

        /// <summary>The name the library version handler knows the library by.</summary>
        string Name { get; }

        /// <summary>The elements of the library, each with all its versions.</summary>
        IEnumerable<ISystemLibraryElement> Elements { get; }
    }
}
