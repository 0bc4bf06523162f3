/*
 * Accepts or rejects an Intellisense declaration by the block class of the PL object it resolves
 * to. The declaration's data provider id selects a provider from the semantic tree factory. That
 * provider supplies a business logic resolver, the resolver maps the declaration to an
 * IIECPLObject, and that object's Blocktype is looked up in the allowed set.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Platform.DOL.IntellisenseProvider
{
    internal class BlockClassFilter : IIntellisenseFilter
    {
        private readonly HashSet<BlockClass> m_AllowedBlockClasses;
        private readonly ISemanticTreeFactory m_SemanticTreeFactory;

        public BlockClassFilter(HashSet<BlockClass> allowedBlockClasses, ISemanticTreeFactory semanticTreeFactory)
        {
            m_AllowedBlockClasses = allowedBlockClasses ?? throw new ArgumentNullException(nameof(allowedBlockClasses));
            m_SemanticTreeFactory = semanticTreeFactory ?? throw new ArgumentNullException(nameof(semanticTreeFactory));
        }

        public bool IsValidElement(IDeclaration declaration)
        {
            if (declaration == null)
            {
                throw new ArgumentNullException(nameof(declaration));
            }

            var dataProvider = m_SemanticTreeFactory.GetDeclarationDataProvider(declaration.DeclarationDataProviderId);
            var businessLogicResolver = dataProvider?.GetService<IBusinessLogicResolver>();
            var plElement = businessLogicResolver?.GetBusinessLogic<IIECPLObject>(declaration);
            // Any missing link in the chain (no provider, no resolver, no PL object) yields null
            // here, so such declarations pass the filter instead of being removed.
            if (plElement == null) return true;

            // Membership uses the comparer of the set handed to the constructor; an empty set
            // rejects every declaration that resolves to a PL object.
            return m_AllowedBlockClasses.Contains(plElement.Blocktype);
        }
    }
}
