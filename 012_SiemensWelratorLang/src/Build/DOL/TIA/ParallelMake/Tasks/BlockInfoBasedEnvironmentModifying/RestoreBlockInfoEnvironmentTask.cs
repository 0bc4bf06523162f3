/*
 * Restores the live object references of one block by running a fixed list of environment
 * restorers against it. Execute checks its arguments, then Restore casts the block's ident manager
 * to IIdentManager, registers with it with log messages ignored, opens a transaction, and calls
 * every restorer in list order inside that scope. The returned result always reports success
 * without aborting the make, so a failing restorer reaches the caller only as an exception.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying.RestoreEnvironment;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.BlockInfoBasedEnvironmentModifying
{
    class RestoreBlockInfoEnvironmentTask : IBlockInfoBasedEnvironmentModifyingTask
    {
        /// <summary>
        /// Restorers run in list order, and each one receives the same block and logger; an empty
        /// list leaves only the register and transaction scope.
        /// </summary>
        private readonly IList<IEnvironmentRestorer> m_Restorer;

        public TaskPriority Priority { get; }

        public RestoreBlockInfoEnvironmentTask(TaskPriority priority, IList<IEnvironmentRestorer> restorer)
        {
            m_Restorer = restorer ?? throw new ArgumentNullException("restorer");
            Priority = priority;
        }

        public EnvironmentModifyingMakeTaskResult Execute(IBlockInfo blockInfo, ICompileLogger compileLogger)
        {
            if (blockInfo == null)
                throw new ArgumentNullException("blockInfo");

            if (compileLogger == null)
                throw new ArgumentNullException("compileLogger");

            // The result is fixed before Restore runs and is returned unchanged.
            EnvironmentModifyingMakeTaskResult result = new EnvironmentModifyingMakeTaskResult
            {
                Success = true,
                AbortMake = false
            };

            Restore(blockInfo, compileLogger);
            return result;
        }

        /// <summary>
        /// Restores object references, e.g. idents and the block interface instances, from the non modifiable attributes of the interface to the live references in the object model.
        /// </summary>
        private void Restore(IBlockInfo blockInfo, ICompileLogger compileLogger)
        {
            var identManager = (IIdentManager)blockInfo.IECPLObject.IdentManager;
            // Both using blocks wrap the whole loop, so all restorers share one registration and
            // one transaction; these are disposed in reverse order when the loop ends or throws.
            using (identManager.Register(IdentManagerRegisterMode.IgnoreLogMessages))
            using (identManager.OpenTransaction())
            {
                foreach (var environmentRestorer in this.m_Restorer)
                {
                    environmentRestorer.Restore(blockInfo, compileLogger);
                }
            }
        }
    }
}
