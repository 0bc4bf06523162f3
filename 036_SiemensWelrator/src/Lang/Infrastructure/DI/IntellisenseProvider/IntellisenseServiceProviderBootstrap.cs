using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;

namespace Siemens.Welrator.Lang.Infrastructure.DI.IntellisenseProvider
{
    /// <summary>
    /// Builds the intellisense provider: its hits are the declarations visible from the starting
    /// scope (that scope's own first, then those of the scopes around it, a name hidden by an inner
    /// one left out) whose names begin with the input, and which every filter lets through.
    /// </summary>
    internal class IntellisenseServiceProviderBootstrap
    {
        public IIntellisenseProvider CreateIntellisenseProvider()
        {
            return new IntellisenseProvider();
        }

        private sealed class IntellisenseProvider : IIntellisenseProvider
        {
            public IEnumerable<IDeclaration> GetHits(string startingScope, string input, ISemanticTree tree, IList<IIntellisenseFilter> filters)
            {
                if (tree == null)
                {
                    throw new ArgumentNullException(nameof(tree));
                }

                var hits = new List<IDeclaration>();
                var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                for (IScope scope = GetStartingScope(tree, startingScope); scope != null; scope = scope.ParentScope)
                {
                    foreach (IDeclaration declaration in scope.GetDeclarations(LookupStrategy.Local))
                    {
                        if (declaration?.Name == null || !names.Add(declaration.Name))
                        {
                            continue;
                        }
                        if (declaration.Name.StartsWith(input ?? string.Empty, StringComparison.OrdinalIgnoreCase)
                            && (filters == null || filters.All(filter => filter.IsValidElement(declaration))))
                        {
                            hits.Add(declaration);
                        }
                    }
                }
                return hits;
            }

            /// <summary>
            /// The scope of the starting namespace, found part by part from the program's scope; where a
            /// part is not found, the scope of the parts found so far.
            /// </summary>
            private static IScope GetStartingScope(ISemanticTree tree, string startingScope)
            {
                IScope scope = (tree.RootDeclaration as IProgramDeclaration)?.LocalScope;
                if (scope == null || string.IsNullOrEmpty(startingScope))
                {
                    return scope;
                }
                foreach (string part in NamespaceUtilities.SplitNamespaceToParts(startingScope))
                {
                    IScope partScope = scope.LookupDeclaration<IScopeGivingDeclaration>(part, LookupStrategy.Local)?.LocalScope;
                    if (partScope == null)
                    {
                        break;
                    }
                    scope = partScope;
                }
                return scope;
            }
        }
    }
}
