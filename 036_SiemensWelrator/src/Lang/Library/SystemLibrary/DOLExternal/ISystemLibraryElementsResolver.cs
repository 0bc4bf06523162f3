namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal
{
    /// <summary>
    /// Resolves the elements of the system library for one software target.
    /// </summary>
    public interface ISystemLibraryElementsResolver
    {
    }
}
