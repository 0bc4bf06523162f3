namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryModel
{
    /// <summary>
    /// A condition on a library (e.g. the PLC family it serves).
    /// </summary>
    public abstract class LibraryPredicate
    {
        public abstract bool Matches(ILibrary library);
    }
}
