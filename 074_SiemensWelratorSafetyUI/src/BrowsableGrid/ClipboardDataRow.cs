using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.UI.BrowsableGrid.Support;
using ITextGridFormatter = global::Siemens.Automation.UI.Controls.Grid.ITextGridFormatter;

namespace Siemens.Welrator.Safety.UI.BrowsableGrid
{
	/// <summary>
	/// One row of clipboard text of the F-communications grid: its texts, one per clipboard column, land on the cells
	/// given from the selected cell rightwards, the first text on the first cell.
	/// </summary>
	internal class ClipboardDataRow
	{
		private readonly ITextGridFormatter m_Formatter;
		private readonly int m_Row;

		public ClipboardDataRow(ITextGridFormatter formatter, int row)
		{
			m_Formatter = formatter;
			m_Row = row;
		}

		private IList<string> Texts => Enumerable.Range(0, m_Formatter.ColumnCount).Select(t => m_Formatter.GetTextAt(m_Row, t)).ToList();

		/// <summary>
		/// True when there is a cell for every text and each such cell is writable and its column accepts the text
		/// (FCommunicationColumnSupport.CanHandleClipboardData).
		/// </summary>
		public bool CanBePasted(IEnumerable<IFCommunicationCell> cells, IFCpu fCpu)
		{
			var texts = Texts;
			var targets = cells.Take(texts.Count).ToList();
			return targets.Count == texts.Count
				&& targets.Select((cell, index) => !cell.IsReadOnly && FCommunicationColumnSupport.CanHandleClipboardData(cell.Column, texts[index])).All(t => t);
		}

		/// <summary>
		/// Sets each text on its cell (CanBePasted is asked first).
		/// </summary>
		public void PasteData(IEnumerable<IFCommunicationCell> cells, IFCpu fCpu)
		{
			var texts = Texts;
			foreach (var pair in cells.Take(texts.Count).Select((cell, index) => new { cell, text = texts[index] }).ToList())
			{
				pair.cell.SetValue(pair.text);
			}
		}
	}
}
