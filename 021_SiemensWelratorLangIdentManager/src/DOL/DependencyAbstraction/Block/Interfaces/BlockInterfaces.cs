/*
 * Declares abstractions over PLC blocks. One is an extractor that turns a block core object or a
 * library element into a TypeOperandAttributesStruct. The others are a read-only view of the
 * context block and a view of an external block. IExternalBlock.GetSource returns another
 * IExternalBlock, so a caller can follow it to that block's source.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block.Interfaces
{
    internal interface IBlockDataExtractor
    {
        /// <summary>
        /// identPersistence defaults to IdentPersistence.Persistent, so a caller that wants
        /// Temporary must pass it explicitly.
        /// </summary>
        TypeOperandAttributesStruct GetBlockInfo(ICoreObject blockObject, BlockClass blockType, int blockNumber, IdentPersistence identPersistence = IdentPersistence.Persistent);

        /// <summary>
        /// Overload for library elements, which needs neither a block class nor a block number.
        /// </summary>
        TypeOperandAttributesStruct GetBlockInfo(VelvoTroLibElement libElement);
    }

    internal interface IBlockInfo
    {
        bool IsOptimizedBlock { get; }

        bool IsOnlineOrTransient { get; }

        bool HasLStack { get; }

        ICoreObject BlockCoreObject { get; }

        IIECPLObject BlockBl { get; }

        bool IsClassicTarget_ByTargetContext { get; }

        string GetName { get; }
    }

    internal interface IExternalBlock
    {
        string Name { get; }

        RId2 BlockInterface_TypeRid { get; }

        BlockClass Class { get; }

        ICoreObject Block { get; }

        bool SymblicAccessOnly { get; }

        IIECPLObject IECPLObject { get; }

        bool IsAlive { get; }

        IExternalBlock GetSource();

        TypeClass GetAssociatedTypeClass();

        bool IsDatablock { get; }

        ISplSwType GetSplType();
    }
}
