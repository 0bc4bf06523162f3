using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal.LibraryModel;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased
{
    /// <summary>
    /// A condition on a version of a system library element (e.g. its display version).
    /// </summary>
    public abstract class LibraryElementPredicate
    {
        public abstract bool Matches(ISystemLibraryElement element, ISystemLibraryVersion version);
    }
}
