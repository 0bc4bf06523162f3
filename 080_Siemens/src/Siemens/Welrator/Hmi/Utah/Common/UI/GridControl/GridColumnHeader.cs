using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using System.Security.Permissions;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
	/// <summary>
	/// GridColumnHeader control is the DataGrid's header, holds all column captions, provides
	/// user functionality as Resize, Reorder, Sort. This class serves to set up column 
	/// header's grid properties. Parent class Grid provide methods, properties and events
	/// refer to the grid's structure and specific functionality.
	/// </summary>
	public class GridColumnHeader : Grid, IGridColumnHeader
	{
		/// <summary>
		/// Recourse class for providing easy access to specific header's cells
		/// </summary>
		[UtahSerializable]
		public class DataProxy : ICaptionItems
		{
			internal DataProxy(IViewData data)
			{
				gridData = data;
			}
			/// <summary>
			/// If specific pair of row index and column identifier are known - 
			/// in attribute to represent required cell. It suppose that all rows and columns parameters
			/// are valid. 
			/// </summary>
			public CellDescription this[string columnIdent, int rowIdx]
			{
				get
				{
					// The row index is turned into a row identifier, and a one-column area is
					// retrieved to reach the cell.
					object rowIdent = gridData.RowFromIndex(rowIdx);
					return gridData.RetrieveAreaData(new AreaDescription(new string[1] { columnIdent }, rowIdent, 0))[columnIdent, rowIdent];
				}
				set
				{
					object rowIdent = gridData.RowFromIndex(rowIdx);
					gridData.RetrieveAreaData(new AreaDescription(new string[1] { columnIdent }, rowIdent, 0))[columnIdent, rowIdent] = value;
				}
			}

			private IViewData gridData;
		}

		/// <summary>
		/// Operations the user can perform on the header
		/// </summary>
		private enum HeaderOperationTypes
		{
			None = 0,
			ColumnResizing = 1,
			ColumnReordering = 2,
			ColumnSorting = 3
		}

		//-------
		private DataProxy dataProxy = null;

		/// <summary>
		/// This proxy class is used to provide an vertical column's cells(from all rows)
		/// same painters and editors attributes manipulation capability and specific for header
		/// </summary>
		public ICaptionItems CaptionItems
		{
			get
			{
				return dataProxy;
			}
		}

		//-------
		private int numberOfRows;

		/// <summary>
		/// Represents number of rows screened by header. Is only intrinsic for header
		/// automaticaly is setted to 1 on header creation and indicate one standart header row.
		/// Additional row can be created using Add method and speciping 'MultyRowHeaderText' 
		/// </summary>
		public int NumberOfRows
		{
			get
			{
				return numberOfRows;
			}
			set
			{
				// Rows can only be changed while the grid is in its Start state. Zero or negative counts
				// are rejected.
				if (state != StateValues.Start)
					throw new GridException("Not allowed after DoOperation", GridException.ReasonID.CalledAfterOperation);

				if (value <= 0)
					throw new GridException("Argument out of range", GridException.ReasonID.ArgumentError);

				numberOfRows = value;

				// This rebuilds the rows and discards all existing header data.
				CreateRows(NumberOfRows);
			}
		}

		//-------
		private HeaderOperationTypes headerOperationType = HeaderOperationTypes.None;

		/// <summary>
		/// Property controled user accsess to columns reorder feature.
		/// </summary>
		public bool AllowColumnReorder
		{
			get
			{
				return allowColumnReorder;
			}

			set
			{
				allowColumnReorder = value;
			}
		}

		/// <summary>
		/// Property controled user accsess to columns resize feature.
		/// </summary>
		public bool AllowColumnResize
		{
			get
			{
				return allowColumnResize;
			}

			set
			{
				allowColumnResize = value;
			}
		}

		/// <summary>
		/// The operation currently performed by the user on the column header.
		/// </summary>
		private HeaderOperationTypes HeaderOperationType
		{
			get
			{
				return headerOperationType;
			}
			set
			{
				headerOperationType = value;
			}
		}

		/// <summary>
		/// It's a parameterless constructor of GridColumnHeader, It's using for Serialization and Designer purposes.
		/// Really it constructs nonempty GridColumnHeader that derived directly from base Grid object.
		/// </summary>
		public GridColumnHeader() : this(null)
		{
		}

		/// <summary>
		/// User permission for column reorder
		/// </summary>
		protected bool allowColumnReorder = true;

		/// <summary>
		/// User permission for column resize
		/// </summary>
		protected bool allowColumnResize = true;

		/// <summary>
		///		Color of the Gap Painter's top and left border painting
		/// </summary>
		protected Color borderLightColor = Color.White;

		/// <summary>
		///		Gap Painter's top and left border painting
		/// </summary>
		protected bool lighted = true;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="protoTypeGrid"></param>
		internal GridColumnHeader(Grid protoTypeGrid) : base(protoTypeGrid)
		{
			this.BackColor = Color.FromArgb(212, 208, 200);
			BorderColor = Color.FromArgb(128, 128, 128);
			marginColorFollowsNeighbor = true;
			RightMouseButtonSelect = false;
			SelectionMode = Common.UI.GridControl.SelectionMode.None;
			gridData = new Common.UI.GridControl.DataBinding.ColumnHeaderData();
			dataProxy = new DataProxy(GridData);
			//Setup stockLayout
			stockLayoutManager.columnHeaderPos = StockLayoutManager.TopBottomPos.None;
			stockLayoutManager.rowHeaderPos = StockLayoutManager.LeftRightPos.None;
			// The header never takes focus. Keyboard input is therefore ignored by the empty key
			// handlers below.
			SetStyle(ControlStyles.Selectable, false);
		}

		/// <summary>
		///  sets number of additional column header cell's rows in rows cache.
		/// </summary>
		/// <param name="numOfRows"></param>
		public void CreateRows(int numOfRows)
		{
			if (GridData == null)
			{
				return;
			}

			// All data columns and rows are deleted before rows are recreated. So after this call
			// the header holds numOfRows empty rows and no data columns.
			GridData.DeleteColumns(AreaDescription.AllColumns);
			GridData.DeleteRows(AreaDescription.AllRows);

			RowCache.Clear();

			for (int i = 0; i < numOfRows; i++)
			{
				gridData.InsertRow(AreaDescription.BottomRow, true, null, null);
				Row newRow = new Row(prototypeRow);
				// The identifier of the row just inserted is read back by retrieving the bottom
				// row.
				IAreaData retrievedData = GridData.RetrieveAreaData(new AreaDescription(AreaDescription.AllColumns, new object[] { AreaDescription.BottomRow }));
				newRow.Identifier = retrievedData.ContainedArea.RowIdentifiers[0];
				// force row to recalc the height
				newRow.Height = this.RowHeight + 1;
				newRow.Height = this.RowHeight;
				newRow.OnHeightChanged += new Row.HeightChangeCallback(OnRowHeightChanged);
				RowCache.Add(newRow);
			}
		}

		/// <summary>
		/// This proxy property is used for MasterGrid property safely changing.
		/// </summary>
		protected internal override Grid MasterGrid
		{
			set
			{
				// The handler is detached from the old master before being attached to the new
				// one. This way no grid receives ColumnChangedEvent twice or after being replaced.
				if (value != masterGrid)
				{
					if (masterGrid != null)
						ColumnChangedEvent -= new ColumnChangedEventHandler(masterGrid.OnColumnHeaderColumnChanged);
					masterGrid = value;
					if (masterGrid != null)
						ColumnChangedEvent += new ColumnChangedEventHandler(masterGrid.OnColumnHeaderColumnChanged);
				}
			}
		}

		/// <summary>
		/// Required method for Designer support - do not modify the following method
		/// or try to declare any other methods in this section
		/// </summary>
		protected override void InitializeComponent()
		{
			this.Name = "GridColumnHeader";
		}

		/// <summary>
		/// Key strokes are not handled by the column header.
		/// </summary>
		/// <returns>Always false</returns>
		protected override bool DoOnKeyDown(KeyEventArgs args)
		{
			return false;
		}

		protected override void DoOnKeyUp(KeyEventArgs args)
		{
		}

		protected override void DoOnKeyPress(KeyPressEventArgs args)
		{
		}

		protected override void DoOnLeave()
		{
		}

		protected override void DoOnGotFocus()
		{
		}

		/// <summary>
		/// Specifies the grid image component border's color
		/// </summary>
		public Color BorderLightColor
		{
			get
			{
				return borderLightColor;
			}
			set
			{
				borderLightColor = value;
			}
		}

		/// <summary>
		/// Show or hide a little top and left border painting
		/// </summary>
		public bool Lighted
		{
			get
			{
				return lighted;
			}
			set
			{
				lighted = value;
			}
		}

		/// <summary>
		///		Sets the default border painting schema for the entire grid.
		/// </summary>
		/// <param name="c">The grid cell that is to be modified. </param>
		protected override void SetDefaultBorderSchema(Cell c)
		{
			base.SetDefaultBorderSchema(c);

			if (lighted)
			{
				// External borders are left open at the sides, so the light bars on the left and
				// top show.
				if (c.AssociatedColumn.BorderSchema == Column.BorderSchemaMode.USER_DEFINED)
				{
					c.Painter.RightBorder.LineStyle = LineStyles.Nonclosed;
					c.Painter.LeftBorder.LineStyle = LineStyles.Nonclosed;
				}

				c.Painter.LeftLightBar = true;
				c.Painter.TopLightBar = true;

				c.Painter.LightColor = this.BorderLightColor;
			}
		}

		/// <summary>
		///		Creates (reves) the border schema for the left-most column with respect
		///		to the client area of the grid.
		/// </summary>
		/// <param name="reset">
		///		<c>true</c> to set the left-most grid column to the regular column's border schema,
		///		<c>false</c> to undo the settings made into the borders of the left-most column cells.
		/// </param>
		protected override void SetLeftMostColumnBorderSchema(bool reset)
		{
			if (lighted)
			{
				if (columns.Count > 0)
				{
					if (reset)
					{
						// remove left-most border schema of left most column
						foreach (Cell c in columns[0].ContainedCells)
						{
							if (c.AssociatedColumn.BorderSchema == Column.BorderSchemaMode.USER_DEFINED)
							{
								c.Painter.LeftBorder.LineStyle = LineStyles.Nonclosed;
								c.Painter.LeftBorder.Width = 0;
							}
						}
					}
					else
					{
						// set a closing left-most border schema of left most column
						// without touching the right border of the preeding column
						foreach (Cell c in columns[0].ContainedCells)
						{
							if (c.AssociatedColumn.BorderSchema == Column.BorderSchemaMode.USER_DEFINED)
							{
								c.Painter.LeftBorder.LineStyle = LineStyles.Normal;
								// The closing left border takes the cell's right border colour, so
								// both outer edges of the first column match.
								c.Painter.LeftBorder.Color = c.Painter.RightBorder.Color;
								c.Painter.LeftBorder.Width = 1;
							}
						}
					}
				}
			}
			else
			{
				base.SetLeftMostColumnBorderSchema(reset);
			}
		}

		protected override void CorrectBorderSchemaForRightMarginGrid(Cell cell)
		{
			if (lighted)
			{
				cell.Painter.RightBorder.LineStyle = LineStyles.Normal;
				if (columns.Count > 0)
				{
					cell.Painter.LeftBorder.LineStyle = LineStyles.Nonclosed;
					cell.Painter.LeftBorder.Width = 0;
				}
			}
		}

		public override Column AddColumn(CellPainter painter, CellEditor editor, string dataIdent, Column rightNeighbour)
		{
			// Header columns always get a StringHeaderPainter and no editor, whatever painter and
			// editor are passed in.
			return base.AddColumn(new StringHeaderPainter(), null, dataIdent, rightNeighbour);
		}

		/// <summary>
		/// The delegate for an event that indicates the change in sort state for a grid header's column
		/// </summary>
		public event ColumnSortOrderHandler SortedChangeEvent;

		/// <summary>
		/// Raised when a column has been resized or moved by the user
		/// </summary>
		public event ColumnChangedEventHandler ColumnChangedEvent;

		/// <summary>
		/// Direction values
		/// </summary>
		[Flags]
		private enum Direction
		{
			Left = 1,
			Right = 3,
			None = 6
		}

		private const int resizeSensibility = 2;		//Sensibility for start of resizing algorithm.
		private const int minResizedColumnWidth = 10;	//Minimal admissible width for column.

		private Direction directionToReorder = Direction.None;
		private Point previousLocation = Point.Empty;
		private int columnIndxToResize = -1;
		private int columnIndxToReOrder = -1;

		private int prevLocX = -1;
		int indexToInsert = -1;

		/// <summary>
		/// Color of the reorder arrow
		/// </summary>
		protected Color reorderArrowColor = Color.Red;

		#region fieldes

		private bool arrowRightExist = false;
		private bool arrowMostRightExist = false;
		private bool arrowLeftExist = false;
		private bool arrowMostLeftExist = false;

		private Image colTransparentImage = null;

		private bool leftShadowExist = false;
		private bool rightShadowExist = false;

		private Cell currentAffectedCell = null;

		int deltaX = 0;
		int deltaY = 0;

		/// <summary>
		/// The column the header is currently sorted by
		/// </summary>
		protected internal Column sortedColumn;

		private bool canReorder;

		/// <summary>
		/// The arrow marking the drop position during column reorder
		/// </summary>
		protected Control reorderArrow;
		#endregion

		protected internal override void DoOnMouseDown(MouseEventArgs e)
		{
			Cell currentCell = HitTest(new Point(e.X, e.Y));

			if (currentCell != null && currentCell.AssociatedColumn != null && currentCell.AssociatedRow != null)
			{
				// The sorted column is looked up lazily, first among visible columns and then in
				// the cache, and stays remembered afterwards.
				if (sortedColumn == null)
				{
					sortedColumn = GetSortedColumn();
				}

				if (e.Button == MouseButtons.Left)
				{
					if (Cursor == Cursors.VSplit && AllowColumnResize)
					{
						OnMouseDownResize(currentCell, e);
					}
					else
					{
						ProcessMouseDown(currentCell, e);
					}
				}
			}
		}

		private Column GetSortedColumn()
		{
			// First search in visible columns.
			foreach (Column col in columns)
			{
				if (col.SortOrder != Column.ColumnSortOrder.None)
					return col;
			}
			// If no column is marked in visible columns search in cached columns.
			foreach (Column col in columnCache)
			{
				if (col.SortOrder != Column.ColumnSortOrder.None)
					return col;
			}
			return null;
		}

		protected internal override void DoOnMouseMove(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.None && AllowColumnResize)
			{
				Cell cell = HitTest(new Point(e.X, e.Y));
				if (cell != null)
				{
					Row row = cell.AssociatedRow;
					Column col = cell.AssociatedColumn;
					Rectangle rectangleResizeNorthSensitive = Rectangle.Empty;
					// The first column's left edge is the grid edge, so only its right border has
					// a sensitive zone. Example: a first column at 0 with width 80 gives an inner
					// rectangle of 0..77, so X 78 and 79 show the split cursor.
					if (columns.IndexOf(col) == 0)
					{
						// for border appropriate to the first col indent from top and bottom
						rectangleResizeNorthSensitive = new Rectangle(col.XOffset, row.YOffset, col.Width - resizeSensibility, row.Height);
					}
					else
					{
						// for all others borders indent from top and bottom
						rectangleResizeNorthSensitive = new Rectangle(col.XOffset + resizeSensibility, row.YOffset, col.Width - 2 * resizeSensibility, row.Height);
					}

					// Outside the inner rectangle the pointer is on a border zone. The VSplit
					// cursor set here is what DoOnMouseDown later checks to choose resizing over
					// sorting or reordering.
					if (!rectangleResizeNorthSensitive.Contains(e.X, e.Y))
					{
						if (Cursor != Cursors.VSplit)
						{
							this.Cursor = Cursors.VSplit;
						}
					}
					else
					{
						this.Cursor = Cursors.Default;
					}
				}
				else
				{
					this.Cursor = Cursors.Default;
				}
			}
			else if (e.Button == MouseButtons.Left)
			{
				// A left drag only resizes when a resize was started at mouse down. Every other
				// drag goes to reordering, which does nothing unless canReorder was set.
				if (Cursor == Cursors.VSplit && HeaderOperationType == HeaderOperationTypes.ColumnResizing)
				{
					OnMouseMoveResize(e);
				}
				else
				{
					OnMouseMoveReorder(e);
				}
			}
		}

		protected internal override void DoOnMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				Point pointOfHeader = new Point(e.X, e.Y);
				Cell cell = HitTest(pointOfHeader);
				// A left press always starts in ColumnSorting, or in ColumnResizing on a border.
				// Only an actual drag of a reorderable column switches to ColumnReordering, so a
				// click without movement sorts.
				switch (HeaderOperationType)
				{
					case HeaderOperationTypes.ColumnResizing:
						Column col = columns[columnIndxToResize];
						if (col != null)
						{
							RefreshIndicatorArea(masterGrid, new Point(col.XOffset, 0));
							RefreshIndicatorArea(masterGrid, previousLocation);

							// The new width is the distance from the column's left edge to the
							// last indicator position. Example: XOffset 100 and indicator at 180
							// give 80. Widths below minResizedColumnWidth, or equal to the current
							// width, leave the column unchanged and raise no event.
							int newcolWidth = Math.Abs(previousLocation.X - col.XOffset);

							if ((newcolWidth >= minResizedColumnWidth) && (col.Width != newcolWidth))
							{
								col.Width = newcolWidth;

								if (ColumnChangedEvent != null)
								{
									ColumnChangedEvent(this, new ColumnChangedEventArgs(col, ColumnChangedEventArgs.Reasons.Width));
								}
							}
						}
						Rebuild(RebuildModes.Horizontally | RebuildModes.KeepLeftColumn);
						break;

					case HeaderOperationTypes.ColumnReordering:
						{
							Invalidate();
							// Dropping on the column's own index is a no-op, but the preview
							// painting is still cleared by the invalidation above.
							if (indexToInsert != columnIndxToReOrder)
							{
								Column colFrom = null;
								Column colTo = null;

								switch (directionToReorder)
								{
									case Direction.Left:
										// With a Left arrow, indexToInsert equal to the dragged
										// index plus one means the drop lands right before the
										// column's own right neighbour, which is its current
										// place. In that case nothing is moved.
										if (indexToInsert != columnIndxToReOrder + 1)
										{
											colFrom = columns[columnIndxToReOrder];
											colTo = columns[indexToInsert];
										}
										break;
									case Direction.Right:
										// With a Right arrow, dropping right after the left
										// neighbour is likewise the current place. Past the last
										// column, colTo stays null and ReorderColumn receives null
										// as the target.
										if (indexToInsert + 1 != columnIndxToReOrder)
										{
											if (indexToInsert + 1 < columns.Count)
											{
												colFrom = columns[columnIndxToReOrder];
												colTo = columns[indexToInsert + 1];
											}
											else if (indexToInsert + 1 == columns.Count)
											{
												colFrom = columns[columnIndxToReOrder];
											}
										}
										break;
								}
								if (colFrom != null)
								{
									ReorderColumn(colFrom.Identifier, colTo == null ? null : colTo.Identifier);
									if (ColumnChangedEvent != null)
									{
										ColumnChangedEvent(this, new ColumnChangedEventArgs(colFrom, ColumnChangedEventArgs.Reasons.Move));
									}
								}
							}

							// The arrow and the preview image live only for one drag. They are
							// released here and rebuilt by the next ProcessMouseDown and
							// DrawRedArrow.
							if (reorderArrow != null)
							{
								Parent.Controls.Remove(reorderArrow);
								Region arrowRegion = reorderArrow.Region;
								if (arrowRegion != null)
								{
									reorderArrow.Region = null;
									arrowRegion.Dispose();
								}
								Image arrowBitmap = reorderArrow.BackgroundImage;
								if (arrowBitmap != null)
								{
									reorderArrow.BackgroundImage = null;
									arrowBitmap.Dispose();
								}
								reorderArrow.Dispose();
								reorderArrow = null;
							}
							if (colTransparentImage != null)
							{
								colTransparentImage.Dispose();
								colTransparentImage = null;
							}

							// These reset values mark that no reorder is in progress.
							// FindInsertPlace checks indexToInsert >= 0 and OnMouseMoveReorder
							// checks canReorder.
							indexToInsert = -1;
							columnIndxToReOrder = -1;
							prevLocX = -1;
							canReorder = false;
						}
						break;

					case HeaderOperationTypes.ColumnSorting:
						if (cell != null)
						{
							Column columnHeader = cell.AssociatedColumn;
							// The sort handler runs first and may change SortOrder. The previously
							// sorted column is only reset when the clicked column actually ended
							// up sorted, which keeps a single sorted column.
							OnActivateSortEvent(columnHeader);
							if (columnHeader.SortOrder != Column.ColumnSortOrder.None)
							{
								if (sortedColumn != null && sortedColumn != columnHeader)
								{
									sortedColumn.SortOrder = Column.ColumnSortOrder.None;
								}
								if (sortedColumn != columnHeader)
								{
									if (sortedColumn != null)
									{
										// The old sorted column's area is repainted so its sort
										// mark disappears.
										Invalidate(new Rectangle(new Point(sortedColumn.XOffset, 0), new Size(sortedColumn.Width, Height)));
									}
									sortedColumn = columnHeader;
								}
							}
							// The sort handler may rebuild the header and dispose the hit cell.
							// Its area is only invalidated while it still exists.
							if (!cell.IsDisposed)
							{
								Invalidate(new Rectangle(new Point(cell.AssociatedColumn.XOffset, cell.AssociatedRow.YOffset), new Size(cell.AssociatedColumn.Width, cell.AssociatedRow.Height)));
							}
						}
						break;
					case HeaderOperationTypes.None:
						Invalidate();
						masterGrid.Invalidate();
						break;
				}

				HeaderOperationType = HeaderOperationTypes.None;
				// The header itself is not selectable (see the constructor), so focus goes back to
				// the master grid after each operation.
				if (MasterGrid != null)
				{
					MasterGrid.Focus();
				}
				Cursor = Cursors.Default;
			}
		}

		protected virtual void OnActivateSortEvent(Column column)
		{
			if (SortedChangeEvent != null)
			{
				SortedChangeEvent(column, new EventArgs());
			}
		}

		private void ProcessMouseDown(Cell currentCell, MouseEventArgs e)
		{
			HeaderOperationType = HeaderOperationTypes.ColumnSorting;
			canReorder = false;
			if (allowColumnReorder && !currentCell.AssociatedColumn.Lock)
			{
				// Locked columns, or a header with reordering off, only get sorting. canReorder
				// stays false, and drag moves then do nothing.
				columnIndxToReOrder = columns.IndexOf(currentCell.AssociatedColumn.Identifier);
				indexToInsert = columnIndxToReOrder;

				// This grab offset keeps the preview at the same position relative to the pointer
				// during the drag.
				deltaX = e.X - currentCell.AssociatedColumn.XOffset;
				deltaY = e.Y - currentCell.AssociatedRow.YOffset;

				currentAffectedCell = currentCell;
				// The dragged cell is painted into an offscreen bitmap the size of the cell to
				// make the drag preview.
				using (Image tempImage = new Bitmap(currentCell.AssociatedColumn.Width, currentCell.AssociatedRow.Height))
				{
					currentCell.Painter.OnPaint(currentCell, new CellPaintEventArgs(tempImage, new Rectangle(0, 0, tempImage.Width, tempImage.Height)));
					if (colTransparentImage != null)
						colTransparentImage.Dispose();
					colTransparentImage = TransparentImage(tempImage);

					using (Graphics gr = CreateGraphics())
					{
						gr.DrawImage(colTransparentImage, e.X - deltaX, currentCell.AssociatedRow.YOffset);
					}
					prevLocX = e.X - deltaX;
				}
				canReorder = true;

			}
		}

		/// <summary>
		/// Handling mouse movements above the header. The movement considered as moving from left to right and 
		/// opposite.
		/// </summary>
		/// <param name="e"></param>
		private void OnMouseMoveReorder(MouseEventArgs e)
		{
			if (canReorder)
			{
				HeaderOperationType = HeaderOperationTypes.ColumnReordering;

				MoveColumnImage(prevLocX, e);
				FindInsertPlace(e);
			}
		}

		/// <summary>
		/// The algorithm for the calculation column movement.
		/// Choose the appropriate parameters for moving.
		/// </summary>
		/// <param name="prevCoorX">The previous position of the moved column.</param>
		/// <param name="e"></param>
		private void MoveColumnImage(int prevCoorX, MouseEventArgs e)
		{
			int lastLockedColumnRightBound = 0;//The Right bound for locked columns
			// Locked columns occupy the left part of the header. The first unlocked column's
			// XOffset is the leftmost position a preview may take.
			if (columnCache.LockedColumnsCount > 0)
				lastLockedColumnRightBound = columns[columnCache.LockedColumnsCount].XOffset;

			int newX = e.X - deltaX;
			int y = currentAffectedCell.AssociatedRow.YOffset;
			int cellHeight = currentAffectedCell.AssociatedRow.Height;
			int cellWidth = currentAffectedCell.AssociatedColumn.Width;

			// This is the part of the dragged cell right of the grab point. So e.X + x is the
			// right edge of the preview, and the preview must stay between the locked columns and
			// the header width.
			int x = cellWidth - deltaX;

			Point location = Point.Empty;
			Point previousPoint;
			Rectangle sourceRect;
			Point previousLocation;
			Rectangle previousRect;
			if (newX >= lastLockedColumnRightBound && e.X + x <= Width)
			{
				//The column should be moved into admissible region.
				location = new Point(newX, y);
				previousPoint = Point.Empty;
				sourceRect = Rectangle.Empty;

				// Only the strip the preview uncovered is restored from gridImage. Example: moving
				// from X 50 to 60 restores 50..59 on the left. Moving left restores the strip
				// right of the new right edge.
				if (newX - prevCoorX > 0)
				{
					previousPoint = new Point(prevCoorX, y);
					sourceRect = new Rectangle(previousPoint, new Size(newX - prevCoorX, cellHeight));
				}
				else
				{
					previousPoint = new Point(newX + cellWidth, y);
					sourceRect = new Rectangle(previousPoint, new Size(Math.Abs(newX - prevCoorX), cellHeight));
				}
				DrawHeaderImage(previousPoint, location, sourceRect);
			}
			else
			{
				//Columns is drawing over the left or righth bound of clearable area.
				//The  Column with shadow is drawing in the "bad" area of the visible grid.
				//If necessary the left or right shadow must be deleted.
				previousLocation = new Point(prevCoorX, y);
				previousRect = new Rectangle(previousLocation, new Size(cellWidth, cellHeight));
				// Outside the allowed area the preview is pinned to the nearest bound once. The
				// shadow flags stop it being redrawn on every further move while the pointer stays
				// out.
				if (newX <= lastLockedColumnRightBound)
				{
					if (!leftShadowExist)
					{
						location = new Point(lastLockedColumnRightBound, currentAffectedCell.AssociatedRow.YOffset);
						DrawHeaderImage(previousLocation, location, previousRect);
						leftShadowExist = true;
					}
				}
				else
				{
					if (!rightShadowExist)
					{
						location = new Point(Width - cellWidth, y);
						DrawHeaderImage(previousLocation, location, previousRect);
						rightShadowExist = true;
					}
				}
			}
			//Preserve and recalc the previous point
			if (location != Point.Empty)
			{
				prevLocX = location.X;
			}
			else
			{
				int validatedPointOfColumn = columns[columnCache.LockedColumnsCount].XOffset;
				if (rightShadowExist)
					validatedPointOfColumn = Width - cellWidth;
				prevLocX = validatedPointOfColumn;
			}
		}

		private void DrawHeaderImage(Point previousLocation, Point location, Rectangle rect)
		{
			using (Graphics grFromForm = CreateGraphics())
			{
				grFromForm.DrawImage(gridImage, previousLocation.X, previousLocation.Y, rect, GraphicsUnit.Pixel);

				// remove left/right shadow existance flags.
				leftShadowExist = false;
				rightShadowExist = false;

				// The translucent preview is composited over the cached header background at its
				// target spot. Drawing it straight to the screen would blend it with the previous
				// preview.
				using (Image sourceImage = DoubleBufferedImage(gridImage, colTransparentImage, location))
				{
					grFromForm.DrawImage(sourceImage, location);
				}
			}
		}

		/// <summary>
		/// This algorithm calculates the appropriate place to insert the column.
		/// 2 steps :
		/// 1. Get the cell appropriate for mouse pointer position.
		/// 2. Decide accordingly wether to put the new column to left or right.
		/// </summary>
		/// <param name="e"></param>
		private void FindInsertPlace(MouseEventArgs e)
		{
			// indexToInsert is -1 when no reorder started at mouse down.
			if (indexToInsert >= 0)
			{
				// If indexToIsert less then 0 firther operations are incorrect
				Cell destinationCell = HitTest(new Point(e.X, 0));

				if (destinationCell != null && !destinationCell.AssociatedColumn.Lock)
				{
					int columnXOffset = destinationCell.AssociatedColumn.XOffset;
#pragma warning disable 168
					int rowHeight = destinationCell.AssociatedRow.Height;
#pragma warning restore 168
					int columnWidth = destinationCell.AssociatedColumn.Width;

					int columnIdex = columns.IndexOf(destinationCell.AssociatedColumn.Identifier);

					int halfWidth = columnXOffset + columnWidth / 2;

					indexToInsert = columnIdex;
					Point tipLocation = Point.Empty;

					if (e.X < halfWidth)
					{
						// The arrow is redrawn when it switches sides or when none is shown yet.
						// Moving within the same half on the same side keeps the present arrow.
						if (arrowRightExist || (!arrowRightExist && !arrowLeftExist))
						{
							tipLocation = new Point(columnXOffset, 0);
							directionToReorder = Direction.Left;
							DrawRedArrow(tipLocation, directionToReorder);
						}
					}
					else
					{
						if (arrowLeftExist || (!arrowLeftExist && !arrowRightExist))
						{
							tipLocation = new Point(columnXOffset + columnWidth, 0);
							directionToReorder = Direction.Right;
							DrawRedArrow(tipLocation, directionToReorder);
						}
					}
				}
				else
				{
					//Destination column is in unvisible region.
					if (e.X <= columns[columnCache.LockedColumnsCount].XOffset && !arrowMostLeftExist)
					{
						//Mouse pointer is in the left zone
						indexToInsert = columnCache.LockedColumnsCount;
						directionToReorder = Direction.Left;

						Point tipLocation = new Point(columns[columnCache.LockedColumnsCount].XOffset, 0);
						DrawRedArrow(tipLocation, directionToReorder);
					}
					else
					{
						if (e.X >= xOutOfColumn && !arrowMostRightExist)
						{
							//Mouse pointer is in the right zone
							indexToInsert = columns.Count - 1;
							directionToReorder = Direction.Right;

							Point tipLocation = new Point(xOutOfColumn, 0);
							DrawRedArrow(tipLocation, directionToReorder);
						}
					}
				}
			}
		}

		/// <summary>Generates an semi transparent image of the specified image passed as parameter</summary>
		/// <param name="img">The input image</param>
		/// <returns>The resulting semitransparent image</returns>
		private Image TransparentImage(Image img)
		{

			// Pixels equal to the control colour become a grey with alpha 100, and all other
			// pixels keep their colour with alpha 150. The result is a see-through copy of the
			// caption.
			Bitmap image = new Bitmap(img);

			for (int y = 0; y < image.Height; y++)
			{
				for (int x = 0; x < image.Width; x++)
				{
					Color pixel = image.GetPixel(x, y);
					if ((pixel.R == SystemColors.Control.R) && (pixel.G == SystemColors.Control.G) && (pixel.B == SystemColors.Control.B))
						image.SetPixel(x, y, Color.FromArgb(100, 126, 126, 126)); //Gray color 
					else
						image.SetPixel(x, y, Color.FromArgb(150, pixel.R, pixel.G, pixel.B));
				}
			}
			return image;
		}

		/// <summary>The semi transparent cell's image's double buffering proc.</summary>
		/// <returns>The new image</returns>
		private Image DoubleBufferedImage(Image gridHeaderImage, Image transperentImage, Point location)
		{
			//Create the new destination image the same size as header cache image.
			Image DoubleBufferedImage = new Bitmap(transperentImage.Width, transperentImage.Height);
			using (Graphics g = Graphics.FromImage(DoubleBufferedImage))
			{

				//Fast copy the destination image's backGround into the destination image.
				g.DrawImage(gridHeaderImage, 0, 0, new Rectangle(new Point(location.X, location.Y), new Size(DoubleBufferedImage.Width, DoubleBufferedImage.Height)), GraphicsUnit.Pixel);
				//Now draw transparent element of the source column into the new double buffered image.
				g.DrawImage(transperentImage, 0, 0, transperentImage.Width, transperentImage.Height);

			}
			return DoubleBufferedImage;
		}
		#region Reorder properties

		public Color ReorderArrowColor
		{
			get
			{
				return reorderArrowColor;
			}
			set
			{
				reorderArrowColor = value;
			}
		}
		#endregion

		/// <summary>
		/// Draws red arrow into the appropriate position to signal about drop position.
		/// </summary>
		/// <param name="tipLocation"></param>
		/// <param name="direction"></param>
		private void DrawRedArrow(Point tipLocation, Direction direction)
		{
			if (reorderArrow == null)
			{
				// The arrow bitmap is scaled by the current scale factors, so it matches the
				// display scaling.
				Bitmap arrowImg = new Bitmap((int)(GridImages.ArrowSize.Width * scaleFactorDx), (int)(GridImages.ArrowSize.Height * scaleFactorDy));

				using (Graphics graph = Graphics.FromImage(arrowImg))
				{
					GridImages.DrawArrow(graph,
						 new Point(arrowImg.Width / 2, 0),
						reorderArrowColor,
						scaleFactorDx,
						scaleFactorDy
						);
				}

				reorderArrow = new Control();
				// A disabled control takes no mouse input, so the arrow does not interfere with
				// the drag.
				reorderArrow.Enabled = false;

				// The arrow is a sibling control in the parent, placed at the header's Bottom, so
				// it can show below the header's own bounds.
				reorderArrow.Parent = this.Parent;
				reorderArrow.Width = (int)(GridImages.ArrowSize.Width * scaleFactorDx);
				reorderArrow.Height = (int)(GridImages.ArrowSize.Height * scaleFactorDy);
				reorderArrow.BringToFront();
				// The region clips the control to the arrow's shape, so only the arrow itself
				// covers the controls beneath it.
				reorderArrow.Region = GridImages.CalcRegionFromBitmap(arrowImg, Color.Empty, GridImages.TransparencyMode.ColorKeyTransparent);
				reorderArrow.BackgroundImage = arrowImg;
			}
			reorderArrow.Top = Bottom;
			// The control is centred on the tip, converting header X into parent coordinates
			// through Left.
			reorderArrow.Left = Left + tipLocation.X - (reorderArrow.Width / 2);

			// Only the flags for the current side stay set. FindInsertPlace reads them to decide
			// whether a redraw is needed.
			arrowLeftExist = false;
			arrowRightExist = false;
			arrowMostLeftExist = false;
			arrowMostRightExist = false;

			switch (direction)
			{
				case Direction.Left:
					{
						arrowLeftExist = true;

						if (indexToInsert == columnCache.LockedColumnsCount)
						{
							arrowMostLeftExist = true;
						}
						break;
					}
				case Direction.Right:
					{
						arrowRightExist = true;
						if (indexToInsert == columns.Count - 1)
						{
							arrowMostRightExist = true;
						}
						break;
					}
			}
		}

		/// <summary>
		/// Handling left mouse down above column's border. Start for column resize operation. 
		/// </summary>
		/// <param name="e"></param>
		private void OnMouseDownResize(Cell currentCell, MouseEventArgs e)
		{
			HeaderOperationType = HeaderOperationTypes.ColumnResizing;

			columnIndxToResize = columns.IndexOf(currentCell.AssociatedColumn.Identifier);

			// A press within resizeSensibility pixels of a column's left edge grabs the border it
			// shares with the previous column. So that column is resized instead. Example: the
			// column starts at XOffset 100, and a press at X 101 resizes the column to its left.
			// The first column has no left neighbour, so it keeps its own index.
			if (e.X >= currentCell.AssociatedColumn.XOffset && e.X <= currentCell.AssociatedColumn.XOffset + resizeSensibility && columnIndxToResize > 0)
			{
				columnIndxToResize--;
			}

			//Get resized column 
			Column resizedColumn = columns[columnIndxToResize];

			Point locationListOfIndicator = new Point(resizedColumn.XOffset, 0);

			DrawVerticalIndicator(previousLocation, locationListOfIndicator, false);

			Point newLocation = new Point(e.X, 0);
			DrawVerticalIndicator(previousLocation, newLocation, false);
			previousLocation = newLocation;
		}

		/// <summary>
		/// Handling mouse movements during holding down left mouse button like resizing operation.
		/// </summary>
		/// <param name="e"></param>
		private void OnMouseMoveResize(MouseEventArgs e)
		{
			if (e.X != previousLocation.X)
			{
				Column currentlyResizedColumn = columns[columnIndxToResize];
				if (currentlyResizedColumn != null)
				{
					// The indicator is clamped to at least minResizedColumnWidth right of the
					// column's left edge and at most that far inside the client width. A drop can
					// then never yield a width under the minimum.
					int rightBorderForMouseMove = ClientSize.Width - minResizedColumnWidth;
					int leftBorderForMouseMove = currentlyResizedColumn.XOffset + minResizedColumnWidth;
					if (e.X > ClientSize.Width - minResizedColumnWidth)
					{
						if (previousLocation.X != rightBorderForMouseMove)
						{
							DrawVerticalIndicator(previousLocation, new Point(rightBorderForMouseMove, 0), true);
							previousLocation.X = rightBorderForMouseMove;
						}
					}
					else
					{
						if (e.X < leftBorderForMouseMove)
						{
							if (previousLocation.X != leftBorderForMouseMove)
							{
								DrawVerticalIndicator(previousLocation, new Point(leftBorderForMouseMove, 0), true);
								previousLocation.X = leftBorderForMouseMove;
							}
						}
						else
						{
							DrawVerticalIndicator(previousLocation, new Point(e.X, 0), true);
							previousLocation.X = e.X;
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws the vertical indicator line to mark resize place for cell.
		/// </summary>
		/// <param name="previouslocation">previous place to replace indicator</param>
		/// <param name="newlocation">new place to setup indicator</param>
		/// <param name="repaint">should be true only in the case of multimove</param>
		public void DrawVerticalIndicator(Point previouslocation, Point newlocation, bool repaint)
		{
			// A repaint is only needed once a previous line exists. On mouse down there is nothing
			// to erase yet.
			if (repaint)
			{
				RefreshIndicatorArea(MasterGrid, previouslocation);
			}
			DrawIndicatorLine(MasterGrid, newlocation);
		}

		/// <summary>
		/// Restores the area of the indicator line in the given grid and in all grids
		/// horizontally synchronized with it.
		/// </summary>
		/// <param name="grid">fiven grid object </param>
		/// <param name="location">location to re-draw</param>
		private void RefreshIndicatorArea(Grid grid, Point location)
		{
			// Support of previous indicator clearing. Ugly and non-perfomance.
			// This code is the direct semulation painter cache usage.
			// It take current byte-painting for pointer coordinates and draw bytes on the gridImage surface. 
			if (grid.gridImage != null)
			{
				using (Graphics gr = grid.CreateGraphics())
				{
					gr.DrawImage(grid.gridImage,
						new Rectangle(location, new Size(1, grid.Height)),
						new Rectangle(location, new Size(1, grid.Height)),
						GraphicsUnit.Pixel);
				}

				foreach (Grid g in grid.horizSyncGrids)
				{
					RefreshIndicatorArea(g, location);
				}
			}
			// Indicator clearing without any cache. 
			// Setup Rectangle for clearing and invalidate them.
			else
			{
				// Without a cache, Update repaints at once, so the old line is gone before the new
				// one is drawn.
				Rectangle tempRect = new Rectangle(location, new Size(1, grid.Height));
				grid.Invalidate(tempRect);
				grid.Update();
			}
		}

		/// <summary>
		/// Color of the resize indicator line
		/// </summary>
		protected Color resizeIndicatorLineColor = Color.Black;

		/// <summary>
		/// Color for resize indicator line
		/// </summary>
		public Color ResizeIndicatorLineColor
		{
			get
			{
				return resizeIndicatorLineColor;
			}

			set
			{
				resizeIndicatorLineColor = value;
			}
		}

		/// <summary>
		/// Direct draw indicator line into grid and its synchronized grids.
		/// </summary>
		/// <param name="grid">given grid</param>
		/// <param name="location">drowaway location</param>
		private void DrawIndicatorLine(Grid grid, Point location)
		{
			using (Pen indicatorPen = new Pen(resizeIndicatorLineColor))
			{
				// The line runs from the given point down to the master grid's client height in
				// every synchronised grid.
				using (Graphics gr = grid.CreateGraphics())
				{
					gr.DrawLine(indicatorPen, location, new Point(location.X, MasterGrid.ClientSize.Height));
				}
			}
			foreach (Grid g in grid.horizSyncGrids)
			{
				DrawIndicatorLine(g, location);
			}
		}

		/// <summary>
		/// The Painter for the region between the header and the grid as well as the region between scroll bar and header
		/// also delivers a Color for dragging columns into the invalid area.<r />
		/// Caution: Do not use the GapPainter for ColumnHeaderHorizontal above ColumnHeaderVertical.
		/// Use the GapPainter Cell of the ColumnHeaderHorizontal instead.
		/// </summary>
		public CellPainter GapPainter
		{
			get
			{
				return gapPainter;
			}
			set
			{
				gapPainter = value;
			}
		}

		/// <summary>
		/// release graphics handles
		/// </summary>
		/// <param name="disposing"></param>
		protected override void DoDispose(bool disposing)
		{
			base.DoDispose(disposing);
			if (disposing)
			{
				// free arrow graphics objects
				if (reorderArrow != null)
				{
					// The region and image are detached before being disposed, so the control
					// never holds disposed objects while it is being disposed itself.
					Region arrowRegion = reorderArrow.Region;
					if (arrowRegion != null)
					{
						reorderArrow.Region = null;
						arrowRegion.Dispose();
					}
					Image arrowBitmap = reorderArrow.BackgroundImage;
					if (arrowBitmap != null)
					{
						reorderArrow.BackgroundImage = null;
						arrowBitmap.Dispose();
					}
					reorderArrow.Dispose();
					reorderArrow = null;
				}
			}
			if (colTransparentImage != null)
			{
				colTransparentImage.Dispose();
				colTransparentImage = null;
			}
		}
	}
}
