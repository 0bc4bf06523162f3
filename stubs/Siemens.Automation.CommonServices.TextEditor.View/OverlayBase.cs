// Stand-in for the host framework: Siemens.Automation.CommonServices.TextEditor.View class OverlayBase, an area drawn
// over a text view (the PLC languages' info and comment overlays derive from it): its place and size in pixels, its
// drawing and the mouse and focus events it may take.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Automation.CommonServices.TextEditor.View
{
    public abstract class OverlayBase : IDisposable
    {
        protected OverlayBase(IPLITextView textViewCtrl)
        {
            TextViewCtrl = textViewCtrl;
        }

        /// <summary>The text view the overlay is drawn over.</summary>
        public IPLITextView TextViewCtrl { get; }

        public virtual int LeftPX { get; set; }

        public virtual int TopPX { get; set; }

        public virtual int WidthPX { get; set; }

        public virtual int HeightPX { get; set; }

        /// <summary>The space between the overlay's edges and its content.</summary>
        public int PaddingLeftPX { get; set; }

        public int PaddingRightPX { get; set; }

        public int PaddingTopPX { get; set; }

        public int PaddingBottomPX { get; set; }

        /// <summary>The bounds the user may move or size the overlay within.</summary>
        public int MinLeftPX { get; set; }

        public int MinWidthPX { get; set; }

        public int MaxWidthPX { get; set; }

        public AdjustTo AdjustHeightTo { get; set; }

        public DockedFlags Docked { get; set; }

        public bool IsMoveable { get; set; }

        public bool IsResizeable { get; set; }

        public virtual bool IsVisible { get; set; } = true;

        public Color BackColor { get; set; }

        /// <summary>Whether the overlay holds the mouse (a splitter or the overlay is being dragged).</summary>
        public bool IsMouseInUse { get; set; }

        /// <summary>Where the mouse button went down, in the view's pixels.</summary>
        public int MouseDown_XPX { get; set; }

        /// <summary>Whether the overlay's bounds changed since it was last laid out.</summary>
        public bool BoundsHasChanged { get; set; }

        /// <summary>Draws the overlay's fills, frames, icons and text.</summary>
        protected OverlayRenderer Renderer { get; } = new OverlayRenderer();

        /// <summary>Whether the point (in the view's pixels) lies on the overlay.</summary>
        public virtual bool IsOverlayUnderMouse(Point location)
        {
            return IsVisible && new Rectangle(LeftPX, TopPX, WidthPX, HeightPX).Contains(location);
        }

        public virtual bool IsOverlayUnderMouse(MouseEventArgs e)
        {
            return IsOverlayUnderMouse(e.Location);
        }

        /// <summary>The edges of the frame drawn around the overlay (null: no line).</summary>
        public Borderline BorderLeft { get; set; }

        public Borderline BorderTop { get; set; }

        public Borderline BorderRight { get; set; }

        public Borderline BorderBottom { get; set; }

        /// <summary>The least distance of the overlay's right edge from the view's left edge.</summary>
        public virtual int MinRightBorder
        {
            get { return LeftPX; }
        }

        public virtual void InitDrawSettings()
        {
        }

        public virtual void DrawBackground(Graphics grfx)
        {
        }

        public virtual void Draw(Graphics grfx)
        {
        }

        /// <summary>Whether the overlay took the mouse button press (false: the text view handles it).</summary>
        public virtual bool OnMouseDownHandled(MouseEventArgs e)
        {
            return false;
        }

        public virtual bool OnMouseUpHandled(MouseEventArgs e)
        {
            return false;
        }

        public virtual bool OnMouseMoveHandled(MouseEventArgs e)
        {
            return false;
        }

        public virtual bool OnDoubleClickHandled(MouseEventArgs e)
        {
            return false;
        }

        public virtual bool OnLostFocusHandled(EventArgs e)
        {
            return false;
        }

        public virtual bool OnMouseLeaveHandled(EventArgs e)
        {
            return false;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
