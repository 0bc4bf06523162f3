namespace Siemens.Welrator.PlcLanguages.BlockLogic._Implementation.PlusSequence
{
    /// <summary>
    /// The plus bit operation helper of the PLC languages (named by PlusSequence.9).
    /// </summary>
    public class PlusBitOperationHelper
    {
    }
}
