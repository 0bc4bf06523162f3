/*
 * Tracks, changes and paints the selection of one grid. Identifier arrays are turned into selected
 * areas, a select event is raised, and each cell's style flags are set from the result. Three
 * mouse operations (multi-selection, drag and auto-fill-out) run through a fixed sequence:
 * SelectionManagerModeInitialize, SelectionManagerModePrepared, SelectionManagerModeProcess on
 * each mouse move, then SelectionManagerModeFinish. While an operation runs, the two corner cells
 * sit in firstAndLastSelectedCells and the last drawn mask in maskLocation and maskSize. A
 * WinForms timer repeats one-cell steps while the pointer stays in the auto-scroll area. In row
 * selection modes the same work is repeated on the master grid and every vertically synchronised
 * grid through their own managers. Auto-fill-out can also run past the last row by painting an
 * upward-shifted image and counting the rows to insert.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
   /// <summary>
   /// This class represents the selection task out of a grid.
   /// </summary>
   public class SelectionManager : ISelectionManager, IDisposable
   {
      #region Nested types

      /// <summary>
      /// Kind of selection in progress, held in selectionType. Any value other than Normal makes
      /// NotInSelectionProcess false. SeparateRowSelection is set only for the duration of a Ctrl
      /// selection, so that FillSelectEventArgs toggles single rows inside the existing selection.
      /// MultiSelection is set while a mouse rectangle is being drawn.
      /// </summary>
      public enum SelectionTypes
      {
         /// <summary>
         /// Used by DoCreateSelection and FillSelectEventArgs to keep the existing areas and toggle
         /// the clicked row in or out.
         /// </summary>
         SeparateRowSelection,
         /// <summary>
         /// Only DoCreateSelection checks this value, and only to skip scrolling the new selection
         /// into view.
         /// </summary>
         MultiRowSelection,
         /// <summary>
         /// Set by DrawMultipleSelection on each mouse move of a rectangle selection and reset to
         /// Normal when the process finishes.
         /// </summary>
         MultiSelection,
         /// <summary>
         /// Resting state. DoCellSelect clears the old selection first only in this state.
         /// </summary>
         Normal,
      }

      /// <summary>
      /// Flags enum: each diagonal is the OR of two single directions, so callers test single bits
      /// with &amp; rather than comparing for equality. TriggerDoubleDirections splits a diagonal
      /// into alternating single steps, because the timer moves only one axis per tick.
      /// </summary>
      [Flags]
      public enum MovingDirections
      {
         None = 0,
         Top = 1,
         Bottom = 2,
         Left = 4,
         Right = 8,
         TopLeft = Top | Left,
         TopRight = Top | Right,
         BottomLeft = Bottom | Left,
         BottomRight = Bottom | Right,
      }

      #endregion Nested types

      #region Constants

      /// <summary>
      /// Timer interval in milliseconds. Each tick moves the selection by at most one cell, so a
      /// pointer held in the scroll area advances about six to seven cells per second.
      /// </summary>
      private const int SelectionTimerInterval = 150;

      #endregion // Constants

      #region Properties

      /// <summary>
      /// Client size minus the strips that the auto-scroll manager reserves on the vertical and
      /// horizontal edges. For example, a 400x300 client with a 20-pixel vertical area and a
      /// 15-pixel horizontal area gives 380x285. The cached field is overwritten and returned by
      /// value, because Size is a struct.
      /// </summary>
      protected Size AutoScrollSize
      {
         get
         {
            int width = grid.ClientRectangle.Width;
            int height = grid.ClientRectangle.Height;

            if (autoScrollingManager != null)
            {
               width -= autoScrollingManager.GetVerticalAreaWidth();
               height -= autoScrollingManager.GetHorizontalAreaHeight();
            }
            autoScrollSize.Width = width;
            autoScrollSize.Height = height;
            return autoScrollSize;
         }
      }

      /// <summary>
      /// Client rectangle with its origin moved right and down by the left and top auto-scroll
      /// strips, and its size taken from AutoScrollSize. For example, a client at (0,0) with a
      /// 20-pixel left strip and a 10-pixel top strip starts at (20,10).
      /// </summary>
      protected Rectangle AutoScrollRectangle
      {
         get
         {
            int x = grid.ClientRectangle.X;
            int y = grid.ClientRectangle.Y;

            if (autoScrollingManager != null)
            {
               x += autoScrollingManager.GetLeftAreaWidth();
               y += autoScrollingManager.GetTopAreaHeight();
            }
            autoScrollRectangle.X = x;
            autoScrollRectangle.Y = y;
            autoScrollRectangle.Size = AutoScrollSize;
            return autoScrollRectangle;
         }
      }

      #endregion // Properties

      #region Constructors

      /// <summary>
      /// Creates a new SelectionManager for the grid.
      /// </summary>
      /// <param name="grid">Grid which is used by the selection manager.</param>
      /// <exception cref="GridException">GridException The grid is null.</exception>
      public SelectionManager(Grid grid)
      {
         // The field is assigned before the null test, so the test checks the value that all later
         // code uses. A null grid ends construction with a GridException carrying
         // ReasonID.MissingData.
         this.grid = grid;

         if (this.grid == null)
         {
            throw new GridException("Associated grid may not be null",
                                    GridException.ReasonID.MissingData);
         }

         // Created before the event subscriptions below, because each of those handlers calls
         // autoScrollingManager.InitializeAutoScrollArea.
         autoScrollingManager = new AutoScrollingManager(this);

         // Moving or resizing the base control, and adding or removing child controls, change the
         // client area, so the auto-scroll strips are recomputed each time. Dispose removes these
         // handlers again with newly built delegates, which works because delegates compare equal
         // by target and method.
         this.grid.BaseControl.LocationChanged +=
            new EventHandler(OnClientRectChanged);
         this.grid.BaseControl.SizeChanged +=
                          new System.EventHandler(OnClientRectChanged);
         this.grid.BaseControl.ControlAdded +=
                          new ControlEventHandler(OnClientRectChanged);
         this.grid.BaseControl.ControlRemoved +=
                          new ControlEventHandler(OnClientRectChanged);
         // Wires the timer's Tick handler and sets its interval. The timer stays disabled until
         // the pointer enters the scroll area.
         InitializeInternal();
      }

      private void InitializeInternal()
      {
         InitializeTimerForSelection();
      }

      #endregion // Constructors

      #region Member variables

      /// <summary>
      /// The associated grid.
      /// </summary>
      protected internal Grid grid;

      /// <summary>
      /// Owns the edge strips that trigger auto-scrolling. ScrollArea and ScrollAreaDirection tell
      /// the timer code whether, and in which direction, to step.
      /// </summary>
      private AutoScrollingManager autoScrollingManager;
      /// <summary>
      /// Reused by AutoScrollSize on every read.
      /// </summary>
      private Size autoScrollSize = Size.Empty;
      /// <summary>
      /// Reused by AutoScrollRectangle on every read.
      /// </summary>
      private Rectangle autoScrollRectangle = Rectangle.Empty;

      /// <summary>
      /// Null means nothing is selected. ClearGridSelection sets it to null, DoCreateSelection
      /// replaces it, and many methods in this class dereference it without a null check once an
      /// operation has started.
      /// </summary>
      protected SelectEventArgs currentSelection;

      /// <summary>
      /// Current mouse operation. DoDrawMultipleSelection and DrawWholeRowDrag set it,
      /// ProcessSelection sets it on every move, and DoFinishSelectionProcess resets it to None.
      /// Only None lets NotInSelectionProcess return true.
      /// </summary>
      public SelectionManagerMode Mode
      {
         get { return mode; }
         set { mode = value; }
      }

      /// <summary>
      /// Gets the current selection.
      /// </summary>
      public SelectEventArgs CurrentSelection
      {
         get { return currentSelection; }
      }
      /// <summary>
      /// Backing field of Mode.
      /// </summary>
      private SelectionManagerMode mode;

      /// <summary>
      /// Gets whether all columns of the grid are selected.
      /// </summary>
      public bool AllColumnsSelected
      {
         // Compares the number of columns in the column cache with the number of column
         // identifiers in the first selected area only. For example, with 5 cached columns and a
         // first area of 5 identifiers the result is true, even when later areas hold fewer
         // columns. It is false when nothing is selected.
         get
         {
            if (currentSelection != null &&
                currentSelection.SelectedAreas.Count > 0 &&
                grid.columnCache.Count == currentSelection.SelectedAreas[0].ColumnIdentifiers.Length)
            {
               return true;
            }
            return false;
         }
      }
      /// <summary>
      /// Top-left of the mask drawn last. Together with maskSize it forms the old rectangle that
      /// DrawSelectionInGrid repaints from the grid image when the mask moves. InitNewSelectRect
      /// writes it.
      /// </summary>
      private Point maskLocation;

      /// <summary>
      /// Cell the pointer was over before it entered currentSelectedCellArea. It is cleared when an
      /// operation starts or finishes, so the first move of an operation always counts as entering
      /// a new cell.
      /// </summary>
      private AreaDescription previousSelectedCellArea;
      /// <summary>
      /// Cell the pointer is over now. It is the starting point of each timer step and the
      /// reference for drag shift counts.
      /// </summary>
      private AreaDescription currentSelectedCellArea;

      protected SelectionTypes SelectionType
      {
         get { return selectionType; }
         set { selectionType = value; }
      }

      /// <summary>
      /// Starts as Normal, so a new manager counts as idle.
      /// </summary>
      private SelectionTypes selectionType = SelectionTypes.Normal;

      /// <summary>
      /// Uses an as-cast, so a grid whose manager is another ISelectionManager implementation
      /// yields null. Callers dereference the result directly.
      /// </summary>
      protected SelectionManager GetSelectionManager(Grid grid)
      {
         return grid.selectionManager as SelectionManager;
      }

      /// <summary>
      /// Only writes Enabled when it actually changes.
      /// </summary>
      private void DisableSelectionTimer()
      {
         if (selectionTimer.Enabled)
         {
            selectionTimer.Enabled = false;
         }
      }

      /// <summary>
      /// Only writes Enabled when it actually changes.
      /// </summary>
      private void EnableSelectionTimer()
      {
         if (!selectionTimer.Enabled)
         {
            selectionTimer.Enabled = true;
         }
      }

      /// <summary>
      /// Stops the timer before the strip is removed, so no tick runs against a scroll area that no
      /// longer exists.
      /// </summary>
      private void RemoveAutoScrollArea()
      {
         DisableSelectionTimer();
         autoScrollingManager.RemoveAutoScrollArea();
      }

      #region Timer Members

      /// <summary>
      /// A WinForms timer, so its Tick runs on the UI thread between window messages, like the
      /// mouse handlers that share this state.
      /// </summary>
      private System.Windows.Forms.Timer selectionTimer = new System.Windows.Forms.Timer();
      /// <summary>
      /// Re-entrancy guard for DoTimerSelect. It is cleared at the start of a step and restored in
      /// a finally block, so an exception cannot leave it blocked.
      /// </summary>
      private bool doTimerSelectAllowed = true;

      /// <summary>
      /// Disables the timer at the end of setup, so ticks start only when a Process method enables
      /// it.
      /// </summary>
      private void InitializeTimerForSelection()
      {
         selectionTimer.Tick += new System.EventHandler(TimerEventProcessor);
         selectionTimer.Interval = SelectionTimerInterval;
         DisableSelectionTimer();
      }

      #endregion
      #region Selection Members

      #region Variables

      /// <summary>
      /// Empty when no mask is drawn. It is one of the values NotInSelectionProcess checks, and
      /// DoFinishSelectionProcess resets it.
      /// </summary>
      private Size maskSize = Size.Empty;
      /// <summary>
      /// During an operation this holds exactly two single-cell AreaDescriptions: index 0 is the
      /// first corner and index 1 the last corner. Otherwise it is empty.
      /// SetFirstAndLastSelectedCellsArray always writes both, so code that checks Count &gt; 0
      /// then indexes [0] and [1].
      /// </summary>
      private ArrayList firstAndLastSelectedCells = new ArrayList();

      #endregion // Variables

      #region Methods

      /// <summary>
      /// When true, every selected cell of the last selected row shows the fill-out handle. When
      /// false, only the rightmost one does. Read by InitializeCellAutoFilloutPaintings.
      /// </summary>
      private bool DrawAllLastRowSelectedCellsAutoFillout
      {
         get
         {
            return drawAllLastRowSelectedCellsAutoFillout;
         }
         set
         {
            drawAllLastRowSelectedCellsAutoFillout = value;
         }
      }
      private bool drawAllLastRowSelectedCellsAutoFillout = true;

      private int GetVisibleColumnWidth(Column column)
      {
         int result = 0;
         int columnWidth = column.Width;
         result = columnWidth;
         int xOffset = column.XOffset;
         if (xOffset + columnWidth > grid.ClientSize.Width)
         {
            result = grid.ClientSize.Width - xOffset;
         }
         return result;
      }

      private int GetVisibleRowHeight(Row row)
      {
         int result = 0;
         if (grid.rows.Contains(row))
         {
            int rowHeight = row.Height;
            result = rowHeight;
            int yOffset = row.YOffset;
            if (yOffset + rowHeight > grid.ClientSize.Height)
            {
               result = grid.ClientSize.Height - yOffset;
            }
         }
         return result;
      }

      private void SetToNormalSelectionType()
      {
         SetSelectionType(SelectionTypes.Normal);
      }

      /// <summary>
      /// Guards against a null list, although the field is initialised at declaration and never set
      /// to null in this class.
      /// </summary>
      private void ClearFirstAndLastSelectedCells()
      {
         if (firstAndLastSelectedCells != null)
         {
            firstAndLastSelectedCells.Clear();
         }
      }

      /// <summary>
      /// Checks and removes a specified column from the selection.
      /// </summary>
      /// <param name="columnIdentifier">Column identifier which should be removed from the selection.</param>
      public void CheckColumnDeleteFromSelection(string columnIdentifier)
      {
         // Removes the column from every area that contains it. If an area is left without
         // columns, the whole selection is cleared and the loop stops, because ClearGridSelection
         // empties SelectedAreas and sets currentSelection to null. For example, an area with
         // columns {A,B,C} loses B and becomes {A,C}, and a select event then reports the
         // remaining areas without the default row.
         if (currentSelection != null)
         {
            bool columnFound = false;

            foreach (AreaDescription areaDescr in currentSelection.SelectedAreas)
            {
               if (Array.IndexOf<string>(areaDescr.ColumnIdentifiers, columnIdentifier) > -1)
               {
                  columnFound = true;

                  // Replaces the area's ColumnIdentifiers array. The SelectedAreas collection
                  // itself is not changed during the loop.
                  RemoveColumnFromSelection(areaDescr, columnIdentifier);

                  if (areaDescr.ColumnIdentifiers.Length == 0)
                  {
                     ClearGridSelection(true);
                     break;
                  }
               }
            }
            // currentSelection is tested again because ClearGridSelection(true) may have nulled
            // it. In that case the clear has already raised an empty select event, so no second
            // event is raised.
            if (columnFound && currentSelection != null &&
                currentSelection.SelectedAreas.Count > 0)
            {
               SelectEventArgs args = GetSelectArgsWithoutDefaultRow();
               grid.OnSelectEvent(args);
            }
         }
      }

      /// <summary>
      /// Checks and removes a specified row from the selection.
      /// </summary>
      /// <param name="deletedRowIdentifier">Row identifier which should be removed from the selection.</param>
      public void CheckRowDeleteFromSelection(object deletedRowIdentifier)
      {
         // Removes a deleted row from each area that contains it. If that row was the area's only
         // row, the whole grid selection is cleared and the method returns at once. No select
         // event is raised here.
         if (currentSelection != null)
         {
            foreach (AreaDescription ad in currentSelection.SelectedAreas)
            {
               if (ad.ContainsRowIdentifier(deletedRowIdentifier))
               {
                  if (ad.RowIdentifiers.Length == 1)
                  {
                     grid.ClearSelection();
                     return;
                  }
                  ad.DeleteRowIdentifier(deletedRowIdentifier);
               }
            }
         }
      }

      #region ISelectionManager Members

      /// <summary>
      /// Creates a selection with the specified column identifier array and the specified
      /// row identifier array. The selection will be handled as a personal selection that
      /// also will cause a new selection event.
      /// </summary>
      /// <param name="columnIdentArray">Column identifier array for the new selection.</param>
      /// <param name="rowIdentArray">Row identifier array for the new selection</param>
      public void CreateSelection(string[] columnIdentArray, object[] rowIdentArray)
      {
         // Public entry point. It always brings the new selection into view.
         CreateSelection(columnIdentArray, rowIdentArray, true);
      }

      /// <summary>
      /// Gets the current selection
      /// </summary>
      public Selection Selection
      {
         // Returns a new Selection from GetSelectArgsWithoutDefaultRow, so any default input row
         // is held in its defaultRowSelection instead of in the regular areas. Returns null when
         // nothing is selected.
         get
         {
            if (currentSelection != null)
            {
               return GetSelectArgsWithoutDefaultRow().SelectedAreas;
            }
            return null;
         }
      }

      /// <summary>
      /// Clears the selection, then restyles and repaints the rows that were selected. The areas
      /// are copied first, because SetCellStyle must run after currentSelection is null so that
      /// every cell drops back to an unselected style. Each row is repainted as a band across the
      /// full grid width. The whole grid is invalidated when no area was left. Nothing happens when
      /// there is no selection, including no event.
      /// </summary>
      public void ClearGridSelection(bool fireSelectEvent)
      {
         if (currentSelection != null)
         {
            // Pending grid operations are reset only while a mouse selection, drag or fill is
            // running; a plain click clears the old selection and keeps its mouse-down state.
            if (!this.NotInSelectionProcess)
            {
               grid.ResetGridWithoutFinishingOperations();
            }
            // Ends any open cell editing before the styles behind it change.
            grid.CloseEditing(false);
            // Snapshot of the areas taken before SelectedAreas is cleared.
            Selection lastSelectedAreas = new Selection();

            foreach (AreaDescription desc in currentSelection.SelectedAreas)
            {
               lastSelectedAreas.Add(desc);
            }
            currentSelection.SelectedAreas.Clear();
            currentSelection = null;

            if (lastSelectedAreas.Count > 0)
            {
               foreach (AreaDescription areaDesc in lastSelectedAreas)
               {
                  // Row identifiers are cast to object[] so that every identifier type can be
                  // enumerated the same way.
                  foreach (object rowIdent in (object[])areaDesc.RowIdentifiers)
                  {
                     // Rows not found in grid.rows are skipped, so only rows that have a Row
                     // object get restyled and repainted.
                     Row row = grid.rows[rowIdent];

                     if (row != null)
                     {
                        foreach (Cell cell in row.ContainedCells)
                        {
                           SetCellStyle(cell);
                        }
                        // Band from x = 0 across grid.Width at the row's offset and height. For
                        // example, a row at YOffset 60 with height 20 repaints (0,60,Width,20).
                        Rectangle rect = new Rectangle(0, row.YOffset, grid.Width, row.Height);
                        grid.Invalidate(rect);
                     }
                  }
               }
            }
            else
            {
               // Reached when the selection existed but had no areas, so there are no row bands
               // and the whole grid is repainted.
               grid.Invalidate();
            }

            if (fireSelectEvent)
            {
               // An empty SelectEventArgs tells listeners that nothing is selected.
               grid.OnSelectEvent(new SelectEventArgs());
            }
         }
      }

      /// <summary>
      /// Sets the cell style depending on the current grid selection.
      /// </summary>
      /// <param name="cell">Cell whose styles should be set.</param>
      public void SetCellStyle(Cell cell)
      {
         // The order matters: InitializeCellStyleInCurrentGridSelection sets the Selected flag and
         // returns the containing area, and InitializeSelectedCellPaintings then reads both to
         // decide the drag border and fill handle. A null cell is ignored.
         if (cell != null)
         {
            AreaDescription selectedArea = InitializeCellStyleInCurrentGridSelection(cell);
            InitializeSelectedCellPaintings(selectedArea, cell);
         }
      }

      /// <summary>
      /// Checks and changes the selection style of the given column into entire.
      /// </summary>
      /// <param name="columnIdentifier">Column identifier of the controlling column.</param>
      public void CheckColumnSelectionEntire(string columnIdentifier)
      {
         // Runs CheckSelectionEntire at most once per Selection, because CheckSelectionEntire sets
         // CheckedForColumnBlockSelection, and only when the given column belongs to a selected
         // area.
         if (currentSelection != null && !currentSelection.SelectedAreas.CheckedForColumnBlockSelection)
         {
            if (currentSelection.SelectedAreas.ContainsColumn(columnIdentifier) != null)
            {
               CheckSelectionEntire(false);
            }
         }
      }

      /// <summary>
      /// Checks and changes the selection style of the given row into entire.
      /// </summary>
      /// <param name="rowIdentifier">Row identifier of the controlling row.</param>
      public void CheckRowsSelectionEntire(object rowIdentifier)
      {
         // Row counterpart of CheckColumnSelectionEntire. CheckedForRowBlockSelection limits it to
         // one run per Selection.
         if (currentSelection != null && !currentSelection.SelectedAreas.CheckedForRowBlockSelection)
         {
            if (currentSelection.SelectedAreas.ContainsRow(rowIdentifier) != null)
            {
               this.CheckSelectionEntire(true);
            }
         }
      }

      /// <summary>
      /// Selects the given cell and moves the position there.
      /// </summary>
      public void SelectCell(Cell cell)
      {
         // Closes the editor with grid painting switched off, so the edited cell is not drawn in
         // between, and then selects the cell.
         this.CloseEditByMouseClick();
         DoCellSelect(cell);
      }

      /// <summary>
      /// Gets the flag if no selection process is active.
      /// </summary>
      public bool NotInSelectionProcess
      {
         // True only when every piece of operation state is at rest: no scroll strip, Normal
         // selection type, no corner cells, empty mask, stopped timer, no previous cell and Mode
         // None. Any one leftover value counts as a running operation. DoFinishSelectionProcess
         // resets all seven.
         get
         {
            bool result = false;

            if (autoScrollingManager.ScrollArea.IsEmpty &&
                SelectionType == SelectionTypes.Normal &&
                firstAndLastSelectedCells.Count == 0 &&
                maskSize.IsEmpty &&
                !selectionTimer.Enabled &&
                previousSelectedCellArea == null &&
                Mode == SelectionManagerMode.None)
            {
               result = true;
            }
            return result;
         }
      }

      /// <summary>
      /// Moves the selected cells into the visible grid area and returns whether the operation was successfull.
      /// </summary>
      /// <returns>Whether the movement was successfull.</returns>
      public bool BringSelectionInView()
      {
         // Uses only the first row and first column identifier of the first area. The result is
         // true whenever both identifiers exist, whether or not scrolling was needed, and false
         // when nothing is selected.
         bool result = false;

         if (currentSelection != null && currentSelection.SelectedAreas.Count > 0)
         {
            AreaDescription selectedArea = currentSelection.SelectedAreas[0];
            object rowIdent = selectedArea.RowIdentifiers[0];
            string colIdent = selectedArea.ColumnIdentifiers[0];

            if (rowIdent != null && colIdent != null)
            {
               BringSelectionInView(rowIdent, colIdent);
               result = true;
            }
         }
         return result;
      }

      /// <summary>
      /// When the virtual auto-fill image was painted, the normal mask is skipped and true tells
      /// the grid that it owns this paint. Otherwise, when two corners exist, the mask and the
      /// scroll strip are drawn over the grid image.
      /// </summary>
      public bool OnPaintFromGrid(Graphics g, Rectangle clipRectangle)
      {
         bool virtualFlag = VirtualGridOnPaint(clipRectangle);

         if (!virtualFlag && firstAndLastSelectedCells != null &&
             firstAndLastSelectedCells.Count == 2)
         {
            RepaintSelectRect(g, grid.gridImage);
            AutoScrollAreaPaint(g, null, Rectangle.Empty);
         }
         return virtualFlag;
      }

      /// <summary>
      /// Builds the full rectangle between the two stored corners through ReadSelectedArea. inOrder
      /// false keeps the order in which the pointer moved, for example descending rows when the
      /// drag went upward. Returns null when no operation has set corners.
      /// </summary>
      public AreaDescription GetSelectedAreaFromFirstAndLastSelectedCellsArray(bool inOrder)
      {
         if (firstAndLastSelectedCells.Count > 0)
         {
            AreaDescription firstCell = firstAndLastSelectedCells[0] as AreaDescription;
            AreaDescription lastCell = firstAndLastSelectedCells[1] as AreaDescription;
            return ReadSelectedArea(firstCell, lastCell, inOrder);
         }
         return null;
      }

      /// <summary>
      /// Called on mouse down to prepare one of the three operations. SelectionManagerMode.None has
      /// no case, so it prepares nothing.
      /// </summary>
      public void SelectionManagerModeInitialize(SelectionManagerMode mode, Cell currentCell)
      {
         switch (mode)
         {
            case SelectionManagerMode.AutoFillout:
               InitializeAutoFilloutSelect(currentCell);
               break;

            case SelectionManagerMode.Drag:
               InitializeDragSelect(currentCell);
               break;

            case SelectionManagerMode.Selection:
               InitializeMultiSelection(currentCell);
               break;
         }
      }

      /// <summary>
      /// Compares KeyData for exact equality, so only a KeyData of exactly Keys.ControlKey or
      /// exactly Keys.Shift is handled. Any other value, including combinations with extra modifier
      /// bits, returns false.
      /// </summary>
      public bool HandleKeySelection(KeyEventArgs args, Cell currentCell)
      {
         bool handledKeyEvent = false;

         switch (args.KeyData)
         {
            case Keys.ControlKey:
               handledKeyEvent = DoCtrlKeySelection(currentCell);
               break;

            case Keys.Shift:
               handledKeyEvent = DoShiftKeySelection(currentCell);
               break;
         }
         return handledKeyEvent;
      }

      /// <summary>
      /// Reports whether the Initialize method for that mode has run and has not been reset since.
      /// None always answers false.
      /// </summary>
      public bool SelectionManagerModePrepared(SelectionManagerMode mode)
      {
         bool processModePrepared = false;

         switch (mode)
         {
            case SelectionManagerMode.AutoFillout:
               processModePrepared = AutoFillOutPrepared;
               break;

            case SelectionManagerMode.Drag:
               processModePrepared = DragPrepared;
               break;

            case SelectionManagerMode.Selection:
               processModePrepared = MultiSelectionPrepared;
               break;

            case SelectionManagerMode.None:
               processModePrepared = false;
               break;
         }
         return processModePrepared;
      }

      /// <summary>
      /// With resetOnly set, the preparations of the mode are dropped. Otherwise the operation is
      /// completed and its result is stored in define through SetAfterFinish; define is passed by
      /// ref so the finish methods can fill it. A drag that ends because the pointer left the grid
      /// only removes the scroll strip and keeps its corners. For Mode None, only a reset does
      /// anything: it ends the whole process and keeps the selection.
      /// </summary>
      public void SelectionManagerModeFinish(ref SelectionManagerModeFinishDefine define, bool resetOnly)
      {
         if (define != null)
         {
            switch (define.Mode)
            {
               case SelectionManagerMode.AutoFillout:
                  if (resetOnly)
                  {
                     ResetAutoFillOutPreparations();
                  }
                  else
                  {
                     FinishAutoFillOutOperation(ref define);
                  }
                  break;

               case SelectionManagerMode.Drag:
                  if (resetOnly)
                  {
                     ResetDragPreparations();
                  }
                  else
                  {
                     if (define.DragModeOnLeave)
                     {
                        RemoveAutoScrollArea();
                     }
                     else
                     {
                        FinishDragOperation(ref define);
                     }
                  }
                  break;

               case SelectionManagerMode.Selection:
                  if (resetOnly)
                  {
                     ResetMultiSelectionPreparations();
                  }
                  else
                  {
                     FinishMultiSelection(ref define);
                  }
                  break;

               default:
                  if (resetOnly)
                  {
                     FinishSelectionProcess(false);
                  }
                  break;
            }
         }
      }

      /// <summary>
      /// Mouse-move dispatcher. Mode None does nothing.
      /// </summary>
      public void SelectionManagerModeProcess(SelectionManagerMode mode, Cell currentCell, MouseEventArgs e)
      {
         switch (mode)
         {
            case SelectionManagerMode.AutoFillout:
               ProcessAutoFillOut(currentCell, e);
               break;

            case SelectionManagerMode.Drag:
               ProcessDrag(currentCell, e);
               break;

            case SelectionManagerMode.Selection:
               ProcessSelection(currentCell, e);
               break;
         }
      }

      #endregion // ISelectionManager Members
      #region AutoScroll Members

      /// <summary>
      /// True if any direction bit present in the argument can still scroll. Vertical limits come
      /// from the master grid's scroll manager, because synchronised grids scroll vertically
      /// together, and horizontal limits from this grid's own manager. For example, TopLeft with
      /// the vertical value at 0 and the horizontal value at 5 gives true through the Left bit.
      /// </summary>
      protected internal bool CanScroll(MovingDirections direction)
      {
         bool result = false;

         if ((direction & MovingDirections.Top) != 0 &&
             grid.MasterGrid.scrollManager.VerticalScrollbarValue > 0)
         {
            result = true;
         }
         if ((direction & MovingDirections.Bottom) != 0 &&
             grid.MasterGrid.scrollManager.VerticalScrollbarValue < grid.MasterGrid.scrollManager.VerticalScrollbarMaxValue)
         {
            result = true;
         }
         if ((direction & MovingDirections.Left) != 0 &&
             grid.scrollManager.HorizontalScrollbarValue > 0)
         {
            result = true;
         }
         if ((direction & MovingDirections.Right) != 0 &&
             grid.scrollManager.HorizontalScrollbarValue < grid.scrollManager.HorizontalScrollbarMaxValue)
         {
            result = true;
         }
         return result;
      }

      /// <summary>
      /// Delegates painting of the auto-scroll strips to the auto-scroll manager.
      /// </summary>
      protected void AutoScrollAreaPaint(Graphics g, Image refreshImage, Rectangle clipRectangle)
      {
         autoScrollingManager.Refresh(g, refreshImage, clipRectangle);
      }

      /// <summary>
      /// Callers treat true as auto-scrolling being active and continue with no current cell, which
      /// sends them down the timer path.
      /// </summary>
      protected bool InitializeAutoScroll(MouseEventArgs e)
      {
         return autoScrollingManager.InitAutoScroll(e);
      }

      /// <summary>
      /// Fill-out variant of InitializeAutoScroll. ProcessAutoFillOut also checks that the pointer
      /// is inside ScrollArea before it takes the timer path.
      /// </summary>
      protected bool InitializeAutoScrollForAutoFillOut(MouseEventArgs e)
      {
         return autoScrollingManager.InitializeAutoScrollForAutoFillOut(e);
      }

      /// <summary>
      /// Handler for LocationChanged and SizeChanged.
      /// </summary>
      protected void OnClientRectChanged(object sender, EventArgs e)
      {
         autoScrollingManager.InitializeAutoScrollArea();
      }

      /// <summary>
      /// Second overload, needed because ControlAdded and ControlRemoved use ControlEventHandler.
      /// </summary>
      protected void OnClientRectChanged(object sender, ControlEventArgs e)
      {
         autoScrollingManager.InitializeAutoScrollArea();
      }

      #endregion // AutoScroll Members
      #region SelectionProcess Members

      /// <summary>
      /// Cell modes finish only this grid. Row modes finish every synchronised grid and the master
      /// grid, because a row operation draws on all of them. SelectionMode.None does nothing.
      /// </summary>
      private void FinishSelectionProcess(bool clearSelection)
      {
         switch (grid.SelectionMode)
         {
            case SelectionMode.MultipleCell:
            case SelectionMode.SingleCell:
               DoFinishSelectionProcess(clearSelection);
               break;

            case SelectionMode.MultipleRow:
            case SelectionMode.SingleRow:
               DoFinishSelectionProcessForAllVertSyncGrids(clearSelection);
               break;
         }
      }

      /// <summary>
      /// Resets, in order, all the state that NotInSelectionProcess checks, restores the default
      /// cursor, optionally clears the selection, and repaints the grid.
      /// </summary>
      private void DoFinishSelectionProcess(bool clearSelection)
      {
         RemoveAutoScrollArea();
         grid.Cursor = Cursors.Default;
         SetToNormalSelectionType();
         ClearFirstAndLastSelectedCells();
         maskSize = Size.Empty;
         DisableSelectionTimer();
         previousSelectedCellArea = null;
         Mode = SelectionManagerMode.None;

         if (clearSelection)
         {
            // Runs after Mode is already None, so the manager counts as idle while the grid clears
            // its selection.
            grid.ClearSelection();
         }
         grid.Invalidate();
      }

      #endregion
      #region Drag/AutoFillOut Members

      #region Variables

      /// <summary>
      /// Set by InitializeDragOperation and cleared by ResetDragPreparations.
      /// </summary>
      protected bool DragPrepared
      {
         get
         {
            return dragOperationPrepared;
         }
      }
      private bool dragOperationPrepared = false;

      /// <summary>
      /// Set by InitializeAutoFilloutOperation and cleared by ResetAutoFillOutPreparations.
      /// </summary>
      protected bool AutoFillOutPrepared
      {
         get
         {
            return autoFillOutOperationPrepared;
         }
      }
      private bool autoFillOutOperationPrepared = false;

      /// <summary>
      /// Flips on every TriggerDoubleDirections call and picks which half of a diagonal is used on
      /// that tick.
      /// </summary>
      private bool triggerDirection = false;

      #endregion // Variables

      #region Methods

      /// <summary>
      /// Row modes reset the drag preparations on every synchronised grid and on the master grid.
      /// Cell modes reset only this grid.
      /// </summary>
      protected void FinishDragOperation(ref SelectionManagerModeFinishDefine define)
      {
         if (define != null)
         {
            if (grid.SelectionMode == SelectionMode.MultipleRow ||
                grid.SelectionMode == SelectionMode.SingleRow)
            {
               foreach (Grid childGrid in grid.MasterGrid.vertSyncGrids)
               {
                  GetSelectionManager(childGrid).DoFinishDragOperation();
               }
               GetSelectionManager(grid.MasterGrid).DoFinishDragOperation();
            }
            else
            {
               DoFinishDragOperation();
            }
         }
      }

      private void DoFinishDragOperation()
      {
         ResetDragPreparations();
      }

      /// <summary>
      /// Finishes this grid first, then every other synchronised grid, then the master grid. The
      /// master is called without an identity check, so when this grid is the master it runs the
      /// reset twice.
      /// </summary>
      private void DoFinishSelectionProcessForAllVertSyncGrids(bool clearSelection)
      {
         DoFinishSelectionProcess(clearSelection);
         foreach (Grid childGrid in grid.MasterGrid.vertSyncGrids)
         {
            if (childGrid != grid)
            {
               GetSelectionManager(childGrid).DoFinishSelectionProcess(clearSelection);
            }
         }
         GetSelectionManager(grid.MasterGrid).DoFinishSelectionProcess(clearSelection);
      }

      /// <summary>
      /// The timer is stopped before the step runs, so a slow step cannot queue further ticks. It
      /// is restarted only when the step reports success, so the timer stops by itself once the
      /// selection can no longer move.
      /// </summary>
      private void TimerEventProcessor(Object sender, EventArgs args)
      {
         DisableSelectionTimer();

         if (DoTimerSelect())
         {
            EnableSelectionTimer();
         }
      }

      /// <summary>
      /// Guarded by doTimerSelectAllowed, so a nested tick returns false at once. The direction of
      /// the scroll strip is split into one axis, a cell in a locked column is replaced where
      /// needed, and one step is dispatched according to Mode. Fill-out also requires the pointer's
      /// current position to allow filling. False stops the timer.
      /// </summary>
      private bool DoTimerSelect()
      {
         bool result = false;

         if (doTimerSelectAllowed)
         {
            doTimerSelectAllowed = false;

            try
            {
               if (currentSelection != null)
               {
                  MovingDirections selectDirection = autoScrollingManager.ScrollAreaDirection;
                  selectDirection = TriggerDoubleDirections(selectDirection);
                  if (selectDirection != MovingDirections.None)
                  {
                     // Local copy, because CheckForLockColumnBySelect may replace it through ref.
                     // The field currentSelectedCellArea stays unchanged.
                     AreaDescription fromCellArea = currentSelectedCellArea;
                     // When a locked-column cell was replaced, doSelection is false, so this step
                     // only scrolls and does not extend the selection.
                     bool doSelection = !CheckForLockColumnBySelect(selectDirection, ref fromCellArea);

                     switch (Mode)
                     {
                        case SelectionManagerMode.Selection:
                           result = DoAutoScrollMultiSelection(fromCellArea, selectDirection, doSelection);
                           break;

                        case SelectionManagerMode.Drag:
                           result = DoAutoScrollDragSelection(fromCellArea, selectDirection, doSelection);
                           break;

                        case SelectionManagerMode.AutoFillout:
                           // Reads the live pointer position, because the tick has no mouse event
                           // of its own.
                           Point mousePosition = grid.PointToClient(Control.MousePosition);
                           if (CanAutoFillOut(mousePosition))
                           {
                              result = DoAutoScrollAutoFillOutSelection(fromCellArea, selectDirection, doSelection);
                           }
                           break;
                     }
                  }
               }
            }
            finally
            {
               doTimerSelectAllowed = true;
            }
         }
         return result;
      }

      /// <summary>
      /// The flag flips before the switch on every call, so diagonals alternate between their two
      /// components. For example, BottomRight on consecutive calls gives Bottom, Right, Bottom, and
      /// so on, starting from whichever phase the flag is in. Single directions pass through
      /// unchanged but still flip the phase.
      /// </summary>
      private MovingDirections TriggerDoubleDirections(MovingDirections direction)
      {
         MovingDirections finalDirection = direction;

         triggerDirection = !triggerDirection;

         switch (direction)
         {
            case MovingDirections.BottomLeft:
               if (triggerDirection)
               {
                  finalDirection = MovingDirections.Bottom;
               }
               else
               {
                  finalDirection = MovingDirections.Left;
               }
               break;

            case MovingDirections.BottomRight:
               if (triggerDirection)
               {
                  finalDirection = MovingDirections.Bottom;
               }
               else
               {
                  finalDirection = MovingDirections.Right;
               }
               break;

            case MovingDirections.TopLeft:
               if (triggerDirection)
               {
                  finalDirection = MovingDirections.Top;
               }
               else
               {
                  finalDirection = MovingDirections.Left;
               }
               break;

            case MovingDirections.TopRight:
               if (triggerDirection)
               {
                  finalDirection = MovingDirections.Top;
               }
               else
               {
                  finalDirection = MovingDirections.Right;
               }
               break;
         }
         return finalDirection;
      }

      #region AutoScroll Selection Members

      /// <summary>
      /// Sets paintGrid on the master grid and every synchronised grid, so grid painting can be
      /// switched off for a whole step and on again afterwards.
      /// </summary>
      private void SetGridPaintRestriction(bool paint)
      {
         foreach (Grid syncGrid in grid.MasterGrid.vertSyncGrids)
         {
            syncGrid.paintGrid = paint;
         }
         grid.MasterGrid.paintGrid = paint;
      }

      /// <summary>
      /// If the area's first row is listed in the grid data's CategoryList,
      /// AutoSelectionWithCategoryRow decides the cell. Otherwise the cell is in the area's first
      /// column in the new row.
      /// </summary>
      private Cell GetCellInRowForAutoScroll(AreaDescription fromCellArea, object rowIdent)
      {
         if (grid.GridData.CategoryList != null &&
             grid.GridData.CategoryList.Contains(fromCellArea.RowIdentifiers[0]))
         {
            return AutoSelectionWithCategoryRow(rowIdent);
         }
         return grid.Cells[fromCellArea.ColumnIdentifiers[0], rowIdent];
      }

      /// <summary>
      /// Asks the grid to move one column or row from the area. A null identifier means no further
      /// column or row exists, and then the method returns null. Horizontal moves receive
      /// !doSelection.
      /// </summary>
      private Cell MoveToNextCell(AreaDescription fromCellArea, MovingDirections direction, bool doSelection)
      {
         Cell nextCell = null;

         switch (direction)
         {
            case MovingDirections.Left:
               string leftColumnIdent = grid.MoveLeft(fromCellArea, !doSelection);
               if (leftColumnIdent != null)
               {
                  nextCell = grid.Cells[leftColumnIdent, fromCellArea.RowIdentifiers[0]];
               }
               break;

            case MovingDirections.Right:
               string rightColumnIdent = grid.MoveRight(fromCellArea, !doSelection);
               if (rightColumnIdent != null)
               {
                  nextCell = grid.Cells[rightColumnIdent, fromCellArea.RowIdentifiers[0]];
               }
               break;

            case MovingDirections.Top:
               // Vertical moves go through GetCellInRowForAutoScroll, so category rows are
               // handled.
               object upperRowIdent = grid.MoveUp(fromCellArea);
               if (upperRowIdent != null)
               {
                  nextCell = GetCellInRowForAutoScroll(fromCellArea, upperRowIdent);
               }
               break;

            case MovingDirections.Bottom:
               object lowerRowIdent = grid.MoveDown(fromCellArea);
               if (lowerRowIdent != null)
               {
                  nextCell = GetCellInRowForAutoScroll(fromCellArea, lowerRowIdent);
               }
               break;
         }
         return nextCell;
      }

      /// <summary>
      /// Vertical steps redraw all grids vertically and horizontal steps redraw them horizontally.
      /// Diagonals never reach this method, because they were split beforehand.
      /// </summary>
      private void RedrawGridsAfterAutoScroll(MovingDirections direction)
      {
         if (direction == MovingDirections.Bottom || direction == MovingDirections.Top)
         {
            grid.MasterGrid.RedrawGridsVertical(true);
         }
         if (direction == MovingDirections.Left || direction == MovingDirections.Right)
         {
            grid.MasterGrid.RedrawGridsHorizontal(true);
         }
      }

      /// <summary>
      /// Invalidate followed by Update paints at once, clearing the last mask before the strip is
      /// removed. RemoveAutoScrollArea also stops the timer.
      /// </summary>
      private void StopAutoScroll()
      {
         grid.Invalidate();
         grid.Update();
         RemoveAutoScrollArea();
      }

      /// <summary>
      /// One timer step of a multi-selection. Finding a next cell keeps the timer running even when
      /// doSelection is false, in which case the step only scrolls. A failed extension or a missing
      /// cell stops auto-scrolling. Painting is suspended while the move happens and restored
      /// before the redraw.
      /// </summary>
      private bool DoAutoScrollMultiSelection(AreaDescription fromCellArea, MovingDirections direction, bool doSelection)
      {
         bool result = false;

         if (fromCellArea != null)
         {
            SetGridPaintRestriction(false);
            Cell nextCell = MoveToNextCell(fromCellArea, direction, doSelection);

            if (nextCell != null)
            {
               result = true;
               if (doSelection)
               {
                  result = ProcessOnMouseMoveMultipleSelection(nextCell);
               }
            }
            SetGridPaintRestriction(true);

            if (result)
            {
               RedrawGridsAfterAutoScroll(direction);
            }
            else
            {
               StopAutoScroll();
            }
         }
         return result;
      }

      /// <summary>
      /// One timer step of a drag. Before moving, CanDragLeftRight or CanDragBottomTop checks that
      /// the whole block would still have cells after a shift of one. For example, from column
      /// index 4 moving Left, CanDragLeftRight(3) is asked. If the block cannot move, no cell is
      /// looked up and auto-scrolling stops.
      /// </summary>
      private bool DoAutoScrollDragSelection(AreaDescription fromCellArea, MovingDirections direction, bool doSelection)
      {
         bool result = false;

         if (fromCellArea != null)
         {
            SetGridPaintRestriction(false);
            bool canMove = false;

            if (direction == MovingDirections.Left || direction == MovingDirections.Right)
            {
               canMove = CanDragLeftRight(grid.columns.IndexOf(fromCellArea.ColumnIdentifiers[0]) +
                                          (direction == MovingDirections.Left ? -1 : 1));
            }
            else if (direction == MovingDirections.Top || direction == MovingDirections.Bottom)
            {
               canMove = CanDragBottomTop(grid.Rows.IndexOf(fromCellArea.RowIdentifiers[0]) +
                                          (direction == MovingDirections.Top ? -1 : 1));
            }
            Cell nextCell = canMove ? MoveToNextCell(fromCellArea, direction, doSelection) : null;

            if (nextCell != null)
            {
               result = true;
               if (doSelection)
               {
                  result = DoMouseDragSelect(nextCell, direction);
               }
            }
            SetGridPaintRestriction(true);

            if (result)
            {
               RedrawGridsAfterAutoScroll(direction);
            }
            else
            {
               StopAutoScroll();
            }
         }
         return result;
      }

      /// <summary>
      /// One timer step of auto-fill-out. When the step cannot move past the real rows, it can
      /// continue virtually below the last row until MaxNumberOfAutoFillOutInsertedRows is reached,
      /// and keeps the timer running by repainting the shifted image. For example, with a limit of
      /// 10 and 3 rows counted so far, DoVirtualAutoFillOutTimerSelect shifts one more row.
      /// </summary>
      private bool DoAutoScrollAutoFillOutSelection(AreaDescription fromCellArea, MovingDirections direction, bool doSelection)
      {
         bool result = false;
         Cell nextCell = null;

         if (!InVirtualScroll && fromCellArea != null)
         {
            if (!CanAutoFillOut(fromCellArea))
            {
               // A cell outside all selected rows and columns keeps the timer alive without
               // moving, so filling resumes as soon as the pointer is back in line.
               return true;
            }
            SetGridPaintRestriction(false);
            nextCell = MoveToNextCell(fromCellArea, direction, doSelection);

            if (nextCell != null)
            {
               result = true;
               if (doSelection)
               {
                  result = DoNormallyAutoFillOut(nextCell);
               }
            }
            SetGridPaintRestriction(true);

            if (result)
            {
               RedrawGridsAfterAutoScroll(direction);
            }
         }

         // Reached when no real cell was found, either because the last row was passed or because
         // a virtual shift is already active.
         if (!result && nextCell == null)
         {
            // Top only continues virtually while a shift is active, because that means moving back
            // up through the virtual rows.
            if (direction == MovingDirections.Bottom ||
                (direction == MovingDirections.Top && InVirtualScroll))
            {
               if (grid.MaxNumberOfAutoFillOutInsertedRows > 0)
               {
                  if (grid.MaxNumberOfAutoFillOutInsertedRows > GetNumberOfRowsToBeInsertedForAutoFillOut)
                  {
                     // Returns false when the pointer is outside the mask's horizontal span or no
                     // shift was possible. The code below then just repaints.
                     result = DoVirtualAutoFillOutTimerSelect();
                  }
                  if (!result)
                  {
                     // Keeps the timer running at the limit or outside the mask by repainting with
                     // the current shift.
                     DrawGridVirtualImage(direction, virtualRowsHeight);
                     result = true;
                  }
               }
            }
         }

         if (!result)
         {
            StopAutoScroll();
         }
         return result;
      }

      private Cell AutoSelectionWithCategoryRow(object rowIdent)
      {
         return null;
      }

      /// <summary>
      /// Extends a live multi-selection to a cell that was hit-tested at the grid edge. A null cell
      /// gives false.
      /// </summary>
      private bool DoLiveTimeMultiSelection(Cell currentCell)
      {
         return currentCell != null && ProcessOnMouseMoveMultipleSelection(currentCell);
      }

      /// <summary>
      /// Requires a real direction, because the drag shift depends on it.
      /// </summary>
      private bool DoLiveTimeDragSelection(Cell currentCell, MovingDirections selectDirection)
      {
         return selectDirection != MovingDirections.None && DoMouseDragSelect(currentCell, selectDirection);
      }

      /// <summary>
      /// When moving left while the grid can still scroll, a starting cell in a locked column is
      /// replaced by the first unlocked column, taken at index LockedColumnsCount. For example,
      /// with 2 locked columns and the cell in column 1, columns[2] is used. True tells the caller
      /// that the cell was replaced.
      /// </summary>
      private bool CheckForLockColumnBySelect(MovingDirections movingDirection, ref AreaDescription cellArea)
      {
         bool result = false;

         if (movingDirection == MovingDirections.Left && CanScroll(movingDirection))
         {
            Column firstUnlockedColumn = grid.columns[grid.columnCache.LockedColumnsCount];
            Column cellColumn = grid.columns[cellArea.ColumnIdentifiers[0]];

            if (firstUnlockedColumn != null && cellColumn != null && cellColumn.Lock)
            {
               cellArea = new AreaDescription(new string[] { firstUnlockedColumn.Identifier }, cellArea.RowIdentifiers);
               result = true;
            }
         }
         return result;
      }

      #endregion AutoScroll Selection Members

      #region Virtual Members

      /// <summary>
      /// True once the auto-fill image has been shifted upward by at least one row, that is, once
      /// virtualRowsHeight is positive.
      /// </summary>
      protected internal bool InVirtualScroll
      {
         get
         {
            if (virtualRowsHeight > 0)
            {
               return true;
            }
            return false;
         }
      }

      /// <summary>
      /// Virtual scrolling requires auto-fill-out mode, a positive insertion limit and two stored
      /// corners.
      /// </summary>
      protected internal bool CanVirtualScroll
      {
         get
         {
            if (Mode == SelectionManagerMode.AutoFillout &&
                grid.MaxNumberOfAutoFillOutInsertedRows > 0 &&
                firstAndLastSelectedCells != null && firstAndLastSelectedCells.Count == 2)
            {
               return true;
            }
            return false;
         }
      }

      /// <summary>
      /// Increases virtualScrollValue by the given number of rows.
      /// </summary>
      private void IncrementRowCounterForAutoFillOut(int rowCount)
      {
         virtualScrollValue += rowCount;
      }

      /// <summary>
      /// Decreases virtualScrollValue by the given number of rows.
      /// </summary>
      private void DecrementRowCounterForAutoFillOut(int rowCount)
      {
         virtualScrollValue -= rowCount;
      }

      /// <summary>
      /// Number of rows the virtual image is currently shifted by. It also serves as an index into
      /// grid.Rows for the next row to shift. Reset to 0 by ResetFlagsForVirtualAutoFillOutScroll.
      /// </summary>
      protected int virtualScrollValue = 0;
      /// <summary>
      /// Total pixel height of the shift, the sum of the heights of the shifted rows. For example,
      /// three rows of 20 pixels give 60.
      /// </summary>
      private int virtualRowsHeight = 0;

      #endregion Virtual Members

      #region AutoFillOut Members

      /// <summary>
      /// The area and the insertion count are read and handed to define first, because the resets
      /// that follow clear the corners and counters these reads depend on. inOrder false keeps the
      /// direction of the fill in the area.
      /// </summary>
      protected void FinishAutoFillOutOperation(ref SelectionManagerModeFinishDefine define)
      {
         AreaDescription selectedArea = GetSelectedAreaFromFirstAndLastSelectedCellsArray(false);
         int insertedRowsCount = GetNumberOfRowsToBeInsertedForAutoFillOut;
         define.SetAfterFinish(selectedArea, insertedRowsCount);
         ResetFlagsForVirtualAutoFillOutScroll();
         ResetAutoFillOutPreparations();
         InvalidateAllVertSyncGrids();
      }

      #endregion AutoFillOut Members

      /// <summary>
      /// Drops the prepared flag and the corners. The selection itself is not changed.
      /// </summary>
      protected void ResetMultiSelectionPreparations()
      {
         multiSelectionPrepared = false;
         ClearFirstAndLastSelectedCells();
      }

      /// <summary>
      /// Drops the prepared flag and the corners. The selection itself is not changed.
      /// </summary>
      protected void ResetDragPreparations()
      {
         dragOperationPrepared = false;
         ClearFirstAndLastSelectedCells();
      }

      /// <summary>
      /// Drops the prepared flag and the corners. The selection itself is not changed.
      /// </summary>
      protected void ResetAutoFillOutPreparations()
      {
         autoFillOutOperationPrepared = false;
         ClearFirstAndLastSelectedCells();
      }

      /// <summary>
      /// Repaints this grid and every synchronised grid after a fill-out, so the virtual image and
      /// mask disappear everywhere.
      /// </summary>
      private void InvalidateAllVertSyncGrids()
      {
         grid.Invalidate();
         foreach (Grid childGrid in grid.MasterGrid.vertSyncGrids)
         {
            childGrid.Invalidate();
         }
      }

      /// <summary>
      /// After this call InVirtualScroll is false and the stored insertion count is 0.
      /// </summary>
      private void ResetFlagsForVirtualAutoFillOutScroll()
      {
         virtualScrollValue = 0;
         virtualRowsHeight = 0;
         numberOfRowsToBeInsertedForAutoFillOut = 0;
      }

      /// <summary>
      /// Base image for mask drawing: the shifted image once one has been built, otherwise the
      /// normal grid image.
      /// </summary>
      protected Image VirtualGridImageForRefresh
      {
         get
         {
            if (virtualGridImageForRefresh != null)
            {
               return virtualGridImageForRefresh;
            }
            return grid.gridImage;
         }
      }

      private Image virtualGridImageForRefresh;

      /// <summary>
      /// One virtual step, taken only while the pointer's X lies strictly inside the mask's
      /// horizontal span. Bottom adds the height of row virtualScrollValue to the shift and redraws
      /// every synchronised grid; past the last row the shift height no longer grows, but the
      /// counter does. Top removes the height of the row above the shift again. For example, with
      /// 20-pixel rows, the value goes from 0 to 1 and the height from 0 to 20. When the counter is
      /// back at 0, the virtual state is reset.
      /// </summary>
      private bool DoVirtualAutoFillOutTimerSelect()
      {
         bool result = false;
         Point currentMousePosition = grid.PointToClient(Control.MousePosition);

         if (CanVirtualScroll && maskLocation.X < currentMousePosition.X && maskLocation.X + maskSize.Width > currentMousePosition.X)
         {
            if (autoScrollingManager.ScrollAreaDirection == MovingDirections.Bottom)
            {
               if (virtualScrollValue < grid.Rows.Count)
               {
                  Row rowForScroll = grid.Rows[virtualScrollValue];
                  virtualRowsHeight += rowForScroll.Height;
                  DrawGridVirtualImageForAllVertSyncGrids(MovingDirections.Bottom, virtualRowsHeight);
               }
               else
               {
                  DrawGridVirtualImage(MovingDirections.Bottom, virtualRowsHeight);
               }
               CorrectVirtualInsertedRowsCounter(MovingDirections.Bottom, 1);
               result = true;
            }
            else if (autoScrollingManager.ScrollAreaDirection == MovingDirections.Top)
            {
               if (virtualScrollValue > 0)
               {
                  // Once the counter has gone beyond the real row count, only rows without height
                  // are being undone, so the shift height is left as it is.
                  if (grid.Rows.Count < virtualScrollValue)
                  {
                     DrawGridVirtualImage(MovingDirections.Top, virtualRowsHeight);
                  }
                  else
                  {
                     Row rowForScroll = grid.Rows[virtualScrollValue - 1];
                     virtualRowsHeight -= rowForScroll.Height;
                     DrawGridVirtualImageForAllVertSyncGrids(MovingDirections.Top, virtualRowsHeight);
                  }
                  CorrectVirtualInsertedRowsCounter(MovingDirections.Top, 1);
                  result = true;
               }
               // Back at the top of the virtual area, so virtual scrolling ends.
               if (virtualScrollValue == 0)
               {
                  ResetFlagsForVirtualAutoFillOutScroll();
               }
            }
         }
         return result;
      }

      #endregion DragAutoFillOut Members

      #region AutoFillOut Members

      /// <summary>
      /// Top hit-tests the cell at the top edge of the scroll strip and draws the shifted corners
      /// from it. Bottom draws at the pointer and always reports success. Any other direction
      /// reports success only when a direction could be worked out at the pointer.
      /// </summary>
      private bool DrawDragFieldForAutoFillOut(Graphics g, 
         MovingDirections direction, Point mouseLoc)
      {
         bool result = false;

         if (direction == MovingDirections.Top)
         {
            Cell firstCell = grid.HitTest(new Point(mouseLoc.X, autoScrollingManager.ScrollArea.Top));
            AreaDescription firstCellArea = null;
            AreaDescription lastCellArea = null;
            SetFirstAndLastShiftCellArea(direction, firstCell, ref firstCellArea, ref lastCellArea);

            SetTopBottomAutoDragBorderVisible();
            DrawSelectionArea(g, VirtualGridImageForRefresh, firstCellArea, lastCellArea, false);
            result = true;
         }
         else if (direction == MovingDirections.Bottom)
         {
            DrawDragFieldForAutoFillOutOnMouseLoc(g, direction, mouseLoc);
            result = true;
         }
         else
         {
            if (DrawDragFieldForAutoFillOutOnMouseLoc(g, direction, mouseLoc) != MovingDirections.None)
            {
               result = true;
            }
         }
         return result;
      }

      /// <summary>
      /// Top is tested before Bottom, so a value carrying both bits counts as Top.
      /// </summary>
      private void CorrectVirtualInsertedRowsCounter(MovingDirections movedDirection, int rowCount)
      {
         if ((movedDirection & MovingDirections.Top) > 0)
         {
            DecrementRowCounterForAutoFillOut(rowCount);
         }
         else if ((movedDirection & MovingDirections.Bottom) > 0)
         {
            IncrementRowCounterForAutoFillOut(rowCount);
         }
      }

      /// <summary>
      /// Computes corners that match the image shifted up by virtualScrollValue rows. Top first
      /// counts the coming step as one row less and Bottom as one more. Both recompute the fill
      /// area from the current cell and move each corner's row back by that many rows through
      /// ReadNextRow; column identifiers stay as they are. Rows that cannot be found fall back to
      /// the first row in grid.Rows. For example, with a value of 3, Bottom shifts the corner rows
      /// back by 4.
      /// </summary>
      private void SetFirstAndLastShiftCellArea(MovingDirections direction, Cell currentCell,
         ref AreaDescription firstShiftCellArea, ref AreaDescription lastShiftCellArea)
      {
         int numberOfShiftRows = virtualScrollValue;

         if (currentCell == null)
         {
            // Without a hit cell, the cell last entered is used. This assumes
            // currentSelectedCellArea has been set.
            currentCell = grid.Cells[currentSelectedCellArea.ColumnIdentifiers[0],
                                     currentSelectedCellArea.RowIdentifiers[0]];
         }
         object firstCellRowIdent = ((AreaDescription)firstAndLastSelectedCells[0]).RowIdentifiers[0];
         string firstCellColIdent = ((AreaDescription)firstAndLastSelectedCells[0]).ColumnIdentifiers[0];
         object lastCellRowIdent = ((AreaDescription)firstAndLastSelectedCells[1]).RowIdentifiers[0];
         string lastCellColIdent = ((AreaDescription)firstAndLastSelectedCells[1]).ColumnIdentifiers[0];
         object newFirstCellRowIdent = null;
         object newLastCellRowIdent = null;

         if (direction == MovingDirections.Top)
         {
            numberOfShiftRows--;
            SetPreviousSelectedCellArea(currentCell);
            SetFirstAndLastAutoFilloutCellAreas(currentCell, MovingDirections.Top);
            firstCellRowIdent = ((AreaDescription)firstAndLastSelectedCells[0]).RowIdentifiers[0];
            lastCellRowIdent = ((AreaDescription)firstAndLastSelectedCells[1]).RowIdentifiers[0];
            newFirstCellRowIdent = grid.HierarchyManager.ReadNextRow(firstCellRowIdent, -numberOfShiftRows);
            newLastCellRowIdent = grid.HierarchyManager.ReadNextRow(lastCellRowIdent, -numberOfShiftRows);

            if (newFirstCellRowIdent == null ||
                (newFirstCellRowIdent != null && grid.Rows[newFirstCellRowIdent] == null))
            {
               newFirstCellRowIdent = grid.Rows[0].Identifier;
            }
            if (newLastCellRowIdent == null ||
                (newLastCellRowIdent != null && grid.Rows[newLastCellRowIdent] == null))
            {
               newLastCellRowIdent = grid.Rows[0].Identifier;
            }
         }
         else if (direction == MovingDirections.Bottom)
         {
            numberOfShiftRows++;
            SetPreviousSelectedCellArea(currentCell);
            SetFirstAndLastAutoFilloutCellAreas(currentCell, MovingDirections.Bottom);
            firstCellRowIdent = ((AreaDescription)firstAndLastSelectedCells[0]).RowIdentifiers[0];
            lastCellRowIdent = ((AreaDescription)firstAndLastSelectedCells[1]).RowIdentifiers[0];
            newFirstCellRowIdent = grid.HierarchyManager.ReadNextRow(firstCellRowIdent, -numberOfShiftRows);
            newLastCellRowIdent = grid.HierarchyManager.ReadNextRow(lastCellRowIdent, -numberOfShiftRows);

            if (newFirstCellRowIdent == null ||
                (newFirstCellRowIdent != null && grid.Rows[newFirstCellRowIdent] == null))
            {
               newFirstCellRowIdent = grid.Rows[0].Identifier;
            }
            if (newLastCellRowIdent == null ||
                (newLastCellRowIdent != null && grid.Rows[newLastCellRowIdent] == null))
            {
               newLastCellRowIdent = grid.Rows[0].Identifier;
            }
         }
         else if (direction == MovingDirections.None)
         {
            // With None, the stored corners are shifted as they are, and are then recomputed below
            // if a current cell is known.
            newFirstCellRowIdent = grid.HierarchyManager.ReadNextRow(firstCellRowIdent, -numberOfShiftRows);
            newLastCellRowIdent = grid.HierarchyManager.ReadNextRow(lastCellRowIdent, -numberOfShiftRows);

            if (currentCell != null)
            {
               // The pointer sees the shifted image, so the real row under it lies
               // numberOfShiftRows further down. The fill direction is derived from that real
               // cell.
               object newCurrentCellRowIdent = grid.HierarchyManager.ReadNextRow(currentCell.AssociatedRow.Identifier, numberOfShiftRows);

               if (newCurrentCellRowIdent != null)
               {
                  Cell newCurrentCell = grid.Cells[currentCell.AssociatedColumn.Identifier, newCurrentCellRowIdent];

                  if (newCurrentCell != null)
                  {
                     MovingDirections newdDirection = GetAutoFillOutDirection(newCurrentCell);
                     SetPreviousSelectedCellArea(newCurrentCell);
                     SetFirstAndLastAutoFilloutCellAreas(newCurrentCell, newdDirection);
                     firstCellRowIdent = ((AreaDescription)firstAndLastSelectedCells[0]).RowIdentifiers[0];
                     lastCellRowIdent = ((AreaDescription)firstAndLastSelectedCells[1]).RowIdentifiers[0];
                     newFirstCellRowIdent = grid.HierarchyManager.ReadNextRow(firstCellRowIdent, -numberOfShiftRows);
                     newLastCellRowIdent = grid.HierarchyManager.ReadNextRow(lastCellRowIdent, -numberOfShiftRows);
                  }
               }
            }
            if (newFirstCellRowIdent == null ||
                (newFirstCellRowIdent != null && grid.Rows[newFirstCellRowIdent] == null))
            {
               newFirstCellRowIdent = grid.Rows[0].Identifier;
            }
            if (newLastCellRowIdent == null ||
                (newLastCellRowIdent != null && grid.Rows[newLastCellRowIdent] == null))
            {
               newLastCellRowIdent = grid.Rows[0].Identifier;
            }
         }
         // Columns keep the original corner columns. Only the rows are shifted.
         firstShiftCellArea = new AreaDescription(new string[] { firstCellColIdent }, new Object[] { newFirstCellRowIdent });
         lastShiftCellArea = new AreaDescription(new string[] { lastCellColIdent }, new Object[] { newLastCellRowIdent });
      }

      /// <summary>
      /// Draws the fill-out frame at the pointer and returns the direction it moved. The shifted
      /// corners are clamped to displayed cells. When the pointer is below the rectangle, the frame
      /// is stretched to the bottom of the row under it. For example, with the rectangle at Y 40,
      /// height 59, and a row bottom of 160, the height becomes 120. With direction None, Top or
      /// Bottom is inferred by comparing the new height with the previous mask height.
      /// </summary>
      private MovingDirections DrawDragFieldForAutoFillOutOnMouseLoc(Graphics g,
         MovingDirections direction, Point mouseLoc)
      {
         MovingDirections returnDirection = MovingDirections.None;

         if (grid.ClientRectangle.Contains(mouseLoc))
         {
            Cell firstCell = grid.HitTest(mouseLoc);
            AreaDescription firstShiftCellArea = null;
            AreaDescription lastShiftCellArea = null;
            SetFirstAndLastShiftCellArea(direction, firstCell, ref firstShiftCellArea, ref lastShiftCellArea);

            AreaDescription firstValidCellArea = GetValidCellAreaForSelection(firstShiftCellArea, lastShiftCellArea);
            AreaDescription lastValidCellArea = GetValidCellAreaForSelection(lastShiftCellArea, firstShiftCellArea);
            Cell firstShiftCell = grid.Cells[firstValidCellArea.ColumnIdentifiers[0],
                                             firstValidCellArea.RowIdentifiers[0]];
            Cell lastShiftCell = grid.Cells[lastValidCellArea.ColumnIdentifiers[0],
                                             lastValidCellArea.RowIdentifiers[0]];

            if (firstShiftCell != null && lastShiftCell != null)
            {
               int newWidth = 0;
               int newHeight = 0;
               CalculateSizeNewSelectArea(firstValidCellArea, lastValidCellArea, ref newWidth, ref newHeight);

               if (newWidth > 0 && newHeight > 0)
               {
                  // Saved before InitNewSelectRect overwrites maskSize.
                  int oldHeight = maskSize.Height;
                  Rectangle oldSelRect = new Rectangle(maskLocation, maskSize);
                  Rectangle newSelRect = InitNewSelectRect(firstShiftCell, lastShiftCell, newWidth, newHeight);

                  int mouseVerticalLoc = GetVerticalMouseLocInCellArea(mouseLoc);
                  int newVirtualDragHeight = 0;

                  if (mouseVerticalLoc > newSelRect.Y + newSelRect.Height)
                  {
                     newVirtualDragHeight = mouseVerticalLoc - newSelRect.Y;
                  }
                  else
                  {
                     newVirtualDragHeight = newSelRect.Height;
                  }

                  if (direction != MovingDirections.None)
                  {
                     returnDirection = direction;
                  }
                  else
                  {
                     if (oldHeight > newVirtualDragHeight)
                     {
                        returnDirection = MovingDirections.Top;
                     }
                     else if (oldHeight < newVirtualDragHeight)
                     {
                        returnDirection = MovingDirections.Bottom;
                     }
                  }

                  newSelRect.Height = newVirtualDragHeight;
                  // Stored so that the next call compares against this height and the old
                  // rectangle is erased correctly.
                  maskSize = new Size(maskSize.Width, newVirtualDragHeight);

                  SetTopBottomAutoDragBorderVisible();
                  DrawSelectionInGrid(g, VirtualGridImageForRefresh, oldSelRect, newSelRect);
               }
            }
         }
         return returnDirection;
      }

      /// <summary>
      /// Sides of the hatched frame to draw. GetDragRectangle reads it and then sets it back to all
      /// four sides.
      /// </summary>
      private MovingDirections DragVisibleDirections;

      /// <summary>
      /// Bottom is always drawn. Top is drawn only when the first selected row is in grid.rows and
      /// its YOffset is at least the virtual shift, meaning it is still on screen in the shifted
      /// image. Left and right are drawn when the first or last selected column is in grid.columns.
      /// </summary>
      private void SetTopBottomAutoDragBorderVisible()
      {
         if (firstAndLastSelectedCells != null && firstAndLastSelectedCells.Count == 2)
         {
            DragVisibleDirections = MovingDirections.Bottom;

            if (grid.rows.IndexOf(currentSelection.SelectedAreas[0].RowIdentifiers[0]) > -1 &&
                grid.rows[currentSelection.SelectedAreas[0].RowIdentifiers[0]].YOffset >= virtualRowsHeight)
            {
               DragVisibleDirections |= MovingDirections.Top;
            }
            if (grid.columns.IndexOf(currentSelection.SelectedAreas[0].ColumnIdentifiers[0]) > -1)
            {
               DragVisibleDirections |= MovingDirections.Left;
            }
            if (grid.columns.IndexOf(currentSelection.SelectedAreas[0].ColumnIdentifiers[currentSelection.SelectedAreas[0].ColumnIdentifiers.Length - 1]) > -1)
            {
               DragVisibleDirections |= MovingDirections.Right;
            }
         }
      }

      #region AutoFillOut Autoscroll Members

      /// <summary>
      /// When the pointer is in the scroll strip, its Y is pulled to the strip's inner edge, so
      /// holding it there does not inflate the count. The count is recomputed only when virtual
      /// scrolling is possible and filling is allowed at that point; otherwise the value computed
      /// last is returned. Reading this property therefore changes state.
      /// </summary>
      protected internal int NumberOfRowsToBeInsertedForAutoFillOut
      {
         get
         {
            Point mouseLocation = grid.PointToClient(Control.MousePosition);
            if (!autoScrollingManager.ScrollArea.IsEmpty)
            {
               if (autoScrollingManager.ScrollArea.Contains(mouseLocation))
               {
                  if (autoScrollingManager.ScrollAreaDirection == MovingDirections.Top)
                  {
                     mouseLocation = new Point(mouseLocation.X, autoScrollingManager.ScrollArea.Bottom);
                  }
                  else if (autoScrollingManager.ScrollAreaDirection == MovingDirections.Bottom)
                  {
                     mouseLocation = new Point(mouseLocation.X, autoScrollingManager.ScrollArea.Top);
                  }
               }
            }
            if (CanVirtualScroll && CanAutoFillOut(mouseLocation))
            {
               numberOfRowsToBeInsertedForAutoFillOut = SetVirtualNumberOfRowsToBeInserted(mouseLocation);
            }
            return numberOfRowsToBeInsertedForAutoFillOut;
         }
      }

      /// <summary>
      /// Adds one row for the grid's default input row when rows will be inserted or when a corner
      /// lies on the default row. For example, 3 counted rows with a default input row give 4.
      /// </summary>
      protected internal int GetNumberOfRowsToBeInsertedForAutoFillOut
      {
         get
         {
            int numberOfRowsToBeInserted = NumberOfRowsToBeInsertedForAutoFillOut;
            int defaultRow = 0;

            if (grid.DefaultInputRow)
            {
               if (numberOfRowsToBeInserted > 0 || IsDefaultRowInAutoFillOut())
               {
                  defaultRow = 1;
               }
            }
            return numberOfRowsToBeInserted + defaultRow;
         }
      }

      /// <summary>
      /// == on object compares references, so only the DefaultRow sentinel object itself matches.
      /// </summary>
      private bool IsDefaultRowInAutoFillOut()
      {
         foreach (object obj in firstAndLastSelectedCells)
         {
            AreaDescription cell = obj as AreaDescription;
            if (cell.RowIdentifiers[0] == AreaDescription.DefaultRow)
            {
               return true;
            }
         }
         return false;
      }

      /// <summary>
      /// Last insertion count, kept between reads because the property recomputes it only under
      /// some conditions.
      /// </summary>
      private int numberOfRowsToBeInsertedForAutoFillOut = 0;

      /// <summary>
      /// The virtual area starts at the bottom of the last row minus the shift. For example, with
      /// YOutOfRow 200, a shift of 60, the pointer at Y 185 and a RowHeight of 20: 185 - 140 = 45,
      /// 45 / 20 = 2, so 3 rows. Once the shift has passed the real rows, the extra shifted rows
      /// are added as well. A pointer above the start gives 0.
      /// </summary>
      private int SetVirtualNumberOfRowsToBeInserted(Point mouseLocation)
      {
         int newRowCount = 0;

         if (Mode == SelectionManagerMode.AutoFillout)
         {
            int virtualDragFieldYStart = grid.YOutOfRow - virtualRowsHeight;
            int virtualHeight = mouseLocation.Y - virtualDragFieldYStart;

            if (virtualHeight > -1)
            {
               int virtualRowCount = virtualHeight / grid.RowHeight;

               if (virtualScrollValue >= grid.Rows.Count)
               {
                  newRowCount = virtualScrollValue - grid.Rows.Count + virtualRowCount + 1;
               }
               else
               {
                  newRowCount = virtualRowCount + 1;
               }
            }
         }
         return newRowCount;
      }

      #endregion AutoFillOut Autoscroll Members

      /// <summary>
      /// Returns the Y of the bottom edge of the row under the pointer. Below the last row, the
      /// value is snapped to whole RowHeight steps. For example, with a baseline of 140, the
      /// pointer at 185 and a RowHeight of 20: (45 / 20) * 20 + 140 = 180, and then 200 if one more
      /// row still fits in the client. The pointer Y is first clamped to the client height. With no
      /// shift, the baseline is 0.
      /// </summary>
      private int GetVerticalMouseLocInCellArea(Point mouseLoc)
      {
         int orgMouseHeight = mouseLoc.Y;
         int virtualHeight = 0;
         int controlHeight = orgMouseHeight;

         if (controlHeight > grid.ClientRectangle.Height)
         {
            controlHeight = grid.ClientRectangle.Height;
         }
         int yOutOfRow = 0;

         if (virtualRowsHeight > 0)
         {
            yOutOfRow = grid.YOutOfRow - virtualRowsHeight;
         }

         if (controlHeight <= yOutOfRow)
         {
            Cell hitCell = grid.HitTest(mouseLoc);
            virtualHeight = hitCell.AssociatedRow.YOffset + hitCell.AssociatedRow.Height;
         }
         else
         {
            virtualHeight = ((controlHeight - yOutOfRow) / grid.RowHeight) * grid.RowHeight + yOutOfRow;

            if (virtualHeight + grid.RowHeight <= grid.ClientRectangle.Height)
            {
               virtualHeight += grid.RowHeight;
            }
         }
         return virtualHeight;
      }

      /// <summary>
      /// The master grid draws through DrawGridVirtualImage, which also checks the pointer's
      /// column. The synchronised grids draw through DoDrawVirtualGridImage without that check, so
      /// all grids shift by the same height.
      /// </summary>
      private void DrawGridVirtualImageForAllVertSyncGrids(MovingDirections direction, int virtualHeightToScroll)
      {
         ((SelectionManager)(grid.MasterGrid.selectionManager)).DrawGridVirtualImage(direction, virtualHeightToScroll);

         foreach (Grid syncGrid in grid.MasterGrid.vertSyncGrids)
         {
            ((SelectionManager)(syncGrid.selectionManager)).DoDrawVirtualGridImage(direction, virtualHeightToScroll);
         }
      }
      /// <summary>
      /// Reading NumberOfRowsToBeInsertedForAutoFillOut here also recomputes the stored count on
      /// every paint.
      /// </summary>
      private bool VirtualGridOnPaint(Rectangle clipRectangle)
      {
         bool virtualGridOnPaint = false;

         if (Mode == SelectionManagerMode.AutoFillout)
         {
            if (InVirtualScroll ||
                NumberOfRowsToBeInsertedForAutoFillOut > 0)
            {
               PaintVirtualGrid(VirtualGridImageForRefresh, clipRectangle);
               virtualGridOnPaint = true;
            }
         }
         return virtualGridOnPaint;
      }

      /// <summary>
      /// Draws only when the pointer is inside the client, over a column of the selection, and
      /// virtual scrolling is possible.
      /// </summary>
      private void DrawGridVirtualImage(MovingDirections direction, int virtualHeightToScroll)
      {
         Point mouseLoc = grid.PointToClient(Control.MousePosition);

         if (grid.ClientRectangle.Contains(mouseLoc))
         {
            int columnOffset = -1;
            Column currentMouseColumn = grid.columns.FindColumn(mouseLoc.X, ref columnOffset);

            if (currentMouseColumn != null && currentSelection.SelectedAreas.ContainsColumn(currentMouseColumn.Identifier) != null)
            {
               if (CanVirtualScroll)
               {
                  DoDrawVirtualGridImage(direction, virtualHeightToScroll);
               }
            }
         }
      }

      /// <summary>
      /// Replaces the stored shifted image. The grid image is drawn shifted up by the given height,
      /// and the grid's bottom margin is drawn into the strip that opens up from YOutOfRow minus
      /// the height. For example, YOutOfRow 200 and a height of 40 start it at 160. Overlays are
      /// drawn on a clone, so the stored image stays free of the fill frame for later repaints.
      /// </summary>
      private void DoDrawVirtualGridImage(MovingDirections direction, int virtualHeightToScroll)
      {
         if (virtualGridImageForRefresh != null)
         {
            // The previous bitmap is disposed before it is replaced.
            virtualGridImageForRefresh.Dispose();
         }
         virtualGridImageForRefresh = new Bitmap(grid.gridImage.Width, grid.gridImage.Height);
         using (Graphics g = Graphics.FromImage(virtualGridImageForRefresh))
         {
            g.TranslateTransform(0.0F, -virtualHeightToScroll);
            g.DrawImage(grid.gridImage, 0, 0);
            grid.DoDrawMarginGridBottom(virtualGridImageForRefresh, grid.Height - virtualHeightToScroll - (grid.Height - grid.YOutOfRow), grid.Height);

            using (Image clone = virtualGridImageForRefresh.Clone() as Image)
            {
               if (Mode == SelectionManagerMode.AutoFillout)
               {
                  g.ResetTransform();
                  Point mouseLoc = grid.PointToClient(Control.MousePosition);
                  using (Graphics g1 = Graphics.FromImage(clone))
                  {
                     DrawDragFieldForAutoFillOut(g1, direction, mouseLoc);
                     AutoScrollAreaPaint(g1, clone, Rectangle.Empty);
                  }
               }
               // Paints the clone with its overlays straight onto the grid.
               PaintVirtualGrid(clone, grid.ClientRectangle);
            }
         }
      }

      /// <summary>
      /// Draws directly with CreateGraphics, outside the paint cycle. Source and destination
      /// rectangles are the same, so the image lands in place. A null image is ignored.
      /// </summary>
      private void PaintVirtualGrid(Image virtualGridImage, Rectangle clipRect)
      {
         if(virtualGridImage != null)
         {
            using (Graphics virtualGridGraphics = grid.CreateGraphics())
            {
               virtualGridGraphics.DrawImage(virtualGridImage, clipRect, clipRect, GraphicsUnit.Pixel);
            }
         }
      }

      private MovingDirections CheckSelectDirectionTopBottom(Point mouseLocation)
      {
         int autoScrollRectTop = this.AutoScrollRectangle.Y;
         int autoScrollRectBottom = (grid.YOutOfRow < this.AutoScrollSize.Height) ? grid.YOutOfRow : this.AutoScrollSize.Height;
         MovingDirections direction = MovingDirections.None;

         if (mouseLocation.Y > autoScrollRectBottom)
         {
            direction = MovingDirections.Bottom;
         }
         else if (mouseLocation.Y < autoScrollRectTop)
         {
            direction = MovingDirections.Top;
         }
         return direction;
      }

      private MovingDirections CheckSelectDirectionLeftRight(Point mouseLocation)
      {
         int autoScrollRectLeft = this.AutoScrollRectangle.X;
         int autoScrollRectRight = (grid.XOutOfColumn < this.AutoScrollSize.Width) ? grid.XOutOfColumn : this.AutoScrollSize.Width;
         MovingDirections direction = MovingDirections.None;


         if (mouseLocation.X >= autoScrollRectRight)
         {
            direction = MovingDirections.Right;
         }
         else if (mouseLocation.X <= autoScrollRectLeft)
         {
            direction = MovingDirections.Left;
         }
         return direction;
      }

      /// <summary>
      /// Used when the pointer is in the client but beyond the last row or the last column. Below
      /// the last row, the result is Left or Right relative to the current cell's column; to the
      /// right of the last column, it is Top or Bottom relative to its row. For example, below the
      /// last row and left of the current column gives Left. Returns None when both limits are
      /// passed or there is no current cell.
      /// </summary>
      private MovingDirections GetOutOfGridDirection(MouseEventArgs e)
      {
         MovingDirections result = MovingDirections.None;

         if (currentSelectedCellArea != null)
         {
            int rightOutOfColumnGridRight = grid.XOutOfColumn;
            int bottomOutOfRowGridBottom = grid.YOutOfRow;
            bool outTopBottom = false;
            bool outLeftRight = false;

            if (e.Y > bottomOutOfRowGridBottom)
            {
               outTopBottom = true;
            }

            if (e.X > rightOutOfColumnGridRight)
            {
               outLeftRight = true;
            }
            object rowIdent = currentSelectedCellArea.RowIdentifiers[0];
            string columnIdent = currentSelectedCellArea.ColumnIdentifiers[0];
            Cell cell = grid.Cells[columnIdent, rowIdent];

            if (cell != null)
            {
               if (outTopBottom && outLeftRight)
               {
                  return result;
               }
               if (outTopBottom)
               {
                  if (cell.AssociatedColumn.XOffset > e.X)
                  {
                     result = MovingDirections.Left;
                  }
                  else if(cell.AssociatedColumn.XOffset + cell.AssociatedColumn.Width < e.X)
                  {
                     result = MovingDirections.Right;
                  }
               }
               else if (outLeftRight)
               {
                  if (cell.AssociatedRow.YOffset > e.Y)
                  {
                     result = MovingDirections.Top;
                  }
                  else if (cell.AssociatedRow.YOffset + cell.AssociatedRow.Height < e.Y)
                  {
                     result = MovingDirections.Bottom;
                  }
               }
            }
         }
         return result;
      }

      /// <summary>
      /// In the scroll strip, only the timer is started and it does the stepping. Otherwise the
      /// nearest cell on the edge is hit-tested and the selection is extended to it live. For
      /// example, below the last row in column C, the direction is Left or Right and the hit test
      /// at (X, YOutOfRow - 1) finds column C in the last row.
      /// </summary>
      protected void ProcessMultiSelectionOnTimerTick(MouseEventArgs e)
      {
         if (Mode == SelectionManagerMode.Selection)
         {
            MovingDirections autoScrollRectangleDir = autoScrollingManager.ScrollAreaDirection;

            if (autoScrollRectangleDir != MovingDirections.None)
            {
               EnableSelectionTimer();
            }
            else
            {
               MovingDirections selectDirection = GetOutOfGridDirection(e);
               Cell hitCell = null;
               if (selectDirection == MovingDirections.Top ||
                  selectDirection == MovingDirections.Bottom)
               {
                  hitCell = grid.HitTest(new Point(grid.XOutOfColumn - 1, e.Y));
               }
               else if (selectDirection == MovingDirections.Left ||
                   MovingDirections.Right == selectDirection)
               {
                  hitCell = grid.HitTest(new Point(e.X, grid.YOutOfRow - 1));
               }
               if (hitCell != null)
               {
                  DoLiveTimeMultiSelection(hitCell);
               }
            }
         }
      }

      /// <summary>
      /// Fill-out in the scroll strip only starts the timer, and DoTimerSelect does the steps.
      /// </summary>
      protected void ProcessAutoFillOutSelectionWithScrollAreaOnTimerTick()
      {
         EnableSelectionTimer();
      }

      /// <summary>
      /// Same edge handling as the multi-selection version, without the Mode check.
      /// </summary>
      protected void ProcessDragSelectionOnTimerTick(MouseEventArgs e)
      {
         MovingDirections autoScrollRectangleDir = autoScrollingManager.ScrollAreaDirection;

         if (autoScrollRectangleDir != MovingDirections.None)
         {
            EnableSelectionTimer();
         }
         else
         {
            MovingDirections selectDirection = GetOutOfGridDirection(e);
            Cell hitCell = null;

            if (selectDirection == MovingDirections.Top ||
               selectDirection == MovingDirections.Bottom)
            {
               hitCell = grid.HitTest(new Point(grid.XOutOfColumn - 1, e.Y));
            }
            else if (selectDirection == MovingDirections.Left ||
                MovingDirections.Right == selectDirection)
            {
               hitCell = grid.HitTest(new Point(e.X, grid.YOutOfRow - 1));
            }
            if (hitCell != null)
            {
               DoLiveTimeDragSelection(hitCell, selectDirection);
            }
         }
      }

      #endregion AutoFillOut Members

      /// <summary>
      /// Creates a new selection from the specified parameters.
      /// </summary>
      /// <param name="columnIdentArray">Column identifiers of the new area</param>
      /// <param name="rowIdentArray">Row identifiers of the new area</param>
      /// <param name="bringSelectionInView">whether the new selection area should be brought into the view</param>
      private void DoCreateSelection(string[] columnIdentArray,
                                     object[] rowIdentArray,
                                     bool bringSelectionInView)
      {
         // The data layer normalises the requested area. A null result, for example after a
         // swallowed exception, leaves the current selection untouched and raises no event.
         IAreaData areaData = DoRetrieveAreaData(new AreaDescription(columnIdentArray, rowIdentArray));

         if (areaData != null)
         {
            object rowIdent = areaData?.ContainedArea?.RowIdentifiers?.FirstOrDefault();
            string colIdent = areaData?.ContainedArea?.ColumnIdentifiers?.FirstOrDefault();

            // Row selection with Ctrl adds or removes rows without scrolling.
            if (rowIdent != null && colIdent != null && SelectionType != SelectionTypes.SeparateRowSelection)
            {
               if (this.SelectionType != SelectionTypes.MultiRowSelection && bringSelectionInView)
               {
                  BringSelectionInView(rowIdent, colIdent);
               }
            }
            AreaDescription firstArea = null;
            AreaDescription lastArea = null;

            // The corners are captured before ClearSelection runs, so they can be reapplied to the
            // new selection.
            if (firstAndLastSelectedCells != null &&
                firstAndLastSelectedCells.Count > 0)
            {
               firstArea = firstAndLastSelectedCells[0] as AreaDescription;
               lastArea = firstAndLastSelectedCells[1] as AreaDescription;
            }

            // A Ctrl toggle keeps the existing areas. Every other selection replaces them.
            if (SelectionType != SelectionTypes.SeparateRowSelection)
            {
               grid.ClearSelection(false, false);
            }
            currentSelection = FillSelectEventArgs(areaData.ContainedArea.ColumnIdentifiers,
                                                   areaData.ContainedArea.RowIdentifiers);
            // Corners are restored only when the new selection has a single area.
            SetFirstAndLastSelectedCells(currentSelection.SelectedAreas, firstArea, lastArea);
            SetSelectedCellsStyle();

            SelectEventArgs newArgs = null;

            // An area list left empty, for example after the only row was toggled off, sets
            // currentSelection to null and raises an empty event.
            if (currentSelection.SelectedAreas.Count > 0)
            {
               newArgs = GetSelectArgsWithoutDefaultRow();
            }
            else
            {
               currentSelection = null;
               newArgs = new SelectEventArgs();
            }
            grid.OnSelectEvent(newArgs);
         }
      }

      /// <summary>
      /// Only writes when the value changes.
      /// </summary>
      protected void SetSelectionType(SelectionTypes selectionType)
      {
         if (SelectionType != selectionType)
         {
            SelectionType = selectionType;
         }
      }

      /// <summary>
      /// Creates a new selection depending on the selection mode of the grid.
      /// </summary>
      /// <param name="columnIdentArray">Column identifiers of the new area</param>
      /// <param name="rowIdentArray">Row identifiers of the new area</param>
      /// <param name="bringSelectionInView">whether the new selection area should be brought into the view</param>
      protected void CreateSelection(string[] columnIdentArray, object[] rowIdentArray, bool bringSelectionInView)
      {
         // AllColumns is a sentinel compared by reference, and it is replaced by the grid's
         // ordered column list.
         if (columnIdentArray == AreaDescription.AllColumns)
         {
            columnIdentArray = grid.GetAllOrderedColumnIdentifiers();
         }

         if (grid.AllowSelection)
         {
            // MultipleCell uses the identifiers as they are. Row modes select whole rows on all
            // synchronised grids. SingleCell keeps only the first column and the first row. With
            // AllowSelection false or SelectionMode.None, nothing happens.
            switch (grid.SelectionMode)
            {
               case SelectionMode.MultipleCell:
                  DoCreateSelection(columnIdentArray, rowIdentArray, bringSelectionInView);
                  break;

               case SelectionMode.MultipleRow:
               case SelectionMode.SingleRow:
                  CreateSelectionWholeRowAllVertSyncGrids(rowIdentArray, bringSelectionInView);
                  break;

               case SelectionMode.SingleCell:
                  if (rowIdentArray != null && rowIdentArray.Length > 0)
                  {
                     DoCreateSelection(new string[] { columnIdentArray[0] },
                                       new object[] { rowIdentArray[0] }, bringSelectionInView);
                  }
                  break;
            }
         }
      }

      /// <summary>
      /// Every synchronised grid and the master grid select all of their own columns for the same
      /// rows. This grid runs last, so its select event is raised last.
      /// </summary>
      private void CreateSelectionWholeRowAllVertSyncGrids(object[] rowIdentArray, bool bringSelectionInView)
      {
         foreach (Grid childGrid in grid.MasterGrid.vertSyncGrids)
         {
            if (childGrid.selectionManager != this)
            {
               GetSelectionManager(childGrid).DoCreateSelection(childGrid.GetAllOrderedColumnIdentifiers(),
                                                                rowIdentArray, bringSelectionInView);
            }
         }

         if (grid.MasterGrid.selectionManager != this)
         {
            GetSelectionManager(grid.MasterGrid).DoCreateSelection(grid.MasterGrid.GetAllOrderedColumnIdentifiers(),
                                                                   rowIdentArray, bringSelectionInView);
         }
         DoCreateSelection(grid.GetAllOrderedColumnIdentifiers(), rowIdentArray, bringSelectionInView);
      }

      /// <summary>
      /// Asks the grid data for the area. A DefaultRow placeholder at the first or last position is
      /// replaced by null for the query and put back afterwards. A row header grid always uses all
      /// columns. With no data rows, the area falls back to the default row when the grid has one,
      /// and to null otherwise. Exceptions from the data layer give null.
      /// </summary>
      private IAreaData DoRetrieveAreaData(AreaDescription description)
      {
         if (grid is GridRowHeader)
         {
            description.ColumnIdentifiers = grid.GetAllOrderedColumnIdentifiers();
         }
         object[] rowIdentifiers = description.RowIdentifiers;
         string[] columnIdentifiers = description.ColumnIdentifiers;
         int defaultRowIndex = -1;
         object defaultRowIdent = null;

         if (rowIdentifiers.Length > 0)
         {
            // Only the first and last positions are checked for the placeholder.
            if (rowIdentifiers[0] == AreaDescription.DefaultRow)
            {
               defaultRowIndex = 0;
               defaultRowIdent = rowIdentifiers[0];
               rowIdentifiers[0] = null;
            }
            else if (rowIdentifiers[rowIdentifiers.Length - 1] == AreaDescription.DefaultRow)
            {
               defaultRowIndex = rowIdentifiers.Length - 1;
               defaultRowIdent = rowIdentifiers[rowIdentifiers.Length - 1];
               rowIdentifiers[rowIdentifiers.Length - 1] = null;
            }
         }
         IAreaData areaData = null;

         try
         {
            areaData = grid.GridData.RetrieveAreaData(new AreaDescription(columnIdentifiers, rowIdentifiers));
         }
         catch
         {
         }

         // Puts the placeholder back at the same index in the caller's array and, when data was
         // retrieved, in the result.
         if (defaultRowIndex > -1)
         {
            if (areaData != null)
            {
               areaData.ContainedArea.RowIdentifiers[defaultRowIndex] = defaultRowIdent;
            }
            rowIdentifiers[defaultRowIndex] = defaultRowIdent;
         }

         // Handles grids that have no data rows.
         if (grid.GridData.GetRowCount() == 0 && areaData != null)
         {
            if (areaData.ContainedArea.RowIdentifiers.Length > 0)
            {
               if (areaData.ContainedArea.RowIdentifiers[0] == null)
               {
                  if (grid.DefaultInputRow)
                  {
                     // The data layer could not resolve the first row, so the default input row
                     // stands in for it.
                     areaData.ContainedArea.RowIdentifiers[0] = AreaDescription.DefaultRow;
                  }
                  else
                  {
                     areaData = null;
                  }
               }
            }
            else if (grid.DefaultInputRow)
            {
               areaData.ContainedArea.RowIdentifiers = new object[] { AreaDescription.DefaultRow };
            }
            else
            {
               areaData = null;
            }
         }
         return areaData;
      }

      /// <summary>
      /// Returns a copy of the current selection where the default row is kept separately.
      /// </summary>
      protected SelectEventArgs GetSelectArgsWithoutDefaultRow()
      {
         // Areas without the default row are added as the same AreaDescription instances. Areas
         // with it are copied without it, and the default part goes into defaultRowSelection. For
         // example, rows {r1, r2, DefaultRow} with the default at index 2 copy {r1, r2}; with the
         // default at index 0 the copy starts at 1. An area that holds only the default row adds
         // no regular area.
         SelectEventArgs args = new SelectEventArgs();

         if (currentSelection != null && currentSelection.SelectedAreas.Count > 0)
         {
            args.SelectedAreas = new Selection();

            foreach (AreaDescription selectionDesc in currentSelection.SelectedAreas)
            {
               int defaultRowIndex = -1;
               // SelectedRowsHash maps a row identifier to its position in the area. A missing key
               // gives null.
               object defaultRowPosition = selectionDesc.SelectedRowsHash[AreaDescription.DefaultRow];

               if (defaultRowPosition != null)
               {
                  defaultRowIndex = (int)defaultRowPosition;
               }

               if (defaultRowIndex > -1)
               {
                  args.SelectedAreas.defaultRowSelection = new AreaDescription(selectionDesc.ColumnIdentifiers,
                                                                               new object[] { AreaDescription.DefaultRow });

                  if (selectionDesc.RowIdentifiers.Length > 1)
                  {
                     object[] rowIdentifiersWithoutDefault = new object[selectionDesc.RowIdentifiers.Length - 1];
                     int sourceIndex = defaultRowIndex == 0 ? 1 : 0;
                     Array.Copy(selectionDesc.RowIdentifiers, sourceIndex, rowIdentifiersWithoutDefault, 0,
                                rowIdentifiersWithoutDefault.Length);
                     args.SelectedAreas.Add(new AreaDescription(selectionDesc.ColumnIdentifiers,
                                                                     rowIdentifiersWithoutDefault));
                  }
               }
               else
               {
                  args.SelectedAreas.Add(selectionDesc);
               }
            }
         }
         return args;
      }

      /// <summary>
      /// A selection that splits into several areas, or a missing corner, clears the stored corners
      /// instead.
      /// </summary>
      private void SetFirstAndLastSelectedCells(Selection selection, AreaDescription firstCell, AreaDescription lastCell)
      {
         if ((selection.Count == 1) && (firstCell != null) && (lastCell != null))
         {
            currentSelection.SelectedAreas.SetFirstAndLastSelectedCells(firstCell, lastCell);
         }
         else
         {
            selection.ClearFirstAndLastSelectedCells();
         }
      }

      /// <summary>
      /// When a single cell is selected in a cell mode, only that cell's row is restyled and
      /// repainted. Otherwise every row in grid.Rows is restyled and the whole client is
      /// invalidated.
      /// </summary>
      private void SetSelectedCellsStyle()
      {
         Rectangle invalidateRect = new Rectangle(0, 0, 0, 0);

         if (grid.IsSingleCellSelected &&
             (grid.SelectionMode == SelectionMode.SingleCell ||
              grid.SelectionMode == SelectionMode.MultipleCell))
         {
            Cell selectedCell = grid.Cells[currentSelection.SelectedAreas[0].ColumnIdentifiers[0],
                                            currentSelection.SelectedAreas[0].RowIdentifiers[0]];

            if (selectedCell != null && selectedCell.AssociatedRow != null)
            {
               Row associatedRow = selectedCell.AssociatedRow;

               foreach (Cell cell in associatedRow.ContainedCells)
               {
                  this.SetCellStyle(cell);
               }
               invalidateRect.Location = new Point(0, associatedRow.YOffset);
               invalidateRect.Size = new Size(grid.Width, associatedRow.Height);
            }
         }
         else
         {
            foreach (Row tmpRow in grid.Rows)
            {
               foreach (Cell cell in tmpRow.ContainedCells)
               {
                  this.SetCellStyle(cell);
               }
            }
            invalidateRect = grid.ClientRectangle;
         }
         grid.Invalidate(invalidateRect);
      }

      /// <summary>
      /// Insert the specified column and row artificial selections into the current selection.
      /// The newly added selection will contain the specified column and row identifiers.
      /// </summary>
      /// <param name="columnIdentifiers">Column Identifiers of the new artificial selection.</param>
      /// <param name="rowIdentifiers">Row Identifiers of the new artificial selection.</param>
      private SelectEventArgs FillSelectEventArgs(string[] columnIdentifiers, object[] rowIdentifiers)
      {
         // With Ctrl, the current selection is reused. If the first requested row already lies in
         // an area, that area is split around it, which toggles the row off. Otherwise a new area
         // is added. Only rowIdentifiers[0] is looked at. In all other cases the result holds just
         // the one new area.
         SelectEventArgs args = null;

         if (SelectionType == SelectionTypes.SeparateRowSelection)
         {
            // now check for rows containing to be removed
            args = currentSelection != null ? currentSelection : new SelectEventArgs();
            AreaDescription descContainigTheRow = args.SelectedAreas.ContainsRow(rowIdentifiers[0]);

            if (descContainigTheRow != null)
            {
               args = SplitAreaDescription(args, descContainigTheRow, rowIdentifiers[0]);
            }
            else
            {
               AreaDescription selectionDesc = new AreaDescription(columnIdentifiers,
                                                         rowIdentifiers);
               args.SelectedAreas.Add(selectionDesc);
            }
         }
         else
         {
            AreaDescription selectionDesc = new AreaDescription(columnIdentifiers,
                                                         rowIdentifiers);
            args = new SelectEventArgs();
            args.SelectedAreas.Add(selectionDesc);
         }
         return args;
      }

      /// <summary>
      /// Replaces an area by the parts above and below the given row. For example, rows {a,b,c,d,e}
      /// split at c give {a,b} and {d,e}, both inserted at the area's old index before the original
      /// is removed. An empty part is not inserted. The row must be in the area, which the caller
      /// guarantees through ContainsRow.
      /// </summary>
      private SelectEventArgs SplitAreaDescription(SelectEventArgs args, AreaDescription splitArea, object splitRowIdentifier)
      {
         int indexInSelection = args.SelectedAreas.IndexOf(splitArea);
         int rowIdentIndex = Array.IndexOf<object>((object[])splitArea.RowIdentifiers, splitRowIdentifier);
         int upperArrayLength = rowIdentIndex;
         int lowerArraylength = splitArea.RowIdentifiers.Length - 1 - rowIdentIndex;
         object[] newRowIdentifierArray = new object[upperArrayLength];

         Array.Copy(splitArea.RowIdentifiers, newRowIdentifierArray, upperArrayLength);
         AreaDescription upperSelArea = null;
         if (newRowIdentifierArray.Length > 0)
         {
            upperSelArea = new AreaDescription(splitArea.ColumnIdentifiers,
                                              newRowIdentifierArray);
         }
         newRowIdentifierArray = new object[lowerArraylength];
         AreaDescription lowerSelArea = null;

         if (rowIdentIndex + 1 < splitArea.RowIdentifiers.Length)
         {
            Array.Copy(splitArea.RowIdentifiers, rowIdentIndex + 1, newRowIdentifierArray, 0, lowerArraylength);
            if (newRowIdentifierArray.Length > 0)
            {
               lowerSelArea = new AreaDescription(splitArea.ColumnIdentifiers,
                                                       newRowIdentifierArray);
            }
         }

         if (upperSelArea != null)
         {
            args.SelectedAreas.Insert(indexInSelection, upperSelArea);
            ++indexInSelection;
         }

         if (lowerSelArea != null)
         {
            args.SelectedAreas.Insert(indexInSelection, lowerSelArea);
         }
         args.SelectedAreas.Remove(splitArea);
         return args;
      }

      /// <summary>
      /// Scrolls only when the row or column is not found in grid.rows or grid.columns.
      /// </summary>
      private void BringSelectionInView(object rowIdent, string columnIdent)
      {
         int rowIdentIdx = grid.rows.IndexOf(rowIdent);
         int colIdentIdx = grid.columns.IndexOf(columnIdent);

         if (rowIdentIdx == -1)
         {
            grid.SetMostTopVisibleRow(rowIdent);
         }
         // dont scroll for the category column
         if (colIdentIdx == -1 && columnIdent != "_categorycolumn_")
         {
            grid.SetMostLeftVisibleColumn(columnIdent);
         }
      }

      #endregion SelectionProcess Members
      #region Draw Members methods

      /// <summary>
      /// Clamps both corners to displayed cells and draws the mask for the current mode. A drag
      /// whose last corner is on the default row, while the corners still match the selection,
      /// draws its mask up to the row above the default row instead. If there is no such row,
      /// nothing is drawn. setVisibleBorders also updates which frame sides are open.
      /// </summary>
      private void DrawSelectionArea(Graphics g, Image refreshImage, AreaDescription firstCellArea, AreaDescription lastCellArea, bool setVisibleBorders)
      {
         if (grid.AllowSelection)
         {
            firstCellArea = GetValidCellAreaForSelection(firstCellArea, lastCellArea);
            lastCellArea = GetValidCellAreaForSelection(lastCellArea, firstCellArea);

            if (firstCellArea != null && lastCellArea != null)
            {
               if (Mode == SelectionManagerMode.Drag)
               {
                  if (lastCellArea.RowIdentifiers[0] == AreaDescription.DefaultRow &&
                      CompareSelectAreas(currentSelection.SelectedAreas[0],
                                         GetSelectedAreaFromFirstAndLastSelectedCellsArray(true)))
                  {
                     lastCellArea.RowIdentifiers[0] = grid.HierarchyManager.ReadNextRow(AreaDescription.DefaultRow, -1);
                  }

                  if (lastCellArea.RowIdentifiers[0] != null)
                  {
                     if (setVisibleBorders)
                     {
                        SetDragBorderVisible(firstCellArea, lastCellArea);
                     }
                     MaskDraw(g, refreshImage, firstCellArea, lastCellArea);
                  }
               }
               else if (Mode == SelectionManagerMode.Selection)
               {
                  MaskDraw(g, refreshImage, firstCellArea, lastCellArea);
               }
               else if (Mode == SelectionManagerMode.AutoFillout)
               {
                  if (setVisibleBorders)
                  {
                     SetDragBorderVisible(firstCellArea, lastCellArea);
                  }
                  MaskDraw(g, refreshImage, firstCellArea, lastCellArea);
               }
            }
         }
      }

      /// <summary>
      /// Compares only the first and last row and column identifiers. Row identifiers are objects,
      /// so == compares references; column identifiers are strings, so == compares values.
      /// </summary>
      private bool CompareSelectAreas(AreaDescription firstArea, AreaDescription secondArea)
      {
         if (firstArea.RowIdentifiers[0] == secondArea.RowIdentifiers[0] &&
             firstArea.ColumnIdentifiers[0] == secondArea.ColumnIdentifiers[0] &&
             firstArea.RowIdentifiers[firstArea.RowIdentifiers.Length - 1] == secondArea.RowIdentifiers[secondArea.RowIdentifiers.Length - 1] &&
             firstArea.ColumnIdentifiers[firstArea.ColumnIdentifiers.Length - 1] == secondArea.ColumnIdentifiers[secondArea.ColumnIdentifiers.Length - 1])
         {
            return true;
         }
         return false;
      }

      /// <summary>
      /// A frame side is drawn only where the clamped corner still equals the stored corner, so
      /// sides that were clamped to the visible edge stay open. For example, a first row at index 2
      /// clamped to the first visible row at index 10 leaves the top side open. The default row
      /// counts as index GetRowCount() - 1.
      /// </summary>
      private void SetDragBorderVisible(AreaDescription firstCellArea, AreaDescription lastCellArea)
      {
         if (firstAndLastSelectedCells != null && firstAndLastSelectedCells.Count == 2)
         {
            int firstCellRowIdx = ((AreaDescription)firstAndLastSelectedCells[0]).RowIdentifiers[0] == AreaDescription.DefaultRow ?
               grid.GridData.GetRowCount() - 1 : grid.GridData.IndexFromRow(((AreaDescription)firstAndLastSelectedCells[0]).RowIdentifiers[0]);
            int lastCellRowIdx = ((AreaDescription)firstAndLastSelectedCells[1]).RowIdentifiers[0] == AreaDescription.DefaultRow ?
               grid.GridData.GetRowCount() - 1 : grid.GridData.IndexFromRow(((AreaDescription)firstAndLastSelectedCells[1]).RowIdentifiers[0]);
            int firstCellColIdx = grid.columnCache.IndexOf(((AreaDescription)firstAndLastSelectedCells[0]).ColumnIdentifiers[0]);
            int lastCellColIdx = grid.columnCache.IndexOf(((AreaDescription)firstAndLastSelectedCells[1]).ColumnIdentifiers[0]);

            int currentFirstCellRowIdx = firstCellArea.RowIdentifiers[0] == AreaDescription.DefaultRow ?
               grid.GridData.GetRowCount() - 1 : grid.GridData.IndexFromRow(firstCellArea.RowIdentifiers[0]);
            int currentLastCellRowIdx = lastCellArea.RowIdentifiers[0] == AreaDescription.DefaultRow ?
               grid.GridData.GetRowCount() - 1 : grid.GridData.IndexFromRow(lastCellArea.RowIdentifiers[0]);
            int currentFirstCellColIdx = grid.columnCache.IndexOf(firstCellArea.ColumnIdentifiers[0]);
            int currentLastCellColIdx = grid.columnCache.IndexOf(lastCellArea.ColumnIdentifiers[0]);

            DragVisibleDirections = MovingDirections.None;

            if (firstCellRowIdx == currentFirstCellRowIdx)
            {
               DragVisibleDirections |= MovingDirections.Top;
            }
            if (lastCellRowIdx == currentLastCellRowIdx)
            {
               DragVisibleDirections |= MovingDirections.Bottom;
            }
            if (firstCellColIdx == currentFirstCellColIdx)
            {
               DragVisibleDirections |= MovingDirections.Left;
            }
            if (lastCellColIdx == currentLastCellColIdx)
            {
               DragVisibleDirections |= MovingDirections.Right;
            }
         }
      }

      /// <summary>
      /// Returns the same instance when nothing had to be clamped, otherwise a new single-cell
      /// area.
      /// </summary>
      private AreaDescription GetValidCellAreaForSelection(AreaDescription firstCellArea, AreaDescription lastCellArea)
      {
         object firstCellRowIdent = firstCellArea.RowIdentifiers[0];
         string firstCellColumnIdent = firstCellArea.ColumnIdentifiers[0];
         object lastCellRowIdent = lastCellArea.RowIdentifiers[0];
         string lastCellColumnIdent = lastCellArea.ColumnIdentifiers[0];
         object newRow = GetValidRowForSelection(firstCellRowIdent, lastCellRowIdent);
         string newColumn = GetValidColumnForSelection(firstCellColumnIdent,
                                                       lastCellColumnIdent);
         AreaDescription newArea = firstCellArea;

         if (newRow != firstCellArea.RowIdentifiers[0] ||
             newColumn != firstCellArea.ColumnIdentifiers[0])
         {
            newArea = new AreaDescription(new string[] { newColumn }, new object[] { newRow });
         }
         return newArea;
      }

      /// <summary>
      /// If the corner's column is not in grid.columns, the first unlocked displayed column is used
      /// when the other corner lies at or to the right of it, or is the category column. Otherwise
      /// the last column or the last locked column is used. For example, with 2 locked columns the
      /// first case picks columns[2].
      /// </summary>
      private string GetValidColumnForSelection(string firstCellColumnIdent, string lastCellColumnIdent)
      {
         if (grid.columns[firstCellColumnIdent] == null)
         {
            int firstCellColumnIndex = grid.Columns.IndexOf(firstCellColumnIdent);

            if (grid.Columns.IndexOf(lastCellColumnIdent) >= firstCellColumnIndex ||
                lastCellColumnIdent == "_categorycolumn_")
            {
               firstCellColumnIdent = grid.columns[grid.columnCache.LockedColumnsCount].Identifier;
            }
            else
            {
               if (firstCellColumnIndex >= grid.Columns.IndexOf(grid.columns.Last))
               {
                  firstCellColumnIdent = grid.columns.Last.Identifier;
               }
               else
               {
                  firstCellColumnIdent = grid.Columns[grid.columnCache.LockedColumnsCount - 1].Identifier;
               }
            }
         }
         return firstCellColumnIdent;
      }

      /// <summary>
      /// If the corner's row is not in grid.rows, the first displayed row is used when the other
      /// corner is lower or is the default row, and the last displayed row otherwise. A corner that
      /// is itself the default row, facing a real row, takes the last displayed row.
      /// </summary>
      private object GetValidRowForSelection(object firstCellRowIdent, object lastCellRowIdent)
      {
         if (grid.rows != null && grid.rows[firstCellRowIdent] == null)
         {
            Row currentRow = null;

            if (lastCellRowIdent == AreaDescription.DefaultRow ||
                firstCellRowIdent == AreaDescription.DefaultRow)
            {
               if (lastCellRowIdent == AreaDescription.DefaultRow)
               {
                  currentRow = grid.rows[0];
                  if (currentRow != null)
                  {
                     firstCellRowIdent = currentRow.Identifier;
                  }
               }
               else
               {
                  currentRow = grid.rows.Last;
                  if (currentRow != null)
                  {
                     firstCellRowIdent = currentRow.Identifier;
                  }
               }
            }
            else
            {
               if (grid.GridData.IndexFromRow(lastCellRowIdent) >=
                    grid.GridData.IndexFromRow(firstCellRowIdent))
               {
                  currentRow = grid.rows[0];
                  if (currentRow != null)
                  {
                     firstCellRowIdent = currentRow.Identifier;
                  }
               }
               else
               {
                  currentRow = grid.rows.Last;
                  if (currentRow != null)
                  {
                     firstCellRowIdent = currentRow.Identifier;
                  }
               }
            }
         }
         return firstCellRowIdent;
      }

      #region Cell Calculation

      /// <summary>
      /// Draws the mask between the two corners, unless either size comes out as 0.
      /// </summary>
      private void MaskDraw(Graphics g, Image refreshImage, AreaDescription firstCellArea, AreaDescription lastCellArea)
      {
         int width = 0;
         int height = 0;
         // Width and height stay 0 when a corner cell is missing, which skips drawing.
         CalculateSizeNewSelectArea(firstCellArea, lastCellArea, ref width, ref height);

         if (width > 0 && height > 0)
         {
            Cell lastCell = grid.Cells[lastCellArea.ColumnIdentifiers[0], lastCellArea.RowIdentifiers[0]];
            Cell firstCell = grid.Cells[firstCellArea.ColumnIdentifiers[0], firstCellArea.RowIdentifiers[0]];
            Rectangle oldSelectRect = new Rectangle(maskLocation, maskSize);
            Rectangle newSelectRect = InitNewSelectRect(firstCell, lastCell, width, height);
            DrawSelectionInGrid(g, refreshImage, oldSelectRect, newSelectRect);
         }
      }

      /// <summary>
      /// Width is the horizontal distance plus the width of the corner further to the right, minus
      /// 1. For example, X 100 with width 50 and X 250 with width 80 give 150 + 80 - 1 = 229.
      /// Height is computed the same way. Category rows and the category column widen the mask
      /// across the row. Both outputs are left unchanged when either cell is missing.
      /// </summary>
      private void CalculateSizeNewSelectArea(AreaDescription firstCellArea, AreaDescription lastCellArea, ref int newWidth, ref int newHeight)
      {
         Cell lastCell = grid.Cells[lastCellArea.ColumnIdentifiers[0], lastCellArea.RowIdentifiers[0]];
         Cell firstCell = grid.Cells[firstCellArea.ColumnIdentifiers[0], firstCellArea.RowIdentifiers[0]];

         if (lastCell != null && firstCell != null)
         {
            int lastCellXOffset = lastCell.AssociatedColumn.XOffset;
            int firstCellXOffset = firstCell.AssociatedColumn.XOffset;
            int firstCellYOffset = firstCell.AssociatedRow.YOffset;
            int lastCellYOffset = lastCell.AssociatedRow.YOffset;
            int lastCellWidth = lastCell.AssociatedColumn.Width;
            int firstCellWidth = firstCell.AssociatedColumn.Width;
            int lastCellHeight = lastCell.AssociatedRow.Height;
            int firstCellHeight = firstCell.AssociatedRow.Height;

            if (firstCell.AssociatedRow is CategoryRow)
            {
               firstCellXOffset = grid.columns[0].XOffset;
            }
            newWidth = Math.Abs(lastCellXOffset - firstCellXOffset) +
               (lastCellXOffset >= firstCellXOffset ? lastCellWidth : firstCellWidth) - 1;

            if (lastCell.AssociatedRow is CategoryRow)
            {
               newWidth = lastCellWidth;
            }

            if (((AreaDescription)(firstAndLastSelectedCells[0])).ColumnIdentifiers[0] == "_categorycolumn_")
            {
               newWidth = grid.XOutOfColumn;
            }

            newHeight = Math.Abs(lastCell.AssociatedRow.YOffset - firstCell.AssociatedRow.YOffset) +
               (lastCellYOffset >= firstCellYOffset ? lastCellHeight : firstCellHeight) - 1;
         }
      }

      /// <summary>
      /// Takes the top-left of the two corners and clips the size to the client. For example, X 100
      /// with width 229 in a 300-pixel client becomes 200. The result is stored in maskLocation and
      /// maskSize, where the next draw finds it as the old rectangle.
      /// </summary>
      private Rectangle InitNewSelectRect(Cell firstCell, Cell lastCell, int width, int height)
      {
         int x1 = firstCell.AssociatedColumn.XOffset;
         int y1 = firstCell.AssociatedRow.YOffset;
         int x2 = lastCell.AssociatedColumn.XOffset;
         int y2 = lastCell.AssociatedRow.YOffset;
         maskLocation = new Point((x1 > x2 ? x2 : x1), (y1 > y2 ? y2 : y1));

         if (maskLocation.X + width > grid.ClientRectangle.Width)
         {
            width = grid.ClientRectangle.Width - maskLocation.X;
         }

         if (height + maskLocation.Y > grid.ClientRectangle.Height)
         {
            height = grid.ClientRectangle.Height - maskLocation.Y;
         }
         maskSize = new Size(width, height);
         return new Rectangle(maskLocation, maskSize);
      }

      #endregion Cell Calculation

      #region Rectangle Paint Members

      /// <summary>
      /// Reused by GetDragRectangle.
      /// </summary>
      private Rectangle dragRectangle = new Rectangle(0, 0, 0, 0);

      /// <summary>
      /// The union of the old and new masks is redrawn in one blit: the clean base image is copied
      /// for that region, which erases the old mask, and the new selection image is laid over it.
      /// For example, old (10,10,50,50) and new (30,30,50,50) give the union (10,10,70,70), with
      /// the new image placed at (20,20).
      /// </summary>
      private void DrawSelectionInGrid(Graphics g, Image refreshImage, Rectangle oldSelectRect, Rectangle newSelectRect)
      {
         Rectangle invalidateRect = Rectangle.Union(oldSelectRect, newSelectRect);

         if (invalidateRect.Width > 0 && invalidateRect.Height > 0)
         {
            Point newSelectRectLocation = new Point(newSelectRect.X - invalidateRect.X,
                                                    newSelectRect.Y - invalidateRect.Y);
            using (Image redrawImage = new Bitmap(invalidateRect.Width, invalidateRect.Height))
            {
               using (Graphics redrawImageGraph = Graphics.FromImage(redrawImage))
               {
                  using (Image selectImage = DrawSelectionImage(newSelectRect))
                  {
                     redrawImageGraph.DrawImage(refreshImage, 0, 0, invalidateRect, GraphicsUnit.Pixel);
                     if (selectImage != null)
                     {
                        redrawImageGraph.DrawImage(selectImage, newSelectRectLocation);
                     }
                  }
                  g.DrawImage(redrawImage, invalidateRect.X, invalidateRect.Y);
               }
            }
         }
      }

      /// <summary>
      /// Drag and fill-out draw a hatched frame, and Selection fills the rectangle with
      /// SelectionInProgressColor. In other modes the bitmap stays blank. An empty rectangle
      /// returns null, and the caller disposes the result.
      /// </summary>
      private Image DrawSelectionImage(Rectangle newSelectionRect)
      {
         Image selectImage = null;

         if (newSelectionRect.Width > 0 && newSelectionRect.Height > 0)
         {
            selectImage = new Bitmap(newSelectionRect.Width, newSelectionRect.Height);
            using (Graphics selectGraph = Graphics.FromImage(selectImage))
            {
               if (Mode == SelectionManagerMode.Drag ||
                   Mode == SelectionManagerMode.AutoFillout)
               {
                  Rectangle dragRectangle = GetDragRectangle(
                     0, 0, selectImage.Width, selectImage.Height, 3);
                  DrawRectangleWithHatchBorders(selectGraph, dragRectangle);
               }
               else if (Mode == SelectionManagerMode.Selection)
               {
                  using (Brush selectBrush = new SolidBrush(grid.SelectionInProgressColor))
                  {
                     selectGraph.FillRectangle(selectBrush,
                                               new Rectangle(0, 0, selectImage.Width, selectImage.Height));
                  }
               }
            }
         }
         return selectImage;
      }

      /// <summary>
      /// The 6-pixel pen is centred on the rectangle's outline, so 3 pixels fall inside the bitmap
      /// and 3 outside it.
      /// </summary>
      private void DrawRectangleWithHatchBorders(Graphics g, Rectangle rect)
      {
         using (Brush hatchBrush = new HatchBrush(HatchStyle.Percent50, Color.Transparent, Color.Black))
         {
            using (Pen hatchBrushPen = new Pen(hatchBrush, 6.0f))
            {
               g.DrawRectangle(hatchBrushPen, rect);
            }
         }
      }

      /// <summary>
      /// Moves each open side 3 pixels outward, so the visible half of the pen falls outside the
      /// bitmap. For example, with Top open, y becomes -3 and the line covers -6 to 0, so nothing
      /// shows.
      /// </summary>
      private Rectangle GetDragRectangle(int x, int y, int width, int height, int frameWidth)
      {
         if ((DragVisibleDirections & MovingDirections.Top) == 0)
         {
            y -= frameWidth;
            height += frameWidth;
         }
         if ((DragVisibleDirections & MovingDirections.Bottom) == 0)
         {
            height += frameWidth;
         }
         if ((DragVisibleDirections & MovingDirections.Left) == 0)
         {
            x -= frameWidth;
            width += frameWidth;
         }
         if ((DragVisibleDirections & MovingDirections.Right) == 0)
         {
            width += frameWidth;
         }
         dragRectangle.X = x;
         dragRectangle.Y = y;
         dragRectangle.Width = width;
         dragRectangle.Height = height;
         // Reset to all four sides, so the next draw without an explicit setting shows a full
         // frame.
         DragVisibleDirections = MovingDirections.Top | MovingDirections.Bottom | MovingDirections.Left | MovingDirections.Right;
         return dragRectangle;
      }

      #endregion Rectangle Paint Members

      /// <summary>
      /// Multi select, draw changes on mouse move.
      /// </summary>
      private void OnMouseMoveDrawMultipleSelection(Cell cell)
      {
         // The anchor is the first cell of the first selected area. MultipleCell draws a rectangle
         // to the cell, MultipleRow draws full rows on all synchronised grids, and other modes
         // draw nothing.
         string firstColumnIdent = currentSelection.SelectedAreas[0].ColumnIdentifiers[0];
         object firstRowIdent = currentSelection.SelectedAreas[0].RowIdentifiers[0];
         AreaDescription firstCellArea = new AreaDescription(new string[] { firstColumnIdent }, new object[] { firstRowIdent });
         AreaDescription lastCellArea = GetAreaDescFromCell(cell);

         switch (grid.SelectionMode)
         {
            case SelectionMode.MultipleCell:
               DoDrawMultipleSelection(firstCellArea, lastCellArea);
               break;

            case SelectionMode.MultipleRow:
               DoDrawMultipleSelectionForAllSyncGrids(firstCellArea.RowIdentifiers[0], lastCellArea.RowIdentifiers[0]);
               break;
         }
      }

      /// <summary>
      /// Switches Mode and the move cursor on, then stores the corners and draws.
      /// </summary>
      private void DoDrawMultipleSelection(AreaDescription firstCellArea, AreaDescription lastCellArea)
      {
         Mode = SelectionManagerMode.Selection;
         grid.Cursor = Cursors.SizeAll;
         MovingDirections direction = GetDirection(firstCellArea, lastCellArea);
         DrawMultipleSelection(firstCellArea, lastCellArea, direction);
      }

      /// <summary>
      /// Each grid receives corners that run from its first column to its last column for the two
      /// rows.
      /// </summary>
      private void DoDrawMultipleSelectionForAllSyncGrids(object firstRowIdentifier, object lastRowIdentifier)
      {
         if (firstRowIdentifier != null && lastRowIdentifier != null)
         {
            AreaDescription firstCellArea = null;
            AreaDescription lastCellArea = null;

            foreach (Grid childGrid in grid.MasterGrid.vertSyncGrids)
            {
               firstCellArea = new AreaDescription(new string[] { childGrid.Columns[0].Identifier }, new object[] { firstRowIdentifier });
               lastCellArea = new AreaDescription(new string[] { childGrid.Columns[childGrid.Columns.Count - 1].Identifier },
                                                          new object[] { lastRowIdentifier });
               ((SelectionManager)(childGrid.selectionManager)).DoDrawMultipleSelection(firstCellArea, lastCellArea);
            }
            firstCellArea = new AreaDescription(new string[] { grid.MasterGrid.Columns[0].Identifier }, new object[] { firstRowIdentifier });
            lastCellArea = new AreaDescription(new string[] { grid.MasterGrid.Columns[grid.MasterGrid.Columns.Count - 1].Identifier },
                                                       new object[] { lastRowIdentifier });
            ((SelectionManager)(grid.MasterGrid.selectionManager)).DoDrawMultipleSelection(firstCellArea, lastCellArea);
         }
      }

      /// <summary>
      /// Always stores exactly two corners, which keeps the Count check meaning both corners are
      /// present.
      /// </summary>
      private void SetFirstAndLastSelectedCellsArray(AreaDescription firstCellArea, AreaDescription lastCellArea)
      {
         firstAndLastSelectedCells.Clear();
         firstAndLastSelectedCells.Add(firstCellArea);
         firstAndLastSelectedCells.Add(lastCellArea);
      }

      /// <summary>
      /// Stores the corners, marks the multi-selection and draws at once.
      /// </summary>
      private void DrawMultipleSelection(AreaDescription firstCellArea, AreaDescription lastCellArea, MovingDirections direction)
      {
         SetFirstAndLastSelectedCellsArray(firstCellArea, lastCellArea);
         SetSelectionType(SelectionTypes.MultiSelection);
         Refresh();
      }

      /// <summary>
      /// Sets the previous selected cell information.
      /// </summary>
      /// <returns>Returns if a selection state could be set.</returns>
      protected bool SetPreviousSelectedCellArea(Cell currentCell)
      {
         // Returns true only when the pointer has entered a different cell, or on the first call
         // of an operation. For example, with the current cell (B,r2) and the pointer in (B,r3),
         // previous becomes (B,r2), current becomes (B,r3), and the result is true; a further move
         // inside (B,r3) returns false, so callers skip the work.
         bool result = false;

         if (currentCell != null)
         {
            if (previousSelectedCellArea == null)
            {
               // On the first call previous and current refer to the same instance.
               previousSelectedCellArea = currentSelectedCellArea = GetAreaDescFromCell(currentCell);
               result = true;
            }
            else if (currentSelectedCellArea.RowIdentifiers[0] !=
                currentCell.AssociatedRow.Identifier ||
                currentSelectedCellArea.ColumnIdentifiers[0] !=
                currentCell.AssociatedColumn.Identifier)
            {
               previousSelectedCellArea = currentSelectedCellArea;
               currentSelectedCellArea = new AreaDescription(new string[] { currentCell.AssociatedColumn.Identifier },
                                                             new object[] { currentCell.AssociatedRow.Identifier });
               result = true;
            }
         }
         return result;
      }

      /// <summary>
      /// Multi selection operation on mouse move.
      /// </summary>
      protected void ProcessSelection(Cell currentCell, MouseEventArgs e)
      {
         // Mode is set before the scroll check on every move. Inside the scroll strip no cell is
         // passed, so the timer path is taken.
         Mode = SelectionManagerMode.Selection;

         if (InitializeAutoScroll(e))
         {
            DoProcessSelection(null, e);
         }
         else
         {
            DoProcessSelection(currentCell, e);
         }
      }

      /// <summary>
      /// Only Normal and MultiSelection are handled. Over a cell, the timer stops and the selection
      /// is extended when the cell is new. Without a cell but inside the client, the edge and timer
      /// path runs. Outside the client, the scroll strip is removed and the timer stops.
      /// </summary>
      private void DoProcessSelection(Cell currentCell, MouseEventArgs e)
      {
         if (SelectionType == SelectionTypes.Normal ||
             SelectionType == SelectionTypes.MultiSelection)
         {
            if (currentCell != null)
            {
               DisableSelectionTimer();
               if (SetPreviousSelectedCellArea(currentCell))
               {
                  ProcessOnMouseMoveMultipleSelection(currentCell);
               }
            }
            else if (grid.ClientRectangle.Contains(e.X, e.Y))
            {
               ProcessMultiSelectionOnTimerTick(e);
            }
            else
            {
               RemoveAutoScrollArea();
            }
         }
      }

      #endregion Draw Members methods
      #region Selection Members methods

      /// <summary>
      /// Finishes the current multi selection and sets the 
      /// selection colors back to select colors.
      /// </summary>
      protected void FinishMultiSelection(ref SelectionManagerModeFinishDefine define)
      {
         // The ordered area between the corners becomes the new selection through the public
         // CreateSelection, which scrolls it into view and raises the event. define receives the
         // area even when it is null. Row modes then reset the preparations on all synchronised
         // grids.
         if (define != null)
         {
            AreaDescription firstCellArea = GetSelectedAreaFromFirstAndLastSelectedCellsArray(true);
            if (firstCellArea != null &&
                firstCellArea.RowIdentifiers != null &&
                firstCellArea.RowIdentifiers.Count() > 0 &&
                firstCellArea.ColumnIdentifiers != null &&
                firstCellArea.ColumnIdentifiers.Count() > 0)
            {
               CreateSelection(firstCellArea.ColumnIdentifiers, firstCellArea.RowIdentifiers);
            }
            define.SetAfterFinish(firstCellArea);

            if (grid.SelectionMode == SelectionMode.MultipleRow ||
                grid.SelectionMode == SelectionMode.SingleRow)
            {
               foreach (Grid childGrid in grid.MasterGrid.vertSyncGrids)
               {
                  GetSelectionManager(childGrid).DoFinishMultiSelection();
               }
               GetSelectionManager(grid.MasterGrid).DoFinishMultiSelection();
            }
            else
            {
               DoFinishMultiSelection();
            }
         }
      }

      private void DoFinishMultiSelection()
      {
         ResetMultiSelectionPreparations();
      }

      /// <summary>
      /// Multi select, refresh the screen by mouse move.
      /// </summary>
      /// <returns>Returns the flag if the operation was successful.</returns>
      protected bool ProcessOnMouseMoveMultipleSelection(Cell currentCell)
      {
         if (currentCell != null)
         {
            SetPreviousSelectedCellArea(currentCell);
            return DoMultipleSelection(currentCell);
         }
         return false;
      }

      /// <summary>
      /// Draws only while the grid state is InOperation. Exceptions are swallowed and give false,
      /// which the timer path turns into StopAutoScroll.
      /// </summary>
      private bool DoMultipleSelection(Cell currentCell)
      {
         bool result = false;

         if (grid.state == Grid.StateValues.InOperation)
         {
            try
            {
               OnMouseMoveDrawMultipleSelection(currentCell);
               result = true;
            }
            catch
            {
               result = false;
            }
         }
         return result;
      }

      protected void InitializeAutoFilloutSelect(Cell currentCell)
      {
         InitializeAutoFilloutOperation(currentCell);
      }

      /// <summary>
      /// Sets the corners from the area that contains the clicked row and marks fill-out as
      /// prepared, even when no area holds the row. Requires currentSelection to be set.
      /// </summary>
      private void InitializeAutoFilloutOperation(Cell currentCell)
      {
         if (currentCell != null)
         {
            AreaDescription selectedArea = currentSelection.SelectedAreas.ContainsRow(currentCell.AssociatedRow.Identifier);
            InitDragAndAutoFillOutOperations(selectedArea);
            autoFillOutOperationPrepared = true;
         }
      }

      /// <summary>
      /// Row modes prepare the drag on every grid that shows the row.
      /// </summary>
      protected void InitializeDragSelect(Cell currentCell)
      {
         if (currentCell != null)
         {
            switch (grid.SelectionMode)
            {
               case SelectionMode.MultipleCell:
               case SelectionMode.SingleCell:
                  InitializeDragOperation(currentCell);
                  break;

               case SelectionMode.MultipleRow:
               case SelectionMode.SingleRow:
                  InitializeDragOperationForAllVertSyncGrids(currentCell.AssociatedRow.Identifier);
                  break;
            }
         }
      }

      /// <summary>
      /// The corners come from the area that contains the clicked row. Requires currentSelection to
      /// be set.
      /// </summary>
      private void InitializeDragOperation(Cell currentCell)
      {
         AreaDescription selectedArea = currentSelection.SelectedAreas.ContainsRow(currentCell.AssociatedRow.Identifier);
         InitDragAndAutoFillOutOperations(selectedArea);
         dragOperationPrepared = true;
      }

      protected bool MultiSelectionPrepared
      {
         get
         {
            return multiSelectionPrepared;
         }
      }
      private bool multiSelectionPrepared = false;

      protected void InitializeMultiSelection(Cell currentCell)
      {
         if (currentCell != null)
         {
            switch (grid.SelectionMode)
            {
               case SelectionMode.MultipleCell:
               case SelectionMode.SingleCell:
                  DoInitializeMultiSelection(currentCell);
                  break;

               case SelectionMode.MultipleRow:
               case SelectionMode.SingleRow:
                  DoInitializeMultiSelectionForAllVertSyncGrids(currentCell.AssociatedRow.Identifier);
                  break;
            }
         }
      }

      /// <summary>
      /// Both corners start on the clicked cell, and the previous cell is cleared so the first move
      /// counts as new.
      /// </summary>
      private void DoInitializeMultiSelection(Cell currentCell)
      {
         SetFirstAndLastSelectedCellsArray(GetAreaDescFromCell(currentCell), GetAreaDescFromCell(currentCell));
         previousSelectedCellArea = null;
         multiSelectionPrepared = true;
      }

      /// <summary>
      /// Each grid uses the first cell of the row. Grids without the row, or rows without cells,
      /// are skipped.
      /// </summary>
      private void DoInitializeMultiSelectionForAllVertSyncGrids(object rowIdentifier)
      {
         Row currentCellRow;

         foreach (Grid childGrid in grid.MasterGrid.vertSyncGrids)
         {
            currentCellRow = childGrid.Rows[rowIdentifier];

            if (currentCellRow != null && currentCellRow.ContainedCells.Count > 0)
            {
               Cell currentCellInRightRow = currentCellRow.ContainedCells[0] as Cell;
               ((SelectionManager)(childGrid.selectionManager)).DoInitializeMultiSelection(currentCellInRightRow);
            }
         }
         currentCellRow = grid.MasterGrid.Rows[rowIdentifier];

         if (currentCellRow != null && currentCellRow.ContainedCells.Count > 0)
         {
            Cell currentCellInRightRow = currentCellRow.ContainedCells[0] as Cell;
            ((SelectionManager)(grid.MasterGrid.selectionManager)).DoInitializeMultiSelection(currentCellInRightRow);
         }
      }

      /// <summary>
      /// Drag counterpart of DoInitializeMultiSelectionForAllVertSyncGrids: every grid that shows
      /// the row starts from its first cell.
      /// </summary>
      private void InitializeDragOperationForAllVertSyncGrids(object rowIdentifier)
      {
         Row currentCellRow;

         foreach (Grid childGrid in grid.MasterGrid.vertSyncGrids)
         {
            currentCellRow = childGrid.Rows[rowIdentifier];

            if (currentCellRow != null && currentCellRow.ContainedCells.Count > 0)
            {
               Cell currentCellInRightRow = currentCellRow.ContainedCells[0] as Cell;
               ((SelectionManager)(childGrid.selectionManager)).InitializeDragOperation(currentCellInRightRow);
            }
         }
         currentCellRow = grid.MasterGrid.Rows[rowIdentifier];

         if (currentCellRow != null && currentCellRow.ContainedCells.Count > 0)
         {
            Cell currentCellInRightRow = currentCellRow.ContainedCells[0] as Cell;
            ((SelectionManager)(grid.MasterGrid.selectionManager)).InitializeDragOperation(currentCellInRightRow);
         }
      }

      /// <summary>
      /// Sets the current selection to the given cell.
      /// </summary>
      /// <param name="cell">Cell which should be selected.</param>
      private void DoCellSelect(Cell cell)
      {
         // A normal click clears the old selection first. During a Ctrl toggle it is kept.
         // CreateSelection then brings the cell into view.
         if (SelectionType == SelectionTypes.Normal &&
             grid.SelectionMode != SelectionMode.None)
         {
            grid.ClearSelection(true, false);
         }

         if (cell != null)
         {
            CreateSelection(new string[] { cell.AssociatedColumn.Identifier },
                            new object[] { cell.AssociatedRow.Identifier });
         }
      }

      /// <summary>
      /// Grid painting is off while the editor closes, and the finally block turns it back on even
      /// after an exception.
      /// </summary>
      private void CloseEditByMouseClick()
      {
         grid.paintGrid = false;

         try
         {
            grid.CloseEditing(false);
         }
         finally
         {
            grid.paintGrid = true;
         }
      }

      /// <summary>
      /// Repaints the selection rectangle within the grid.
      /// </summary>
      protected void RepaintSelectRect(Graphics g, Image refreshImage)
      {
         // Draws the current corners with frame side detection switched on.
         if (firstAndLastSelectedCells != null && firstAndLastSelectedCells.Count > 0)
         {
            DrawSelectionArea(g,
                              refreshImage,
                              firstAndLastSelectedCells[0] as AreaDescription,
                              firstAndLastSelectedCells[1] as AreaDescription,
                              true);
         }
      }

      #endregion Selection Members methods

      /// <summary>
      /// Tries to AutoFillOut from the current cell, which is passed in.
      /// </summary>
      /// <param name="currentCell">Cell to AutoFillOut.</param>
      protected void ProcessAutoFillOut(Cell currentCell, MouseEventArgs e)
      {
         // When the strip is active and the pointer is inside it, the cell is first recorded and
         // then the special path runs with no cell.
         if (InitializeAutoScrollForAutoFillOut(e))
         {
            if (autoScrollingManager.ScrollArea.Contains(new Point(e.X, e.Y)))
            {
               //to allow save editBox content on timer select
               SetPreviousSelectedCellArea(currentCell);

               DoProcessAutoFillOut(null, e);
               return;
            }
         }
         DoProcessAutoFillOut(currentCell, e);
      }

      /// <summary>
      /// A real cell outside a virtual shift fills normally, if it lies in line with the selection.
      /// Any other case takes the special path.
      /// </summary>
      private void DoProcessAutoFillOut(Cell currentCell, MouseEventArgs e)
      {
         if (Mode == SelectionManagerMode.AutoFillout)
         {
            if (currentCell != null && !InVirtualScroll)
            {
               AreaDescription currentCellArea = GetAreaDescFromCell(currentCell);

               if (CanAutoFillOut(currentCellArea))
               {
                  DisableSelectionTimer();
                  DoNormallyAutoFillOut(currentCell);
               }
            }
            else
            {
               DoSpecialAutoFillOut(currentCell, e);
            }
         }
      }

      /// <summary>
      /// Makes the next DoNormallyAutoFillOut redraw even when the pointer is still in the same
      /// cell.
      /// </summary>
      private bool specialAutoFillOut = false;

      /// <summary>
      /// Works only while the insertion count is within the limit. For example, a limit of 5 with 6
      /// counted rows draws nothing. In the scroll strip, only the timer starts. Otherwise, during
      /// vertical scrolling or a virtual shift, the timer stops and the frame is redrawn at the
      /// pointer, where the direction is inferred.
      /// </summary>
      private void DoSpecialAutoFillOut(Cell currentCell, MouseEventArgs e)
      {
         if (grid.MaxNumberOfAutoFillOutInsertedRows >= GetNumberOfRowsToBeInsertedForAutoFillOut)
         {
            specialAutoFillOut = true;
            if (!autoScrollingManager.ScrollArea.IsEmpty)
            {
               if (autoScrollingManager.ScrollArea.Contains(e.X, e.Y))
               {
                  //to allow save editBox content on timer select
                  ProcessAutoFillOutSelectionWithScrollAreaOnTimerTick();
                  return;
               }
            }

            if (autoScrollingManager.ScrollAreaDirection == MovingDirections.Bottom ||
                autoScrollingManager.ScrollAreaDirection == MovingDirections.Top ||
                InVirtualScroll)
            {
               //stop timer select for autofillout
               DisableSelectionTimer();
               DrawGridVirtualImage(MovingDirections.None, virtualRowsHeight);
            }
         }
      }

      /// <summary>
      /// Draws the fill frame when the pointer entered a new cell or a redraw was forced, and the
      /// cell lies in line with the selection. The forcing flag is cleared on use.
      /// </summary>
      private bool DoNormallyAutoFillOut(Cell currentCell)
      {
         bool autoFilloutEnabled = false;

         if (SetPreviousSelectedCellArea(currentCell) || specialAutoFillOut)
         {
            specialAutoFillOut = false;
            AreaDescription currentCellArea = GetAreaDescFromCell(currentCell);

            if (CanAutoFillOut(currentCellArea))
            {
               MovingDirections direction = GetAutoFillOutDirection(currentCell);
               autoFilloutEnabled = DrawAutoFillOutSelect(currentCell, direction);
            }
         }
         return autoFilloutEnabled;
      }

      /// <summary>
      /// New single-cell area for the cell, or null when no cell is given.
      /// </summary>
      protected AreaDescription GetAreaDescFromCell(Cell cell)
      {
         if (cell != null)
         {
            return new AreaDescription(new string[] { cell.AssociatedColumn.Identifier }, new object[] { cell.AssociatedRow.Identifier });
         }
         return null;
      }

      /// <summary>
      /// Drag operation
      /// </summary>
      protected void ProcessDrag(Cell currentCell, MouseEventArgs e)
      {
         // Works only in Drag mode. Inside the scroll strip, no cell is passed, so the timer path
         // is taken.
         if (Mode == SelectionManagerMode.Drag)
         {
            if (InitializeAutoScroll(e))
            {
               //to allow save editBox content on timer select
               DoProcessDrag(null, e);
            }
            else
            {
               DoProcessDrag(currentCell, e);
            }
         }
      }

      /// <summary>
      /// The direction runs from the previous cell to the new one. For example, (B,r2) to (C,r2)
      /// gives Right.
      /// </summary>
      private void DoProcessDrag(Cell currentCell, MouseEventArgs e)
      {
         if (currentCell != null)
         {
            DisableSelectionTimer();
            if (SetPreviousSelectedCellArea(currentCell))
            {
               MovingDirections direction = GetDirection(previousSelectedCellArea, GetAreaDescFromCell(currentCell));
               DoMouseDragSelect(currentCell, direction);
            }
         }
         else
         {
            ProcessDragSelectionOnTimerTick(e);
         }
      }
      #region Drag/AutoFillOut Members methods

      /// <summary>
      /// Initializes the necessary area descriptions used for the
      /// AutoFillout operation.
      /// </summary>
      /// <param name="selectedArea">The selected area the operation starts from.</param>
      private void InitDragAndAutoFillOutOperations(AreaDescription selectedArea)
      {
         // The corners are the area's first column and row and its last column and row. For
         // example, columns {A,B,C} and rows r1 to r4 give (A,r1) and (C,r4). A null area changes
         // nothing.
         if (selectedArea != null)
         {
            int columnCount = selectedArea.ColumnIdentifiers.Length;
            int rowCount = selectedArea.RowIdentifiers.Length;
            AreaDescription firstCell = new AreaDescription(new string[]
            {selectedArea.ColumnIdentifiers[0]},
            new object[]{selectedArea.RowIdentifiers[0]});
            AreaDescription lastCell = new AreaDescription(new string[]
            {selectedArea.ColumnIdentifiers[columnCount - 1]},
            new object[]{selectedArea.RowIdentifiers[rowCount - 1]});
            SetFirstAndLastSelectedCellsArray(firstCell, lastCell);
            previousSelectedCellArea = null;
         }
      }

      /// <summary>
      /// Draws the new selection area for the AutoFillout or Drag&Drop
      /// operation.
      /// </summary>
      private bool DrawAutoFillOutSelect(Cell currentCell, MovingDirections direction)
      {
         // Checks again that the cell is in line with the selection, then stores the fill corners
         // and draws.
         bool result = false;

         if (CanAutoFillOut(GetAreaDescFromCell(currentCell)))
         {
            SetPreviousSelectedCellArea(currentCell);
            SetFirstAndLastAutoFilloutCellAreas(currentCell, direction);
            Refresh();
            result = true;
         }
         return result;
      }

      /// <summary>
      /// True when the cell shares a column or a row with any selected area, which restricts
      /// filling to straight lines. Requires currentSelection to be set.
      /// </summary>
      private bool CanAutoFillOut(AreaDescription currentCellArea)
      {
         bool result = false;
         bool columnFound = currentSelection.SelectedAreas.ContainsColumn(
            currentCellArea.ColumnIdentifiers[0]) != null ? true : false;
         bool rowFound = currentSelection.SelectedAreas.ContainsRow(currentCellArea.RowIdentifiers[0]) != null ? true : false;

         if (columnFound || rowFound)
         {
            result = true;
         }
         return result;
      }

      /// <summary>
      /// Over a cell outside a virtual shift, the same line test is used. Elsewhere inside the
      /// client, the pointer's X must lie strictly inside the mask. For example, a mask at X 100
      /// with width 229 accepts X from 101 to 328.
      /// </summary>
      private bool CanAutoFillOut(Point mouseLoc)
      {
         bool result = false;
         Cell currentCell = grid.HitTest(mouseLoc);

         if (currentCell != null && !InVirtualScroll)
         {
            result = CanAutoFillOut(GetAreaDescFromCell(currentCell));
         }
         else if (grid.ClientRectangle.Contains(mouseLoc))
         {
            if (maskLocation.X < mouseLoc.X && maskLocation.X + maskSize.Width > mouseLoc.X)
            {
               result = true;
            }
         }
         return result;
      }

      /// <summary>
      /// A cell inside the selection gives None. A cell sharing only a column keeps the vertical
      /// part of its direction from the first selected cell, and one sharing only a row keeps the
      /// horizontal part. For example, with the selection (B,r2) to (C,r4) and the pointer at
      /// (C,r7), Bottom|Right reduces to Bottom.
      /// </summary>
      private MovingDirections GetAutoFillOutDirection(Cell currentCell)
      {
         MovingDirections direction = MovingDirections.None;
         bool columnFound = currentSelection.SelectedAreas.ContainsColumn(
                                             currentCell.AssociatedColumn.Identifier) != null ? true : false;
         bool rowFound = currentSelection.SelectedAreas.ContainsRow(currentCell.AssociatedRow.Identifier) != null ? true : false;

         if (!(columnFound && rowFound))
         {
            if (columnFound)
            {
               direction = GetDirection(currentSelection.SelectedAreas[0],
                                        new AreaDescription(new string[] { currentCell.AssociatedColumn.Identifier },
                                                             new object[] { currentCell.AssociatedRow.Identifier }));

               if ((direction & MovingDirections.Bottom) != 0)
               {
                  direction = MovingDirections.Bottom;
               }
               else if ((direction & MovingDirections.Top) != 0)
               {
                  direction = MovingDirections.Top;
               }
            }
            else if (rowFound)
            {
               direction = GetDirection(currentSelection.SelectedAreas[0],
                                        new AreaDescription(new string[] { currentCell.AssociatedColumn.Identifier },
                                                             new object[] { currentCell.AssociatedRow.Identifier }));

               if ((direction & MovingDirections.Left) != 0)
               {
                  direction = MovingDirections.Left;
               }
               else if ((direction & MovingDirections.Right) != 0)
               {
                  direction = MovingDirections.Right;
               }
            }
         }
         return direction;
      }

      /// <summary>
      /// Cell modes drag on this grid only, row modes on all synchronised grids. SelectionMode.None
      /// returns false.
      /// </summary>
      private bool DoMouseDragSelect(Cell currentCell, MovingDirections direction)
      {
         bool result = false;

         switch (grid.SelectionMode)
         {
            case SelectionMode.MultipleCell:
            case SelectionMode.SingleCell:
               result = DrawDrag(currentCell, direction);
               break;

            case SelectionMode.MultipleRow:
            case SelectionMode.SingleRow:
               result = DoDragForAllVertSyncGrids(currentCell, direction);
               break;

            case SelectionMode.None:
               break;
         }
         return result;
      }

      /// <summary>
      /// Draws a row drag mask across this grid's selected columns for the given rows, and sets
      /// Mode so that DrawSelectionArea takes the drag branch.
      /// </summary>
      private bool DrawWholeRowDrag(object firstRowIdentifier, object lastRowIdentifier)
      {
         bool result = false;

         if (firstRowIdentifier != null && lastRowIdentifier != null &&
            currentSelection != null && currentSelection.SelectedAreas.Count > 0)
         {
            Mode = SelectionManagerMode.Drag;
            AreaDescription area = currentSelection.SelectedAreas[0];
            AreaDescription firstCellArea = new AreaDescription(new string[] { area.ColumnIdentifiers[0] },
                                                                new object[] { firstRowIdentifier });
            AreaDescription lastCellArea = new AreaDescription(new string[] { area.ColumnIdentifiers[area.ColumnIdentifiers.Length - 1] },
                                                               new object[] { lastRowIdentifier });
            SetFirstAndLastSelectedCellsArray(firstCellArea, lastCellArea);
            Refresh();
            result = true;
         }
         return result;
      }

      /// <summary>
      /// Records the cell, shifts the corners and redraws at once when the shift succeeded.
      /// </summary>
      private bool DrawDrag(Cell currentCell, MovingDirections direction)
      {
         bool result = false;

         if (currentCell != null)
         {
            SetPreviousSelectedCellArea(currentCell);

            if (SetFirstAndLastDragCellAreasArray(currentCell, direction))
            {
               Refresh();
               result = true;
            }
         }
         return result;
      }

      private Rectangle GetRefreshAreaForSelection(AreaDescription firstCellArea, AreaDescription lastCellArea)
      {
         Rectangle refreshArea = Rectangle.Empty;

         if (grid.AllowSelection)
         {
            firstCellArea = GetValidCellAreaForSelection(firstCellArea, lastCellArea);
            lastCellArea = GetValidCellAreaForSelection(lastCellArea, firstCellArea);

            if (firstCellArea != null && lastCellArea != null)
            {
               int width = 0;
               int height = 0;
               CalculateSizeNewSelectArea(firstCellArea, lastCellArea, ref width, ref height);

               if (width > 0 && height > 0)
               {
                  Cell lastCell = grid.Cells[lastCellArea.ColumnIdentifiers[0], lastCellArea.RowIdentifiers[0]];
                  Cell firstCell = grid.Cells[firstCellArea.ColumnIdentifiers[0], firstCellArea.RowIdentifiers[0]];
                  Rectangle oldSelectRect = new Rectangle(maskLocation, maskSize);
                  Rectangle newSelectRect = InitNewSelectRect(firstCell, lastCell, width, height);
                  refreshArea = Rectangle.Union(oldSelectRect, newSelectRect);
               }
            }
         }
         return refreshArea;
      }

      /// <summary>
      /// Draws at once with CreateGraphics, and only when two corners are stored.
      /// </summary>
      private void Refresh()
      {
         if (firstAndLastSelectedCells != null && firstAndLastSelectedCells.Count == 2)
         {
            if (autoScrollingManager.ScrollArea.IsEmpty)
            {
               //don't refresh when autoscrolling is in progress, because the
               //the scrolled area could be overwriten
               using (Graphics g = grid.CreateGraphics())
               {
                  ReDrawGrid(g);
               }
            }
         }
      }

      /// <summary>
      /// Uses the clean grid image as the base, so the previous mask is erased.
      /// </summary>
      private void ReDrawGrid(Graphics graphics)
      {
         RepaintSelectRect(graphics, grid.gridImage);
         AutoScrollAreaPaint(graphics, null, Rectangle.Empty);
      }

      #region Drag Members

      /// <summary>
      /// This grid works out the moved corners. The other grids and the master then draw the same
      /// rows across their own columns. If the move fails, the other grids are repainted so their
      /// masks disappear.
      /// </summary>
      private bool DoDragForAllVertSyncGrids(Cell cell, MovingDirections direction)
      {
         bool result = false;

         if (cell != null)
         {
            if (DrawDrag(cell, direction))
            {
               object firstRowIdentifier = ((AreaDescription)firstAndLastSelectedCells[0]).RowIdentifiers[0];
               object lastRowIdentifier = ((AreaDescription)firstAndLastSelectedCells[1]).RowIdentifiers[0];

               foreach (Grid childGrid in grid.MasterGrid.vertSyncGrids)
               {
                  if (childGrid != grid)
                  {
                     ((SelectionManager)(childGrid.selectionManager)).DrawWholeRowDrag(firstRowIdentifier, lastRowIdentifier);
                  }
               }
               ((SelectionManager)(grid.MasterGrid.selectionManager)).DrawWholeRowDrag(firstRowIdentifier, lastRowIdentifier);
               result = true;
            }
            else
            {
               foreach (Grid childGrid in grid.MasterGrid.vertSyncGrids)
               {
                  if (childGrid != grid)
                  {
                     childGrid.Invalidate();
                  }
               }
               grid.MasterGrid.Invalidate();
            }
         }
         return result;
      }

      #endregion Drag Members
      /// <summary>
      /// The shift is the target row index minus the current cell's row index. Both corners must
      /// still have a row after the shift. For example, from index 5 to index 6 the corners r2 and
      /// r4 must have r3 and r5.
      /// </summary>
      private bool CanDragBottomTop(int curCellRowIdx)
      {
         bool result = false;
         AreaDescription firstCellArea = firstAndLastSelectedCells[0] as AreaDescription;
         AreaDescription lastCellArea = firstAndLastSelectedCells[1] as AreaDescription;
         int prevRowIdx = grid.rows.IndexOf(currentSelectedCellArea.RowIdentifiers[0]);
         int numberOfShiftRows = curCellRowIdx - prevRowIdx;
         object newFirstCellRowIdent = grid.HierarchyManager.ReadNextRow(firstCellArea.RowIdentifiers[0], numberOfShiftRows);
         object newLastCellRowIdent = grid.HierarchyManager.ReadNextRow(lastCellArea.RowIdentifiers[0], numberOfShiftRows);

         if (newFirstCellRowIdent != null && newLastCellRowIdent != null)
         {
            result = true;
         }
         return result;
      }

      /// <summary>
      /// Column counterpart of CanDragBottomTop, using NextVisibleColumn, so hidden columns are
      /// skipped.
      /// </summary>
      private bool CanDragLeftRight(int curCellColumnIdx)
      {
         bool result = false;
         AreaDescription firstCellArea = firstAndLastSelectedCells[0] as AreaDescription;
         AreaDescription lastCellArea = firstAndLastSelectedCells[1] as AreaDescription;
         int prevColIdx = grid.columns.IndexOf(currentSelectedCellArea.ColumnIdentifiers[0]);
         int numberOfShiftCols = curCellColumnIdx - prevColIdx;
         string newFirstCellColIdent = grid.columnCache.NextVisibleColumn(firstCellArea.ColumnIdentifiers[0], numberOfShiftCols);
         string newLastCellColIdent = grid.columnCache.NextVisibleColumn(lastCellArea.ColumnIdentifiers[0], numberOfShiftCols);

         if (newFirstCellColIdent != null && newLastCellColIdent != null)
         {
            result = true;
         }
         return result;
      }

      /// <summary>
      /// The shift is measured from the first corner to the pointer, so the block's first corner
      /// jumps to the pointer's cell. For example, corners (B,r2) to (C,r4) with the pointer at
      /// (D,r2) moving Right shift two columns, giving (D,r2) to (E,r4). A first corner that is not
      /// displayed shifts by one in the given direction. Vertical moves change only rows and
      /// horizontal moves only columns. Other directions need both to succeed.
      /// </summary>
      private bool DoDragBottomTopLeftRight(Cell currentCell, MovingDirections direction)
      {
         bool result = false;
         AreaDescription firstCellArea = firstAndLastSelectedCells[0] as AreaDescription;
         AreaDescription lastCellArea = firstAndLastSelectedCells[1] as AreaDescription;
         int curCellRowIdx = grid.rows.IndexOf(currentCell.AssociatedRow.Identifier);
         int firstCellRowIdx = grid.rows.IndexOf(firstCellArea.RowIdentifiers[0]);
         int curCellColIdx = grid.columns.IndexOf(currentCell.AssociatedColumn.Identifier);
         int firstCellColIdx = grid.columns.IndexOf(firstCellArea.ColumnIdentifiers[0]);
         int rowShiftCount = 0;

         if (firstCellRowIdx == -1)
         {
            rowShiftCount = direction == MovingDirections.Top ? -1 : 1;
         }
         else
         {
            rowShiftCount = curCellRowIdx - firstCellRowIdx;
         }
         int colShiftCount = 0;

         if (firstCellColIdx == -1)
         {
            colShiftCount = direction == MovingDirections.Left ? -1 : 1;
         }
         else
         {
            colShiftCount = curCellColIdx - firstCellColIdx;
         }
         object newFirstCellRowIdent = grid.HierarchyManager.ReadNextRow(firstCellArea.RowIdentifiers[0], rowShiftCount);
         object newLastCellRowIdent = grid.HierarchyManager.ReadNextRow(lastCellArea.RowIdentifiers[0], rowShiftCount);
         string newFirstCellColIdent = null;
         string newLastCellColIdent = null;

         // With locked columns, the block is anchored at the pointer's column and spans the
         // selected column count.
         if (currentCell.AssociatedColumn.Lock || (grid.columns[firstCellColIdx] != null
                                                   && grid.columns[firstCellColIdx].Lock))
         {
            newFirstCellColIdent = currentCell.AssociatedColumn.Identifier;
            newLastCellColIdent = grid.columnCache.NextVisibleColumn(
               newFirstCellColIdent, currentSelection.SelectedAreas[0].ColumnIdentifiers.Length - 1);
         }
         else
         {
            newFirstCellColIdent = grid.columnCache.NextVisibleColumn(firstCellArea.ColumnIdentifiers[0], colShiftCount);
            newLastCellColIdent = grid.columnCache.NextVisibleColumn(lastCellArea.ColumnIdentifiers[0], colShiftCount);
         }

         if (direction == MovingDirections.Bottom ||
             direction == MovingDirections.Top)
         {
            if (newFirstCellRowIdent != null && newLastCellRowIdent != null)
            {
               AreaDescription firstNewArea = new AreaDescription(new string[] { firstCellArea.ColumnIdentifiers[0] },
                                                              new object[] { newFirstCellRowIdent });
               AreaDescription lastNewArea = new AreaDescription(new string[] { lastCellArea.ColumnIdentifiers[0] },
                                                              new object[] { newLastCellRowIdent });
               SetFirstAndLastSelectedCellsArray(firstNewArea, lastNewArea);
               result = true;
            }
         }
         else if (direction == MovingDirections.Right ||
                  direction == MovingDirections.Left)
         {
            if (newFirstCellColIdent != null && newLastCellColIdent != null)
            {
               AreaDescription firstNewArea = new AreaDescription(new string[] { newFirstCellColIdent },
                                                              new object[] { firstCellArea.RowIdentifiers[0] });
               AreaDescription lastNewArea = new AreaDescription(new string[] { newLastCellColIdent },
                                                              new object[] { lastCellArea.RowIdentifiers[0] });
               SetFirstAndLastSelectedCellsArray(firstNewArea, lastNewArea);
               result = true;
            }
         }
         else if (newFirstCellColIdent != null && newLastCellColIdent != null &&
             newFirstCellRowIdent != null && newLastCellRowIdent != null)
         {
            AreaDescription firstNewArea = new AreaDescription(new string[] { newFirstCellColIdent },
                                                           new object[] { newFirstCellRowIdent });
            AreaDescription lastNewArea = new AreaDescription(new string[] { newLastCellColIdent },
                                                           new object[] { newLastCellRowIdent });
            SetFirstAndLastSelectedCellsArray(firstNewArea, lastNewArea);
            result = true;
         }
         return result;
      }

      private bool DoDragBottomTop(Cell currentCell, MovingDirections direction)
      {
         bool result = false;
         AreaDescription firstCellArea = firstAndLastSelectedCells[0] as AreaDescription;
         AreaDescription lastCellArea = firstAndLastSelectedCells[1] as AreaDescription;
         int curCellRowIdx = grid.rows.IndexOf(currentCell.AssociatedRow.Identifier);
         int prevRowIdx = grid.rows.IndexOf(previousSelectedCellArea.RowIdentifiers[0]);
         int numberOfShiftRows = 0;

         if (prevRowIdx == -1)
         {
            numberOfShiftRows = direction == MovingDirections.Top ? -1 : 1;
         }
         else
         {
            numberOfShiftRows = curCellRowIdx - prevRowIdx;
         }
         object newFirstCellRowIdent = grid.HierarchyManager.ReadNextRow(firstCellArea.RowIdentifiers[0], numberOfShiftRows);
         object newLastCellRowIdent = grid.HierarchyManager.ReadNextRow(lastCellArea.RowIdentifiers[0], numberOfShiftRows);

         if (newFirstCellRowIdent != null && newLastCellRowIdent != null)
         {
            AreaDescription firstNewArea = new AreaDescription(new string[] { firstCellArea.ColumnIdentifiers[0] },
                                                           new object[] { newFirstCellRowIdent });
            AreaDescription lastNewArea = new AreaDescription(new string[] { lastCellArea.ColumnIdentifiers[0] },
                                                           new object[] { newLastCellRowIdent });
            SetFirstAndLastSelectedCellsArray(firstNewArea, lastNewArea);
            result = true;
         }
         return result;
      }

      private bool DoDragLeftRight(Cell currentCell, MovingDirections direction)
      {
         bool result = false;
         AreaDescription firstCellArea = firstAndLastSelectedCells[0] as AreaDescription;
         AreaDescription lastCellArea = firstAndLastSelectedCells[1] as AreaDescription;
         int curCellColIdx = grid.columns.IndexOf(currentCell.AssociatedColumn.Identifier);
         int prevColIdx = grid.columns.IndexOf(previousSelectedCellArea.ColumnIdentifiers[0]);
         int numberOfShiftCols = 0;

         if (prevColIdx == -1)
         {
            numberOfShiftCols = direction == MovingDirections.Left ? -1 : 1;
         }
         else
         {
            numberOfShiftCols = curCellColIdx - prevColIdx;
         }
         string newFirstCellRowIdent = null;
         string newLastCellRowIdent = null;

         if (currentCell.AssociatedColumn.Lock || (grid.columns[prevColIdx] != null
                                                   && grid.columns[prevColIdx].Lock))
         {
            newFirstCellRowIdent = currentCell.AssociatedColumn.Identifier;
            newLastCellRowIdent = grid.columnCache.NextVisibleColumn(
               newFirstCellRowIdent, currentSelection.SelectedAreas[0].ColumnIdentifiers.Length - 1);
         }
         else
         {
            newFirstCellRowIdent = grid.columnCache.NextVisibleColumn(firstCellArea.ColumnIdentifiers[0], numberOfShiftCols);
            newLastCellRowIdent = grid.columnCache.NextVisibleColumn(lastCellArea.ColumnIdentifiers[0], numberOfShiftCols);
         }

         if (newFirstCellRowIdent != null && newLastCellRowIdent != null)
         {
            AreaDescription firstNewArea = new AreaDescription(new string[] { newFirstCellRowIdent },
                                                           new object[] { firstCellArea.RowIdentifiers[0] });
            AreaDescription lastNewArea = new AreaDescription(new string[] { newLastCellRowIdent },
                                                           new object[] { lastCellArea.RowIdentifiers[0] });
            SetFirstAndLastSelectedCellsArray(firstNewArea, lastNewArea);
            result = true;
         }
         return result;
      }

      /// <summary>
      /// Drag corner shift used by DrawDrag.
      /// </summary>
      private bool SetFirstAndLastDragCellAreasArray(Cell currentCell, MovingDirections direction)
      {
         return DoDragBottomTopLeftRight(currentCell, direction);
      }

      /// <summary>
      /// Starts from the corners of the first selected area. When all columns are selected, hidden
      /// edge columns are replaced by their nearest visible neighbours. The edge facing the
      /// direction moves to the pointer's row or column. For example, the selection (A,r2) to
      /// (C,r4) with the pointer in r7 moving Bottom gives (A,r2) to (C,r7). None keeps the
      /// selection's own corners. A null cell changes nothing.
      /// </summary>
      private bool SetFirstAndLastAutoFilloutCellAreas(Cell currentCell, MovingDirections direction)
      {
         bool result = false;

         if (currentCell != null)
         {
            AreaDescription firstCellArea = null;
            AreaDescription lastCellArea = null;
            int selectedColumns = currentSelection.SelectedAreas[0].ColumnIdentifiers.Length;
            int selectedRows = currentSelection.SelectedAreas[0].RowIdentifiers.Length;
            string firstSelectedCellColumnIdent = currentSelection.SelectedAreas[0].ColumnIdentifiers[0];
            string lastSelectedCellColumnIdent = currentSelection.SelectedAreas[0].ColumnIdentifiers[selectedColumns - 1];
            object firstSelectedCellRowIdent = currentSelection.SelectedAreas[0].RowIdentifiers[0];
            object lastSelectedCellRowIdent = currentSelection.SelectedAreas[0].RowIdentifiers[selectedRows - 1];

            if (AllColumnsSelected)
            {
               Column firstCol = grid.columnCache[firstSelectedCellColumnIdent];

               if (firstCol != null && !firstCol.Visible)
               {
                  Column nextCol = grid.columnCache.NextVisibleColumn(firstCol);

                  if (nextCol != null)
                  {
                     firstSelectedCellColumnIdent = nextCol.Identifier;
                  }
               }
               Column lastCol = grid.columnCache[lastSelectedCellColumnIdent];

               if (lastCol != null && !lastCol.Visible)
               {
                  Column prevCol = grid.columnCache.PreviousVisibleColumn(lastCol);

                  if (prevCol != null)
                  {
                     lastSelectedCellColumnIdent = prevCol.Identifier;
                  }
               }
            }

            if ((direction & MovingDirections.Top) != 0)
            {
               firstCellArea = new AreaDescription(new string[] { firstSelectedCellColumnIdent },
                  new object[] { currentCell.AssociatedRow.Identifier });
               lastCellArea = new AreaDescription(new string[] { lastSelectedCellColumnIdent },
                  new object[] { lastSelectedCellRowIdent });
            }
            else if ((direction & MovingDirections.Bottom) != 0)
            {
               firstCellArea = new AreaDescription(new string[] { firstSelectedCellColumnIdent },
                  new object[] { firstSelectedCellRowIdent });
               lastCellArea = new AreaDescription(new string[] { lastSelectedCellColumnIdent },
                  new object[] { currentCell.AssociatedRow.Identifier });
            }
            else if ((direction & MovingDirections.Left) != 0)
            {
               firstCellArea = new AreaDescription(new string[] { currentCell.AssociatedColumn.Identifier },
                  new object[] { firstSelectedCellRowIdent });
               lastCellArea = new AreaDescription(new string[] { lastSelectedCellColumnIdent },
                  new object[] { lastSelectedCellRowIdent });
            }
            else if ((direction & MovingDirections.Right) != 0)
            {
               firstCellArea = new AreaDescription(new string[] { firstSelectedCellColumnIdent },
                  new object[] { firstSelectedCellRowIdent });
               lastCellArea = new AreaDescription(new string[] { currentCell.AssociatedColumn.Identifier },
                  new object[] { lastSelectedCellRowIdent });
            }
            else
            {
               firstCellArea = new AreaDescription(new string[] { firstSelectedCellColumnIdent },
                  new object[] { firstSelectedCellRowIdent });
               lastCellArea = new AreaDescription(new string[] { lastSelectedCellColumnIdent },
                  new object[] { lastSelectedCellRowIdent });
            }
            SetFirstAndLastSelectedCellsArray(firstCellArea, lastCellArea);
            result = true;
         }
         return result;
      }
      #endregion

      /// <summary>
      /// Combines the row part and the column part. For example, from (B,r5) to (A,r2) gives
      /// TopLeft.
      /// </summary>
      private MovingDirections GetDirection(AreaDescription firstCellArea, AreaDescription secondCellArea)
      {
         return MovingDirections.None |
            GetDirection(firstCellArea.RowIdentifiers[0], secondCellArea.RowIdentifiers[0]) |
            GetDirection(firstCellArea.ColumnIdentifiers[0], secondCellArea.ColumnIdentifiers[0]);
      }

      /// <summary>
      /// The default row counts as index GetRowCount(), which places it after every real row. For
      /// example, with 10 rows, going from the default row to r3 at index 3 gives Top.
      /// </summary>
      private MovingDirections GetDirection(object firstCellRowIdentifier, object secondCellRowIdentifier)
      {
         MovingDirections direction = MovingDirections.None;
         int firstRowIndex = grid.GridData.GetRowCount();
         int secondRowIndex = grid.GridData.GetRowCount();

         if (firstCellRowIdentifier != AreaDescription.DefaultRow)
         {
            firstRowIndex = grid.GridData.IndexFromRow(firstCellRowIdentifier);
         }

         if (secondCellRowIdentifier != AreaDescription.DefaultRow)
         {
            secondRowIndex = grid.GridData.IndexFromRow(secondCellRowIdentifier);
         }

         if (firstRowIndex > secondRowIndex)
         {
            direction |= MovingDirections.Top;
         }
         else if (firstRowIndex != secondRowIndex)
         {
            direction |= MovingDirections.Bottom;
         }
         return direction;
      }

      /// <summary>
      /// Indices come from the column cache, so the direction follows the column order.
      /// </summary>
      private MovingDirections GetDirection(string firstCellColumnIdentifier, string secondCellColumnIdentifier)
      {
         MovingDirections direction = MovingDirections.None;
         int firstColumnIndex = grid.columnCache.IndexOf(firstCellColumnIdentifier);
         int secondColumnIndex = grid.columnCache.IndexOf(secondCellColumnIdentifier);

         if (firstColumnIndex > secondColumnIndex)
         {
            direction |= MovingDirections.Left;
         }
         else if (firstColumnIndex != secondColumnIndex)
         {
            direction |= MovingDirections.Right;
         }
         return direction;
      }

      /// <summary>
      /// Removes every area that is not a contiguous block of rows, or of columns. The index steps
      /// back after each removal so the area that moved into that slot is checked too. Cells of
      /// removed rows are restyled after the removal, so they lose their selected look. The checked
      /// flag limits this to one run per Selection.
      /// </summary>
      private void CheckSelectionEntire(bool forRows)
      {
         if (currentSelection != null)
         {
            for (int selectedAreaIndex = 0; selectedAreaIndex < currentSelection.SelectedAreas.Count; selectedAreaIndex++)
            {
               if ((forRows ? CheckRowsEntire((object[])currentSelection.SelectedAreas[selectedAreaIndex].RowIdentifiers) :
                                                     CheckColumnsEntire(currentSelection.SelectedAreas[selectedAreaIndex].ColumnIdentifiers)) == false)
               {
                  // Remove selected area if it is not entire:
                  AreaDescription removeArea = currentSelection.SelectedAreas[selectedAreaIndex];
                  currentSelection.SelectedAreas.Remove(removeArea);
                  selectedAreaIndex--;

                  // Redraw selected cells which are not visible because of entire selction mode:
                  foreach (object rowIdent in (object[])removeArea.RowIdentifiers)
                  {
                     Row row = grid.rows[rowIdent];

                     if (row != null)
                     {
                        foreach (Cell cell in row.ContainedCells)
                        {
                           this.SetCellStyle(cell);
                        }
                     }
                  }
               }
            }

            if (forRows)
            {
               currentSelection.SelectedAreas.CheckedForRowBlockSelection = true;
            }
            else
            {
               currentSelection.SelectedAreas.CheckedForColumnBlockSelection = true;
            }
         }
      }

      /// <summary>
      /// Walks the rows with ReadNextRow, and each identifier must equal the expected next row. For
      /// example, {r1, r2, r4} fails at r4, where r3 was expected. A first row unknown to the grid
      /// data gives false, and an empty array gives true.
      /// </summary>
      private bool CheckRowsEntire(object[] rowIdentifiers)
      {
         if (rowIdentifiers.Length > 0)
         {
            object expectedRowIdent = null;

            if (rowIdentifiers[0] == AreaDescription.DefaultRow)
            {
               expectedRowIdent = rowIdentifiers[0];
            }
            else
            {
               expectedRowIdent = grid.GridData.IndexFromRow(rowIdentifiers[0]) > -1 ? rowIdentifiers[0] : null;
            }

            if (expectedRowIdent != null)
            {
               foreach (object foundRowIdent in rowIdentifiers)
               {
                  if (!foundRowIdent.Equals(expectedRowIdent))
                  {
                     return false;
                  }
                  expectedRowIdent = grid.HierarchyManager.ReadNextRow(foundRowIdent, 1);

                  if (foundRowIdent == null)
                  {
                     break;
                  }
               }
            }
            else
            {
               return false;
            }
         }
         return true;
      }

      /// <summary>
      /// Row modes and a selection of all columns always count as contiguous. Otherwise the visible
      /// column order decides. An empty array gives false.
      /// </summary>
      private bool CheckColumnsEntire(string[] columnIdentifiers)
      {
         bool result = false;

         if (columnIdentifiers.Length > 0)
         {
            if (grid.SelectionMode == SelectionMode.MultipleRow ||
                grid.SelectionMode == SelectionMode.SingleRow ||
                AllColumnsSelected)
            {
               result = true;
            }
            else
            {
               result = IsSelectedColumnsFollow(columnIdentifiers);
            }
         }
         return result;
      }

      /// <summary>
      /// Each identifier must be the next visible column after the one before it. The check stops
      /// as soon as no next visible column exists. For example, {A,B,D} fails at D when C is
      /// visible. A first column unknown to the cache gives false.
      /// </summary>
      private bool IsSelectedColumnsFollow(string[] columnIdentifiers)
      {
         bool result = false;

         if (columnIdentifiers.Length > 0)
         {
            string expectedColumnIdent = grid.columnCache.IndexOf(columnIdentifiers[0]) > -1 ?
               columnIdentifiers[0] : null;

            if (expectedColumnIdent != null)
            {
               foreach (string foundColumnIdent in columnIdentifiers)
               {
                  if (!(foundColumnIdent == expectedColumnIdent))
                  {
                     return false;
                  }
                  expectedColumnIdent = grid.columnCache.NextVisibleColumn(foundColumnIdent, 1);

                  if (expectedColumnIdent == null)
                  {
                     break;
                  }
               }
               result = true;
            }
         }
         return result;
      }

      /// <summary>
      /// Removes a specified column from a selection area.
      /// </summary>
      /// <param name="selectedArea">The selection area where the column should be removed from.</param>
      /// <param name="columnIdentifier">The column identifier which should be removed.</param>
      protected void RemoveColumnFromSelection(AreaDescription selectedArea, string columnIdentifier)
      {
         // Builds a one-shorter array: the first copy takes the leading items and the second
         // overwrites from the removed index onward. For example, {A,B,C,D} without index 1: the
         // first copy gives {A,B,C}, the second writes {C,D} from index 1, giving {A,C,D}. A
         // single column leaves an empty array.
         if (currentSelection != null)
         {
            string[] currentColumnIdentifiers = selectedArea.ColumnIdentifiers;
            int columnIdentifierIndex = Array.IndexOf(currentColumnIdentifiers, columnIdentifier);

            if (columnIdentifierIndex > -1)
            {
               int arrayLength = currentColumnIdentifiers.Length - 1;
               string[] columnIdentifiers = new string[arrayLength];

               if (columnIdentifiers.Length > 0)
               {
                  Array.Copy(currentColumnIdentifiers, 0, columnIdentifiers, 0, arrayLength);
                  Array.Copy(currentColumnIdentifiers,
                                     columnIdentifierIndex + 1, columnIdentifiers,
                                     columnIdentifierIndex,
                                     arrayLength - columnIdentifierIndex);
               }
               selectedArea.ColumnIdentifiers = columnIdentifiers;
            }
         }
      }

      #region IDisposable Members

      /// <summary>
      /// Releases all resources that are used by the grid along with its children.
      /// </summary>
      public void Dispose()
      {
         // Removal works with new delegates because they equal the subscribed ones by target and
         // method.
         grid.BaseControl.LocationChanged -= new EventHandler(OnClientRectChanged);
         grid.BaseControl.SizeChanged -= new EventHandler(OnClientRectChanged);
         grid.BaseControl.ControlAdded -= new ControlEventHandler(OnClientRectChanged);
         grid.BaseControl.ControlRemoved -= new ControlEventHandler(OnClientRectChanged);

         // Resets the running operation while the timer and the auto-scroll manager still exist.
         OnDisposeClearGridSelection();

         if (virtualGridImageForRefresh != null)
         {
            virtualGridImageForRefresh.Dispose();
            virtualGridImageForRefresh = null;
         }

         // Stops the timer, detaches its handler and disposes it, so no tick arrives afterwards.
         if (selectionTimer != null)
         {
            selectionTimer.Enabled = false;
            selectionTimer.Tick -= new EventHandler(TimerEventProcessor);
            selectionTimer.Dispose();
            selectionTimer = null;
         }

         if (autoScrollingManager != null)
         {
            autoScrollingManager.Dispose();
            autoScrollingManager = null;
         }
      }

      /// <summary>
      /// Runs only when something is selected. It closes editing and ends the process without
      /// clearing the selection.
      /// </summary>
      private void OnDisposeClearGridSelection()
      {
         if (currentSelection != null)
         {
            grid.CloseEditing(false);
            DoFinishSelectionProcess(false);
         }
      }

      #endregion

      #region CellStyle Changes
      /// <summary>
      /// Drag borders and the fill handle are set only for selected cells that are not marked to
      /// ignore them and do not belong to the default row. All other cells have both cleared.
      /// </summary>
      private void InitializeSelectedCellPaintings(AreaDescription selectedArea, Cell cell)
      {
         if ((cell.CellStyle & Cell.CellStyles.IgnoreDragAndDropPaintings) == 0 &&
             (cell.CellStyle & Cell.CellStyles.Selected) > 0 &&
             cell.AssociatedRow.Identifier != AreaDescription.DefaultRow)
         {
            InitializeCellDragDropPaintings(selectedArea, cell);
            InitializeCellAutoFilloutPaintings(selectedArea, cell);
         }
         else
         {
            cell.DragDropPainting = Cell.DragDropPaintings.None;
            cell.AutoFilloutPainting = Cell.AutoFilloutPaintings.None;
         }
      }

      /// <summary>
      /// Draws borders only on the outer edges of the selected block: the top on its first row, the
      /// bottom on its last real row (the row before a trailing default row), and the left or right
      /// where the neighbouring visible column is not in the area. For example, with columns {B,C},
      /// a cell in C gets Right when D is visible. Requires grid.AllowDrag.
      /// </summary>
      private void InitializeCellDragDropPaintings(AreaDescription selectedArea, Cell cell)
      {
         if (selectedArea != null && (cell.CellStyle & Cell.CellStyles.Selected) > 0)
         {
            cell.DragDropPainting = Cell.DragDropPaintings.None;

            if (grid.AllowDrag)
            {
               object firstSelectedRowIdent = selectedArea.RowIdentifiers[0];
               object lastSelectedRowIdent = selectedArea.RowIdentifiers[selectedArea.RowIdentifiers.Length - 1];

               if (lastSelectedRowIdent == AreaDescription.DefaultRow)
               {
                  lastSelectedRowIdent = selectedArea.RowIdentifiers[selectedArea.RowIdentifiers.Length - 2];
               }

               if (lastSelectedRowIdent == cell.AssociatedRow.Identifier)
               {
                  cell.DragDropPainting |= Cell.DragDropPaintings.Bottom;
               }

               if (firstSelectedRowIdent == cell.AssociatedRow.Identifier)
               {
                  cell.DragDropPainting |= Cell.DragDropPaintings.Top;
               }

               Column nextCol = grid.columnCache.NextVisibleColumn(cell.AssociatedColumn);
               Column prevCol = grid.columnCache.PreviousVisibleColumn(cell.AssociatedColumn);

               if (nextCol == null || Array.IndexOf(selectedArea.ColumnIdentifiers, nextCol.Identifier) < 0)
               {
                  cell.DragDropPainting |= Cell.DragDropPaintings.Right;
               }

               if (prevCol == null || Array.IndexOf(selectedArea.ColumnIdentifiers, prevCol.Identifier) < 0)
               {
                  cell.DragDropPainting |= Cell.DragDropPaintings.Left;
               }
            }
         }
      }

      /// <summary>
      /// The fill handle sits on the last real row of the area. It is shown only when auto-fill-out
      /// is allowed and no Ctrl row toggle is running.
      /// </summary>
      private void InitializeCellAutoFilloutPaintings(AreaDescription selectedArea, Cell cell)
      {
         if (selectedArea != null && (cell.CellStyle & Cell.CellStyles.Selected) > 0)
         {
            cell.AutoFilloutPainting = Cell.AutoFilloutPaintings.None;

            if (grid.AllowAutoFillout && SelectionType != SelectionTypes.SeparateRowSelection)
            {
               object lastSelectedRowIdent = selectedArea.RowIdentifiers[selectedArea.RowIdentifiers.Length - 1];

               if (lastSelectedRowIdent == AreaDescription.DefaultRow)
               {
                  lastSelectedRowIdent = selectedArea.RowIdentifiers[selectedArea.RowIdentifiers.Length - 2];
               }

               if (DrawAllLastRowSelectedCellsAutoFillout)
               {
                  if (lastSelectedRowIdent == cell.AssociatedRow.Identifier)
                  {
                     cell.AutoFilloutPainting = Cell.AutoFilloutPaintings.BottomRight;
                  }
               }
               else
               {
                  Column nextCol = grid.columnCache.NextVisibleColumn(cell.AssociatedColumn);

                  if (lastSelectedRowIdent == cell.AssociatedRow.Identifier && 
                     (nextCol == null || Array.IndexOf(selectedArea.ColumnIdentifiers, nextCol.Identifier) < 0))
                  {
                     cell.AutoFilloutPainting = Cell.AutoFilloutPaintings.BottomRight;
                  }
               }
            }
         }
      }

      /// <summary>
      /// Resets the style to Normal, then adds Selected when an area contains the cell,
      /// EditButtonVisible according to the grid's edit button mode, and finally Active according
      /// to the grid. Returns the containing area, or null.
      /// </summary>
      private AreaDescription InitializeCellStyleInCurrentGridSelection(Cell cell)
      {
         AreaDescription selectedArea = null;

         if (cell != null)
         {
            cell.CellStyle = Cell.CellStyles.Normal;

            if (currentSelection != null)
            {
               selectedArea = currentSelection.SelectedAreas.ContainsArea(cell.AssociatedRow.Identifier,
                  cell.AssociatedColumn.Identifier);

               if (selectedArea != null)
               {
                  cell.CellStyle = Cell.CellStyles.Selected;
               }

               #region add the EditButtonVisible flag

               if (grid.EditButtonMode == EditButtonModes.None)
               {
                  return selectedArea;
               }

               if (grid.EditButtonMode == EditButtonModes.Selection)
               {
                  // An exact comparison works here because CellStyle was just set to Selected
                  // alone.
                  if (cell.CellStyle == Cell.CellStyles.Selected)
                  {
                     cell.CellStyle |= Cell.CellStyles.EditButtonVisible;
                  }
               }
               else if (grid.EditButtonMode == EditButtonModes.RowExtendedWhenOneCellSelected &&
                  grid.IsSingleCellSelected && currentSelection.SelectedAreas[0].RowIdentifiers[0] == cell.AssociatedRow.Identifier)
               {
                  cell.CellStyle |= Cell.CellStyles.EditButtonVisible;
               }
               #endregion add the EditButtonVisible flag
            }
            #region add the active flag

            if (grid.Active)
            {
               cell.CellStyle |= Cell.CellStyles.Active;
            }
            else
            {
               cell.CellStyle &= (~Cell.CellStyles.Active);
            }
            #endregion add the active flag
         }
         return selectedArea;
      }

      #endregion CellStyle Changes

      #region CTRL-Key Operation

      /// <summary>
      /// Sets the type on the master grid and on every synchronised grid. This grid changes only
      /// when it is one of them.
      /// </summary>
      private void SetSelectionTypeForVertSyncGrids(SelectionTypes selectionType)
      {
         GetSelectionManager(grid.MasterGrid).SetSelectionType(selectionType);

         foreach (Grid childGrid in grid.MasterGrid.vertSyncGrids)
         {
            GetSelectionManager(childGrid).SetSelectionType(selectionType);
         }
      }

      /// <summary>
      /// Manages the DoCtrlKeySelection event and all other necessary function calls
      /// </summary>
      /// <returns>true when the key event was handled</returns>
      protected bool DoCtrlKeySelection(Cell currentCell)
      {
         // Works in MultipleRow mode only. Every grid switches to SeparateRowSelection so that
         // CreateSelection toggles the clicked row on each of them without scrolling; the finally
         // block switches them all back to Normal. Exceptions are swallowed and give false.
         bool result = false;

         if (grid.SelectionMode == SelectionMode.MultipleRow && currentCell != null)
         {
            try
            {
               SetSelectionTypeForVertSyncGrids(SelectionTypes.SeparateRowSelection);
               CreateSelection(new string[] { currentCell.AssociatedColumn.Identifier },
                                               new object[] { currentCell.AssociatedRow.Identifier }, false);
               result = true;
            }
            catch
            {
               SetSelectionTypeForVertSyncGrids(SelectionTypes.Normal);
               result = false;
            }
            finally
            {
               SetSelectionTypeForVertSyncGrids(SelectionTypes.Normal);
            }
         }
         return result;
      }
      #endregion

      #region SHIFT-Key Operation methods

      /// <summary>
      /// Manages the DoSHIFTKeySelection event and all other necessary function calls
      /// </summary>
      /// <returns>true when the key event was handled</returns>
      protected bool DoShiftKeySelection(Cell currentCell)
      {
         // The anchor is the stored first corner, or the first cell of a single area. The
         // rectangle from the anchor to the current cell becomes the new selection without
         // scrolling. Afterwards anchor and current cell are stored again, so the next Shift keeps
         // the same anchor. With several areas and no stored anchor, nothing happens.
         bool result = false;

         // first fetch the surrounding selected column and row identifiers.
         if (currentCell != null)
         {
            AreaDescription previousCellArea = null;
            AreaDescription lastCellArea = new AreaDescription(new string[] { currentCell.AssociatedColumn.Identifier },
                                                                             new object[] { currentCell.AssociatedRow.Identifier });
            AreaDescription newArea = null;

            if (currentSelection != null && currentSelection.SelectedAreas.Count > 0)
            {
               if (currentSelection.SelectedAreas.FirstCellAreaSelected != null)
               {
                  previousCellArea = currentSelection.SelectedAreas.FirstCellAreaSelected;
               }
               else if (currentSelection.SelectedAreas.IsSingleSelectionArea)
               {
                  string firstCellColIdent = currentSelection.SelectedAreas[0].ColumnIdentifiers[0];
                  object firstCellRowIdent = currentSelection.SelectedAreas[0].RowIdentifiers[0];
                  previousCellArea = new AreaDescription(new string[] { firstCellColIdent },
                                                                       new object[] { firstCellRowIdent });
               }

               if (previousCellArea != null)
               {
                  newArea = ReadSelectedArea(previousCellArea, lastCellArea, true);
               }
            }

            if (newArea != null)
            {
               try
               {
                  CreateSelection(newArea.ColumnIdentifiers,
                                               (object[])newArea.RowIdentifiers, false);
                  currentSelection.SelectedAreas.SetFirstAndLastSelectedCells(previousCellArea, lastCellArea);
                  result = true;
               }
               catch
               {
                  result = false;
               }
            }
         }
         return result;
      }

      /// <summary>
      /// The default row is mapped to BottomRow for the index lookups. Both corners on the default
      /// row give just the default row. One corner on it, with both corners at the same index,
      /// gives the real row plus the default row, in an order that depends on inOrder. Otherwise
      /// the row range is collected between the indices. Category columns, row modes and a
      /// selection of all columns take every column.
      /// </summary>
      protected AreaDescription ReadSelectedArea(AreaDescription firstCellArea,
                                                 AreaDescription lastCellArea,
                                                 bool inOrder)
      {
         object firstCellRowIdent = firstCellArea.RowIdentifiers[0];
         int defaultRow = -1;

         if (firstCellRowIdent == AreaDescription.DefaultRow)
         {
            firstCellRowIdent = AreaDescription.BottomRow;
            defaultRow = 0;
         }
         object lastCellRowIdent = lastCellArea.RowIdentifiers[0];

         if (lastCellRowIdent == AreaDescription.DefaultRow)
         {
            lastCellRowIdent = AreaDescription.BottomRow;
            defaultRow = 1;
         }
         int firstCellRowIndex = grid.GridData.IndexFromRow(firstCellRowIdent);
         int lastCellRowIndex = grid.GridData.IndexFromRow(lastCellRowIdent);
         object[] visibleRowIdents = null;

         if (defaultRow > -1 && lastCellRowIdent == firstCellRowIdent)
         {
            defaultRow = -1;
            visibleRowIdents = new object[1];
            visibleRowIdents[0] = AreaDescription.DefaultRow;
         }
         else if (firstCellRowIndex == lastCellRowIndex && defaultRow > -1)
         {
            visibleRowIdents = new object[2];

            if (inOrder)
            {
               if (defaultRow == 0)
               {
                  visibleRowIdents[0] = lastCellArea.RowIdentifiers[0];
               }
               else
               {
                  visibleRowIdents[0] = firstCellArea.RowIdentifiers[0];
               }
               visibleRowIdents[1] = AreaDescription.DefaultRow;
            }
            else
            {
               if (defaultRow == 0)
               {
                  visibleRowIdents[0] = AreaDescription.DefaultRow;
                  visibleRowIdents[1] = lastCellArea.RowIdentifiers[0];
               }
               else
               {
                  visibleRowIdents[0] = firstCellArea.RowIdentifiers[0];
                  visibleRowIdents[1] = AreaDescription.DefaultRow;
               }
            }
         }
         else
         {
            bool addDefaultRow = defaultRow > -1;
            ArrayList visibleRowArray = GetVisibleRowIdents(firstCellRowIndex, lastCellRowIndex, addDefaultRow, inOrder);

            if (visibleRowArray != null)
            {
               visibleRowIdents = new object[visibleRowArray.Count];
               visibleRowArray.CopyTo(visibleRowIdents);
            }
         }
         string[] visibleColumnIdents = null;
         int firstCellColumnIndex = grid.Columns.IndexOf(firstCellArea.ColumnIdentifiers[0]);
         int lastCellColumnIndex = grid.Columns.IndexOf(lastCellArea.ColumnIdentifiers[0]);

         if ((firstCellArea.ColumnIdentifiers[0] == "_categorycolumn_") ||
             (lastCellArea.ColumnIdentifiers[0] == "_categorycolumn_") ||
             grid.SelectionMode == SelectionMode.MultipleRow ||
             grid.SelectionMode == SelectionMode.SingleRow ||
             AllColumnsSelected)
         {
            visibleColumnIdents = grid.GetAllOrderedColumnIdentifiers();
         }
         else
         {
            ArrayList visibleColumnArray = GetVisibleColumnIdents(firstCellColumnIndex, lastCellColumnIndex, inOrder);

            if (visibleColumnArray != null)
            {
               visibleColumnIdents = new string[visibleColumnArray.Count];
               visibleColumnArray.CopyTo(visibleColumnIdents);
            }
         }
         return new AreaDescription(visibleColumnIdents, visibleRowIdents);
      }

      /// <summary>
      /// Ascending when the last index is larger. Otherwise the range runs from the last index to
      /// the first, ascending only if inOrder is set. For example, first 7 and last 3 with inOrder
      /// false give 7, 6, 5, 4, 3.
      /// </summary>
      protected ArrayList GetVisibleRowIdents(int firstCellRowIdx, int lastCellRowIdx, bool defaultRow, bool inOrder)
      {
         ArrayList result = null;

         if (lastCellRowIdx > firstCellRowIdx)
         {
            result = GetVisibleRowsAllBetween(firstCellRowIdx, lastCellRowIdx, defaultRow, true);
         }
         else
         {
            result = GetVisibleRowsAllBetween(lastCellRowIdx, firstCellRowIdx, defaultRow, inOrder);
         }
         return result;
      }

      /// <summary>
      /// Both bounds are included and indices without a row are skipped. The default row goes at
      /// the end of an ascending list and at the start of a descending one, which keeps it at the
      /// far end of the range.
      /// </summary>
      protected ArrayList GetVisibleRowsAllBetween(int lowerIndex, int biggerIndex, bool defaultRow, bool ascendingOrder)
      {
         ArrayList rowIdentifiers = new ArrayList();

         if (ascendingOrder)
         {
            for (int index = lowerIndex; index <= biggerIndex; index++)
            {
               object rowIdentifier = grid.GridData.RowFromIndex(index);

               if (rowIdentifier != null)
               {
                  rowIdentifiers.Add(rowIdentifier);
               }
            }
            if (defaultRow)
            {
               rowIdentifiers.Add(AreaDescription.DefaultRow);
            }
         }
         else
         {
            if (defaultRow)
            {
               rowIdentifiers.Add(AreaDescription.DefaultRow);
            }
            for (int index = biggerIndex; lowerIndex <= index; index--)
            {
               object rowIdentifier = grid.GridData.RowFromIndex(index);

               if (rowIdentifier != null)
               {
                  rowIdentifiers.Add(rowIdentifier);
               }
            }
         }
         return rowIdentifiers;
      }

      /// <summary>
      /// Same ordering rule as GetVisibleRowIdents, applied to column indices.
      /// </summary>
      protected ArrayList GetVisibleColumnIdents(int firstCellColumnIdx, int lastCellColumnIdx, bool inOrder)
      {
         ArrayList result = null;

         if (lastCellColumnIdx > firstCellColumnIdx)
         {
            result = GetVisibleColumnsAllBetween(firstCellColumnIdx, lastCellColumnIdx, true);
         }
         else
         {
            result = GetVisibleColumnsAllBetween(lastCellColumnIdx, firstCellColumnIdx, inOrder);
         }
         return result;
      }

      /// <summary>
      /// Both bounds are included. Hidden or missing columns are skipped.
      /// </summary>
      private ArrayList GetVisibleColumnsAllBetween(int lowerIndex, int biggerIndex, bool ascendingOrder)
      {
         ArrayList result = new ArrayList();

         if (ascendingOrder)
         {
            for (int index = lowerIndex; index <= biggerIndex; index++)
            {
               Column column = grid.Columns[index];

               if (column != null && column.Visible)
               {
                  result.Add(column.Identifier);
               }
            }
         }
         else
         {
            for (int index = biggerIndex; lowerIndex <= index; index--)
            {
               Column column = grid.Columns[index];

               if (column != null && column.Visible)
               {
                  result.Add(column.Identifier);
               }
            }
         }
         return result;
      }

      #endregion

      #endregion // Methods

      #endregion // Selection Members

      #endregion // Member variables
   }
}
