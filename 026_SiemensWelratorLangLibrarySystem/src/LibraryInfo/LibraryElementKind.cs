namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryInfo
{
    /// <summary>
    /// The kinds of system library elements the elements info provider is asked for.
    /// </summary>
    public enum LibraryElementKind
    {
        NamedValueType,
    }
}
