namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration
{
    /// <summary>The root declaration of a semantic tree: the program of one software target.</summary>
    public interface IProgramDeclaration : IScopeGivingDeclaration
    {
        /// <summary>The software target whose program this is.</summary>
        object Target { get; }
    }
}
