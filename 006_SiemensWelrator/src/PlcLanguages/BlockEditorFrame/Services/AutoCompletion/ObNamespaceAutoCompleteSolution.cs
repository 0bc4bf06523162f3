using System;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    /// <summary>
    /// A solution for an organization block the intellisense provider found: shown and matched as its strategy
    /// gives it from the block's namespace and name, sorted by its fully qualified name.
    /// </summary>
    internal class ObNamespaceAutoCompleteSolution : AutoCompleteSolution<IDeclaration>
    {
        public ObNamespaceAutoCompleteSolution(IDeclaration declaration, IAutoCompleteSolutionStrategy solutionStrategy)
            : base(declaration, FinishingBehaviour.Adopt)
        {
            m_SolutionStrategy = solutionStrategy ?? throw new ArgumentNullException(nameof(solutionStrategy));
        }

        public override string Name => m_SolutionStrategy.GetDisplay(Namespace, DataObject.EntityName);

        public override string SortName => DataObject.FullyQualifiedName;

        protected override bool Matches(AutoCompletionInput input) => m_SolutionStrategy.Matches(input, Namespace, DataObject.EntityName);

        /// <summary>
        /// The block's namespace: its fully qualified name without the entity name; empty for a block in no namespace.
        /// </summary>
        private string Namespace
        {
            get
            {
                string fullyQualifiedName = DataObject.FullyQualifiedName ?? string.Empty;
                string entityName = DataObject.EntityName ?? string.Empty;
                return fullyQualifiedName.Length > entityName.Length && fullyQualifiedName.EndsWith("." + entityName, StringComparison.Ordinal)
                    ? fullyQualifiedName.Substring(0, fullyQualifiedName.Length - entityName.Length - 1)
                    : string.Empty;
            }
        }

        private readonly IAutoCompleteSolutionStrategy m_SolutionStrategy;
    }
}
