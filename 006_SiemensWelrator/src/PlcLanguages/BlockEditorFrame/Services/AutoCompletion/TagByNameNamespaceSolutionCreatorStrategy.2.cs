namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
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
    }
}
