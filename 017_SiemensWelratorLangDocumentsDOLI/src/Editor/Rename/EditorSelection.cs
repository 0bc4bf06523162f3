/*
 * Holds a text selection: the selected text plus start and end line and column, stored as passed
 * without checking that start comes before end.
 */
namespace Siemens.Welrator.Lang.Documents.DOLInternal.Editor.Rename
{
    public class EditorSelection
    {
        public string SelectionText { get; }
        public int StartLine { get; }
        public int EndLine { get; }
        public int StartColumn { get; }
        public int EndColumn { get; }

        public EditorSelection(
            string selectionText,
            int startLine,
            int endLine,
            int startColumn,
            int endColumn)
        {
            SelectionText = selectionText;
            StartLine = startLine;
            EndLine = endLine;
            StartColumn = startColumn;
            EndColumn = endColumn;
        }
    }
}
