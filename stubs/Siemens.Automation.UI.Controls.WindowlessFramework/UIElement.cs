// Stands in for the host framework's Siemens.Automation.UI.Controls.WindowlessFramework.UIElement: an element
// without a window of its own, placed in its parent's coordinates, drawn and reached through the HostElement at
// the root of its tree. It keeps its bounds, colours, font, text, focus and visibility, and raises the events of a
// control (the PLC languages' elements override their On… methods like a WinForms control's). It is a component
// (its site and Disposed event are the component's).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls.WindowlessFramework
{
    public class UIElement : Component
    {
        private static readonly Font s_DefaultFont = SystemFonts.DefaultFont;
        private Rectangle m_Bounds;
        private Color m_BackColor = Color.Empty;
        private Color m_ForeColor = Color.Empty;
        private Font m_Font;
        private string m_Text = string.Empty;
        private bool m_Visible = true;
        private bool m_Focused;
        private bool m_AllowDrop;
        private int m_LayoutSuspendCount;
        private AccessibleObject m_AccessibilityObject;
        private Cursor m_Cursor;

        public UIElement()
        {
            ChildUIElements = new UIElementCollection(this);
        }

        public UIElementCollection ChildUIElements { get; }

        public event EventHandler GotFocus;
        public event EventHandler LostFocus;
        public event EventHandler SizeChanged;
        public event EventHandler LocationChanged;
        public event EventHandler TextChanged;
        public event DragEventHandler DragOver;
        public event CancelEventHandler Validating;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event KeyPressEventHandler KeyPress;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;
        public event MouseEventHandler MouseMove;
        public event EventHandler MouseLeave;
        public event MouseEventHandler MouseClick;
        public event MouseEventHandler MouseDoubleClick;
        public event DragEventHandler DragDrop;
        public event EventHandler DragLeave;
        public event EventHandler Validated;

        public string Name { get; set; }

        public string AccessibleName { get; set; }

        public string AccessibleDescription { get; set; }

        public string AccessibleDefaultActionDescription { get; set; }

        public AccessibleRole AccessibleRole { get; set; } = AccessibleRole.Default;

        public DockStyle Dock { get; set; }

        /// <summary>The parts of the element (in its coordinates) over which its tooltips show; null for all of it.</summary>
        public System.Collections.Generic.IList<Rectangle> ToolTipAreas { get; set; }

        /// <summary>The zoom of the host the element is shown in (1 without a host).</summary>
        public float ScaleFactor => FindHostElement()?.ScaleTransform ?? 1f;

        public UIElement Parent { get; private set; }

        internal void SetParent(UIElement parent)
        {
            if (Parent == parent) return;
            Parent = parent;
            OnParentChanged(EventArgs.Empty);
        }

        public bool IsDisposed { get; private set; }

        public bool Enabled { get; set; } = true;

        public int TabIndex { get; set; }

        public bool TabStop { get; set; } = true;

        public TabKeyDirection TabDirection { get; set; }

        public virtual bool AllowDrop
        {
            get { return m_AllowDrop; }
            set { m_AllowDrop = value; }
        }

        public bool Visible
        {
            get { return m_Visible; }
            set
            {
                if (m_Visible == value) return;
                m_Visible = value;
                Invalidate();
            }
        }

        public virtual Color BackColor
        {
            get { return m_BackColor.IsEmpty && Parent != null ? Parent.BackColor : m_BackColor; }
            set
            {
                if (m_BackColor == value) return;
                m_BackColor = value;
                OnBackColorChanged(EventArgs.Empty);
            }
        }

        public virtual Color ForeColor
        {
            get
            {
                if (!m_ForeColor.IsEmpty) return m_ForeColor;
                return Parent != null ? Parent.ForeColor : SystemColors.ControlText;
            }
            set { m_ForeColor = value; Invalidate(); }
        }

        public virtual Font Font
        {
            get { return m_Font ?? (Parent != null ? Parent.Font : s_DefaultFont); }
            set
            {
                if (m_Font == value) return;
                m_Font = value;
                OnFontChanged(EventArgs.Empty);
            }
        }

        public virtual string Text
        {
            get { return m_Text; }
            set
            {
                if (m_Text == value) return;
                m_Text = value ?? string.Empty;
                OnTextChanged(EventArgs.Empty);
            }
        }

        public virtual AccessibleObject AccessibilityObject =>
            m_AccessibilityObject ?? (m_AccessibilityObject = new UIElementAccessibleObject(this));

        #region Bounds

        public Rectangle Bounds
        {
            get { return m_Bounds; }
            set { SetBounds(value.X, value.Y, value.Width, value.Height); }
        }

        public Point Location
        {
            get { return m_Bounds.Location; }
            set { SetBounds(value.X, value.Y, m_Bounds.Width, m_Bounds.Height); }
        }

        public Size Size
        {
            get { return m_Bounds.Size; }
            set { SetBounds(m_Bounds.X, m_Bounds.Y, value.Width, value.Height); }
        }

        public int Left
        {
            get { return m_Bounds.X; }
            set { SetBounds(value, m_Bounds.Y, m_Bounds.Width, m_Bounds.Height); }
        }

        public int Top
        {
            get { return m_Bounds.Y; }
            set { SetBounds(m_Bounds.X, value, m_Bounds.Width, m_Bounds.Height); }
        }

        public int Width
        {
            get { return m_Bounds.Width; }
            set { SetBounds(m_Bounds.X, m_Bounds.Y, value, m_Bounds.Height); }
        }

        public int Height
        {
            get { return m_Bounds.Height; }
            set { SetBounds(m_Bounds.X, m_Bounds.Y, m_Bounds.Width, value); }
        }

        public int Right => m_Bounds.Right;

        public int Bottom => m_Bounds.Bottom;

        /// <summary>The element's own area, in its own coordinates.</summary>
        public Rectangle ClientRectangle => new Rectangle(Point.Empty, m_Bounds.Size);

        public virtual Rectangle DisplayRectangle => ClientRectangle;

        public void SetBounds(int x, int y, int width, int height)
        {
            bool moved = m_Bounds.X != x || m_Bounds.Y != y;
            bool resized = m_Bounds.Width != width || m_Bounds.Height != height;
            m_Bounds = new Rectangle(x, y, width, height);
            if (moved) OnLocationChanged(EventArgs.Empty);
            if (resized) OnSizeChanged(EventArgs.Empty);
        }

        /// <summary>The element's location in the coordinates of the host element at the root of its tree.</summary>
        public Point LocationToHost
        {
            get
            {
                Point location = Point.Empty;
                for (UIElement element = this; element != null && !(element is HostElement); element = element.Parent)
                    location.Offset(element.Location);
                return location;
            }
        }

        /// <summary>The control the element's host element is drawn on (the site of its tree); null while it is in no host.</summary>
        public Control HostSite => FindHostElement()?.Control;

        /// <summary>The element's offset from the host's origin (its location in the host's coordinates).</summary>
        public Point LocationOffset => LocationToHost;

        /// <summary>How far the host the element is shown in is scrolled (nothing while it is in no host).</summary>
        public Point DetermineCombinedAutoScrollPositions() => FindHostElement()?.AutoScrollPosition ?? Point.Empty;

        /// <summary>The mouse cursor over the element (its parent's where it sets none); set, it shows on the host's control.</summary>
        public Cursor Cursor
        {
            get { return m_Cursor ?? Parent?.Cursor ?? Cursors.Default; }
            set
            {
                m_Cursor = value;
                Control control = FindHostElement()?.Control;
                if (control != null)
                {
                    control.Cursor = value ?? Cursors.Default;
                }
            }
        }

        public HostElement FindHostElement()
        {
            UIElement element = this;
            while (element != null && !(element is HostElement))
                element = element.Parent;
            return (HostElement)element;
        }

        public Point PointToScreen(Point point)
        {
            HostElement host = FindHostElement();
            Point inHost = LocationToHost;
            inHost.Offset(point);
            return host == null ? inHost : host.RectangleToScreen(new Rectangle(inHost, Size.Empty)).Location;
        }

        public Point PointToClient(Point point)
        {
            HostElement host = FindHostElement();
            Point inHost = host == null ? point : host.PointToClient(point);
            Point location = LocationToHost;
            return new Point(inHost.X - location.X, inHost.Y - location.Y);
        }

        public Rectangle RectangleToScreen(Rectangle rectangle) =>
            new Rectangle(PointToScreen(rectangle.Location), rectangle.Size);

        public Rectangle RectangleToClient(Rectangle rectangle) =>
            new Rectangle(PointToClient(rectangle.Location), rectangle.Size);

        public void SuspendLayout() => m_LayoutSuspendCount++;

        public void ResumeLayout()
        {
            if (m_LayoutSuspendCount > 0) m_LayoutSuspendCount--;
        }

        /// <summary>The edges of its parent the element keeps its distance to.</summary>
        public AnchorStyles Anchor { get; set; } = AnchorStyles.Top | AnchorStyles.Left;

        /// <summary>Lays the element out now, unless layout is suspended.</summary>
        public void PerformLayout()
        {
            if (m_LayoutSuspendCount == 0)
            {
                OnLayout(new LayoutEventArgs(this, null));
            }
        }

        protected virtual void OnLayout(LayoutEventArgs e)
        {
            Invalidate();
        }

        #endregion

        #region Focus

        public bool Focused => m_Focused;

        public virtual bool CanFocus => Visible && Enabled;

        public bool ContainsFocus
        {
            get
            {
                if (m_Focused) return true;
                foreach (UIElement child in ChildUIElements)
                    if (child.ContainsFocus) return true;
                return false;
            }
        }

        /// <summary>Gives the focus to this element, taking it from the element of the same tree that had it.</summary>
        /// <summary>
        /// Gives the focus to the next (or previous) sibling of the given element that can take it; false when there is
        /// none.
        /// </summary>
        public bool SelectNextUIElement(UIElement uiElt, bool forward)
        {
            UIElement parent = uiElt?.Parent;
            if (parent == null)
                return false;
            UIElementCollection siblings = parent.ChildUIElements;
            int index = siblings.IndexOf(uiElt);
            for (int i = index + (forward ? 1 : -1); i >= 0 && i < siblings.Count; i += forward ? 1 : -1)
            {
                UIElement sibling = siblings[i];
                if (sibling.TabStop && sibling.CanFocus && sibling.Focus())
                    return true;
            }
            return false;
        }

        public bool Focus()
        {
            if (!CanFocus) return false;
            if (m_Focused) return true;
            UIElement root = this;
            while (root.Parent != null) root = root.Parent;
            root.ClearFocus(this);
            m_Focused = true;
            OnGotFocus(EventArgs.Empty);
            return true;
        }

        private void ClearFocus(UIElement except)
        {
            if (m_Focused && this != except)
            {
                m_Focused = false;
                OnLostFocus(EventArgs.Empty);
            }
            foreach (UIElement child in ChildUIElements)
                child.ClearFocus(except);
        }

        #endregion

        #region Drawing

        public void Invalidate() => FindHostElement()?.Control.Invalidate(new Rectangle(LocationToHost, Size));

        /// <summary>Redraws the element (its children are drawn with it).</summary>
        public void Invalidate(bool invalidateChildren) => Invalidate();

        /// <summary>Redraws the given region of the element (in the element's coordinates).</summary>
        public void Invalidate(Region region)
        {
            Control control = FindHostElement()?.Control;
            if (control == null || region == null)
            {
                return;
            }
            using (Region hostRegion = region.Clone())
            {
                Point location = LocationToHost;
                hostRegion.Translate(location.X, location.Y);
                control.Invalidate(hostRegion);
            }
        }

        /// <summary>Redraws the given part of the element (in the element's coordinates).</summary>
        public void Invalidate(Rectangle rectangle)
        {
            Point location = LocationToHost;
            FindHostElement()?.Control.Invalidate(new Rectangle(location.X + rectangle.X, location.Y + rectangle.Y, rectangle.Width, rectangle.Height));
        }

        /// <summary>Drags the data from the element (through its host's control); None while it is in no host.</summary>
        public DragDropEffects DoDragDrop(object data, DragDropEffects allowedEffects)
        {
            Control control = FindHostElement()?.Control;
            return control == null ? DragDropEffects.None : control.DoDragDrop(data, allowedEffects);
        }

        /// <summary>Redraws the given part of the element (its children are drawn with it).</summary>
        public void Invalidate(Rectangle rectangle, bool invalidateChildren) => Invalidate(rectangle);

        /// <summary>Graphics of the host's control, or of a one-pixel bitmap while the element is in no host.</summary>
        public Graphics CreateGraphics()
        {
            HostElement host = FindHostElement();
            return host != null ? host.Control.CreateGraphics() : Graphics.FromImage(new Bitmap(1, 1));
        }

        public void DrawToBitmap(Bitmap bitmap, Rectangle targetBounds)
        {
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.SetClip(targetBounds);
                graphics.TranslateTransform(targetBounds.X, targetBounds.Y);
                OnPaint(new PaintEventArgs(graphics, ClientRectangle));
            }
        }

        #endregion

        #region Overridable events

        protected virtual void OnGotFocus(EventArgs e) => GotFocus?.Invoke(this, e);

        protected virtual void OnLostFocus(EventArgs e) => LostFocus?.Invoke(this, e);

        protected virtual void OnPaint(PaintEventArgs e)
        {
            if (!BackColor.IsEmpty && BackColor != Color.Transparent)
                using (Brush brush = new SolidBrush(BackColor))
                    e.Graphics.FillRectangle(brush, ClientRectangle);
        }

        protected virtual void OnSizeChanged(EventArgs e)
        {
            SizeChanged?.Invoke(this, e);
            Invalidate();
        }

        protected virtual void OnLocationChanged(EventArgs e)
        {
            LocationChanged?.Invoke(this, e);
            Invalidate();
        }

        protected virtual void OnParentChanged(EventArgs e) => Invalidate();

        protected virtual void OnFontChanged(EventArgs e) => Invalidate();

        protected virtual void OnBackColorChanged(EventArgs e) => Invalidate();

        protected virtual void OnTextChanged(EventArgs e)
        {
            TextChanged?.Invoke(this, e);
            Invalidate();
        }

        /// <summary>Called when the host element's zoom (scale transform) changed.</summary>
        protected virtual void OnZoomChanged(EventArgs e) => Invalidate();

        protected virtual void OnKeyDown(KeyEventArgs e) => KeyDown?.Invoke(this, e);

        protected virtual void OnKeyUp(KeyEventArgs e) => KeyUp?.Invoke(this, e);

        protected virtual void OnKeyPress(KeyPressEventArgs e) => KeyPress?.Invoke(this, e);

        protected virtual bool IsInputKey(Keys keyData) => false;

        protected virtual void OnValidating(CancelEventArgs e) => Validating?.Invoke(this, e);

        protected virtual void OnValidated(EventArgs e) => Validated?.Invoke(this, e);

        protected virtual void OnDragOver(DragEventArgs e) => DragOver?.Invoke(this, e);

        protected virtual void OnDragEnter(DragEventArgs e)
        {
        }

        protected virtual void OnDragLeave(EventArgs e) => DragLeave?.Invoke(this, e);

        protected virtual void OnDragDrop(DragEventArgs e) => DragDrop?.Invoke(this, e);

        protected virtual void OnMouseDown(MouseEventArgs e) => MouseDown?.Invoke(this, e);

        protected virtual void OnMouseUp(MouseEventArgs e) => MouseUp?.Invoke(this, e);

        protected virtual void OnMouseMove(MouseEventArgs e) => MouseMove?.Invoke(this, e);

        protected virtual void OnMouseLeave(EventArgs e) => MouseLeave?.Invoke(this, e);

        protected virtual void OnMouseClick(MouseEventArgs e) => MouseClick?.Invoke(this, e);

        protected virtual void OnMouseDoubleClick(MouseEventArgs e) => MouseDoubleClick?.Invoke(this, e);

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && !IsDisposed)
            {
                foreach (UIElement child in ChildUIElements.ToArray())
                    child.Dispose();
                Parent?.ChildUIElements.Remove(this);
                IsDisposed = true;
            }
            base.Dispose(disposing);
        }
    }
}
