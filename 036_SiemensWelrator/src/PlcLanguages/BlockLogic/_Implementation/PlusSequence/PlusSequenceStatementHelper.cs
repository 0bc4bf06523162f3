namespace Siemens.Welrator.PlcLanguages.BlockLogic._Implementation.PlusSequence
{
    /// <summary>
    /// The plus sequence statement helper of the PLC languages (named by PlusSequence.9).
    /// </summary>
    public class PlusSequenceStatementHelper
    {
    }
}
