/*
 * Supplies code blocks to auto-completion by naming the "Blocks" relation for the base data source
 * and wrapping the browsed collection it gets in a BlockCollection of IBlock.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    /// <summary>
    /// The code blocks auto-completion offers: the blocks below the root, as business-logic blocks.
    /// </summary>
    internal class CodeBlockSource : BrowsableDataSource<IBlock>
    {
        /// <summary>
        /// Roots the source at a controller target.
        /// </summary>
        public CodeBlockSource(ICoreObject controllerTarget)
            : base(controllerTarget)
        {
        }

        /// <summary>
        /// Roots the source at an ISplSwUnit instead of a whole controller target.
        /// </summary>
        public CodeBlockSource(ISplSwUnit splUnit)
            : base(splUnit)
        {
        }

        /// <summary>
        /// A new array is built on each read, so a caller that changes one cannot alter later
        /// reads.
        /// </summary>
        protected override string[] RelationNames => new[] { "Blocks" };

        protected override IDataCollection<IBlock> GetCollection(IBrowsableCollection collection)
        {
            // DataBlockSource browses the same relation; only the wrapper built here differs.
            return new BlockCollection(collection);
        }
    }
}
