using System;
using System.Windows.Forms;
using System.Windows.Forms.Automation;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Text;
using Siemens.Welrator.Hmi.Utah.Tag;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
    /// <summary>
    /// Exposes the grid to screen readers as a table whose children are the grid's rows, in the
    /// order of grid.Rows.
    /// </summary>
    internal class GridAccessibleObject : Control.ControlAccessibleObject
    {
        // The return type of 'AccessibilityObject' is AccessibleObject, validation not possible.
        private Grid grid;

        public GridAccessibleObject(Grid ctrl)
            : base(ctrl)
        {
            grid = ctrl;
        }

        public override AccessibleRole Role
        {
            get { return AccessibleRole.Table; }
        }

        public override AccessibleStates State
        {
            get { return AccessibleStates.Focusable; }
        }

        public override string Name
        {
            get
            {
                return grid.Name;
            }
        }

        /// <summary>
        /// A null Rows collection reports no children rather than throwing.
        /// </summary>
        public override int GetChildCount()
        {
            if (grid.Rows != null)
            {
                return grid.Rows.Count;
            }
            return 0;
        }

        // returns the child AccessibleObject at index
        // this is called by the automation framework to dynamically
        // generate the child accessibility tree
        public override AccessibleObject GetChild(int index)
        {
            // Out-of-range indexes, including -1 from an unmatched row, yield null, which is how
            // navigation past the first or last row ends.
            if (index >= 0 && index < grid.Rows.Count)
            {
                return grid.Rows[index].RowAccessibilityObject;
            }
            return null;
        }

        /// <summary>
        /// Moves between sibling rows by index, so Down and Next both mean the following row and Up
        /// and Previous the preceding one.
        /// </summary>
        internal AccessibleObject NavigateFromChild(RowAccessibleObject child, AccessibleNavigation navdir)
        {
            AccessibleObject returnObject = null;
            switch (navdir)
            {

                case AccessibleNavigation.Down:
                case AccessibleNavigation.Next:
                    // On the last row this asks for an index one past the end and so returns null.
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
        /// Selection is done by feeding a synthetic left click at the centre of the row's bounds
        /// into the grid's own mouse-down handling, so selection follows the same path as a real
        /// click.
        /// </summary>
        internal void SelectChild(RowAccessibleObject child, AccessibleSelection selection)
        {
            try
            {
                var rowChildIndex = child.ID;
                // Only TakeSelection triggers a click; AddSelection, RemoveSelection and
                // ExtendSelection are ignored.
                if (((selection & AccessibleSelection.TakeSelection) & AccessibleSelection.TakeSelection) != 0)
                {
                    for (int i = 0; i < grid.Rows.Count; i++)
                    {
                        if (i == rowChildIndex)
                        {
                            // Centre point, e.g. bounds at X=100, Width=300 gives X=250. The
                            // bounds are in screen coordinates from PointToScreen, so the point is
                            // mapped back to the grid's client coordinates.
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
                // Failures are only logged, so a failed Select does nothing visible to the
                // automation client.
                ErrorService.AddMessage(this, OutputChannels.Development, exc);
            }
        }

    }
}
