namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
    /// <summary>
    /// The enumeration of the PLC languages (named by IecplObjectBase).
    /// </summary>
    public class Enumeration
    {
    }
}
