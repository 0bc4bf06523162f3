/*
 * Collects up to eight byte-array exports for one block and later copies them onto an online
 * block. CreateExpandoStorageDataFor starts each export through IStorageTransferStorage and keeps
 * the returned Lazy<byte[]> values without reading them. The values are produced only when
 * FillupDataIn reads them, item by item in a fixed order, and Lazy caches each result for any
 * later call. CreateEmptyExpandoStorageData yields an instance whose fields are all null, so
 * FillupDataIn on it changes nothing.
 */
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface;
using System;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class ExpandoStorageData
    {
        /// <summary>
        /// Stores the lazies exactly as passed, with no null checks. A null argument simply makes
        /// FillupDataIn skip that item.
        /// </summary>
        private ExpandoStorageData(Lazy<byte[]> lazyGlobalTreeStorageData, Lazy<byte[]> lazyOldBlockNameLookupData, Lazy<byte[]> lazyOldOriginalBlockNameLookupData, Lazy<byte[]> lazyPlainTreeStorage, Lazy<byte[]> lazyFunctionalSignatureStorage, Lazy<byte[]> lazyFunctionalSignatureCompensationStorage, Lazy<byte[]> lazyCodedTreeStorage, Lazy<byte[]> lazyCompilerBlockVersion)
        {
            m_LazyGlobalTreeStorageData = lazyGlobalTreeStorageData;
            m_LazyOldBlockNameLookupData = lazyOldBlockNameLookupData;
            m_LazyOldOriginalBlockNameLookupData = lazyOldOriginalBlockNameLookupData;
            m_LazyPlainTreeStorage = lazyPlainTreeStorage;
            m_LazyFunctionalSignatureStorage = lazyFunctionalSignatureStorage;
            m_LazyFunctionalSignatureCompensationStorage = lazyFunctionalSignatureCompensationStorage;
            m_LazyCodedTreeStorage = lazyCodedTreeStorage;
            m_LazyCompilerBlockVersion = lazyCompilerBlockVersion;
        }

        /// <summary>
        /// Every field stays null, so each null-conditional read in FillupDataIn yields null and no
        /// property of the online block is assigned.
        /// </summary>
        private ExpandoStorageData()
        {
            m_LazyGlobalTreeStorageData = null;
            m_LazyOldBlockNameLookupData = null;
            m_LazyOldOriginalBlockNameLookupData = null;
            m_LazyPlainTreeStorage = null;
            m_LazyFunctionalSignatureStorage = null;
            m_LazyFunctionalSignatureCompensationStorage = null;
            m_LazyCodedTreeStorage = null;
            m_LazyCompilerBlockVersion = null;
        }

        public static ExpandoStorageData CreateEmptyExpandoStorageData()
        {
            return new ExpandoStorageData();
        }

        /// <summary>
        /// All eight arguments are Lazy&lt;byte[]&gt;, so the compiler cannot catch a swap: their
        /// order must match the constructor's parameter order exactly. A null
        /// storageTransferStorage throws NullReferenceException at the first Begin call.
        /// </summary>
        public static ExpandoStorageData CreateExpandoStorageDataFor(IStorageTransferStorage storageTransferStorage, IFBlock fBlock)
        {
            return new ExpandoStorageData(storageTransferStorage.BeginExportGlobalTreeStorage(fBlock),
                                          storageTransferStorage.BeginExportOldBlockNameLookupTable(fBlock),
                                          storageTransferStorage.BeginExportOldOriginalBlockNameLookupTable(fBlock),
                                          storageTransferStorage.BeginExportPlainTreeStorage(fBlock),
                                          storageTransferStorage.BeginExportFunctionalSignatureStorage(fBlock),
                                          storageTransferStorage.BeginExportFunctionalSignatureCompensationStorage(fBlock),
                                          storageTransferStorage.BeginExportCodedTreeStorage(fBlock),
                                          storageTransferStorage.BeginExportCompilerBlockVersion(fBlock));
        }

        /// <summary>
        /// Each property is assigned only when its array is non-null, so a missing export keeps
        /// whatever value the online block already holds rather than clearing it. Reading Value
        /// runs that lazy's factory on first access. If a factory throws, the exception propagates
        /// and the items after it stay unassigned. For example, an empty instance gives eight null
        /// reads and leaves fOnlineBlock untouched. fOnlineBlock itself is dereferenced only when
        /// some array is non-null.
        /// </summary>
        public void FillupDataIn(IFOnlineBlock fOnlineBlock)
        {
            // A null field short-circuits to null without any evaluation; the same pattern repeats
            // for each item below.
            var globalTreeStorage = m_LazyGlobalTreeStorageData?.Value;
            if (globalTreeStorage != null)
            {
                fOnlineBlock.GlobalTreeStorage = globalTreeStorage;
            }
            var oldBlockNameLookupTable = m_LazyOldBlockNameLookupData?.Value;
            if (oldBlockNameLookupTable != null)
            {
                fOnlineBlock.OldBlockNameLookupData = oldBlockNameLookupTable;
            }
            var oldOriginalBlockNameLookupTable = m_LazyOldOriginalBlockNameLookupData?.Value;
            if (oldOriginalBlockNameLookupTable != null)
            {
                fOnlineBlock.OldOriginalBlockNameLookupData = oldOriginalBlockNameLookupTable;
            }
            var plainTreeStorage = m_LazyPlainTreeStorage?.Value;
            if (plainTreeStorage != null)
            {
                fOnlineBlock.PlainTreeStorage = plainTreeStorage;
            }
            var functionalSignatureStorage = m_LazyFunctionalSignatureStorage?.Value;
            if (functionalSignatureStorage != null)
            {
                fOnlineBlock.FunctionalSignatureStorage = functionalSignatureStorage;
            }
            var functionalSignatureCompensationStorage = m_LazyFunctionalSignatureCompensationStorage?.Value;
            if (functionalSignatureCompensationStorage != null)
            {
                fOnlineBlock.FunctionalSignatureCompensationStorage = functionalSignatureCompensationStorage;
            }
            var codedTreeStorage = m_LazyCodedTreeStorage?.Value;
            if (codedTreeStorage != null)
            {
                fOnlineBlock.CodedTreeStorage = codedTreeStorage;
            }
            var compilerBlockVersion = m_LazyCompilerBlockVersion?.Value;
            if (compilerBlockVersion != null)
            {
                fOnlineBlock.CompilerBlockVersion = compilerBlockVersion;
            }
        }

        /// <summary>
        /// The fields are readonly and set once in a constructor, so which exports exist is fixed
        /// for the instance's lifetime.
        /// </summary>
        private readonly Lazy<byte[]> m_LazyGlobalTreeStorageData;
        private readonly Lazy<byte[]> m_LazyOldBlockNameLookupData;
        private readonly Lazy<byte[]> m_LazyOldOriginalBlockNameLookupData;
        private readonly Lazy<byte[]> m_LazyPlainTreeStorage;
        private readonly Lazy<byte[]> m_LazyFunctionalSignatureStorage;
        private readonly Lazy<byte[]> m_LazyFunctionalSignatureCompensationStorage;
        private readonly Lazy<byte[]> m_LazyCodedTreeStorage;
        private readonly Lazy<byte[]> m_LazyCompilerBlockVersion;
    }
}
