using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockHandling.DAC.CompileSupport
{
    /// <summary>
    /// Gathers what the compilers of blocks, data blocks and user data types read of one block: its name (as its
    /// compile entity is named), number, language and class, its structure signature, the structure and OMS+ type
    /// time stamps, the type info download keys the last compile stored, and a data block's kind; and a code block's
    /// compile units, each by its network id (RefID, by which the block's unit collection finds it) and its language.
    /// </summary>
    internal sealed class BlockDataCollector : IBlockDataCollector, IDataBlockDataCollector, IUserDataTypeDataCollector, ICompileUnitDataCollector
    {
        IBlockDataProvider IBlockDataCollector.Collect(IIECPLObject block)
        {
            return new BlockDataProvider(CollectBlockData(block));
        }

        IDataBlockDataProvider IDataBlockDataCollector.Collect(IIECPLObject block)
        {
            BlockData data = CollectBlockData(block);
            return new DataBlockDataProvider(new DataBlockData(data.FullyQualifiedName, data.Number, data.Language, data.BlockClass, data.StructureSignature,
                data.StructureModified, data.OmspTypeModified, (int)((IDataBlock)block).DatablockType.Type, data.OmspTypeInfoDownloadKeys));
        }

        IUserDataTypeDataProvider IUserDataTypeDataCollector.Collect(IIECPLObject userDataType)
        {
            return new UserDataTypeDataProvider(CollectBlockData(userDataType));
        }

        IEnumerable<ICompileUnitData> ICompileUnitDataCollector.Collect(IIECPLObject block)
        {
            return ((IBlock)block).CompileUnits
                .Select(unit => new CompileUnitData(unit.RefID.ToString(CultureInfo.InvariantCulture), (int)unit.ProgrammingLanguage))
                .ToList();
        }

        private static BlockData CollectBlockData(IIECPLObject block)
        {
            return new BlockData(block.Name, block.Number, (int)((IBlockBase)block).Language, (int)block.Blocktype,
                SignatureFacade.Instance.GetStructureSignature(block), block.TimeStamps.StructureModified, block.TimeStamps.OMSpTypeModified,
                block.GetExpandoDataRaw<string>("OMSpTypeInfoDownloadKeys"));
        }
    }
}
