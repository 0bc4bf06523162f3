namespace Siemens.Welrator.PlcLanguages.Language.Make
{
    /// <summary>
    /// The block descriptions of the PLC languages (named by MakeDataCollector).
    /// </summary>
    public class BlockDescriptions
    {
    }
}
