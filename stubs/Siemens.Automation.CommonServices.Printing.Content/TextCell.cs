// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.Content class TextCell: a table cell holding text.
namespace Siemens.Automation.CommonServices.Printing.Content
{
    public class TextCell : Cell
    {
        public TextCell()
        {
        }

        public TextCell(string text)
        {
            Text = new SimpleText { SimpleTextLines = new[] { text ?? string.Empty } };
        }

        public SimpleText Text { get; set; }
    }
}
