namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryModel
{
    /// <summary>
    /// A library of the system library, as library predicates test it.
    /// </summary>
    public interface ILibrary
    {
        /// <summary>The PLC family the library serves.</summary>
        SystemLibraryPlcFamily PlcFamily { get; }
    }
}
