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
    }
}
