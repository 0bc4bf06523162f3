/*
 * Offers a named value type as an auto-completion entry sorted at the Earliest position. Its
 * display name comes from the injected strategy with double quotes removed. Info tells system
 * types from other types, and Extra names the underlying type. Matching tests the last typed
 * identifier as a case-insensitive prefix of that unquoted name.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal class MatchingNamedValueTypeSolution : AutoCompleteSolution<INamedValueTypeAccess>
    { 
        public MatchingNamedValueTypeSolution(INamedValueTypeAccess namedValueTypeAccess, IAutoCompleteSolutionStrategy solutionStrategy, bool isSystemType = false, FinishingBehaviour behaviour = FinishingBehaviour.Adopt)
            : base(namedValueTypeAccess, behaviour)
        {
            m_SolutionStrategy = solutionStrategy ?? throw new ArgumentNullException(nameof(solutionStrategy));
            m_IsSystemType = isSystemType;
        }

        /// <summary>
        /// Matches compares against this processed name, so whatever GetDisplay adds also affects
        /// filtering.
        /// </summary>
        public override string Name => m_SolutionStrategy.GetDisplay(DataObject.Namespace, DataObject.Name).RemoveDoubleQuotes();

        public override string Info => m_IsSystemType ? "SNVT" : "NVT";

        public override string Extra => DataObject.Type.Value.Name;

        public override string Comment => DataObject.Comment;

        public override SortPosition SortPosition => SortPosition.Earliest;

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
