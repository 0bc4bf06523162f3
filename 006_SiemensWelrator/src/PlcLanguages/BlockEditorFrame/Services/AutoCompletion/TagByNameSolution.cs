/*
 * Offers a tag by name. The injected strategy decides the shown name and is always given an empty
 * namespace, while sorting and matching use the raw tag name. Info, Extra and Comment show the
 * tag's data type, absolute address and comment.
 */
using System;
using System.Drawing;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal class TagByNameSolution : AutoCompleteSolution<ITagAccess>
    {
        public string SimpleName
        {
            get
            {
                return DataObject.Name;
            }
        }

        public TagByNameSolution(ITagAccess tag, IAutoCompleteSolutionStrategy solutionStrategy, FinishingBehaviour behaviour = FinishingBehaviour.Adopt) 
            : base(tag, behaviour)
        {
            m_SolutionStrategy = solutionStrategy ?? throw new ArgumentNullException(nameof(solutionStrategy));
        }

        public override Image Icon
        {
            get
            {
                return DataObject.Icon;
            }
        }

        public override string Name
        {
            get
            {
                // With the legacy strategy, the result is the name in double quotes, so Start
                // becomes "Start". The namespaces strategy passes the empty namespace on to its
                // provider.
                return m_SolutionStrategy.GetDisplay(string.Empty, this.DataObject.Name);
            }
        }

        public override string SortName
        {
            get
            {
                return SimpleName;
            }
        }

        public override string Info { get { return DataObject.DataType; } }

        public override string Extra { get { return DataObject.AbsoluteAddress; } }

        public override string Comment { get { return DataObject.Comment; } }

        protected override bool Matches(AutoCompletionInput input)
        {
            if (!input.Symbolic.IsValid)
                return false;

            // Only the last symbolic part is compared, ignoring case, against the raw, unquoted
            // tag name.
            var lastToken = input.Symbolic.Parts.Last;
            return SimpleName.StartsWith(lastToken.Identifier, StringComparison.InvariantCultureIgnoreCase);
        }

        private readonly IAutoCompleteSolutionStrategy m_SolutionStrategy;
    }
}
