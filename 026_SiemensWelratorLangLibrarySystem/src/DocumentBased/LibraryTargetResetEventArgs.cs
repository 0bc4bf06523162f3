namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased
{
    /// <summary>
    /// The library target reset event args, as its users build and read it.
    /// </summary>
    public class LibraryTargetResetEventArgs
    {
    }
}
