namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// The plvalue access of the PLC languages (named by DebugBreakData).
    /// </summary>
    public class PLValueAccess
    {
    }
}
