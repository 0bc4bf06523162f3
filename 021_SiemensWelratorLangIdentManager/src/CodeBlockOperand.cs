namespace Siemens.Welrator.Lang.IdentManager
{
    /// <summary>
    /// The code block operand, as its users build and read it.
    /// </summary>
    public class CodeBlockOperand
    {
    }
}
