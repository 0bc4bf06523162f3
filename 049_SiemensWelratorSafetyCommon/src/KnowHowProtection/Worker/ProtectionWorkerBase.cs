/*
 * Base for protection workers: holds the non-null F-block and offers the decompression helper used
 * after decryption.
 */
using System;
using System.IO.Compression;
using System.Security;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.Compression;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Common.KnowHowProtection.Worker
{
    internal abstract class ProtectionWorkerBase : IProtectionWorker
    {
        protected IFBlock FBlock { get; }

        protected ProtectionWorkerBase(IFBlock fBlock)
        {
            this.FBlock = fBlock ?? throw new ArgumentNullException(nameof(fBlock));
        }

        public abstract void Lock(SecureString password);

        public abstract bool UnLock(SecureString password);

        public abstract void EnableProtection(SecureString password);

        public abstract void DisableProtection(SecureString password);

        protected CoreXmlBlob DecompressCoreXmlBlobIfNeccessary(CoreXmlBlob compressedBlob)
        {
            var reader = compressedBlob.GetXmlReader();
            reader.MoveToContent();

            // Only content whose root element is CompressedCompileUnit is decompressed; any other
            // root returns the same blob instance.
            if (!reader.IsStartElement("CompressedCompileUnit"))
            {
                return compressedBlob;
            }

            var decompressedBlob = new CoreXmlBlob();
            var decompressedStream = decompressedBlob.GetStream(BlobMode.Write);

            // ContentAsBase64Reader decodes the element's base64 text, and ZlibDeflateStream
            // inflates it into the new blob.
            using (var contentReader = new ContentAsBase64Reader(reader))
            using (var archiveReader = new ZlibDeflateStream(contentReader, CompressionMode.Decompress, true))
            {
                var buffer = new byte[4096];
                int bytes;

                // Copies in chunks of at most 4096 bytes until Read returns 0; for example, 10000
                // inflated bytes might arrive as 4096, 4096 and 1808.
                while ((bytes = archiveReader.Read(buffer, 0, 4096)) > 0)
                {
                    decompressedStream.Write(buffer, 0, bytes);
                }
            }

            return decompressedBlob;
        }
    }
}
