/*
 * Counts the blocks added to or removed from the make, in total and separately for OB, DB, FC and
 * FB. Every call changes NumberOfBlocks, while other block classes leave the per-class counts
 * alone. As a struct, each copy holds its own counts, so updates must go to the stored instance.
 */
namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection
{
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    /// <summary>
    /// Keeps track of statistics like how many blocks
    /// </summary>
    internal struct Statistics : IStatistics
    {
        public int NumberOfBlocks { get; private set; }

        public int NumberOfOBs { get; private set; }

        public int NumberOfFCs { get; private set; }

        public int NumberOfFBs { get; private set; }

        public int NumberOfDBs { get; private set; }

        /// <summary>
        /// For example, adding an OB and then an FC gives NumberOfOBs 1, NumberOfFCs 1 and
        /// NumberOfBlocks 2.
        /// </summary>
        internal void AddBlockToStatistics(BlockClass blockType)
        {
            switch (blockType)
            {
                case BlockClass.OB:
                    NumberOfOBs++;
                    break;
                case BlockClass.DB:
                    NumberOfDBs++;
                    break;
                case BlockClass.FC:
                    NumberOfFCs++;
                    break;
                case BlockClass.FB:
                    NumberOfFBs++;
                    break;
            }

            NumberOfBlocks++;
        }
        
        /// <summary>
        /// This mirrors AddBlockToStatistics without a lower bound, so each removal must use the
        /// class the block was added with, or the counts drift and can go negative.
        /// </summary>
        internal void RemoveBlockFromStatistics(BlockClass blockType)
        {
            switch (blockType)
            {
                case BlockClass.OB:
                    NumberOfOBs--;
                    break;
                case BlockClass.DB:
                    NumberOfDBs--;
                    break;
                case BlockClass.FC:
                    NumberOfFCs--;
                    break;
                case BlockClass.FB:
                    NumberOfFBs--;
                    break;
            }

            NumberOfBlocks--;
        }
    }
}
