/*
 * Builds the auto-completion list of named value type declarations available at the editor's
 * starting scope. CreateSolutionCollection loads the intellisense and semantic tree services
 * through the controller target's DLC locator and gets its filters from GetIntellisenseFilters. It
 * queries the hits for the starting scope's namespace, keeps only named value type declarations,
 * and sorts system types ahead of the others, then by fully qualified name. Each remaining
 * declaration becomes a NamedValueTypeSolution through its data provider's business logic
 * resolver. All solutions share one namespace and display string provider from
 * GetContextNamespaceAndDisplayStringProvider.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.NamedValues;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using INamedValueType = Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects.INamedValueType;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    /// <summary>
    /// ISolutionCreatorStrategy implementation specific for named value type solutions. 
    /// </summary>
    internal class NamedValueTypeSolutionCreatorStrategy : ISolutionCreatorStrategy
    {
        /// <summary>
        /// Returns null when no declaration survives filtering; otherwise returns a collection
        /// whose entries come from the factory lambda passed to
        /// SolutionCollection.FromDeclarationCollection.
        /// </summary>
        public ISolutionCollection CreateSolutionCollection(AutoCompletionOptions context,
            AutoCompletionInput input)
        {
            var intellisenseServiceProvider =
                context.ControllerTarget.DlcLocater()
                    .LoadDlc<IIntellisenseServiceProvider>("Lang.Platform.IntellisenseProvider.IntellisenseServiceProvider");
            var intellisenseProvider = intellisenseServiceProvider.GetIntellisenseProvider();

            var semanticTreeFactory = context.ControllerTarget.DlcLocater().LoadDlc<ISemanticTreeFactory>("Lang.Symbols.SemanticModel.SemanticTreeFactory");
            IList<IIntellisenseFilter> intellisenseFilters =
                this.GetIntellisenseFilters(context, intellisenseServiceProvider, semanticTreeFactory);

            // The typed text is used as the match text only in MatchingOnly list mode; other modes
            // pass an empty string. A new semantic tree is created on each call. OfType drops any
            // hit that is not a named value type declaration. Because the custom comparer ties two
            // system types or two non-system types, ThenBy sorts within each group: user type "A"
            // and system type "Z" come out as Z then A, and system types "B" and "A" come out as
            // A, B.
            var allowedDeclarations = intellisenseProvider.GetHits(context.NamespaceOfStartingScope(), context.ListMode == AutoCompletionListMode.MatchingOnly ? input.Text : string.Empty,
                semanticTreeFactory.CreateSemanticTree(context.GetSplSwTarget(), false), intellisenseFilters.ToList())
                .OfType<INamedValueTypeDeclaration>().OrderBy(a => a, Comparer<INamedValueTypeDeclaration>.Create(SystemDataTypeComparison)).ThenBy(decl => decl.FullyQualifiedName).ToList();

            
            // Serves only as the comparer for the primary sort. It returns -1 when only x is a
            // system type, 1 when only y is, and 0 when both or neither are, so the fully
            // qualified name decides those ties.
            int SystemDataTypeComparison(INamedValueTypeDeclaration x, INamedValueTypeDeclaration y)
            {
                // system data types first and then all other data types sorted.
                if (x.IsSystemType && !y.IsSystemType)
                {
                    return -1;
                }

                if (y.IsSystemType && !x.IsSystemType)
                {
                    return 1;
                }

                return 0;
            }

            // An empty hit list yields null instead of an empty collection, so callers must handle
            // null.
            if (allowedDeclarations.Count == 0)
            {
                return null;
            }

            // These are computed once, outside the lambda, and captured by it, so every solution
            // in the collection shares the same namespace and display string provider.
            var (contextNamespace, displayStringProvider) = GetContextNamespaceAndDisplayStringProvider(context);
            return SolutionCollection.FromDeclarationCollection(allowedDeclarations,
                declaration =>
                {
                    // The null-conditional chain turns a missing data provider, a missing business
                    // logic resolver or an unresolved INamedValueType into a null entry instead of
                    // an exception.
                    var dataProvider = semanticTreeFactory.GetDeclarationDataProvider(declaration.DeclarationDataProviderId);
                    var namedValueType = dataProvider
                        ?.GetService<IBusinessLogicResolver>()
                        ?.GetBusinessLogic<INamedValueType>(declaration);
                    if (namedValueType == null)
                    {
                        return null;
                    }

                    INamedValueTypeAccess namedValueTypeAccess = new NamedValueTypeAccess(namedValueType);
                    // The declaration's system-type flag is passed to the solution together with
                    // FinishingBehaviour.Adopt.
                    return new NamedValueTypeSolution(namedValueTypeAccess,
                        new NamespacesAutoCompleteSolutionStrategy(contextNamespace, displayStringProvider),
                        declaration.IsSystemType,
                        FinishingBehaviour.Adopt);
                });
        }

        /// <summary>
        /// The display strings use the local-name strategy together with a fresh restricted-symbols
        /// provider. A null starting namespace becomes an empty string.
        /// </summary>
        private (string contextNamespace,IDisplayStringProvider displayStringProvider) GetContextNamespaceAndDisplayStringProvider(
            AutoCompletionOptions context)
        {
            var restrictedSymbolsProviderFactory = context.ControllerTarget.DlcLocater().LoadDlc<IRestrictedSymbolsProviderFactory>("Lang.Platform.LanguageSupport.RestrictedSymbolsProviderFactory");
            var displayStringProviderFactory = context.ControllerTarget.DlcLocater().LoadDlc<IDisplayStringProviderFactory>("Lang.Platform.DisplayStringProvider.DisplayStringProviderFactory");
            var displayStringProvider = displayStringProviderFactory.CreateDisplayStringProvider(DisplayStringStrategies.LocalName,
                restrictedSymbolsProviderFactory.CreateInstance());
            var contextNamespace = context.NamespaceOfStartingScope() ?? string.Empty;
            return (contextNamespace, displayStringProvider);
        }

        /// <summary>
        /// The declaration kind filter for named value types is always present. The unit access
        /// filter is added only when the context is a program unit and a reference block exists, so
        /// in any other context the list is not restricted by accessibility.
        /// </summary>
        private IList<IIntellisenseFilter> GetIntellisenseFilters(AutoCompletionOptions context,
            IIntellisenseServiceProvider intellisenseServiceProvider, ISemanticTreeFactory semanticTreeFactory)
        {
            
            var intellisenseFilterFactory = intellisenseServiceProvider.GetIntellisenseFilterFactory();

            var intellisenseFilters = new List<IIntellisenseFilter>();

            var typeDeclarationFilter = intellisenseFilterFactory.CreateDeclarationKindFilter(new HashSet<DeclarationKind>{DeclarationKind.NamedValueType});
            intellisenseFilters.Add(typeDeclarationFilter);

            if (context.IsProgramUnitContext(out var programUnit))
            {
                if (context.ReferenceBlock != null)
                {
                    // The accessibility check service is resolved from CoreExtensionFacade for the
                    // controller target's underlying target.
                    var accessFilter = intellisenseFilterFactory.CreateUnitNamedValueTypeAccessFilter(context.ReferenceBlock, CoreExtensionFacade.Instance.GetUnitService<ISplSwUnitAccessibilityCheck>(context.ControllerTarget.GetTarget()), semanticTreeFactory);
                    intellisenseFilters.Add(accessFilter);
                }
            }

            return intellisenseFilters;
        }
    }
}
