/*
 * Compiler plug-in for user data types that supports background compilation only. Each
 * entity-based entry point first validates the compile entity, then builds a code compiler from
 * data collected for the type, a base interface compiler, or a result synchronizer that pairs the
 * payload with the fingerprint services of the type's core object. Environment restoring and body
 * preparation are no-ops, and a foreground compiler is refused with NotSupportedException. The
 * collector and synchronizer are required at construction; the core extension facade is not
 * checked but is used by CreateResultSynchronizer.
 */
using System;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal.CompileSupport;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal.Compile;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.ObjectWorkflow;

using Siemens.Welrator.Lang.Build.DOLInternal.EntityCompiler;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Infrastructure.DI.BlockHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Fingerprints;

using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile
{
    /// <summary>
    /// Compiler factory and result synchronizer for UserDataType.
    /// </summary>
    internal class UserDataTypeCompilerFactory : ICompilerPlugIn
    {
        private readonly IUserDataTypeDataCollector m_UserDataTypeDataCollector;
        private readonly IUserDataTypeCompileResultSynchronizer m_CompileResultDataSynchronizer;
        private readonly ICoreExtensionFacade m_CoreExtensionFacade;

        /// <summary>
        /// Constructor with dependency injection.
        /// </summary>
        public UserDataTypeCompilerFactory(
            IUserDataTypeDataCollector userDataTypeDataCollector,
            IUserDataTypeCompileResultSynchronizer compileResultDataSynchronizer,
            ICoreExtensionFacade coreExtensionFacade)
        {
            m_UserDataTypeDataCollector = userDataTypeDataCollector ?? throw new ArgumentNullException(nameof(userDataTypeDataCollector));
            m_CompileResultDataSynchronizer = compileResultDataSynchronizer ?? throw new ArgumentNullException(nameof(compileResultDataSynchronizer));
            // A null facade is accepted here and surfaces only when CreateResultSynchronizer calls
            // GetService on it.
            m_CoreExtensionFacade = coreExtensionFacade;
        }


        /// <summary>
        /// Create the code compiler (background compilation).
        /// </summary>
        public IEntityCompiler CreateCodeCompiler(ICompileEntity compileEntity,
            ICompileSession compileSession)
        {
            // Validation comes before collection, so an invalid entity never reaches the
            // collector.
            IUserDataType iecplObject = VerifyAndGetUserDataType(compileEntity);
            IUserDataTypeDataProvider compileData = m_UserDataTypeDataCollector.Collect(iecplObject);
            return UserDataTypeCompilerBootstrap.CreateUserDataTypeCompiler(compileData, compileSession);
        }

        /// <summary>
        /// Get the compile workflow type.
        /// </summary>
        public IEntityCompileWorkflow GetEntityCompileWorkflow(ICompileEntity compileEntity)
        {
            // The workflow is the same for every entity, which matches CreateForegroundCompiler
            // refusing to create a compiler.
            return EntityCompileWorkflow.BackgroundCompileOnly;
        }

        /// <summary>
        /// Create the environment restorer.
        /// </summary>
        public IEntityEnvironmentRestorer CreateEnvironmentRestorer(ICompileEntity compileEntity)
        {
            return NoOpCompiler.CreateEntityEnvironmentRestorer();
        }

        /// <summary>
        /// Create the body preparer.
        /// </summary>
        public IEntityBodyPreparer CreateBodyPreparer(ICompileEntity compileEntity)
        {
            return NoOpCompiler.CreateEntityBodyPreparer();
        }

        /// <summary>
        /// Create the foreground compiler.
        /// </summary>
        public IEntityForegroundCompiler CreateForegroundCompiler(ICompileEntity compileEntity)
        {
            throw new NotSupportedException("Foreground compiler is not supported for UserDataType");
        }

        /// <summary>
        /// Create the interface compiler with actual implementation.
        /// </summary>
        public IEntityInterfaceCompiler CreateInterfaceCompiler(ICompileEntity compileEntity)
        {
            IUserDataType iecplObject = VerifyAndGetUserDataType(compileEntity);

            // The base compiler is used unchanged: interface updates keyed 0 are applied and
            // offsets are recalculated when the interface has none.
            return new Interface.BaseInterfaceCompiler(iecplObject);
        }

        /// <summary>
        /// Create the result synchronizer.
        /// </summary>
        public ICompileResultSynchronizer CreateResultSynchronizer(ICompileLogger logger, ICompileEntity compileEntity,
            CompileResult compileResult)
        {
            // The result is checked before the entity, so a null result raises
            // ArgumentNullException even when the entity is also invalid.
            if (compileResult == null)
            {
                throw new ArgumentNullException(nameof(compileResult));
            }

            // Cast payload to UserDataType-specific result
            var userDataTypeResult = compileResult.Payload as IUserDataTypeCompileResultReader;
            // Only payloads implementing the reader interface are accepted; any other payload,
            // including null, throws ArgumentException.
            if (userDataTypeResult == null)
            {
                throw new ArgumentException("Payload must be an IUserDataTypeCompileResultReader", nameof(compileResult));
            }

            IInternalUserDataType iecplObject = VerifyAndGetUserDataType(compileEntity);

            // Get fingerprint container
            var fingerprintContainer = m_CoreExtensionFacade.GetService<IFingerprintContainer>(iecplObject.CoreObject);
            // The fingerprint container is mandatory, while the update-fingerprints service below
            // is not checked and is passed on as returned.
            if (fingerprintContainer == null)
            {
                throw new InvalidOperationException("FingerprintContainer service is not available.");
            }

            var updateFingerprints = m_CoreExtensionFacade.GetService<IUpdateFingerprints>(iecplObject.CoreObject);

            return new UserDataTypeCompileResultSynchronizer(
                userDataTypeResult,
                m_CompileResultDataSynchronizer,
                iecplObject,
                fingerprintContainer,
                updateFingerprints);
        }

        /// <summary>
        /// Checks run in order: interface type, the entity type string "UserDataType", then the
        /// runtime type of the IecplObject, each failure throwing ArgumentException naming
        /// compileEntity; the internal type is returned so callers can reach its CoreObject.
        /// </summary>
        private IInternalUserDataType VerifyAndGetUserDataType(ICompileEntity compileEntity)
        {
            var castedCompileEntity = compileEntity as IUserDataTypeCompileEntity;
            // A null entity fails this is check, so it raises ArgumentException rather than
            // ArgumentNullException.
            if (!(compileEntity is IUserDataTypeCompileEntity))
            {
                throw new ArgumentException($"CompileEntity must be an {typeof(IUserDataTypeCompileEntity)}",
                    nameof(compileEntity));
            }

            if (compileEntity.EntityType != "UserDataType")
            {
                throw new ArgumentException("CompileEntity must be a UserDataType", nameof(compileEntity));
            }

            var userDataType = castedCompileEntity?.IecplObject as IInternalUserDataType;
            if (userDataType != null)
            {
                return userDataType;
            }

            throw new ArgumentException("IecplObject must be a UserDataType", nameof(compileEntity));
        }
    }
}
