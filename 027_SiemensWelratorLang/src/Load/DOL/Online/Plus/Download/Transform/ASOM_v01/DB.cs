/*
 * Fills a data-block writer with attributes and initial values taken from the block behind an
 * engineering object. TransformEStoAS writes the read-only flag, the retain flag and a cleared
 * initial-changed flag in that order, and stops at the first failed result. Only when all three
 * succeed does SetInitialValueBlobs make its single SetValueInitial call. Parent is a new Block
 * set in the constructor.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.PlcLanguages.FwData;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Utilities;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
    internal class DB : Transformer<Block>
    {
        public DB()
        {
            Parent = new Block();
        }

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
            Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));

            var writer = Guard.ThrowIfArgumentIsNotOfType<IDBWriter>(simpleWriter, nameof(simpleWriter));
            // The direct cast throws InvalidCastException if GetIECPLObject returns something
            // other than an IPlusDataBlock.
            var plusDataBlock = (IPlusDataBlock)IecplUtilities.GetIECPLObject(esObject);
            var isReadOnly = plusDataBlock.GetBlockAttribute(PlcLanguages.PLInterface.BlockAttribute.READONLY);
            var dataAccessResult = writer.SetReadOnly(isReadOnly);
            if (dataAccessResult.Failed)
            {
                return dataAccessResult;
            }

            // Retain is the inverse of NON_RETAIN. A block marked NON_RETAIN is written with
            // SetClassicRetain(false), and an unmarked one with true.
            var isRetain = !plusDataBlock.GetBlockAttribute(PlcLanguages.PLInterface.BlockAttribute.NON_RETAIN);
            dataAccessResult = writer.SetClassicRetain(isRetain);
            if (dataAccessResult.Failed)
            {
                return dataAccessResult;
            }

            // The initial-changed flag is always written as false, whatever the block holds.
            dataAccessResult = writer.SetInitialChanged(false);
            if (dataAccessResult.Failed)
            {
                return dataAccessResult;
            }

            return SetInitialValueBlobs(writer, plusDataBlock, transformator);
        }

        private IDataAccessResult SetInitialValueBlobs(IDBWriter writer, IPlusDataBlock plusDataBlock, ILoadContextWithoutOms transformator)
        {
            // The block rid comes from CreateRidFromBlock with 0, false and RefToKind.Db. The
            // structure rid comes from the DB substitute lookup, which also fills substituteId.
            // Both rids are narrowed to uint.
            var blockRid = (uint)RIdCreationHelper.CreateRidFromBlock(plusDataBlock, 0, false, Types.DOLExternal.TypeSystem.RefToKind.Db);
            var structureRid = (uint)transformator.RidService.GetDbSubstituteRid(((IBusinessLogicObject)plusDataBlock).CoreObject, out ulong substituteId);
            // If LoadableBinary is null, the null-conditional reads make all three buffers null
            // and the writer receives nulls. A LoadableBinary of another type still fails the
            // cast.
            var initialClassicArray = ((IPlusLoadableDataBlockBinary)plusDataBlock.LoadableBinary)?.InitialClassicBuffer;
            var initialRetainArray = ((IPlusLoadableDataBlockBinary)plusDataBlock.LoadableBinary)?.InitialRetainBuffer;
            var initialVolatileArray = ((IPlusLoadableDataBlockBinary)plusDataBlock.LoadableBinary)?.InitialVolatileBuffer;
            return writer.SetValueInitial(structureRid, blockRid, substituteId, initialClassicArray, initialRetainArray, initialVolatileArray);
        }
    }
}
