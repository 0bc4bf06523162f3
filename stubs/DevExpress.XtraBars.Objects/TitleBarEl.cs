// Stands in for the DevExpress control library (no registry serves it): the title bar of a floating bar or
// dock window: caption, colours and buttons.
using System.Drawing;
using DevExpress.XtraBars.Controls;
namespace DevExpress.XtraBars.Objects
{
    public class TitleBarEl
    {
        public TitleBarEl(BarManager manager)
        {
            Manager = manager;
            BarControl = new CustomLinksControl(manager, null);
            UpdateBrush();
        }

        public BarManager Manager { get; }

        public CustomLinksControl BarControl { get; }

        public BorderEl Border { get; } = new BorderEl();

        public string Text { get; set; }

        public Font Font { get; set; } = SystemFonts.CaptionFont;

        public Color ForeColor { get; set; } = SystemColors.InactiveCaptionText;

        public Color BackColor { get; set; } = SystemColors.InactiveCaption;

        public Color SelectedForeColor { get; set; } = SystemColors.ActiveCaptionText;

        public Color SelectedBackColor { get; set; } = SystemColors.ActiveCaption;

        public bool Selected { get; set; }

        public Brush BarBackBrush { get; set; }

        public Rectangle Bounds { get; set; }

        protected virtual Size ButtonImageSize
        {
            get { return new Size(8, 8); }
        }

        protected virtual void UpdateBrush()
        {
            BarBackBrush = new SolidBrush(BackColor);
        }

        // Fills the bar with the colour of its state and writes the caption.
        public virtual void Draw(Graphics g)
        {
            using (SolidBrush back = new SolidBrush(Selected ? SelectedBackColor : BackColor))
            {
                g.FillRectangle(back, Bounds);
            }
            System.Windows.Forms.TextRenderer.DrawText(g, Text ?? "", Font, Bounds, Selected ? SelectedForeColor : ForeColor, System.Windows.Forms.TextFormatFlags.VerticalCenter | System.Windows.Forms.TextFormatFlags.EndEllipsis);
            Border.Draw(g, Bounds);
        }
    }
}
