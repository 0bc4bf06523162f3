// Stands in for the Syncfusion control library (no registry serves it): the data of
// TabControlAdv.DrawItem: where one tab is drawn and in which state. A handler draws the tab itself.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public class DrawTabEventArgs : EventArgs
    {
        public DrawTabEventArgs(Graphics graphics, Rectangle bounds, int index, DrawItemState state)
        {
            Graphics = graphics;
            Bounds = bounds;
            Index = index;
            State = state;
        }

        public Graphics Graphics { get; }

        public Rectangle Bounds { get; }

        public int Index { get; }

        public DrawItemState State { get; }
    }
}
