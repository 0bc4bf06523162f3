namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    /// <summary>
    /// Lets the creation of the system library be replaced (e.g. by a prepared library).
    /// </summary>
    public interface IOverwriteSystemLibraryCreation
    {
    }
}
