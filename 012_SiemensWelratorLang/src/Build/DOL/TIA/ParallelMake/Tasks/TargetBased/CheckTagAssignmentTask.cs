/*
 * Warns once per make when the cross-reference consistency service reports a tag-address problem
 * for the controller target. The warning's location opens the assignment list command on that
 * target, with a Filter display option set to UsedAddresses. The task reports success whether or
 * not a warning was logged and never aborts.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.Make.DOL.Logging;
using Siemens.Welrator.PlcLanguages.PLCrossRef;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.TargetBased
{
    internal class CheckTagAssignmentTask : IGlobalNonModifyingMakeTask
    {
        private readonly IXRefConsistencyService m_XRefConsistencyService;
        private readonly ICoreObject m_ControllerTarget;

        public TaskPriority Priority { get; }

        public CheckTagAssignmentTask(TaskPriority priority, IXRefConsistencyService xRefConsistencyService, ICoreObject controllerTarget)
        {
            Priority = priority;
            m_XRefConsistencyService = xRefConsistencyService ?? throw new ArgumentNullException(nameof(xRefConsistencyService));
            m_ControllerTarget = controllerTarget ?? throw new ArgumentNullException(nameof(controllerTarget));
        }

        public MakeTaskResult Init(IMakeContext context)
        {
            return new MakeTaskResult {AbortMake = false, Success = true};
        }

        public MakeTaskResult Execute(IReadOnlyBlockContainer blockContainer, IMakeContext context)
        {
            CheckTagAssignment(context.Logger);
            // Success stays true even when the warning was logged, because the finding is only a
            // warning.
            return new MakeTaskResult { Success = true, AbortMake = false };
        }

        private void CheckTagAssignment(IParallelMakeLogger logger)
        {
            const string commandId = "IECPL.XRefAssignmentListCommand";
            // Only a true result triggers the warning; false logs nothing.
            if (m_XRefConsistencyService.CheckTagAddresses(m_ControllerTarget))
            {
                // These are passed as custom display options, so the list opens with the
                // UsedAddresses filter applied.
                var customDisplayOptions = new NameObjectCollection { { "Filter", "UsedAddresses" } };
                var navigator = new GenericLocationNavigator(commandId, m_ControllerTarget, null, customDisplayOptions);
                logger.LogGeneralWarning("FeedbackBlocklogic", "BL_NOTASSIGNED_TAG",
                    new Automation.CommonServices.MessageCellParameters(navigator));
            }
        }
    }
}
