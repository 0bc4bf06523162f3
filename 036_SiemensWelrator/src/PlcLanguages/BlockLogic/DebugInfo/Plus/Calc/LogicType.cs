namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// The logic operation that links a pre-gate's status with the status before it.
    /// </summary>
    public enum LogicType
    {
        And,
        Or,
        Xor
    }
}
