namespace Siemens.Welrator.PlcLanguages.PlusStatementNodes
{
    /// <summary>
    /// The statement of the PLC languages (named by LowerUpperBoundGate).
    /// </summary>
    public class Statement
    {
    }
}
