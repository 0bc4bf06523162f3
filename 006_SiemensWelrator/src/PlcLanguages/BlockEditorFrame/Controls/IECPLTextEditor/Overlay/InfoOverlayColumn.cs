/*
 * Holds color, left position, size and rectangles of one overlay column; the rectangle list is
 * created once, only its contents change.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Overlay
{
    internal class InfoOverlayColumn
    {
        public Color BackColor { get; set; }

        public int Left { get; set; }

        public int Height { get; set; }

        public int Width { get; set; }

        public List<Rectangle> ColumnRectangles { get; } = new List<Rectangle>();

    }
}
