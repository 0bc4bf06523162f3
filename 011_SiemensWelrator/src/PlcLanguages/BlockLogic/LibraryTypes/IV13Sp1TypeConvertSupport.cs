namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// The v13 sp1 type convert support of the PLC languages.
    /// </summary>
    public interface IV13Sp1TypeConvertSupport
    {
    }
}
