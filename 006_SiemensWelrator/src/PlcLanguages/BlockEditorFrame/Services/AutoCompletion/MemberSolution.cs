/*
 * Offers a member by its name alone, matching when the name starts with the last typed identifier,
 * ignoring case.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    /// <summary>
    /// A solution for a member of an interface known by its name alone.
    /// </summary>
    internal class MemberSolution : AutoCompleteSolution<string>
    {
        /// <summary>
        /// A null name throws before the base constructor runs.
        /// </summary>
        public MemberSolution(string memberName, FinishingBehaviour behaviour)
            : base(memberName ?? throw new ArgumentNullException(nameof(memberName)), behaviour)
        {
        }

        public override string Name => DataObject;

        public override SortPosition SortPosition => SortPosition.Earlier;

        protected override bool Matches(AutoCompletionInput input)
        {
            // Invalid symbolic input matches nothing.
            if (!input.Symbolic.IsValid)
            {
                return false;
            }
            var lastToken = input.Symbolic.Parts.Last;
            // Only the last part counts: if it is "sp", the member "Speed" matches whatever came
            // before; an empty identifier matches every name.
            return Name.StartsWith(lastToken.Identifier, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
