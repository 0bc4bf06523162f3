using System;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.TriggerConditionDialog
{
    /// <summary>
    /// Both Show methods take the current trigger and return the dialog outcome through result. The
    /// out value is assigned on every normal return, so it can be passed to ApplyResult.
    /// </summary>
    public interface ITriggerConditionDialogSupport
    {
        /// <summary>
        /// This method is used by the environment of the Block Editor to show the Trigger condition dialog
        /// </summary>
        /// <param name="defaultTrigger">In this DebugTrigger the current trigger is serlaized.</param>
        /// <param name="result">In this enumeration the result of the dialog is given back.</param>        
        /// <returns>True, if the dialog result and the changed DebugTrigger could be updated.</returns>
        Boolean ShowBlockDialog(IDebugTrigger defaultTrigger, out TriggerConditionDialogResult result);

        /// <summary>
        /// This method is used by the environment of the Block Editor to show the Trigger condition dialog.
        /// All breakpoints at instructions are listed.
        /// </summary>
        /// <param name="defaultTrigger">In this DebugTrigger the current trigger is serlaized.</param>
        /// <param name="result">In this enumeration the result of the dialog is given back.</param>        
        /// <returns>True, if the dialog result and the changed DebugTrigger could be updated.</returns>
        Boolean ShowBreakpointDialog(IDebugTrigger defaultTrigger, out TriggerConditionDialogResult result);

        /// <summary>
        /// This method is used by the environment of the Block Editor to apply the condtion changes
        /// </summary>
        /// <param name="breakpoint">In this object the breakpoint of the dialog's / result are given.</param>
        /// <param name="result">In this enumeration the result of the dialog is given to applay.</param>
        /// <returns>The breakpoint's result corresponding to the given dialog's result</returns>
        IBreakpointResult ApplyResult(IBreakPoint breakpoint, TriggerConditionDialogResult result);
    }
}
