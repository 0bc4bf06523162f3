using System;
using System.Linq;
using Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Infrastructure.DI.ConstantValueHandling
{
    /// <summary>
    /// Builds the display-string provider factory: its providers show an entity of a namespace as
    /// seen from a host namespace, after the strategy given. A name part that has special characters
    /// or is a restricted symbol of the language is shown in quotes.
    /// </summary>
    internal class DisplayStringProviderFactoryBootstrap
    {
        public IDisplayStringProviderFactory CreateDisplayStringProviderFactory()
        {
            return new DisplayStringProviderFactory();
        }

        private sealed class DisplayStringProviderFactory : IDisplayStringProviderFactory
        {
            public IDisplayStringProvider CreateDisplayStringProvider(DisplayStringStrategies strategy, IRestrictedSymbolsProvider restrictedSymbolsProvider)
            {
                return new DisplayStringProvider(strategy, restrictedSymbolsProvider);
            }
        }

        private sealed class DisplayStringProvider : IDisplayStringProvider
        {
            private readonly DisplayStringStrategies m_Strategy;
            private readonly IRestrictedSymbolsProvider m_RestrictedSymbolsProvider;

            public DisplayStringProvider(DisplayStringStrategies strategy, IRestrictedSymbolsProvider restrictedSymbolsProvider)
            {
                m_Strategy = strategy;
                m_RestrictedSymbolsProvider = restrictedSymbolsProvider;
            }

            /// <summary>
            /// Legacy shows the name alone; the fully qualified strategies show the namespace before
            /// it (with the global scope identifier in front, unless the strategy leaves it out); the
            /// relative ones leave out the part of the namespace the host namespace already gives.
            /// </summary>
            public string ComputeDisplayOfNamespaceEntity(string hostNamespace, string entityNamespace, string entityName)
            {
                entityNamespace = entityNamespace ?? string.Empty;
                switch (m_Strategy)
                {
                    case DisplayStringStrategies.Legacy:
                        return Quote(entityName);
                    case DisplayStringStrategies.FullyQualified:
                    case DisplayStringStrategies.FullyQualifiedForNamespaces:
                        return entityNamespace.Length == 0
                            ? Quote(entityName)
                            : NamespaceUtilities.GlobalScopeIdentifier + Qualify(entityNamespace, entityName);
                    case DisplayStringStrategies.Relative:
                    case DisplayStringStrategies.RelativeForNamespaces:
                    case DisplayStringStrategies.RelativeFullyQualified:
                        return Qualify(RelativeNamespace(hostNamespace ?? string.Empty, entityNamespace), entityName);
                    default:
                        return Qualify(entityNamespace, entityName);
                }
            }

            /// <summary>The namespace below the host namespace; the whole namespace when it is not below.</summary>
            private static string RelativeNamespace(string hostNamespace, string entityNamespace)
            {
                if (hostNamespace.Length == 0 || entityNamespace == hostNamespace)
                {
                    return hostNamespace.Length == 0 ? entityNamespace : string.Empty;
                }
                string prefix = hostNamespace + NamespaceUtilities.NamePartConnector;
                return entityNamespace.StartsWith(prefix, StringComparison.Ordinal) ? entityNamespace.Substring(prefix.Length) : entityNamespace;
            }

            private string Qualify(string namespaceValue, string entityName)
            {
                if (namespaceValue.Length == 0)
                {
                    return Quote(entityName);
                }
                string namespaceDisplay = string.Join(NamespaceUtilities.NamePartConnector.ToString(),
                                                      NamespaceUtilities.SplitNamespaceToParts(namespaceValue).Select(Quote));
                return NamespaceUtilities.GetFullyQualifiedName(Quote(entityName), namespaceDisplay);
            }

            private string Quote(string name)
            {
                if (string.IsNullOrEmpty(name))
                {
                    return name;
                }
                bool restricted = m_RestrictedSymbolsProvider != null && m_RestrictedSymbolsProvider.IsRestrictedSymbol(name);
                return restricted || StringUtils.HasSpecialCharacter(name) ? "\"" + name + "\"" : name;
            }
        }
    }
}
