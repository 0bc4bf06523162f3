// Stand-in for the host framework: the text formatter of grid cells the clipboard makes (a table of texts).
using System.Collections.Generic;

namespace Siemens.Automation.UI.Controls.Grid
{
    public sealed class TextGridFormatter : ITextGridFormatter
    {
        readonly Dictionary<(int, int), string> m_Texts = new Dictionary<(int, int), string>();

        public int RowCount { get; set; }

        public int ColumnCount { get; set; }

        /// <summary>The text of the cell; empty where none was set.</summary>
        public string GetTextAt(int rowIndex, int columnIndex) => m_Texts.TryGetValue((rowIndex, columnIndex), out string text) ? text : string.Empty;

        public void SetTextAt(int rowIndex, int columnIndex, string text)
        {
            m_Texts[(rowIndex, columnIndex)] = text;
            if (rowIndex >= RowCount)
                RowCount = rowIndex + 1;
            if (columnIndex >= ColumnCount)
                ColumnCount = columnIndex + 1;
        }
    }
}
