// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.RowHeaderObject: the content of a row's
// header cell (its caption, e.g. the row number).
namespace Siemens.Automation.UI.Controls.Grid
{
    public class RowHeaderObject
    {
        public RowHeaderObject(object rowCaption)
        {
            RowCaption = rowCaption?.ToString() ?? string.Empty;
        }

        public string RowCaption { get; set; }

        public override string ToString() => RowCaption;
    }
}
