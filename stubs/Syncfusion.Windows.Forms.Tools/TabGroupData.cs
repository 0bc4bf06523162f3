// Stands in for the Syncfusion control library (no registry serves it): the tab of an auto-hide
// group; it has padding of its own, which replaces the panel's.
using System.Drawing;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TabGroupData : TabData
    {
        Point m_Padding = Point.Empty;

        /// <summary>The room around the text and image; empty takes the panel's.</summary>
        public Point Padding { get => m_Padding; set => Set(ref m_Padding, value); }
    }
}
