using System;
using System.ComponentModel;

using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.Win32;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl
{
	/// <summary>
	///   The logic for the monitoring stuctures view.
	/// </summary>
	internal class MonitoringStructuresViewLogic
		: IMonitoringStructuresViewLogic
	{
		private readonly BrowsableCollection m_Collection;
		private readonly Grid m_Grid;
		private readonly IBrowsableFactory m_BrowsableFactory;
		private readonly ISelectionInfoCheck m_SelectionInfoCheck;
		private SelectionInfo m_LastSelectionInfo;

		/// <summary>
		///   Gets a flag that indicates whether the monitoring stuctures collection is empty.
		/// </summary>
		/// <value>
		///   <c>true</c> if the monitoring stuctures collection is empty; otherwise, <c>false</c>.
		/// </value>
		public bool IsCollectionEmpty
		{
			get
			{
				// Drives the empty page shown in place of the grid.
				return (m_Collection.Count == 0);
			}
		}

		/// <summary>
		/// Occurs before the monitoring stuctures view collection will be updated.
		/// </summary>
		public event CancelEventHandler Updating;

		/// <summary>
		///   Invokes the events of the logic that occurs before the monitoring stuctures view will be updated.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected virtual void OnUpdating(CancelEventArgs e)
		{
			if (Updating != null)
			{
				Updating(this, e);
			}
		}

		/// <summary>
		///   Cancels the updating.
		/// </summary>
		/// <returns></returns>
		private bool CancelUpdating()
		{
			// A fresh args object per call, so one handler's cancel does not carry over to the
			// next update.
			CancelEventArgs eventArgs = new CancelEventArgs();
			OnUpdating(eventArgs);
			return eventArgs.Cancel;
		}

		/// <summary>
		/// Occurs after the monitoring stuctures view collection has been be updated.
		/// </summary>
		public event EventHandler Updated;

		/// <summary>
		///   Invokes the events of the logic that occurs after the monitoring stuctures view has been updated.
		/// </summary>
		/// <param name="e">The event data.</param>
		private void OnUpdated(EventArgs e)
		{
			if (Updated != null)
			{
				Updated(this, e);
			}
		}

		/// <summary>
		///   Updateds the collection.
		/// </summary>
		private void UpdatedCollection()
		{
			OnUpdated(EventArgs.Empty);
		}

		/// <summary>
		///   Creates an instance of <see cref="MonitoringStructuresViewLogic"/>.
		/// </summary>
		/// <param name="collection">The browsable collection, used to update the grid view.</param>
		/// <param name="grid">The grid.</param>
		/// <param name="browsableFactory">The factory for the collection of browsables.</param>
		/// <param name="selectionInfoCheck">The check</param>
		/// <exception cref="System.ArgumentNullException">
		///   collection or
		///   grid or
		///   browsableFactory or
		///   selectionInfoCheck
		/// </exception>
		public MonitoringStructuresViewLogic(BrowsableCollection collection, Grid grid, IBrowsableFactory browsableFactory, ISelectionInfoCheck selectionInfoCheck)
		{
			if (collection == null)
			{
				throw new ArgumentNullException(nameof(collection));
			}
			if (grid == null)
			{
				throw new ArgumentNullException(nameof(grid));
			}
			if (browsableFactory == null)
			{
				throw new ArgumentNullException(nameof(browsableFactory));
			}
			if (selectionInfoCheck == null)
			{
				throw new ArgumentNullException(nameof(selectionInfoCheck));
			}

			m_Collection = collection;
			m_Grid = grid;
			m_BrowsableFactory = browsableFactory;
			m_SelectionInfoCheck = selectionInfoCheck;
		}

		#region IMonitoringStructuresViewLogic Members
		/// <summary>
		///   Updates the monitoring stuctures view collection.
		/// </summary>
		public void Update(SelectionInfo selectionInfo)
		{
			UpdateCollection(selectionInfo);
		}

		/// <summary>
		///   Clears the monitoring stuctures view collection.
		/// </summary>
		public void Clear()
		{
			ClearCollection();
			// Reset so the next Update with the same selection as before Clear is treated as
			// changed and fills the grid again.
			m_LastSelectionInfo = null;
			UpdatedCollection();
		}
		#endregion IMonitoringStructuresViewLogic Members

		/// <summary>
		///   Expands the row.
		/// </summary>
		/// <param name="rowIdentifier">The row identifier.</param>
		/// <returns></returns>
		private int ExpandRow(Object rowIdentifier)
		{
			// Expands the root row so the members of the structure are visible without a click.
			return m_Grid.Body.GridData.ExpandRow(rowIdentifier);
		}

		/// <summary>
		///   Sets the visibility of the column.
		/// </summary>
		/// <param name="columnId">The column identifier.</param>
		/// <param name="value">if set to <c>true</c> [value].</param>
		private void SetColumnVisibility(string columnId, bool value)
		{
			var column = ((IGridElementAccess)m_Grid.Body).Columns[columnId];

			// A missing column id is ignored silently.
			if (column != null)
			{
				column.Visible = value;
			}
		}


		/// <summary>
		///   Updates the browsable collection.
		/// </summary>
		/// <param name="selectionInfo">The selection info.</param>
		private void UpdateCollection(SelectionInfo selectionInfo)
		{
			// Handlers cancel this for instance when debug mode is inactive or the frame is
			// invisible; a cancelled update leaves the last selection unchanged, so the same
			// selection is processed again later.
			if (CancelUpdating()) {
				return;
			}

			// This call also stores the new selection, so it must come after the cancel check.
			if (!SelectionHasChanged(selectionInfo)) {
				return;
			}

			// The collection is always cleared for a changed selection, so an unsupported or null
			// selection leaves an empty grid; Updated is raised in every case.
			ClearCollection();

			if (m_SelectionInfoCheck.IsSupported(selectionInfo)) {
				var browsable = m_BrowsableFactory.Create(selectionInfo);
				if (browsable != null) {
					m_Collection.Add(browsable);
					ExpandRow(browsable);
				}
				UpdateColumnVisibility(selectionInfo.AccessKind);
			}
			UpdatedCollection();
		}

		/// <summary>
		///   Clears the browsable collection.
		/// </summary>
		private void ClearCollection()
		{
			// Removes from the end so indices of remaining items stay valid during removal.
			for (int i = m_Collection.Count - 1; i >= 0; i--) {
				m_Collection.RemoveAt(i);
			}
		}

		/// <summary>
		///   Updates the column visibility.
		/// </summary>
		/// <param name="accessKind">Kind of the access.</param>
		/// <remarks>
		///   The reason for introducing this method is a bug in the <see cref="System.Windows.Forms.PropertyGrid" />.
		///   This bug most likely occurs in the 3rd party used <see cref="Automation.UI.Controls.Grid.PropertyGrid" />.
		///   Therefore we use this workaround to allow users to read output values.
		/// </remarks>
		private void UpdateColumnVisibility(CrossRefAccessKind accessKind)
		{
			// Plain read or write accesses show one value column; read-write accesses show
			// separate input and output columns. Other access kinds leave the columns as they
			// were.
			switch (accessKind) {
			case CrossRefAccessKind.Read:
			case CrossRefAccessKind.Write:
			case CrossRefAccessKind.ReadProgramVar:
			case CrossRefAccessKind.WriteProgramVar:
				SetColumnVisibility("value", true);
				SetColumnVisibility("value_in", false);
				SetColumnVisibility("value_out", false);
				break;
			case CrossRefAccessKind.ReadWrite:
			case CrossRefAccessKind.ReadWriteProgramVar:
				SetColumnVisibility("value", false);
				SetColumnVisibility("value_in", true);
				SetColumnVisibility("value_out", true);
				break;
			}
		}

		/// <summary>
		///   Determines whether the selection has changed.
		/// </summary>
		/// <param name="selectionInfo">The selection info.</param>
		/// <remarks>
		///   This method also updates the last selection info, if the selection has changed.
		/// </remarks>
		/// <returns></returns>
		private bool SelectionHasChanged(SelectionInfo selectionInfo)
		{
			// Covers the same instance and both null.
			if (selectionInfo == m_LastSelectionInfo) {
				return false;
			}

			// Equality compares only network, unique id, access kind and ident reference, so a
			// rebuilt SelectionInfo for the same location counts as unchanged.
			if (selectionInfo != null && selectionInfo.Equals(m_LastSelectionInfo)) {
				return false;
			}

			m_LastSelectionInfo = selectionInfo;
			return true;
		}
	}
}
