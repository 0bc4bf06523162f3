namespace Siemens.Welrator.PlcLanguages.LibraryTypes
{
    /// <summary>
    /// The library type helper of the PLC languages (named by CodeBlockBase).
    /// </summary>
    public interface ILibraryTypeHelper
    {
    }
}
