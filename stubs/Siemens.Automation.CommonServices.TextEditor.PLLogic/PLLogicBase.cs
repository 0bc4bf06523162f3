// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor.PLLogic class PLLogicBase, as the PLC languages name it:
// the logic behind a text editor view, released by Dispose; a language's logic overrides the steps.
using System;
using Siemens.Automation.CommonServices.TextEditor;

namespace Siemens.Automation.CommonServices.TextEditor.PLLogic
{
    public class PLLogicBase : IDisposable, ICommandTarget, IPLLogic
    {
        /// <summary>A command sent to the logic goes to the handler registered in <see cref="CommandDictionary"/> under its id.</summary>
        public virtual CommandResult Execute(ICommand command) => CommandHandler(command)?.Execute(command);

        public virtual bool IsResponsible(ICommand command) => CommandHandler(command) != null;

        public virtual bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI) => CommandHandler(command)?.UpdateCommandUI(command, updateUI) ?? false;

        public virtual TargetUndoBehavior GetUndoBehavior(ICommand command) => CommandHandler(command)?.GetUndoBehavior(command) ?? TargetUndoBehavior.None;

        public virtual string CreateMacro(ICommand command) => CommandHandler(command)?.CreateMacro(command);

        public virtual void GetDescription(ICommand command, out Siemens.Automation.Basics.MultiLanguageString simpleDescription,
            out Siemens.Automation.Basics.MultiLanguageString detailedDescription, out Siemens.Automation.Basics.MultiLanguageString tooltipText)
        {
            simpleDescription = detailedDescription = tooltipText = null;
            CommandHandler(command)?.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
        }

        private ICommandTarget CommandHandler(ICommand command)
        {
            ICommandTarget handler;
            return command?.CommandID != null && CommandDictionary.TryGetValue(command.CommandID, out handler) ? handler : null;
        }

        /// <summary>The working context of the editor the logic belongs to.</summary>
        public Siemens.Automation.Basics.IWorkingContext WorkingContext { get; set; }

        /// <summary>The parsed text the logic works on.</summary>
        public IPLITree Tree { get; set; }

        /// <summary>Whether the logic's text is shown for a compare (nothing of the view's state is then saved).</summary>
        public bool CompareMode { get; set; }

        /// <summary>Runs the commands of the editor (a language's logic sends its commands through it).</summary>
        public ICommandProcessor CommandProcessor { get; set; }

        /// <summary>The bookmarks of the text; null where the editor keeps none.</summary>
        public IPLIBookmarkManager BookmarkManager { get; set; }

        /// <summary>The handlers of the editor's commands, by command id.</summary>
        public System.Collections.Generic.IDictionary<string, ICommandTarget> CommandDictionary { get; } =
            new System.Collections.Generic.Dictionary<string, ICommandTarget>(StringComparer.Ordinal);

        /// <summary>Raised after the tree changed.</summary>
        public event EventHandler<PLIChangedEventArgs> PLITreeChanged;

        /// <summary>Raised when the logic sent a command that changes the text.</summary>
        public event EventHandler<PLICommandSentEventArgs> PLIChangeActionCommandSent;

        protected virtual void OnPLITreeChanged(PLIChangedEventArgs e) => PLITreeChanged?.Invoke(this, e);

        protected virtual void OnPLIChangeActionCommandSent(PLICommandSentEventArgs e) => PLIChangeActionCommandSent?.Invoke(this, e);

        public IPLIFoldingManager FoldingManager { get; set; }

        /// <summary>The text without formatting.</summary>
        public string PlainText { get; set; }

        /// <summary>How inserted code is formatted; null when the language formats nothing.</summary>
        public CodeFormattingParams CodeFormattingParams { get; set; }

        public bool Disposed { get; private set; }

        /// <summary>Whether auto-completion runs (between StartIntellisenseMode and EndIntellisenseMode).</summary>
        public bool IntellisenseMode { get; private set; }

        public virtual void StartIntellisenseMode(ChangeRange target, bool startedByShortCut)
        {
            IntellisenseMode = true;
        }

        public virtual void EndIntellisenseMode(string finishText, ChangeRange target)
        {
            IntellisenseMode = false;
        }

        /// <summary>
        /// The part of the text auto-completion works on for the range: the text of the node the range starts in,
        /// filtered up to the range's start, replacing the whole node; null where the range lies in no node.
        /// </summary>
        public virtual IntellisenseRange GetIntellisenseRange(ChangeRange selectedRange, bool startedByShortCut)
        {
            IPLINode node = selectedRange?.StartNode;
            if (node == null)
            {
                return null;
            }
            var nodeRange = new ChangeRange(new ChangeNode(node, 0, ChangeNodeOrientation.Before, ChangeNodeGranularity.Character),
                new ChangeNode(node, node.TextLength, ChangeNodeOrientation.After, ChangeNodeGranularity.Character), ChangeNodeGranularity.Character);
            return new IntellisenseRange(nodeRange, node, 0, node.Text, selectedRange.StartOffset, startedByShortCut);
        }

        /// <summary>Called once the logic is attached to its view and data.</summary>
        public virtual void PostAttach()
        {
        }

        /// <summary>The text as the editor may take it: the base keeps it as it is.</summary>
        public virtual string RemoveSpecialCharacters(string text) => text;

        public void Dispose()
        {
            Dispose(true);
            Disposed = true;
            GC.SuppressFinalize(this);
        }

        /// <summary>Releases what the logic holds; the base holds nothing.</summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
