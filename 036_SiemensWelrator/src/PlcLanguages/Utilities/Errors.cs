namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// The errors of the PLC languages (named by BlockInterfaceFactory).
    /// </summary>
    public class Errors
    {
    }
}
