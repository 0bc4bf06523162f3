using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions
{
  /// <summary>
  /// Runs work as commands inside a working context. The returned command is the one that was
  /// executed, so callers can inspect its result. Passing an undo description to
  /// ExecuteActionInCommand is what makes the action undoable; with the default null the action is
  /// not registered for undo.
  /// </summary>
  public interface IWorkingContextCommandFacade
  {
    /// <summary>
    /// Executes the specified command within the specified working context.
    /// </summary>
    /// <param name="wc">core object functioning as a working context</param>
    /// <param name="commandId">identifies the command to execute.</param>
    /// <param name="commandObject">optional object in which the command is executed</param>
    /// <param name="arguments">arguments to pass to the command.</param>
    /// <param name="commandTarget">target on which the command should be executed. </param>
    /// <returns>executed command</returns>
    ICommand ExecuteCommand(IWorkingContext wc, string commandId, object commandObject = null, NameObjectCollection arguments = null, ICommandTarget commandTarget = null);

    /// <summary>
    /// Treats <paramref name="action"/> as command.
    /// </summary>
    /// <param name="wc">core object functioning as a working context</param>
    /// <param name="action">method to execute</param>
    /// <param name="undoDescription">set value to register the method as undoable, e.g. new MultiLanguageString("Create Tag")</param> 
    /// <param name="undoBehavior">behavior in case an undo/redo operation should break the execution of the command</param>
    /// <returns>executed command</returns> 
    ICommand ExecuteActionInCommand(IWorkingContext wc, System.Action action, MultiLanguageString undoDescription = null, TargetUndoBehavior undoBehavior = TargetUndoBehavior.ContinueUnconditional);
  }
}
