/*
 * Holds the state of one body compile task: its BodyCompileInputData, the compile entity and
 * block, and the body preparation result. It also holds nullable foreground and background compile
 * results, background synchronize and time-exceeded flags, and a settable wait handle. The
 * IsBackgroundCompileTask and ShouldExecuteBackgroundCompile flags are read-only.
 */
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Platform.DOLInternal.Tasks;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Strategy
{
    internal interface ICompileTaskData
    {
        bool BodyPreparationResult { get; set; }
        bool? ForegroundCompileResult { get; set; }
        bool? BackgroundCompileResult { get; set; }
        bool BackgroundCompileSynchronizeExecuted { get; set; }
        bool BackgroundCompileTimeExceeded { get; set; }
        bool IsBackgroundCompileTask { get; }
        bool ShouldExecuteBackgroundCompile { get; }
        IWaitHandle WaitHandle { get; set; }

        BodyCompileInputData Data { get; }
        ICompileEntity CompileEntity { get; }
        /// <summary>
        /// The block compiled, as the input data holds it.
        /// </summary>
        Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject IecplObject { get; }
    }
}
