namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    using System.Linq;
    using Siemens.Automation.DomainServices;
    using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
    using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

    internal partial class TagByNameNamespaceSolutionCreatorStrategy
    {
        /// <summary>
        /// One entry of the tag list: the tag behind the declaration, shown through the solution strategy and
        /// finished as DetermineFinishingBehaviour decides. A declaration whose tag cannot be resolved gives no entry.
        /// </summary>
        private ISolution CreateTagSolution(AutoCompletionOptions context, ISemanticTreeFactory semanticTreeFactory, IDeclaration declaration, IAutoCompleteSolutionStrategy solutionStrategy)
        {
            var dataProvider = semanticTreeFactory.GetDeclarationDataProvider(declaration.DeclarationDataProviderId);
            var tag = dataProvider?.GetService<IBusinessLogicResolver>()?.GetBusinessLogic<IBLTag>(declaration);
            if (tag == null)
            {
                return null;
            }

            return new TagByNameSolution(new TagAccess(tag, context.GetIcon), solutionStrategy, this.DetermineFinishingBehaviour(context, tag));
        }

        /// <summary>
        /// The list for a complete structured tag prefix such as "Motor.": the members of that tag, as the interface
        /// contributor's member filter lists the members of a structure the navigator reached; null when the input
        /// does not lead to the tag or it has no member to offer.
        /// </summary>
        private ISolutionCollection CreateReferenceSolutionCollection(AutoCompletionOptions context, AutoCompletionInput input, IBLTag accessedTag, IAutoCompleteSolutionStrategy solutionStrategy)
        {
            IInterfaceNavigator navigator = new AutoCompletionInterfaceNavigator(context.ControllerTarget, context.ReferenceBlock, context.NamespaceOfStartingScope());
            if (navigator.Navigate(InputScope.None, input.Symbolic) != NavigatorScope.StructuredTag)
            {
                return null;
            }

            IInterfaceFilter memberFilter = new MemberFilter();
            var solutions = memberFilter.Filter(input, navigator, context).ToList();
            return solutions.Count == 0 ? null : SolutionCollection.FromSolutions(solutions);
        }
    }
}
