using System.Collections.Generic;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOLInternal
{
    /// <summary>
    /// Sets the versions of the system libraries that a software target uses.
    /// </summary>
    public interface ILibraryVersioning
    {
        void SetLibraryVersions(ISwTarget swTarget, IEnumerable<(string libraryName, string version)> versions);
    }
}
