using Siemens.Welrator.Lang.Model.Idents;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The block types a data block of a given kind is "of" (its OfType), as the data block import sets them.
    /// </summary>
    internal static class IdentSet
    {
        public const BlockType BlockSystemDataType = BlockType.SDT;
        public const BlockType BlockFunctionBlock = BlockType.FB;
        public const BlockType BlockProgramSystemBlock = BlockType.SFB;
        // A technology data block is of a function block type.
        public const BlockType BlockControllerSystemDragging = BlockType.FBT;
        public const BlockType BlockUserDataType = BlockType.UDT;
    }
}
