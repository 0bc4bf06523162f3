// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.Content class ColumnGroupDescription:
// a heading over several columns of a printed table.
using System.Collections.Generic;

namespace Siemens.Automation.CommonServices.Printing.Content
{
    public class ColumnGroupDescription : ColumnDescription
    {
        public List<ColumnDescription> ChildColumns { get; set; } = new List<ColumnDescription>();
    }
}
