using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// Interface for action functor.
    /// </summary>
    internal interface IActionFunctor
    {
        /// <summary>
        /// Do the action.
        /// </summary>
        /// <param name="viewWorkingContext">View working context.</param>
        /// <returns>Breakpoint result</returns>
        IBreakpointResultInternal DoAction(IWorkingContext viewWorkingContext);

        /// <summary>
        /// Do the negative action.
        /// </summary>
        /// <param name="viewWorkingContext">View working context.</param>
        /// <returns>Breakpoint result</returns>
        IBreakpointResultInternal DoNegativeAction(IWorkingContext viewWorkingContext);
    }
}
