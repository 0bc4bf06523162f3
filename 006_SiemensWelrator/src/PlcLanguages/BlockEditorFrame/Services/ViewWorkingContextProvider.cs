/*
 * Gets the working context for a core object by executing a private command whose target just
 * returns the command's own working context. Results are cached per core object in a
 * ConditionalWeakTable, so an entry lasts only while its core object is still reachable. Later
 * lookups for the same object skip the command entirely.
 */
using System;
using System.Runtime.CompilerServices;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.VB.Client;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services
{
    /// <inheritdoc/>
    public class ViewWorkingContextProvider : IViewWorkingContextProvider
    {
        private readonly ICommandProcessor m_CommandProcessor;
        /// <summary>
        /// Keys are held weakly, and each value stays alive only as long as its key does.
        /// </summary>
        private readonly ConditionalWeakTable<ICoreObject, IWorkingContext> m_LookupCache = new ConditionalWeakTable<ICoreObject, IWorkingContext>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewWorkingContextProvider"/> class.
        /// </summary>
        /// <param name="commandProcessor">Command processor for trigger the desired command.</param>
        public ViewWorkingContextProvider(ICommandProcessor commandProcessor)
        {
            m_CommandProcessor = commandProcessor;
        }

        IWorkingContext IViewWorkingContextProvider.GetViewWorkingContext(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            IWorkingContext cachedWorkingContext;
            // On a cache hit, no command is executed.
            if (m_LookupCache.TryGetValue(coreObject, out cachedWorkingContext))
            {
                return cachedWorkingContext;
            }
            else
            {
                var workingContext = GetViewWorkingContext(coreObject);
                // The result is cached even if it is null, so the command runs once per core
                // object.
                m_LookupCache.Add(coreObject, workingContext);
                return workingContext;
            }
        }

        private IWorkingContext GetViewWorkingContext(ICoreObject coreObject)
        {
            // The core object goes in as the command's object array. The answer is read from
            // command.WorkingContext after Execute, not from the CommandResult.
            var command = m_CommandProcessor.CreateCommand(CommandTarget.CommandID, new[] { coreObject });
            // Input validation is turned off for this lookup command.
            command.Arguments["RequiresInputValidation"] = false;
            m_CommandProcessor.Execute(command);

            return command.WorkingContext;
        }

        [CommandResponsible(CommandResponsible.DefaultDefinition)]
        private sealed class CommandTarget : DlcBase, ICommandTarget
        {
            public const string CommandID = "IECPL.BlockEditorFrame.GetViewWorkingContext";

            string ICommandTarget.CreateMacro(ICommand command)
            {
                return String.Empty;
            }

            CommandResult ICommandTarget.Execute(ICommand command)
            {
                if (command == null)
                {
                    throw new ArgumentNullException("command");
                }

                // Sends the command's working context back as the OK result.
                return new CommandResult(CommandReturnCodes.OK, command.WorkingContext);
            }

            void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
            {
                MultiLanguageString description = null;
                tooltipText = null;
                simpleDescription = detailedDescription = description;
            }

            TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
            {
                return TargetUndoBehavior.NotUndoable;
            }

            bool ICommandTarget.IsResponsible(ICommand command)
            {
                return true;
            }

            bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
            {
                return true;
            }
        }
    }
}
