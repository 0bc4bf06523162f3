/*
 * Builds auto-completion lists of tags whose entries are shown relative to the namespace of the
 * starting scope. CreateSolutionCollection first navigates the symbolic input to find an already
 * typed structured tag, then builds one display strategy and passes it on. The input then goes
 * either to a flat tag list or to CreateReferenceSolutionCollection for the found tag. For the
 * flat list, a semantic tree is searched through an intellisense provider, narrowed by a chain of
 * filters built from the options, and the hits are sorted and turned into solutions.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.DomainServices;
    using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
    using Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider;
    using Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider;
    using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
    using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
    using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
    using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Navigation;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

    /// <summary>
    /// Strategy for created auto complete lists based on the namespaces.
    /// </summary>
    internal partial class TagByNameNamespaceSolutionCreatorStrategy : ISolutionCreatorStrategy
    {
        /// <summary>
        /// Creates the solution collection fitting for the given context and input.
        /// </summary>
        /// <param name="context">The basic auto complete options.</param>
        /// <param name="input">The current user input.</param>
        /// <returns>The created solution collection.</returns>
        public ISolutionCollection CreateSolutionCollection(AutoCompletionOptions context, AutoCompletionInput input)
        {
            // Both arguments are dereferenced at once by GetAccessedTag, so they are checked
            // before any lookup.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            // Null unless navigation over the whole symbolic input ends on a structured tag.
            IBLTag accessedTag = GetAccessedTag(context, input);

            // Create the solution strategy just once in case multiple locals need it in the
            // following code paths.
            var solutionStrategy = this.CreateSolutionStrategy(context);

            // The tag list is used for a single-level path, for a last part that already holds
            // text, or when no structured tag was reached. For example, with Level 2, an empty
            // last part and a structured tag found, the reference list is built instead.
            if (input.Symbolic.Level == 1 || !input.Symbolic.Parts.Last.IsEmpty || accessedTag == null)
            {
                return this.CreateTagSolutionCollection(context, input, solutionStrategy);
            }

            return this.CreateReferenceSolutionCollection(context, input, accessedTag, solutionStrategy);
        }

        /// <summary>
        /// Builds the display strategy once per request; both providers are created fresh here
        /// rather than taken from elsewhere.
        /// </summary>
        private IAutoCompleteSolutionStrategy CreateSolutionStrategy(AutoCompletionOptions context)
        {
            // Create own instances for both, DSP and DP to make sure the provider doesn't share the context.
            var restrictedSymbolsProviderFactory = CoreExtensions.DlcLocater(context.ControllerTarget)
                                                                 .LoadDlc<IRestrictedSymbolsProviderFactory>("Lang.Platform.LanguageSupport.RestrictedSymbolsProviderFactory");
            // The display string provider below needs the restricted symbols provider, so both
            // factories are loaded from the same controller target.
            var displayStringProviderFactory = CoreExtensions.DlcLocater(context.ControllerTarget)
                                                             .LoadDlc<IDisplayStringProviderFactory>("Lang.Platform.DisplayStringProvider.DisplayStringProviderFactory");
            IDisplayStringProvider displayStringProvider = displayStringProviderFactory.CreateDisplayStringProvider(
                                                                DisplayStringStrategies.DisplayFullStandardVariableName,
                                                                restrictedSymbolsProviderFactory.CreateInstance());

            // A null starting namespace is replaced by an empty string, so the strategy never
            // receives null.
            string baseNamespace = context.NamespaceOfStartingScope() ?? string.Empty;

            return new NamespacesAutoCompleteSolutionStrategy(baseNamespace, displayStringProvider);
        }

        /// <summary>
        /// Returns null rather than an empty collection whenever there is nothing to offer.
        /// </summary>
        private ISolutionCollection CreateTagSolutionCollection(AutoCompletionOptions context, AutoCompletionInput input, IAutoCompleteSolutionStrategy solutionStrategy)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            // One array access in any part of the path is enough to give up.
            if (input.Symbolic.Parts.Any(part => part.IsArrayAccess))
            {
                // Cannot handle array access, may happen in case of incorrect user input or unfinished input
                return null;
            }

            // With no allowed types, only a scope that includes SigDef can still produce hits.
            if (context.AllowedTypes.Count == 0 && !context.Scope.HasFlag(PLInterface.SearchKind.SigDef))
            {
                // The list would always be empty
                return null;
            }

            // Create a semantic tree and navigate to the search position

            var intellisenseServiceProvider = CoreExtensions.DlcLocater(context.ControllerTarget)
                                                            .LoadDlc<IIntellisenseServiceProvider>("Lang.Platform.IntellisenseProvider.IntellisenseServiceProvider");
            // The filter factory used by GetIntellisenseFilters comes from the same service
            // provider.
            var intellisenseProvider = intellisenseServiceProvider.GetIntellisenseProvider();
            var semanticTreeFactory = CoreExtensions.DlcLocater(context.ControllerTarget).LoadDlc<ISemanticTreeFactory>("Lang.Symbols.SemanticModel.SemanticTreeFactory");
            // The filters are built before the search because GetHits applies them to every
            // candidate declaration.
            var filters = this.GetIntellisenseFilters(intellisenseServiceProvider, context, semanticTreeFactory);

            // The typed text narrows the hits only in MatchingOnly mode; in any other mode an
            // empty string is passed. A new semantic tree is created for each call.
            var declarationCollection = intellisenseProvider.GetHits(context.NamespaceOfStartingScope(),
                                                                      context.ListMode == AutoCompletionListMode.MatchingOnly ? input.Text : string.Empty,
                                                                      semanticTreeFactory.CreateSemanticTree(context.GetSplSwTarget(), false),
                                                                      filters.ToList())
                                                            .OrderBy(d => d.FullyQualifiedName).ToList();
            // Sorting does not change the count, so an empty search result is still caught here.
            if (declarationCollection.Count == 0)
            {
                return null;
            }

            // Each declaration becomes a solution through CreateTagSolution, which shares the
            // single display strategy.
            return SolutionCollection.FromDeclarationCollection(declarationCollection,
                                                                declaration => this.CreateTagSolution(context, semanticTreeFactory, declaration, solutionStrategy));
        }
        /// <summary>
        /// Decides whether picking a tag ends the completion (Adopt) or moves into its members
        /// (GoInside).
        /// </summary>
        private FinishingBehaviour DetermineFinishingBehaviour(AutoCompletionOptions context, IBLTag tag)
        {
            // OmitStructure overrides everything else, so even structured tags are simply adopted.
            if (context.OmitStructure)
            {
                return FinishingBehaviour.Adopt;
            }

            FinishingBehaviour behaviour = FinishingBehaviour.Adopt;

            // DTL is structured but is kept whole. A DTL tag therefore always gets Adopt, whatever
            // the allowed types are.
            if (tag.IsStructured && tag.DataTypeName != "DTL")
            {
                // GoInside requires that the behaviour provider finds an inner type in the allowed
                // types; otherwise a structured tag is adopted.
                if (context.BehaviourProvider.ContainsInnerType(context.AllowedTypes))
                {
                    // Structures can always be navigated even if not accepted as elementary type.
                    behaviour = FinishingBehaviour.GoInside;
                }
            }

            return behaviour;
        }
        /// <summary>
        /// Builds the filter list in a fixed order: the tag filter, then the optional type filter,
        /// then the optional access filter.
        /// </summary>
        private IList<IIntellisenseFilter> GetIntellisenseFilters(IIntellisenseServiceProvider intellisenseServiceProvider, AutoCompletionOptions context, ISemanticTreeFactory semanticTreeFactory)
        {
            IIntellisenseFilterFactoryExtended intellisenseFilterFactory = intellisenseServiceProvider.GetIntellisenseFilterFactory();

            List<IIntellisenseFilter> intellisenseFilters = new List<IIntellisenseFilter>();

            // Always filter for tags.
            IIntellisenseFilter tagFilter = intellisenseFilterFactory.CreateDeclarationKindFilter(new HashSet<DeclarationKind>() 
                                                                                                                      { DeclarationKind.Tag });
            // Without this filter the search could return declarations of any kind, not just tags.
            intellisenseFilters.Add(tagFilter);

            IPinTypeCollection allowedTypes = context.AllowedTypes;
            // An empty allowed-type collection means no type filter at all, not one that rejects
            // everything.
            if (allowedTypes.Count > 0)
            {
                // The inner-type flag is passed so that structured tags can still match, in line
                // with DetermineFinishingBehaviour.
                var allowedTypesFilter = new TagPinTypeFilter(semanticTreeFactory, allowedTypes, context.BehaviourProvider.ContainsInnerType(allowedTypes));
                intellisenseFilters.Add(allowedTypesFilter);
            }

            ISplSwUnit containingUnit;
            // The containing unit is only available in a program unit context, and both access
            // filters need it or a reference block.
            if (!context.IsProgramUnitContext(out containingUnit))
            {
                // Do not filter by access for blocks.
                return intellisenseFilters;
            }

            IIntellisenseFilter accessibilityFilter;

            // With no reference block, accessibility is checked against the containing unit alone.
            if (context.ReferenceBlock == null)
            {
                // A new UnitAccessCheck is created for each call.
                var consistentAccessFilter = new UnitAccessibleFilter(semanticTreeFactory, containingUnit, new UnitAccessCheck());
                accessibilityFilter = consistentAccessFilter;
            }
            else
            {
                // Support filtering by taking the references accessibility into account.
                accessibilityFilter = intellisenseFilterFactory.CreateUnitTagAccessFilter(
                    context.ReferenceBlock,
                    ((ICoreExtensionServiceFacade)CoreExtensionFacade.Instance).GetUnitService<ISplSwUnitAccessibilityCheck>(context.ControllerTarget.GetTarget()),
                    semanticTreeFactory);
            }

            // The access filter is added last, after the kind and type filters.
            intellisenseFilters.Add(accessibilityFilter);

            return intellisenseFilters;
        }
        /// <summary>
        /// Returns the tag the symbolic input points to, but only if it is structured.
        /// </summary>
        private IBLTag GetAccessedTag(AutoCompletionOptions context, AutoCompletionInput input)
        {
            // The navigator resolves names from the same starting namespace that the search uses.
            IInterfaceNavigator navigator = new AutoCompletionInterfaceNavigator(context.ControllerTarget, context.ReferenceBlock, context.NamespaceOfStartingScope());
            // Navigation starts from no scope and walks all symbolic parts.
            NavigatorScope resultScope = navigator.Navigate(InputScope.None, input.Symbolic);

            // Any other end scope, including a failed navigation, gives null, which sends the
            // caller down the tag-list path.
            if (resultScope != NavigatorScope.StructuredTag)
            {
                return null;
            }

            // The cast relies on a StructuredTag scope always leaving a tag in Reference.
            return (IBLTag)navigator.Reference;
        }
    }
}
