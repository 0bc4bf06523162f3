using Siemens.Welrator.Lang.Model.Idents;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions
{
    /// <summary>
    /// What the kind of a block (its type and number) gives the make: the key the block is told apart by.
    /// </summary>
    public class BlockKindExtensionFacade
    {
        /// <summary>
        /// One shared instance serves every caller.
        /// </summary>
        public static readonly BlockKindExtensionFacade Instance = new BlockKindExtensionFacade();

        private BlockKindExtensionFacade() { }

        /// <summary>
        /// The key of a block: its type in the high 16 bits and its number in the low 16, as the parallel make's
        /// duplicate resolver keys the blocks; the same number with another type is another key.
        /// </summary>
        public int GetKey(BlockType blockType, int number)
        {
            return (int)blockType << 16 | (number & 0xffff);
        }
    }
}
