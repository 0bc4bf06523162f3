namespace Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel
{
    /// <summary>
    /// Provides the declarations of a domain entity's content (e.g. the members of a block interface).
    /// </summary>
    public interface IEntityContentDeclarationProvider
    {
    }
}
