/*
 * Decides for intellisense whether a named value type declaration may be offered from the unit
 * code element of the context object. IsValidElement resolves, in turn, the declaration's named
 * value type business logic through the semantic tree's data provider, then that type's unit
 * accessible element through a service from a DLC loaded by name, and then asks the accessibility
 * check whether the using element may reach it. Any step that yields null ends the check with
 * true, so unresolvable declarations and declarations that are not named value types stay visible.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.DomainObjects;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.Service;
using Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.NamedValues;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Platform.DOL.IntellisenseProvider
{
    internal class UnitNamedValueTypeAccessFilter : IIntellisenseFilter
    {
        private readonly ISplSwUnitAccessibilityCheck m_UnitAccessibilityCheck;
        private readonly ISplSwUnitCodeElement m_UsingCodeElement;
        private readonly ISemanticTreeFactory m_SemanticTreeFactory;


        public UnitNamedValueTypeAccessFilter(IIECPLObject contextObject, ISplSwUnitAccessibilityCheck unitAccessibilityCheck, ISemanticTreeFactory semanticTreeFactory)
        {
            if (contextObject == null)
                throw new ArgumentNullException(nameof(contextObject));

            m_UnitAccessibilityCheck = unitAccessibilityCheck ?? throw new ArgumentNullException(nameof(unitAccessibilityCheck));
            m_SemanticTreeFactory = semanticTreeFactory ?? throw new ArgumentNullException(nameof(semanticTreeFactory));
            // This field stays null when the context object's unit code element is not a software
            // unit code element, and IsValidElement then accepts every declaration.
            m_UsingCodeElement = contextObject.UnitCodeElement as ISplSwUnitCodeElement;
        }

        public bool IsValidElement(IDeclaration declaration)
        {
            if (declaration == null)
                throw new ArgumentNullException(nameof(declaration));

            if (m_UsingCodeElement == null)
                return true;

            if (!(declaration is INamedValueTypeDeclaration))
                return true;

            var namedValueType = GetNamedValueType(declaration);
            if (namedValueType == null)
                return true;

            var usedCodeElement = GetUsedCodeElement(namedValueType);
            if (usedCodeElement == null)
                return true;

            // The accessibility state is discarded, and only the yes or no answer decides.
            return CheckIsAccessible(usedCodeElement, out _);
        }

        private bool CheckIsAccessible(ISplSwUnitAccessibleElement usedCodeElement, out SplSwUnitAccessibilityCheckState state)
        {
            return m_UnitAccessibilityCheck.IsAccessible(m_UsingCodeElement, usedCodeElement, out state);
        }

        private ISplSwUnitAccessibleElement GetUsedCodeElement(INamedValueTypeInternal namedValueType)
        {
            ISplSwUnitAccessibleElement bl = null;

            // The direct cast requires the using element to be a business logic object and throws
            // InvalidCastException otherwise. A missing core object or working context leaves the
            // result null.
            var workingContext = ((IBusinessLogicObject)m_UsingCodeElement).CoreObject?.GetWorkingContext();
            var dlc = workingContext?.DlcManager.Load("Siemens.Welrator.Lang.NamedValueTypes.DOL.Service.NamedValueTypesServiceFactoryDlc");
            // Both the DLC load and the service lookup must succeed. Otherwise null is returned,
            // and the declaration is accepted.
            if (dlc is IServiceProvider serviceProvider 
                && serviceProvider.GetService(typeof(ITiaNamedValueTypesSplSwUnitAccessibility)) is ITiaNamedValueTypesSplSwUnitAccessibility srv)
            {
                bl = srv.GetSplSwUnitAccessibleElement(namedValueType);
            }

            return bl;
        }

        private INamedValueTypeInternal GetNamedValueType(IDeclaration declaration)
        {
            var dataProvider = m_SemanticTreeFactory.GetDeclarationDataProvider(declaration.DeclarationDataProviderId);
            var namedValueType = dataProvider?.GetService<IBusinessLogicResolver>()?.GetBusinessLogic<NamedValueTypes.DOLExternal.DomainObjects.INamedValueType>(declaration);
            // A null lookup result passes through the cast as null. A non-null object that does
            // not implement the internal interface throws InvalidCastException.
            return (INamedValueTypeInternal)namedValueType;
        }
    }
}
