namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider
{
    /// <summary>
    /// The declaration data, as its users build and read it.
    /// </summary>
    public class DeclarationData
    {
    }
}
