/*
 * Offers a block as an auto-completion entry by splitting it into namespace and entity name, then
 * handing both the shown name and the prefix test to an injected strategy. When the block has no
 * namespace entity, the plain block name serves as both entity name and full name, and the
 * namespace is empty. Sorting uses the fully qualified name rather than the displayed one.
 */
using System;
using System.Drawing;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal class BlockSolution : AutoCompleteSolution<IBlockAccess>
    { 
        public BlockSolution(IBlockAccess access, FinishingBehaviour behaviour, IAutoCompleteSolutionStrategy solutionStrategy)
            : base(access, behaviour)
        {
            // The strategy is required because Name and Matches call it on every access.
            m_SolutionStrategy = solutionStrategy ?? throw new ArgumentNullException(nameof(solutionStrategy));
        }

        public override string Comment => DataObject.Comment;

        public override Image Icon => DataObject.Icon;

        public override string Name => m_SolutionStrategy.GetDisplay(Namespace, EntityName);

        public override string SortName => FullyQualifiedName;

        public override string Info => DataObject.BlockType;

        public override string Extra => DataObject.AbsoluteAddress;

        protected override bool Matches(AutoCompletionInput input) => m_SolutionStrategy.Matches(input, Namespace, EntityName);

        protected string EntityName => DataObject.NamespaceEntity == null
            ? DataObject.Name
            : DataObject.NamespaceEntity.EntityName;

        /// <summary>
        /// This is empty rather than null so that strategies can call string methods on it, for
        /// example StartsWith in the namespace strategy.
        /// </summary>
        protected string Namespace => DataObject.NamespaceEntity == null
            ? string.Empty
            : DataObject.NamespaceEntity.Namespace;

        protected string FullyQualifiedName => DataObject.NamespaceEntity == null
            ? DataObject.Name
            : DataObject.NamespaceEntity.FullyQualifiedName;

        private readonly IAutoCompleteSolutionStrategy m_SolutionStrategy;
    }
}
