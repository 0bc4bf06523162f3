/*
 * Builds and arranges the child grids of one Grid from its StockLayout: a single body plus an
 * optional top column header and an optional left row header. StockLayoutCreator disposes and
 * clears every existing child grid, column and row, records which headers the layout asks for in
 * columnHeaderPos and rowHeaderPos, and adds the new grids. StockLayoutGenerator then reads those
 * two fields to size, place and anchor the grids. It must run after the creator, since it indexes
 * the first header and the first body directly. Both methods do nothing when StockLayout is None.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
    public class StockLayoutManager
    {
        /// <summary>
        /// The owning grid; its child lists, data and client size are both read and rebuilt here.
        /// </summary>
        Grid grid;

        /// <summary>
        /// Bit flags: the creator ANDs every defined value with columnHeaderPos, and each value
        /// that matches adds one column header.
        /// </summary>
        [Flags]
        protected internal enum TopBottomPos
        {
            None = 0x00,
            Top = 0x01,
            Bottom = 0x02,
            // A flag of its own: as 3 (after Bottom) it held the Top bit, and the loops below made a second header.
            Neutral = 0x04
        };

        /// <summary>
        /// Tested the same way against rowHeaderPos; each matching value adds one row header.
        /// </summary>
        [Flags]
        protected internal enum LeftRightPos
        {
            None = 0x00,
            Left = 0x01,
            Right = 0x02,
            Neutral = 0x04
        };

        /// <summary>
        /// Set by StockLayoutCreator and read by StockLayoutGenerator, so the two must run in that
        /// order.
        /// </summary>
        protected internal TopBottomPos columnHeaderPos;
        protected internal LeftRightPos rowHeaderPos;

        public StockLayoutManager(Grid grid)
        {
            this.grid = grid;
        }

        public void StockLayoutCreator()
        {
            if (grid.StockLayout != StockLayout.None)
            {
                // Over copies: a grid that is disposed takes itself out of its container's lists.
                foreach (Grid g in grid.gridRowHeaders.ToArray())
                    g.Dispose();
                grid.gridRowHeaders.Clear();

                foreach (Grid g in grid.gridColumnHeaders.ToArray())
                    g.Dispose();
                grid.gridColumnHeaders.Clear();

                foreach (Grid g in grid.horizSyncGrids.ToArray())
                    g.Dispose();
                grid.horizSyncGrids.Clear();

                foreach (Grid g in grid.vertSyncGrids.ToArray())
                    g.Dispose();
                grid.vertSyncGrids.Clear();

                foreach (Grid g in grid.gridBodies.ToArray())
                    g.Dispose();
                grid.gridBodies.Clear();

                // Column and row definitions are cleared together with the child grids, so nothing
                // from the previous layout remains.
                grid.columns.Clear();
                grid.rows.Clear();

                // Only the two layouts that name a top column header give Top; every other layout,
                // LeftRowHeaderSingleBody included, gives None.
                columnHeaderPos = (grid.StockLayout == StockLayout.TopColumnHeaderSingleBody ||
                    grid.StockLayout == StockLayout.TopColumnHeaderLeftRowHeaderSingleBody) ? TopBottomPos.Top : TopBottomPos.None;
                rowHeaderPos = (grid.StockLayout == StockLayout.LeftRowHeaderSingleBody ||
                    grid.StockLayout == StockLayout.TopColumnHeaderLeftRowHeaderSingleBody) ? LeftRightPos.Left : LeftRightPos.None;

                // The body is added with no related grid and shares the owner's data; the headers
                // below are added relative to it.
                Grid gridBody = grid.AddGrid(typeof(Grid), null, GridRelationMode.Default);
                gridBody.GridData = grid.GridData;

                // add column headers
                foreach (TopBottomPos x in Enum.GetValues(typeof(TopBottomPos)))
                {
                    if ((x & columnHeaderPos) != 0)
                    {
                        GridColumnHeader gridColumnHeader = (GridColumnHeader)grid.AddGrid(typeof(GridColumnHeader), gridBody, GridRelationMode.Default);
                        gridColumnHeader.NumberOfRows = 1;
                    }
                }

                // add row headers
                foreach (LeftRightPos x in Enum.GetValues(typeof(LeftRightPos)))
                {
                    if ((x & rowHeaderPos) != 0)
                    {
                        GridRowHeader gridRowHeader = (GridRowHeader)grid.AddGrid(typeof(GridRowHeader), gridBody, GridRelationMode.Default);
                        gridRowHeader.NumberOfColumns = 1;
                    }
                }
            }
        }

        public void StockLayoutGenerator()
        {
            if (grid.StockLayout != StockLayout.None)
            {
                foreach (Grid g in grid.gridBodies)
                {
                    g.PrecalcGridWidth();
                    foreach (Grid g1 in g.horizSyncGrids)
                    {
                        g1.PrecalcGridHeight();
                        // Horizontally synced grids stretch with the width and vertically synced
                        // ones with the height; AllowSelection is only ever switched on here,
                        // never off.
                        g1.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right);
                        if (grid.AllowSelection) g1.AllowSelection = true;
                    }
                    foreach (Grid g1 in g.vertSyncGrids)
                    {
                        g1.PrecalcGridWidth();
                        g1.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right);
                        if (grid.AllowSelection) g1.AllowSelection = true;
                    }
                    g.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                    if (grid.AllowSelection) g.AllowSelection = true;
                }

                // maxC becomes the column header's height and maxR the row header's width; each
                // stays 0 when that header is absent, so the body then starts at the client edge.
                int maxC = 0;
                int maxR = 0;

                if (columnHeaderPos == TopBottomPos.Top)
                {
                    // Index 0 exists only because StockLayoutCreator added a header for Top.
                    maxC = ((Grid)grid.gridColumnHeaders[0]).YOutOfRow;
                }

                if (rowHeaderPos == LeftRightPos.Left)
                {
                    maxR = ((Grid)grid.gridRowHeaders[0]).XOutOfColumn;
                }

                if (rowHeaderPos == LeftRightPos.Left)
                {
                    Grid rowHeader = grid.gridRowHeaders[0] as Grid;
                    // A row header without data of its own takes the body's data.
                    if (rowHeader.GridData == null) rowHeader.GridData = ((Grid)grid.gridBodies[0]).GridData;
                    // Example: a 400x300 client area with maxR 50 and maxC 20 gives a 50x280 row
                    // header at (0,20), a 350x20 column header at (50,0) and a 350x280 body at
                    // (50,20), which tile the area without overlap.
                    rowHeader.ClientSize = new Size(maxR, grid.ClientSize.Height - maxC);
                    rowHeader.Location = new Point(0, maxC);

                    rowHeader.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Bottom);
                    if (grid.AllowSelection) rowHeader.AllowSelection = true;
                }

                if (columnHeaderPos == TopBottomPos.Top)
                {
                    Grid colHeader = (Grid)grid.gridColumnHeaders[0];
                    colHeader.ClientSize = new Size(grid.ClientSize.Width - maxR, maxC);
                    colHeader.Location = new Point(maxR, 0);

                    colHeader.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right);
                    if (grid.AllowSelection) colHeader.AllowSelection = true;
                }
                ((Grid)grid.gridBodies[0]).Location = new Point(maxR, maxC);
                ((Grid)grid.gridBodies[0]).ClientSize = new Size(grid.ClientSize.Width - maxR, grid.ClientSize.Height - maxC);
            }
        }
    }
}
