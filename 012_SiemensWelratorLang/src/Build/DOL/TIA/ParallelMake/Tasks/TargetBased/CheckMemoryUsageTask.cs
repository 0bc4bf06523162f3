/*
 * Checks a controller target's memory usage once per make and logs one warning for each memory
 * area that is out of range. Execute asks the resource information for a flag set of the
 * out-of-range areas. CheckMemInRange then tests each of five flags, and for each flag that is set
 * it logs a warning whose location opens the resources command on the controller target. The task
 * never fails or aborts the make, so problems surface only as warnings.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.PlcLanguages.PLCrossRef;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.TargetBased
{
    internal class CheckMemoryUsageTask : IGlobalNonModifyingMakeTask
    {
        private readonly IResourceInformations m_ResourceInformation;
        private readonly ICoreObject m_ControllerTarget;

        public TaskPriority Priority { get; }

        public CheckMemoryUsageTask(TaskPriority priority, IResourceInformations resourceInformation, ICoreObject controllerTarget)
        {
            Priority = priority;
            m_ResourceInformation = resourceInformation ?? throw new ArgumentNullException(nameof(resourceInformation));
            m_ControllerTarget = controllerTarget ?? throw new ArgumentNullException(nameof(controllerTarget));
        }

        public MakeTaskResult Init(IMakeContext context)
        {
            return new MakeTaskResult { AbortMake = false, Success = true };
        }

        public MakeTaskResult Execute(IReadOnlyBlockContainer blockContainer, IMakeContext context)
        {
            // The result is a flag set. For example, LoadMemRange | WorkMemRange yields two
            // warnings, BL_LOAD_DIM and BL_WORK_DIM, while None skips all five tests.
            var memoryIsNotInRange = m_ResourceInformation.CheckIfUsedMemoryInRange(m_ControllerTarget);
            if (memoryIsNotInRange != MemoryNotInRange.None)
            {
                CheckMemInRange(context.Logger, memoryIsNotInRange, MemoryNotInRange.LoadMemRange, "BL_LOAD_DIM");
                CheckMemInRange(context.Logger, memoryIsNotInRange, MemoryNotInRange.WorkMemRange, "BL_WORK_DIM");
                CheckMemInRange(context.Logger, memoryIsNotInRange, MemoryNotInRange.CodeSizeRange, "BL_CODE_DIM");
                CheckMemInRange(context.Logger, memoryIsNotInRange, MemoryNotInRange.DataSegSizeRange, "BL_DATA_DIM");
                CheckMemInRange(context.Logger, memoryIsNotInRange, MemoryNotInRange.RentMemRange, "BL_REM_DIM");
            }

            return new MakeTaskResult { Success = true, AbortMake = false };
        }

        /// <summary>
        /// Tests one flag with a bitwise AND, so several flags set in the same value each produce
        /// their own warning. The message id selects the text for that memory area.
        /// </summary>
        private void CheckMemInRange(Logging.IParallelMakeLogger logger, MemoryNotInRange memoryIsNotInRange, MemoryNotInRange flagToCheck, string messageId)
        {
            const string commandId = "IECPL.ResourcesCommand";
            if ((memoryIsNotInRange & flagToCheck) != MemoryNotInRange.None)
            {
                var locationNavigator = new Make.DOL.Logging.GenericLocationNavigator(commandId, m_ControllerTarget, null, null);
                logger.LogGeneralWarning("FeedbackBlocklogic", messageId, new Automation.CommonServices.MessageCellParameters(locationNavigator));
            }
        }
    }
}
