// Stands in for the Syncfusion control library (no registry serves it): drawing helpers.
using System;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Runtime.InteropServices;

namespace Syncfusion.Windows.Forms
{
    public static class DrawingUtils
    {
        /// <summary>
        /// Handles WM_NCPAINT for a control that paints its own frame: lets it paint the frame band
        /// (the control's bounds less its client area) and returns the region handle it gives back.
        /// The graphics are in window coordinates; only a client-area graphics can be had here, so
        /// what falls on the frame itself is clipped away and the window system's frame stays.
        /// </summary>
        public static IntPtr NCPaintHelper(Control control, INonClientPaintingSupport painter, ref Message m)
        {
            Rectangle window = new Rectangle(Point.Empty, control.Size);
            Rectangle screen = control.Parent != null ? control.Parent.RectangleToScreen(control.Bounds) : control.Bounds;
            Point client = control.PointToScreen(Point.Empty);
            using (Graphics g = control.CreateGraphics())
            {
                g.TranslateTransform(screen.X - client.X, screen.Y - client.Y);
                return painter.NonClientPaint(new PaintEventArgs(g, window), window, screen);
            }
        }
    }
}
