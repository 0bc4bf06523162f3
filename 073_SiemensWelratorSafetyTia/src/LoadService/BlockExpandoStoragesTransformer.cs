/*
 * Copies eight kinds of stored byte data from an online block onto the matching offline block
 * during upload. CompleteUploadBlock looks up the online block by RID and walks a lazy iterator
 * that starts one import for each non-null storage, in a fixed order. It then forces each returned
 * Lazy result and throws when any import reports false. Storages whose online data is null are
 * skipped without calling their import.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// Restores the extra stored data that travels with a block (the storages the download writes
    /// through ExpandoStorageData), from the online block into the offline one.
    /// </summary>
    internal class BlockExpandoStoragesTransformer : UploadTransformerBase
    {
        /// <summary>
        /// Supplies the Begin-import functions; each takes the raw bytes and the offline block and
        /// returns a deferred success flag.
        /// </summary>
        private readonly IStorageTransferStorage m_StorageTransferStorage;

        public BlockExpandoStoragesTransformer(IFailsafeObjectFactory fObjectFactory,
            IStorageTransferStorage storageTransferStorage)
            : base(
                fObjectFactory)
        {
            m_StorageTransferStorage = storageTransferStorage;
        }

        protected override Error CompleteUploadBlock(IFailsafeOnlineService failsafeOnlineService, Rid onlineBlockRid,
            IFBlock fBlock)
        {
            IFOnlineBlock onlineBlock = failsafeOnlineService.GetOnlineBlockFromEsOnlineTree(onlineBlockRid.RID);
            // Because the sequence is an iterator, each Begin import call runs only when the
            // enumeration reaches it. Reading each Lazy's Value is what surfaces a failure, as an
            // InvalidOperationException rather than a returned Error.
            BeginLoadStorageData(fBlock, onlineBlock).ForEach(t => CheckLoadResult(fBlock, t));

            return default(Error);
        }

        private IEnumerable<Lazy<bool>> BeginLoadStorageData(IFBlock fBlock, IFOnlineBlock onlineBlock)
        {
            // Drops the nulls that AppendLoadStorages returns for absent online data, so
            // CheckLoadResult never receives a null Lazy.
            return BeginLoadStorageDatas(fBlock, onlineBlock).Where(t => t != null);
        }

        private IEnumerable<Lazy<bool>> BeginLoadStorageDatas(IFBlock fBlock, IFOnlineBlock onlineBlock)
        {
            yield return AppendLoadStorages(onlineBlock.GlobalTreeStorage, fBlock,
                m_StorageTransferStorage.BeginImportGlobalTreeStorage);
            yield return AppendLoadStorages(onlineBlock.OldBlockNameLookupData, fBlock,
                m_StorageTransferStorage.BeginImportOldBlockNameLookupTable);
            yield return AppendLoadStorages(onlineBlock.OldOriginalBlockNameLookupData, fBlock,
                m_StorageTransferStorage.BeginImportOldOriginalBlockNameLookupTable);
            yield return AppendLoadStorages(onlineBlock.PlainTreeStorage, fBlock,
                m_StorageTransferStorage.BeginImportPlainTreeStorage);
            yield return AppendLoadStorages(onlineBlock.FunctionalSignatureStorage, fBlock,
                m_StorageTransferStorage.BeginImportFunctionalSignatureStorage);
            yield return AppendLoadStorages(onlineBlock.FunctionalSignatureCompensationStorage, fBlock,
                m_StorageTransferStorage.BeginImportFunctionalSignatureCompensationStorage);
            yield return AppendLoadStorages(onlineBlock.CodedTreeStorage, fBlock,
                m_StorageTransferStorage.BeginImportCodedTreeStorage);
            yield return AppendLoadStorages(onlineBlock.CompilerBlockVersion, fBlock,
                m_StorageTransferStorage.BeginImportCompilerBlockVersion);
        }

        /// <summary>
        /// Returns null when the online block has no data for this storage, so no import is started
        /// for it; otherwise returns the import's pending result unchanged.
        /// </summary>
        private Lazy<bool> AppendLoadStorages(byte[] data, IFBlock fBlock,
            Func<byte[], IFBlock, Lazy<bool>> storageFunc)
        {
            if (data == null)
            {
                return null;
            }

            return storageFunc(data, fBlock);
        }

        private void CheckLoadResult(IFBlock fBlock, Lazy<bool> result)
        {
            // Value evaluates the deferred import at most once; false throws, which leaves any
            // later storages unchecked.
            if (!result.Value)
            {
                throw new InvalidOperationException("Could not restore globaldata for block " + fBlock.Name);
            }
        }
    }
}
