/*
 * Builds the autocompletion list for named values typed as a type part and a value part separated
 * by '#'. The type part drives an intellisense query for named value type declarations,
 * GetNamedValueDeclarations picks the one type whose full name matches (directly or with the
 * starting-scope namespace as prefix), and the named values declared inside that type are kept
 * when their names start with the value part. Each kept declaration becomes a NamedValueSolution
 * once its business object is resolved through the declaration's data provider. Null is returned
 * when the query finds no types or no type matches the type part.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
    using Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider;
    using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
    using System.Collections.Generic;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
    using System.Linq;
    using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.NamedValues;
    using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
    using Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider;
    using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
    using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;

    /// <summary>
    /// Autocompletion solution creator strategy for named value element search.
    /// </summary>
    internal class NamedValueSolutionCreatorStrategy : ISolutionCreatorStrategy
    {
        /// <summary>
        /// Separator between the type part and the named value part of the input text.
        /// </summary>
        private const char c_Hash = '#';

        /// <inheritdoc/>
        public ISolutionCollection CreateSolutionCollection(AutoCompletionOptions context, AutoCompletionInput input)
        {
            IIntellisenseServiceProvider intellisenseServiceProvider =
                context.ControllerTarget.DlcLocater()
                .LoadDlc<IIntellisenseServiceProvider>("Lang.Platform.IntellisenseProvider.IntellisenseServiceProvider");
            IIntellisenseProvider intellisenseProvider = intellisenseServiceProvider.GetIntellisenseProvider();
            var semanticTreeFactory = context.ControllerTarget.DlcLocater()
                .LoadDlc<ISemanticTreeFactory>("Lang.Symbols.SemanticModel.SemanticTreeFactory");
            var filters = GetIntellisenseFilters(context, intellisenseServiceProvider, semanticTreeFactory);

            // Only the first two parts are used: for "Colors#Re" the type text is "Colors" and the
            // value text is "Re"; for "Colors#Re#x" the trailing "x" is ignored; for "Colors#" the
            // value text is empty.
            var data = input.Text.Split(c_Hash);
            string namedValueType = data[0];
            string namedValueText = data[1];
            // In MatchingOnly mode the type text narrows the search; otherwise every hit the
            // filters allow is returned. Sorting by fully qualified name decides which entry
            // FirstOrDefault picks later when several differ only in case.
            var declarations = intellisenseProvider
                .GetHits(context.NamespaceOfStartingScope(), context.ListMode == AutoCompletionListMode.MatchingOnly ? namedValueType : string.Empty, semanticTreeFactory.CreateSemanticTree(context.GetSplSwTarget(), false), filters.ToList())
                .OrderBy(x => x.FullyQualifiedName)
                .ToList();

            if (declarations.Count == 0)
            {
                return null;
            }

            // The namespace and display provider are built only after the query returns hits,
            // because the namespace is also needed for the second lookup in
            // GetNamedValueDeclarations.
            var (contextNamespace, displayStringProvider) = this.GetContextNamespaceAndDisplayStringProvider(context);

            // Null here means no type declaration matched the type text under either the full-name
            // or the namespace-prefixed lookup.
            IList<IDeclaration> namedValueDeclarations = GetNamedValueDeclarations(declarations, namedValueType, namedValueText, contextNamespace);
            if (namedValueDeclarations == null)
            {
                return null;
            }

            return SolutionCollection.FromDeclarationCollection(namedValueDeclarations, (IDeclaration namedValueDecl) =>
            {
                // Get NamedValue business object from the declaration's DataProvider.
                var dataProvider = semanticTreeFactory.GetDeclarationDataProvider(namedValueDecl.DeclarationDataProviderId);
                var namedValue = dataProvider?.GetService<IBusinessLogicResolver>()?.GetBusinessLogic<INamedValue>(namedValueDecl);
                // A missing data provider, a missing resolver or an unresolved business object all
                // give null for this entry rather than a solution.
                if (namedValue == null)
                {
                    return null;
                }

                // The access receives the type text as typed, including any "_." prefix, because
                // only the parameter copy inside GetNamedValueDeclarations is trimmed.
                INamedValueAccess access = new NamedValueAccess(namedValue, namedValueType);
                return new NamedValueSolution(access, new NamespacesAutoCompleteSolutionStrategy(contextNamespace, displayStringProvider), FinishingBehaviour.Adopt);
            });
        }

        private (string ContextNamespace, IDisplayStringProvider DisplayStringProvider) GetContextNamespaceAndDisplayStringProvider(AutoCompletionOptions context)
        {
            // The restricted symbols provider is handed to the display string provider, which
            // renders names with the context-specific-name strategy.
            var provider = context.ControllerTarget.DlcLocater()
                .LoadDlc<IRestrictedSymbolsProviderFactory>("Lang.Platform.LanguageSupport.RestrictedSymbolsProviderFactory")
                .CreateInstance();
            var displayStringProvider = context.ControllerTarget.DlcLocater()
                .LoadDlc<IDisplayStringProviderFactory>("Lang.Platform.DisplayStringProvider.DisplayStringProviderFactory")
                .CreateDisplayStringProvider(DisplayStringStrategies.ContextSpecificName, provider);

            // A null starting namespace becomes empty; the second lookup then searches for a
            // leading dot, e.g. ".DataType1".
            var contextNamespace = context.NamespaceOfStartingScope() ?? string.Empty;
            return (contextNamespace, displayStringProvider);
        }

        private IList<IIntellisenseFilter> GetIntellisenseFilters(AutoCompletionOptions context, IIntellisenseServiceProvider intellisenseServiceProvider, ISemanticTreeFactory semanticTreeFactory)
        {
            var filterFactory = intellisenseServiceProvider.GetIntellisenseFilterFactory();
            var filters = new List<IIntellisenseFilter>();
            // The first filter limits hits to named value type declarations; the cast in
            // GetNamedValueDeclarations depends on this.
            var filter = filterFactory.CreateDeclarationKindFilter(new HashSet<DeclarationKind> { DeclarationKind.NamedValueType });
            filters.Add(filter);
            // An access filter for named value types is added only in a program unit context with
            // a reference block.
            if (context.IsProgramUnitContext(out var splSwUnit) && context.ReferenceBlock != null)
            {
                var unitAssignAccessFilter = filterFactory.CreateUnitNamedValueTypeAccessFilter(
                    context.ReferenceBlock,
                    CoreExtensionFacade.Instance.GetUnitService<Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnitAccessibilityCheck>(context.ControllerTarget.GetTarget()),
                    semanticTreeFactory);
                filters.Add(unitAssignAccessFilter);
            }

            return filters;
        }

        /// <summary>
        /// Get declarations for named values based on input.
        /// </summary>
        /// <param name="namedValueTypeDeclarations">Reference to NamedValueTypeDeclarations.</param>
        /// <param name="namedvalueTypeText">Input entered by user.</param>
        /// <param name="contextNamespace">Namespace of the context.</param>
        /// <returns>List of matched NamedValue declarations.</returns>
        /// <remarks> Get NamedValue declararations from local scope of NamedValueType declaration.
        /// Filter on identifier 'namedValueText' (2nd part of input) on retrieved declarations.
        /// </remarks>
        private IList<IDeclaration> GetNamedValueDeclarations(IList<IDeclaration> namedValueTypeDeclarations, string namedvalueTypeText, string namedValueText, string contextNamespace)
        {
            // Trim system-global scope character '_.' from input namedvalueTypeText.
            namedvalueTypeText = this.TrimGlobalScopeIdentifierIfPresent(namedvalueTypeText);

            // First try: Get NamedValueTypeDeclaration matching full qualified path e.g. "Global.DataType1".
            var matchedNamedValueType = this.GetMatchedNamedValueTypeDeclaration(namedValueTypeDeclarations, namedvalueTypeText);
            // Full-name match failed, so the starting-scope namespace is prepended: namespace
            // "Global.Sample" and text "DataType1" give "Global.Sample.DataType1".
            if (matchedNamedValueType == null)
            {
                var namespaceQualifiedNamedValueType = contextNamespace + '.' + namedvalueTypeText;

                // Second try: Get NamedValueTypeDeclaration prefixing current context namespace e.g. "Global.Sample.DataType1".
                matchedNamedValueType = this.GetMatchedNamedValueTypeDeclaration(namedValueTypeDeclarations, namespaceQualifiedNamedValueType);
                if (matchedNamedValueType == null)
                {
                    return null;
                }
            }

            // The lookup is restricted to declarations made directly in the matched type's local
            // scope, without walking into enclosing scopes.
            var namedValueDeclarations = ((INamedValueTypeDeclaration)matchedNamedValueType).LocalScope.GetDeclarations(LookupStrategy.CurrentBlockOnly);

            // An empty value text, as after typing "Colors#", returns every named value of the
            // type unfiltered.
            if (string.IsNullOrEmpty(namedValueText))
            {
                return namedValueDeclarations.ToList();
            }

            // The prefix match ignores case: value text "re" keeps "Red" and "RESET" but not
            // "Green".
            return namedValueDeclarations.Where(x => x.Name.StartsWith(namedValueText, System.StringComparison.InvariantCultureIgnoreCase)).ToList();
        }

        /// <summary>
        /// Removes a leading "_." so "_.Colors" becomes "Colors"; any other text, including "_"
        /// alone, is returned unchanged.
        /// </summary>
        private string TrimGlobalScopeIdentifierIfPresent(string inputText)
        {
            // Trim system-global scope character '_.' from input namedvalueTypeText.
            if (!inputText.StartsWith("_."))
            {
                return inputText;
            }

            return inputText.Remove(0, 2);
        }

        /// <summary>
        /// Get NamedValueTypeDeclaration matching input.
        /// </summary>
        /// <param name="namedValueTypeDeclarations">List of declarations.</param>
        /// <param name="input">input evaluate.</param>
        /// <returns>Matching declaration.</returns>
        private IDeclaration GetMatchedNamedValueTypeDeclaration(IList<IDeclaration> namedValueTypeDeclarations, string input)
        {
            // Returns the first declaration whose fully qualified name equals the input ignoring
            // case, or null when none does; with the list sorted by name, the first case variant
            // in that order wins.
            return namedValueTypeDeclarations.FirstOrDefault(x => x.FullyQualifiedName.Equals(input, System.StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
