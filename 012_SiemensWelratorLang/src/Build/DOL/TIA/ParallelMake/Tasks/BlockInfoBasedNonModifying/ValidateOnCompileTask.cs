/*
 * Runs the block's compile-time validation and reports its outcome as the task result. The first
 * run has no feedback context, and only when it fails is validation run again with the compile
 * logger as the feedback context, so messages are written for failing blocks only.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.BlockInfoBasedNonModifying
{
    class ValidateOnCompileTask : IBlockInfoBasedNonModifyingMakeTask
    {
        public TaskPriority Priority { get; }

        public ValidateOnCompileTask(TaskPriority priority)
        {
            Priority = priority;
        }

        public MakeTaskResult Execute(IBlockInfo blockInfo, ICompileLogger compileLogger)
        {
            IIECPLObject iecplObject = blockInfo.IECPLObject;
            bool success = iecplObject.BuildInfo.ValidateOnCompile((IFeedbackContext)null, false);
            if (!success)
            {
                // The return value of this second run is ignored; Success always comes from the
                // first run.
                iecplObject.BuildInfo.ValidateOnCompile((IFeedbackContext)compileLogger, false);
            }

            return new MakeTaskResult
            {
                Success = success,
                AbortMake = false
            };
        }
    }
}
