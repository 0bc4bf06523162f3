namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration
{
    /// <summary>A declaration that holds other declarations in its own scope.</summary>
    public interface IScopeGivingDeclaration : IDeclaration
    {
        /// <summary>The scope of the declarations it holds.</summary>
        IScope LocalScope { get; }
    }
}
