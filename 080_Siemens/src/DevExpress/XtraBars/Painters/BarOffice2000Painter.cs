/*
 * Office 2000 painting for bar surfaces and control form borders, built from flat frames drawn by
 * PrimitivesPainterOffice2000. DrawBackGround frames the bar and fills the inner area. It then
 * adds the drag border and the size grip when their rectangles are not empty.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D; 
using System.Windows.Forms;
namespace DevExpress.XtraBars.Painters {
	using DevExpress.XtraBars;
	using DevExpress.XtraBars.Win;
	using DevExpress.XtraBars.ViewInfo;
	public class BarOffice2000Painter :BarPainter {
		public BarOffice2000Painter(BarManager manager) : base(manager) { }
		private const int DragBorderRealWidth = 3;
		public PrimitivesPainterOffice2000 PPainter { get { return base.PPainter as PrimitivesPainterOffice2000; } }
		protected override void DrawDragBorder(DrawArgs e, BarControlViewInfo info) {
			if(info.DragBorder.IsEmpty) return;
			Color lessDark = PaintHelper.GetBrushColor(info.BackBrush);
			Rectangle r = info.DragBorder;
			// Shrinks the drag area to a 3-pixel strip across the bar; e.g. vertical (0,0,20,10)
			// becomes (0,1,20,10), then (2,3,16,6) after the inflate, then (2,3,16,3).
			if(info.IsVertical) {
				r.Y ++;
				r.Inflate(-2, -2);
				r.Height = DragBorderRealWidth;
			}
			else {
				r.X++;
				r.Inflate(-2, -2);
				r.Width = DragBorderRealWidth;
			}
			PPainter.DrawFlatFrame(e, r, lessDark, false);
		}
		public override void DrawBackGround(DrawArgs e, BarControlViewInfo info, object sourceInfo) {
			Rectangle r = info.Bounds;
			// Status bars get no frame. Other bars, or a missing bar, get a one-pixel frame, and
			// the fill is inset by one; e.g. 100x24 bounds fill 98x22 at (1,1).
			if(info.Bar == null || !info.Bar.IsStatusBar) {
				Color lessDark = PaintHelper.GetBrushColor(info.BackBrush);
				PPainter.DrawFlatFrame(e, r, lessDark, false);
				r.Inflate(-1, -1);
			}
			PaintHelper.FillRectangle(e.Graphics, info.BackBrush, r);
			if(!info.DragBorder.IsEmpty) DrawDragBorder(e, info);
			if(!info.SizeGrip.IsEmpty) DrawSizeGrip(e, info);
		}
	}
	public class ControlFormOffice2000Painter : ControlFormPainter {
		public ControlFormOffice2000Painter(BarManager manager) : base(manager) { }
		public PrimitivesPainterOffice2000 PPainter { get { return base.PPainter as PrimitivesPainterOffice2000; } }
		public override void DrawBorder(DrawArgs e, ControlFormViewInfo vi) {
			Rectangle r = vi.WindowRect;
			Color backColor = DrawParameters.Colors[BarColor.SubMenuBackColor];
			// Three nested one-pixel rings: dark control color, then control color, then a plain
			// control-colored rectangle.
			PPainter.DrawFlatFrame(e, r, ControlPaint.Dark(SystemColors.Control), false);
			r.Inflate(-1, -1);
			PPainter.DrawFlatFrame(e, r, SystemColors.Control, false);
			r.Inflate(-1, -1);
			PaintHelper.DrawRectangle(e.Graphics, SystemPens.Control, r);
		}
	}
}
