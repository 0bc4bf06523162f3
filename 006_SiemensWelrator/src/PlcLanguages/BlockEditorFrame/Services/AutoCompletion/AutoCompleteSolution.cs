/*
 * Provides the generic base for auto-completion entries that each wrap one data object of type
 * TData and expose it through the base solution's display properties. The wrapped object is fixed
 * at construction, and derived classes read it through DataObject. The column adapters defer every
 * property read until the column asks for it. String matching parses the raw input once and hands
 * the parsed form to a virtual overload that derived classes override.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using System.Drawing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal abstract class AutoCompleteSolution<TData> : AutoCompleteSolutionBase
    {
        protected TData DataObject
        {
            get
            {
                return m_Data;
            }
        }

        protected AutoCompleteSolution(TData data, FinishingBehaviour behaviour) : base(behaviour)
        {
            m_Data = data;
        }

        /// <summary>The time of change of the block or tag the entry offers.</summary>
        public override System.DateTime ModificationTime =>
            DataObject is IBlockAccess block ? block.ModificationTime
            : DataObject is ITagAccess tag ? tag.ModificationTime
            : base.ModificationTime;

        protected override void AddPropertyAdapters(BlockEditorSolutionPropertyContainer container)
        {
            // Each adapter takes a lambda, so Icon, Name and the other overrides are evaluated
            // when the column value is read, not here.
            container.Add(new LazyBlockEditorSolutionPropertyAdapter<Image>(IconColumn, () => Icon));

            container.Add(new LazyBlockEditorSolutionPropertyAdapter<string>(NameColumn, () => Name));

            container.Add(new LazyBlockEditorSolutionPropertyAdapter<string>(InfoColumn, () => Info));

            container.Add(new LazyBlockEditorSolutionPropertyAdapter<string>(ExtraColumn, () => Extra));

            container.Add(new LazyBlockEditorSolutionPropertyAdapter<string>(CommentColumn, () => Comment));
        }

        public override bool Matches(string input)
        {
            var ac = AutoCompletionInput.Parse(input);
            return Matches(ac);
        }

        protected virtual bool Matches(AutoCompletionInput input)
        {
            // The default is no match, so a subclass that overrides neither Matches overload
            // matches no input.
            return false;
        }

        private readonly TData m_Data;
    }
}
