// Stands in for the DevExpress control library (no registry serves it): the painter of the bars of a
// manager: colours, indents and the shape of the bar controls.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars.ViewInfo;
namespace DevExpress.XtraBars.Painters
{
    public class BarPainter : CustomPainter
    {
        public BarPainter(BarManager manager) : base(manager)
        {
            InitColors();
        }

        // The background, the drag handle, then each link with its own painter.
        public override void Draw(DrawArgs e, CustomViewInfo info, object sourceInfo)
        {
            BarControlViewInfo barInfo = info as BarControlViewInfo;
            if (barInfo == null) return;
            DrawBackGround(e, barInfo, sourceInfo);
            DrawDragBorder(e, barInfo);
            foreach (BarLinkViewInfo linkInfo in barInfo.Links)
            {
                if (linkInfo.Painter != null) linkInfo.Painter.Draw(e, linkInfo, barInfo);
            }
        }

        public virtual void DrawBackGround(DrawArgs e, BarControlViewInfo info, object sourceInfo)
        {
            e.Graphics.FillRectangle(info.BackBrush, info.Bounds);
        }

        // The handle the bar is dragged by, along its leading edge.
        protected virtual void DrawDragBorder(DrawArgs e, BarControlViewInfo info)
        {
            Rectangle r = info.Bounds;
            int size = DrawParameters.Constants.DragBorderSize;
            if (r.IsEmpty || size <= 0) return;
            Rectangle handle = info.IsVertical
                ? new Rectangle(r.X + 2, r.Y + 2, r.Width - 4, 3)
                : new Rectangle(r.X + 2, r.Y + 2, 3, r.Height - 4);
            ControlPaint.DrawBorder3D(e.Graphics, handle, Border3DStyle.RaisedInner);
        }

        // The grip in the corner of a status bar that sizes its form.
        protected virtual void DrawSizeGrip(DrawArgs e, BarControlViewInfo info)
        {
            if (!info.SizeGrip.IsEmpty) ControlPaint.DrawSizeGrip(e.Graphics, SystemColors.Control, info.SizeGrip);
        }

        public virtual Color ControlBackColor
        {
            get { return SystemColors.Control; }
        }

        public virtual bool IsExistControlBackColor
        {
            get { return false; }
        }

        // Whether links are laid out at their own bounds rather than on a grid.
        public virtual bool LinksUseRealBounds
        {
            get { return false; }
        }

        protected virtual int VertIndent
        {
            get { return 2; }
        }

        protected virtual void InitColors()
        {
        }

        // Gives the control the region it is drawn in; a plain bar is its whole rectangle.
        public virtual void UpdateControlRegion(Control control)
        {
            control.Region = null;
        }
    }
}
