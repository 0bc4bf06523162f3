namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// The type support provider of the PLC languages.
    /// </summary>
    public interface ITypeSupportProvider
    {
    }
}
