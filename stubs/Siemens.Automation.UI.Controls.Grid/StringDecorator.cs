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

        /// <summary>The text drawn (Text).</summary>
        public string String
        {
            get => Text;
            set => Text = value;
        }

        /// <summary>The text's colour (ForeColor).</summary>
        public Color TextColor
        {
            get => ForeColor;
            set => ForeColor = value;
        }

        /// <summary>Pixels from the left border to the text.</summary>
        public int Indent { get; set; }

        /// <summary>Pixels from the top of the draw area to the text's base line; 0 centres the text.</summary>
        public int BaseLine { get; set; }

        /// <summary>The format the text is drawn in; null for one from the text alignment.</summary>
        public StringFormat StringFormat { get; set; }

        public Siemens.Automation.UI.Theming.ThemeManager ThemeManager { get; set; }

        public Cell AssociatedCell { get; set; }

        public override void DrawOperation()
        {
            if (Graphics != null && Text != null)
            {
                var format = StringFormat != null ? (StringFormat)StringFormat.Clone() : new StringFormat();
                format.Alignment = TextAlignment == Alignment.Left ? StringAlignment.Near : TextAlignment == Alignment.Right ? StringAlignment.Far : StringAlignment.Center;
                var area = new Rectangle(Bounds.X + Indent, Bounds.Y, System.Math.Max(0, Bounds.Width - Indent), Bounds.Height);
                if (BaseLine > 0)
                {
                    int top = Bounds.Y + BaseLine - (int)System.Math.Round(Font.GetHeight(Graphics));
                    area = new Rectangle(area.X, top, area.Width, Bounds.Bottom - top);
                }
                else
                    format.LineAlignment = StringAlignment.Center;
                using (var brush = new SolidBrush(ForeColor))
                    Graphics.DrawString(Text, Font, brush, area, format);
                ShowCellTip = Graphics.MeasureString(Text, Font).Width > area.Width;
            }
            base.DrawOperation();
        }
    }
}
