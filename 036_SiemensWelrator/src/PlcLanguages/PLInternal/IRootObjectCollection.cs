namespace Siemens.Welrator.PlcLanguages.PLInternal
{
    /// <summary>
    /// The root object collection of the PLC languages (named by PLCLibraryUtilities).
    /// </summary>
    public interface IRootObjectCollection
    {
    }
}
