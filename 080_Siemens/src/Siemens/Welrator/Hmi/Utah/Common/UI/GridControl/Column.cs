using System;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
    /// <summary>
    /// This class represents a column in a Grid widget.
    /// </summary>
    public class Column : BorderCell, IComparable
    {
        #region Fields

        /// <summary>
        /// Is set true, when the next width change event must not be passed on to the listeners.
        /// </summary>
        protected bool suppressEvent = false;

        /// <summary>
        /// This value defines the position where this column sorts in the column order of the order. It defines the
        /// left starting point of the column with the total row width as maximum value.
        /// </summary>
        private int xOffset;

        /// <summary>
        /// This value is used for indentification. Its value gets defined
        /// at creating the column. Its data type is String, because it can be connected to the columns ID set.
        /// </summary>
        private string ident;

        private bool readOnly = false;
        private bool locked = false;
        public const string LockColumnGroupIdent = "_lOcKcOl_";
        protected string columnGroupIdentifier = null;

        /// <summary>
        /// This variable defines the actual interpretation type of the order. For example, if you'll like
        /// to sort your columns by their x position, you would make sort assessments with it's xOffsets.
        /// Otherwise there would be sort assessments of columns based on there width.
        /// </summary>
        private ColumnSortOrder sortOrder = ColumnSortOrder.None;

        /// <summary>
        /// -1 means no width has been set yet.
        /// </summary>
        private int width = -1;

        /// <summary>
        /// is the mode how columns are handled regarding the border schema for the top row and the left column:
        /// AUTO: border schema (on/off) is automatically derived from the neighbored columns
        /// USER_DEFINED: the user states, if the column bourders must be on or off
        /// </summary>
        private BorderSchemaMode borderSchema = BorderSchemaMode.AUTO;

        private bool visible = true;

        /// <summary>
        /// are set and obeyed, if the hierarchy has to be displayed in a row with double sided borders
        /// </summary>
        protected bool displayHierarchy = false;

        #endregion

        #region BorderSchemaMode enumeration

        public enum BorderSchemaMode
        {
            AUTO,
            USER_DEFINED
        }

        #endregion

        #region Column Events

        public event WidthChangedEventHandler WidthChangedEvent;
        public event LockChangedEventHandler LockChangedEvent;
        public event ColumnGroupChangedEventHandler ColumnGroupChangedEvent;
        public event VisibilityChangedHandler VisibilityChangedEvent;
        public event ReadOnlyChangedHandler ReadOnlyChangedEvent;

        #endregion

        #region Comparision

        /// <summary>
        /// Orders columns by XOffset only, so a binary search over the cache needs the columns kept
        /// in ascending XOffset order. The argument must be a Column, or the cast throws.
        /// </summary>
        public int CompareTo(object a)
        {
            if (((Column) a).XOffset < XOffset)
                return 1;
            else if (((Column) a).XOffset > XOffset)
                return -1;

            return 0;
        }

        #endregion

        #region Constructors

        public Column(int x)
        {
            xOffset = x;
        }

        public Column()
        {
        }


        #endregion

        public bool ReadOnly
        {
            set
            {
                if (readOnly != value)
                {
                    readOnly = value;

                    if (ReadOnlyChangedEvent != null)
                        ReadOnlyChangedEvent(this, readOnly);
                }
            }
            get { return readOnly; }
        }

        public bool Visible
        {
            set
            {
                // A locked column keeps its visibility. Setting Visible while Lock is true is
                // ignored silently and raises no event.
                if ((visible != value) && (Lock == false))
                {
                    visible = value;

                    if (VisibilityChangedEvent != null)
                        VisibilityChangedEvent(this, visible);
                }
            }
            get { return visible; }
        }

        public bool Lock
        {
            set
            {
                if (locked != value)
                {
                    locked = value;

                    // Locking puts the column into the reserved lock group, and unlocking clears
                    // its group to null. Any group identifier set before locking is lost.
                    if (locked)
                        columnGroupIdentifier = LockColumnGroupIdent;
                    else
                        columnGroupIdentifier = null;

                    if (LockChangedEvent != null)
                        LockChangedEvent(this, value);
                }
            }
            get { return locked; }
        }

        public string ColumnGroupIdentifier
        {
            set
            {
                if (columnGroupIdentifier != value)
                {
                    // While locked, only the reserved lock group identifier is accepted. Any other
                    // value, null included, throws.
                    if (locked && value != LockColumnGroupIdent)
                        throw new GridException(GridException.ReasonID.ColumnGroupForLockedColumn);

                    columnGroupIdentifier = value;

                    if (ColumnGroupChangedEvent != null)
                        ColumnGroupChangedEvent(this, value);
                }
            }
            get { return columnGroupIdentifier; }
        }

        /// <summary>
        /// Accessor to the order
        /// </summary>
        public ColumnSortOrder SortOrder
        {
            set { sortOrder = value; }
            get { return sortOrder; }
        }

        /// <summary>
        /// Accessor to the borderSchema
        /// </summary>
        public BorderSchemaMode BorderSchema
        {
            set { borderSchema = value; }
            get { return borderSchema; }
        }

        public void SuppressWidthChangeEventForNextChange()
        {
            suppressEvent = true;
        }

        public int Width
        {
            set
            {
                // Setting the same width again raises no event, but it still uses up a pending
                // suppression.
                if ((width != value))
                {
                    width = value;

                    if (!suppressEvent && WidthChangedEvent != null)
                        WidthChangedEvent(this, value);
                }

                // The suppression flag is reset after every assignment, so it covers exactly one
                // set, changed or not.
                suppressEvent = false;
            }
            get
            {
                return width;
            }
        }

        /// <summary>
        /// Accessor to the x coordinate of the left margin.
        /// </summary>
        public int XOffset
        {
            set { xOffset = value; }
            get { return xOffset; }
        }

        /// <summary>
        /// Accessor to the column's ident
        /// </summary>
        public string Identifier
        {
            set { ident = value; }
            get { return ident; }
        }

        public bool DisplayHierarchy
        {
            set
            {
                if (value != displayHierarchy)
                {
                    displayHierarchy = value;
                    // Raising a data-change event on every contained cell makes them redraw with
                    // the new hierarchy setting.
                    if (ContainedCells != null)
                        foreach (Cell c in ContainedCells)
                            c.OnCellDataChanged(new DataBinding.AttributeChangeEventArgs());
                }
            }

            get { return displayHierarchy; }
        }

        public enum ColumnSortOrder
        {
            None = 0,
            Ascending = 1,
            Descending = 2
        }

        #region Callback prototypes

        public delegate void WidthChangedEventHandler(Column col, int width);

        public delegate void LockChangedEventHandler(Column col, bool flag);

        public delegate void ColumnGroupChangedEventHandler(Column col, string columnGroupIdent);

        public delegate void VisibilityChangedHandler(Column col, bool visibility);

        public delegate void ReadOnlyChangedHandler(Column col, bool readOnly);

        #endregion
    }
}
