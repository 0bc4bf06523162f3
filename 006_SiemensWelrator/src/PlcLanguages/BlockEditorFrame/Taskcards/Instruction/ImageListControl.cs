using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.ScrollBarSupport;
using Siemens.Automation.UI.Theming;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Settings;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    /// <summary>
    /// Business controls
    /// </summary>
    public class ImageListControl : Automation.UI.Controls.UserControl
    {
        #region -Fields-
        #region collections
        private readonly IList m_Items = new PEList<object>();
        #endregion

        #region behavior
        private bool m_Disposed = false;
        private enum DragState
        {
            Normal,     // Just waiting in mouse down state
            Pending,    // Waiting to see if this is double click or start of a drag op
            Dragging    // doing client defined drag op
        }
        #endregion

        #region layout
        private ImageList m_ImageList;
        private int m_Spacing = 2;
        private int m_IconHeight = 32;
        #endregion

        #region selection
        internal class Item
        {
            #region Constructors
            public Item(int imageIndex, object tag)
            {
                ImageIndex = imageIndex;
                Tag = tag;
            }
            #endregion

            #region Properties

            public int ImageIndex
            {
                get
                {
                    return m_ImageIndex;
                }
                set
                {
                    m_ImageIndex = value;
                }
            }
            public object Tag
            {
                get { return m_Tag; }
                set { m_Tag = value; }
            }
            public Point Position
            {
                get { return m_Position; }
                set { m_Position = value; }
            }

            internal AccessibleItem AccessibleItem
            {
                get { return m_AccessibleItem; }
                set { m_AccessibleItem = value; }
            }

            #endregion

            #region private attributes
            private Point m_Position;
            private object m_Tag;
            private AccessibleItem m_AccessibleItem;
            /// <summary>
            /// The image index is -1 until the constructor sets it.
            /// </summary>
            private int m_ImageIndex = -1;
            #endregion
        }

        private Item m_FocusedItem;
        private Point m_BeginDragPosition;
        private System.Windows.Forms.Timer m_BeginDragTimer;
        private DragState m_DragState;
        private int m_HoverIndex = -1;
        private bool m_UseHovering = true;

        private Brush m_HoverBrush;
        private Pen m_SelectionPen;
        #endregion // selection

        #region accessibility
        private Control.ControlAccessibleObject m_AccessibleImageListControl;
        #endregion  // accessibility
        #endregion

        #region -Constructors-
        /// <summary>
        /// Ctor
        /// </summary>
        public ImageListControl() : base()
        {
            // Set up drag tracking
            this.m_BeginDragTimer = new System.Windows.Forms.Timer();
            // After 250 ms the timer checks again whether the pointer has moved far enough to
            // start a drag, or whether the button has been released.
            this.m_BeginDragTimer.Interval = 250;
            this.m_BeginDragTimer.Tick += new EventHandler(BeginDragTimer_Tick);

            this.m_SelectionPen = ThemeManager.Instance.GetTheme().Pen.Selection;
            this.BackColor = IECPLColors.FavouritesBackground;
            this.HoverEffect = true;

            // One arrow step on the vertical scroll bar moves by one row: the icon, spacing above
            // and below, and one pixel. With the defaults that is 32 + 4 + 1 = 37 pixels.
            this.VerticalScroll.SmallChange = this.m_IconHeight + this.m_Spacing * 2 + 1;
        }
        #endregion

        #region -Properties-
        /// <summary>
        /// images to draw
        /// </summary>
        public ImageList ImageList
        {
            get
            {
                // The image list is created on first access with 32 by 32 images, which matches
                // the icon height used in the layout.
                if (m_ImageList == null)
                {
                    m_ImageList = new ImageList();
                    m_ImageList.ImageSize = new Size(32, 32);
                    m_IconHeight = 32;
                }
                return m_ImageList;
            }
        }

        /// <summary>
        /// number of pixels distance between two images is left and right, and 
        /// space left at the bottom.
        /// </summary>
        public int Spacing
        {
            get
            {
                return this.m_Spacing;
            }
            set
            {
                this.m_Spacing = value;
                RecalcLayout();
            }
        }

        /// <summary>
        /// Index of item that has input focus with keyboard.
        /// </summary>
        /// <remarks>Would be nice to say you are allowed to set focus to a -1 element, 
        /// but currently PEList can't handle negatives</remarks>
        public int FocusedIndex
        {
            get
            {
                if (this.m_FocusedItem != null)
                {
                    return this.m_Items.IndexOf(m_FocusedItem);
                }
                return -1;
            }

            set
            {
                // Any index outside the list clears the focus instead of throwing.
                if (value < 0 || value >= this.m_Items.Count)
                {
                    this.m_FocusedItem = null;
                }
                else
                {
                    this.m_FocusedItem = (Item)this.m_Items[value];
                }
                Invalidate();
            }
        }

        private Item FocusedItem
        {
            get
            {
                return m_FocusedItem;
            }
            set
            {
                m_FocusedItem = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Whether we draw highlight background over item when mouse is over it
        /// </summary>
        public bool HoverEffect
        {
            get
            {
                return m_UseHovering;
            }

            set
            {
                m_UseHovering = value;
                if (m_UseHovering)
                {
                    // The hover brush is created only once and is kept when hovering is turned
                    // off.
                    if (m_HoverBrush == null)
                    {
                        m_HoverBrush = new SolidBrush(IECPLColors.Hover);
                    }
                }
            }
        }

        private IList Items
        {
            get { return m_Items; }
        }

        /// <summary>
        /// the number of items in one row that currently fit in the window.
        /// </summary>
        public int ItemsPerLine
        {
            get
            {
                // This divides by the unscaled cell size, while IndexFromPosition divides by the
                // DPI-scaled size.
                return this.ClientRectangle.Width / (m_IconHeight + m_Spacing);
            }
        }

        /// <summary>
        /// the index of the item the mouse pointer is on currently.  -1 if not on an item.
        /// </summary>
        public int HoverIndex
        {
            get
            {
                return m_HoverIndex;
            }

            set
            {
                m_HoverIndex = value;
                Invalidate();
            }
        }
        #endregion // properties

        #region -Public Member Function-
        public void EnsureVisible()
        {
            if (FocusedIndex >= 0 && FocusedIndex < this.m_Items.Count)
            {
                Rectangle r = new Rectangle(m_FocusedItem.Position, new Size(m_IconHeight, m_IconHeight));
                Rectangle client = this.ClientRectangle;
                // Shifting the visible area by the scroll offset puts it in the same unscrolled
                // coordinates as Item.Position.
                client.Offset(-this.AutoScrollPosition.X, -this.AutoScrollPosition.Y);
                if (!client.Contains(r))
                {
                    // This scrolls so that the focused icon sits in the vertical middle of the
                    // client area. The horizontal scroll always goes back to 0.
                    this.AutoScrollPosition = new Point(0, m_FocusedItem.Position.Y - client.Height / 2 + m_IconHeight / 2);
                }
            }
        }

        /// <summary>
        /// Get the user object associated with the image at the index.
        /// </summary>
        /// <param name="index">Index of image to get tag for.</param>
        /// <returns>user object associated with the item at the index</returns>
        public object TagFromIndex(int index)
        {
            return ((Item)this.m_Items[index]).Tag;
        }

        /// <summary>
        /// Find index of the item where this mouse pointer position is within its bounds.
        /// </summary>
        /// <param name="position">result of PointToClient(Control.MousePosition)</param>
        /// <returns>Index in control of image containing the position.  -1 if no image there</returns>
        public int IndexFromPosition(Point position)
        {
            // The click point is shifted back by the scroll offset so it lands in the unscrolled
            // layout coordinates that RecalcLayout stores in Item.Position. Half the spacing is
            // taken off so the cell edges fall between icons. For example, with a 32 pixel icon,
            // spacing 2, scale 1 and no scroll, x = 70 gives (70 - 1) / 34 = column 2.
            const int vNum = 2;
            //Convert the postion-values in regard to the scrolled area so they match the values of the accessibleEvents
            int x = (position.X - this.AutoScrollPosition.X - this.m_Spacing / vNum) / DpiAwarenessHelper.GetScaledValue(this.m_IconHeight + this.m_Spacing);
            int y = (position.Y - this.AutoScrollPosition.Y - this.m_Spacing / vNum) / DpiAwarenessHelper.GetScaledValue(this.m_IconHeight + this.m_Spacing);

            // The column count here is the DPI-scaled cell size divided into the width, so a point
            // right of the last full column returns -1 rather than wrapping into the next row.
            int stride = this.ClientSize.Width / DpiAwarenessHelper.GetScaledValue(this.m_IconHeight + this.m_Spacing);
            if (x >= stride)
            {
                return -1;
            }
            // The row and column are turned into a list index row by row, the same order
            // RecalcLayout uses. Positions below the last item return -1.
            int index = y * stride + x;
            if (index >= this.m_Items.Count || index < 0)
            {
                return -1;
            }
            return index;
        }

        /// <summary>
        /// Compare all items for user object equal to the tag.
        /// </summary>
        /// <param name="tag">user object looking for</param>
        /// <returns>index of user object, -1 if not found</returns>
        public int IndexFromTag(object tag)
        {
            for (int i = 0; i < this.m_Items.Count; i++)
            {
                if (Equals(((Item)this.m_Items[i]).Tag, tag))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Find the position of the upper left corner of the image, within the
        /// control.  This is the position you would use to insert an item before 
        /// this image so that it will now be in this position.
        /// </summary>
        /// <param name="index">index of image to get position for</param>
        /// <returns>position of the upper left corner of the image</returns>
        /// <exception cref="ArgumentOutOfRangeException">index is invalid</exception>
        public Point PositionFromIndex(int index)
        {
            if (index < 0 || index >= this.m_Items.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            return ((Item)this.m_Items[index]).Position;
        }

        /// <summary>
        /// Returns the bounding rectangle of the item at the index.
        /// </summary>
        /// <param name="index">index of item (as returned by Add or handed to the 
        /// Position property)</param>
        /// <returns>rectangle in client coordinates of this control</returns>
        public Rectangle RectangleFromIndex(int index)
        {
            return new Rectangle(PositionFromIndex(index),
                                 new Size(m_IconHeight, m_IconHeight));
        }

        /// <summary>
        /// Adds a new image to the end of the list of images, displays it, and 
        /// associates the users tag with the image.
        /// </summary>
        /// <param name="imageIndex">index of image in the associated ImageList</param>
        /// <param name="tag">associated user data.</param>
        public void AddItem(int imageIndex, object tag)
        {
            Item item = new Item(imageIndex, tag);
            int index = this.m_Items.Add(item);
            RecalcLayout();

            if (m_AccessibleImageListControl != null)
            {
                // Screen readers are told about the new child at its list index.
                m_AccessibleImageListControl.NotifyClients(AccessibleEvents.Create, index);
                m_AccessibleImageListControl.NotifyClients(AccessibleEvents.Show, index);
            }
        }

        /// <summary>
        /// Inserts a new image, shifts down image at the index, displays it, and 
        /// associates the users tag with the image.
        /// </summary>
        /// <param name="index">where to insert image.  Should be Position from some index</param>
        /// <param name="imageIndex">index of image in the associated ImageList</param>
        /// <param name="tag">associated user data.</param>
        public void InsertItem(int index, int imageIndex, object tag)
        {
            Item item = new Item(imageIndex, tag);

            this.m_Items.Insert(index, item);
            RecalcLayout();

            if (m_AccessibleImageListControl != null)
            {
                m_AccessibleImageListControl.NotifyClients(AccessibleEvents.Create, index);
                m_AccessibleImageListControl.NotifyClients(AccessibleEvents.Show, index);
            }
        }

        /// <summary>
        /// Remove an item from the control.  Doesn't remove from any association with 
        /// an ImageList, so can reuse the ImageList when it is not in use.
        /// </summary>
        /// <param name="index">index of item to remove.</param>
        public void RemoveItem(int index)
        {
            int previousFocusedIndex = -1;

            // The focus is compared by Item reference before removing, because after RemoveAt the
            // index points at a different item.
            if (this.FocusedItem == m_Items[index])
            {
                previousFocusedIndex = index;
            }
            this.m_Items.RemoveAt(index);

            // The focus stays at the same index, so the next item moves into it. If the last item
            // was removed, the focus goes to the new last item, and when the list is now empty the
            // focus is cleared.
            if (previousFocusedIndex >= 0)
            {
                if (previousFocusedIndex < this.m_Items.Count)
                {
                    this.FocusedItem = (Item)this.Items[previousFocusedIndex];
                }
                else if ((previousFocusedIndex - 1) < this.m_Items.Count && this.m_Items.Count > 0)
                {
                    this.FocusedItem = (Item)this.Items[previousFocusedIndex - 1];
                }
                else
                {
                    this.FocusedItem = null;
                }
            }

            RecalcLayout();

            if (m_AccessibleImageListControl != null)
            {
                m_AccessibleImageListControl.NotifyClients(AccessibleEvents.Hide);
                m_AccessibleImageListControl.NotifyClients(AccessibleEvents.Destroy);
            }
        }

        /// <summary>
        /// Removes all items from the control.
        /// </summary>
        public void Clear()
        {
            int itemCount = this.m_Items.Count;
            this.m_Items.Clear();
            this.m_FocusedItem = null;

            this.RecalcLayout();

            if (m_AccessibleImageListControl != null)
            {
                // One Hide and one Destroy notification are sent for each item that was removed.
                for (int i = itemCount - 1; i >= 0; i--)
                {
                    m_AccessibleImageListControl.NotifyClients(AccessibleEvents.Hide);
                    m_AccessibleImageListControl.NotifyClients(AccessibleEvents.Destroy);
                }
            }
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// The OS has given us input focus and we are now active window.
        /// </summary>
        /// <param name="e">The OnGotFocus event args.</param>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // The first item gets the focus when the control gains focus with nothing focused, so
            // the arrow keys have a starting point.
            if (m_FocusedItem == null && this.m_Items.Count > 0)
            {
                this.m_FocusedItem = (Item)this.m_Items[0];
            }
            this.Invalidate();

        }

        /// <summary>
        /// The control lost it's input focus.  It is no longer the active window.
        /// </summary>
        /// <param name="e">The OnLostFocus event args.</param>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // The hover highlight is cleared when focus is lost.
            m_HoverIndex = -1;
            Invalidate();
        }

        /// <summary>
        /// Allows us to specify if a key will be processed in OnKeyDown or 
        /// OnKeyUp.
        /// </summary>
        /// <param name="keyData">The Keys value that was pressed.</param>
        /// <returns>True for keys that we want to process, otherwise false.</returns>
        protected override bool IsInputKey(Keys keyData)
        {
            // The arrow keys are reported as input keys so they reach OnKeyDown and do not move
            // the focus to another control.
            switch (keyData)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    return true;
                default:
                    return base.IsInputKey(keyData);
            }
        }

        /// <summary>
        /// A key was pressed while we have input focus.
        /// </summary>
        /// <param name="e">A KeyEventArgs that contains state info.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e == null) throw new ArgumentNullException("e");
            switch (e.KeyCode)
            {
                // control left arrow
                case Keys.Left:
                    // Select previous, circularly
                    this.FocusedIndex--;
                    // Going below index 0 sets the focus to null through the FocusedIndex setter,
                    // so the getter returns -1. Adding Count then wraps to the last item. For
                    // example, with 5 items, index 0 goes to -1 and then to 4. With no focus it
                    // also ends on 4.
                    if (this.FocusedIndex < 0)
                    {
                        this.FocusedIndex += this.m_Items.Count;
                    }
                    EnsureVisible();

                    e.Handled = true;
                    break;
                // control right arrow
                case Keys.Right:
                    // Select next, circularly
                    if (this.FocusedIndex + 1 >= this.m_Items.Count)
                    {
                        if (this.m_Items.Count > 0)
                        {
                            this.FocusedIndex = 0;
                        }
                        else
                        {
                            this.FocusedIndex = -1;
                        }
                    }
                    else
                    {
                        this.FocusedIndex++;
                    }
                    EnsureVisible();

                    e.Handled = true;
                    break;
                // control up arrow
                case Keys.Up:
                    {
                        // Up and Down move by one full row. If the control is narrower than one
                        // cell, ItemsPerLine is 0 and the focus does not change. A move that would
                        // leave the list is ignored, and the key is still marked as handled.
                        int newIndex = this.FocusedIndex - ItemsPerLine;
                        if (newIndex >= 0)
                        {
                            this.FocusedIndex = newIndex;
                            EnsureVisible();
                        }
                        e.Handled = true;
                        break;
                    }
                // control down arrow
                case Keys.Down:
                    {
                        int newIndex = this.FocusedIndex + ItemsPerLine;
                        if (newIndex < this.m_Items.Count)
                        {
                            this.FocusedIndex = newIndex;
                            EnsureVisible();
                        }
                        e.Handled = true;
                        break;
                    }
                default:
                    base.OnKeyDown(e);
                    break;
            }
        }

        /// <summary>
        /// A key was released while we have input focus.
        /// </summary>
        /// <param name="e">A KeyEventArgs that contains state info.</param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (e == null) throw new ArgumentNullException("e");
            base.OnKeyUp(e);
            switch (e.KeyCode)
            {
                case Keys.Delete:
                    // Delete acts on key release and only when an item has the focus.
                    if (m_FocusedItem != null)
                    {
                        RemoveItem(this.FocusedIndex);
                    }
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Creates the accessibility object for this control.
        /// </summary>
        /// <returns>the new instance of the accessible object</returns>
        protected override AccessibleObject CreateAccessibilityInstance()
        {
            if (m_AccessibleImageListControl == null)
            {
                // The accessible object is created once and then reused. AddItem, InsertItem,
                // RemoveItem and Clear only notify screen readers after it exists.
                m_AccessibleImageListControl = new ControlAccessibleObjectWithSystemScrollBars(this, new AccessibleImageListControl(this));
            }
            return m_AccessibleImageListControl;
        }

        /// <summary>
        /// Mouse clicked within client area.  
        /// </summary>
        /// <param name="e">EventArgs that include status of Mouse when clicked.</param>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // A click only changes the focus when the left button is still down at the time of the
            // click.
            if (MouseButtons == MouseButtons.Left)
            {
                int index = IndexFromPosition(this.PointToClient(MousePosition));
                if (index >= 0)
                {
                    this.FocusedItem = (Item)this.m_Items[index];
                }
                else
                {
                    this.FocusedItem = null;
                }
                this.Invalidate();
            }
        }

        /// <summary>
        /// Mouse double clicked within client area.
        /// </summary>
        /// <param name="e">EventArgs that include status of Mouse when clicked.</param>
        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            int index = IndexFromPosition(this.PointToClient(MousePosition));
            if (index >= 0)
            {
                this.FocusedItem = (Item)this.m_Items[index];
            }
            else
            {
                this.FocusedItem = null;
            }

            lock (m_BeginDragTimer)
            {
                // We know this is the second click, so no need to wait to see if we drag
                if (m_DragState == DragState.Pending)
                {
                    DragPendingToNormal();
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="ImageListControl.ItemDrag">ItemDrag</see> event.
        /// </summary>
        /// <param name="e">An <see cref="System.Windows.Forms.ItemDragEventArgs">ItemDragEventArgs</see> that contains the 
        /// event data.</param>
        protected virtual void OnItemDrag(ItemDragEventArgs e)
        {
        }
        #endregion

        #region -Overrides-
        /// <summary>
        /// We must draw ourselves.  Repaint all items, standard Windows method.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected override void OnDraw(PaintEventArgs e)
        {
            if (e == null) throw new ArgumentNullException("e");
            base.OnDraw(e);

            for (int i = 0; i < m_Items.Count; i++)
            {
                Item item = (Item)m_Items[i];

                // ImageList.Images returns a new bitmap on each access, so it is disposed after
                // drawing. The layout rectangle is scaled for DPI, while the source rectangle
                // stays in unscaled icon pixels.
                using (Image image = m_ImageList.Images[item.ImageIndex])
                {
                    e.Graphics.DrawImage(image,
                        DpiAwarenessHelper.GetScaledRectangle(new Rectangle(item.Position.X + this.AutoScrollPosition.X,
                            item.Position.Y + this.AutoScrollPosition.Y, m_IconHeight, m_IconHeight)),
                        new Rectangle(0, 0, m_IconHeight, m_IconHeight),
                        GraphicsUnit.Pixel);
                }

                // The hover fill is painted over the icon after the image is drawn.
                if (m_UseHovering && m_HoverIndex == i)
                {
                    e.Graphics.FillRectangle(m_HoverBrush,
                        DpiAwarenessHelper.GetScaledValue(item.Position.X + this.AutoScrollPosition.X
                        ), DpiAwarenessHelper.GetScaledValue(item.Position.Y + this.AutoScrollPosition.Y),
                        DpiAwarenessHelper.GetScaledValue(m_IconHeight), DpiAwarenessHelper.GetScaledValue(m_IconHeight));
                }

                // The focus frame is only drawn while the control has input focus. It sits 2
                // pixels outside the icon on the top and left.
                if (this.Focused && (m_FocusedItem == item))
                {
                    Rectangle r = new Rectangle(DpiAwarenessHelper.GetScaledValue(item.Position.X + this.AutoScrollPosition.X - 2),
                        DpiAwarenessHelper.GetScaledValue(item.Position.Y + this.AutoScrollPosition.Y - 2), DpiAwarenessHelper.GetScaledValue(m_IconHeight + 3), DpiAwarenessHelper.GetScaledValue(m_IconHeight + 3));
                    e.Graphics.DrawRectangle(m_SelectionPen, r);
                }
            }
        }

        /// <summary>
        /// Recalculate the placement of the items in the control after we are resized, 
        /// so we can draw them correctly.
        /// </summary>
        /// <param name="e">event args</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            RecalcLayout();
        }

        /// <summary>
        /// The mouse has pressed down within the client area.
        /// </summary>
        /// <param name="e">EventArgs containing the location of the mouse press.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e == null) throw new ArgumentNullException("e");
            // For right mouse down, focus the item under the pointer, but don't do anything else
            if ((e.Button & MouseButtons.Right) != 0)
            {
                int index = IndexFromPosition(new Point(e.X, e.Y));
                this.FocusedIndex = index;
                if (index < 0)
                {
                    return;
                }
            }
            // For left mouse down, wait to see if there is a pending operation, such as
            // start of a drag.
            else if ((e.Button & MouseButtons.Left) != 0)
            {
                int index = IndexFromPosition(new Point(e.X, e.Y));
                // A left press on empty space keeps the current focus but still tries to start a
                // pending drag, and that only succeeds on an item.
                if (index >= 0)
                {
                    this.FocusedIndex = index;
                }
                DragNormalToPending(new Point(e.X, e.Y));
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Mouse has moved within the client area, over this control.  Is also called
        /// when pointer enters the area from the outside.
        /// </summary>
        /// <param name="e">Event args for mouse position.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e == null) throw new ArgumentNullException("e");

            base.OnMouseMove(e);

            Point clientPosition = this.PointToClient(MousePosition);
            // Check if we are in the middle of a drag operation
            if (m_DragState == DragState.Pending)
            {
                // We only care if buttons are still down
                if ((MouseButtons & MouseButtons.Left) != 0)
                {
                    // if dragged a meaningful amount, treat as drag op.
                    if (Math.Abs(m_BeginDragPosition.X - clientPosition.X) > 2 ||
                        Math.Abs(m_BeginDragPosition.Y - clientPosition.Y) > 2)
                    {
                        DragPendingToDragging();
                    }
                }
            }
            int index = IndexFromPosition(new Point(e.X, e.Y));
            if (index != m_HoverIndex)
            {
                m_HoverIndex = index;
                Invalidate();
            }
        }

        /// <summary>
        /// Releasing the mouse from a mouse down in the client area.
        /// </summary>
        /// <param name="e">EventArgs for position of mouse release.</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e == null) throw new ArgumentNullException("e");

            base.OnMouseUp(e);

            // Releasing the button always ends a pending drag, whether or not the pointer is still
            // on the focused item.
            if (m_DragState == DragState.Pending)
            {
                int index = IndexFromPosition(new Point(e.X, e.Y));
                if (index >= 0)
                {
                    if (this.FocusedIndex == index)
                    {
                        DragPendingToNormal();
                        return;
                    }
                }
                DragPendingToNormal();
                return;
            }
        }

        /// <summary>
        /// Mouse has left the control.  This could be part of a common drag and drop operation.
        /// </summary>
        /// <param name="e">EventArgs containing state of the mouse.</param>
        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            // Leaving the control cancels a pending drag, so a later move back in does not start
            // one.
            if (m_DragState == DragState.Pending)
            {
                DragPendingToNormal();
            }
        }

        /// <summary>
        /// Recalc - adjust images in array to fit into the window.
        /// </summary>
        protected virtual void RecalcLayout()
        {
            Size s = this.ClientSize;
            // There is at least one column even when the control is narrower than one cell, so the
            // modulo and division below never divide by zero.
            int numRow = Math.Max(1, s.Width / (this.m_IconHeight + this.m_Spacing));
            int height = 0;
            for (int i = 0; i < m_Items.Count; i++)
            {
                ((Item)m_Items[i]).Position = new Point(m_Spacing + (this.m_IconHeight + this.m_Spacing) * (i % numRow),
                                                        m_Spacing + (this.m_IconHeight + this.m_Spacing) * (i / numRow));

                // This holds the bottom edge of the last item's row, and spacing is added below it
                // for the scroll size.
                height = m_Spacing + (this.m_IconHeight + this.m_Spacing) * (i / numRow) + this.m_IconHeight;
            }
            Size needed = new Size(m_IconHeight, height + m_Spacing);
            // Scrolling is only switched on when the rows are taller than the client area.
            // Otherwise the scroll position falls back to zero.
            if (this.ClientSize.Height < needed.Height)
            {
                AutoScroll = true;
                this.AutoScrollMinSize = needed;
            }
            else
            {
                AutoScroll = false;
            }
            Invalidate();
        }
        #endregion

        #region -Accessibility Virtual Methodss-
        /// <summary>
        /// Derived controls override these to give screen readers a name, value and description for
        /// each item.
        /// </summary>
        protected virtual string GetAccessibilityNameOfIndex(int index)
        {
            return "Item_" + index.ToString();
        }
        protected virtual string GetAccessibilityValueOfIndex(int index)
        {
            return "Value_" + index.ToString();
        }
        protected virtual string GetAccessibilityDescriptionOfIndex(int index)
        {
            return "Description_" + index.ToString();
        }
        protected virtual void AccessibilityDoDefaultAction(int index)
        {
        }
        protected virtual string AccessibilityDescription
        {
            get
            {
                return string.Empty;
            }
        }
        #endregion // virtual functions

        #region -Test for beginning of drag op-
        /// <summary>
        /// A drag can only become pending from Normal, and only when the press is on an item. The
        /// press point is kept so later moves can be measured from it.
        /// </summary>
        private void DragNormalToPending(Point clientPosition)
        {
            // All drag state changes share the timer as their lock object.
            lock (m_BeginDragTimer)
            {
                if (m_DragState == DragState.Normal)
                {
                    int index = IndexFromPosition(clientPosition);
                    // Only start a pending operation if this is a valid image location
                    if (index >= 0)
                    {
                        m_DragState = DragState.Pending;
                        m_BeginDragTimer.Start();
                        m_BeginDragPosition = clientPosition;
                    }
                }
            }
        }

        /// <summary>
        /// The timer is stopped first so a later tick cannot start the same drag again. OnItemDrag
        /// gets the index under the press point, not under the current pointer. The state returns
        /// to Normal as soon as OnItemDrag returns.
        /// </summary>
        private void DragPendingToDragging()
        {
            lock (m_BeginDragTimer)
            {
                // s pending condition in watchdog, fire the drag op event
                m_BeginDragTimer.Stop();
                m_DragState = DragState.Dragging;
                this.OnItemDrag(new ItemDragEventArgs(MouseButtons, IndexFromPosition(m_BeginDragPosition)));

                DragDraggingToNormal();
            }
        }

        private void DragPendingToNormal()
        {
            lock (m_BeginDragTimer)
            {
                m_BeginDragTimer.Stop();
                m_DragState = DragState.Normal;
            }
        }

        private void DragDraggingToNormal()
        {
            // done with drag op
            lock (m_BeginDragTimer)
            {
                m_DragState = DragState.Normal;
            }
        }

        private void BeginDragTimer_Tick(object sender, EventArgs e)
        {
            Point clientPosition = this.PointToClient(MousePosition);
            // Check if we are in the middle of a drag operation
            if ((MouseButtons & MouseButtons.Left) != 0)
            {
                bool moveEnough1 = Math.Abs(clientPosition.X - m_BeginDragPosition.X) > 5;
                bool moveEnough2 = Math.Abs(clientPosition.Y - m_BeginDragPosition.Y) > 5;
                if (moveEnough1 || moveEnough2)
                {
                    DragPendingToDragging(); // timer will be stopped in here
                    return;
                }
            }
            else
            {
                DragPendingToNormal();
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (!this.m_Disposed && disposing)
            {
                if (this.m_BeginDragTimer != null)
                    this.m_BeginDragTimer.Dispose();
                if (this.m_HoverBrush != null)
                    this.m_HoverBrush.Dispose();
                if (m_ImageList != null)
                    m_ImageList.Dispose();
            }
            // The flag keeps the timer, brush and image list from being disposed a second time.
            this.m_Disposed = true;
            base.Dispose(disposing);
        }

        #region -Accessibility-
        private class AccessibleImageListControl : Control.ControlAccessibleObject
        {
            /// <summary>
            /// Instance of the ImageListControl
            /// </summary>
            private readonly ImageListControl m_ImageListControl;

            public AccessibleImageListControl(ImageListControl ctrl)
                : base(ctrl)
            {
                this.m_ImageListControl = ctrl;
            }

            public override string Description
            {
                get
                {
                    return this.m_ImageListControl.AccessibilityDescription;
                }
            }

            public override AccessibleObject GetChild(int index)
            {
                // Children are created on demand. The AccessibleItem constructor stores itself on
                // the Item, so later calls return that same object.
                if (index >= this.m_ImageListControl.Items.Count)
                {
                    return null;
                }
                Item item = (Item)this.m_ImageListControl.Items[index];
                if (item.AccessibleItem == null)
                {
                    return new AccessibleItem(this.m_ImageListControl, item);
                }
                return item.AccessibleItem;
            }
            public override int GetChildCount()
            {
                return this.m_ImageListControl.Items.Count;
            }

            public override AccessibleObject HitTest(int x, int y)
            {
                Point clientPos = m_ImageListControl.PointToClient(new Point(x, y));
                int index = m_ImageListControl.IndexFromPosition(clientPos);
                if (index >= 0)
                {
                    return GetChild(index);
                }
                return null;
            }

            public override AccessibleRole Role
            {
                get
                {
                    return AccessibleRole.Client;
                }
            }
        }

        internal class AccessibleItem : AccessibleObject
        {
            private readonly Item m_Item;
            private readonly ImageListControl m_ImageListControl;

            public AccessibleItem(ImageListControl imageListControl, Item item)
                : base()
            {
                this.m_ImageListControl = imageListControl;
                this.m_Item = item;
                // The new object registers itself on the item, so the item and its accessible
                // object refer to each other.
                item.AccessibleItem = this;
            }

            public override Rectangle Bounds
            {
                get
                {
                    int index = this.m_ImageListControl.Items.IndexOf(this.m_Item);
                    // Gets the rectangle of the Item in client coordinates, doesn't respect scrolling position
                    Rectangle bounds = this.m_ImageListControl.RectangleFromIndex(index);
                    // Position is in unscrolled coordinates, so the scroll offset is applied
                    // before converting to screen coordinates.
                    bounds.Offset(this.m_ImageListControl.AutoScrollPosition);
                    return this.m_ImageListControl.RectangleToScreen(bounds);
                }
            }

            public override string DefaultAction
            {
                get
                {
                    return "Double Click";
                }
            }

            public override void DoDefaultAction()
            {
                this.m_ImageListControl.AccessibilityDoDefaultAction(this.m_ImageListControl.Items.IndexOf(this.m_Item));
            }

            public override string Name
            {
                get
                {
                    return this.m_ImageListControl.GetAccessibilityNameOfIndex(this.m_ImageListControl.Items.IndexOf(this.m_Item));
                }
                set
                {
                }
            }

            public override AccessibleObject Navigate(AccessibleNavigation navdir)
            {
                // Navigation only follows list order to the left and right. Other directions
                // return null.
                int index = this.m_ImageListControl.Items.IndexOf(this.m_Item);
                switch (navdir)
                {
                    case AccessibleNavigation.Left:
                        if (index <= 0)
                        {
                            return null;
                        }
                        Item prev = (Item)this.m_ImageListControl.Items[index - 1];
                        if (prev.AccessibleItem == null)
                        {
                            return new AccessibleItem(this.m_ImageListControl, prev);
                        }
                        return prev.AccessibleItem;
                    case AccessibleNavigation.Right:
                        if ((index + 1) >= this.m_ImageListControl.Items.Count)
                        {
                            return null;
                        }
                        Item next = (Item)this.m_ImageListControl.Items[index + 1];
                        if (next.AccessibleItem == null)
                        {
                            return new AccessibleItem(this.m_ImageListControl, next);
                        }
                        return next.AccessibleItem;
                    default:
                        return null;
                }
            }

            public override AccessibleObject Parent
            {
                get
                {
                    // This returns the accessible object of the control, which is only created on
                    // the first call.
                    return this.m_ImageListControl.CreateAccessibilityInstance();
                }
            }

            public override AccessibleRole Role
            {
                get
                {
                    return AccessibleRole.Graphic;
                }
            }

            public override AccessibleStates State
            {
                get
                {
                    AccessibleStates states = AccessibleStates.Focusable;
                    Rectangle clientArea = new Rectangle(this.m_Item.Position.X, this.m_Item.Position.Y, this.m_ImageListControl.m_IconHeight, this.m_ImageListControl.m_IconHeight);
                    Rectangle visibleArea = this.m_ImageListControl.ClientRectangle;
                    // The visible area is moved into unscrolled coordinates so it can be compared
                    // directly with Item.Position.
                    visibleArea.Offset(-this.m_ImageListControl.AutoScrollPosition.X, -this.m_ImageListControl.AutoScrollPosition.Y);
                    // Item is not visible at all
                    if (!clientArea.IntersectsWith(visibleArea))
                    {
                        states |= AccessibleStates.Offscreen;
                    }

                    int index = this.m_ImageListControl.Items.IndexOf(this.m_Item);
                    if (this.m_ImageListControl.m_HoverIndex == index)
                    {
                        states |= AccessibleStates.HotTracked;
                    }
                    if (this.m_ImageListControl.m_FocusedItem == this.m_Item)
                    {
                        states |= AccessibleStates.Focused;
                    }
                    return states;
                }
            }

            public override string Description
            {
                get
                {
                    return this.m_ImageListControl.GetAccessibilityDescriptionOfIndex(this.m_ImageListControl.Items.IndexOf(this.m_Item));
                }
            }

            public override string Value
            {
                get
                {
                    return this.m_ImageListControl.GetAccessibilityValueOfIndex(this.m_ImageListControl.Items.IndexOf(this.m_Item));
                }
                set
                {
                    // NOP
                }
            }
        }
        #endregion
    }
}
