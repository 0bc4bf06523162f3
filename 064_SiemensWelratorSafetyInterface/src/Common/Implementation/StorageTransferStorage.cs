using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using Siemens.Automation.Compression;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;

namespace Siemens.Welrator.Safety.Interface.Common.Implementation
{
    /// <summary>
    /// we store the global tree as well in the call of structure.
    /// </summary>
    internal class StorageTransferStorage : IStorageTransferStorage
    {
        private readonly StoragePatcher m_StoragePatcher;
        private readonly IInterfaceCommonFactory m_Factory;
        private readonly IStorageConverter<IPlainTreeStorage, PlainTreeAccessesStorageBase> m_PlainTreeStorageConvertFactory;
        /// <summary>
        /// Every exported blob starts with this byte before the zlib data, and import rejects data
        /// whose first byte differs.
        /// </summary>
        private const byte Header = 0x5A;

        /// <summary>
        /// StorageTransferStorage
        /// </summary>
        /// <param name="plainTreeStorageConvertFactory">The plain tree storage convert factory.</param>
        public StorageTransferStorage(IInterfaceCommonFactory factory, IStorageConverter<IPlainTreeStorage, PlainTreeAccessesStorageBase> plainTreeStorageConvertFactory)
        {
            m_StoragePatcher = new StoragePatcher();
            m_Factory = factory;
            m_PlainTreeStorageConvertFactory = plainTreeStorageConvertFactory;
        }

        /// <summary>
        /// Return Lazy objects that depends on an async task that was kicked off, we are honoring the interface
        /// contract here, that was created in the compiler, but it really kills us, since it could take
        /// awhile to produce that object.
        /// </summary>
        public Lazy<byte[]> BeginExportGlobalTreeStorage(IFBlock fBlock)
        {
            if (fBlock == null)
            {
                throw new ArgumentNullException(nameof(fBlock));
            }
            // An empty or null blob exports as null, not as a header-only array.
            return BeginExportNew(fBlock.BlockInfo.GlobalAndCallTreeStorage);
        }

        /// <summary>
        /// Begins the import global tree storage.
        /// </summary>
        /// <param name="data">The data of the stored xml blob.</param>
        /// <param name="fBlock">The f block.</param>
        public Lazy<bool> BeginImportGlobalTreeStorage(byte[] data, IFBlock fBlock)
        {
            if (fBlock == null)
            {
                throw new ArgumentNullException(nameof(fBlock));
            }
            // The import unpacks the data synchronously; the returned Lazy is always true and has
            // no further work.
            fBlock.BlockInfo.GlobalAndCallTreeStorage = GetCoreXmlBlobFromByteArray(data);
            // The false argument makes the Lazy not thread-safe.
            return new Lazy<bool>(() => true, false);
        }

        /// <summary>
        /// Return Lazy objects that depends on an async task that was kicked off, we are honoring the interface
        /// contract here, that was created in the compiler, but it really kills us, since it could take
        /// awhile to produce that object.
        /// </summary>
        public Lazy<byte[]> BeginExportOldBlockNameLookupTable(IFBlock fBlock)
        {
            if (fBlock == null)
            {
                throw new ArgumentNullException(nameof(fBlock));
            }
            return BeginExportNew(fBlock.BlockInfo.OldBlockNameLookupTable);
        }

        /// <summary>
        /// Begins the import old block name lookup table.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="fBlock">The f block.</param>
        public Lazy<bool> BeginImportOldBlockNameLookupTable(byte[] data, IFBlock fBlock)
        {
            if (fBlock == null)
            {
                throw new ArgumentNullException(nameof(fBlock));
            }
            fBlock.BlockInfo.OldBlockNameLookupTable = GetCoreXmlBlobFromByteArray(data);
            return new Lazy<bool>(() => true, false);
        }

        /// <summary>
        /// Return Lazy objects that depends on an async task that was kicked off, we are honoring the interface
        /// contract here, that was created in the compiler, but it really kills us, since it could take
        /// awhile to produce that object.
        /// </summary>
        public Lazy<byte[]> BeginExportOldOriginalBlockNameLookupTable(IFBlock fBlock)
        {
            if (fBlock == null)
            {
                throw new ArgumentNullException(nameof(fBlock));
            }
            return BeginExportNew(fBlock.BlockInfo.OldOriginalBlockNameLookupTable);
        }

        /// <summary>
        /// Begins the import old original block name lookup table.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="fBlock">The f block.</param>
        public Lazy<bool> BeginImportOldOriginalBlockNameLookupTable(byte[] data, IFBlock fBlock)
        {
            if (fBlock == null)
            {
                throw new ArgumentNullException(nameof(fBlock));
            }
            fBlock.BlockInfo.OldOriginalBlockNameLookupTable = GetCoreXmlBlobFromByteArray(data);
            return new Lazy<bool>(() => true, false);
        }

