namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	using Siemens.Automation.CommonServices;

    /// <summary>
    /// Access class for delete blocks command.
    /// Enables the controller to consider components to delete itself, without
    /// having an explicit dependancy to these components.
    /// </summary>
    /// <remarks>
    /// Must be implemented by each block component (as a client) that wants
    /// to use optimized recycle bin delete block mechanism.
    /// </remarks>
    public interface IDeleteBlocksCommandAccess
    {
        /// <summary>
        /// Client callback for the command execute method.
        /// </summary>
        /// <remarks>Must be implemented by each client.</remarks>
        /// <param name="command">Delete command after serialization and
        /// deserialization process. The method must cast it to the proper command
        /// type.</param>
        CommandResult ExecuteDeleteBlocks(ICommand command);
    }
}
