// Stands in for the Syncfusion control library (no registry serves it): the data of
// TreeViewAdv.BeforeNodePaint and AfterNodePaint: where and how one node is drawn. A handler that
// draws the node itself sets Handled.
using System;
using System.Drawing;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TreeNodeAdvPaintEventArgs : EventArgs
    {
        public TreeNodeAdvPaintEventArgs(TreeNodeAdv node, Graphics graphics, Rectangle bounds, Point textLocation, int level,
            int indent, bool selected, bool focused, bool fullRowSelect, bool hot, Color foreColor)
        {
            Node = node;
            Graphics = graphics;
            Bounds = bounds;
            TextLocation = textLocation;
            Level = level;
            Indent = indent;
            Selected = selected;
            Focused = focused;
            FullRowSelect = fullRowSelect;
            Hot = hot;
            ForeColor = foreColor;
        }

        public TreeNodeAdv Node { get; }

        public Graphics Graphics { get; }

        public Rectangle Bounds { get; }

        public Point TextLocation { get; }

        /// <summary>The node's depth, 0 for a top level node.</summary>
        public int Level { get; }

        public int Indent { get; }

        public bool Selected { get; }

        /// <summary>Whether the node is the tree's active node (it gets the focus frame).</summary>
        public bool Focused { get; }

        public bool FullRowSelect { get; }

        public bool Hot { get; }

        public Color ForeColor { get; set; }

        public bool Handled { get; set; }
    }
}
