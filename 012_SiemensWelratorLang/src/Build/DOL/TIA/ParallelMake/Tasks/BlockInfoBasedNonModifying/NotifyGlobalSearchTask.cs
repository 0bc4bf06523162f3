/*
 * Prepares global search's object-changed handling for a block that is about to be compiled.
 * Execute passes the block's core object to the notifier only when the block's IECPL object
 * implements IBlockInternal and skips all other objects. Either way the task reports success
 * without aborting the make.
 */
using System;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.GlobalSearch;


namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.BlockInfoBasedNonModifying
{
    class NotifyGlobalSearchTask : IBlockInfoBasedNonModifyingMakeTask
    {
        readonly IGlobalSearchCompileNotifier m_GlobalSearchCompileNotifier;

        public TaskPriority Priority { get; }

        public NotifyGlobalSearchTask(
            TaskPriority priority, IGlobalSearchCompileNotifier globalSearchCompileNotifier)
        {
            Priority = priority;
            m_GlobalSearchCompileNotifier =
                globalSearchCompileNotifier ?? throw new ArgumentNullException("globalSearchCompileNotifier");
        }

        public MakeTaskResult Execute(IBlockInfo blockInfo, ICompileLogger compileLogger)
        {
            IIECPLObject iecplObject = blockInfo.IECPLObject;
            // A null IECPLObject fails this type test too, so it is skipped instead of throwing.
            if (iecplObject is IBlockInternal blockInternal)
            {
                m_GlobalSearchCompileNotifier.PrepareObjectChangedHandlerForCompile(blockInternal.CoreObject);
            }

            return new MakeTaskResult
            {
                Success = true,
                AbortMake = false
            };
        }
    }
}
