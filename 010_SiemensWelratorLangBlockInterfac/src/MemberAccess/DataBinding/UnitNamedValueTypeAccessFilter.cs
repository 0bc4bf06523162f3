using System;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.NamedValues;


namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
    // The semantic model's declaration (of the intellisense filter), not the block interface's, which its namespace holds.
    using IDeclaration = Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.IDeclaration;

    /// <summary>
    /// Filter that checks if named value types may be accessed in an IL unit
    /// </summary>
    internal class UnitNamedValueTypeAccessFilter : IIntellisenseFilter
    {
        private readonly IIECPLObject m_ContextObject;
        private readonly ISplSwUnitAccessibilityCheck m_UnitAccessibilityCheck;
        private readonly ISplSwUnitCodeElement m_UsingCodeElement;
        private readonly ISemanticTreeFactory m_SemanticTreeFactory;
        private readonly Section m_Section;

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="contextObject">context object of the request</param>
        /// <param name="unitAccessibilityCheck">unit accessibility check</param>
        /// <param name="semanticTreeFactory">semantic tree factory</param>
        /// <param name="section">block section of the element</param>
        public UnitNamedValueTypeAccessFilter(IIECPLObject contextObject, ISplSwUnitAccessibilityCheck unitAccessibilityCheck, ISemanticTreeFactory semanticTreeFactory, Section section)
        {
            m_ContextObject = contextObject ?? throw new ArgumentNullException(nameof(contextObject));
            m_UnitAccessibilityCheck = unitAccessibilityCheck ?? throw new ArgumentNullException(nameof(unitAccessibilityCheck));
            m_SemanticTreeFactory = semanticTreeFactory ?? throw new ArgumentNullException(nameof(semanticTreeFactory));

            // Without a unit code element the context is not inside a software unit, and the
            // filter then lets every declaration pass.
            m_UsingCodeElement = contextObject.UnitCodeElement as ISplSwUnitCodeElement;
            m_Section = section;
        }

        public bool IsValidElement(IDeclaration declaration)
        {
            if (declaration == null)
            {
                throw new ArgumentNullException(nameof(declaration));
            }

            // No using code element means there is no unit restriction to apply, so everything is
            // accepted.
            if (m_UsingCodeElement == null)
            {
                return true;
            }

            // Only named value types are subject to unit access rules; all other declarations
            // always pass.
            if (!(declaration is INamedValueTypeDeclaration)) // not a user defined type
            {
                return true;
            }

            // A named value type that cannot be resolved is kept rather than hidden, so an
            // unresolved symbol still appears in suggestions.
            var namedValueType = GetNamedValueType(declaration);
            if (namedValueType == null) // unresolved symbol
            {
                return true;
            }

            var checker = new UnitAccessChecker(m_ContextObject);

            // Access is granted only when the checker returns no message; any message, whatever
            // its content, rejects the type for this section.
            var msg = checker.CheckUnitAccess(namedValueType, m_Section);
            return (msg == null);
        }

        /// <summary>
        /// get domain object NamedValueType from a declaration
        /// </summary>
        /// <param name="declaration">declaration</param>
        /// <returns>domain object</returns>
        private INamedValueType GetNamedValueType(IDeclaration declaration)
        {
            var dataProvider = m_SemanticTreeFactory.GetDeclarationDataProvider(declaration.DeclarationDataProviderId);
            // Either a missing data provider or a missing resolver service yields null, which the
            // caller treats as unresolved and therefore allowed.
            var namedValueType = dataProvider?.GetService<IBusinessLogicResolver>()?.GetBusinessLogic<INamedValueType>(declaration);
            return namedValueType;
        }
    }
}
