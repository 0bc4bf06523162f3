namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// The version support provider of the PLC languages.
    /// </summary>
    public interface IVersionSupportProvider
    {
    }
}
