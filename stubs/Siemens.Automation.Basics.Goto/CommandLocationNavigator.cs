// Stand-in for the host framework: Siemens.Automation.Basics.Goto.CommandLocationNavigator, a message's location that
// is reached by running a command (e.g. opening an editor with its properties dialog).
using System;
using Siemens.Automation.CommonServices;

namespace Siemens.Automation.Basics.Goto
{
    public class CommandLocationNavigator : ILocationNavigator
    {
        private readonly ICommand m_Command;
        private readonly ILocationNavigator m_Inner;

        public CommandLocationNavigator(ICommand command)
        {
            m_Command = command;
        }

        // The command opens the editor; the inner navigator gives the text and the check, and goes on to its
        // location inside the editor (the safety parts pass their own navigator so).
        public CommandLocationNavigator(ICommand command, ILocationNavigator inner)
            : this(command)
        {
            m_Inner = inner;
        }

        // The location of a command never changes.
        public event EventHandler Changed { add { } remove { } }

        public MultiLanguageString LocationText
        {
            get { return m_Inner != null ? m_Inner.LocationText : null; }
        }

        public bool CanGoto(IWorkingContext wc)
        {
            if (m_Inner != null)
            {
                return m_Inner.CanGoto(wc);
            }
            return m_Command != null && wc != null && wc.DlcResolver.TryGet(out ICommandProcessor commandProcessor);
        }

        public void Goto(IWorkingContext wc, IMessageCell info)
        {
            if (m_Command != null && wc != null && wc.DlcResolver.TryGet(out ICommandProcessor commandProcessor))
            {
                commandProcessor.Execute(m_Command);
            }
            if (m_Inner != null && m_Inner.CanGoto(wc))
            {
                m_Inner.Goto(wc, info);
            }
        }
    }
}
