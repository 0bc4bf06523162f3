// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.Content class LeafColumnDescription:
// a column of a printed table that holds cells, with its minimal width.
namespace Siemens.Automation.CommonServices.Printing.Content
{
    public class LeafColumnDescription : ColumnDescription
    {
        public LeafColumnDescription(string title, int minimalWidth)
        {
            Title = title;
            MinimalWidth = minimalWidth;
        }

        public int MinimalWidth { get; }
    }
}
