/*
 * Creates, sizes and removes a grid's vertical and horizontal scroll bars, and turns their scroll
 * events into row and column moves on the owning grid. Calc*ScrollbarValues measure rows and
 * columns against the client area, Init*Scrolling add or remove a bar from those numbers, and
 * Set*ScrollbarValues load its range; SwitchScrolling runs these in that order and repeats a pass
 * when adding or removing a bar changed the client size. Scroll events pass through
 * OnVerticalScroll or OnHorizontalScroll, which pick a target row or column, then Process*Scroll
 * moves the grid and stores the new value both in the bar and in a cached field used to compute
 * the next step. Bar values carry an offset of Minimum, so the public value properties subtract it
 * to give a 0-based position. The public Scroll* methods act on the master grid's manager when the
 * grid is in slave mode, and SelectEventArgs carries a selection as event data.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
    internal class ScrollManager : IDisposable
    {
        #region CLASS DATA
        /// <summary>
        /// Vertical bar with ControlStyles.Selectable turned off, so it cannot receive the input
        /// focus.
        /// </summary>
        protected class GridVScrollBar : VScrollBar
        {
            public GridVScrollBar() : base()
            {
                SetStyle(ControlStyles.Selectable,false);
            }
        }
#endregion

        #region MEMBER DATA
        protected Grid grid;
        /// <summary>
        /// In this class only the NoGap flag of the horizontal mode is read, in
        /// ProcessHorizontalScroll; the vertical mode is only stored and returned.
        /// </summary>
        protected ScrollMode horizontalScrollMode = ScrollMode.Auto | ScrollMode.NoGap;
        protected ScrollMode verticalScrollMode = ScrollMode.Auto | ScrollMode.NoGap;		
        /// <summary>
        /// When positive, used as the width of a new vertical bar and the height of a new
        /// horizontal panel; ScrollerThickness returns it while no bar exists.
        /// </summary>
        protected int scrollerThickness;
        /// <summary>
        /// Count of scrollable columns; used as the horizontal bar's Maximum.
        /// </summary>
        protected int NumOfColumns;
        protected int NumOfRows;
        /// <summary>
        /// Whole rows that fit the client height, at least 1; used as the vertical bar's Minimum.
        /// </summary>
        protected int NumOfVisibleRows;
        /// <summary>
        /// Last raw vertical bar value applied (including the Minimum offset); the difference to an
        /// event's NewValue gives how many rows to move.
        /// </summary>
        protected int VScrollerValue;
        /// <summary>
        /// Last raw horizontal bar value applied, kept in step with hScrollPanel.Value by
        /// ProcessHorizontalScroll and the value setter.
        /// </summary>
        protected int HScrollerValue;
        protected ScrollManager.GridVScrollBar VScroller;
        protected HScrollPanel hScrollPanel;
        /// <summary>
        /// One-shot flag: read through SuppressUpdateForNextScroll, which clears it on every read.
        /// </summary>
        private bool suppressUpdateForNextScroll;
        /// <summary>
        /// Sum of the widths of the locked columns, which never scroll; the horizontal bar is
        /// translated by this amount.
        /// </summary>
        protected int xOffsetLockedColumns;
        /// <summary>
        /// Number of extra first-column positions needed to bring every scrollable column into
        /// view; zero means no horizontal bar is needed.
        /// </summary>
        protected int horizontalScrollSteps;
        /// <summary>
        /// Spare pixels left at the right when scrolled fully right; when nonzero,
        /// HorizontalGapCorrection fills it with the column to the left.
        /// </summary>
        protected int horizontalGap;
        #endregion

        /*-------------------------------------------------------------------------------------------------
         * Constructor */
        public ScrollManager(Grid grid)
        {
            // The field is assigned before the check, and a null grid raises a GridException with
            // reason MissingData.
            this.grid = grid;
            if (this.grid == null)
            {
                throw new GridException("Associated grid may not be null", GridException.ReasonID.MissingData);
            }
        }
        #region PROPERTIES
        public ScrollMode HorizontalScrollMode
        {
            get { return this.horizontalScrollMode; }
            set { this.horizontalScrollMode = value; }
        }

        public ScrollMode VerticalScrollMode
        {
            get { return this.verticalScrollMode; }
            set { this.verticalScrollMode = value; }
        }
        /*-------------------------------------------------------------------------------------------------
         * ScrollerThickness property */
        public int ScrollerThickness
        {
            get
            {
                // The horizontal panel's height takes precedence when both bars exist; the stored
                // value only comes back when neither bar is present.
                if (IsHorizontalScrollbarActive)
                {
                    return (this.hScrollPanel.Height);
                }
                if (IsVerticalScrollbarActive)
                {
                    return (this.VScroller.Width);
                }  
                return (this.scrollerThickness);
            }
            set
            {
                this.scrollerThickness = value;
            }
        }
        #endregion

        #region EVENT HANDLING

        /// <summary>
        /// Asks the hierarchy manager for the row that lies diffScrollValue rows away from
        /// rowIdent; a negative difference moves upward.
        /// </summary>
        protected object GetDestinationRowIdent(object rowIdent, int diffScrollValue)
        {
            return (grid.HierarchyManager.ReadNextRow(rowIdent, diffScrollValue));
        }

        /*-------------------------------------------------------------------------------------------------
         * OnVScroll: Is called when we need to scroll vertically (event) */
        private void OnVerticalScroll(object sender, ScrollEventArgs e)
        {
            switch (e.Type)
            {
                /* Scroll by line or by thumb tracking */
                case ScrollEventType.SmallDecrement:
                case ScrollEventType.SmallIncrement:
                case ScrollEventType.ThumbTrack:
                    // Line moves and thumb drags move by the raw difference: with VScrollerValue
                    // 10 and NewValue 13 the new top row is three rows below the current top row
                    // (rows[0]). Nothing happens when no rows are shown or the value did not
                    // change.
                    if ((this.grid.rows.Count > 0) && (e.NewValue != this.VScrollerValue))
                    {
                        int diffScrollValue = e.NewValue - this.VScrollerValue;
                        object firstVisibleRow = GetDestinationRowIdent(this.grid.rows[0].Identifier, diffScrollValue);
                        ProcessVerticalScroll(firstVisibleRow, e.NewValue);
                    }
                    break;
                /* Page down */
                case ScrollEventType.LargeIncrement:
                    // Page down steps by the number of displayed rows, clamped so VScrollerValue
                    // plus the step never exceeds Maximum: value 45, step 8, Maximum 50 gives a
                    // step of 5 and a new value of 50.
                    if ((this.grid.rows.Count > 0) && (VerticalScrollbarValue < VerticalScrollbarMaxValue))
                    {
                        int largedec = GetVerticalNumberLargeIncrement();
                        object firstVisibleRow;
                        if (largedec + this.VScrollerValue > VScroller.Maximum)
                        {
                            largedec = VScroller.Maximum - this.VScrollerValue;
                            firstVisibleRow = grid.HierarchyManager.ReadNextRow(this.grid.rows[0].Identifier, largedec);
                        }
                        else
                        {
                            firstVisibleRow = grid.HierarchyManager.ReadNextRow(this.grid.rows[0].Identifier, largedec);
                        }
                        
                        largedec += this.VScrollerValue;

                        // Writing the computed position back into the event makes the scroll bar
                        // show that value instead of its own page step.
                        e.NewValue = largedec;

                        ProcessVerticalScroll(firstVisibleRow, largedec);
                    }
                    break;
                /* Page up */
                case ScrollEventType.LargeDecrement:
                    // Page up steps by the row count of a page above the current top, clamped at
                    // Minimum: value 24, step 10, Minimum 20 gives a step of 4 and a new value of
                    // 20.
                    if ((this.grid.rows.Count > 0) && (VerticalScrollbarValue > 0))
                    {
                        int largedec = GetVerticalNumberLargeDecrement();
                        object firstVisibleRow = null;
                        if (this.VScrollerValue - largedec < VScroller.Minimum)
                        {
                            largedec = this.VScrollerValue - VScroller.Minimum;
                            firstVisibleRow = grid.HierarchyManager.ReadNextRow(this.grid.rows[0].Identifier, -largedec);
                        }
                        else
                        {
                            firstVisibleRow = grid.HierarchyManager.ReadNextRow(this.grid.rows[0].Identifier, -largedec);
                        }
                        
                        largedec = this.VScrollerValue - largedec;

                        e.NewValue = largedec;

                        ProcessVerticalScroll(firstVisibleRow, largedec);
                    }
                    break;
            }
        }

        /// <summary>
        /// Moves the grid first and only then updates the bar and the cache, so if MoveByRow throws
        /// the exception is logged and the bar keeps its old position. A null row identifier moves
        /// to AreaDescription.BottomRow instead.
        /// </summary>
        private void ProcessVerticalScroll(object startRowIdentifier, int newValue)
        {
            try
            {
                if (startRowIdentifier == null)
                {
                    // Reading SuppressUpdateForNextScroll clears the flag, so a suppression
                    // requested by ScrollVertical covers just this one move.
                    grid.MoveByRow(DataBinding.AreaDescription.BottomRow, !this.SuppressUpdateForNextScroll);
                }
                else
                {
                    grid.MoveByRow(startRowIdentifier, !this.SuppressUpdateForNextScroll);
                }

                /* Get position to scroll to and set the new value */
                VScroller.Value = VScrollerValue = newValue;
            }
            catch (SystemException e)
            {
                GridDebug.AddMessageToLogFile(this, e);
            }
        }
        
        /// <summary>
        /// Takes the row one above the current top, converts it to a data index, and asks the
        /// hierarchy manager how many rows a page holds from there.
        /// </summary>
        private int GetVerticalNumberLargeDecrement()
        {
            // Get the data index of the first row
            object firstrow = grid.HierarchyManager.ReadNextRow(this.grid.rows[0].Identifier, -1);
            int firstvisible = grid.GridData.IndexFromRow(firstrow);

            /* Get number of rows we have to scroll 
             * by since we are scrolling by a page. */                                        
            return grid.HierarchyManager.GetPageNumberOfRows(firstvisible);
        }

        /// <summary>
        /// Steps by the displayed row count, less one when the last row is cut off at the bottom:
        /// 12 rows with the last one ending at 310 in a 300-pixel client give 11, so the cut row
        /// becomes the new top. With a single row no reduction is made, so the page still moves by
        /// one.
        /// </summary>
        private int GetVerticalNumberLargeIncrement()
        {
            int number = this.grid.rows.Count;

            Row lastrow = this.grid.rows.Last;
            if ((lastrow.YOffset + lastrow.Height > this.grid.ClientSize.Height) && (number > 1))
            {
                number--;
            }

            return (number);
        }

        /// <summary>
        /// Starts from the last displayed column; if it fits fully (or is the only column) the next
        /// visible column becomes the new first one, otherwise the cut-off last column does. The
        /// index is clamped by GetScrollbarIndexForColumn and the column is read back from that
        /// index, so column and index always agree.
        /// </summary>
        protected void CalcPageRightScroll(out Column startCol, out int scrollIdx)
        {
            startCol = grid.columns.Last;
            if (startCol.XOffset + startCol.Width <= grid.ClientSize.Width || grid.columns.Count == 1)
            {
                Column nextCol = this.grid.columnCache.NextVisibleColumn(startCol);
                if (nextCol != null)
                {
                    startCol = nextCol;
                }
            }
            
            scrollIdx = GetScrollbarIndexForColumn(startCol.Identifier);

            startCol = grid.columnCache.GetColumnFromScrollIndex(scrollIdx);
        }

        /// <summary>
        /// Starts at the first scrollable displayed column (just after the locked ones) and walks
        /// left over unlocked visible columns while the remaining width is not negative. With a
        /// 300-pixel client and widths 100, then 120, then 100 to the left, the space goes 200, 80,
        /// -20, so both earlier columns are taken, including the one that overshoots.
        /// </summary>
        protected void CalcPageLeftScroll(out Column startCol, out int scrollIdx)
        {
            startCol = grid.columns[this.grid.columnCache.LockedColumnsCount];

            Column prevCol = this.grid.columnCache.PreviousVisibleColumn(startCol);
            int space = grid.ClientSize.Width - startCol.Width;
            int coutColumn = 0;
            while (space >= 0 && prevCol != null && prevCol.Lock==false)
            {
                coutColumn++;
                startCol = prevCol;
                space -= startCol.Width;
                prevCol = this.grid.columnCache.PreviousVisibleColumn(startCol);
            }
            // When no step was taken but an earlier column exists, moves back by that single
            // column so a page left always moves if it can.
            if (coutColumn == 0 && prevCol != null)
            {
                startCol = prevCol;
            }

            scrollIdx = GetScrollbarIndexForColumn(startCol.Identifier);

            startCol = grid.columnCache.GetColumnFromScrollIndex(scrollIdx);
        }

        /*-------------------------------------------------------------------------------------------------
         * OnHScroll: Is called when we need to scroll horizontally (event) */
        private void OnHorizontalScroll(object sender, ScrollEventArgs e)
        {
            switch (e.Type)
            {
                /* Scroll by column or by thumb tracking */
                case ScrollEventType.SmallDecrement:
                case ScrollEventType.SmallIncrement:
                case ScrollEventType.ThumbTrack:

                    if (e.NewValue != this.HScrollerValue)
                    {
                        // The bar value minus Minimum is the 0-based scroll index; if no column
                        // exists for it, the event is ignored.
                        Column startCol = grid.columnCache.GetColumnFromScrollIndex(e.NewValue - this.hScrollPanel.Minimum);
                        if (startCol != null)
                        {
                            ProcessHorizontalScroll(startCol.Identifier, e.NewValue);
                        }
                    }
                    break;
                /* Page right */
                case ScrollEventType.LargeIncrement:
                    {
                        Column startCol;
                        int scrollIdx;
                        CalcPageRightScroll(out startCol, out scrollIdx);

                        // Page moves write the computed position back into the event so the panel
                        // shows it.
                        e.NewValue = scrollIdx + this.hScrollPanel.Minimum;

                        ProcessHorizontalScroll(startCol.Identifier, e.NewValue);
                    }
                    break;
                /* Page left */
                case ScrollEventType.LargeDecrement:
                    {
                        Column startCol;
                        int scrollIdx;
                        CalcPageLeftScroll(out startCol, out scrollIdx);

                        e.NewValue = scrollIdx + this.hScrollPanel.Minimum;

                        ProcessHorizontalScroll(startCol.Identifier, e.NewValue);
                    }
                    break;
            }
        }
        #endregion

        /// <summary>
        /// The getter returns the flag and clears it, so each read consumes it; Process*Scroll pass
        /// its negation to the grid, so setting it before one call skips the grid update for that
        /// move only.
        /// </summary>
        protected bool SuppressUpdateForNextScroll
        {
            get
            {
                bool val = this.suppressUpdateForNextScroll;
                this.suppressUpdateForNextScroll = false;
                return val;
            }
            set { this.suppressUpdateForNextScroll = value; }
        }

        /// <summary>
        /// When scrolled fully right with spare width, starts the display one visible column
        /// earlier and has the grid treat that column as the no-gap column with the gap width, so
        /// the right edge is filled.
        /// </summary>
        private string HorizontalGapCorrection(string colIdent)
        {
            if (this.horizontalGap > 0)
            {
                Column firstVisColumn = this.grid.columnCache[colIdent];
                Column prevColumn = this.grid.columnCache.PreviousVisibleColumn(firstVisColumn);
                colIdent = prevColumn.Identifier;
                this.grid.SetNoGapColumn(prevColumn, this.horizontalGap);
            }
            return colIdent;
        }

        private void ProcessHorizontalScroll(string startColumnIdentifier, int newValue)
        {
            // Clears any earlier no-gap column first, so a correction made at the rightmost
            // position does not persist after scrolling away from it.
            this.grid.ResetNoGapColumn();
   
            // The gap correction applies only with the NoGap flag set and the new value at
            // Maximum.
            if ((this.horizontalScrollMode & ScrollMode.NoGap) != 0 && newValue == this.hScrollPanel.Maximum)
            {
                startColumnIdentifier = HorizontalGapCorrection(startColumnIdentifier);
            }

            grid.MoveByColumn(startColumnIdentifier, !this.SuppressUpdateForNextScroll);

            this.hScrollPanel.Value = this.HScrollerValue = newValue;
        }

        /// <summary>
        /// Skipped for horizontal slave grids; adds the panel when scroll steps are needed and none
        /// exists, removes it when steps drop to zero, and leaves an existing panel alone
        /// otherwise.
        /// </summary>
        protected void InitHorizontalScrolling()
        {
            if ((this.grid.operatingMode & OperatingModes.HorizontalSlave) == 0)
            {
                if (this.hScrollPanel == null)
                {
                    if (this.horizontalScrollSteps > 0)
                    {
                        AddHorizontalScroller();
                    }
                }
                else
                {
                    if (this.horizontalScrollSteps == 0)
                    {
                        RemoveHScrollPanel();
                    }
                }
            }
        }

        /// <summary>
        /// Skipped for vertical slave grids; adds the bar when there are more scrollable rows than
        /// visible rows and removes it once all rows fit.
        /// </summary>
        protected void InitVerticalScrolling()
        {
            if ((this.grid.operatingMode & OperatingModes.VerticalSlave) == 0)
            {
                if (VScroller == null)
                {
                    if (NumOfRows > NumOfVisibleRows)
                    {
                        AddVerticalScroller();
                    }
                }
                else
                {
                    if (NumOfRows <= NumOfVisibleRows)
                    {
                        RemoveVerticalScroller();
                    }
                }
            }
        }

        #region INIT & CONTROLS
        /*-------------------------------------------------------------------------------------------------
         * FirstVisibleColumn: search for the first visible column*/
        protected int FindFirstVisibleColumn(ColumnCache columns, int startIdx)
        {
            // Returns columns.Count when no visible column exists at or after startIdx.
            while (startIdx < columns.Count && !columns[startIdx].Visible)
            {
                startIdx++;
            }
            return startIdx;
        } //FirstVisibleColumn

        protected void CalcVerticalScrollbarValues()
        {
            // Integer division counts only whole rows: a 305-pixel client with 20-pixel rows gives
            // 15; a client lower than one row gives 0, which is raised to 1.
            NumOfVisibleRows = grid.ClientSize.Height / grid.prototypeRow.Height;
            if (NumOfVisibleRows == 0)
            {
                NumOfVisibleRows = 1; //always try to show at least one row
            }
            NumOfRows = grid.HierarchyManager.SrollableRowsCount;
        }

        /// <summary>
        /// Slides a window of visible scrollable columns to the right, counting each time the first
        /// column must advance to fit the next one; the width used is the locked width plus the
        /// window's columns. Any no-gap column is reset first so widths are measured unaltered, and
        /// it is set again with its former width at the end.
        /// </summary>
        protected void CalcHorizontalScrollbarValues()
        {
            int colWidth = 0;
            Column noGapCol = this.grid.NoGapColumn;
            if (noGapCol != null)
            {
                colWidth = noGapCol.Width;
                grid.ResetNoGapColumn();
            }
            NumOfColumns = this.grid.columnCache.ScrollableColumnsCount;
            this.horizontalGap = 0;

            this.xOffsetLockedColumns = 0;
            for (int i = 0; i < this.grid.columnCache.LockedColumnsCount; i++)
            {
                this.xOffsetLockedColumns += this.grid.columnCache[i].Width;
            }
            
            this.horizontalScrollSteps = 0;

            // If the locked columns alone are wider than the client area, the step count stays 0
            // and no horizontal bar is created.
            if (this.xOffsetLockedColumns <= grid.ClientSize.Width)
            {
                int space = this.xOffsetLockedColumns;
                int start = FindFirstVisibleColumn(this.grid.columnCache, this.grid.columnCache.LockedColumnsCount);
                int end = start;
                if (end < this.grid.columnCache.Count)
                {
                    space += this.grid.columnCache[end].Width;
                }
                // Worked example with client 300, no locked columns, widths 100, 150, 120, 80:
                // space grows 100, 250, 370; dropping 100 gives 270 (step 1); adding 80 gives 350;
                // dropping 150 gives 200 (step 2); the end passes the last column and the loop
                // stops with 2 steps.
                while (end < this.grid.columnCache.Count || space > grid.ClientSize.Width)
                {
                    if (space > grid.ClientSize.Width)
                    {
                        if (start < end)
                        {
                            space -= this.grid.columnCache[start].Width;
                            start = FindFirstVisibleColumn(this.grid.columnCache, start + 1);
                            this.horizontalScrollSteps++;
                        }
                        else
                        {
                            // A single column wider than the remaining space cannot be split, so
                            // the window restarts at the next visible column and that also counts
                            // as a step.
                            space = this.xOffsetLockedColumns;
                            end = FindFirstVisibleColumn(this.grid.columnCache, end + 1);
                            start = end;
                            if (end < this.grid.columnCache.Count)
                            {
                                space += this.grid.columnCache[end].Width;
                                this.horizontalScrollSteps++;
                            }
                        }
                    }
                    else
                    {
                        end = FindFirstVisibleColumn(this.grid.columnCache, end + 1);
                        if (end < this.grid.columnCache.Count)
                        {
                            space += this.grid.columnCache[end].Width;
                        }
                    }
                }

                // In the example above the final space is 200 with start 2 and end 4, so the gap
                // is 100; when the window ended empty (start equals end) no gap is kept.
                if (space < this.grid.ClientSize.Width && start != end)
                {
                    this.horizontalGap = this.grid.ClientSize.Width - space;
                }

                if (noGapCol != null)
                {
                    this.grid.SetNoGapColumn(noGapCol, colWidth);
                }
            }
        }

        /// <summary>
        /// Range runs from the visible row count to the total row count, so 100 rows with 15
        /// visible give values 15 to 100, which is 85 positions. With LargeChange 1 the user can
        /// reach Maximum itself; the bar and cache are reset to the top.
        /// </summary>
        protected void SetVerticalScrollbarValues()
        {
            VScroller.Minimum = NumOfVisibleRows;
            VScroller.Maximum = NumOfRows;
            VScroller.LargeChange = 1;
            VScroller.Value = VScroller.Minimum;
            VScrollerValue = VScroller.Minimum;
        }

        /// <summary>
        /// Range runs from NumOfColumns minus the step count to NumOfColumns, so it has exactly
        /// horizontalScrollSteps positions; locked width is passed to TranslateScroller first when
        /// there are locked columns. Position resets to the leftmost.
        /// </summary>
        protected void SetHorizontalScrollbarValues()
        {
            if (this.xOffsetLockedColumns > 0)
            {
                this.hScrollPanel.TranslateScroller(this.xOffsetLockedColumns);
            }
           hScrollPanel.Minimum = NumOfColumns - horizontalScrollSteps;
           hScrollPanel.Maximum = NumOfColumns;
           hScrollPanel.LargeChange = 1;
           hScrollPanel.Value = hScrollPanel.Minimum;
           HScrollerValue = hScrollPanel.Minimum;
        }

        /// <summary>
        /// Docks the new panel at the bottom and, if a vertical bar already exists, adds a corner
        /// block of that bar's width; the scroll handler is attached after the panel is added to
        /// the grid.
        /// </summary>
        protected void AddHorizontalScroller()
        {
            this.hScrollPanel = new HScrollPanel();
            if (scrollerThickness > 0)
            {
                this.hScrollPanel.Height = scrollerThickness;
            }
            this.hScrollPanel.Dock = DockStyle.Bottom;
            if (VScroller != null)
            {
                this.hScrollPanel.AddCornerBlock(VScroller.Width);
            }
            grid.Controls.Add(this.hScrollPanel);

            this.hScrollPanel.Scroll += new ScrollEventHandler(this.OnHorizontalScroll);
        }

        /// <summary>
        /// Docks the bar on the right, gives an existing horizontal panel a matching corner block,
        /// and brings the bar to the front of the grid's child order. Errors while adding are
        /// logged, and the grid's category width is recomputed in either case.
        /// </summary>
        protected void AddVerticalScroller()
        {
            this.VScroller = new ScrollManager.GridVScrollBar();
            if (this.scrollerThickness > 0)
            {
                this.VScroller.Width = this.scrollerThickness;
            }
            this.VScroller.Dock = DockStyle.Right;
            if (this.hScrollPanel != null)
            {
                this.hScrollPanel.AddCornerBlock(this.VScroller.Width);
            }
            try{
                this.grid.Controls.Add(this.VScroller);
                this.grid.Controls.SetChildIndex(this.VScroller, 0);

                this.VScroller.Scroll += new ScrollEventHandler(this.OnVerticalScroll);
            }
            catch (SystemException e)
            {
                GridDebug.AddMessageToLogFile(this, e);
            }
            grid.SetCategoryWidth();
        }

        /// <summary>
        /// Detaches the handler and clears the field before the control is removed and disposed, so
        /// IsHorizontalScrollbarActive already reads false while that happens.
        /// </summary>
        protected void RemoveHScrollPanel()
        {
            this.hScrollPanel.Scroll -= new ScrollEventHandler(this.OnHorizontalScroll);
            HScrollPanel temp = this.hScrollPanel;
            this.hScrollPanel = null;
            Grid.SafeRemoveControlFromContainer(grid, temp);
            temp.Dispose();
        }

        /// <summary>
        /// Same order as for the horizontal panel; afterwards the horizontal panel's corner block
        /// is removed and the category width recomputed, since the right edge is now free.
        /// </summary>
        protected void RemoveVerticalScroller()
        {
            this.VScroller.Scroll -= new ScrollEventHandler(this.OnVerticalScroll);
            ScrollManager.GridVScrollBar temp = this.VScroller;
            this.VScroller = null;
            Grid.SafeRemoveControlFromContainer(grid, temp);
            temp.Dispose();
            if (this.hScrollPanel != null)
            {
                this.hScrollPanel.RemoveCornerBlock();
            }
            grid.SetCategoryWidth();
        }

        /// <summary>
        /// Records which bars existed beforehand so only newly added bars get their range loaded
        /// here; bars that already existed keep their values until a Reset*Scroller call sets them.
        /// </summary>
        private void SwitchScrolling()
        {
            Size size = grid.ClientSize;
            bool hadVertScroller = IsVerticalScrollbarActive;
            bool hadHorzScroller = IsHorizontalScrollbarActive;

            //allow possibly an update in calculated scrolling values
            CalcVerticalScrollbarValues();
            InitVerticalScrolling();
            CalcHorizontalScrollbarValues();
            InitHorizontalScrolling();

            //repeat once if adding or removing a scroller changed the client size
            if (size.Height != grid.ClientSize.Height)
            {
                CalcVerticalScrollbarValues();
                InitVerticalScrolling();
            }

            if (size.Width != grid.ClientSize.Width)
            {
                CalcHorizontalScrollbarValues();
                InitHorizontalScrolling();
            }

            if (IsHorizontalScrollbarActive && !hadHorzScroller)
            {
                SetHorizontalScrollbarValues();
            }

            if (IsVerticalScrollbarActive && !hadVertScroller)
            {
                SetVerticalScrollbarValues();
            }
        }
        #endregion
        
        public int HorizontalScrollbarHeight { get { return hScrollPanel == null ? 0 : this.hScrollPanel.Height; } }
        
        public int VerticalScrollbarWidth { get { return(VScroller == null ? 0 : VScroller.Width); } }

        /// <summary>
        /// 0-based position (raw value minus Minimum), 0 with no bar; the setter also updates the
        /// cached value so later differences start from it.
        /// </summary>
        public int VerticalScrollbarValue
        {
            get
            {
                int value = 0;
                if (VScroller != null)
                {
                    value = VScroller.Value - VScroller.Minimum;
                }
                return value;
            }
            set
            {
                if (VScroller != null)
                {
                    VScroller.Value = value + VScroller.Minimum;
                    VScrollerValue = VScroller.Value;
                }
            }
        }

        /// <summary>
        /// Number of scroll positions, 0 with no bar; for 100 rows with 15 visible this is 85.
        /// </summary>
        public int VerticalScrollbarMaxValue { get { return (VScroller == null ? 0 : VScroller.Maximum - VScroller.Minimum); } }

        /// <summary>
        /// Horizontal counterpart of VerticalScrollbarValue: 0-based position from Minimum, 0 with
        /// no panel, and the setter keeps HScrollerValue in step.
        /// </summary>
        public int HorizontalScrollbarValue
        {
            get
            {
                int value = 0;
                if (this.hScrollPanel != null)
                {
                    value = this.hScrollPanel.Value - this.hScrollPanel.Minimum;
                }
                return value;
            }
            set
            {
                if (this.hScrollPanel != null)
                {
                    this.hScrollPanel.Value = value + this.hScrollPanel.Minimum;
                    this.HScrollerValue = this.hScrollPanel.Value;
                }
            }
        }

        public int HorizontalScrollbarMaxValue { get { return (this.hScrollPanel == null ? 0 : this.hScrollPanel.Maximum - this.hScrollPanel.Minimum); } }


        public bool IsVerticalScrollbarActive { get { return (VScroller != null); } }
        public bool IsHorizontalScrollbarActive { get { return (this.hScrollPanel != null); } }

        /// <summary>
        /// Uses the master grid's manager when the operating mode equals HorizontalSlave. The cache
        /// is resynced to the bar first so the handler sees the one-step difference; the event type
        /// only needs to be one of the small-scroll types, which the handler treats alike. Returns
        /// true only if a move was made.
        /// </summary>
        public bool ScrollOneLeft()
        {
            ScrollManager scrollManager = this;
            if(this.grid.operatingMode == OperatingModes.HorizontalSlave){
                scrollManager = this.grid.MasterGrid.scrollManager;
            }
            if (scrollManager.IsHorizontalScrollbarActive)
            {
                scrollManager.HScrollerValue = scrollManager.hScrollPanel.Value;
                if (scrollManager.HorizontalScrollbarValue > 0)
                {
                    scrollManager.hScrollPanel.Value--;
                    scrollManager.OnHorizontalScroll(scrollManager, new ScrollEventArgs(ScrollEventType.SmallIncrement, scrollManager.hScrollPanel.Value));
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Mirrors ScrollOneLeft one position to the right, returning false when already at the
        /// last position or when no panel exists.
        /// </summary>
        public bool ScrollOneRight()
        {
            ScrollManager scrollManager = this;
            if (this.grid.operatingMode == OperatingModes.HorizontalSlave)
            {
                scrollManager = this.grid.MasterGrid.scrollManager;
            }
            if (scrollManager.IsHorizontalScrollbarActive)
            {
                scrollManager.HScrollerValue = scrollManager.hScrollPanel.Value;
                if (scrollManager.HorizontalScrollbarValue < scrollManager.HorizontalScrollbarMaxValue)
                {
                    scrollManager.hScrollPanel.Value++;
                    scrollManager.OnHorizontalScroll(scrollManager, new ScrollEventArgs(ScrollEventType.SmallDecrement, scrollManager.hScrollPanel.Value));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Jumps to Maximum and returns true whenever a panel exists, even if already there; in
        /// that case the handler sees no change and does nothing.
        /// </summary>
        public bool ScrollRightMost()
        {
            ScrollManager scrollManager = this;
            if (this.grid.operatingMode == OperatingModes.HorizontalSlave)
            {
                scrollManager = this.grid.MasterGrid.scrollManager;
            }
            if (scrollManager.IsHorizontalScrollbarActive)
            {
                scrollManager.HScrollerValue = scrollManager.hScrollPanel.Value;
                scrollManager.hScrollPanel.Value = scrollManager.hScrollPanel.Maximum;
                scrollManager.OnHorizontalScroll(scrollManager, new ScrollEventArgs(ScrollEventType.SmallIncrement, scrollManager.hScrollPanel.Value));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Jumps to Minimum, the first scroll position, with the same return rule as
        /// ScrollRightMost.
        /// </summary>
        public bool ScrollLeftMost()
        {
            ScrollManager scrollManager = this;
            if (this.grid.operatingMode == OperatingModes.HorizontalSlave)
            {
                scrollManager = this.grid.MasterGrid.scrollManager;
            }
            if (scrollManager.IsHorizontalScrollbarActive)
            {
                scrollManager.HScrollerValue = scrollManager.hScrollPanel.Value;
                scrollManager.hScrollPanel.Value = scrollManager.hScrollPanel.Minimum;
                scrollManager.OnHorizontalScroll(scrollManager, new ScrollEventArgs(ScrollEventType.SmallIncrement, scrollManager.hScrollPanel.Value));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Vertical counterpart of ScrollOneLeft, redirected when the operating mode equals
        /// VerticalSlave; returns false at the top or when no bar exists.
        /// </summary>
        public bool ScrollOneUp()
        {
            ScrollManager scrollManager = this;
            if (this.grid.operatingMode == OperatingModes.VerticalSlave)
            {
                scrollManager = this.grid.MasterGrid.scrollManager;
            }
            if (scrollManager.IsVerticalScrollbarActive)
            {
                scrollManager.VScrollerValue = scrollManager.VScroller.Value;
                if (scrollManager.VerticalScrollbarValue > 0)
                {
                    scrollManager.VScroller.Value--;
                    scrollManager.OnVerticalScroll(scrollManager, new ScrollEventArgs(ScrollEventType.SmallDecrement, scrollManager.VScroller.Value));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Moves one row down through the vertical handler, returning false at the last position or
        /// when no bar exists.
        /// </summary>
        public bool ScrollOneDown()
        {
            ScrollManager scrollManager = this;
            if (this.grid.operatingMode == OperatingModes.VerticalSlave)
            {
                scrollManager = this.grid.MasterGrid.scrollManager;
            }
            if (scrollManager.IsVerticalScrollbarActive)
            {
                scrollManager.VScrollerValue = scrollManager.VScroller.Value;
                if (scrollManager.VerticalScrollbarValue < scrollManager.VerticalScrollbarMaxValue)
                {
                    scrollManager.VScroller.Value++;
                    scrollManager.OnVerticalScroll(scrollManager, new ScrollEventArgs(ScrollEventType.SmallIncrement, scrollManager.VScroller.Value));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Jumps to Maximum, the last page, and returns true whenever a vertical bar exists.
        /// </summary>
        public bool ScrollBottomMost()
        {
            ScrollManager scrollManager = this;
            if (this.grid.operatingMode == OperatingModes.VerticalSlave)
            {
                scrollManager = this.grid.MasterGrid.scrollManager;
            }
            if (scrollManager.IsVerticalScrollbarActive)
            {
                scrollManager.VScrollerValue = scrollManager.VScroller.Value;
                scrollManager.VScroller.Value = scrollManager.VScroller.Maximum;
                scrollManager.OnVerticalScroll(scrollManager, new ScrollEventArgs(ScrollEventType.SmallIncrement, scrollManager.VScroller.Value));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Jumps to Minimum, the first row, and returns true whenever a vertical bar exists.
        /// </summary>
        public bool ScrollTopMost()
        {
            ScrollManager scrollManager = this;
            if (this.grid.operatingMode == OperatingModes.VerticalSlave)
            {
                scrollManager = this.grid.MasterGrid.scrollManager;
            }
            if (scrollManager.IsVerticalScrollbarActive)
            {
                scrollManager.VScrollerValue = scrollManager.VScroller.Value;
                scrollManager.VScroller.Value = scrollManager.VScroller.Minimum;
                scrollManager.OnVerticalScroll(scrollManager, new ScrollEventArgs(ScrollEventType.SmallIncrement, scrollManager.VScroller.Value));
                return true;
            }
            return false;
        }

        /// <summary>
        /// The -1 NewValue is overwritten by the page-up branch, which computes its own target;
        /// returns true whenever a vertical bar exists, even at the top.
        /// </summary>
        public bool ScrollOnePageUp()
        {
            ScrollManager scrollManager = this;
            if (this.grid.operatingMode == OperatingModes.VerticalSlave)
            {
                scrollManager = this.grid.MasterGrid.scrollManager;
            }
            if (scrollManager.IsVerticalScrollbarActive)
            {
                scrollManager.OnVerticalScroll(scrollManager, new ScrollEventArgs(ScrollEventType.LargeDecrement, -1));
                return true;
            }
            return false;
        }

        /// <summary>
        /// As with page up, the page-down branch computes and writes its own NewValue, and the call
        /// returns true whenever a vertical bar exists.
        /// </summary>
        public bool ScrollOnePageDown()
        {
            ScrollManager scrollManager = this;
            if (this.grid.operatingMode == OperatingModes.VerticalSlave)
            {
                scrollManager = this.grid.MasterGrid.scrollManager;
            }
            if (scrollManager.IsVerticalScrollbarActive)
            {
                scrollManager.OnVerticalScroll(scrollManager, new ScrollEventArgs(ScrollEventType.LargeIncrement, -1));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clamps a column's scroll index to the number of positions: index 7 with 4 positions
        /// gives 4, the rightmost position.
        /// </summary>
        private int GetScrollbarIndexForColumn(string colIdent)
        {
            int scrollIdx = this.grid.columnCache.GetScrollIndexFromColumn(this.grid.columnCache[colIdent]);
            if (scrollIdx > this.HorizontalScrollbarMaxValue)
            {
                scrollIdx = this.HorizontalScrollbarMaxValue;
            }
            return scrollIdx;
        }

        /// <summary>
        /// Brings the given column to the first scrollable place, clamped at the rightmost
        /// position, and moves without a grid update by setting the suppress flag. A null
        /// identifier does nothing.
        /// </summary>
        public void ScrollHorizontal(string colIdent)
        {
            if (IsHorizontalScrollbarActive)
            {
                int scrollIdx = -1;
                if (colIdent != null)
                {
                    scrollIdx = GetScrollbarIndexForColumn(colIdent);
                }
                if (scrollIdx >= 0)
                {
                    this.grid.ClearViewColumnCache();
                    if (this.grid.columnCache.Count > 0)
                    {
                        Column firstColumn = this.grid.columnCache.GetColumnFromScrollIndex(scrollIdx);
                        if (firstColumn != null)
                        {
                            colIdent = firstColumn.Identifier;
                            // Converts the 0-based index back to a raw panel value before
                            // processing.
                            scrollIdx = scrollIdx + this.hScrollPanel.Minimum;

                            this.SuppressUpdateForNextScroll = true;
                            ProcessHorizontalScroll(colIdent, scrollIdx);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When the row's index is beyond the last position, the identifier passed by reference is
        /// moved up by the overshoot so the final page is shown: maximum 85 and index 90 give 85,
        /// with the row moved 5 up.
        /// </summary>
        protected int GetScrollbarIndexForRow(ref object rowIdent)
        {
            int value = 0;
            if (this.grid.GridData.GetRowCount() > 0)
            {                	
                value = this.grid.HierarchyManager.GetScrollIndexFromRow(rowIdent);
            }
            if (value > this.grid.scrollManager.VerticalScrollbarMaxValue)
            {
                int dataindexlastvisrow = value - this.grid.scrollManager.VerticalScrollbarMaxValue;
                value = this.grid.scrollManager.VerticalScrollbarMaxValue;
                rowIdent = this.grid.HierarchyManager.ReadNextRow(rowIdent, -dataindexlastvisrow);
            }
            return (value);
        }

        /// <summary>
        /// Scrolls so the given row is at the top (or the last page shows), without a grid update,
        /// adding Minimum to get the raw bar value. A null row does nothing.
        /// </summary>
        public void ScrollVertical(object rowIdent)
        {
            if (IsVerticalScrollbarActive)
            {
                int scrollIdx = -1;
                if (rowIdent != null)
                {
                    scrollIdx = GetScrollbarIndexForRow(ref rowIdent);
                }
                if (scrollIdx >= 0)
                {
                    this.SuppressUpdateForNextScroll = true;
                    ProcessVerticalScroll(rowIdent, scrollIdx + this.VScroller.Minimum);
                }
            }
        }

        /// <summary>
        /// Slave grids skip SwitchScrolling, but in every case an existing vertical bar has its
        /// range reloaded and its position reset to the top.
        /// </summary>
        public void ResetVerticalScroller()
        {
            if ((this.grid.operatingMode & OperatingModes.VerticalSlave) == 0)
            {
                SwitchScrolling();
            }
            if (IsVerticalScrollbarActive)
            {
                SetVerticalScrollbarValues();
            }
        }

        /// <summary>
        /// Clears the no-gap column first so measurements start clean, then reloads and resets the
        /// horizontal panel if one exists.
        /// </summary>
        public void ResetHorizontalScroller()
        {
            this.grid.ResetNoGapColumn();
            
            if ((this.grid.operatingMode & OperatingModes.HorizontalSlave) == 0)
            {
                SwitchScrolling();
            }
            if (IsHorizontalScrollbarActive)
            {
                SetHorizontalScrollbarValues();
            }
        }

        /// <summary>
        /// Removes whichever bars exist, detaching their handlers and disposing their controls.
        /// </summary>
        public void Dispose()
        {
            if (VScroller != null)
            {
                RemoveVerticalScroller();
            }

            if (this.hScrollPanel != null)
            {
                RemoveHScrollPanel();
            }
        }
    }

    /// <summary>
    /// Event data carrying a Selection; the constructor creates an empty one, so SelectedAreas is
    /// only null if set to null.
    /// </summary>
    public class SelectEventArgs : System.EventArgs
    {
        private Selection selectedAreas;
        public SelectEventArgs()
        {
            this.selectedAreas = new Selection();
        }
        public Selection SelectedAreas{ get {return this.selectedAreas;} set {this.selectedAreas = value;} }
    }
}
