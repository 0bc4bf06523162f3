/*
 * Wraps another command, passed in its "InternalCommand" argument, so that running it through the
 * command processor creates an undo step. Execute sends the inner command back to the processor
 * and hands back its result with the code forced to CommandCanceled. GetUndoBehavior reports Undo
 * only for this command's own ID. GetDescription takes the undo text from the inner command's
 * "UndoDesc" argument.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands._RoutingCommands
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
    using System;

    internal class UndoableRouteCommand : CommandBase
    {
        ///<summary>Command ID</summary>
        public const string CommandID = "IECPL.BlockEditorFrame.UndoableRouteCommand";
        ///<summary> Undo description argument</summary>
        public const string Description = "UndoDesc";
        ///<summary> Internal command argument </summary>
        public const string InternalCommand = "InternalCommand";
        ///<summary>Used for recognizing</summary>
        public const string UndoableMultiNetworkCommand = "UndoableMultiNetworkCommand";

        #region construction

        public UndoableRouteCommand(IBlockEditorLogic blockEditorlogic)
            : base(blockEditorlogic)
        {
        }
        #endregion

        #region ICommand implementation

        /// <implementdoc/>
        public override CommandResult Execute(ICommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            // A missing argument or one that is not an ICommand becomes null and leads to the
            // exception below.
            var internalCmd = command.Arguments[InternalCommand] as ICommand;

            if (internalCmd == null)
                throw new InvalidOperationException(
                    string.Format("internal command can't be null"));

            var commandResult = BlockEditorLogicBase.BlockEditorControlBase.CommandProcessor.Execute(internalCmd).CommandResult;
            // The code is overwritten whatever the inner command returned, so callers always see
            // CommandCanceled on the result object the processor produced.
            commandResult.ReturnCode = CommandReturnCodes.CommandCanceled;
            return commandResult;
        }

        /// <implementdoc/>
        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            if (updateUI == null)
                throw new ArgumentNullException("updateUI");

            // The UI is enabled only for commands carrying exactly this command's ID.
            updateUI.Enabled = IsResponsible(command);

            return true;
        }
        /// <implementdoc/>
        public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, 
            out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            var internalCmd = command.Arguments[InternalCommand] as ICommand;

            if (internalCmd == null)
                throw new InvalidOperationException("internalCommand");

            // The inner command must carry a MultiLanguageString under "UndoDesc"; the same text
            // is used for the simple description, the detailed description and the tooltip.
            var description = internalCmd.Arguments[Description] as MultiLanguageString;

            if (description == null)
                throw new InvalidOperationException(
                    string.Format("undo description can't be null"));
            simpleDescription = description;
            detailedDescription = description;
            tooltipText = description;
        }

        /// <implementdoc/>
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            if (!IsResponsible(command))
                return TargetUndoBehavior.None;

            return TargetUndoBehavior.Undo;
        }

        /// <implementdoc/>
        public override bool IsResponsible(ICommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            // An exact, case-sensitive ID comparison.
            return command.CommandID == CommandID;
        }
        #endregion
    }

}
