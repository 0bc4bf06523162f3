/*
 * Hides declarations whose resolved PL block belongs to a software unit that the context's unit
 * cannot access. The context object's unit code element is captured once, at construction. Each
 * check resolves the declaration through the semantic tree factory's data provider and business
 * logic resolver to that block's unit code element. It then asks the accessibility check whether
 * the context element may use it.
 */
using System;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;

namespace Siemens.Welrator.Lang.Platform.DOL.IntellisenseProvider
{
    internal class UnitBlockAccessFilter : IIntellisenseFilter
    {
        private readonly ISplSwUnitAccessibilityCheck m_UnitAccessibilityCheck;
        private readonly ISplSwUnitCodeElement m_UsingCodeElement;
        private readonly ISemanticTreeFactory m_SemanticTreeFactory;

        public UnitBlockAccessFilter(PlcLanguages.BlockLogic.IIECPLObject contextObject, ISplSwUnitAccessibilityCheck unitAccessibilityCheck, ISemanticTreeFactory semanticTreeFactory)
        {
            _ = contextObject ?? throw new ArgumentNullException(nameof(contextObject));

            m_UnitAccessibilityCheck = unitAccessibilityCheck ?? throw new ArgumentNullException(nameof(unitAccessibilityCheck));
            m_SemanticTreeFactory = semanticTreeFactory ?? throw new ArgumentNullException(nameof(semanticTreeFactory));
            m_UsingCodeElement = (contextObject ?? throw new ArgumentNullException(nameof(contextObject))).UnitCodeElement as ISplSwUnitCodeElement;
        }

        bool IIntellisenseFilter.IsValidElement(IDeclaration declaration)
        {
            if (declaration == null)
            {
                throw new ArgumentNullException(nameof(declaration));
            }

            // A context object without an ISplSwUnitCodeElement turns filtering off, and every
            // non-null declaration is accepted.
            if (m_UsingCodeElement == null)
            {
                return true;
            }

            var dataProvider = m_SemanticTreeFactory.GetDeclarationDataProvider(declaration.DeclarationDataProviderId);
            var businessLogicResolver = dataProvider?.GetService<IBusinessLogicResolver>();
            // If the provider, resolver, PL object or its unit code element is missing, or that
            // element is not an ISplSwUnitCodeElement, the declaration is accepted.
            if (!(businessLogicResolver?.GetBusinessLogic<PlcLanguages.BlockLogic.IIECPLObject>(declaration)?.UnitCodeElement is ISplSwUnitCodeElement usedUnitCodeElement))
            {
                return true;
            }


            // The reason returned through the out parameter is discarded; only the boolean
            // decides.
            var result = m_UnitAccessibilityCheck.IsAccessible(m_UsingCodeElement, usedUnitCodeElement, out _);
            return result;
        }
    }
}
