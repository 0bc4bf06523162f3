/*
 * Painters and draw arguments for bar rendering. CustomPainter reaches the manager's shared draw
 * parameters and primitives painter. The submenu painter has each link's own painter draw it, then
 * fills the menu bar strip unless a handler did. DrawArgs captures the graphics transform when
 * created and uses its offset to shift rectangles.
 */
using DevExpress.XtraBars.ViewInfo;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Utils;
namespace DevExpress.XtraBars.Painters {
	public class CustomPainter {
		BarManager manager;
		public CustomPainter(BarManager manager) { this.manager = manager; }
		public virtual BarManager Manager { get { return manager; } }
		public ViewInfo.BarDrawParameters DrawParameters { get { return Manager.DrawParametersCore; } }
		public PrimitivesPainter PPainter { get { return Manager.PPainterCore; } }
		/// <summary>
		/// An empty clip means everything is drawn. Otherwise only intersecting rectangles are
		/// drawn: clip (0,0,10,10) and r (5,5,10,10) give true.
		/// </summary>
		public static bool IsNeedDraw(PaintEventArgs e, Rectangle r) {
			if(e.ClipRectangle.IsEmpty) return true;
			if(e.ClipRectangle.IntersectsWith(r)) return true;
			return false;
		}
		public virtual void Draw(DrawArgs e, CustomViewInfo info, object sourceInfo) {
		}
	}
	public class FloatingBarPainter : BarPainter {
		public FloatingBarPainter(BarManager manager) : base(manager) {
		}
	}
	public class BarSubMenuPainter : CustomPainter {
		public BarSubMenuPainter(BarManager manager) : base(manager) { }
		public override void Draw(DrawArgs e, ViewInfo.CustomViewInfo info, object sourceInfo) {
			// The cast throws for another view-info type, so the null check only catches a null
			// info.
			ViewInfo.CustomSubMenuBarControlViewInfo menuInfo = (ViewInfo.CustomSubMenuBarControlViewInfo)info;
			if(menuInfo == null) return;
			foreach(SubMenuLinkInfo subLink in menuInfo.BarLinksViewInfo) {
				subLink.LinkInfo.Painter.Draw(e, subLink.LinkInfo, menuInfo);
			}
			// PaintMenuBar is raised only for popup bar controls. Setting Handled skips the
			// default fill with the menu's back brush.
			if(!menuInfo.MenuBar.IsEmpty) {
				BarCustomDrawEventArgs ee = new BarCustomDrawEventArgs(e.Graphics, menuInfo.MenuBar);
				Controls.CustomPopupBarControl bc = menuInfo.BarControl as Controls.CustomPopupBarControl;
				if(bc != null) bc.RaisePaintMenuBar(ee);
				if(!ee.Handled)
					PaintHelper.FillRectangle(e.Graphics, menuInfo.BackBrush, menuInfo.MenuBar);
			}
		}
	}
	public class DrawArgs {
		GraphicsCache graphicsCache;
		Matrix matrix;
		Point offset;
		public DrawArgs(GraphicsCache graphicsCache) {
			this.graphicsCache = graphicsCache;
			this.matrix = null;
			this.offset = Point.Empty;
			if(Graphics != null) this.matrix = Graphics.Transform;
			// The offset comes from the transform at construction, with fractions truncated:
			// OffsetX 3.7 gives 3.
			if(TransformMatrix != null) this.offset = new Point((int)TransformMatrix.OffsetX, (int)TransformMatrix.OffsetY);
		}
		public PaintEventArgs PaintArgs { get { return Cache.PaintArgs; } }
		public Graphics Graphics { get { return Cache.Graphics; } }
		public virtual GraphicsCache Cache { get { return graphicsCache; } }
		public virtual Matrix TransformMatrix { get { return matrix; } }
		public virtual Point Offset { get { return offset; } }
		/// <summary>
		/// Rectangle is a value type, so the caller's rectangle is untouched: (10,10,5,5) with
		/// offset (3,4) returns (13,14,5,5).
		/// </summary>
		public virtual Rectangle CalcRectangle(Rectangle r) {
			r.Offset(Offset);
			return r;
		}
	}
	public class BarLinkPaintArgs : DrawArgs {
		ViewInfo.BarLinkViewInfo linkInfo;
		object sourceInfo;
		public BarLinkPaintArgs(GraphicsCache graphicsCache, ViewInfo.BarLinkViewInfo linkInfo, object sourceInfo) : base(graphicsCache) {
			this.linkInfo = linkInfo;
			this.sourceInfo = sourceInfo;
		}
		public BarLinkViewInfo LinkInfo { get { return linkInfo; } }
		public object SourceInfo { get { return sourceInfo; } }
	}
}
