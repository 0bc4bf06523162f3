namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The plus statement type of the PLC languages (named by PlusGenerator.11).
    /// </summary>
    public class PlusStatementType
    {
    }
}
