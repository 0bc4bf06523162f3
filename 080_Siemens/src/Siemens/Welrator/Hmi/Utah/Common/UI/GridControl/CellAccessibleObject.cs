/*
 * Exposes one grid cell to accessibility clients as a child of its row's RowAccessibleObject.
 * Bounds places the cell on screen from its column and row offsets. Name joins the content's
 * referring object, member name and current value with ';', and resolves values that themselves
 * contain ';'. ID finds the cell's position among the row's children, and the row uses that
 * position to handle Navigate and Select for the cell.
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
    internal class CellAccessibleObject : AccessibleObject
    {
        // The return type of 'AccessibilityObject' is AccessibleObject, validation not possible.
        private Cell cell;

        public CellAccessibleObject(Cell cell) : base()
        {
            this.cell = cell;
        }

        /// <summary>
        /// Null when the cell has no associated row, or when the row's accessibility object is not
        /// a RowAccessibleObject.
        /// </summary>
        private RowAccessibleObject rowControlAccessible
        {
            get
            {
                return Parent as RowAccessibleObject;
            }
        }

        /// <summary>
        /// The position is found by comparing Bounds, not object identity, so the first child whose
        /// rectangle equals this one gives the index; -1 when there is no row or no child matches.
        /// </summary>
        internal int ID
        {
            get
            {
                // The loop condition reads Parent again on every step, because
                // rowControlAccessible is a computed property and not a stored field.
                for (int i = 0; rowControlAccessible != null && i < rowControlAccessible.GetChildCount(); i++)
                {
                    var temp = rowControlAccessible.GetChild(i) as CellAccessibleObject;
                    if (temp.Bounds == this.Bounds)
                    {
                        return i;
                    }
                }

                return -1;
            }
        }

        /// <summary>
        /// The top-left corner is the column's XOffset and the row's YOffset in the grid's client
        /// coordinates, converted with PointToScreen; the size is the column width by the row
        /// height. For example, offsets (40, 20) on a grid whose client origin is at screen (500,
        /// 300) give a corner at (540, 320). An empty rectangle is returned when the painter, grid,
        /// column or row is missing.
        /// </summary>
        public override Rectangle Bounds
        {
            get
            {
                if (cell.Painter == null)
                {
                    return new Rectangle(0, 0, 0, 0);
                }
                var associatedGrid = cell.Painter.AssociatedGrid;
                if (associatedGrid == null || cell.AssociatedColumn == null || cell.AssociatedRow == null)
                {
                    return new Rectangle(0, 0, 0, 0);
                }

                Point topLeft = associatedGrid.PointToScreen(new Point(cell.AssociatedColumn.XOffset, cell.AssociatedRow.YOffset));
                return new Rectangle(topLeft.X, topLeft.Y, cell.AssociatedColumn.Width, cell.AssociatedRow.Height);

            }
        } // Bounds

        public override AccessibleRole Role
        {
            get { return AccessibleRole.Cell; }
        }

        /// <summary>
        /// The result takes the form "referringObject;memberName;value". It ends in "NoValue" when
        /// the attribute is null or has empty text, and in "DefaultValue" when a value containing
        /// ';' cannot be resolved. Without content, a member name or a referring object it falls
        /// back to "Cell_" plus ID.
        /// </summary>
        public override string Name
        {
            get 
            {
                if (cell.CellData != null && cell.CellData.Content != null)
                {
                    var memberName = cell.CellData.Content.MemberName;
                    if (memberName != null)
                    {
                        var memberNameValue = memberName.ToString();
                        if (!String.IsNullOrEmpty(memberNameValue))
                        {
                       		if (cell.CellData.Content.ReferringObject != null)
                            {
                                var value = cell.CellData.Content.ReadAttribute();
                                var name = cell.CellData.Content.ReferringObject.ToString() + ";" + memberNameValue + ";";
                                if (value != null)
                                {
                                    var valueStr = value.ToString();
                                    if (!String.IsNullOrEmpty(valueStr))
                                    {
                                        // Value text that contains ';' would clash with the
                                        // separator, so it is replaced by resolved text, or by
                                        // "DefaultValue" when nothing can be resolved.
                                        if (valueStr.Contains(";"))
                                        {
                                            // special objects we have to resolve by ourself.
                                            if (value is HmiObjectHandle)
                                            {
                                                var hmiObjectHandle = (HmiObjectHandle)value;
                                                var hmiObject = cell.CellData.Content.ReferringObject as IHmiObject;
                                                if (hmiObject != null)
                                                {
                                                    // The resolved object is tried in a fixed order:
                                                    // first its text, then a constant's internal value,
                                                    // then its localized display name. The first one
                                                    // that is not empty wins.
                                                    var hmiBaseObject = hmiObjectHandle.GetHmiBaseObject(hmiObject.Context);
                                                    // Text 
                                                    var textObject = hmiBaseObject as IHmiText;
                                                    if (textObject != null && !String.IsNullOrEmpty(textObject.Text))
                                                    {
                                                        return name + textObject.Text.ToString();
                                                    }
                                                    // Symbol with internal value
                                                    var const1 = hmiBaseObject as IHmiConstValue;
                                                    if (const1 != null && !String.IsNullOrEmpty(const1.InternalValue))
                                                    {
                                                        return name + const1.InternalValue.ToString();
                                                    }
                                                    // other symbols
                                                    if (hmiBaseObject != null && !String.IsNullOrEmpty(hmiBaseObject.DisplayNameLocalized.ToString()))
                                                    {
                                                        return name + hmiBaseObject.DisplayNameLocalized.ToString();
                                                    }
                                                }
                                            }
                                            return name + "DefaultValue";
                                        }
                                        return name + valueStr;
                                    }
                                }
                                return name + "NoValue";
                            }
                        }
                    }
                }
                // For example, the third cell of a row gives "Cell_2", and a cell that cannot be
                // found among the row's children gives "Cell_-1".
                return "Cell_" + ID;
            }
        }

        public override AccessibleObject Parent
        {
            get
            {
                return cell.AssociatedRow == null ? null : cell.AssociatedRow.RowAccessibilityObject;
            }
        }

        public override AccessibleStates State
        {
            get { return AccessibleStates.Selectable; }
        }

        public override AccessibleObject Navigate(AccessibleNavigation navdir)
        {
            // The row moves by cell index, so Next and Down go to the following cell and Up and
            // Previous go to the one before.
            return rowControlAccessible == null ? null : rowControlAccessible.NavigateFromChild(this, navdir);
        }

        public override void Select(AccessibleSelection selection)
        {
            // The row carries out the selection by sending a left mouse-down at the centre of this
            // cell to the grid.
            rowControlAccessible.SelectChild(this, selection);
        }

    }
}
