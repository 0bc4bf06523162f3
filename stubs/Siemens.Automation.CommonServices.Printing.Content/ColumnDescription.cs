// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.Content class ColumnDescription:
// a column heading of a printed table (a leaf column or a group of columns).
namespace Siemens.Automation.CommonServices.Printing.Content
{
    public abstract class ColumnDescription
    {
        public string Title { get; set; }
    }
}
