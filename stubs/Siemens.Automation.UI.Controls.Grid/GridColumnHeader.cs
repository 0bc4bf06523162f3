// Stand-in for the host framework: the column header of a grid, which can take header rows of captions that span
// several columns above the columns' own captions.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class GridColumnHeader : Grid, IGridColumnHeader
    {
        public bool ColumnHeaderVisible
        {
            get { return Visible; }
            set { Visible = value; }
        }

        private int m_LineCount = 1;

        internal GridColumnHeader(Grid owner)
            : base(owner, false)
        {
        }

        /// <summary>
        /// Adds a header row of the captions, each written at the first column it spans; the row's place and the
        /// columns it leaves alone are as the framework takes them, and change nothing here.
        /// </summary>
        public void AddRow(object startingRowIdentifier, bool directionFlag, System.Collections.IList unaffectedColumns, IReadOnlyCollection<ColumnHeaderObject> columnHeaderObjects)
        {
            int line = m_LineCount++;
            if (columnHeaderObjects == null)
                return;
            foreach (ColumnHeaderObject headerObject in columnHeaderObjects)
                CaptionItems[headerObject.FirstColumnIdentifier, line].Content.WriteAttribute(headerObject.Caption);
            Height = GridLayout.RowHeight * m_LineCount;
        }
    }
}
