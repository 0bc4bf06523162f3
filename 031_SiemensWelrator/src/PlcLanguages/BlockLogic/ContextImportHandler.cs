using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Forwards import commands to the generic import handler, first storing the software import
    /// options taken from the command arguments.
    /// </summary>
    internal class ContextImportHandler : DlcBase, ICommandTarget
    {
        private IOpnsUndoDescriptionProvider m_OpnsUndoDescriptionProvider;

        public ContextImportHandler(IOpnsUndoDescriptionProvider opnsUndoDescriptionProvider)
        {
            if (opnsUndoDescriptionProvider == null)
            {
                throw new ArgumentNullException("opnsUndoDescriptionProvider");
            }
            m_OpnsUndoDescriptionProvider = opnsUndoDescriptionProvider;
        }

        public ContextImportHandler()
        {
            m_OpnsUndoDescriptionProvider = new OpnsUndoDescriptionProvider();
        }

        #region ICommandTarget Members

        /// <summary>
        /// does nothing
        /// </summary>
        /// <param name="command">not used </param>
        /// <returns>string.Empty</returns>
        public string CreateMacro(ICommand command)
        {
            return String.Empty;
        }

        /// <summary> 
        /// Executes the command.
        /// </summary>
        /// <param name="command">command with command objects</param>
        /// <returns>CommandReturnCode</returns>
        public CommandResult Execute(ICommand command)
        {
            if( command == null)
            {
                throw new ArgumentNullException("command");
            }

            // The option is reset on every call so that a value from an earlier import cannot
            // carry over when this command supplies none.
            OpnsStaticHelper2.SWImportOptions = SWImportOptions.None;
            // A missing argument list, or one of a different type, leaves the option at None.
            IList<KeyValuePair<string, object>> parameters = command.Arguments["Parameters"] as IList<KeyValuePair<string, object>>;
            if (parameters != null)
            {
                foreach (var kvp in parameters)
                {
                    // Only the first matching key counts. Its value must be an SWImportOptions, or
                    // the cast throws.
                    if (kvp.Key.Equals("swImportOptions"))
                    {
                        OpnsStaticHelper2.SWImportOptions = (SWImportOptions)kvp.Value;
                        break;
                    }
                }
            }

            // As with export, the target is swapped to the generic handler only for this call and
            // restored afterwards.
            command.CommandTarget = WorkingContext.DlcManager.Load("Siemens.Automation.DataExchange.Import.ContextImportHandler", true) as ICommandTarget;            
            CommandResult result = command.CommandTarget.Execute(command);
            command.CommandTarget = this;

            return result;
        }

        /// <summary>
        /// Returns a localized description of the command.
        /// </summary>
        /// <param name="command">command</param>
        /// <param name="simpleDescription">simple description</param>
        /// <param name="detailedDescription">detailed description</param>
        /// <param name="tooltipText">tooltip text</param>
        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = detailedDescription = tooltipText = m_OpnsUndoDescriptionProvider.GetDescription(command);
        }

        /// <summary>
        /// the command is executed without being recorded.
        /// </summary>
        /// <param name="command">the command to examine</param>
        /// <returns>TargetUndoBehavior.None</returns>
        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.None;
        }

        /// <summary>
        /// Checks whether this command target is responsible for the specified command.
        /// </summary>
        /// <param name="command">command to check for responsibilty</param>
        /// <returns>true, if the command target is responsible for the specified command</returns>
        public bool IsResponsible(ICommand command)
        {
            if (command == null) throw new ArgumentNullException("command");

            if (command.CommandID == "DataExchange.ContextImportHandler") return true;

            return false;
        }

        /// <summary>
        /// Updates the state of the command UI.
        /// </summary>
        /// <param name="command">command</param>
        /// <param name="updateUI">ui update object</param>
        /// <returns>returns true</returns>
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if( updateUI == null)
            {
                throw new ArgumentNullException("updateUI");
            }

            // When command is null, IsResponsible throws, so this method rejects a null command
            // too.
            updateUI.Enabled = this.IsResponsible(command);
            return true;
        }

        #endregion
    }
}
