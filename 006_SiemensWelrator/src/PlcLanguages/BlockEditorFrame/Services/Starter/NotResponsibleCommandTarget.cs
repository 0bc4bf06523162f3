/*
 * Implements ICommandTarget as a target that claims no command: IsResponsible and UpdateCommandUI
 * return false, Execute answers with a NotResponsible result, and the macro and all three
 * descriptions are null.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    internal class NotResponsibleCommandTarget : ICommandTarget
    {
        public string CreateMacro( ICommand command )
        {
            return null;
        }

        public CommandResult Execute( ICommand command )
        {
            return new CommandResult( CommandReturnCodes.NotResponsible );
        }

        public void GetDescription( ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText )
        {
            MultiLanguageString tmp = null;
            tooltipText = null;
            simpleDescription = detailedDescription = tmp;
        }

        /// <summary>
        /// Undefined is reported because Execute does no work that could be undone.
        /// </summary>
        public TargetUndoBehavior GetUndoBehavior( ICommand command )
        {
            return TargetUndoBehavior.Undefined;
        }

        public bool IsResponsible( ICommand command )
        {
            return false;
        }

        public bool UpdateCommandUI( ICommand command, ICommandUIUpdate updateUi )
        {
            return false;
        }
    }
}
