// Stands in for the DevExpress control library (no registry serves it): a bar or menu bar about to be
// drawn; a handler can draw it itself.
using System;
using System.Drawing;
namespace DevExpress.XtraBars
{
    public class BarCustomDrawEventArgs : EventArgs
    {
        public BarCustomDrawEventArgs(Graphics graphics, object bar)
        {
            Graphics = graphics;
            Bar = bar;
        }

        public Graphics Graphics { get; }

        public object Bar { get; }

        public bool Handled { get; set; }
    }
}
