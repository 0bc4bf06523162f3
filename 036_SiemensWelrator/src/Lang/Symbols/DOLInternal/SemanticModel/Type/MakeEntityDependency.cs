namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Type
{
    /// <summary>
    /// The make entity dependency, as its users build and read it.
    /// </summary>
    public class MakeEntityDependency
    {
    }
}
