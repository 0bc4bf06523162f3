// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor class PLICommandSentEventArgs:
// told when the text editor's logic sent a change command, with the command.
using System;

namespace Siemens.Automation.CommonServices.TextEditor
{
    public class PLICommandSentEventArgs : EventArgs
    {
        public PLICommandSentEventArgs(ICommand command)
        {
            Command = command;
        }

        public ICommand Command { get; }
    }
}
