using System;
using System.Windows.Forms;
using System.Drawing;

using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
    /// <summary>
    /// A cell represents a smallest part of a table which displays a value.
    /// </summary>
    public class Cell : ICloneable
    {
		#region Fields

		/// <summary>
		/// The possible states of the selection autofillout.
		/// </summary>
		[Flags]
		public enum AutoFilloutPaintings
		{
			/// <summary>
			/// No autofillout.
			/// </summary>
			None = 0,
			/// <summary>
			/// The top left corner of a cell pressed.
			/// </summary>
			TopLeft = 0x1,
			/// <summary>
			/// The top right corner of a cell pressed.
			/// </summary>
			TopRight = 0x2,
			/// <summary>
			/// The bottom left corner of a cell pressed.
			/// </summary>
			BottomLeft = 0x4,
			/// <summary>
			/// The bottom right corner of a cell pressed.
			/// </summary>
			BottomRight = 0x8
		}
		AutoFilloutPaintings autoFilloutPainting;

		/// <summary>
		/// Enumeration of possible cell drag and drop paintings.
		/// </summary>
		[Flags] 
		public enum DragDropPaintings
		{
			/// <summary>
			/// No drag and drop cell is being dragged.
			/// </summary>
			None = 0,
			/// <summary>
			/// A drag and dropped cell is being dragged and it's position is placed top from this cell.
			/// </summary>
			Top = 0x01,
			/// <summary>
			/// A drag and dropped cell is being dragged and it's position is placed bottom from this cell.
			/// </summary>
			Bottom = 0x02,
			/// <summary>
			/// A drag and dropped cell is being dragged and it's position is placed left from this cell.
			/// </summary>
			Left = 0x04,
			/// <summary>
			/// A drag and dropped cell is being dragged and it's position is placed right from this cell.
			/// </summary>
			Right = 0x08
		}
		DragDropPaintings dragDropPainting;

		/// <summary>
		/// Possible states of the cell.
		/// </summary>
		[Flags]
		public enum CellStyles
		{
			/// <summary>
			/// The cell has no state.
			/// </summary>
			None = 0,
			/// <summary>
			/// The cell is in its normal (editable or non editable) state but not selected.
			/// </summary>
			Normal = 0x00001,
			/// <summary>
			/// The cell is selected. This state exists both with Read/Write and Read Only.
			/// </summary>
			Selected = 0x00002,
			/// <summary>
			/// If a cell has the style EditButtonVisible, than an edit button is drawn
			/// in the cell, if this cell is selected.
			/// </summary>
			EditButtonVisible = 0x00004,
			/// <summary>
			/// The cell is in its normal or selected state with subsequently visible edit button.
			/// </summary>
			SelectedAndEditButton = 0x00002 + 0x00004,
			/// <summary>
			/// The cell is in its normal state with subsequently visible edit button (and not selected).
			/// </summary>
			NormalAndEditButton = 0x00001 + 0x00004,
			/// <summary>
			/// The drag and drop painting will be ignored.
			/// </summary>
			IgnoreDragAndDropPaintings = 0x00008,
			/// <summary>
			/// If a cell has this state, than the underlying grid is not in read only state
			/// and this cell can be edited.
			/// </summary>
			Active = 0x00010,
			ActiveEditingAdvanced = 0x20,
			ActiveEditingEdit = 0x40
		}
        #endregion //Fields
		/// <summary>
		/// Stores the cell's style constants.
		/// </summary>
		protected CellStyles cellStyle;

		///<summary>
		/// Provides a new instance of the AccessibilityObject class for the cell.
		/// </summary>
		public System.Windows.Forms.AccessibleObject CellAccessibilityObject
		{
            get
            {
                // Every read builds a fresh accessible object and replaces the one kept in accObj,
                // so two reads never return the same instance.
                accObj = new CellAccessibleObject(this);
                return accObj;
            }
		}
		CellAccessibleObject accObj;

        #region Attribute members

		/// <summary>
		/// Gets or sets the selection autofillout painting constants.
		/// </summary>
        public AutoFilloutPaintings AutoFilloutPainting
        {
            get { return autoFilloutPainting; }
            set { autoFilloutPainting = value; }
        }

		/// <summary>
		/// Gets or sets the drag and drop painting constants.
		/// </summary>
		public DragDropPaintings DragDropPainting
		{
			get { return dragDropPainting; }
			set { dragDropPainting = value; }
		}

		/// <summary>
		/// Gets or sets the cell's style constants.
		/// </summary>
        public CellStyles CellStyle
        {
            get { return cellStyle; }
            set { cellStyle = value; }
        }

		// Stores, if the cell data change event is attached.
		bool cellDataChangeEventAttached;

		/// <summary>
		/// Gets a value, which stores if the event OnCellDataChange is attached.
		/// </summary>
		protected internal bool CellDataChangeEventAttached
		{
			get
			{
				return cellDataChangeEventAttached;
			}
		}
		
		/// <summary>
		/// This variable stores an instance of the class CellData, which provides or
		/// converts the cell's displayable data.
		/// </summary>
		protected CellDescription cellData;

		/// <summary>
		/// Gets or sets the value, which is shown in this cell.
		/// </summary>
		public CellDescription CellData 
		{
			get { return cellData; }
			set 
			{
				// Setting the same instance again is a no-op, so the handler is never attached
				// twice to one description.
				if (cellData != value) 
				{
					// The handler must come off the old description before the field is
					// overwritten; afterwards the old instance can no longer be reached to detach
					// from.
					DetachFromEvents();

					if (value != null) 
					{
						// Attach the new value's event
						value.OnCellDescriptionChange += new AttributeChangeCallback(OnCellDataChanged);
						// This flag tells DetachFromEvents a handler exists; assigning null leaves
						// it false, so a later detach does nothing.
						cellDataChangeEventAttached = true;
					}

					cellData = value;
				}
			} 
		}

		/// <summary>
		/// This variable stores an instance of the CellPainter class, which is
		/// responsible for painting this cell.
		/// </summary>
		protected CellPainter cellPainter;

		/// <summary>
		/// Gets or sets the painter used for this cell.
		/// </summary>
		public CellPainter Painter
		{
			get { return cellPainter; }
			set 
			{
				// The previous painter is kept only to carry its grid over; a painter assigned
				// before any grid link keeps whatever grid it already had.
				CellPainter lastValue = cellPainter;
				cellPainter = value;

				if (cellPainter != null) 
				{
					// Each painter points back at one cell; sharing one painter between cells
					// makes it report whichever cell assigned it last.
					cellPainter.AssociatedCell = this;

					if (lastValue != null && lastValue.AssociatedGrid != null) 
					{
						// If a cell painter exists with an attached grid, than attach it also to the new value.
						cellPainter.AssociatedGrid = lastValue.AssociatedGrid;
					}
				}
			}
		}

		/// <summary>
		/// This variable stores an instance of the CellEditor class, which is
		/// responsible for editing this cell.
		/// </summary>
		protected CellEditor cellEditor;

		/// <summary>
		/// Gets or sets the editor for this cell.
		/// </summary>
		public CellEditor Editor
		{
			get { return cellEditor; }
			set 
			{
				CellEditor lastValue = cellEditor;
				// Same hand-over as for Painter: the new editor inherits the old editor's grid
				// only when the old one had one.
				cellEditor = value;

				if (cellEditor != null) 
				{
					cellEditor.AssociatedCell = this;

					if (lastValue != null && lastValue.AssociatedGrid != null) 
					{
						// If a cell editor exists with an attached grid, than attach it also to the new value.
						cellEditor.AssociatedGrid = lastValue.AssociatedGrid;
					}
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the column of this cell is a part.
		/// </summary>
		public Column AssociatedColumn
		{
			get { return column; }
			set { column = value; }
		}

		/// <summary>
		/// Gets or sets the row, of this cell is a part.
		/// </summary>
		public Row AssociatedRow
		{
			get { return row; }
			set { row = value; }
		}		

		/// <summary>
		/// This variable stores an instance of the Column class, of which this cell is a part.
		/// </summary>
		Column column;		

		/// <summary>
		/// This variable stores an instance of the Row class, of which this cell is a part.
		/// </summary>
		Row row;

		/// <summary>
		/// Stores, if this cell was disposed.
		/// </summary>
		bool isDisposed;

		/// <summary>
		/// Gets or sets the value, if this cell is already disposed. If the cell is disposed, than
		/// it cannot be used to repaint any used controls.
		/// </summary>
		public bool IsDisposed
		{
			get { return isDisposed; }
			set { isDisposed = value; }
		}

		#endregion //Attribute members
        #region Constructors

		/// <summary>
		/// Some initializations for cell.
		/// </summary>
		public Cell()
		{
		}
        #endregion //Constructors
        #region Methods

		/// <summary>
		/// Makes a duplicate of this cell. Does NOT clone the painter object and the cell data object.
		/// The duplicated cell's fields must be initialized manually after duplication.
		/// </summary>
		/// <remarks>
		/// Useful for production of a cell, on which one or more of the previously set attribuates
		/// will be changed. So it is possible to produce new cells quickly, without using the
		/// Cell constructor or CreateNewCell() of CellProceedManager.
		/// </remarks>
		public object Clone()
		{
			// The copy is shallow: painter, editor, cell data, row and column are shared with the
			// original, and the data-change handler stays bound to the original cell even though
			// the copy's attached flag reads true.
			return this.MemberwiseClone();
		}
		/// <summary>
		/// This method is called by the owning Grid if it is requested that a cell is 
		/// painted. The painting is delegated to the painter of this cell.
		/// </summary>
		/// <param name="sender">The control (typically a Grid) that requests painting.</param>
		/// <param name="e">The context data that is required for painting a cell.</param>
		public void OnPaint(object sender, CellPaintEventArgs e)
		{
			// Painter is not checked for null here, unlike Editor in OnEdit; a cell must have a
			// painter before it is painted.
			Painter.OnPaint(this, e);			
		}


		/// <summary>
		/// This method is called by the owning Grid if it is requested that a cell enters edit mode.
		/// </summary>
		/// <param name="sender">The control (typically a Grid) that requests the edit mode.</param>
		/// <param name="e">The context data that is required for editing a cell.</param>
		public void OnEdit (object sender, CellEditEventArgs e)
		{
			// A cell without an editor ignores edit requests.
			if (Editor != null)
			{
				Editor.OnEdit(this, e);
			}
		}


		/// <summary>
		/// Sets the correct hierarchy values into this cell's painter.
		/// </summary>
		protected internal void SetHierarchyIntoPainter()
		{
			// Check if the hierarchy must be displayed in this cell's column.
			if (AssociatedColumn.DisplayHierarchy == true)
			{
				// The hierarchy must be displayed
				Grid grid = Painter.AssociatedGrid;				
				// Needs a painter linked to a grid and a row and column assigned; any null among
				// them throws here.
				Painter.IndentationCount = grid.GridData.GetHierarchyLevel(AssociatedRow.Identifier);
			
				// At level 0 the expand/collapse flag is left as it was, not reset to false.
				if (Painter.IndentationCount > 0) 
				{
					// Check if the current row has subrows
					Painter.ShowExpandCollapseSymbol = grid.HierarchyManager.HasChild(AssociatedRow.Identifier);
				}
			}
			else
			{
				// The hierarchy must not be displayed.
				Painter.IndentationCount = 0;
			}
		}


		/// <summary>
		/// This method is called by the CellData instance that is assigned to this cell, if the
		/// associated (temporal data) object from the grid manager has changed. The painters and
		/// editors, that are attached to this cell, are informed about the change.
		/// </summary>
		/// <param name="args">Context data with the changed data.</param>
		protected internal void OnCellDataChanged(AttributeChangeEventArgs args)
		{
			if (Painter != null) 
			{
                Painter.OnCellDataChanged(args);
                Grid grid = Painter.AssociatedGrid;
                // Indentation and invalidation need the grid, row and column; without any of them
                // only the painter hears about the change.
                if (grid != null && AssociatedColumn != null && AssociatedRow != null)
                {
                    SetHierarchyIntoPainter();
                    Column column = null;
                    try
                    {
                        // The lookups only check that the row and column still exist in the grid;
                        // aRow itself is unused, and a missing key is logged instead of aborting
                        // the notification.
                        Row aRow = grid.Rows[AssociatedRow.Identifier];
                        column = grid.Columns[AssociatedColumn.Identifier];
                    }
                    catch (System.SystemException exception)
                    {
                        GridDebug.AddMessageToLogFile(this, exception);
                    }

                    // Stays null when the lookup threw, so a cell no longer in the grid is neither
                    // marked read-only nor repainted.
                    if (column != null)
                    {
                        if (column.ReadOnly)
                        {
                            // The read-only bit is only ever added here, never removed, so it
                            // survives the column becoming writable again.
                            CellData.CellRestriction |= CellDescription.CellRestrictions.ReadOnly;
                        }
                        // Repaints just this cell's area, e.g. column XOffset 120, width 80 and
                        // row YOffset 40, height 20 give the rectangle from (120, 40) to (200,
                        // 60).
                        grid.Invalidate(new Rectangle(AssociatedColumn.XOffset, AssociatedRow.YOffset, AssociatedColumn.Width, AssociatedRow.Height));
					}
				}
			}
		}


		/// <summary>
		/// Detaches this cell from events. This is requested before setting a new value
		/// to the CellData propery or by disposing this instance.
		/// </summary>
		public void DetachFromEvents()
		{
			// Removing a fresh delegate works because delegates over the same method and target
			// compare equal.
			if (cellDataChangeEventAttached && cellData != null) 
			{
				// If this cell is attached to the event OnCellDataChanged than
				// detach this from it.	
				cellData.OnCellDescriptionChange -= new AttributeChangeCallback(OnCellDataChanged);
				cellDataChangeEventAttached = false;
			}
		}


		/// <summary>
		/// Releases the memory of this cell.
		/// </summary>
		public virtual void Dispose()
		{
			// Disconnects from events.
			DetachFromEvents();
			// Releases the cell's data.
			CellData = null;
			// The painter is disposed here but the editor is only dropped, since the cell has no
			// call to dispose an editor.
			if (Painter != null)
			{
				Painter.Dispose();
				Painter = null;
			}

			if (Editor != null)
			{
				Editor = null;
			}

			this.AssociatedColumn = null;
			this.AssociatedRow = null;
			
			// Disposal does not guard against reuse; callers check IsDisposed themselves.
			IsDisposed = true;
		}


		#endregion //Methods
	}
}
