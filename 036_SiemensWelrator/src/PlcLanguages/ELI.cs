namespace Siemens.Welrator.PlcLanguages
{
    /// <summary>
    /// The eli of the PLC languages (named by MakeDataCollector).
    /// </summary>
    public class ELI
    {
    }
}
