/*
 * Stops running modify and peripheral-output jobs of variable tables after asking the user to
 * confirm. The caller passes three lists of tables, and when all of them are empty nothing
 * happens. Otherwise a job barrier exclusion over the configured synchronizer job ids is held
 * while one confirmation message is shown and, if the user accepts, the jobs are stopped. Tables
 * running modify jobs with failsafe operands are never stopped here; their presence makes the
 * method return false.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.Synchronizer;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.Welrator.PlcLanguages.VatService.Feedback;

namespace Siemens.Welrator.Lang.VatService.Jobs
{
    internal class JobTerminator : IJobTerminator
    {
        /// <inheritdoc />
        public JobTerminator(ISynchronizer threadSynchronizer, int[] synchronizerJobIds, IFeedbackService feedbackService)
        {
            ThreadSynchronizer = threadSynchronizer;
            SynchronizerJobIds = synchronizerJobIds;
            FeedbackService = feedbackService;
        }

        private int[] SynchronizerJobIds { get; }
        private ISynchronizer ThreadSynchronizer { get; }
        private IFeedbackService FeedbackService { get; }

        /// <inheritdoc />
        public virtual bool TryTerminatingRunningJobsWithUserFeedback(IList<IVarTable> peripheralOutputTables, IList<IVarTable> modifyJobTables, IList<IVarTable> modifyFailsafeOperandTables)
        {
            var isPeripheralOutputsEnabled = peripheralOutputTables.Count > 0;
            var isModifyJobRunning = modifyJobTables.Count > 0;
            var isModifyWithFailsafeOperandsRunning = modifyFailsafeOperandTables.Count > 0;

            // When all three lists are empty, no message is shown and no barrier is taken, and
            // this counts as success.
            if (!isPeripheralOutputsEnabled &&
                !isModifyJobRunning &&
                !isModifyWithFailsafeOperandsRunning)
            {
                return true;
            }

            // The exclusion is disposed when the block ends, including on the early false return,
            // so both the user prompt and the stopping run under it.
            using (ThreadSynchronizer.CreateJobBarrierExclusion(SynchronizerJobIds))
            {
                if (!RequestTerminatingRunningJobs(isPeripheralOutputsEnabled, isModifyJobRunning, modifyJobTables, isModifyWithFailsafeOperandsRunning, modifyFailsafeOperandTables))
                {
                    return false;
                }

                return TerminateRunningJobs(peripheralOutputTables, modifyJobTables, isModifyWithFailsafeOperandsRunning);
            }
        }

        private static bool TerminateRunningJobs(IList<IVarTable> peripheralOutputTables, IList<IVarTable> modifyJobTables, bool isModifyWithFailsafeOperandsRunning)
        {
            // Failsafe modify jobs cause a false result without stopping anything, even after the
            // user confirmed the message.
            if (isModifyWithFailsafeOperandsRunning)
            {
                return false;
            }

            if (modifyJobTables != null)
            {
                // Continuous write jobs are stopped on every modify table before peripheral
                // outputs are disabled on the tables of the other list.
                foreach (var table in modifyJobTables)
                {
                    table.StopJobs(VatJob.ContinuousWrite);
                }
            }

            if (peripheralOutputTables != null)
            {
                foreach (var table in peripheralOutputTables)
                {
                    table.DisablePeripheralOutputs();
                }
            }
            return true;
        }

        private bool RequestTerminatingRunningJobs(bool isPeripheralOutputsEnabled, bool isModifyJobRunning,
                                           IList<IVarTable> modifyJobTables, bool isModifyWithFailsafeOperandsRunning, IList<IVarTable> modifyFailsafeOperandTables)
        {
            // Exactly one message is shown, chosen by priority: failsafe modify first, then
            // peripheral outputs together with modify, then peripheral outputs alone, then modify
            // alone. A false answer from the message aborts the whole termination. Only the
            // failsafe and modify-only messages receive table names.
            if (isModifyWithFailsafeOperandsRunning)
            {
                if (!VarTableFeedback.ShowMessageModifyWithTriggerWithFailsafeOperandsIsStillRunning(FeedbackService.DefaultContext, GetTableNames(modifyFailsafeOperandTables)))
                {
                    return false;
                }
            }
            else if (isPeripheralOutputsEnabled & isModifyJobRunning)
            {
                if (!VarTableFeedback.ShowMessageModifyWithTriggerAndEnablePeripheryOutputsAreStillRunning(FeedbackService.DefaultContext))
                {
                    return false;
                }
            }
            else if (isPeripheralOutputsEnabled)
            {
                if (!VarTableFeedback.ShowMessageEnablePeripheryOutputsIsStillRunning(FeedbackService.DefaultContext))
                {
                    return false;
                }
            }
            else if (isModifyJobRunning)
            {
                if (!VarTableFeedback.ShowMessageModifyWithTriggerIsStillRunning(FeedbackService.DefaultContext, GetTableNames(modifyJobTables)))
                {
                    return false;
                }
            }
            return true;
        }

        private string GetTableNames(IEnumerable<IVarTable> tables)
        {
            var tableNames = string.Empty;
            // The set keeps each name once, in first-seen order. For tables named A, B, A the
            // result is "A, B", and a null or empty sequence yields an empty string.
            var addedNames = new HashSet<string>();

            if (tables != null)
            {
                foreach (var table in tables)
                {
                    if (addedNames.Add(table.Name))
                    {
                        if (!string.IsNullOrEmpty(tableNames))
                        {
                            tableNames += ", ";
                        }

                        tableNames += table.Name;
                    }
                }
            }
            return tableNames;
        }
    }
}
