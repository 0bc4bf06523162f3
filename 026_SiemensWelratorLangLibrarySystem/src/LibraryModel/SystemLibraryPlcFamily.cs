namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryModel
{
    /// <summary>
    /// The PLC families a library of the system library serves, as the library predicates test them.
    /// </summary>
    public enum SystemLibraryPlcFamily
    {
        PLC_1500,
    }
}
