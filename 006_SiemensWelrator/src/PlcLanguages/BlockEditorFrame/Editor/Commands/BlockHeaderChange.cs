/*
 * Implements the command that changes a code block's title or comment. BuildCommand packs the
 * change kind, the new text and the old text into command arguments aimed at the block's core
 * object. Execute reads them back, strips characters that are invalid in XML 1.0 and writes the
 * text into the block header. It then creates or deletes the block's multilingual key, depending
 * on whether any culture still holds non-blank text. Undo is left to the framework, and
 * IsResponsible accepts only this command's ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using static Siemens.Welrator.PlcLanguages.XmlUtilities.XmlCharacters;
using Siemens.Welrator.Lang.ResourceHandling.DOLInternal;
using XmlCharacters = Siemens.Welrator.PlcLanguages.XmlUtilities.XmlCharacters;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    public class BlockHeaderChange : CommandBase
    {
        /// <summary>
        /// The command processor creates the command under this ID, and IsResponsible accepts only
        /// commands that carry it.
        /// </summary>
        internal const string CommandID = "IECPL.NetworkEditorFrame.BlockHeader";
        /// <summary>
        /// BuildCommand writes these argument keys and Execute reads them back by the same names,
        /// so both sides must change together.
        /// </summary>
        internal const string ChangeId = "PropertyName";
        internal const string NewValue = "NewValue";
        internal const string OldValue = "OldValue";
        internal const string BlockTitle = "BlockTitle";
        internal const string BlockComment = "BlockComment";
   
        /// <summary>
        /// These are the keys the multilingual mapper creates or deletes for the block's title and
        /// comment entries.
        /// </summary>
        internal const string c_S7Blocktitle = "S7_BlockTitle";
        internal const string c_S7Blockcomment = "S7_BlockComment";
  


        public BlockHeaderChange(IBlockEditorLogic editorLogic)
            : base(editorLogic)
        {
        }

        /// <summary>
        /// Throws ArgumentNullException for a null processor or logic. The block's CoreObject
        /// becomes both the command object and the context object, and input validation is switched
        /// off through the RequiresInputValidation argument.
        /// </summary>
        internal static ICommand BuildCommand(ICommandProcessor cp, IBlockEditorLogic blockEditorLogic,
                                              ChangeType changeType, string newValue,
                                              string oldValue)
        {
            if (cp == null) throw new ArgumentNullException("cp");
            if (blockEditorLogic == null) throw new ArgumentNullException("blockEditorLogic");

            ICommand command = cp.CreateCommand(CommandID);
            command.CommandObjects =
                new ArrayList(1) { blockEditorLogic.CodeBlock.CoreObject };
            command.Arguments.Add(ChangeId, changeType);
            command.Arguments.Add(NewValue, newValue);
            command.Arguments.Add(OldValue, oldValue);
            command.Arguments.Add("RequiresInputValidation", false);
            command.CommandTarget = blockEditorLogic.CommandTarget;
            command.WorkingContext = blockEditorLogic.WorkingContext;
            command.ContextObject = blockEditorLogic.CodeBlock.CoreObject;
            return command;
        }

        public override CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (IsResponsible(command))
            {
                // The cast throws unless the argument holds a ChangeType value.
                var headerChange = (ChangeType)command.Arguments[ChangeId];
                // The "as" cast yields null when the argument is not a string.
                string newValue = command.Arguments[NewValue] as string;
                string oldValue = command.Arguments[OldValue] as string;
                IMessageCell textOverFlowCell = null;
                IMlcMapper s7KeyMapper = null;
                IMlcEnvironmentFactory mlcEnviromentFactory = BlockEditorLogicBase.WorkingContext.DlcResolver.Get<IMlcEnvironmentFactory>();
                // The mapper is resolved for this block; the null-conditional calls below skip key
                // handling when none is returned.
                s7KeyMapper = mlcEnviromentFactory.GetMlcMapper(BlockEditorLogicBase.WorkingContext, BlockEditorLogicBase.CodeBlock.CoreObject);
                switch (headerChange)
                {
                    case ChangeType.BlockTitle:
                        // Invalid characters are stripped before storing, so the header never
                        // keeps text that is not valid in XML 1.0.
                        newValue = XmlCharacters.V1_0.RemoveInvalid(newValue);
                        BlockEditorLogicBase.CodeBlock.Header.SetTitle(newValue, null);
                        // The whole title dictionary is checked after the update, so the key
                        // survives while any culture has text. For example, clearing one culture's
                        // title while another culture still holds "Motor" keeps the key.
                        if (CommentAvailableInAnyCulture(BlockEditorLogicBase.CodeBlock.Header.TitleDictionary))
                        {
                            s7KeyMapper?.Create(c_S7Blocktitle, MlcContextType.Title);
                        }
                        else
                        {
                            s7KeyMapper?.Delete(c_S7Blocktitle, MlcContextType.Title);
                        }

                        break;

                    case ChangeType.BlockComment:
                        newValue = XmlCharacters.V1_0.RemoveInvalid(newValue);
                        // The comment path mirrors the title path but works on the comment
                        // dictionary and its own key.
                        BlockEditorLogicBase.CodeBlock.Header.SetComment(newValue, null);
                        if (CommentAvailableInAnyCulture(BlockEditorLogicBase.CodeBlock.Header.CommentDictionary))
                        {
                            s7KeyMapper?.Create(c_S7Blockcomment, MlcContextType.Title);
                        }
                        else
                        {
                            s7KeyMapper?.Delete(c_S7Blockcomment, MlcContextType.Title);
                        }

                        break;
                }

                // The property page selection is refreshed only when the previous text was null or
                // empty.
                if (string.IsNullOrEmpty(oldValue))
                {
                    BlockEditorLogicBase.BlockEditorControlBase.UpdatePropertyPageSelection();
                }

               
                if (textOverFlowCell != null)
                {
                    return new CommandResult(CommandReturnCodes.Error, textOverFlowCell);
                }

                return new CommandResult(CommandReturnCodes.Handled);
            }

            // Commands with other IDs are returned as Unhandled so the processor can route them
            // elsewhere.
            return new CommandResult(CommandReturnCodes.Unhandled);
        }

        public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // All three descriptions use the same resource key.
            simpleDescription = new MultiLanguageString("DescriptionChangeBlockHeader", typeof(CommandResources));
            detailedDescription = new MultiLanguageString("DescriptionChangeBlockHeader", typeof(CommandResources));
            tooltipText = new MultiLanguageString("DescriptionChangeBlockHeader", typeof(CommandResources));

        }

        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // The framework undoes the header change automatically.
            return TargetUndoBehavior.AutomaticUndo;
        }

        public override bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            return command.CommandID == CommandID;
        }

        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (updateUI == null)
            {
                throw new ArgumentNullException("updateUI");
            }

            // The command is enabled only for its own ID, and returning true means no other target
            // is asked.
            updateUI.Enabled = IsResponsible(command);

            return true;
        }

        /// <summary>
        /// Returns true at the first value that is not blank. Whitespace-only text counts as absent
        /// and an empty dictionary gives false, so {"  ", "Motor"} gives true while {"  "} gives
        /// false.
        /// </summary>
        private bool CommentAvailableInAnyCulture(IDictionary<CultureInfo, string> keyValuePairs)
        {
            foreach (KeyValuePair<CultureInfo, string> keyValuPair in keyValuePairs)
            {

                if (!string.IsNullOrWhiteSpace(keyValuPair.Value))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The chosen value travels boxed in the command arguments and is unboxed in Execute.
        /// </summary>
        internal enum ChangeType
        {
            BlockTitle,
            BlockComment
        }
    }
}
