/*
 * Runs caller-supplied delegates as undoable commands. OnPostAttach maps two command IDs to one
 * handler, which invokes every Action in the command's CommandObjects. Execute and IsResponsible
 * consult that table, so they can only be used after attachment. Descriptions come from a resource
 * ID and a resource type that the command passes as arguments, or stay empty when the ID argument
 * is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core.CommandTarget
{
    internal class GenericCommandTarget : AbstractDlc, ICommandTarget
    {
        // Fields
        private Dictionary<string, Func<ICommand, CommandResult>> m_ExecutionDictionary;

        private GenericCommandTarget()
        {
        }

        protected override void OnPostAttach()
        {
            // Both IDs run the same handler, and nothing in this class treats them differently.
            m_ExecutionDictionary = new Dictionary<string, Func<ICommand, CommandResult>>
            {
                {"S7FP.GenericCommand", CommandActionExecute },
                {"S7FP.GenericCommandAccessControlled", CommandActionExecute },
            };
        }

        string ICommandTarget.CreateMacro(ICommand command) => 
            null;

        CommandResult ICommandTarget.Execute(ICommand command)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));
            CommandResult returnValue;
            // Unlisted IDs give Unknown, in line with IsResponsible.
            if (m_ExecutionDictionary.ContainsKey(command.CommandID))
                returnValue = m_ExecutionDictionary[command.CommandID](command);
            else
                returnValue = new CommandResult(CommandReturnCodes.Unknown);
            return returnValue; 
        }
        void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription,
            out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));
            var description = new MultiLanguageString(string.Empty);
            // The resource type argument is read only when the resource ID key is present.
            if (command.Arguments.HasKeys && command.Arguments.AllKeys.Contains("S7FP.GenericCommandDescriptionResourceId"))
            {
                var resourceId = (string)command.Arguments["S7FP.GenericCommandDescriptionResourceId"];
                var resourceType = (Type)command.Arguments["S7FP.GenericCommandDescriptionResourceType"];
                description = new MultiLanguageString(resourceId, resourceType);
            }
            detailedDescription = description;
            simpleDescription = description;
            tooltipText = description;
            
        }

        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command) => 
            TargetUndoBehavior.Undoable;

        bool ICommandTarget.IsResponsible(ICommand command)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));
            return m_ExecutionDictionary.ContainsKey(command.CommandID);
        }

        /// <summary>
        /// Unlike the other targets, this one reports that it updated the command UI.
        /// </summary>
        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI) => 
            true;

        private CommandResult CommandActionExecute(ICommand command)
        {
            // Cast throws InvalidCastException at the first object that is not an Action, after
            // the earlier actions have already run.
            foreach (Action action in command.CommandObjects.Cast<Action>())
                action();

            // With no command objects the code is FailedIgnore; with one or more it is Ok. The
            // return value is true in both cases.
            return new CommandResult(command.CommandObjects.Count > 0 ? CommandReturnCodes.Ok : CommandReturnCodes.FailedIgnore, true);
        }
    }
}
