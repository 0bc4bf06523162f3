// Stands in for the Syncfusion control library (no registry serves it): the data of
// TreeViewAdv.NodeBackgroundPaint: the node whose background is painted and the brush for its
// selection. A handler that paints the background itself sets Handled.
using System;
using System.Drawing;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TreeNodeAdvPaintBackgroundEventArgs : EventArgs
    {
        public TreeNodeAdvPaintBackgroundEventArgs(TreeNodeAdv node, Graphics graphics, bool selected, bool focused,
            bool fullRowSelect, bool hot, BrushInfo brushInfo)
        {
            Node = node;
            Graphics = graphics;
            Selected = selected;
            Focused = focused;
            FullRowSelect = fullRowSelect;
            Hot = hot;
            BrushInfo = brushInfo;
        }

        public TreeNodeAdv Node { get; }

        public Graphics Graphics { get; }

        public bool Selected { get; }

        public bool Focused { get; }

        public bool FullRowSelect { get; }

        public bool Hot { get; }

        /// <summary>The selection brush; empty when the node is drawn unselected.</summary>
        public BrushInfo BrushInfo { get; set; }

        public bool Handled { get; set; }
    }
}
