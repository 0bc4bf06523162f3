using ModelBlocks = Siemens.Welrator.Lang.Model.Blocks;

namespace Siemens.Welrator.Lang.BlockHandling.DOLExternal
{
    /// <summary>
    /// The block handling's data block type, data block technology and change state are the model's
    /// data block type, technology and compile-needed flags under other names, with the same codes;
    /// where the code hands one to the other it converts here, code for code.
    /// </summary>
    public static class ModelCodeConversion
    {
        public static ModelBlocks.DatablockType ToModelDatablockType(this DatablockType type)
        {
            return (ModelBlocks.DatablockType)(int)type;
        }

        public static DatablockType ToBlockHandlingDatablockType(this ModelBlocks.DatablockType type)
        {
            return (DatablockType)(int)type;
        }

        public static ModelBlocks.DataBlockTechnology ToModelTechnology(this DataBlockTechnology technology)
        {
            return (ModelBlocks.DataBlockTechnology)(int)technology;
        }

        public static DataBlockTechnology ToBlockHandlingTechnology(this ModelBlocks.DataBlockTechnology technology)
        {
            return (DataBlockTechnology)(int)technology;
        }

        public static ModelBlocks.CompileNeededFor ToCompileNeededFor(this ChangeState state)
        {
            return (ModelBlocks.CompileNeededFor)(int)state;
        }

        public static ChangeState ToChangeState(this ModelBlocks.CompileNeededFor compileNeededFor)
        {
            return (ChangeState)(int)compileNeededFor;
        }
    }
}
