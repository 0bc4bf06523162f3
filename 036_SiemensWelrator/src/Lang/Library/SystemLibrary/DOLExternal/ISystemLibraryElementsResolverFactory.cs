using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal
{
    /// <summary>
    /// Creates the system library elements resolver of a software target.
    /// </summary>
    public interface ISystemLibraryElementsResolverFactory
    {
        ISystemLibraryElementsResolver CreateSystemLibraryElementsResolver(ISwTarget target);
    }
}
