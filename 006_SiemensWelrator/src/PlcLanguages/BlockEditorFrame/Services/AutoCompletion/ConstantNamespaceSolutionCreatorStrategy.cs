/*
 * Produces the completion list of constants for the current scope. The symbolic input is screened
 * first: paths deeper than two levels, level-two text that does not start with an underscore, and
 * indexed parts all yield null. An empty allowed-type collection outside sorted-and-flattened
 * scopes yields null too. Otherwise a filter list limited to constants is built, narrowed by the
 * allowed pin types and by unit access where these apply. It goes with a fresh semantic tree and
 * the starting namespace to the intellisense provider, and the hits are sorted by fully qualified
 * name and wrapped as tag declaration solutions.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider;
using Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser;
using Siemens.Welrator.PlcLanguages.PLInterface.CodeCompletion;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using SearchKind = Siemens.Welrator.PlcLanguages.PLInterface.SearchKind;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
	internal class ConstantNamespaceSolutionCreatorStrategy : ISolutionCreatorStrategy
    {
        public ISolutionCollection CreateSolutionCollection(AutoCompletionOptions context, AutoCompletionInput input)
        {
			// Constants are reachable only at the top level or one level down after a first part starting with "_", so
			// deeper paths give no list.
			if (input.Symbolic.Level > 2)
			{
				return null;
			}

			// The test is on the whole symbolic text, so at level two only a leading underscore on
			// the first part matters.
			if (input.Symbolic.Level == 2 && !input.Symbolic.Text.StartsWith("_"))
			{   // Allow input "_." and "_15." but reject "Foo."
				return null;
			}

			if (input.Symbolic.Parts.Any(part => part.IsArrayAccess))
			{
				return null;
			}

			// HasFlag passes only when the scope carries SortedAndFlattenedUsage, so with no
			// allowed types that scope is the one case that goes on to the query.
			if (context.AllowedTypes.Count == 0 && !context.Scope.HasFlag(SearchKind.SortedAndFlattenedUsage) /* avoid error caused by wrong rendering of empty namespaces */)
			{
				return null;
			}

			var intellisenseProvider = context.ControllerTarget.DlcLocater().LoadDlc<IIntellisenseServiceProvider>("Lang.Platform.IntellisenseProvider.IntellisenseServiceProvider");
			var splIntellisenseProvider = intellisenseProvider.GetIntellisenseProvider();
			var semanticTreeFactory = context.ControllerTarget.DlcLocater().LoadDlc<ISemanticTreeFactory>("Lang.Symbols.SemanticModel.SemanticTreeFactory");
			var filters = GetIntellisenseFilters(intellisenseProvider, context, semanticTreeFactory);

			// The filter text is the typed input only in MatchingOnly mode; in other modes an
			// empty text is passed, and the semantic tree is created fresh on each call.
			var hits = splIntellisenseProvider.GetHits(
				#region context namespace

				context.NamespaceOfStartingScope(),
				#endregion
				#region filter text

				context.ListMode == AutoCompletionListMode.MatchingOnly ? input.Text : string.Empty,
				#endregion
				#region search tree

				semanticTreeFactory.CreateSemanticTree(context.GetSplSwTarget(), false),
				#endregion
				#region intellisense filters

				filters.ToList());
			#endregion
			var sortedHits = hits.OrderBy(a => a.FullyQualifiedName).ToList();

            // An empty hit list becomes null, the same value that every early rejection above
            // returns.
            if (sortedHits.Count == 0)
            {
                return null;
            }

            // Each solution is built from the declaration alone, without a context namespace or a
            // display string provider.
            return SolutionCollection.FromDeclarationCollection(sortedHits, element => new TagDeclarationSolution(element));
        }

        private IAutoCompleteSolutionStrategy CreateSolutionStrategy(AutoCompletionOptions context)
        {
			var restrictedSymbolsProviderFactory = context.ControllerTarget.DlcLocater().LoadDlc<Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport.IRestrictedSymbolsProviderFactory>("Lang.Platform.LanguageSupport.RestrictedSymbolsProviderFactory");
			var displayStringProviderFactory = context.ControllerTarget.DlcLocater().LoadDlc<IDisplayStringProviderFactory>("Lang.Platform.DisplayStringProvider.DisplayStringProviderFactory");
			var displayStringProvider = displayStringProviderFactory.CreateDisplayStringProvider(DisplayStringStrategies.SplVisu, restrictedSymbolsProviderFactory.CreateInstance());

			var contextNamespace = context.NamespaceOfStartingScope() ?? string.Empty;

			var strategy = new NamespacesAutoCompleteSolutionStrategy(contextNamespace, displayStringProvider);

            return strategy;
        }

		#region intellisense filters

		/// <summary>
		/// The constant-kind filter always comes first; a pin-type filter and a unit access filter
		/// follow only when their conditions hold, so the list has one to three entries.
		/// </summary>
		private IList<IIntellisenseFilter> GetIntellisenseFilters(IIntellisenseServiceProvider intellisenseServiceProvider, AutoCompletionOptions context, ISemanticTreeFactory semanticTreeFactory)
		{
			var filterFactory = intellisenseServiceProvider.GetIntellisenseFilterFactory();
			var intellisenseFilters = new List<IIntellisenseFilter>();

			#region DeclarationKindFilter

			var constantFilter = filterFactory.CreateDeclarationKindFilter(new HashSet<DeclarationKind> { DeclarationKind.Constant });
			intellisenseFilters.Add(constantFilter);
			#endregion

			#region TagPinTypeFilter

			var pinTypes = context.AllowedTypes;

			// With no pin types no type filter is added, so any constant passes here; given the
			// check in CreateSolutionCollection, this happens only in sorted-and-flattened scopes.
			if (pinTypes.Count > 0)
			{
				// The last argument tells the filter whether the behaviour provider finds an inner
				// type among the pin types.
				var typeFilter = new TagPinTypeFilter(semanticTreeFactory, pinTypes, context.BehaviourProvider.ContainsInnerType(pinTypes));
				intellisenseFilters.Add(typeFilter);
			}

			#endregion
			#region UnitAccessibleFilter

			if (context.IsProgramUnitContext(out ISplSwUnit programUnit))
			{
				// Same choice as for code blocks, except that a reference block gets the factory's
				// tag access filter instead of a block access filter.
				var unitFilter = context.ReferenceBlock == null
					? new UnitAccessibleFilter(
						semanticTreeFactory,
						programUnit,
						new UnitAccessCheck())
					: filterFactory.CreateUnitTagAccessFilter(
						context.ReferenceBlock,
						CoreExtensionFacade.Instance
							.GetUnitService<ISplSwUnitAccessibilityCheck>(
								context.ControllerTarget.GetTarget()),
						semanticTreeFactory);

				intellisenseFilters.Add(unitFilter);
			}

			#endregion

			return intellisenseFilters;
		}
		#endregion
	}
}
