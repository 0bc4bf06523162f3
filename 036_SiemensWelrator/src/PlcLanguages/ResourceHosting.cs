namespace Siemens.Welrator.PlcLanguages
{
    /// <summary>
    /// The resource hosting of the PLC languages (named by MakeDataCollector).
    /// </summary>
    public class ResourceHosting
    {
    }
}
