// Stands in for the Syncfusion control library (no registry serves it): a control that paints
// its own frame (non-client area); DrawingUtils.NCPaintHelper calls it on WM_NCPAINT.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms
{
    public interface INonClientPaintingSupport
    {
        /// <summary>Paints the frame and returns the region (CreateRectRgn handle) left inside it.</summary>
        IntPtr NonClientPaint(PaintEventArgs e, Rectangle displayRect, Rectangle windowRectInScreen);
    }
}
