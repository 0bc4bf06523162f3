/*
 * Routes the application-wide compile command to a block-level compile while this editor holds
 * focus. Execute and UpdateCommandUI both first pass IsResponsible. They then build a fresh
 * Application.CompileEx sub-command through CreateSubCommand for the block open in the editor and
 * hand it to the ICommandProcessor taken from the language service container. The command result
 * and the menu state therefore come from the processor's handling of that sub-command.
 * IsCompileEnabled can only switch off a menu entry the processor left enabled.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Automation.DomainModel;
using Siemens.Automation.Openness.State;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands;
using BlockKind = Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    /// <summary>
    /// Handles the Compile Command
    /// </summary>
    public class Compile : CommandBase
    {
        /// <summary>
        /// Identifies this command
        /// </summary>
        public const string CommandID = Commands.Compile;

        /// <summary>
        /// Identifies the block compile command
        /// </summary>
        private const string CompileExCommandID = @"Application.CompileEx";

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="logic">The <see cref="IBlockEditorLogic"/></param>
        public Compile(IBlockEditorLogic logic)
            : base(logic)
        {
        }

        /// <summary>
        /// <see cref="ICommandTarget"/>
        /// </summary>
        public override CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // A command this target does not own is answered with OK and nothing is compiled.
            if (!IsResponsible(command))
            {
                return new CommandResult(CommandReturnCodes.OK);
            }

            // The processor is looked up on every call; the value returned afterwards is the
            // result the processor stored on the sub-command, not a newly built one.
            ICommandProcessor commandProcessor = (ICommandProcessor)BlockEditorLogicBase.LanguageServiceContainer.GetLanguageService(typeof(ICommandProcessor));
            ICommand compileCommand = CreateSubCommand(commandProcessor, command);
            commandProcessor.Execute(compileCommand);

            return compileCommand.CommandResult;
        }

        /// <summary>
        /// <see cref="ICommandTarget"/>
        /// </summary>
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // Compilation is never wrapped in a begin/end undo context.
            return TargetUndoBehavior.DontUseBeginEndUndoContext;
        }

        /// <summary>
        /// <see cref="ICommandTarget"/>
        /// </summary>
        public override bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Responsible only for Application.Compile, only while the control two levels above
            // the editor's parent control contains focus, and never while the engineering state of
            // the command's working context is in active mode.
            return command.CommandID == CommandID && BlockEditorLogicBase.BlockEditorControlBase.ParentControl.Parent.Parent.ContainsFocus && !IsCommandFromOpenness(command);
        }

        /// <summary>
        /// <see cref="ICommandTarget"/>
        /// </summary>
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

            if (IsResponsible(command))
            {
                // The processor first computes the UI state of the real block compile sub-command,
                // so the editor inherits its enabled state.
                ICommandProcessor commandProcessor = (ICommandProcessor)BlockEditorLogicBase.LanguageServiceContainer.GetLanguageService(typeof(ICommandProcessor));
                ICommand compileCommand = CreateSubCommand(commandProcessor, command);
                commandProcessor.UpdateUI(updateUI, compileCommand);

                // This check only narrows the result: an entry the processor disabled stays
                // disabled. True is returned even when the entry ends up disabled, claiming the
                // update for this target.
                if (updateUI.Enabled)
                {
                    updateUI.Enabled = IsCompileEnabled();
                }

                return true;
            }

            return false;
        }

        private ICommand CreateSubCommand(ICommandProcessor commandProcessor, ICommand originalCommand)
        {
            // The sub-command targets exactly one object, the core object of the block open in
            // this editor.
            System.Collections.IList coreObjects = new[] { BlockEditorLogicBase.CodeBlock.CoreObject };

            // The original arguments are passed on, and the context object and working context are
            // copied, so the block compile runs in the same context as the request.
            ICommand commandBlockCompile = commandProcessor.CreateCommand(CompileExCommandID, coreObjects, originalCommand.Arguments, null);

            commandBlockCompile.ContextObject = originalCommand.ContextObject;
            commandBlockCompile.WorkingContext = originalCommand.WorkingContext;

            // These two entries are added to the sub-command's arguments on top of whatever the
            // original command carried.
            commandBlockCompile.Arguments.Add("EditorInvolved", true);
            commandBlockCompile.Arguments.Add("EnableMenu", "always");

            return commandBlockCompile;
        }

        private bool IsCompileEnabled()
        {
            // Checked in order: a read-only block, compare-target mode, and any block kind other
            // than an offline project each disable compile; only an editable offline block outside
            // compare mode passes.
            if (BlockEditorLogicBase.CodeBlock.IsReadOnly)
            {
                return false;
            }

            if (BlockEditorLogicBase.EditorMode == EditorMode.CompareTarget)
            {
                return false;
            }

            if (BlockEditorLogicBase.KindOfBlock != BlockKind.OfflineProject)
            {
                return false;
            }

            return true;
        }

        private bool IsCommandFromOpenness(ICommand command)
        {
            // A missing state object counts as an ordinary request; only an existing state with
            // its mode active makes the command count as coming from Openness.
            IEngineeringState state = StateFactory.CreateEngineeringStateInstance(command.WorkingContext, true);
            return state != null && state.ModeActive;
        }
    }
}
