/*
 * Builds the per-entity compile pieces for data blocks. Each public method first validates the
 * entity through VerifyAndGetDataBlock. Routing depends on two properties: whether the block is a
 * locked KHP block, and whether its technology is InstanceDb or TechnologyDb. Locked KHP blocks
 * take precedence and get KHP interface and foreground compilers with a foreground-only workflow.
 * Technological blocks are foreground-only: a code compiler is refused for them. All other blocks
 * compile in the background. One environment restorer is created lazily and reused for every
 * entity.
 */
using System;
using Siemens.Welrator.Lang.Build.DOLInternal.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport;
using Siemens.Welrator.Lang.BlockHandling.DOL.Compile.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal.CompileSupport;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal.Compile;
using Siemens.Welrator.Lang.Infrastructure.DI.BlockHandling;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.PlcLanguages.Fingerprints;


namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile
{
    /// <summary>
    /// Factory for DataBlock compilation
    /// </summary>
    internal class DataBlockCompilerFactory : ICompilerPlugIn
    {

        private IEntityEnvironmentRestorer m_DataBlockEntityEnvironmentRestorer;
        /// <summary>
        /// Created on first request and then returned for every later entity this factory sees.
        /// </summary>
        private IEntityEnvironmentRestorer DataBlockEntityEnvironmentRestorer => m_DataBlockEntityEnvironmentRestorer ??=
            new DataBlockEntityEnvironmentRestorer();

        private readonly IDataBlockDataCollector m_DataBlockDataCollector;
        private readonly IDataBlockDataCompileResultSynchronizer m_CompileResultDataSynchronizer;
        /// <summary>
        /// Not null-checked. CreateResultSynchronizer calls GetService on it for every result.
        /// </summary>
        private readonly ICoreExtensionFacade m_CoreExtensionFacade;
        /// <summary>
        /// Not null-checked. It is returned as given for non-KHP technological blocks.
        /// </summary>
        private readonly IEntityForegroundCompiler m_DataBlockEntityForegroundCompiler;
        #region Construction

        public DataBlockCompilerFactory(
            IDataBlockDataCollector dataBlockDataCollector,
            IDataBlockDataCompileResultSynchronizer compileResultDataSynchronizer,
            IEntityForegroundCompiler entityDataBlockForegroundCompiler,
            ICoreExtensionFacade coreExtensionFacade)
        {
            m_DataBlockDataCollector = dataBlockDataCollector ?? throw new ArgumentNullException(nameof(dataBlockDataCollector));
            m_CompileResultDataSynchronizer = compileResultDataSynchronizer ?? throw new ArgumentNullException(nameof(compileResultDataSynchronizer));
            m_CoreExtensionFacade = coreExtensionFacade;
            m_DataBlockEntityForegroundCompiler = entityDataBlockForegroundCompiler;
        }

        #endregion

        #region Implementation of ICompilerPlugIn

        public IEntityInterfaceCompiler CreateInterfaceCompiler(ICompileEntity compileEntity)
        {
            var dataBlock = VerifyAndGetDataBlock(compileEntity);

            // The KHP check precedes the normal case, so a locked KHP block never gets the regular
            // data-block interface compiler.
            if (CompilerUtilities.IsLockedKhpBlock(dataBlock))
            {
                return new KhpBlockInterfaceCompiler(dataBlock);
            }

            return new DataBlockInterfaceCompiler(dataBlock);
        }

        public IEntityCompiler CreateCodeCompiler(ICompileEntity compileEntity, ICompileSession compileSession)
        {
            var dataBlock = VerifyAndGetDataBlock(compileEntity);

            // This mirrors GetEntityCompileWorkflow, which never requests a background compile for
            // technological blocks. Asking anyway throws NotSupportedException.
            if (IsTechnologicalDb(dataBlock.Technology))
            {
                throw new NotSupportedException("Foreground compiler is not supported for TO and Instance DataBlocks");
            }

            // The block's data is gathered by the collector first, and only that snapshot plus the
            // session reach the bootstrapped compiler.
            return DataBlockCompilerBootstrap.CreateDataBlockCompiler(m_DataBlockDataCollector.Collect(dataBlock), compileSession);
        }

        public ICompileResultSynchronizer CreateResultSynchronizer(ICompileLogger logger,
            ICompileEntity compileEntity, CompileResult compileResult)
        {
            // Checks run in a fixed order: a null result, then the payload type, then a null
            // logger, then the entity. With several bad arguments, the first failing check decides
            // the exception.
            if (compileResult == null)
                throw new ArgumentNullException(nameof(compileResult));

            var dataBlockCompileResult = compileResult.Payload as IDataBlockCompileResultReader;
            if (dataBlockCompileResult == null)
                throw new ArgumentException("Payload must be an IDataBlockCompileResultReader", nameof(compileResult));

            if (logger == null)
                throw new ArgumentNullException(nameof(logger));

            var dataBlock = VerifyAndGetDataBlock(compileEntity);

            // The fingerprint container is mandatory, while the updater fetched below may be null
            // and is passed on as is.
            var fingerprintContainer = m_CoreExtensionFacade.GetService<IFingerprintContainer>(dataBlock.CoreObject);
            if (fingerprintContainer == null)
                throw new InvalidOperationException("FingerprintContainer service is not available.");

            var fingerprintUpdate = m_CoreExtensionFacade.GetService<IUpdateFingerprints>(dataBlock.CoreObject);

            return new DataBlockCompileResultSynchronizer(dataBlockCompileResult, m_CompileResultDataSynchronizer,
                dataBlock, fingerprintContainer, fingerprintUpdate);
        }

        public IEntityCompileWorkflow GetEntityCompileWorkflow(ICompileEntity compileEntity)
        {
            var dataBlock = VerifyAndGetDataBlock(compileEntity);

            // This check runs before the technology test, so a locked KHP block is foreground-only
            // whatever its technology.
            if (CompilerUtilities.IsLockedKhpBlock(dataBlock))
            {
                return EntityCompileWorkflow.ForegroundCompileOnly;
            }

            // Foreground needs both a technological block and the enabled toggle, while background
            // needs a non-technological block. For example, InstanceDb with the toggle off gives
            // Create(false, false), and a plain block gives Create(false, true).
            bool doForegroundCompile = ShouldExecuteForegroundCompile(dataBlock)
                                       && FeatureBuildParallelCompile.ForegroundCompile.IsEnabled();
            bool doBackgroundCompile = ShouldExecuteBackgroundCompile(dataBlock);
            return EntityCompileWorkflow.Create(doForegroundCompile, doBackgroundCompile);
        }

        public IEntityEnvironmentRestorer CreateEnvironmentRestorer(ICompileEntity compileEntity)
        {
            // The explicit check yields ArgumentNullException. The other methods pass null to
            // VerifyAndGetDataBlock, where it fails the type test and yields ArgumentException
            // instead.
            if (compileEntity==null)
                throw new ArgumentNullException(nameof(compileEntity));

            // Called only for validation. The restorer returned does not depend on the entity.
            VerifyAndGetDataBlock(compileEntity);
            return this.DataBlockEntityEnvironmentRestorer;
        }

        public IEntityBodyPreparer CreateBodyPreparer(ICompileEntity compileEntity)
        {
            VerifyAndGetDataBlock(compileEntity);
            // After validation a data block always gets a no-op body preparer.
            return NoOpCompiler.CreateEntityBodyPreparer();
        }

        public IEntityForegroundCompiler CreateForegroundCompiler(ICompileEntity compileEntity)
        {
            var dataBlock = VerifyAndGetDataBlock(compileEntity);

            // Order matters: locked KHP blocks get their own compiler even when they are
            // technological. Only after that do technological blocks receive the injected
            // compiler.
            if (CompilerUtilities.IsLockedKhpBlock(dataBlock))
            {
                return new TiaForegroundKhpDataBlockCompiler();
            }
            if (ShouldExecuteForegroundCompile(dataBlock))
            {
                return m_DataBlockEntityForegroundCompiler;
            }

            // Reached for non-KHP, non-technological blocks, for which the workflow never asks for
            // a foreground compile.
            throw new NotSupportedException("Foreground compiler is not supported for DataBlock");
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Determines if the background compiler should execute for this data block.
        /// Returns false for technological DBs (TO/Instance).
        /// </summary>
        private bool ShouldExecuteBackgroundCompile(IDataBlock dataBlock)
        {
            // Exactly the complement of ShouldExecuteForegroundCompile: each block is assigned to
            // one of the two paths by technology alone.
            return !IsTechnologicalDb(dataBlock.Technology);
        }

        /// <summary>
        /// Determines if the foreground compiler should execute for this data block.
        /// </summary>
        private bool ShouldExecuteForegroundCompile(IDataBlock dataBlock)
        {
            return IsTechnologicalDb(dataBlock.Technology);
        }

        /// <summary>
        /// Determines if this is a technological data block (TO or Instance).
        /// </summary>
        private bool IsTechnologicalDb(DataBlockTechnology technology)
        {
            // Only these two technologies count as technological. Every other value takes the
            // background path.
            return technology == DataBlockTechnology.InstanceDb || technology == DataBlockTechnology.TechnologyDb;
        }

        private IDataBlock VerifyAndGetDataBlock(ICompileEntity compileEntity)
        {
            IBlockCompileEntity blockCompileEntity = compileEntity as IBlockCompileEntity;
            // The entity is checked three times in turn: it must be an IBlockCompileEntity, its
            // EntityType must equal "DataBlock" exactly (case-sensitive), and its IecplObject must
            // be an IDataBlock. A null entity fails the first check.
            if (!(compileEntity is IBlockCompileEntity))
                throw new ArgumentException("CompileEntity must be an IBlockCompileEntity", nameof(compileEntity));

            if (compileEntity.EntityType != "DataBlock")
                throw new ArgumentException("CompileEntity must be a DataBlock", nameof(compileEntity));


            if (blockCompileEntity.IecplObject is IDataBlock db)
                return db;
            else
                throw new ArgumentException("IecplObject must be a DataBlock", nameof(compileEntity));
        }

        #endregion
    }
}
