namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Which blocks can be chosen for know-how protection (the protection button of a block's properties asks it).
    /// </summary>
    internal static class BlockSelection
    {
        /// <summary>
        /// Whether the block can be know-how protected: its type is one the protection knows (code and data blocks, as
        /// <see cref="KhpBlockUtilities.IsProtectableBlockType"/> decides).
        /// </summary>
        internal static bool IsBlockProtectable(IBlock block)
        {
            return block != null && KhpBlockUtilities.IsProtectableBlockType(block.CoreObject);
        }
    }
}
