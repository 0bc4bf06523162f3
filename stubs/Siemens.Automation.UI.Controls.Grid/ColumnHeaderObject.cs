// Stand-in for the host framework: a caption of a grid's column header that spans the columns from a first to a
// last one, on a header row of its own.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class ColumnHeaderObject
    {
        public ColumnHeaderObject(string caption, int lineCount, string firstColumnIdentifier, string lastColumnIdentifier, string name)
        {
            Caption = caption;
            LineCount = lineCount;
            FirstColumnIdentifier = firstColumnIdentifier;
            LastColumnIdentifier = lastColumnIdentifier;
            Name = name;
        }

        public string Caption { get; }

        /// <summary>How many text lines the caption takes.</summary>
        public int LineCount { get; }

        public string FirstColumnIdentifier { get; }

        public string LastColumnIdentifier { get; }

        public string Name { get; }
    }
}
