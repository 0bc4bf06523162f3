namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    using System;

    using Siemens.Automation.ObjectFrame;

    /// <summary>
    /// Debug service interface used from the editors.
    /// 
    /// This interface is generic for all language types and targets, thus called 'support'.
    /// </summary>
    public interface IBreakpointEditorSupport
    {
        /// <summary>
        /// The block id of the edited block.
        /// Needed to NotifyCallEnvironmentChanged() in the debugger.
        /// 
        /// see: "IBreakpointService.RegisterEditor()"
        /// </summary>
        ObjectId BlockId
        {
            // Must stay the same while the editor is registered, since notifications are matched
            // by this id.
            get;
        }

        /// <summary>
        /// Fires when the call environment changes.
        /// 
        /// see: "IBreakpointService.RegisterEditor()"
        /// </summary>
        event EventHandler<CallEnvironmentChangedEventArgs> CallEnvironmentChanged;

        /// <summary>
        /// true if the program run is active.
        /// </summary>
        bool IsProgramStatusStartingOrRunning();

        /// <summary>
        /// Checks if the call environment is set.
        /// The call environment is fix for CPUs with service level 'SL_User_Debug' or 'SL_System_Debug' but
        /// must be set with the call environment for service level 'SL_Fixed_Debug' at cold start.
        /// </summary>
        /// <returns>True if the call environment is set.</returns>
        bool IsCallEnvironmentSet();
    }
}
