// Stands in for the DevExpress control library (no registry serves it): the layout of a toolbar form's title
// bar: where its links stand.
using System.Drawing;
namespace DevExpress.XtraBars.ToolbarForm
{
    public class ToolbarFormControlViewInfo
    {
        private readonly ToolbarFormControl control;

        public ToolbarFormControlViewInfo(ToolbarFormControl control)
        {
            this.control = control;
        }

        // The visible title link whose bounds hold the point (in the control's coordinates).
        public ToolbarControlHitInfo CalcHitInfo(Point point)
        {
            foreach (BarItemLink link in control.TitleItemLinks)
            {
                if (link.Visible && link.Bounds.Contains(point)) return new ToolbarControlHitInfo(link);
            }
            return new ToolbarControlHitInfo(null);
        }
    }
}
