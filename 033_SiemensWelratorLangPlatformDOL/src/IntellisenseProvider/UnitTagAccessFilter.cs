/*
 * Decides for intellisense whether a tag declaration may be offered from the unit code element of
 * the context object. The declaration is resolved to its tag business logic, then to the tag
 * table, and then to the software unit code element owning that table, and the accessibility check
 * decides the result. Any unresolved step, or a system-defined tag, yields true, so such tags stay
 * visible.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.Platform.DOL.IntellisenseProvider
{
    internal class UnitTagAccessFilter : IIntellisenseFilter
    {
        private readonly ISplSwUnitAccessibilityCheck m_UnitAccessibilityCheck;
        private readonly ISemanticTreeFactory m_SemanticTreeFactory;
        private readonly ISplSwUnitCodeElement m_UsingCodeElement;
        /// <summary>
        /// The shared facade instance is used to look up the unit service of a tag's table.
        /// </summary>
        private readonly ICoreExtensionFacade m_CoreExtensionFacade = CoreExtensionFacade.Instance;


        public UnitTagAccessFilter(IIECPLObject contextObject, ISplSwUnitAccessibilityCheck unitAccessibilityCheck, ISemanticTreeFactory semanticTreeFactory)
        {
            if (contextObject == null)
                throw new ArgumentNullException(nameof(contextObject));

            m_UnitAccessibilityCheck = unitAccessibilityCheck ?? throw new ArgumentNullException(nameof(unitAccessibilityCheck));
            m_SemanticTreeFactory = semanticTreeFactory ?? throw new ArgumentNullException(nameof(semanticTreeFactory));
            m_UsingCodeElement = contextObject.UnitCodeElement as ISplSwUnitCodeElement;
        }

        /// <summary>
        /// This method is implemented explicitly, so it can be called only through the
        /// IIntellisenseFilter interface.
        /// </summary>
        bool IIntellisenseFilter.IsValidElement(IDeclaration declaration)
        {
            if (declaration == null)
                throw new ArgumentNullException(nameof(declaration));

            if (m_UsingCodeElement == null)
                return true;

            var dataProvider = m_SemanticTreeFactory.GetDeclarationDataProvider(declaration.DeclarationDataProviderId);
            var resolver = dataProvider?.GetService<IBusinessLogicResolver>();
            var tag = resolver?.GetBusinessLogic<IBLTag>(declaration);

            // System-defined tags are offered regardless of unit boundaries.
            if (tag == null || tag.IsSystemDefined)
                return true;

            var tagTable = tag.TagTable;
            if(tagTable == null)
                return true;

            // The facade is cast to its service interface to reach GetUnitService. A table without
            // a unit code element leaves the tag visible.
            var unitCodeElement = ((ICoreExtensionServiceFacade)m_CoreExtensionFacade).GetUnitService<ISplSwUnitCodeElement>(tagTable);
            if(unitCodeElement == null)
                return true;

            return m_UnitAccessibilityCheck.IsAccessible(m_UsingCodeElement, unitCodeElement, out _);
        }
    }
}
