/*
 * Gives compile strategies the shared steps of a body compile. Body preparation and foreground
 * compile each return true on success. The other steps are getting an initialized background
 * compiler handle for a session and entity, logging a result while updating make state, and
 * logging an internal compile error. The services also map a compile entity back to its
 * IIECPLObject and expose the parallel make logger and make notifier. The default-error flag of
 * LogResultAndUpdateMakeState defaults to false.
 */
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Notification;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Strategy
{
    internal interface ISharedCompileStrategyServices
    {
        IParallelMakeLogger ParallelMakeLogger { get; }

        /// <returns>true if body preparation was successful</returns>
        bool PerformBodyPreparationPhase(ICompileEntity compileEntity,
            ITiaCompileSession compileSession);

        /// <returns>true if the compile was successful</returns>
        bool PerformForegroundCompilePhase(ICompileEntity compileEntity,
            ITiaCompileSession compileSession);

        ICompilerHandle GetInitializedBackgroundCompilerHandle(ITiaCompileSession compileSession,
            ICompileEntity compileEntity);

        void LogResultAndUpdateMakeState(ICompileEntity entity, bool compileSuccessful, bool logDefaultError = false);

        void LogInternalCompileError(ICompileEntity entity);

        IIECPLObject GetIecplObject(ICompileEntity compileEntity);

        INotifyOnMake NotifyOnMake { get; }
    }
}
