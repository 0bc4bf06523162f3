// Stands in for the Syncfusion control library (no registry serves it): shows a picture of the
// dragged items that follows the pointer during drag and drop.
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms
{
    public class DragHelper
    {
        DragDropEffects m_Allowed;

        public bool IsDragging => DragWindow != null;

        public DragWindow DragWindow { get; private set; }

        public void StartDrag(Bitmap bitmap, Point screenPoint, DragDropEffects allowedEffects)
        {
            EndDrag();
            m_Allowed = allowedEffects;
            DragWindow = new DragWindow(bitmap);
            DragWindow.MoveTo(screenPoint);
            DragWindow.Show();
        }

        public void DoDrag(Point screenPoint, DragDropEffects effect)
        {
            if (DragWindow == null)
            {
                return;
            }
            DragWindow.MoveTo(screenPoint);
            DragWindow.Visible = (effect & m_Allowed) != DragDropEffects.None;
        }

        public void EndDrag()
        {
            if (DragWindow != null)
            {
                DragWindow.Close();
                DragWindow.Dispose();
                DragWindow = null;
            }
        }

        public void CancelDrag()
        {
            EndDrag();
        }
    }
}
