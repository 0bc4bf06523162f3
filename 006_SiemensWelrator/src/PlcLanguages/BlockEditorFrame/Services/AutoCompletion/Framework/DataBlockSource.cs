/*
 * Supplies data blocks to auto-completion through the "Blocks" relation, with the browsed
 * collection wrapped in a DataBlockCollection of IDataBlock.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    /// <summary>
    /// The data blocks auto-completion offers: the blocks below the root, as data blocks.
    /// </summary>
    internal class DataBlockSource : BrowsableDataSource<IDataBlock>
    {
        /// <summary>
        /// Roots the source at a controller target.
        /// </summary>
        public DataBlockSource(ICoreObject controllerTarget)
            : base(controllerTarget)
        {
        }

        /// <summary>
        /// Roots the source at an ISplSwUnit instead of a whole controller target.
        /// </summary>
        public DataBlockSource(ISplSwUnit splUnit)
            : base(splUnit)
        {
        }

        /// <summary>
        /// The same relation as CodeBlockSource; a new array on each read.
        /// </summary>
        protected override string[] RelationNames => new[] { "Blocks" };

        protected override IDataCollection<IDataBlock> GetCollection(IBrowsableCollection collection)
        {
            // This wrapper is the only difference from the code block source.
            return new DataBlockCollection(collection);
        }
    }
}
