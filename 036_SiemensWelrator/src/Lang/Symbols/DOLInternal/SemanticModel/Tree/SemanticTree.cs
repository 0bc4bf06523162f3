using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Tree
{
    /// <summary>
    /// The semantic tree of one software target: the program's declaration, whose scope holds a namespace declaration
    /// per first namespace part and the entities without a namespace; each namespace's scope holds its inner namespaces
    /// and entities. An entity's own scope is filled, on first use, with its content from the content providers.
    /// </summary>
    internal class SemanticTree : ISemanticTree, ISemanticTreeLookup
    {
        private readonly List<(SplDocumentId DocumentId, IDeclaration Declaration)> m_Sources = new List<(SplDocumentId, IDeclaration)>();

        public SemanticTree(ISwTarget target, Func<ISwTarget, IDeclaration, IEnumerable<(Guid, DeclarationData)>> content)
        {
            Target = target;
            Content = content;
            RootDeclaration = new ProgramDeclaration(this);
        }

        public ISwTarget Target { get; }

        /// <summary>The content of an entity, with the id of the provider that gives each declaration.</summary>
        internal Func<ISwTarget, IDeclaration, IEnumerable<(Guid, DeclarationData)>> Content { get; }

        public IDeclaration RootDeclaration { get; }

        /// <summary>Adds the declaration in the scope of its namespace, making the namespaces it stands in.</summary>
        internal void Add(Guid providerId, DeclarationData data)
        {
            Scope scope = ((ProgramDeclaration)RootDeclaration).Scope;
            foreach (string part in (data.Namespace ?? string.Empty).Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var inner = scope.LookupDeclaration<NamespaceDeclaration>(part, LookupStrategy.Local);
                if (inner == null)
                {
                    inner = new NamespaceDeclaration(this, part, scope);
                    scope.Add(inner);
                }
                scope = inner.Scope;
            }
            IDeclaration declaration = TreeDeclaration.Create(this, providerId, data, scope);
            scope.Add(declaration);
            m_Sources.Add((data.DocumentId, declaration));
        }

        public IEnumerable<IDeclaration> GetDeclarationsDefinedInSource(SplDocumentId sourceId)
        {
            return m_Sources.Where(s => s.DocumentId.Equals(sourceId)).Select(s => s.Declaration).ToList();
        }
    }
}
