namespace Siemens.Welrator.Lang.CodeGenPlus
{
    /// <summary>
    /// The symbol information node, as its users build and read it.
    /// </summary>
    public class SymbolInformationNode
    {
    }
}
