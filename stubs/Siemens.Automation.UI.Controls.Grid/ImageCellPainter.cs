// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.ImageCellPainter: paints a cell's value, an image,
// in the middle of the cell (nothing for another value).
using System.Drawing;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class ImageCellPainter : CellPainter
    {
        /// <summary>Where the cell's icon stands.</summary>
        public Alignment IconAlignment { get; set; } = Alignment.MiddleCenter;

        /// <summary>Whether the cell's value is drawn in its middle.</summary>
        public bool ShowCenterArea { get; set; } = true;

        /// <summary>Where the indentation icon and the text stand from top to bottom.</summary>
        public VerticalAlignment IndentationIconAlignment { get; set; }
        public VerticalAlignment TextVerticalAlignment { get; set; }

        protected override void DrawCenterArea()
        {
            base.DrawCenterArea();
            if (ShowCenterArea && AssociatedCell?.CellData?.Content?.ReadValue() is Image image)
                Graphics.DrawImage(image, Bounds.X + (Bounds.Width - image.Width) / 2, Bounds.Y + (Bounds.Height - image.Height) / 2);
        }
    }
}
