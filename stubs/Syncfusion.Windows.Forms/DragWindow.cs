// Stands in for the Syncfusion control library (no registry serves it): the half transparent
// window that shows a picture of what is dragged beside the pointer.
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms
{
    public class DragWindow : Form
    {
        public DragWindow(Bitmap dragBitmap)
        {
            DragBitmap = dragBitmap;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            Opacity = 0.6;
            Size = dragBitmap.Size;
            BackgroundImage = dragBitmap;
        }

        public Bitmap DragBitmap { get; }

        /// <summary>Centres the window on a point of the screen.</summary>
        public void MoveTo(Point screenPoint)
        {
            Location = new Point(screenPoint.X - Width / 2, screenPoint.Y - Height / 2);
        }
    }
}
