/*
 * Offers a named value as an auto-completion entry. It is shown by name with its data type and raw
 * value, and inserted as the value type name, a '#', and the value name. Matching tests the last
 * typed identifier as a case-insensitive prefix of the name.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal class NamedValueSolution : AutoCompleteSolution<INamedValueAccess>
    { 
        public NamedValueSolution(INamedValueAccess namedValueAccess, IAutoCompleteSolutionStrategy solutionStrategy, FinishingBehaviour behaviour = FinishingBehaviour.Adopt)
            : base(namedValueAccess, behaviour)
        {
            m_SolutionStrategy = solutionStrategy ?? throw new ArgumentNullException(nameof(solutionStrategy));
        }

        public override string Name => DataObject.Name;

        public override string Info => DataObject.Value.DataType.ToString();

        public override string Extra => DataObject.Value.RawString;

        /// <summary>
        /// For example, a type whose text is "Colors" and a name "Red" give "Colors#Red".
        /// </summary>
        public override string Value => DataObject.NamedValueType + "#" + Name;

        public override string Comment => DataObject.Comment;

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
    }
}
