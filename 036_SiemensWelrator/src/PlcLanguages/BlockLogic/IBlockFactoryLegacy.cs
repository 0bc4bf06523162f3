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

        ICodeBlock CreateCodeblock(ICoreObject parent, string name, BlockClass type, int number, ProgrammingLanguage language, NameObjectCollection initialValues);

        string GetUniqueName(ICoreObject parent, string proposedName, ExtendedBlockType trefType);

        /// <summary>The first number from the given one on that no block of the class below the parent holds.</summary>
        int GetNextFreeBlockNumber(ICoreObject parent, BlockClass type, int fromNumber);
    }
}
