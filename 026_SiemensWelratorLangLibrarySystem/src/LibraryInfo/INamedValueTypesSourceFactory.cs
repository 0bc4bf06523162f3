using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryInfo
{
    /// <summary>
    /// Creates the source of a software target's named value types.
    /// </summary>
    public interface INamedValueTypesSourceFactory
    {
        INamedValueTypesSource CreateNamedValueTypesSource(ISwTarget target);
    }
}