        /// <summary>
        /// Return Lazy objects that depends on an async task that was kicked off, we are honoring the interface
        /// contract here, that was created in the compiler, but it really kills us, since it could take
        /// awhile to produce that object.
        /// </summary>
        public Lazy<byte[]> BeginExportPlainTreeStorage(IFBlock fBlock)
        {
            if (fBlock == null)
            {
                throw new ArgumentNullException(nameof(fBlock));
            }
            return BeginExportNew(fBlock.CompileStoragePlainTreeStorage);
        }

        /// <summary>
        /// Begins the import plain tree storage.
        /// </summary>
        public Lazy<bool> BeginImportPlainTreeStorage(byte[] data, IFBlock fBlock)
        {
            if (fBlock == null)
            {
                throw new ArgumentNullException(nameof(fBlock));
            }
            fBlock.CompileStoragePlainTreeStorage = GetCoreXmlBlobFromByteArray(data);
            return new Lazy<bool>(() => true, false);
        }

        /// <summary>
        /// Return Lazy objects that depends on an async task that was kicked off, we are honoring the interface
        /// contract here, that was created in the compiler, but it really kills us, since it could take
        /// awhile to produce that object.
        /// </summary>
        public Lazy<byte[]> BeginExportFunctionalSignatureStorage(IFBlock fBlock)
        {
            if (fBlock == null)
            {
                throw new ArgumentNullException(nameof(fBlock));
            }
            return BeginExportNew(fBlock.CompileStorageFunctionalSignatureStorage);
        }

        /// <summary>
        /// Begins the import functional signature storage.
        /// </summary>
        public Lazy<bool> BeginImportFunctionalSignatureStorage(byte[] data, IFBlock fBlock)
        {
            if (fBlock == null)
            {
                throw new ArgumentNullException(nameof(fBlock));
            }
            fBlock.CompileStorageFunctionalSignatureStorage = GetCoreXmlBlobFromByteArray(data);
            return new Lazy<bool>(() => true, false);
        }

        /// <summary>
        /// Return Lazy objects that depends on an async task that was kicked off, we are honoring the interface
        /// contract here, that was created in the compiler, but it really kills us, since it could take
        /// awhile to produce that object.
        /// </summary>
        public Lazy<byte[]> BeginExportFunctionalSignatureCompensationStorage(IFBlock fBlock)
        {
            if (fBlock == null)
            {
                throw new ArgumentNullException(nameof(fBlock));
            }
            return BeginExportNew(fBlock.CompileStorageFunctionalSignatureCompensationStorage);
        }

        /// <summary>
        /// Begins the import functional signature compensation storage.
        /// </summary>
        public Lazy<bool> BeginImportFunctionalSignatureCompensationStorage(byte[] data, IFBlock fBlock)
        {
            if (fBlock == null)
            {
                throw new ArgumentNullException(nameof(fBlock));
            }
            fBlock.CompileStorageFunctionalSignatureCompensationStorage = GetCoreXmlBlobFromByteArray(data);
            return new Lazy<bool>(() => true, false);
        }

        /// <summary>
        /// Return Lazy objects that depends on an async task that was kicked off, we are honoring the interface
        /// contract here, that was created in the compiler, but it really kills us, since it could take
        /// awhile to produce that object.
        /// </summary>
        public Lazy<byte[]> BeginExportCodedTreeStorage(IFBlock fBlock)
        {
            if (fBlock == null)
            {
                throw new ArgumentNullException(nameof(fBlock));
            }
            return BeginExportNew(fBlock.CompileStorageCodedTreeStorage);
        }

        /// <summary>
        /// Begins the import coded tree storage.
        /// </summary>
        public Lazy<bool> BeginImportCodedTreeStorage(byte[] data, IFBlock fBlock)
        {
            if (fBlock == null)
            {
                throw new ArgumentNullException(nameof(fBlock));
            }
            fBlock.CompileStorageCodedTreeStorage = GetCoreXmlBlobFromByteArray(data);
            return new Lazy<bool>(() => true, false);
        }

        /// <summary>
        /// Return Lazy objects that depends on an async task that was kicked off, we are honoring the interface
        /// contract here, that was created in the compiler, but it really kills us, since it could take
        /// awhile to produce that object.
        /// </summary>
        public Lazy<byte[]> BeginExportCompilerBlockVersion(IFBlock fBlock)
        {
            if (fBlock == null)
            {
                throw new ArgumentNullException(nameof(fBlock));
            }

            return BeginExportNew(fBlock.CompileStorageCompilerBlockVersion);
        }

        /// <summary>
        /// Begins the import compiler block version.
        /// </summary>
        public Lazy<bool> BeginImportCompilerBlockVersion(byte[] data, IFBlock fBlock)
        {
            if (fBlock == null)
            {
                throw new ArgumentNullException(nameof(fBlock));
            }
            fBlock.CompileStorageCompilerBlockVersion = GetCoreXmlBlobFromByteArray(data);
            return new Lazy<bool>(() => true, false);
        }

