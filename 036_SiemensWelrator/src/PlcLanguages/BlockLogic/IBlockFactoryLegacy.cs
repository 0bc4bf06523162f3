using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The block factory legacy of the PLC languages (implemented by BlockFactory).
    /// </summary>
    public interface IBlockFactoryLegacy
    {
        IDataBlock CreateDatablock(ICoreObject parent, string name, int number, ICoreObject ofBlock, ProgrammingLanguage language, NameObjectCollection initialValues);

        /// <summary>A data block of the given data block type (its kind and the block it is made from).</summary>
        IDataBlock CreateDatablock(ICoreObject parent, string name, int number, DatablockTypeStructure datablockType, ProgrammingLanguage language, NameObjectCollection initialValues);

        ICodeBlock CreateCodeblock(ICoreObject parent, string name, BlockClass type, int number, ProgrammingLanguage language, NameObjectCollection initialValues);

        string GetUniqueName(ICoreObject parent, string proposedName, ExtendedBlockType trefType);

        /// <summary>A name below the parent that no object there has yet, made of the proposed one.</summary>
        string GetUniqueName(ICoreObject parent, string proposedName);

        /// <summary>The first number of a block of that class, from the number upwards, that no block below the parent has.</summary>
        int GetNextFreeBlockNumber(ICoreObject parent, BlockClass type, int fromNumber);

        /// <summary>The first number of a block of that class, from the number downwards, that no block below the parent has.</summary>
        int GetPreviousFreeBlockNumber(ICoreObject parent, BlockClass type, int fromNumber);

        IUserDataType CreateUserDataType(ICoreObject parent, string name, NameObjectCollection initialValues);
    }
}
