namespace Siemens.Welrator.PlcLanguages.Utilities.IFacade
{
    /// <summary>
    /// The hw system access ut itf of the PLC languages (named by LcsResourceManager.SortOut).
    /// </summary>
    public class HwSystemAccessUtItf
    {
    }
}
