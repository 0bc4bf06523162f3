// Stands in for the host framework's manager of the overlays drawn over a text view (PLITextView.OverlayManager): the
// overlays it holds and the frame they are drawn in.
using System.Collections.Generic;

namespace Siemens.Automation.CommonServices.TextEditor.View
{
    public class OverlayManager
    {
        private readonly List<OverlayBase> m_Overlays = new List<OverlayBase>();

        /// <summary>The width of the view's left and top frame, in pixels.</summary>
        public int BorderLeftPX { get; set; }

        public int BorderTopPX { get; set; }

        /// <summary>Whether a drag and drop is being painted over the view.</summary>
        public bool DragDropPaint { get; set; }

        /// <summary>Raised around a change of an overlay's bounds after drawing (the overlays beside it follow).</summary>
        public event System.EventHandler<OverlayEventArgs> PostDrawOverlayBoundsChanging;

        public event System.EventHandler<OverlayEventArgs> PostDrawOverlayBoundsChanged;

        /// <summary>Adds an overlay that is drawn after the view's text.</summary>
        public void AddPostDraws(OverlayBase overlay)
        {
            if (!m_Overlays.Contains(overlay))
            {
                m_Overlays.Add(overlay);
            }
        }

        public void RemoveOverlay(OverlayBase overlay)
        {
            m_Overlays.Remove(overlay);
        }

        /// <summary>The overlays, in the order added (a copy).</summary>
        public List<OverlayBase> GetAllOverlays()
        {
            return new List<OverlayBase>(m_Overlays);
        }

        /// <summary>The area of the first overlay of the type named (e.g. "CommentOverlay"); empty when there is none.</summary>
        public System.Drawing.Rectangle GetOverlayRectByName(string overlayTypeName)
        {
            foreach (OverlayBase overlay in m_Overlays)
            {
                if (overlay.GetType().Name == overlayTypeName)
                {
                    return new System.Drawing.Rectangle(overlay.LeftPX, overlay.TopPX, overlay.WidthPX, overlay.HeightPX);
                }
            }
            return System.Drawing.Rectangle.Empty;
        }

        /// <summary>The width the overlays need: the right edge of the farthest visible one.</summary>
        public int CalculateWantedWidth()
        {
            int width = 0;
            foreach (OverlayBase overlay in m_Overlays)
            {
                if (overlay.IsVisible && overlay.LeftPX + overlay.WidthPX > width)
                {
                    width = overlay.LeftPX + overlay.WidthPX;
                }
            }
            return width;
        }
    }
}
