/*
 * Lays out a floating dock window's form around an optional tab bar. When the form has a tab bar,
 * the minimum size grows by the tab bar's height, and CalcViewInfo carves that height off the
 * bottom of the control area and gives it to the tab bar. The caption is always shown and comes
 * from the dock window, and no shadow is drawn.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars.Forms;
using DevExpress.XtraBars.ViewInfo;
using DevExpress.XtraBars.Controls;

namespace DevExpress.XtraBars.Controls
{
    public class FloatingDockWindowControlFormViewInfo : ControlFormViewInfo
    {
        public FloatingDockWindowControlFormViewInfo(BarDrawParameters parameters, ControlForm controlForm) : base(parameters, controlForm)
        {
        }

        public override Size CalcMinSize()
        {
            Size size = base.CalcMinSize();
            if (ControlForm.TabBar == null)
            {
                return size;
            }
            // The tab bar's height is measured with a null Graphics argument here.
            size.Height = size.Height + ControlForm.TabBar.ViewInfo.CalcSize(new DevExpress.XtraBars.Objects.ObjectElCalcSizeArgs(null)).Height;
            return size;
        }

        public FloatingDockWindowControlForm ControlForm
        {
            get
            {
                // Yields null when the base form is not a FloatingDockWindowControlForm.
                return base.ControlForm as FloatingDockWindowControlForm;
            }
        }

        public override void CalcViewInfo(Graphics g, object sourceObject, Rectangle r)
        {
            base.CalcViewInfo(g, sourceObject, r);
            if (ControlForm.TabBar == null)
            {
                return;
            }
            // Tab pages are initialised before the tab bar is measured.
            ControlForm.TabBar.InitTabPages();
            r = ControlRect;
            Rectangle new_r = r;
            int h = ControlForm.TabBar.ViewInfo.CalcSize(new DevExpress.XtraBars.Objects.ObjectElCalcSizeArgs(g)).Height;
            if (h > 0)
            {
                // Example: with a control rect where Y=0 and Bottom=200 and h=30, the tab bar gets
                // Y=170 and Height=30, and the control rect shrinks to Height=170. If h exceeds
                // the rect's height, Y is clamped, so the tab bar fills the rect and the control's
                // height becomes 0.
                new_r.Y = r.Bottom - h;
                if (new_r.Y < r.Y) new_r.Y = r.Y;
                new_r.Height = r.Bottom - new_r.Y;
                ControlForm.TabBar.BeginUpdate();
                ControlForm.TabBar.ElementRectangle = new_r;
                ControlForm.TabBar.EndUpdate();
                r.Height = new_r.Y - r.Y;
            }
            ControlRect = r;
        }

        public override bool IsShowCaption
        {
            get
            {
                return true;
            }
        }

        public override bool IsShowShadow
        {
            get
            {
                return false;
            }
        }

        protected override string GetCaptionText()
        {
            return ControlForm.DockWindow.DockCaption;
        }
    }
}
