using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// The trigger handler is the interface to manage triggers.
    /// </summary>
    internal interface ITriggerHandler
    {
        /// <summary>
        /// Gets the trigger condition.
        /// </summary>
        /// <value>The trigger condition.</value>
        IDebugTrigger TriggerCondition { get; }

        /// <summary>
        /// Set the trigger condition of the breakpoint.
        /// </summary>
        /// <param name="trigger">The new trigger condition.</param>
        /// <returns>
        /// <c>true</c> if new breakpoint (with valid trigger) has to be installed. <c>false</c> if the existing breakpoint have to be deleted to remove triggers.
        /// </returns>
        bool SetTriggerCondition(IDebugTrigger trigger);
    }
}
