using System;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    /// <summary>
    /// A solution for a plain access (e.g. a data block): shown under one text, inserted as another and matched
    /// against a third. It keeps the part the access adds to a complex access, its icon type and the resource ids of
    /// its members, for going inside it.
    /// </summary>
    internal class SimpleAccessSolution : AutoCompleteSolution<ISolutionCreatorStrategy>
    {
        public SimpleAccessSolution(ISolutionCreatorStrategy creatorStrategy, string displayText, string insertText, string matchText,
                                    string complexAccessPartName, FinishingBehaviour behaviour, string iconTypeName,
                                    IResourceIdHelperFactory resourceIdHelperFactory)
            : base(creatorStrategy, behaviour)
        {
            m_DisplayText = displayText ?? throw new ArgumentNullException(nameof(displayText));
            m_InsertText = insertText ?? throw new ArgumentNullException(nameof(insertText));
            m_MatchText = matchText ?? throw new ArgumentNullException(nameof(matchText));
            ComplexAccessPartName = complexAccessPartName;
            IconTypeName = iconTypeName;
            ResourceIdHelperFactory = resourceIdHelperFactory;
        }

        /// <summary>The strategy that created this solution.</summary>
        public ISolutionCreatorStrategy CreatorStrategy => DataObject;

        /// <summary>The name this access adds to a complex access.</summary>
        public string ComplexAccessPartName { get; }

        /// <summary>The type name of the access's icon.</summary>
        public string IconTypeName { get; }

        /// <summary>The factory of the resource ids of the access's members.</summary>
        public IResourceIdHelperFactory ResourceIdHelperFactory { get; }

        public override string Name => m_DisplayText;

        public override string SortName => m_MatchText;

        public override string Value => Behaviour.HasFlag(FinishingBehaviour.GoInside) ? m_InsertText + "." : m_InsertText;

        protected override bool Matches(AutoCompletionInput input)
        {
            if (!input.Symbolic.IsValid)
            {
                return false;
            }
            return m_MatchText.StartsWith(input.Symbolic.Text, StringComparison.InvariantCultureIgnoreCase);
        }

        private readonly string m_DisplayText;
        private readonly string m_InsertText;
        private readonly string m_MatchText;
    }
}
