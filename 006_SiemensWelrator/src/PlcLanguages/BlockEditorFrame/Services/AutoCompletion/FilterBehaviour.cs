/*
 * Pairs a filter with a finishing behaviour as a read-only value and offers static entry points to
 * builders that produce one: ForFilter wraps an existing filter, and DataBlock starts a data block
 * criteria builder.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

    internal class FilterBehaviour : IFilterBehaviour
    {
        private readonly AutoCompletionFilter m_Filter;
        private readonly FinishingBehaviour m_Behaviour;

        public AutoCompletionFilter Filter
        {
            get { return this.m_Filter; }
        }

        public FinishingBehaviour Behaviour
        {
            get { return this.m_Behaviour; }
        }

        public FilterBehaviour(AutoCompletionFilter filter, FinishingBehaviour behaviour)
        {
            this.m_Filter = filter;
            this.m_Behaviour = behaviour;
        }

        public static IFilterBehaviourBuilder ForFilter(AutoCompletionFilter filter)
        {
            return new SimpleFilterBehaviourBuilder(filter);
        }

        /// <summary>
        /// The default type Unknown leaves the data block type unrestricted until other criteria
        /// are added.
        /// </summary>
        public static IDataBlockFilterBehaviourBuilder DataBlock(Welrator.Lang.BlockHandling.DOLExternal.DatablockType type = Lang.BlockHandling.DOLExternal.DatablockType.Unknown)
        {
            return new DataBlockFilterBehaviourBuilder(type);
        }
    }
}
