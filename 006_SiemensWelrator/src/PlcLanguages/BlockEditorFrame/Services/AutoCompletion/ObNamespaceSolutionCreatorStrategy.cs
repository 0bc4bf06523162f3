/*
 * Builds the auto-completion list of OB namespace declarations for the editor's starting scope.
 * Input containing an array access yields no list. Otherwise the intellisense hits are narrowed by
 * declaration kind, derived-from and user-hidden filters. A block subtype filter is added when
 * specific FB pin types are allowed, and a unit accessibility filter in program unit contexts. The
 * hits are sorted by fully qualified name and each one is wrapped in an
 * ObNamespaceAutoCompleteSolution; all of them share one context namespace and one local-name
 * display string provider.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Block.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.UserDefinedType.DOLExternal.DomainObjects;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    using System;

    /// <summary>
    /// ISolutionCreatorStrategy implementation specific for OB namespace solutions. 
    /// </summary>
    internal class ObNamespaceSolutionCreatorStrategy : ISolutionCreatorStrategy
    {
        /// <summary>
        /// Implemented explicitly, so this method can be called only through an
        /// ISolutionCreatorStrategy reference.
        /// </summary>
        ISolutionCollection ISolutionCreatorStrategy.CreateSolutionCollection(AutoCompletionOptions context, AutoCompletionInput input)
        {
            // If any part of the symbolic input is an array access, the method returns null before
            // any service is loaded.
            if (input.Symbolic.Parts.Any(part => part.IsArrayAccess))
            {
                return null;
            }

            var semanticTreeFactory = context.ControllerTarget.DlcLocater().LoadDlc<ISemanticTreeFactory>("Lang.Symbols.SemanticModel.SemanticTreeFactory");
            var intellisenseServiceProvider =
                context.ControllerTarget.DlcLocater()
                    .LoadDlc<IIntellisenseServiceProvider>(
                        "Lang.Platform.IntellisenseProvider.IntellisenseServiceProvider");
            var intellisenseProvider = intellisenseServiceProvider.GetIntellisenseProvider();

            var intellisenseFilterFactory = intellisenseServiceProvider.GetIntellisenseFilterFactory();
            IList<IIntellisenseFilter> intellisenseFilters =
                this.GetIntellisenseFilters(context, intellisenseFilterFactory, semanticTreeFactory);

            // As in the other strategies, the typed text narrows the hits only in MatchingOnly
            // mode. The hits are ordered solely by fully qualified name, using the default string
            // comparison.
            var allowedDeclarations = intellisenseProvider.GetHits(context.NamespaceOfStartingScope(),
                    context.ListMode == AutoCompletionListMode.MatchingOnly ? input.Text : string.Empty,
                    semanticTreeFactory.CreateSemanticTree(context.GetSplSwTarget(), false),
                    intellisenseFilters)
                .OrderBy(a => a.FullyQualifiedName).ToList();

            // An empty result yields null rather than an empty collection.
            if (allowedDeclarations.Count == 0)
            {
                return null;
            }

            var restrictedSymbolsProviderFactory = context.ControllerTarget.DlcLocater().LoadDlc<IRestrictedSymbolsProviderFactory>("Lang.Platform.LanguageSupport.RestrictedSymbolsProviderFactory");
            var displayStringProviderFactory = context.ControllerTarget.DlcLocater().LoadDlc<IDisplayStringProviderFactory>("Lang.Platform.DisplayStringProvider.DisplayStringProviderFactory");
            var displayStringProvider = displayStringProviderFactory.CreateDisplayStringProvider(DisplayStringStrategies.LocalName,
                restrictedSymbolsProviderFactory.CreateInstance());
            // A null starting namespace becomes an empty string before it is shared with every
            // solution's strategy.
            var contextNamespace = context.NamespaceOfStartingScope() ?? string.Empty;
            return SolutionCollection.FromDeclarationCollection(allowedDeclarations,
                declaration => new ObNamespaceAutoCompleteSolution(declaration, new NamespacesAutoCompleteSolutionStrategy(contextNamespace, displayStringProvider)));
        }

        private IList<IIntellisenseFilter> GetIntellisenseFilters(AutoCompletionOptions context,
            IIntellisenseFilterFactoryExtended filterFactory, ISemanticTreeFactory semanticTreeFactory)
        {
            // These three filters are always applied; the filters added below only narrow the
            // result further.
            var intellisenseFilters = new List<IIntellisenseFilter>
            {
                filterFactory.CreateDeclarationKindFilter(new HashSet<DeclarationKind> { DeclarationKind.ObNamespace }),
                new DerivedFromFilter(semanticTreeFactory),
                new UserHiddenFilter(semanticTreeFactory)
            };

            // An empty set means that no specific FB subtype was requested, so no subtype filter
            // is added and all kinds are allowed.
            HashSet<string> allowedSubTypes = GetAllowedSubTypes(context.AllowedTypes);
            if (allowedSubTypes.Count > 0)
            {
                var blockSubTypeFilter =
                    filterFactory.CreateBlockSubTypeFilter(allowedSubTypes, semanticTreeFactory);
                intellisenseFilters.Add(blockSubTypeFilter);
            }
            if (context.IsProgramUnitContext(out var programUnit))
            {
                // With no reference block, UnitAccessibleFilter checks against the program unit
                // returned by IsProgramUnitContext. With a reference block, the factory's unit
                // block access filter uses that block and the target's accessibility service.
                var accessFilter = context.ReferenceBlock == null ? 
                    new UnitAccessibleFilter(semanticTreeFactory, programUnit, new UnitAccessCheck()) :
                    filterFactory.CreateUnitBlockAccessFilter(context.ReferenceBlock, CoreExtensionFacade.Instance.GetUnitService<ISplSwUnitAccessibilityCheck>(context.ControllerTarget.GetTarget()), semanticTreeFactory);
                intellisenseFilters.Add(accessFilter);
            }

            return intellisenseFilters;
        }

        /// <summary>
        /// Collects the names of FB-class pin types other than the generic one. For pin types FB,
        /// fb, MyFb and INT, the result is {"MyFb"}: the first two match "FB" ignoring case, and
        /// INT is not of class FB. Duplicate names are kept once because the result is a HashSet.
        /// </summary>
        private HashSet<string> GetAllowedSubTypes(IPinTypeCollection pinTypes)
        {
            var allowedSubTypes = new HashSet<string>();
            foreach (var allowedType in pinTypes)
            {
                if (allowedType.TypeClass == TypeClass.FB)
                {
                    // Enum ToString yields the member name "FB". The comparison ignores case under
                    // the invariant culture.
                    if (!allowedType.Name.Equals(TypeClass.FB.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        allowedSubTypes.Add(allowedType.Name);
                    }
                }
            }

            return allowedSubTypes;
        }
    }
}
