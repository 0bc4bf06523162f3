/*
 * Moves F-communication grid data between the selected cells and a text grid formatter used as
 * clipboard content, and finds cells by text. CreateClipboardData writes the selected cells' texts
 * into the formatter. IsCompleteClipboardData and GetClipboardData treat each formatter row as a
 * whole communication and turn it into a tuple of CPU, name, timeout, direction, GUID and UDT
 * text. IsPartialClipboardData and PastePartialClipboardData map formatter rows onto the grid rows
 * and columns that start at the selected cell, wrapping each row in a ClipboardDataRow that checks
 * it and writes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Browsing.Wrappers;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.UI.BrowsableGrid.Support;
using Siemens.Welrator.Safety.UI.PropertyAdapter.TypeConverters;
using ITextGridFormatter = global::Siemens.Automation.UI.Controls.Grid.ITextGridFormatter;

namespace Siemens.Welrator.Safety.UI.BrowsableGrid
{
	internal static class FCommunicationCommonUtility
	{
		/// <summary>
		/// Returns true only if every clipboard row fits into, and can be pasted into, the block of
		/// cells that starts at the selected cell. Both inputs are materialized as lists, so the
		/// later index lookups do not rerun the queries.
		/// </summary>
		public static bool IsPartialClipboardData(
			ITextGridFormatter formatter,
			IFCommunicationCell selectedCell)
		{
			if (formatter == null)
			{
				throw new ArgumentNullException(nameof (formatter));
			}
			if (selectedCell == null)
			{
				throw new ArgumentNullException(nameof (selectedCell));
			}
			IEnumerable<ClipboardDataRow> clipboardDataRows = FCommunicationCommonUtility.GetClipboardDataRows(formatter);
			IEnumerable<IEnumerable<IFCommunicationCell>> availableCells = FCommunicationCommonUtility.GetAvailableCells(selectedCell).ToList<IEnumerable<IFCommunicationCell>>();
			return FCommunicationCommonUtility.CanHandledClipboardData(clipboardDataRows, availableCells, formatter, selectedCell.Row.FCommunication.FCpu);
		}

		public static void PastePartialClipboardData(
			ITextGridFormatter formatter,
			IFCommunicationCell selectedCell)
		{
			if (formatter == null)
			{
				throw new ArgumentNullException(nameof (formatter));
			}
			if (selectedCell == null)
			{
				throw new ArgumentNullException(nameof (selectedCell));
			}
			IEnumerable<ClipboardDataRow> source = FCommunicationCommonUtility.GetClipboardDataRows(formatter);
			IEnumerable<IEnumerable<IFCommunicationCell>> availableCells = FCommunicationCommonUtility.GetAvailableCells(selectedCell).ToList<IEnumerable<IFCommunicationCell>>();
			// Clipboard row i goes to target row i, counting down from the selected row. ElementAt
			// throws ArgumentOutOfRangeException when there are fewer target rows than formatter
			// rows, a case that IsPartialClipboardData reports as false.
			foreach (int index in Enumerable.Range(0, formatter.RowCount))
				source.ElementAt<ClipboardDataRow>(index).PasteData(availableCells.ElementAt<IEnumerable<IFCommunicationCell>>(index), selectedCell.Row.FCommunication.FCpu);
		}

		/// <summary>
		/// A complete row needs at least CompletePasteColumnCount columns, and each cell is checked
		/// by its column index, so a single rejected text makes the whole clipboard unusable. With
		/// zero rows and enough columns the loops do nothing and the result is true.
		/// </summary>
		public static bool IsCompleteClipboardData(ITextGridFormatter formatter, IFCpu fCpu)
		{
			if (formatter == null)
			{
				throw new ArgumentNullException(nameof (formatter));
			}
			if (fCpu == null)
			{
				throw new ArgumentNullException(nameof (fCpu));
			}
			if (formatter.ColumnCount < FCommunicationColumnSupport.CompletePasteColumnCount)
				return false;
			foreach (int row in Enumerable.Range(0, formatter.RowCount))
			{
				foreach (int column in Enumerable.Range(0, formatter.ColumnCount))
				{
					if (!FCommunicationColumnSupport.CanHandleClipboardData(column, formatter.GetTextAt(row, column)))
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Fills the formatter with one row per browsable and one column per selected cell, taking
		/// each row's selected cells from left to right. An empty browsables sequence makes First
		/// throw InvalidOperationException.
		/// </summary>
		public static void CreateClipboardData(
			ITextGridFormatter formatter,
			IEnumerable<IFCommunicationBrowsable> browsables)
		{
			if (formatter == null)
			{
				throw new ArgumentNullException(nameof (formatter));
			}
			if (browsables == null)
			{
				throw new ArgumentNullException(nameof (browsables));
			}
			formatter.RowCount = browsables.Count<IFCommunicationBrowsable>();
			// The width comes from the first row only. For example, with cells 0 and 2 selected in
			// each of two rows, the grid is 2 by 2 and the text of cell 2 lands in column 1.
			formatter.ColumnCount = browsables.First<IFCommunicationBrowsable>().Cells.Count<IFCommunicationCell>((Func<IFCommunicationCell, bool>) (t => t.IsSelected));
			int row1 = 0;
			foreach (IFCommunicationBrowsable browsable in browsables)
			{
				int nextColumn = 0;
				foreach (IFCommunicationCell cell in browsable.Cells.Where<IFCommunicationCell>((Func<IFCommunicationCell, bool>) (t => t.IsSelected)))
				{
					int row2 = row1;
					int currentColumn = nextColumn;
                    nextColumn = currentColumn + 1;
					int column = currentColumn;
					string text = cell.Text;
					formatter.SetTextAt(row2, column, text);
				}
				++row1;
			}
		}

		public static IEnumerable<Tuple<IFCpu, string, int, Direction, Guid, string>> GetClipboardData(
			ITextGridFormatter formatter,
			IFCpu fCpu)
		{
			if (formatter == null)
			{
				throw new ArgumentNullException(nameof (formatter));
			}
			if (fCpu == null)
			{
				throw new ArgumentNullException(nameof (fCpu));
			}
			return Enumerable.Range(0, formatter.RowCount).Select<int, Tuple<IFCpu, string, int, Direction, Guid, string>>((Func<int, Tuple<IFCpu, string, int, Direction, Guid, string>>) (t => FCommunicationCommonUtility.CreateFCommunicationData(formatter, t, fCpu))).ToList<Tuple<IFCpu, string, int, Direction, Guid, string>>();
		}

		/// <summary>
		/// Searches every cell of all rows in grid order, or in reverse order when forward is
		/// false. The search starts just after the selected cell and does not wrap around. If the
		/// selected cell is not among the cells, nothing is searched and the result is false.
		/// </summary>
		public static bool TryFindCell(
			IEnumerable<IFCommunicationBrowsable> communications,
			bool forward,
			string searchToken,
			bool matchCase,
			bool useWildcard,
			IFCommunicationCell selectedCell,
			out IFCommunicationCell matchingCell)
		{
			if (communications == null)
			{
				throw new ArgumentNullException(nameof (communications));
			}
			if (searchToken == null)
			{
				throw new ArgumentNullException(nameof (searchToken));
			}
			if (selectedCell == null)
			{
				throw new ArgumentNullException(nameof (selectedCell));
			}
			IEnumerable<IFCommunicationCell> source = communications.SelectMany<IFCommunicationBrowsable, IFCommunicationCell>((Func<IFCommunicationBrowsable, IEnumerable<IFCommunicationCell>>) (t => t.Cells));
			IEnumerable<IFCommunicationCell> collection = !forward ? (IEnumerable<IFCommunicationCell>) source.Reverse<IFCommunicationCell>() : source;
			// With cells A, B and C and B selected, a forward search checks only C and a backward
			// search checks only A.
			IEnumerable<IFCommunicationCell> cells = collection.SkipWhile<IFCommunicationCell>((Func<IFCommunicationCell, bool>) (t => !t.Equals((object) selectedCell))).Skip<IFCommunicationCell>(1);
			WildcardSearching match = new WildcardSearching(searchToken, useWildcard, matchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
			matchingCell = cells.FirstOrDefault<IFCommunicationCell>((Func<IFCommunicationCell, bool>) (t => match.IsMatch(t.Text)));
			return matchingCell != null;
		}

		public static IEnumerable<IBrowsable> GetBrowsables(
			ICollection browsableCollection)
		{
			// Unwraps each item's InnerBrowsable lazily; an item that is not a
			// BrowsableWrapperBase throws InvalidCastException when the result is enumerated.
			return browsableCollection.Cast<BrowsableWrapperBase>().Select<BrowsableWrapperBase, IBrowsable>((Func<BrowsableWrapperBase, IBrowsable>) (t => t.InnerBrowsable));
		}

		private static bool CanHandledClipboardData(
			IEnumerable<ClipboardDataRow> clipboardData,
			IEnumerable<IEnumerable<IFCommunicationCell>> availableCells,
			ITextGridFormatter formatter,
			IFCpu fCpu)
		{
			// Rejects an empty clipboard and a target area that is too small. The clipboard must
			// not have more rows than there are from the selected row down, and the first target
			// row must have at least ColumnCount cells from the selected column on. For example, a
			// 3-row clipboard with the selection in the last of six rows has one target row and
			// fails.
			if (formatter.RowCount == 0 || !availableCells.Any<IEnumerable<IFCommunicationCell>>() || availableCells.Count<IEnumerable<IFCommunicationCell>>() < formatter.RowCount || availableCells.First<IEnumerable<IFCommunicationCell>>().Count<IFCommunicationCell>() < formatter.ColumnCount)
				return false;
			foreach (int index in Enumerable.Range(0, formatter.RowCount))
			{
				if (!clipboardData.ElementAt<ClipboardDataRow>(index).CanBePasted(availableCells.ElementAt<IEnumerable<IFCommunicationCell>>(index), fCpu))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Yields, for the selected row and each row after it in root order, that row's cells from
		/// the selected column to the end. If the selected row is not found, SkipWhile skips every
		/// row and nothing is yielded.
		/// </summary>
		private static IEnumerable<IEnumerable<IFCommunicationCell>> GetAvailableCells(
			IFCommunicationCell selectedCell)
		{
			IEnumerable<IFCommunicationBrowsable> fcommunicationBrowsables = FCommunicationCommonUtility.GetBrowsables(selectedCell.Row.BrowsingSupport.RootObjects).OfType<IFCommunicationBrowsable>();
			foreach (IFCommunicationBrowsable browsable in fcommunicationBrowsables.SkipWhile<IFCommunicationBrowsable>((Func<IFCommunicationBrowsable, bool>) (t => t != selectedCell.Row)))
			{
				yield return (IEnumerable<IFCommunicationCell>) browsable.Cells.SkipWhile<IFCommunicationCell>((Func<IFCommunicationCell, bool>) (t => !t.Column.Equals(selectedCell.Column))).ToList<IFCommunicationCell>();
			}
		}

		private static Tuple<IFCpu, string, int, Direction, Guid, string> CreateFCommunicationData(
			ITextGridFormatter formatter,
			int row,
			IFCpu fCpu)
		{
			// int.Parse and Guid.Parse throw FormatException on text that does not parse. Because
			// GetClipboardData builds its list at once, one such row makes that whole call fail.
			return new Tuple<IFCpu, string, int, Direction, Guid, string>(fCpu, formatter.GetTextAt(row, FCommunicationColumnSupport.NameIndex), int.Parse(formatter.GetTextAt(row, FCommunicationColumnSupport.TimeoutIndex)), DirectionTypeConverter.ConvertTo(formatter.GetTextAt(row, FCommunicationColumnSupport.DirectionIndex)), Guid.Parse(formatter.GetTextAt(row, FCommunicationColumnSupport.UuidIndex)), formatter.GetTextAt(row, FCommunicationColumnSupport.UdtIndex));
		}

		private static IEnumerable<ClipboardDataRow> GetClipboardDataRows(
			ITextGridFormatter formatter)
		{
			return Enumerable.Range(0, formatter.RowCount).Select<int, ClipboardDataRow>((Func<int, ClipboardDataRow>) (t => new ClipboardDataRow(formatter, t))).ToList<ClipboardDataRow>();
		}
	}
}
