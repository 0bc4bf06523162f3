using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
  /// <summary>
  /// A delegate which will be called when a TIA command shall be executed.
  /// </summary>
  public delegate CommandResult CommandExecuteDelegate(ICommand command);

  /// <summary>
  /// A delegate which will be invoked when the requester shall decide if the command is visible and enabled.
  /// </summary>
  public delegate bool CommandUpdateUIDelegate(ICommand command, ICommandUIUpdate updateUI);

  /// <summary>
  /// The CommandOriginator implements the command pattern.
  /// The ICommandRequester will call Execute() when a command shall be executed and UpdateUI() if the requester needs information about the availabilty of the command.
  /// The CommandOriginator also realizes the composite pattern to allow multiple eventhandlers for the same command.
  /// </summary>
  public interface ICommandHandler : ICommandTarget
  {
    /// <summary>
    /// The ID of the command to handle. This string is used on the command requester side to find appropriate command implementors.
    /// </summary>
    string CommandID { get; }

    /// <summary>
    /// The action to perform on a command. Identical to ICommandTarget.Execute().
    /// </summary>
    CommandExecuteDelegate ExecuteAction { get; set; }

    /// <summary>
    /// The UI update action to perform.
    /// </summary>
    CommandUpdateUIDelegate UpdateUI { get; set; }

    /// <summary>
    /// Specifies the undo behaviour of the command handler.
    /// </summary>
    TargetUndoBehavior UndoBehavior { get; set; }
  }

  /// <summary>
  /// INotifyPropertyChanged has been added to allow menu/commandbutton validation. Observing the Checked and Enabled properties is necessary, when using data binding.
  /// </summary>
  public interface IUICommandHandler : ICommandHandler
  {
    /// <summary>
    /// Command enabled by default but by setting this property to false you can disable the Command.
    /// </summary>
    bool Enabled
    {
      // Enabled defaults to true by contract.
      get;
      set;
    }

    /// <summary>
    /// Command unchecked by default but this property can be set to true to check it.
    /// </summary>
    bool Checked
    {
      // Checked defaults to false by contract.
      get;
      set;
    }
  }

  /// <summary>
  /// This interface is used by clients, which want to register a service being a ICommandTarget with a ICommandRequester.
  /// </summary>
  public interface ICommandContainer
  {
    /// <summary>
    /// Adds an object which shall be triggered when the given command id can be processed.
    /// </summary>
    void Add(string commandID, ICommandTarget commandTarget);

    /// <summary>
    /// Adds an object which shall be triggered when one of the given command ids can be processed.
    /// </summary>
    void Add(string[] commandIds, ICommandTarget commandTarget);

    /// <summary>
    /// Removes an association between an id and an originator.
    /// </summary>
    void Remove(string commandID);
  }
}
