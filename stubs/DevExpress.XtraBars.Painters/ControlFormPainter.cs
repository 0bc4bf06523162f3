// Stands in for the DevExpress control library (no registry serves it): the painter of a control form
// (floating bar or popup).
using System.Windows.Forms;
using DevExpress.XtraBars.ViewInfo;
namespace DevExpress.XtraBars.Painters
{
    public class ControlFormPainter : CustomPainter
    {
        public ControlFormPainter(BarManager manager) : base(manager)
        {
        }

        public override void Draw(DrawArgs e, CustomViewInfo info, object sourceInfo)
        {
            ControlFormViewInfo formInfo = info as ControlFormViewInfo;
            if (formInfo != null) DrawBorder(e, formInfo);
        }

        // A raised frame around the form.
        public virtual void DrawBorder(DrawArgs e, ControlFormViewInfo vi)
        {
            if (!vi.Bounds.IsEmpty) ControlPaint.DrawBorder3D(e.Graphics, vi.Bounds, Border3DStyle.Raised);
        }
    }
}
