/*
 * Routes each ICommandTarget call to the first registered handler whose IsResponsible returns true
 * for the command. Registration order therefore decides which handler wins when several claim the
 * same command. When no handler claims it, each member returns a neutral answer: NotHandled,
 * false, TargetUndoBehavior.Default, a null macro or null descriptions. Every call searches the
 * handlers again, and after Dispose no command is handled.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor
{
    /// <summary>
    /// The background logic of the instruction profile editor (a DLC the editor frame group keeps and disposes):
    /// routes the commands the editor gets to the command handlers registered with it, the views' command targets.
    /// </summary>
    internal class InstructionProfileEditorBackgroundLogic : InstructionProfileEditorDlcBase, ICommandTarget, IDisposable
    {
        /// <summary>
        /// The list keeps registration order, which is the order List.Find checks the handlers in.
        /// </summary>
        private readonly List<ICommandTarget> m_CommandHandlers = new List<ICommandTarget>();

        /// <summary>
        /// Routes the commands to the given handler too (after those registered before it).
        /// </summary>
        public void RegisterCommandHandler(ICommandTarget commandHandler)
        {
            // Null is rejected here because a null entry would make the Find lambda throw on every
            // later command.
            if (commandHandler == null)
            {
                throw new ArgumentNullException(nameof(commandHandler));
            }
            // Duplicates are not checked, but a second copy of a handler is never reached because
            // Find stops at the first match.
            m_CommandHandlers.Add(commandHandler);
        }

        private ICommandTarget GetResponsibleHandler(ICommand command)
        {
            // Find returns null when no handler matches. For example, if A and B are registered in
            // that order and both are responsible, A always gets the command.
            return m_CommandHandlers.Find(handler => handler.IsResponsible(command));
        }

        CommandResult ICommandTarget.Execute(ICommand command)
        {
            ICommandTarget handler = GetResponsibleHandler(command);
            return handler == null ? new CommandResult(CommandReturnCodes.NotHandled) : handler.Execute(command);
        }

        bool ICommandTarget.IsResponsible(ICommand command)
        {
            return GetResponsibleHandler(command) != null;
        }

        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            ICommandTarget handler = GetResponsibleHandler(command);
            return handler != null && handler.UpdateCommandUI(command, updateUI);
        }

        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
        {
            ICommandTarget handler = GetResponsibleHandler(command);
            return handler == null ? TargetUndoBehavior.Default : handler.GetUndoBehavior(command);
        }

        string ICommandTarget.CreateMacro(ICommand command)
        {
            return GetResponsibleHandler(command)?.CreateMacro(command);
        }

        void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription,
                                           out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // C# requires all three out values to be assigned, and the null-conditional call below
            // may be skipped, so they are set to null first.
            simpleDescription = null;
            detailedDescription = null;
            tooltipText = null;
            GetResponsibleHandler(command)?.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
        }

        public void Dispose()
        {
            // This only forgets the handlers; it does not dispose them.
            m_CommandHandlers.Clear();
        }
    }
}
