/*
 * Presents a chosen block of a ViewData as row and column identifier arrays and builds cell
 * descriptions only when a cell is read, using the view data's tables and factory methods. Reading
 * a cell combines the column's template with the object its row holds at the template's index.
 */
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding
{
	/// <summary>
	/// Summary description for AreaData.
	/// </summary>
	public class AreaData : IAreaData
	{
		private object[] rowIdents;
		private string[] columnIdents;
		private ViewData associatedViewData;

		public AreaData(ViewData assocViewData, object[] rowIdents, string[] columnIdents)
		{
			this.associatedViewData = assocViewData;
			this.RowIdents = rowIdents;
			this.ColumnIdents = columnIdents;
		}

		public object[] RowIdents
		{
			get
			{
				return this.rowIdents;
			}
			set
			{
				this.rowIdents = value;
			}
		}

		public string[] ColumnIdents
		{
			get
			{
				return this.columnIdents;
			}
			set
			{
				this.columnIdents = value;
			}
		}

		public AreaDescription ContainedArea
		{
			get
			{
				return new AreaDescription(this.ColumnIdents, this.RowIdents);
			}
			set
			{
				// The area is fixed by the identifier arrays, so assigning it always throws.
				throw new DataBindingException( DataBindingException.ReasonID.NotAllowed );
			}
		}

		public virtual CellDescription this[string colIdent, object rowIdent]
		{
			get
			{
				CellDescription cellDesc = (CellDescription) associatedViewData.ColumnCellAssoc[colIdent];
				ArrayList row = (ArrayList) associatedViewData.RowCellAssoc[rowIdent];
				CellDescription finalCellDesc = null;
				// Yields null when the row identifier has no row list or the column template has
				// no content.
				if (cellDesc.Content != null && row != null)
				{
					// ReferringObject is an int index into the row's list; for example, index 2
					// selects the row's third object.
					object refferingObj = row[ (int) cellDesc.Content.ReferringObject ];
					ObjectAttribute attr = associatedViewData.ObjectAttributeFactory( refferingObj, cellDesc.Content.MemberName );
					finalCellDesc = associatedViewData.CellDescriptionFactory( attr, cellDesc.ItemHash, colIdent, rowIdent );
				}
				return finalCellDesc;
			}
			set
			{
				// Only the item hash is kept, and it changes the shared column template, so every
				// row of that column sees it.
				CellDescription cellDesc = value;
				((CellDescription) associatedViewData.ColumnCellAssoc[colIdent]).ItemHash = cellDesc.ItemHash;
			}
		}
	}
}
