namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// The library block access of the PLC languages (named by PSCollectionBase).
    /// </summary>
    public interface ILibraryBlockAccess
    {
    }
}
