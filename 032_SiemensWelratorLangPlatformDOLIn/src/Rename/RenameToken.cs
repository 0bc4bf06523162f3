/*
 * Immutable text span chosen for renaming, given as text plus start and end line and column; the
 * positions are not checked against each other.
 */
namespace Siemens.Welrator.Lang.Platform.DOLInternal.Rename
{
	public class RenameToken
	{
		public string Text { get; }

		public int StartLine { get; }

		public int EndLine { get; }

		public int StartColumn { get; }

		public int EndColumn { get; }

		public RenameToken(string text, int startLine, int endLine, int startColumn, int endColumn)
		{
			Text = text;
			StartLine = startLine;
			EndLine = endLine;
			StartColumn = startColumn;
			EndColumn = endColumn;
		}
	}
}
