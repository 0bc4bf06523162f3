/*
 * Base for compile strategies: GetInitializedCompiler adds the entity's block interface to the
 * session and then builds its compiler, and SynchronizeAndLogResult later records the compile
 * outcome on the IECPL object, logs it, runs the handle's synchronizer and ends the entity's
 * MakeSingleItem trace. The success flag covers every result passed in, so a derived strategy can
 * read it once all entities are done.
 */
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal.CompileSupport;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeModel;
using Siemens.Welrator.Lang.Build.DOL.TIA.Tracing;
using Siemens.Welrator.Lang.Build.DOLInternal.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Strategy
{
    internal abstract class CompileStrategyBase
    {
        protected IParallelMakeLogger Logger { get; }
        /// <summary>
        /// Stays true only while every result reported through SynchronizeAndLogResult succeeded;
        /// for results true, false, true it ends false and never turns true again.
        /// </summary>
        protected bool CompileSuccessful => m_CompileSuccessful;

        private bool m_CompileSuccessful = true;

        protected CompileStrategyBase(IParallelMakeLogger logger)
        {
            Logger = logger;
        }

        protected void SynchronizeAndLogResult(ICompileTaskData data, ICompilerHandle compileHandle, CompileResult compileResult)
        {
            var compileLogger = Logger.GetOrCreateCompileLogger(compileResult.CompiledEntity);

            m_CompileSuccessful &= compileResult.CompileSuccessful;
            // A success clears the body make level and marks the object up to date; a failure sets
            // the body make level and leaves the object needing a binary compile.
            if (compileResult.CompileSuccessful)
            {
                ResetMakeLevelBody(data.IecplObject);
                SetCompileStateToUpToDate(data.IecplObject);
                compileLogger.LogResult("BL_COMPILE_SUCCEEDED", null);
            }
            else
            {
                SetMakeLevelBody(data.IecplObject);
                SetCompileStateToBinary(data.IecplObject);
                compileLogger.LogResult("BL_COMPILE_FAILED", null);
            }

            var compileSynchronizer = compileHandle.CreateSynchronizer(compileLogger, compileResult);
            compileSynchronizer.Synchronize();

            // Ends the trace keyed by the compiled entity; with no open trace under that key, or
            // tracing off, this has no effect.
            ActionTracer.Stop(CommonMakeActions.MakeSingleItem, compileResult.CompiledEntity);
        }

        protected ICompilerHandle GetInitializedCompiler(ITiaCompileSession compileSession,
            ICompileEntity compileEntity)
        {
            // The interface is added to the session's environment before the compiler is created
            // from that same session.
            PrepareCompileData(compileSession, compileEntity);
            return compileSession.CompilationServiceFactory.CreateEntityCompiler(compileEntity, compileSession);
        }

        private void PrepareCompileData(ITiaCompileSession compileSession, ICompileEntity compileEntity)
        {
            // Returning here also keeps dummy entities out of GetIecplObject, even though they
            // implement IBlockCompileEntity.
            if (compileEntity is DummyCompileEntity)
            {
                return;
            }
            var iecplObject = GetIecplObject(compileEntity);
            compileSession.BlockInterfaceEnvironmentSession.AddToEnvironment(iecplObject.BlockInterface);
        }

        private IIECPLObject GetIecplObject(ICompileEntity compileEntity)
        {
            // Only block and user data type entities yield an IECPL object; any other type ends in
            // NotSupportedException naming its EntityType.
            switch (compileEntity)
            {
                case IBlockCompileEntity blockEntity:
                    return blockEntity.IecplObject;
                case IUserDataTypeCompileEntity udtEntity:
                    return udtEntity.IecplObject;
            }

            throw new System.NotSupportedException($"The compile entity type '{compileEntity.EntityType}' is not supported.");
        }

        private void ResetMakeLevelBody(IIECPLObject iecplObject)
        {
            iecplObject.CoreObject.SetMakeLevel(MakeLevel.Body, false);
        }

        private void SetMakeLevelBody(IIECPLObject iecplObject)
        {
            iecplObject.CoreObject.SetMakeLevel(MakeLevel.Body);
        }

        private void SetCompileStateToUpToDate(IIECPLObject iecplObject)
        {
            iecplObject.CompileState = CompileNeededFor.Up2Date;
        }

        private void SetCompileStateToBinary(IIECPLObject iecplObject)
        {
            iecplObject.CompileState = CompileNeededFor.Binary;
        }
    }
}
