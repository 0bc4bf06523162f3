namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.Basics;

    /// <summary>
    /// Initializes <see cref="IndentedResult"/> only for the time it is shown and with its comment.
    /// </summary>
    public interface ICommandArgumentsCustomInitializer
    {
        /// <summary>
        /// Named argument collection applied when the command is run.
        /// </summary>
        NameObjectCollection CommandArgumentsCollection { get; }
    }
}
