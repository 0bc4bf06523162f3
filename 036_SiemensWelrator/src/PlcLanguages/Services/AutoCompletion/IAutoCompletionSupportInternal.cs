using System.ComponentModel;
using Siemens.Automation.FrameApplication.WindowManager;

namespace Siemens.Welrator.PlcLanguages.Services.AutoCompletion
{
  /// <summary>
  /// internal interface that holds the internal methods and properties to support instructions etc.
  /// </summary>
  public interface IAutoCompletionSupportInternal : IAutoCompletionSupport
  {
    /// <summary>
    /// Occurs when the AutoCompletionSolutionProvider filters the solutions.
    /// Filtering can be cancelled by setting <see cref="CancelEventArgs.Cancel"/> true.
    /// </summary>
    event CancelEventHandler Filtering;
    
    /// <summary>
    /// Occurs when the auto-complete-button is clicked.
    /// </summary>
    event System.EventHandler ButtonClicked;

    /// <summary>
    /// Gets provided options for taskcard editors and block editors.
    /// </summary>
    IAutoCompletionAdditionalOptions AdditionalOptions { get; }
      
    /// <summary>
    /// Gets the view session state of the auto-completion support.
    /// </summary>
    IViewSessionState SessionState { get; }

    /// <summary>
    /// newly create a clone
    /// </summary>
    /// <returns>a new instance that may be used and configured independently.</returns>
    IAutoCompletionSupportInternal Clone();

  }
  /// <summary>
  /// Provides a factory for <see cref="IAutoCompletionSupportInternal"/> implementations.
  /// </summary>
  public interface IAutoCompletionSupportInternalFactory
  {
    /// <summary>
    /// Creates an AutoCompletionSupport for the given reference block
    /// </summary>
    /// <param name="referenceBlock">reference block to configure the supports behavior, capabilities etc.</param>
    /// <returns>an instance of type <see cref="IAutoCompletionSupportInternal"/></returns>
    IAutoCompletionSupportInternal Create(Siemens.Welrator.PlcLanguages.BlockLogic.IBlock referenceBlock);
    
    /// <summary>
    /// Factory method for auto completion support for a supplied instruction service.
    /// </summary>
    /// <param name="controllerTarget">a valid controller target or a default controller target. Must not be null</param>
    /// <returns>an instance of type <see cref="IAutoCompletionSupportInternal"/></returns>
    IAutoCompletionSupportInternal Create(Automation.ObjectFrame.ICoreObject controllerTarget);
  }

}
