/*
 * Office 2000 painting of the add/remove buttons item in quick-customization menus; its highlight
 * brush is always the bar background brush, whatever the link state or part.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D; 
using System.Windows.Forms;
namespace DevExpress.XtraBars.Painters {
	using DevExpress.XtraBars;
	using DevExpress.XtraBars.ViewInfo;
	public class BarQMenuAddRemoveButtonsOffice2000LinkPainter : BarQMenuAddRemoveButtonsLinkPainter {
		public BarQMenuAddRemoveButtonsOffice2000LinkPainter(BarManager manager) : base(manager) { }
		protected override Brush CalcLinkHighlightedBrush(BarLinkPaintArgs e, BarLinkState state, BarLinkParts part) {
			return DrawParameters.Colors.Brushes(BarColor.BarBackColor);
		}
	}
}
