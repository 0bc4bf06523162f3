/*
 * A command target that claims the common Paste, Copy, Cut and Delete commands and only greys them
 * out. Execute changes nothing: it returns True for those four IDs and False for any other.
 * Descriptions are empty, undo is off and no macro is produced, so the commands appear in menus
 * but do nothing.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Welrator.Safety.Core.CommandTarget;
using System;

namespace Siemens.Welrator.Safety.UI.CommandTarget
{
    internal class DisabledCommonCommandTargetUI : CommandTargetBase, ICommandTarget
    {
        /// <summary>
        /// The constructor is private, so other classes cannot create instances with new.
        /// </summary>
        private DisabledCommonCommandTargetUI()
        {
        }

        /// <summary>
        /// Returns null for every command, so no macro text is ever recorded.
        /// </summary>
        public string CreateMacro(ICommand command)
        {
            return null;
        }
     
        public CommandResult Execute(ICommand command)
        {
            if (command is null)
            {
                throw new ArgumentNullException("command");
            }
            // Execute does no work; the result only reports whether the ID is handled, e.g.
            // "Common.Copy" gives True and "Common.Undo" gives False.
            return new CommandResult(IsResponsible(command.CommandID) ? CommandReturnCodes.True : CommandReturnCodes.False);
        }
      
        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // All three out parameters receive the same empty MultiLanguageString instance.
            simpleDescription = (detailedDescription = (tooltipText = new MultiLanguageString(string.Empty)));
        }
       
        /// <summary>
        /// False for every command, because this target never changes data.
        /// </summary>
        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.False;
        }
        
        public bool IsResponsible(ICommand command)
        {
            if (command is null)
            {
                throw new ArgumentNullException("command");
            }
            return IsResponsible(command.CommandID);
        }
        
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            if (command is null)
            {
                throw new ArgumentNullException("command");
            }
            if (updateUi is null)
            {
                throw new ArgumentNullException("updateUi");
            }
            bool isResponsible = IsResponsible(command.CommandID);
            if (isResponsible)
            {
                // When isResponsible is true, this always gives disabled but visible.
                updateUi.Enabled = !isResponsible;
                updateUi.Visible = isResponsible;
            }
            return isResponsible;
        }

        private bool IsResponsible(string commandID)
        {
            // The comparison is exact and case-sensitive; a null ID matches none of the four
            // strings, so the result is false.
            if (commandID == "Common.Paste" || commandID == "Common.Copy" || commandID == "Common.Cut" || commandID == "Common.Delete")
            {
                return true;
            }
            return false;
        }
    }
}
