// Stands in for the DevExpress control library (no registry serves it): a push button with an image,
// appearances for its states and a look and feel.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
namespace DevExpress.XtraEditors
{
    public class SimpleButton : Button
    {
        private bool hovered;

        public SimpleButton()
        {
            LookAndFeel = new UserLookAndFeel(UserLookAndFeel.Default);
        }

        // Whether a click gives the button the focus.
        public bool AllowFocus
        {
            get { return GetStyle(ControlStyles.Selectable); }
            set { SetStyle(ControlStyles.Selectable, value); }
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public AppearanceObject AppearanceHovered { get; } = new AppearanceObject();

        public SimpleButtonImageOptions ImageOptions { get; } = new SimpleButtonImageOptions();

        public UserLookAndFeel LookAndFeel { get; }

        public BorderStyles BorderStyle { get; set; }

        public PaintStyles PaintStyle { get; set; }

        public DefaultBoolean ShowFocusRectangle { get; set; } = DefaultBoolean.Default;

        protected override bool ShowFocusCues
        {
            get { return ShowFocusRectangle != DefaultBoolean.False && base.ShowFocusCues; }
        }

        protected override void OnMouseEnter(System.EventArgs e)
        {
            hovered = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            hovered = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        // The colours of the state the button is in: hovered, or its plain appearance.
        protected AppearanceObject ActiveAppearance
        {
            get { return hovered ? AppearanceHovered : Appearance; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            AppearanceObject appearance = ActiveAppearance;
            Color back = appearance.Options.UseBackColor ? appearance.BackColor : BackColor;
            Color fore = appearance.Options.UseForeColor ? appearance.ForeColor : ForeColor;
            using (SolidBrush brush = new SolidBrush(back))
            {
                e.Graphics.FillRectangle(brush, ClientRectangle);
            }
            if (BorderStyle != BorderStyles.NoBorder)
            {
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            }
            Image image = ImageOptions.Image;
            if (image != null)
            {
                e.Graphics.DrawImage(image, (Width - image.Width) / 2, (Height - image.Height) / 2, image.Width, image.Height);
            }
            else
            {
                TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, fore);
            }
        }
    }
}
