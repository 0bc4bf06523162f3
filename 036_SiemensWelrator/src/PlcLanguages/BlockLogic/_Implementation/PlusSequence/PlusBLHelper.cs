namespace Siemens.Welrator.PlcLanguages.BlockLogic._Implementation.PlusSequence
{
    /// <summary>
    /// The plus blhelper of the PLC languages (named by PlusSequence.10).
    /// </summary>
    public class PlusBLHelper
    {
    }
}
