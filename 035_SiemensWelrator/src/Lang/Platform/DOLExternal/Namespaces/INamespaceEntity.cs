using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces
{
    /// <summary>
    /// Base interface for identifying a (type)object in the project namespace.
    /// </summary>
    [PublicUse]
    public interface INamespaceEntity
    {
        /// <summary>
        /// Gets the full qualified name, starting at root level.
        /// </summary>
        /// <value> The full name including namespace.</value>
        string FullyQualifiedName { get; }

        /// <summary>
        /// Gets the local ident name without namespace "shell".
        /// </summary>
        /// <value> The name of the contained object.</value>
        string EntityName { get; }
        
        /// <summary>
        /// Gets the namespace. 
        /// If no namespace is set, an object in root level is identified by an empty string, None else.
        /// </summary>
        /// <value> The namespace.</value>
        /// <remarks>
        /// If you want to set a namespace for local IEC-PL types then use SetNamespace method instead of setting this property.
        /// </remarks>
        string Namespace { get; }

        /// <summary>
        /// Sets the external visible name.
        /// </summary>
        bool SetEntityName(string nameToSet);

        /// <summary>
        /// Sets the namespace.
        /// </summary>
        bool SetNamespace(string namespaceToSet);

        /// <summary>
        /// Sets the name and the namespace.
        /// </summary>
        /// <param name="entityName">Type of the name.</param>
        /// <param name="namespaceName">Name of the namespace.</param>
        bool SetFullyQualifiedName(
            string entityName,
            string namespaceName
            );
    }
}
