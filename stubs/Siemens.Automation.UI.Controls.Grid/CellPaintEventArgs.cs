// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.CellPaintEventArgs: the surface
// and bounds a cell is painted on.
using System.Drawing;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class CellPaintEventArgs : System.EventArgs
    {
        public CellPaintEventArgs(Graphics graphics, Rectangle bounds)
        {
            Graphics = graphics;
            Bounds = bounds;
        }

        public Graphics Graphics { get; }
        public Rectangle Bounds { get; }
    }
}
