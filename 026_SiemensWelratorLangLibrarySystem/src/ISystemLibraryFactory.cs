namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    /// <summary>
    /// Creates the system library of a software target.
    /// </summary>
    public interface ISystemLibraryFactory
    {
    }
}
