using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding
{
	/// <summary>
	/// Summary description for ColumnHeaderData.
	/// </summary>
	public class ColumnHeaderData : ViewData
	{
		public ColumnHeaderData()
		{
		}

		/// <summary>
		/// Besides the base insertion, registers a header cell whose referred index is the last
		/// slot of every row, then appends one ColumnHeaderObject per existing row so that slot
		/// exists.
		/// </summary>
		public override IAreaData InsertColumn(string startingColumnIdent,
			bool directionFlag, string newColumnIdent)
		{
			IAreaData modifiedData = base.InsertColumn(startingColumnIdent, directionFlag, newColumnIdent);
			// here sets a default (constant) ColumnHeaderObject!
			ColumnCellAssoc[newColumnIdent] =
				new CellDescription(new ObjectAttribute(ColumnCellAssoc.Count - 1, "CaptionItem"));
			// Row lists grow in step with the column count; each row's new element sits at index
			// Count - 1, matching the index stored just above.
			foreach ( ArrayList rowList in rowCellAssoc.Values )
			{
				rowList.Add( new ColumnHeaderObject(newColumnIdent.Clone(), 0) );
			}
			return modifiedData;
		}

		public override void DeleteColumns(string[] columnIdents)
		{
			string[] tempColumnIdents = null;
			// Resolves "_mostleftcolumn_" and "_mostrightcolumn_" to real identifiers; unknown
			// identifiers come back as null and are skipped below.
			this.AddColumnIdentifiers(new AreaDescription(columnIdents, AreaDescription.TopRow, 0), ref tempColumnIdents);
			foreach (string columnIdent in tempColumnIdents)
			{
				if (columnIdent != null)
				{
					// The referred index must be read before the base call removes the column's
					// CellDescription from ColumnCellAssoc.
					int refferedObj = (int)((CellDescription)ColumnCellAssoc[columnIdent]).Content.ReferringObject;
					base.DeleteColumns(new string[] {columnIdent});
					foreach ( ArrayList rowList in rowCellAssoc.Values )
					{
						// Removing this slot shifts later row elements down by one, so every
						// column that referred past it is renumbered below.
						rowList.RemoveAt(refferedObj);
					}
					foreach (CellDescription cell in ColumnCellAssoc.Values)
					{
						int tempRefObj = (int) cell.Content.ReferringObject;
						// Example: deleting the column at slot 1 of three turns slot 2 into slot
						// 1, keeping each header cell pointing at its own row element.
						if (tempRefObj > refferedObj)
						{
							cell.Content = new ObjectAttribute(tempRefObj - 1, "CaptionItem");
						}
					}
				}
			}
		}

		public override IAreaData InsertRow(object startingRowIdent,
			bool directionFlag, object newRowIdent, CreationHints creationHints)
		{
			// The caller's newRowIdent is used as the row key so the lookup below finds the newly
			// created row; without one (the header passes null), a fresh object is the key.
			object tempRowIdent = newRowIdent ?? new object();
			IAreaData modifiedData = base.InsertRow(startingRowIdent, directionFlag, tempRowIdent, creationHints);
			// here must be created a default (constant) ColumnHeaderObject!
			ArrayList row = (ArrayList) this.RowCellAssoc[tempRowIdent];
			// One header object per existing column, in ColumnCellAssoc enumeration order,
			// carrying that column's member name.
			foreach (CellDescription cell in this.ColumnCellAssoc.Values)
			{
				row.Add( new ColumnHeaderObject( cell.Content.MemberName, 0) );
			}
			return modifiedData;
		}
	}
}
