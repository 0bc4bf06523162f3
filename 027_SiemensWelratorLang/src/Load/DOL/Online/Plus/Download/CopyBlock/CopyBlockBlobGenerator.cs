/*
 * Turns a sequence of copy blocks into one byte blob. GenerateValueInitialDelta writes a four-byte
 * package count, and BuildCopyBlockData then adds four four-byte words for each block: a header,
 * the source offset, the destination offset and the count. Both the header and
 * ConvertToEndianBuffer read the TIS service's LittleEndian flag each time they run, so every word
 * follows the byte order the service reports. For n blocks the result is 4 + 16n bytes long, so
 * two blocks give 36 bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.CopyBlock.Interface;
using Siemens.Welrator.Lang.Types.DOLExternal.SwifDotNet;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.CopyBlock
{
    internal class CopyBlockBlobGenerator : ICopyBlockBlobGenerator
    {
        private readonly IMDDServiceTis m_TisService;

        public CopyBlockBlobGenerator(IMDDServiceTis tisService)
        {
            this.m_TisService = tisService;
        }

        public IReadOnlyList<byte> GenerateValueInitialDelta(IEnumerable<ICopyBlock> copyBlocks)
        {
            // Both a null sequence and an empty one throw ArgumentNullException. Any() enumerates
            // the sequence once here, and the foreach in BuildCopyBlockData enumerates it again.
            if (copyBlocks == null || !copyBlocks.Any())
            {
                throw new ArgumentNullException(nameof(copyBlocks));
            }

            var valueInitialDelta = new PEMemoryStream();

            // The package count is always 1, however many copy blocks follow.
            byte[] numberOfPackagesBuffer = this.ConvertToEndianBuffer(1u);
            valueInitialDelta.Write(numberOfPackagesBuffer, 0, numberOfPackagesBuffer.Length);

            return BuildCopyBlockData(valueInitialDelta, copyBlocks);
        }

        private IReadOnlyList<byte> BuildCopyBlockData(PEMemoryStream valueInitialDelta, IEnumerable<ICopyBlock> copyBlocks)
        {
            foreach (ICopyBlock copyBlock in copyBlocks)
            {
                byte[] header = this.CreateCopyBlockHeader(copyBlock);
                valueInitialDelta.Write(header, 0, header.Length);

                byte[] srcAddressBuffer = this.ConvertToEndianBuffer(copyBlock.SourceOffset);
                valueInitialDelta.Write(srcAddressBuffer, 0, srcAddressBuffer.Length);

                byte[] destAddressBuffer = this.ConvertToEndianBuffer(copyBlock.DestinationOffset);
                valueInitialDelta.Write(destAddressBuffer, 0, destAddressBuffer.Length);

                byte[] numberOfBytesBuffer = this.ConvertToEndianBuffer(copyBlock.Count);
                valueInitialDelta.Write(numberOfBytesBuffer, 0, numberOfBytesBuffer.Length);
            }

            var copyBlockData = valueInitialDelta.ToArray();
            return copyBlockData;
        }

        private byte[] CreateCopyBlockHeader(ICopyBlock copyBlock)
        {
            byte srcRealmIdentifier = CreateRealmIdentifier(copyBlock.SourceArea);
            byte destRealmIdentifier = CreateRealmIdentifier(copyBlock.DestinationArea);
            byte segLen = (byte)copyBlock.Width;

            bool isLittleEndian = m_TisService.LittleEndian;
            // The two orders hold the same four bytes reversed. With a Preset source, an Actual
            // destination and width w, big-endian gives {1, 3, 4, w} and little-endian gives {w,
            // 4, 3, 1}.
            byte[] copyBlockHeader =
                isLittleEndian
                    ? new[] { segLen, destRealmIdentifier, srcRealmIdentifier, (byte)1 }
                    : new[] { (byte)1, srcRealmIdentifier, destRealmIdentifier, segLen };
            return copyBlockHeader;
        }

        /// <summary>
        /// Only the Preset, Actual and Temporary areas map to an identifier byte (3, 4 and 5). Any
        /// other area throws NotSupportedException, and that stops the whole blob.
        /// </summary>
        private static byte CreateRealmIdentifier(ParameterArea area)
        {
            switch (area)
            {
                case ParameterArea.Preset:
                    return 3;
                case ParameterArea.Actual:
                    return 4;
                case ParameterArea.Temporary:
                    return 5;
                default:
                    throw new NotSupportedException($"{area} is invalid realm");
            }
        }

        private byte[] ConvertToEndianBuffer(uint val)
        {
            var buffer = new byte[4];
            bool isLittleEndian = this.m_TisService.LittleEndian;
            int index = 0;

            // The shift starts at 24 bits for big-endian and at 0 for little-endian, then moves 8
            // bits each step. For 0x01020304, big-endian yields {01, 02, 03, 04} and little-endian
            // yields {04, 03, 02, 01}. Each step masks one byte through a long and shifts it down.
            int offset = isLittleEndian ? 0 : (buffer.Length - 1) * 8;

            while (index < 4)
            {
                buffer[index] = (byte)((((long)val) & (255L << offset)) >> offset);
                index++;
                offset += isLittleEndian ? 8 : -8;
            }

            return buffer;
        }
    }
}
