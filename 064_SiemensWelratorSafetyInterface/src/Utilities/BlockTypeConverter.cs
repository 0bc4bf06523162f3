/*
 * Maps a BlockClass to an ExtendedBlockType: FB, FC, OB and DB keep their class, and the data
 * block technology is Undef in every case.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Interface.Utilities
{
    public static class BlockTypeConverter
    {
        public static ExtendedBlockType ConvertBlockType(BlockClass blockType)
        {
            switch (blockType)
            {
                case BlockClass.FB:
                case BlockClass.FC:
                case BlockClass.OB:
                case BlockClass.DB:
                    return new ExtendedBlockType(blockType, DataBlockTechnology.Undef);
                // Any class outside those four, for example BlockClass.None itself, returns None
                // rather than throwing.
                default:
                    return new ExtendedBlockType(BlockClass.None, DataBlockTechnology.Undef);
            }
        }
    }
}
