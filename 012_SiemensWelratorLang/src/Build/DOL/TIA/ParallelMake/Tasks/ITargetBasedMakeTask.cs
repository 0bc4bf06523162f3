using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Scheduling;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks
{
    /// <summary>
    /// Interface for old make tasks regarding a processing target.
    /// </summary>
    internal interface ITargetBasedMakeTask
    {
        /// <summary>
        /// Gets the priority of the make task. A lower value means this task is executed first.
        /// </summary>
        int Priority { get; }

        /// <summary>
        /// Initializes the task with the given make context.
        /// </summary>
        /// <param name="context">The valid make context to work with.</param>
        /// <returns>The result of the make task.</returns>
        MakeTaskResult Init(IMakeContext context);

        /// <summary>
        /// Executes the given task.
        /// </summary>
        /// <param name="blockContainer">The block container holding all blocks of the target to process. All blocks to process are valid at this point.
        /// This mainly includes removed blocks, which are not present anymore. Also contains all deps which need a remake.</param>
        /// <param name="context">The make context to work with.</param>
        /// <returns>The result of the make task.</returns>
        MakeTaskResult Execute(IReadOnlyBlockContainer blockContainer, IMakeContext context);
    }
}
