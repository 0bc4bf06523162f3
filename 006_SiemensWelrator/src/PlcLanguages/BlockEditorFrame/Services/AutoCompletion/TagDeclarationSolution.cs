using System;
using Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    /// <summary>
    /// A solution for a declaration the intellisense provider found (a tag, constant or block): shown by its name as
    /// seen from the caller's namespace, or, without a namespace, as its quoted name; sorted by its fully qualified name.
    /// </summary>
    internal class TagDeclarationSolution : AutoCompleteSolution<IDeclaration>
    {
        public TagDeclarationSolution(string contextNamespace, IDeclaration declaration, IDisplayStringProvider displayStringProvider)
            : this(declaration, new NamespacesAutoCompleteSolutionStrategy(contextNamespace, displayStringProvider))
        {
        }

        public TagDeclarationSolution(IDeclaration declaration)
            : this(declaration, new LegacyAutoCompleteSolutionStrategy())
        {
        }

        private TagDeclarationSolution(IDeclaration declaration, IAutoCompleteSolutionStrategy solutionStrategy)
            : base(declaration, FinishingBehaviour.Adopt)
        {
            m_SolutionStrategy = solutionStrategy;
        }

        public override string Name => m_SolutionStrategy.GetDisplay(Namespace, DataObject.EntityName);

        public override string SortName => DataObject.FullyQualifiedName;

        protected override bool Matches(AutoCompletionInput input) => m_SolutionStrategy.Matches(input, Namespace, DataObject.EntityName);

        /// <summary>
        /// The namespace the declaration stands in: its fully qualified name without the entity name
        /// (e.g. "Motors" for "Motors.Speed"); empty for a declaration in no namespace.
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
