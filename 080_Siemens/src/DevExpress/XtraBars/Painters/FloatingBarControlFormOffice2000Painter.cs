/*
 * Office 2000 border for floating bar forms: three nested one-pixel rings drawn from the window
 * rectangle inward, in dark control color first and then control color twice; e.g. a 200x100
 * window gives rings of 200x100, 198x98 and 196x96.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D; 
using System.Windows.Forms;
namespace DevExpress.XtraBars.Painters {
	using DevExpress.XtraBars;
	using DevExpress.XtraBars.ViewInfo;
	public class FloatingBarControlFormOffice2000Painter : FloatingBarControlFormPainter {
		public FloatingBarControlFormOffice2000Painter(BarManager manager) : base(manager) { }
		public PrimitivesPainterOffice2000 PPainter { get { return base.PPainter as PrimitivesPainterOffice2000; } }
		public override void DrawBorder(DrawArgs e, ControlFormViewInfo vi) {
			Rectangle r = vi.WindowRect;
			Color backColor = DrawParameters.Colors[BarColor.SubMenuBackColor];
			PPainter.DrawFlatFrame(e, r, ControlPaint.Dark(SystemColors.Control), false);
			r.Inflate(-1, -1);
			PPainter.DrawFlatFrame(e, r, SystemColors.Control, false);
			r.Inflate(-1, -1);
			PaintHelper.DrawRectangle(e.Graphics, SystemPens.Control, r);
		}
	}
}
