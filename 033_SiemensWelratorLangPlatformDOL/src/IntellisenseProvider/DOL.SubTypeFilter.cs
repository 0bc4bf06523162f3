using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Platform.DOL.IntellisenseProvider
{
    /// <summary>
    /// This class filter all <see cref="IIntellisenseElement"/> based on there <see cref="IDeclaration"/>.
    /// The resolving of the element is based on the passed semantic tree factory. The usable sub types strings
    /// will be checked as prefixes of the block sub type.
    /// </summary>
    internal class SubTypeFilter : IIntellisenseFilter
    {
        /// <summary>
        /// Each entry is a case-insensitive prefix of an allowed block subtype.
        /// </summary>
        private readonly HashSet<string> m_AllowedSubTypes;
        private readonly ISemanticTreeFactory m_SemanticTreeFactory;

        public SubTypeFilter(HashSet<string> allowedSubTypes, ISemanticTreeFactory semanticTreeFactory)
        {
            m_AllowedSubTypes = allowedSubTypes ?? throw new ArgumentNullException(nameof(allowedSubTypes));
            m_SemanticTreeFactory = semanticTreeFactory ?? throw new ArgumentNullException(nameof(semanticTreeFactory));
        }

        bool IIntellisenseFilter.IsValidElement(IDeclaration declaration)
        {
            if (declaration == null)
            {
                throw new ArgumentNullException(nameof(declaration));
            }

            var dataProvider = m_SemanticTreeFactory.GetDeclarationDataProvider(declaration.DeclarationDataProviderId);
            var businessLogicResolver = dataProvider?.GetService<IBusinessLogicResolver>();
            var block = businessLogicResolver?.GetBusinessLogic<IIECPLObject>(declaration);

            // Unresolvable declarations pass the filter.
            if (block == null) return true;

            // Filter matches the pattern: subType* "PED" matches "PED", "PEDM", "PEDMENU".
            return m_AllowedSubTypes.Any(subType => block.Subtype.StartsWith(subType, StringComparison.InvariantCultureIgnoreCase));

        }
    }
}
