/*
 * Exposes the command target of a toolbox component by forwarding every ICommandTarget member to a
 * CommandDispatcher built over this instance. The constructor registers a delayed service for
 * ICommandTarget, so a lookup through GetService(Type) yields the dispatcher.
 * GetService<ICommandTarget>() instead returns this object, because it tests the instance itself
 * first.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Toolbox
{
    public class CommandTargetDlc : DlcBaseWithServices, ICommandTarget
    {
        /// <summary>
        /// Stays null until Commands is first read, so handlers can be registered at any point
        /// before the first command arrives.
        /// </summary>
        private CommandDispatcher m_Commands;

        /// <summary>The results its command handlers return, as the toolbox's command target base has them.</summary>
        protected static readonly CommandResult Handled = CommandResults.Handled();

        protected static readonly CommandResult NotHandled = CommandResults.NotHandled();

        /// <summary>
        /// Creates the dispatcher on first access and reuses it afterwards, so every forwarding
        /// member and the service callback share one instance.
        /// </summary>
        protected CommandDispatcher Commands => m_Commands ?? (m_Commands = new CommandDispatcher(this));

        public CommandTargetDlc()
        {
            // The callback ignores its container and type arguments, and creation waits until the
            // container resolves the service.
            AddService(typeof(ICommandTarget), new DelayCreateService((ServiceContainer container, System.Type serviceType) => Commands));
        }

        /// <summary>
        /// This member and those below only forward, so command handling depends entirely on what
        /// has been registered on Commands.
        /// </summary>
        bool ICommandTarget.IsResponsible(ICommand command)
        {
            return Commands.IsResponsible(command);
        }

        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            return Commands.UpdateCommandUI(command, updateUI);
        }

        CommandResult ICommandTarget.Execute(ICommand command)
        {
            return Commands.Execute(command);
        }

        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
        {
            return Commands.GetUndoBehavior(command);
        }

        string ICommandTarget.CreateMacro(ICommand command)
        {
            return Commands.CreateMacro(command);
        }

        void ICommandTarget.GetDescription(ICommand command, out Automation.Basics.MultiLanguageString simpleDescription, out Automation.Basics.MultiLanguageString detailedDescription, out Automation.Basics.MultiLanguageString tooltipText)
        {
            Commands.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
        }
    }
}
