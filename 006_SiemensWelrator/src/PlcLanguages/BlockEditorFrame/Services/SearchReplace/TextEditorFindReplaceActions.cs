/*
 * Runs text-editor find and replace by turning FindReplaceEventArgs into a command's argument
 * collection, executing that command through the command processor and reading a
 * FindAndReplaceResult back from its command result. Subclasses supply the command through
 * CreateCommand and the read-only state, and can adjust the new command in the two Configure
 * hooks. When nothing is found, the find operations fall back to the base-class behaviour, while
 * the single replace operations report that the end or start of the editor was reached, depending
 * on direction. Both paths clear the FoundStatus when its stored last-found object differs from
 * the current arguments, and record a hit when the string is found.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchReplace
{
    public abstract class TextEditorFindReplaceActions : AbstractFindReplaceActions
    {
        /// <summary>
        /// Holds the count from the most recent replace command. It is reset to 0 at the start of
        /// every ExecuteReplaceCommand and updated only when a FindAndReplaceResult comes back, so
        /// ReplaceAll returns 0 when the command yields no result.
        /// </summary>
        private int m_NumberOfItemsReplaced;

        protected abstract ICommand CreateCommand();

        protected abstract bool CheckReadOnlyState();

        public override FindReplaceOptions EnabledFindReplaceOptions
        {
            // Up/down direction is always added to whatever the base enables. The setter passes
            // the value through unchanged, so reading it back can include UpDown even when the
            // assigned value did not.
            get => base.EnabledFindReplaceOptions | FindReplaceOptions.UpDown;
            set => base.EnabledFindReplaceOptions = value;
        }

        protected TextEditorFindReplaceActions(IView view, ICommandProcessor commandProcessor, int index)
            : base(view, commandProcessor, index)
        {
        }

        protected virtual void ConfigureFindCommand(ICommand cmd)
        {
        }

        protected virtual void ConfigureReplaceCommand(ICommand cmd)
        {
        }

        /// <summary>
        /// Evaluated on every read, so it reflects the subclass's current answer rather than a
        /// cached value.
        /// </summary>
        public override bool ReadOnly => CheckReadOnlyState();

        /// <summary>
        /// First and last both pass true, which makes a current-document search cover the whole
        /// document. The base implementation runs only when nothing is found.
        /// </summary>
        public override void FindFirst(FindReplaceEventArgs arguments)
        {
            if (!ExecuteFindCommand(arguments, true))
            {
                base.FindFirst(arguments);
            }
        }

        public override void FindLast(FindReplaceEventArgs arguments)
        {
            if (!ExecuteFindCommand(arguments, true))
            {
                base.FindLast(arguments);
            }
        }

        /// <summary>
        /// Next passes false, so a current-document search continues from the current position.
        /// </summary>
        public override void FindNext(FindReplaceEventArgs arguments)
        {
            if (!ExecuteFindCommand(arguments, false))
            {
                base.FindNext(arguments);
            }
        }

        public override void ReplaceFirst(FindReplaceEventArgs arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }

            // For replace, a miss does not go to the base class. Instead it raises the
            // end-of-editor notification when searching down and the start-of-editor notification
            // otherwise.
            if (!ExecuteReplaceCommand(arguments, false, true))
            {
                if (arguments.Direction == FindReplaceEventArgs.SearchDirection.Down)
                {
                    OnEndOfEditorReached(arguments);
                }
                else
                {
                    OnStartOfEditorReached(arguments);
                }
            }
        }

        /// <summary>
        /// Same steps as ReplaceFirst: the search direction, not the method, decides which boundary
        /// is reported.
        /// </summary>
        public override void ReplaceLast(FindReplaceEventArgs args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            if (!ExecuteReplaceCommand(args, false, true))
            {
                if (args.Direction == FindReplaceEventArgs.SearchDirection.Down)
                {
                    OnEndOfEditorReached(args);
                }
                else
                {
                    OnStartOfEditorReached(args);
                }
            }
        }

        public override void ReplaceNext(FindReplaceEventArgs arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }

            // Both flags are false, so a current-document replace starts from the current
            // position.
            if (!ExecuteReplaceCommand(arguments, false, false))
            {
                if (arguments.Direction == FindReplaceEventArgs.SearchDirection.Down)
                {
                    OnEndOfEditorReached(arguments);
                }
                else
                {
                    OnStartOfEditorReached(arguments);
                }
            }
        }

        /// <summary>
        /// There is no boundary notification here. The result is the count stored by
        /// ExecuteReplaceCommand, for example 0 when the command returned no FindAndReplaceResult.
        /// </summary>
        public override int ReplaceAll(FindReplaceEventArgs arguments)
        {
            this.ExecuteReplaceCommand(arguments, true, false);
            return this.m_NumberOfItemsReplaced;
        }

        /// <summary>
        /// Returns true only when the executed command yields a FindAndReplaceResult with
        /// stringFound set. A missing result counts as not found.
        /// </summary>
        private bool ExecuteFindCommand(FindReplaceEventArgs arguments, bool isFirstOrLast)
        {
            // The search criteria has changed, reset FoundState-Information
            if (arguments.FoundStatus.LastFoundObject != null && !arguments.FoundStatus.LastFoundObject.Equals(arguments))
            {
                // When the stored last-found object is not equal to the current arguments, the
                // found history is cleared before the new search starts.
                arguments.FoundStatus.Reset();
            }

            var findCommand = CreateCommand();
            ConfigureFindCommand(findCommand);

            // The argument collection is replaced with a new one before the find options are
            // added.
            findCommand.Arguments = new NameObjectCollection();

            findCommand.Arguments.Add("Application.TextEditor.FindReplace", "FindReplace.Find");

            // general search options
            findCommand.Arguments.Add("FindReplace.SearchText", arguments.Text);
            findCommand.Arguments.Add("FindReplace.MatchWholeWord", arguments.WholeWord);
            findCommand.Arguments.Add("FindReplace.MatchCase", arguments.MatchCase);
            findCommand.Arguments.Add("FindReplace.SearchHiddenText", arguments.FindInHiddenText);

            // Any direction other than Down is sent as FindReplace.SearchUp.
            findCommand.Arguments.Add("FindReplace.SearchDirection", arguments.Direction == FindReplaceEventArgs.SearchDirection.Down ? "FindReplace.SearchDown" : "FindReplace.SearchUp");

            // Look for the word in a selection or in the whole document
            // IECPLMAIN-796 Search in network
            if (arguments.Scope == FindReplaceEventArgs.SearchScope.CurrentSelection)
            {
                findCommand.Arguments.Add("FindReplace.SearchLocation", "FindReplace.SearchSelection");
            }
            else
            {
                if (arguments.Scope == FindReplaceEventArgs.SearchScope.CurrentDocument)
                {
                    // For the current document, first/last searches the whole document and next
                    // searches from the cursor. Any scope that is neither the selection nor the
                    // current document always searches from the current position.
                    findCommand.Arguments.Add("FindReplace.SearchLocation", isFirstOrLast ? "FindReplace.SearchWholeDocument" : "FindReplace.SearchFromCurrentPosition");
                }
                else
                {
                    findCommand.Arguments.Add("FindReplace.SearchLocation", "FindReplace.SearchFromCurrentPosition");
                }
            }

            CommandProcessor.Execute(findCommand);

            // We need the specific result value for this operation
            FindAndReplaceResult result = findCommand.CommandResult.ReturnValue as FindAndReplaceResult;

            // Result can be null if the find operation did not succeed. then the returnValue is
            // set to CommandResult.empty
            if (result == null)
            {
                return false;
            }

            // Update FoundState-Information if text is found
            if (result.stringFound)
            {
                // The hit is recorded together with the current arguments. Later calls compare
                // against them to decide whether to reset.
                arguments.FoundStatus.AddFound(arguments);
            }

            return result.stringFound;
        }

        private bool ExecuteReplaceCommand(FindReplaceEventArgs arguments, bool isReplaceAll, bool isFirstOrLast)
        {
            // The search criteria has changed, reset FoundState-Information
            if (arguments.FoundStatus.LastFoundObject != null && !arguments.FoundStatus.LastFoundObject.Equals(arguments))
            {
                arguments.FoundStatus.Reset();
            }

            // Cleared before execution so that a failed or result-less command cannot leave the
            // previous count for ReplaceAll to return.
            m_NumberOfItemsReplaced = 0;

            var replaceCommand = CreateCommand();
            ConfigureReplaceCommand(replaceCommand);

            replaceCommand.Arguments = new NameObjectCollection();

            // The operation key selects a single replace or replace-all. The other entries match
            // the find command, plus the replacement text.
            replaceCommand.Arguments.Add("Application.TextEditor.FindReplace", isReplaceAll ? "FindReplace.ReplaceAll" : "FindReplace.Replace");

            // general search options
            replaceCommand.Arguments.Add("FindReplace.SearchText", arguments.Text);
            replaceCommand.Arguments.Add("FindReplace.ReplaceText", arguments.ReplaceText);
            replaceCommand.Arguments.Add("FindReplace.MatchWholeWord", arguments.WholeWord);
            replaceCommand.Arguments.Add("FindReplace.MatchCase", arguments.MatchCase);
            replaceCommand.Arguments.Add("FindReplace.SearchHiddenText", arguments.FindInHiddenText);

            replaceCommand.Arguments.Add("FindReplace.SearchDirection", arguments.Direction == FindReplaceEventArgs.SearchDirection.Down ? "FindReplace.SearchDown" : "FindReplace.SearchUp");

            // Look for the word in a selection or in the whole document
            // IECPLMAIN-796 Search in network
            if (arguments.Scope == FindReplaceEventArgs.SearchScope.CurrentSelection)
            {
                replaceCommand.Arguments.Add("FindReplace.SearchLocation", "FindReplace.SearchSelection");
            }
            else
            {
                if (arguments.Scope == FindReplaceEventArgs.SearchScope.CurrentDocument)
                {
                    // Replace-all, or first/last, in the current document covers the whole
                    // document. For example, ReplaceNext (false, false) continues from the current
                    // position, while ReplaceAll (true, false) searches the whole document.
                    replaceCommand.Arguments.Add("FindReplace.SearchLocation", isReplaceAll || isFirstOrLast == true ? "FindReplace.SearchWholeDocument" : "FindReplace.SearchFromCurrentPosition");
                }
                else
                {
                    replaceCommand.Arguments.Add("FindReplace.SearchLocation", "FindReplace.SearchFromCurrentPosition");
                }
            }

            // Execute the command
            CommandProcessor.Execute(replaceCommand);

            // We need the specific result value for this operation
            FindAndReplaceResult result = replaceCommand.CommandResult.ReturnValue as FindAndReplaceResult;
            // Result can be null if the find operation did not succeed.
            if (result == null)
            {
                return false;
            }

            // The count is stored before stringFound is checked, so it is kept even when the
            // result reports nothing found.
            m_NumberOfItemsReplaced = result.NumberOfItemsReplaced;

            // Update FoundState-Information if text is found
            if (result.stringFound)
            {
                arguments.FoundStatus.AddFound(arguments);
            }

            return result.stringFound;
        }
    }
}
