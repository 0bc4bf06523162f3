namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased
{
    /// <summary>
    /// The library element predicate, as its users build and read it.
    /// </summary>
    public class LibraryElementPredicate
    {
    }
}
