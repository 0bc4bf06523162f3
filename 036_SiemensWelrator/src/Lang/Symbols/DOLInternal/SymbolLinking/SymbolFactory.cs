using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Tree;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SymbolLinking
{
    /// <summary>
    /// The symbol factory (DlcId.SymbolFactory): linkers over a semantic tree and the conditions they match by.
    /// </summary>
    public class SymbolFactory : DlcBase, ISymbolFactory
    {
        public ISymbolLinkerMatchCondition CreateDeclarationKindMatchCondition(IList<DeclarationKind> declarationKinds, bool negate)
        {
            return new MatchCondition(d => declarationKinds.Any(k => DeclarationKinds.IsKindOf(d.Kind, k)));
        }

        public ISymbolLinkerMatchCondition CreateDefaultMatchCondition()
        {
            return new MatchCondition(d => true);
        }

        public ISymbolLinker CreateLinkerInstance(ISemanticTree semanticTree)
        {
            return new SymbolLinker(((IScopeGivingDeclaration)semanticTree.RootDeclaration).LocalScope);
        }

        private class MatchCondition : ISymbolLinkerMatchCondition
        {
            public MatchCondition(Func<IDeclaration, bool> matches)
            {
                Matches = matches;
            }

            public Func<IDeclaration, bool> Matches { get; }
        }

        private class Resolution : ISymbolResolution
        {
            public IDeclaration Declaration { get; set; }

            public IList<string> StructureParts { get; set; } = new List<string>();
        }

        /// <summary>
        /// Links a symbol's parts: the first is looked up from the namespace of the user (the deepest of its parts that
        /// the tree holds; the program's scope where none is given) and the scopes around it, the nearest that holds the
        /// name winning; each next part is looked up in the scope of the declaration found so far while it holds it, the
        /// parts left are the structure parts. The declaration found must meet the condition; two of the name in the
        /// nearest scope that meet it give an ambiguous declaration; none gives a resolution without a declaration.
        /// </summary>
        private class SymbolLinker : ISymbolLinker
        {
            private readonly IScope m_Root;

            public SymbolLinker(IScope root)
            {
                m_Root = root;
            }

            public ISymbolResolution LinkSymbol(IEnumerable<string> namespaceParts, IEnumerable<string> symbolParts, ISymbolLinkerMatchCondition condition)
            {
                IScope scope = m_Root;
                foreach (string part in namespaceParts ?? Enumerable.Empty<string>())
                {
                    var inner = scope.LookupDeclaration<INamespaceDeclaration>(part, LookupStrategy.Local);
                    if (inner == null)
                    {
                        break;
                    }
                    scope = inner.LocalScope;
                }
                return Link(scope, symbolParts.ToList(), ((MatchCondition)condition).Matches);
            }

            public ISymbolResolution LinkSymbol(IEnumerable<string> symbolParts, ISymbolLinkerMatchCondition condition)
            {
                return LinkSymbol(null, symbolParts, condition);
            }

            private static ISymbolResolution Link(IScope scope, IList<string> parts, Func<IDeclaration, bool> matches)
            {
                var resolution = new Resolution();
                if (parts.Count == 0)
                {
                    return resolution;
                }
                List<IDeclaration> found = scope.LookupDeclarations<IDeclaration>(parts[0], LookupStrategy.CheckParentScopes).ToList();
                int used = 1;
                while (found.Count == 1 && used < parts.Count && found[0] is IScopeGivingDeclaration outer
                       && outer.LocalScope.LookupDeclarations<IDeclaration>(parts[used], LookupStrategy.Local).Any())
                {
                    found = outer.LocalScope.LookupDeclarations<IDeclaration>(parts[used], LookupStrategy.Local).ToList();
                    used++;
                }
                found = found.Where(matches).ToList();
                resolution.Declaration = found.Count == 0 ? null : found.Count == 1 ? found[0] : new AmbiguousDeclaration(found);
                resolution.StructureParts = parts.Skip(used).ToList();
                return resolution;
            }
        }
    }
}
