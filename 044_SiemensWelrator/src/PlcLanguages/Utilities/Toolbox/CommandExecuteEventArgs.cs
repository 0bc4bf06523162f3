/*
 * Event data carrying the executed command; CommandID reads the identifier from that command on
 * each access.
 */
using System;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
    public class CommandExecuteEventArgs : EventArgs
    {
        private readonly ICommand m_Command;

        public string CommandID => m_Command.CommandID;

        public ICommand Command => m_Command;

        public CommandExecuteEventArgs(ICommand command)
        {
            m_Command = command;
        }
    }
}
