// Stands in for the DevExpress control library (no registry serves it): the layout of a control form:
// border, title bar and the contained control.
using System.Drawing;
using DevExpress.XtraBars.Forms;
using DevExpress.XtraBars.Objects;
namespace DevExpress.XtraBars.ViewInfo
{
    public class ControlFormViewInfo : CustomViewInfo
    {
        private TitleBarEl titleBar;

        public ControlFormViewInfo(BarDrawParameters parameters, ControlForm controlForm) : base(parameters)
        {
            ControlForm = controlForm;
        }

        public ControlForm ControlForm { get; }

        public BarManager Manager
        {
            get { return ControlForm == null ? null : ControlForm.Manager; }
        }

        public virtual bool IsShowCaption
        {
            get { return false; }
        }

        public virtual bool IsShowShadow
        {
            get { return false; }
        }

        public Rectangle Bounds { get; private set; }

        // The whole window, and the part of it left for the contained control (inside the border and
        // the caption).
        public Rectangle WindowRect
        {
            get { return Bounds; }
        }

        public Rectangle ControlRect { get; protected set; }

        // The caption of the title bar: the text of the form.
        protected virtual string GetCaptionText()
        {
            return ControlForm == null ? "" : ControlForm.Text;
        }

        public override void CalcViewInfo(Graphics g, object sourceObject, Rectangle r)
        {
            Bounds = r;
            Size frame = CalcBorderSize();
            int captionHeight = IsShowCaption ? TitleBar.Font.Height + 4 : 0;
            ControlRect = new Rectangle(r.X + frame.Width, r.Y + frame.Height + captionHeight, System.Math.Max(0, r.Width - 2 * frame.Width), System.Math.Max(0, r.Height - 2 * frame.Height - captionHeight));
            if (IsShowCaption)
            {
                TitleBar.Text = GetCaptionText();
                Size border = CalcBorderSize();
                TitleBar.Bounds = new Rectangle(r.X + border.Width, r.Y + border.Height, r.Width - 2 * border.Width, TitleBar.Font.Height + 4);
            }
        }

        public TitleBarEl TitleBar
        {
            get { return titleBar ?? (titleBar = CreateTitleBarInstance()); }
        }

        public virtual TitleBarEl CreateTitleBarInstance()
        {
            return new TitleBarEl(Manager);
        }

        protected virtual Size CalcBorderSize()
        {
            return new Size(1, 1);
        }

        protected virtual int CalcContentIndent(BarIndent indent)
        {
            return 0;
        }

        // The least size: the borders, the caption when shown, and the indents.
        public virtual Size CalcMinSize()
        {
            Size border = CalcBorderSize();
            int caption = IsShowCaption ? TitleBar.Font.Height + 4 : 0;
            return new Size(
                2 * border.Width + CalcContentIndent(BarIndent.Left) + CalcContentIndent(BarIndent.Right),
                2 * border.Height + caption + CalcContentIndent(BarIndent.Top) + CalcContentIndent(BarIndent.Bottom));
        }
    }
}
