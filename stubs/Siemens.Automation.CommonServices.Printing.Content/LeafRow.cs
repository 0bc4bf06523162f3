// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.Content class LeafRow: a row of cells of a printed table.
using System.Collections.Generic;

namespace Siemens.Automation.CommonServices.Printing.Content
{
    public class LeafRow
    {
        public List<Cell> Cells { get; set; } = new List<Cell>();
    }
}
