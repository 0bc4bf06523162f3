using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Tree;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel
{
    /// <summary>
    /// The semantic tree factory (DlcId.SemanticTreeFactory): builds the semantic tree of a software target from the
    /// declaration data providers: the program's scope, a namespace scope per namespace part, the entities (blocks, data
    /// types) the entity providers give, and, asked for, the content of an entity (its members) from the content
    /// providers that are responsible for it.
    /// </summary>
    public class SemanticTreeFactory : DlcBase, ISemanticTreeFactory
    {
        /// <summary>The entity declaration data providers (009's blocks), by the ids their users load them.</summary>
        private static readonly string[] s_EntityProviderIds = { "Siemens.Simatic.Lang.Blocks.DOL.SemanticModel.DataProvider.DeclarationDataProviderForBlocks" };

        /// <summary>The providers of an entity's content (010's block interface members).</summary>
        private static readonly string[] s_ContentProviderIds = { "BlockInterface.DeclarationDataProviderForBlockInterface" };

        /// <summary>The providers of the symbols a declaration uses (021's idents).</summary>
        private static readonly string[] s_SymbolProviderIds = { "PlcLanguages.IdentManager.IdentSymbolProvider" };

        private List<IDeclarationDataProvider> m_Providers;

        private IEnumerable<T> Providers<T>(string[] ids) where T : class
        {
            return ids.Select(id => DlcManager.Load(id) as T).Where(p => p != null);
        }

        public IDeclarationDataProvider GetDeclarationDataProvider(Guid id)
        {
            m_Providers = m_Providers ?? Providers<IDeclarationDataProvider>(s_EntityProviderIds.Concat(s_ContentProviderIds).Concat(s_SymbolProviderIds).ToArray()).ToList();
            return m_Providers.FirstOrDefault(p => p.Id == id);
        }

        public ISemanticTree CreateSemanticTree(ISwTarget swTarget, bool includeReferences = false)
        {
            if (swTarget == null)
            {
                throw new ArgumentNullException(nameof(swTarget));
            }
            var tree = new SemanticTree(swTarget, (target, entity) => Providers<IEntityContentDeclarationProvider>(s_ContentProviderIds)
                .Where(p => p.IsResponsible(entity))
                .SelectMany(p => p.GetDeclarationData(target, entity).Select(data => (((IDeclarationDataProvider)p).Id, data))));
            foreach (IEntityDeclarationDataProvider provider in Providers<IEntityDeclarationDataProvider>(s_EntityProviderIds))
            {
                Guid providerId = ((IDeclarationDataProvider)provider).Id;
                foreach (DeclarationData data in provider.GetDeclarationData(swTarget))
                {
                    tree.Add(providerId, data);
                }
            }
            return tree;
        }

        public ISemanticTree CreateSemanticTree(ISplSwTarget swTarget, bool includeReferences = false)
        {
            return CreateSemanticTree((ISwTarget)swTarget, includeReferences);
        }

        public ISemanticTreeLookup GetSemanticTreeLookup(ISemanticTree semanticTree)
        {
            return (SemanticTree)semanticTree;
        }
    }
}
