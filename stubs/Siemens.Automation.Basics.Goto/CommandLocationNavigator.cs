// Stand-in for the host framework: Siemens.Automation.Basics.Goto.CommandLocationNavigator, a message's location that
// is reached by running a command (e.g. opening an editor with its properties dialog).
using System;
using Siemens.Automation.CommonServices;

namespace Siemens.Automation.Basics.Goto
{
    public class CommandLocationNavigator : ILocationNavigator
    {
        private readonly ICommand m_Command;

        public CommandLocationNavigator(ICommand command)
        {
            m_Command = command;
        }

        // The location of a command never changes.
        public event EventHandler Changed { add { } remove { } }

        public MultiLanguageString LocationText
        {
            get { return null; }
        }

        public bool CanGoto(IWorkingContext wc)
        {
            return m_Command != null && wc != null && wc.DlcResolver.TryGet(out ICommandProcessor commandProcessor);
        }

        public void Goto(IWorkingContext wc, IMessageCell info)
        {
            if (CanGoto(wc))
            {
                wc.DlcResolver.Get<ICommandProcessor>().Execute(m_Command);
            }
        }
    }
}
