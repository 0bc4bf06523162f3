/*
 * Transforms a data block into an IDBWriter by running the ASOM_v02 base transformation and then
 * writing the structure signature. When a configured-types comparer exists, it also writes an
 * initial-value delta. That delta is built here from extension memory segments as a binary blob in
 * the target's byte order. When no such segments exist, CopyBlockHandler computes the delta from
 * copy-block segments instead. Both lookups use the substitute RID when the RID service returns a
 * non-zero one, otherwise the block's own RID. The parent is a new ASOM_v03 Block.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03 
{
    using System.Collections.Generic;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.Basics.Collections;
    using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.PlcLanguages.FwData;
    using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.CopyBlock;
    using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface;
    using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
    using Siemens.Welrator.Lang.Utilities;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    internal class DB : Load.DOL.Online.Plus.Download.Transform.ASOM_v02.DB
    {
        public DB()
        {
            this.Parent = new Load.DOL.Online.Plus.Download.Transform.ASOM_v03.Block();
        }

        /// <summary>
        /// Transforms esObject to asomObject
        /// </summary>
        /// <param name="esObject">Source element</param>
        /// <param name="simpleWriter">target asom simple writer</param>
        /// <param name="transformator">Transformator for current operation</param>
        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull<ICoreObject>(esObject, nameof(esObject));
            Guard.ThrowIfArgumentIsNull<IASObjectSimpleWriter>(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull<ILoadContextWithoutOms>(transformator, nameof(transformator));

            // The writer type is checked before the base call, so a wrong writer throws before
            // anything is written.
            var dbWriter = Guard.ThrowIfArgumentIsNotOfType<IDBWriter>(simpleWriter, nameof(simpleWriter));

            var result = base.TransformEStoAS(esObject, simpleWriter, transformator);
            if (result.Failed)
            {
                return result;
            }

            var rid = RIdCreationHelper.CreateRidFromBlock(esObject.GetIECPLObject());
            uint substituteRid;
            ulong substituteSignature;
            // A substitute RID of 0 means there is no substitute; the choice of RID below depends
            // on this.
            substituteRid = transformator.RidService.GetDbSubstituteRid(esObject, out substituteSignature);
            var structSig = SignatureFacade.Instance.GetStructureSignature(esObject);

            // The structure signature is written before any delta, and a failure here skips the
            // delta entirely.
            result = dbWriter.SetStructureModified(structSig);
            if (result.Failed)
            {
                return result;
            }

            // Without a comparer there are no segments to look up, so only the signature is
            // written.
            if (transformator.ConfiguredTypesComparer == null)
            {
                return DataAccessResult.Success();
            }

            {
                // For example, a substituteRid of 0 selects rid, and a substituteRid of 42 selects
                // 42 regardless of rid.
                var relatedRid = substituteRid != 0 ? substituteRid : rid;

                var extensionMemSegments = transformator.ConfiguredTypesComparer.ExtensionMemSegments(relatedRid);

                // Extension segments take precedence; copy-block segments are consulted only when
                // the extension list is null or empty.
                if (extensionMemSegments != null && extensionMemSegments.Count > 0)
                {
                    var delta = GetValueInitialDeltaForExtensionMemory(esObject, transformator, extensionMemSegments);

                    return dbWriter.SetValueInitialDelta(delta);
                }
                else
                {
                    // Obtaining the settings throws NotSupportedException when the context is not
                    // the private plus download transformator, and that exception escapes this
                    // method.
                    var copyBlockHandler = new CopyBlockHandler(
                        GetDataBlockReinitializeSettingsHandler(transformator),
                        new CopyBlockCalculator(),
                        new CopyBlockBlobGenerator((transformator.MddService.TisAttributes as IMDDPlusServiceTis)));
                    var copyBlockDelta =
                        copyBlockHandler.GetValueInitialDeltaForCopyBlocks(
                            transformator.ConfiguredTypesComparer.CopyBlockMemorySegments(relatedRid));
                    // Any handler result other than Failure or Success falls through to plain
                    // success without writing a delta.
                    if (copyBlockDelta.Item1 == CopyBlockHandlerResult.Failure)
                    {
                        return DataAccessResult.Failure();
                    }
                    else if (copyBlockDelta.Item1 == CopyBlockHandlerResult.Success)
                    {
                        return dbWriter.SetValueInitialDelta(copyBlockDelta.Item2);
                    }
                }
            }

            return DataAccessResult.Success();
        }

        /// <summary>
        /// The blob starts with a 4-byte word 0. Each segment then adds 0xFF padding to a 4-byte
        /// boundary, an area code (3, 4 or 5), the offset, the size, and Size bytes copied from the
        /// area's initial buffer. For example, one Classic segment at offset 8 with size 6 gives a
        /// code word at byte 4, the offset at 8, the size at 12 and data at bytes 16 to 21, for 22
        /// bytes in total. A second segment would first add two 0xFF bytes to reach 24.
        /// </summary>
        private byte[] GetValueInitialDeltaForExtensionMemory(ICoreObject esObject, ILoadContextWithoutOms transformator, IEnumerable<IMemorySegment> initDeltaBlobs)
        {
            var deltaBlob = new PEMemoryStream();
            byte[] usedInitialBuffer = null;

            deltaBlob.Write(FillEndianBuffer(0, transformator), 0, 4);

            foreach (var segment in initDeltaBlobs)
            {
                // Padding is needed because the data bytes of the previous segment can end off a
                // 4-byte boundary; right after the header the position is already aligned.
                while (((PEMemoryStream)deltaBlob).Position % 4 != 0)
                {
                    ((PEMemoryStream)deltaBlob).WriteByte(0xFF);
                }

                // The block and its loadable binary are cast on every pass, and either cast throws
                // when the object is not an IDataBlock with an IPlusLoadableDataBlockBinary.
                var dataBlock = (IDataBlock)esObject.GetIECPLObject();
                var loadableBinary = (IPlusLoadableDataBlockBinary)((IIECPLObject)dataBlock).LoadableBinary;

                // Only these three areas write an area code and choose a buffer.
                switch (segment.Area)
                {
                    case ParameterArea.Classic:
                        usedInitialBuffer = loadableBinary.InitialClassicBuffer;
                        deltaBlob.Write(FillEndianBuffer(3, transformator), 0, 4);
                        break;
                    case ParameterArea.Retain:
                        usedInitialBuffer = loadableBinary.InitialRetainBuffer;
                        deltaBlob.Write(FillEndianBuffer(4, transformator), 0, 4);
                        break;
                    case ParameterArea.VarState:
                        usedInitialBuffer = loadableBinary.InitialVolatileBuffer;
                        deltaBlob.Write(FillEndianBuffer(5, transformator), 0, 4);
                        break;
                }

                // The chosen buffer must hold at least Offset plus Size bytes, since the data is
                // copied from it starting at Offset.
                deltaBlob.Write(FillEndianBuffer(segment.Offset, transformator), 0, 4);
                deltaBlob.Write(FillEndianBuffer(segment.Size, transformator), 0, 4);
                deltaBlob.Write(usedInitialBuffer, (int)segment.Offset, (int)segment.Size);
            }

            return deltaBlob.ToArray();
        }

        /// <summary>
        /// Encodes val as four bytes in little-endian order when the TIS service reports
        /// LittleEndian, otherwise in big-endian order. For example, 0x01020304 becomes 04 03 02 01
        /// or 01 02 03 04. The service is read on every call, and a TisAttributes value that is not
        /// an IMDDPlusServiceTis makes tisService null, which throws at the LittleEndian read.
        /// </summary>
        private byte[] FillEndianBuffer(uint val, ILoadContextWithoutOms transformator)
        {
            byte[] buffer = new byte[4];
            IMDDPlusServiceTis tisService = (transformator.MddService.TisAttributes as IMDDPlusServiceTis);
            bool isLittleEndian = tisService.LittleEndian;
            int buffIdx = 0;
            // Big-endian starts at the top byte (shift 24) and moves down by 8 bits; little-endian
            // starts at shift 0 and moves up.
            int shiftBits = isLittleEndian ? 0 : (buffer.Length - 1) * 8;

            while (buffIdx < 4)
            {
                // For example, with shiftBits 24 and val 0x01020304, the mask 0xFF000000 keeps
                // 0x01000000, and the shift right gives 0x01.
                buffer[buffIdx] = (byte)((val & (0xffu << shiftBits)) >> shiftBits);
                buffIdx += 1;
                shiftBits += isLittleEndian ? 8 : -8;
            }

            return buffer;
        }

        private IDataBlockValueHandlingSettings GetDataBlockReinitializeSettingsHandler(ILoadContextWithoutOms loadContextWithoutOms)
        {
            // Because of the download encapsulation, we have to do it this way
            if (!(loadContextWithoutOms is IPlusDownloadAbstractTransformatorPrivate t))
            {
                // Any other context throws here, and because TransformEStoAS does not catch it,
                // the whole transformation fails with this exception.
                throw new System.NotSupportedException();
            }
            return t.LoadContext.LoadContextData.DataBlockValueHandlingSettings;
        }
    }
}
