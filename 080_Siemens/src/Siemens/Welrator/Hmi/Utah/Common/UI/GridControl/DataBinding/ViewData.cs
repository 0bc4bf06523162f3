using System;
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding
{
	/// <summary>
	/// array of rows, each contains an array of ObjectAttributes, reset on row creation,
	/// each ObjectAttribute is created over user code (factory method), ine ItemHash is member,
	/// the Content attribute is set on each CellDescription creation
	/// </summary>
	public class ViewData : IViewData, IDisposable
	{
		/// <summary>
		/// Holds the key rule: columnIdentOrder and columnCellAssoc, and likewise rowIdentOrder and
		/// rowCellAssoc, must be changed together.
		/// </summary>
		protected Hashtable columnCellAssoc; // holds ALL columns (colIdent --> CellDescription)
		protected Hashtable rowCellAssoc; // holds all rows !!! (rowIdent --> ArrayList)
		protected ArrayList rowIdentOrder;
		protected ArrayList columnIdentOrder;
		protected ArrayList categoryOrderList; // list of category identifieres used for sorting

		public event MatrixChangedEventHandler MatrixChangedEvent;

		/// <summary>
		/// initializes columnCellAssoc and rowCellAssoc
		/// </summary>
		public ViewData()
		{
			this.ColumnCellAssoc = new Hashtable();
			this.RowCellAssoc = new Hashtable();

			this.rowIdentOrder = new ArrayList();
			this.columnIdentOrder = new ArrayList();
			this.categoryOrderList = new ArrayList();
		}

		/// <summary>
		/// get sets columnIdent --> CellDescription hash table,
		/// ColumnCellAssoc[columnIdent] --> CellDescription
		/// </summary>
		public Hashtable ColumnCellAssoc
		{
			get
			{
				return this.columnCellAssoc;
			}
			set
			{
				this.columnCellAssoc = value;
			}
		}

		/// <summary>
		/// get sets rowIdent --> CellDescription hash table,
		/// RowCellAssoc[rowIdent] --> CellDescription
		/// </summary>
		public Hashtable RowCellAssoc
		{
			get
			{
				return this.rowCellAssoc;
			}
			set
			{
				this.rowCellAssoc = value;
			}
		}

		/// <summary>
		/// <seealso cref="IName.GetHierarchyLevel"/>
		/// </summary>
		// OverWrite!!!
		public virtual int GetHierarchyLevel(object rowIdent)
		{
			// use no hierarchy by default!!!
			return 0;
		}

		/// <summary>
		/// <seealso cref="IName.GetParent"/>
		/// </summary>
		// OverWrite!!!
		public virtual object GetParent(object rowIdent)
		{
			// use no hierarchy by default!!!
			return null;
		}

		/// <summary>
		/// <seealso cref="IViewData.GetRowCount"/>
		/// </summary>
		public int GetRowCount()
		{
			return this.rowIdentOrder == null ? 0 : this.rowIdentOrder.Count;
		}
		
		/// <summary>
		/// <seealso cref="IViewData.ContainsColumn"/>
		/// </summary>
		// OverWrite!!!
		public virtual bool ContainsColumn(string columnIdent)
		{
			bool contains = false;
			if (this.columnIdentOrder != null)
			{
				// column container not empty?
				if (columnIdent == "_mostleftcolumn_" || columnIdent == "_mostrightcolumn_")
				{
					if (this.columnIdentOrder.Count > 0) contains = true;
				}
				else
				{
					// search for a normal columnIdent
					contains = this.columnIdentOrder.Contains(columnIdent);
				}
			}
			return contains;
		}

		/// <summary>
		/// <seealso cref="IViewData.RetrieveAreaData"/>
		/// </summary>
		public IAreaData RetrieveAreaData (AreaDescription areaDesc)
		{
			string [] retColIdents = null;
			object [] retRowIdents = null;

			// first: resolve the columnIdentifiers
			// -> retrieve the strings directly from the columnIdentifiers array from the AreaDescription
			AddColumnIdentifiers (areaDesc, ref retColIdents);

			// A starting row identifier selects a relative run of rows; otherwise an explicit row
			// list or AllRows is used.
			if (areaDesc.StartingRowIdentifier != null)
			{
				// now: handle the rowIdentifier(s)
				object retRowIdent = this.CheckForSpecialStartingRowIdentifier (areaDesc.StartingRowIdentifier);

				// check SpecialNumberOfRows
				int retSpecialNumberOfRows = this.CheckSpecialNumberOfRows (retRowIdent,
					areaDesc.NumOfRows);

				// create dimensionally correct array
				retRowIdents = new object [Math.Abs(retSpecialNumberOfRows) +1];

				// get index of startingRow !!!
				int index = -1;
				// DefaultRow starts from the last row index.
				if (retRowIdent == AreaDescription.DefaultRow)
				{
					retRowIdents[0] = AreaDescription.DefaultRow;
					index = this.rowIdentOrder.Count-1;
				}
				else
				{
					retRowIdents[0] = retRowIdent;
					if(retRowIdent == null)
					{
						// An unknown starting row gives a one-element array holding null.
						return new AreaData( this, retRowIdents, retColIdents );
					}
					index = this.rowIdentOrder.IndexOf(retRowIdent);
					// The walk begins one step past the starting row, forward for positive counts
					// and backward otherwise.
					if( retSpecialNumberOfRows > 0 )
					{
						index ++;
					}
					else
					{
						index -- ;
					}
				}

				// fill the array with "retSpecialNumberOfRows": the index given is the starting point!
				if( retSpecialNumberOfRows > 0 )
				{
					int tempIndex;
					int j;
					// Example: start at index 2 with 3 rows gives slots 1 to 3 filled from indexes
					// 3, 4, 5.
					for(tempIndex = index, j = 1; tempIndex < (index + retSpecialNumberOfRows); tempIndex ++, j ++)
					{
						retRowIdents[j] = this.rowIdentOrder[tempIndex];
					}
				}
				else
				{
					int tempIndex;
					int j;
					for(tempIndex = index, j = 1; tempIndex > (index + retSpecialNumberOfRows); tempIndex --, j ++)
					{
						retRowIdents[j] = this.rowIdentOrder[tempIndex];
					}
				}
			}
			else
			{
				if( (object[]) areaDesc.RowIdentifiers == (object[]) AreaDescription.AllRows )
				{
					retRowIdents = new object[this.rowIdentOrder.Count];
					this.rowIdentOrder.CopyTo( retRowIdents );
				}
				else
				{
					ArrayList rowList = new ArrayList();
					foreach( object rowIdent in (object[]) areaDesc.RowIdentifiers )
					{
						object rowIdentifier = this.GetRealRowIdentifier( rowIdent );
						// With no rows at all, every identifier except DefaultRow maps to null.
						if( ( rowIdentOrder.Count == 0 ) && ( rowIdentifier != AreaDescription.DefaultRow ) )
						{
							rowList.Add( null );
						} 
						else
						{
							rowList.Add( rowIdentifier );
						}
					}
					retRowIdents = rowList.ToArray();
				}
			}

			// create the AreaData object with the returned Identifer arrays (with references to this as associatedViewData)
			return new AreaData (this, retRowIdents, retColIdents);
		}

		/// <summary>
		/// checks if the given StartingRowIdentifier is a special row, and returns the row object
		/// if the row could be found, otherwise null
		/// </summary>
		/// <param name="startingRowIdentifier"></param>
		/// <returns>the RowObject if its in the row container, otherwise null</returns>
		private object CheckForSpecialStartingRowIdentifier (object startingRowIdentifier)
		{
			object realRowIdentifier = GetRealRowIdentifier( startingRowIdentifier );
			// Top and bottom markers are resolved first, so only real identifiers and DefaultRow
			// survive; anything else becomes null.
			if( ( !rowIdentOrder.Contains( realRowIdentifier ) ) && ( realRowIdentifier != AreaDescription.DefaultRow ) )
			{
				realRowIdentifier = null;
			}
			return realRowIdentifier;
		}

		/// <summary>
		/// Returns "-Index" if the numberOfRows are set to special value, 
		/// returns the given number of rows otherwise
		/// </summary>
		/// <param name="startingRowIdent">the row identifier</param>
		/// <param name="numberOfRows">the number of rows identifier requested</param>
		/// <returns>the convertet number of rows</returns>
		private int CheckSpecialNumberOfRows (object startingRowIdent, int numberOfRows)
		{
			if (startingRowIdent != null)
			{
				int index = -1;
				if (startingRowIdent == AreaDescription.DefaultRow)
				{
					// DefaultRow counts as one past the last row, so its distance is measured from
					// the end.
					index = this.rowIdentOrder.Count;
				}
				else
				{
					index = this.rowIdentOrder.IndexOf(startingRowIdent);
				}

				// The two sentinel counts request "to the end" and "to the start"; example with 10
				// rows starting at index 4: 5 and -4.
				if (numberOfRows == 2147483646)
				{
					return Math.Max(0, this.rowIdentOrder.Count - index - 1);
				}
				else if (numberOfRows == 2147483645)
				{
					return -index;
				}
				else
				{
					return numberOfRows;
				}
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// stores the given column identifiers into the given string array
		/// </summary>
		/// <param name="areaDesc"></param>
		/// <param name="colIdentifiers"></param>
		protected void AddColumnIdentifiers (AreaDescription areaDesc, ref string[] colIdentifiers)
		{
			if (areaDesc.ColumnIdentifiers == AreaDescription.AllColumns)
			{
				colIdentifiers = new string [this.columnIdentOrder.Count];
				this.columnIdentOrder.CopyTo (colIdentifiers);
			}
			else
			{
				// The result has one slot per requested identifier, keeping positions; unknown
				// identifiers leave null in their slot.
				colIdentifiers = new string[areaDesc.ColumnIdentifiers.Length];
				for (int i = 0; i < colIdentifiers.Length; ++i)
				{
					int checkStartCol = this.StartingColumnIdentifierIsMostLeftColumn (areaDesc.ColumnIdentifiers[i]);
					int checkEndCol = this.StartingColumnIdentifierIsMostRightColumn (areaDesc.ColumnIdentifiers[i]);

					// check for special column identifiers
					if (checkStartCol != -1)
					{
						colIdentifiers[i] = (string) this.columnIdentOrder[checkStartCol];
					}
					else if (checkEndCol != -1)
					{
						colIdentifiers[i] = (string) this.columnIdentOrder[checkEndCol];
					}
					else if (this.columnIdentOrder.Contains (areaDesc.ColumnIdentifiers[i]))
					{
						colIdentifiers[i] = (string) areaDesc.ColumnIdentifiers[i].Clone(); // using the given column identifier
					}
					else
					{
						colIdentifiers[i] = null;
					}
				}
			}
		}

		/// <summary>
		/// check if the StartingRowIdentifier is the top row
		/// </summary>
		/// <param name="StartingRowIdentifier"></param>
		/// <returns>0 if StartingRowIdentifier is top row, -1 otherwise</returns>
		protected int StartingRowIdentifierIsTopRow (object StartingRowIdentifier)
		{
			int index = -1;
			// Returns 0 only when rows exist, so an empty grid never yields an index into an empty
			// list.
			if (StartingRowIdentifier == AreaDescription.TopRow && this.rowIdentOrder.Count > 0)
			{
				index = 0;
			}
			return index;
		}

		/// <summary>
		/// check if the StartingRowIdentifier is the bottom row
		/// </summary>
		/// <param name="StartingRowIdentifier"></param>
		/// <returns>the index of the last row if StartingRowIdentifier is bottom row, -1 otherwise</returns>
		protected int StartingRowIdentifierIsBottomRow (object StartingRowIdentifier)
		{
			int index = -1;
			// DefaultRow is treated like the bottom row here.
			if (StartingRowIdentifier == AreaDescription.BottomRow ||
				StartingRowIdentifier == AreaDescription.DefaultRow)
			{
				if (this.rowIdentOrder.Count > 0)
				{
					index = this.rowIdentOrder.Count - 1;
				}
			}
			return index;
		}

		/// <summary>
		/// check if the StartingColumnIdentifier is the most left column
		/// </summary>
		/// <param name="StartingColumnIdentifier"></param>
		/// <returns>0 if StartingColumnIdentifier is most left column, -1 otherwise</returns>
		protected int StartingColumnIdentifierIsMostLeftColumn (string StartingColumnIdentifier)
		{
			int index = -1;
			if (StartingColumnIdentifier == "_mostleftcolumn_" && this.columnIdentOrder.Count > 0)
			{
				index = 0;
			}
			return index;
		}

		/// <summary>
		/// check if the StartingColumnIdentifier is the most right column
		/// </summary>
		/// <param name="StartingColumnIdentifier"></param>
		/// <returns>the index of the last column if StartingColumnIdentifier is most right column, -1 otherwise</returns>
		protected int StartingColumnIdentifierIsMostRightColumn (string StartingColumnIdentifier)
		{
			int index = -1;
			if (StartingColumnIdentifier == "_mostrightcolumn_")
			{
				// With no columns this returns -1, the same as "not the rightmost marker".
				index = this.columnIdentOrder.Count - 1;
			}
			return index;
		}

		/// <summary>
		/// <seealso cref="IViewData.InsertRow"/>
		/// </summary>
		public virtual IAreaData InsertRow(object startingRowIdent,
			bool directionFlag, object newRowIdent, CreationHints creationHints)
		{
			// wrong parameters ???
			if( newRowIdent != null )
			{
				if( !( rowIdentOrder.Contains( newRowIdent ) ) )
				{
					// check for special row identifier
					if( rowIdentOrder.Count > 0 )
					{
						// DefaultRow has no position in the order list, so it is mapped to the
						// last row before lookup.
						if( startingRowIdent == AreaDescription.DefaultRow )
						{
							startingRowIdent = AreaDescription.BottomRow;
						}
						// replace startingRowIdentifier if needed
						startingRowIdent = GetRealRowIdentifier( startingRowIdent );
						// after startingRowIdent ?
						if (directionFlag)
						{
							try
							{
								int index = rowIdentOrder.IndexOf( startingRowIdent );
								// If the starting row is not found, IndexOf gives -1 and the row
								// is inserted at the front; the catch only handles out-of-range
								// indexes.
								rowIdentOrder.Insert( index + 1, newRowIdent );
							}
							catch
							{
								throw new DataBindingException( "No Key" , DataBindingException.ReasonID.KeyNotFound );
							}
						}
						else
						{
							// before startingRowIdent !
							try
							{
								int index = rowIdentOrder.IndexOf( startingRowIdent );
								rowIdentOrder.Insert( index, newRowIdent );
							}
							catch
							{
								throw new DataBindingException( "No Key" , DataBindingException.ReasonID.KeyNotFound );
							}
						}
					} 
					else
					{
						// no startingRowIdent
						// insert as the first one!
						rowIdentOrder.Add( newRowIdent );
					}
					// create a new row
					ArrayList row = new ArrayList();
					// The row list starts empty; subclasses fill it with one object per column.
					rowCellAssoc.Add( newRowIdent, row );
					// and return RareaData
					string[] columnIdents = new string[columnIdentOrder.Count];
					columnIdentOrder.CopyTo(columnIdents);
					// The returned area covers the new row across all current columns.
					return new AreaData( this, new object[] { newRowIdent }, columnIdents);
				}
				else
				{
					throw new DataBindingException("There is the same RowIdent like the new one", 
						DataBindingException.ReasonID.ProblemsWithReferences);
				}
			}
			else return null;
		}

		/// <summary>
		/// <seealso cref="IViewData.IndexOfColumn"/>
		/// </summary>
		public int IndexOfColumn (string colIdent)
		{
			// check if column is the most left column
			int retIndex = this.StartingColumnIdentifierIsMostLeftColumn(colIdent);

			// check if column is the most right column
			int checkIndex = this.StartingColumnIdentifierIsMostRightColumn(colIdent);

			// Leftmost wins; the rightmost marker is only checked if the identifier is not the
			// leftmost one.
			if (retIndex == -1) // column is not the most left column
			{
				if(checkIndex != -1) // specified column is most right column
				{ 
					retIndex = checkIndex; 
				}
				else // specified column is a "normal" column
				{
					retIndex = this.columnIdentOrder.IndexOf(colIdent); // get index from ArrayList
				}
			}

			return retIndex;
		}

		/// <summary>
		/// calls the delegate 'MatrixChangedEvent'
		/// </summary>
		public void FireOnMatrixChangeEvent (MatrixChangeEventArgs args)
		{
			if (this.MatrixChangedEvent != null)
			{
				// invoke the delegate (call the observer)
				this.MatrixChangedEvent (args);
			}
		}

		/// <summary>
		/// <seealso cref="IViewData.DeleteRows"/>
		/// </summary>
		public virtual void DeleteRows (object[] rowIdents)
		{
			if (rowIdents == AreaDescription.AllRows)
			{
				this.rowIdentOrder.Clear();
				this.RowCellAssoc.Clear();
			}
			else
			{
				foreach( object rowIdent in rowIdents )
				{
					// Unknown identifiers and DefaultRow are skipped silently instead of raising
					// an error.
					if( this.IndexFromRow( rowIdent ) > -1  
						&& rowIdent != AreaDescription.DefaultRow )
					{
						object realRowIdent = this.GetRealRowIdentifier(rowIdent);
						// delete also the children rows for this parent row!!!
						this.DeleteChildrenOfRow(realRowIdent);
						// now remove the row itself
						this.RemoveRowFromHash(realRowIdent);
					}
				}
			}
		}

		/// <summary>
		/// returns the real row identifier String for special ones (first row, last row)
		/// </summary>
		/// <param name="rowIdent"></param>
		/// <returns></returns>
		internal object GetRealRowIdentifier (object rowIdent)
		{
			object retRowIdent = rowIdent;
			int indexTopRow = this.StartingRowIdentifierIsTopRow(rowIdent);
			int indexBottomRow = this.StartingRowIdentifierIsBottomRow(rowIdent);
			if (indexBottomRow != -1)
			{
				retRowIdent = this.rowIdentOrder[indexBottomRow];
			}
			else if (indexTopRow != -1)
			{
				retRowIdent = this.rowIdentOrder[indexTopRow];
			}
			return retRowIdent;
		}

		internal void DeleteChildrenOfRow (object rowIdent)
		{
			ArrayList identifierArray = this.GetParentAndChildrenRows( rowIdent );
			// A count of 1 means only the row itself, so nothing is deleted and no event is
			// raised.
			if( identifierArray.Count > 1 )
			{
				identifierArray.Remove( rowIdent );
				foreach( object ident in identifierArray )
				{
					RemoveRowFromHash( ident );
				}
				if( identifierArray != null && identifierArray.Count > 0 )
				{
					MatrixChangeEventArgs args = new MatrixChangeEventArgs();
					args.EventType = MatrixChangeEventArgs.MatrixChangeType.RowsDeleted;
					args.Identifiers = identifierArray.ToArray();
					// The element count is negative to signal a deletion of that many rows.
					args.NumOfElements = -identifierArray.Count;
					FireOnMatrixChangeEvent( args );
				}
			}
		}

		internal void RemoveRowFromHash( object rowIdentifier )
		{
			// Throws for null or unknown identifiers, so callers must check membership first.
			if( ( rowIdentifier != null ) 
				&& ( rowIdentOrder.Contains( rowIdentifier ) ) )
			{
				rowIdentOrder.Remove( rowIdentifier );
				RowCellAssoc.Remove (rowIdentifier);
			} 
			else 
			{
				throw new DataBindingException( "No Key" , DataBindingException.ReasonID.KeyNotFound );
			}
		}

		/// <summary>
		/// <seealso cref="IViewData.InsertColumn"/>
		/// </summary>
		public virtual IAreaData InsertColumn (string startingColumnIdent,
			bool directionFlag, string newColumnIdent)
		{
			// wrong parameters ???
			if( !( columnIdentOrder.Contains( newColumnIdent ) ) )
			{
				// With no columns, the starting identifier is ignored and the column is appended.
				if( columnIdentOrder.Count != 0 )
				{
					// check for special column identifier
					int checkStartCol = this.StartingColumnIdentifierIsMostLeftColumn( startingColumnIdent );
					int checkEndCol = this.StartingColumnIdentifierIsMostRightColumn( startingColumnIdent );

					// check for most left/right column
					if (checkStartCol != -1)
					{
						startingColumnIdent = (string)columnIdentOrder[checkStartCol];
					}
					else if (checkEndCol != -1)
					{
						startingColumnIdent = (string)columnIdentOrder[checkEndCol];
					}

					// after ?
					if (directionFlag)
					{
						try
						{
							int index = columnIdentOrder.IndexOf( startingColumnIdent );
							// An unknown starting column gives IndexOf -1, placing the new column
							// first.
							columnIdentOrder.Insert( index + 1, newColumnIdent );
						}
						catch
						{
							throw new DataBindingException( "No Key" , DataBindingException.ReasonID.KeyNotFound );
						}
					}
					else
					{
						// before !
						try
						{
							int index = columnIdentOrder.IndexOf( startingColumnIdent );
							columnIdentOrder.Insert( index, newColumnIdent );
						}
						catch
						{
							throw new DataBindingException( "No Key" , DataBindingException.ReasonID.KeyNotFound );
						}
					}
				} 
				else
				{
					// no starting column ident
					// insert it as the first one!
					columnIdentOrder.Add( newColumnIdent );
				}
				// in the last inserted column cell the given column id
				// will be stored in the cell description
				columnCellAssoc.Add( newColumnIdent, new CellDescription( ObjectAttributeFactory(null, "newCol") ) );
				object[] rowIdents = new object[ rowIdentOrder.Count ];
				rowIdentOrder.CopyTo(rowIdents);
				return new AreaData( this, rowIdents, new string[] { newColumnIdent } );
			}
			else
			{
				throw new DataBindingException("There is the same RowIdent like the new one", 
					DataBindingException.ReasonID.ProblemsWithReferences);
			}
		}

		/// <summary>
		/// <seealso cref="IViewData.DeleteColumns"/>
		/// </summary>
		public virtual void DeleteColumns (string[] columnIdents)
		{
			// Only the AllColumns array instance clears everything; an equal but different array
			// goes through the per-identifier path.
			if (columnIdents == AreaDescription.AllColumns)
			{
				this.columnIdentOrder.Clear();
				this.columnCellAssoc.Clear();
			}
			else
			{
				int processedColumns = 0;
				string tempIdent;
				foreach (string columnIdent in columnIdents)
				{
					// get the "real" column identifier string if needed (handle special column identifiers)
					int checkStartCol = this.StartingColumnIdentifierIsMostLeftColumn(columnIdent);
					int checkEndCol = this.StartingColumnIdentifierIsMostRightColumn(columnIdent);
					if (checkStartCol != -1)
					{
						tempIdent = (string)this.columnIdentOrder[checkStartCol];
					}
					else if (checkEndCol != -1)
					{
						tempIdent = (string)this.columnIdentOrder[checkEndCol];
					}
					else // normal column identifier
					{
						tempIdent = columnIdent;
					}
					// delete the specified column
					if (this.columnIdentOrder.Contains (tempIdent))
					{
						this.columnIdentOrder.Remove (tempIdent);
						this.columnCellAssoc.Remove (tempIdent);
					}
					else
					{
						// Columns processed earlier in the same call stay deleted when a later
						// identifier is unknown.
						throw new DataBindingException( "No Key" , DataBindingException.ReasonID.KeyNotFound );
					}
					processedColumns ++;
				}
			}
		}

		/// <summary>
		/// <seealso cref="IViewData.AddColumn"/>
		/// </summary>
		public virtual void AddColumn (string columnIdent, string memberName, ItemHashtable comboHash, int index)
		{
			// The index is the position in each row's object list that this column's cells read
			// from.
			this.columnCellAssoc.Add (columnIdent, new CellDescription (this.ObjectAttributeFactory(index, memberName), comboHash));
			this.columnIdentOrder.Add (columnIdent);
		}

		/// <summary>
		/// <seealso cref="IViewData.IndexFromRow"/>
		/// </summary>
		public int IndexFromRow (object rowIdent)
		{
			int indexTopRow = this.StartingRowIdentifierIsTopRow (rowIdent);
			int indexBottomRow = this.StartingRowIdentifierIsBottomRow (rowIdent);
			// check for special case "bottom row"
			if (indexBottomRow != -1)
			{
				return indexBottomRow;
			}
			// check for special case "top row"
			else if (indexTopRow != -1)
			{
				return indexTopRow;
			}
			else // real row identifier
			{
				return this.rowIdentOrder.IndexOf (rowIdent);
			}
		}

		/// <summary>
		/// <seealso cref="IViewData.RowFromIndex"/>
		/// </summary>
		public object RowFromIndex (int index)
		{
			// Out-of-range indexes, including any index on an empty grid, return null instead of
			// throwing.
			if (0 > index || index >= this.rowIdentOrder.Count)
			{
				return null;
			}
			return this.rowIdentOrder[index];
		}

		/// <summary>
		/// returns an ObjectAttribute pair (reffered object, name of the object) that should
		/// replace the readonly fields of the ObjectAttribute
		/// this method is called by 'InsertRow' and 'InsertColumn' when creating new
		/// rows or columns (this method can be overriden)
		/// </summary>
		/// <returns>a copy of the actually 'InsertRow' or 'InsertColumn' row/column</returns>
		public virtual ObjectAttribute ObjectAttributeFactory(object refferedObject, string member) 
		{
			return new ObjectAttribute(refferedObject, member);
		}

		/// <summary>
		/// this factory can be overriden to create CellDescription inheritants!
		/// </summary>
		/// <param name="objAttribute"></param>
		/// <param name="itemHash"></param>
		/// <param name="colIdent"></param>
		/// <param name="rowIdent"></param>
		/// <returns></returns>
		public virtual CellDescription CellDescriptionFactory (ObjectAttribute objAttribute,
			ItemHashtable itemHash, string colIdent, object rowIdent)
		{
			return new CellDescription (objAttribute, itemHash);
		}

		/// <summary>
		/// <seealso cref="ICategoryDefinition.InsertCategory"/>
		/// </summary>
		public virtual IAreaData InsertCategory ( object startingCategoryIdent,
			bool directionFlag, object newCategoryIdent, object categoryDescriptor)
		{
			// Without a starting category the row goes after the bottom row.
			object newRowIdent = AreaDescription.BottomRow;
			// all categories will be inserted in the given order.
			// if a startingCategoryIdent was given insert the newly created category
			// on good position in the linked list.
			// if no startingCategoryIdent was given or the new category should be inserted at the end
			// the new category will be inserted at the end of the linked list.
			// thats because the new category has to be inserted before inserting the items of the categories.
			// for the new category the categoryDescriptor will be used to store it in the row.
			// before calling this method take care of updating the category descriptor: the content
			// of the category descriptor must be expired. (to have changes shown in the ui)
			if( startingCategoryIdent != null )
			{
				// This integer is overwritten in every path that uses it.
				newRowIdent = this.IndexFromRow( startingCategoryIdent );

				if( directionFlag )
				{
					// after startingCategoryIdent ?
					object nextCategory = this.GetNextCategory( startingCategoryIdent, 1 );
					if( nextCategory != null )
					{
						int indexNextCategory = this.IndexFromRow( nextCategory );
						// Inserting after the row just before the next category places the new
						// category after all rows of the starting category.
						newRowIdent = this.RowFromIndex( indexNextCategory - 1 );
						categoryOrderList.Insert( categoryOrderList.IndexOf( nextCategory ), newCategoryIdent );
					}
					else
					{
						// append it at the end
						newRowIdent = AreaDescription.BottomRow;
						categoryOrderList.Add( newCategoryIdent );
					}
				}
				else
				{
					// before startingCategoryIdent !
					newRowIdent = startingCategoryIdent;
					categoryOrderList.Insert( categoryOrderList.IndexOf( startingCategoryIdent ), newCategoryIdent );
				}
			}
			else
			{
				// manually insert the category at the end
				categoryOrderList.Add( newCategoryIdent );
			}
			// The category identifier doubles as its row identifier, so it must be unique among
			// rows.
			return this.InsertRow( newRowIdent, directionFlag, newCategoryIdent, null );
		}

		private object GetNextCategory( object startingCategory, int skipNumber )
		{
			int index = categoryOrderList.IndexOf( startingCategory ) + skipNumber;
			if( ( index < categoryOrderList.Count ) && ( index > -1 ) )
			{
				return categoryOrderList[ index ];
			}
			// no category found
			return null;
		}

		/// <summary>
		/// <seealso cref="ICategoryDefinition.DeleteCategory"/>
		/// </summary>
		public virtual void DeleteCategory (object[] categoryIdents)
		{
			// Rows are removed before the order list so that child rows of each category row are
			// found and deleted.
			this.DeleteRows( categoryIdents );
			foreach( object categoryIdent in categoryIdents )
			{
				categoryOrderList.Remove( categoryIdent );
			}
		}

		/// <summary>
		/// returns parent and children rows (array of identifiers) for the given row identifier (array can hold only this row if no children are present)
		/// </summary>
		/// <param name="parentRowIdentifier">the row identifier to check for children</param>
		/// <returns>the row identifier array containing the parent row and children rows</returns>
		internal ArrayList GetParentAndChildrenRows( object parentRowIdentifier )
		{
			ArrayList identifierArray = new ArrayList();
			if( parentRowIdentifier != null )
			{
				identifierArray.Add( parentRowIdentifier );
				object nextRowIdentifier = GetNextDataRowIdentifier( parentRowIdentifier );
				if( nextRowIdentifier != null )
				{
					// Collects consecutive rows whose parent is this row; a child followed by a
					// deeper row is expanded recursively and scanning resumes after its last
					// descendant.
					while( GetParent( nextRowIdentifier ) == parentRowIdentifier )
					{
						object nextNextRowIdentifier = GetNextDataRowIdentifier( nextRowIdentifier );
						// A null next row gives GetParent(null), which by default is null and ends
						// the deeper check.
						if( ( GetParent( nextNextRowIdentifier ) != parentRowIdentifier )
							&& ( GetHierarchyLevel( nextNextRowIdentifier ) > GetHierarchyLevel( parentRowIdentifier ) ) )
						{
							identifierArray.AddRange( GetParentAndChildrenRows( nextRowIdentifier ) );
							object lastInsertedIdentifier = identifierArray[ identifierArray.Count - 1 ];
							nextRowIdentifier = GetNextDataRowIdentifier( lastInsertedIdentifier );
						}
						else
						{
							identifierArray.Add( nextRowIdentifier );
							nextRowIdentifier = nextNextRowIdentifier;
						}
					}
				}
			}
			return identifierArray;
		}

		/// <summary>
		/// calculates the next row identifier from the given rowIdentifier
		/// </summary>
		/// <param name="rowIdentifier">the row identifier</param>
		/// <returns>the next row identifier or null</returns>
		internal object GetNextDataRowIdentifier( object rowIdentifier )
		{
			object nextRowIdentifier = null;
			// An unknown identifier gives index 0, so the first row is returned as the "next" one.
			int index = IndexFromRow( rowIdentifier ) + 1;
			if( GetRowCount() > index )
			{
				nextRowIdentifier = RowFromIndex( index );
			}
			return nextRowIdentifier;
		}

		// category methods
		// ################
		/// <summary>
		/// <seealso cref="ICategoryDefinition.CategoryList"/>
		/// </summary>
		public virtual System.Collections.IList CategoryList
		{
			get
			{
				// Callers get a read-only wrapper, so categories only change through
				// InsertCategory and DeleteCategory.
				return ArrayList.ReadOnly( categoryOrderList );
			}
		}

		public virtual void Dispose ()
		{
		}
	}
}
