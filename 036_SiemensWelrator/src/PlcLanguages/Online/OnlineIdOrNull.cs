namespace Siemens.Welrator.PlcLanguages.Online
{
    /// <summary>
    /// The online id or null of the PLC languages (named by IPlusCheckBeforeUnitDownload).
    /// </summary>
    public class OnlineIdOrNull
    {
    }
}
