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

        /// <summary>
        /// The list for a complete structured tag prefix such as "Motor.": the tag itself as a structural reference,
        /// inserted under its display name, where the allowed types let a structure of a user data type stand as a
        /// whole (the rule of a UDT data block); null else. Its members are listed by the interface contributor.
        /// </summary>
        private ISolutionCollection CreateReferenceSolutionCollection(AutoCompletionOptions context, AutoCompletionInput input, IBLTag accessedTag, IAutoCompleteSolutionStrategy solutionStrategy)
        {
            if (!DataBlockSolutionCreatorStrategyCommon.IsStructuralReference(context.AllowedTypes, Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.DB_UDT))
            {
                return null;
            }

            return SolutionCollection.FromSolutions(new StructuralReferenceSolution<IBLTag>(accessedTag, solutionStrategy.GetDisplay(string.Empty, accessedTag.Name)));
        }
    }
}
