namespace Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel
{
    /// <summary>
    /// Provides the declarations of a domain entity's content (e.g. the members of a block interface).
    /// </summary>
    public interface IEntityContentDeclarationProvider
    {
        /// <summary>Whether the provider gives the content of the entity.</summary>
        bool IsResponsible(Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.IDeclaration entity);
        /// <summary>The declarations that the entity holds.</summary>
        System.Collections.Generic.IEnumerable<Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider.DeclarationData> GetDeclarationData(
            Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget.ISwTarget target, Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.IDeclaration entity);
    }
}
