namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// The variable handling of the PLC languages (named by VarJob).
    /// </summary>
    public class VariableHandling
    {
    }
}
