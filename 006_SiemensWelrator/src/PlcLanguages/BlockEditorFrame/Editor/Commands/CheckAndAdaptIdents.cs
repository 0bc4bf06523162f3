using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Umac.UI.UmacInfrastructure;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    /// <summary>
    /// Class for command <see cref="CheckAndAdaptIdents.CommandID"/>.
    /// </summary>
    internal class CheckAndAdaptIdents : CommandBase
    {
        public const string CommandID = "IECPL.BlockEditorFrame.CheckAndAdaptIdents";

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckAndAdaptIdents"/> class.
        /// </summary>
        /// <param name="logic">The logic instance for this command target.</param>
        public CheckAndAdaptIdents(IBlockEditorLogic logic) : base(logic)
        {
        }

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="command">The command object.</param>
        /// <returns>The execution result.</returns>
        public override CommandResult Execute(ICommand command)
        {
            // ACP check
            if (IsEditorAccessReadOnly(command.Arguments))
            {
                // Denied is returned before any adaptation, so a read-only editor never changes
                // the block.
                return new CommandResult(CommandReturnCodes.Denied);
            }

            // Execute adaptation
            IBlockAdaptionService adaption = BlockAdaptionServiceProvider.Get(BlockEditorLogicBase.CodeBlock);
            // Adapt(true) is called on the block's adaption service; a false result makes the
            // command return ErrorRollback.
            if (!adaption.Adapt(true))
            {
                return CommandResults.ErrorRollback();
            }

            return CommandResults.Handled();
        }

        /// <summary>Gets the undo behavior associated with the specified commit command.</summary>
        /// <param name="command">A command object.</param>
        /// <returns>Undo behavior.</returns>
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // Automatic undo is used, so adapted identifiers can be reverted through the command
            // processor.
            return TargetUndoBehavior.AutomaticUndo;
        }

        /// <summary>
        /// Determines whether the specified command is a responsibility of this command target.
        /// </summary>
        /// <param name="command">A command object.</param>
        /// <returns>true if the specified command is a responsibility of this command target, otherwise,
        /// false.</returns>
        public override bool IsResponsible(ICommand command)
        {
            return true;
        }

        /// <summary>
        /// Updates the user interface of the specified command.
        /// </summary>
        /// <param name="command">The command object for which the UI should be updated.</param>
        /// <param name="updateUI">The reference to the command interface which actually performs the UI updates.</param>
        /// <returns>
        /// true if the command completely handled the UI update and no other update command
        /// targets need to be asked, otherwise false
        /// </returns>
        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            if (updateUI == null)
            {
                throw new ArgumentNullException(nameof(updateUI));
            }

            updateUI.Enabled = true;

            return true;
        }

        /// <summary>
        /// Gets the command descriptions for the specified command object .
        /// </summary>
        /// <param name="command">The commit command object.</param>
        /// <param name="simpleDescription">An object that represents the simple description for the command.</param>
        /// <param name="detailedDescription">An object that represents the detailed description for the command.</param>
        /// <param name="tooltipText">An object that represents the tooltip text for the command.</param>
        public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // One resource string is used for the simple description, the detailed description and
            // the tooltip alike.
            MultiLanguageString result = new MultiLanguageString("DescriptionAdaptIdents", typeof(CommandResources));
            simpleDescription = result;
            detailedDescription = result;
            tooltipText = result;
        }

        private static bool IsEditorAccessReadOnly(NameObjectCollection arguments)
        {
            IEditorAccessControl acp = AcpSupport.CreateEditorAccessControl(arguments);
            // When no access control can be built from the arguments, the editor is treated as
            // writable.
            if (acp == null)
            {
                return false;
            }

            bool isGranted = acp.IsWriteAccessGranted();
            return !isGranted;
        }
    }
}
