namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeEntityProvider.SemanticTreeBased
{
    /// <summary>
    /// The declaration based make source entity provider, as its users call it.
    /// </summary>
    public interface IDeclarationBasedMakeSourceEntityProvider
    {
    }
}
