// Stands in for the host framework's Siemens.Automation.CommonServices event data CommandCancelEventArgs, as the PLC languages name it.
namespace Siemens.Automation.CommonServices
{
    public class CommandCancelEventArgs : System.EventArgs
    {
        public CommandCancelEventArgs()
        {
        }

        public CommandCancelEventArgs(ICommand rootCommand)
        {
            RootCommand = rootCommand;
        }

        /// <summary>The command the running one is part of (itself where it is no part of another).</summary>
        public ICommand RootCommand { get; }
    }
}
