using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The service that finds, creates and watches the blocks of a PLC.
    /// </summary>
    public interface IBlockService
    {
        ICoreObject FindBlockByName(ICoreObject parent, BlockClass type, string name);

        ICoreObject[] FindBlockByAddress(ICoreObject parent, BlockClass type, int number);

        /// <summary>A name for a new block under the parent (unique among all kinds), the proposed one or one made unique from it.</summary>
        string GetUniqueName(ICoreObject parent, string proposedName);

        /// <summary>A name for a new block of the kind under the parent, the proposed one or one made unique from it.</summary>
        string GetUniqueName(ICoreObject parent, string proposedName, ExtendedBlockType trefType);

        int GetNextFreeBlockNumber(ICoreObject parent, BlockClass type, int fromNumber);

        IDataBlock CreateDatablock(ICoreObject parent, string name, int number, ICoreObject ofBlock, ProgrammingLanguage language, NameObjectCollection initialValues);

        IDataBlock CreateDatablock(ICoreObject parent, string name, int number, DatablockTypeStructure datablockType, ProgrammingLanguage language, NameObjectCollection initialValues);

        // Without a behaviour the check is the one the new technology object dialog makes for its data blocks.
        bool IsNameUnique(ICoreObject scopeObject, string proposedName, ExtendedBlockType trefType, TRefBehaviour trefBehaviour = TRefBehaviour.NamespaceProtected);

        int GetPreviousFreeBlockNumber(ICoreObject parent, BlockClass type, int fromNumber);

        IList GetBlocksByTypeAndLanguage(ISwUnit scope, BlockClass type, ProgrammingLanguage language);

        IList GetBlocksByTypeAndLanguage(ICoreObject parent, BlockClass type, ProgrammingLanguage language);

        ICodeBlock CreateCodeblock(ICoreObject parent, string name, BlockClass type, int number, ProgrammingLanguage language, NameObjectCollection initialValues);

        IUserDataType CreateUserDataType(ICoreObject parent, string name, NameObjectCollection initialValues);

        IDataBlock CreateSharedTechnologicalDatablock(ICoreObject parent, string name, int number, ProgrammingLanguage language, NameObjectCollection initialValues);

        /// <summary>The mnemonic (language of the operand names) the user works in; BlockFactory reads and sets the user setting.</summary>
        Siemens.Automation.DomainModel.Mnemonic Mnemonic { get; set; }
    }
}
