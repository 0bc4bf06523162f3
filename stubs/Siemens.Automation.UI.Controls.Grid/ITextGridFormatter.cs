// Stand-in for the host framework: formats grid cells as text (e.g. for the clipboard).
namespace Siemens.Automation.UI.Controls.Grid
{
    public interface ITextGridFormatter
    {
        int RowCount { get; set; }

        int ColumnCount { get; set; }

        string GetTextAt(int rowIndex, int columnIndex);

        void SetTextAt(int rowIndex, int columnIndex, string text);
    }
}
