namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased
{
    /// <summary>
    /// The library target deleted event args, as its users build and read it.
    /// </summary>
    public class LibraryTargetDeletedEventArgs
    {
    }
}
