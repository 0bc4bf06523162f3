// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.StringDecorator: draws a cell's text
// and tells whether it was cut (so the cell shows a tip).
using System.Drawing;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class StringDecorator : Decorator
    {
        public string Text { get; set; }
        public Alignment TextAlignment { get; set; }
        public Font Font { get; set; } = SystemFonts.DefaultFont;
        public Color ForeColor { get; set; } = SystemColors.WindowText;
        public bool ShowCellTip { get; private set; }

        public override void DrawOperation()
        {
            if (Graphics != null && Text != null)
            {
                var format = new StringFormat { Alignment = TextAlignment == Alignment.Left ? StringAlignment.Near : TextAlignment == Alignment.Right ? StringAlignment.Far : StringAlignment.Center };
                using (var brush = new SolidBrush(ForeColor))
                    Graphics.DrawString(Text, Font, brush, Bounds, format);
                ShowCellTip = Graphics.MeasureString(Text, Font).Width > Bounds.Width;
            }
            base.DrawOperation();
        }
    }
}
