namespace Siemens.Welrator.PlcLanguages.Online
{
    /// <summary>
    /// The globals of the PLC languages (named by LifeListPlusTargetCache).
    /// </summary>
    public class Globals
    {
    }
}
