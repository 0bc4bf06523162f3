/*
 * Builds the autocompletion list for places where the editor expects one specific named value
 * type. The intellisense and semantic tree services are loaded for the controller target, named
 * value type declarations are queried, and only those whose fully qualified name equals the
 * preferred type's name are kept. Each kept declaration is turned into a solution by resolving its
 * business object through the declaration's own data provider and wrapping it with a
 * namespace-aware display strategy. Null is returned when there is no preferred type name or no
 * declaration matches.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider;
    using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
    using System.Linq;
    using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
    using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.NamedValues;
    using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
    using Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider;
    using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;

    /// <summary>
    /// Autocompletion solution creator strategy for named value types matching the preferred type.
    /// </summary>
    internal class MatchingTypeSolutionCreatorStrategy : ISolutionCreatorStrategy
    {
        /// <inheritdoc/>
        public ISolutionCollection CreateSolutionCollection(AutoCompletionOptions context, AutoCompletionInput input)
        {
            // Without a preferred type name there is nothing to match against, so no collection is
            // offered; the null-conditional also covers a null PreferredType.
            if (string.IsNullOrEmpty(context.PreferredType?.Name))
            {
                return null;
            }

            // Both services are loaded from the controller target's locator on every call, and the
            // same semantic tree factory serves the query, the filters and the business object
            // lookup below.
            IIntellisenseServiceProvider intellisenseServiceProvider =
                context.ControllerTarget.DlcLocater()
                .LoadDlc<IIntellisenseServiceProvider>("Lang.Platform.IntellisenseProvider.IntellisenseServiceProvider");
            IIntellisenseProvider intellisenseProvider = intellisenseServiceProvider.GetIntellisenseProvider();
            var semanticTreeFactory = context.ControllerTarget.DlcLocater()
                .LoadDlc<ISemanticTreeFactory>("Lang.Symbols.SemanticModel.SemanticTreeFactory");
            var filters = GetIntellisenseFilters(context, intellisenseServiceProvider, semanticTreeFactory);

            // In MatchingOnly mode the typed text narrows the provider's search; otherwise an
            // empty search text is passed and the name comparison alone decides. string.Equals
            // compares ordinally and case-sensitively, so for a preferred name "Global.DataType1"
            // a hit named "global.DataType1" is dropped.
            var hits = intellisenseProvider
                .GetHits(context.NamespaceOfStartingScope(), context.ListMode == AutoCompletionListMode.MatchingOnly ? input.Text : string.Empty, semanticTreeFactory.CreateSemanticTree(context.GetSplSwTarget(), false), filters.ToList())
                .OfType<INamedValueTypeDeclaration>()
                .Where((INamedValueTypeDeclaration decl) => string.Equals(context.PreferredType.Name, decl.FullyQualifiedName))
                .OrderBy(x => x.FullyQualifiedName);

            // The query is lazy; materialising it once lets the empty check and the collection
            // share one evaluation instead of running GetHits twice.
            var declarations = hits.ToList();
            if (declarations.Count == 0)
            {
                return null;
            }

            // The display string provider and namespace are only built once at least one match
            // exists, so these service loads are skipped on empty results.
            var (contextNamespace, displayStringProvider) = this.GetContextNamespaceAndDisplayStringProvider(context);

            return SolutionCollection.FromDeclarationCollection(declarations, (INamedValueTypeDeclaration declaration) =>
            {
                // A missing data provider, a missing resolver or an unresolved business object all
                // give null for this entry instead of a solution.
                var dataProvider = semanticTreeFactory.GetDeclarationDataProvider(declaration.DeclarationDataProviderId);
                var namedValueType = dataProvider?.GetService<IBusinessLogicResolver>()?.GetBusinessLogic<INamedValueType>(declaration);
                if (namedValueType == null)
                {
                    return null;
                }

                INamedValueTypeAccess access = new NamedValueTypeAccess(namedValueType);
                // The solution gets the declaration's system-type flag together with a display
                // strategy relative to the starting scope's namespace.
                return new MatchingNamedValueTypeSolution(access, new NamespacesAutoCompleteSolutionStrategy(contextNamespace, displayStringProvider), declaration.IsSystemType, FinishingBehaviour.Adopt);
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

            // A null starting namespace becomes an empty string, so the solution strategy always
            // receives a non-null namespace.
            var contextNamespace = context.NamespaceOfStartingScope() ?? string.Empty;
            return (contextNamespace, displayStringProvider);
        }

        private IList<IIntellisenseFilter> GetIntellisenseFilters(AutoCompletionOptions context, IIntellisenseServiceProvider intellisenseServiceProvider, ISemanticTreeFactory semanticTreeFactory)
        {
            var filterFactory = intellisenseServiceProvider.GetIntellisenseFilterFactory();
            var filters = new List<IIntellisenseFilter>();
            // The first filter limits hits to named value type declarations.
            var filter = filterFactory.CreateDeclarationKindFilter(new HashSet<DeclarationKind> { DeclarationKind.NamedValueType });
            filters.Add(filter);
            // An access filter for named value types is added only in a program unit context with
            // a reference block; elsewhere the declaration kind filter is the only restriction.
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
    }
}
