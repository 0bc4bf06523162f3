/*
 * An enumerable set of versions indexed by version string, with T declared covariant.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.LibraryService.Tree
{
    public interface ILibVersionCollection<out T> : IEnumerable<T>
    {
        T this[string version] { get; }
    }
}
