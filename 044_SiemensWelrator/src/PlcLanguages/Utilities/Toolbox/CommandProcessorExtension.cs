using System.Collections;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
  /// <summary>
  /// Extension for ICommandProcessor.
  /// </summary>
  public static class CommandProcessorExtension
  {
    /// <summary>
    /// Executes the SetProperty command. If <c>commandObjects</c> is null and <c>propertyAdapter</c> is
    /// provided and its owner is an ICoreObject, then the ICoreObject is used as command object.
    /// </summary>
    public static CommandReturnCodes ExecuteSetPropertyCommand(this ICommandProcessor commandProcessor, IPropertyAdapter destinationAdapter,
                                                               object attributeValue, IList commandObjects = null)
    {
      // A null processor yields Cancelled instead of throwing, so callers without a processor can
      // use the result directly.
      if (commandProcessor == null)
      {
        return CommandReturnCodes.Cancelled;
      }

      // The command id string must match the id the processor registers for the set-property
      // command; a mismatch fails at runtime, not at compile time.
      ICommand command = commandProcessor.CreateCommand("Common.SetProperty");
      command.Arguments.Add("PropertyAdapter", destinationAdapter);
      command.Arguments.Add("Value", attributeValue);
      command.CommandObjects = commandObjects;
      // Explicit command objects from the caller always win; the property owner is only a fallback
      // when none were given and the owner is an ICoreObject.
      if (commandObjects == null &&
        destinationAdapter != null &&
        destinationAdapter.PropertyOwner is ICoreObject
        )
      {
        // Add a command object, so that changes to already existing errors (which might also be located within different modules) are reverted by the undo manager.
        command.CommandObjects = new object[] { destinationAdapter.PropertyOwner };
      }

      // Only the return code is passed on; any other details of the command result are dropped
      // here.
      return commandProcessor.Execute(command).CommandResult.ReturnCode;
    }
  }
}
