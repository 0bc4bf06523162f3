namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// The path harmonizer of the PLC languages.
    /// </summary>
    public interface IPathHarmonizer
    {
    }
}
