/*
 * Connects the find/replace dialog's data to a block editor by turning each button click into an
 * "IECPL.BlockEditorFrame.SearchReplace" command run through the editor's command processor. The
 * constructor gets the command processor and the message box helper, then sets which buttons and
 * options are available, which UpdateState repeats on request. Find and Replace both copy the
 * dialog's text and options into command arguments and read the command's return code and
 * ReturnValues to decide whether to show a message. A single replace can chain a find to reach the
 * next hit. A replace-all stores the returned selection descriptor in shared state and afterwards
 * jumps to it.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.FindReplace;
using Siemens.Automation.FrameApplication;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.Lang.NamedValueTypes.Interfaces;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchReplace
{
    public sealed class FindReplaceConnector : FindReplaceConnectorBase
    {
        /// <summary>
        /// Normal replaces from the current position in the dialog's direction; All leaves out
        /// Start, forces direction Down and sets the ReplaceAll argument to true.
        /// </summary>
        private enum ReplaceType
        {
            Normal,
            All
        }

        // members
        private readonly BlockEditorLogicBase m_BlockEditorLogic = null;
        private readonly ICommandProcessor m_CommandProcessor = null;
        private readonly IFindReplaceMessageBoxHelper m_MessageBoxHelper = null;
        /// <summary>
        /// Only ever overwritten with a non-null descriptor, so if a later replace-all returns
        /// none, SelectLastReplaceHit jumps to a hit kept from an earlier replace.
        /// </summary>
        private SelectionDescriptor m_LastReplaceSelectionDescriptor = null;


        public FindReplaceConnector(BlockEditorLogicBase blockEditorLogic)
        {
            if (blockEditorLogic == null)
            {
                throw new ArgumentNullException("blockEditorLogic");
            }

            m_BlockEditorLogic = blockEditorLogic;
            // Every find and replace command is created and executed through this processor, which
            // is looked up as a language service of the editor.
            m_CommandProcessor = ((ILanguageServiceProvider)blockEditorLogic.LanguageServiceContainer).GetLanguageService(typeof(ICommandProcessor)) as ICommandProcessor;
            m_MessageBoxHelper = m_BlockEditorLogic.WorkingContext.DlcManager.Load("Siemens.Automation.FrameApplication.FindReplace.FindReplaceService") as IFindReplaceMessageBoxHelper;
            // Applied at once so buttons and options already match the block's read-only state
            // before the first UpdateState call.
            PrivateUpdateState();
        }


        public override void UpdateState()
        {
            PrivateUpdateState();
        }

        protected override void OnButtonClicked(ButtonClickedEventArgs args)
        {
            base.OnButtonClicked(args);

            switch (args.ButtonClicked)
            {
                case FindReplaceButton.Find:
                    CreateAndExecuteFindCommand();
                    break;

                case FindReplaceButton.Replace:
                    // With match case on and a replacement ordinally equal to the search text,
                    // replacing would change nothing, so the button only finds the next match;
                    // e.g. "Motor" to "Motor" finds, while "motor" to "Motor" with match case off
                    // still replaces.
                    if (this.MatchCase && this.FindText.Equals(this.ReplaceWithText, StringComparison.Ordinal))
                    {
                        CreateAndExecuteFindCommand();
                    }
                    else
                    {
                        CreateAndExecuteReplaceCommand(ReplaceType.Normal);
                    }
                    break;

                case FindReplaceButton.ReplaceAll:
                    CreateAndExecuteReplaceCommand(ReplaceType.All);
                    break;
            }
        }

        private void PrivateUpdateState()
        {
            // Structure, alias, UDT, block comment, header comment, variable and static-local
            // blocks always count as read-only; every other kind follows the editor's ReadOnly
            // flag.
            bool isReadOnly = m_BlockEditorLogic.KindOfBlock switch
            {
                Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.Structure or
                Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.Alias or
                Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.Udt or
                Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.BlockComment or
                Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.HeaderComment or
                Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.Variable or
                Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.StaticLocal => true,
                _ => m_BlockEditorLogic.ReadOnly,
            };

            if (isReadOnly)
            {
                // Bits are added while read-only and cleared again once the editor is editable.
                this.DisabledButtons |= FindReplaceDisabledButton.Replace;
                this.DisabledButtons |= FindReplaceDisabledButton.ReplaceAll;
            }
            else
            {
                // Clearing both bits when editable undoes a disable left by an earlier read-only
                // update.
                this.DisabledButtons &= ~FindReplaceDisabledButton.Replace;
                this.DisabledButtons &= ~FindReplaceDisabledButton.ReplaceAll;
            }

            // All supported options are first reset, so only the options set again below are
            // offered; any option not listed stays off.
            SetSearchOptions(FindReplaceOption.SupportedOptionsMask, false, false);
            SetSearchOptions(FindReplaceOption.Direction, true, true);    // Allow changing of direction
            // Match case is reset to false on every state update, so a value the user picked does
            // not survive UpdateState.
            this.MatchCase = false;
            SetSearchOptions(FindReplaceOption.MatchCase, true, true);    // Allow changing of matchcase
            // Match-as-is is passed true for its second flag only when the block is editable.
            SetSearchOptions(FindReplaceOption.MatchAsIs, true, !isReadOnly);
            SetSearchOptions(FindReplaceOption.SearchScope, true, true);
            SetSearchOptions(FindReplaceOption.MatchWholeWord_WholeWordsOnly, true, true);
            // Substructures, hidden texts, wildcards and regex are each forced to false and passed
            // false as the second flag, unlike direction, match case, scope and whole word, which
            // get true.
            this.FindInSubstructures = false;
            SetSearchOptions(FindReplaceOption.FindInSubstructures, true, false);
            this.FindInHiddenTexts = false;
            SetSearchOptions(FindReplaceOption.FindInHiddenTexts, true, false);
            this.UseWildcards = false;
            SetSearchOptions(FindReplaceOption.UseWildcards, true, false);
            this.UseRegEx = false;
            SetSearchOptions(FindReplaceOption.UseRegEx, true, false);
        }

        private void CreateAndExecuteFindCommand(bool showMessageBoxOnFailure = true)
        {
            ICommand cmd = m_CommandProcessor.CreateCommand("IECPL.BlockEditorFrame.SearchReplace");
            cmd.CommandTarget = (ICommandTarget)m_BlockEditorLogic;
            cmd.WorkingContext = m_BlockEditorLogic.WorkingContext;
            cmd.Arguments.Add("Search", this.FindText);
            // "Current" makes the search start from the editor's current position.
            cmd.Arguments.Add("Start", "Current");
            cmd.Arguments.Add("SearchReplaceOption.Direction", this.SearchDirection == SearchDirection.Previous ? "Up" : "Down");
            cmd.Arguments.Add("SearchReplaceOption.MatchCase", this.MatchCase);
            cmd.Arguments.Add("SearchReplaceOption.MatchWholeWord", this.WholeWordsOnly);
            cmd.Arguments.Add("SearchReplaceOption.SearchScope", this.SearchScope == SearchScope.Current ? "SearchScope.FromCurrentPosition" : "Invalid"); // now supports only current position as start
            cmd.Arguments.Add("SearchReplaceOption.FindInHiddenTexts", this.FindInHiddenTexts);

            m_CommandProcessor.Execute(cmd);

            // An Ok code counts as not found. An Error with ReturnValues counts as not found only
            // when Found is false. Any other result shows no message; e.g. Error with Found true
            // gives false.
            bool notFound =
                cmd.CommandResult.ReturnCode == CommandReturnCodes.Ok
                ? true
                : cmd.CommandResult.ReturnCode == CommandReturnCodes.Error && cmd.CommandResult.ReturnValue is ReturnValues
                    ? !(cmd.CommandResult.ReturnValue as ReturnValues).Found
                    : false;

            // A caller can pass false to suppress the not-found message, although the only calls
            // shown pass true or use the default.
            if (notFound && showMessageBoxOnFailure)
            {
                // Only the current-position scope is supported; any other scope with a failed
                // search also shows the not-found message.
                m_MessageBoxHelper.ShowSearchingFinishedNoItemsFound(Actions.Search);
            }
        }

        private void CreateAndExecuteReplaceCommand(ReplaceType replaceType = ReplaceType.Normal)
        {
            // The detour is created for the block editor control's view frame and disposed only
            // after the replace, including any chained find, has finished.
            using (Siemens.Automation.FrameApplication.ViewManager.ActiveViewDetourFactory.Create(((IView)m_BlockEditorLogic.BlockEditorControlBase).ViewFrame))
            {
                ICommand cmd = m_CommandProcessor.CreateCommand("IECPL.BlockEditorFrame.SearchReplace");
                cmd.CommandTarget = (ICommandTarget)m_BlockEditorLogic;
                cmd.WorkingContext = m_BlockEditorLogic.WorkingContext;
                cmd.Arguments.Add("Search", this.FindText);
                cmd.Arguments.Add("Replace", this.ReplaceWithText);

                // Replace-all ignores the dialog's scope and direction so the whole run goes
                // downward.
                if (replaceType == ReplaceType.All)
                {
                    cmd.Arguments.Add("SearchReplaceOption.Direction", "Down");
                }
                else
                {
                    cmd.Arguments.Add("Start", this.SearchScope == SearchScope.Current ? "Current" : "Invalid");
                    cmd.Arguments.Add("SearchReplaceOption.Direction", this.SearchDirection == SearchDirection.Previous ? "Up" : "Down");
                }

                cmd.Arguments.Add("SearchReplaceOption.MatchCase", this.MatchCase);
                cmd.Arguments.Add("SearchReplaceOption.MatchWholeWord", this.WholeWordsOnly);
                cmd.Arguments.Add("SearchReplaceOption.FindInHiddenTexts", this.FindInHiddenTexts);

                if (replaceType == ReplaceType.All)
                {
                    cmd.Arguments.Add("SearchReplaceOption.ReplaceAll", true);
                }
                else
                {
                    cmd.Arguments.Add("SearchReplaceOption.ReplaceAll", false);
                }

                m_CommandProcessor.Execute(cmd);

                // An Error code with Found true is the path taken for a found match: its
                // descriptor is kept, and NextAction then triggers a find that moves to the next
                // hit.
                if (cmd.CommandResult.ReturnCode == CommandReturnCodes.Error && cmd.CommandResult.ReturnValue is ReturnValues && (cmd.CommandResult.ReturnValue as ReturnValues).Found)
                {
                    StoreLastReplaceSelection(cmd.CommandResult);
                    if ((cmd.CommandResult.ReturnValue as ReturnValues).ActionBehaviour == ActionBehaviour.NextAction)
                    {
                        // execute the find command so that we jump to the found result
                        CreateAndExecuteFindCommand(true);
                    }
                }
                else if (cmd.CommandResult.ReturnCode == CommandReturnCodes.Ok ||
                    (cmd.CommandResult.ReturnCode == CommandReturnCodes.Error && cmd.CommandResult.ReturnValue is ReturnValues && !(cmd.CommandResult.ReturnValue as ReturnValues).Found))
                {
                    if (replaceType == ReplaceType.All)
                    {
                        StoreLastReplaceSelection(cmd.CommandResult);
                        m_MessageBoxHelper.ShowSearchingFinished(Actions.Replace);
                        SelectLastReplaceHit();
                    }
                    else
                    {
                        m_MessageBoxHelper.ShowSearchingFinishedNoItemsFound(Actions.Replace);
                    }
                }
            }
        }

        private void StoreLastReplaceSelection(CommandResult commandResult)
        {
            // A null or non-ReturnValues result leaves the stored descriptor unchanged.
            if (commandResult.ReturnValue is ReturnValues && (commandResult.ReturnValue as ReturnValues).SelectionDescriptor != null)
            {
                m_LastReplaceSelectionDescriptor = (commandResult.ReturnValue as ReturnValues).SelectionDescriptor;
            }
        }

        /// <summary>
        /// Returns silently when no descriptor is stored, when it is a NullDummy, when it is not a
        /// BasicArgumentsSelectionDescriptor, or when its component is null or not an
        /// IForceSelection. Otherwise it passes the descriptor's arguments to GotoPosition.
        /// </summary>
        private void SelectLastReplaceHit()
        {
            if (m_LastReplaceSelectionDescriptor == null)
            {
                return;
            }

            if (m_LastReplaceSelectionDescriptor.DescriptorType == SelectionDescriptorType.NullDummy)
            {
                return;
            }

            BasicArgumentsSelectionDescriptor selectionDescriptor = m_LastReplaceSelectionDescriptor as BasicArgumentsSelectionDescriptor;

            if (selectionDescriptor != null && selectionDescriptor.Component != null)
            {
                IForceSelection forceSelection = selectionDescriptor.Component as IForceSelection;
                if (forceSelection != null)
                {
                    Siemens.Automation.Basics.NameObjectCollection paramValueMap = selectionDescriptor.Arguments;
                    forceSelection.GotoPosition(paramValueMap);
                }
            }
        }
    }
}
