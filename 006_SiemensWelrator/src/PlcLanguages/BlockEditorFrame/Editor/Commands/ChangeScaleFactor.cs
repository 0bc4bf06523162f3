using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.Basics;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    /// <summary>
    /// Command for changing the zoom settings
    /// </summary>
    internal class ChangeScaleFactor : CommandBase
    {
        internal const string CommandApplicationZoomIn = @"Application.ZoomIn";
        internal const string CommandApplicationZoomOut = @"Application.ZoomOut";
        internal const string CommandApplicationZoom100 = @"Application.Zoom100";

        /// <summary>
        /// Null whenever the logic or its control is missing, so each zoom case checks it before
        /// use.
        /// </summary>
        private IScaleManager ScaleManager
        {
            get
            {
                if (BlockEditorLogicBase != null && BlockEditorLogicBase.BlockEditorControlBase != null)
                {
                    return BlockEditorLogicBase.BlockEditorControlBase.ScaleManager;
                }
                return null;
            }
        }

        /// <summary>
        /// Initializes a new instance of the ChangeScaleFactor class.
        /// </summary>
        /// <param name="editorLogic">The editor logic for this command.</param>
        public ChangeScaleFactor(IBlockEditorLogic editorLogic)
            : base(editorLogic)
        {
        }

        /// <summary>
        /// Updates the user interface of the specified command.
        /// </summary>
        /// <param name="command">The command object for which the UI should be updated.</param>
        /// <param name="updateUI">The reference to the command interface which actually performs the UI updates.</param>
        /// <returns>true if the command completely handled the UI update and no other update command targets need to be asked, 
        /// otherwise, false.</returns>
        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (updateUI != null)
            {
                // Zoom commands never show a checked state and stay enabled even when there is no
                // scale manager. Execute then reports them as unhandled.
                updateUI.Checked = false;
                updateUI.Enabled = true;
            }
            return true;
        }

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="cmd">The command object.</param>
        /// <returns>The execution result.</returns>
        public override CommandResult Execute(ICommand cmd)
        {
            if (cmd == null)
            {
                throw new ArgumentNullException(nameof(cmd));
            }

                // change scale factor or reset
            switch (cmd.CommandID)
            {
                case CommandApplicationZoomIn:
                    if (ScaleManager != null)
                    {
                        ScaleManager.IncreaseScaling();
                        return new CommandResult(CommandReturnCodes.Handled);
                    }
                    break;
                case CommandApplicationZoomOut:
                    if (ScaleManager != null)
                    {
                        ScaleManager.DecreaseScaling();
                        return new CommandResult(CommandReturnCodes.Handled);
                    }
                    break;
                case CommandApplicationZoom100:
                    if (ScaleManager != null)
                    {
                        ScaleManager.ResetScaling();
                        return new CommandResult(CommandReturnCodes.Handled);
                    }
                    break;
            }
            return new CommandResult(CommandReturnCodes.Unhandled);
        }

        /// <summary>
        /// Gets the undo behavior associated with the specified commit command.
        /// </summary>
        /// <param name="command">A command object.</param>
        /// <returns>Undo behavior.</returns>
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // Zooming changes only the view, not the block, so nothing goes on the undo stack.
            return TargetUndoBehavior.NoCommandNeededForUndo;
        }

        /// <summary>
        /// Creates a macro for the specified transient, idempotent, or logging command.
        /// </summary>
        /// <param name="command">The command object for which a macro should be created.</param>
        /// <returns>                    The created macro.</returns>
        public override string CreateMacro(
            ICommand command)
        {
            // No macro text is recorded for zoom commands.
            return string.Empty;
        }


        /// <summary>
        /// Gets the command descriptions for the specified command object .
        /// </summary>
        /// <param name="command">          The commit command object.</param>
        /// <param name="simpleDescription">    An object that represents the command identifier string
        ///                                 (.lproj key) that is passed. In its ToString() method, the
        ///                                 instance looks up the command identifier string and
        ///                                 returns the matching string.</param>
        /// <param name="detailedDescription">  The detailed description for the command. </param>
        /// <param name="tooltipText">          An object that represents the command identifier string
        ///                                 (.lproj key) that is passed. In its ToString() method, the
        ///                                 instance looks up the command identifier string and
        ///                                 returns the matching string.</param>
        public override void GetDescription(
            ICommand command,
            out MultiLanguageString simpleDescription,
            out MultiLanguageString detailedDescription,
            out MultiLanguageString tooltipText)
        {
            // Zoom has no descriptions; callers receive nulls.
            simpleDescription = null;
            detailedDescription = null;
            tooltipText = null;
        }

        /// <summary>
        /// Determines whether the specified command is a responsibility of this command target.
        /// </summary>
        /// <param name="command">A command object.</param>
        /// <returns>true if the specified command is a responsibility of this command target, otherwise, false.</returns>
        public override bool IsResponsible(ICommand command)
        {
            return true;
        }
    }
}
