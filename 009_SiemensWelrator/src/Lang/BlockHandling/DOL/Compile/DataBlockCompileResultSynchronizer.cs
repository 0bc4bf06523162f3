/*
 * Writes a finished data-block compile back into the block. The binary blobs always go into the
 * block's loadable store, even when the compile reported errors. For AnyCpu and AnyCpuOpenness
 * blocks, the configured-type blobs, download keys and type-modified timestamp are stored as well.
 * A compile counts as successful only when the reader lists no errors and the low-latency check
 * passes. Work and load memory sizes, the property-changed event, fingerprint updates and the
 * last-compile timestamp happen only on success. The change state is written either way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal.Compile;
using Siemens.Welrator.Lang.BlockInterface.Services;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile
{
    /// <summary>
    /// Result synchronizer that stores DataBlock compile results.
    /// </summary>
    internal class DataBlockCompileResultSynchronizer : ICompileResultSynchronizer
    {
        #region Fields

        /// <summary>
        /// The reader for the result this instance was created for. Synchronize dereferences it
        /// unconditionally, although the constructor does not check it for null.
        /// </summary>
        private readonly IDataBlockCompileResultReader m_DataBlockCompileResult;
        private readonly IDataBlockDataCompileResultSynchronizer m_CompileResultDataSynchronizer;
        private readonly IDataBlock m_DataBlock;
        private readonly IFingerprintContainer m_FingerprintContainer;
        private readonly IUpdateFingerprints m_FingerprintUpdate;
        /// <summary>
        /// After a successful compile only the Comments fingerprint is recomputed. All
        /// program-runtime fingerprints are invalidated.
        /// </summary>
        static readonly FingerprintId[] s_DataBlockRelevantFingerprintArtifacts = { FingerprintId.Comments };

        #endregion

        #region Construction

        /// <summary>
        /// Creates a new instance of <see cref="DataBlockCompileResultSynchronizer"/>.
        /// </summary>
        internal DataBlockCompileResultSynchronizer(IDataBlockCompileResultReader dataBlockCompileResult,
            IDataBlockDataCompileResultSynchronizer compileResultDataSynchronizer,
            IDataBlock dataBlock, IFingerprintContainer fingerprintContainer, IUpdateFingerprints fingerprintUpdate)
        {
            m_DataBlockCompileResult = dataBlockCompileResult;
            m_CompileResultDataSynchronizer = compileResultDataSynchronizer;
            // Only the data block and the fingerprint container are required here. The fingerprint
            // updater may be null, as the null-conditional call in UpdateFingerprints shows.
            m_DataBlock = dataBlock ?? throw new ArgumentNullException(nameof(dataBlock));
            m_FingerprintContainer = fingerprintContainer ?? throw new ArgumentNullException(nameof(fingerprintContainer));
            m_FingerprintUpdate = fingerprintUpdate;
        }

        #endregion

        #region Implementation of ICompileResultSynchronizer

        void ICompileResultSynchronizer.Synchronize()
        {
            // The success flag starts from "no errors" and can later only be lowered by the
            // low-latency check.
            bool compileSuccessful = !m_DataBlockCompileResult.Errors.Any();

            // The loadable binary must be an IPlusLoadableDataBlockCompileResultStore, otherwise
            // this cast throws InvalidCastException.
            var store = (IPlusLoadableDataBlockCompileResultStore)m_DataBlock.GetOrCreateLoadableBinary();
            // Classic, retain and volatile blobs are copied to arrays and stored whether or not
            // the compile succeeded.
            m_CompileResultDataSynchronizer.SynchronizeBinaryData(m_DataBlockCompileResult.ClassicBlob.ToArray(), m_DataBlockCompileResult.RetainBlob.ToArray(), m_DataBlockCompileResult.VolatileBlob.ToArray(), store);
            if (m_DataBlock.DatablockType.Type == DatablockType.AnyCpu
                || m_DataBlock.DatablockType.Type == DatablockType.AnyCpuOpenness)
            {
                var omspResult = m_DataBlockCompileResult.ConfiguredTypesGenerationResult;
                // The blob collection must actually be a List<byte[]>, or this cast throws
                // InvalidCastException.
                m_CompileResultDataSynchronizer.SynchronizeConfiguredTypes((List<byte[]>)omspResult.OmspBlobs, store);
                m_DataBlock.SetExpandoDataRaw("OMSpTypeInfoDownloadKeys", omspResult.OmspTypeInfoDownloadKeys);
                // The timestamp is set and the block interface is notified only when the result
                // asks for it, so both always receive the same new value.
                if (omspResult.UpdateOmspTypeModified)
                {
                    ((IIECPLObject)m_DataBlock).TimeStamps.Set(Timestamps.OmspTypeModified, omspResult.NewOmspTypeModified);
                    ((IBlockInterfaceParallelCompileSupport)m_DataBlock.BlockInterface).NotifyOmspTypeModifiedUpdated(omspResult.NewOmspTypeModified);
                }
            }

            IDataBlockInternal dataBlockInternal = (IDataBlockInternal)m_DataBlock;
            // Sizes are computed before the low-latency check. A low-latency failure therefore
            // still leaves freshly stored sizes on the binary.
            if (compileSuccessful)
                CalculateAndStoreDbBinarySizes(dataBlockInternal);

            // Using &= lets this check only turn success into failure. For example, with no errors
            // but an unsupported LowLatency resource, the flag becomes false: the state is set to
            // Changed, and the fingerprints and timestamp are skipped.
            compileSuccessful &= CheckLowLatency(dataBlockInternal);

            // The load memory size is cached with the final success flag, after the low-latency
            // check has been applied.
            dataBlockInternal.CacheLoadMemorySize(compileSuccessful);
            dataBlockInternal.GetRetentiveMemoryLength();

            if (compileSuccessful)
            {
                dataBlockInternal.FirePropertyChangedEvent("PlcLanguages.BlockLogic.Block", "LoadableBinary");
                UpdateFingerprints();
            }

            // The change state becomes NoChange on success and Changed otherwise. The timestamp
            // helper returns early on failure.
            CompilerUtilities.UpdateCurrentChangeState(dataBlockInternal, compileSuccessful);
            CompilerUtilities.UpdateLastCompileTimestamp(dataBlockInternal, compileSuccessful);
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Recomputes the selected fingerprints before invalidating the runtime ones, then triggers
        /// the optional updater if one was supplied.
        /// </summary>
        private void UpdateFingerprints()
        {
            m_FingerprintContainer.ComputeFingerprints(s_DataBlockRelevantFingerprintArtifacts);
            m_FingerprintContainer.InvalidateFingerprints(FingerprintLists.AllProgramRuntimeFingerprints);
            m_FingerprintUpdate?.Update();
        }
        /// <summary>
        /// Returns false only when the block uses the LowLatency resource and reports that low
        /// latency is unsupported. Blocks without that resource always pass.
        /// </summary>
        private static bool CheckLowLatency(IDataBlockInternal block)
        {

            if (block.Has(Lang.Model.Blocks.ResourceType.LowLatency) && !block.IsLowLatencySupported())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the calculated work and load memory requirements onto the block's loadable
        /// binary. That binary must implement IPlusLoadableBinaryBase, or the cast throws
        /// InvalidCastException.
        /// </summary>
        private void CalculateAndStoreDbBinarySizes(IDataBlockInternal db)
        {
            long workMemoryLength = db.CalculateWorkMemoryLength();
            long loadMemoryLength = db.CalculateLoadMemoryLength();

            IPlusLoadableBinaryBase binary = (IPlusLoadableBinaryBase)db.LoadableBinary;
            binary.WorkMemoryRequired = workMemoryLength;
            binary.LoadMemoryRequired = loadMemoryLength;
        }
        #endregion
    }
}
