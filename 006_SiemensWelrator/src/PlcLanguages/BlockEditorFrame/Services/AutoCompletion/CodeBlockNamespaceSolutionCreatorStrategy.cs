/*
 * Produces the completion list of user data types and function-block type declarations for a
 * code-block context. An input whose path indexes an array gets no list. Otherwise the semantic
 * tree factory and the intellisense provider are loaded from the controller target's DLC locator.
 * A filter list is built from the allowed pin types and the program-unit context, and the
 * provider's hits in the starting namespace are queried. Hits are sorted by fully qualified name
 * and wrapped as tag declaration solutions that share one display string provider; null stands for
 * an empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider;
using Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.CodeCompletion;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    using Siemens.Welrator.Lang.ResourceHandling.DOLExternal;
	using Siemens.Welrator.PlcLanguages.Libraries.ModelFacades;
	using Siemens.Welrator.PlcLanguages.ResourceHandling;

	internal class CodeBlockNamespaceSolutionCreatorStrategy : ISolutionCreatorStrategy
    {
        /// <summary>
        /// Implemented explicitly, so it is reachable only through an ISolutionCreatorStrategy
        /// reference; null arguments are rejected here because Filter dereferences both without
        /// checking.
        /// </summary>
        ISolutionCollection ISolutionCreatorStrategy.CreateSolutionCollection(AutoCompletionOptions context, AutoCompletionInput input)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            return Filter(context, input);
        }

        private ISolutionCollection Filter(AutoCompletionOptions context, AutoCompletionInput input)
        {
            // Any indexed part in the symbolic path ends the search at once, before any DLC is
            // loaded, and null means there is nothing to show.
            if (input.Symbolic.Parts.Any(part => part.IsArrayAccess))
            {
                return null;
            }

			var semanticTreeFactory = context.ControllerTarget.DlcLocater().LoadDlc<ISemanticTreeFactory>("Lang.Symbols.SemanticModel.SemanticTreeFactory");
			// The tree is built once per call and handed to GetHits, while the same factory is
			// passed to the filters so they can work with its declarations.
			var semanticTree = semanticTreeFactory.CreateSemanticTree(context.GetSplSwTarget(), false);
			var intellisenseProvider = context.ControllerTarget.DlcLocater().LoadDlc<IIntellisenseServiceProvider>("Lang.Platform.IntellisenseProvider.IntellisenseServiceProvider");
			var splIntellisenseProvider = intellisenseProvider.GetIntellisenseProvider();
			var intellisenseFilterFactory = intellisenseProvider.GetIntellisenseFilterFactory();
            var filters = GetIntellisenseFilters(context, intellisenseFilterFactory, semanticTreeFactory);

            // The typed text narrows the query only in MatchingOnly mode; in the other modes an
            // empty filter text is passed, so the typed text does not restrict the hits.
            var hits = splIntellisenseProvider.GetHits(
                #region context namespace

                context.NamespaceOfStartingScope(),
                #endregion
                #region filter text

                context.ListMode == AutoCompletionListMode.MatchingOnly ? input.Text : string.Empty,
                #endregion
                #region search tree

                semanticTree,
                #endregion
                #region intellisense filters

                filters);
            #endregion
            // Materialising the sorted hits lets the count test and the wrapping below share one
            // enumeration of the provider's result.
            var sortedHits = hits.OrderBy(a => a.FullyQualifiedName).ToList();

            // Returning here skips loading the display-string factories when there is nothing to
            // list.
            if (sortedHits.Count == 0)
            {
                return null;
            }

			var restrictedSymbolsProviderFactory = context.ControllerTarget.DlcLocater().LoadDlc<Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport.IRestrictedSymbolsProviderFactory>("Lang.Platform.LanguageSupport.RestrictedSymbolsProviderFactory");
			var displayStringProviderFactory = context.ControllerTarget.DlcLocater().LoadDlc<IDisplayStringProviderFactory>("Lang.Platform.DisplayStringProvider.DisplayStringProviderFactory");
			var displayStringProvider = displayStringProviderFactory.CreateDisplayStringProvider(DisplayStringStrategies.SplVisu, restrictedSymbolsProviderFactory.CreateInstance());

			// A null starting namespace becomes an empty string, so each solution receives a
			// non-null context namespace.
			string contextNamespace = context.NamespaceOfStartingScope() ?? string.Empty;
			return SolutionCollection.FromDeclarationCollection(sortedHits, declaration => new TagDeclarationSolution(contextNamespace, declaration, displayStringProvider));
		}

		#region intellisense filters

		/// <summary>
		/// Every list holds the declaration-kind, derived-from and user-hidden filters, in that
		/// order, and gains a fourth, access filter only in a program-unit context.
		/// </summary>
		private IList<IIntellisenseFilter> GetIntellisenseFilters(AutoCompletionOptions context, IIntellisenseFilterFactoryExtended filterFactory, ISemanticTreeFactory semanticTreeFactory)
        {
            var intellisenseFilters = new List<IIntellisenseFilter>
            {
                #region DeclarationKindFilter

                filterFactory.CreateDeclarationKindFilter(GetAllowedTypes(context.AllowedTypes)),
                #endregion
                #region DerivedFromFilter

                new DerivedFromFilter(semanticTreeFactory),
                #endregion
                #region UserHiddenFilter

                new UserHiddenFilter(semanticTreeFactory),
                #endregion
            };

            #region access filter for program units

            if (context.IsProgramUnitContext(out ISplSwUnit programUnit))
            {
                // Without a reference block, access is judged against the program unit itself
                // through UnitAccessCheck; with one, the factory's block access filter checks the
                // reference block using the target's unit accessibility service.
                var unitFilter = context.ReferenceBlock == null
                    ? new UnitAccessibleFilter(
                        semanticTreeFactory,
                        programUnit,
                        new UnitAccessCheck())
                    : filterFactory.CreateUnitBlockAccessFilter(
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

        /// <summary>
        /// Maps pin types to the declaration kinds the list may contain. Only the UDT and BLOCK_FB
        /// type classes add a kind, and the set drops duplicates, so pins {UDT, UDT, INT} give
        /// {Udt}, while a collection holding only other type classes gives an empty set.
        /// </summary>
        private HashSet<DeclarationKind> GetAllowedTypes(IPinTypeCollection pinTypes)
        {
            // No pin types means no type restriction, so both user data types and function-block
            // types are offered.
            if (pinTypes.Count == 0)
            {
                return new HashSet<DeclarationKind> { DeclarationKind.Udt, DeclarationKind.SwBlockTypeDeclaration };
            }

            var allowedTypes = new HashSet<DeclarationKind>();

            foreach (var pinType in pinTypes)
            {
                switch (pinType.TypeClass)
                {
                    case TypeClass.UDT:
                        allowedTypes.Add(DeclarationKind.Udt);
                        break;

                    case TypeClass.BLOCK_FB:
                        allowedTypes.Add(DeclarationKind.SwBlockTypeDeclaration);
                        break;
                }
            }

            return allowedTypes;
        }
    }
}
