using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.Interlock
{
    /// <summary>
    /// Provides functional capabilities determining whether a command to the CPU or the managed offline project can be executed.
    /// This is a contract for the interlock system of the PLAlto plus sync strategy. 
    /// The following use cases exists so far:
    /// - set a breakpoint
    /// - activate a breakpoint
    /// - execute callpath
    /// - execute program status (status/watch and force)
    /// - execute monitoring (including activate monitoring)
    /// Behavior:
    /// 
    ///            |error-free            p2o        | online                      
    ///  -------------------------------------------------------------
    ///  set       | OK                   OK         | non-synchronization
    ///
    /// 
    ///            |error-free                       | online                      
    ///  -------------------------------------------------------------
    ///  activate  | out of sync                     | out of sync                      
    ///                                              |
    ///            | in sync                         | non-synchronization
    ///                                              |
    ///  -------------------------------------------------------------
    /// 
    ///            |error-free                       | online                      
    ///  -------------------------------------------------------------
    ///  execute   | blocked                         | blocked                      
    ///                                              |
    ///            | enabled                         | non-synchronization
    ///  -------------------------------------------------------------
    /// </summary>
    public interface IOnlineInterlock
    {
        /// <summary>
        /// determines whether callpath can be set
        /// </summary>
        /// <returns>is set if callpath can be done</returns>
        bool CallpathCanBeSet();

        /// <summary>
        /// determines whether program status can be started
        /// </summary>
        /// <returns>is set if program status can be done</returns>
        bool ProgramStatusCanBeStarted();

        /// <summary>
        /// determines whether a certain breakpoint can be activated
        /// </summary>
        /// <param name="breakPoint">the breakpoint which is about to be activated</param>
        /// <returns>is set if breakpoint can be activated</returns>
        bool BreakpointCanBeActivated( IBreakPoint breakPoint );

        /// <summary>
        /// determines whether opening and monitoring a certain callee can be done without creaing a mismatch
        /// </summary>
        /// <param name="callee"></param>
        /// <returns></returns>
        bool OpenAndMonitorCanBeExecuted(ICoreObject callee);

        /// <summary>
        /// determines whether activating all breakpoints (disabled ones included) can be executed
        /// </summary>
        bool EnabledAllBreakpointsCanBeExecuted();
    }
}
