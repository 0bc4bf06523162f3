/*
 * Extends the text editor logic for block editing by saving folding and bookmark state through
 * commands. The CreateAndAttach methods build managers and subscribe this object to their events.
 * Each save path sends the last caret event, checks that the block may be written, then executes a
 * command that targets this object and carries its access objects. PostAttach registers the
 * processors under the two command names the save paths create. Dispose removes the folding and
 * bookmark handlers from the current managers.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Logic
{
    using System.Diagnostics.CodeAnalysis;
    using Siemens.Welrator.PlcLanguages.IECPLTextEditor;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Commands;
    using System;
    using Siemens.Automation.CommonServices.TextEditor;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.NodeInformation;
    using Siemens.Welrator.PlcLanguages.LibraryTypes;
    using Siemens.Welrator.PlcLanguages.Utilities;

    public class IECPLLogicBlockFrame : IECPLLogic
    {
        /// <summary>
        /// Guards only the unsubscription; base.Dispose still runs on every call.
        /// </summary>
        private bool m_disposed;


        public IECPLLogicBlockFrame()
            : base()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (!this.m_disposed)
            {
                if (disposing)
                {
                    // Handlers are removed from whatever managers the properties hold at this
                    // point; removing a delegate that was never added has no effect.
                    if (this.BookmarkManager != null)
                    {
                        this.BookmarkManager.BookmarksCreated -= BookmarksCreated;
                        this.BookmarkManager.BookmarksRemoved -= BookmarksRemoved;
                    }
                    if (this.FoldingManager != null)
                    {
                        this.FoldingManager.PersistedFoldingUpdated -= this.OnPersistedFoldingChanged;
                    }
                }
            }

            base.Dispose(disposing);

            this.m_disposed = true;
        }

        public override void PostAttach()
        {
            // Base attachment runs first, before the two commands are added to its command
            // dictionary.
            base.PostAttach();

            // Add PL specific commands to command dictionary
            CommandDictionary.Add("IECPL.SCLPLL.SetBookmarkExpando", new ProcessCmdSetBookmarkExpando(this));
            // These keys must match the names passed to CreateCommand in SaveFoldingStatus,
            // SaveBookmarkStatus and BookmarksRemoved.
            CommandDictionary.Add("IECPL.SCLPLL.SetFoldingExpando", new ProcessCmdSetFoldingExpando(this));
        }

        #region Folding

        /// <summary>
        /// The caller receives a manager already wired to OnPersistedFoldingChanged, so folding
        /// changes are saved without further setup.
        /// </summary>
        public virtual IPLIFoldingManager CreateAndAttachFoldingManager()
        {
            IPLIFoldingManager foldingManager = new IECPLFoldingManager(this);
            foldingManager.PersistedFoldingUpdated += this.OnPersistedFoldingChanged;
            return foldingManager;
        }


        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "FxCop wrong, e does not need to be checked for NULL")]
        private void OnPersistedFoldingChanged(object sender, PLIPersistedFoldingEventArgs e)
        {
            // The event's UndoRedoText is passed on as the folding definition stored by the
            // command.
            this.SaveFoldingStatus(e.UndoRedoText);
        }


        protected void SaveFoldingStatus(string textEditorDefinition)
        {
            // The caret event is sent before the write check, so it goes out even when nothing is
            // saved.
            this.SendLastCaretEvent();

            if (!this.CanWriteExpando())
            {
                return;
            }

            var command = this.CommandProcessor.CreateCommand("IECPL.SCLPLL.SetFoldingExpando");
            command.CommandObjects = this.GetAccessObjects();
            command.CommandTarget = this;
            // The folding definition text travels under the "Folding.Action" argument key.
            command.Arguments.Add("Folding.Action", textEditorDefinition);
            this.CommandProcessor.Execute(command);
        }

        #endregion

        /// <summary>
        /// Returns false for a block from a read-only project, a released library type instance, or
        /// an online block; every save path then sends no command.
        /// </summary>
        private bool CanWriteExpando()
        {
            if (this.CodeBlock.CoreObject.IsFromReadonlyProject() || this.CodeBlock.CoreObject.IsReleasedLibraryTypeInstance() || this.CodeBlock.IsOnlineBlock())
            {
                return false;
            }

            return true;
        }

        #region Bookmarks

        /// <summary>
        /// The caller receives a manager already wired to BookmarksCreated and BookmarksRemoved.
        /// </summary>
        public virtual IPLIBookmarkManager CreateAndAttachBookmarkManager()
        {
            IPLIBookmarkManager bookmarkManager = new IECPLBookmarkManager(this);
            bookmarkManager.BookmarksCreated += this.BookmarksCreated;
            bookmarkManager.BookmarksRemoved += this.BookmarksRemoved;
            return bookmarkManager;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "FxCop wrong, e does not need to be checked for NULL")]
        private void BookmarksCreated(object sender, EventArgs e)
        {
            this.SendLastCaretEvent();

            // Creation always sends the fixed action "Bookmarks.Toggle" and ignores the event
            // arguments.
            this.SaveBookmarkStatus();
        }

        private void SaveBookmarkStatus()
        {
            if (!this.CanWriteExpando())
            {
                return;
            }

            var command = this.CommandProcessor.CreateCommand("IECPL.SCLPLL.SetBookmarkExpando");
            command.CommandObjects = this.GetAccessObjects();
            command.CommandTarget = this;
            command.Arguments.Add("BookmarkAction", "Bookmarks.Toggle");
            this.CommandProcessor.Execute(command);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "FxCop wrong, e does not need to be checked for NULL")]
        private void BookmarksRemoved(object sender, BookmarkEventArgs e)
        {
            // Like creation, removal runs the command only when the block may be written.
            this.SendLastCaretEvent();

            if (!this.CanWriteExpando())
            {
                return;
            }

            var command = this.CommandProcessor.CreateCommand("IECPL.SCLPLL.SetBookmarkExpando");
            command.CommandObjects = this.GetAccessObjects();
            command.CommandTarget = this;
            // Unlike creation, removal forwards the action carried by the event arguments.
            command.Arguments.Add("BookmarkAction", e.BookmarkAction);
            this.CommandProcessor.Execute(command);
        }
        #endregion

        #region Suggestions

        /// <summary>
        /// The caller receives a manager already subscribed to SuggestionsCreated and
        /// SuggestionsRemoved.
        /// </summary>
        public virtual IPLISuggestionManager CreateAndAttachSuggestionManager()
        {
            var suggestionManager = new IECPLSuggestionManager(this);
            suggestionManager.SuggestionsCreated += this.SuggestionsCreated;
            suggestionManager.SuggestionsRemoved += this.SuggestionsRemoved;
            return suggestionManager;
        }

        private void SuggestionsCreated(object sender, EventArgs e)
        {
        }

        private void SuggestionsRemoved(object sender, BookmarkEventArgs e)
        {
        }
        #endregion
    }
}