        /// <summary>
        /// Patches the storage if neccessary for.
        /// </summary>
        public bool PatchStorageIfNeccessaryFor(IFBlock fBlock, System.Collections.Generic.IDictionary<uint, IFModule> fModules)
        {
            return m_StoragePatcher.PatchStorageIfNeccessaryFor(CreateDataContractExpandoStorageFor(fBlock), fModules);
        }

        /// <summary>
        /// binding the storage to the fblock
        /// </summary>
        /// <param name="fBlock"></param>
        /// <returns>The interface, that can be accessed like an loom xml tree</returns>
        private IStorage<IPlainTreeStorage> CreateDataContractExpandoStorageFor(IFBlock fBlock)
        {
            if (fBlock == null)
            {
                throw new ArgumentNullException(nameof(fBlock));
            }
            return m_Factory.CreateDataContractPlainTreeStorage(m_PlainTreeStorageConvertFactory, fBlock);
        }

        /// <summary>
        /// Gets the file and unzip.
        /// </summary>
        /// <param name="storedObject">The stored object.</param>
        /// <returns></returns>
        private Stream GetStream(object storedObject)
        {
            // A CoreXmlBlob is read as text; any other object is cast to string, so an object that
            // is neither throws an InvalidCastException.
            var blob = storedObject as CoreXmlBlob;

            var outputStream = new Automation.Basics.Collections.PEMemoryStream();
            if (blob != null)
            {
                using (var stream = blob.GetStream(BlobMode.Text))
                {
                    CopyStream(stream, outputStream);
                }
            }
            else
            {
                // UTF-8 with no byte order mark, and the stream stays open so it can be rewound
                // and read afterwards.
                using (var streamWriter = new StreamWriter(outputStream, new System.Text.UTF8Encoding(false, false), 1024, true))
                {
                    streamWriter.Write((string)storedObject);
                }
            }

            // Rewound so the zip step reads from the start.
            outputStream.Position = 0;
            return outputStream;
        }

        /// <summary>
        /// Zips the stream.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns></returns>
        private byte[] ZipStream(Stream s)
        {
            using (var outputStream = new Automation.Basics.Collections.PEMemoryStream())
            {
                // The header byte goes in before the compressor wraps the stream, so it stays
                // uncompressed.
                outputStream.WriteByte(Header);
                // leaveOpen is true so that disposing the compressor flushes the last data while
                // outputStream can still be read.
                using (var compressStream = new ZlibDeflateStream(outputStream, CompressionMode.Compress, true))
                {
                    CopyStream(s, compressStream);
                }
                // ToArray copies only the bytes written, not the unused part of the internal
                // buffer.
                return outputStream.ToArray();
            }
        }

        /// <summary>
        /// Copies the stream.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="output">The output.</param>
        private void CopyStream(Stream input, Stream output)
        {
            var buffer = new Byte[512];
            int length;
            // Read returns 0 only at the end of the stream, which ends the loop.
            while ((length = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, length);
            }
        }

        /// <summary>
        /// Unzips the XML blob.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <returns></returns>
        private CoreXmlBlob UnzipXmlBlob(byte[] bytes)
        {
            var xmlBlob = new CoreXmlBlob();
            using (var stream = xmlBlob.GetStream(BlobMode.Write))
            {
                using (var unzip = Unzip(bytes))
                {
                    CopyStream(unzip, stream);
                }
            }

            return xmlBlob;
        }

        /// <summary>
        /// Unzips the specified bytes.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <returns></returns>
        private Stream Unzip(byte[] bytes)
        {
            // A null array throws NullReferenceException here and an empty one
            // IndexOutOfRangeException, both before the header check.
            if (bytes[0] != Header)
            {
                throw new InvalidOperationException("We expect data with our zip header");
            }
            // The header byte is skipped by starting the memory stream at offset 1 with length
            // minus one.
            return new ZlibDeflateStream(new Automation.Basics.Collections.PEMemoryStream(bytes, 1, bytes.Length - 1), CompressionMode.Decompress, false);
        }

        private Lazy<byte[]> BeginExportNew(CoreXmlBlob blob)
        {
            //We want to start the partial serialization earlier in a thread, because GetStream takes time
            //so this is some kind of optimization thing
            if (blob != null && blob.Length > 0)
            {
                // Reading the blob is done now on the calling thread; only the compression runs as
                // a task, so it can run while the caller goes on.
                var dataStream = GetStream(blob);
                var zipTask = Task.Factory.StartNew(() => ZipStream(dataStream));
                // Reading Value blocks until compression ends, and a failure in the task surfaces
                // there.
                return new Lazy<byte[]>(() => zipTask.Result, false);
            }

            return new Lazy<byte[]>(() => null, false);
        }

        private CoreXmlBlob GetCoreXmlBlobFromByteArray(byte[] data)
        {
            // Unpacking runs on a task but is waited for at once, so the call is still
            // synchronous.
            var xmlBlob = Task.Factory.StartNew(() => UnzipXmlBlob(data)).Result;
            if (xmlBlob == null)
            {
                throw new PersistenceException("No data available for: ");
            }
            return xmlBlob;
        }
    }
}
