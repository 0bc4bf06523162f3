/*
 * Provides view info for bar controls, with a base class and a few specializations.
 * CustomControlViewInfo binds to one control and takes its painter from the manager's helper by
 * the control's runtime type. It keeps a bounds rectangle that Clear empties and supplies neutral
 * defaults, such as empty sizes and null regions and link lookups, for subclasses to override.
 * DockControlViewInfo records the rectangle it is laid out in and draws no foreground.
 * BarControlRowViewInfo holds one row's links and bounds for a BarControlViewInfo.
 */
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

using DevExpress.Utils.Paint;
using DevExpress.XtraBars.Helpers;
using DevExpress.XtraBars.Painters;
using DevExpress.XtraBars.Controls;

namespace DevExpress.XtraBars.ViewInfo
{
	public class CustomControlViewInfo : CustomViewInfo
	{
		private CustomPainter painter;
		private BarGraphicsInfo barGraphics;
		private CustomControl barControl;
		protected Rectangle bounds;
		public CustomControlViewInfo(BarDrawParameters parameters, CustomControl barControl) : base(parameters) 
		{
			this.barControl = barControl;
			this.barGraphics = new BarGraphicsInfo();
			// This must run after barControl is assigned, because Manager reads
			// BarControl.Manager.
			this.painter = Manager.HelperCore.GetControlPainter(BarControl.GetType());
			// Clear is virtual, so an override in a subclass runs here before that subclass's
			// constructor body.
			Clear();
		}
		public virtual bool IsExistControlBackColor { get { return false; } }
		public virtual Color ControlBackColor { get { return SystemColors.Control; } }
		public virtual bool IsAllowDrawBackground { get { return false; } }
		public virtual bool IsDrawForeground { get { return true; } }
		public virtual CustomPainter Painter { get { return painter; }}
		public virtual BarManager Manager { get { return BarControl.Manager; }}
		public virtual BarGraphicsInfo BarGraphics { get { return barGraphics; }}
		public virtual CustomControl BarControl { get { return barControl; }}
		public virtual Rectangle Bounds { get { return bounds; } }
		public override void Clear()
		{
			this.bounds = Rectangle.Empty;
			base.Clear ();
		}
		public int CalcMinWidth(Graphics g, object sourceObject) 
		{
			Size s = CalcMinSize(g, sourceObject);
			// The minimum width is measured along the bar's length: a horizontal bar returns the
			// width and a vertical bar the height, so a 20x80 size on a vertical bar gives 80.
			if(!IsVertical) return s.Width;
			return s.Height;
		}
		public virtual Size CalcMinSize(Graphics g, object sourceObject) { return Size.Empty; }
		public virtual Size CalcBarSize(Graphics g, object sourceObject, int width) { return Size.Empty; }

		public virtual Region GetBarLinksRegion(object sourceObject) { return null; }
		public virtual BarLinkViewInfo GetLinkViewInfo(BarItemLink link, LinkViewInfoRange infoRange) { return null; }
		public virtual BarLinkViewInfo GetLinkViewInfoByPoint(Point p, bool includeSeparator) { return null; }
		public virtual bool IsVertical { get { return BarControl.IsVertical; }}
		public virtual Brush BackBrush { get { return Manager.DrawParametersCore.Colors.Brushes(BarColor.BarBackColor); }}
		public virtual void UpdateControlRegion(Control control) { }
	}
	
	public class DockControlViewInfo : CustomControlViewInfo
	{
		public DockControlViewInfo(BarDrawParameters parameters, CustomControl barControl) : base(parameters, barControl) { }
		public override bool IsDrawForeground { get { return false; } }

		public override void CalcViewInfo(Graphics g, object sourceObject, Rectangle r) 
		{
			// Bounds is stored before the base call, so it already holds r while the base
			// calculation runs.
			bounds = r;
			base.CalcViewInfo (g, sourceObject, r);
		}
		/// <summary>
		/// This hides the base property with new and returns null when the control is not a
		/// BarDockControl, while the base property still returns the control.
		/// </summary>
		public new BarDockControl BarControl { get { return base.BarControl as BarDockControl; }}
	}

	public class BarControlRowViewInfo : CustomViewInfo {
		BarControlViewInfo barInfo;
		ArrayList links;
		Rectangle bounds;
		/// <summary>
		/// The base receives null draw parameters.
		/// </summary>
		public BarControlRowViewInfo(BarControlViewInfo ViewInfo) : base(null) {
			barInfo = ViewInfo;
			bounds = Rectangle.Empty;
			links = new System.Collections.ArrayList();
		}
		public virtual BarControlViewInfo BarInfo {
			get { return barInfo; }
		}
		public virtual ArrayList Links { get { return links; }}
		public virtual Rectangle Bounds { 
			get { return bounds; } 
			set {
				bounds = value;
			}
		}
	}

	public class CustomLinksControlViewInfo : CustomControlViewInfo
	{
		public CustomLinksControlViewInfo(BarDrawParameters parameters, CustomControl bar) : base(parameters, bar) { }
	}
}
