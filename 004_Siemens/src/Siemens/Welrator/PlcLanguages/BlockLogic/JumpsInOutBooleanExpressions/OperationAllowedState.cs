namespace Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions
{
    /// <summary>
    /// Whether an operation is allowed at a place of a boolean expression.
    /// </summary>
    public enum OperationAllowedState
    {
        Allowed,
        Forbidden,
        No_Influence,
        NotAllowed
    }
}
