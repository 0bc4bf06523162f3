/*
 * Recomputes the load-memory length of every F code block in an F program, optionally refreshing
 * the load memory too. With consistent upload enabled, a block's extra length is the summed byte
 * length of its eight exported storage payloads plus a fixed constant. With consistent upload
 * disabled, the extra length is zero. The two public entry points differ only in the refresh flag
 * they pass on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.BlockLogic
{
    internal class FSpecificLoadmemoryRecalculator : IFSpecificLoadmemoryRecalculator
    {
        private readonly IStorageTransferStorage m_StorageTransferStorage;
        /// <summary>
        /// Added on top of the payload sum, e.g. payloads of 100 and 40 bytes give 140 + 875 =
        /// 1015.
        /// </summary>
        private const int FBlockInfoSparseArraySize = 875;

        internal FSpecificLoadmemoryRecalculator(IStorageTransferStorage expandoStorageTransferStorage)
        {
            m_StorageTransferStorage = expandoStorageTransferStorage;
        }

        public void RecalculateLoadMemory(IFProgram fProgram)
        {
            RecalculateAndUpdateLoadMemory(fProgram, false);
        }

        public void RecalculateAndUpdateLoadMemory(IFProgram fProgram)
        {
            RecalculateAndUpdateLoadMemory(fProgram, true);
        }

        /// <summary>
        /// The CPU's consistent-upload setting picks the strategy, and refreshLoadMemory is passed
        /// through unchanged.
        /// </summary>
        private void RecalculateAndUpdateLoadMemory(IFProgram fProgram, bool refreshLoadMemory)
        {
            if (fProgram.FCpu.FProgramSettings.ConsistentUploadEnabled)
            {
                RecalculateAndUpdateLoadMemoryInternalForConsistentUploadEnabled(fProgram, refreshLoadMemory);
            }
            else
            {
                RecalculateAndUpdateLoadMemoryInternalForConsistentUploadDisabled(fProgram, refreshLoadMemory);
            }

        }

        private void RecalculateAndUpdateLoadMemoryInternalForConsistentUploadDisabled(IFProgram fProgram, bool refreshLoadMemory)
        {
            foreach (IFCodeBlock fCodeBlock in fProgram.GetAllFBlocks().OfType<IFCodeBlock>())
            {
                // No additional length is reserved in this mode, so each block gets 0.
                fCodeBlock.AdaptLoadMemoryLengthAndRefreshIfNeeded(0, refreshLoadMemory);
            }
        }

        private void RecalculateAndUpdateLoadMemoryInternalForConsistentUploadEnabled(IFProgram fProgram, bool refreshLoadMemory)
        {
            // Keyed by block; Add throws if GetAllFBlocks yields the same code block twice.
            IDictionary<IFCodeBlock, Lazy<int>> sizes = new Dictionary<IFCodeBlock, Lazy<int>>();

            foreach (IFCodeBlock fCodeBlock in fProgram.GetAllFBlocks().OfType<IFCodeBlock>())
            {
                sizes.Add(fCodeBlock, AdditionalLength(fCodeBlock));
            }

            // All sizes are registered before any block is adapted. Each Lazy is evaluated here,
            // so a block's payloads are exported just before that block is adapted.
            foreach (var pair in sizes)
            {
                pair.Key.AdaptLoadMemoryLengthAndRefreshIfNeeded(pair.Value.Value, refreshLoadMemory);
            }
        }

        private Lazy<int> AdditionalLength(IFBlock fBlock)
        {
            var relevantData = GetRelevantDataFor(fBlock);

            // relevantData is a deferred iterator, so the eight BeginExport calls run only when
            // this Lazy value is first read; with isThreadSafe false the value must not be read
            // from several threads at once.
            return new Lazy<int>(() => relevantData.Sum(GetByteLengthFrom) + FBlockInfoSparseArraySize, false);
        }

        private IEnumerable<Lazy<byte[]>> GetRelevantDataFor(IFBlock fBlock)
        {
            yield return m_StorageTransferStorage.BeginExportGlobalTreeStorage(fBlock);

            yield return m_StorageTransferStorage.BeginExportOldBlockNameLookupTable(fBlock);

            yield return m_StorageTransferStorage.BeginExportOldOriginalBlockNameLookupTable(fBlock);

            yield return m_StorageTransferStorage.BeginExportPlainTreeStorage(fBlock);

            yield return m_StorageTransferStorage.BeginExportFunctionalSignatureStorage(fBlock);

            yield return m_StorageTransferStorage.BeginExportFunctionalSignatureCompensationStorage(fBlock);

            yield return m_StorageTransferStorage.BeginExportCodedTreeStorage(fBlock);

            yield return m_StorageTransferStorage.BeginExportCompilerBlockVersion(fBlock);
        }

        private int GetByteLengthFrom(Lazy<byte[]> payload)
        {
            // A null Lazy or a null payload counts as 0 bytes instead of failing the sum.
            return payload?.Value == null ? 0 : payload.Value.Length;
        }
    }
}
