/*
 * Holds the phase and bookkeeping steps shared by the sequential and parallel strategies, built on
 * one make context. Body preparation and foreground compile go through the session's compilation
 * service factory. Outcomes are recorded by setting the make level to Released on success or Body
 * on failure and by logging result messages. Every method that looks up the entity's object
 * through GetIecplObject supports only block and user data type entities and throws
 * NotSupportedException for others.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.BlockState;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Notification;
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.Lang.Build.DOLInternal.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal.CompileSupport;
using Siemens.Welrator.Lang.CollectionsSupport;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Platform.DOLInternal.Types;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Strategy
{
    internal class SharedCompileStrategyServices : ISharedCompileStrategyServices
    {
        #region Members

        private readonly IMakeContext m_MakeContext;

        /// <summary>
        /// Passed to the foreground compiler and also forces a deep check in body preparation.
        /// </summary>
        private bool RebuildAll => m_MakeContext.BuildParameter.RebuildAll;

        public IParallelMakeLogger ParallelMakeLogger => m_MakeContext.Logger;

        public INotifyOnMake NotifyOnMake => m_MakeContext.NotifyOnMake;

        #endregion

        #region Constructors

        public SharedCompileStrategyServices(IMakeContext makeContext)
        {
            m_MakeContext = makeContext ?? throw new ArgumentNullException(nameof(makeContext));
        }

        #endregion

        #region ISharedCompileStrategyServices

        /// <summary>
        /// Used for a background compile that timed out: the body is marked out of date and an
        /// error naming the entity is logged.
        /// </summary>
        public void LogInternalCompileError(ICompileEntity entity)
        {
            var iecplObject = GetIecplObject(entity);

            var compileLogger = ParallelMakeLogger.GetOrCreateCompileLogger(entity.FullyQualifiedName);

            SetMakeLevelBody(iecplObject);
            compileLogger.LogMessage(null, "BL_COMPILE_BLOCK_CALLEELIST_IS_INCONSISTENT", entity.FullyQualifiedName);
        }

        public bool PerformBodyPreparationPhase(ICompileEntity compileEntity, ITiaCompileSession compileSession)
        {
            var bodyPreparer = compileSession.CompilationServiceFactory.CreateEntityBodyPreparer(compileEntity);
            // The deep-check flag is computed per entity from the build parameters and the
            // entity's current make level.
            return bodyPreparer.Prepare(compileEntity, DeepCheckNeeded(compileEntity));
        }

        /// <summary>
        /// Only block entities whose object is an IBlockBase are compiled. Any other entity, such
        /// as a user data type, returns true without compiling.
        /// </summary>
        public bool PerformForegroundCompilePhase(ICompileEntity compileEntity, ITiaCompileSession compileSession)
        {
            var foregroundCompiler = compileSession.CompilationServiceFactory.CreateEntityForegroundCompiler(compileEntity);
            var compileSuccessful = true;

            if (compileEntity is IBlockCompileEntity blockCompileEntity && blockCompileEntity.IecplObject is IBlockBase iecblockBaseObject)
            {
                compileSuccessful &= foregroundCompiler.Compile(iecblockBaseObject, RebuildAll);
            }
            return compileSuccessful;
        }

        /// <summary>
        /// On success, make levels are cleared and a message chosen by block type is logged. Type
        /// blocks get a type-updated message, locked KHP blocks get none, and other blocks get a
        /// success message. On failure, the body is marked out of date and a message is logged only
        /// when logDefaultError is set.
        /// </summary>
        public void LogResultAndUpdateMakeState(ICompileEntity entity, bool compileSuccessful, bool logDefaultError = false)
        {
            var compileLogger = ParallelMakeLogger.GetOrCreateCompileLogger(entity.FullyQualifiedName);
            var iecplObject = GetIecplObject(entity);

            if (compileSuccessful)
            {
                ResetMakeLevels(iecplObject);

                // compiling system block clears make levels, but we don't want to print compile success!
                if (entity is ISystemElementCompileEntity)
                {
                    return;
                }

                if (iecplObject.Blocktype == BlockClass.Type)
                {
                    compileLogger.LogResult("BL_COMPILE_TYPE_UPDATED", null);
                }
                else if (IsLockedKhpBlock(iecplObject) == false)
                {
                    compileLogger.LogResult("BL_COMPILE_SUCCEEDED", null);
                }
            }
            else
            {
                SetMakeLevelBody(iecplObject);
                if (logDefaultError)
                {
                    compileLogger.LogMessage("FeedbackBlocklogic", "BL_EntityCompiledWithParallelMake");
                }
            }
        }

        public IIECPLObject GetIecplObject(ICompileEntity compileEntity)
        {
            if (compileEntity is IBlockCompileEntity blockCompileEntity)
            {
                return blockCompileEntity.IecplObject;
            }
            if (compileEntity is IUserDataTypeCompileEntity userDataTypeCompileEntity)
            {
                return userDataTypeCompileEntity.IecplObject;
            }
            // Any other entity type ends here, which also aborts every caller that needs the
            // object.
            throw new NotSupportedException("The compile entity type '" + compileEntity.EntityType + "' is not supported.");
        }

        /// <summary>
        /// The handle is created before the entity's block interface is added to the session's
        /// interface environment.
        /// </summary>
        public ICompilerHandle GetInitializedBackgroundCompilerHandle(ITiaCompileSession compileSession, ICompileEntity compileEntity)
        {
            var compilerHandle = compileSession.CompilationServiceFactory.CreateEntityCompiler(compileEntity, compileSession);

            // prepare platform compile data
            PrepareCompileData(compileSession, compileEntity);
            return compilerHandle;
        }

        /// <summary>
        /// Removes the KHP_OutOfDate expando attribute and sets the make level to Released.
        /// </summary>
        public void ResetMakeLevels(IIECPLObject iecplObject)
        {
            // Clear now the expando block attribute!
            iecplObject.RemoveExpandoBlockAttribute("KHP_OutOfDate");
            MakeUtilities.SetMakeLevel(iecplObject.CoreObject, MakeLevel.Released, false);
        }

        public void SetMakeLevelBody(IIECPLObject iecplObject)
        {
            MakeUtilities.SetMakeLevel(iecplObject.CoreObject, MakeLevel.Body, true);
        }

        #endregion

        #region Members

        private void PrepareCompileData(ITiaCompileSession compileSession, ICompileEntity compileEntity)
        {
            var iec = GetIecplObject(compileEntity);

            compileSession.BlockInterfaceEnvironmentSession.AddToEnvironment(iec.BlockInterface);
        }

        /// <summary>
        /// Returns false when the object has no protection service. Full know-how protection counts
        /// only when locked, not a library element, and the object is neither an instance DB nor a
        /// global DB. A locked global DB therefore returns false unless it is partially protected.
        /// Locked partial protection counts regardless of those checks.
        /// </summary>
        private static bool IsLockedKhpBlock(IIECPLObject iecplObject)
        {
            var protection = iecplObject.GetLanguageService<IIecplObjectProtection>();
            if (protection == null)
            {
                return false;
            }

            bool isKhpBlock;
            if (protection.Protection == ProtectionMode.KnowHowProtect && protection.IsUnlocked == false && !iecplObject.CoreObject.IsLibElement())
            {
                var dataBlock = iecplObject as IDataBlock;
                if (dataBlock is null || !dataBlock.IsIDB && !(dataBlock.Kind == BlockKind.GlobalDB))
                {
                    isKhpBlock = true;
                }
                else
                {
                    isKhpBlock = false;
                }
            }
            else
            {
                isKhpBlock = false;
            }
            var isPartialKhpBlock = protection.Protection == ProtectionMode.PartialKnowHowProtection && protection.IsUnlocked == false;

            return isKhpBlock || isPartialKhpBlock;
        }

        private bool DeepCheckNeeded(ICompileEntity compileEntity)
        {
            // True if the build asks for a deep check or a full rebuild, or if the object's
            // current make level has the Interface flag.
            return m_MakeContext.BuildParameter.DeepCheck ||
                   m_MakeContext.BuildParameter.RebuildAll ||
                   CoreObjectAccess.Instance.GetMakeLevel(GetIecplObject(compileEntity)).HasFlag(MakeLevel.Interface);
        }

        #endregion
    }
}
