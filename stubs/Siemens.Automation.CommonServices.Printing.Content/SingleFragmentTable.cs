// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.Content class SingleFragmentTable:
// a table of a printout that is printed in one piece: title, layout, column headings and rows.
using System.Collections.Generic;

namespace Siemens.Automation.CommonServices.Printing.Content
{
    public class SingleFragmentTable
    {
        private readonly List<LeafRow> m_Rows = new List<LeafRow>();

        public string Title { get; set; }

        public TableLayout IntendedLayout { get; set; }

        public List<ColumnDescription> RootColumns { get; set; } = new List<ColumnDescription>();

        public IReadOnlyList<LeafRow> Rows => m_Rows;

        public void AddRow(LeafRow row)
        {
            m_Rows.Add(row);
        }
    }
}
