/*
 * Offers a named value type as an auto-completion entry at the Normal sort position, built
 * otherwise like the matching variant. Its name comes from the strategy with double quotes
 * removed, Info tells system types from other types, and Extra names the underlying type.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal class NamedValueTypeSolution : AutoCompleteSolution<INamedValueTypeAccess>
    { 
        public NamedValueTypeSolution(INamedValueTypeAccess namedValueTypeAccess, IAutoCompleteSolutionStrategy solutionStrategy, bool isSystemType = false, FinishingBehaviour behaviour = FinishingBehaviour.Adopt)
            : base(namedValueTypeAccess, behaviour)
        {
            m_SolutionStrategy = solutionStrategy ?? throw new ArgumentNullException(nameof(solutionStrategy));
            m_IsSystemType = isSystemType;
        }

        public override string Name => m_SolutionStrategy.GetDisplay(DataObject.Namespace, DataObject.Name).RemoveDoubleQuotes();

        /// <summary>
        /// Only the isSystemType constructor flag chooses between the two labels, and it defaults
        /// to false.
        /// </summary>
        public override string Info => m_IsSystemType ? "SNVT" : "NVT";

        public override string Extra => DataObject.Type.Value.Name;

        public override string Comment => DataObject.Comment;

        public override SortPosition SortPosition => SortPosition.Normal;

        /// <summary>
        /// Invalid symbolic input never matches. Otherwise, the last typed identifier must start
        /// the unquoted name, ignoring case.
        /// </summary>
        protected override bool Matches(AutoCompletionInput input)
        {
            if (!input.Symbolic.IsValid)
            {
                return false;
            }
            var lastToken = input.Symbolic.Parts.Last;
            return Name.StartsWith(lastToken.Identifier, StringComparison.InvariantCultureIgnoreCase);
        }

        private readonly IAutoCompleteSolutionStrategy m_SolutionStrategy;
        private readonly bool m_IsSystemType;
    }
}
