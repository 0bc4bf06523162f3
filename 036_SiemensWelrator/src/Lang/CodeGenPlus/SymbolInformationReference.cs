namespace Siemens.Welrator.Lang.CodeGenPlus
{
    /// <summary>
    /// The symbol information reference, as its users build and read it.
    /// </summary>
    public class SymbolInformationReference
    {
    }
}
