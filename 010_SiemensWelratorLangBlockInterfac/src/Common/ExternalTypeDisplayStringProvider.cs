/*
 * Renders a dependency's name relative to a context object, where both are described by
 * INamespaceInfo. Each one is reduced to a namespace and an entity name. The context's namespace,
 * the dependency's namespace and the dependency's name are then handed to IDisplayStringProvider,
 * which produces the final string.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Common
{
	using System;
	using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
	using Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider;
	using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;

	internal class ExternalTypeDisplayStringProvider : IExternalTypeDisplayStringProvider
	{
		private readonly IDisplayStringProvider m_DisplayStringProvider;

		public ExternalTypeDisplayStringProvider(IDisplayStringProvider displayStringProvider)
		{
			m_DisplayStringProvider = displayStringProvider ?? throw new ArgumentNullException("displayStringProvider");
		}

		public string GetDisplay(INamespaceInfo contextObject, INamespaceInfo dependency)
		{
			if (contextObject == null)
			{
				throw new ArgumentNullException("contextObject");
			}

			if (dependency == null)
			{
				throw new ArgumentNullException("dependency");
			}

			// Only the context's namespace takes part in the result; its entity name is discarded.
			var (contextObjectNamespace, _) = GetNamespaceAndEntityName(contextObject);
			var (dependencyNamespace, dependencyName) = GetNamespaceAndEntityName(dependency);

			return m_DisplayStringProvider.ComputeDisplayOfNamespaceEntity(contextObjectNamespace, dependencyNamespace, dependencyName);
		}

		public (string, string) GetNamespaceAndEntityName(INamespaceInfo namespaceInfo)
		{
			// Without a namespace, the namespace is the empty string and the full name serves as
			// the entity name; otherwise NamespaceUtilities splits the full name.
			if (!namespaceInfo.HasNamespace)
			{
				return (string.Empty, namespaceInfo.FullyQualifiedName);
			}

			NamespaceUtilities.GetEntityNameAndNamespaceFromFullyQualifiedName(namespaceInfo.FullyQualifiedName, out var typeName, out var namespaceName);

			return (namespaceName, typeName);
		}
	}
}
