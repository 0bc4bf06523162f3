namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// The open bracket of the PLC languages (named by DebugStatusRecalculatorSTLClassicV12_0).
    /// </summary>
    public class OpenBracket
    {
    }
}
