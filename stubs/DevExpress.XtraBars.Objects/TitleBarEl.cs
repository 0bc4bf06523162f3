// Stands in for the DevExpress control library (no registry serves it): the title bar of a floating bar or
// dock window: caption, colours and buttons.
using System.Drawing;
using DevExpress.XtraBars.Controls;
using DevExpress.XtraBars.Painters;
namespace DevExpress.XtraBars.Objects
{
    public class TitleBarEl : ObjectEl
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

        // Raised when the close button of the bar is clicked.
        public event System.EventHandler CloseItemClick;

        public string Caption
        {
            get { return Text; }
            set
            {
                if (Text == value) return;
                Text = value;
                OnChanged();
            }
        }

        // The caption's height with a margin of two pixels above and below.
        public virtual int CalcHeight(Graphics g, int width)
        {
            return Font.Height + 4;
        }

        protected virtual void OnCloseItemClick()
        {
            CloseItemClick?.Invoke(this, System.EventArgs.Empty);
        }

        public override void DoDraw(DrawArgs e)
        {
            Bounds = ElementRectangle;
            if (Bounds.Width > 0 && Bounds.Height > 0) Draw(e.Graphics);
        }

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
