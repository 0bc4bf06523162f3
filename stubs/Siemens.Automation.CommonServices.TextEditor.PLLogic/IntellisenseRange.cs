// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor.PLLogic class IntellisenseRange, as the PLC languages name it:
// the part of an editor's text that auto-completion works on: the text of the word at the caret, the caret's offset
// in it (the filter), the range the chosen solution replaces, and how a confirmed solution finishes.
using System;
using System.Text.RegularExpressions;

namespace Siemens.Automation.CommonServices.TextEditor.PLLogic
{
    public class IntellisenseRange
    {
        /// <summary>How a confirmed solution ends the completion list.</summary>
        public enum CompletionListFinishMode
        {
            Replacing,
            Stopping,
            Ignoring,
            IntermediateReplacing,
            IntermediateReplacingAndStopping
        }

        // An absolute address up to a dot: %I0. %M10. %DB1.DBX0.
        private static readonly Regex s_AbsoluteAddressDot = new Regex(@"%[A-Za-z]+\d+(\.[A-Za-z]+\d+)*\.$", RegexOptions.CultureInvariant);

        public IntellisenseRange(ChangeRange outerContainerRange, IPLINode node, int nodeOffset, string intellisenseText, int filterOffset, bool startedByShortCut)
        {
            OuterContainerRange = outerContainerRange;
            Node = node;
            NodeOffset = nodeOffset;
            IntellisenseText = intellisenseText;
            FilterOffset = filterOffset;
            StartedByShortCut = startedByShortCut;
        }

        /// <summary>The range a replacing solution replaces.</summary>
        public ChangeRange OuterContainerRange { get; private set; }

        /// <summary>The node the word starts in, and the word's start offset in it.</summary>
        public IPLINode Node { get; private set; }

        public int NodeOffset { get; private set; }

        /// <summary>The text of the word at the caret.</summary>
        public string IntellisenseText { get; private set; }

        /// <summary>The caret's offset in IntellisenseText: the text before it filters the list.</summary>
        public int FilterOffset { get; private set; }

        public bool StartedByShortCut { get; }

        /// <summary>Asked when a solution is confirmed; it may change the text, range and finish mode.</summary>
        public Func<ConfirmedFinishResult, ConfirmedFinishResult> ConfirmFinishingFunction { get; set; }

        /// <summary>
        /// The filter text for a caret at the given position: the word's text up to the caret. A caret outside the word's
        /// node or before its start gives an empty filter.
        /// </summary>
        public string GetActualFilteredText(IPLINode node, int offset)
        {
            if (IntellisenseText == null || !Equals(node, Node) || offset < NodeOffset)
            {
                return string.Empty;
            }
            return IntellisenseText.Substring(0, Math.Min(offset - NodeOffset, IntellisenseText.Length));
        }

        /// <summary>
        /// True when the key ends the word: it is no name character and the text typed so far has no open quote.
        /// </summary>
        public bool IsCharacterUnquotedDelimiter(string text, char key)
        {
            if (char.IsLetterOrDigit(key) || key == '_' || key == '#' || key == '%')
            {
                return false;
            }
            int quotes = 0;
            foreach (char c in text ?? string.Empty)
            {
                if (c == '"')
                {
                    quotes++;
                }
            }
            // Inside an open quote every character but the closing quote belongs to the name.
            return quotes % 2 == 0 || key == '"';
        }

        /// <summary>
        /// Realigns the range after the text around it changed: the word now ends at the given caret position.
        /// </summary>
        public void HandleOuterNodeDisturbance(IPLINode node, int offset)
        {
            if (!Equals(node, Node))
            {
                Node = node;
                NodeOffset = Math.Max(0, offset - FilterOffset);
            }
            FilterOffset = Math.Max(0, offset - NodeOffset);
            if (IntellisenseText != null && FilterOffset > IntellisenseText.Length)
            {
                FilterOffset = IntellisenseText.Length;
            }
        }

        /// <summary>True when the text ends with the dot of an absolute address, e.g. "%I0.".</summary>
        public static bool IsLastCharacterDotInAbsoluteAddress(string text)
        {
            return !string.IsNullOrEmpty(text) && s_AbsoluteAddressDot.IsMatch(text);
        }
    }
}
