/*
 * Maps between the language's BlockClass and the online access OamBlockType in both directions,
 * with Array corresponding to DataArray. The forward mapping sends six named classes to their
 * counterparts and every other value, Nil included, to FunctionBlock. The reverse mapping handles
 * seven values and returns Nil for anything else. A round trip is therefore not lossless: Nil
 * becomes FunctionBlock and comes back as FunctionBlock.
 */
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Tia.OnlineService
{
    internal static class OnlineUtilities
    {
        /// <summary>
        /// Converts a <see cref="BlockClass"/> to a <see cref="OamBlockType"/>.
        /// </summary>
        public static OamBlockType ConvertToOamBlockType(BlockClass blockType)
        {
            if (blockType == BlockClass.Organization)
                return OamBlockType.Organization;
            if (blockType == BlockClass.Function)
                return OamBlockType.Function;
            if (blockType == BlockClass.Variable)
                return OamBlockType.Variable;
            if (blockType == BlockClass.Array)
                return OamBlockType.DataArray;
            if (blockType == BlockClass.DataType)
                return OamBlockType.DataType;
            if (blockType == BlockClass.StructType)
                return OamBlockType.StructType;

            // This fallback covers FunctionBlock itself as well as any BlockClass not tested
            // above.
            return OamBlockType.FunctionBlock;
        }

        /// <summary>
        /// Converts a <see cref="OamBlockType"/> to a <see cref="BlockClass"/>.
        /// </summary>
        public static BlockClass ConvertToBlockType(this OamBlockType oamBlockType)
        {
            if (oamBlockType == OamBlockType.Organization)
                return BlockClass.Organization;
            if (oamBlockType == OamBlockType.Function)
                return BlockClass.Function;
            if (oamBlockType == OamBlockType.Variable)
                return BlockClass.Variable;
            if (oamBlockType == OamBlockType.DataArray)
                return BlockClass.Array;
            if (oamBlockType == OamBlockType.DataType)
                return BlockClass.DataType;
            if (oamBlockType == OamBlockType.StructType)
                return BlockClass.StructType;
            if (oamBlockType == OamBlockType.FunctionBlock)
                return BlockClass.FunctionBlock;

            // Any OamBlockType not listed, including values added to the enum later, yields Nil
            // rather than an exception.
            return BlockClass.Nil;
        }
    }
}
