namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// Marks an IIdent as being an ident, that has a Namespace and EntityName attribute.
    /// </summary>
    public interface INamespaceEntityIdent
    {
        /// <summary>
        /// Gets the entity name.
        /// </summary>
        string EntityName { get; }
        /// <summary>
        /// Gets the namespace.
        /// </summary>
        string Namespace { get; }
    }
}
