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
