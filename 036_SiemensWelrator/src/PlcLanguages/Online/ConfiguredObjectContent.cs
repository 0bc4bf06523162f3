namespace Siemens.Welrator.PlcLanguages.Online
{
    /// <summary>
    /// The configured object content of the PLC languages (named by IPlusCheckBeforeUnitDownload).
    /// </summary>
    public class ConfiguredObjectContent
    {
    }
}
