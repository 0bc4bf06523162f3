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

        /// <summary>The event for the commands given, which run as parts of the root command.</summary>
        public CommandCancelEventArgs(ICommand rootCommand, ICommand[] commands)
            : this(rootCommand)
        {
            m_Commands = commands;
        }

        private readonly ICommand[] m_Commands;

        /// <summary>The command the running one is part of (itself where it is no part of another).</summary>
        public ICommand RootCommand { get; }

        /// <summary>The commands the event is raised for; null where it was raised for the root command alone.</summary>
        public ICommand[] GetCommands() => m_Commands;
    }
}
