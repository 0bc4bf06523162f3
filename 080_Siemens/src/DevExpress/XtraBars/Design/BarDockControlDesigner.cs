/*
 * Design-time designer for a BarDockControl that keeps the control fixed. It cannot be moved,
 * resized or drag-selected, and it has no context menu, no verbs and no default action. Mouse hits
 * go to the control itself only while its manager is absent or in design mode. One window message
 * is dropped before it reaches the base handler.
 */
namespace DevExpress.XtraBars.Design {
	using System.ComponentModel.Design;
	using System.Windows.Forms;
	
	using System.Collections;
	using System.Drawing.Design;
	using DevExpress.XtraBars;
	using DevExpress.Utils.Design;
	using DevExpress.Utils.Frames;
	using System.Windows.Forms.Design;
	using System.Drawing;
	using DevExpress.Utils;

	public sealed class BarDockControlDesigner : ControlDesigner {
		/// <summary>
		/// Null when the designed control is not a BarDockControl or has no manager.
		/// </summary>
		public BarManager Manager { get { return ((Control as BarDockControl) == null || (Control as BarDockControl).Manager == null) ? null : (Control as BarDockControl).Manager; } }
		protected override void PostFilterProperties(IDictionary properties) {
			base.PostFilterProperties (properties);
			DXPropertyDescriptor.ConvertDescriptors(properties, null);
		}
		public override SelectionRules SelectionRules { get { return SelectionRules.Locked; } }
		public override DesignerVerbCollection Verbs { get { return null; } }
		protected override bool EnableDragRect { get { return false; } }
		protected override void OnContextMenu(int x, int y) { }
		public override void DoDefaultAction() { }
		protected override bool GetHitTest(Point point) {
			// Returning true passes the mouse to the control. With a manager outside design mode,
			// the designer keeps the click.
			if(Manager == null || Manager.IsDesignMode) return true;
			return false;
		}
		protected override void WndProc(ref Message m) {
			if(m.Msg == 0x7b) return;
			base.WndProc (ref m);
		}
	}
}
