using System;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeModel;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.BlockInfoBasedEnvironmentModifying
{
    /// <summary>
    /// Resets the CpuSN timestamp of code and data blocks that had to be recompiled because of
    /// renumbering. Know-how-protected blocks are left untouched.
    /// </summary>
    class SetCodeModifiedForRenumberedBlocksTask : IBlockInfoBasedEnvironmentModifyingTask
    {
        public TaskPriority Priority { get; }

        public SetCodeModifiedForRenumberedBlocksTask(TaskPriority priority)
        {
            Priority = priority;
        }

        public EnvironmentModifyingMakeTaskResult Execute(IBlockInfo blockInfo, ICompileLogger compileLogger)
        {
            if (blockInfo == null)
            {
                throw new ArgumentNullException("blockInfo");
            }

            if (blockInfo.CompileEntity is CodeBlockCompileEntity || blockInfo.CompileEntity is DataBlockDataCompileEntity)
            {
                //since TIA 19 code modified time stamp is no longer affected by a recompile
                //for CpuSn to update correctly we have to manipulate the cpusn time stamp of the published block here
                IIECPLObject iecplObject = blockInfo.IECPLObject;
                if (!iecplObject.IsKnowHowProtectionActive(false)
                    //if renumbering was necessary compile dependents is set
                    && blockInfo.GetMakeLevel().HasFlag(MakeLevel.MakeLevelCompileDependent))
                {
                    // Setting the timestamp to default(DateTime) means DateTime.MinValue.
                    iecplObject.TimeStamps.Set(TimestampType.CpuSN, default(DateTime));
                }
            }

            var result = new EnvironmentModifyingMakeTaskResult
            {
                Success = true,
                AbortMake = false
            };

            return result;
        }
    }
}
