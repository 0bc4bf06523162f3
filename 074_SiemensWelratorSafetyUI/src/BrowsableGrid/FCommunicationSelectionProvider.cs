/*
 * Answers selection questions for F-communication rows and cells by reading the grid's current
 * Selection through a delegate on every call, so the results follow the live selection. A cell
 * counts as selected when its row is in the selection and its column name is selected. A null
 * selection from the delegate is treated as empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.Safety.UI.BrowsableGrid.Support;

namespace Siemens.Welrator.Safety.UI.BrowsableGrid
{
	/// <summary>
	/// Delivers Information about selected browsable objects.
	/// </summary>
	internal class FCommunicationSelectionProvider : IFCommunicationSelectionProvider
	{
		private readonly Func<Selection> m_Selection;
		private readonly Selection m_EmptySelection = new Selection();

		public FCommunicationSelectionProvider(
			ILocalSelectionProvider localSelectionProvider,
			Func<Selection> selection)
		{
			if (localSelectionProvider == null)
			{
				throw new ArgumentNullException(nameof (localSelectionProvider));
			}
			if (selection == null)
			{
				throw new ArgumentNullException(nameof (selection));
			}
			this.LocalSelectionProvider = localSelectionProvider;
			m_Selection = selection;
		}

		private Selection Selection
		{
			get
			{
				return m_Selection() ?? m_EmptySelection;
			}
		}

		public ILocalSelectionProvider LocalSelectionProvider { get; }

	    public bool IsCompleteRowSelected(IFCommunicationBrowsable fCommunicationBrowsable)
		{
			if (fCommunicationBrowsable == null)
			{
				throw new ArgumentNullException(nameof (fCommunicationBrowsable));
			}
			if (!this.IsAnyColumnOfRowSelected(fCommunicationBrowsable))
				return false;
			// A complete row needs the row itself selected and every column in OrderedProperties
			// selected. Columns are checked by name, apart from any particular row.
			return FCommunicationColumnSupport.OrderedProperties.All<string>((Func<string, bool>) (t => this.IsColumnSelected(t)));
		}

		public bool IsAnyColumnOfRowSelected(IFCommunicationBrowsable fCommunicationBrowsable)
		{
			if (fCommunicationBrowsable == null)
			{
				throw new ArgumentNullException(nameof (fCommunicationBrowsable));
			}
			// Any non-null result from ContainsRow counts as selected.
			return this.Selection.ContainsRow(fCommunicationBrowsable) != null;
		}

		public bool IsCellSelected(IFCommunicationCell cell)
		{
			if (!this.IsAnyColumnOfRowSelected(cell.Row))
				return false;
			return this.IsColumnSelected(cell.Column);
		}

		public IEnumerable<IFCommunicationCell> GetSelectedCells(IFCommunicationBrowsable fCommunicationBrowsable)
		{
			if (fCommunicationBrowsable == null)
			{
				throw new ArgumentNullException(nameof (fCommunicationBrowsable));
			}
			if (!this.IsAnyColumnOfRowSelected(fCommunicationBrowsable))
				return Enumerable.Empty<IFCommunicationCell>();
			// Evaluated lazily, so the selection is read only when the result is enumerated. Cells
			// come in OrderedProperties order, and a new FCommunicationCell is built for each
			// selected column on every enumeration.
			return FCommunicationColumnSupport.OrderedProperties.Where<string>((Func<string, bool>) (t => this.IsColumnSelected(t))).Select<string, FCommunicationCell>((Func<string, FCommunicationCell>) (t => new FCommunicationCell(fCommunicationBrowsable, t)));
		}

		private bool IsColumnSelected(string column)
		{
			return this.Selection.ContainsColumn(column) != null;
		}
	}
}
