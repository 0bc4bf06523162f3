/*
 * Exposes a grid row to accessibility clients as a child of the grid's GridAccessibleObject, and
 * as the parent of the CellAccessibleObjects of its ContainedCells. The grid is reached through
 * the first cell's painter, so a row without cells has no parent, and then ID is -1 while Navigate
 * and Select do nothing. ID is the row's index among the grid's children, found by matching
 * Bounds. The row also acts for its cells: NavigateFromChild steps by cell index, and SelectChild
 * sends a simulated mouse-down at the cell's centre.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Automation;
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Text;
using Siemens.Welrator.Hmi.Utah.Tag;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
    internal class RowAccessibleObject : AccessibleObject
    {
        // The return type of 'AccessibilityObject' is AccessibleObject, validation not possible.
        private Row row;

        public RowAccessibleObject(Row row) : base()
        {
            this.row = row;
        }

        /// <summary>
        /// Null when the row has no cells, or when the grid's accessibility object is not a
        /// GridAccessibleObject.
        /// </summary>
        private GridAccessibleObject GridControlAccessible
        {
            get
            {
                return Parent as GridAccessibleObject;
            }
        }

        /// <summary>
        /// The first grid child whose Bounds equal this row's gives the index; -1 when there is no
        /// grid or no child matches.
        /// </summary>
        internal int ID
        {
            get
            {
                var grid = GridControlAccessible;
                if (grid == null)
                {
                    return -1;
                }
                for (int i = 0; i < grid.GetChildCount(); i++)
                {
                    var temp = grid.GetChild(i) as RowAccessibleObject;
                    if (temp.Bounds == this.Bounds)
                    {
                        return i;
                    }
                }

                return -1;
            }
        }

        /// <summary>
        /// With cells, the corner is the first cell's offset converted to screen coordinates, and
        /// the width spans the whole grid control. For example, a first cell at client (0, 48) on a
        /// grid 600 wide at screen (200, 100), with a row height of 24, gives (200, 148, 600, 24).
        /// Without cells, the row's own column and row offsets are used as they are, with no
        /// PointToScreen conversion.
        /// </summary>
        public override Rectangle Bounds
        {
            get
            {
                if (row.ContainedCells == null || row.ContainedCells.Count == 0)
                {
                    if (row.AssociatedColumn == null || row.AssociatedRow == null)
                    {
                        return new Rectangle(0, 0, 0, 0);
                    }
                    return new Rectangle(row.AssociatedColumn.XOffset, row.AssociatedRow.YOffset,
                        row.AssociatedColumn.Width, row.Height);
                }
                // A first entry that is not a Cell, or that lacks a painter, column or row, gives
                // an empty rectangle.
                Cell firstCellinRow = row.ContainedCells[0] as Cell;
                if (firstCellinRow == null || firstCellinRow.Painter == null
                    || firstCellinRow.AssociatedColumn == null || firstCellinRow.AssociatedRow == null)
                {
                    return new Rectangle(0, 0, 0, 0);
                }
                var associatedGrid = firstCellinRow.Painter.AssociatedGrid;
                if (associatedGrid == null)
                {
                    return new Rectangle(0, 0, 0, 0);
                }
                Point topLeft = associatedGrid.PointToScreen(new Point(firstCellinRow.AssociatedColumn.XOffset, firstCellinRow.AssociatedRow.YOffset));
                return new Rectangle(topLeft.X, topLeft.Y, associatedGrid.Width, row.Height);

            }
        } // Bounds

        public override AccessibleRole Role
        {
            get { return AccessibleRole.Row; }
        }

        /// <summary>
        /// Returns the Identifier text when it is not empty, and otherwise "Row_" plus ID, for
        /// example "Row_0", or "Row_-1" when the row cannot be found.
        /// </summary>
        public override string Name
        {
            get
            {
                if (row.Identifier != null)
                {
                    var rowId = row.Identifier.ToString();
                    if (!String.IsNullOrEmpty(rowId))
                    {
                        return rowId;
                    }
                    return "Row_" + ID;
                }
                return "Row_" + ID;
            }
            // Assigned values are discarded, so Name always comes from Identifier or from the
            // index.
            set
            {
            }
        }

        public override AccessibleObject Parent
        {
            get
            {
                // Without cells there is no route to the grid, so the parent is null and the
                // members using GridControlAccessible return no result.
                if (row.ContainedCells == null || row.ContainedCells.Count == 0)
                {
                    return null;
                }
                // The grid control's own accessibility object, reached through the first cell's
                // painter.
                return (row.ContainedCells[0] as Cell).Painter.AssociatedGrid.AccessibilityObject;
            }
        }

        public override AccessibleStates State
        {
            get { return AccessibleStates.Selectable; }
        }

        public override AccessibleObject Navigate(AccessibleNavigation navdir)
        {
            // Navigation and selection are delegated to the grid, which steps or clicks by row ID;
            // without a grid, Navigate returns null and Select does nothing.
            var grid = GridControlAccessible;
            if (grid == null)
            {
                return null;
            }
            return grid.NavigateFromChild(this, navdir);
        }

        public override void Select(AccessibleSelection selection)
        {
            var grid = GridControlAccessible;
            if (grid != null)
            {
                grid.SelectChild(this, selection);
            }
        }

        /// <summary>
        /// Acts only when the TakeSelection flag is set. It sends a single left-button mouse-down
        /// at the centre of the cell to the grid; for example, cell bounds at screen (540, 320)
        /// with size 100 by 20 give the centre (590, 330) before that point is mapped back to
        /// client coordinates.
        /// </summary>
        internal void SelectChild(CellAccessibleObject child, AccessibleSelection selection)
        {
            try
            {
                var cellChildIndex = child.ID;
                if (((selection & AccessibleSelection.TakeSelection) & AccessibleSelection.TakeSelection) != 0)
                {
                    // When the cell's ID is -1, no index matches, and nothing is clicked.
                    for (int i = 0; i < row.ContainedCells.Count; i++)
                    {
                        if (i == cellChildIndex)
                        {
                            // The cell's bounds are in screen coordinates, so the point is mapped back to the grid's client coordinates.
                            var grid = (row.ContainedCells[0] as Cell).Painter.AssociatedGrid;
                            var clientPoint = grid.PointToClient(new System.Drawing.Point(child.Bounds.X + child.Bounds.Size.Width / 2, child.Bounds.Y + child.Bounds.Size.Height / 2));
                            var mouseEventArgs = new MouseEventArgs(MouseButtons.Left, 1, clientPoint.X, clientPoint.Y, 0);
                            // This follows a very hacky approch in SelectChild() implementation. because the call not yet hanlded in our MouseDown() handler.
                            grid.DoOnMouseDown(mouseEventArgs);
                        }
                    }
                }
            }
            catch (System.Exception exc)
            {
                // Errors are logged to the development output channel and not passed to the
                // accessibility caller.
                ErrorService.AddMessage(this, OutputChannels.Development, exc);
            }
        }

        /// <summary>
        /// GetChild returns null past either end, so Up from cell 0 asks for index -1 and yields
        /// null; any other direction, such as Left or Right, also yields null.
        /// </summary>
        internal AccessibleObject NavigateFromChild(CellAccessibleObject child, AccessibleNavigation navdir)
        {
            AccessibleObject returnObject = null;
            switch (navdir)
            {

                case AccessibleNavigation.Down:
                case AccessibleNavigation.Next:
                    returnObject = GetChild(child.ID + 1);
                    break;
                case AccessibleNavigation.Up:
                case AccessibleNavigation.Previous:
                    returnObject = GetChild(child.ID - 1);
                    break;

                // cannot navigate anywhere
                default:
                    return null;
            }
            return returnObject;
        }

        /// <summary>
        /// Zero when the row or its cell list is missing; otherwise one child for each contained
        /// cell.
        /// </summary>
        public override int GetChildCount()
        {
            if (row == null || row.ContainedCells == null)
            {
                return 0;
            }
            return row.ContainedCells.Count;
        }

        public override AccessibleObject GetChild(int index)
        {
            // An index out of range gives null; otherwise the result is that cell's own
            // CellAccessibilityObject.
            if (index >= 0 && index < row.ContainedCells.Count)
            {
                return ((row.ContainedCells[index] as Cell).CellAccessibilityObject);
            }
            return null;
        }
    }
}
