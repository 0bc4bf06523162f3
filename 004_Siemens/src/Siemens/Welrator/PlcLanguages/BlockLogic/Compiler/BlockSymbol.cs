namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    /// <summary>
    /// The block symbol of the PLC languages (named by SyntaxCheck.9).
    /// </summary>
    public class BlockSymbol
    {
    }
}
