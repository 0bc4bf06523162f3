/*
 * Builds the autocompletion list for data block input, either as data block names or as the single
 * data block that a complete prefix resolves to. CreateSolutionCollection first runs the typed
 * symbolic input through an interface navigator, and the result decides the branch. A data block
 * reached through a parent gets no list. Input at level 1, input with a non-empty last part, or
 * input that resolves to no data block gets a list of matching names. Any other input gets the
 * resolved block as one structural reference. The name list queries the intellisense provider with
 * named filters and gives each hit a finishing behaviour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossReferences;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.CrossReferences;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.HitListModel;
using Siemens.Welrator.Lang.Platform.DOLInternal.EntityRelationship;
using Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DataBlock;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Types;
using Siemens.Welrator.Lang.Platform.DOLInternal.SemanticServices;
using Siemens.Welrator.Lang.EditorIntegration.DOLInternal.EditorIntegration;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal.SplSwSourceGeneration;
using Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    /// <summary>
    /// Contains the algorithm for creating a datablock solution collection given the block context and passed autocompletion input.
    /// </summary>
    internal partial class DataBlockNamespaceSolutionCreatorStrategy : ISolutionCreatorStrategy
    {
        /// <summary>
        /// Creates the <see cref="ISolutionCollection"/>.
        /// </summary>
        public ISolutionCollection CreateSolutionCollection(AutoCompletionOptions context, AutoCompletionInput input)
        {
            // Both arguments are checked before any service is loaded or any navigation is done.
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            // The semantic tree is built once here and handed to the name list, so the
            // intellisense query and the per-declaration resource id factories work on the same
            // tree.
            var semanticTreeFactory = context.ControllerTarget.DlcLocater().LoadDlc<ISemanticTreeFactory>("Lang.Symbols.SemanticModel.SemanticTreeFactory");
            var semanticTree = semanticTreeFactory.CreateSemanticTree(context.GetSplSwTarget(), false);

            IRestrictedSymbolsProviderFactory symbolsProviderFactory = context.ControllerTarget.DlcLocater().LoadDlc<IRestrictedSymbolsProviderFactory>("Lang.Platform.LanguageSupport.RestrictedSymbolsProviderFactory");
            IDisplayStringProviderFactory displayStringProviderFactory = context.ControllerTarget.DlcLocater().LoadDlc<IDisplayStringProviderFactory>("Lang.Platform.DisplayStringProvider.DisplayStringProviderFactory");
            // This provider shows original names with the conversion suffix attached, and only the
            // reference branch uses it, through the namespace strategy.
            IDisplayStringProvider displayStringProvider = displayStringProviderFactory.CreateDisplayStringProvider(
                DisplayStringStrategies.OriginalName | DisplayStringStrategies.AttachConversionSuffixToName,
                symbolsProviderFactory.CreateInstance());
            // A null starting namespace becomes an empty string, so the strategy always receives a
            // string.
            var namespaceAutoCompleteSolutionStrategy = new NamespacesAutoCompleteSolutionStrategy(context.NamespaceOfStartingScope() ?? string.Empty, displayStringProvider);
            var navigatorResult = GetAccessedDb(context, input);
            var dataBlock = navigatorResult.dataBlock;

            // The parent check comes first, so a data block reached through a parent returns null
            // even when the later conditions hold. For example, input above level 1 whose last
            // part is empty and which resolves to a parentless data block reaches the reference
            // branch, while the same input with a non-empty last part lists names.
            if (navigatorResult.hasParent)
            {
                // filtered out
                return null;
            }
            else if (input.Symbolic.Level == 1 || !input.Symbolic.Parts.Last.IsEmpty || dataBlock == null)
            {
                return this.CreateDataBlockSolutionCollection(context, input, semanticTreeFactory, semanticTree);
            }
            else
            {
                return this.CreateReferenceSolutionCollection(context, input, dataBlock, namespaceAutoCompleteSolutionStrategy);
            }
        }

        /// <summary>
        /// Returns the data block only when navigation ends in DataBlock scope, and it flags
        /// whether the navigator has a parent. The cast relies on the navigator's reference being
        /// an IDataBlock whenever that scope is reported.
        /// </summary>
        private (IDataBlock dataBlock, bool hasParent) GetAccessedDb(AutoCompletionOptions context, AutoCompletionInput input)
        {
            IInterfaceNavigator navigator = new AutoCompletionInterfaceNavigator(
                    context.ControllerTarget,
                    context.ReferenceBlock,
                    context.NamespaceOfStartingScope());
            var navResult = navigator.Navigate(InputScope.None, input.Symbolic);
            if (navResult != NavigatorScope.DataBlock)
            {
                // Any other scope yields (null, false), which sends the caller to the name list
                // because the data block is null.
                return (null, false);
            }
            return ((IDataBlock)navigator.Reference, navigator.Parent != null);
        }

        /// <summary>
        /// Creates a <see cref="ISolutionCollection"/> for datablocks.
        /// </summary>
        private ISolutionCollection CreateDataBlockSolutionCollection(AutoCompletionOptions context, AutoCompletionInput input, ISemanticTreeFactory semanticTreeFactory, ISemanticTree semanticTree)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            // An array access in any part of the input suppresses the whole list.
            if (input.Symbolic.Parts.Any(part => part.IsArrayAccess))
            {
                return null;
            }

            // The list is built only when at least one allowed type exists or the search scope
            // includes data blocks.
            if (context.AllowedTypes.Count == 0 && !context.Scope.HasFlag(SearchKind.DataBlock))
            {
                return null;
            }

            IIntellisenseServiceProvider intellisenseServiceProvider = context.ControllerTarget.DlcLocater().LoadDlc<IIntellisenseServiceProvider>("Lang.Platform.IntellisenseProvider.IntellisenseServiceProvider");
            IIntellisenseProvider intellisenseProvider = intellisenseServiceProvider.GetIntellisenseProvider();
            // The lambda below reads the data block filter back by DataBlockFilter.FilterName, so
            // that name has to match the key under which GetIntellisenseFilters stores it.
            var filters = this.GetIntellisenseFilters(intellisenseServiceProvider, context, semanticTreeFactory);

            // In MatchingOnly mode the typed text narrows the hits. Otherwise the empty string
            // asks for every declaration that passes the filters. Hits are sorted by fully
            // qualified name.
            IList<IDeclaration> declarations = intellisenseProvider.GetHits(
                    context.NamespaceOfStartingScope(),
                    context.ListMode == AutoCompletionListMode.MatchingOnly ? input.Text : string.Empty,
                    semanticTree,
                    filters.Values.ToList())
                .OrderBy(declaration => declaration.FullyQualifiedName)
                .ToList();

            // No hits gives null rather than an empty collection, the same result as the early
            // exits above.
            if (declarations.Count == 0)
            {
                return null;
            }

            // A second display string provider with the same flags is built here, because this
            // method does not receive the one created in CreateSolutionCollection.
            IRestrictedSymbolsProviderFactory symbolsProviderFactory = context.ControllerTarget.DlcLocater().LoadDlc<IRestrictedSymbolsProviderFactory>("Lang.Platform.LanguageSupport.RestrictedSymbolsProviderFactory");
            IDisplayStringProviderFactory displayStringProviderFactory = context.ControllerTarget.DlcLocater().LoadDlc<IDisplayStringProviderFactory>("Lang.Platform.DisplayStringProvider.DisplayStringProviderFactory");
            IDisplayStringProvider displayStringProvider = displayStringProviderFactory.CreateDisplayStringProvider(
                DisplayStringStrategies.OriginalName | DisplayStringStrategies.AttachConversionSuffixToName,
                symbolsProviderFactory.CreateInstance());

            // The symbolic identifier is formed relative to this namespace. A null namespace is
            // treated as empty.
            var contextNamespace = context.NamespaceOfStartingScope() ?? string.Empty;

            return SolutionCollection.FromDeclarationCollection(
                declarations,
                declaration =>
                {
                    // The DeclarationKind filter limits hits to IDataBlock, and any other
                    // declaration throws instead of being skipped.
                    if (!(declaration is IDataBlock))
                    {
                        throw new InvalidOperationException(
                            "Declarations returned from the intellisense provider should not contain anything else than a IDataBlock.");
                    }

                    var name = Siemens.Welrator.PlcLanguages.Utilities.ITypedObjectItemExtensions.GetSymbolicIdentifier(
                        declaration,
                        contextNamespace,
                        displayStringProvider);
                    var complexAccessPartName = declaration.Name;

                    var dataBlock = declaration as IDataBlock;

                    // The behaviour provider's filter has to be a DataBlockFilter. Otherwise the
                    // cast passes null, and DetermineFinishingBehaviour dereferences that filter
                    // for every block type except DB_STRUCT.
                    FinishingBehaviour finishingBehaviour = this.DetermineFinishingBehaviour(context, dataBlock, filters[DataBlockFilter.FilterName] as DataBlockFilter);

                    // Each declaration gets its own sub resource id factory, built from the same
                    // semantic tree factory.
                    IResourceIdHelperFactory subRessourceIdFactory = context.ResourceIdHelperFactory.GetSubRessourceIdFactory(
                        context.ControllerTarget, declaration, semanticTreeFactory);
                    // The symbolic name fills the display, insert and match texts, while the plain
                    // declaration name is used as the complex access part. The icon's type name is the
                    // block's core subtype, the type name the icon service knows the block's icon by.
                    return new SimpleAccessSolution(this, name, name, name, complexAccessPartName, finishingBehaviour, dataBlock.Subtype, subRessourceIdFactory);
                });
        }

        /// <summary>
        /// Internal helper method for collecting the intellisense filters to be used during value auto complete.
        /// </summary>
        private IDictionary<string, IIntellisenseFilter> GetIntellisenseFilters(IIntellisenseServiceProvider intellisenseServiceProvider, AutoCompletionOptions context, ISemanticTreeFactory semanticTreeFactory)
        {
            // Filters are stored under the keys "DeclarationKind", "DataBlock" and, for program
            // units only, "UnitAccess". Dictionary.Add throws on a duplicate key, and each key is
            // added at most once.
            var factory = intellisenseServiceProvider.GetIntellisenseFilterFactory();
            var resultFilters = new Dictionary<string, IIntellisenseFilter>();

            var declarationKindFilter = factory.CreateDeclarationKindFilter(new HashSet<DeclarationKind>() { DeclarationKind.IDataBlock });
            resultFilters.Add("DeclarationKind", declarationKindFilter);

            // The data block filter receives the allowed types and whether the search scope
            // includes data blocks, the same two inputs that gate the list in
            // CreateDataBlockSolutionCollection.
            var datablockFilter = context.BehaviourProvider.CreateDataBlockFilter(context.AllowedTypes, semanticTreeFactory, context.Scope.HasFlag(SearchKind.DataBlock));
            resultFilters.Add("DataBlock", datablockFilter);

            ISplSwUnitAccessibilityCheck accessibilityCheck = CoreExtensionFacade.Instance.GetUnitService<ISplSwUnitAccessibilityCheck>(context.ControllerTarget);

            // The unit access filter is added only when the options describe a program unit
            // context.
            if (context.IsProgramUnitContext(out ISplSwUnit splSwUnit))
            {
                IIntellisenseFilter filter;

                if (context.ReferenceBlock == null)
                {
                    // In case of a unit which still is in development (unsaved and not block references) use the accessible nodes as filter.
                    filter = new UnitAccessibleFilter(semanticTreeFactory, splSwUnit, new UnitAccessCheck());
                }
                else
                {
                    // With a reference block, access is checked through the block, using the unit
                    // accessibility service of the target returned by GetTarget().
                    filter = factory.CreateUnitBlockAccessFilter(context.ReferenceBlock, CoreExtensionFacade.Instance.GetUnitService<ISplSwUnitAccessibilityCheck>(context.ControllerTarget.GetTarget()), semanticTreeFactory);
                }

                resultFilters.Add("UnitAccess", filter);
            }

            return resultFilters;
        }

        /// <summary>
        /// Determines which ending behaviour to adopt for the given solution.
        /// </summary>
        private FinishingBehaviour DetermineFinishingBehaviour(AutoCompletionOptions context, IDataBlock dataBlock, DataBlockFilter filter)
        {
            // The behaviour starts as None and is promoted in two passes.
            var finishingBehaviour = FinishingBehaviour.None;
            var type = dataBlock.DatablockType.Type;

            // STRUCT must be handled specially.
            if (type == DatablockType.DB_STRUCT)
            {
                finishingBehaviour = FinishingBehaviour.GoInside;
            }
            else if (filter.RequiresGoInside(type))
            {
                // For types other than DB_STRUCT, the data block filter decides whether completion
                // steps inside the block.
                finishingBehaviour = FinishingBehaviour.GoInside;
            }

            // Always force adopt if only datablocks are allowed.
            if ((context.OmitStructure && finishingBehaviour != FinishingBehaviour.None) || finishingBehaviour == FinishingBehaviour.None)
            {
                finishingBehaviour = FinishingBehaviour.Adopt;
            }

            // Net effect: GoInside survives only when OmitStructure is false, and every other path
            // ends in Adopt, so None is never returned. For example, DB_STRUCT gives GoInside, or
            // Adopt when OmitStructure is set.
            return finishingBehaviour;
        }

        /// <summary>
        /// Creates the list for a complete datablock prefix such as "Db.": the datablock itself as a structural
        /// reference, inserted under its display name, where the allowed types let it stand as a whole; null else.
        /// Its members are listed by the interface contributor.
        /// </summary>
        private ISolutionCollection CreateReferenceSolutionCollection(AutoCompletionOptions context, AutoCompletionInput input, IDataBlock dataBlock, IAutoCompleteSolutionStrategy solutionStrategy)
        {
            // The block is offered as a whole only when its kind is compatible with the allowed
            // types. Otherwise null leaves the list empty for this strategy.
            if (!DataBlockSolutionCreatorStrategyCommon.IsStructuralReference(context.AllowedTypes, dataBlock.DatablockType.Type))
            {
                return null;
            }

            var namespaceEntity = dataBlock.GetService<Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces.INamespaceEntity>();
            // The display text is built from the block's namespace and entity name by the
            // strategy, which was created with the starting scope's namespace.
            string value = solutionStrategy.GetDisplay(namespaceEntity.Namespace, namespaceEntity.EntityName);
            // The collection holds exactly one solution, the resolved data block.
            return SolutionCollection.FromSolutions(new StructuralReferenceSolution<IDataBlock>(dataBlock, value));
        }
    }
}
