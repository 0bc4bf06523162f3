using System;
using Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// Names of the typed objects of the semantic model (blocks, tags ...) as the editors show them.
    /// </summary>
    public static class ITypedObjectItemExtensions
    {
        /// <summary>
        /// The symbolic identifier of the declared object as seen from the given namespace: its name, qualified
        /// with its own namespace as far as the display string provider asks for it.
        /// </summary>
        public static string GetSymbolicIdentifier(IDeclaration declaration, string contextNamespace, IDisplayStringProvider displayStringProvider)
        {
            if (declaration == null)
            {
                throw new ArgumentNullException(nameof(declaration));
            }
            if (displayStringProvider == null)
            {
                throw new ArgumentNullException(nameof(displayStringProvider));
            }

            // The declaration's namespace is its fully qualified name without the entity name ("Motors" for "Motors.Speed").
            string fullyQualifiedName = declaration.FullyQualifiedName ?? string.Empty;
            string entityName = declaration.EntityName ?? string.Empty;
            string entityNamespace = fullyQualifiedName.Length > entityName.Length && fullyQualifiedName.EndsWith("." + entityName, StringComparison.Ordinal)
                ? fullyQualifiedName.Substring(0, fullyQualifiedName.Length - entityName.Length - 1)
                : string.Empty;
            return displayStringProvider.ComputeDisplayOfNamespaceEntity(contextNamespace ?? string.Empty, entityNamespace, entityName);
        }
    }
}
